/*
 * Claims the reward for one mission id at the mission endpoint. The reply updates the user status
 * only when it carries a non-empty U_STATUS block. The success flag, the status and the echoed
 * mission id are then copied onto MC_GameMaster before the callback runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using E_API_STATE = MC_ApiMng.E_API_STATE;

public class ReceiveMissionRewardAPI : MC_ApiBase {

	private int nUserId;
	private string sUuid = string.Empty;

	public ReceiveMissionRewardAPI( int nMissionId, OnSuccess onSuccess )
	{
		nUserId	= int.Parse( Singleton<MC_Config>.getInstance.sUserId );
		sUuid	= Singleton<MC_Config>.getInstance.sUuId;

		onConnected	= onSuccess;

		sTransactionId	= Singleton<MC_ApiMng>.getInstance.createTransactionID( nUserId, sUuid );

		wwwUnit.addParam( "USER_ID",			nUserId );
		wwwUnit.addParam( "UUID",				sUuid );
		wwwUnit.addParam( "TRANSACTIONID",		sTransactionId );
		wwwUnit.addParam( "MISSION_ID",			nMissionId );

		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/mission" + phpName;
	}
		
	public override void onCompleted( WWW www )
	{
		if( true == isError( www, true ) ) {				// 異常

			eApiState	= E_API_STATE.ERROR;

			return;
		}

        // U_STATUS is read without a ContainsKey check, so it must be present as a dictionary even
        // when empty.
        Dictionary<string, object> uStatus = ( Dictionary<string, object> )dicJson["U_STATUS"];

        // An empty U_STATUS leaves the current user status untouched instead of applying an empty
        // one.
        if( 0 < uStatus.Count ) {
		    MC_User.SetU_Status( dicJson );
	    }

        // bool.Parse accepts only "True" or "False", ignoring case. A numeric 0 or 1 here would
        // throw.
        Singleton<MC_GameMaster>.getInstance.bMissionRewardIsSuccess = bool.Parse( dicJson["IS_SUCCESS"].ToString() );
        Singleton<MC_GameMaster>.getInstance.nMissionRewardStatus = int.Parse( dicJson["STATUS"].ToString() );
        Singleton<MC_GameMaster>.getInstance.nMissionRewardMissionId = int.Parse( dicJson["MISSION_ID"].ToString() );

        if ( Net_wwwMng.E_WWW_STATE.DONE == wwwUnit.state ) {		// 通信完了
			onConnected( true );
		}
		else {
			onConnected( false );
		}

		eApiState	= E_API_STATE.COMPLETE;
	}
}
