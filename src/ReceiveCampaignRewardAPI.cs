/*
 * Sends a numeric serial code to the special endpoint. When the reply is good, the user status is
 * refreshed and the reward list is rebuilt in MC_GameData and saved. The IS_SUCCESS value and the
 * server MESSAGE are then left on MC_GameMaster, where the caller can read them once the callback
 * fires.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using E_API_STATE = MC_ApiMng.E_API_STATE;

public class ReceiveCampaignRewardAPI : MC_ApiBase {

	private int nUserId;
	private string sUuid = string.Empty;

	public ReceiveCampaignRewardAPI( int nSerialCode, OnSuccess onSuccess )
	{
		nUserId	= int.Parse( Singleton<MC_Config>.getInstance.sUserId );
		sUuid	= Singleton<MC_Config>.getInstance.sUuId;

		onConnected	= onSuccess;

		sTransactionId	= Singleton<MC_ApiMng>.getInstance.createTransactionID( nUserId, sUuid );

		wwwUnit.addParam( "USER_ID",			nUserId );
		wwwUnit.addParam( "UUID",				sUuid );
		wwwUnit.addParam( "TRANSACTIONID",		sTransactionId );
        wwwUnit.addParam("SERIAL_CODE", nSerialCode);
    
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/special" + phpName;
	}
		
	public override void onCompleted( WWW www )
	{
		if( true == isError( www, true ) ) {				// 異常

			eApiState	= E_API_STATE.ERROR;

			return;
		}

        MC_User.SetU_Status( dicJson );
        Singleton<MC_GameData>.getInstance.setParams<L_REWARD>( (Dictionary<string, object>)dicJson["L_REWARD"] );
        // The save reads listL_Reward as setParams just rebuilt it, so it must stay after the line
        // above.
        Singleton<MC_LocalData>.getInstance.saveData<L_REWARD>( Singleton<MC_GameData>.getInstance.listL_Reward );

        // IS_SUCCESS is kept as an int here, so a 0/1 value parses; bool.Parse would reject it.
        Singleton<MC_GameMaster>.getInstance.nCampaignRewardIsSuccess	= int.Parse( dicJson["IS_SUCCESS"].ToString() );
        // The direct string cast requires MESSAGE to be present and to hold a string.
        Singleton<MC_GameMaster>.getInstance.sCampaignRewardMessage 	= (string)dicJson["MESSAGE"];

        if ( Net_wwwMng.E_WWW_STATE.DONE == wwwUnit.state ) {		// 通信完了
			onConnected( true );
		}
		else {
			onConnected( false );
		}

		eApiState	= E_API_STATE.COMPLETE;
	}
}
