/*
 * Sends a list of present ids and a page number to the present endpoint. The ID_LIST from the
 * reply is always stored. U_STATUS and five optional tables are applied only when present and
 * non-empty. Each table is merged with the rows loadData returns from MC_LocalData, deduplicated
 * by a key, pushed back with copyParams and saved. The card table is merged before the book table,
 * so book ownership flags see newly received cards. The success flag and page number go to
 * MC_GameMaster before the callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using E_API_STATE = MC_ApiMng.E_API_STATE;

public class ReceivePresentAPI : MC_ApiBase {

	private int nUserId;
	private string sUuid = string.Empty;

	public ReceivePresentAPI( List<int> listPresentId, int nPageNum, OnSuccess onSuccess )
	{
		nUserId	= int.Parse( Singleton<MC_Config>.getInstance.sUserId );
		sUuid	= Singleton<MC_Config>.getInstance.sUuId;

		onConnected	= onSuccess;

		sTransactionId	= Singleton<MC_ApiMng>.getInstance.createTransactionID( nUserId, sUuid );

		wwwUnit.addParam( "USER_ID",			nUserId );
		wwwUnit.addParam( "UUID",				sUuid );
		wwwUnit.addParam( "TRANSACTIONID",		sTransactionId );
		// The id list is passed as a List<int>; its encoding is left to addParam.
		wwwUnit.addParam( "PRESENT_ID_LIST",	listPresentId );
		wwwUnit.addParam( "PAGE_NUM",			nPageNum );

		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/present" + phpName;
	}
		
	public override void onCompleted( WWW www )
	{
		if( true == isError( www, true ) ) {				// 異常

			eApiState	= E_API_STATE.ERROR;

			return;
		}

        // ID_LIST is read unguarded, so unlike the blocks below it must be in every good reply.
        Singleton<MC_GameData>.getInstance.setParams<ID_LIST>( ( Dictionary<string, object> )dicJson["ID_LIST"] );
        Singleton<MC_LocalData>.getInstance.saveData<ID_LIST>( Singleton<MC_GameData>.getInstance.listIdList );

        // temp is reused by each optional block only to test whether that section is empty.
        Dictionary<string, object> temp;

        if ( dicJson.ContainsKey( "U_STATUS" ) ) {
            temp = ( Dictionary<string, object> )dicJson["U_STATUS"];

            if( 0 < temp.Count ) {
                MC_User.SetU_Status( dicJson );
            }
        }

        // A missing or empty L_CARD leaves both the stored cards and the game-data cards
        // unchanged.
        if( dicJson.ContainsKey( "L_CARD" ) ) {
            temp = ( Dictionary<string, object> )dicJson["L_CARD"];

            if( 0 < temp.Count ) {
            	Dictionary<string, L_CARD> dictionary = new Dictionary<string, L_CARD>();

	            // The stored rows are loaded before setParams runs, so they are the pre-reply
	            // state.
	            List<L_CARD> listL_Card_old = new List<L_CARD>( Singleton<MC_LocalData>.getInstance.loadData<L_CARD>( null, MC_LocalData.E_CONDITION.AND ) );

                Singleton<MC_GameData>.getInstance.setParams<L_CARD>( ( Dictionary<string, object> )dicJson["L_CARD"] );

		        // The list that setParams produced is copied into a new List, so the merge
		        // iterates its own copy of the references.
		        List<L_CARD> listL_Card = new List<L_CARD>( Singleton<MC_GameData>.getInstance.listL_Card );

		        // Stored rows go in first, and the check skips later duplicates. For example,
		        // stored IDs 1 and 2 plus reply IDs 2 and 3 give three entries, and ID 2 keeps the
		        // stored record.
		        for( int i = 0; i < listL_Card_old.Count; i++ ) {
			        if( false == dictionary.ContainsKey( listL_Card_old[i].ID.ToString() ) ) {
				        dictionary.Add( listL_Card_old[i].ID.ToString(), listL_Card_old[i] );
			        }
		        }

		        // Reply rows only add IDs not already stored; rows with a repeated ID in the reply
		        // are dropped after the first.
		        for( int i = 0; i < listL_Card.Count; i++ ) {
			        if( false == dictionary.ContainsKey( listL_Card[i].ID.ToString() ) ) {
				        dictionary.Add( listL_Card[i].ID.ToString(), listL_Card[i] );
			        }
		        }

		        listL_Card_old = null;
		        listL_Card = null;

		        // Dictionary.Values has no guaranteed order, so the merged list is not sorted by
		        // ID.
		        List<L_CARD> listL_CardNew = new List<L_CARD>();

		        foreach( L_CARD l_Card in dictionary.Values ) {
                    if( null != listL_CardNew ) {
			            listL_CardNew.Add( l_Card );
                    }
		        }

		        // The merged list is written back to game data first and saved from there, so the
		        // saved and in-memory lists match.
		        Singleton<MC_GameData>.getInstance.copyParams<L_CARD>( listL_CardNew );
		        Singleton<MC_LocalData>.getInstance.saveData<L_CARD>( Singleton<MC_GameData>.getInstance.listL_Card );
            }
        }

        // Books are keyed by CARD_ID rather than ID, so there is one book row per card.
        if( dicJson.ContainsKey( "L_BOOK" ) ) {
            temp = ( Dictionary<string, object> )dicJson["L_BOOK"];

            if( 0 < temp.Count ) {
	            Dictionary<string, L_BOOK> dictionary = new Dictionary<string, L_BOOK>();

	            List<L_BOOK> listL_Book_old = new List<L_BOOK>( Singleton<MC_LocalData>.getInstance.loadData<L_BOOK>( null, MC_LocalData.E_CONDITION.AND ) );

                Singleton<MC_GameData>.getInstance.setParams<L_BOOK>( ( Dictionary<string, object> )dicJson["L_BOOK"] );

		        List<L_BOOK> listL_Book = new List<L_BOOK>( Singleton<MC_GameData>.getInstance.listL_Book );

		        // As with cards, the stored book row wins when a CARD_ID appears both in storage
		        // and in the reply.
		        for( int i = 0; i < listL_Book_old.Count; i++ ) {
			        if( false == dictionary.ContainsKey( listL_Book_old[i].CARD_ID.ToString() ) ) {
				        dictionary.Add( listL_Book_old[i].CARD_ID.ToString(), listL_Book_old[i] );
			        }
		        }

		        for( int i = 0; i < listL_Book.Count; i++ ) {
			        if( false == dictionary.ContainsKey( listL_Book[i].CARD_ID.ToString() ) ) {
				        dictionary.Add( listL_Book[i].CARD_ID.ToString(), listL_Book[i] );
			        }
		        }

		        listL_Book_old = null;
		        listL_Book = null;

		        List<L_BOOK> listL_BookNew = new List<L_BOOK>();

		        foreach( L_BOOK l_Book in dictionary.Values ) {
                    if( null != listL_BookNew ) {
                        // listL_Card is the merged list when L_CARD was in the reply, so a card
                        // received in this same reply marks its book as owned. The break stops at
                        // the first match.
                        for( int i = 0; i < Singleton<MC_GameData>.getInstance.listL_Card.Count; i++ ) {
                            if( l_Book.CARD_ID == Singleton<MC_GameData>.getInstance.listL_Card[i].CARD_ID ) {
                                // OWN_TYPE is only ever set to 1 here, never cleared, so a book
                                // already marked stays marked.
                                l_Book.OWN_TYPE	= 1;
                                break;
                            }
                        }

			            listL_BookNew.Add( l_Book );
                    }
		        }

		        // The merged and ownership-marked books replace the game-data list and are then
		        // saved.
		        Singleton<MC_GameData>.getInstance.copyParams<L_BOOK>( listL_BookNew );
		        Singleton<MC_LocalData>.getInstance.saveData<L_BOOK>( Singleton<MC_GameData>.getInstance.listL_Book );
            }
        }

        // Avatar items are deduplicated by ID, the stored row winning, as with cards.
        if( dicJson.ContainsKey( "L_USER_AVATAR_ITEM" ) ) {
            temp = ( Dictionary<string, object> )dicJson["L_USER_AVATAR_ITEM"];

            if( 0 < temp.Count ) {
	            Dictionary<string, L_USER_AVATAR_ITEM> dictionary = new Dictionary<string, L_USER_AVATAR_ITEM>();

	            List<L_USER_AVATAR_ITEM> listL_UserAvatarItem_old = new List<L_USER_AVATAR_ITEM>( Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>( null, MC_LocalData.E_CONDITION.AND ) );

                Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_ITEM>( ( Dictionary<string, object> )dicJson["L_USER_AVATAR_ITEM"] );

		        List<L_USER_AVATAR_ITEM> listL_UserAvatarItem = new List<L_USER_AVATAR_ITEM>( Singleton<MC_GameData>.getInstance.listL_UserAvatarItem );

		        for( int i = 0; i < listL_UserAvatarItem_old.Count; i++ ) {
			        if( false == dictionary.ContainsKey( listL_UserAvatarItem_old[i].ID.ToString() ) ) {
				        dictionary.Add( listL_UserAvatarItem_old[i].ID.ToString(), listL_UserAvatarItem_old[i] );
			        }
		        }

		        for( int i = 0; i < listL_UserAvatarItem.Count; i++ ) {
			        if( false == dictionary.ContainsKey( listL_UserAvatarItem[i].ID.ToString() ) ) {
				        dictionary.Add( listL_UserAvatarItem[i].ID.ToString(), listL_UserAvatarItem[i] );
			        }
			        // dicL_UserAvatarItem is keyed by AVATAR_ITEM_ID and only gains entries. If a
			        // key already exists, its entry is kept and the reply row is not put there.
			        // Only reply rows are considered, not stored ones.
			        if( false == Singleton<MC_GameData>.getInstance.dicL_UserAvatarItem.ContainsKey( listL_UserAvatarItem[i].AVATAR_ITEM_ID.ToString() ) ) {
				        Singleton<MC_GameData>.getInstance.dicL_UserAvatarItem.Add( listL_UserAvatarItem[i].AVATAR_ITEM_ID.ToString(), listL_UserAvatarItem[i] );
			        }
		        }

		        listL_UserAvatarItem_old = null;
		        listL_UserAvatarItem = null;

		        List<L_USER_AVATAR_ITEM> listL_UserAvatarItemNew = new List<L_USER_AVATAR_ITEM>();

		        foreach( L_USER_AVATAR_ITEM l_UserAvatarItem in dictionary.Values ) {
                    // Null values are skipped here, so a null row never reaches copyParams.
                    if( null != l_UserAvatarItem ) {
			            listL_UserAvatarItemNew.Add( l_UserAvatarItem );
                    }
		        }

		        Singleton<MC_GameData>.getInstance.copyParams<L_USER_AVATAR_ITEM>( listL_UserAvatarItemNew );
		        Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_ITEM>( Singleton<MC_GameData>.getInstance.listL_UserAvatarItem );
            }
        }

        // Avatar books follow the same pattern as avatar items: ID dedup with the stored row
        // winning, plus adds to dicL_UserAvatarBook by AVATAR_ITEM_ID.
        if( dicJson.ContainsKey( "L_USER_AVATAR_BOOK" ) ) {
            temp = ( Dictionary<string, object> )dicJson["L_USER_AVATAR_BOOK"];

            if( 0 < temp.Count ) {
	            Dictionary<string, L_USER_AVATAR_BOOK> dictionary = new Dictionary<string, L_USER_AVATAR_BOOK>();

	            List<L_USER_AVATAR_BOOK> listL_UserAvatarBook_old = new List<L_USER_AVATAR_BOOK>( Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_BOOK>( null, MC_LocalData.E_CONDITION.AND ) );

                Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_BOOK>( ( Dictionary<string, object> )dicJson["L_USER_AVATAR_BOOK"] );

		        List<L_USER_AVATAR_BOOK> listL_UserAvatarBook = new List<L_USER_AVATAR_BOOK>( Singleton<MC_GameData>.getInstance.listL_UserAvatarBook );

		        for( int i = 0; i < listL_UserAvatarBook_old.Count; i++ ) {
			        if( false == dictionary.ContainsKey( listL_UserAvatarBook_old[i].ID.ToString() ) ) {
				        dictionary.Add( listL_UserAvatarBook_old[i].ID.ToString(), listL_UserAvatarBook_old[i] );
			        }
		        }

		        for( int i = 0; i < listL_UserAvatarBook.Count; i++ ) {
			        if( false == dictionary.ContainsKey( listL_UserAvatarBook[i].ID.ToString() ) ) {
				        dictionary.Add( listL_UserAvatarBook[i].ID.ToString(), listL_UserAvatarBook[i] );
			        }
			        // This index also only gains keys; an existing AVATAR_ITEM_ID entry is never
			        // replaced by a reply row.
			        if( false == Singleton<MC_GameData>.getInstance.dicL_UserAvatarBook.ContainsKey( listL_UserAvatarBook[i].AVATAR_ITEM_ID.ToString() ) ) {
				        Singleton<MC_GameData>.getInstance.dicL_UserAvatarBook.Add( listL_UserAvatarBook[i].AVATAR_ITEM_ID.ToString(), listL_UserAvatarBook[i] );
			        }
		        }

		        listL_UserAvatarBook_old = null;
		        listL_UserAvatarBook = null;

		        List<L_USER_AVATAR_BOOK> listL_UserAvatarBookNew = new List<L_USER_AVATAR_BOOK>();

		        foreach( L_USER_AVATAR_BOOK l_UserAvatarBook in dictionary.Values ) {
                    if( null != l_UserAvatarBook ) {
			            listL_UserAvatarBookNew.Add( l_UserAvatarBook );
                    }
		        }

		        Singleton<MC_GameData>.getInstance.copyParams<L_USER_AVATAR_BOOK>( listL_UserAvatarBookNew );
		        Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_BOOK>( Singleton<MC_GameData>.getInstance.listL_UserAvatarBook );
            }
        }

        if( dicJson.ContainsKey( "L_USER_AVATAR_MATERIAL" ) ) {
            temp = ( Dictionary<string, object> )dicJson["L_USER_AVATAR_MATERIAL"];

            if( 0 < temp.Count ) {
	            Dictionary<string, L_USER_AVATAR_MATERIAL> dictionary = new Dictionary<string, L_USER_AVATAR_MATERIAL>();

	            List<L_USER_AVATAR_MATERIAL> listL_UserAvatarMaterial_old = new List<L_USER_AVATAR_MATERIAL>( Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_MATERIAL>( null, MC_LocalData.E_CONDITION.AND ) );

                Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_MATERIAL>( ( Dictionary<string, object> )dicJson["L_USER_AVATAR_MATERIAL"] );

		        List<L_USER_AVATAR_MATERIAL> listL_UserAvatarMaterial = new List<L_USER_AVATAR_MATERIAL>( Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial );

		        // Unlike the other blocks, reply rows are added before stored rows. So for a
		        // shared ID the server's row wins: stored ID 5 and reply ID 5 keep the reply's
		        // row.
		        for( int i = 0; i < listL_UserAvatarMaterial.Count; i++ ) {
			        if( false == dictionary.ContainsKey( listL_UserAvatarMaterial[i].ID.ToString() ) ) {
				        dictionary.Add( listL_UserAvatarMaterial[i].ID.ToString(), listL_UserAvatarMaterial[i] );
			        }
		        }

		        // Stored materials absent from the reply are still kept, so this merge never drops
		        // a stored material.
		        for( int i = 0; i < listL_UserAvatarMaterial_old.Count; i++ ) {
			        if( false == dictionary.ContainsKey( listL_UserAvatarMaterial_old[i].ID.ToString() ) ) {
				        dictionary.Add( listL_UserAvatarMaterial_old[i].ID.ToString(), listL_UserAvatarMaterial_old[i] );
			        }
		        }

		        listL_UserAvatarMaterial_old = null;
		        listL_UserAvatarMaterial = null;

		        List<L_USER_AVATAR_MATERIAL> listL_UserAvatarMaterialNew = new List<L_USER_AVATAR_MATERIAL>();

		        foreach( L_USER_AVATAR_MATERIAL l_UserAvatarMaterial in dictionary.Values ) {
                    if( null != l_UserAvatarMaterial ) {
			            listL_UserAvatarMaterialNew.Add( l_UserAvatarMaterial );
                    }
		        }

		        // The merged materials replace the game-data list and are then saved.
		        Singleton<MC_GameData>.getInstance.copyParams<L_USER_AVATAR_MATERIAL>( listL_UserAvatarMaterialNew );
		        Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_MATERIAL>( Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial );
            }
        }

        // IS_SUCCESS must be a boolean for bool.Parse, and PAGE_NUM must be present; both lookups
        // are unguarded.
        Singleton<MC_GameMaster>.getInstance.bPresentIsSuccess  = bool.Parse( dicJson["IS_SUCCESS"].ToString() );
        Singleton<MC_GameMaster>.getInstance.nPresentPageNum    = int.Parse( dicJson["PAGE_NUM"].ToString() );

        if ( Net_wwwMng.E_WWW_STATE.DONE == wwwUnit.state ) {		// 通信完了
			onConnected( true );
		}
		else {
			onConnected( false );
		}

		// COMPLETE is set after the callback whether or not the transfer state was DONE.
		eApiState	= E_API_STATE.COMPLETE;
	}
}
