/*
 * Shows short-lived text messages over the quest UI. create builds a hidden, styled uGUI Text
 * object for each message and queues it, and update, called repeatedly, takes each message through
 * a delay, an animation and removal. setup has to run first, because every message is parented to
 * the container object it creates. After its delay, a message is shown and then moved, faded,
 * zoomed or left still, depending on its draw pattern, while a progress value grows from 0 over
 * its draw time. When progress reaches 1 the object is hidden and marked for deletion, and update
 * destroys it and drops at most one marked entry from the list per call.
 */
using UnityEngine;
using System.Collections.Generic;

//==========================================================================
//
//	フライングメッセージ制御クラス
//
//==========================================================================
public class MC_QuestFryMess
{
	//==========================================================================
	//	【 公開定数 】
	public enum E_DRAW_PATTERN
	{
		/// <summary>
		/// Each message gets one pattern in create. update works out its end position when the
		/// delay ends, and each call then picks which of move, fade and zoom to apply.
		/// </summary>
		NORMAL,			//! 通常
		RANDOM_MOVE,	//! ランダム方向に移動
		UP_MOVE,		//! 上移動
		DOWN_MOVE,		//! 下移動
		UP_FADE,		//! 上フェード
		DOWN_FADE,		//! 下フェード
		ZOOM_IN_OUT,	//! ズームイン・アウト

	}
	/// <summary>
	/// Used as the row index into colorMess, so the members must stay in the same order as its
	/// rows.
	/// </summary>
	public enum E_FONT_COLOR {
		NORMAL,
		DAMAGE,	//! ダメージ用
		HEAL,	//! 回復用
		STAR,	//! 星用
	}

	//==========================================================================
	//	【 非公開定数 】
	//	●状態列挙
	private enum E_STATE
	{
		/// <summary>
		/// A message goes from SETUP to MOVE to DELETE inside update, and SETUP covers the delay
		/// while the object is hidden.
		/// </summary>
		SETUP,	//! セットアップ
		MOVE,	//! 移動中
		DELETE,	//! 削除
	};//! E_STATE
	//	●情報構造体
	private class FryMess
	{
		public E_STATE		eState;
		public GameObject	goMess;
		public E_DRAW_PATTERN ePattern;
		/// <summary>
		/// The end position is only set when the delay ends, and only the x and y of vecPos are
		/// animated.
		/// </summary>
		public Vector3		vecPosSt;
		public Vector3		vecPosEd;
		public Vector3		vecPos;
		/// <summary>
		/// For the move and fade patterns this is the travel length, and for ZOOM_IN_OUT it is the
		/// middle value of the scale curve.
		/// </summary>
		public float		fDistance;
		public float		fDrawTime;
		public float		fMoveStartTime;
		/// <summary>
		/// An absolute Time.time value, not a duration.
		/// </summary>
		public float		fDelayTime;
	}
	private List<FryMess> listFryMess;

	private GameObject goParent;
	//	●親オブジェクト名
	private string HIERARCHY_PARENT_NAME = "FryMess";

	//	●色
	private Color[][] colorMess = new Color[][]{
		new Color[]{new Color(1.0f,1.0f,1.0f),new Color(1.0f,1.0f,1.0f),new Color(0.0f,0.0f,0.0f)},
		new Color[]{new Color(255f/255f,230f/255f,0f/255f),new Color(255f/255f,51f/255f,0f/255f),new Color(100f/255f,30f/255f,0f/255f)},
		new Color[]{new Color(143f/255f,255f/255f,166f/255f),new Color(0f/255f,171f/255f,255f/255f),new Color(0f/255f,99f/255f,89f/255f)},
		new Color[]{new Color(255f/255f,250f/255f,145f/255f),new Color(191f/255f,255f/255f,224f/255f),new Color(255f/255f,120f/255f,0f/255f)},
		};

