/*
 * Requests the exchange list for the current user from the exchange address. On a good reply,
 * L_EXCHANGE and L_EXCHANGE_ITEM each fill their MC_GameData list, which is then saved locally.
 * The callback learns whether the transfer ended DONE, and the state becomes COMPLETE; an error
 * reply only sets ERROR.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fetches the normal exchange list and its items; Exchange reads them from local storage.
/// </summary>
public class GetExchangeListAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;

	public GetExchangeListAPI(OnSuccess onSuccess)
	{
		nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid = Singleton<MC_Config>.getInstance.sUuId;
		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
		wwwUnit.addParam("USER_ID", nUserId);
		wwwUnit.addParam("UUID", sUuid);
		wwwUnit.addParam("TRANSACTIONID", sTransactionId);

		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/exchange" + phpName;
	}

	public override void onCompleted(WWW www)
	{
		if (isError(www, true) == true)
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		// 交換所情報
		Singleton<MC_GameData>.getInstance.setParams<L_EXCHANGE>((Dictionary<string, object>)dicJson["L_EXCHANGE"]);
		// Each save follows its own setParams, so the stored rows match the reply just read.
		Singleton<MC_LocalData>.getInstance.saveData<L_EXCHANGE>(Singleton<MC_GameData>.getInstance.listL_Exchange);

		// 交換アイテム情報
		Singleton<MC_GameData>.getInstance.setParams<L_EXCHANGE_ITEM>((Dictionary<string, object>)dicJson["L_EXCHANGE_ITEM"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_EXCHANGE_ITEM>(Singleton<MC_GameData>.getInstance.listL_ExchangeItem);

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
