/*
 * Sends quest setup values to the quest endpoint and caches the battle setup the server returns.
 * The request carries the user, a new transaction ID and the area, stage, quest, deck, friend and
 * playing values. When STATUS is 0, onCompleted loads each temporary battle table and the event
 * tables into the shared game data and saves each one locally. User status and the quest limit
 * flag are applied for any STATUS, and then the callback runs before the state becomes COMPLETE.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrepareQuestAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;

	public PrepareQuestAPI( int nAreaId, int nStageId, int nQuestId, int nDeckId, int nFriendId, int nIsPlaying, OnSuccess onSuccess )
	{
		nUserId = int.Parse( Singleton<MC_Config>.getInstance.sUserId );
		sUuid = Singleton<MC_Config>.getInstance.sUuId;

		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID( nUserId, sUuid );

		wwwUnit.addParam( "USER_ID", nUserId );
		wwwUnit.addParam( "UUID", sUuid );
		wwwUnit.addParam( "TRANSACTIONID", sTransactionId );
		wwwUnit.addParam( "AREA_ID", nAreaId );
		wwwUnit.addParam( "STAGE_ID", nStageId );
		wwwUnit.addParam( "QUEST_ID", nQuestId );
		wwwUnit.addParam( "DECK_ID", nDeckId );
		wwwUnit.addParam( "FRIEND_ID", nFriendId );
		wwwUnit.addParam( "IS_PLAYING", nIsPlaying );
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/quest"  + phpName;
	}

	public override void onCompleted( WWW www )
	{
		// An error leaves all cached data unchanged and never calls the callback.
		if ( isError( www, true ) )
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		// ToString and then int.Parse accept STATUS as any boxed integer or numeric string.
		// nQuestStatus is written on every successful response, including non-zero ones.
		Singleton<MC_GameMaster>.getInstance.nQuestStatus = int.Parse( dicJson[ "STATUS" ].ToString() );

		// Only STATUS 0 refreshes the tables below; otherwise the earlier cached values remain in
		// MC_GameData and local storage.
		if( Singleton<MC_GameMaster>.getInstance.nQuestStatus == 0 )
		{
			// L_TEMP_STATUS
			Singleton<MC_GameData>.getInstance.setParam<L_TEMP_STATUS>((Dictionary<string, object>)dicJson[ "L_TEMP_STATUS" ]);
			// Each table is set in MC_GameData and then saved from the field that call filled;
			// reversing a pair would save the previous data.
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_STATUS>(Singleton<MC_GameData>.getInstance.cL_TempStatus);

			// L_TEMP_STAGE
			if( dicJson.ContainsKey( "L_TEMP_STAGE" ) )
			{
				// This block is optional: without L_TEMP_STAGE, cL_TempStage and nEventFlag keep
				// their earlier values.
				Singleton<MC_GameData>.getInstance.setParam<L_TEMP_STAGE>((Dictionary<string, object>)dicJson[ "L_TEMP_STAGE" ]);
				Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_STAGE>(Singleton<MC_GameData>.getInstance.cL_TempStage);

				// This must follow setParam so that EVENT_FLAG comes from this response's stage.
				Singleton<MC_Config>.getInstance.nEventFlag = Singleton<MC_GameData>.getInstance.cL_TempStage.EVENT_FLAG;
			}

			// L_TEMP_FRIEND
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_FRIEND>((Dictionary<string, object>)dicJson[ "L_TEMP_FRIEND" ]);
			// Unlike L_TEMP_STAGE and L_TEMP_RECOVERY, this table and the ones that follow are
			// read without a presence check.
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_FRIEND>(Singleton<MC_GameData>.getInstance.listL_TempFriend);

			// L_TEMP_DECK
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_DECK>((Dictionary<string, object>)dicJson[ "L_TEMP_DECK" ]);
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_DECK>(Singleton<MC_GameData>.getInstance.listL_TempDeck);

			// L_TEMP_AVATAR_SKILL
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_AVATAR_SKILL>((Dictionary<string, object>)dicJson[ "L_TEMP_AVATAR_SKILL" ]);
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_AVATAR_SKILL>(Singleton<MC_GameData>.getInstance.listL_TempAvatarSkill);

			// L_TEMP_BATTLE_SKILL
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_BATTLE_SKILL>((Dictionary<string, object>)dicJson[ "L_TEMP_BATTLE_SKILL" ]);
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_BATTLE_SKILL>(Singleton<MC_GameData>.getInstance.listL_TempBattleSkill);

			// L_TEMP_SKILL_UPPER
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_SKILL_UPPER>((Dictionary<string, object>)dicJson[ "L_TEMP_SKILL_UPPER" ]);
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_SKILL_UPPER>(Singleton<MC_GameData>.getInstance.listL_TempSkillUpper);

			// L_TEMP_SKILL
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_SKILL>((Dictionary<string, object>)dicJson[ "L_TEMP_SKILL" ]);
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_SKILL>(Singleton<MC_GameData>.getInstance.listL_TempSkill);

			// L_TEMP_ENEMY
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_ENEMY>((Dictionary<string, object>)dicJson[ "L_TEMP_ENEMY" ]);
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_ENEMY>(Singleton<MC_GameData>.getInstance.listL_TempEnemy);

			// L_TEMP_ENEMY_DETAIL
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_ENEMY_DETAIL>((Dictionary<string, object>)dicJson[ "L_TEMP_ENEMY_DETAIL" ]);
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_ENEMY_DETAIL>(Singleton<MC_GameData>.getInstance.listL_TempEnemyDetail);

			// L_TEMP_ENEMY_DROP
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_ENEMY_DROP>((Dictionary<string, object>)dicJson[ "L_TEMP_ENEMY_DROP" ]);
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_ENEMY_DROP>(Singleton<MC_GameData>.getInstance.listL_TempEnemyDrop);

			// L_TEMP_COIN
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_COIN>((Dictionary<string, object>)dicJson[ "L_TEMP_COIN" ]);
			// No L_TEMP_EVENT_POINT or QUEST_LIMIT_CHECK_DATA is read on this path, so those
			// cached values stay as they were.
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_COIN>(Singleton<MC_GameData>.getInstance.listL_TempCoin);

			// L_TEMP_TREASURE
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_TREASURE>((Dictionary<string, object>)dicJson[ "L_TEMP_TREASURE" ]);
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_TREASURE>(Singleton<MC_GameData>.getInstance.listL_TempTreasure);

			// L_TEMP_NOTE
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_NOTE>((Dictionary<string, object>)dicJson[ "L_TEMP_NOTE" ]);
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_NOTE>(Singleton<MC_GameData>.getInstance.listL_TempNote);

			// L_TEMP_BONUS_CHARACTER
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_BONUS_CHARACTER>((Dictionary<string, object>)dicJson[ "L_TEMP_BONUS_CHARACTER" ]);
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_BONUS_CHARACTER>(Singleton<MC_GameData>.getInstance.listL_TempBonusCharacter);

			// L_TEMP_BONUS_SYMBOL
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_BONUS_SYMBOL>((Dictionary<string, object>)dicJson[ "L_TEMP_BONUS_SYMBOL" ]);
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_BONUS_SYMBOL>(Singleton<MC_GameData>.getInstance.listL_TempBonusSymbol);

			// L_TEMP_BONUS_VOLUME
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_BONUS_VOLUME>((Dictionary<string, object>)dicJson[ "L_TEMP_BONUS_VOLUME" ]);
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_BONUS_VOLUME>(Singleton<MC_GameData>.getInstance.listL_TempBonusVolume);

			// L_TEMP_SIGNBOARD
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_SIGNBOARD>((Dictionary<string, object>)dicJson[ "L_TEMP_SIGNBOARD" ]);
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_SIGNBOARD>(Singleton<MC_GameData>.getInstance.listL_TempSignboard);

			// M_EVENT
			Singleton<MC_GameData>.getInstance.setParams<M_EVENT>((Dictionary<string, object>)dicJson[ "M_EVENT" ]);
			// The event master tables are refreshed here too, even though this request sends no
			// event ID.
			Singleton<MC_LocalData>.getInstance.saveData<M_EVENT>(Singleton<MC_GameData>.getInstance.listM_Event);

			// M_EVENT_QUEST
			Singleton<MC_GameData>.getInstance.setParams<M_EVENT_QUEST>((Dictionary<string, object>)dicJson[ "M_EVENT_QUEST" ]);
			Singleton<MC_LocalData>.getInstance.saveData<M_EVENT_QUEST>(Singleton<MC_GameData>.getInstance.listM_EventQuest);

			// L_TEMP_RECOVERY
			if( dicJson.ContainsKey( "L_TEMP_RECOVERY" ) )
			{
				// This is optional; if the key is absent, listL_TempRecovery keeps its previous
				// contents.
				Singleton<MC_GameData>.getInstance.setParams<L_TEMP_RECOVERY>((Dictionary<string, object>)dicJson[ "L_TEMP_RECOVERY" ]);
				Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_RECOVERY>(Singleton<MC_GameData>.getInstance.listL_TempRecovery);
			}
		}

		// This is applied for every STATUS and after the tables, so user status updates even when
		// the branch was skipped.
		MC_User.SetU_Status( dicJson );

		// QUEST_LIMIT_FLAG
		if( dicJson.ContainsKey( "QUEST_LIMIT_FLAG" ) )
		{
			// With no QUEST_LIMIT_FLAG key, the flag keeps whatever value an earlier call left.
			Singleton<MC_GameMaster>.getInstance.nQuestLimitFlag = int.Parse(dicJson[ "QUEST_LIMIT_FLAG" ].ToString());
		}

		// The callback gets true only when the request unit reports DONE, and it runs before
		// eApiState is set to COMPLETE.
		if( wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE )
		{
			onConnected( true );
		}
		else
		{
			onConnected( false );
		}

		// COMPLETE is set whichever value the callback received, so the state alone does not show
		// success.
		eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
