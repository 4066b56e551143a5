/*
 * Runs one card battle as a per-frame state machine: update() advances the private phase and then
 * ticks the items, character skills, effects, deck and enemies. Outside callers feed it through
 * setCardIdx, skipCardSet, autoCardSet, usePlayerSkill, continueGame and retireGame, which change
 * the shared card list, skill flags or phase. Both init and setup must run before update, since it
 * dereferences the quest, deck, enemy and effect objects they store. A turn goes START,
 * TELOP_WAIT, WAIT, ATTACK_TELOP, ATTACK, ENEMY_TURN, TURN_END, JUDGEMENT, BACK_WAIT, then back to
 * START or to a win or lose ending.
 */
using UnityEngine;
using System.Collections.Generic;

public class Battle {
	private Battle.E_PHASE ePhase;

	/// <summary>
	/// Cleared in setup and set on the first START that finds the battle still running, so the
	/// start voice plays once per setup.
	/// </summary>
	bool bBattleStart;
	public int nBattleType;
	public int nEncounterEnemyId;

	/// <summary>
	/// Only reset here; nothing in this class reads or changes it.
	/// </summary>
	public int nCounterCount;
	Quest cQuest;
	public bool bUseCardSkill;
	/// <summary>
	/// Set when START fires the friend skill and cleared on the next START, which is where the
	/// friend skill navigation is shown.
	/// </summary>
	bool bUsedFriendSkill;
	/// <summary>
	/// Set by usePlayerSkill; while true, JUDGEMENT does not advance the turn unless every enemy is
	/// dead, and BACK_WAIT returns to WAIT instead of START.
	/// </summary>
	bool bUseMagicalSkill;
	public bool bAutoSet;
	MC_QuestDeck cDeck;

	// 攻撃するカードのカードIDリスト
	public List<int> listAtkCardId;

	MC_QuestEnemy cEnemy;
	MC_BattleEffect cEffect;

	private const int SET_CARD_MAX = 3;

	/// <summary>
	/// autoCardSet compares phases with &gt;, so the declaration order here is part of the logic.
	/// </summary>
	private enum E_PHASE {
		START,
		TELOP_WAIT,
		WAIT,
		ATTACK_TELOP,
		ATTACK,
		ENEMY_TURN,
		SKILL_TELOP,
		PLAYER_SKILL,
		TURN_END,
		JUDGEMENT,
		BACK_WAIT,
		LOSE_TELOP,
		CONTINUE,
		END,
	}

	public enum E_BATTLE_RESULT {
		WIN,
		LOSE,
	};

	public Battle() {}
	
	public void init( Quest cQuest ) {
		this.ePhase = E_PHASE.START;
		this.nCounterCount = 0;
		this.cQuest = cQuest;
		this.listAtkCardId = new List<int>();
		this.bAutoSet = false;
		this.bUsedFriendSkill = false;
		this.bUseCardSkill = false;
		this.bUseMagicalSkill = false;
	}

	public void setup(MC_QuestDeck cDeck, MC_QuestEnemy cEnemy, MC_BattleEffect cEffect, int nEncounterEnemyId) {
		this.ePhase = E_PHASE.START;
		this.nEncounterEnemyId = nEncounterEnemyId;
		this.cDeck = cDeck;
		this.cEnemy = cEnemy;
		this.cEffect = cEffect;
		this.bAutoSet = false;
		this.bBattleStart = false;
	}

	public void remove() {
	}
	
