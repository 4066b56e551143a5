/*
 * Sends a list of friend IDs to the friend endpoint and applies the returned user status, friend
 * record and status code to shared state before calling the callback. The list reference passed in
 * is kept in a field and handed to the request unchanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PermitUserFriendAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;
	private List<int> listFriendId = new List<int>();

	public PermitUserFriendAPI( List<int> listFriendId, OnSuccess onSuccess )
	{
		nUserId = int.Parse( Singleton<MC_Config>.getInstance.sUserId );
		sUuid = Singleton<MC_Config>.getInstance.sUuId;
		this.listFriendId = listFriendId;

		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID( nUserId, sUuid );

		wwwUnit.addParam( "USER_ID", nUserId );
		wwwUnit.addParam( "UUID", sUuid );
		wwwUnit.addParam( "TRANSACTIONID", sTransactionId );
		wwwUnit.addParam( "FRIEND_ID_LIST", this.listFriendId );
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/friend/" + phpName;
	}

	public override void onCompleted( WWW www )
	{
		if ( isError( www, true ) )
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		MC_User.SetU_Status( dicJson );
		Singleton<MC_GameData>.getInstance.setParam<L_FRIEND>((Dictionary<string, object>)dicJson[ "L_FRIEND" ]);
		// The cast unboxes to Int64 first, so STATUS must arrive as a boxed long; any other
		// numeric type throws InvalidCastException.
		Singleton<MC_Config>.getInstance.STATUS = (int)(Int64)dicJson[ "STATUS" ];

		if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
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
