/*
	MC_Loading.cs
	Loading管理クラス
*/

using UnityEngine;
using UnityEngine.UI;

public class MC_Loading : Singleton<MC_Loading> {
	/// <summary>
	/// Number of update() calls over which setBarCount spreads the gauge's move to a new target.
	/// </summary>
	private const int BAR_MOVE_FRAME = 5;		// プログレスバーの伸ばすフレーム数
	private const float BAR_WIDTH = 470;		// プログレスバーの幅
	private const float BAR_HEIGHT = 24;		// プログレスバーの高さ
	/// <summary>
	/// The gauge value runs from 0 to 100 and is shown directly as a percentage.
	/// </summary>
	private const int BAR_COUNT_MAX = 100;		// プログレスバーの最大値

	private GameObject goLoading;				// ロード画面
	private GameObject goBG;					// 背景
	private GameObject goLogo;					// ロゴ
	private GameObject goProgressBar;			// プログレスバー
	private GameObject goProgressGauge;			// プログレスバーのゲージ部分
	private GameObject goProgressText;			// プログレスバーの％
	private GameObject goDLBalloon;				// ダウンロード時に表示される吹き出し
	private GameObject goDLBalloonText;			// 吹き出し内の％表示
	private GameObject goSleepingMiku;			// 眠っているミク
	private GameObject goLoadingStar;			// ロードに使っている星
	
	public enum E_DRAW_MODE {
		NONE,
		MIKU,
		STAR,
	};
	private E_DRAW_MODE eDrawMode;
	
	private enum E_PHASE {
		WAIT,
		FADE_IN,
		FADE_OUT,
		MAX,
	};

	public enum E_TYPE {
		IN,
		OUT,
		MAX,
	};
	private E_TYPE eFadeType;
	private float fFadeAlpha;				// 透過度

	/// <summary>
	/// fBarCount is the value on screen. Each update moves it by fAddValue toward the target
	/// nBarCountNext.
	/// </summary>
	private float fBarCount;					// 表示しているゲージ値
	private int nBarCountNext;				// ゲージ値
	private float fAddValue;				// 増やした分

	/// <summary>
	/// Advances the gauge one step per call, but only while the progress bar is active and below
	/// its target. For example, from 0 with setBarCount(50), fAddValue is 10, and five updates show
	/// 10, 20, 30, 40, 50.
	/// </summary>
	private void _updateLoading() {
		// 表示していないなら処理を飛ばす
		if( !goProgressBar.activeInHierarchy ) {
			return;
		}

		// 増やす
		if(fBarCount < nBarCountNext)
		{
			float fBuffValue = fBarCount;
			fBuffValue += fAddValue;
			
			// Snapping to the target stops float steps from overshooting. The exact equality that
			// isLoadingMove and isLoadComplete test depends on this snap.
			if( nBarCountNext <= fBuffValue ){
				fBuffValue = nBarCountNext;
			}
			
			if(BAR_COUNT_MAX <= fBuffValue) fBuffValue = 100.0f;	// 万が一超えた時は強制的に上限にする
			
			// Progressゲージの幅を決める
			goProgressGauge.transform.localScale = new Vector3(fBuffValue / BAR_COUNT_MAX, 1.0f, 1.0f);
			fBarCount = fBuffValue;

			// Progressゲージの％を設定
			goProgressText.GetComponent<Text>().text = string.Format("{0}%",(int)fBarCount);
		}
	}
	
	/// <summary>
	/// Hides both indicators, then turns on the one matching eDrawMode, so NONE leaves both hidden.
	/// It returns early if the SleepingMiku object was not found.
	/// </summary>
	public void _changeDrawMode() {
		if( !goSleepingMiku ) {
			return;
		}
		
		goSleepingMiku.SetActive(false);
		goLoadingStar.SetActive(false);
		
		if( eDrawMode == E_DRAW_MODE.MIKU ) {
			goSleepingMiku.SetActive(true);
		}
		if( eDrawMode == E_DRAW_MODE.STAR ) {
			goLoadingStar.SetActive(true);
		}
	}

	/// <summary>
	/// The fade type and draw mode are set before the canvas check, so the getters return OUT and
	/// NONE even when no "Common_Canvas" exists.
	/// </summary>
	public void init() {
		eFadeType = E_TYPE.OUT;
		eDrawMode = E_DRAW_MODE.NONE;
		
		if( !GameObject.Find("Common_Canvas") ) {
			return;
		}
		goLoading = GameObject.Find("Common_Canvas/Loading");
		goBG = GameObject.Find("Common_Canvas/Loading/BG");
		goLogo = GameObject.Find("Common_Canvas/Loading/Logo");
		goProgressBar = GameObject.Find("Common_Canvas/Loading/ProgressBar");
		goProgressGauge = GameObject.Find("Common_Canvas/Loading/ProgressBar/BarMask/Bar");
		goProgressText = GameObject.Find("Common_Canvas/Loading/ProgressBar/Text");
		goDLBalloon = GameObject.Find("Common_Canvas/Loading/SleepingMiku/Balloon");
		goDLBalloonText = GameObject.Find("Common_Canvas/Loading/SleepingMiku/Balloon/Text");
		goSleepingMiku = GameObject.Find("Common_Canvas/Loading/SleepingMiku");
		goLoadingStar = GameObject.Find("Common_Canvas/Loading/LoadingStar");
		
		// Calls the same MC_DrawStyle.draw() that drawFade uses, then reset() empties and hides
		// the progress bar.
		goLoading.GetComponent<MC_DrawStyle>().draw();

		reset();
	}
	public void remove() {
	}

