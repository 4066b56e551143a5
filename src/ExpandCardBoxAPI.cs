/*
 * Expands the card box by sending the coin cost, the possession limit and the coins held. On reply
 * it refreshes the user status, stores ERR_CODE in MC_GameMaster for the caller, and reports the
 * transfer result through the callback.
 */
using UnityEngine;
using UnityEngine.UI;


public class ExpandCardBoxAPI : MC_ApiBase
{
	private int nUserId;
	private int nStoneCnt;
	private int nPossessionLimit;
	private int nOwnedStone;
	private string sUuid = string.Empty;

	public ExpandCardBoxAPI(int nStoneCnt, int nPossessionLimit, int nOwnedStone, OnSuccess onSuccess)
	{
		nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid = Singleton<MC_Config>.getInstance.sUuId;
		this.nStoneCnt = nStoneCnt;
		this.nPossessionLimit = nPossessionLimit;
		this.nOwnedStone = nOwnedStone;

		// カードボックス拡張 API
		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
		wwwUnit.addParam("USER_ID", nUserId);
		wwwUnit.addParam("UUID", sUuid);
		wwwUnit.addParam("TRANSACTIONID", sTransactionId);
		wwwUnit.addParam("STONE_CNT", this.nStoneCnt);
		wwwUnit.addParam("POSSESSION_LIMIT", this.nPossessionLimit);
		wwwUnit.addParam("OWNED_STONE", this.nOwnedStone);
		
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/card/" + phpName;
	}

	public override void onCompleted(WWW www)
	{
		if (isError(www, true) == true)
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		MC_User.SetU_Status(dicJson);

		// The unboxing cast needs ERR_CODE stored as a long. A missing key or another boxed type
		// throws, so the callback never fires and the state is not set to COMPLETE.
		Singleton<MC_GameMaster>.getInstance.nCardBoxErrCode = (int)(long)dicJson["ERR_CODE"];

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
