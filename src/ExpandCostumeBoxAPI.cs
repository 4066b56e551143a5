/*
 * Asks the server to expand the costume box, sending the user, a fresh transaction id and the
 * stone count, possession limit and owned stones to the avatar address. An error reply only sets
 * ERROR. Otherwise the reply updates the user status and stores ERR_CODE in nCostumeBoxErrCode.
 * The callback learns whether the transfer ended DONE, and the state becomes COMPLETE.
 */
using UnityEngine;

/// <summary>
/// Spends stones to raise the costume box limit (COSTUME_MAX) and records the server's error code.
/// </summary>
public class ExpandCostumeBoxAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;

	public ExpandCostumeBoxAPI(int nStoneCnt, int nPossessionLimit, int nOwnedStone, OnSuccess onSuccess)
	{
		nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid = Singleton<MC_Config>.getInstance.sUuId;

		// コスチュームボックス拡張 API
		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
		wwwUnit.addParam("USER_ID", nUserId);
		wwwUnit.addParam("UUID", sUuid);
		wwwUnit.addParam("TRANSACTIONID", sTransactionId);
		wwwUnit.addParam("STONE_CNT", nStoneCnt);
		wwwUnit.addParam("POSSESSION_LIMIT", nPossessionLimit);
		wwwUnit.addParam("OWNED_STONE", nOwnedStone);

		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/avatar/" + phpName;
	}

	public override void onCompleted(WWW www)
	{
		if (isError(www, true) == true)
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		MC_User.SetU_Status(dicJson);

		// 0: success, 104: limit reached, 110: retry, other: system error
		Singleton<MC_GameMaster>.getInstance.nCostumeBoxErrCode = (int)(long)dicJson["ERR_CODE"];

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
