/*
 * Sends the user id, UUID and a fresh transaction id. On a good reply onCompleted parses
 * L_GACHA_LIST into MC_GameData, saves that list, calls back with the transfer result, then sets
 * COMPLETE. An error only sets ERROR and never calls back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fetches the gacha line-up; GachaMenu reads it from local storage.
/// </summary>
public class GetGachaListAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;

	public GetGachaListAPI(OnSuccess onSuccess)
	{
		// int.Parse throws when the configured user id is not a whole number.
		nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid = Singleton<MC_Config>.getInstance.sUuId;
		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
		wwwUnit.addParam("USER_ID", nUserId);
		wwwUnit.addParam("UUID", sUuid);
		wwwUnit.addParam("TRANSACTIONID", sTransactionId);

		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/gacha/" + phpName;
	}

	public override void onCompleted(WWW www)
	{
		if (isError(www, true) == true)
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		// ガチャ一覧
		Singleton<MC_GameData>.getInstance.setParams<L_GACHA_LIST>((Dictionary<string, object>)dicJson["L_GACHA_LIST"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_GACHA_LIST>(Singleton<MC_GameData>.getInstance.listL_GachaList);

		if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
		{
			onConnected(true);
		}
		else
		{
			onConnected(false);
		}

		eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
