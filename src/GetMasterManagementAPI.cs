using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fetches the version of every master table and the server time. The list is kept in memory only;
/// Home saves it once every changed table has been downloaded.
/// </summary>
public class GetMasterManagementAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;

	public GetMasterManagementAPI(OnSuccess onSuccess)
	{
		nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid = Singleton<MC_Config>.getInstance.sUuId;
		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
		wwwUnit.addParam("USER_ID", nUserId);
		wwwUnit.addParam("UUID", sUuid);
		wwwUnit.addParam("TRANSACTIONID", sTransactionId);
		wwwUnit.addParam("PLATFORM", 2);

		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + phpName;
	}

	public override void onCompleted(WWW www)
	{
		if (isError(www, true) == true)
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		// マスター管理情報
		Singleton<MC_GameData>.getInstance.setParams<M_MASTER_MANAGEMENT>((Dictionary<string, object>)dicJson["M_MASTER_MANAGEMENT"]);

		// サーバー時刻
		Singleton<MC_GameMaster>.getInstance.sMasterManagementNowDate = dicJson["NOW_DATE"].ToString();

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