	public void update() {
		switch(ePhase) {
		case E_PHASE.START:
			// break still runs the subsystem updates after the switch, but each return below skips
			// them for this frame.
			if ( !cDeck.isCardMoveEnd() ) {
				break;
			}

			if ( !cQuest.cTelop.isAnimComplete() ) {
				return;
			}

			// バトル開始ナビゲーション
			if ( Singleton<MC_Navigation>.getInstance.drawNavigation("BattleStage", "BattleStart") ) {
				return;
			}
			
			// 2回目以降の場合
			if ( Singleton<MC_Navigation>.getInstance.drawNavigation("BattleStage", "2") ) {
				return;
			}
			// カードスキル使用後発動か
			if ( bUseCardSkill && Singleton<MC_Navigation>.getInstance.drawNavigation("BattleStage", "Skill") ) {
				bUseCardSkill = false;
				return;
			}
			if ( cQuest.cChara.isUseSkill_player(cQuest.nPlayerId) && Singleton<MC_Navigation>.getInstance.drawNavigation("BattleStage", "MagicalSkill") ) {
				return;
			}
			if ( bUsedFriendSkill ) {
				bUsedFriendSkill = false;
				if ( Singleton<MC_Navigation>.getInstance.drawNavigation("BattleStage", "FriendSkill") ) {
					return;
				}
			}

			// Clearing the list at turn start keeps last turn's choices out of slot numbering and
			// the SET_CARD_MAX check.
			this.listAtkCardId.Clear();

			if ( cEnemy.getEnemyAliveCount(nEncounterEnemyId) == 0 || !cQuest.isAlivePlayer() ) {
				ePhase = E_PHASE.BACK_WAIT;
			}
			else {

				// 戦闘開始SE
				if ( !bBattleStart ) {
					MC_BattleMaster.playSe(MC_QuestDef.E_SE.V_BATTLE_START);
					bBattleStart = true;
				}

				// フレンドスキルを発動可能なら
				if ( cQuest.isUseFriendSkill() ) {
					bUsedFriendSkill = true;
					ePhase = E_PHASE.PLAYER_SKILL;
					cQuest.cChara.useFriendSkill(cQuest.listFriendId[0]);
				}
				else {
					ePhase = E_PHASE.TELOP_WAIT;
				}
			}
			break;
		case E_PHASE.TELOP_WAIT:
			// A result of 0 or more is a card index that can still be set; a negative result skips
			// card selection and attacks with the empty list.
			if ( 0 <= cDeck.desendingOrderCard_setCard() ) {

				cQuest.cCircle.drawBattleCircle();

				cQuest.playTelop(MC_Telop.E_TELOP.BATTLE_SET_CARD);
				ePhase = E_PHASE.WAIT;

				// 主人公保持スキル使用可能ならボタン有効化
				if ( cQuest.cChara.isUseSkill_player(cQuest.nPlayerId) ) {
					cQuest.cQuestUI.goBattleSkillBtn.transform.GetComponent<UnityEngine.UI.Button>().interactable = true;
				}
			}
			else {
				ePhase = E_PHASE.ATTACK_TELOP;
			}
			break;
		case E_PHASE.WAIT:

			// 制限時間ゲージ初期化
			if ( cQuest.cBattleCountDown.isPlay() ) {
				cQuest.cBattleCountDown.play();
				cQuest.cQuestDeck.resumptionCardMove();
			}

			// 並び替え中のカードが存在しているか
			int nDescendingOrderCard = cDeck.desendingOrderCard_setCard();

			// オート実行がONならカードをセットする
			if ( bAutoSet ) {
				
				if ( 0 <= nDescendingOrderCard ) {
					// カードをセットする
					setCardIdx(nDescendingOrderCard);
				}
				else {
					// ターン開始
					this.skipCardSet(false);
				}
			}

			// 攻撃するカードを３枚お互い選択したとき、またはタイムオーバー時
			if ( ( SET_CARD_MAX <= this.listAtkCardId.Count  
					&& cDeck.isCardMoveEnd() )
					|| nDescendingOrderCard == -1 ) {							//----- タイムオーバー時

				if ( 0 < listAtkCardId.Count ) {
					cQuest.playTelop( MC_Telop.E_TELOP.BATTLE_ATTACK ); 
				}

				// 全スピード値以外をクイックタイムにする
				if ( SET_CARD_MAX <= this.listAtkCardId.Count ) {
					cQuest.cCircle.setQuickTime( cQuest.cBattleCountDown.getAnimTime() );
				}

				// 主人公保持スキルを使用不可にする
				cQuest.cQuestUI.goBattleSkillBtn.transform.GetComponent<UnityEngine.UI.Button>().interactable = false;

				// ボーナスバフ設定
				cDeck.getCircleBonusPoint(listAtkCardId);								

				// 円グラフ停止
				cQuest.cCircle.stopBattleCircle();

				ePhase = E_PHASE.ATTACK_TELOP;
			}
			break;
		case E_PHASE.ATTACK_TELOP:
			
			if ( !cQuest.cTelop.isAnimComplete() ) {
				break;
			}
			
			// クエストスタッフへ通知
			cDeck.attackCard(listAtkCardId);
			
			// 制限時間ゲージ非表示
			cQuest.cBattleCountDown.hide();
			
			// 円グラフ非表示
			cQuest.cCircle.hideBattleCircle();
			
			ePhase = E_PHASE.ATTACK;
			break;
		case E_PHASE.ATTACK:
			
			// バトルステージ側は、スタッフの全てのスッタフが終わったタイミングで次の
			// 状態に移る。スタッフは、アニメが終わるタイミングで終了通知を送ってくる
			if ( cDeck.isCardAttack() || !cEffect.isAnimComplete() ) {
				break;
			}
			
			// 敵の攻撃準備開始
			cEnemy.setAttackEnemy(nEncounterEnemyId, this.listAtkCardId.Count); 
			
			this.ePhase = E_PHASE.ENEMY_TURN;
			break;
		case E_PHASE.ENEMY_TURN:
			
			// バトルステージ側は、スタッフの全てのスッタフが終わったタイミングで次の
			// 状態に移る。スタッフは、アニメが終わるタイミングで終了通知を送ってくる
			if ( cEnemy.isEnemyAttack() || !cEffect.isAnimComplete() ) {
				break;
			}
			
			ePhase = E_PHASE.TURN_END;

			break;
		case E_PHASE.PLAYER_SKILL:

			if ( cQuest.cChara.isPlayerSkill() ) {
				break;
			}

			ePhase = E_PHASE.JUDGEMENT;
			break;
		case E_PHASE.TURN_END:

			cDeck.turnEndPhase();
			cEnemy.turnEndPhase();

			ePhase = E_PHASE.JUDGEMENT;
			break;
		case E_PHASE.JUDGEMENT:
			
			// Waits for shakes, card attacks and effects to settle before deciding the turn's
			// outcome.
			if ( cDeck.isCardShake() || cEnemy.isCardShake() || cDeck.isCardAttack() || !cEffect.isAnimComplete() ) {
				break;
			}

			// スキル未使用、またはスキル使用で敵を全滅させた場合に実行する
			if ( (!bUseMagicalSkill && !bUsedFriendSkill) 
			    || (bUsedFriendSkill && (cQuest.getEnemyAliveCount() == 0)) 
			    || (bUseMagicalSkill && (cQuest.getEnemyAliveCount() == 0)) ) {
				
				cQuest.cBattleCountDown.hide();
				cDeck.addSkillPoint(listAtkCardId);
				cDeck.comebackAttackCard();
				cEnemy.goNextTurn(nEncounterEnemyId);
				bUseMagicalSkill = false;
			}

			cQuest.saveLocalData_battle();
			ePhase = E_PHASE.BACK_WAIT;

			break;
		case E_PHASE.BACK_WAIT:

			// バトル側は、スタッフの全てのスタッフが終わったタイミングで次の
			// 状態に移る。スタッフは、アニメが終わるタイミングで終了通知を送ってくる
			if ( !bUseMagicalSkill && !cDeck.isCardMoveEnd() ) {
				break;
			}

			// 勝敗判定
			if ( !cQuest.isAlivePlayer() ) {
				setBattleResult(E_BATTLE_RESULT.LOSE);
			}
			else if ( cEnemy.getEnemyAliveCount(nEncounterEnemyId) == 0 ) {
				setBattleResult(E_BATTLE_RESULT.WIN);
			}
			
			// 主人公保持スキルを使用した場合は
			else if ( bUseMagicalSkill ) {
				bUseMagicalSkill = false;

				// 主人公保持スキル使用可能ならボタン有効化
				if ( cQuest.cChara.isUseSkill_player(cQuest.nPlayerId) ) {
					cQuest.cQuestUI.goBattleSkillBtn.transform.GetComponent<UnityEngine.UI.Button>().interactable = true;
				}

				ePhase = E_PHASE.WAIT;
			}
			else {

				ePhase = E_PHASE.START;
			}
			break;
		case E_PHASE.LOSE_TELOP:
			
			if ( !cQuest.cTelop.isAnimComplete() ) {
				break;
			}

			// 敵非表示
			GameObject.Find("Quest/UI_Canvas/Battle_UI/Enemy").SetActive( false );

			// コンティニュー選択
			if ( cQuest.cLTempStage.DENY_CONTINUE == 0 ) {
                MC_BattleMaster.drawWindow("Win_Continue", new MC_WindowMng.OnButtonClick(cQuest.onWindowClick));
			}
			// コンティニュー不可＝購入無しの場合はすぐに終了
			else {
				cQuest.endBattlePhase();
				MC_BattleMaster.playSe(MC_QuestDef.E_SE.V_BATTLE_RETIRE);
			}
			ePhase = E_PHASE.CONTINUE;
			break;
		case E_PHASE.CONTINUE:
			break;
		case E_PHASE.END:
			// Runs endBattlePhase on each update where enemies are wiped out, cards are settled
			// and the telop is finished, since the phase stays END.
			if ( cEnemy.isAnnihilation(nEncounterEnemyId) && cDeck.isCardMoveEnd() && cQuest.cTelop.isAnimComplete() ) {
				cQuest.endBattlePhase();
			}
			break;
		}
		cQuest.cBattleItem.update();
		cQuest.cChara.updateSkill();
		
		cEffect.update();

		cDeck.updateBattle();

		cEnemy.updateBattle(nEncounterEnemyId);
	}

