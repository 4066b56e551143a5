/*
 * Sends a password for the current user to the setting endpoint. It then stores the returned
 * U_TRANSFER record, saves it locally and records the returned level and user name on the game
 * master before calling the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class PublishUserTransferAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;

	public PublishUserTransferAPI( string sPassword, OnSuccess onSuccess )
	{
		nUserId = int.Parse( Singleton<MC_Config>.getInstance.sUserId );
		sUuid = Singleton<MC_Config>.getInstance.sUuId;

		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID( nUserId, sUuid );

		wwwUnit.addParam( "USER_ID", nUserId );
		wwwUnit.addParam( "UUID", sUuid );
		wwwUnit.addParam( "TRANSACTIONID", sTransactionId );
		wwwUnit.addParam( "PASSWORD", sPassword );
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/setting" + phpName;
	}

	public override void onCompleted( WWW www )
	{
		if ( isError( www, true ) )
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		Singleton<MC_GameData>.getInstance.setParam<U_TRANSFER>((Dictionary<string, object>)dicJson[ "U_TRANSFER" ]);
		Singleton<MC_LocalData>.getInstance.saveData<U_TRANSFER>(Singleton<MC_GameData>.getInstance.cU_Transfer);;

		// LV goes through ToString and int.Parse, so any boxed integer or numeric string is
		// accepted.
		Singleton<MC_GameMaster>.getInstance.nUserTransferLv = int.Parse( dicJson[ "LV" ].ToString() );
		// This is a direct cast: a non-string USER_NAME throws InvalidCastException, while a null
		// value is stored as null.
		Singleton<MC_GameMaster>.getInstance.sUserTransferUserName = (string)dicJson[ "USER_NAME" ];

		if( wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE )
		{
			onConnected( true );
		}
		else
		{
			onConnected( false );
		}

		eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
