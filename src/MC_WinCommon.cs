/*
 * Fills a general dialog from a string dictionary and sizes it to fit. Awake caches the title and
 * message Text objects. setParam writes the texts, button labels, sound-effect names and escape
 * flag, then grows the window height by any shown image and the message's preferred height and
 * re-centres the message inside. The click handlers act only while MC_DrawStyle reports PLAY, play
 * the stored sound effect if one is set, and pass the window to the matching base-class callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MC_WinCommon : MC_WinBase
{
	//============================================================
	GameObject goTitle;
	GameObject goMessage;

	//============================================================
	//============================================================
	void Awake()
	{
		goTitle = gameObject.transform.FindChild("Title/Text").gameObject;
		// The message may sit on "Message/Text" or on "Message" itself; when neither exists,
		// goMessage stays null, and the layout steps below check for that before using it.
		if( true == gameObject.transform.FindChild("Message/Text") ){
			goMessage = gameObject.transform.FindChild("Message/Text").gameObject;
		} else if( true == gameObject.transform.FindChild("Message") ){
			goMessage = gameObject.transform.FindChild("Message").gameObject;
		}
	}

	//============================================================
	override public void setParam(Dictionary<string, string> dicParam)
	{
		// 第２引数がなければ、メッセージなしの簡易タイプ
		if (null == dicParam) {
			// Without parameters nothing is set, and the window keeps its prefab size and texts.
			return;
		}

		if (dicParam.ContainsKey(MC_WindowMng.KEY_TITLE)) {
			goTitle.GetComponent<Text>().text = dicParam[MC_WindowMng.KEY_TITLE];			
		}
		if (dicParam.ContainsKey(MC_WindowMng.KEY_MESSAGE)) {
			goMessage.GetComponent<Text>().text = dicParam[MC_WindowMng.KEY_MESSAGE];
		}
		if (dicParam.ContainsKey(MC_WindowMng.KEY_MESSAGE_ALIGNMENT)) {
			// The value is an integer cast straight to TextAnchor; int.Parse throws on any
			// non-numeric string.
			goMessage.GetComponent<Text>().alignment = (TextAnchor)int.Parse(dicParam[MC_WindowMng.KEY_MESSAGE_ALIGNMENT]);
		}
		// Each button label is written only when the key is given and the prefab also has that
		// button.
		if (dicParam.ContainsKey(MC_WindowMng.KEY_L_BTN) && true == gameObject.transform.FindChild("Button/LeftButton/Text")) {
			gameObject.transform.FindChild("Button/LeftButton/Text").GetComponent<Text>().text = dicParam[MC_WindowMng.KEY_L_BTN];
		}
		if (dicParam.ContainsKey(MC_WindowMng.KEY_R_BTN) && true == gameObject.transform.FindChild("Button/RightButton/Text")) {
			gameObject.transform.FindChild("Button/RightButton/Text").GetComponent<Text>().text = dicParam[MC_WindowMng.KEY_R_BTN];
		}
		if (dicParam.ContainsKey(MC_WindowMng.KEY_C_BTN) && true == gameObject.transform.FindChild("Button/CenterButton/Text")) {
			gameObject.transform.FindChild("Button/CenterButton/Text").GetComponent<Text>().text = dicParam[MC_WindowMng.KEY_C_BTN];
		}

		// These names are stored for the click handlers below, which skip the sound when a name is
		// null or empty.
		if (dicParam.ContainsKey(MC_WindowMng.KEY_SE_L_CLICK)) {
			sSeLeftClick = dicParam[MC_WindowMng.KEY_SE_L_CLICK];
		}
		if (dicParam.ContainsKey(MC_WindowMng.KEY_SE_R_CLICK)) {
			sSeRightClick = dicParam[MC_WindowMng.KEY_SE_R_CLICK];
		}
		if (dicParam.ContainsKey(MC_WindowMng.KEY_SE_C_CLICK)) {
			sSeCenterClick = dicParam[MC_WindowMng.KEY_SE_C_CLICK];
		}
		if (dicParam.ContainsKey(MC_WindowMng.KEY_SE_CLOSE)) {
			sSeCloseClick = dicParam[MC_WindowMng.KEY_SE_CLOSE];
		}

		// ウィンドウサイズ計算
		Vector2	sizeWin		 = gameObject.GetComponent<RectTransform>().sizeDelta;
		// Example: with no height key the base is 300, and a message with preferred height 80
		// brings it to 380, which the floor below raises to 450. With height "500", an image of
		// 100 and a message of 60, the result is 660.
		if (dicParam.ContainsKey(MC_WindowMng.KEY_WIN_SIZE_HEIGHT)) {
			sizeWin.y = int.Parse(dicParam[MC_WindowMng.KEY_WIN_SIZE_HEIGHT]);
		}
		else {
			sizeWin.y = 300.0f;	// 標準サイズ
		}
		if( true == gameObject.transform.FindChild("Image") ){
			if (null != gameObject.transform.FindChild("Image").GetComponent<Image>().sprite) {
				sizeWin.y += gameObject.transform.FindChild("Image").GetComponent<RectTransform>().sizeDelta.y;
			} else {
				// An Image child with no sprite is hidden and adds no height.
				gameObject.transform.FindChild("Image").gameObject.SetActive(false);
			}
		}
		if (null != goMessage) {
			sizeWin.y += goMessage.GetComponent<Text>().preferredHeight;
		}
		if (sizeWin.y < 450.0f) {
			sizeWin.y = 450.0f;
		}
		gameObject.GetComponent<RectTransform>().sizeDelta = sizeWin;

		// fUp and fDown are top and bottom bounds measured from the window centre. For a height of
		// 450, fUp is 115 and fDown is -55, so the message is centred at y 30 and its height delta
		// is 115 + 55 - 450 = -280.
		float	fUp		 = +gameObject.GetComponent<RectTransform>().sizeDelta.y / 2.0f - 110.0f;
		float	fDown	 = -gameObject.GetComponent<RectTransform>().sizeDelta.y / 2.0f + 170.0f;
		// 全体の縦幅にあわせてメッセージサイズも変える
		if (true == gameObject.transform.FindChild("Image") && 
			null != gameObject.transform.FindChild("Image").GetComponent<Image>().sprite)
		{
			// A shown image takes room from the top, lowering the upper bound by the image's
			// height.
			fUp -= gameObject.transform.FindChild("Image").GetComponent<RectTransform>().sizeDelta.y;
		}
		if (null != goMessage) {
			goMessage.GetComponent<RectTransform>().anchoredPosition = new Vector2(goMessage.GetComponent<RectTransform>().anchoredPosition.x, (fUp + fDown) / 2.0f);
			goMessage.GetComponent<RectTransform>().sizeDelta		 = new Vector2(goMessage.GetComponent<RectTransform>().sizeDelta.x, (fUp + Mathf.Abs(fDown))  - gameObject.GetComponent<RectTransform>().sizeDelta.y);
		}

		//============================================================
		//============================================================
		if (dicParam.ContainsKey(MC_WindowMng.KEY_ENABLE_ESCAPE)) {
			// Only "1" enables escape and any other value disables it; without the key, the flag
			// keeps whatever value it already had.
			if (dicParam[MC_WindowMng.KEY_ENABLE_ESCAPE] == "1") {
				bEnableEscape = true;
			} else {
				bEnableEscape = false;
			}
		}
	}

	//============================================================
	//============================================================
	override public void onClickEscape()
	{
		if( bEnableEscape == false ){
			return;
		}
		// This returns only when the state is not PLAY and the act type is also not STANDARD, so
		// either condition alone lets escape close the window.
		if( MC_DrawStyle.E_ACT_STATE.PLAY != GetComponent<MC_DrawStyle>().getState() &&
			MC_DrawStyle.E_ACT_TYPE.STANDARD != GetComponent<MC_DrawStyle>().getActType() ){
			return;
		}

		// 閉じるボタン押下
		MC_WindowMng.getInstance.closeWindow(nPrevId);
	}

	//============================================================
	//============================================================
	public void onRightButtonClick()
	{
		if( MC_DrawStyle.E_ACT_STATE.PLAY != GetComponent<MC_DrawStyle>().getState() ){
			return;
		}

		if (false == string.IsNullOrEmpty(sSeRightClick)) {
			MC_Sound.getInstance.loadPlaySE(sSeRightClick, string.Empty);
		}
		if (null != onRightClick) {
			// The callbacks receive ONE for the right button, TWO for left, THREE for center and
			// ZERO for close.
			onRightClick(this.gameObject, MC_WindowMng.E_BTN_TYPE.ONE);
		}
	}

	//============================================================
	//============================================================
	public void onLeftButtonClick()
	{
		if( MC_DrawStyle.E_ACT_STATE.PLAY != GetComponent<MC_DrawStyle>().getState() ){
			return;
		}

		if (false == string.IsNullOrEmpty(sSeLeftClick)) {
			MC_Sound.getInstance.loadPlaySE(sSeLeftClick, string.Empty);
		}
		if (null != onLeftClick) {
			onLeftClick(this.gameObject, MC_WindowMng.E_BTN_TYPE.TWO);
		}
	}

	//============================================================
	//============================================================
	public void onCenterButtonClick()
	{
		if( MC_DrawStyle.E_ACT_STATE.PLAY != GetComponent<MC_DrawStyle>().getState() ){
			return;
		}

		if (false == string.IsNullOrEmpty(sSeCenterClick)) {
			MC_Sound.getInstance.loadPlaySE(sSeCenterClick, string.Empty);
		}
		if (null != onCenterClick) {
			onCenterClick(this.gameObject, MC_WindowMng.E_BTN_TYPE.THREE);
		}
	}

	//============================================================
	//============================================================
	public void onCloseButtonClick()
	{
		if( MC_DrawStyle.E_ACT_STATE.PLAY != GetComponent<MC_DrawStyle>().getState() ){
			return;
		}

		if (false == string.IsNullOrEmpty(sSeCloseClick)) {
			MC_Sound.getInstance.loadPlaySE(sSeCloseClick, string.Empty);
		}
		if (null != onCloseClick) {
			onCloseClick(this.gameObject, MC_WindowMng.E_BTN_TYPE.ZERO);
		} else {
			// With no close callback, the window closes itself through the manager, passing
			// nPrevId.
			MC_WindowMng.getInstance.closeWindow(nPrevId);
		}
	}
}
