/*
 * Manages the quest's enemies on two levels: map groups that walk the tile grid, and the battle
 * enemies inside each group that attack, use skills, take damage, carry status effects and die
 * during an encounter. Callers keep the group ID that addEnemy returns, and each method turns it
 * into a position in listEnemy through listEntry, which is kept parallel to it. A battle runs in
 * this order: addEnemy_battle for each member, setParent to place and wire them, drawBattleEnemy
 * to show them and fix the active group, then each turn setAttackEnemy to start the attack chain,
 * updateBattle every frame to animate and advance it, and finally turnEndPhase and goNextTurn.
 * Effects are launched through the quest's battle effect system with _charaAction as the callback,
 * and nActCount counts effects still in flight so frame updates wait for them. HP, cooldown, skill
 * points and map position are written straight onto the shared enemy records.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// クエストのエネミー管理クラス
/// </summary>
public class MC_QuestEnemy
{
    /// <summary>
    /// Owning quest component, looked up by init; every battle, effect and text call goes through
    /// it, so init must run before any other method here.
    /// </summary>
    Quest cQuest;

    // エネミー管理情報
    private class Enemy
    {
        /// <summary>
        /// Group ID handed out by _createId; its position in listEntry equals the group's position
        /// in listEnemy.
        /// </summary>
        public int nId;
        /// <summary>
        /// WAIT or MOVE; update only animates groups in MOVE, and movePattern is what switches a
        /// group to MOVE.
        /// </summary>
        public E_STATE eState;
        public GameObject goQuestEnemy;
        /// <summary>
        /// Current tile, and the source of the world position in setPos; update writes it back into
        /// cL_TempEnemy.POINT_X/POINT_Y after each step so a later addEnemy resumes from it.
        /// </summary>
        public Vector3 vecTilePos;        //タイルグリッドの座標
        /// <summary>
        /// Destination tile chosen by movePattern, copied into vecTilePos when the move animation
        /// reaches its end.
        /// </summary>
        public Vector3 vecTileNextPos;    //タイルグリッドの次の座標
        public Vector3 vecWorldPos;       //ワールド座標

        /// <summary>
        /// Time.time when the current move began; update divides the elapsed time by fSpd_CharaMove
        /// to get the 0..1 progress.
        /// </summary>
        public float fAnimStartTime;
        /// <summary>
        /// Direction of the current step; update uses it to pick the shape of the hop arc.
        /// </summary>
        public MC_QuestDef.E_MOVE_DIR eMove;
        /// <summary>
        /// World-space start and end of the hop, already shifted by the same offsets setPos uses so
        /// the sprite doesn't jump at either end.
        /// </summary>
        public Vector3 vecMoveStartPos;
        public Vector3 vecMoveEndPos;

        /// <summary>
        /// Number of turns in the move pattern; MOVE_PATTERN_INDEX wraps back to 0 when it reaches
        /// this value.
        /// </summary>
        public int nMoveTurnMax;          //行動パターンの最大ターン

        /// <summary>
        /// Shared map-enemy record; MOVE_PATTERN, MOVE_PATTERN_INDEX and POINT_X/Y are read and
        /// written on it directly.
        /// </summary>
        public L_TEMP_ENEMY cL_TempEnemy;
        public int nDBIdx;
        /// <summary>
        /// Members of this group in battle; each member's nIdx equals its position in this list.
        /// </summary>
        public List<BattleEnemy> listBattleEnemy;
        /// <summary>
        /// Set to 3 by addEnemy; the battle code here counts members from listBattleEnemy instead.
        /// </summary>
        public int nEnemyCount;           //エネミーの数
    }

    /// <summary>
    /// 戦闘開始時のエネミー座標
    /// </summary>
    private float[] BATTLE_POS_X = new float[]{ 0, -1, -1.7f};     //x座標
    /// <summary>
    /// X positions per group size (index = member count - 1) and this shared Y give the battle slot
    /// of the first member; OFFSET_POS and ENTRY_ORDER below supply the spacing and slot order used
    /// by setParent.
    /// </summary>
    private float BATTLE_POS_Y = 2.8f;                              //y座標

    /// <summary>
    /// 戦闘時エネミー座標オフセット
    /// </summary>
    private Vector3[] OFFSET_POS = new Vector3[]
    {
        Vector3.zero,
        new Vector3(2f, 0.1f, 0),
        new Vector3(1.7f, 0.1f, 0)
    };

    /// <summary>
    /// 戦闘時エネミー表示順指定
    /// </summary>
    private int[][] ENTRY_ORDER = new int[][]
    {
        new int[1],
        new int[]{ 0, 1 },
        new int[]{ 0, 1, 2 }
    };

    // エネミー行動ルート変換テーブル
    private MC_QuestDef.E_MOVE_DIR[] MOVE_DIR = new MC_QuestDef.E_MOVE_DIR[]
    {
        MC_QuestDef.E_MOVE_DIR.DEAD_END,    //なし
        MC_QuestDef.E_MOVE_DIR.L_DOWN,      //左下
        MC_QuestDef.E_MOVE_DIR.DEAD_END,    //上
        MC_QuestDef.E_MOVE_DIR.R_DOWN,      //右下
        MC_QuestDef.E_MOVE_DIR.DEAD_END,    //左
        MC_QuestDef.E_MOVE_DIR.DEAD_END,    //
        MC_QuestDef.E_MOVE_DIR.DEAD_END,    //右
        MC_QuestDef.E_MOVE_DIR.L_UP,        //左上
        MC_QuestDef.E_MOVE_DIR.DEAD_END,    //下
        MC_QuestDef.E_MOVE_DIR.R_UP,        //右上
    };

    // バトル中のエネミー管理情報
    private class BattleEnemy
    {
        /// <summary>
        /// Position in the group's listBattleEnemy, and also the number in the object name
        /// "BattleEnemy_n" that the tap handlers parse back.
        /// </summary>
        public int nIdx;                                //IDX
        /// <summary>
        /// Slot order from ENTRY_ORDER; setParent multiplies it by the spacing, and getEnemyTarget
        /// prefers the highest value.
        /// </summary>
        public int nOrderId;                            //表示順
        public GameObject goBattleEnemy;
        /// <summary>
        /// Icon shown when the cooldown has run out (nCoolTime 0); goCoolTime shows the remaining
        /// turns otherwise, and the two are always toggled as a pair.
        /// </summary>
        public GameObject goAngry;
        public GameObject goCoolTime;
        public GameObject goHPBar;
        /// <summary>
        /// Parent of the status icons; it carries a GridLayoutGroup, so the child order decides
        /// where each icon appears.
        /// </summary>
        public GameObject goCastStatus;

        public E_BATTLE_STATE eBattleState;     // バトル時の状態
        /// <summary>
        /// Only read when NORMAL_ATK_BODY_BLOW is set; otherwise ATTACK forces BACK as soon as the
        /// effects finish.
        /// </summary>
        public E_BATTLE_MOVE_TYPE eMoveType;    // バトル時の移動状態

        /// <summary>
        /// Offsets relative to the wait position during an attack (start is zero, end is the target
        /// point minus vecPosWait); during death they are reset and reused as the arc points.
        /// </summary>
        public Vector3 vecPos;                  // 現在地
        public Vector3 vecPosSt;                // 始点
        public Vector3 vecPosEd;                // 終点
        /// <summary>
        /// Absolute slot position set by setParent; attack targets are measured from it.
        /// </summary>
        public Vector3 vecPosWait;              // 待機
        public float fMoveStartTime;            // アニメーション着手時刻

        /// <summary>
        /// Card position numbers the enemy aims at: normal attacks store them already +1, skills
        /// store raw indices and add 1 when they are used.
        /// </summary>
        public List<int> nAtkPoint;             // 攻撃方向

        public int nDBIdx;                      // エネミーのDBマスターデータのインデックス
        /// <summary>
        /// Set by goNextTurn when SKILL_POINT reaches SKILL_TRIGGER; while it is true,
        /// _setAttackEnemy runs clistL_Skill instead of a normal attack.
        /// </summary>
        public bool bUseSkill;                  // スキル使用フラグ
        /// <summary>
        /// Index into clistL_Skill of the skill being run; updateBattle moves it forward and resets
        /// it to 0 after the last one.
        /// </summary>
        public int nUsedSkill;                  // スキル使用インデックス
        /// <summary>
        /// Number of times the current skill has already repeated this turn; while it is non-zero
        /// _useSkill keeps the earlier card targets.
        /// </summary>
        public int nFrequencyCount;             // スキル使用カウント
        /// <summary>
        /// Card position (attacker index + 1) that a COUNTER status will strike back at.
        /// </summary>
        public int nCounterIdx;                 // プレイヤーの攻撃順
        public L_TEMP_ENEMY_DETAIL cL_TempEnemyDetail;
        public List<L_TEMP_ENEMY_DROP> cL_TempEnemyDrop;    // ドロップ品
        /// <summary>
        /// This enemy's skills, sorted by SKILL_ORDER starting from 1 in addEnemy_battle.
        /// </summary>
        public List<L_TEMP_SKILL> clistL_Skill;             // スキルデータ
        public List<L_TEMP_CAST_STATUS> listL_CastStatus;   // 状態異常リスト
        /// <summary>
        /// One icon entry per status type, with nStock counting how many active statuses of that
        /// type share the icon.
        /// </summary>
        public List<MC_BattleMaster.CastInfo> listCastStatusIcon;    // 状態異常アイコンリスト

        public float fBaseParamMin;             // スキール効果の基礎データ（最小）
        public float fBaseParamMax;             // スキール効果の基礎データ（最大）

        /// <summary>
        /// Result of the last skill or hit: the damage dealt, the value applied, or what
        /// _addCastStatus returned; the SKILL_VALUE base type feeds it into the next skill.
        /// </summary>
        public float fSkillEffectValue;         // スキール効果
        /// <summary>
        /// Last damage passed to damageEnemy, recorded before any debug zeroing; read by the DAMAGE
        /// base type.
        /// </summary>
        public int nDamageValue;                // 受けたダメージ

        /// <summary>
        /// Turns left before the next attack: COOL_TIME - TEMP_COOL_TIME; any value above 0 makes
        /// _setAttackEnemy skip this enemy.
        /// </summary>
        public int nCoolTime;                   // あと○ターン
        /// <summary>
        /// Set when the enemy finishes a normal attack or its skill run; goNextTurn only resets
        /// cooldown and adds skill points when it is set.
        /// </summary>
        public bool bAttacked;                  // 攻撃したかどうか

    }

    // エネミーの戦闘移動タイプ
    public enum E_BATTLE_MOVE_TYPE
    {
        GO = 0,     // 前へ
        BACK,       // 後ろへ
    }

    // エネミーの戦闘状態
    public enum E_BATTLE_STATE
    {
        WAIT = 0,       //!< 待機
        SKILL,          //!< スキル使用中
        ATTACK,         //!< 攻撃中
        COUNTER_WAIT,   //!< カウンター待機中
        COUNTER,        //!< カウンター攻撃中
        DEAD,           //!< 死亡
    }

    // エネミーの状態
    public enum E_STATE
    {
        WAIT = 0,       //!< 待機
        MOVE,           //!< 移動中
    }

    // エネミーリスト
    private List<Enemy> listEnemy;
    /// <summary>
    /// Group IDs in the same order as listEnemy, so listEntry.IndexOf(id) is the list position;
    /// IndexOf gives -1 for an unknown ID.
    /// </summary>
    private List<int> listEntry;  // エントリーリスト
    /// <summary>
    /// Released IDs waiting for reuse; IDs in listEntry and listEnpty together always cover
    /// 1..highest, which keeps listEntry.Count + 1 fresh when this list is empty.
    /// </summary>
    private List<int> listEnpty;  // 空きリスト

    /// <summary>
    /// Group position (not ID) of the group now in battle, set by drawBattleEnemy; the private
    /// helpers, heal and cooldown methods index members through it.
    /// </summary>
    private int nBattleGroupIdx;    // バトルエネミー使用リストのIDX（現在戦闘中のエネミー集団）

    /// <summary>
    /// Position of the member whose attack is running; the chain moves it forward one member at a
    /// time, and the ACTIVE target type returns it.
    /// </summary>
    private int nAttackEnemy;       // 攻撃中のエネミー
    /// <summary>
    /// Number of cards the player set this turn; normal attacks pick a random entry among the first
    /// this many of listAtkCardId.
    /// </summary>
    private int nCardCount;         // 攻撃中の総カード指定枚数
    /// <summary>
    /// True from setAttackEnemy until the chain passes the last member, the player dies, or no
    /// living enemy remains; read through isEnemyAttack.
    /// </summary>
    private bool bEnemyAttack;      // エネミー攻撃中フラグ
    /// <summary>
    /// Effects launched but not yet resolved: every create that passes _charaAction adds one and
    /// _charaAction takes one off; updateBattle waits for 0 before moving on.
    /// </summary>
    private int nActCount;          // 行動しているエフェクトたちのカウント
    /// <summary>
    /// Member position the player tapped, or -1 to let getEnemyTarget and getTargetEenmyIdx choose.
    /// </summary>
    private int nTargetEnemy;       // ターゲットにしたエネミー（マイナスはランダム選出）
    private GameObject goTarget;    // ターゲットアイコン

    /// <summary>
    /// Seconds per map step, set by switchSpeed; update divides by it, so it has to be set before
    /// any move.
    /// </summary>
    private float fSpd_CharaMove;   // キャラクター移動速度

    /// <summary>
    /// When true, normal attacks move the sprite to the target instead of launching the
    /// "EnemyNormal" effect, and ATTACK waits for eMoveType BACK before ending.
    /// </summary>
    private bool NORMAL_ATK_BODY_BLOW; // 通常攻撃押し出し演出
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MC_QuestEnemy()
    {
        // All three lists start empty; IDs begin at 1 because _createId uses Count + 1.
        listEnemy = new List<Enemy>();
        listEntry = new List<int>();
        listEnpty = new List<int>();
    }

    /// <summary>
    /// デストラクタ
    /// </summary>
    ~MC_QuestEnemy()
    {
        listEnemy = null;
        listEntry = null;
        listEnpty = null;
    }
    
    /// <summary>
    /// エントリー
    /// </summary>
    private int _createId()
    {
        int nId;
        // Example: add, add, add gives IDs 1, 2, 3; removing 2 leaves listEntry [1, 3] and
        // listEnpty [2]; the next add reuses 2 and gives listEntry [1, 3, 2].
        if( listEnpty.Count == 0 )
        {
            nId = listEntry.Count + 1;    // 空きリストが無い
        }
        else
        {
            // 空いてるIDを再利用
            nId = listEnpty[0];
            listEnpty.RemoveAt(0);
        }
        // Appended at the end, the same place addEnemy appends the new Enemy, so both lists keep
        // matching positions.
        listEntry.Add( nId );
        return nId;
    }

    /// <summary>
    /// エントリー解除
    /// </summary>
    private void _removeId( int nId )
    {
        // Only the ID lists change here; deleteEnemy takes the matching index before calling this,
        // because IndexOf would return -1 afterwards.
        listEntry.Remove( nId );
        listEnpty.Add( nId );
    }
    
    /// <summary>
    /// 攻撃中エネミー設定
    /// </summary>
    public void _setAttackEnemy( int nId, int nAttackDestination )
    {
        int i;
        // Chain step: finds the next member from nAttackEnemy that can act, starts its skill or
        // normal attack, and leaves updateBattle or damageEnemy to call back here for the next
        // member when it finishes.
        int nIdx = listEntry.IndexOf( nId );
        // 先に生きてるエネミーを探す
        i = nAttackEnemy;
        for (; i < listEnemy[nIdx].listBattleEnemy.Count; i++)
        {
            if (0 < listEnemy[nIdx].listBattleEnemy[i].cL_TempEnemyDetail.HP || MC_BattleMaster.isCastStatus(MC_QuestDef.E_CAST_STATUS.FREEZE, listEnemy[nIdx].listBattleEnemy[i].listL_CastStatus))
            {
                nAttackEnemy = i;
                break;
            }
        }
        // No living or frozen member remains from here on, so the chain ends.
        if (i == listEnemy[nIdx].listBattleEnemy.Count)
        {
            bEnemyAttack = false;
            return;
        }

        // エネミーのターン待ちだったらやめる
        if( 0 < listEnemy[nIdx].listBattleEnemy[nAttackEnemy].nCoolTime || MC_BattleMaster.isCastStatus(MC_QuestDef.E_CAST_STATUS.FREEZE, listEnemy[nIdx].listBattleEnemy[nAttackEnemy].listL_CastStatus))
        {
            nAttackEnemy++;
            // 攻撃終了
            if (listEnemy[nIdx].listBattleEnemy.Count <= nAttackEnemy || !cQuest.isAlivePlayer())
            {
                bEnemyAttack = false;
            }
            // 次の攻撃へ
            else
            {
                _setAttackEnemy(nId, nAttackEnemy);
            }
            return;
        }
        
        BattleEnemy cE = listEnemy[nIdx].listBattleEnemy[nAttackEnemy];
        if (cE.bUseSkill)
        {
            // スキル使用中
            if (cE.nUsedSkill == 0 && cE.nFrequencyCount == 0)
            {
                cQuest.cFryMess.create(cE.clistL_Skill[0].SKILL_NAME, new Vector3(0, -0.8f, 0),
                MC_QuestFryMess.E_DRAW_PATTERN.NORMAL, 2.0f, 50, 0.0f, MC_QuestFryMess.E_FONT_COLOR.NORMAL, 0f);
            }
            cE.eBattleState = E_BATTLE_STATE.SKILL;
            // Starts the timer for the minimum duration updateBattle waits in SKILL before it
            // advances.
            cE.fMoveStartTime = Time.time;
            _useSkill( nAttackEnemy, cE.clistL_Skill[cE.nUsedSkill] );
        }
        else
        {
            // アニメーション設定
            cE.eBattleState = E_BATTLE_STATE.ATTACK;
            cE.fMoveStartTime = Time.time;
            cE.nAtkPoint.Clear();
            // Example: with nCardCount 3 the target is listAtkCardId at a random index 0..2, plus
            // 1 to make a card position; with no cards set, position 0 is used.
            if (0 < nCardCount)
            {
                cE.nAtkPoint.Add(cQuest.cBattle.listAtkCardId[MC_BattleMaster.getRandom(0, nCardCount - 1)] + 1);
            }
            else
            {
                cE.nAtkPoint.Add(0);
            }
            cE.vecPosSt = Vector3.zero;
            // Stored relative to the wait slot so updateBattle can move the sprite's child from
            // zero toward the target.
            cE.vecPosEd = cQuest.getEnemyAttackPoint(cE.nAtkPoint[0]) - cE.vecPosWait;

            // Counted before the effect is created; _charaAction takes it off again when the
            // effect lands.
            nActCount++;
            if (!NORMAL_ATK_BODY_BLOW)
            {
                cQuest.cBattleEffect.create("EnemyNormal", cE.goBattleEnemy.transform.FindChild("PositionSizeChange").position, cQuest.getEnemyAttackPoint(cE.nAtkPoint[0]), nAttackEnemy, MC_QuestDef.E_CHARA_TYPE.CARD, cE.nAtkPoint[0], null, false, true, _charaAction, cQuest.getEnemyAttack_toPlayerObj(cE.nAtkPoint[0]));
            }
        }
    }

    /// <summary>
    /// 反撃エネミー
    /// </summary>
    private void _counterEnemy( int nIdx, int nAtkIdx, L_TEMP_CAST_STATUS cLCastStatus )
    {
        // Strikes back at the card at position nAtkIdx with the skill named by the COUNTER status;
        // _charaAction gets bCounter = true so the damage cannot start another counter.
        listEnemy[nBattleGroupIdx].listBattleEnemy[nIdx].eBattleState = E_BATTLE_STATE.COUNTER;

        // スキルデータ取得
        Vector3 vecPos = listEnemy[nBattleGroupIdx].listBattleEnemy[nIdx].goBattleEnemy.transform.FindChild("PositionSizeChange").position;
        GameObject goTarget = cQuest.getEnemyAttack_toPlayerObj(nAtkIdx);
        L_TEMP_SKILL cSkill = cQuest.getTempSkill(cLCastStatus.SKILL_GROWTH_ID, cLCastStatus.SKILL_LV);

        // Counted here and taken off in _charaAction; the COUNTER state in updateBattle waits for
        // this to reach 0.
        nActCount++;
        cQuest.cBattleEffect.create("EnemyNormal", vecPos, cQuest.getEnemyAttackPoint(nAtkIdx), nIdx, MC_QuestDef.E_CHARA_TYPE.CARD, nAtkIdx, cSkill, true, true, _charaAction, goTarget);
    }

    /// <summary>
    /// スキル使用
    /// </summary>
    private void _useSkill( int nUseEnemyIdx, L_TEMP_SKILL cSkill )
    {
        // ターゲット取得
        Vector3 vecPos;
        BattleEnemy cEnemy;
        GameObject goObj;
        List<int> listTarget_enemy = new List<int>();
        List<int> listTarget;
        var queryTarget = new Dictionary<string, object>(){
            { "TARGET_SET_ID", cSkill.TARGET_SET_ID}
        };

        // Target set rows for the skill; each row adds enemy targets, card targets or both,
        // depending on its TARGET_ID.
        List<M_TARGET_SET> listTargetSet = Singleton<MC_LocalData>.getInstance.loadData<M_TARGET_SET>(queryTarget, MC_LocalData.E_CONDITION.AND);

        cEnemy = listEnemy[nBattleGroupIdx].listBattleEnemy[nUseEnemyIdx];

        // ターゲットして複数回行動する場合、ターゲット変更を行わない
        if (0 == cEnemy.nFrequencyCount)
        {
            // ターゲット設定
            cEnemy.nAtkPoint.Clear();

            for (int i = 0; i < listTargetSet.Count; i++)
            {
                // 敵味方乱舞
                if (50 == listTargetSet[i].TARGET_ID)
                {
                    // エネミー
                    listTarget = cQuest.getTargetEnemy((MC_QuestDef.E_TARGET_TYPE)listTargetSet[i].TARGET_ID, (MC_QuestDef.E_TARGET_RANGE)cSkill.TARGET_AMOUNT_TYPE, MC_QuestDef.E_TARGET_SEARCH_TYPE.RANDOM);
                    listTarget_enemy.AddRange(listTarget);

                    // プレイヤー
                    listTarget = cQuest.getTargetPlayer((MC_QuestDef.E_TARGET_TYPE)listTargetSet[i].TARGET_ID, (MC_QuestDef.E_TARGET_RANGE)cSkill.TARGET_AMOUNT_TYPE);
                    cEnemy.nAtkPoint.AddRange(listTarget);
                }
                // それ以外（エネミー）ターゲット
                else if (60 == listTargetSet[i].TARGET_ID)
                {
                    listTarget = cQuest.getTargetEnemy((MC_QuestDef.E_TARGET_TYPE)listTargetSet[i].TARGET_ID, (MC_QuestDef.E_TARGET_RANGE)cSkill.TARGET_AMOUNT_TYPE, MC_QuestDef.E_TARGET_SEARCH_TYPE.RANDOM);
                    listTarget_enemy.AddRange(listTarget);
                }
                // カードターゲット
                else
                {
                    listTarget = cQuest.getTargetPlayer((MC_QuestDef.E_TARGET_TYPE)listTargetSet[i].TARGET_ID, (MC_QuestDef.E_TARGET_RANGE)cSkill.TARGET_AMOUNT_TYPE);
                    cEnemy.nAtkPoint.AddRange(listTarget);
                }
            }
        }
        vecPos = cEnemy.goBattleEnemy.transform.FindChild("PositionSizeChange").position;

        // プレイヤーへのスキル
        for (int j = 0; j < cEnemy.nAtkPoint.Count; j++)
        {
            nActCount++;
            goObj = null;
            // Only damaging skill types pass the card object to the effect.
            if (cSkill.SKILL_TYPE == (int)MC_QuestDef.E_SKILL.ATK || 
                cSkill.SKILL_TYPE == (int)MC_QuestDef.E_SKILL.REPEAT_ATTACK)
            {
                goObj = cQuest.getEnemyAttack_toPlayerObj(cEnemy.nAtkPoint[j]+1);
            }
            
            cQuest.cBattleEffect.create(cSkill.EFFECT_ID, vecPos, cQuest.getEnemyAttackPoint(cEnemy.nAtkPoint[j] + 1), nUseEnemyIdx, MC_QuestDef.E_CHARA_TYPE.CARD, cEnemy.nAtkPoint[j] + 1, cSkill, false, (j < 2), _charaAction, goObj);
        }
        
        // エネミーへのスキル
        for (int j = 0; j < listTarget_enemy.Count; j++)
        {
            nActCount++;
            goObj = null;
            if (cSkill.SKILL_TYPE == (int)MC_QuestDef.E_SKILL.ATK)
            {
                goObj = cQuest.getTarget_BattleEnemyObj(listTarget_enemy[j]);
            }
            
            cQuest.cBattleEffect.create(cSkill.EFFECT_ID, vecPos, cQuest.cEnemy.getWorldPos(cQuest.cBattle.nEncounterEnemyId, listTarget_enemy[j]), nUseEnemyIdx, MC_QuestDef.E_CHARA_TYPE.ENEMY, listTarget_enemy[j], cSkill, false, (j < 2), _charaAction, goObj);
        }        
    }

    /// <summary>
    /// キャラクターアクション
    /// </summary>
    private void _charaAction(int nCharaIdx, MC_QuestDef.E_CHARA_TYPE eTarget, int nTarget, L_TEMP_SKILL cLSkill = null, bool bCounter = false)
    {
        // Callback run when an effect lands: resolves a normal attack (no skill), a counter
        // (bCounter) or a skill type, stores the result in fSkillEffectValue, and finally takes
        // one off nActCount.
        float fValue;
        BattleEnemy cBEnemy = listEnemy[nBattleGroupIdx].listBattleEnemy[nCharaIdx];

        // ---通常攻撃---
        if (null == cLSkill)
        {
            // Status effects on the attacker can make the hit miss; a miss only shows the MISS
            // text at the target point.
            if (MC_BattleMaster.isHitAttack(cBEnemy.listL_CastStatus))
            {
                // Attack power is ATT adjusted by the attacker's status effects; defence applies
                // (0 = don't ignore) and counters are allowed.
                _attackHit_normal(nCharaIdx, eTarget, nTarget, MC_BattleMaster.getAttack(cBEnemy.cL_TempEnemyDetail.ATT, cBEnemy.listL_CastStatus), 0, true);
            }
            else
            {
                cQuest.cFryMess.create(MC_QuestDef.FRY_MESS_MISS, cQuest.getEnemyAttackPoint(nTarget),
                    MC_QuestFryMess.E_DRAW_PATTERN.RANDOM_MOVE, 0.5f, 32, 0.5f, MC_QuestFryMess.E_FONT_COLOR.NORMAL, 0.0f);
            }
        }
        // ---カウンター攻撃---
        else if (bCounter)
        {
            // 固定する基礎値を取得
            cBEnemy.fBaseParamMin = getBaseParamater(nCharaIdx, cLSkill, 0, MC_QuestDef.E_CHARA_TYPE.ENEMY, nTarget);
            cBEnemy.fBaseParamMax = getBaseParamater(nCharaIdx, cLSkill, 1, MC_QuestDef.E_CHARA_TYPE.ENEMY, nTarget);

            // スキルの強さをその基礎値から算出
            cBEnemy.fSkillEffectValue = fValue = MC_BattleMaster.getRandom((int)cBEnemy.fBaseParamMin, (int)cBEnemy.fBaseParamMax) * cLSkill.UPPER_VALUE;
            if (1 == cLSkill.IS_PERCENTAGE)
            {
                fValue *= MC_BattleMaster.getRandom(cLSkill.VALUE_RANGE_MIN, cLSkill.VALUE_RANGE_MAX) / 100f;
            }

            if (cLSkill.IS_FIXED_VALUE == 0)
            {
                cBEnemy.fSkillEffectValue = _attackHit_normal(nCharaIdx, eTarget, nTarget, MC_BattleMaster.getAttack((int)fValue, cBEnemy.listL_CastStatus), cLSkill.IS_IGNORE_DEFENCE, false);
            }
            else
            {
                cBEnemy.fSkillEffectValue = _attackHit_fixing(nCharaIdx, eTarget, nTarget, (int)fValue, cLSkill.IS_IGNORE_DEFENCE, false);
            }
        }
        else
        {
            // 固定する基礎値を取得
            cBEnemy.fBaseParamMin = getBaseParamater( nCharaIdx, cLSkill, 0, eTarget, nTarget );
            cBEnemy.fBaseParamMax = getBaseParamater( nCharaIdx, cLSkill, 1, eTarget, nTarget );

            // スキルの強さをその基礎値から算出
            fValue = MC_BattleMaster.getRandom((int)cBEnemy.fBaseParamMin, (int)cBEnemy.fBaseParamMax) * cLSkill.UPPER_VALUE;
            // Stored before the switch so the status branch below can pass it to addCastStatus as
            // the current effect value.
            cBEnemy.fSkillEffectValue = fValue;

            // 発動
            switch ((MC_QuestDef.E_SKILL)cLSkill.SKILL_TYPE)
            {
                // 攻撃
                case MC_QuestDef.E_SKILL.ATK:
                case MC_QuestDef.E_SKILL.REPEAT_ATTACK:
                    {
                        // 乱数処理
                        if (1 == cLSkill.IS_PERCENTAGE)
                        {
                            fValue *= MC_BattleMaster.getRandom(cLSkill.VALUE_RANGE_MIN, cLSkill.VALUE_RANGE_MAX) / 100f;
                        }

                        // IS_FIXED_VALUE 0 runs the normal damage formula on the rolled value;
                        // otherwise the fixed-damage path uses VALUE_RANGE_MAX as the damage.
                        if (cLSkill.IS_FIXED_VALUE == 0)
                        {
                            cBEnemy.fSkillEffectValue = _attackHit_normal(nCharaIdx, eTarget, nTarget, MC_BattleMaster.getAttack((int)fValue, cBEnemy.listL_CastStatus), cLSkill.IS_IGNORE_DEFENCE, false);
                        }
                        else
                        {
                            cBEnemy.fSkillEffectValue = _attackHit_fixing(nCharaIdx, eTarget, nTarget, (int)cLSkill.VALUE_RANGE_MAX, cLSkill.IS_IGNORE_DEFENCE, false);
                        }
                    }
                    break;
                // 回復
                case MC_QuestDef.E_SKILL.HEAL:
                    {
                        // 乱数処理
                        if (1 == cLSkill.IS_PERCENTAGE)
                        {
                            fValue *= MC_BattleMaster.getRandom(cLSkill.VALUE_RANGE_MIN, cLSkill.VALUE_RANGE_MAX) / 100f;
                        }

                        // HP処理
                        heal_Enemy(nTarget, (int)fValue);
                    }
                    break;
                // クールタイム＋
                case MC_QuestDef.E_SKILL.PLUS_COOLTIME:
                    {
                        cBEnemy.fSkillEffectValue = fValue;

                        // プレイヤーかエネミーかで処理を分ける
                        if (MC_QuestDef.E_CHARA_TYPE.ENEMY == eTarget)
                        {
                            // The value is truncated to int; cooldown gains go to the enemy's
                            // TEMP_COOL_TIME or to the card through the deck.
                            plusCoolTime_Enemy(nTarget, (int)fValue);
                        }
                        else
                        {
                            cQuest.cQuestDeck.plusCoolTime_Card(nTarget, (int)fValue);
                        }
                    }
                    break;
                // クールタイム－
                case MC_QuestDef.E_SKILL.MINUS_COOLTIME:
                    {
                        cBEnemy.fSkillEffectValue = fValue;

                        // プレイヤーかエネミーかで処理を分ける
                        if (MC_QuestDef.E_CHARA_TYPE.ENEMY == eTarget)
                        {
                            // Reduction reuses the plus method with the value negated; for enemies
                            // a negative value shortens the wait.
                            plusCoolTime_Enemy(nTarget, (int)-fValue);
                        }
                        else
                        {
                            cQuest.cQuestDeck.plusCoolTime_Card(nTarget, (int)-fValue);
                        }
                    }
                    break;
                // スキルポイント＋
                case MC_QuestDef.E_SKILL.PLUS_SKILLPOINT:
                    {
                        cBEnemy.fSkillEffectValue = fValue;

                        // プレイヤーかエネミーかで処理を分ける
                        if (MC_QuestDef.E_CHARA_TYPE.ENEMY == eTarget)
                        {
                            plusSkillPoint_Enemy(nTarget, (int)fValue);
                        }
                        else
                        {
                            cQuest.cQuestDeck.plusSkillPoint_Card(nTarget, (int)fValue);
                        }
                    }
                    break;
                // スキルポイント－
                case MC_QuestDef.E_SKILL.MINUS_SKILLPOINT:
                    {
                        cBEnemy.fSkillEffectValue = fValue;

                        // プレイヤーかエネミーかで処理を分ける
                        if (MC_QuestDef.E_CHARA_TYPE.ENEMY == eTarget)
                        {
                            // Skill point reduction likewise negates the value;
                            // plusSkillPoint_Enemy doesn't clamp, so SKILL_POINT can go below 0.
                            plusSkillPoint_Enemy(nTarget, (int)-fValue);
                        }
                        else
                        {
                            cQuest.cQuestDeck.plusSkillPoint_Card(nTarget, (int)-fValue);
                        }
                    }
                    break;
                // バフ
                case MC_QuestDef.E_SKILL.BUFF:
                // デバフ
                case MC_QuestDef.E_SKILL.DEBUFF:
                // カウンター攻撃
                case MC_QuestDef.E_SKILL.COUNTER_ATTACK:
                // 毒
                case MC_QuestDef.E_SKILL.POISON:
                // 猛毒
                case MC_QuestDef.E_SKILL.DEADLY_POISON:
                // 凍結
                case MC_QuestDef.E_SKILL.FREEZE:
                // 暗闇
                case MC_QuestDef.E_SKILL.DARKNESS:
                    {
                        // Status skills go through MC_BattleMaster.addCastStatus, which calls back
                        // _addCastStatus to attach the status; its return value becomes
                        // fSkillEffectValue. DURATION and NORMALIZE_PROBABILITY are strings and
                        // int.Parse throws on text that isn't a number.
                        cBEnemy.fSkillEffectValue = MC_BattleMaster.addCastStatus(eTarget, cQuest.cBattle.nEncounterEnemyId, nTarget,
                                                                    cLSkill.SKILL_GROWTH_ID, (int)cLSkill.SKILL_LV,
                                                                    (MC_QuestDef.E_SKILL)cLSkill.SKILL_TYPE,
                                                                    (MC_QuestDef.E_SKILL_TARGET_PARAM_TYPE)cLSkill.TARGET_PARAMATER,
                                                                    fValue, cLSkill.VALUE_RANGE_MIN, cLSkill.VALUE_RANGE_MAX, cBEnemy.fSkillEffectValue,
                                                                    cLSkill.IS_PERCENTAGE, int.Parse(cLSkill.DURATION), int.Parse(cLSkill.NORMALIZE_PROBABILITY), _addCastStatus);
                    }
                    break;
            }
        }
        // Runs on every path, including a miss, so each effect counted by a caller is taken off
        // exactly once.
        nActCount--;
    }

    /// <summary>
    /// 指定したエネミーのパラメーターを取得
    /// </summary>
    private float _getBaseParamater(int nIdx, L_TEMP_SKILL cLSkill )
    {
        // Reads one stat of the enemy at nIdx in the active group, chosen by BASE_PARAMATER; types
        // not listed give 0.
        float fValue = 0f;
        BattleEnemy cEnemy = listEnemy[nBattleGroupIdx].listBattleEnemy[nIdx];
        switch ((MC_QuestDef.E_SKILL_PARAM_BASE_TYPE)cLSkill.BASE_PARAMATER)
        {
            // 最大値
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SET_VALUE:
                fValue = cLSkill.VALUE_RANGE_MIN;
                break;
            // 防御力
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.DEF:
                fValue = cEnemy.cL_TempEnemyDetail.DEF;
                break;
            // 攻撃力
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.ATK:
                fValue = cEnemy.cL_TempEnemyDetail.ATT;
                break;
            // スキル効果力
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_VALUE:
                fValue = cEnemy.fSkillEffectValue;
                break;
            // 受けたダメージ
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.DAMAGE:
                fValue = cEnemy.nDamageValue;
                break;
            // 最大HP
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.MAX_HP:
                fValue = cEnemy.cL_TempEnemyDetail.HP_MAX;
                break;
            // 現在HP
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.HP:
                fValue = cEnemy.cL_TempEnemyDetail.HP;
                break;
            // 失ったHP
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.HP_GAP:
                // Example: HP_MAX 500 and HP 320 give 180.
                fValue = cEnemy.cL_TempEnemyDetail.HP_MAX - cEnemy.cL_TempEnemyDetail.HP;
                break;
            // 現在スキルトリガー
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_TRIGGER:
                fValue = cEnemy.cL_TempEnemyDetail.SKILL_TRIGGER;
                break;
            // 現在スキルポイント
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_POINT:
                fValue = cEnemy.cL_TempEnemyDetail.SKILL_POINT;
                break;
            // 失ったスキルポイント
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_POINT_GAP:
                // Difference between SKILL_TRIGGER and the current SKILL_POINT; example: trigger 3
                // and points 1 give 2.
                fValue = cEnemy.cL_TempEnemyDetail.SKILL_TRIGGER - cEnemy.cL_TempEnemyDetail.SKILL_POINT;
                break;
        }
        return fValue;
    }    
    
    /// <summary>
    /// 攻撃当たり判定（指定攻撃力で通常ダメージあり）
    /// </summary>
    public int _attackHit_normal(int nAtkIdx, MC_QuestDef.E_CHARA_TYPE eCharaType , int nTargetIdx, int nAtk, int nIgnoreDefence, bool bEnableCounter)
    {
        int nDefence;
        int nDamage;
        int nEffectSize;
        Vector3 vecDamagePos;
        // エネミー
        if (MC_QuestDef.E_CHARA_TYPE.ENEMY == eCharaType)
        {
            // Any non-zero nIgnoreDefence treats defence as 0.
            if (0 == nIgnoreDefence)
            {
                nDefence = cQuest.getEnemyDefValue(nTargetIdx);
            }
            else
            {
                nDefence = 0;
            }
            nDamage = MC_BattleMaster.mathDamageValue(nAtk, nDefence, 0.0f, false);
            // The formula's result is clamped so a strong defence gives 0 damage rather than
            // healing.
            if (0 > nDamage)
            {
                nDamage = 0;
            }
            // Damage is applied through the quest component with the attacker index and counter
            // flag; the number is shown at the target enemy's world position.
            cQuest.damageEnemy(nAtkIdx, nTargetIdx, nDamage, bEnableCounter);
            vecDamagePos = cQuest.cEnemy.getWorldPos( cQuest.cBattle.nEncounterEnemyId, nTargetIdx );
        }
        // プレイヤー
        else
        {
            if (0 == nIgnoreDefence)
            {
                nDefence = cQuest.getPlayerDefValue(nTargetIdx);
            }
            else
            {
                nDefence = 0;
            }
            nDamage = MC_BattleMaster.mathDamageValue(nAtk, nDefence, 0.0f, false);
            if (0 > nDamage)
            {
                nDamage = 0;
            }
            cQuest.damagePlayer(nAtkIdx, nTargetIdx, nDamage, bEnableCounter);
            vecDamagePos = cQuest.getEnemyAttackPoint(nTargetIdx);
        }
        
        // ダメージエフェクト
        if( 20000 <= nDamage ){ nEffectSize = 48; }
        else if( 10000 <= nDamage ){ nEffectSize = 38; }
        else if( 5000 <= nDamage ){ nEffectSize = 32; }
        else if( 1000 <= nDamage ){ nEffectSize = 28; }
        else{ nEffectSize = 24; }
        cQuest.cFryMess.create( nDamage.ToString(), vecDamagePos,
            MC_QuestFryMess.E_DRAW_PATTERN.RANDOM_MOVE, 0.5f, nEffectSize, 0.5f, MC_QuestFryMess.E_FONT_COLOR.DAMAGE, 0.0f );

        // Returned to _charaAction, which stores it as fSkillEffectValue.
        return nDamage;
    }

    /// <summary>
    /// 攻撃当たり判定（指定ダメージ量で当たる）
    /// </summary>
    public int _attackHit_fixing(int nAtkIdx, MC_QuestDef.E_CHARA_TYPE eCharaType, int nTargetIdx, int nDamage, int nIgnoreDefence, bool bEnableCounter)
    {
        int nDefence;
        int nActualDamage;
        int nEffectSize;
        Vector3 vecDamagePos;

        // エネミー
        if (MC_QuestDef.E_CHARA_TYPE.ENEMY == eCharaType)
        {
            if (0 == nIgnoreDefence)
            {
                nDefence = cQuest.getEnemyDefValue(nTargetIdx);
            }
            else
            {
                nDefence = 0;
            }
            // Same as _attackHit_normal except that nDamage goes through mathDamageValue_fixing
            // with the target's defence instead of the attack formula.
            nActualDamage = MC_BattleMaster.mathDamageValue_fixing(nDamage, nDefence, false);
            if (0 > nActualDamage)
            {
                nActualDamage = 0;
            }
            cQuest.damageEnemy(nAtkIdx, nTargetIdx, nActualDamage, bEnableCounter);
            vecDamagePos = cQuest.cEnemy.getWorldPos(cQuest.cBattle.nEncounterEnemyId, nTargetIdx);
        }
        // プレイヤー
        else
        {
            if (0 == nIgnoreDefence)
            {
                nDefence = cQuest.getPlayerDefValue(nTargetIdx);
            }
            else
            {
                nDefence = 0;
            }
            nActualDamage = MC_BattleMaster.mathDamageValue_fixing(nDamage, nDefence, false);
            if (0 > nActualDamage)
            {
                nActualDamage = 0;
            }
            cQuest.damagePlayer(nAtkIdx, nTargetIdx, nActualDamage, bEnableCounter);
            vecDamagePos = cQuest.getEnemyAttackPoint(nTargetIdx);
        }

        // ダメージエフェクト
        if (20000 <= nActualDamage) { nEffectSize = 48; }
        else if (10000 <= nActualDamage) { nEffectSize = 38; }
        else if (5000 <= nActualDamage) { nEffectSize = 32; }
        else if (1000 <= nActualDamage) { nEffectSize = 28; }
        else { nEffectSize = 24; }
        cQuest.cFryMess.create(nActualDamage.ToString(), vecDamagePos,
            MC_QuestFryMess.E_DRAW_PATTERN.RANDOM_MOVE, 0.5f, nEffectSize, 0.5f, MC_QuestFryMess.E_FONT_COLOR.DAMAGE, 0.0f);

        // The damage after defence and clamping, stored by the caller as fSkillEffectValue.
        return nActualDamage;
    }

    /// <summary>
    /// 状態異常追加
    /// 返り値は、デバフ、デバフの基礎値
    /// </summary>
    private float _addCastStatus(int nIdx, L_TEMP_CAST_STATUS cLCastStatus, bool isSet = false)
    {
        // Attaches a status to a card (CAST_CHARACTER 1, passed on to the deck) or to an enemy of
        // the active group, and returns the size of an ATK or DEF change, or 0.
        int nTargetIdx;

        // EVENT-キャラなら分岐
        if (cLCastStatus.CAST_CHARACTER == 1)
        {
            nTargetIdx = nIdx;
            return cQuest.cQuestDeck.addCastStatusCard(nTargetIdx, cLCastStatus);
        }
        else
        {
            nTargetIdx = nIdx;
            BattleEnemy cE = listEnemy[nBattleGroupIdx].listBattleEnemy[nIdx];

            // EVENT-データ登録前の時のみ
            if (!isSet)
            {
                // 毒、猛毒の場合は確率計算を行う
                if (cLCastStatus.CAST_STATUS == (int)MC_QuestDef.E_CAST_STATUS.POIZON || cLCastStatus.CAST_STATUS == (int)MC_QuestDef.E_CAST_STATUS.DEADLY_POIZON || cLCastStatus.CAST_STATUS == (int)MC_QuestDef.E_CAST_STATUS.FREEZE)
                {
                    if (!MC_BattleMaster.checkprobability(MC_BattleMaster.getRandom(cLCastStatus.CAST_VALUE_MIN, cLCastStatus.CAST_VALUE_MIN) / 100.0f))
                    {
                        // The MISS text is only shown during an encounter (a positive encounter
                        // ID), since it needs the battle enemy's world position.
                        if (0 < cQuest.cBattle.nEncounterEnemyId)
                        {
                            cQuest.cFryMess.create(MC_QuestDef.FRY_MESS_MISS, cQuest.cEnemy.getWorldPos(cQuest.cBattle.nEncounterEnemyId, nIdx),
                                MC_QuestFryMess.E_DRAW_PATTERN.UP_MOVE, 0.5f, 32, 0.5f, MC_QuestFryMess.E_FONT_COLOR.NORMAL, 0.0f);
                        }
                        return 0f;
                    }
                }

                // 毒の処理
                if (cLCastStatus.CAST_STATUS == (int)MC_QuestDef.E_CAST_STATUS.POIZON)
                {
                    // 猛毒があると入らない
                    for (int i = 0; i < cE.listL_CastStatus.Count; i++)
                    {
                        if (cE.listL_CastStatus[i].CAST_STATUS == (int)MC_QuestDef.E_CAST_STATUS.DEADLY_POIZON)
                        {
                            return 0f;
                        }
                    }
                }

                // 猛毒の処理
                if (cLCastStatus.CAST_STATUS == (int)MC_QuestDef.E_CAST_STATUS.DEADLY_POIZON)
                {
                    // 猛毒はすぐ上書き
                    for (int i = 0; i < cE.listL_CastStatus.Count; i++)
                    {
                        // Deadly poison replaces poison: setting TURN to 0 lets _updateCastStatus
                        // remove the old poison and lower its icon stock before the new status is
                        // added.
                        if (cE.listL_CastStatus[i].CAST_STATUS == (int)MC_QuestDef.E_CAST_STATUS.POIZON)
                        {
                            cE.listL_CastStatus[i].TURN = 0;
                            _updateCastStatus(nIdx);
                        }
                    }
                }
            }

            // リストに状態異常を追加
            cE.listL_CastStatus.Add(cLCastStatus);

            // 前回の状態異常にあったか
            MC_BattleMaster.CastInfo cCastInfo = null;
            for (int i = 0; i < cE.listCastStatusIcon.Count; i++)
            {
                if (cE.listCastStatusIcon[i].nType == cLCastStatus.CAST_STATUS)
                {
                    cCastInfo = cE.listCastStatusIcon[i];
                    cCastInfo.nStock++;

                    // EVENT-アイコン位置を可変させるため親から外す。
                    cCastInfo.goIcon.transform.SetParent(cE.goBattleEnemy.transform);

                    break;
                }
            }

            // なかったら新規に登録
            if (cCastInfo == null)
            {
                cCastInfo = new MC_BattleMaster.CastInfo();
                // A new entry starts at stock 1, and its image comes from the status icon table
                // indexed by the status type.
                cCastInfo.nStock++;
                cCastInfo.nType = cLCastStatus.CAST_STATUS;
                cCastInfo.goIcon = GX_ugUtility.createImage(MC_QuestDef.ICON_CAST_STATUS[cLCastStatus.CAST_STATUS], cE.goCastStatus, Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest", MC_QuestDef.ICON_CAST_STATUS[cLCastStatus.CAST_STATUS]));
                
                // スプライトオーダー設定
                Canvas cCanvas = cCastInfo.goIcon.AddComponent<Canvas>();
                cCanvas.overrideSorting = true;
                cCanvas.sortingLayerName = "FG";
                cCanvas.sortingOrder = 1;
                
                cE.listCastStatusIcon.Add(cCastInfo);
            }
            else
            {
                // EVENT-アイコンを動かせるためcastから外す
                cCastInfo.goIcon.transform.SetParent(cE.goCastStatus.transform);
            }

            // フライ演出生成
            if (0 < cQuest.cBattle.nEncounterEnemyId)
            {
                cQuest.cFryMess.create(MC_QuestDef.CAST_STATUS_NAME[cCastInfo.nType], cQuest.cEnemy.getWorldPos(cQuest.cBattle.nEncounterEnemyId, nIdx),
                    MC_QuestFryMess.E_DRAW_PATTERN.UP_MOVE, 0.5f, 32, 0.5f, MC_QuestFryMess.E_FONT_COLOR.NORMAL, 0.0f);
            }

            // データ格納
            Singleton<MC_GameData>.getInstance.listL_TempCastStatus.Add(cLCastStatus);


            // デバフの発動値に基礎パラメーターを追加する
            int nBaseParam = 0;
            // Example: ATT 200 and a status that gives 240 return 40; a debuff to 170 also returns
            // 30 because of the Abs. Statuses other than ATK and DEF buffs or debuffs return 0.
            switch ((MC_QuestDef.E_CAST_STATUS)cLCastStatus.CAST_STATUS)
            {
                case MC_QuestDef.E_CAST_STATUS.BUF_ATK:
                case MC_QuestDef.E_CAST_STATUS.DEB_ATK:
                    {
                        int nBefore = cE.cL_TempEnemyDetail.ATT;
                        List<L_TEMP_CAST_STATUS> listStatus = new List<L_TEMP_CAST_STATUS>();
                        listStatus.Add(cLCastStatus);
                        int nAfter = MC_BattleMaster.getAttack(nBefore, listStatus);
                        nBaseParam = Mathf.Abs(cE.cL_TempEnemyDetail.ATT - nAfter);
                    }
                    break;
                case MC_QuestDef.E_CAST_STATUS.BUF_DEF:
                case MC_QuestDef.E_CAST_STATUS.DEB_DEF:
                    {
                        int nBefore = cE.cL_TempEnemyDetail.DEF;
                        List<L_TEMP_CAST_STATUS> listStatus = new List<L_TEMP_CAST_STATUS>();
                        listStatus.Add(cLCastStatus);
                        int nAfter = MC_BattleMaster.getDefense(nBefore, listStatus);
                        nBaseParam = Mathf.Abs(cE.cL_TempEnemyDetail.DEF - nAfter);
                    }
                    break;
            }
            return nBaseParam;
        }
    }

    /// <summary>
    /// 状態異常更新
    /// </summary>
    private void _updateCastStatus(int nIdx)
    {
        // Removes statuses whose TURN has run out, together with their icons; only statuses whose
        // type has an icon entry are matched.
        BattleEnemy cE = listEnemy[nBattleGroupIdx].listBattleEnemy[nIdx];

        // 有りなしの判定のみ
        for (int i = 0; i < cE.listL_CastStatus.Count; i++)
        {
            // アイコンリスト
            for (int j = 0; j < cE.listCastStatusIcon.Count; j++)
            {
                // 同じ状態異常
                if (cE.listCastStatusIcon[j].nType != cE.listL_CastStatus[i].CAST_STATUS || 0 < cE.listL_CastStatus[i].TURN)
                {
                    continue;
                }

                // EVENT-削除から変更
                // This just reduces the stock by one and doesn’t actually destroy the icon unless the stock reaches 0
                cE.listCastStatusIcon[j].nStock--;
                if (cE.listCastStatusIcon[j].nStock <= 0)
                {
                    // The icon is destroyed only when the last status sharing it is gone.
                    Object.Destroy(cE.listCastStatusIcon[j].goIcon);
                    cE.listCastStatusIcon[j] = null;
                    cE.listCastStatusIcon.RemoveAt(j);
                }

                // 削除
                cE.listL_CastStatus.RemoveAt(i);
                // Steps back after RemoveAt so the element that moved into slot i is checked next;
                // the break then ends the icon search for the removed status.
                i--;
                break;
            }
        }
    }

    /// <summary>
    /// エネミーのHP更新
    /// </summary>
    private void _updateEnemyHP(int nIdx, int nTargetIdx)
    {
        // HPバーのスケール更新
        float fScale = (float)listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDetail.HP / (float)listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDetail.HP_MAX;
        listEnemy[nIdx].listBattleEnemy[nTargetIdx].goHPBar.transform.FindChild("Mask/Bar").localScale = new Vector3(fScale, 1f, 1f);
    }
    /// <summary>
    /// エネミークリック時のアクション
    /// </summary>
    private void _onEnemyClick(GameObject go)
    {
        // カードセットフェイズ以外は無効
        if (!cQuest.cBattle.isCardSetPhase())
        {
            return;
        }

        // Gets the member number from the object name given in addEnemy_battle; "BattleEnemy_2"
        // becomes 2.
        int nClickedEnemy = int.Parse(Regex.Replace(go.name, "[^0-9]", ""));

        // 同じエネミー？
        if (nClickedEnemy == nTargetEnemy)
        {
            nTargetEnemy = -1;
            goTarget.SetActive(false);
        }
        else
        {
            nTargetEnemy = nClickedEnemy;
            goTarget.transform.position = go.transform.position;
            goTarget.SetActive(true);
        }
    }
    
    /// <summary>
    /// エネミー情報画面オープン
    /// </summary>
    private void _onEnemyDetail(GameObject go)
    {
        // Same name parsing as _onEnemyClick; the index is used before the phase and state checks.
        int nIdx = int.Parse(Regex.Replace(go.name, "[^0-9]", ""));
        BattleEnemy cE = listEnemy[nBattleGroupIdx].listBattleEnemy[nIdx];

        // Only opens during card setting, when no window is shown, and for living enemies;
        // setParent only registers this long-tap in debug builds.
        if (!cQuest.cBattle.isCardSetPhase() || Singleton<MC_WindowMng>.getInstance.isDrawWindow() || cE.eBattleState == E_BATTLE_STATE.DEAD)
        {
            return;
        }

        int nSum = MC_BattleMaster.getAttack(cE.cL_TempEnemyDetail.ATT, cE.listL_CastStatus);
        int nDif = nSum - cE.cL_TempEnemyDetail.ATT;
        // Shows the change from status effects in brackets: ATT 200 raised to 240 gives "(+40)", a
        // drop to 180 gives "(-20)", and no change gives an empty string.
        string sAtk = string.Format("({0}{1})", (0 > nDif ? string.Empty : "+"), nDif);
        if (0 == nDif) { sAtk = string.Empty; }

        int nDefSum = MC_BattleMaster.getDefense(cE.cL_TempEnemyDetail.DEF, cE.listL_CastStatus);
        nDif = nDefSum - cE.cL_TempEnemyDetail.DEF;
        string sDef = string.Format("({0}{1})", (0 > nDif ? string.Empty : "+"), nDif);
        if (0 == nDif) { sDef = string.Empty; }

        // スキル情報
        string sSkillName, sSkillExp;
        sSkillName = sSkillExp = string.Empty;
        // Skill lines are only filled when the enemy has a skill ID and a positive trigger; they
        // read the first skill in order.
        if (0 < cE.cL_TempEnemyDetail.SKILL_ID && 0 < cE.cL_TempEnemyDetail.SKILL_TRIGGER)
        {
            sSkillName = cE.clistL_Skill[0].SKILL_NAME;
            sSkillExp = cE.clistL_Skill[0].SKILL_EXPLAIN;
        }

        // ドロップ品
        string sDrop;
        // The drop list exists only when DROP_ID was positive in addEnemy_battle, so null means no
        // drop section.
        if (null != cE.cL_TempEnemyDrop)
        {
            sDrop = "\nDrop : " + cE.cL_TempEnemyDrop.Count;
            for (int i = 0; i < cE.cL_TempEnemyDrop.Count; i++)
            {
                sDrop += string.Format("\nType:{0} / ID:{1}", cE.cL_TempEnemyDrop[i].ITEM_TYPE, cE.cL_TempEnemyDrop[i].ITEM_ID);
            }
        }
        else
        {
            sDrop = string.Empty;
        }

        var dicParam = new Dictionary<string, string>() {
            { MC_WindowMng.KEY_TITLE, cE.cL_TempEnemyDetail.ENEMY_NAME },
            { MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Battle_CardDetail",
                new string[] { nSum.ToString(), sAtk, nDefSum.ToString(), sDef, cE.cL_TempEnemyDetail.HP.ToString(), cE.cL_TempEnemyDetail.TEMP_COOL_TIME.ToString(), cE.cL_TempEnemyDetail.SKILL_POINT.ToString(), cE.cL_TempEnemyDetail.SKILL_TRIGGER.ToString(), sSkillName, sSkillExp }) + sDrop },
            { MC_WindowMng.KEY_C_BTN, "閉じる" },
        };
        // The window is opened with the one-button type and the two-argument overload below as its
        // button callback.
        Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_EnemyDetail", dicParam, MC_WindowMng.E_BTN_TYPE.ONE, 0, null, null, _onEnemyDetail);
    }

    public void _onEnemyDetail(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        // Closes the window only when the reported button type is THREE.
        if (eBtnType == MC_WindowMng.E_BTN_TYPE.THREE)
        {
            Singleton<MC_WindowMng>.getInstance.closeWindow();
        }
    }
    
    /// <summary>
    /// 移動スピード切り替え
    /// </summary>
    public void switchSpeed( float fSpeed )
    {
        // Example: speed 1 gives 0.25 s per step, speed 2 gives 0.125 s; a speed of 0 would make
        // the time infinite.
        fSpd_CharaMove = 0.25f / fSpeed;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void init()
    {
        // Must be called before setParent, addEnemy_battle or any battle method, since all of them
        // go through cQuest.
        cQuest = GameObject.Find("Quest").GetComponent<Quest>();
    }

    /// <summary>
    /// 子要素設定
    /// </summary>
    public void setParent( GameObject goParent_battle )
    {
        int nOffsetPosIdx;
        foreach( Enemy cEnemy in listEnemy )
        {
            // Group size selects the row of the layout tables; the tables cover groups of 1 to 3
            // members.
            nOffsetPosIdx = cEnemy.listBattleEnemy.Count - 1;

            for (int i = 0; i < cEnemy.listBattleEnemy.Count; i++)
            {
                cEnemy.listBattleEnemy[i].nOrderId = ENTRY_ORDER[nOffsetPosIdx][i];
                // Example: with 3 members x = -1.7 + 1.7 × order, giving -1.7, 0 and 1.7; with 2
                // members -1 + 2 × order gives -1 and 1; a single member sits at 0. Y is always
                // 2.8.
                cEnemy.listBattleEnemy[i].vecPos = cEnemy.listBattleEnemy[i].vecPosWait = new Vector3(BATTLE_POS_X[nOffsetPosIdx] + (OFFSET_POS[nOffsetPosIdx].x * cEnemy.listBattleEnemy[i].nOrderId)
                                                                                ,BATTLE_POS_Y, 0);

                // Members created with HP 0 have no objects, so they get no position, input or UI.
                if (null != cEnemy.listBattleEnemy[i].goBattleEnemy)
                {
                    cEnemy.listBattleEnemy[i].goBattleEnemy.transform.localPosition = cEnemy.listBattleEnemy[i].vecPos;
                    cEnemy.listBattleEnemy[i].goBattleEnemy.transform.SetParent(goParent_battle.transform);
                    cEnemy.listBattleEnemy[i].goBattleEnemy.AddComponent<MC_ShakeObject>();
                    cEnemy.listBattleEnemy[i].goBattleEnemy.GetComponent<MC_ShakeObject>().setup(0.5f, 40f);
                    // A clear Image sized 1.6 × 1.6 gives the enemy an invisible hit area so
                    // MC_MouseEvent receives taps.
                    cEnemy.listBattleEnemy[i].goBattleEnemy.AddComponent<RectTransform>();
                    cEnemy.listBattleEnemy[i].goBattleEnemy.GetComponent<RectTransform>().sizeDelta = new Vector2(1.6f, 1.6f);
                    GX_ugUtility.addImage(cEnemy.listBattleEnemy[i].goBattleEnemy);
                    cEnemy.listBattleEnemy[i].goBattleEnemy.GetComponent<Image>().color = Color.clear;
                    cEnemy.listBattleEnemy[i].goBattleEnemy.AddComponent<MC_MouseEvent>();
                    cEnemy.listBattleEnemy[i].goBattleEnemy.GetComponent<MC_MouseEvent>().onShortTap = _onEnemyClick;

                    if (Debug.isDebugBuild)
                    {
                        cEnemy.listBattleEnemy[i].goBattleEnemy.GetComponent<MC_MouseEvent>().onLongTap = _onEnemyDetail;
                    }

                    cEnemy.listBattleEnemy[i].goHPBar.transform.SetParent(cEnemy.listBattleEnemy[i].goBattleEnemy.transform);
                    cEnemy.listBattleEnemy[i].goHPBar.transform.localPosition = new Vector3(0.0f, -1.3f, 0f);
                    // The HP bar takes its first scale from the current HP, so a damaged enemy
                    // shows its remaining health at once.
                    _updateEnemyHP(listEntry.IndexOf(cEnemy.nId), i);

                    cEnemy.listBattleEnemy[i].goCastStatus.transform.SetParent(cEnemy.listBattleEnemy[i].goBattleEnemy.transform);
                    cEnemy.listBattleEnemy[i].goCastStatus.transform.localPosition = new Vector3( 0f, 0.0f, 0f );

                    cEnemy.listBattleEnemy[i].goCoolTime.transform.SetParent(cEnemy.listBattleEnemy[i].goBattleEnemy.transform);
                    cEnemy.listBattleEnemy[i].goCoolTime.transform.localPosition = new Vector3(0f, -1.0f, 0f);

                    // Cooldown left at the start of battle; 0 shows the angry icon, otherwise the
                    // "あと" counter with the turns left.
                    cEnemy.listBattleEnemy[i].nCoolTime = cEnemy.listBattleEnemy[i].cL_TempEnemyDetail.COOL_TIME - cEnemy.listBattleEnemy[i].cL_TempEnemyDetail.TEMP_COOL_TIME;
                    cEnemy.listBattleEnemy[i].goAngry.transform.SetParent(cEnemy.listBattleEnemy[i].goBattleEnemy.transform);
                    cEnemy.listBattleEnemy[i].goAngry.transform.localPosition = new Vector3(0.5f, 1.0f, 0f);
                    
                    if (0 == cEnemy.listBattleEnemy[i].nCoolTime)
                    {
                        cEnemy.listBattleEnemy[i].goAngry.SetActive(true);
                        cEnemy.listBattleEnemy[i].goCoolTime.SetActive(false);
                    }
                    else
                    {
                        cEnemy.listBattleEnemy[i].goAngry.SetActive(false);
                        cEnemy.listBattleEnemy[i].goCoolTime.SetActive(true);
                        cEnemy.listBattleEnemy[i].goCoolTime.GetComponent<Text>().text = string.Format("あと{0}", cEnemy.listBattleEnemy[i].nCoolTime);
                    }
                    
                    // Members stay hidden until drawBattleEnemy shows the living ones.
                    cEnemy.listBattleEnemy[i].goBattleEnemy.SetActive(false);
                }

                // EVENT-QuestDeckで処理しているのと同じ（納得いかないけど）
                if (null != cEnemy.listBattleEnemy[i].goBattleEnemy)
                {
                    // EVENT-セーブしておいた状態異常を追加
                    List<L_TEMP_CAST_STATUS> cLTempCastStatus = cQuest.cLTempCastStatus;
                    for (int j = 0; j < cLTempCastStatus.Count; j++)
                    {
                        // エネミー
                        if (cLTempCastStatus[j].CAST_CHARACTER == 2 && cEnemy.nId == cLTempCastStatus[j].CAST_ENEMY_ID
                            && cEnemy.listBattleEnemy[i].nIdx == cLTempCastStatus[j].CAST_CHARACTER_IDX)
                        {
                            // _addCastStatus finds the member through nBattleGroupIdx, so it is
                            // pointed at this group before each restored status; only saved
                            // statuses for this group ID and member index are matched.
                            nBattleGroupIdx = listEntry.IndexOf(cEnemy.nId);
                            _addCastStatus(cEnemy.listBattleEnemy[i].nIdx, cLTempCastStatus[j], true);
                        }
                    }
                }
            }
        }

        // The target icon is created once and reused across battles.
        if (!goTarget)
        {
            goTarget = GX_ugUtility.createImage("TargetIcon", goParent_battle, Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest", "Battle_TargetIcon.png"));

            // スプライトオーダー設定
            goTarget.AddComponent<Canvas>();
            goTarget.GetComponent<Canvas>().overrideSorting = true;
            goTarget.GetComponent<Canvas>().sortingLayerName = "FG";
            goTarget.GetComponent<Canvas>().sortingOrder = 1;
            goTarget.SetActive(false);
        }
    }

    /// <summary>
    /// エネミー追加
    /// </summary>
    public int addEnemy(Vector3 vecStart, GameObject goParent_quest, L_TEMP_ENEMY cL_TempEnemy, int nDBIdx)
    {
        Enemy cE = new Enemy();
        int nEnemyNum = 3;
        cE.nId = _createId();
        cE.eState = E_STATE.WAIT;
        cE.vecTilePos = vecStart;
        // A saved position (any positive POINT_X or POINT_Y, written by update after each step)
        // takes priority over vecStart.
        if (0 < cL_TempEnemy.POINT_X || 0 < cL_TempEnemy.POINT_Y)
        {
            cE.vecTilePos.x = (float)cL_TempEnemy.POINT_X;
            cE.vecTilePos.y = (float)cL_TempEnemy.POINT_Y;
        }
        // Pattern length used to read MOVE_PATTERN digit by digit in movePattern.
        cE.nMoveTurnMax = MC_Master.getNumDigit(cL_TempEnemy.MOVE_PATTERN);
        
        cE.goQuestEnemy = (GameObject)Object.Instantiate(Singleton<AssetBundleMng>.getInstance.getAssetBundle(cL_TempEnemy.ASSET_PATH.ToLower()).LoadAsset(cL_TempEnemy.ASSET_NAME));

        cE.listBattleEnemy = new List<BattleEnemy>();
        cE.nEnemyCount = nEnemyNum;

        cE.cL_TempEnemy = cL_TempEnemy;
        cE.nDBIdx = nDBIdx;
        // Must happen before setPos, which finds the group through its ID in listEntry and then in
        // listEnemy.
        listEnemy.Add( cE );
        this.setPos( cE.nId );

        cE.goQuestEnemy.transform.SetParent( goParent_quest.transform );
        // Flattens the sprite child on Z only.
        cE.goQuestEnemy.transform.FindChild("PositionSizeChange").localScale = new Vector3(1f, 1f, 0.1f);
        return cE.nId;
    }

    /// <summary>
    /// エネミー追加（戦闘用）
    /// </summary>
    public void addEnemy_battle(int nId, L_TEMP_ENEMY_DETAIL cL_TempEnemyDetail, List<L_TEMP_ENEMY_DROP> listL_TempEnemyDrop, int nDBIdx, List<L_TEMP_SKILL> cLTempSkill)
    {
        // 追加
        int nIdx = listEntry.IndexOf(nId);
        BattleEnemy cE = new BattleEnemy();
        // The member's index is its position in the list at the moment it is added, so members
        // must be added in slot order.
        cE.nIdx = listEnemy[nIdx].listBattleEnemy.Count;
        cE.nAtkPoint = new List<int>();
        cE.listL_CastStatus = new List<L_TEMP_CAST_STATUS>();
        cE.listCastStatusIcon = new List<MC_BattleMaster.CastInfo>();
        cE.cL_TempEnemyDetail = cL_TempEnemyDetail;
        // Skill points start one lower than stored; goNextTurn adds points back after completed
        // attacks.
        if (0 < cE.cL_TempEnemyDetail.SKILL_POINT)
        {
            cE.cL_TempEnemyDetail.SKILL_POINT--;
        }
        
        // Drops are filtered from the full list by this enemy's DROP_ID; 0 or below leaves
        // cL_TempEnemyDrop null.
        if (0 < cE.cL_TempEnemyDetail.DROP_ID)
        {
            cE.cL_TempEnemyDrop = new List<L_TEMP_ENEMY_DROP>();
            foreach (L_TEMP_ENEMY_DROP cDrop in listL_TempEnemyDrop)
            {
                if (cDrop.ID == cE.cL_TempEnemyDetail.DROP_ID)
                {
                    cE.cL_TempEnemyDrop.Add(cDrop);
                }
            }
        }

        cE.nDBIdx = nDBIdx;
        int nSkillOrderIdx = 1;
        cE.clistL_Skill = new List<L_TEMP_SKILL>();

        // スキル整理
        List<L_TEMP_SKILL> clistTempSkill = new List<L_TEMP_SKILL>();
        // Keeps only the skill rows with this enemy's SKILL_ID.
        for (int i = 0; i < cLTempSkill.Count; i++)
        {
            if (cE.cL_TempEnemyDetail.SKILL_ID == cLTempSkill[i].SKILL_ID)
            {
                clistTempSkill.Add(cLTempSkill[i]);
            }
        }

        // 実行順に並び変え
        for (int i = 0; i < clistTempSkill.Count; i++)
        {
            if (nSkillOrderIdx == clistTempSkill[i].SKILL_ORDER)
            {
                cE.clistL_Skill.Add(clistTempSkill[i]);
                ++nSkillOrderIdx;
                i = -1;
            }
        }

        // A member without HP gets no objects at all; the battle code checks goBattleEnemy for
        // null before touching it.
        if (0 < cL_TempEnemyDetail.HP)
        {
            cE.goBattleEnemy = (GameObject)Object.Instantiate(Singleton<AssetBundleMng>.getInstance.getAssetBundle(cL_TempEnemyDetail.ASSET_PATH.ToLower()).LoadAsset(cL_TempEnemyDetail.ASSET_NAME));
            cE.goBattleEnemy.transform.SetParent(GameObject.Find("Quest/Buf").transform);
            cE.goBattleEnemy.transform.FindChild("PositionSizeChange").localScale = new Vector3(1f, 1f, 0.01f);
            // The trailing number is what _onEnemyClick and _onEnemyDetail parse to find the
            // member.
            cE.goBattleEnemy.name = "BattleEnemy_" + cE.nIdx;
            cE.goBattleEnemy.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            
            cQuest.setMaterial_Shader(cE.goBattleEnemy, (int)MC_QuestDef.E_CHARA_LAYER.ENEMY);
            
            // HP bar, angry icon, cooldown text and status holder are created under UI_Canvas and
            // moved under the enemy by setParent.
            cE.goHPBar = (GameObject)Object.Instantiate(Singleton<AssetBundleMng>.getInstance.getAssetBundle("quest").LoadAsset("Enemy_HPBar"));
            cE.goHPBar.name = "Enemy_HPBar";
            cE.goHPBar.transform.SetParent(GameObject.Find("UI_Canvas").transform);
            cE.goHPBar.transform.localScale = Vector3.one;

            cE.goAngry = (GameObject)Object.Instantiate(Singleton<AssetBundleMng>.getInstance.getAssetBundle("quest").LoadAsset("Angry_Enemy"));
            cE.goAngry.transform.SetParent(GameObject.Find("UI_Canvas").transform);
            cE.goAngry.transform.localScale = Vector3.one;

            cE.goCoolTime = GX_ugUtility.createText("CoolTime", GameObject.Find("UI_Canvas"), (Font)SingletonMono<ResourceMng>.getInstance.getResource("Font"), "あと０", 32, new Color(1, 71f / 255f, 71f / 255f));
            cE.goCoolTime.AddComponent<Outline>();
            cE.goCoolTime.GetComponent<Outline>().effectDistance = new Vector2(2f, 2f);
            cE.goCoolTime.GetComponent<Outline>().effectColor = Color.black;
            cE.goCoolTime.AddComponent<ContentSizeFitter>();
            cE.goCoolTime.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            cE.goCoolTime.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            cE.goCoolTime.transform.SetParent(GameObject.Find("UI_Canvas").transform);

            // 状態異常
            cE.goCastStatus = GX_ugUtility.createGo("CastStatus", GameObject.Find("UI_Canvas").gameObject);
            RectTransform cRectT = cE.goCastStatus.GetComponent<RectTransform>();
            cRectT.localPosition = cRectT.anchoredPosition = Vector2.zero; 
            cRectT.sizeDelta = new Vector2(128, 128);
            // Icons fill 32 × 32 cells from the lower left, row by row, inside a 128 × 128 area.
            GridLayoutGroup cGridLayout = cE.goCastStatus.AddComponent<GridLayoutGroup>();
            cGridLayout.cellSize = new Vector2(32, 32);
            cGridLayout.spacing = Vector2.zero;
            cGridLayout.startCorner = GridLayoutGroup.Corner.LowerLeft;
            cGridLayout.startAxis = GridLayoutGroup.Axis.Horizontal;
            cGridLayout.childAlignment = TextAnchor.LowerLeft;
            cGridLayout.constraint = GridLayoutGroup.Constraint.Flexible;
        }
        else
        {
            cE.goBattleEnemy = null;
        }
        listEnemy[nIdx].listBattleEnemy.Add(cE);
    }

    /// <summary>
    /// エネミー削除
    /// </summary>
    public void deleteEnemy( int nId )
    {
        // Looked up before _removeId, after which IndexOf would no longer find the ID; both lists
        // lose the same position, so they stay aligned.
        int nIdx = listEntry.IndexOf( nId );
        _removeId(nId);
        Object.Destroy(listEnemy[nIdx].goQuestEnemy);
        listEnemy.RemoveAt( nIdx );
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void update()
    {
        foreach( Enemy cEnemy in listEnemy )
        {
            switch (cEnemy.eState)
            {
                case E_STATE.WAIT:
                    break;
                case E_STATE.MOVE:
                    // Example: with 0.25 s per step, 0.1 s after the start the rate is 0.4; values
                    // above 1 are corrected by the end check below.
                    float fRate = (Time.time - cEnemy.fAnimStartTime) / fSpd_CharaMove;

                    // Upward hops pass a point 1.5 above the end height as the middle point of the
                    // Y curve, and other hops a point 1.5 above the start, so each hop arcs over
                    // its higher end.
                    if (cEnemy.eMove == MC_QuestDef.E_MOVE_DIR.R_UP || cEnemy.eMove == MC_QuestDef.E_MOVE_DIR.L_UP)
                    {
                        cEnemy.vecWorldPos.x = Mathf.Lerp(cEnemy.vecMoveStartPos.x, cEnemy.vecMoveEndPos.x, fRate);
                        cEnemy.vecWorldPos.y = MC_Math.getBezPoint(cEnemy.vecMoveStartPos.y, cEnemy.vecMoveEndPos.y + 1.5f, cEnemy.vecMoveEndPos.y, fRate);
                        cEnemy.vecWorldPos.z = Mathf.Lerp(cEnemy.vecMoveStartPos.z, cEnemy.vecMoveEndPos.z, fRate);
                    }
                    else
                    {
                        cEnemy.vecWorldPos.x = Mathf.Lerp(cEnemy.vecMoveStartPos.x, cEnemy.vecMoveEndPos.x, fRate);
                        cEnemy.vecWorldPos.y = MC_Math.getBezPoint(cEnemy.vecMoveStartPos.y, cEnemy.vecMoveStartPos.y + 1.5f, cEnemy.vecMoveEndPos.y, fRate);
                        cEnemy.vecWorldPos.z = Mathf.Lerp(cEnemy.vecMoveStartPos.z, cEnemy.vecMoveEndPos.z, fRate);
                    }
                    
                    // On arrival the position snaps to the end, and the new tile is saved to the
                    // record so addEnemy can restore it.
                    if (1 <= fRate)
                    {
                        // 終了
                        cEnemy.vecWorldPos = cEnemy.vecMoveEndPos;
                        cEnemy.vecTilePos = cEnemy.vecTileNextPos;
                        cEnemy.cL_TempEnemy.POINT_X = (int)cEnemy.vecTilePos.x;
                        cEnemy.cL_TempEnemy.POINT_Y = (int)cEnemy.vecTilePos.y;
                        // Steps to the next digit of the move pattern and wraps to 0 at the
                        // pattern length.
                        cEnemy.cL_TempEnemy.MOVE_PATTERN_INDEX++;
                        if (cEnemy.nMoveTurnMax <= cEnemy.cL_TempEnemy.MOVE_PATTERN_INDEX)
                        {
                            cEnemy.cL_TempEnemy.MOVE_PATTERN_INDEX = 0;
                        }
                        cEnemy.eState = E_STATE.WAIT;
                    }
                    cEnemy.goQuestEnemy.transform.localPosition = cEnemy.vecWorldPos;
                    break;
            }
        }
    }

    /// <summary>
    /// バトルエネミーの更新
    /// </summary>
    public void updateBattle(int nId)
    {
        int nIdx = listEntry.IndexOf(nId);
        // Each frame advances every member's battle state; finishing states call _setAttackEnemy
        // to pass the turn to the next member.
        foreach (BattleEnemy cBEnemy in listEnemy[nIdx].listBattleEnemy)
        {
            switch (cBEnemy.eBattleState)
            {
                case E_BATTLE_STATE.WAIT:
                    break;

                case E_BATTLE_STATE.SKILL:
                    float fRate;
                    // 複数回行動する場合は演出を短縮する
                    if (1 < int.Parse(cBEnemy.clistL_Skill[cBEnemy.nUsedSkill].FREQUENCY))
                    {
                        fRate = (Time.time - cBEnemy.fMoveStartTime) / 0.2f;
                    }
                    else
                    {
                        fRate = (Time.time - cBEnemy.fMoveStartTime) / 0.7f;
                    }
                    if (0 == nActCount && 1 <= fRate)
                    {
                        // 複数回（ターン経過中）使用するスキル
                        if (0 < int.Parse(cBEnemy.clistL_Skill[cBEnemy.nUsedSkill].FREQUENCY))
                        {
                            // 設定値に達したら次のスキルへ
                            ++(cBEnemy.nFrequencyCount);
                            if (int.Parse(cBEnemy.clistL_Skill[cBEnemy.nUsedSkill].FREQUENCY) <= cBEnemy.nFrequencyCount)
                            {
                                cBEnemy.nFrequencyCount = 0;
                                ++(cBEnemy.nUsedSkill);
                            }
                        }
                        else
                        {
                            ++(cBEnemy.nUsedSkill);
                        }

                        // More skills remain, so the same member runs again with the next one.
                        if (cBEnemy.nUsedSkill < cBEnemy.clistL_Skill.Count)
                        {
                            _setAttackEnemy(nId, nAttackEnemy);
                        }
                        else
                        {
                            // Last skill done: the skill flag clears, the member counts as having
                            // attacked, and the chain moves to the next member or ends.
                            cBEnemy.nUsedSkill = 0;
                            cBEnemy.bUseSkill = false;
                            cBEnemy.eBattleState = E_BATTLE_STATE.WAIT;
                            cBEnemy.bAttacked = true;
                            nAttackEnemy++;
                            // 攻撃終了
                            if (listEnemy[nIdx].listBattleEnemy.Count <= nAttackEnemy || !cQuest.isAlivePlayer())
                            {
                                bEnemyAttack = false;
                            }
                            // 次の攻撃へ
                            else
                            {
                                _setAttackEnemy(nId, nAttackEnemy);
                            }
                        }
                    }

                    break;

                case E_BATTLE_STATE.ATTACK:
                    // Moves the sprite over 0.5 s toward the relative target point; the position
                    // is only applied to the object when NORMAL_ATK_BODY_BLOW is set.
                    float fRate2 = (Time.time - cBEnemy.fMoveStartTime) / 0.5f;
                    cBEnemy.vecPos.x = MC_Math.getBezPoint(cBEnemy.vecPosSt.x, cBEnemy.vecPosEd.x, cBEnemy.vecPosEd.x, fRate2);
                    cBEnemy.vecPos.y = MC_Math.getBezPoint(cBEnemy.vecPosSt.y, cBEnemy.vecPosEd.y, cBEnemy.vecPosEd.y, fRate2);

                    // Waits for the attack effects and any counters they started (nCounterCount)
                    // before ending the turn, so counters resolve before the next attacker.
                    if (0 == nActCount && 0 == cQuest.cBattle.nCounterCount)
                    {
                        cBEnemy.vecPos = cBEnemy.vecPosEd;
                        if (!NORMAL_ATK_BODY_BLOW)
                        {
                            cBEnemy.eMoveType = E_BATTLE_MOVE_TYPE.BACK;
                        }

                        // アニメーション終了
                        if (E_BATTLE_MOVE_TYPE.BACK == cBEnemy.eMoveType)
                        {
                            cBEnemy.eBattleState = E_BATTLE_STATE.WAIT;
                            cBEnemy.eMoveType = E_BATTLE_MOVE_TYPE.GO;
                            cBEnemy.bAttacked = true;
                            // 攻撃終了
                            nAttackEnemy++;
                            if (listEnemy[nIdx].listBattleEnemy.Count <= nAttackEnemy || !cQuest.isAlivePlayer())
                            {
                                bEnemyAttack = false;
                            }
                            // 次の攻撃へ
                            else
                            {
                                _setAttackEnemy(nId, nAttackEnemy);
                            }
                        }
                    }
                    if (NORMAL_ATK_BODY_BLOW)
                    {
                        cBEnemy.vecPos.z = 0;
                        cBEnemy.goBattleEnemy.transform.FindChild("PositionSizeChange").localPosition = cBEnemy.vecPos;
                    }
                    break;

                case E_BATTLE_STATE.COUNTER_WAIT:
                    // Waits until the hit shake is over before striking back.
                    if (cBEnemy.goBattleEnemy.transform.GetComponent<MC_ShakeObject>().isShake())
                    {
                        break;
                    }
                    // カウンターキャストを起動
                    for (int i = 0; i < cBEnemy.listL_CastStatus.Count; i++)
                    {
                        if (cBEnemy.listL_CastStatus[i].CAST_STATUS != (int)MC_QuestDef.E_CAST_STATUS.COUNTER)
                        {
                            continue;
                        }
                        _counterEnemy(cBEnemy.nIdx, cBEnemy.nCounterIdx, cBEnemy.listL_CastStatus[i]);
                        break;
                    }
                    // Moves to COUNTER even when no COUNTER status was found; COUNTER then waits
                    // for nActCount to reach 0.
                    cBEnemy.eBattleState = E_BATTLE_STATE.COUNTER;
                    break;

                case E_BATTLE_STATE.COUNTER:
                    if (0 == nActCount)
                    {
                        cBEnemy.eBattleState = E_BATTLE_STATE.WAIT;
                        // Each finished counter releases one count; the ATTACK state waits for
                        // this to reach 0, and it is kept from going below 0.
                        cQuest.cBattle.nCounterCount--;
                        if (cQuest.cBattle.nCounterCount <= 0)
                        {
                            cQuest.cBattle.nCounterCount = 0;
                        }
                    }
                    break;

                case E_BATTLE_STATE.DEAD:
                    // The object is set to null when the animation ends, so later frames skip this
                    // member.
                    if( null == cBEnemy.goBattleEnemy )
                    {
                        break;
                    }
                    // 0.6 s death: the sprite rises along an arc toward vecPosEd.y + 2 (vecPosEd.y
                    // was set to 1 in damageEnemy), spins three full turns and shrinks. Example:
                    // halfway it has turned 540° and is at scale 0.5.
                    float fDeadAnimRate = (Time.time - cBEnemy.fMoveStartTime) / 0.6f;
                    
                    cBEnemy.vecPos.y = MC_Math.getBezPoint(cBEnemy.vecPosSt.y, cBEnemy.vecPosEd.y + 2f, cBEnemy.vecPosEd.y, fDeadAnimRate);
                    cBEnemy.goBattleEnemy.transform.FindChild("PositionSizeChange").localPosition = cBEnemy.vecPos;
                    cBEnemy.goBattleEnemy.transform.FindChild("PositionSizeChange").localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(0, 360 * 3, fDeadAnimRate));
                    cBEnemy.goBattleEnemy.transform.FindChild("PositionSizeChange").localScale = new Vector3(1.0f - fDeadAnimRate, 1.0f - fDeadAnimRate, 1f);
                    if (1 <= fDeadAnimRate)
                    {
                        // 消失
                        Object.Destroy(cBEnemy.goBattleEnemy);
                        cBEnemy.goBattleEnemy = null;
                        // Leaves updateBattle after destroying the object, so members after this
                        // one are not updated this frame.
                        return;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// ターンエンドフェイズ
    /// </summary>
    public void turnEndPhase()
    {
        int nDamage = 0;
        // 動作済みフラグ
        bool bIsEffected = true;
        // 毒
        float fPoisonRate;
        // Settings hold percentages; a value that doesn't parse leaves 0, which makes the damage 0
        // and skips the enemy.
        float.TryParse(Singleton<MC_CommonSetting>.getInstance.Get("BATTLE_COT_SMALL"), out fPoisonRate);
        fPoisonRate /= 100.0f;
        // 猛毒
        float fDeadlyPoisonRate;
        float.TryParse(Singleton<MC_CommonSetting>.getInstance.Get("BATTLE_DOT_MIDDLE"), out fDeadlyPoisonRate);
        fDeadlyPoisonRate /= 100.0f;

        // 毒と猛毒の処理
        foreach (BattleEnemy cBEnemy in listEnemy[nBattleGroupIdx].listBattleEnemy)
        {
            // 死んでるエネミーはスルー
            if (null == cBEnemy.goBattleEnemy || cBEnemy.cL_TempEnemyDetail.HP <= 0)
            {
                continue;
            }

            nDamage = 0;

            // 毒
            if (MC_BattleMaster.isCastStatus(MC_QuestDef.E_CAST_STATUS.POIZON, cBEnemy.listL_CastStatus))
            {
                // Example: rate 5 (0.05) and HP_MAX 1000 give 50 damage. Poison takes priority
                // over deadly poison when both are present.
                nDamage = (int)(cBEnemy.cL_TempEnemyDetail.HP_MAX * fPoisonRate);
            }
            // 猛毒
            else if (MC_BattleMaster.isCastStatus(MC_QuestDef.E_CAST_STATUS.DEADLY_POIZON, cBEnemy.listL_CastStatus))
            {
                nDamage = (int)(cBEnemy.cL_TempEnemyDetail.HP_MAX * fDeadlyPoisonRate);
            }
            if (0 < nDamage)
            {
                // ダメージ処理
                if (!Debug.isDebugBuild || (Debug.isDebugBuild && !cQuest.bDebugMode[1] && !cQuest.bDebugMode[4]))
                {
                    // Counter is false, so poison ticks never start a counter; the attacker index
                    // is 0.
                    damageEnemy(cQuest.cBattle.nEncounterEnemyId, cBEnemy.nIdx, 0, nDamage, false);
                }

                // ダメージエフェクト
                cQuest.cFryMess.create(nDamage.ToString(), cQuest.cEnemy.getWorldPos(cQuest.cBattle.nEncounterEnemyId, cBEnemy.nIdx),
                        MC_QuestFryMess.E_DRAW_PATTERN.RANDOM_MOVE, 0.5f, 32, 0.5f, MC_QuestFryMess.E_FONT_COLOR.NORMAL, 0.0f);

                // 毒演出
                cQuest.cBattleEffect.create("Damage_Poison", cBEnemy.goBattleEnemy.transform.position, cBEnemy.goBattleEnemy.transform.position, cBEnemy.nIdx, MC_QuestDef.E_CHARA_TYPE.ENEMY, cBEnemy.nIdx, null, false, bIsEffected, null, cBEnemy.goBattleEnemy);
                bIsEffected = false;
            }
        }
    }

    /// <summary>
    /// ネクストターン
    /// </summary>
    public void goNextTurn(int nId)
    {
        int nIdx = listEntry.IndexOf(nId);
        foreach (BattleEnemy cBEnemy in listEnemy[nIdx].listBattleEnemy)
        {
            // 死んでるエネミーはスルー
            if (1 == cBEnemy.cL_TempEnemyDetail.IS_DEFEAT)
            {
                continue;
            }

            if (cQuest.isAlivePlayer())
            {
                // 状態異常課程
                cBEnemy.listL_CastStatus = MC_BattleMaster.courseCastStatus(cBEnemy.listL_CastStatus);

                // 状態異常更新
                _updateCastStatus(cBEnemy.nIdx);
            }
            
            // クールタイム
            if (cBEnemy.cL_TempEnemyDetail.COOL_TIME <= cBEnemy.cL_TempEnemyDetail.TEMP_COOL_TIME)
            {
                if (cBEnemy.bAttacked)
                {
                    cBEnemy.cL_TempEnemyDetail.TEMP_COOL_TIME = 0;

                    // スキル処理
                    if (0 < cBEnemy.clistL_Skill.Count)
                    {
                        // Example with SKILL_TRIGGER 2: points 1 keep normal attacks; at 2
                        // bUseSkill turns on from the first skill; the next completed turn makes
                        // 3, which clears the flag and resets points to 0.
                        cBEnemy.cL_TempEnemyDetail.SKILL_POINT++;
                        if (cBEnemy.cL_TempEnemyDetail.SKILL_TRIGGER < cBEnemy.cL_TempEnemyDetail.SKILL_POINT)
                        {
                            cBEnemy.bUseSkill = false;
                            cBEnemy.cL_TempEnemyDetail.SKILL_POINT = 0;
                        }
                        else if (cBEnemy.cL_TempEnemyDetail.SKILL_TRIGGER <= cBEnemy.cL_TempEnemyDetail.SKILL_POINT)
                        {
                            cBEnemy.bUseSkill = true;
                            cBEnemy.nUsedSkill = 0;
                        }
                    }
                }
            }
            // 状態異常［凍結］中はクールタイムを増やさない
            else if (!MC_BattleMaster.isCastStatus(MC_QuestDef.E_CAST_STATUS.FREEZE, cBEnemy.listL_CastStatus))
            {
                cBEnemy.cL_TempEnemyDetail.TEMP_COOL_TIME++;
            }
            // クールタイム更新
            cBEnemy.nCoolTime = cBEnemy.cL_TempEnemyDetail.COOL_TIME - cBEnemy.cL_TempEnemyDetail.TEMP_COOL_TIME;
            // Same UI rule as setParent: 0 turns left shows the angry icon, otherwise "あと"
            // followed by the turns left.
            if (0 == cBEnemy.nCoolTime)
            {
                cBEnemy.goAngry.SetActive(true);
                cBEnemy.goCoolTime.SetActive(false);
            }
            else
            {
                cBEnemy.goAngry.SetActive(false);
                cBEnemy.goCoolTime.SetActive(true);
                cBEnemy.goCoolTime.GetComponent<Text>().text = string.Format("あと{0}", cBEnemy.nCoolTime);
            }

            // Clears the per-turn state: the attack flag, the chosen cards and the repeat count.
            cBEnemy.bAttacked = false;
            cBEnemy.nAtkPoint.Clear();
            cBEnemy.nFrequencyCount = 0;
        }
    }

    /// <summary>
    /// エネミーの座標変更
    /// </summary>
    public void setPos( int nId )
    {
        int nIdx = listEntry.IndexOf( nId );
        // Tile coordinates are truncated to ints; the sprite is drawn 0.45 higher and 0.4 closer
        // on Z than the tile position, the same offsets movePattern uses for its hop ends.
        listEnemy[nIdx].vecWorldPos = MC_Map.getWorldPos_fromTilePos((int)listEnemy[nIdx].vecTilePos.x, (int)listEnemy[nIdx].vecTilePos.y);
        Vector3 vecImagePos = listEnemy[nIdx].vecWorldPos;
        vecImagePos.y += 0.45f;
        vecImagePos.z = listEnemy[nIdx].vecWorldPos.z - 0.4f;
        listEnemy[nIdx].goQuestEnemy.transform.localPosition = vecImagePos;
    }
    

    /// <summary>
    /// エネミーのマップ座標取得
    /// </summary>
    public Vector3 getTilePos( int nId )
    {
        int nIdx = listEntry.IndexOf( nId );
        return listEnemy[nIdx].vecTilePos;
    }

    /// <summary>
    /// エネミーのワールド座標取得
    /// </summary>
    public Vector3 getWorldPos( int nId )
    {
        int nIdx = listEntry.IndexOf( nId );
        return listEnemy[nIdx].vecWorldPos;
    }

    /// <summary>
    /// エネミーのワールド座標取得
    /// </summary>
    public Vector3 getWorldPos( int nId, int nTargetIdx )
    {
        int nIdx = listEntry.IndexOf( nId );
        // Reads the battle member's object position, so it needs a member that still has its
        // object.
        return listEnemy[nIdx].listBattleEnemy[nTargetIdx].goBattleEnemy.transform.position;
    }

    /// <summary>
    /// 行動パターン
    /// </summary>
    public void movePattern( int nId, int eMovableDir, int nDis )
    {
        int nIdx = listEntry.IndexOf( nId );

        int nPatternId;
        // Picks the digit for the current turn, counting from the left. Example: MOVE_PATTERN 1937
        // with nMoveTurnMax 4: index 0 gives exponent 3 and digit 1, index 3 gives exponent 0 and
        // digit 7.
        int nMovePatternExponent = listEnemy[nIdx].nMoveTurnMax - 1 - listEnemy[nIdx].cL_TempEnemy.MOVE_PATTERN_INDEX;
        if( 0 == nMovePatternExponent )
        {
            nPatternId = listEnemy[nIdx].cL_TempEnemy.MOVE_PATTERN % 10;
        }
        else
        {
            nPatternId = ((int)(listEnemy[nIdx].cL_TempEnemy.MOVE_PATTERN / Mathf.Pow( 10, nMovePatternExponent ))) % 10;
        }
        // Digit 0 returns without moving and without advancing MOVE_PATTERN_INDEX.
        if( 0 == nPatternId ){ return; }
        // The digit indexes MOVE_DIR, which gives directions only for 1, 3, 7 and 9 (the four
        // diagonals) and DEAD_END for the rest.
        int nMovingDir = (int)MOVE_DIR[nPatternId];
        // A direction that converts to 0, or shares no bit with the allowed-directions mask,
        // doesn't move; the turn is still used up by advancing and wrapping the index.
        if( 0 == nMovingDir || 0 == (eMovableDir & nMovingDir) )
        {
            // 移動不可
            listEnemy[nIdx].cL_TempEnemy.MOVE_PATTERN_INDEX++;
            if( listEnemy[nIdx].nMoveTurnMax <= listEnemy[nIdx].cL_TempEnemy.MOVE_PATTERN_INDEX )
            {
                listEnemy[nIdx].cL_TempEnemy.MOVE_PATTERN_INDEX = 0;
            }
            return;
        }

        // 座標設定
        Vector3 vecPos = MC_Map.getWorldPos_fromTilePos((int)listEnemy[nIdx].vecTilePos.x, (int)listEnemy[nIdx].vecTilePos.y);
        vecPos.y += 0.45f;
        vecPos.z -= 0.4f;
        listEnemy[nIdx].vecMoveStartPos = vecPos;
        // The step length nDis is passed on to the map, and the world end point gets the same
        // sprite offsets as the start.
        listEnemy[nIdx].vecTileNextPos = MC_Map.getNextTilePos((int)listEnemy[nIdx].vecTilePos.x, (int)listEnemy[nIdx].vecTilePos.y, (MC_QuestDef.E_MOVE_DIR)nMovingDir, nDis);
        vecPos = MC_Map.getWorldPos_fromTilePos((int)listEnemy[nIdx].vecTileNextPos.x, (int)listEnemy[nIdx].vecTileNextPos.y);
        vecPos.y += 0.45f;
        vecPos.z -= 0.4f;
        listEnemy[nIdx].vecMoveEndPos = vecPos;

        // 移動状態にする
        listEnemy[nIdx].eState = E_STATE.MOVE;
        listEnemy[nIdx].fAnimStartTime = Time.time;
        listEnemy[nIdx].eMove = (MC_QuestDef.E_MOVE_DIR)nMovingDir;
    }

    /// <summary>
    /// エネミーの描画のアクティブ/非アクティブ設定
    /// </summary>
    public void setActive( int nId, bool bActive )
    {
        int nIdx = listEntry.IndexOf( nId );
        listEnemy[nIdx].goQuestEnemy.SetActive( bActive );
    }

    /// <summary>
    /// バトルエネミーの描画のアクティブ
    /// </summary>
    public void drawBattleEnemy( int nId )
    {
        int nIdx = listEntry.IndexOf( nId );
        foreach (BattleEnemy cBattleEnemy in listEnemy[nIdx].listBattleEnemy)
        {
            // Members with no HP have no object, so they stay hidden.
            if (0 >= cBattleEnemy.cL_TempEnemyDetail.HP)
            {
                continue;
            }
            cBattleEnemy.goBattleEnemy.SetActive(true);
        }
        // Shown groups become the active group for every method that indexes through
        // nBattleGroupIdx, and any earlier target pick is cleared.
        nBattleGroupIdx = nIdx;

        nTargetEnemy = -1;
    }

    /// <summary>
    /// 攻撃中エネミー設定
    /// </summary>
    public void setAttackEnemy(int nId, int nCardCount)
    {
        // エネミーの生存数チェック
        if (0 == getEnemyAliveCount(nId))
        {
            bEnemyAttack = false;
            return;
        }
        nAttackEnemy = 0;
        bEnemyAttack = true;
        this.nCardCount = nCardCount;
        // Starts from member 0; _setAttackEnemy moves past dead, cooling or frozen members.
        _setAttackEnemy(nId, 0);
    }

    /// <summary>
    /// エネミー攻撃中判定
    /// </summary>
    public bool isEnemyAttack()
    {
        return bEnemyAttack;
    }
    
    /// <summary>
    /// エネミー攻撃対象
    /// </summary>
    public int getEnemyTarget(int nId)
    {
        int nIdx = listEntry.IndexOf(nId);
        int nTarget;
        // 対象指定時
        if (0 <= nTargetEnemy)
        {
            nTarget = nTargetEnemy;
        }
        // ランダム決め
        else
        {
            nTarget = 0;
            for (int i = 0; i < listEnemy[nIdx].listBattleEnemy.Count; i++)
            {
                // 待機中で順序が高くて生存しているモンスター
                if (E_BATTLE_STATE.WAIT == listEnemy[nIdx].listBattleEnemy[i].eBattleState &&
                    nTarget <= listEnemy[nIdx].listBattleEnemy[i].nOrderId &&
                    0 < listEnemy[nIdx].listBattleEnemy[i].cL_TempEnemyDetail.HP)
                {
                    nTarget = i;
                }
            }
        }
        return nTarget;
    }

    /// <summary>
    /// 防御力取得
    /// </summary>
    public int getEnemyDefValue(int nId, int nTargetIdx)
    {
        int nIdx = listEntry.IndexOf(nId);
        // Defence after the member's status effects, from the group given by ID rather than the
        // active group.
        return MC_BattleMaster.getDefense(listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDetail.DEF, listEnemy[nIdx].listBattleEnemy[nTargetIdx].listL_CastStatus);
    }

    /// <summary>
    /// バトルエネミーゲームオブジェクト取得
    /// </summary>
    public GameObject getBattleEnemyObj(int nId, int nTargetIdx)
    {
        int nIdx = listEntry.IndexOf(nId);
        return listEnemy[nIdx].listBattleEnemy[nTargetIdx].goBattleEnemy;
    }
    
    /// <summary>
    /// エネミーダメージ
    /// </summary>
    public void damageEnemy( int nId, int nTargetIdx, int nAtkIdx,int nDamage, bool bCounter )
    {
        int nIdx = listEntry.IndexOf( nId );
        // Hits on a member at 0 HP or below do nothing, so a member can't die twice or drop loot
        // twice.
        if (0 >= listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDetail.HP)
        {
            return;
        }
        // HPを減らす
        listEnemy[nIdx].listBattleEnemy[nTargetIdx].nDamageValue = nDamage;

        // バージョン0.0.60までだったらダメージを出さない
        if (MC_Master.isVarsion(new MC_Master.E_VERSION[] { MC_Master.E_VERSION.V_0_0_60 }))
        {
            if (cQuest.bDebugMode[0] || cQuest.bDebugMode[4])
            {
                nDamage = 0;
            }
        }

        listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDetail.HP -= nDamage;

        // EVENT-QuestDeckから流用
        _updateEnemyHP(nIdx, nTargetIdx);

        // HP0で撃破
        if (listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDetail.HP <= 0)
        {

            // 攻撃中？
            if (E_BATTLE_STATE.ATTACK == listEnemy[nIdx].listBattleEnemy[nTargetIdx].eBattleState)
            {
                // 攻撃終了
                nAttackEnemy++;
                if (listEnemy[nIdx].listBattleEnemy.Count <= nAttackEnemy || !cQuest.isAlivePlayer())
                {
                    bEnemyAttack = false;
                }
                // 次の攻撃へ
                else
                {
                    _setAttackEnemy(nId, nAttackEnemy);
                }
            }

            // エネミーターゲットしていたら選択解除
            if (listEnemy[nIdx].listBattleEnemy[nTargetIdx].nIdx == nTargetEnemy)
            {
                nTargetEnemy = -1;
                goTarget.SetActive(false);
            }

            // 死亡
            listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDetail.HP = 0;
            listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDetail.IS_DEFEAT = 1;
            listEnemy[nIdx].listBattleEnemy[nTargetIdx].eBattleState = E_BATTLE_STATE.DEAD;
            listEnemy[nIdx].listBattleEnemy[nTargetIdx].fMoveStartTime = Time.time;
            listEnemy[nIdx].listBattleEnemy[nTargetIdx].vecPos = Vector3.zero;
            listEnemy[nIdx].listBattleEnemy[nTargetIdx].vecPosSt = Vector3.zero;
            listEnemy[nIdx].listBattleEnemy[nTargetIdx].vecPosEd = Vector3.zero;
            listEnemy[nIdx].listBattleEnemy[nTargetIdx].vecPosEd.y = 1;

            // 撃破報酬
            int nGeted;
            // 経験値
            float fDis = 0f;
            nGeted = listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDetail.EXP;
            if (0 < nGeted)
            {
                cQuest.addGetItem(MC_QuestDef.E_ITEM.EXP, nGeted, 0, string.Empty, string.Empty);
                // The gap for the texts stacks: EXP uses 0.6, and YELL then uses 0.6 + 0.4 (or 0.4
                // with no EXP), so the texts don't overlap.
                fDis += 0.6f;
                cQuest.cFryMess.create(MC_QuestDef.FEY_MESS_EXP + nGeted, listEnemy[nIdx].listBattleEnemy[nTargetIdx].goBattleEnemy.transform.position,
                    MC_QuestFryMess.E_DRAW_PATTERN.UP_MOVE, 0.5f, 32, 0.4f, MC_QuestFryMess.E_FONT_COLOR.NORMAL, fDis);
            }
            // イエル
            nGeted = listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDetail.YELL;
            if (0 < nGeted)
            {
                fDis += 0.4f;
                cQuest.addGetItem(MC_QuestDef.E_ITEM.YELL, nGeted, 0, string.Empty, string.Empty);
                cQuest.cFryMess.create(MC_QuestDef.FEY_MESS_YELL + nGeted, listEnemy[nIdx].listBattleEnemy[nTargetIdx].goBattleEnemy.transform.position,
                    MC_QuestFryMess.E_DRAW_PATTERN.UP_MOVE, 0.5f, 32, 0.4f, MC_QuestFryMess.E_FONT_COLOR.NORMAL, fDis);
            }
            // ドロップ品
            if (null != listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDrop)
            {
                foreach (L_TEMP_ENEMY_DROP cDrop in listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDrop)
                {
                    cQuest.cBattleItem.addDropItem(cDrop, listEnemy[nIdx].listBattleEnemy[nTargetIdx].goBattleEnemy.transform.localPosition);
                    // Each drop is both shown as a battle item at the member's local position and
                    // added to the rewards, passing the enemy's GP as the amount.
                    cQuest.addGetItem((MC_QuestDef.E_ITEM)cDrop.ITEM_TYPE, listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDetail.GP, cDrop.ITEM_ID, cDrop.ICON_ASSET_NAME, cDrop.ICON_ASSET_PATH);
                }
            }

            // アイテム複製
            if (cQuest.bDebugMode[7])
            {
                for (int i = 0; i < 9; i++)
                {
                    cQuest.replicationEnemyDetail(listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDetail);
                    nGeted = listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDetail.EXP;
                    if (0 < nGeted)
                    {
                        cQuest.addGetItem(MC_QuestDef.E_ITEM.EXP, nGeted, 0, string.Empty, string.Empty);
                    }
                    nGeted = listEnemy[nIdx].listBattleEnemy[nTargetIdx].cL_TempEnemyDetail.YELL;
                    if (0 < nGeted)
                    {
                        cQuest.addGetItem(MC_QuestDef.E_ITEM.YELL, nGeted, 0, string.Empty, string.Empty);
                    }
                }
            }

            // 全滅確認は上位で処理
        }
        // 反撃確認
        else if (bCounter && MC_BattleMaster.isCastStatus(MC_QuestDef.E_CAST_STATUS.COUNTER, listEnemy[nIdx].listBattleEnemy[nTargetIdx].listL_CastStatus))
        {
            listEnemy[nIdx].listBattleEnemy[nTargetIdx].nCounterIdx = (nAtkIdx + 1);
            listEnemy[nIdx].listBattleEnemy[nTargetIdx].eBattleState = E_BATTLE_STATE.COUNTER_WAIT;

            cQuest.cBattle.nCounterCount++;
        }
    }

    /// <summary>
    /// 状態異常追加
    /// 返り値は、デバフ、デバフの基礎値
    /// </summary>
    public float addCastStatusEnemy(int nTargetIdx, L_TEMP_CAST_STATUS cLCastStatus)
    {
        // Public entry that attaches a status normally, with the chance roll and the poison rules.
        return _addCastStatus(nTargetIdx, cLCastStatus);
    }

    /// <summary>
    /// エネミー回復
    /// </summary>
    public void heal_Enemy(int nTargetIdx, int nHealPoint)
    {
        BattleEnemy cE = listEnemy[nBattleGroupIdx].listBattleEnemy[nTargetIdx];
        // HP is capped at HP_MAX, and the text shows the requested amount, not the amount actually
        // restored.
        cE.cL_TempEnemyDetail.HP += nHealPoint;

        if (cE.cL_TempEnemyDetail.HP_MAX <= cE.cL_TempEnemyDetail.HP)
        {
            cE.cL_TempEnemyDetail.HP = cE.cL_TempEnemyDetail.HP_MAX;
        }
        // HPゲージチェンジ
        _updateEnemyHP(nBattleGroupIdx, cE.nIdx);

        cQuest.cFryMess.create(string.Format(MC_QuestDef.FRY_MESS_HEART, nHealPoint), cQuest.cEnemy.getWorldPos(cQuest.cBattle.nEncounterEnemyId, nTargetIdx),
            MC_QuestFryMess.E_DRAW_PATTERN.UP_MOVE, 0.5f, 32, 0.5f, MC_QuestFryMess.E_FONT_COLOR.HEAL, 0.0f);

    }

    /// <summary>
    /// エネミー クールタイム＋
    /// </summary>
    public void plusCoolTime_Enemy(int nTargetIdx, int nCoolTime)
    {
        BattleEnemy cE = listEnemy[nBattleGroupIdx].listBattleEnemy[nTargetIdx];
        
        // クールタイムはマイナスにすれば引かれるようにしている
        cE.cL_TempEnemyDetail.TEMP_COOL_TIME -= nCoolTime;

        if (0 != nCoolTime)
        {
            // The positive case adds "+" itself; a negative number already prints its own minus
            // sign.
            string sFry = 0 < nCoolTime ? string.Format("{0}+{1}", MC_QuestDef.FEY_MESS_COOLTIME, nCoolTime) : string.Format("{0}{1}", MC_QuestDef.FEY_MESS_COOLTIME, nCoolTime);
            cQuest.cFryMess.create(sFry, cQuest.cEnemy.getWorldPos(cQuest.cBattle.nEncounterEnemyId, nTargetIdx),
                MC_QuestFryMess.E_DRAW_PATTERN.UP_MOVE, 0.5f, 32, 0.4f, MC_QuestFryMess.E_FONT_COLOR.NORMAL, 0.0f);
        }

        if (cE.cL_TempEnemyDetail.COOL_TIME <= cE.cL_TempEnemyDetail.TEMP_COOL_TIME)
        {
            cE.cL_TempEnemyDetail.TEMP_COOL_TIME = cE.cL_TempEnemyDetail.COOL_TIME;
        }
        
        // クールタイム更新
        cE.nCoolTime = cE.cL_TempEnemyDetail.COOL_TIME - cE.cL_TempEnemyDetail.TEMP_COOL_TIME;
        if (0 == cE.nCoolTime)
        {
            cE.goAngry.SetActive(true);
            cE.goCoolTime.SetActive(false);
        }
        else
        {
            cE.goAngry.SetActive(false);
            cE.goCoolTime.SetActive(true);
            cE.goCoolTime.GetComponent<Text>().text = string.Format("あと{0}", cE.nCoolTime);
        }
    }

    /// <summary>
    /// エネミー スキルポイント＋
    /// </summary>
    public void plusSkillPoint_Enemy(int nTargetIdx, int nSkillPoint)
    {
        BattleEnemy cE = listEnemy[nBattleGroupIdx].listBattleEnemy[nTargetIdx];

        // No cap or floor; goNextTurn compares the result to SKILL_TRIGGER.
        cE.cL_TempEnemyDetail.SKILL_POINT += nSkillPoint;
    }

    /// <summary>
    /// カードが震えているか
    /// </summary>
    public bool isCardShake()
    {
        for (int i = 0; i < listEnemy[nBattleGroupIdx].listBattleEnemy.Count; i++)
        {
            // Members without an object are skipped; any living member still shaking makes this
            // true.
            if (null != listEnemy[nBattleGroupIdx].listBattleEnemy[i].goBattleEnemy && listEnemy[nBattleGroupIdx].listBattleEnemy[i].goBattleEnemy.GetComponent<MC_ShakeObject>().isShake())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// エネミー生存判定
    /// </summary>
    public bool isEnemyAlive(int nIdx)
    {
        // Checks the active group, whatever ID the caller works with.
        return 0 < listEnemy[nBattleGroupIdx].listBattleEnemy[nIdx].cL_TempEnemyDetail.HP;
    }

    /// <summary>
    /// エネミーの生存数を取得
    /// </summary>
    public int getEnemyAliveCount(int nId)
    {
        int nIdx = listEntry.IndexOf(nId);
        int nCount = 0;
        foreach (BattleEnemy cEnemy in listEnemy[nIdx].listBattleEnemy)
        {
            if (0 < cEnemy.cL_TempEnemyDetail.HP)
            {
                nCount++;
            }
        }
        return nCount;
    }

    /// <summary>
    /// 対象に指定するエネミーのインデックスを取得する
    /// </summary>
    public List<int> getTargetEenmyIdx(int nId, MC_QuestDef.E_TARGET_TYPE eTarget, MC_QuestDef.E_TARGET_RANGE eRange)
    {
        List<int> list;
        List<int> nBasket;
        List<int> nRandom;
        int nIdx = listEntry.IndexOf(nId);

        nBasket = new List<int>();
        list = new List<int>();
        nRandom = new List<int>();

        switch (eTarget)
        {
            // 攻撃行動中
            case MC_QuestDef.E_TARGET_TYPE.ACTIVE:
                // ACTIVE returns the member whose attack is running, whether alive or not.
                list.Add(nAttackEnemy);
                return list;

            // 行動していない
            case MC_QuestDef.E_TARGET_TYPE.NON_ACTIVE:
                for (int i = 0; i < listEnemy[nIdx].listBattleEnemy.Count; i++)
                {
                    // 行動していない生存の敵
                    if (0 < listEnemy[nIdx].listBattleEnemy[i].cL_TempEnemyDetail.HP && i != nAttackEnemy)
                    {
                        nBasket.Add(i);
                    }
                }

                // 全部
                if (MC_QuestDef.E_TARGET_RANGE.ALL == eRange)
                {
                    list.AddRange(nBasket);
                }
                // 部分
                else if (0 < nBasket.Count)
                {
                    // Random picks use a list of non-repeating indices from MC_BattleMaster over
                    // the candidates, and (int)eRange bounds the loop.
                    nRandom = MC_BattleMaster.getNotConflictRandom(nBasket.Count);
                    for (int i = 0; i < ((int)eRange); i += 2)
                    {
                        if (nRandom.Count <= i)
                        {
                            break;
                        }
                        list.Add(nBasket[nRandom[i]]);
                    }
                }
                break;

            // それ以外
            default:
                for (int i = 0; i < listEnemy[nIdx].listBattleEnemy.Count; i++)
                {
                    // 生きてる
                    if (0 < listEnemy[nIdx].listBattleEnemy[i].cL_TempEnemyDetail.HP)
                    {
                        nBasket.Add(i);
                    }
                }

                int nBaseNum = 0;

                if (MC_QuestDef.E_TARGET_RANGE.ALL == eRange)
                {
                    list.AddRange(nBasket);
                }
                else
                {
                    // EVENT-カーソルでクリックした敵を先に登録しておく
                    if (0 <= nTargetEnemy)
                    {
                        list.Add(nTargetEnemy);
                        nBasket.Remove(nTargetEnemy);
                        nBaseNum++;
                    }
                    
                    // 余りのターゲットを順に登録
                    //  残ってる対象に余りがある場合
                    if (0 < nBasket.Count)
                    {
                        // 攻撃範囲を無作為に改名する
                        nRandom = MC_BattleMaster.getNotConflictRandom(nBasket.Count);
                        for (int i = nBaseNum; i < ((int)eRange); i += 2)
                        {
                            if (nRandom.Count <= i)
                            {
                                break;
                            }
                            list.Add(nBasket[nRandom[i]]);
                        }
                    }
                }
                break;
        }

        return list;
    }

    /// <summary>
    /// 全員死んだか
    /// </summary>
    public bool isAnnihilation(int nId)
    {
        int nIdx = listEntry.IndexOf(nId);
        for (int i = 0; i < listEnemy[nIdx].listBattleEnemy.Count; i++)
        {
            // 生きてる？
            if (0 < listEnemy[nIdx].listBattleEnemy[i].cL_TempEnemyDetail.HP)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// マスターデータベースにおけるクエストエネミーのインデックスを取得
    /// </summary>
    public int getQuestEnemyDBIdx(int nId)
    {
        int nIdx = listEntry.IndexOf(nId);
        return listEnemy[nIdx].nDBIdx;
    }

    /// <summary>
    /// 状態異常の情報を取得する
    /// </summary>
    public List<L_TEMP_CAST_STATUS> getCardCastStatus(int nId)
    {
        List<L_TEMP_CAST_STATUS> listCastStatus;
        int nIdx = listEntry.IndexOf(nId);
        listCastStatus = new List<L_TEMP_CAST_STATUS>();

        for (int i = 0; i < listEnemy[nIdx].listBattleEnemy.Count; i++)
        {
            // Flattens the statuses of every member of the group into one new list; the entries
            // themselves are the members' own status objects.
            listCastStatus.AddRange(listEnemy[nIdx].listBattleEnemy[i].listL_CastStatus);
        }
        return listCastStatus;
    }

    /// <summary>
    /// バトルエネミー情報取得
    /// </summary>
    public L_TEMP_ENEMY_DETAIL[] getAllBattleEnemyDetail(int nId)
    {
        L_TEMP_ENEMY_DETAIL[] cL_TempEnemyDetail;
        int nIdx = listEntry.IndexOf(nId);
        cL_TempEnemyDetail = new L_TEMP_ENEMY_DETAIL[listEnemy[nIdx].listBattleEnemy.Count];

        for (int i = 0; i < listEnemy[nIdx].listBattleEnemy.Count; i++)
        {
            // The array is new, but its entries are the members' own detail records.
            cL_TempEnemyDetail[i] = listEnemy[nIdx].listBattleEnemy[i].cL_TempEnemyDetail;
        }
        return cL_TempEnemyDetail;
    }

    /// <summary>
    /// 指定したスキル発動における基礎ステータスを取得する
    /// </summary>
    public float getBaseParamater( int nIdx, L_TEMP_SKILL cLSkill, int eParam, MC_QuestDef.E_CHARA_TYPE eChara, int nTarget )
    {
        float fTemp = 0f;
        float fTemp2 = 0f;
        BattleEnemy cEnemy = listEnemy[nBattleGroupIdx].listBattleEnemy[nIdx];
        // Gives the min (eParam 0) or the max (any other value) base value for a skill; SET_VALUE
        // uses VALUE_RANGE_MIN and MAX, and all other types give the same value for both.
        switch ((MC_QuestDef.E_SKILL_PARAM_BASE_TYPE)cLSkill.BASE_PARAMATER)
        {
            // 値の最大最小
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SET_VALUE:
                fTemp = cLSkill.VALUE_RANGE_MIN;
                fTemp2 = cLSkill.VALUE_RANGE_MAX;
                break;
            // スキルの発動値
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_VALUE:
                fTemp = cEnemy.fSkillEffectValue;
                fTemp2 = cEnemy.fSkillEffectValue;
                break;
            // 受けたダメージ
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.DAMAGE:
                fTemp = cEnemy.nDamageValue;
                fTemp2 = cEnemy.nDamageValue;
                break;
            // デバフの場合
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.DEF:
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.ATK:
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.MAX_HP:
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.HP:
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.HP_GAP:
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_TRIGGER:
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_POINT:
            case MC_QuestDef.E_SKILL_PARAM_BASE_TYPE.SKILL_POINT_GAP:
                // Attack skills read the stat from the caster; other skills read it from the
                // target, an enemy through _getBaseParamater or a card through the deck at nTarget
                // - 1.
                if (cLSkill.SKILL_TYPE == (int)MC_QuestDef.E_SKILL.ATK ||
                    cLSkill.SKILL_TYPE == (int)MC_QuestDef.E_SKILL.REPEAT_ATTACK)
                {
                    fTemp = fTemp2 = _getBaseParamater(nIdx, cLSkill);
                }
                else
                {
                    if (eChara == MC_QuestDef.E_CHARA_TYPE.ENEMY)
                    {
                        fTemp = fTemp2 = _getBaseParamater(nTarget, cLSkill);
                    }
                    else
                    {
                        fTemp = fTemp2 = cQuest.cQuestDeck.getBaseParamater(nTarget - 1, cLSkill, 0, eChara, nTarget);
                    }
                }
                
                break;
        }

        // Base types not listed in the switch leave both values at 0.
        float fResult = 0 == eParam ? fTemp : fTemp2;
        return fResult;
    }

    /// <summary>
    /// 戦闘終了後、エネミーの状態を記録しつつ状態異常を掃除する
    /// </summary>
    public void continueEnemy(int nId)
    {
        int nIdx = listEntry.IndexOf(nId);
        for (int i = 0; i < listEnemy[nIdx].listBattleEnemy.Count; i++)
        {
            BattleEnemy cE = listEnemy[nIdx].listBattleEnemy[i];

            // デバフ以外の状態異常を削除
            MC_BattleMaster.releaseCastStatus(cE.listL_CastStatus, MC_QuestDef.E_CAST_STATUS.BUFF);

            // 状態異常更新
            _updateCastStatus(i);
        }
    }
}
