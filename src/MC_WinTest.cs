using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/*
 *  @Class Name : MC_WinTest
 *  @Comment    : テスト用ウインダウです
 * 
 * 					
 * 	@Functions
 * 		Awake				: 初期処理
 * 		onDestroy			：ゲームオブジェクト削除時に呼ばれる
 */


public class MC_WinTest : MC_WinBase {

	/*--------
	name   : onDestroy()
	summary: ゲームオブジェクト削除時に呼ばれる
	arg    :
	return : -
	--------*/
	void OnDestroy()
	{
	}
	

	/*--------
	name   : setParam()
	summary: ダイアログ画面生成時に親から呼ばれる
	arg    :
		dicParam	初期化に必要な情報
	return : -
	--------*/
	override public void setParam(System.Collections.Generic.Dictionary<string, string> dicParam)
	{
	}
	
	/*--------
	name   : cbWindowClick()
	summary: ウィンドウクリックで次へ移動
	arg    :
	return : -
	--------*/
	public void cbWindowClick()
	{
		if(Singleton<MC_WindowMng>.getInstance.getCurrentWindowId() != nEntryId)
		{
			return;
		}

		// STATE確認
		if(base.GetComponent<MC_DrawStyle>().getState() == MC_DrawStyle.E_ACT_STATE.PLAY)
		{
			// Windows with entry ids below 2 swap in a new test window; from id 2 on the click
			// closes it, which bounds the chain.
			if (nEntryId < 2)
			{
				// CHANGE mode loads the "Win_Test" prefab from "Graphics/Common/Prefab/" with no
				// parameters or callbacks.
				Singleton<MC_WindowMng>.getInstance.addLoadPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Test", "Graphics/Common/Prefab/", null, null, null, null, null);
			}
			else
			{
				Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			}
		}
	}
}
