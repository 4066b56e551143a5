/*
 * Sends event quest setup values to the quest endpoint and caches the battle setup the server
 * returns. The constructor sends the user, a new transaction ID and the event, quest, deck,
 * friend, raid boss and playing values. onCompleted stores STATUS on the game master. Only when
 * STATUS is 0 does it copy each temporary battle table and the event tables from the response into
 * the shared game data and save each one locally. User status and the quest limit flag are applied
 * whatever STATUS is, and the callback runs last, just before the state becomes COMPLETE.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrepareEventQuestAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;

	public PrepareEventQuestAPI( int nEventId, int nEventQuestId, int nEventQuestSubId, int nDeckId, int nFriendId, int nFirstUserId, int nUserRaidBossId, int nIsPlaying, OnSuccess onSuccess )
	{
		nUserId = int.Parse( Singleton<MC_Config>.getInstance.sUserId );
		sUuid = Singleton<MC_Config>.getInstance.sUuId;

		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID( nUserId, sUuid );

		wwwUnit.addParam( "USER_ID", nUserId );
		wwwUnit.addParam( "UUID", sUuid );
		wwwUnit.addParam( "TRANSACTIONID", sTransactionId );
		wwwUnit.addParam( "EVENT_ID", nEventId );
		wwwUnit.addParam( "EVENT_QUEST_ID", nEventQuestId );
		wwwUnit.addParam( "EVENT_QUEST_SUB_ID", nEventQuestSubId );
		wwwUnit.addParam( "DECK_ID", nDeckId );
		wwwUnit.addParam( "FRIEND_ID", nFriendId );
		wwwUnit.addParam( "FIRST_USER_ID", nFirstUserId );
		wwwUnit.addParam( "USER_RAID_BOSS_ID", nUserRaidBossId );
		wwwUnit.addParam( "IS_PLAYING", nIsPlaying );
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/quest" + phpName;
	}

	public override void onCompleted( WWW www )
	{
		// On error nothing is parsed and the callback is never called.
		if ( isError( www, true ) )
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		// STATUS goes through ToString before int.Parse, so a boxed number of any integer type or
		// a numeric string is accepted.
		Singleton<MC_GameMaster>.getInstance.nEventQuestStatus = int.Parse( dicJson[ "STATUS" ].ToString() );

		// A non-zero STATUS skips every table below, and this method leaves the earlier cached
		// temporary data in MC_GameData and local storage as it was.
		if( Singleton<MC_GameMaster>.getInstance.nEventQuestStatus == 0 )
		{
			// L_TEMP_STATUS
			Singleton<MC_GameData>.getInstance.setParam<L_TEMP_STATUS>((Dictionary<string, object>)dicJson[ "L_TEMP_STATUS" ]);
			// setParam fills the single cL_TempStatus object, while setParams fills a list. Each
			// save must follow its set so the stored copy matches this response.
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_STATUS>(Singleton<MC_GameData>.getInstance.cL_TempStatus);

			// L_TEMP_STAGE
			if( dicJson.ContainsKey( "L_TEMP_STAGE" ) )
			{
				// L_TEMP_STAGE is optional; when it is absent, cL_TempStage and nEventFlag keep
				// their earlier values.
				Singleton<MC_GameData>.getInstance.setParam<L_TEMP_STAGE>((Dictionary<string, object>)dicJson[ "L_TEMP_STAGE" ]);
				Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_STAGE>(Singleton<MC_GameData>.getInstance.cL_TempStage);

				// This is read after setParam so nEventFlag takes EVENT_FLAG from this response's
				// stage and not from a previous one.
				Singleton<MC_Config>.getInstance.nEventFlag = Singleton<MC_GameData>.getInstance.cL_TempStage.EVENT_FLAG;
			}

			// L_TEMP_FRIEND
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_FRIEND>((Dictionary<string, object>)dicJson[ "L_TEMP_FRIEND" ]);
			// This table and the others below without a ContainsKey check are read with no
			// presence check. Only L_TEMP_STAGE, QUEST_LIMIT_CHECK_DATA and L_TEMP_RECOVERY are
			// treated as optional.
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

			// L_TEMP_EVENT_POINT
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_EVENT_POINT>((Dictionary<string, object>)dicJson[ "L_TEMP_EVENT_POINT" ]);
			// L_TEMP_EVENT_POINT is loaded here but not in PrepareQuestAPI, which otherwise fills
			// the same tables.
			Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_EVENT_POINT>(Singleton<MC_GameData>.getInstance.listL_TempEventPoint);

			// L_TEMP_COIN
			Singleton<MC_GameData>.getInstance.setParams<L_TEMP_COIN>((Dictionary<string, object>)dicJson[ "L_TEMP_COIN" ]);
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
			// The event master tables are replaced from this response as well as the temporary
			// battle tables.
			Singleton<MC_LocalData>.getInstance.saveData<M_EVENT>(Singleton<MC_GameData>.getInstance.listM_Event);

			// M_EVENT_QUEST
			Singleton<MC_GameData>.getInstance.setParams<M_EVENT_QUEST>((Dictionary<string, object>)dicJson[ "M_EVENT_QUEST" ]);
			Singleton<MC_LocalData>.getInstance.saveData<M_EVENT_QUEST>(Singleton<MC_GameData>.getInstance.listM_EventQuest);

			// QUEST_LIMIT_CHECK_DATA
			if( dicJson.ContainsKey( "QUEST_LIMIT_CHECK_DATA" ) )
			{
				// When the key is present, the data is set and saved first, and the game master
				// then takes the same list reference.
				Singleton<MC_GameData>.getInstance.setParams<QUEST_LIMIT_CHECK_DATA>((Dictionary<string, object>)dicJson[ "QUEST_LIMIT_CHECK_DATA" ]);
				Singleton<MC_LocalData>.getInstance.saveData<QUEST_LIMIT_CHECK_DATA>(Singleton<MC_GameData>.getInstance.listQuest_Limit_Check_Data);
				Singleton<MC_GameMaster>.getInstance.nQuestLimitCheckData = Singleton<MC_GameData>.getInstance.listQuest_Limit_Check_Data;

				// A null value is still passed to setParams and saveData above; only the game
				// master's reference is swapped for a new empty list.
				if( dicJson[ "QUEST_LIMIT_CHECK_DATA" ] == null )
				{
					// NULLの場合は空を入れておく
					Singleton<MC_GameMaster>.getInstance.nQuestLimitCheckData = new List<QUEST_LIMIT_CHECK_DATA>();
				}
			}
			else
			{
				// A missing key also yields a new empty list, so in both fallback cases
				// nQuestLimitCheckData does not keep the old list.
				Singleton<MC_GameMaster>.getInstance.nQuestLimitCheckData = new List<QUEST_LIMIT_CHECK_DATA>();
			}

			// L_TEMP_RECOVERY
			if( dicJson.ContainsKey( "L_TEMP_RECOVERY" ) )
			{
				// L_TEMP_RECOVERY is optional; if it is absent, listL_TempRecovery is left as it
				// was.
				Singleton<MC_GameData>.getInstance.setParams<L_TEMP_RECOVERY>((Dictionary<string, object>)dicJson[ "L_TEMP_RECOVERY" ]);
				Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_RECOVERY>(Singleton<MC_GameData>.getInstance.listL_TempRecovery);
			}
		}

		// This runs for every STATUS, so user status is refreshed even when the temporary tables
		// were skipped.
		MC_User.SetU_Status( dicJson );

		// QUEST_LIMIT_FLAG
		if( dicJson.ContainsKey( "QUEST_LIMIT_FLAG" ) )
		{
			// The flag is reset to 0 when the key is absent, so no value carries over from an
			// earlier call.
			Singleton<MC_GameMaster>.getInstance.nQuestLimitFlag = int.Parse(dicJson[ "QUEST_LIMIT_FLAG" ].ToString());
		}
		else
		{
			Singleton<MC_GameMaster>.getInstance.nQuestLimitFlag = 0;
		}

		// The callback runs before eApiState becomes COMPLETE, so code inside it still sees the
		// state as it was before this assignment.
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
