/*
 * Sends a list of avatar item instance ids to the avatar endpoint. The reply's lists and tables
 * are then applied to MC_GameData one by one. Most are also saved to MC_LocalData, and the stored
 * book rows get their ownership flags refreshed. Finally the user status and ERR_CODE are
 * recorded, and the callback runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using E_API_STATE = MC_ApiMng.E_API_STATE;

public class RecycleAvatarItemAPI : MC_ApiBase {

	private int nUserId;
	private string sUuid = string.Empty;

	public RecycleAvatarItemAPI( List<int> nId, OnSuccess onSuccess )
	{
		nUserId	= int.Parse( Singleton<MC_Config>.getInstance.sUserId );
		sUuid	= Singleton<MC_Config>.getInstance.sUuId;

		onConnected	= onSuccess;

		sTransactionId	= Singleton<MC_ApiMng>.getInstance.createTransactionID( nUserId, sUuid );

		wwwUnit.addParam( "USER_ID",			nUserId );
		wwwUnit.addParam( "UUID",				sUuid );
		wwwUnit.addParam( "TRANSACTIONID",		sTransactionId );
        // All ids go in one request under a single "ID" parameter.
        wwwUnit.addParam("ID", nId);

		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/avatar" + phpName;
	}
		
	public override void onCompleted( WWW www )
	{
		if( true == isError( www, true ) ) {				// 異常

			eApiState	= E_API_STATE.ERROR;

			return;
		}
        
        // Each setParams is followed by a save of the list it rebuilt, so the pairs must stay in
        // this order.
        Singleton<MC_GameData>.getInstance.setParams<INT_LIST>((Dictionary<string, object>)dicJson["INT_LIST"]);
        Singleton<MC_LocalData>.getInstance.saveData<INT_LIST>(Singleton<MC_GameData>.getInstance.listIntList);
       
        // The books come from storage, not from game data. Any stored book whose CARD_ID matches a
        // card in listL_Card gets OWN_TYPE 1, and the flag is never cleared. This compares every
        // card with every book, for example 100 cards by 300 books gives 30,000 checks.
        List<L_BOOK> listL_Book = Singleton<MC_LocalData>.getInstance.loadData<L_BOOK>( null, MC_LocalData.E_CONDITION.AND );
        for ( int i = 0; i < Singleton<MC_GameData>.getInstance.listL_Card.Count; i++ ) {
            for ( int j = 0; j < listL_Book.Count; j++ ) {
                if ( Singleton<MC_GameData>.getInstance.listL_Card[i].CARD_ID == listL_Book[j].CARD_ID ) {
                    listL_Book[j].OWN_TYPE = 1;
                }
            }
        }
        // The updated stored books are saved back; the reply carries no L_BOOK table.
        Singleton<MC_LocalData>.getInstance.saveData<L_BOOK>( listL_Book );
        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_ITEM>((Dictionary<string, object>)dicJson["L_USER_AVATAR_ITEM"]);
        Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_ITEM>(Singleton<MC_GameData>.getInstance.listL_UserAvatarItem);
        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_MATERIAL>((Dictionary<string, object>)dicJson["L_USER_AVATAR_MATERIAL"]);
        Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_MATERIAL>(Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial);
        // CNT_LIST is read unguarded like the other keys, so the reply must carry every table used
        // here.
        Singleton<MC_GameData>.getInstance.setParams<CNT_LIST>((Dictionary<string, object>)dicJson["CNT_LIST"]);
        Singleton<MC_LocalData>.getInstance.saveData<CNT_LIST>(Singleton<MC_GameData>.getInstance.listCntList);
        // The avatar book table is applied to game data only; no matching saveData follows it.
        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_BOOK>((Dictionary<string, object>)dicJson["L_USER_AVATAR_BOOK"]);
        MC_User.SetU_Status(dicJson);

        // The parsed ERR_CODE is left on MC_GameMaster, where the caller reads it after the
        // callback.
        Singleton<MC_GameMaster>.getInstance.nAvatarErrCode = int.Parse(dicJson["ERR_CODE"].ToString());

        if ( Net_wwwMng.E_WWW_STATE.DONE == wwwUnit.state ) {		// 通信完了
			onConnected( true );
		}
		else {
			onConnected( false );
		}

		eApiState	= E_API_STATE.COMPLETE;
	}
}
