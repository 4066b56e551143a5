/*
 * Runs the player side of a quest battle for a deck of ten card slots. setup builds each slot's
 * deck panel and hidden battle object. Per-card states are then advanced every frame by
 * updateBattle, which drives normal attacks, skills, skill combos and counters against enemies
 * through the shared Quest object. attackCard stores the acting card list and calls _attackCard.
 * That call creates battle effects whose callback _charaAction applies damage, healing, cool-time,
 * skill-point or status changes. nActCount counts effects still pending, and updateBattle waits
 * for it to reach zero before moving nAttackCard to the next card. init must run before setup,
 * because setup uses cQuest and goBattleDeckArea.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// The class is driven entirely from outside: init, then setup, then attackCard followed by
/// updateBattle every frame, with turn helpers such as setAttackCard, comebackAttackCard and
/// turnEndPhase called between attack passes. Most public methods take a 0-based slot index, but
/// plusCoolTime_Card, plusSkillPoint_Card, addCastStatusCard and the Quest lookups such as
/// getEnemyAttackPoint are called with the slot index plus one.
/// </summary>
public class MC_QuestDeck
{
	// カードの状態
	enum E_CARD_STATE
	{
		/// <summary>
		/// setup sets every slot to NONE, and only slots that receive a card are moved on to WAIT.
		/// updateBattle has no case for NONE, so empty slots never act.
		/// </summary>
		NONE = 0,					// 初期状態
		WAIT,						// 待機
		MOVE,						// 移動
		SKILL_CUTIN,				// スキルカットイン
		SKILL,						// スキル
		ATTACK,						// 行動
		/// <summary>
		/// Only the first card of a combo pass enters this state. updateBattle holds it here until
		/// the telop animation completes, then calls _attackCard again. Because the state is then
		/// COMBO_WAIT, that call skips the telop branch and fires the skill.
		/// </summary>
		COMBO_WAIT,					// コンボスキル待ち
		COMBO,						// コンボスキル
		/// <summary>
		/// damageCard sets this when a card holding a COUNTER status is hit with counter enabled.
		/// It also raises cQuest.cBattle.nCounterCount, which the COUNTER case lowers again once
		/// the counter effect has resolved.
		/// </summary>
		COUNTER_WAIT,				// 反撃待機
		COUNTER,					// 反撃
	}

	public enum E_PARENT
	{
		/// <summary>
		/// changeDrawParent only acts on BATTLE, so passing QUEST currently changes nothing.
		/// </summary>
		QUEST,						// クエストの子にする
		BATTLE,						// バトル画面の子にする
	}

	/// <summary>
	/// With the five-per-row layout in setup, slot 0 (leader) is the left end of the first row and
	/// slot 5 (friend) is the left end of the second row.
	/// </summary>
	private const int LEADER_CARD_IDX		= 0;	// リーダーカードの格納位置
	private const int FRIEND_CARD_IDX		= 5;	// フレンドカードの格納位置

	// カード情報
	private class CardInfo
	{
		/// <summary>
		/// Equal to the card's position in cardInfo. The state machine passes it back to
		/// _updateSkillPoint and _updateCoolTime, and it appears in the battle object's name so tap
		/// handlers can recover it.
		/// </summary>
		public int		nIdx;			// 格納id
		public E_CARD_STATE eCardState;	// 状態
		/// <summary>
		/// The deck-panel object under the quest grid. Its sprite is copied onto goBattleCard's
		/// Card image by changeDrawParent.
		/// </summary>
		public GameObject goCard;		// オブジェクト
		/// <summary>
		/// Stays null for empty slots. Loops that touch every slot either skip null cL_Card or test
		/// this object with Unity's null check.
		/// </summary>
		public GameObject goBattleCard;	// バトル用オブジェクト
		/// <summary>
		/// Current anchoredPosition of the CardUnit child. The MOVE case interpolates it from
		/// vecPosSt to vecPosEd, offsets relative to the battle object's own resting position.
		/// </summary>
		public Vector3	vecPos;			// 座標
		public Vector3	vecPosSt;		// 座標
		public Vector3	vecPosEd;		// 座標
		/// <summary>
		/// Resting local position of goBattleCard, assigned once in setup. Attack and return moves
		/// subtract it from ATTACK_POS_BATTLE so the CardUnit child travels to an absolute attack
		/// spot.
		/// </summary>
		public Vector3	vecPosWait;		// 待機座標
		public float	fScale;			// スケール
		public float	fScaleSt;		// スケール
		public float	fScaleEd;		// スケール
		/// <summary>
		/// Shared start time for both the MOVE animation and the ATTACK/SKILL/COMBO delay timers.
		/// resumptionCardMove shifts it forward by the paused duration.
		/// </summary>
		public float	fMoveStartTime;	// 移動開始時間
		/// <summary>
		/// Index into ATTACK_POS_BATTLE (0 to 2), set by setAttackCard and read back when
		/// comebackAttackCard plans the return move.
		/// </summary>
		public int		nAtkIdx;		// 攻撃対象の場所
		/// <summary>
		/// Enemy indices hit by the current skill. Repeated hits of a multi-hit skill reuse them
		/// unless one has died, and comebackAttackCard clears them each turn.
		/// </summary>
		public List<int> nAtkPoint;		// 攻撃対象の場所（スキル用）
		/// <summary>
		/// Set by setAttackCard and cleared by comebackAttackCard. While true, the card cannot be
		/// chosen again by a tap or desendingOrderCard_setCard, and it counts as PLAYER_FRONT in
		/// getTargetCardIdx.
		/// </summary>
		public bool		bAttack;		// 行動終了フラグ
		/// <summary>
		/// _updateSkillPoint sets it once SKILL_POINT reaches SKILL_TRIGGER. _cardSkillCombo forces
		/// it true for every acting card.
		/// </summary>
		public bool		bUseSkill;		// スキル発動できるかどうか
		/// <summary>
		/// Index into clistL_Skill of the skill now executing. The SKILL and COMBO states advance
		/// it until it reaches the list count.
		/// </summary>
		public int		nUsedSkill;		// 使用したスキル
		/// <summary>
		/// Hits already dealt by the current skill when its FREQUENCY is above 1. It returns to 0
		/// when the skill moves on and again in comebackAttackCard.
		/// </summary>
		public int		nFrequencyCount;// 個別スキルの連続使用回数
		public int		nCounterIdx;	// 反撃を受ける対象
		/// <summary>
		/// Only set for cards that have at least one skill. It is both the GX_Sprite key for the
		/// cut-in and the name unloaded from AssetBundleMng at the end of setup.
		/// </summary>
		public string	sKey_Cutin;		// カットインキー

		// bondプロトタイプのデータを扱う為の変数
		public L_TEMP_DECK		cL_Card;			// カードデータ
		/// <summary>
		/// Holds this card's skills with matching SKILL_ID, ordered by SKILL_ORDER starting at 1.
		/// _attackCard chains through them in sequence.
		/// </summary>
		public List<L_TEMP_SKILL> clistL_Skill;		// スキルデータ
		/// <summary>
		/// Active status entries for this card. listCastStatusIcon holds one icon per CAST_STATUS
		/// type, whose nStock counts how many entries of that type are active.
		/// </summary>
		public List<L_TEMP_CAST_STATUS>	listL_CastStatus;
		public List<MC_BattleMaster.CastInfo>	listCastStatusIcon;

		/// <summary>
		/// Both bounds are rewritten by _charaAction before every skill roll, from getBaseParamater
		/// with eParam 0 and 1.
		/// </summary>
		public float fBaseParamMin;		// 基礎能力値最小値（スキル用）
		public float fBaseParamMax;		// 基礎能力値最大値（スキル用）
		/// <summary>
		/// Result of the last skill roll or hit. getBaseParamater reads it back for the SKILL_VALUE
		/// base type, so one skill's outcome can feed a later one.
		/// </summary>
		public float fSkillEffectValue;	// スキルによって変動した値
		/// <summary>
		/// Last damage this card took through damageCard. getBaseParamater reads it for the DAMAGE
		/// base type.
		/// </summary>
		public int	 nDamageValue;		// ダメージを受けた値
		/// <summary>
		/// Added to the attack value in _attackHit_normal before defence is applied.
		/// getCircleBonusPoint assigns it, and _attackHit_fixing ignores it.
		/// </summary>
		public int	 nBonusValue;		// ボーナスの値
	}

	/// <summary>
	/// Holds ten entries once setup has run, indexed 0 to 9 by slot.
	/// </summary>
	private List<CardInfo>	cardInfo;					// カード情報
	private GameObject		goBattleDeckArea;			// バトルのカード配置場所
	private Quest			cQuest;						// クエストクラス
	/// <summary>
	/// A position within listAtkCardId, not a slot index. The slot acting now is
	/// listAtkCardId[nAttackCard].
	/// </summary>
	private int				nAttackCard;				// カードの攻撃用ID（０〜５）
	private List<int>		listAtkCardId;				// カードの攻撃用IDのリスト
	private bool			bCardAttack;				// カード攻撃中かどうか
	/// <summary>
	/// Raised once for each effect or counter created, and lowered when _charaAction finishes
	/// handling it. updateBattle only advances a card when this is 0, so an effect that never calls
	/// back stalls the pass.
	/// </summary>
	private int				nActCount;					// カードの攻撃数（スキル）
	/// <summary>
	/// Counts cards that finished a skill during this pass. When the last card finishes with 3 or
	/// more, a skill combo starts.
	/// </summary>
	private int				nSkillCount;				// スキル発動数（コンボスキル用）
	/// <summary>
	/// While true, _attackCard fires skills directly, heal, cool-time, skill-point and status
	/// values are halved, and the flag reaches the damage formulas.
	/// </summary>
	private bool			bSkillCombo;				// スキルコンボ中かどうか
	/// <summary>
	/// Holds 0 when no pause is active. Any non-zero value is the Time.time at which pauseCardMove
	/// was called.
	/// </summary>
	private float			fPauseTime;					// 停止した時間
	/// <summary>
	/// Summed from base ATT in setup, without statuses. getTotalAtk computes the status-adjusted
	/// sum separately.
	/// </summary>
	private int				nTotalAtk;					// 攻撃の時の表示用
	private int				nTotalDef;					// 防御の時の表示用

	// bondプロトタイプ→MC型へ変更する為に使用している変数
	private L_TEMP_DECK                 cL_Deck; // カードデータを一時的に保持

	// カードの親に設定する階層
	private string HIERARCHY_DECK_BASE_QUEST = "Quest_UI/Under/Deck_Base/Grid";
	// バトルカードの名称
	private	string BATTLE_CARD_NAME			= "BattleCardUnit_UGUI";
	// 戦闘中のカードオブジェクトの親の位置
	private Vector3 BASE_POS_BATTLE_CARD_AREA = new Vector3(0.0f, 164.0f, 0.0f);	
	// 配置場所　左上から開始
	private Vector3 BASE_POS_BATTLE_CARD = new Vector3(-250.0f, 80.0f);
	// 表示用オフセット座標
	private Vector3 OFFSET_POS_BATTLE = new Vector3(125.0f, 160.0f);
	// 攻撃用座標
	private Vector3[] ATTACK_POS_BATTLE = new Vector3[] {
		new Vector3(-200.0f, 470.0f),
		new Vector3(   0.0f, 470.0f),
		new Vector3( 200.0f, 470.0f),
	};

	// 攻撃
	private void _attackCard()
	{
		// Starts the action of the card at position nAttackCard. Which branch runs depends on
		// bSkillCombo and on the state updateBattle left the card in, so callers set that state
		// first. Setting nActCount to 0 here assumes every effect from the previous card has
		// already resolved.
		int nId = listAtkCardId[nAttackCard];
		cardInfo[nId].fMoveStartTime = Time.time;
		nActCount = 0;

		// コンボスキル入りました
		if(bSkillCombo)
		{
			// Only on the first card of the combo, with no skill or hit yet used, is the combo
			// telop shown and the card parked in COMBO_WAIT. When COMBO_WAIT calls back in, this
			// test fails on the state check and execution drops to the COMBO line.
			if(nAttackCard == 0 && cardInfo[nId].eCardState != E_CARD_STATE.COMBO_WAIT
			&& cardInfo[nId].nUsedSkill == 0 && cardInfo[nId].nFrequencyCount == 0)
			{
				// テロップ
				cQuest.playTelop(MC_Telop.E_TELOP.BATTLE_CARD_CUTIN, "Cutin/Card", Singleton<GX_Sprite>.getInstance.getSprite("Cutin_SkillCombo"));
				// SE
				cQuest.playBattleSE(MC_QuestDef.E_BATTLE_SE.S_SKILL_COMBO);

				cardInfo[nId].eCardState = E_CARD_STATE.COMBO_WAIT;
				return;
			}

			// Every later combo step comes through here: the first card after its telop, each
			// follow-up skill or repeated hit, and every subsequent card. Each step fires
			// clistL_Skill[nUsedSkill].
			cardInfo[nId].eCardState = E_CARD_STATE.COMBO;
			_useSkill(nId, cardInfo[nId].clistL_Skill[cardInfo[nId].nUsedSkill]);
		}
		// スキル攻撃
		else if(cardInfo[nId].eCardState == E_CARD_STATE.SKILL)
		{
			// SKILL is set by updateBattle after a skill-ready card's normal hit. Later calls for
			// following skills or repeated hits also land here.
			_useSkill(nId, cardInfo[nId].clistL_Skill[cardInfo[nId].nUsedSkill]);
		}
		else
		{
			// スキル発動
			if(cardInfo[nId].eCardState != E_CARD_STATE.ATTACK
			&& cardInfo[nId].bUseSkill )
			{
				// テロップ
				cQuest.playTelop(MC_Telop.E_TELOP.BATTLE_CARD_CUTIN, "Cutin/Card", Singleton<GX_Sprite>.getInstance.getSprite(cardInfo[nId].sKey_Cutin));
				// A skill-ready card first waits here for the cut-in telop. updateBattle then sets
				// ATTACK and calls back in, which takes the normal-attack branch. The sequence is
				// WAIT, SKILL_CUTIN, ATTACK (one normal hit), then SKILL.
				cardInfo[nId].eCardState = E_CARD_STATE.SKILL_CUTIN;
				Singleton<MC_Sound>.getInstance.loadPlaySE(cardInfo[nId].cL_Card.SKILL_SE);
				// The cut-in caption always shows the first skill's name, even when several skills
				// follow.
				cQuest.cFryMess.create(cardInfo[nId].clistL_Skill[0].SKILL_NAME, new Vector3(0.0f, -0.8f, 0.0f), MC_QuestFryMess.E_DRAW_PATTERN.NORMAL, 2.0f, 50, 0.0f);
			}
			//通常攻撃
			else
			{
				// A normal attack picks one enemy and creates one effect. Its callback reaches
				// _charaAction with no skill, which rolls hit or miss.
				cardInfo[nId].eCardState = E_CARD_STATE.ATTACK;
				nActCount++;
				// Only the first returned index is used as the target.
				List<int> target = cQuest.getTargetEnemy(MC_QuestDef.E_TARGET_TYPE.ENEMY, MC_QuestDef.E_TARGET_RANGE.ONE, MC_QuestDef.E_TARGET_SEARCH_TYPE.WEIGHT);
				cQuest.cBattleEffect.create("PlayerNormal", cardInfo[nId].goBattleCard.transform.FindChild("CardUnit").position, cQuest.cEnemy.getWorldPos(cQuest.cBattle.nEncounterEnemyId, target[0]),
											listAtkCardId[nAttackCard], MC_QuestDef.E_CHARA_TYPE.ENEMY, target[0], null, false, true, _charaAction, cQuest.getTarget_BattleEnemyObj(target[0]));
			}
		}
	}

	// 反撃
	private void _counterCard(int nIdx, int nAtkIdx, L_TEMP_CAST_STATUS cLCastStatus)
	{
		// The counter reuses the normal attack effect but passes the skill built from the status's
		// growth id and level, with the counter flag true. _charaAction therefore takes its
		// counter branch, and the COUNTER state waits for nActCount to drop back to 0.
		cardInfo[nIdx].eCardState = E_CARD_STATE.COUNTER;
		Vector3 wpos = cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit").position;
		GameObject target = cQuest.getTarget_BattleEnemyObj(nAtkIdx);
		L_TEMP_SKILL cSkill = cQuest.getTempSkill(cLCastStatus.SKILL_GROWTH_ID, cLCastStatus.SKILL_LV);
		nActCount++;

		cQuest.cBattleEffect.create("PlayerNormal", wpos, cQuest.cEnemy.getWorldPos(cQuest.cBattle.nEncounterEnemyId, nAtkIdx),
									nIdx, MC_QuestDef.E_CHARA_TYPE.ENEMY, nAtkIdx, cSkill, true, true, _charaAction, target);
	}

	// 使用するスキルによる
	private void _useSkill(int nUsePlayerId, L_TEMP_SKILL cSkill)
	{
		// Picks targets for one skill activation and creates one effect per target, each raising
		// nActCount. Every effect later calls _charaAction with the same skill.
		int i;
		bool bRefresh;
		CardInfo cCard;

		List<int> listAtkEnemyId = new List<int>();	// 敵の攻撃対象
		List<int> listAtkPlayerId = new List<int>();	// 味方の攻撃対象

		// スキルによる対象検索
		Dictionary<string,object> dicCondition = new Dictionary<string, object> { { "TARGET_SET_ID", cSkill.TARGET_SET_ID } };
		// Each M_TARGET_SET row sharing the skill's TARGET_SET_ID adds its own group of targets,
		// so one skill can hit both sides.
		List<M_TARGET_SET> listTargetSet = Singleton<MC_LocalData>.getInstance.loadData<M_TARGET_SET>(dicCondition, MC_LocalData.E_CONDITION.AND);

		// Targets are chosen anew on the first hit of a skill, or when any remembered enemy has
		// died. Otherwise a repeated hit reuses nAtkPoint.
		bRefresh = false;
		i = nUsePlayerId;
		cCard = cardInfo[i];

		// 攻撃対象の初回は必要ない
		if(cCard.nFrequencyCount == 0)
		{
			bRefresh = true;
		}
		// 対象が死んでたら敵を再抽選する
		else
		{
			for(int j = 0; j < cCard.nAtkPoint.Count; j++)
			{
				if(!cQuest.cEnemy.isEnemyAlive(cCard.nAtkPoint[j]))
				{
					bRefresh = true;
					break;
				}
			}
		}

		// 攻撃対象の再選出
		if(bRefresh)
		{
			// 攻撃対象の初期化
			cCard.nAtkPoint.Clear();

			// On a repeated hit that keeps nAtkPoint, this loop does not run, so listAtkPlayerId
			// stays empty and only enemies receive effects.
			for(int j = 0; j < listTargetSet.Count; j++)
			{
				// 対象がエネミーの場合
				if(listTargetSet[j].TARGET_ID == 60)
				{
					List<int> listTempTarget = cQuest.getTargetEnemy(
						(MC_QuestDef.E_TARGET_TYPE)listTargetSet[j].TARGET_ID, 
						(MC_QuestDef.E_TARGET_RANGE)cSkill.TARGET_AMOUNT_TYPE, 
						MC_QuestDef.E_TARGET_SEARCH_TYPE.WEIGHT);
					cCard.nAtkPoint.AddRange(listTempTarget);
				}
				// 両方の場合
				else if(listTargetSet[j].TARGET_ID == 50)
				{
					// Rows with TARGET_ID 50 add targets to both lists. Rows with 60 add only
					// enemies, and any other value adds only player-side targets.
					List<int> listTempTarget = cQuest.getTargetEnemy(
						(MC_QuestDef.E_TARGET_TYPE)listTargetSet[j].TARGET_ID, 
						(MC_QuestDef.E_TARGET_RANGE)cSkill.TARGET_AMOUNT_TYPE, 
						MC_QuestDef.E_TARGET_SEARCH_TYPE.WEIGHT);
					cCard.nAtkPoint.AddRange(listTempTarget);
					listTempTarget = cQuest.getTargetPlayer(
						(MC_QuestDef.E_TARGET_TYPE)listTargetSet[j].TARGET_ID, 
						(MC_QuestDef.E_TARGET_RANGE)cSkill.TARGET_AMOUNT_TYPE);
					listAtkPlayerId.AddRange(listTempTarget);
				}
				// プレイヤーの場合
				else
				{
					List<int> listTempTarget = cQuest.getTargetPlayer(
						(MC_QuestDef.E_TARGET_TYPE)listTargetSet[j].TARGET_ID, 
						(MC_QuestDef.E_TARGET_RANGE)cSkill.TARGET_AMOUNT_TYPE);
					listAtkPlayerId.AddRange(listTempTarget);
				}
			}
		}

		// Every effect starts from the acting card's CardUnit world position.
		Vector3 wpos = cCard.goBattleCard.transform.FindChild("CardUnit").position;

		// プレイヤーにエフェクト
		for(int j = 0; j < listAtkPlayerId.Count; j++)
		{
			// getTargetPlayer indices are passed on with one added, the form that
			// getEnemyAttackPoint and getEnemyAttack_toPlayerObj take here.
			nActCount++;
			GameObject target = null;
			// A target object is passed to the effect only for SKILL_TYPE 1. For enemy targets,
			// type 11 qualifies as well.
			if(cSkill.SKILL_TYPE == 1)
			{
				target = cQuest.getEnemyAttack_toPlayerObj(listAtkPlayerId[j] + 1);
			}
			// The boolean just before the callback is true only for the first two effects created
			// by this loop (j of 0 or 1).
			cQuest.cBattleEffect.create(cSkill.EFFECT_ID, wpos, cQuest.getEnemyAttackPoint(listAtkPlayerId[j] + 1),
				nUsePlayerId, MC_QuestDef.E_CHARA_TYPE.CARD, listAtkPlayerId[j] + 1, cSkill, false, (j >= 2 ? false : true), _charaAction, target);
		}

		// 敵にエフェクト
		for(int j = 0; j < cCard.nAtkPoint.Count; j++)
		{
			// Each enemy hit counts separately, so hitting three enemies raises nActCount by 3,
			// and all three callbacks must return before the card can advance.
			nActCount++;
			GameObject target = null;
			if(cSkill.SKILL_TYPE == 1
			|| cSkill.SKILL_TYPE == 11)
			{
				target = cQuest.getTarget_BattleEnemyObj(cCard.nAtkPoint[j]);
			}
			cQuest.cBattleEffect.create(cSkill.EFFECT_ID, wpos, cQuest.cEnemy.getWorldPos(cQuest.cBattle.nEncounterEnemyId, cCard.nAtkPoint[j]),
				nUsePlayerId, MC_QuestDef.E_CHARA_TYPE.ENEMY, cCard.nAtkPoint[j], cSkill, false, (j >= 2 ? false : true), _charaAction, target);
		}

		// 自分にエフェクト
		if(0 < listAtkEnemyId.Count)
		{
			nActCount++;
			cQuest.cBattleEffect.create(cSkill.EFFECT_ID, wpos, cQuest.cChara.getWorldPos(cQuest.nPlayerId),
				nUsePlayerId, MC_QuestDef.E_CHARA_TYPE.PLAYER, 0, cSkill, false, true, _charaAction, null);
		}
	}

	// 実行する
	private void _charaAction(int nCharaIdx, MC_QuestDef.E_CHARA_TYPE eTarget, int nTarget, L_TEMP_SKILL cLSkill = null, bool bCounter = false)
	{
		// 通常攻撃
		if(cLSkill == null)
		{
			// Called back by cBattleEffect when an effect lands, with the acting slot, target kind
			// and index, and the skill, which is null for a normal attack. Both paths reach the
			// final nActCount decrement, except the counter branch, which decrements and returns
			// on its own.
			CardInfo card = cardInfo[nCharaIdx];

			// A miss only shows floating text. No damage is dealt, and no enemy counter can be
			// triggered.
			if(MC_BattleMaster.isHitAttack(card.listL_CastStatus))
			{
				// Normal attacks pass 0 for ignore-defence and true for bEnableCounter, so only
				// they can provoke a counter. Every skill path passes false.
				_attackHit_normal(nCharaIdx, eTarget, nTarget, MC_BattleMaster.getAttack(card.cL_Card.ATT, card.listL_CastStatus), 0, true);
			}
			else
			{
				cQuest.cFryMess.create(MC_QuestDef.FRY_MESS_MISS, cQuest.cEnemy.getWorldPos(cQuest.cBattle.nEncounterEnemyId, nTarget), MC_QuestFryMess.E_DRAW_PATTERN.RANDOM_MOVE, 0.5f, 32, 0.5f);
			}
		}
		// スキル
		else
		{
			CardInfo card = cardInfo[nCharaIdx];
			float fRet = 0.0f;

			// カウンタースキル
			if(bCounter)
			{
				// Counter skills fetch base values as a card-type target, using the enemy index
				// passed in.
				card.fBaseParamMin = getBaseParamater(nCharaIdx, cLSkill, 0, MC_QuestDef.E_CHARA_TYPE.CARD, nTarget);
				card.fBaseParamMax = getBaseParamater(nCharaIdx, cLSkill, 1, MC_QuestDef.E_CHARA_TYPE.CARD, nTarget);
				// The roll is a random value between the base bounds times UPPER_VALUE. For
				// example, a draw of 110 with UPPER_VALUE 1.5 gives 165. Avatar adjustments are
				// not added on this path.
				card.fSkillEffectValue = fRet = MC_BattleMaster.getRandom((int)card.fBaseParamMin, (int)card.fBaseParamMax) * cLSkill.UPPER_VALUE;
				if(cLSkill.IS_PERCENTAGE == 1)
				{
					// A percentage skill scales the roll by a second random value read as a
					// percentage. For example, 165 with a draw of 80 becomes 132.
					fRet *= MC_BattleMaster.getRandom(cLSkill.VALUE_RANGE_MIN, cLSkill.VALUE_RANGE_MAX) / 100.0f;
				}
				// When IS_FIXED_VALUE is 0, the value goes through getAttack with the card's
				// statuses and then the bonus and defence formula. Otherwise it goes to
				// mathDamageValue_fixing unchanged.
				if(cLSkill.IS_FIXED_VALUE == 0)
				{
					card.fSkillEffectValue = _attackHit_normal(nCharaIdx, eTarget, nTarget, MC_BattleMaster.getAttack((int)fRet, card.listL_CastStatus), cLSkill.IS_IGNORE_DEFENCE, false);
				}
				else
				{
					card.fSkillEffectValue = _attackHit_fixing(nCharaIdx, eTarget, nTarget, (int)fRet, cLSkill.IS_IGNORE_DEFENCE, false);
				}
				nActCount--;
				return;
			}

			card.fBaseParamMin = getBaseParamater(nCharaIdx, cLSkill, 0, eTarget, nTarget);
			card.fBaseParamMax = getBaseParamater(nCharaIdx, cLSkill, 1, eTarget, nTarget);
			fRet = MC_BattleMaster.getRandom((int)card.fBaseParamMin, (int)card.fBaseParamMax) * cLSkill.UPPER_VALUE;
			// Avatar skill adjustments are added as an absolute amount on top of the roll, not as
			// a multiplier.
			fRet += _addAvatarSkillParamater(nCharaIdx, cLSkill, fRet);

			// スキル内容の決定
			card.fSkillEffectValue = fRet;
			// Skill types not listed below only store fRet in fSkillEffectValue and apply nothing
			// else.
			switch((MC_QuestDef.E_SKILL)cLSkill.SKILL_TYPE)
			{
				// 通常攻撃
				case MC_QuestDef.E_SKILL.ATK:
				case MC_QuestDef.E_SKILL.REPEAT_ATTACK:
				{
					if(cLSkill.IS_PERCENTAGE == 1)
					{
						fRet *= MC_BattleMaster.getRandom(cLSkill.VALUE_RANGE_MIN, cLSkill.VALUE_RANGE_MAX) / 100.0f;
					}
					if(cLSkill.IS_FIXED_VALUE == 0)
					{
						card.fSkillEffectValue = _attackHit_normal(nCharaIdx, eTarget, nTarget, MC_BattleMaster.getAttack((int)fRet, card.listL_CastStatus), cLSkill.IS_IGNORE_DEFENCE, false);
					}
					else
					{
						card.fSkillEffectValue = _attackHit_fixing(nCharaIdx, eTarget, nTarget, (int)fRet, cLSkill.IS_IGNORE_DEFENCE, false);
					}
					break;
				}
				// 回復
				case MC_QuestDef.E_SKILL.HEAL:
				{
					// During a combo the heal is halved and rounded up. For example, 165 becomes
					// 82.5, then 83. A card target may also be percentage-scaled before the tile
					// recovery is applied.
					fRet = Mathf.CeilToInt(bSkillCombo ? fRet/2.0f : fRet);
					if(eTarget == MC_QuestDef.E_CHARA_TYPE.CARD)
					{
						if(cLSkill.IS_PERCENTAGE == 1)
						{
							fRet = Mathf.CeilToInt(fRet * (MC_BattleMaster.getRandom(cLSkill.VALUE_RANGE_MIN, cLSkill.VALUE_RANGE_MAX) / 100.0f));
						}
						cQuest.hitRecoveryTile((int)fRet, 1);
						cQuest.cFryMess.create(string.Format(MC_QuestDef.FRY_MESS_HEART, (int)fRet), cQuest.getEnemyAttackPoint(nTarget), MC_QuestFryMess.E_DRAW_PATTERN.UP_MOVE, 0.5f, 32, 0.5f, MC_QuestFryMess.E_FONT_COLOR.HEAL);
					}
					else
					{
						// For non-card targets, the second argument to hitRecoveryTile is 1 or 2
						// depending on IS_PERCENTAGE.
						cQuest.hitRecoveryTile((int)fRet, cLSkill.IS_PERCENTAGE == 0 ? 1 : 2);
					}
					break;
				}
				// クールタイムを増やす
				case MC_QuestDef.E_SKILL.PLUS_COOLTIME:
				{
					fRet = Mathf.CeilToInt(bSkillCombo ? fRet/2.0f : fRet);
					card.fSkillEffectValue = fRet;
					if(eTarget == MC_QuestDef.E_CHARA_TYPE.ENEMY)
					{
						cQuest.cEnemy.plusCoolTime_Enemy(nTarget, (int)fRet);
					}
					else
					{
						// For a card target, the value goes through plusCoolTime_Card, which
						// expects nTarget in 1-based form.
						plusCoolTime_Card(nTarget, (int)fRet);
					}
					break;
				}
				// クールタイムを減らす
				case MC_QuestDef.E_SKILL.MINUS_COOLTIME:
				{
					fRet = Mathf.CeilToInt(bSkillCombo ? fRet/2.0f : fRet);
					card.fSkillEffectValue = fRet;
					if(eTarget == MC_QuestDef.E_CHARA_TYPE.ENEMY)
					{
						// Decreases reuse the same increase calls with the value negated. For
						// cards, plusCoolTime_Card then takes the negative amount from
						// TEMP_COOL_TIME rather than EX_COOL_TIME.
						cQuest.cEnemy.plusCoolTime_Enemy(nTarget, -(int)fRet);
					}
					else
					{
						plusCoolTime_Card(nTarget, -(int)fRet);
					}
					break;
				}
				// スキルポイントを増やす
				case MC_QuestDef.E_SKILL.PLUS_SKILLPOINT:
				{
					fRet = Mathf.CeilToInt(bSkillCombo ? fRet/2.0f : fRet);
					card.fSkillEffectValue = fRet;
					if(eTarget == MC_QuestDef.E_CHARA_TYPE.ENEMY)
					{
						cQuest.cEnemy.plusSkillPoint_Enemy(nTarget, (int)fRet);
					}
					else
					{
						plusSkillPoint_Card(nTarget, (int)fRet);
					}
					break;
				}
				// スキルポイントを減らす
				case MC_QuestDef.E_SKILL.MINUS_SKILLPOINT:
				{
					fRet = Mathf.CeilToInt(bSkillCombo ? fRet/2.0f : fRet);
					card.fSkillEffectValue = fRet;
					if(eTarget == MC_QuestDef.E_CHARA_TYPE.ENEMY)
					{
						cQuest.cEnemy.plusSkillPoint_Enemy(nTarget, -(int)fRet);
					}
					else
					{
						plusSkillPoint_Card(nTarget, -(int)fRet);
					}
					break;
				}
				// バフ
				case MC_QuestDef.E_SKILL.BUFF:
				// デバフ
				case MC_QuestDef.E_SKILL.DEBUFF:
				case MC_QuestDef.E_SKILL.COUNTER_ATTACK:
				case MC_QuestDef.E_SKILL.POISON:
				case MC_QuestDef.E_SKILL.DEADLY_POISON:
				case MC_QuestDef.E_SKILL.FREEZE:
				case MC_QuestDef.E_SKILL.DARKNESS:
				{
					// In a combo, the range and the value passed on are halved. For example, a
					// range of 10 to 20 becomes 5 to 10. Here the value equals fRet, because
					// fSkillEffectValue was just set to it.
					float min = !bSkillCombo ? cLSkill.VALUE_RANGE_MIN : cLSkill.VALUE_RANGE_MIN/2.0f;
					float max = !bSkillCombo ? cLSkill.VALUE_RANGE_MAX : cLSkill.VALUE_RANGE_MAX/2.0f;
					float value = !bSkillCombo ? card.fSkillEffectValue : card.fSkillEffectValue/2.0f;

					// MC_BattleMaster.addCastStatus receives _addCastStatus as a callback, and the
					// number it returns becomes the stored effect value. DURATION and
					// NORMALIZE_PROBABILITY are stored as strings and parsed here.
					card.fSkillEffectValue = MC_BattleMaster.addCastStatus(eTarget, cQuest.cBattle.nEncounterEnemyId, nTarget, 
						cLSkill.SKILL_GROWTH_ID, (int)cLSkill.SKILL_LV, (MC_QuestDef.E_SKILL)cLSkill.SKILL_TYPE, (MC_QuestDef.E_SKILL_TARGET_PARAM_TYPE)cLSkill.TARGET_PARAMATER,
						fRet, min, max, value, cLSkill.IS_PERCENTAGE, int.Parse(cLSkill.DURATION), int.Parse(cLSkill.NORMALIZE_PROBABILITY), _addCastStatus);
					break;
				}
			}
		}
		nActCount--;
	}

	// アバタースキルによる処理
	private float _addAvatarSkillParamater(int nIdx, L_TEMP_SKILL cLSkill, float fValue)
	{
		// Totals avatar-skill adjustments for a skill roll. It returns 0 at once when
		// isTargetSetId matches the skill's target set against the card's TYPE.
		float fRet = 0.0f;
		float fParam = 0.0f;
		L_TEMP_AVATAR_SKILL cLAvatarSkill;
		CardInfo card = cardInfo[nIdx];

		// タイプ検索
		if(cQuest.isTargetSetId(cLSkill.TARGET_SET_ID, card.cL_Card.TYPE))
		{
			return 0.0f;
		}
		for(int i = 0; i < cQuest.cLTempAvatarSkill.Count; i++)
		{
			cLAvatarSkill = cQuest.cLTempAvatarSkill[i];
			// スキル増減対象確認
			if(cQuest.cLTempAvatarSkill[i].SCENE == 2 || cLAvatarSkill.TARGET_PARAMATER < 201
			|| (cLAvatarSkill.SKILL_TYPE != 32 && cLAvatarSkill.SKILL_TYPE != 33))
			{
				// Rows are skipped when SCENE is 2, when TARGET_PARAMATER is below 201, or when
				// SKILL_TYPE is neither 32 nor 33.
				continue;
			}

			fParam = MC_BattleMaster.getAvatarSkillParamater(fValue, cLSkill.TARGET_AMOUNT_TYPE, (MC_QuestDef.E_SKILL)cLSkill.SKILL_TYPE, MC_QuestDef.E_SCENE.BATTLE, cLAvatarSkill);
			// Type 32 adds fParam/100 and type 33 subtracts it. For example, fParam 20 adds 0.2 to
			// the value the caller is building.
			fRet += cLAvatarSkill.SKILL_TYPE == 32 ? fParam/100.0f : -(fParam/100.0f);
		}
		return fRet;
	}

	// 基礎能力値を準備（スキル用）
	private float _getBaseParamater(int nIdx, L_TEMP_SKILL cLSkill)
	{
		// Reads the card's own stat for the skill's BASE_PARAMATER. MAX_HP, HP and HP_GAP all
		// return the stored HP, and SKILL_POINT_GAP is trigger minus points (for example 10 - 4 =
		// 6). Unlisted base types give 0.
		float fRet = 0.0f;
		CardInfo card = cardInfo[nIdx];
		switch((MC_QuestDef.E_SKILL_PARAM_BASE_TYPE)cLSkill.BASE_PARAMATER)
		{
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.DEF:
				fRet = MC_BattleMaster.getDefense(card.cL_Card.DEF, card.listL_CastStatus);
				break;
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.ATK:
				fRet = MC_BattleMaster.getAttack(card.cL_Card.ATT, card.listL_CastStatus);
				break;
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.MAX_HP:
				fRet = card.cL_Card.HP;
				break;
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.HP:
				fRet = card.cL_Card.HP;
				break;
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.HP_GAP:
				fRet = card.cL_Card.HP;
				break;
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_TRIGGER:
				fRet = card.cL_Card.SKILL_TRIGGER;
				break;
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_POINT:
				fRet = card.cL_Card.SKILL_POINT;
				break;
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_POINT_GAP:
				fRet = card.cL_Card.SKILL_TRIGGER - card.cL_Card.SKILL_POINT;
				break;
		}

		return fRet;
	}

	// 攻撃（通常時）
	private int _attackHit_normal(int nAtkIdx, MC_QuestDef.E_CHARA_TYPE eCharaType, int nTargetIdx, int nAtk, int nIgnoreDefence, bool bEnableCounter)
	{
		// ボーナスの影響を与えてからダメージ計算
		nAtk += cardInfo[nAtkIdx].nBonusValue;
		// The bonus has already been added to nAtk at this point. A skill's percentage or fixed
		// roll therefore still gains the circle bonus here.
		int nDef, nDamage, nSize;
		Vector3 wpos;

		// カードから敵
		if(eCharaType == MC_QuestDef.E_CHARA_TYPE.ENEMY)
		{
			// 防御を無視
			if(nIgnoreDefence == 0)
			{
				nDef = cQuest.getEnemyDefValue(nTargetIdx);
			}
			else
			{
				nDef = 0;
			}

			// The formula receives the combo flag, and a negative result is raised to 0 before it
			// is applied or shown.
			nDamage = MC_BattleMaster.mathDamageValue(nAtk, nDef, 0.0f, bSkillCombo);
			if(nDamage < 0)
			{
				nDamage = 0;
			}
			// The acting slot is passed on, and bEnableCounter decides whether the enemy may
			// answer with a counter.
			cQuest.damageEnemy(nAtkIdx, nTargetIdx, nDamage, bEnableCounter);
			wpos = cQuest.cEnemy.getWorldPos(cQuest.cBattle.nEncounterEnemyId, nTargetIdx);
		}
		// 敵からカード
		else
		{
			// 防御を無視
			if(nIgnoreDefence == 0)
			{
				// Any target kind other than ENEMY is handled as a hit on the player's cards,
				// using player defence and damagePlayer.
				nDef = cQuest.getPlayerDefValue(nTargetIdx);
			}
			else
			{
				nDef = 0;
			}

			nDamage = MC_BattleMaster.mathDamageValue(nAtk, nDef, 0.0f, bSkillCombo);
			if(nDamage < 0)
			{
				nDamage = 0;
			}
			cQuest.damagePlayer(nAtkIdx, nTargetIdx, nDamage, bEnableCounter);
			wpos = cQuest.getEnemyAttackPoint(nTargetIdx);
		}

		// サイズを決定
		if(20000 <= nDamage)
		{
			// The text size follows damage bands. For example, 12000 gets size 38, 4999 gets 28,
			// and 999 gets 24.
			nSize = 48;
		}
		else if(10000 <= nDamage)
		{
			nSize = 38;
		}
		else if(5000 <= nDamage)
		{
			nSize = 32;
		}
		else if(1000 <= nDamage)
		{
			nSize = 28;
		}
		else
		{
			nSize = 24;
		}

		// フライメッセ
		cQuest.cFryMess.create(nDamage.ToString(), wpos, MC_QuestFryMess.E_DRAW_PATTERN.RANDOM_MOVE, 0.5f, nSize, 0.5f, MC_QuestFryMess.E_FONT_COLOR.DAMAGE);

		// ダメージ値を返す
		return nDamage;
	}

	// 攻撃（固定ダメージ）
	private int _attackHit_fixing(int nAtkIdx, MC_QuestDef.E_CHARA_TYPE eCharaType, int nTargetIdx, int nDamage, int nIgnoreDefence, bool bEnableCounter)
	{
		// Same flow as _attackHit_normal, except that no bonus is added and nDamage is passed to
		// mathDamageValue_fixing instead of being built from attack.
		int nDef;
		Vector3 wpos;
		// カードから敵
		if(eCharaType == MC_QuestDef.E_CHARA_TYPE.ENEMY)
		{
			// 防御を無視
			if(nIgnoreDefence == 0)
			{
				nDef = cQuest.getEnemyDefValue(nTargetIdx);
			}
			else
			{
				nDef = 0;
			}

			// With ignore-defence set, defence is passed as 0, so the formula receives the raw
			// fixed value.
			nDamage = MC_BattleMaster.mathDamageValue_fixing(nDamage, nDef, bSkillCombo);
			if(nDamage < 0)
			{
				nDamage = 0;
			}
			cQuest.damageEnemy(nAtkIdx, nTargetIdx, nDamage, bEnableCounter);
			wpos = cQuest.cEnemy.getWorldPos(cQuest.cBattle.nEncounterEnemyId, nTargetIdx);
		}
		// 敵からカード
		else
		{
			// 防御を無視
			if(nIgnoreDefence == 0)
			{
				nDef = cQuest.getPlayerDefValue(nTargetIdx);
			}
			else
			{
				nDef = 0;
			}

			nDamage = MC_BattleMaster.mathDamageValue_fixing(nDamage, nDef, bSkillCombo);
			if(nDamage < 0)
			{
				nDamage = 0;
			}

			cQuest.damagePlayer(nAtkIdx, nTargetIdx, nDamage, bEnableCounter);
			wpos = cQuest.getEnemyAttackPoint(nTargetIdx);
		}

		//サイズを決定
		int nSize;
		if(20000 <= nDamage)
		{
			nSize = 48;
		}
		else if(10000 <= nDamage)
		{
			nSize = 38;
		}
		else if(5000 <= nDamage)
		{
			nSize = 32;
		}
		else if(1000 <= nDamage)
		{
			nSize = 28;
		}
		else
		{
			nSize = 24;
		}

		// フライメッセ
		cQuest.cFryMess.create(nDamage.ToString(), wpos, MC_QuestFryMess.E_DRAW_PATTERN.RANDOM_MOVE, 0.5f, nSize, 0.5f, MC_QuestFryMess.E_FONT_COLOR.DAMAGE);
		
		// ダメージ値を返す
		return nDamage;
	}

	// 状態異常のパラメータ追加
	private float _addCastStatus(int nIdx, L_TEMP_CAST_STATUS cLCastStatus, bool isSet = false)
	{
		// Entries with CAST_CHARACTER 2 are handed to the enemy side. All other entries land on
		// card slot nIdx - 1, so nIdx is 1-based here.
		if(cLCastStatus.CAST_CHARACTER == 2)
		{
			return cQuest.cEnemy.addCastStatusEnemy(nIdx, cLCastStatus);
		}

		// isSet is true only for the statuses preloaded in setup, which skip the probability roll
		// and the checks between types 4 and 5.
		int nCharaIdx = nIdx - 1;

		// 新規取得時
		if(!isSet)
		{
			// 確率で付与する状態異常
			if(cLCastStatus.CAST_STATUS == 4 || cLCastStatus.CAST_STATUS == 5 || cLCastStatus.CAST_STATUS == 7)
			{
				// 確率に失敗
				if(!MC_BattleMaster.checkprobability(MC_BattleMaster.getRandom(cLCastStatus.CAST_VALUE_MIN, cLCastStatus.CAST_VALUE_MAX) / 100.0f))
				{
					// When the chance roll fails, MISS is shown and 0 is returned. No status or
					// icon is added.
					cQuest.cFryMess.create(MC_QuestDef.FRY_MESS_MISS, cQuest.getEnemyAttackPoint(nIdx), MC_QuestFryMess.E_DRAW_PATTERN.UP_MOVE, 0.5f, 32, 0.5f);
					return 0.0f;
				}
			}

			// 既に予見が作用していたら無効
			if(cLCastStatus.CAST_STATUS == 4)
			{
				// A new type-4 entry is refused, returning 0, while the card holds any type-5
				// entry.
				for(int i = 0; i < cardInfo[nCharaIdx].listL_CastStatus.Count; i++)
				{
					if(cardInfo[nCharaIdx].listL_CastStatus[i].CAST_STATUS == 5)
					{
						return 0.0f;
					}
				}
			}

			// 予見の帳消し
			if(cLCastStatus.CAST_STATUS == 5)
			{
				for(int i = 0; i < cardInfo[nCharaIdx].listL_CastStatus.Count; i++)
				{
					if(cardInfo[nCharaIdx].listL_CastStatus[i].CAST_STATUS == 4)
					{
						// Setting TURN to 0 marks the type-4 entry as expired, and
						// _updateCastStatus then removes it and lowers its icon stock.
						cardInfo[nCharaIdx].listL_CastStatus[i].TURN = 0;
						_updateCastStatus(nCharaIdx);
					}
				}
			}
		}

		// The entry is always appended. Several entries of one type can coexist, sharing one icon
		// whose nStock counts them.
		cardInfo[nCharaIdx].listL_CastStatus.Add(cLCastStatus);

		// アイコンのストックを参照
		MC_BattleMaster.CastInfo info = null;

		// An existing icon of the same type is reused with its stock raised. In both this path and
		// the new-icon path, the icon ends up under CardUnit/CastStatus.
		for(int i = 0; i < cardInfo[nCharaIdx].listCastStatusIcon.Count; i++)
		{
			if(cardInfo[nCharaIdx].listCastStatusIcon[i].nType == cLCastStatus.CAST_STATUS)
			{
				info = cardInfo[nCharaIdx].listCastStatusIcon[i];
				info.nStock++;

				// アイコン表示用の親に設定
				info.goIcon.transform.SetParent(cardInfo[nCharaIdx].goBattleCard.transform.FindChild("CardUnit"));
				break;
			}
		}

		// ストックになかったものは新規作成
		if(info == null)
		{
			info = new MC_BattleMaster.CastInfo();
			info.nStock++;
			info.nType = cLCastStatus.CAST_STATUS;
			// A new icon takes its object name and sprite from ICON_CAST_STATUS, indexed by the
			// status type.
			info.goIcon = GX_ugUtility.createImage(MC_QuestDef.ICON_CAST_STATUS[(int)cLCastStatus.CAST_STATUS], cardInfo[nCharaIdx].goBattleCard.transform.FindChild("CardUnit/CastStatus").gameObject,
				Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest", MC_QuestDef.ICON_CAST_STATUS[(int)cLCastStatus.CAST_STATUS]));
			cardInfo[nCharaIdx].listCastStatusIcon.Add(info);
		}
		else
		{
			info.goIcon.transform.SetParent(cardInfo[nCharaIdx].goBattleCard.transform.FindChild("CardUnit/CastStatus"));
		}

		// フライメッセ
		cQuest.cFryMess.create(MC_QuestDef.CAST_STATUS_NAME[info.nType], cQuest.getEnemyAttackPoint(nIdx), MC_QuestFryMess.E_DRAW_PATTERN.UP_MOVE, 0.5f, 32, 0.4f);

		// 攻撃・防御の変動は差分表記
		int nValue = 0;
		// For ATK and DEF buffs and debuffs, the return value is the size of the change this
		// single status makes to the base stat. For example, ATT 1000 raised to 1200 returns 200.
		// All other types return 0.
		switch((MC_QuestDef.E_CAST_STATUS)cLCastStatus.CAST_STATUS)
		{
			case MC_QuestDef.E_CAST_STATUS.BUF_ATK:
			case MC_QuestDef.E_CAST_STATUS.DEB_ATK:
			{
				int nBaseValue = cardInfo[nCharaIdx].cL_Card.ATT;
				List<L_TEMP_CAST_STATUS> listL_CastStatus = new List<L_TEMP_CAST_STATUS>();
				listL_CastStatus.Add(cLCastStatus);
				nValue = MC_BattleMaster.getAttack(nBaseValue, listL_CastStatus);
				nValue = Mathf.Abs(cardInfo[nCharaIdx].cL_Card.ATT - nValue);
				break;
			}
			case MC_QuestDef.E_CAST_STATUS.BUF_DEF:
			case MC_QuestDef.E_CAST_STATUS.DEB_DEF:
			{
				int nBaseValue = cardInfo[nCharaIdx].cL_Card.DEF;
				List<L_TEMP_CAST_STATUS> listL_CastStatus = new List<L_TEMP_CAST_STATUS>();
				listL_CastStatus.Add(cLCastStatus);
				nValue = MC_BattleMaster.getDefense(nBaseValue, listL_CastStatus);
				nValue = Mathf.Abs(cardInfo[nCharaIdx].cL_Card.DEF - nValue);
				break;
			}
		}

		return (float)nValue;
	}

	// 状態異常の更新
	private void _updateCastStatus(int nIdx)
	{
		// 取得数は条件よりも多いのでリスト数の数だけチェック
		for(int i = 0; i < cardInfo[nIdx].listL_CastStatus.Count; i++)
		{
			// アイコン数
			for(int j = 0; j < cardInfo[nIdx].listCastStatusIcon.Count; j++)
			{
				// 種別確認
				if(cardInfo[nIdx].listCastStatusIcon[j].nType != cardInfo[nIdx].listL_CastStatus[i].CAST_STATUS)
				{
					// For each status entry, the matching icon by type is found. Only entries
					// whose TURN is 0 or less are removed, together with one stock of that icon.
					// Entries whose type has no icon stay in the list.
					continue;
				}
				if(0 < cardInfo[nIdx].listL_CastStatus[i].TURN)
				{
					continue;
				}
				// アイコンを更新
				cardInfo[nIdx].listCastStatusIcon[j].nStock--;
				// 破棄
				if(cardInfo[nIdx].listCastStatusIcon[j].nStock <= 0)
				{
					MonoBehaviour.Destroy(cardInfo[nIdx].listCastStatusIcon[j].goIcon);
					cardInfo[nIdx].listCastStatusIcon[j] = null;
					// The icon is destroyed and dropped once its stock reaches 0, so other entries
					// of that type no longer find it here.
					cardInfo[nIdx].listCastStatusIcon.RemoveAt(j);
				}
				// リストから削除
				cardInfo[nIdx].listL_CastStatus.RemoveAt(i);
				// Stepping i back keeps the loop on the entry that shifted into the removed
				// position.
				i--;

				break;
			}
		}
	}

	private void _updateCoolTime(int nIdx)
	{
		// クールタイムの値
		int nCoolTime = cardInfo[nIdx].cL_Card.TEMP_COOL_TIME + cardInfo[nIdx].cL_Card.EX_COOL_TIME;
		// The displayed count is TEMP_COOL_TIME plus EX_COOL_TIME. For example, 1 + 2 shows 3, and
		// the card image turns gray while this total is above 0.
		if(0 < nCoolTime)
		{
			cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit/CoolTime").gameObject.SetActive(true);
			cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit/CoolTime").GetComponent<Text>().text = string.Format("あと{0}", nCoolTime);
			cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit/Card").GetComponent<Image>().color = Color.gray;
		}
		else
		{
			cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit/CoolTime").gameObject.SetActive(false);
			cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit/Card").GetComponent<Image>().color = Color.white;
		}

		// 凍傷はクールタイムが無くても効果を発揮する為にここに記述
		if(MC_BattleMaster.isCastStatus(MC_QuestDef.E_CAST_STATUS.FREEZE, cardInfo[nIdx].listL_CastStatus))
		{
			// A card under FREEZE is grayed even with zero cool time, matching the tap and
			// selection checks that refuse frozen cards.
			cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit/Card").GetComponent<Image>().color = Color.gray;
		}

	}

	private void _updateSkillPoint(int nIdx)
	{
		// 修正
		if(cardInfo[nIdx].cL_Card.SKILL_TRIGGER <= cardInfo[nIdx].cL_Card.SKILL_POINT)
		{
			cardInfo[nIdx].cL_Card.SKILL_POINT = cardInfo[nIdx].cL_Card.SKILL_TRIGGER;
		}
		// A card with no trigger can never use a skill. Its gauge is flattened and the full
		// markers are hidden.
		if(cardInfo[nIdx].cL_Card.SKILL_TRIGGER <= 0)
		{
			cardInfo[nIdx].bUseSkill = false;
			cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit/Battle_Skill_1").localScale = new Vector3(1.0f, 0.0f, 1.0f);
			cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit/Battle_SkillMax").gameObject.SetActive(false);
			cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit/Battle_SkillMax_Symbol").gameObject.SetActive(false);
			return;
		}

		// The gauge is the fill ratio, used as the bar's vertical scale. For example, 3 of 5
		// points gives 0.6.
		float fGauge = (float)cardInfo[nIdx].cL_Card.SKILL_POINT / (float)cardInfo[nIdx].cL_Card.SKILL_TRIGGER;
		if(1.0f <= fGauge)
		{
			// A full gauge makes the skill ready, restarts from the first skill and clears the
			// temporary cool time. The card can then be placed this turn unless EX_COOL_TIME is
			// above 0.
			cardInfo[nIdx].bUseSkill = true;
			cardInfo[nIdx].nUsedSkill = 0;
			fGauge = 1.0f;

			// テンプクールタイムを０に
			cardInfo[nIdx].cL_Card.TEMP_COOL_TIME = 0;
		}
		else
		{
			cardInfo[nIdx].bUseSkill = false;
		}
		if(0 < cardInfo[nIdx].cL_Card.SKILL_ID && 0 < cardInfo[nIdx].cL_Card.SKILL_TRIGGER)
		{
			// The gauge bar only scales when the card has a skill, although the readiness flag
			// above is updated either way.
			cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit/Battle_Skill_1").localScale = new Vector3(1.0f, fGauge, 1.0f);
		}
		cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit/Battle_SkillMax").gameObject.SetActive(cardInfo[nIdx].bUseSkill);
		cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit/Battle_SkillMax_Symbol").gameObject.SetActive(cardInfo[nIdx].bUseSkill);

		// クールタイムの更新
		_updateCoolTime(nIdx);
	}

	#region スキルコンボ関連
	private void _cardSkillCombo()
	{
		// 初期化
		CardInfo card;
		// Every card in this pass is returned to WAIT and made skill-ready from its first skill
		// and hit. Combined with nAttackCard 0 and bSkillCombo true, the caller's next _attackCard
		// opens the combo telop for the first card.
		for(int i = 0; i < listAtkCardId.Count; i++)
		{
			card = cardInfo[listAtkCardId[i]];
			card.eCardState = E_CARD_STATE.WAIT;
			card.bUseSkill = true;
			card.nUsedSkill = 0;
			card.nFrequencyCount = 0;
		}

		nAttackCard = 0;
		bSkillCombo = true;
	}
	#endregion

	#region 外部アクセス関数
	// 初期化
	public void init()
	{
		// Finds the scene's Quest component and creates BattleDeckArea under the battle UI's deck
		// base. setup parents every battle card to it, so this must run first.
		cQuest = GameObject.Find("Quest").GetComponent<Quest>();
		cardInfo = new List<CardInfo>();

		// カードのバトル側の親
		goBattleDeckArea = GX_ugUtility.createGo("BattleDeckArea", null);
		goBattleDeckArea.transform.SetParent(GameObject.Find("Battle_UI/PlayerArea/Under/Deck_Base").transform);
		goBattleDeckArea.transform.localPosition = BASE_POS_BATTLE_CARD_AREA;
		goBattleDeckArea.transform.localScale = Vector3.one;
		
		fPauseTime = 0.0f;

		nTotalAtk = 0;
		nTotalDef = 0;
	}

	// リセット
	public void setup(List<L_TEMP_DECK> cLTempDeck, List<L_TEMP_SKILL> cLTempSkill)
	{
		// カードパネルを読み込む
		UnityEngine.Object objCard = SingletonMono<ResourceMng>.getInstance.load("CardUnit", "Graphics/Common/Prefab/CardUnit");
		// バトル時に見える画像を読み込む
		UnityEngine.Object objBattleCard = Singleton<AssetBundleMng>.getInstance.getAssetBundle("quest").LoadAsset(BATTLE_CARD_NAME);

		// カード初期化
		for(int i = 0; i < 10; i++)
		{
			// All ten slots are created and get a deck panel, even those that end up empty.
			CardInfo card = new CardInfo();

			card.nIdx = i;
			card.goCard = (GameObject)UnityEngine.Object.Instantiate(objCard);
			card.goCard.transform.SetParent(GameObject.Find(HIERARCHY_DECK_BASE_QUEST).transform);
			card.goCard.transform.localPosition = Vector3.zero;
			card.goCard.transform.localScale = Vector3.one;
			card.goCard.GetComponent<Image>().SetNativeSize();
			card.vecPos = Vector3.zero;
			card.eCardState = E_CARD_STATE.NONE;
			card.cL_Card = null;
			card.nAtkPoint = new List<int>();
			card.listL_CastStatus = new List<L_TEMP_CAST_STATUS>();
			card.listCastStatusIcon = new List<MC_BattleMaster.CastInfo>();

			cardInfo.Add(card);
		}

		// カードを並び変える
		List<L_TEMP_DECK> cLCardList = new List<L_TEMP_DECK>();
		// Decks are mapped into slots: the leader goes to 0, the friend to 5, DECK_ORDER 1 to 5 to
		// slots 0 to 4, and higher orders to the slot of the same number. For example, order 3
		// goes to slot 2 and order 7 to slot 7. A later entry for the same slot overwrites an
		// earlier one.
		for(int i = 0; i < 10; i++)
		{
			cLCardList.Add(null);
		}
		for(int i = 0; i < cLTempDeck.Count; i++)
		{
			// リーダーは０番目
			if(cLTempDeck[i].IS_LEADER == 1)
			{
				cLCardList[LEADER_CARD_IDX] = cLTempDeck[i];
			}
			// フレンドは５番目
			else if(cLTempDeck[i].IS_FRIEND == 1)
			{
				cLCardList[FRIEND_CARD_IDX] = cLTempDeck[i];
			}
			else if(cLTempDeck[i].DECK_ORDER <= 5)
			{
				cLCardList[cLTempDeck[i].DECK_ORDER - 1] = cLTempDeck[i];
			}
			else
			{
				cLCardList[cLTempDeck[i].DECK_ORDER] = cLTempDeck[i];
			}
		}

		// 格納処理
		int iLoop;
		M_CARD mCard;
		string sAssetPath;
		for(int i = 0; i < cLCardList.Count; i++)
		{
			// カードの情報
			// ロードが間に合わなかったらカードを生成しない
			if(cLCardList[i] == null)
			{
				// An empty slot only hides its Loading marker. Its cL_Card and goBattleCard stay
				// null and its state stays NONE, which every later loop relies on.
				cardInfo[i].goCard.transform.FindChild("Loading").gameObject.SetActive(false);
				continue;
			}

			cardInfo[i].cL_Card = cLCardList[i];
			nTotalAtk += cardInfo[i].cL_Card.ATT;
			nTotalDef += cardInfo[i].cL_Card.DEF;

			// カードのスキル用データ
			iLoop = 1;
			cardInfo[i].clistL_Skill = new List<L_TEMP_SKILL>();
			List<L_TEMP_SKILL> clistLTemp = new List<L_TEMP_SKILL>();

			// 使用するスキルのみを絞り込む
			for(int j = 0; j < cLTempSkill.Count; j++)
			{
				// スキルがあるかどうか
				if(cardInfo[i].cL_Card.SKILL_ID == cLTempSkill[j].SKILL_ID && 0 < cardInfo[i].cL_Card.SKILL_TRIGGER)
				{
					clistLTemp.Add(cLTempSkill[j]);
				}
			}

			// 連続で発動するスキルを格納
			for(int j = 0; j < clistLTemp.Count; j++)
			{
				if(iLoop == clistLTemp[j].SKILL_ORDER)
				{
					cardInfo[i].clistL_Skill.Add(clistLTemp[j]);
					iLoop++;
					// The scan restarts after every match so skills are collected in SKILL_ORDER
					// 1, 2, 3... whatever their order in the list. Because j is incremented right
					// after this reset, the next pass starts at index 0, so the first entry is
					// re-checked. Collection stops at the first missing order number.
					j = -1;
				}
			}

			// スキルカットインロード
			if(0 < cardInfo[i].clistL_Skill.Count)
			{
				// The cut-in sprite is loaded from the bundle named by ASSET_PATH plus "_cutin" in
				// lower case, using the ASSET_NAME image. It is registered under ASSET_NAME.
				mCard = Singleton<MC_GameData>.getInstance.dicM_Card[cardInfo[i].cL_Card.CARD_ID.ToString()];
				sAssetPath = (mCard.ASSET_PATH + "_cutin").ToLower();
				cardInfo[i].sKey_Cutin = mCard.ASSET_NAME.ToString();
				Singleton<GX_Sprite>.getInstance.add(cardInfo[i].sKey_Cutin, Singleton<AssetBundleMng>.getInstance.getAssetBundle(sAssetPath).LoadAsset<Sprite>(mCard.ASSET_NAME + ".png"), GX_Sprite.E_LOAD_TYPE.GAME);
			}

			MC_Card mccard = cardInfo[i].goCard.GetComponent<MC_Card>();
			// The deck panel is set up with ASSET_NAME parsed as an integer.
			mccard.setup((MC_Def.E_CARD_TYPE)2, int.Parse(Singleton<MC_GameData>.getInstance.dicM_Card[cardInfo[i].cL_Card.CARD_ID.ToString()].ASSET_NAME));

			// 攻撃用データ
			cardInfo[i].goBattleCard = (GameObject)UnityEngine.Object.Instantiate(objBattleCard);
			// Tap handlers recover the slot by removing every non-digit from this name. For
			// example, slot 3 gives "BattleCardUnit_UGUI3", which becomes 3. This relies on
			// BATTLE_CARD_NAME containing no digits.
			cardInfo[i].goBattleCard.name = BATTLE_CARD_NAME + i;
			cardInfo[i].goBattleCard.transform.SetParent(goBattleDeckArea.transform);
			cardInfo[i].goBattleCard.transform.localScale = Vector3.one;
			// Slots sit in rows of five, 125 apart horizontally and 160 apart vertically. For
			// example, slot 0 is at (-250, 80) and slot 7 at (0, -80).
			cardInfo[i].vecPosWait = cardInfo[i].vecPos = new Vector3(OFFSET_POS_BATTLE.x * (i % 5) + BASE_POS_BATTLE_CARD.x,
				-OFFSET_POS_BATTLE.y * (i / 5) + BASE_POS_BATTLE_CARD.y, 0.0f);
			cardInfo[i].goBattleCard.transform.localPosition = cardInfo[i].vecPos;
			// The gauge is built from the deck's starting points before preloaded statuses are
			// added, which may call _updateCastStatus.
			_updateSkillPoint(i);

			// スキル未登録の場合はスキルアイコンを書かない
			if(cardInfo[i].cL_Card.SKILL_ID == 0)
			{
				cardInfo[i].goBattleCard.transform.FindChild("CardUnit/Battle_Skill_1").gameObject.SetActive(false);
			}
			
			// リーダー、フレンドはアイコン更新
			if(cardInfo[i].cL_Card.IS_LEADER == 1)
			{
				cardInfo[i].goBattleCard.transform.FindChild("CardUnit/TypeIcon").GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest","Battle_DeckIcon_Leader.png");
				cardInfo[i].goBattleCard.transform.FindChild("CardUnit/TypeIcon").GetComponent<RectTransform>().sizeDelta = new Vector2(80.0f,24.0f);
			}
			else if(cardInfo[i].cL_Card.IS_FRIEND == 1)
			{
				cardInfo[i].goBattleCard.transform.FindChild("CardUnit/TypeIcon").GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest","Battle_DeckIcon_Friend.png");
				cardInfo[i].goBattleCard.transform.FindChild("CardUnit/TypeIcon").GetComponent<RectTransform>().sizeDelta = new Vector2(80.0f,24.0f);
			}
			else
			{
				cardInfo[i].goBattleCard.transform.FindChild("CardUnit/TypeIcon").gameObject.SetActive(false);
			}

			//カード詳細確認用のイベント登録
			cardInfo[i].goBattleCard.transform.FindChild("CardUnit").gameObject.AddComponent<MC_MouseEvent>();
			// Both handlers are attached to CardUnit, so the handler reads the slot number from
			// go's parent, which is the battle object.
			cardInfo[i].goBattleCard.transform.FindChild("CardUnit").GetComponent<MC_MouseEvent>().onShortTap = onShortTap;
			cardInfo[i].goBattleCard.transform.FindChild("CardUnit").GetComponent<MC_MouseEvent>().onLongTap = onLongTap;

			// Battle cards stay hidden until changeDrawParent(BATTLE) copies the sprite and shows
			// them.
			cardInfo[i].goBattleCard.SetActive(false);
			cardInfo[i].eCardState = E_CARD_STATE.WAIT;
			cardInfo[i].goBattleCard.transform.FindChild("CardUnit/CoolTime").GetComponent<Text>().font = (Font)SingletonMono<ResourceMng>.getInstance.getResource("Font");
			cardInfo[i].goBattleCard.transform.FindChild("CardUnit").gameObject.AddComponent<MC_ShakeObject>();
			cardInfo[i].goBattleCard.transform.FindChild("CardUnit").gameObject.GetComponent<MC_ShakeObject>().setup(0.5f, 40.0f);

			// 状態異常のストックを用意
			for(int j = 0; j < cQuest.cLTempCastStatus.Count; j++)
			{
				// プレイヤー用のスキル判定
				if(cQuest.cLTempCastStatus[j].CAST_CHARACTER == 1
					&& i == cQuest.cLTempCastStatus[j].CAST_CHARACTER_IDX - 1)
				{
					// Preloaded statuses for this slot have CAST_CHARACTER 1 and a 1-based
					// CAST_CHARACTER_IDX. They are added with isSet true, so no chance roll
					// applies.
					_addCastStatus(i+1, cQuest.cLTempCastStatus[j], true);
				}
			}
			_updateCoolTime(i);
		}
		cLCardList = null;

		// メモリ解放
		SingletonMono<ResourceMng>.getInstance.unload("CardUnit");
		SingletonMono<ResourceMng>.getInstance.unload(BATTLE_CARD_NAME);
		for(int i = 0; i < cardInfo.Count; i++)
		{
			// Only cards that registered a cut-in have a key to unload, so this skips the empty
			// slots and skill-less cards.
			if(string.IsNullOrEmpty(cardInfo[i].sKey_Cutin))
			{
				continue;
			}
			Singleton<AssetBundleMng>.getInstance.unload(cardInfo[i].sKey_Cutin, false, false);
		}
	}

	// バトル状態の更新
	public void updateBattle()
	{
		// Returns early until setup has filled cardInfo. Every case below assumes goBattleCard
		// exists, which holds because empty slots stay in NONE.
		if(cardInfo == null || cardInfo.Count == 0)
		{
			return;
		}

		float delta;
		foreach(CardInfo card in cardInfo)
		{
			switch(card.eCardState)
			{
				// 待機
				case E_CARD_STATE.WAIT:
				{

					break;
				}
				// 移動
				case E_CARD_STATE.MOVE:
				{
					// The move lasts 0.2 seconds. For example, 0.1 s after start gives delta 0.5.
					// Once delta reaches 1, the position and scale snap to the end values and the
					// card returns to WAIT.
					delta = ((Time.time - card.fMoveStartTime) / 0.2f);
					card.vecPos.x = MC_Math.getBezPoint(card.vecPosSt.x, card.vecPosEd.x, card.vecPosEd.x, delta);
					card.vecPos.y = MC_Math.getBezPoint(card.vecPosSt.y, card.vecPosEd.y, card.vecPosEd.y, delta);
					card.fScale = Mathf.Lerp(card.fScaleSt, card.fScaleEd, delta);
					// 移動終了
					if(1.0f <= delta)
					{
						card.fScale = card.fScaleEd;
						card.vecPos = card.vecPosEd;
						card.eCardState = E_CARD_STATE.WAIT;
					}

					card.goBattleCard.transform.FindChild("CardUnit").GetComponent<RectTransform>().anchoredPosition = card.vecPos;
					card.goBattleCard.transform.FindChild("CardUnit").transform.localScale = MC_Master.setVector(card.fScale, card.fScale, 1.0f);

					break;
				}
				// スキルカットイン
				case E_CARD_STATE.SKILL_CUTIN:
				{
					// When the cut-in telop ends, the card switches to ATTACK before calling back,
					// so _attackCard performs the normal hit that precedes the skill.
					if(cQuest.cTelop.isAnimComplete())
					{
						card.eCardState = E_CARD_STATE.ATTACK;
						_attackCard();
					}
					break;
				}
				// 行動
				case E_CARD_STATE.ATTACK:
				{
					// 攻撃する者は居なくなったとき
					if(!bCardAttack)
					{
						card.eCardState = E_CARD_STATE.WAIT;
						break;
					}

					if(card.bUseSkill)
					{
						// A skill-ready card waits 1.0 s before moving on, others 0.5 s. Both also
						// need every effect resolved and no counters pending.
						delta = ((Time.time - card.fMoveStartTime) / 1.0f);
					}
					else
					{
						delta = ((Time.time - card.fMoveStartTime) / 0.5f);
					}
					if(nActCount == 0 && 1.0f <= delta && cQuest.cBattle.nCounterCount == 0)
					{
						card.eCardState = E_CARD_STATE.WAIT;

						// 敵が倒れている場合は攻撃終了
						if(cQuest.getEnemyAliveCount() == 0)
						{
							// Once no enemy is alive, the pass ends. Other cards still in ATTACK,
							// SKILL or COMBO fall back to WAIT on their next update.
							bCardAttack = false;
							break;
						}

						// スキル発動中じゃない
						if(!card.bUseSkill)
						{
							// A card without a ready skill hands over to the next position, and
							// the pass ends after the last card.
							nAttackCard++;
							if(listAtkCardId.Count <= nAttackCard)
							{
								bCardAttack = false;
							}
							else
							{
								_attackCard();
							}
						}
						// スキル発動中
						else
						{
							card.eCardState = E_CARD_STATE.SKILL;
							// Points are spent here before the skill fires. The skill is then
							// driven by the SKILL state.
							card.cL_Card.SKILL_POINT = 0;
							_attackCard();
						}
					}
					break;
				}
				// スキル攻撃
				case E_CARD_STATE.SKILL:
				{
					// 攻撃する者は居なくなったとき
					if(!bCardAttack)
					{
						card.eCardState = E_CARD_STATE.WAIT;
						break;
					}

					// A skill with FREQUENCY above 1 waits 0.2 s between hits, otherwise 0.7 s.
					// FREQUENCY is a string parsed on every frame.
					if(1 < int.Parse(card.clistL_Skill[card.nUsedSkill].FREQUENCY))
					{
						delta = ((Time.time - card.fMoveStartTime) / 0.2f);
					}
					else
					{
						delta = ((Time.time - card.fMoveStartTime) / 0.7f);
					}
					if(nActCount == 0 && 1.0f <= delta)
					{
						if(1 < int.Parse(card.clistL_Skill[card.nUsedSkill].FREQUENCY))
						{
							// For FREQUENCY 3, hits are counted 1, 2, 3. On the third, the count
							// resets and the next skill in clistL_Skill follows. The skill also
							// ends early once no enemy is alive.
							card.nFrequencyCount++;

							// 全部攻撃したらスキル終了
							if(cQuest.getEnemyAliveCount() == 0
							|| int.Parse(card.clistL_Skill[card.nUsedSkill].FREQUENCY) <= card.nFrequencyCount)
							{
								card.nFrequencyCount = 0;
								card.nUsedSkill++;
							}
						}
						else
						{
							card.nUsedSkill++;
						}

						// 攻撃
						if(card.nUsedSkill < card.clistL_Skill.Count)
						{
							_attackCard();
						}
						// スキル終了
						else
						{
							card.eCardState = E_CARD_STATE.WAIT;
							// Each card that finishes its skill chain counts toward the combo
							// threshold checked below.
							nSkillCount++;

							// スキルポイントを加算
							_updateSkillPoint(card.nIdx);

							// 敵が倒れている場合は攻撃終了
							if(cQuest.getEnemyAliveCount() == 0)
							{
								bCardAttack = false;
								break;
							}

							nAttackCard++;
							if(listAtkCardId.Count <= nAttackCard)
							{
								// カードスキルコンボ　
								if(3 <= nSkillCount)
								{
									// Reaching 3 finished skills by the end of the list restarts
									// the whole list as a combo, with every card forced
									// skill-ready.
									_cardSkillCombo();
									_attackCard();
								}
								else
								{
									bCardAttack = false;
								}
							}
							else
							{
								_attackCard();
							}
						}
					}
					break;
				}
				// コンボスキルのカットイン待ち
				case E_CARD_STATE.COMBO_WAIT:
				{
					if(cQuest.cTelop.isAnimComplete())
					{
						_attackCard();
					}
					break;
				}
				// コンボスキル
				case E_CARD_STATE.COMBO:
				{
					// 攻撃する者は居なくなったとき
					if(!bCardAttack)
					{
						card.eCardState = E_CARD_STATE.WAIT;
						break;
					}

					if(1 < int.Parse(card.clistL_Skill[card.nUsedSkill].FREQUENCY))
					{
						delta = ((Time.time - card.fMoveStartTime) / 0.2f);
					}
					else
					{
						delta = ((Time.time - card.fMoveStartTime) / 0.7f);
					}
					if(nActCount == 0 && 1.0f <= delta)
					{
						if(1 < int.Parse(card.clistL_Skill[card.nUsedSkill].FREQUENCY))
						{
							card.nFrequencyCount++;

							// 全部攻撃したらスキル終了
							if(cQuest.getEnemyAliveCount() == 0
							|| int.Parse(card.clistL_Skill[card.nUsedSkill].FREQUENCY) <= card.nFrequencyCount)
							{
								card.nFrequencyCount = 0;
								card.nUsedSkill++;
							}
						}
						else
						{
							card.nUsedSkill++;
						}

						// 攻撃
						if(card.nUsedSkill < card.clistL_Skill.Count)
						{
							_attackCard();
						}
						// スキル終了
						else
						{
							card.eCardState = E_CARD_STATE.WAIT;

							// スキルポイントをリセット
							card.cL_Card.SKILL_POINT = 0;
							_updateSkillPoint(card.nIdx);

							// 敵が倒れている場合は攻撃終了
							if(cQuest.getEnemyAliveCount() == 0)
							{
								bCardAttack = false;
								break;
							}

							nAttackCard++;
							if(listAtkCardId.Count <= nAttackCard)
							{
								// Clearing the combo flag after the last card keeps later passes
								// from halving values or using the combo branch.
								bSkillCombo = false;
								bCardAttack = false;
							}
							else
							{
								_attackCard();
							}
						}
					}
					break;
				}
				// 反撃待機
				case E_CARD_STATE.COUNTER_WAIT:
				{
					// 揺れが終わってないとき
					if(card.goBattleCard.transform.FindChild("CardUnit").GetComponent<MC_ShakeObject>().isShake())
					{
						break;
					}
					for(int i = 0; i < card.listL_CastStatus.Count; i++)
					{
						// 反撃持ちを確認
						if(card.listL_CastStatus[i].CAST_STATUS != 8)
						{
							continue;
						}
						// Only the first entry with CAST_STATUS 8 triggers a counter. If none is
						// found, no effect is created and COUNTER ends as soon as nActCount is 0.
						_counterCard(card.nIdx, card.nCounterIdx, card.listL_CastStatus[i]);
						break;
					}
					card.eCardState = E_CARD_STATE.COUNTER;

					break;
				}
				// 反撃
				case E_CARD_STATE.COUNTER:
				{
					if(nActCount == 0)
					{
						card.eCardState = E_CARD_STATE.WAIT;
						// Each finished counter lowers the shared count, never below 0, which
						// releases the ATTACK wait.
						cQuest.cBattle.nCounterCount--;
						if(cQuest.cBattle.nCounterCount <= 0)
						{
							cQuest.cBattle.nCounterCount = 0;
						}
					}

					break;
				}
			}
		}
	}

	// ターン終了処理
	public void turnEndPhase()
	{
		// 毒値割合を取得
		float fPoizonPercent;
		float fDeadlyPoizonPercent;
		// Both settings are read as percentages. A missing or unparsable setting leaves 0 after
		// TryParse, so no damage follows. For example, 5 with HP 2000 deals 100.
		float.TryParse(Singleton<MC_CommonSetting>.getInstance.Get("BATTLE_COT_SMALL"), out fPoizonPercent);
		fPoizonPercent /= 100.0f;
		float.TryParse(Singleton<MC_CommonSetting>.getInstance.Get("BATTLE_DOT_MIDDLE"), out fDeadlyPoizonPercent);
		fDeadlyPoizonPercent /= 100.0f;

		// 毒のチェック
		bool bSE = true;
		int nTotalDmage = 0;
		foreach(CardInfo card in cardInfo)
		{
			// 未入力の場合はチェックしない
			if(card.cL_Card == null)
			{
				continue;
			}

			int nCalcDamage = 0;
			// 毒の場合
			if(MC_BattleMaster.isCastStatus(MC_QuestDef.E_CAST_STATUS.POIZON, card.listL_CastStatus))
			{
				// A card with both kinds of poison takes only the first kind, because the second
				// is checked only in the else branch.
				nCalcDamage = (int)((float)card.cL_Card.HP * fPoizonPercent);
			}
			// 猛毒の場合
			else if(MC_BattleMaster.isCastStatus(MC_QuestDef.E_CAST_STATUS.DEADLY_POIZON, card.listL_CastStatus))
			{
				nCalcDamage = (int)((float)card.cL_Card.HP * fDeadlyPoizonPercent);
			}

			if(0 < nCalcDamage)
			{
				nTotalDmage += nCalcDamage;
				cQuest.cFryMess.create(nCalcDamage.ToString(), cQuest.getEnemyAttackPoint(card.nIdx + 1), MC_QuestFryMess.E_DRAW_PATTERN.RANDOM_MOVE, 0.5f, 32, 0.5f);
				// Only the first poison effect in a turn gets the true SE flag, through bSE.
				cQuest.cBattleEffect.create("Damage_Poison", card.goBattleCard.transform.FindChild("CardUnit").position, card.goBattleCard.transform.FindChild("CardUnit").position,
					card.nIdx + 1, MC_QuestDef.E_CHARA_TYPE.ENEMY, card.nIdx + 1, null, false, bSE, null, card.goBattleCard);
				// 一度起動したら以後はしなくていい
				bSE = false;
			}
		}
		fPauseTime = 0.0f;

		// デバッグで0.0.60を適用中　または　デバッグで0.0.60を適用/激毒攻撃チェックがOFF
		if(!MC_Master.isVarsion(MC_Master.E_VERSION.V_0_0_60) ||
			(MC_Master.isVarsion(MC_Master.E_VERSION.V_0_0_60) && !cQuest.bDebugMode[1]))
		{
			// The summed poison damage is dealt once, as a single hit with no counter. It is
			// skipped only when the MC_Master version check is on and cQuest.bDebugMode[1] is set.
			cQuest.damagePlayer(0, 0, nTotalDmage, false);
		}
	}

	// 描画親を変更
	public void changeDrawParent(E_PARENT eParent)
	{
		// Empty slots fail Unity's null check on goBattleCard and are skipped. Resetting
		// fPauseTime discards any pending pause.
		if(eParent == E_PARENT.BATTLE)
		{
			for(int i = 0; i < cardInfo.Count; i++)
			{
				// アクティブになっていないかエラーを確認
				if(!cardInfo[i].goBattleCard)
				{
					continue;
				}
				cardInfo[i].goBattleCard.transform.FindChild("CardUnit/Card").GetComponent<Image>().sprite = cardInfo[i].goCard.GetComponent<Image>().sprite;
				cardInfo[i].goBattleCard.SetActive(true);
			}
			fPauseTime = 0.0f;
		}
	}

	// 攻撃したカードを戻して、状態異常を更新
	public void comebackAttackCard()
	{
		foreach(CardInfo card in cardInfo)
		{
			// 未入力の場合はチェックしない
			if(card.cL_Card == null)
			{
				continue;
			}
			
			// 状態異常を減らす
			if(cQuest.isAlivePlayer())
			{
				// Statuses only run their course while the player is alive, and expired entries
				// are then removed with their icons.
				card.listL_CastStatus = MC_BattleMaster.courseCastStatus(card.listL_CastStatus);
				// 状態異常を更新
				_updateCastStatus(card.nIdx);
			}
			
			// 攻撃したら
			if(card.bAttack)
			{
				card.eCardState = E_CARD_STATE.MOVE;
				card.fMoveStartTime = Time.time;
				// The return move starts at the attack spot, relative to the resting position, and
				// ends back at offset zero, shrinking from 1.5 to 1.0 over the 0.2 s MOVE.
				card.vecPosSt = ATTACK_POS_BATTLE[card.nAtkIdx] - card.vecPosWait;
				card.vecPosEd = Vector3.zero;
				card.fScaleSt = 1.5f;
				card.fScaleEd = 1.0f;
				card.bAttack = false;
				// A card that attacked restarts its full cool time, but a card still flagged
				// skill-ready keeps zero and marks the battle as having used a card skill.
				card.cL_Card.TEMP_COOL_TIME = card.cL_Card.COOL_TIME;

				// スキルを使用した
				if(card.bUseSkill)
				{
					cQuest.cBattle.bUseCardSkill = true;
					card.cL_Card.TEMP_COOL_TIME = 0;	// クールタイムをなくす
				}
			}
			// 凍結時はカードリキャストしない
			else if(MC_BattleMaster.isCastStatus(MC_QuestDef.E_CAST_STATUS.FREEZE, card.listL_CastStatus))
			{

			}
			else
			{
				// クールタイム
				if(0 < card.cL_Card.TEMP_COOL_TIME)
				{
					// Idle cards count down TEMP_COOL_TIME first and EX_COOL_TIME only after it
					// reaches 0, with EX kept at 0 or above. For example, TEMP 2 and EX 1 become
					// 1/1, 0/1, then 0/0. Frozen cards do not count down.
					card.cL_Card.TEMP_COOL_TIME--;
				}
				else
				{
					card.cL_Card.EX_COOL_TIME--;
					if(card.cL_Card.EX_COOL_TIME <= 0)
					{
						card.cL_Card.EX_COOL_TIME = 0;
					}
				}
			}

			// クールタイムの更新
			_updateCoolTime(card.nIdx);

			// 攻撃対象の初期化
			card.nAtkPoint.Clear();

			// フリークエンシーの初期化
			card.nFrequencyCount = 0;
		}
		fPauseTime = 0.0f;
	}

	// カードのワールド座標を取得
	public Vector3 getBattleCardWorldPos(int nIdx)
	{
		return cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit").position;
	}

	// カードのオブジェクトを取得
	public GameObject getBattleCardObj(int nIdx)
	{
		return cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit").gameObject;
	}

	// カードの移動が終了しているかどうか
	public bool isCardMoveEnd()
	{
		foreach(CardInfo card in cardInfo)
		{
			// Returns true only when no slot is mid-move, including empty slots, which stay in
			// NONE.
			if(card.eCardState == E_CARD_STATE.MOVE)
			{
				return false;
			}
		}
		return true;
	}

	// カードを置くセット座標を決める
	public void setAttackCard(int nIdx, int nAtkIdx)
	{
		fPauseTime = 0.0f;
		// Sends the card to one of three attack spots. For example, slot 0 going to spot 1 moves
		// CardUnit to (0,470) minus (-250,80), which is (250,390), and grows it from 1.0 to 1.5.
		cardInfo[nIdx].eCardState = E_CARD_STATE.MOVE;
		cardInfo[nIdx].fMoveStartTime = Time.time;
		cardInfo[nIdx].nAtkIdx = nAtkIdx;
		cardInfo[nIdx].vecPosSt = Vector3.zero;
		cardInfo[nIdx].vecPosEd = ATTACK_POS_BATTLE[nAtkIdx] - cardInfo[nIdx].vecPosWait;
		cardInfo[nIdx].fScaleSt = 1.0f;
		cardInfo[nIdx].fScaleEd = 1.5f;
		cardInfo[nIdx].bAttack = true;
	}

	// カードの防御値を返す
	public int getCardDefValue(int nIdx)
	{
		return MC_BattleMaster.getDefense(cardInfo[nIdx].cL_Card.DEF, cardInfo[nIdx].listL_CastStatus);
	}

	// カードを攻撃させる
	public void attackCard(List<int> listAtkCardId)
	{
		// An empty list only clears the attack flag. Otherwise the counters and combo flag reset
		// and the first card starts at once.
		if(listAtkCardId.Count == 0)
		{
			bCardAttack = false;
			return;
		}
		nAttackCard = 0;
		nSkillCount = 0;
		this.listAtkCardId = listAtkCardId;
		bCardAttack = true;
		bSkillCombo = false;

		_attackCard();
	}

	// 状態異常を追加
	public float addCastStatusCard(int nTargetIdx, L_TEMP_CAST_STATUS cLCastStatus)
	{
		// nTargetIdx is 1-based, as _addCastStatus expects, and a new status is rolled for chance.
		return _addCastStatus(nTargetIdx, cLCastStatus, false);
	}

	// 行動中に攻撃したカード
	// クールタイム
	public void plusCoolTime_Card(int nTargetIdx, int nCoolTime)
	{
		CardInfo card;

		// nTargetIdx is 1-based. Increases go to EX_COOL_TIME, while decreases come off
		// TEMP_COOL_TIME and are floored at 0. For example, TEMP 1 with -3 ends at 0, and EX is
		// unchanged.
		int tempIdx = nTargetIdx - 1;
		card = cardInfo[tempIdx];

		if(0 < nCoolTime)
		{
			card.cL_Card.EX_COOL_TIME += nCoolTime;
		}
		else
		{
			card.cL_Card.TEMP_COOL_TIME += nCoolTime;
		}
		// 値があるときのみフライメッセを表記
		if(nCoolTime != 0)
		{
			// フライメッセ
			string strText = nCoolTime>0 ? string.Format("{0}+{1}", MC_QuestDef.FEY_MESS_COOLTIME, nCoolTime) : string.Format("{0}{1}", MC_QuestDef.FEY_MESS_COOLTIME, nCoolTime);
			// The sign in the text comes from the number itself, so +2 and -2 both appear after
			// the cool-time label.
			cQuest.cFryMess.create(strText, cQuest.getEnemyAttackPoint(nTargetIdx), MC_QuestFryMess.E_DRAW_PATTERN.UP_MOVE, 0.5f, 32, 0.5f);
		}
		if(card.cL_Card.TEMP_COOL_TIME < 0)
		{
			card.cL_Card.TEMP_COOL_TIME = 0;
		}

		// クールタイムの更新
		_updateCoolTime(card.nIdx);
	}

	// 行動中に攻撃したカード
	// スキルポイント
	public void plusSkillPoint_Card(int nTargetIdx, int nSkillPoint)
	{
		CardInfo card;

		int tempIdx = nTargetIdx - 1;
		card = cardInfo[tempIdx];

		// nTargetIdx is 1-based. _updateSkillPoint caps the result at the trigger, but a negative
		// amount is not floored here.
		card.cL_Card.SKILL_POINT += nSkillPoint;

		// スキルポイントを加算
		_updateSkillPoint(tempIdx);
	}

	// カードが攻撃中かどうか
	public bool isCardAttack()
	{
		return bCardAttack;
	}

	// カードが揺れ中かどうか
	public bool isCardShake()
	{
		for(int i = 0; i < cardInfo.Count; i++)
		{
			// アクティブになっていないかエラーを確認
			if(!cardInfo[i].goBattleCard)
			{
				continue;
			}
			// Reports true while any existing battle card is still shaking. Empty slots are
			// skipped by the null check.
			if(cardInfo[i].goBattleCard.transform.FindChild("CardUnit").GetComponent<MC_ShakeObject>().isShake())
			{
				return true;
			}
		}
		return false;
	}

	// パーフェクトサークルによるボーナスポイントを取得
	public void getCircleBonusPoint(List<int> listAtkCardId)
	{
		int nIdx;
		int nMisc;
		int nEffect;
		for(int nId = 0; nId < listAtkCardId.Count; nId++)
		{
			nIdx = listAtkCardId[nId];
			// nId is the position in the acting list and also selects the circle symbol data,
			// while nIdx is the card slot.
			nEffect = cQuest.cCircle.getSymbolData(nId).SYMBOL;

			// ここで攻撃力増加をセットしておく
			cardInfo[nIdx].nBonusValue = cQuest.cCircle.getAtkBoost(nId, cardInfo[nIdx].cL_Card.ATT);

			// 攻撃力増加
			if(nEffect == 1)
			{
				// Every acting card's bonus is first reset to the boost value, and symbol 1 adds a
				// further bonus shown as floating text.
				cardInfo[nIdx].nBonusValue += cQuest.cCircle.getAtkBonus(nId, cardInfo[nIdx].cL_Card.ATT);

				// フライメッセ
				cQuest.cFryMess.create(string.Format(MC_QuestDef.FRY_MESS_NOTE, cardInfo[nIdx].nBonusValue),
					cQuest.getEnemyAttackPoint(nIdx+1), MC_QuestFryMess.E_DRAW_PATTERN.UP_MOVE, 1.0f, 32, 0.5f, MC_QuestFryMess.E_FONT_COLOR.HEAL);

				// エフェクト
				cQuest.cBattleEffect.create("SkillBuffSingle", cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit").position, cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit").position,
					nIdx, MC_QuestDef.E_CHARA_TYPE.CARD, nIdx, null, true, true, null, null);
			}
			// 回復
			else if(nEffect == 2)
			{
				// Symbol 2 heals by an amount derived from the card's HP, not its attack.
				nMisc = cQuest.cCircle.getAtkBonus(nId, cardInfo[nIdx].cL_Card.HP);

				// 回復
				cQuest.hitRecoveryTile(nMisc, 1);

				// フライメッセ
				cQuest.cFryMess.create(string.Format(MC_QuestDef.FRY_MESS_HEART, nMisc),
					cQuest.getEnemyAttackPoint(nIdx+1), MC_QuestFryMess.E_DRAW_PATTERN.UP_MOVE, 1.0f, 32, 0.5f, MC_QuestFryMess.E_FONT_COLOR.HEAL);

				// エフェクト
				cQuest.cBattleEffect.create("SkillHeal", cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit").position, cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit").position,
					nIdx, MC_QuestDef.E_CHARA_TYPE.CARD, nIdx, null, true, true, null, null);
			}
			// スキルポイント
			else if(nEffect == 0)
			{
				if(cardInfo[nIdx].cL_Card.SKILL_ID == 0 || cardInfo[nIdx].cL_Card.SKILL_TRIGGER <= 0)
				{
					// Symbol 0 only shows the point text and effect, and only for cards with a
					// skill. The points themselves are added later by addSkillPoint.
					continue;
				}

				// フライメッセ
				nMisc = cQuest.cCircle.getSkillBonus(nId);
				cQuest.cFryMess.create(string.Format(MC_QuestDef.FRY_MESS_STAR, nMisc),
					cQuest.getEnemyAttackPoint(nIdx+1), MC_QuestFryMess.E_DRAW_PATTERN.UP_MOVE, 0.5f, 32, 0.5f, MC_QuestFryMess.E_FONT_COLOR.STAR);

				// エフェクト
				cQuest.cBattleEffect.create("SkillPoint", cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit").position, cardInfo[nIdx].goBattleCard.transform.FindChild("CardUnit").position,
					nIdx, MC_QuestDef.E_CHARA_TYPE.CARD, nIdx, null, true, true, null, null);
			}
		}
	}

	// スキルポイントの追加
	public void addSkillPoint(List<int> listAtkCardId)
	{
		int nIdx;
		int nPoint;
		for(int nId = 0; nId < listAtkCardId.Count; nId++)
		{
			nIdx = listAtkCardId[nId];

			if(cardInfo[nIdx].cL_Card.SKILL_ID == 0 && 0 < cardInfo[nIdx].cL_Card.SKILL_TRIGGER)
			{
				continue;
			}
			// The same circle bonus shown by getCircleBonusPoint is applied here, unless the
			// MC_Master version check and cQuest.bDebugMode[3] are both set. The gauge is then
			// refreshed.
			nPoint = cQuest.cCircle.getSkillBonus(nId);

			// サークルボーナスを追加
			if(!MC_Master.isVarsion(MC_Master.E_VERSION.V_0_0_60) ||
				(MC_Master.isVarsion(MC_Master.E_VERSION.V_0_0_60) && !cQuest.bDebugMode[3]))
			{
				cardInfo[nIdx].cL_Card.SKILL_POINT += nPoint;
			}

			// スキルポイント加算
			_updateSkillPoint(nIdx);
		}
	}

	// ダメージを与える
	public void damageCard(int nTargetIdx, int nAtkIdx, int nDamage, bool bCounter)
	{
		int atkIdx = nTargetIdx;

		// The damage is stored even without a counter, so a later skill with the DAMAGE base type
		// can use it.
		cardInfo[atkIdx].nDamageValue = nDamage;

		// 反撃可能で反撃スキルを持っている
		if(bCounter && MC_BattleMaster.isCastStatus(MC_QuestDef.E_CAST_STATUS.COUNTER, cardInfo[atkIdx].listL_CastStatus))
		{
			cardInfo[atkIdx].nCounterIdx = nAtkIdx;
			cardInfo[atkIdx].eCardState = E_CARD_STATE.COUNTER_WAIT;
			// A counter is queued only for hits with counter enabled, which normal attacks are.
			// The card enters COUNTER_WAIT, and updateBattle fires the counter after the shake.
			cQuest.cBattle.nCounterCount++;
		}
	}

	// 使用スキルによる対象カードを取得
	public List<int> getTargetCardIdx(MC_QuestDef.E_TARGET_TYPE eTarget, MC_QuestDef.E_TARGET_RANGE eRange)
	{
		List<int> retIdx;
		List<int> targetAllIdx = new List<int>();
		retIdx = new List<int>();
		List<int> random;

		// 攻撃対象を検索
		for(int i = 0; i < cardInfo.Count; i++)
		{
			// スキル無しなどで情報が無い場合はcontinue
			if(cardInfo[i].cL_Card == null)
			{
				continue;
			}
			// 特殊検索
			switch(eTarget)
			{
				case MC_QuestDef.E_TARGET_TYPE.ACTIVE:		// 自分
				{
					if(i == listAtkCardId[nAttackCard])
					{
						targetAllIdx.Add(i);
					}
					break;
				}
				case MC_QuestDef.E_TARGET_TYPE.NON_ACTIVE:	// 味方
				{
					if(i != listAtkCardId[nAttackCard])
					{
						targetAllIdx.Add(i);
					}
					break;
				}
				case MC_QuestDef.E_TARGET_TYPE.FRIEND:		// フレンド
				{
					if(cardInfo[i].cL_Card.IS_FRIEND == 1)
					{
						targetAllIdx.Add(i);
					}
					break;
				}
				case MC_QuestDef.E_TARGET_TYPE.LEADER:		// リーダー
				{
					if(cardInfo[i].cL_Card.IS_LEADER == 1)
					{
						targetAllIdx.Add(i);
					}
					break;
				}
				case MC_QuestDef.E_TARGET_TYPE.PLAYER_FRONT:	// プレイヤー前方
				{
					if(cardInfo[i].bAttack)
					{
						targetAllIdx.Add(i);
					}
					break;
				}
				case MC_QuestDef.E_TARGET_TYPE.PLAYER_BACK:	// プレイヤー後方
				{
					if(!cardInfo[i].bAttack)
					{
						targetAllIdx.Add(i);
					}
					break;
				}
				case MC_QuestDef.E_TARGET_TYPE.PLAYER:		// プレイヤー
				case MC_QuestDef.E_TARGET_TYPE.CHARACTER_ALL:	// キャラクター全体
				{
					targetAllIdx.Add(i);
					break;
				}
				// 対象タイプに加えて、自分にも効果あり
				case MC_QuestDef.E_TARGET_TYPE.MY_MI_LU:
				case MC_QuestDef.E_TARGET_TYPE.MY_ME_KA:
				case MC_QuestDef.E_TARGET_TYPE.MY_RI_LE:
				case MC_QuestDef.E_TARGET_TYPE.MY_RI:
				case MC_QuestDef.E_TARGET_TYPE.MY_LE:
				{
					if(i == listAtkCardId[nAttackCard]
					|| cQuest.isTargetSetId((int)eTarget, cardInfo[i].cL_Card.TYPE))
					{
						targetAllIdx.Add(i);
					}
					break;
				}
				// タイプ検索
				default:
				{
					if(cQuest.isTargetSetId((int)eTarget, cardInfo[i].cL_Card.TYPE))
					{
						targetAllIdx.Add(i);
					}
					break;
				}
			}
		}

		// 全体
		if(eRange == MC_QuestDef.E_TARGET_RANGE.ALL)
		{
			// ALL returns every candidate in slot order.
			retIdx.AddRange(targetAllIdx);
			return retIdx;
		}
		// 範囲指定
		else
		{
			// Other ranges take the first (int)eRange entries of a non-repeating random order. For
			// example, a range worth 2 with five candidates picks two different slots, and fewer
			// candidates give fewer results.
			random = MC_BattleMaster.getNotConflictRandom(targetAllIdx.Count);

			for(int i = 0; i < (int)eRange; i++)
			{
				// 当選数以下になったら終了
				if(random.Count <= i)
				{
					break;
				}
				retIdx.Add(targetAllIdx[random[i]]);
			}
		}

		return retIdx;
	}

	// カードの状態異常を取得
	public List<L_TEMP_CAST_STATUS> getCardCastStatus(int nIdx)
	{
		// Returns the card's live list, so changes by the caller affect the card directly.
		return cardInfo[nIdx].listL_CastStatus;
	}

	// カードのデータを取得（回復時に使用）
	public L_TEMP_DECK getCardData(int nIdx)
	{
		return cardInfo[nIdx].cL_Card;
	}

	// 回復時に各ステータスのリセット
	public void continuePlayer()
	{
		for(int i = 0; i < cardInfo.Count; i++)
		{
			// 未入力の場合はチェックしない
			if(cardInfo[i].cL_Card == null || cardInfo[i].cL_Card.SKILL_ID == 0 || cardInfo[i].cL_Card.SKILL_TRIGGER <= 0)
			{
				continue;
			}

			// 指定した者以外を解除
			MC_BattleMaster.releaseCastStatus(cardInfo[i].listL_CastStatus, MC_QuestDef.E_CAST_STATUS.DEBUFF);
			_updateCastStatus(i);

			// SPを満たし、クールタイムを０に
			cardInfo[i].cL_Card.SKILL_POINT = cardInfo[i].cL_Card.SKILL_TRIGGER;
			cardInfo[i].cL_Card.TEMP_COOL_TIME = 0;
			cardInfo[i].cL_Card.EX_COOL_TIME = 0;

			// ゲージをマックスに
			_updateSkillPoint(i);
			_updateCoolTime(i);
		}
	}

	// カードの攻撃の値を合計して取得
	public int getTotalAtk()
	{
		int nRet = 0;
		foreach(CardInfo card in cardInfo)
		{
			if(card.cL_Card != null)
			{
				// Unlike nTotalAtk, this sum includes the current status effects on each filled
				// slot.
				nRet += MC_BattleMaster.getAttack(card.cL_Card.ATT, card.listL_CastStatus);
			}
		}
		return nRet;
	}
	
	// カードの防御の値を合計して取得
	public int getTotalDef()
	{
		int nRet = 0;
		foreach(CardInfo card in cardInfo)
		{
			if(card.cL_Card != null)
			{
				nRet += MC_BattleMaster.getDefense(card.cL_Card.DEF, card.listL_CastStatus);
			}
		}
		return nRet;
	}

	// 基礎能力値を準備（スキル用）
	public float getBaseParamater(int nIdx, L_TEMP_SKILL cLSkill, int eParam, MC_QuestDef.E_CHARA_TYPE eChara, int nTarget)
	{
		// eParam 0 returns the lower bound and any other value the upper. Only SET_VALUE gives
		// different bounds, while stored values and stats give one number for both.
		float fRet = 0.0f;
		float fMin = 0.0f;
		float fMax = 0.0f;

		CardInfo card = cardInfo[nIdx];
		switch((MC_QuestDef.E_SKILL_PARAM_BASE_TYPE)cLSkill.BASE_PARAMATER)
		{
			// スキルの設定値
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SET_VALUE:
				fMin = cLSkill.VALUE_RANGE_MIN;
				fMax = cLSkill.VALUE_RANGE_MAX;
				break;
			// スキルの威力値
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_VALUE:
				fMin = card.fSkillEffectValue;
				fMax = card.fSkillEffectValue;
				break;
			// ダメージ値
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.DAMAGE:
				fMin = card.nDamageValue;
				fMax = card.nDamageValue;
				break;
			// 防御
			// 攻撃
			// 最大HP
			// 現在HP
			// HPギャップ
			// SP
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.DEF:			
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.ATK:			
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.MAX_HP:		
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.HP:			
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.HP_GAP:		
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_TRIGGER:	
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_POINT:	
			case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_POINT_GAP:
			{
				// For SKILL_TYPE 1 or 11, the stat comes from the acting card. Otherwise it comes
				// from the target: enemies through cEnemy, cards through slot nTarget - 1.
				if(cLSkill.SKILL_TYPE == 1
				|| cLSkill.SKILL_TYPE == 11)
				{
					// 自分のステータスから取得
					fMin = fMax = _getBaseParamater(nIdx, cLSkill);
				}
				else
				{
					// エネミーのステータスから取得
					if(eChara == MC_QuestDef.E_CHARA_TYPE.ENEMY)
					{
						fMin = fMax = cQuest.cEnemy.getBaseParamater(nTarget, cLSkill, 0, eChara, nTarget);
					}
					// カードのステータスから取得
					else
					{
						fMin = fMax = _getBaseParamater(nTarget - 1, cLSkill);
					}
				}
				break;
			}
		}
		fRet = eParam == 0 ? fMin : fMax;

		return fRet;
	}

	// クールタイムの値が０かつ、攻撃をしないでいるカードを抽出
	public int desendingOrderCard_setCard()
	{
		// Returns the first idle slot with no cool time, no FREEZE and no attack flag, or -1 when
		// none qualifies. Empty slots fail the WAIT test first, so their null cL_Card is never
		// read.
		for(int i = 0; i < cardInfo.Count; i++)
		{
			if(cardInfo[i].eCardState == E_CARD_STATE.WAIT
			&& cardInfo[i].cL_Card.TEMP_COOL_TIME <= 0 && cardInfo[i].cL_Card.EX_COOL_TIME <= 0
			&& !MC_BattleMaster.isCastStatus(MC_QuestDef.E_CAST_STATUS.FREEZE, cardInfo[i].listL_CastStatus)
			&& !cardInfo[i].bAttack)
			{
				return i;
			}
		}
		return -1;
	}

	// カードの移動を停止
	public void pauseCardMove()
	{
		// Only stamps the time. Moving cards keep their start time until resumptionCardMove.
		fPauseTime = Time.time;
	}

	// カードの移動を再開
	public void resumptionCardMove()
	{
		// カードが移動していなければ作動しない
		if(fPauseTime == 0.0f)
		{
			return;
		}

		for(int i = 0; i < cardInfo.Count; i++)
		{
			// 移動中
			if(cardInfo[i].eCardState == E_CARD_STATE.MOVE)
			{
				// 経過を考慮して時間を操作
				cardInfo[i].fMoveStartTime += Time.time - fPauseTime;
			}
		}
		fPauseTime = 0.0f;
	}

	// カードを攻撃位置にセットする
	public void onShortTap(GameObject go)
	{
		// カードの情報を取得するために番号を割り出す
		int nId = int.Parse(System.Text.RegularExpressions.Regex.Replace(go.transform.parent.name, @"[^0-9]",string.Empty));

		// The tap is ignored unless the card is idle, the battle is in its card-set phase, no cool
		// time remains, the card is not frozen and it is not already placed. cBattle then receives
		// the slot.
		if(cardInfo[nId].eCardState != E_CARD_STATE.WAIT || !cQuest.cBattle.isCardSetPhase()
		|| 0 < cardInfo[nId].cL_Card.TEMP_COOL_TIME || 0 < cardInfo[nId].cL_Card.EX_COOL_TIME
		|| MC_BattleMaster.isCastStatus(MC_QuestDef.E_CAST_STATUS.FREEZE, cardInfo[nId].listL_CastStatus)
		|| cardInfo[nId].bAttack)
		{
			return;
		}

		cQuest.cBattle.setCardIdx(nId);
	}

	// カードの情報を見る
	public void onLongTap(GameObject go)
	{
		// カードの情報を取得するために番号を割り出す
		int nId = int.Parse(System.Text.RegularExpressions.Regex.Replace(go.transform.parent.name, @"[^0-9]",string.Empty));

		// Details open only for an idle card during the card-set phase and while no other window
		// is shown.
		if(cardInfo[nId].eCardState != E_CARD_STATE.WAIT || !cQuest.cBattle.isCardSetPhase())
		{
			return;
		}

		// ウィンドウが表示中だったら無効
		if(Singleton<MC_WindowMng>.getInstance.isDrawWindow())
		{
			return;
		}

		// フォーマット
		int nAtk = MC_BattleMaster.getAttack(cardInfo[nId].cL_Card.ATT, cardInfo[nId].listL_CastStatus);
		// The change versus base is shown with a sign. For example, 1200 against 1000 shows
		// (+200), -100 shows (-100), and no change shows nothing.
		int nChange = nAtk - cardInfo[nId].cL_Card.ATT;
		string strAtkChange = string.Format("({0}{1})", nChange < 0 ? string.Empty : "+", nChange);
		if(nChange == 0)
		{
			strAtkChange = string.Empty;
		}

		int nDef = MC_BattleMaster.getDefense(cardInfo[nId].cL_Card.DEF, cardInfo[nId].listL_CastStatus);
		nChange = nDef - cardInfo[nId].cL_Card.DEF;
		string strDefChange = string.Format("({0}{1})", nChange < 0 ? string.Empty : "+", nChange);
		if(nChange == 0)
		{
			strDefChange = string.Empty;
		}

		string strSkillName = string.Empty;
		string strSkillExp = string.Empty;
		// Skill text comes from the first skill, and only for cards with a skill and a positive
		// trigger.
		if(0 < cardInfo[nId].cL_Card.SKILL_ID && 0 < cardInfo[nId].cL_Card.SKILL_TRIGGER)
		{
			strSkillName = cardInfo[nId].clistL_Skill[0].SKILL_NAME;
			strSkillExp = cardInfo[nId].clistL_Skill[0].SKILL_EXPLAIN;
		}

		Dictionary<string, string> dicText = new Dictionary<string, string>{
			{MC_WindowMng.KEY_TITLE,	cardInfo[nId].cL_Card.CARD_NAME},
			{MC_WindowMng.KEY_MESSAGE,	Singleton<MC_CommonText>.getInstance.Get("Battle_CardDetail",
				nAtk.ToString(), strAtkChange,nDef.ToString(), strDefChange, cardInfo[nId].cL_Card.HP.ToString(), (cardInfo[nId].cL_Card.TEMP_COOL_TIME + cardInfo[nId].cL_Card.EX_COOL_TIME).ToString(),
				cardInfo[nId].cL_Card.SKILL_POINT.ToString(), cardInfo[nId].cL_Card.SKILL_TRIGGER.ToString(), strSkillName, strSkillExp)},
			{MC_WindowMng.KEY_C_BTN,	"閉じる"},
		};
		Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_CardDetail"
			, dicText, MC_WindowMng.E_BTN_TYPE.ONE, 0.0f, null, null, onCardDetail, null);

		// The battle countdown is paused while the detail window is open.
		cQuest.cBattleCountDown.pause();
	}

	// カード詳細を閉じる
	public void onCardDetail(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
	{
		// The window is closed only when the button type reported is THREE.
		if(eBtnType == MC_WindowMng.E_BTN_TYPE.THREE)
		{
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
		}
	}
	#endregion
}
