/*
 * Collects a player name. setParam fills the caution text and a prefilled name. CheckUserName
 * validates the input field's current text and enables or disables the centre button. The button
 * handlers forward to the base callbacks without any state or current-window check.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MC_WinNameInput : MC_WinBase
{
	const int	LENGTH_PLAYER_NAME_MAX = 9;						// プレイヤー名の最大文字数

	//============================================================
	GameObject	goTitle;
	GameObject	goMessage;
	public		string			sInputName;

	//============================================================
	//============================================================
	void Awake()
	{
	}

	//============================================================
	override public void setParam(Dictionary<string, string> dicParam)
	{
		if (null == dicParam) {
			return;
		}
		// Both entries are optional; a missing key leaves the current text unchanged.
		if (true == dicParam.ContainsKey("Caution")) {
			transform.FindChild("Message/Caution").GetComponent<Text>().text = dicParam["Caution"];
		}

		if (true == dicParam.ContainsKey("Name")) {
			transform.FindChild("InputField").gameObject.GetComponent<InputField>().text =  dicParam["Name"];
		}
	}

	//============================================================
	//============================================================
	public void CheckUserName()
	{
		// sInputName holds the text from the most recent check.
		sInputName = transform.FindChild("InputField").gameObject.GetComponent<InputField>().text;
		// Length counts UTF-16 chars against a limit of 9. Example: a 10-char name sets the
		// length-over caution and disables the button. An empty name only disables the button and
		// leaves any caution shown. A name of 1 to 9 chars clears the caution and enables the
		// button.
		if(sInputName.Length == 0 || sInputName.Length > LENGTH_PLAYER_NAME_MAX ) {
			if( sInputName.Length > LENGTH_PLAYER_NAME_MAX ){
				transform.FindChild("Message/Caution").GetComponent<Text>().text = MC_CommonText.getInstance.Get("UserNameChange_LengthOver");
			}
			transform.FindChild("Button/CenterButton").gameObject.GetComponent<Button>().interactable = false;
		}else {
			transform.FindChild("Message/Caution").GetComponent<Text>().text = string.Empty;
			transform.FindChild("Button/CenterButton").gameObject.GetComponent<Button>().interactable = true;
		}
	}	

	//============================================================
	//============================================================
	public void onRightButtonClick()
	{
		if (null != onRightClick) {
			// The callbacks receive ONE for the right button, TWO for left, THREE for center and
			// ZERO for close, the same as in MC_WinCommon.
			onRightClick(this.gameObject, MC_WindowMng.E_BTN_TYPE.ONE);
		}
	}

	//============================================================
	//============================================================
	public void onLeftButtonClick()
	{
		if (null != onLeftClick) {
			onLeftClick(this.gameObject, MC_WindowMng.E_BTN_TYPE.TWO);
		}
	}

	//============================================================
	//============================================================
	public void onCenterButtonClick()
	{
		if (null != onCenterClick) {
			onCenterClick(this.gameObject, MC_WindowMng.E_BTN_TYPE.THREE);
		}
	}

	//============================================================
	//============================================================
	public void onCloseButtonClick()
	{
		if (null != onCloseClick) {
			onCloseClick(this.gameObject, MC_WindowMng.E_BTN_TYPE.ZERO);
		} else {
			// With no close callback, the window closes itself with nPrevId.
			MC_WindowMng.getInstance.closeWindow(nPrevId);
		}
	}
}
