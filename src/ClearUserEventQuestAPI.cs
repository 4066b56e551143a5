/*
 * Sends the results of a cleared event quest to the server and, when the reply is good, folds the
 * returned records into local storage and shared game state. The constructor reads the user id and
 * UUID from MC_Config, builds a transaction id and queues the result values as request parameters
 * under their server keys. onCompleted then walks the reply section by section. Some lists are
 * appended to stored data, some are merged by key, and some reply objects are only held on
 * MC_GameMaster. Only after all of that does it call the stored callback and mark the call
 * complete.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClearUserEventQuestAPI : MC_ApiBase {

	/// <summary>
	/// Both are set once in the constructor from MC_Config and sent as USER_ID and UUID; together
	/// they also seed the transaction id.
	/// </summary>
	private int nUserId;
	private string sUuid = string.Empty;

	/// <summary>
	/// クエストクリアAPIをたたく./?
	/// </summary>
	/// <param name="nEventId">Event identifier.</param>
	/// <param name="nEventQuestId">Event quest identifier.</param>
	/// <param name="nEventQuestSubId">Event quest sub identifier.</param>
	/// <param name="nExp">Exp.獲得経験値</param>
	/// <param name="nGp">Gp獲得Gil</param>
	/// <param name="nYell">Yell.応援コイン</param>
	/// <param name="nEp">Ep獲得マジカルハート</param>
	/// <param name="nNoteCount">Note count.ノート獲得数</param>
	/// <param name="nTreasureCount">Treasure count.お宝獲得数</param>
	/// <param name="nMikuCoinCount">Miku coin count.ミクコイン獲得数</param>
	/// <param name="nFriendId">Friend identifier.フレンドユーザーID</param>
	/// <param name="listCardId">List card identifier.クエストクリアした時に獲得したカード</param>
	/// <param name="listAvatarId">List avatar identifier.クエストクリアした時に獲得したアバターアイテム</param>
	/// <param name="listMaterialId">List material identifier.クエストクリアした時に獲得した素材 *クエストをクリアする度*</param>
	/// <param name="nContinueCount">Continue count.コンティニュー回数</param>
	/// <param name="listLTempTreasure">List 1 temp treasure.ランダムで獲得したお宝一覧</param>
	/// <param name="listLTempEnemyDetail">List 1 temp enemy detail.敵詳細ログ作成時に利用*TempEnemyDetailに保存していったデータ</param>
	/// <param name="listLTempCoin">List 1 temp coin.キャラがした歓声</param>
	/// <param name="listLTempEp">List 1 temp ep.歓声によって取得出来た応援ポイント</param>
	/// <param name="listUTutorial">List U tutorial.チュートリアルの状態を記録する</param>
	/// <param name="onSuccess">On success.</param>
	public ClearUserEventQuestAPI ( 
		int nEventId,
		int nEventQuestId,
		int nEventQuestSubId,
		int nExp,
		int nGp,
		int nYell,
		int nEp,
		int nNoteCount,
		int nTreasureCount,
		int nMikuCoinCount,
		int nFriendId,
		List<int> listCardId,
		List<int> listAvatarId,
		List<int> listMaterialId,
		int nContinueCount,
		List<L_TEMP_TREASURE> listLTempTreasure,
		List<L_TEMP_ENEMY_DETAIL> listLTempEnemyDetail,
		List<L_TEMP_COIN> listLTempCoin,
		List<L_TEMP_EVENT_POINT> listLTempEp,
		List<U_TUTORIAL> listUTutorial,
		OnSuccess onSuccess
		)
	{
		// int.Parse throws a FormatException if the configured user id is not integer text, so the
		// request is never built in that case.
		nUserId = int.Parse ( Singleton<MC_Config>.getInstance.sUserId );
		sUuid = Singleton<MC_Config>.getInstance.sUuId;

		// The callback is kept in the base-class field and is only invoked from onCompleted, after
		// a reply that passes isError.
		onConnected = onSuccess;

		// The transaction id has to exist before the parameters below, because it is itself sent
		// as TRANSACTIONID.
		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID ( nUserId,sUuid );

		/**
		 * パラメータセット
		 **/
		wwwUnit.addParam( "USER_ID",nUserId );
		wwwUnit.addParam( "UUID",sUuid );
		wwwUnit.addParam( "TRANSACTIONID",sTransactionId );
		wwwUnit.addParam( "EVENT_ID",nEventId );
		wwwUnit.addParam( "EVENT_QUEST_ID",nEventQuestId );
		wwwUnit.addParam( "EVENT_QUEST_SUB_ID",nEventQuestSubId );
		wwwUnit.addParam( "EXP",nExp );
		wwwUnit.addParam( "GP",nGp );
		wwwUnit.addParam( "YELL",nYell );
		wwwUnit.addParam( "EP",nEp );
		wwwUnit.addParam( "NOTE_COUNT",nNoteCount );
		wwwUnit.addParam( "TREASURE_COUNT",nTreasureCount );
		wwwUnit.addParam( "MIKU_COIN_COUNT",nMikuCoinCount );
		wwwUnit.addParam( "FRIEND_ID",nFriendId );
		// The id lists and temp-record lists are handed to addParam as list objects; nothing here
		// flattens or checks them, so an empty list is passed on as it is.
		wwwUnit.addParam( "CARD_ID_LIST",listCardId );
		wwwUnit.addParam( "AVATAR_ID_LIST",listAvatarId );
		wwwUnit.addParam( "MATERIAL_ID_LIST",listMaterialId );
		wwwUnit.addParam( "CONTINUE_COUNT",nContinueCount );
		wwwUnit.addParam( "L_TEMP_TREASURE",listLTempTreasure );
		wwwUnit.addParam( "L_TEMP_ENEMY_DETAIL",listLTempEnemyDetail );
		wwwUnit.addParam( "L_TEMP_COIN",listLTempCoin );
		wwwUnit.addParam( "L_TEMP_EVENT_POINT",listLTempEp );
		wwwUnit.addParam( "U_TUTORIAL",listUTutorial );
		// The endpoint is the configured API root, then "/quest", then phpName from the base
		// class.
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl+"/quest"+phpName;
	}

	/**
	 * APIアクセス完了
	 **/
	public override void	onCompleted ( WWW www )
	{
		// On an error reply the method stops here: the state becomes ERROR, nothing is saved and
		// the callback is not called, so a failure shows only in eApiState.
		if ( isError ( www ) )
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		//取得情報
		List<L_CARD> listLCard = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>();
		// setParams loads the reply's cards into MC_GameData.listL_Card. That list is saved, then
		// appended to the copy loaded from storage just above, and the combined list is saved
		// last.
		Singleton<MC_GameData>.getInstance.setParams<L_CARD>((Dictionary<string,object>)dicJson["L_CARD"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_CARD>( Singleton<MC_GameData>.getInstance.listL_Card );
		// Each returned card is appended without any lookup against the cards already stored.
		for(int i = 0; i < Singleton<MC_GameData>.getInstance.listL_Card.Count ; i++ ){
			listLCard.Add(Singleton<MC_GameData>.getInstance.listL_Card[i]);
		}

		Singleton<MC_LocalData>.getInstance.saveData<L_CARD>( listLCard );

		//L_BOOKの更新
		List<L_BOOK> listLBook = Singleton<MC_LocalData>.getInstance.loadData<L_BOOK>();
		// This marks as owned every book entry whose CARD_ID matches a returned card. There is no
		// break, so each matching book entry is set. Book entries with no matching card keep their
		// OWN_TYPE, and a card with no book entry changes nothing.
		for(int i = 0 ; i < Singleton<MC_GameData>.getInstance.listL_Card.Count ; i++ ){
			for(int j = 0 ; j < listLBook.Count ; j ++){
				if( Singleton<MC_GameData>.getInstance.listL_Card[i].CARD_ID == listLBook[j].CARD_ID){
					//所持しているものとして更新
					listLBook[j].OWN_TYPE = 1;
				}
			}
		}
		Singleton<MC_LocalData>.getInstance.saveData<L_BOOK>( listLBook );


		//L_USER_AVATARの更新
		List<L_USER_AVATAR> listLUserAvatar = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>();
		// Avatars, avatar items and avatar book entries follow the card pattern: load the stored
		// list, parse the reply section into MC_GameData, save that, append it to the stored copy,
		// then save the combined list.
		Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR>((Dictionary<string,object>)dicJson["L_USER_AVATAR"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR>( Singleton<MC_GameData>.getInstance.listL_UserAvatar );
		for(int i = 0; i < Singleton<MC_GameData>.getInstance.listL_UserAvatar.Count ; i++ ){
			listLUserAvatar.Add(Singleton<MC_GameData>.getInstance.listL_UserAvatar[i]);
		}

		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR>( listLUserAvatar );

		//L_USER_AVATAR_ITEMの更新
		List<L_USER_AVATAR_ITEM> listLUserAvatarItem = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>();
		Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_ITEM>((Dictionary<string,object>)dicJson["L_USER_AVATAR_ITEM"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_ITEM>( Singleton<MC_GameData>.getInstance.listL_UserAvatarItem );
		for(int i = 0; i < Singleton<MC_GameData>.getInstance.listL_UserAvatarItem.Count ; i++ ){
			listLUserAvatarItem.Add(Singleton<MC_GameData>.getInstance.listL_UserAvatarItem[i]);
		}

		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_ITEM>( listLUserAvatarItem );

		//L_USER_AVATAR_BOOKの更新
		List<L_USER_AVATAR_BOOK> listLUserAvatarBook = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_BOOK>();
		Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_BOOK>((Dictionary<string,object>)dicJson["L_USER_AVATAR_BOOK"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_BOOK>( Singleton<MC_GameData>.getInstance.listL_UserAvatarBook );
		for(int i = 0; i < Singleton<MC_GameData>.getInstance.listL_UserAvatarBook.Count ; i++ ){
			listLUserAvatarBook.Add(Singleton<MC_GameData>.getInstance.listL_UserAvatarBook[i]);
		}

		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_BOOK>( listLUserAvatarBook );

		//L_USER_AVATAR_MATERIALの更新
		List<L_USER_AVATAR_MATERIAL> listLUserAvatarMaterial = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_MATERIAL>();
		// Materials differ from the sections above: they are merged by MATERIAL_ID rather than
		// appended, so a returned material takes the place of the stored record with the same id.
		Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_MATERIAL>((Dictionary<string,object>)dicJson["L_USER_AVATAR_MATERIAL"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_MATERIAL>( Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial );

		//データの更新
		bool flg = false;
		// Example: stored materials are 5 and 7, and the reply holds 7 and 9. The stored 7 is
		// replaced by the returned object and 9 is appended, giving 5, 7 (new), 9. The break stops
		// at the first match, so if storage held 7 twice only the first copy is replaced.
		for(int i = 0; i < Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial.Count ; i++ ){
			flg = false;
			for(int j = 0; j < listLUserAvatarMaterial.Count ; j++ ){
				//既に追加していたら、更新をかける
				if(Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial[i].MATERIAL_ID == listLUserAvatarMaterial[j].MATERIAL_ID){
					listLUserAvatarMaterial[j] = Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial[i] ;
					flg = true;
					break;
				}
			}
			//まだ存在しないなら追加する
			if(!flg)
				listLUserAvatarMaterial.Add(Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial[i]);
		}



		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_MATERIAL>( listLUserAvatarMaterial );

		//結果テーブルのデータ保持
		Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem = 
			MC_Master.convartClass_fromDics<L_TEMP_RESULT_ITEM>((Dictionary<string,object>)dicJson["L_TEMP_RESULT_ITEM"]);

		//フレンド情報が返ってきたら、更新をかける
		if(dicJson.ContainsKey("L_FRIEND"))
		{
			// L_FRIEND is the only reply section checked with ContainsKey before use; every other
			// section read in this method is cast without a check. The parsed friend list is saved
			// with no merge against the friends already stored.
			Singleton<MC_GameData>.getInstance.setParams<L_FRIEND>((Dictionary<string,object>)dicJson["L_FRIEND"]);
			Singleton<MC_LocalData>.getInstance.saveData<L_FRIEND>( Singleton<MC_GameData>.getInstance.listL_Friend );
		}



		//会話テーブルのデータ保持
		Singleton<MC_GameMaster>.getInstance.cUserEventQuestLDialog = 
			MC_Master.convartClass_fromDics<L_DIALOG>((Dictionary<string,object>)dicJson["L_DIALOG"]);

		//U_EVENT
		Singleton<MC_GameMaster>.getInstance.cUserEventQuestUEvent =
			MC_Master.convartClass_fromDic<U_EVENT>((Dictionary<string,object>)dicJson["U_EVENT"]);

		//U_EVENT_DETAIL
		List<U_EVENT_DETAIL> listUEventDetail = Singleton<MC_LocalData>.getInstance.loadData<U_EVENT_DETAIL>();
		// Event detail rows are merged rather than appended, keyed on the three ids EVENT_ID,
		// EVENT_QUEST_ID and EVENT_QUEST_SUB_ID.
		Singleton<MC_GameData>.getInstance.setParams<U_EVENT_DETAIL>((Dictionary<string,object>)dicJson["U_EVENT_DETAIL"]);
		Singleton<MC_LocalData>.getInstance.saveData<U_EVENT_DETAIL>( Singleton<MC_GameData>.getInstance.listU_EventDetail );

		//LocalStorage更新処理
		flg = false;
		for(int i = 0; i < Singleton<MC_GameData>.getInstance.listU_EventDetail.Count ; i++ ){
			flg = false;
			for(int j = 0; j < listUEventDetail.Count ; j++ ){
				// All three ids must match. A row for the same event and quest but a different sub
				// id counts as new and is appended.
				if( Singleton<MC_GameData>.getInstance.listU_EventDetail[i].EVENT_ID == listUEventDetail[j].EVENT_ID &&
					Singleton<MC_GameData>.getInstance.listU_EventDetail[i].EVENT_QUEST_ID == listUEventDetail[j].EVENT_QUEST_ID &&
					Singleton<MC_GameData>.getInstance.listU_EventDetail[i].EVENT_QUEST_SUB_ID == listUEventDetail[j].EVENT_QUEST_SUB_ID ){
						//更新処理
						listUEventDetail[j].IS_RAID = Singleton<MC_GameData>.getInstance.listU_EventDetail[i].IS_RAID;
						// Only the fields listed here are copied onto the stored row, which keeps
						// all its other fields. A new server field must be added to this list, or
						// it reaches storage only for rows that are appended.
						listUEventDetail[j].FIRST_USER_ID = Singleton<MC_GameData>.getInstance.listU_EventDetail[i].FIRST_USER_ID;
						listUEventDetail[j].USER_RAID_BOSS_ID = Singleton<MC_GameData>.getInstance.listU_EventDetail[i].USER_RAID_BOSS_ID;
						listUEventDetail[j].CHALLENGE_COUNT = Singleton<MC_GameData>.getInstance.listU_EventDetail[i].CHALLENGE_COUNT;
						listUEventDetail[j].CLEAR_COUNT = Singleton<MC_GameData>.getInstance.listU_EventDetail[i].CLEAR_COUNT;
						listUEventDetail[j].NOTE_COUNT = Singleton<MC_GameData>.getInstance.listU_EventDetail[i].NOTE_COUNT;
						listUEventDetail[j].TREASURE_COUNT = Singleton<MC_GameData>.getInstance.listU_EventDetail[i].TREASURE_COUNT;
						listUEventDetail[j].ENEMY_NAME = Singleton<MC_GameData>.getInstance.listU_EventDetail[i].ENEMY_NAME;
						listUEventDetail[j].ENEMY_HP = Singleton<MC_GameData>.getInstance.listU_EventDetail[i].ENEMY_HP;
						listUEventDetail[j].ENEMY_LEVEL = Singleton<MC_GameData>.getInstance.listU_EventDetail[i].ENEMY_LEVEL;
						listUEventDetail[j].FIRST_USER_NAME = Singleton<MC_GameData>.getInstance.listU_EventDetail[i].FIRST_USER_NAME;

						flg = true;
						break;
				}
			}
			//データが存在しない場合は、追加処理を行う
			if(!flg)
				listUEventDetail.Add(Singleton<MC_GameData>.getInstance.listU_EventDetail[i]);
		}

		Singleton<MC_LocalData>.getInstance.saveData<U_EVENT_DETAIL>( listUEventDetail );


		//ユーザーのステータスデーブルのデータ保持
		Singleton<MC_GameMaster>.getInstance.cUserEventQuestUStatus = 
			MC_Master.convartClass_fromDic<U_STATUS>((Dictionary<string,object>)dicJson["U_STATUS"]);

		//GIL、ENERGYを更新
		MC_User.SetU_Status(dicJson);

		//YELL
		Singleton<MC_GameMaster>.getInstance.nUserEventQuestYellPoint = int.Parse(dicJson["YELL_POINT"].ToString());
		// Both values go through ToString and int.Parse, so a value that is not integer text
		// throws a FormatException before the callback is reached.
		Singleton<MC_GameMaster>.getInstance.nUserEventQuestItemStatus = int.Parse(dicJson["ITEM_STATUS"].ToString());

		//支度画面用ローカルストレージアップデート
		List<L_TEMP_PREPARE> listLTempPrepare = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_PREPARE>();
		// The prepare-screen record is only adjusted when one already exists in storage; a null or
		// empty load skips this step.
		if(listLTempPrepare != null && listLTempPrepare.Count > 0)
		{
			L_TEMP_PREPARE cTemp = listLTempPrepare[0];
			// The counts grow by the number of entries in the reply's L_CARD and
			// L_USER_AVATAR_ITEM dictionaries. For example, USER_CARD_CNT 40 with 3 entries in
			// L_CARD becomes 43.
			cTemp.USER_CARD_CNT += ((Dictionary<string,object>)dicJson["L_CARD"]).Count;
			cTemp.USER_COSTUME_CNT += ((Dictionary<string,object>)dicJson["L_USER_AVATAR_ITEM"]).Count;
			// Clearing the list and adding the record back leaves only the first record, so any
			// further stored prepare records are dropped.
			listLTempPrepare.Clear();
			listLTempPrepare.Add(cTemp);
			// What gets saved is MC_GameData.listL_TempPrepare after copyParams, not
			// listLTempPrepare itself.
			Singleton<MC_GameData>.getInstance.copyParams<L_TEMP_PREPARE>(listLTempPrepare);
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_PREPARE>(
				Singleton<MC_GameData>.getInstance.listL_TempPrepare
				);
		}

		// The callback reports whether wwwUnit reached DONE. In both branches eApiState becomes
		// COMPLETE only after the callback returns.
		if(wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
		{
			onConnected(true);
		}
		else
		{
			onConnected(false);
		}
		
		//finish
		eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