	// 初期状態に戻す
	public void reset(){
		// 進捗レートを初期化
		fBarCount = nBarCountNext = 0;
		// 進捗バーを初期化
		goProgressGauge.GetComponent<RectTransform>().sizeDelta = new Vector2(BAR_WIDTH, BAR_HEIGHT);
		// sizeDelta restores the full bar size, and an x scale of 0 leaves the gauge empty.
		goProgressGauge.transform.localScale = new Vector3(0, 1.0f, 1.0f);
		// 進捗バーを一時的に非表示に
		goProgressBar.SetActive(false);
		// 進捗バーの％表示を初期化
		goProgressText.GetComponent<Text>().text = "0%";
		// DLBalloonの非表示
		goDLBalloon .SetActive(false);	
		// DLBalloonの％表示を初期化
		goDLBalloonText .GetComponent<Text>().text = "0%";
		
		// Applies the current draw mode again after the reset.
		_changeDrawMode();
	}
	
	public void update() {
		_updateLoading();
	} 

	// 背景色の設定
	public void setFadeColor(Color color) {
		if( !goBG ) {
			return;
		}
		goBG.GetComponent<Image>().color = color;
	}
	
	// 全体のアルファ値の設定
	public void setAlpha(float fAlpha) {
		if( !goBG ) {
			return;
		}
		// The alpha is set on the root's CanvasGroup, so it affects every child of the loading
		// screen together.
		goLoading.GetComponent<CanvasGroup>().alpha = fAlpha;
	}

	// フェードの処理
	public void drawFade() {
		if( null == goLoading ) {
			return;
		}
		// eFadeType only records a direction for getFadeType. startFadeIn pairs IN with
		// startActOut, and startFadeOut pairs OUT with startActIn.
		eFadeType = E_TYPE.OUT;
		goLoading.GetComponent<MC_DrawStyle>().draw();
	}

	public void startFadeIn() {
		if( null == goLoading ) {
			return;
		}
		eFadeType = E_TYPE.IN;
		goLoading.GetComponent<MC_DrawStyle>().startActOut();
	}
	
	public void startFadeOut() {
		if( null == goLoading ) {
			return;
		}
		eFadeType = E_TYPE.OUT;
		// reset runs first, so the bar starts empty and hidden when the act-in begins.
		reset();
		goLoading.GetComponent<MC_DrawStyle>().startActIn();
	}

	public bool isFade() {
		if( null == goLoading ) {
			return false;
		}
		
		// Returns false before init has found the loading root; otherwise it reports the
		// MC_DrawStyle animation state.
		return goLoading.GetComponent<MC_DrawStyle>().isDrawAnim();
	}
	
	public E_TYPE getFadeType() {
		return eFadeType;
	}

	// ProgressBarを表示する
	public void drawProgressBar() {
		if( null == goLoading ) {
			return;
		}

		goProgressBar.SetActive(true);
	}

	// ProgressBarを非表示にする
	public void hideProgressBar() {
		if( null == goLoading ) {
			return;
		}
		
		goProgressBar.SetActive(false);
	}
	
	// プログレスバーの長さを変更する
	public void setBarCount(int nCount) {
		nBarCountNext = nCount;
		// For example, with the bar at 30, setBarCount(80) gives fAddValue (80 - 30) / 5 = 10 per
		// update. A target below the current value is stored, but _updateLoading only moves the
		// bar upward.
		fAddValue = (nBarCountNext - fBarCount) / BAR_MOVE_FRAME;
	}
	
	// プログレスバーの長さを取得する
	public float getBarCount() {
		return fBarCount;
	}

	// プログレスバーが伸びている最中かどうか
	public bool isLoadingMove() {
		// The exact float comparison works because _updateLoading snaps fBarCount onto the target.
		return nBarCountNext != fBarCount;
	}

	// プログレスバーが満タンかどうか
	public bool isLoadComplete() {
		// True only after the displayed value has been snapped to exactly 100.
		return BAR_COUNT_MAX == fBarCount;
	}
	
	// ダウンロード中表示を表示する
	public void drawDLBalloon(){
		// The balloon is a child of SleepingMiku, so it is shown only in MIKU mode.
		if( null == goDLBalloon || E_DRAW_MODE.MIKU != eDrawMode ) {
			return;
		}
		goDLBalloon .SetActive(true);	
	}
	
	// ダウンロード中表示を表示しない
	public void hideDLBalloon(){
		if( null == goDLBalloon ) {
			return;
		}
		goDLBalloon .SetActive(false);	
	}

	// ダウンロード中の％表示を設定する
	public void setDLBalloonCount(int nCount){
		if( null == goDLBalloon ) {
			return;
		}
		goDLBalloonText.GetComponent<Text>().text = string.Format("{0}%",nCount);	
	}
	
	// ロゴを表示する
	public void drawLogo(){
		goLogo .SetActive(true);	
	}
	
	// ロゴを表示しない
	public void hideLogo(){
		goLogo .SetActive(false);	
	}
	
	// ローディング中の表示を切り替える
	public void setDrawMode(E_DRAW_MODE eMode){
		eDrawMode = eMode;
		_changeDrawMode();
	}
	
	public E_DRAW_MODE getDrawMode(){
		return eDrawMode;
	}
}
