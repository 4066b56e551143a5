/*
 * Shows up to four skill slots in a menu and forwards taps to the base callbacks. Awake applies
 * sprites from the MC_SP_Quest atlas. setParam fills or hides each slot and hooks its
 * MC_MouseEvent taps. The tap and close handlers act only while MC_DrawStyle reports PLAY and the
 * window manager reports this window as current.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class MC_WinMagicalSkill : MC_WinBase
{
	//============================================================
	void Awake()
	{
		gameObject.transform.FindChild("BG").GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Quest", "Battle_SkillMenu_Background.png");
		gameObject.transform.FindChild("BG/Tab").GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Quest", "Battle_SkillMenu_Header.png");
		gameObject.transform.FindChild("Button/CloseButton").GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Quest", "Battle_SkillMenu_Close.png");

		// Slots Skill_0 to Skill_3 are optional, and any missing slot is skipped.
		for (int i = 0; i < 4; i++) {
			if (true == gameObject.transform.FindChild("BG/Skill_" + i)) {
				gameObject.transform.FindChild("BG/Skill_" + i + "/Base").GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Quest", "Battle_SkillMenu_Button.png");
			}
		}
	}

	//============================================================
	//============================================================
	override public void setParam(Dictionary<string, string> dicParam)
	{
		if (null != dicParam) {
			for (int i = 0; i < 4; i++) {
				Transform trans = gameObject.transform.FindChild("BG/Skill_" + i);
				if (null == trans) {
					continue;
				}

				// Example: SkillNum "2" fills Skill_0 and Skill_1 and deactivates Skill_2 and
				// Skill_3. Each filled slot needs SkillName_, SkillCount_, SkillCountTotal_ and
				// SkillUse_ entries for its index, or the lookup throws.
				if (i < int.Parse(dicParam["SkillNum"])) {
					trans.FindChild("SkillName").GetComponent<Text>().text = dicParam["SkillName_" + i];
					trans.FindChild("SkillCount").GetComponent<Text>().text = dicParam["SkillCount_" + i];
					trans.FindChild("SkillCountTotal").GetComponent<Text>().text = dicParam["SkillCountTotal_" + i];

					trans.gameObject.GetComponent<MC_MouseEvent>().onShortTap = this.onSkillClick_short;
					trans.gameObject.GetComponent<MC_MouseEvent>().onLongTap  = this.onSkillClick_long;
					// A SkillUse of 0 only greys the slot's base; its tap handlers are still
					// assigned above.
					if (0 == int.Parse(dicParam["SkillUse_" + i])) {
						trans.FindChild("Base").GetComponent<Image>().color = Color.gray;
					}
				} else {
					trans.gameObject.SetActive(false);
				}
			}
		}
	}	

	//============================================================
	//============================================================
	public void onSkillClick_short(GameObject go)
	{
		if( MC_DrawStyle.E_ACT_STATE.PLAY != GetComponent<MC_DrawStyle>().getState() ){
			return;
		}
		
		int nId = MC_WindowMng.getInstance.getCurrentWindowId();
		if (nEntryId != nId) {
			return;
		}

		if (null != onRightClick) {
			// A short tap reports the tapped slot's object with ONE; a long tap uses the same
			// onRightClick callback but reports TWO.
			onRightClick(go, MC_WindowMng.E_BTN_TYPE.ONE);
		}
	}

	//============================================================
	//============================================================
	public void onSkillClick_long(GameObject go)
	{
		if( MC_DrawStyle.E_ACT_STATE.PLAY != GetComponent<MC_DrawStyle>().getState() ){
			return;
		}
		
		int nId = MC_WindowMng.getInstance.getCurrentWindowId();
		if (nEntryId != nId) {
			return;
		}

		if (null != onRightClick) {
			onRightClick(go, MC_WindowMng.E_BTN_TYPE.TWO);
		}
	}

	//============================================================
	//============================================================
	public void onCloseButtonClick()
	{
		if( MC_DrawStyle.E_ACT_STATE.PLAY != GetComponent<MC_DrawStyle>().getState() ){
			return;
		}
		
		int nId = MC_WindowMng.getInstance.getCurrentWindowId();
		if (nEntryId != nId) {
			return;
		}

		if (null != onCloseClick) {
			onCloseClick(this.gameObject, MC_WindowMng.E_BTN_TYPE.ZERO);
		} else {
			// With no close callback, the window closes itself with nPrevId.
			MC_WindowMng.getInstance.closeWindow(nPrevId);
		}
	}	
}
