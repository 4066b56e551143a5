/*
 * Turns pointer down and up events on a UI object into short-tap, long-tap and swipe callbacks.
 * The pointer handlers only record positions, a held flag and the press time. Update then compares
 * elapsed time with fLongTapTime and, after release, uses the down-to-up distance to choose
 * between tap and swipe. A zero fTapTime means no press is in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MC_MouseEvent_Avatar : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	public enum E_DIR
	{
		UP,
		DOWN,
		LEFT,
		RIGHT,
	};

	/// <summary>
	/// Setters are public and getters private, so other code can assign handlers but cannot read
	/// them back.
	/// </summary>
	public		UnityAction<GameObject, E_DIR>	onSwipe		{ private get; set; }
	public		UnityAction<GameObject>			onShortTap	{ private get; set; }
	public		UnityAction<GameObject, bool>	onLongTap	{ private get; set; }
		
	private		float		fTapTime	;	// TAP開始時間
	private		bool		bTapDown	;	// TAPboolean
	private		bool		bLongTap	;	// 長押し状態
	private		float		fLongTapTime;	// 長押し判定時間

	private		Vector3		vecDownPos	;	// DOWN座標
	private		Vector3		vecUpPos	;	// UP座標

	void Awake()
	{
		this.onShortTap		= null;
		this.onLongTap		= null;

		this.fTapTime		= 0.0f;
		this.bTapDown		= false;
		this.bLongTap		= false;

		this.fLongTapTime	= MC_Def.LONG_TAP_TIME;
	}

	void Start()
	{
	}

	void OnDestroy()
	{
	}

	void Update () {

		var fTime = this.fTapTime;

		if( fTime == 0.0f ) {
			return;
		}

		// The long tap fires once with true while the press is still held past fLongTapTime. On
		// release it fires again with false, in place of a tap or swipe.
		if( (this.bLongTap == false) && (this.fLongTapTime < Time.time - fTime) ) {

			if( this.onLongTap == null ) {
				return;
			}

			this.onLongTap( this.gameObject, true );
			this.bLongTap = true;

		} else if( this.bTapDown == false ) {

			if( this.bLongTap == true ) {

				this.onLongTap( this.gameObject, false );
				this.bLongTap = false;

			} else {
				var fLen = MC_Math.getDistance( this.vecUpPos, this.vecDownPos );
				if( fLen < MC_Def.SWIPE_DISTANCE ) {

					if( this.onShortTap == null ) {
						return;
					}

					this.onShortTap( this.gameObject );

				} else {

					if( this.onSwipe == null ) {
						return;
					}

					// Angles above 180 are mirrored into 0–180. Under 45 is UP, over 135 is DOWN,
					// and the rest is LEFT when the raw angle exceeded 180, otherwise RIGHT.
					// Example: a raw 300 folds to 60, giving LEFT.
					var fAngle = MC_Math.getDirection( (this.vecUpPos.x - this.vecDownPos.x), (this.vecUpPos.y - this.vecDownPos.y) );
					float fTan = fAngle;

					// 下->上
					if( 180.0f < fTan ) {
						fTan = 360.0f - fTan;
					}

					var enumDir	= E_DIR.LEFT;
					if( fTan < 45.0f ) {
						enumDir	= E_DIR.UP;
					} else if( 135.0f < fTan ) {
						enumDir	= E_DIR.DOWN;
					} else if( 180.0f < fAngle ) {
						enumDir = E_DIR.LEFT;
					} else {
						enumDir = E_DIR.RIGHT;
					}

					this.onSwipe( this.gameObject, enumDir );
				}
			}

			// Clearing the press time ends the gesture, so Update stays idle until the next
			// pointer down.
			this.fTapTime = 0.0f;

		}
	}

	//-------------------------------------------------
	// 設定
	public void setup( float fLongTapTime ) {
		this.fLongTapTime = fLongTapTime;
	}

	//-------------------------------------------------
	// ドラッグ座標をスクリーン座標で返す
	public Vector3 getDragPos() {
		// Offset of the current mouse position from the press position, in screen coordinates.
		return Input.mousePosition - this.vecDownPos;
	}

	//-------------------------------------------------
	// タッチ開始
	public void OnPointerDown( PointerEventData eventData ) {

		this.vecDownPos	= eventData.position;

		this.bTapDown	= true;
		this.fTapTime	= Time.time;
	}

	// タッチ終了
	public void OnPointerUp( PointerEventData eventData ) {

		this.vecUpPos = eventData.position;
		this.bTapDown = false;
	}

	// ポインタがオブジェクトの上に入った
	public void OnPointerEnter( PointerEventData eventData ) {

	}

	// ポインタがオブジェクトの上から出た
	public void OnPointerExit( PointerEventData eventData ) {

		if( this.bTapDown == false ) {
			return;
		}
	}
}
