/*
 * Places and animates the quest's player and friend characters on the tile map, and runs their
 * battle skills. addChara builds each character's objects and skill slots and returns an id; every
 * other public method turns that id back into a list position. Each frame, update moves characters
 * through walk, skate, warp and friend-encounter states using start times and the durations set by
 * switchSpeed. A skill starts in usePlayerSkill or useFriendSkill, waits in updateSkill for the
 * cut-in, then goes to _usePlayerSkill, which picks targets and spawns one battle effect per
 * target. Each effect calls back _charaAction to work out and apply damage, healing, cooldown,
 * skill-point or status changes. A shared counter goes up for each spawned effect and down for
 * each callback, and updateSkill moves on only when it is back at zero.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Creates and holds the GameObjects for each character, and keeps per-character skill slots whose
/// use counts live in the battle skill records passed to addChara.
/// </summary>
public class MC_Character
{
	//-------------------------------------------------------------------------------
	//
	// 定数
	//
	//-------------------------------------------------------------------------------
	private Vector3	CHARA_SCALE		= new Vector3( 0.65f,  0.65f, 0.05f );
	/// <summary>
	/// Facing scales put on goAvatar: the left one mirrors x. walkChara picks one by move
	/// direction, and friends start with the left one.
	/// </summary>
	private Vector3	SCALE_DIR_RIGHT	= new Vector3( 0.65f,  0.65f, 0.01f );
	private Vector3	SCALE_DIR_LEFT 	= new Vector3(-0.65f,  0.65f, 0.01f );
	private Vector3	FRIEND_SCALE	= new Vector3(-1.0f ,  1.0f , 0.01f );

	//-------------------------------------------------------------------------------
	//
	// 変数
	//
	//-------------------------------------------------------------------------------
	private List<Player>	listPlayer;
	/// <summary>
	/// listEntry[i] holds the id of listPlayer[i]; they stay parallel because addChara appends one
	/// element to each. Every id-based method resolves through listEntry.IndexOf, so an unknown id
	/// gives -1 and the listPlayer index throws ArgumentOutOfRangeException.
	/// </summary>
	private List<int>		listEntry;
	/// <summary>
	/// Pool of freed ids that _createId hands out again, first in first out, before it makes a new
	/// one.
	/// </summary>
	private List<int>		listEnpty;
	/// <summary>
	/// Every battle, effect, deck, enemy and message call goes through this Quest component.
	/// </summary>
	public  Quest			cQuest;

	//---------------

	public bool				bUseSkill;
	/// <summary>
	/// Id of the character whose skill window is open. openWindow_MagicalSkill stores it because
	/// onSkillClick only receives the clicked button, not a character.
	/// </summary>
	public int				nSkillWindowId;

	//---------------

	private float			fSpd_CharaMove;
	private float			fSpd_CharaSkate;
	private float			fSpd_WarpIn;
	private float			fSpd_WarpOut;
	private float			fSpd_WarpMove;
	private float			fSpd_WarpJump;
	/// <summary>
	/// Count of battle effects spawned by _usePlayerSkill whose _charaAction callback has not run
	/// yet. It is shared by all characters, and updateSkill only advances a skill when it is zero.
	/// </summary>
	private int				nActCount;

	//-------------------------------------------------------------------------------
	//
	// プレイヤー共通情報
	//
	//-------------------------------------------------------------------------------
	private class Player
	{
		/// <summary>
		/// Per-character record. nId is the value from _createId and is the key used by the public
		/// API, not the list position.
		/// </summary>
		public int				nId;

		/// <summary>
		/// Movement state that drives update. It is separate from eBattleState, which drives
		/// updateSkill, so a character can be in both machines at once.
		/// </summary>
		public E_STATE			eState;
		/// <summary>
		/// Skill state: WAIT, then SKILL_CUTIN when a skill is started, then SKILL once the telop
		/// finishes, then back to WAIT when the slot's entries run out.
		/// </summary>
		public E_BATTLE_STATE	eBattleState;

		/// <summary>
		/// goChara is the root placed on the map. goAvatar is its child holding the model and is
		/// offset locally for hops. goFriendName is an optional child name balloon for friends.
		/// </summary>
		public GameObject		goChara;
		public GameObject		goAvatar;
		public GameObject		goFriendName;

		public E_CHARA			eChara;								// プレイヤー種別

		//-------------------------------

		public MC_QuestDef.E_MOVE_DIR	eMove;								// 移動方向

		/// <summary>
		/// Set to null when a friend-encounter animation finishes and goChara is destroyed; isWait
		/// and setActive check for that null.
		/// </summary>
		public MC_Avatar		cAvatar;

        /// <summary>
        /// Written only when a move or warp finishes, so during motion it still holds the starting
        /// tile. walk, skate and warp read it as their start point.
        /// </summary>
        public Vector3          vecTilePos;							// タイル上の座標( マップの配列位置 )
        public Vector3          vecTileNextPos;						// 移動先タイル上の座標( マップの配列位置 )
		/// <summary>
		/// Root position interpolated each frame during motion. vecAvatarPos carries only the hop
		/// height of the child model.
		/// </summary>
		public Vector3			vecWorldPos;
		public Vector3			vecAvatarPos;						// アバターのローカル座標
		/// <summary>
		/// Only x and y change during warps; update passes the whole vector to the avatar's
		/// setScale.
		/// </summary>
		public Vector3			vecScale;

		//-------------------------------

		public float			fMoveStartTime;						// 移動開始時間

		//-------------------------------

		public int				nDbIdx;								// DBから取得した一意なID（このIDは実行ごとに異なる可能性がある）

		/// <summary>
		/// Enemy indices chosen by _usePlayerSkill. They are kept across the repeat hits of a
		/// multi-hit entry and rebuilt when a target dies or a new entry starts; card targets are
		/// not stored here.
		/// </summary>
		public List<int>		nAtkPoint;							// 攻撃対象

		//-------------------------------

		public List<PlayerSkill>	listSkill;						// スロットに登録したスキル
		/// <summary>
		/// Index into listSkill of the slot being used: set by usePlayerSkill, and always 0 for
		/// friends.
		/// </summary>
		public int					nUseSkillIdx;					// 使用したスキルのインデックス
		/// <summary>
		/// Position in the current slot's listTempSkill chain. updateSkill advances it after each
		/// finished entry, and the skill ends when it reaches the chain length.
		/// </summary>
		public int					nUsedSkill;						// スロットに登録した内、スキル１つ分を使用済みであることを示す

		//-------------------------------

		public Vector3			vecMoveStartPos;
		public Vector3			vecMoveEndPos;

		//-------------------------------

		public L_TEMP_FRIEND		cLTempFriend;
		/// <summary>
		/// Exactly one of cLTempFriend or cLUserAvatar is set by addChara, chosen by eChara.
		/// </summary>
		public L_USER_AVATAR		cLUserAvatar;
		
		//-------------------------------

		public float				fAnimStartTime;						// アニメーションスタート時刻
		/// <summary>
		/// Hits already made by the current multi-hit entry. At 0, the next _usePlayerSkill call
		/// always picks new targets.
		/// </summary>
		public int					nFrequencyCount;					// 連続攻撃カウント

		//-------------------------------

		public float				fBaseParamMin;
		public float				fBaseParamMax;
		public float				fSkillEffectValue;
	}


	//-------------------------------
	//
	// インデックス
	//
	private enum E_AVATAR_ITEM_SKILL_IDX
	{
		PRIMARY		= 0,	// 装備インデックス：１
		SECONDARY	= 1,	// 装備インデックス：２
	}


	/// <summary>
	/// One skill slot. cLTempBattleSkill holds the shared use counter (COUNT of COUNT_TOTAL) and is
	/// null for friend slots. listTempSkill holds every template row with the slot's skill id, run
	/// in list order by updateSkill.
	/// </summary>
	private class PlayerSkill
	{
		public L_TEMP_BATTLE_SKILL		cLTempBattleSkill;
		public E_AVATAR_ITEM_SKILL_IDX	nItemSkillIdx;
		public List<L_TEMP_SKILL>		listTempSkill;
	}

	//-------------------------------------------------------------------------------
    //
    // キャラクター種別
    //
    //-------------------------------------------------------------------------------
    public enum E_CHARA
    {
        PLAYER,									// プレイヤー

        FRIEND,									// フレンド
    }

	//-------------------------------------------------------------------------------
	//
	// 状態
	//
	//-------------------------------------------------------------------------------
	public enum E_STATE
	{
		WAIT,									// 待機状態
		
		MOVE,									// 移動中
		SKATE,									// スケート移動中
		FRIEND_ENCOUNTER,						// フレンド遭遇
		WARP_IN,								// ワープ入口
		WARP_MOVE,								// ワープ中
		WARP_OUT,								// ワープ出口
		
		GOAL,									// ゴール演出中
	}


	//-------------------------------------------------------------------------------
	//
	// バトル状態
	//
	//-------------------------------------------------------------------------------
	public enum E_BATTLE_STATE
	{
		/// <summary>
		/// No GOAL-like value exists here; a character leaves WAIT only through usePlayerSkill or
		/// useFriendSkill.
		/// </summary>
		WAIT,
		
		SKILL_CUTIN,							// スキルカットイン
		SKILL,
	}

	//-------------------------------------------------------------------------------
	//
	// 
	//
	//-------------------------------------------------------------------------------
	public MC_Character()
	{
		// The constructor also resolves cQuest through GameObject.Find("Quest"), so a scene object
		// with that name and a Quest component must exist before this object is built.
		listPlayer	= new List<Player>();
		listEntry	= new List<int>();

		listEnpty	= new List<int>();

		//---------------

		cQuest		= GameObject.Find( "Quest" ).GetComponent<Quest>();
	}


	//-------------------------------------------------------------------------------
	//
	// 
	//
	//-------------------------------------------------------------------------------
	~MC_Character()
	{
		listPlayer	= null;
		listEntry	= null;

		listEnpty	= null;
	}


	//-------------------------------------------------------------------------------
	//
	// ID生成
	//
	//-------------------------------------------------------------------------------
	private int _createId()
	{
		// Reuses a freed id before making a new one. Example: with entries {1,2,3} and an empty
		// pool the result is 4; after _removeId(2) the next call returns 2 and the entries become
		// {1,3,2}.
		int id;

		// With no freed ids, the id is one more than the number of live ids.
		if( listEnpty.Count == 0 )
		{
			// 空きがないので登録数から発行
			id = listEntry.Count + 1;
		}
		else
		{
			// 空いているIDを選択
			id = listEnpty[0];

			// 空きリストから削除
			listEnpty.RemoveAt( 0 );
		}

		// 登録
		listEntry.Add( id );

		return( id );
	}


	//-------------------------------------------------------------------------------
	//
	// ID削除
	//
	//-------------------------------------------------------------------------------
	private void _removeId( int nId )
	{
		// Only the id lists change here; the listPlayer element at the same position is not
		// touched.
		listEntry.Remove( nId );
		listEnpty.Add( nId );
	}


	//-------------------------------------------------------------------------------
	//
	// 
	//
	//-------------------------------------------------------------------------------
	private void _setAvatarItemSkill( Player player, L_USER_AVATAR_ITEM item, List<L_TEMP_SKILL> listSkill, List<L_TEMP_BATTLE_SKILL> cLTempBattleSkill )
	{
		// A null item, such as an empty hand slot, adds no slot.
		if( item == null ) return;

		//-------------------------------
		//-------------------------------

		int nId;		// スキルIDを格納
		int nCnt;		// ループ用Iterator

		// Ids of 0 or less mean the item has no skill in that position.
		nId = item.PRIMARY_SKILL_ID;

		if( 0 < nId )
		{
			// アイテムを特定
			for( nCnt = 0; nCnt < cLTempBattleSkill.Count; nCnt++ )
			{
				// Battle skill records store SKILL_ID as a string, so the int id is compared as
				// text: 105 matches "105" only.
				if( nId.ToString() == cLTempBattleSkill[ nCnt ].SKILL_ID )
				{
					break;
				}
			}

			// The loop ends with nCnt equal to Count when no record matched. The slot is then
			// dropped even if template rows exist, which is why every player slot has a non-null
			// cLTempBattleSkill.
			if( nCnt < cLTempBattleSkill.Count )
			{
				PlayerSkill playerSkill = new PlayerSkill();

				// インデックス
				playerSkill.nItemSkillIdx = E_AVATAR_ITEM_SKILL_IDX.PRIMARY;

				// 一時スキル
				playerSkill.listTempSkill = new List<L_TEMP_SKILL>();

				// ポケットに一時的保存されている現在の実行回数
				playerSkill.cLTempBattleSkill = cLTempBattleSkill[ nCnt ];

				// スキル情報から使用アバターアイテムのみを抽出して再構築
				for( int Cnt = 0; Cnt < listSkill.Count; Cnt++ )
				{
					// Collects all template rows with this id in their listSkill order; that order
					// is the order in which updateSkill runs them as one skill.
					if( nId == listSkill[Cnt].SKILL_ID )
					{
						playerSkill.listTempSkill.Add( listSkill[Cnt] );
					}
				}

				// キャラ情報に追加
				player.listSkill.Add( playerSkill );
			}
		}


		//---------------

		nId = item.SECONDARY_SKILL_ID;

		// Same steps for the secondary id. If both ids are equal, both slots point to the same
		// first matching record and share one use count.
		if( 0 < item.SECONDARY_SKILL_ID )
		{
			// アイテムを特定
			for( nCnt = 0; nCnt < cLTempBattleSkill.Count; nCnt++ )
			{
				if( nId.ToString() == cLTempBattleSkill[ nCnt ].SKILL_ID )
				{
					break;
				}
			}

			if( nCnt < cLTempBattleSkill.Count )
			{
				PlayerSkill playerSkill = new PlayerSkill();

				// 一時スキル
				playerSkill.listTempSkill = new List<L_TEMP_SKILL>();

				// インデックス
				playerSkill.nItemSkillIdx = E_AVATAR_ITEM_SKILL_IDX.SECONDARY;

				// ポケットに一時的保存されている現在の実行回数
				playerSkill.cLTempBattleSkill = cLTempBattleSkill[ nCnt ];

				// スキル情報から使用アバターアイテムのみを抽出して再構築
				for( int Cnt = 0; Cnt < listSkill.Count; Cnt++ )
				{
					if( nId == listSkill[Cnt].SKILL_ID )
					{
						playerSkill.listTempSkill.Add( listSkill[Cnt] );
					}
				}

				// キャラ情報に追加
				player.listSkill.Add( playerSkill );
			}
		}
	}


	//-------------------------------------------------------------------------------
	//
	// 
	//
	//-------------------------------------------------------------------------------
	private void _setFriendItemSkill( Player player, int nFriendSkillId, List<L_TEMP_SKILL> listSkill )
	{
		// A friend skill id of 0 adds nothing. Otherwise the friend gets exactly one slot at index
		// 0, which useFriendSkill and isUseSkill_friend read directly.
		if( nFriendSkillId == 0 ) return;

		PlayerSkill playerSkill;

		// The friend slot has a null cLTempBattleSkill, so the COUNT-based methods
		// (isHoldingSkill, continueChara, openWindow_MagicalSkill) apply only to player
		// characters, and getBattleSkill returns null for this slot.
		playerSkill = new PlayerSkill();

		// 一時スキル
		playerSkill.listTempSkill = new List<L_TEMP_SKILL>();

		// インデックス
		playerSkill.nItemSkillIdx = E_AVATAR_ITEM_SKILL_IDX.PRIMARY;

		// フレンドの場合、実行回数は無限なので処理は絡まない
		playerSkill.cLTempBattleSkill = null;

		// スキル情報から使用アバターアイテムのみを抽出して再構築
		for( int Cnt = 0; Cnt < listSkill.Count; Cnt++ )
		{
			// If no template row matches, listTempSkill stays empty, and the listTempSkill[0]
			// reads in useFriendSkill and updateSkill fail for this friend.
			if( nFriendSkillId == listSkill[Cnt].SKILL_ID )
			{
				playerSkill.listTempSkill.Add( listSkill[Cnt] );
			}
		}

		// キャラ情報に追加
		player.listSkill.Add( playerSkill );
	}


	//-------------------------------------------------------------------------------
	//
	// スキルを使用する
	//
	//-------------------------------------------------------------------------------
	private void _usePlayerSkill( int nId, L_TEMP_SKILL cSkill )
	{
		// Holds card (own side) targets for this call only. It is rebuilt on each call and not
		// kept on the player.
		List<int> nAtkPoint = new List<int>();

		// The list position nIdx is passed to every effect and comes back to _charaAction as
		// nCharaIdx, which indexes listPlayer directly.
		int nIdx = listEntry.IndexOf( nId ); 

		Player player = listPlayer[nIdx];

		//---------------

		List<int> arrTarget;

		//------------------------------
		//
		// ブレイクオブジェクト
		//
		//------------------------------
		Dictionary<string, object> conditionTargetSet = new Dictionary<string, object>();
		// Loads every M_TARGET_SET row whose TARGET_SET_ID equals the skill's; each row adds one
		// group of targets below.
		conditionTargetSet.Add( "TARGET_SET_ID",	cSkill.TARGET_SET_ID );
		

		List<M_TARGET_SET> tblTargetSet = Singleton<MC_LocalData>.getInstance.loadData<M_TARGET_SET>( conditionTargetSet, MC_LocalData.E_CONDITION.AND );

		// Targets are rebuilt on the first hit of an entry (nFrequencyCount is 0). On later hits
		// of a multi-hit entry they are kept unless one of the stored enemies is no longer alive.
		bool bChange = false;
		// ターゲットの再選択が必要かどうか
		if( player.nFrequencyCount == 0 )
		{
			// 単発攻撃の場合は無条件で再選択
			bChange = true;
		}
		else
		{
			// ターン中の攻撃地点に敵がいなくなった場合は再選択
			for( int nCnt = 0; nCnt < player.nAtkPoint.Count; nCnt++ )
			{
				// Any single dead target causes a full reselection; surviving targets are not kept
				// alongside new ones.
				if( cQuest.cEnemy.isEnemyAlive( player.nAtkPoint[nCnt] ) == false )
				{
					bChange = true;
					break;
				}
			}
		}

		// Without reselection the local card list stays empty, so repeat hits spawn effects only
		// on the kept enemy targets.
		if( bChange == true )
		{
			// ターゲットを再構築
			player.nAtkPoint.Clear();
			
			for( int nCount = 0; nCount < tblTargetSet.Count; nCount++ )
			{
				// TEAM rows take enemies only, found by random search with the skill's
				// TARGET_AMOUNT_TYPE as the range, and store them on the player.
				if( tblTargetSet[nCount].TARGET_ID == (int)MC_QuestDef.E_TARGET_TYPE.TEAM )
				{
					arrTarget = cQuest.getTargetEnemy(  (MC_QuestDef.E_TARGET_TYPE)tblTargetSet[nCount].TARGET_ID,
														(MC_QuestDef.E_TARGET_RANGE)cSkill.TARGET_AMOUNT_TYPE,
														MC_QuestDef.E_TARGET_SEARCH_TYPE.RANDOM );

					player.nAtkPoint.AddRange( arrTarget );
				}
				else
					if( tblTargetSet[nCount].TARGET_ID == (int)MC_QuestDef.E_TARGET_TYPE.ALLIES_AND_ENEMIES )
				{
					// ALLIES_AND_ENEMIES rows fill both lists: enemies into player.nAtkPoint and
					// players into the local card list.
					arrTarget = cQuest.getTargetEnemy(  (MC_QuestDef.E_TARGET_TYPE)tblTargetSet[nCount].TARGET_ID,
														(MC_QuestDef.E_TARGET_RANGE)cSkill.TARGET_AMOUNT_TYPE,
														MC_QuestDef.E_TARGET_SEARCH_TYPE.RANDOM );

					player.nAtkPoint.AddRange( arrTarget );

					arrTarget = cQuest.getTargetPlayer( (MC_QuestDef.E_TARGET_TYPE)tblTargetSet[nCount].TARGET_ID,
														(MC_QuestDef.E_TARGET_RANGE)cSkill.TARGET_AMOUNT_TYPE );

					nAtkPoint.AddRange( arrTarget );
				}
				else
				{
					// Any other target type takes player-side targets only.
					arrTarget = cQuest.getTargetPlayer( (MC_QuestDef.E_TARGET_TYPE)tblTargetSet[nCount].TARGET_ID,
														(MC_QuestDef.E_TARGET_RANGE)cSkill.TARGET_AMOUNT_TYPE );

					nAtkPoint.AddRange( arrTarget );
				}
			}
		}

		//------------------------------
		//------------------------------
		//
		// エフェクトを設定
		//
		//------------------------------
		//------------------------------
		Vector3 vecPlayerPoint = GameObject.Find( "Battle_UI/PlayerArea/PlayerPoint" ).transform.position;

		//---------------
		GameObject	goFriendAttack;

		// Every effect starts at the scene point "Battle_UI/PlayerArea/PlayerPoint". nActCount
		// goes up before each create and _charaAction lowers it again. Card indices are passed
		// plus one, so card 0 goes out as 1; _getBaseParamater subtracts the one again before
		// asking the deck.
		for( int nCnt = 0; nCnt < nAtkPoint.Count; nCnt++ )
		{
			nActCount++;

			goFriendAttack = null;
			// Only attack and repeat-attack skills get an attack-display object; other skill types
			// pass null.
			if( cSkill.SKILL_TYPE == (int)MC_QuestDef.E_SKILL.ATK ||
				cSkill.SKILL_TYPE == (int)MC_QuestDef.E_SKILL.REPEAT_ATTACK )
			{
				goFriendAttack = cQuest.getEnemyAttack_toPlayerObj( nAtkPoint[nCnt] + 1 );
			}

			cQuest.cBattleEffect.create( cSkill.EFFECT_ID,
										 vecPlayerPoint,
										 cQuest.getEnemyAttackPoint( nAtkPoint[nCnt] + 1 ),
										 nIdx,
										 MC_QuestDef.E_CHARA_TYPE.CARD,
										 nAtkPoint[nCnt] + 1,
										 cSkill,
										 false,
										 (nCnt < 2),	// ２体まではエフェクトかける
										 new MC_BattleEffect.OnCharaAction( _charaAction ),
										 goFriendAttack );
		}

		//---------------

		GameObject	goEnemyAttack;

		// Enemy targets are passed with their own indices, and their end point comes from the
		// current encounter's enemy world positions.
		for( int nCnt = 0; nCnt < player.nAtkPoint.Count; nCnt++ )
		{
			nActCount++;

			goEnemyAttack = null;
			if( cSkill.SKILL_TYPE == (int)MC_QuestDef.E_SKILL.ATK ||
				cSkill.SKILL_TYPE == (int)MC_QuestDef.E_SKILL.REPEAT_ATTACK )
			{
				goEnemyAttack = cQuest.getTarget_BattleEnemyObj( player.nAtkPoint[nCnt] );
			}

			cQuest.cBattleEffect.create( cSkill.EFFECT_ID,
										 vecPlayerPoint,
										 cQuest.cEnemy.getWorldPos( cQuest.cBattle.nEncounterEnemyId, player.nAtkPoint[nCnt] ),
										 nIdx,
										 MC_QuestDef.E_CHARA_TYPE.ENEMY,
										 player.nAtkPoint[nCnt],
										 cSkill,
										 false,
										 (nCnt < 2),		// ２体まではエフェクトかける
										 new MC_BattleEffect.OnCharaAction( _charaAction ),
										 goEnemyAttack );
		}
	}


	//-------------------------------------------------------------------------------
	//
	// キャラクター への スキル行使
	//
	//		スキル行使 - [ 攻撃 ]				：					回復される側( ターゲット側 )
	//
	//-------------------------------------------------------------------------------
	private void _charaAction( int nCharaIdx, MC_QuestDef.E_CHARA_TYPE eTarget, int nTarget, L_TEMP_SKILL cLSkill = null, bool bCounter = false )
	{
		// Runs once per spawned effect as its callback. It applies one skill row to one target and
		// always ends by lowering nActCount.
		float		fValue = 0.0f;

		// nCharaIdx is a listPlayer position, not an id.
		Player player = listPlayer[nCharaIdx];

		//------------------------------
		// Damage基礎値
		//------------------------------
		player.fBaseParamMin = _getBaseParamater( nCharaIdx, cLSkill, 0, eTarget, nTarget );
		// Both bounds are read before fSkillEffectValue is overwritten, so a SKILL_VALUE base sees
		// the amount from the previous action. The float bounds are cut to int for getRandom, e.g.
		// 12.7 becomes 12.
		player.fBaseParamMax = _getBaseParamater( nCharaIdx, cLSkill, 1, eTarget, nTarget );
		fValue = MC_BattleMaster.getRandom( (int)player.fBaseParamMin, (int)player.fBaseParamMax );
		// Provisional value. The attack and skill-point branches below replace it with the amount
		// actually applied.
		player.fSkillEffectValue = fValue;
		//------------------------------
		//------------------------------

		switch( (MC_QuestDef.E_SKILL)cLSkill.SKILL_TYPE )
		{
			//------------------------------
			// ATK				=  1,	// 敵に攻撃
			// REPEAT_ATTACK	= 11,	// 連撃
			//------------------------------
			case MC_QuestDef.E_SKILL.ATK :
			case MC_QuestDef.E_SKILL.REPEAT_ATTACK :
				// With IS_PERCENTAGE on, the base is scaled by a random percent, e.g. base 1000 at
				// 120 becomes 1200. Then IS_FIXED_VALUE off sends it through _attackHit_normal and
				// on through _attackHit_fixing; both return the damage shown, which replaces
				// fSkillEffectValue.
				if( cLSkill.IS_PERCENTAGE == (int)MC_QuestDef.E_BIT.ON )
				{
					fValue *= MC_BattleMaster.getRandom(	cLSkill.VALUE_RANGE_MIN,
															cLSkill.VALUE_RANGE_MAX ) / 100f;
				}

				//---------------
				//---------------
				if( cLSkill.IS_FIXED_VALUE == (int)MC_QuestDef.E_BIT.OFF )
				{
					// 通常計算
					player.fSkillEffectValue = _attackHit_normal( nCharaIdx, nTarget, (int)fValue, cLSkill.IS_IGNORE_DEFENCE, false );
				}
				else
				{
					// 固定値計算
					player.fSkillEffectValue = _attackHit_fixing( nCharaIdx, nTarget, (int)fValue, cLSkill.IS_IGNORE_DEFENCE, false );
				}

				break;

			//------------------------------
			// HEAL				=  2,	// 回復
			//------------------------------
			case MC_QuestDef.E_SKILL.HEAL :
				// Healing is rounded up, e.g. 12.3 becomes 13.
				fValue = Mathf.CeilToInt( fValue );

				// For card targets the percent scale is applied here and a heart message is shown
				// at the card's attack point; nTarget is the 1-based card index here.
				if( eTarget == MC_QuestDef.E_CHARA_TYPE.CARD )
				{		
					if( cLSkill.IS_PERCENTAGE == (int)MC_QuestDef.E_BIT.ON )
					{
						// Example: base 50 at 30 percent gives ceil(15.0) = 15; at 33 percent,
						// 16.5 becomes 17.
						fValue = Mathf.CeilToInt( fValue * ( MC_BattleMaster.getRandom(	cLSkill.VALUE_RANGE_MIN, cLSkill.VALUE_RANGE_MAX ) / 100f ) );
					}

					//---------------

					cQuest.hitRecoveryTile( fValue, 1 );

					//---------------

					cQuest.cFryMess.create( string.Format(MC_QuestDef.FRY_MESS_HEART,(int)fValue),
											cQuest.getEnemyAttackPoint( nTarget ),
											MC_QuestFryMess.E_DRAW_PATTERN.UP_MOVE,
											0.6f,
											32,
											0.4f,
											MC_QuestFryMess.E_FONT_COLOR.HEAL,
											0 );
				}
				else
				{
					// Non-card targets pass the value with mode 1 for fixed skills or 2 for
					// percentage skills, and no floating text is shown.
					cQuest.hitRecoveryTile( fValue, cLSkill.IS_PERCENTAGE == (int)MC_QuestDef.E_BIT.OFF ? 
														 1 : 
														 2 );
				}

				break;

			//------------------------------
			// PLUS_COOLTIME	=  3,	// クールタイム増加 
			//------------------------------
			case MC_QuestDef.E_SKILL.PLUS_COOLTIME :
				// Rounded up, then sent to the enemy or the deck card depending on the target
				// side.
				fValue = Mathf.CeilToInt( fValue );
				player.fSkillEffectValue = fValue;
				if( eTarget == MC_QuestDef.E_CHARA_TYPE.ENEMY )
				{
					cQuest.cEnemy.plusCoolTime_Enemy( nTarget, (int)fValue );
				}
				else
				{
					cQuest.cQuestDeck.plusCoolTime_Card( nTarget, (int)fValue );
				}

				break;

			//------------------------------
			// MINUS_COOLTIME	=  4,	// クールタイム減少
			//------------------------------
			case MC_QuestDef.E_SKILL.MINUS_COOLTIME :
				fValue = Mathf.CeilToInt( fValue );

				if( eTarget == MC_QuestDef.E_CHARA_TYPE.ENEMY )
				{
					// The decrease reuses the increase call with a negated amount, so 3 becomes
					// -3.
					cQuest.cEnemy.plusCoolTime_Enemy( nTarget, (int)-fValue );
				}
				else
				{
					cQuest.cQuestDeck.plusCoolTime_Card( nTarget, (int)-fValue );
				}

				break;

			//------------------------------
			// PLUS_SKILLPOINT	=  5,	// ターン増加
			//------------------------------
			case MC_QuestDef.E_SKILL.PLUS_SKILLPOINT :
				// Same pattern as the cooldown cases, applied to skill points instead.
				fValue = Mathf.CeilToInt( fValue );
				player.fSkillEffectValue = fValue;
				if( eTarget == MC_QuestDef.E_CHARA_TYPE.ENEMY )
				{
					cQuest.cEnemy.plusSkillPoint_Enemy( nTarget, (int)fValue );
				}
				else
				{
					cQuest.cQuestDeck.plusSkillPoint_Card( nTarget, (int)fValue );
				}

				break;
			
			//------------------------------
			// MINUS_SKILLPOINT =  6,	// ターン減少
			//------------------------------
			case MC_QuestDef.E_SKILL.MINUS_SKILLPOINT :
				fValue = Mathf.CeilToInt( fValue );
				player.fSkillEffectValue = fValue;
				
				if( eTarget == MC_QuestDef.E_CHARA_TYPE.ENEMY )
				{
					// Negated as in the cooldown decrease, e.g. 2 becomes -2.
					cQuest.cEnemy.plusSkillPoint_Enemy( nTarget, (int)-fValue );
				}
				else
				{
					cQuest.cQuestDeck.plusSkillPoint_Card( nTarget, (int)-fValue );
				}

				break;

			//------------------------------
			// BUFF				=  7,	// 味方の能力増強
			// DEBUFF			=  8,	// 敵の能力減退
			// COUNTER_ATTACK	=  9,	// 反撃
			// POISON			= 10,	// 毒
			// DEADLY_POISON	= 12,	// 猛毒
			// FREEZE			= 13,	// 凍結
			// DARKNESS			= 14,	// 暗黒
			//------------------------------
			case MC_QuestDef.E_SKILL.BUFF :
			case MC_QuestDef.E_SKILL.DEBUFF :
			case MC_QuestDef.E_SKILL.COUNTER_ATTACK :
			case MC_QuestDef.E_SKILL.POISON :
			case MC_QuestDef.E_SKILL.DEADLY_POISON:
			case MC_QuestDef.E_SKILL.FREEZE :
			case MC_QuestDef.E_SKILL.DARKNESS :
				// Status skills are handed to MC_BattleMaster.addCastStatus, which gets
				// _addCastStatus to apply the status to an enemy or a card. DURATION and
				// NORMALIZE_PROBABILITY are strings read with int.Parse, which throws on
				// non-numeric text.
				player.fSkillEffectValue = MC_BattleMaster.addCastStatus( eTarget,
																		 cQuest.cBattle.nEncounterEnemyId,
																		 nTarget,
																		 cLSkill.SKILL_GROWTH_ID,
																		 (int)cLSkill.SKILL_LV,
																		 (MC_QuestDef.E_SKILL)cLSkill.SKILL_TYPE,
																		 (MC_QuestDef.E_SKILL_TARGET_PARAM_TYPE)cLSkill.TARGET_PARAMATER,
																		 fValue,
																		 cLSkill.VALUE_RANGE_MIN,
																		 cLSkill.VALUE_RANGE_MAX,
																		 player.fSkillEffectValue,
																		 cLSkill.IS_PERCENTAGE,			// ( 1 : パーセンテージ, 0 : 固定値 )
																		 int.Parse(cLSkill.DURATION),
																		 int.Parse(cLSkill.NORMALIZE_PROBABILITY),
																		 _addCastStatus );
				break;
		}

		// Pairs with the increment in _usePlayerSkill. It runs for every skill type, including
		// ones no case matches, so updateSkill is never left waiting on them.
		nActCount--;
	}


	//-------------------------------------------------------------------------------
	//
	// Damage計算の基礎数取得
	//		
	//		nIdx			: プレイヤー管理上のIDを一意にする( Idって感じからIdxって感じに )
	//		cLSkill			: 発動するスキルの参照
	//		eParam			: [0]最小値
	//						  [1]最大値
	//		eChara			: 誰に対してのスキルか( Player or Enemy )
	//		nTarget			: 誰に対してのスキルか( eChara = Enemy -> 表示行 or eChara = Player-> 引数なし )
	//
	//-------------------------------------------------------------------------------
	private float _getBaseParamater( int nIdx, L_TEMP_SKILL cLSkill, int eParam, MC_QuestDef.E_CHARA_TYPE eChara, int nTarget )
	{
		// Both bounds are filled from one source, and eParam then picks the one to return: 0 gives
		// the minimum, any other value the maximum. A base type with no case returns 0.
		float fMin = 0;
		float fMax = 0;
		float fReturn;

		Player player = listPlayer[nIdx];

		switch( (MC_QuestDef.E_SKILL_PARAM_BASE_TYPE)cLSkill.BASE_PARAMATER )
		{
			//------------------------------
			// 発動側
			//------------------------------
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SET_VALUE :
				// SET_VALUE takes the skill's own range.
				fMin = cLSkill.VALUE_RANGE_MIN;
				fMax = cLSkill.VALUE_RANGE_MAX;
				break;

			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_VALUE :
				// SKILL_VALUE gives both bounds the previous action's result, so the random roll
				// in _charaAction returns that amount.
				fMin = player.fSkillEffectValue;
				fMax = player.fSkillEffectValue;
				break;

			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.ATK :
				// A plain ATK skill based on ATK uses the deck's total attack for both bounds;
				// other skill types with an ATK base ask the target's side.
				if( cLSkill.SKILL_TYPE == (int)MC_QuestDef.E_SKILL.ATK )
				{
					fMin = fMax = cQuest.cQuestDeck.getTotalAtk();		// ベースがＡＴＫだけの時は変更せず
				}
				else
					if( eChara == MC_QuestDef.E_CHARA_TYPE.ENEMY )
					{
						fMin = cQuest.cEnemy.getBaseParamater( nTarget, cLSkill, 0, eChara, nTarget );
						fMax = cQuest.cEnemy.getBaseParamater( nTarget, cLSkill, 1, eChara, nTarget );
					}
					else
					{
						// Card targets arrive 1-based from _usePlayerSkill, so one is subtracted
						// to get the deck index.
						fMin = cQuest.cQuestDeck.getBaseParamater( nTarget-1, cLSkill, 0, eChara, nTarget );
						fMax = cQuest.cQuestDeck.getBaseParamater( nTarget-1, cLSkill, 1, eChara, nTarget );
					}
				break;
	
			//------------------------------
			// 標的側
			//------------------------------
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.DEF :
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.DAMAGE :
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.MAX_HP :
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.HP :
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.HP_GAP :
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_TRIGGER :
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_POINT :
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_POINT_GAP :
				// These target-side bases read stats of the target itself: enemy index as given,
				// card index shifted back to 0-based.
				if( eChara == MC_QuestDef.E_CHARA_TYPE.ENEMY )
				{
					fMin = cQuest.cEnemy.getBaseParamater( nTarget, cLSkill, 0, eChara, nTarget );
					fMax = cQuest.cEnemy.getBaseParamater( nTarget, cLSkill, 1, eChara, nTarget );
				}
				else
				{
					fMin = cQuest.cQuestDeck.getBaseParamater( nTarget-1, cLSkill, 0, eChara, nTarget );
					fMax = cQuest.cQuestDeck.getBaseParamater( nTarget-1, cLSkill, 1, eChara, nTarget );
				}
				break;
		}

		//---------------

		fReturn = eParam == 0 ? fMin : fMax;

		return( fReturn );
	}


	//-------------------------------------------------------------------------------
	//
	// 攻撃
	//
	//		ATK - [ 通常攻撃 ]				：					回復される側( ターゲット側 )
	//
	//-------------------------------------------------------------------------------
	private int _attackHit_normal( int nAtkIdx, int nTargetIdx, int nAtk, int nIgnoreDefence, bool bEnableCounter )
	{
		//------------------------------
		//------------------------------
		int nDefValue;

		// The enemy's defence is used unless the skill ignores defence, in which case it is 0.
		if( nIgnoreDefence == (int)MC_QuestDef.E_BIT.OFF ) nDefValue = cQuest.getEnemyDefValue( nTargetIdx );
		else											   nDefValue = 0;


		//------------------------------
		//------------------------------
		int nDamage = MC_BattleMaster.mathDamageValue( nAtk, nDefValue, 0.0f, false );
		// Negative results are raised to 0, so an attack never heals.
		if( nDamage < 0 )
			nDamage = 0;

		//------------------------------
		//------------------------------
		int nFrySize;

		// Text size grows with damage: 7500 falls in the 5000 tier and gets size 32, 999 gets 24,
		// 20000 or more gets 48.
		if( 20000.0f <= nDamage )	nFrySize = 48;
		else
			if( 10000.0f <= nDamage )	nFrySize = 38;
			else
				if( 5000.0f  <= nDamage )	nFrySize = 32;
			else
				if( 1000.0f  <= nDamage )	nFrySize = 28;
			else
										nFrySize = 24;


		// The number floats from the enemy's world position in the current encounter.
		cQuest.cFryMess.create( nDamage.ToString(),
								cQuest.cEnemy.getWorldPos( cQuest.cBattle.nEncounterEnemyId, nTargetIdx ),
								MC_QuestFryMess.E_DRAW_PATTERN.RANDOM_MOVE,
								0.5f,
								nFrySize,
								0.5f,
								MC_QuestFryMess.E_FONT_COLOR.DAMAGE,
								0 );

		//------------------------------
		// 相手の減算処理とカウンター処理
		//------------------------------
		cQuest.damageEnemy( nAtkIdx, nTargetIdx, nDamage, bEnableCounter );

		// Returns the clamped damage, which _charaAction stores as fSkillEffectValue. Callers here
		// pass false, so the enemy does not counter.
		return( nDamage );
	}
			
		
	//-------------------------------------------------------------------------------
	//
	// 攻撃Damage直接指定版
	//
	//		ATK - [ 通常攻撃 ]				：					回復される側( ターゲット側 )
	//
	//-------------------------------------------------------------------------------
	private int _attackHit_fixing( int nAtkIdx, int nTargetIdx, int nDamage, int nIgnoreDefence, bool bEnableCounter )
	{
		//------------------------------
		//------------------------------
		int nDefValue;

		// Same flow as _attackHit_normal; the only difference is that the damage comes from
		// mathDamageValue_fixing, taking the intended damage and the defence.
		if( nIgnoreDefence == (int)MC_QuestDef.E_BIT.OFF ) nDefValue = cQuest.getEnemyDefValue( nTargetIdx );
		else											   nDefValue = 0;


		//------------------------------
		//------------------------------
		int nDamageValue = MC_BattleMaster.mathDamageValue_fixing( nDamage, nDefValue, false );

		if( nDamageValue < 0 )
			nDamageValue = 0;

		//------------------------------
		//------------------------------
		int nFrySize;

		if( 20000.0f <= nDamageValue)	nFrySize = 48;
		else
			if( 10000.0f <= nDamageValue)	nFrySize = 38;
			else
				if( 5000.0f  <= nDamageValue)	nFrySize = 32;
			else
				if( 1000.0f  <= nDamageValue)	nFrySize = 28;
			else
										nFrySize = 24;


		cQuest.cFryMess.create( nDamageValue.ToString(),
								cQuest.cEnemy.getWorldPos( cQuest.cBattle.nEncounterEnemyId, nTargetIdx ),
								MC_QuestFryMess.E_DRAW_PATTERN.RANDOM_MOVE,
								0.5f,
								nFrySize,
								0.5f,
								MC_QuestFryMess.E_FONT_COLOR.DAMAGE,
								0 );

		//------------------------------
		// 相手の減算処理とカウンター処理
		//------------------------------
		cQuest.damageEnemy( nAtkIdx, nTargetIdx, nDamageValue, bEnableCounter );

		return( nDamageValue );
	}


	//-------------------------------------------------------------------------------
	//
	// キャストステータス追加・上書き
	//
	//-------------------------------------------------------------------------------
	private float _addCastStatus( int nIdx, L_TEMP_CAST_STATUS cLCastStatus, bool isSet = false )
	{
		// Routes the status by CAST_CHARACTER: ENEMY goes to the enemy list, CARD to the deck,
		// both with the same index.
		if( cLCastStatus.CAST_CHARACTER == (int)MC_QuestDef.E_CHARA_TYPE.ENEMY )
		{
			// 標的：敵
			int nEnemyIdx = nIdx;

			return cQuest.cEnemy.addCastStatusEnemy( nEnemyIdx, cLCastStatus );
		}
		else
			if( cLCastStatus.CAST_CHARACTER == (int)MC_QuestDef.E_CHARA_TYPE.CARD )
		{
			// 標的：味方
			int nCardIdx = nIdx;

			return cQuest.cQuestDeck.addCastStatusCard( nCardIdx, cLCastStatus );
		}

		// Any other CAST_CHARACTER value applies nothing and reports 0.
		return( 0.0f );
	}


	//-------------------------------------------------------------------------------
	//
	// スピード切り替え
	//
	//-------------------------------------------------------------------------------
	public void switchSpeed( float fSpeed )
	{
		// Base durations are divided by the speed factor, e.g. fSpeed 2 turns the 0.25 s walk into
		// 0.125 s. Avatar animation speed is scaled to match.
		fSpd_CharaMove		= 0.25f / fSpeed;
		fSpd_CharaSkate		= 0.30f / fSpeed;
		fSpd_WarpIn			= 0.30f / fSpeed;
		fSpd_WarpOut		= 0.10f / fSpeed;
		fSpd_WarpMove		= 0.70f / fSpeed;
		fSpd_WarpJump		= 0.50f / fSpeed;

		for( int nCnt = 0; nCnt < listPlayer.Count; nCnt++ )
		{
			Player player = listPlayer[nCnt];

			// Uses Unity's object-to-bool test, so characters whose avatar was destroyed or
			// cleared are skipped.
			if( player.cAvatar )
			{
				player.cAvatar.setAnimSpeed( fSpeed );
			}
		}
	}

	//-------------------------------------------------------------------------------
	//
	// キャラ追加
	//
	//		Vector3			vecStart	: スタート座標
	//		GameObject		goParent	: 親オブジェクト
	//		eType			: プレイヤー種別
	//		nDBIdx			: DBから取得したアバターの一意のID
	//
	//-------------------------------------------------------------------------------
	public int addChara( Vector3 vecStart, GameObject goParent, E_CHARA eChara, System.Object cAvatar, int nDBIdx, List<L_TEMP_SKILL> cSkill, List<L_TEMP_BATTLE_SKILL> cLTempBattleSkill )
	{
		Player player = new Player();

		//-------------------------------
		// ID;
		//-------------------------------
		player.nId			= _createId();						// ここで ID 発行

		//-------------------------------
		// 共通情報を設定
		//-------------------------------
		player.eState		= E_STATE.WAIT;
		// A new character starts in WAIT on vecStart with no skill running.
		player.eChara		= eChara;
		player.vecTilePos	= vecStart;
		// Only x and y of this scale are changed later, by warps.
		player.vecScale		= Vector3.one;

		player.nDbIdx		= nDBIdx;

		player.listSkill	= new List<PlayerSkill>();

		// Empty target list, filled by the first _usePlayerSkill call.
		player.nAtkPoint	= new List<int>();


		//-------------------------------
		// プレイヤー部分を生成
		//-------------------------------
		player.goChara	= GX_ugUtility.createGo( "Player_" + player.nId, goParent );

		// The prefab is loaded, instantiated, then unloaded; the instance stays under goChara.
		player.goAvatar	= (GameObject)UnityEngine.Object.Instantiate( SingletonMono<ResourceMng>.getInstance.load( "Avatar_3", "Graphics/Common/Prefab/Character" ) );
		player.goAvatar.transform.SetParent( player.goChara.transform );
		SingletonMono<ResourceMng>.getInstance.unload( "Avatar_3" );

		// The prefab must carry an MC_Avatar component; every animation and scale call goes
		// through it.
		player.cAvatar = player.goAvatar.GetComponent<MC_Avatar>();
		player.cAvatar.setScale( CHARA_SCALE );
		player.cAvatar.hideShadow();

		//---------------
		// フレンドの場合、別モデル
		//---------------
		if( player.eChara == MC_Character.E_CHARA.FRIEND )
		{
			// フレンドは左右対称
			player.goAvatar.transform.localScale	= SCALE_DIR_LEFT;

			// cAvatar must be an L_TEMP_FRIEND for friends and an L_USER_AVATAR otherwise; a wrong
			// type throws InvalidCastException.
			player.cLTempFriend = (L_TEMP_FRIEND)cAvatar;

			// A friend with IS_MEET 0 gets a set-up model and a name balloon. Any other value
			// leaves goChara inactive, and setActive will not turn it back on.
			if( player.cLTempFriend.IS_MEET == 0 )
			{
				player.cAvatar.setup( player.cLTempFriend );

				// The balloon comes from the "quest" asset bundle, sits 3.2 units above the root,
				// and gets its font and the friend's name on the child "Balloon/Name".
				player.goFriendName = (GameObject)UnityEngine.Object.Instantiate( Singleton<AssetBundleMng>.getInstance.getAssetBundle( "quest" ).LoadAsset( "NameBalloon" ) );
				player.goFriendName.transform.SetParent( player.goChara.transform );
				player.goFriendName.transform.localPosition = new Vector3( 0.0f ,3.2f ,0.0f );
				player.goFriendName.transform.FindChild( "Balloon/Name" ).GetComponent<Text>().font = (Font)( SingletonMono<ResourceMng>.getInstance.getResource( "Font" ) );
				player.goFriendName.transform.FindChild( "Balloon/Name" ).GetComponent<Text>().text = player.cLTempFriend.FRIEND_NAME;
			}
			else
			{
				player.goChara.SetActive( false );
			}

			//---------------
			// フレンドスキルを追加
			//---------------
			_setFriendItemSkill( player, (int)player.cLTempFriend.SKILL_ID, cSkill );
		}
		else
		{
			player.cLUserAvatar = (L_USER_AVATAR)cAvatar;
			// Slots are added ITEM_R first, then ITEM_L, primary before secondary. If all four
			// exist they get indices 0 to 3 in that order; those indices are what the skill window
			// and usePlayerSkill use.
			player.cAvatar.setup( player.cLUserAvatar );

			//---------------
			// スキルをアバターアイテムからクエリーで参照
			//---------------
			// 左手
			_setAvatarItemSkill( player, player.cAvatar.getAvatarItem( MC_Avatar.E_ASSET_TYPE.ITEM_R ), cSkill, cLTempBattleSkill );

			// 右手
			_setAvatarItemSkill( player, player.cAvatar.getAvatarItem( MC_Avatar.E_ASSET_TYPE.ITEM_L ), cSkill, cLTempBattleSkill );
		}

		//---------------
		//---------------
		listPlayer.Add( player );

		//---------------

		setPos( player.nId );

		// The returned id is the key for every other public method. setPos above runs after the
		// Add because it looks the character up through listEntry.
		return( player.nId );
	}


	//-------------------------------------------------------------------------------
	// 更新処理
	//-------------------------------------------------------------------------------
	public void update()
	{
		// Advances each character's movement state once per frame; null entries are skipped.
		for( int nCnt = 0; nCnt < listPlayer.Count; nCnt++ )
		{
			Player player = listPlayer[nCnt];

			// 無効なIDならスキップ
			if( player == null ) continue;

			switch( player.eState )
			{
				//------------------------------
				// 待機状態
				//------------------------------
				case E_STATE.WAIT :
					break;

				//------------------------------
				// 移動中
				//------------------------------
				case E_STATE.MOVE :
					// Fraction of the walk done, e.g. 0.1 s into a 0.25 s walk gives 0.4. It
					// passes 1 at the end and is not clamped here.
					float	fTimePer		= ( Time.time - player.fAnimStartTime ) / fSpd_CharaMove;
					Vector3 vecAvatarHeight	= new Vector3( 0.0f, 1.5f, 0.0f ); 
					
					//---------------
					if( player.eMove == MC_QuestDef.E_MOVE_DIR.R_UP ||
						player.eMove == MC_QuestDef.E_MOVE_DIR.L_UP )
					{
						// Mathf.Lerp clamps its fraction to 0..1, so the root stops at the end
						// point even after the time has run out.
						player.vecWorldPos.x	= Mathf.Lerp( player.vecMoveStartPos.x, player.vecMoveEndPos.x, fTimePer );
						player.vecWorldPos.y	= Mathf.Lerp( player.vecMoveStartPos.y, player.vecMoveEndPos.y, fTimePer );
						player.vecWorldPos.z	= Mathf.Lerp( player.vecMoveStartPos.z, player.vecMoveEndPos.z, fTimePer );

						// The model hops on its local y using 0, 1.5 and 0 as the curve values
						// over the same fraction.
						player.vecAvatarPos.y	= MC_Math.getBezPoint( 0.0f, vecAvatarHeight.y, 0.0f, fTimePer );
					}
					else
					{
						player.vecWorldPos.x	= Mathf.Lerp( player.vecMoveStartPos.x, player.vecMoveEndPos.x, fTimePer );
						player.vecWorldPos.y	= Mathf.Lerp( player.vecMoveStartPos.y, player.vecMoveEndPos.y, fTimePer );
						player.vecWorldPos.z	= Mathf.Lerp( player.vecMoveStartPos.z, player.vecMoveEndPos.z, fTimePer );

						player.vecAvatarPos.y	= MC_Math.getBezPoint( 0.0f, vecAvatarHeight.y, 0.0f, fTimePer );
					}
					
					//---------------

					if( 1.0f <= fTimePer )
					{
						// Snaps to the end, clears the hop, and only now commits the next tile, so
						// getTilePos reports the old tile until the walk finishes.
						player.vecWorldPos		= player.vecMoveEndPos;
						player.vecAvatarPos		= Vector3.zero;
						
						// 位置情報，更新
						player.vecTilePos		= player.vecTileNextPos;

						player.eState			= E_STATE.WAIT;
					}
	
					// The model's offset is local to the root, so the hop adds to the root's map
					// position.
					player.goAvatar.transform.localPosition	= player.vecAvatarPos;
					player.goChara.transform.localPosition	= player.vecWorldPos;

					break;					

				//------------------------------
				// スケート移動中( リリング )
				//------------------------------
				case E_STATE.SKATE :
					// Same as a walk but with its own duration, no hop and no facing change.
					float fSrate = ( Time.time - player.fAnimStartTime ) / fSpd_CharaSkate;

					player.vecWorldPos.x	= Mathf.Lerp( player.vecMoveStartPos.x, player.vecMoveEndPos.x, fSrate );
					player.vecWorldPos.y	= Mathf.Lerp( player.vecMoveStartPos.y, player.vecMoveEndPos.y, fSrate );
					player.vecWorldPos.z	= Mathf.Lerp( player.vecMoveStartPos.z, player.vecMoveEndPos.z, fSrate );

					//---------------

					if( 1.0f <= fSrate )
					{
						player.vecWorldPos		= player.vecMoveEndPos;
						// 位置情報，更新
						player.vecTilePos		= player.vecTileNextPos;
						player.eState			= E_STATE.WAIT;
					}

					player.goChara.transform.localPosition	= player.vecWorldPos;
					break;

				//------------------------------
				// フレンド遭遇中
				//------------------------------
				case E_STATE.FRIEND_ENCOUNTER :
					// Waits until the named animation is playing and has completed; until then the
					// state is left unchanged.
					if( player.cAvatar.isAnim( "FriendEncounter" ) == false ||
						player.cAvatar.isAnimComplete() == false )
					{
						return;
					}

					// Destroys the whole character root and clears cAvatar. isWait then reports
					// this character as waiting, and setActive ignores it.
					GameObject.Destroy( player.goChara );
					player.cAvatar = null;
					
					player.eState = E_STATE.WAIT;
					break;

				//------------------------------
				// ワープイン
				//------------------------------
				case E_STATE.WARP_IN :
					// The avatar shrinks using the full scale twice and then 0 as the curve values
					// over fSpd_WarpIn.
					float fWarpInTimePer		= ( Time.time - player.fAnimStartTime ) / fSpd_WarpIn;
					
					//---------------

					player.vecScale.x	= MC_Math.getBezPoint( CHARA_SCALE.x, CHARA_SCALE.x, 0.0f, fWarpInTimePer );
					player.vecScale.y	= MC_Math.getBezPoint( CHARA_SCALE.y, CHARA_SCALE.y, 0.0f, fWarpInTimePer );
					
					//---------------

					if( 1.0f <= fWarpInTimePer )
					{
						player.vecScale.x		= 0.0f;
						player.vecScale.y		= 0.0f;
						
						// Fully shrunk; the move phase starts 0.2 s later, which is a short pause
						// while hidden.
						player.fAnimStartTime	= Time.time + 0.2f;
						player.eState = E_STATE.WARP_MOVE;
					}

					player.cAvatar.setScale( player.vecScale );

					break;

				//------------------------------
				// ワープ移動中
				//------------------------------
				case E_STATE.WARP_MOVE :
					// Negative during the 0.2 s pause, so nothing moves yet.
					float fWarpMoveTimePer		= ( Time.time - player.fAnimStartTime ) / fSpd_WarpMove;
					if( fWarpMoveTimePer < 0.0f ) break;

					// Cosine easing of the clamped fraction: 0 maps to 0, 0.5 to 0.5 and 1 to
					// exactly 1, so the motion starts and ends slowly.
					fWarpMoveTimePer	= ( Mathf.Cos( (Mathf.Lerp( 180, 0, fWarpMoveTimePer ) / 360) * 2 * Mathf.PI ) + 1.0f ) / 2;
					
					// x and y follow a curve that passes the end point twice as its later values;
					// z is interpolated straight.
					player.vecWorldPos.x	= MC_Math.getBezPoint( player.vecMoveStartPos.x, player.vecMoveEndPos.x, player.vecMoveEndPos.x, fWarpMoveTimePer );
					player.vecWorldPos.y	= MC_Math.getBezPoint( player.vecMoveStartPos.y, player.vecMoveEndPos.y , player.vecMoveEndPos.y , fWarpMoveTimePer );
					player.vecWorldPos.z	= Mathf.Lerp( player.vecMoveStartPos.z, player.vecMoveEndPos.z, fWarpMoveTimePer );

					//---------------

					if( 1.0f <= fWarpMoveTimePer )
					{
						// On arrival the character plays the damage animation, commits its tile,
						// and waits 0.2 s before the exit phase.
						player.cAvatar.playAnim( MC_Avatar.E_ANIM.DAMAGE );

						player.vecWorldPos		= player.vecMoveEndPos;
						
						// 位置情報，更新
						player.vecTilePos		= player.vecTileNextPos;

						player.fAnimStartTime	= Time.time + 0.2f;
						player.eState			= E_STATE.WARP_OUT;
					}

					player.goChara.transform.localPosition	= player.vecWorldPos;
					break;

				//------------------------------
				// ワープアウト
				//------------------------------
				case E_STATE.WARP_OUT :
					// One start time drives two fractions. Scale-in finishes over fSpd_WarpOut and
					// the hop over fSpd_WarpJump, so at speed 1 the avatar is full size after 0.1
					// s of a 0.5 s hop.
					float fWarpJumpPer		= ( Time.time - player.fAnimStartTime ) / fSpd_WarpJump;
					float fWarpOutPer		= ( Time.time - player.fAnimStartTime ) / fSpd_WarpOut;

					vecAvatarHeight	= new Vector3( 0.0f, 3.0f, 0.0f ); 

					// Skips the 0.2 s pause set by the move phase.
					if( fWarpJumpPer < 0.0f ) break;

					//---------------

					player.vecScale.x		= Mathf.Lerp( 0.0f, CHARA_SCALE.x, fWarpOutPer );
					player.vecScale.y		= Mathf.Lerp( 0.0f, CHARA_SCALE.y, fWarpOutPer );

					// The exit hop is twice the walk's, with 3.0 as its middle curve value.
					player.vecAvatarPos.y	= MC_Math.getBezPoint( 0.0f, vecAvatarHeight.y, 0.0f, fWarpJumpPer );
					
					//---------------

					if( 1.0f <= fWarpJumpPer )
					{
						// Ends at full size and at the end point. The tile was already committed
						// when the move phase ended.
						player.vecScale.x		= CHARA_SCALE.x;
						player.vecScale.y		= CHARA_SCALE.y;

						player.vecWorldPos		= player.vecMoveEndPos;
						player.eState = E_STATE.WAIT;
					}

					player.goAvatar.transform.localPosition	= player.vecAvatarPos;
					player.goChara.transform.localPosition	= player.vecWorldPos;

					player.cAvatar.setScale( player.vecScale );

					break;
			}
		}
	}


	//-------------------------------------------------------------------------------
	// スキル更新
	//-------------------------------------------------------------------------------
	public void updateSkill()
	{
		// Advances each character's skill state once per frame.
		if( listPlayer == null			||
			listPlayer.Count == 0 )
		{
			return;
		}

		for( int nIdx = 0; nIdx < listPlayer.Count; nIdx++ )
		{
			Player player = listPlayer[nIdx];

			// 無効なIDならスキップ
			if( player == null ) continue;

			switch( player.eBattleState )
			{
				//------------------------------
				// スキックを待機
				//------------------------------
				case E_BATTLE_STATE.WAIT :
					break;

				//------------------------------
				// スキルカットインを待つ
				//------------------------------
				case E_BATTLE_STATE.SKILL_CUTIN :
					// スキルカットイン
					if( cQuest.cTelop.isAnimComplete() == false )
					{
						// The cut-in telop is shared, so every character in SKILL_CUTIN waits on
						// the same animation.
						break;
					}

					//---------------
					player.fMoveStartTime		= Time.time;
					// Starts the entry timer and zeroes the hit count so the first entry always
					// picks new targets.
					player.nFrequencyCount		= 0;
					player.eBattleState			= E_BATTLE_STATE.SKILL;
					
					// Runs the first template row of the chosen slot.
					_usePlayerSkill( player.nId, player.listSkill[player.nUseSkillIdx].listTempSkill[player.nUsedSkill] );
					break;

				//------------------------------
				// スキル発動
				//------------------------------
				case E_BATTLE_STATE.SKILL :
					// An entry ends only when every effect callback has run (nActCount is 0) and
					// its minimum time has passed.
					float fSkillTimePer;
					
					//---------------
					// リピートアタック時は高速に
					//---------------
					if( 1 < int.Parse( player.listSkill[player.nUseSkillIdx].listTempSkill[player.nUsedSkill].FREQUENCY ) )
					{
						// Multi-hit entries get 0.2 s per hit and single hits 0.7 s. These are
						// fixed times that switchSpeed does not scale.
						fSkillTimePer	= ( Time.time - player.fMoveStartTime ) / 0.2f;
					}
					else
					{
						fSkillTimePer	= ( Time.time - player.fMoveStartTime ) / 0.7f;
					}

					//---------------

					if( nActCount == 0 && 1.0f <= fSkillTimePer )
					{
						//---------------
						// 連続攻撃の判定
						//---------------
						if( 1 < int.Parse( player.listSkill[player.nUseSkillIdx].listTempSkill[player.nUsedSkill].FREQUENCY ) )
						{
							// With FREQUENCY "3": after hit 1 the count is 1 and the same entry
							// runs again with its targets kept; after hit 3 it reaches 3, is
							// reset, and the chain moves to the next entry.
							player.nFrequencyCount++;

							// The multi-hit entry also ends early once no enemy is alive.
							if( cQuest.getEnemyAliveCount() == 0 ||
								int.Parse( player.listSkill[player.nUseSkillIdx].listTempSkill[player.nUsedSkill].FREQUENCY ) <= player.nFrequencyCount )
							{
								player.nFrequencyCount = 0;
								player.nUsedSkill++;
							}
						}
						else
						{
							// Single-hit entries always move on after one hit.
							player.nUsedSkill++;
						}

						//---------------

						if( player.listSkill[player.nUseSkillIdx].listTempSkill.Count <= player.nUsedSkill )
						{
							// Chain finished: the shared skill flag is cleared and the character
							// goes back to WAIT.
							bUseSkill			= false;
							player.eBattleState	= E_BATTLE_STATE.WAIT;

							// スキル終了
							if( player.eChara == E_CHARA.FRIEND )
							{
								// フレンドスキルは一回こっきり
								player.cLTempFriend.IS_EXEC = 1;
							}
							else
							{
								// The condition reduces to: the use is counted unless version
								// V_0_0_60 is active and the ONE_KILL_MODE debug flag is set.
								if( !MC_Master.isVarsion( new MC_Master.E_VERSION[] { MC_Master.E_VERSION.V_0_0_60 } ) ||
									( MC_Master.isVarsion( new MC_Master.E_VERSION[] { MC_Master.E_VERSION.V_0_0_60 } ) &&
									  !cQuest.bDebugMode[(int)MC_QuestMain.E_DEBUGMODE_ID.ONE_KILL_MODE] ) )
								{
									// One use is counted for the whole chain, not for each entry
									// or hit.
									player.listSkill[player.nUseSkillIdx].cLTempBattleSkill.COUNT++;
								}
							}
						}
						else
						{
							// 次のスキルを実行
							player.fMoveStartTime = Time.time;
							// nFrequencyCount is 0 here, so the next entry picks new targets.
							_usePlayerSkill( player.nId, player.listSkill[player.nUseSkillIdx].listTempSkill[player.nUsedSkill] );
						}
					}
					break;
			}
		}
	}

	//-------------------------------------------------------------------------------
	//
	// 求められたIdの
	//
	//-------------------------------------------------------------------------------
	public bool isLoadComplete( int nId )
	{
		int nIdx = listEntry.IndexOf( nId );

		return listPlayer[nIdx].cAvatar.isLoadComplete();
	}


	//-------------------------------------------------------------------------------
	//
	// 求められたIdの座標をワールド座標に変換
	//
	//		int		nId					: 座標を変更したいキャラクターのID
	//
	//-------------------------------------------------------------------------------
	public void setPos( int nId )
	{
		// Tile coordinates are cut to int before conversion, so 2.9 is treated as tile 2.
		int nIdx = listEntry.IndexOf( nId );

		listPlayer[nIdx].vecWorldPos = MC_Map.getWorldPos_fromTilePos(	(int)listPlayer[nIdx].vecTilePos.x,
																		(int)listPlayer[nIdx].vecTilePos.y );

		Vector3 vecWorldPos = listPlayer[nIdx].vecWorldPos;
		
		if( (int)listPlayer[nIdx].eChara == (int)E_CHARA.PLAYER )
		{
			// Players are drawn 0.8 in front of the map position and friends 0.7. vecWorldPos
			// itself keeps the map value without this offset.
			vecWorldPos.z = listPlayer[nIdx].vecWorldPos.z - 0.8f;
		}
		else
		{
				vecWorldPos.z = listPlayer[nIdx].vecWorldPos.z - 0.7f;
		}
		
		listPlayer[nIdx].goChara.transform.localPosition = vecWorldPos;
	}

	//-------------------------------------------------------------------------------
	//
	// 求められたIdの座標をタイル上の座標にセットした後、ワールド座標に変換
	//
	//		int		nId					: 座標を変更したいキャラクターのID
	//		Vector3	vecTilePos			: タイル上の座標
	//
	//-------------------------------------------------------------------------------
	public void setPos( int nId, Vector3 vecTilePos )
	{
		int nIdx = listEntry.IndexOf( nId );

		// Stores the new tile and places the character there at once, without animation.
		listPlayer[nIdx].vecTilePos = vecTilePos;

		setPos( nId );
	}


	//-------------------------------------------------------------------------------
	//
	// 求められたIdのタイル上の座標を返します
	//
	//		int		nId					: 座標を取得したいキャラクターのID
	//
	//-------------------------------------------------------------------------------
	public Vector3 getTilePos( int nId )
	{
		int nIdx = listEntry.IndexOf( nId );

		return( listPlayer[nIdx].vecTilePos );
	}

	//-------------------------------------------------------------------------------
	//
	// 求められたIdのバグ対策上設置しただけのメソッド
	//
	//		int		nId					: パラメーターを取得したいキャラクターのID
	//
	//-------------------------------------------------------------------------------
	public Vector3 getWorldPos( int nId )
	{
		int nIdx = listEntry.IndexOf( nId );

		// Returns the stored position: the map point without z offset after setPos, and the
		// offset, interpolated point during and after a move.
		return( listPlayer[nIdx].vecWorldPos );
	}


	//-------------------------------------------------------------------------------
	//
	// 求められた地域を移動させます
	//
	//		int						nIdx		: 座標を変更したいキャラクターのID
	//		MC_QuestDef.E_MOVE_DIR	eMove		: 移動方向
	//		Vecotr3					vecEndPojo	: 移動先の座標
	//
	//-------------------------------------------------------------------------------
	public void walkChara( int nId, MC_QuestDef.E_MOVE_DIR eMove, Vector3 vecEndPos )
	{
		// The start is computed from the committed tile, not the current world position, so a walk
		// begun before the previous move finishes starts from the old tile.
		int nIdx = listEntry.IndexOf( nId );

		//---------------

		listPlayer[nIdx].eMove				= eMove;

		listPlayer[nIdx].eState				= E_STATE.MOVE;
		listPlayer[nIdx].fAnimStartTime		= Time.time;

		//---------------

		Vector3	vecStartPos 		= MC_Map.getWorldPos_fromTilePos(	(int)listPlayer[nIdx].vecTilePos.x,
																		(int)listPlayer[nIdx].vecTilePos.y );

		// Both ends get the same -0.8 z offset that setPos uses for players, including for
		// friends.
		vecStartPos.z -= 0.8f;

		listPlayer[nIdx].vecMoveStartPos	= vecStartPos;
		listPlayer[nIdx].vecTileNextPos		= vecEndPos;

		//---------------
		
		vecStartPos 		= MC_Map.getWorldPos_fromTilePos(	(int)listPlayer[nIdx].vecTileNextPos.x,
																(int)listPlayer[nIdx].vecTileNextPos.y );
		
		vecStartPos.z -= 0.8f;

		listPlayer[nIdx].vecMoveEndPos		= vecStartPos;


		// Starts the jump animation; update moves the root and the hop.
		listPlayer[nIdx].cAvatar.playAnim( MC_Avatar.E_ANIM.JUMP );

		//---------------
		// プレイヤースキン表示位置修正
		//---------------
		if( eMove == MC_QuestDef.E_MOVE_DIR.R_UP ||
			eMove == MC_QuestDef.E_MOVE_DIR.R_DOWN )
		{
			// R_UP and R_DOWN face right; every other direction uses the mirrored left scale.
			listPlayer[nIdx].goAvatar.transform.localScale		= SCALE_DIR_RIGHT;
		}
		else
		{
			listPlayer[nIdx].goAvatar.transform.localScale		= SCALE_DIR_LEFT;
		}
	}


	//-------------------------------------------------------------------------------
	//
	// 求められたキャラを移動させます
	//
	//		int						nIdx		: 座標を変更したいキャラクターのID
	//		MC_QuestDef.E_MOVE_DIR	eMove		: 移動方向
	//		Vecotr3					vecEndPos	: 移動先の座標
	//
	//-------------------------------------------------------------------------------
	public void skateChara( int nId, MC_QuestDef.E_MOVE_DIR eMove, Vector3 vecEndPos )
	{
		// Same setup as walkChara but enters SKATE, plays the skate animation, and leaves the
		// facing unchanged.
		int nIdx = listEntry.IndexOf( nId );

		//---------------

		listPlayer[nIdx].eMove				= eMove;

		listPlayer[nIdx].eState				= E_STATE.SKATE;
		listPlayer[nIdx].fAnimStartTime		= Time.time;

		//---------------

		Vector3	vecStartPos 		= MC_Map.getWorldPos_fromTilePos(	(int)listPlayer[nIdx].vecTilePos.x,
																		(int)listPlayer[nIdx].vecTilePos.y );
		
		vecStartPos.z -= 0.8f;

		listPlayer[nIdx].vecMoveStartPos	= vecStartPos;
		listPlayer[nIdx].vecTileNextPos		= vecEndPos;

		//---------------
		
		vecStartPos 		= MC_Map.getWorldPos_fromTilePos(	(int)listPlayer[nIdx].vecTileNextPos.x,
																(int)listPlayer[nIdx].vecTileNextPos.y );
		
		vecStartPos.z -= 0.8f;

		listPlayer[nIdx].vecMoveEndPos		= vecStartPos;

		//---------------

		listPlayer[nIdx].cAvatar.playAnim( MC_Avatar.E_ANIM.SKATE );
	}

	//-------------------------------------------------------------------------------
	//
	// 求められたキャラを瞬間移動でワープさせます
	//
	//		int				nIdx				: 座標を変更したいキャラクターのID
	//		Vecotr3			vecEndPos			: 移動先の座標
	//
	//-------------------------------------------------------------------------------
	public void warpChara( int nId, Vector3 vecEndPos )
	{
		// Only sets the end points and the timer. The shrink, move and grow all happen in update,
		// starting from WARP_IN.
		int nIdx = listEntry.IndexOf( nId );
		
		listPlayer[nIdx].eState				= E_STATE.WARP_IN;
		listPlayer[nIdx].fAnimStartTime		= Time.time;

		//---------------

		Vector3	vecStartPos 		= MC_Map.getWorldPos_fromTilePos(	(int)listPlayer[nIdx].vecTilePos.x,
																		(int)listPlayer[nIdx].vecTilePos.y );
		
		vecStartPos.z -= 0.8f;

		listPlayer[nIdx].vecMoveStartPos	= vecStartPos;
		listPlayer[nIdx].vecTileNextPos		= vecEndPos;

		//---------------
		
		vecStartPos 		= MC_Map.getWorldPos_fromTilePos(	(int)listPlayer[nIdx].vecTileNextPos.x,
																(int)listPlayer[nIdx].vecTileNextPos.y );
		
		vecStartPos.z -= 0.8f;

		listPlayer[nIdx].vecMoveEndPos		= vecStartPos;

		//---------------
	}


	//-------------------------------------------------------------------------------
	//
	// 求められた地形に乗ったとき、対応するアニメーションを再生する
	//
	//		int						nIdx				: 座標を変更したいキャラクターのID
	//		MC_Map.E_TYPE			eTileType			: タイルのタイプ
	//
	//-------------------------------------------------------------------------------
	public void playAction_forTile( int nId, MC_Map.E_TYPE eTileType )
	{
		// Only START, GORL, REVARSE, DAMAGE_S, DAMAGE_L and RECOVERY play an animation; the other
		// tile types do nothing here.
		int nIdx = listEntry.IndexOf( nId );

		switch( eTileType )
		{
			//------------------------------
			// 再生しないやつ
			//------------------------------
			case MC_Map.E_TYPE.ENPTY :									// 
			case MC_Map.E_TYPE.GROUND :									// 
				break;


			//------------------------------
			// 説明タイル
			//------------------------------
			case MC_Map.E_TYPE.START :									// スタート
				listPlayer[nIdx].cAvatar.playAnim( MC_Avatar.E_ANIM.QUEST_START );
				break;

			case MC_Map.E_TYPE.GORL :									// ゴール
				listPlayer[nIdx].cAvatar.playAnim( MC_Avatar.E_ANIM.QUEST_GOAL );
				break;


			//------------------------------
			// 汎用タイル
			//------------------------------
			case MC_Map.E_TYPE.COIN :									// コイン
				break;


			//------------------------------
			// ギミックタイル
			//------------------------------
			case MC_Map.E_TYPE.TREASURE :								// 宝箱
				break;

			case MC_Map.E_TYPE.NOTE :									// メモ紙
				break;

			case MC_Map.E_TYPE.ENEMY :
				break;

			case MC_Map.E_TYPE.FRIEND :
				break;

			case MC_Map.E_TYPE.OBSTACLE :
				break;

			case MC_Map.E_TYPE.SIGNBOARD :
				break;

			case MC_Map.E_TYPE.REVARSE :								// リバース
				listPlayer[nIdx].cAvatar.playAnim( MC_Avatar.E_ANIM.REVERSE );
				// Sets the quest's reversal flag; nothing in this class clears it.
				cQuest.bReversal = true;
				break;

			case MC_Map.E_TYPE.MOVE_U  :								// 移動タイル( 上 )
				break;

			case MC_Map.E_TYPE.MOVE_D :									// 移動タイル( 下 )
				break;

			case MC_Map.E_TYPE.DAMAGE_S :								// ダメージタイル( 小 )
				listPlayer[nIdx].cAvatar.playAnim( MC_Avatar.E_ANIM.DAMAGE );
				break;

			case MC_Map.E_TYPE.DAMAGE_L :								// ダメージタイル( 大 )
				listPlayer[nIdx].cAvatar.playAnim( MC_Avatar.E_ANIM.DAMAGE );
				break;

			case MC_Map.E_TYPE.JUMP_U :									// ジャンプタイル( 上 )
				break;

			case MC_Map.E_TYPE.JUMP_D :									// ジャンプタイル( 下 )
				break;

			case MC_Map.E_TYPE.WARP_I :									// ワープ台
				break;

			case MC_Map.E_TYPE.WARP_O :									// ワープ出口
				break;

			case MC_Map.E_TYPE.RECOVERY :								// 回復タイル
				listPlayer[nIdx].cAvatar.playAnim( MC_Avatar.E_ANIM.RECOVERY );
				break;
		}
	}


	//-------------------------------------------------------------------------------
	//
	// 求められたキャラにアニメーションをセット
	//
	//		int					nId			: 座標を変更したいキャラクターのID
	//		MC_Avatar.E_ANIM	eAnim		: アニメーション切り替え
	//
	//-------------------------------------------------------------------------------
	public void setAnim( int nId, MC_Avatar.E_ANIM eAnim )
	{
		int nIdx = listEntry.IndexOf( nId );

		//---------------

		listPlayer[nIdx].cAvatar.playAnim( eAnim );
	}

	//-------------------------------------------------------------------------------
	//
	//-------------------------------------------------------------------------------
	public void setAnim_fixed( int nId, MC_Avatar.E_ANIM eAnim )
	{
		// Passes true and 0.0f straight to playAnim_fixed.
		int nIdx = listEntry.IndexOf( nId );

		//---------------

		listPlayer[nIdx].cAvatar.playAnim_fixed( eAnim, true, 0.0f );
	}

	//-------------------------------------------------------------------------------
	//
	//-------------------------------------------------------------------------------
	public void playAnim_FriendEncounter( int nId )
	{
		// The state change makes update destroy the character once the animation completes. The
		// root is moved 2 units toward the camera in world z and the name balloon is hidden.
		int nIdx = listEntry.IndexOf( nId );

		listPlayer[nIdx].eState = E_STATE.FRIEND_ENCOUNTER;

		listPlayer[nIdx].cAvatar.playAnim( MC_Avatar.E_ANIM.FRIEND_ENCOUNTER );

		Vector3 vecFriendPos  = listPlayer[nIdx].goChara.transform.position;
		vecFriendPos.z		 += -2.0f;
		listPlayer[nIdx].goChara.transform.position = vecFriendPos;

		//---------------
		if( listPlayer[nIdx].goFriendName )
		{
			listPlayer[nIdx].goFriendName.SetActive( false );
		}
	}


	//-------------------------------------------------------------------------------
	//
	// 求められたキャラが待機状態かどうか
	//
	//-------------------------------------------------------------------------------
	public bool isWait( int nId )
	{
		// A character whose avatar was cleared or whose root is inactive counts as waiting, so
		// callers polling this do not stall on it.
		int nIdx = listEntry.IndexOf( nId );

		//---------------

		if( null          == listPlayer[nIdx].cAvatar	||
			false == listPlayer[nIdx].goChara.activeInHierarchy )
		{
			return true;
		}

		//---------------

		return listPlayer[nIdx].eState == E_STATE.WAIT			&&			// 待機状態
			   listPlayer[nIdx].cAvatar.isStand();						// 直立状態
	}

	//-------------------------------------------------------------------------------
	//
	// ゴールアニメーションが完了したかどうか
	//
	//-------------------------------------------------------------------------------
	public bool isGoalAnimComplete( int nId )
	{
		int nIdx = listEntry.IndexOf( nId );
	
		// Goal completion means no movement is in progress and the avatar's current animation has
		// finished.
		return listPlayer[nIdx].eState == E_STATE.WAIT &&			// 待機状態
			   listPlayer[nIdx].cAvatar.isAnimComplete();			// アニメーション完了
	}

	//-------------------------------------------------------------------------------
	//
	// 求められたキャラをアクティブにする or させない
	//
	//-------------------------------------------------------------------------------
	public void setActive( int nId, bool bActive )
	{
		// Characters cleared after an encounter, and friends with IS_MEET 1, are left as they are.
		int nIdx = listEntry.IndexOf( nId );

		//---------------

		if( null          == listPlayer[nIdx].cAvatar							||
			listPlayer[nIdx].cLTempFriend != null	&&
			listPlayer[nIdx].cLTempFriend.IS_MEET == 1 )
		{
			return;
		}

		//---------------

		listPlayer[nIdx].goChara.SetActive( bActive );
	}


	//-------------------------------------------------------------------------------
	//
	// 求められたキャラのDBから取得したアバターの一意のIDを取得する
	//
	//-------------------------------------------------------------------------------
	public int getDbIdx( int nId )
	{
		int nIdx = listEntry.IndexOf( nId );
	
		return( listPlayer[nIdx].nDbIdx );
	}


	//-------------------------------------------------------------------------------
	//
	// 求められたキャラの持ち物にセットされたスキルのリストを取得する
	//
	//-------------------------------------------------------------------------------
	public List<L_TEMP_BATTLE_SKILL> getBattleSkill( int nId )
	{
		// The list is new, but its elements are the character's own records, so changing COUNT
		// through them changes the slots. Friend slots give null.
		int nIdx = listEntry.IndexOf( nId );

		List<L_TEMP_BATTLE_SKILL> ret = new List<L_TEMP_BATTLE_SKILL>();

		for( int nCnt = 0; nCnt < listPlayer[nIdx].listSkill.Count; nCnt++ )
		{
			ret.Add( listPlayer[nIdx].listSkill[nCnt].cLTempBattleSkill );
		}

		return( ret );
	}

	//-------------------------------------------------------------------------------
	//
	// クエストの１決戦が終了するごとに判定させ使用回数を把握。
	//
	//-------------------------------------------------------------------------------
	public bool isHoldingSkill( int nId, int nSkillIdx )
	{
		int nIdx = listEntry.IndexOf( nId );

		// True while uses remain, e.g. COUNT 2 of COUNT_TOTAL 3 gives true and 3 of 3 gives false.
		return( listPlayer[nIdx].listSkill[nSkillIdx].cLTempBattleSkill.COUNT < listPlayer[nIdx].listSkill[nSkillIdx].cLTempBattleSkill.COUNT_TOTAL );
	}

	//-------------------------------------------------------------------------------
	//
	// プレイヤースキルを使用中かどうかを返します
	//
	//-------------------------------------------------------------------------------
	public bool isPlayerSkill()
	{
		return( bUseSkill );
	}

	//-------------------------------------------------------------------------------
	//
	// プレイヤースキルを使用する
	//
	//-------------------------------------------------------------------------------
	public void usePlayerSkill( int nId, int nIdx )
	{
		// Picks the slot, restarts its chain at entry 0, and clears the stored targets so the
		// first hit picks new ones.
		int nListIdx = listEntry.IndexOf( nId );

		bUseSkill							= true;
		listPlayer[nListIdx].nUseSkillIdx	= nIdx;
		listPlayer[nListIdx].nUsedSkill		= 0;
		listPlayer[nListIdx].nAtkPoint.Clear();

		//---------------

		if( cQuest.cBattle.usePlayerSkill() == false )
		{
			// If the battle does not accept the skill, no cut-in is set and updateSkill leaves the
			// character in its current state.
			return;
		}

		//---------------

		listPlayer[nListIdx].eBattleState = E_BATTLE_STATE.SKILL_CUTIN;
			
		// updateSkill waits for this telop before running the first entry.
		cQuest.playTelop( MC_Telop.E_TELOP.BATTLE_MAGICAL_SKILL );
		cQuest.playBattleSE( MC_QuestDef.E_BATTLE_SE.S_MAGICAL_SKILL );
			
		//---------------

		cQuest.cFryMess.create( listPlayer[nListIdx].listSkill[nIdx].listTempSkill[0].SKILL_NAME,
								new Vector3( 0.0f , -0.8f , 0.0f ) ,
								MC_QuestFryMess.E_DRAW_PATTERN.NORMAL ,
								2.0f ,
								50 ,
								0.0f ,
								MC_QuestFryMess.E_FONT_COLOR.NORMAL,
								0 );
	}

	//-------------------------------------------------------------------------------
	//
	// フレンドスキルを使用する
	//
	//-------------------------------------------------------------------------------
	public void useFriendSkill( int nId )
	{
		// Always uses slot 0 and does not ask the battle first; it shows a different telop and
		// shows the name lower and longer than usePlayerSkill.
		int nListIdx = listEntry.IndexOf( nId );

		//---------------
		bUseSkill							= true;
		listPlayer[nListIdx].nUseSkillIdx	= 0;
		listPlayer[nListIdx].nUsedSkill		= 0;
		listPlayer[nListIdx].nAtkPoint.Clear();

		//---------------
		
		listPlayer[nListIdx].eBattleState = E_BATTLE_STATE.SKILL_CUTIN;
		cQuest.playTelop( MC_Telop.E_TELOP.BATTLE_FRIEND_SKILL );

		//---------------

		cQuest.cFryMess.create( listPlayer[nListIdx].listSkill[0].listTempSkill[0].SKILL_NAME,
								new Vector3( 0.0f , -1.0f , 0.0f ) ,
								MC_QuestFryMess.E_DRAW_PATTERN.NORMAL ,
								3.0f ,
								50 ,
								0.0f ,
								MC_QuestFryMess.E_FONT_COLOR.NORMAL,
								0 );
	}


	//-------------------------------------------------------------------------------
	//
	// 求められたキャラがスキル使用中かどうか
	//		スロットが空かどうかを判断
	//-------------------------------------------------------------------------------
	public bool isUseSkill_player( int nId )
	{
		int nIdx = listEntry.IndexOf( nId );
	
		// True when the character has at least one skill slot.
		return( 0 < listPlayer[nIdx].listSkill.Count );
	}
	/// <summary>
	/// True only for a friend with a skill id above 0, IS_MEET 1, IS_EXEC 0 and a first slot
	/// present. updateSkill sets IS_EXEC to 1 when the friend skill finishes, so this turns false
	/// after one use.
	/// </summary>
	public bool isUseSkill_friend( int nId )
	{
		int nIdx = listEntry.IndexOf( nId );
		
		if( listPlayer[nIdx].cLTempFriend.SKILL_ID == 0 )
		{
			return( false );
		}

		return( 0     <  listPlayer[nIdx].cLTempFriend.SKILL_ID	&&				// フレンドスキルが有効
				1     == listPlayer[nIdx].cLTempFriend.IS_MEET	&&				// フレンドに遭遇している
				0     == listPlayer[nIdx].cLTempFriend.IS_EXEC	&&				// スキルの再使用が許されていない
				null != listPlayer[nIdx].listSkill				&&				// フレンドスキルが有効
				null != listPlayer[nIdx].listSkill[0] );
	}


	//-------------------------------------------------------------------------------
	//薬を飲ませます
	//-------------------------------------------------------------------------------
	public void continueChara( int nId )
	{
		// Characters with no slots are left as they are.
		int nIdx = listEntry.IndexOf( nId );

		//---------------
		if( listPlayer[nIdx].listSkill.Count == 0 )
		{
			return;
		}

		//---------------

		for( int nCnt = 0; nCnt < listPlayer[nIdx].listSkill.Count; nCnt++ )
		{
			// Zeroing COUNT restores every use of every slot. Slots that share one record, as when
			// both hands carry the same skill, are reset together.
			listPlayer[nIdx].listSkill[nCnt].cLTempBattleSkill.COUNT = 0;
		}
	}

	//-------------------------------------------------------------------------------
	//
	// マジカルスキルのウィンドウをオープン
	//
	//-------------------------------------------------------------------------------
	public void openWindow_MagicalSkill( int nId )
	{
		// Sends each slot's state to the skill window and stores the id so the button callbacks
		// know whose slots they are.
		int nIdx = listEntry.IndexOf( nId );

		Player player = listPlayer[nIdx];

		//---------------
		nSkillWindowId = nId;

		// Per slot i: name, remaining uses, total uses, and "1" or "0" for usable. Example:
		// COUNT_TOTAL 3 with COUNT 1 gives "2", "3" and "1".
		Dictionary<string, string> data = new Dictionary<string, string> ();

		//---------------
		data.Add( "SkillNum", player.listSkill.Count.ToString() );

		for( int nCnt = 0; nCnt < player.listSkill.Count; nCnt++ )
		{
			data.Add( "SkillName_" + nCnt,		player.listSkill[nCnt].listTempSkill[0].SKILL_NAME );
			data.Add( "SkillCount_" + nCnt,		(player.listSkill[nCnt].cLTempBattleSkill.COUNT_TOTAL - player.listSkill[nCnt].cLTempBattleSkill.COUNT).ToString() );
			data.Add( "SkillCountTotal_" + nCnt,player.listSkill[nCnt].cLTempBattleSkill.COUNT_TOTAL.ToString() );
			data.Add( "SkillUse_" + nCnt,		player.listSkill[nCnt].cLTempBattleSkill.COUNT < player.listSkill[nCnt].cLTempBattleSkill.COUNT_TOTAL ? "1" : "0" );
		}
			
		// Opens the window in CHANGE mode with onSkillClick as the button callback.
		Singleton<MC_WindowMng>.getInstance.addLoadPrefab( MC_WindowMng.E_ADD_MODE.CHANGE,
															"Win_MagicalSkill",
															"Graphics/Battle/Prefab/",
															data,
															new MC_WindowMng.OnButtonClick( onSkillClick ), 
															null,
															null,
															null );
	}


	//-------------------------------------------------------------------------------
	//
	// スキルクリック時
	//
	//-------------------------------------------------------------------------------
	public void onSkillClick( GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType )
	{
		// Works on the character stored by openWindow_MagicalSkill.
		int nIdx = listEntry.IndexOf( nSkillWindowId );

		Player player = listPlayer[nIdx];

		// The slot index is every digit in the button name joined together, so a name whose only
		// digit is 1 gives slot 1.
		int nClickIdx = int.Parse( Regex.Replace( go.name, @"[^0-9]", "" ) );

		//---------------
		// ビジー状態では無効
		//---------------
		if( player.eBattleState != E_BATTLE_STATE.WAIT )
		{
			// Clicks do nothing while this character's skill is running.
			return;
		}


		//---------------
		//---------------
		if( eBtnType == MC_WindowMng.E_BTN_TYPE.ONE )
		{
			// スキルを使用
			
			if( player.listSkill[nClickIdx].cLTempBattleSkill.COUNT_TOTAL <= player.listSkill[nClickIdx].cLTempBattleSkill.COUNT )
			{
				// Used-up slots are ignored.
				return;
			}

			//---------------

			Singleton<MC_WindowMng>.getInstance.closeWindow( 0 );

			// The window is closed before the skill starts so the cut-in is not covered.
			usePlayerSkill( nSkillWindowId, nClickIdx );
		}
		else
			if( eBtnType == MC_WindowMng.E_BTN_TYPE.TWO )
			{
				// スキルの詳細
				Dictionary<string, string> data = new Dictionary<string, string>();
				// TWO opens a detail window showing the skill name and explanation from the slot's
				// first template row.
				data.Add( MC_WindowMng.KEY_TITLE, player.listSkill[nClickIdx].listTempSkill[0].SKILL_NAME );
				// Remaining uses are COUNT_TOTAL minus COUNT, the same figure the skill window
				// shows.
				data.Add( MC_WindowMng.KEY_MESSAGE, player.listSkill[nClickIdx].listTempSkill[0].SKILL_EXPLAIN + "\n\n残り使用回数：" +
													(player.listSkill[nClickIdx].cLTempBattleSkill.COUNT_TOTAL - player.listSkill[nClickIdx].cLTempBattleSkill.COUNT) +	"回" );
				data.Add( MC_WindowMng.KEY_C_BTN, "閉じる" );
				// ADD mode opens the detail window on top of the skill window, and its close
				// button goes to onSkillDetileClose.
				Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.ADD,
																	"Win_SkillDetile",
																	data,
																	MC_WindowMng.E_BTN_TYPE.ONE, 
																	0,
																	(MC_WindowMng.OnButtonClick)null,
																	(MC_WindowMng.OnButtonClick)null,
																	(MC_WindowMng.OnButtonClick)onSkillDetileClose,
																	(MC_WindowMng.OnButtonClick)null );
			}
	}


	//-------------------------------------------------------------------------------
	//
	// 詳細ページ 閉じる ボタンが押された
	//
	//-------------------------------------------------------------------------------
	public void onSkillDetileClose( GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType )
	{
		//---------------
		//---------------
		Singleton<MC_WindowMng>.getInstance.closeWindow( go.GetComponent<MC_WinBase>().getPrevWindowId() );
	}
}
