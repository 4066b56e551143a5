/*
 * Requests the event point list for the current user from the quest address. On a good reply the
 * L_EVENT_POINT rows fill MC_GameData and are saved locally, and NOW_DATE is kept as a string. The
 * callback learns whether the transfer ended DONE, and the state becomes COMPLETE; an error reply
 * only sets ERROR.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fetches the event point list and the server time that ItemList compares the button dates with.
/// </summary>
public class GetEventPointListAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;

	public GetEventPointListAPI(OnSuccess onSuccess)
	{
		nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid = Singleton<MC_Config>.getInstance.sUuId;
		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
		wwwUnit.addParam("USER_ID", nUserId);
		wwwUnit.addParam("UUID", sUuid);
		wwwUnit.addParam("TRANSACTIONID", sTransactionId);

		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/quest" + phpName;
	}

	public override void onCompleted(WWW www)
	{
		if (isError(www, true) == true)
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		// イベントポイント情報
		Singleton<MC_GameData>.getInstance.setParams<L_EVENT_POINT>((Dictionary<string, object>)dicJson["L_EVENT_POINT"]);
		// The save must follow setParams, since it writes the list setParams has just filled.
		Singleton<MC_LocalData>.getInstance.saveData<L_EVENT_POINT>(Singleton<MC_GameData>.getInstance.listL_EventPoint);

		// サーバー時刻
		Singleton<MC_GameMaster>.getInstance.sEventPointNowDate = dicJson["NOW_DATE"].ToString();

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
