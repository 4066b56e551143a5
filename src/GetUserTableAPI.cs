/*
 * Requests the user's stored tables from the setting endpoint and, on reply, copies each returned
 * table into MC_GameData and saves it through MC_LocalData. The constructor writes the requested
 * table id into the shared MC_GameMaster.sUserTableTableId. It also queues the user id, UUID, a
 * new transaction id and the table id as request parameters. MC_ApiBase routes the network
 * callback to onCompleted, which runs isError first. Each table block then runs when the shared id
 * names that table or is empty. Missions are filtered before saving, and the caller's callback
 * fires last.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetUserTableAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;
	private string sTableid = string.Empty;

	/// <summary>
	/// A null or empty tableId asks for every table: the shared id becomes the empty string, which
	/// onCompleted treats as match-all, while the request still carries tableId exactly as given.
	/// </summary>
	public GetUserTableAPI ( string tableId, OnSuccess onSuccess )
	{
		// テーブル指定なしなら、空白を通信に投げる
		if ( tableId == null || tableId == string.Empty )
		{
			MC_GameMaster.getInstance.sUserTableTableId = string.Empty;
		}
		else
		{
			MC_GameMaster.getInstance.sUserTableTableId = tableId;
		}

		// int.Parse throws if the configured user id is not integer text, so construction fails
		// before any request is built.
		this.nUserId = int.Parse( MC_Config.getInstance.sUserId );
		this.sUuid = MC_Config.getInstance.sUuId;
		this.sTableid = tableId;

		this.onConnected = onSuccess;
		// The transaction id is created from the same user id and UUID sent below, so both must be
		// read first.
		this.sTransactionId = MC_ApiMng.getInstance.createTransactionID( this.nUserId, this.sUuid );
		this.wwwUnit.addParam( "USER_ID", this.nUserId );
		this.wwwUnit.addParam( "UUID", this.sUuid );
		this.wwwUnit.addParam( "TRANSACTION", this.sTransactionId );
		this.wwwUnit.addParam( "TABLE_ID", this.sTableid );
		// Example: with the class name as php file, the URL is the API base plus
		// "/setting/GetUserTableAPI.php".
		this.wwwUnit.sUrl = MC_Config.getInstance.sApiUrl + "/setting" + this.phpName;
	}

	public override void onCompleted ( WWW www )
	{
		// isError also parses the reply into dicJson; on error no table is applied and onConnected
		// is not called from here.
		if ( this.isError( www ) )
		{
			this.eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		// The filter is read from the shared field when the reply arrives, not from sTableid, so
		// another instance constructed before then changes which blocks run. Each block indexes
		// dicJson directly, so a selected table missing from the reply throws.
		if ( MC_GameMaster.getInstance.sUserTableTableId == "L_USER_AVATAR" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
		{
			MC_GameData.getInstance.setParams<L_USER_AVATAR> ( (Dictionary<string, object>)this.dicJson [ "L_USER_AVATAR" ] );
			MC_LocalData.getInstance.saveData<L_USER_AVATAR> ( MC_GameData.getInstance.listL_UserAvatar );
		}

		if ( MC_GameMaster.getInstance.sUserTableTableId == "L_USER_AVATAR_BOOK" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
		{
			MC_GameData.getInstance.setParams<L_USER_AVATAR_BOOK>( (Dictionary<string, object>)this.dicJson [ "L_USER_AVATAR_BOOK" ] );
			MC_LocalData.getInstance.saveData<L_USER_AVATAR_BOOK>( MC_GameData.getInstance.listL_UserAvatarBook );

			// とっておき処理
			Dictionary<string, L_USER_AVATAR_BOOK> dicResults = MC_LocalData.getInstance.loadData<L_USER_AVATAR_BOOK> ( "AVATAR_ITEM_ID", null, MC_LocalData.E_CONDITION.AND );
			// After the save, rows loaded back from local storage are merged into the game data; a
			// null result skips the merge.
			if ( dicResults != null )
			{
				MC_GameData.getInstance.mergeParamDic<L_USER_AVATAR_BOOK> ( dicResults );
			}
		}

		if ( MC_GameMaster.getInstance.sUserTableTableId == "L_USER_AVATAR_ITEM" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
		{
			MC_GameData.getInstance.setParams<L_USER_AVATAR_ITEM> ( (Dictionary<string, object>)this.dicJson [ "L_USER_AVATAR_ITEM" ] );
			MC_LocalData.getInstance.saveData<L_USER_AVATAR_ITEM> ( MC_GameData.getInstance.listL_UserAvatarItem );

			// とっておき処理
			Dictionary<string, L_USER_AVATAR_ITEM> dicResults = MC_LocalData.getInstance.loadData<L_USER_AVATAR_ITEM> ( "AVATAR_ITEM_ID", null, MC_LocalData.E_CONDITION.AND );
			// Same save-then-load-and-merge order as the avatar book block above.
			if ( dicResults != null )
			{
				MC_GameData.getInstance.mergeParamDic<L_USER_AVATAR_ITEM> ( dicResults );
			}
		}

		if ( MC_GameMaster.getInstance.sUserTableTableId == "L_USER_AVATAR_MATERIAL" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
		{
			MC_GameData.getInstance.setParams<L_USER_AVATAR_MATERIAL> ( (Dictionary<string, object>)this.dicJson [ "L_USER_AVATAR_MATERIAL" ] );
			MC_LocalData.getInstance.saveData<L_USER_AVATAR_MATERIAL> ( MC_GameData.getInstance.listL_UserAvatarMaterial );
		}
		
		// L_BOOK and L_FRIEND are the only tables guarded by ContainsKey, so their absence is
		// skipped instead of throwing.
		if ( this.dicJson.ContainsKey( "L_BOOK" ) ) // お掃除魔法
		{
			if ( MC_GameMaster.getInstance.sUserTableTableId == "L_BOOK" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
			{
				MC_GameData.getInstance.setParams<L_BOOK> ( (Dictionary<string, object>)this.dicJson [ "L_BOOK" ] );
				MC_LocalData.getInstance.saveData<L_BOOK> ( MC_GameData.getInstance.listL_Book );
			}
		}

		if ( MC_GameMaster.getInstance.sUserTableTableId == "L_CARD" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
		{
			MC_GameData.getInstance.setParams<L_CARD> ( (Dictionary<string, object>)this.dicJson [ "L_CARD" ] );
			MC_LocalData.getInstance.saveData<L_CARD> ( MC_GameData.getInstance.listL_Card );
		}

		if ( MC_GameMaster.getInstance.sUserTableTableId == "L_MISSION" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
		{
			// The server missions set here are rebuilt below into a filtered list that replaces
			// listL_Mission.
			MC_GameData.getInstance.setParams<L_MISSION>( (Dictionary<string, object>)this.dicJson [ "L_MISSION" ] );

			// とっておき処理
			List<L_MISSION> listFinalMission = new List<L_MISSION> ();
			// Keyed by MISSION_ID; for duplicate ids only the first server row is kept.
			Dictionary<int, L_MISSION> dicMission = new Dictionary<int, L_MISSION> ();
			foreach ( L_MISSION mission in MC_GameData.getInstance.listL_Mission )
			{
				if ( !dicMission.ContainsKey ( mission.MISSION_ID ) )
				{
					dicMission.Add ( mission.MISSION_ID, mission );
				}
			}
			// Locally stored missions add only ids the server did not send, and only when
			// IS_RECEIVED is 1.
			List<L_MISSION> listResults = MC_LocalData.getInstance.loadData<L_MISSION> ( null, MC_LocalData.E_CONDITION.AND );
			if ( listResults != null && listResults.Count > 0 )
			{
				foreach ( L_MISSION mission in listResults )
				{
					if ( !dicMission.ContainsKey ( mission.MISSION_ID ) && mission.IS_RECEIVED == 1 )
					{
						dicMission.Add ( mission.MISSION_ID, mission );
					}
				}
			}

			// Each mission meets the checks below in order; the first that matches keeps or drops
			// it, and one reaching the end is kept. Example: CLEARED_DATE set, RECEIVE_END_DATE
			// yesterday, TRY_END_DATE next week passes none of the three keep checks, then is
			// dropped by the try check because it is cleared.
			foreach ( KeyValuePair<int, L_MISSION> kvp in dicMission )
			{
				// 報酬受け取り済みはそのまま残す
				if ( kvp.Value.IS_RECEIVED == 1 )
				{
					listFinalMission.Add ( kvp.Value );
					continue;
				}

				// 受取期限も達成日もなし
				if ( string.IsNullOrEmpty( kvp.Value.RECEIVE_END_DATE ) && string.IsNullOrEmpty( kvp.Value.CLEARED_DATE ) )
				{
					listFinalMission.Add ( kvp.Value );
					continue;
				}

				// ミッション達成済みで、報酬の受取期限内
				if ( !string.IsNullOrEmpty( kvp.Value.RECEIVE_END_DATE ) && !string.IsNullOrEmpty( kvp.Value.CLEARED_DATE ) )
				{
					// A receive deadline equal to or later than now keeps the mission;
					// DateTime.Parse throws on text it cannot read, here and in the try checks
					// below.
					if ( DateTime.Parse( kvp.Value.RECEIVE_END_DATE ).CompareTo( DateTime.Now ) != -1 )
					{
						listFinalMission.Add ( kvp.Value );
						continue;
					}
				}

				// 挑戦ミッションで、達成済みか挑戦期限切れ
				if ( !string.IsNullOrEmpty( kvp.Value.TRY_END_DATE ) )
				{
					// With a TRY_END_DATE, the mission is dropped when it is cleared or its try
					// end is already past.
					if ( !string.IsNullOrEmpty( kvp.Value.CLEARED_DATE ) || DateTime.Parse( kvp.Value.TRY_END_DATE ).CompareTo( DateTime.Now ) == -1 )
					{
						continue;
					}
				}

				// 挑戦ミッションで、挑戦開始前
				if ( !string.IsNullOrEmpty( kvp.Value.TRY_START_DATE ) )
				{
					// A try start still in the future drops the mission.
					if ( DateTime.Parse( kvp.Value.TRY_START_DATE ).CompareTo( DateTime.Now ) == 1 )
					{
						continue;
					}
				}
			
				listFinalMission.Add ( kvp.Value );
			}

			// The filtered list replaces the game data list before saving, so local storage
			// matches what the game holds.
			MC_GameData.getInstance.listL_Mission = listFinalMission;

			MC_LocalData.getInstance.saveData<L_MISSION> ( MC_GameData.getInstance.listL_Mission );
			
			listFinalMission = null;
			dicMission = null;
			listResults = null;
		}
		
		if ( MC_GameMaster.getInstance.sUserTableTableId == "L_REWARD" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
		{
			MC_GameData.getInstance.setParams<L_REWARD>( (Dictionary<string, object>)this.dicJson [ "L_REWARD" ] );
			MC_LocalData.getInstance.saveData<L_REWARD> ( MC_GameData.getInstance.listL_Reward );
		}

		if ( MC_GameMaster.getInstance.sUserTableTableId == "U_PRESENT" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
		{
			MC_GameData.getInstance.setParams<L_PRESENT>( (Dictionary<string, object>)this.dicJson [ "L_PRESENT" ] );
			MC_LocalData.getInstance.saveData<L_PRESENT> ( MC_GameData.getInstance.listL_Present );
		}

		if ( MC_GameMaster.getInstance.sUserTableTableId == "U_DECK" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
		{
			MC_GameData.getInstance.setParams<U_DECK>( (Dictionary<string, object>)this.dicJson [ "U_DECK" ] );
			MC_LocalData.getInstance.saveData<U_DECK> ( MC_GameData.getInstance.listU_Deck );
		}

		if ( MC_GameMaster.getInstance.sUserTableTableId == "U_DECK_STATUS" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
		{
			MC_GameData.getInstance.setParams<U_DECK_STATUS>( (Dictionary<string, object>)this.dicJson [ "U_DECK_STATUS" ] );
			MC_LocalData.getInstance.saveData<U_DECK_STATUS> ( MC_GameData.getInstance.listU_DeckStatus );
		}

		if ( MC_GameMaster.getInstance.sUserTableTableId == "U_MATERIAL" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
		{
			MC_GameData.getInstance.setParams<U_MATERIAL>( (Dictionary<string, object>)this.dicJson [ "U_MATERIAL" ] );
			MC_LocalData.getInstance.saveData<U_MATERIAL> ( MC_GameData.getInstance.listU_Material );
		}

		if ( MC_GameMaster.getInstance.sUserTableTableId == "U_QUEST" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
		{
			// U_QUEST is applied as one record through setParam and saved from cU_Quest, unlike
			// the list tables around it.
			MC_GameData.getInstance.setParam<U_QUEST>( (Dictionary<string, object>)this.dicJson [ "U_QUEST" ] );
			MC_LocalData.getInstance.saveData<U_QUEST> ( MC_GameData.getInstance.cU_Quest );
		}

		if ( MC_GameMaster.getInstance.sUserTableTableId == "U_QUEST_DETAIL" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
		{
			MC_GameData.getInstance.setParams<U_QUEST_DETAIL>( (Dictionary<string, object>)this.dicJson [ "U_QUEST_DETAIL" ] );
			MC_LocalData.getInstance.saveData<U_QUEST_DETAIL> ( MC_GameData.getInstance.listU_QuestDetail );
		}

		// ユーザー情報取得は常に実行
		MC_User.SetU_Status( this.dicJson );

		// L_FRIEND ignores the table filter: whenever the reply contains it, it is applied and
		// saved.
		if ( this.dicJson.ContainsKey( "L_FRIEND" ) ) // お掃除魔法
		{
			MC_GameData.getInstance.setParams<L_FRIEND>( (Dictionary<string, object>)this.dicJson [ "L_FRIEND" ] );
			MC_LocalData.getInstance.saveData<L_FRIEND> ( MC_GameData.getInstance.listL_Friend );
		}
		
		if ( MC_GameMaster.getInstance.sUserTableTableId == "U_EVENT" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
		{
			MC_GameData.getInstance.setParams<U_EVENT>( (Dictionary<string, object>)this.dicJson [ "U_EVENT" ] );
			MC_LocalData.getInstance.saveData<U_EVENT> ( MC_GameData.getInstance.listU_Event );
		}
		
		if ( MC_GameMaster.getInstance.sUserTableTableId == "U_EVENT_DETAIL" || MC_GameMaster.getInstance.sUserTableTableId == string.Empty )
		{
			MC_GameData.getInstance.setParams<U_EVENT_DETAIL> ( (Dictionary<string, object>)this.dicJson [ "U_EVENT_DETAIL" ] );
			MC_LocalData.getInstance.saveData<U_EVENT_DETAIL> ( MC_GameData.getInstance.listU_EventDetail );
		}
		
		// onConnected gets true when the transfer unit reached DONE and false otherwise; only
		// afterwards is the state set to COMPLETE.
		if ( this.wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE )
		{
			this.onConnected ( true );
		}
		else
		{
			this.onConnected ( false );
		}

		this.eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