	// カードセットフェイズ
	public bool isCardSetPhase() {
		// True only in WAIT while the list holds fewer than MC_QuestDef.CIRCLE_NUM cards.
		return ( ePhase == E_PHASE.WAIT && this.listAtkCardId.Count < MC_QuestDef.CIRCLE_NUM );
	}

	public bool isSetAttackCard() {
		return ( 0 < this.listAtkCardId.Count );
	}

	/// <summary>
	/// Adds one card at most SET_CARD_MAX times per turn, and each card gets its own gauge
	/// animation. Example: with an empty list the gauge is drawn, the index is added and the deck
	/// and circle get slot 0; the third call uses CardSet03 and slot 2.
	/// </summary>
	public void setCardIdx(int nIdx) {
		if ( SET_CARD_MAX <= this.listAtkCardId.Count ) {
			return;
		}

		// 制限時間ゲージアニメ
		if ( this.listAtkCardId.Count == 0 ) {
			cQuest.cBattleCountDown.draw();
		}
		else if ( this.listAtkCardId.Count == 1 ) {
			cQuest.cBattleCountDown.setAnim("CardSet02");
		}
		else {
			cQuest.cBattleCountDown.setAnim("CardSet03");
		}

		this.listAtkCardId.Add( nIdx );
		cDeck.setAttackCard(nIdx, listAtkCardId.Count-1);
		cQuest.cCircle.stopRot( listAtkCardId.Count-1 );
	}

