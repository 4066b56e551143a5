/*
 * Asks the quest endpoint for the current event schedule, sending only the user id, UUID and
 * transaction id. A good reply replaces four event tables in MC_GameData, saving each one to
 * MC_LocalData straight after it is set. After that the user status is refreshed, and the callback
 * then reports whether the transfer reached DONE.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using E_API_STATE = MC_ApiMng.E_API_STATE;

public class RefreshEventScheduleAPI : MC_ApiBase {

	private int nUserId;
	private string sUuid = string.Empty;

	public RefreshEventScheduleAPI( OnSuccess onSuccess )
	{
		nUserId	= int.Parse( Singleton<MC_Config>.getInstance.sUserId );
		sUuid	= Singleton<MC_Config>.getInstance.sUuId;

		onConnected	= onSuccess;

		// The transaction id is built from the same user id and UUID that are sent with it, so
		// those two must be read first.
		sTransactionId	= Singleton<MC_ApiMng>.getInstance.createTransactionID( nUserId, sUuid );

		wwwUnit.addParam( "USER_ID",	nUserId );
		wwwUnit.addParam( "UUID",		sUuid );
		wwwUnit.addParam( "TRANSACTIONID",	sTransactionId );

		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/quest" + phpName;
	}
		
	public override void onCompleted( WWW www )
	{
		if( true == isError( www, true ) ) {				// 異常

			eApiState	= E_API_STATE.ERROR;

			return;
		}

        // Each save reads the list its preceding setParams just rebuilt. Swapping a pair would
        // save the previous contents.
        Singleton<MC_GameData>.getInstance.setParams<M_EVENT>( ( Dictionary<string, object> )dicJson["M_EVENT"] );
        Singleton<MC_LocalData>.getInstance.saveData<M_EVENT>( Singleton<MC_GameData>.getInstance.listM_Event );
        // All four keys are read without ContainsKey, so the reply must include each one as a
        // dictionary.
        Singleton<MC_GameData>.getInstance.setParams<M_EVENT_QUEST>( ( Dictionary<string, object> )dicJson["M_EVENT_QUEST"] );
        Singleton<MC_LocalData>.getInstance.saveData<M_EVENT_QUEST>( Singleton<MC_GameData>.getInstance.listM_EventQuest );
        Singleton<MC_GameData>.getInstance.setParams<U_EVENT>( ( Dictionary<string, object> )dicJson["U_EVENT"] );
        Singleton<MC_LocalData>.getInstance.saveData<U_EVENT>( Singleton<MC_GameData>.getInstance.listU_Event );
        Singleton<MC_GameData>.getInstance.setParams<U_EVENT_DETAIL>( ( Dictionary<string, object> )dicJson["U_EVENT_DETAIL"] );
        Singleton<MC_LocalData>.getInstance.saveData<U_EVENT_DETAIL>( Singleton<MC_GameData>.getInstance.listU_EventDetail );

        // The status is applied after the event tables, so code run from the callback sees both
        // updated.
        MC_User.SetU_Status( dicJson );

        if ( Net_wwwMng.E_WWW_STATE.DONE == wwwUnit.state ) {		// 通信完了
			onConnected( true );
		}
		else {
			onConnected( false );
		}

		// COMPLETE follows the callback in both branches; only the isError path ends in ERROR
		// without calling it.
		eApiState	= E_API_STATE.COMPLETE;
	}
}
