/*
 * Builds a debug window from setParam. It reads a count and, for each index, a message and an
 * on/off flag, and adds one toggle row per index to a vertical, single-column scroll list. Toggle
 * colour mirrors state, red when on and white when off. Toggle and close clicks are forwarded only
 * while this window is the manager's current window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/*
 *  @Class Name : Win_QuestDebug
 *  @Comment    : デバッグ項目を表示するウインダウです
 * 
 * 					
 * 	@Functions
 * 					Awake			: 初期処理
 */

public class MC_WinQuestDebug : MC_WinBase {
	
	/*--------
	name   : Awake()
	summary: 初期処理
	arg    :
	return : -
	--------*/
	void Awake () {
	}

	
	/*--------
	name   : setParam()
	summary: ダイアログ画面生成時に親から呼ばれる
	arg    :
		dicParam	初期化に必要な情報
	return : -
	--------*/
	override public void setParam(Dictionary<string, string> dicParam)
	{
		if(null != dicParam)
		{
			GameObject obj;
			GameObject goRoot = transform.FindChild("BG").gameObject;
			// ScrollView作成
			GameObject goScroll = GX_ugUtility.createScrollView("Debug_scroll", goRoot, false, true, 100, 200);
			// GridLayOut作成
			GameObject goGrid = GX_ugUtility.createGrid("Debug_grid", goScroll, new Vector2(500.0f, 100.0f), new Vector2(0.0f, 10.0f), GridLayoutGroup.Axis.Vertical, TextAnchor.UpperCenter, GridLayoutGroup.Constraint.FixedColumnCount, 1);
			// ContentSizeFitter
			GX_ugUtility.addContentSizeFitter(goGrid, ContentSizeFitter.FitMode.PreferredSize, ContentSizeFitter.FitMode.PreferredSize);


			// "DebugMess_count" must be present and numeric. For each index i below it,
			// "DebugMess_i" and "DebugMode_i" must also exist. For example, a count of 2 needs
			// "DebugMess_0", "DebugMode_0", "DebugMess_1" and "DebugMode_1".
			for (int iIndex = 0; iIndex < int.Parse(dicParam["DebugMess_count"]); iIndex++)
			{
				obj = GX_ugUtility.createImage("Toggle_" + iIndex, goGrid, null);
				// A toggle starts on only when its flag is the string "1".
				GX_ugUtility.addToggle_Color(obj, onToggleClick, dicParam["DebugMode_" + iIndex] == "1");

				if (obj.GetComponent<Toggle>().isOn)
				{
					obj.GetComponent<Image>().color = Color.red;
				}
				else
				{
					obj.GetComponent<Image>().color = Color.white;
				}

				obj = GX_ugUtility.createText("Debug_Text" + iIndex, obj, SingletonMono<ResourceMng>.getInstance.getResource("Font") as Font, dicParam["DebugMess_" + iIndex], 32, Color.black);
				// The label ignores raycasts, so clicks reach the toggle image beneath it.
				obj.GetComponent<Text>().raycastTarget = false;
				GX_ugUtility.addContentSizeFitter(obj, ContentSizeFitter.FitMode.PreferredSize, ContentSizeFitter.FitMode.PreferredSize);

			}

			// GridLayOutの中心/0点中心にする
			goGrid.transform.localPosition = Vector3.zero;

			// The grid becomes the scroll content only after all rows exist.
			goScroll.GetComponent<ScrollRect>().content = goGrid.GetComponent<RectTransform>();
		}
	}

	/*--------
	name   : onToggleClick()
	summary: トグルクリック
	arg    :
		go	クリック元のGameObject
	return : -
	--------*/
	public void onToggleClick(GameObject go)
	{
		if (go.GetComponent<Toggle>().isOn)
		{
			go.GetComponent<Image>().color = Color.red;
		}
		else
		{
			go.GetComponent<Image>().color = Color.white;
		}

		// The colour changes before this check, so a toggle on a window that is not on top still
		// changes colour but sends no callback.
		if(this.nEntryId != Singleton<MC_WindowMng>.getInstance.getCurrentWindowId())
		{
			return;
		}

		if(onRightClick != null) {
			onRightClick(go, MC_WindowMng.E_BTN_TYPE.ONE);
		}
	}

	/*--------
	name   : onCloseButtonClick()
	summary: 閉じるボタンクリック
	arg    :
	return : -
	--------*/
	public void onCloseButtonClick()
	{
		if(this.nEntryId != Singleton<MC_WindowMng>.getInstance.getCurrentWindowId())
		{
			return;
		}

		if(onCloseClick != null) {
			onCloseClick(base.gameObject, MC_WindowMng.E_BTN_TYPE.ZERO);
		} else {
			Singleton<MC_WindowMng>.getInstance.closeWindow(nPrevId);
		}
	}
}
