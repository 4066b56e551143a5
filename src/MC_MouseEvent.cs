using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Tap handler of a UI object, the plain form of MC_MouseEvent_Avatar: a press held longer than
/// MC_Def.LONG_TAP_TIME fires onLongTap once while still held; a release before that, without
/// moving MC_Def.SWIPE_DISTANCE, fires onShortTap.
/// </summary>
public class MC_MouseEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public		UnityAction<GameObject>	onShortTap	{ private get; set; }
	public		UnityAction<GameObject>	onLongTap	{ private get; set; }

	private		bool		bTap		;	// 判定待ちのタップあり
	private		bool		bTapDown	;	// 押下中
	private		bool		bLongTap	;	// 長押し済み
	private		float		fTapTime	;	// TAP開始時間
	private		Vector2		vecDownPos	;	// DOWN座標
	private		Vector2		vecUpPos	;	// UP座標

	void Update()
	{
		if (!this.bTap) {
			return;
		}

		if (this.bTapDown) {
			if (!this.bLongTap && MC_Def.LONG_TAP_TIME < Time.time - this.fTapTime) {
				this.bLongTap = true;
				if (this.onLongTap != null) {
					this.onLongTap(this.gameObject);
				}
			}
			return;
		}

		// Released: a long press has already been handled.
		this.bTap = false;
		if (!this.bLongTap && MC_Math.getDistance(this.vecUpPos, this.vecDownPos) < MC_Def.SWIPE_DISTANCE && this.onShortTap != null) {
			this.onShortTap(this.gameObject);
		}
	}

	// タッチ開始
	public void OnPointerDown(PointerEventData eventData)
	{
		this.vecDownPos	= eventData.position;
		this.bTap		= true;
		this.bTapDown	= true;
		this.bLongTap	= false;
		this.fTapTime	= Time.time;
	}

	// タッチ終了
	public void OnPointerUp(PointerEventData eventData)
	{
		this.vecUpPos	= eventData.position;
		this.bTapDown	= false;
	}
}
