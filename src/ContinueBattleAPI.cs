/*
 * Sends a request to continue a battle that spends the given number of coins. On reply it
 * refreshes the user status, records the server error code, and reports the transfer result
 * through the callback.
 */
using UnityEngine;
using UnityEngine.UI;


public class ContinueBattleAPI : MC_ApiBase
{
	public ContinueBattleAPI(int nMikuCoin, OnSuccess onSuccess)
	{
		onConnected = onSuccess;

		// The user ID is parsed from the config string; int.Parse throws FormatException if that
		// string is not numeric.
		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(int.Parse(Singleton<MC_Config>.getInstance.sUserId), string.Empty);
		wwwUnit.addParam("USER_ID", int.Parse(Singleton<MC_Config>.getInstance.sUserId));
		wwwUnit.addParam("UUID", Singleton<MC_Config>.getInstance.sUuId);
		wwwUnit.addParam("TRANSACTIONID", sTransactionId);
		wwwUnit.addParam("STONE_CNT", nMikuCoin);
		
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/battle" + phpName;
	}

	public override void onCompleted(WWW www)
	{
		if (isError(www, true) == true)
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		MC_User.SetU_Status(dicJson);

		// The unboxing cast only works when the JSON value is stored as a long; any other boxed
		// type throws InvalidCastException.
		Singleton<MC_GameMaster>.getInstance.nErrorCode = (int)(long)dicJson["ERR_CODE"];

		if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
		{
			// 正常通信
			onConnected.Invoke(true);
		}
		else
		{
			// 切断
			onConnected.Invoke(false);
		}

		eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
