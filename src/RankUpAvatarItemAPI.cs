/*
 * Sends one avatar item instance id and a target rank to the avatar endpoint. When the reply is
 * good, five tables from it are copied into MC_GameData and the user status is refreshed. The
 * server's ERR_CODE is then stored on MC_GameMaster, and after that the callback runs. The
 * constructor builds the whole request from MC_Config, so the user id and UUID there must already
 * be set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using E_API_STATE = MC_ApiMng.E_API_STATE;

public class RankUpAvatarItemAPI : MC_ApiBase {

	private int nUserId;
	private string sUuid = string.Empty;

	public RankUpAvatarItemAPI( int nU_AvatarItemId, int nRank, OnSuccess onSuccess )
	{
		// int.Parse throws if sUserId is not an integer string, so construction fails before any
		// request is built.
		nUserId	= int.Parse( Singleton<MC_Config>.getInstance.sUserId );
		sUuid	= Singleton<MC_Config>.getInstance.sUuId;

		onConnected	= onSuccess;

		sTransactionId	= Singleton<MC_ApiMng>.getInstance.createTransactionID( nUserId, sUuid );

		wwwUnit.addParam( "USER_ID",			nUserId );
		wwwUnit.addParam( "UUID",				sUuid );
		wwwUnit.addParam( "TRANSACTIONID",		sTransactionId );
        wwwUnit.addParam("U_AVATAR_ITEM_ID", nU_AvatarItemId);
        wwwUnit.addParam("RANK", nRank);

		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/avatar" + phpName;
	}
		
	public override void onCompleted( WWW www )
	{
		if( true == isError( www, true ) ) {				// 異常

			eApiState	= E_API_STATE.ERROR;

			return;
		}
        
        // Each table key is cast without a ContainsKey check, so the reply must carry all five as
        // dictionaries; none of them is written to MC_LocalData here.
        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR>((Dictionary<string, object>)dicJson["L_USER_AVATAR"]);
        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_BOOK>((Dictionary<string, object>)dicJson["L_USER_AVATAR_BOOK"]);
        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_ITEM>((Dictionary<string, object>)dicJson["L_USER_AVATAR_ITEM"]);
        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_MATERIAL>((Dictionary<string, object>)dicJson["L_USER_AVATAR_MATERIAL"]);
        Singleton<MC_GameData>.getInstance.setParams<U_DECK_STATUS>((Dictionary<string, object>)dicJson["U_DECK_STATUS"]);
        MC_User.SetU_Status(dicJson);

        // ERR_CODE goes through ToString before int.Parse, so it parses whether the JSON held it
        // as a number or as a string.
        Singleton<MC_GameMaster>.getInstance.nAvatarItemErrCode = int.Parse(dicJson["ERR_CODE"].ToString());

        if ( Net_wwwMng.E_WWW_STATE.DONE == wwwUnit.state ) {		// 通信完了
			onConnected( true );
		}
		else {
			onConnected( false );
		}

		// COMPLETE is set after the callback on both the DONE and not-DONE paths; on the error
		// path the callback is never invoked.
		eApiState	= E_API_STATE.COMPLETE;
	}
}
