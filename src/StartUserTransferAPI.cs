/*
 * Requests a transfer of a user account using a customer id and password. The constructor posts
 * the common user id, UUID and transaction id, plus the credentials, the app version and a
 * platform type, to the setting endpoint. On success, onCompleted stores the returned U_TRANSFER
 * record in game data and local storage and refreshes user status. It then persists the stored
 * user id before firing the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class StartUserTransferAPI: MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;
	
	public StartUserTransferAPI(	string sCustomerId,
									string sPassword,
									string sAppVer,
									MC_ApiBase.OnSuccess onSuccess)
	{
		//api共通
		nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid = Singleton<MC_Config>.getInstance.sUuId;
		onConnected = onSuccess;
		
		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId,sUuid);
		
		wwwUnit.addParam("USER_ID",nUserId);
		wwwUnit.addParam("UUID",sUuid);
		wwwUnit.addParam("TRANSACTIONID",sTransactionId);
		
		wwwUnit.addParam("CUSTOMER_ID",sCustomerId);
		wwwUnit.addParam("PASSWORD",sPassword);
		wwwUnit.addParam("APP_VERSION",sAppVer);
		wwwUnit.addParam("PLATFORM_TYPE",2);
		
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/setting" + phpName;
	}

	public override void onCompleted(WWW www)
	{
		if(isError(www, true))
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		// The parsed U_TRANSFER entry must be a string-keyed dictionary for this cast to succeed.
		Singleton<MC_GameData>.getInstance.setParam<U_TRANSFER>((Dictionary<string,object>) dicJson["U_TRANSFER"]);
		Singleton<MC_LocalData>.getInstance.saveData<U_TRANSFER>(Singleton<MC_GameData>.getInstance.cU_Transfer);
		
		MC_User.SetU_Status(dicJson);
		
		// Only the first loaded U_STATUS row is used. An empty list or a non-positive id leaves
		// the "userid" preference untouched.
		List<U_STATUS> u_statusList = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND);
		if(u_statusList != null && u_statusList.Count > 0 && u_statusList[0].USER_ID > 0)
		{
			PlayerPrefs.SetInt ("userid" , u_statusList[0].USER_ID);
			PlayerPrefs.Save();
		}
		
		// The callback gets true only when the request unit reports DONE; in either case the state
		// ends as COMPLETE.
		if( wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE )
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
