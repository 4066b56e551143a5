/*
 * Requests rookie bonus data for the configured user from the login API path. It copies the
 * L_ROOKIE_BONUS and L_ITEM_INFO lists into game data and local storage, and records the login
 * count and background name on MC_GameMaster. The callback runs with true only when the request
 * unit reached DONE; the state ends as ERROR, with the callback skipped, or as COMPLETE.
 */
using System.Collections.Generic;

public class CheckRookieBonusAPI : MC_ApiBase
{
	private int nUserId;

	private string sUuid = string.Empty;

	public CheckRookieBonusAPI(MC_ApiBase.OnSuccess onSuccess)
	{
		this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
		this.onConnected = onSuccess;
		this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(this.nUserId, this.sUuid);
		this.wwwUnit.addParam("USER_ID", this.nUserId);
		this.wwwUnit.addParam("UUID", this.sUuid);
		this.wwwUnit.addParam("TRANSACTIONID", this.sTransactionId);
		this.wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/login" + this.phpName;
	}

	public override void onCompleted(UnityEngine.WWW www)
	{
		if (base.isError(www, true))
		{
			this.eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}
		Singleton<MC_GameData>.getInstance.setParams<L_ROOKIE_BONUS>((Dictionary<string, object>)this.dicJson["L_ROOKIE_BONUS"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_ROOKIE_BONUS>(Singleton<MC_GameData>.getInstance.listL_RookieBonus);
		Singleton<MC_GameData>.getInstance.setParams<L_ITEM_INFO>((Dictionary<string, object>)this.dicJson["L_ITEM_INFO"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_ITEM_INFO>(Singleton<MC_GameData>.getInstance.listL_ItemInfo);
		// LOGIN_COUNT goes through ToString and int.Parse, so numeric and string JSON values are
		// both accepted; a missing key or non-integer text throws before the callback runs.
		Singleton<MC_GameMaster>.getInstance.nRookieBonusLoginCount = int.Parse(this.dicJson["LOGIN_COUNT"].ToString());
		Singleton<MC_GameMaster>.getInstance.sRookieBonusBackground = (string)this.dicJson["BACKGROUND"];
		if (this.wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
		{
			this.onConnected(true);
		}
		else
		{
			this.onConnected(false);
		}
		this.eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