	//==========================================================================
	//	【 公開関数 】
	//--------------------------------------------------------------------------
	//	[ コンストラクタ ]
	public MC_QuestFryMess()
	{
		listFryMess = new List<FryMess>();
	}
	//--------------------------------------------------------------------------
	//	[ デストラクタ ]
	~MC_QuestFryMess()
	{
		listFryMess = null;
	}
	//--------------------------------------------------------------------------
	//	[ 移動更新 ]
	private void _updateMove( FryMess fryMess, float fValue )
	{
		GameObject goObj = fryMess.goMess;
		// The end point is passed as both the control point and the end point, and z keeps the
		// start position's z.
		fryMess.vecPos.x = MC_Math.getBezPoint(fryMess.vecPosSt.x, fryMess.vecPosEd.x,	fryMess.vecPosEd.x, fValue);
		fryMess.vecPos.y = MC_Math.getBezPoint(fryMess.vecPosSt.y, fryMess.vecPosEd.y,	fryMess.vecPosEd.y, fValue);
		goObj.transform.position = fryMess.vecPos;
	}
	//--------------------------------------------------------------------------
	//	[ フェード更新 ]
	private void _updateFade( FryMess fryMess, float fValue )
	{
		GameObject goObj = fryMess.goMess;
		// For example, progress 0.25 gives alpha 0.75, and the value is not clamped once progress
		// passes 1.
		goObj.GetComponent<CanvasGroup>().alpha = 1.0f - fValue;
	}
	//--------------------------------------------------------------------------
	//	[ ズーム更新 ]
	private void _updateZoom( FryMess fryMess, float fValue )
	{
		GameObject goObj = fryMess.goMess;
		// The scale starts and ends at 1 with fDistance as the middle value, so fDistance 1.5
		// swells the text and 0.5 shrinks it.
		float scale = MC_Math.getBezPoint(1.0f, fryMess.fDistance,	1.0f, fValue);
		goObj.transform.localScale = new Vector3( scale, scale, 1f );
	}
	//--------------------------------------------------------------------------
	//	[ セットアップ ]
	public void setup()
	{
		// Creates the container that every message from create is parented to.
		goParent = GX_ugUtility.createGo( HIERARCHY_PARENT_NAME, GameObject.Find("Quest_UI") ); 
	}
	//--------------------------------------------------------------------------
	//	[ 生成 ]
	public void create( string sMess, Vector3 vecWorldPos, E_DRAW_PATTERN ePattern, float nDrawTime, int nFontSize, float fDistance, E_FONT_COLOR eColor = E_FONT_COLOR.NORMAL, float fDelay = 0 )
	{
		// Row entries 0 and 1 become the two vertical gradient colours and entry 2 becomes the
		// outline colour.
		create(sMess, vecWorldPos, ePattern, nDrawTime, nFontSize, fDistance, colorMess[(int)eColor][0], colorMess[(int)eColor][1], colorMess[(int)eColor][2], fDelay);
	}
	public void create( string sMess, Vector3 vecWorldPos, E_DRAW_PATTERN ePattern, float nDrawTime, int nFontSize, float fDistance, Color colorFont, Color colorLine, float fDelay = 0 )
	{
		// Passing the same colour twice gives a flat fill.
		create(sMess, vecWorldPos, ePattern, nDrawTime, nFontSize, fDistance, colorFont, colorFont, colorLine, fDelay);
	}
	public void create( string sMess, Vector3 vecWorldPos, E_DRAW_PATTERN ePattern, float nDrawTime, int nFontSize, float fDistance, Color colorFont1, Color colorFont2, Color colorLine, float fDelay )
	{
		// Once the finalizer has nulled the list, nothing more is queued.
		if ( listFryMess == null ) { return; }

		FryMess miFryMess = new FryMess();
		
		miFryMess.goMess = GX_ugUtility.createText("Fry_" + sMess, goParent, (Font)SingletonMono<ResourceMng>.getInstance.getResource("Font"),
													sMess, nFontSize, UnityEngine.Color.white,
														FontStyle.Normal, 0.5f, TextAnchor.MiddleCenter, null, true);

		// Turning off raycastTarget keeps the text out of UI raycasts, so it does not block clicks
		// on elements beneath it.
		miFryMess.goMess.GetComponent<UnityEngine.UI.Text>().raycastTarget = false;

		miFryMess.goMess.AddComponent<MC_UguiColorEffect>();
		miFryMess.goMess.GetComponent<MC_UguiColorEffect>().setGradationDir( MC_UguiColorEffect.E_DIRECTION.VERTICAL );
		miFryMess.goMess.GetComponent<MC_UguiColorEffect>().setGradationColor( colorFont1, colorFont2 );

		miFryMess.goMess.AddComponent<UnityEngine.UI.Outline>();
		miFryMess.goMess.GetComponent<UnityEngine.UI.Outline>().effectDistance = new Vector2(2f,2f);
		miFryMess.goMess.GetComponent<UnityEngine.UI.Outline>().effectColor = colorLine;

		// Its own Canvas with override sorting draws the text on the FG sorting layer at order 2,
		// whatever the parent's sorting is.
		miFryMess.goMess.AddComponent<Canvas>();
		miFryMess.goMess.GetComponent<Canvas>().overrideSorting = true;
		miFryMess.goMess.GetComponent<Canvas>().sortingLayerName = "FG"; 
		miFryMess.goMess.GetComponent<Canvas>().sortingOrder = 2;
		

		miFryMess.goMess.AddComponent<UnityEngine.UI.ContentSizeFitter>();
		miFryMess.goMess.GetComponent<UnityEngine.UI.ContentSizeFitter>().horizontalFit = UnityEngine.UI.ContentSizeFitter.FitMode.PreferredSize;
		miFryMess.goMess.GetComponent<UnityEngine.UI.ContentSizeFitter>().verticalFit = UnityEngine.UI.ContentSizeFitter.FitMode.PreferredSize;
		// _updateFade sets alpha on this CanvasGroup, so the fade patterns depend on it being
		// added here.
		miFryMess.goMess.AddComponent<CanvasGroup>();
		miFryMess.goMess.transform.position = vecWorldPos;
		// The object stays hidden until the SETUP delay has passed in update.
		miFryMess.goMess.SetActive( false );
		miFryMess.eState = E_STATE.SETUP;

		miFryMess.vecPos = miFryMess.vecPosSt = vecWorldPos;
		miFryMess.ePattern= ePattern;
		miFryMess.fDrawTime = nDrawTime;

		miFryMess.fDistance = fDistance;
		// For example, Time.time 10 with a delay of 0.5 gives 10.5.
		miFryMess.fDelayTime = Time.time + fDelay;
				
		listFryMess.Add(miFryMess);
	}
	//--------------------------------------------------------------------------
	//	[ 更新 ]
	public void update()
	{
		int nDeleteNum = 0;
		foreach( FryMess miFryMess in listFryMess ) {
			switch( miFryMess.eState ) {
			case E_STATE.SETUP:
				// Skips to the next message and leaves this one in SETUP until its delay time is
				// reached.
				if ( Time.time < miFryMess.fDelayTime ) continue;	//! 遅延中

				miFryMess.eState = E_STATE.MOVE;
				// Animation starts on the next update call, because this case ends with break.
				miFryMess.fMoveStartTime = Time.time;
				miFryMess.goMess.SetActive(true);

				switch (miFryMess.ePattern) {
				case E_DRAW_PATTERN.NORMAL:		//! 通常
					break;
				case E_DRAW_PATTERN.RANDOM_MOVE:	//! ランダム方向に移動
														// Offsets the start by fDistance in a random
														// direction from 0 to 359.
														miFryMess.vecPosEd = miFryMess.vecPosSt + MC_Math.getPos_fromDirAndDis( MC_BattleMaster.getRandom(0,359), miFryMess.fDistance);
					break;
				case E_DRAW_PATTERN.UP_MOVE:	//! 上移動
														miFryMess.vecPosEd = miFryMess.vecPosSt + MC_Master.setVector( 0, miFryMess.fDistance, 0 );
					break;
				case E_DRAW_PATTERN.DOWN_MOVE:	//! 下移動
														miFryMess.vecPosEd = miFryMess.vecPosSt + MC_Master.setVector( 0, -miFryMess.fDistance, 0 );
					break;
				case E_DRAW_PATTERN.UP_FADE:	//! 上フェード
														miFryMess.vecPosEd = miFryMess.vecPosSt + MC_Master.setVector( 0, miFryMess.fDistance, 0 );
					break;
				case E_DRAW_PATTERN.DOWN_FADE:		//! 下フェード
														miFryMess.vecPosEd = miFryMess.vecPosSt + MC_Master.setVector( 0, -miFryMess.fDistance, 0 );
					break;
				case E_DRAW_PATTERN.ZOOM_IN_OUT:	//! ズームイン・アウト
					break;
				}
				break;
			case E_STATE.MOVE:
				// For example, 0.3 seconds into a 1.2 second draw time gives 0.25. fDrawTime is
				// the divisor, so it must be positive for progress to run from 0 toward 1.
				float tmValue = (Time.time - miFryMess.fMoveStartTime)/miFryMess.fDrawTime;
				switch (miFryMess.ePattern) {
				case E_DRAW_PATTERN.NORMAL:		//! 通常
					break;
				case E_DRAW_PATTERN.RANDOM_MOVE:	//! ランダム方向に移動
				case E_DRAW_PATTERN.UP_MOVE:	//! 上移動
				case E_DRAW_PATTERN.DOWN_MOVE:	//! 下移動
					_updateMove( miFryMess, tmValue );
					break;
				case E_DRAW_PATTERN.UP_FADE:	//! 上フェード
				case E_DRAW_PATTERN.DOWN_FADE:	//! 下フェード
					_updateMove( miFryMess, tmValue );
					_updateFade( miFryMess, tmValue );
					break;
				case E_DRAW_PATTERN.ZOOM_IN_OUT:	//! ズームイン・アウト
					_updateZoom( miFryMess, tmValue );
					break;
				}

				// On the final frame, progress above 1 has already been applied unclamped before
				// the object is hidden here.
				if (1.0f <= tmValue) {
					miFryMess.goMess.SetActive(false);
					miFryMess.eState = E_STATE.DELETE;
				}

				break;
			case E_STATE.DELETE:
				// Every entry still in DELETE reaches this case again on each call until the
				// removal below takes it out of the list.
				UnityEngine.Object.Destroy( miFryMess.goMess );
				nDeleteNum++;
				break;
			}
		}

		//	要素が０個の場合は、削除しない。
		if ( nDeleteNum == 0 ) return;

	//	削除
		foreach( FryMess miFryMess in listFryMess ) {
			if (miFryMess.eState != E_STATE.DELETE) continue;
			// Only one entry is removed before the break, because changing a List while a foreach
			// over it continues throws InvalidOperationException. Other marked entries are removed
			// on later calls.
			listFryMess.Remove( miFryMess );
			break;
		}
	}
}
