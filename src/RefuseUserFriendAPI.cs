/*
 * Sends a list of friend ids to refuse to the friend endpoint. When the reply is good, the user
 * status is refreshed and the L_FRIEND data is applied to MC_GameData, then the callback runs.
 * Nothing is saved to MC_LocalData here.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using E_API_STATE = MC_ApiMng.E_API_STATE;

public class RefuseUserFriendAPI : MC_ApiBase {

	private int nUserId;
	private string sUuid = string.Empty;
	/// <summary>
	/// The initializer's empty list is replaced in the constructor by the caller's list.
	/// </summary>
	private List<int> listFriendId	= new List<int>();

	public RefuseUserFriendAPI( List<int> listFriendId, OnSuccess onSuccess )
	{
		nUserId	= int.Parse( Singleton<MC_Config>.getInstance.sUserId );
		sUuid	= Singleton<MC_Config>.getInstance.sUuId;

        // This stores the caller's list reference, not a copy, so later changes by the caller show
        // through this field.
        this.listFriendId   = listFriendId;

		onConnected	= onSuccess;

		sTransactionId	= Singleton<MC_ApiMng>.getInstance.createTransactionID( nUserId, sUuid );

		wwwUnit.addParam( "USER_ID",			nUserId );
		wwwUnit.addParam( "UUID",				sUuid );
		wwwUnit.addParam( "TRANSACTIONID",		sTransactionId );
		wwwUnit.addParam( "FRIEND_ID_LIST",		this.listFriendId );

		// The path segment ends with a slash before phpName, unlike the other endpoints, which
		// append phpName directly.
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/friend/" + phpName;
	}
		
	public override void onCompleted( WWW www )
	{
		if( true == isError( www, true ) ) {				// 異常

			eApiState	= E_API_STATE.ERROR;

			return;
		}

		MC_User.SetU_Status( dicJson );
		// This uses setParam rather than the setParams used elsewhere; L_FRIEND must be present
		// and must be a dictionary.
		Singleton<MC_GameData>.getInstance.setParam<L_FRIEND>( ( Dictionary<string, object> )dicJson["L_FRIEND"] );

        if ( Net_wwwMng.E_WWW_STATE.DONE == wwwUnit.state ) {		// 通信完了
			onConnected( true );
		}
		else {
			onConnected( false );
		}

		eApiState	= E_API_STATE.COMPLETE;
	}
}
