/*
 * Sends the user's ID, UUID, a fresh transaction ID and a platform code to the API. On reply it
 * stores the server's master-management rows in game data and in local storage. Each stored row
 * names a table and a row count, and CheckDifferent loads the matching local table and compares
 * its size with that count. The caller's callback runs once the response has been processed, with
 * true only when the request unit reached DONE, and the API state ends as ERROR or COMPLETE.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckMasterTableAPI : MC_ApiBase
{
	/// <summary>
	/// Parsed from config in the constructor; int.Parse throws if the configured user ID is not a
	/// whole number, so construction fails before any request parameters are added.
	/// </summary>
	private int nUserId;

	private string sUuid = string.Empty;

	public CheckMasterTableAPI(MC_ApiBase.OnSuccess onSuccess)
	{
		this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
		this.onConnected = onSuccess;
		// A new transaction ID is made per instance from the user ID and UUID, so each object
		// stands for one request.
		this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(this.nUserId, this.sUuid);
		this.wwwUnit.addParam("USER_ID", this.nUserId);
		this.wwwUnit.addParam("UUID", this.sUuid);
		this.wwwUnit.addParam("TRANSACTIONID", this.sTransactionId);
		this.wwwUnit.addParam("PLATFORM", 2);
		// Unlike the other API classes here, no path segment sits between the base URL and
		// phpName.
		this.wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + this.phpName;
	}

	/// <summary>
	/// Returns true only when the local table named by TABLE_ID loads as a non-null list whose row
	/// count equals the server's CNT. For example, CNT 120 against 120 local M_CARD rows gives
	/// true, and 119 rows gives false. Every case loads the whole table with no condition, so the
	/// cost grows with the table's size.
	/// </summary>
	private bool CheckDifferent(M_MASTER_MANAGEMENT mData)
	{
		string tABLE_ID = mData.TABLE_ID;
		// A TABLE_ID that matches none of the cases, including null, falls through to return
		// false. A new master table therefore needs its own case here, or it is reported as a
		// mismatch.
		switch (tABLE_ID)
		{
		case "L_BOOK":
		{
			// A null list from loadData counts as a mismatch rather than as zero rows.
			List<L_BOOK> list = Singleton<MC_LocalData>.getInstance.loadData<L_BOOK>(null, MC_LocalData.E_CONDITION.AND);
			return list != null && mData.CNT == list.Count;
		}
		case "L_CARD":
		{
			List<L_CARD> list2 = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>(null, MC_LocalData.E_CONDITION.AND);
			return list2 != null && mData.CNT == list2.Count;
		}
		case "L_GACHA_RATE":
		{
			List<L_GACHA_RATE> list3 = Singleton<MC_LocalData>.getInstance.loadData<L_GACHA_RATE>(null, MC_LocalData.E_CONDITION.AND);
			return list3 != null && mData.CNT == list3.Count;
		}
		case "L_MISSION":
		{
			List<L_MISSION> list4 = Singleton<MC_LocalData>.getInstance.loadData<L_MISSION>(null, MC_LocalData.E_CONDITION.AND);
			return list4 != null && mData.CNT == list4.Count;
		}
		case "L_REWARD":
		{
			List<L_REWARD> list5 = Singleton<MC_LocalData>.getInstance.loadData<L_REWARD>(null, MC_LocalData.E_CONDITION.AND);
			return list5 != null && mData.CNT == list5.Count;
		}
		case "L_USER_AVATAR":
		{
			List<L_USER_AVATAR> list6 = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>(null, MC_LocalData.E_CONDITION.AND);
			return list6 != null && mData.CNT == list6.Count;
		}
		case "L_USER_AVATAR_BOOK":
		{
			List<L_USER_AVATAR_BOOK> list7 = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_BOOK>(null, MC_LocalData.E_CONDITION.AND);
			return list7 != null && mData.CNT == list7.Count;
		}
		case "L_USER_AVATAR_ITEM":
		{
			List<L_USER_AVATAR_ITEM> list8 = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(null, MC_LocalData.E_CONDITION.AND);
			return list8 != null && mData.CNT == list8.Count;
		}
		case "L_USER_AVATAR_MATERIAL":
		{
			List<L_USER_AVATAR_MATERIAL> list9 = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_MATERIAL>(null, MC_LocalData.E_CONDITION.AND);
			return list9 != null && mData.CNT == list9.Count;
		}
		case "M_AREA":
		{
			List<M_AREA> list10 = Singleton<MC_LocalData>.getInstance.loadData<M_AREA>(null, MC_LocalData.E_CONDITION.AND);
			return list10 != null && mData.CNT == list10.Count;
		}
		case "M_ATTRIBUTE":
		{
			List<M_ATTRIBUTE> list11 = Singleton<MC_LocalData>.getInstance.loadData<M_ATTRIBUTE>(null, MC_LocalData.E_CONDITION.AND);
			return list11 != null && mData.CNT == list11.Count;
		}
		case "M_AVATAR_ITEM":
		{
			List<M_AVATAR_ITEM> list12 = Singleton<MC_LocalData>.getInstance.loadData<M_AVATAR_ITEM>(null, MC_LocalData.E_CONDITION.AND);
			return list12 != null && mData.CNT == list12.Count;
		}
		case "M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM":
		{
			List<M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM> list13 = Singleton<MC_LocalData>.getInstance.loadData<M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM>(null, MC_LocalData.E_CONDITION.AND);
			return list13 != null && mData.CNT == list13.Count;
		}
		case "M_BATTLE_SOUND":
		{
			List<M_BATTLE_SOUND> list14 = Singleton<MC_LocalData>.getInstance.loadData<M_BATTLE_SOUND>(null, MC_LocalData.E_CONDITION.AND);
			return list14 != null && mData.CNT == list14.Count;
		}
		case "M_CARD":
		{
			List<M_CARD> list15 = Singleton<MC_LocalData>.getInstance.loadData<M_CARD>(null, MC_LocalData.E_CONDITION.AND);
			return list15 != null && mData.CNT == list15.Count;
		}
		case "M_CHARACTER":
		{
			List<M_CHARACTER> list16 = Singleton<MC_LocalData>.getInstance.loadData<M_CHARACTER>(null, MC_LocalData.E_CONDITION.AND);
			return list16 != null && mData.CNT == list16.Count;
		}
		case "M_EFFECT":
		{
			List<M_EFFECT> list17 = Singleton<MC_LocalData>.getInstance.loadData<M_EFFECT>(null, MC_LocalData.E_CONDITION.AND);
			return list17 != null && mData.CNT == list17.Count;
		}
		case "M_EVENT":
		{
			List<M_EVENT> list18 = Singleton<MC_LocalData>.getInstance.loadData<M_EVENT>(null, MC_LocalData.E_CONDITION.AND);
			return list18 != null && mData.CNT == list18.Count;
		}
		case "M_EVENT_QUEST":
		{
			List<M_EVENT_QUEST> list19 = Singleton<MC_LocalData>.getInstance.loadData<M_EVENT_QUEST>(null, MC_LocalData.E_CONDITION.AND);
			return list19 != null && mData.CNT == list19.Count;
		}
		case "M_GACHA_LIST":
		{
			List<M_GACHA_LIST> list20 = Singleton<MC_LocalData>.getInstance.loadData<M_GACHA_LIST>(null, MC_LocalData.E_CONDITION.AND);
			return list20 != null && mData.CNT == list20.Count;
		}
		case "M_HOME_BANNER":
		{
			List<M_HOME_BANNER> list21 = Singleton<MC_LocalData>.getInstance.loadData<M_HOME_BANNER>(null, MC_LocalData.E_CONDITION.AND);
			return list21 != null && mData.CNT == list21.Count;
		}
		case "M_INFORMATION":
		{
			List<M_INFORMATION> list22 = Singleton<MC_LocalData>.getInstance.loadData<M_INFORMATION>(null, MC_LocalData.E_CONDITION.AND);
			return list22 != null && mData.CNT == list22.Count;
		}
		case "M_MUSIC":
		{
			List<M_MUSIC> list23 = Singleton<MC_LocalData>.getInstance.loadData<M_MUSIC>(null, MC_LocalData.E_CONDITION.AND);
			return list23 != null && mData.CNT == list23.Count;
		}
		case "M_QUEST":
		{
			List<M_QUEST> list24 = Singleton<MC_LocalData>.getInstance.loadData<M_QUEST>(null, MC_LocalData.E_CONDITION.AND);
			return list24 != null && mData.CNT == list24.Count;
		}
		case "M_SETTING":
		{
			List<M_SETTING> list25 = Singleton<MC_LocalData>.getInstance.loadData<M_SETTING>(null, MC_LocalData.E_CONDITION.AND);
			return list25 != null && mData.CNT == list25.Count;
		}
		case "M_SKILL":
		{
			List<M_SKILL> list26 = Singleton<MC_LocalData>.getInstance.loadData<M_SKILL>(null, MC_LocalData.E_CONDITION.AND);
			return list26 != null && mData.CNT == list26.Count;
		}
		case "M_SKILL_DETAIL":
		{
			List<M_SKILL_DETAIL> list27 = Singleton<MC_LocalData>.getInstance.loadData<M_SKILL_DETAIL>(null, MC_LocalData.E_CONDITION.AND);
			return list27 != null && mData.CNT == list27.Count;
		}
		case "M_SKILL_GROWTH":
		{
			List<M_SKILL_GROWTH> list28 = Singleton<MC_LocalData>.getInstance.loadData<M_SKILL_GROWTH>(null, MC_LocalData.E_CONDITION.AND);
			return list28 != null && mData.CNT == list28.Count;
		}
		case "M_SKILL_TARGET":
		{
			List<M_SKILL_TARGET> list29 = Singleton<MC_LocalData>.getInstance.loadData<M_SKILL_TARGET>(null, MC_LocalData.E_CONDITION.AND);
			return list29 != null && mData.CNT == list29.Count;
		}
		case "M_SOUND":
		{
			List<M_SOUND> list30 = Singleton<MC_LocalData>.getInstance.loadData<M_SOUND>(null, MC_LocalData.E_CONDITION.AND);
			return list30 != null && mData.CNT == list30.Count;
		}
		case "M_STAGE":
		{
			List<M_STAGE> list31 = Singleton<MC_LocalData>.getInstance.loadData<M_STAGE>(null, MC_LocalData.E_CONDITION.AND);
			return list31 != null && mData.CNT == list31.Count;
		}
		case "M_TARGET":
		{
			List<M_TARGET> list32 = Singleton<MC_LocalData>.getInstance.loadData<M_TARGET>(null, MC_LocalData.E_CONDITION.AND);
			return list32 != null && mData.CNT == list32.Count;
		}
		case "M_TARGET_CHARACTER":
		{
			List<M_TARGET_CHARACTER> list33 = Singleton<MC_LocalData>.getInstance.loadData<M_TARGET_CHARACTER>(null, MC_LocalData.E_CONDITION.AND);
			return list33 != null && mData.CNT == list33.Count;
		}
		case "M_TARGET_SET":
		{
			List<M_TARGET_SET> list34 = Singleton<MC_LocalData>.getInstance.loadData<M_TARGET_SET>(null, MC_LocalData.E_CONDITION.AND);
			return list34 != null && mData.CNT == list34.Count;
		}
		case "M_TEXT":
		{
			List<M_TEXT> list35 = Singleton<MC_LocalData>.getInstance.loadData<M_TEXT>(null, MC_LocalData.E_CONDITION.AND);
			return list35 != null && mData.CNT == list35.Count;
		}
		case "M_TUTORIAL_NAVI_LIST":
		{
			List<M_TUTORIAL_NAVI_LIST> list36 = Singleton<MC_LocalData>.getInstance.loadData<M_TUTORIAL_NAVI_LIST>(null, MC_LocalData.E_CONDITION.AND);
			return list36 != null && mData.CNT == list36.Count;
		}
		}
		// Reached only for TABLE_IDs not listed in the cases above.
		return false;
	}

	public override void onCompleted(WWW www)
	{
		// On error the state becomes ERROR and the callback is not invoked, so a caller waiting on
		// onSuccess gets no call from this path.
		if (base.isError(www, true))
		{
			this.eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}
		// The cast expects the response JSON to hold an M_MASTER_MANAGEMENT object; a missing key
		// or another type throws here. setParams fills listM_MasterManagement, which the next line
		// saves to local storage.
		Singleton<MC_GameData>.getInstance.setParams<M_MASTER_MANAGEMENT>((Dictionary<string, object>)this.dicJson["M_MASTER_MANAGEMENT"]);
		Singleton<MC_LocalData>.getInstance.saveData<M_MASTER_MANAGEMENT>(Singleton<MC_GameData>.getInstance.listM_MasterManagement);
		// Rows are read back from local storage after saving, so the comparison runs on what was
		// actually stored rather than on the in-memory list.
		List<M_MASTER_MANAGEMENT> listLocalData = Singleton<MC_LocalData>.getInstance.loadData<M_MASTER_MANAGEMENT>(null, MC_LocalData.E_CONDITION.AND);
		bool flag = true;
		for (int i = 0; i < listLocalData.Count; i++)
		{
			// Find returns the first row with this TABLE_ID, so with duplicate IDs each duplicate
			// checks that first row. Because the row at index i is itself in the list, Find does
			// not return null here.
			M_MASTER_MANAGEMENT mMaster = listLocalData.Find((M_MASTER_MANAGEMENT mData) => mData.TABLE_ID == listLocalData[i].TABLE_ID);
			if (!this.CheckDifferent(mMaster))
			{
				flag = false;
			}
		}
		// The callback's argument depends only on the request unit's state: true for DONE, false
		// otherwise.
		if (this.wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
		{
			this.onConnected(true);
		}
		else
		{
			this.onConnected(false);
		}
		// COMPLETE is set after the callback returns, so code polling eApiState sees completion
		// only once the callback has run.
		this.eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