	/// <summary>
	/// WIN leads to END and LOSE to LOSE_TELOP; each also plays its telop and sounds.
	/// </summary>
	public void setBattleResult(E_BATTLE_RESULT eResult) {
		if ( eResult == E_BATTLE_RESULT.WIN ) {
			cQuest.playTelop( MC_Telop.E_TELOP.BATTLE_WIN ); 
			cQuest.playBattleSE(MC_QuestDef.E_BATTLE_SE.J_BATTLE_WIN);
			MC_BattleMaster.playSe( MC_QuestDef.E_SE.V_BATTLE_WIN );
			ePhase = E_PHASE.END;
		}
		else if ( eResult == E_BATTLE_RESULT.LOSE ) {
			cQuest.playTelop( MC_Telop.E_TELOP.BATTLE_LOSE );
			Singleton<AudioMng>.getInstance.stopBGM(0.0f);
			cQuest.playBattleSE(MC_QuestDef.E_BATTLE_SE.J_BATTLE_LOSE);
			ePhase = E_PHASE.LOSE_TELOP;
		}
	}

	// カードスキップ
	public void skipCardSet(bool bTimeOver) {
		// Ignored outside the card-set phase or before any card is set, so at least one card
		// always attacks.
		if ( this.isCardSetPhase() == false || this.listAtkCardId.Count == 0) return;

		
		// 制限時間ゲージアニメ
		if ( !bTimeOver ) {
			
			// One card gets the halfway animation; two get CardSet03.
			if ( this.listAtkCardId.Count == 1 ) {
				cQuest.cBattleCountDown.setAnim("CardSetHalfway");
			}
			else {
				cQuest.cBattleCountDown.setAnim("CardSet03");
			}
		}

		// ボーナスバフ設定
		cDeck.getCircleBonusPoint(listAtkCardId);

		cQuest.playTelop( MC_Telop.E_TELOP.BATTLE_ATTACK ); 

		cQuest.cCircle.stopBattleCircle();
		ePhase = E_PHASE.ATTACK_TELOP;
	}
	
	// 自動セット
	public void autoCardSet() {
		// Toggles only in phases declared up to JUDGEMENT; BACK_WAIT, LOSE_TELOP, CONTINUE and END
		// ignore it.
		if ( ePhase > E_PHASE.JUDGEMENT ) {
			return;
		}

		this.bAutoSet = !this.bAutoSet;
	}

	public void retireGame() {
		// Set END before endBattlePhase so update does not stay in CONTINUE.
		this.ePhase = E_PHASE.END;
		cQuest.endBattlePhase();
	}

	public void continueGame() {
		// BACK_WAIT checks the outcome again on the next update.
		this.ePhase = E_PHASE.BACK_WAIT;
		// Find gives nothing for the enemies hidden at LOSE_TELOP; the battle UI still holds them.
		cQuest.cQuestUI.goBattleUI.transform.FindChild("Enemy").gameObject.SetActive( true );
		cQuest.saveLocalData_battle();
	}

	// 主人公保持スキル使用
	public bool usePlayerSkill() {

		// Returns false while a skill is already running; from any other phase it jumps to
		// PLAYER_SKILL, and that phase is left for JUDGEMENT once cChara.isPlayerSkill() is false.
		if ( this.ePhase == E_PHASE.PLAYER_SKILL ) {
			return false;
		}

		this.ePhase = E_PHASE.PLAYER_SKILL;
		this.bUseMagicalSkill = true;

		cQuest.cQuestUI.goBattleSkillBtn.transform.GetComponent<UnityEngine.UI.Button>().interactable = false;

		return true;
	}


}
