/*
 * Builds the quest-scene HUD and the battle HUD from prefabs, then keeps their HP gauges, HP
 * labels and collected-item display in step. init must run first, because both setup methods and
 * every button handler go through the Quest component it caches. Both setupQuestUI and
 * setupBattleUI must have run before update or updateHpBar, since those two write to the quest and
 * battle gauges together. Buttons forward taps to Quest.onClick or Quest.onLongTap. Each panel
 * gets an MC_DrawStyle and is registered with Quest through addDrawParts_quest or
 * addDrawParts_battle.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// クエストシーン構成要素：UI
/// </summary>
public class MC_QuestUI
{
	const string HIERARCHY_PROGRESS = "Quest/UI_Canvas/Quest_UI/Upper/Progress_Base/";
	private Quest cQuest;
	/// <summary>
	/// HP_Base of the quest HUD; its HP child Text shows the spaced "HP / total" label written by
	/// updateHpBar.
	/// </summary>
	public	GameObject goQuestHp;
	private GameObject goQuestHpBar;
	/// <summary>
	/// Phase of the low-HP flash, advanced by 0.1 on each update call while flashing and reset to 0
	/// whenever updateHpBar runs.
	/// </summary>
	private float fFlashingTime;	/// HPゲージ演出用：時間
	private GameObject goGetItem;	/// 取得アイテムのコンテナ
	/// <summary>
	/// Every icon created by updateGetItem is appended here, and nothing in this class removes
	/// them.
	/// </summary>
	private List<GameObject> listGetItem;	/// 取得アイテムのリスト
	/// <summary>
	/// Running GP total, reset to 0 in setupQuestUI and raised only by GP items in updateGetItem.
	/// </summary>
	private int nGp;				/// 獲得GP
	private GameObject goGp;		/// 獲得GP

	public GameObject goBattleUI;
	private GameObject goBattleHp;
	private GameObject goBattleHpBar;
	/// <summary>
	/// Heart icon that rides along the battle HP gauge; updateHpBar sets its x position from the
	/// gauge's fill.
	/// </summary>
	private GameObject goBattleHpIcon;
	public GameObject goBattleAutoBtn;
	public GameObject goBattleSkillBtn;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MC_QuestUI( )
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void	init()
	{
		// GameObject.Find returns null when no active object is named Quest, so GetComponent here
		// throws if the scene lacks it.
		cQuest = GameObject.Find("Quest").GetComponent<Quest>();
	}

	/// <summary>
	/// クエストUI作成
	/// </summary>
	public void	setupQuestUI()
	{
		GameObject goUI_Base;

		/// ベース
		{
			// Instantiates the prefab that ResourceMng loads under the key Quest_UI; the same key
			// is unloaded at the end of this method, after all children have been configured.
			goUI_Base = GameObject.Instantiate( SingletonMono<ResourceMng>.getInstance.load("Quest_UI", "Graphics/Quest/Prefab/Quest_UI") ) as GameObject;

			goUI_Base.transform.SetParent( GameObject.Find("Quest/UI_Canvas/").transform );
			// The name matters: the Find paths below and in the click handlers all start with
			// Quest/UI_Canvas/Quest_UI, so renaming the object breaks them.
			goUI_Base.name = "Quest_UI";
			goUI_Base.transform.localPosition = Vector3.zero;
			goUI_Base.transform.localScale = Vector3.one;
			// A zero sizeDelta makes the rect exactly the size of the area spanned by its anchors.
			goUI_Base.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
		}

		/// ユーザー情報バー
		{
			GameObject		goParent = GameObject.Find("Quest/UI_Canvas/Quest_UI/Upper");

			goParent.AddComponent<MC_DrawStyle>();
			// The upper bar gets an MC_DrawStyle set up with upward movement and is registered
			// with Quest through addDrawParts_quest.
			goParent.GetComponent<MC_DrawStyle>().setup( 0.5f, MC_DrawStyle.E_ANIM_TYPE.MOVE, MC_DrawStyle.E_ANIM_MOVE_DIR.UP, MC_DrawStyle.E_INTER_TYPE.BEZIERS
														,0.5f, 0.8f, MC_DrawStyle.E_ANIM_TYPE.MOVE, MC_DrawStyle.E_ANIM_MOVE_DIR.UP, MC_DrawStyle.E_INTER_TYPE.BEZIERS
														,0.5f, 0.2f );
			cQuest.addDrawParts_quest(goParent);

			/// SpeedUp Button
			Button btn = goParent.transform.FindChild("SpeedUp_Btn" ).GetComponent<Button>();
			// Quest.onClick receives the button object, which is looked up again by its hierarchy
			// path at click time.
			btn.onClick.AddListener( () => {
				cQuest.onClick(GameObject.Find("Quest/UI_Canvas/Quest_UI/Upper/SpeedUp_Btn"));
			} );

			// The stored speed setting selects the icon: exactly 1.5 shows speed_on, and any other
			// value shows speed_off.
			if ((float)Singleton<MC_PlayerPrefs>.getInstance.getData( MC_PlayerPrefs.E_KEY.QUEST_SPEEDUP ) == 1.5f ) {
				goParent.transform.FindChild("SpeedUp_Btn").GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_QuestUI","speed_on.png");
			}
			else {
				goParent.transform.FindChild("SpeedUp_Btn").GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_QuestUI","speed_off.png");
			}

			/// Pause Button
			goParent.transform.FindChild("Pause_Btn").GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_QuestUI","Quest_MenuButton.png");
			goParent.transform.FindChild("Pause_Btn").gameObject.AddComponent<MC_MouseEvent>();
			// Pause goes through MC_MouseEvent, which exposes separate short-tap and long-tap
			// callbacks; a short tap goes to Quest.onClick.
			goParent.transform.FindChild("Pause_Btn").GetComponent<MC_MouseEvent>().onShortTap = (GameObject go ) => {
				cQuest.onClick(GameObject.Find("Quest/UI_Canvas/Quest_UI/Upper/Pause_Btn"));
			};

			// The long-tap handler is attached only when MC_Master.isVarsion returns true for the
			// given enum value; otherwise a long tap on pause has no handler from this class.
			if ( MC_Master.isVarsion( MC_Master.E_VERSION.V_0_0_60 ) )
			{
				goParent.transform.FindChild("Pause_Btn").GetComponent<MC_MouseEvent>().onLongTap = (GameObject go ) => {
					cQuest.onLongTap(GameObject.Find("Quest/UI_Canvas/Quest_UI/Upper/Pause_Btn"));
				};
			}
			// While IS_TUTORIAL_DONE is 0, the pause button is deactivated and cannot be tapped.
			if (0 == Singleton<MC_GameData>.getInstance.cU_Status.IS_TUTORIAL_DONE) {
				goParent.transform.FindChild("Pause_Btn").gameObject.SetActive (false);
			}
		}

		/// ステータス
		{
			GameObject		goParent = GameObject.Find("Quest/UI_Canvas/Quest_UI/Under");

			goParent.AddComponent<MC_DrawStyle>();
			goParent.GetComponent<MC_DrawStyle>().setup( 0.5f, MC_DrawStyle.E_ANIM_TYPE.MOVE, MC_DrawStyle.E_ANIM_MOVE_DIR.DOWN, MC_DrawStyle.E_INTER_TYPE.BEZIERS
														,0.3f, 0.5f, MC_DrawStyle.E_ANIM_TYPE.MOVE, MC_DrawStyle.E_ANIM_MOVE_DIR.DOWN, MC_DrawStyle.E_INTER_TYPE.BEZIERS
														,0.5f, 0.2f );
			cQuest.addDrawParts_quest(goParent);

			/// HP
			goParent.transform.FindChild("HP_Base").GetComponent<Image>().sprite			= Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_QuestUI","Quest_HPGauge_Background.png");
			goParent.transform.FindChild("HP_Base/HP_Gauge_Mask").GetComponent<Image>().sprite	= Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_QuestUI","Quest_HPGauge.png");
			goParent.transform.FindChild("HP_Base/HP_Gauge_Mask/HP_Gauge").GetComponent<Image>().sprite	= Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_QuestUI","Quest_HPGauge.png");
			// The gauge kept here is the inner HP_Gauge, whose x scale is the fill ratio set by
			// updateHpBar and read by update.
			goQuestHp = goParent.transform.FindChild("HP_Base").gameObject;
			goQuestHpBar = goParent.transform.FindChild("HP_Base/HP_Gauge_Mask/HP_Gauge").gameObject;
			goQuestHp.transform.FindChild("HP").GetComponent<Text>().font = SingletonMono<ResourceMng>.getInstance.getResource("Font") as Font;
			fFlashingTime = 0;

			/// Deck
			goParent.transform.FindChild("Deck_Base").GetComponent<Image>().sprite			= Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_QuestUI","Quest_Deck_Background.png");

			/// GetItem
			goParent.transform.FindChild("GetItem_Base").GetComponent<Image>().sprite		= Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_QuestUI","Quest_GetItem_Background.png");
			goGetItem = goParent.transform.FindChild("GetItem_Base/Grid").gameObject;
			listGetItem = new List<GameObject>();
			// nGp and listGetItem start empty each time the quest HUD is built. The GP label text
			// itself is not reset here, so it shows whatever the prefab holds until the first GP
			// item arrives.
			nGp = 0;
			goGp = goParent.transform.FindChild("GetItem_Base/GP").gameObject;
			goGp.GetComponent<Text>().font = SingletonMono<ResourceMng>.getInstance.getResource("Font") as Font;
		}

		SingletonMono<ResourceMng>.getInstance.unload("Quest_UI");
	}

	/// <summary>
	/// バトルUI作成
	/// </summary>
	public void	setupBattleUI()
	{
		GameObject		goUI_Base;

		/// ベース
		{
			// Unlike the quest HUD, this prefab comes from the quest asset bundle via
			// AssetBundleMng and is not unloaded afterwards.
			goUI_Base = GameObject.Instantiate( Singleton<AssetBundleMng>.getInstance.getAssetBundle("quest").LoadAsset("Battle_UI") ) as GameObject;
			goUI_Base.transform.SetParent( GameObject.Find("Quest/UI_Canvas/").transform );
			// Named Battle_UI because the Auto, Skip and Skill click handlers find their buttons
			// by paths that start with Battle_UI.
			goUI_Base.name = "Battle_UI";
			goUI_Base.transform.localPosition = Vector3.zero;
			goUI_Base.transform.localScale = Vector3.one;
			goUI_Base.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

			/// 背景
			goUI_Base.transform.FindChild("BackGround").GetComponent<Image>().material = cQuest.mtlSpriteDefault;
			// The background takes Quest's mtlSpriteDefault material, gets a fade-type
			// MC_DrawStyle and is registered through addDrawParts_battle.
			goUI_Base.transform.FindChild("BackGround").gameObject.AddComponent<MC_DrawStyle>();
			goUI_Base.transform.FindChild("BackGround").GetComponent<MC_DrawStyle>().setup( 0.3f, MC_DrawStyle.E_ANIM_TYPE.FADE, MC_DrawStyle.E_ANIM_MOVE_DIR.DOWN, MC_DrawStyle.E_INTER_TYPE.BEZIERS
																							,0.5f, 0f, MC_DrawStyle.E_ANIM_TYPE.FADE, MC_DrawStyle.E_ANIM_MOVE_DIR.DOWN, MC_DrawStyle.E_INTER_TYPE.BEZIERS
																							,0.5f, 0f );
			cQuest.addDrawParts_battle(goUI_Base.transform.FindChild("BackGround").gameObject);
		}

		/// ユーザー情報バー
		{
			// The Auto button starts with the autobtn_off sprite; its clicks reach Quest.onClick
			// with the button found by path.
			goBattleAutoBtn = goUI_Base.transform.FindChild("PlayerArea/Upper/Auto_Btn").gameObject;
			goBattleAutoBtn.GetComponent<Image>().sprite	= Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_QuestUI","autobtn_off.png");
			goBattleAutoBtn.GetComponent<Button>().onClick.AddListener( () => {
				cQuest.onClick(GameObject.Find("Battle_UI/PlayerArea/Upper/Auto_Btn"));
			} );
			goUI_Base.transform.FindChild("PlayerArea/Upper/Skip_Btn").GetComponent<Button>().onClick.AddListener( () => {
				cQuest.onClick(GameObject.Find("Battle_UI/PlayerArea/Upper/Skip_Btn"));
			} );

			goUI_Base.transform.FindChild("PlayerArea/Upper/Pause_Btn").gameObject.AddComponent<MC_MouseEvent>();
			goUI_Base.transform.FindChild("PlayerArea/Upper/Pause_Btn").GetComponent<MC_MouseEvent>().onShortTap = (GameObject go ) => {
				// The battle's pause button has the quest UI's name, so both share one handler path
				// (the quest UI's button is hidden, so Find would not reach it, during a battle).
				cQuest.onClick(go);
			};

			if ( MC_Master.isVarsion( MC_Master.E_VERSION.V_0_0_60 ) )
			{
				// Uses the same isVarsion gating as the quest pause button, but here the
				// callback's own GameObject is passed on.
				goUI_Base.transform.FindChild("PlayerArea/Upper/Pause_Btn").GetComponent<MC_MouseEvent>().onLongTap = (GameObject go ) => {
					cQuest.onLongTap(go);
				};
			}
			if (0 == Singleton<MC_GameData>.getInstance.cU_Status.IS_TUTORIAL_DONE) {
				goUI_Base.transform.FindChild("PlayerArea/Upper/Pause_Btn").gameObject.SetActive (false);
			}
		}

		/// ステータス
		{
			// The skill button starts non-interactable, so its click handler cannot fire until
			// interactable is set back to true elsewhere.
			goBattleSkillBtn = goUI_Base.transform.FindChild("PlayerArea/Under/Deck_Base/Skill_Button").gameObject;
			goBattleSkillBtn.transform.GetComponent<Button>().onClick.AddListener( () => {
				cQuest.onClick( GameObject.Find("Battle_UI/PlayerArea/Under/Deck_Base/Skill_Button") );
			} );
			goBattleSkillBtn.transform.GetComponent<Button>().interactable = false;

			goBattleHp		= goUI_Base.transform.FindChild("PlayerArea/Under/Deck_Base/HP_Base").gameObject;
			goBattleHpBar	= goUI_Base.transform.FindChild("PlayerArea/Under/Deck_Base/HP_Base/HP_Gauge_Mask/HP_Gauge").gameObject;
			goBattleHpIcon	= goUI_Base.transform.FindChild("PlayerArea/Under/Deck_Base/HP_Base/HP_Gauge_Symbol/HP_Heart").gameObject;
			goBattleHp.transform.FindChild("HP").GetComponent<Text>().font = SingletonMono<ResourceMng>.getInstance.getResource("Font") as Font;
			// goBattleUI is assigned only after the battle HP references are stored, giving
			// callers the root of the whole battle HUD.
			goBattleUI = goUI_Base;

			// Deck_Base slides downward through its MC_DrawStyle and is registered with the battle
			// draw parts.
			goUI_Base.transform.FindChild("PlayerArea/Under/Deck_Base").gameObject.AddComponent<MC_DrawStyle>();
			goUI_Base.transform.FindChild("PlayerArea/Under/Deck_Base").GetComponent<MC_DrawStyle>().setup( 0.3f, MC_DrawStyle.E_ANIM_TYPE.MOVE, MC_DrawStyle.E_ANIM_MOVE_DIR.DOWN, MC_DrawStyle.E_INTER_TYPE.BEZIERS
																										,0.5f, 0f, MC_DrawStyle.E_ANIM_TYPE.MOVE, MC_DrawStyle.E_ANIM_MOVE_DIR.DOWN, MC_DrawStyle.E_INTER_TYPE.BEZIERS
																										,0.5f, 0f );
			cQuest.addDrawParts_battle( goUI_Base.transform.FindChild("PlayerArea/Under/Deck_Base").gameObject );
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void	update()
	{
		/// クエストHP更新
		if ( 0 < goQuestHpBar.transform.localScale.x ) {
			// Flashing applies only while the gauge's x scale is above 0 and below 0.2. At 0, or
			// at 0.2 and above, the colour stays as updateHpBar last set it.
			if ( goQuestHpBar.transform.localScale.x < 0.2f ) {
				fFlashingTime += 0.1f;
				// The phase wraps by subtracting 180; for example, 179.95 plus 0.1 gives 180.05,
				// which becomes 0.05.
				if ( 180f <= fFlashingTime ) {
					fFlashingTime -= 180f;
				}
				float fMath = 180f - fFlashingTime;
				// Mathf.Cos takes radians, so the absolute cosine of 180 minus the phase swings
				// between 0 and 1 many times per wrap, giving a grey level that ranges from black
				// to white.
				fMath = Mathf.Abs( Mathf.Cos( fMath ) );
				goQuestHpBar.GetComponent<Image>().color = new Color( fMath, fMath, fMath );
				// Both gauges get the same grey, so update needs setupBattleUI to have run as well
				// as setupQuestUI.
				goBattleHpBar.GetComponent<Image>().color = new Color( fMath, fMath, fMath );
			}
		}

	}

	/// <summary>
	/// HPバー更新
	/// </summary>
	public void updateHpBar( float fRatio )
	{
		Vector3 vec = Vector3.one;
		vec.x = fRatio;
		// The ratio is used directly as the x scale of both gauges, with no clamping, so a value
		// outside 0 to 1 is shown as it is.
		goQuestHpBar.transform.localScale = vec;
		goBattleHpBar.transform.localScale = vec;

		float	fHpIconPos;
		string	sText;

		// Mathf.Lerp clamps its factor to 0..1, so the icon's x stays between 0 and 557; a ratio
		// of 0.5 places it at 278.5.
		fHpIconPos		= Mathf.Lerp( 0, 557, goBattleHpBar.transform.localScale.x );
		goBattleHpIcon.transform.localPosition = new Vector3( fHpIconPos, 0,0 );

		// HP_TOTAL is cast to float before formatting. The quest label puts spaces around the
		// slash, while the battle label below does not.
		sText = string.Format("{0} / {1}", cQuest.cL_TempStatus.HP, (float)cQuest.cL_TempStatus.HP_TOTAL );
		goQuestHp.transform.FindChild("HP").GetComponent<Text>().text = sText;

		sText = string.Format("{0}/{1}", cQuest.cL_TempStatus.HP, (float)cQuest.cL_TempStatus.HP_TOTAL );
		goBattleHp.transform.FindChild("HP").GetComponent<Text>().text = sText;

		// Any HP change resets both gauges to white and restarts the flash phase, so update begins
		// flashing again from phase 0.
		goQuestHpBar.GetComponent<Image>().color = new Color( 1, 1, 1 );
		goBattleHpBar.GetComponent<Image>().color = new Color( 1, 1, 1 );
		fFlashingTime = 0;
	}

	/// <summary>
	/// 獲得アイテム演出
	/// </summary>
	public void	updateGetItem( L_TEMP_GET_ITEM cLGetItem )
	{
		GameObject	go;
		Sprite		sp = null;

		// EXP, YELL and EP return without any display. GP only updates the counter; for example,
		// COUNT 30 then 20 makes the label read 50. The remaining cases pick a sprite and fall
		// through to create an icon.
		switch( (MC_QuestDef.E_ITEM)cLGetItem.TYPE )
		{
		case MC_QuestDef.E_ITEM.EXP:
			return;

		case MC_QuestDef.E_ITEM.GP:
			nGp += cLGetItem.COUNT;
			goGp.GetComponent<Text>().text = nGp.ToString();
			return;

		case MC_QuestDef.E_ITEM.YELL:
			return;

		case MC_QuestDef.E_ITEM.EP:
			return;

		case MC_QuestDef.E_ITEM.MIKUCOIN:
			sp = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest","Treasure_Texture.png");
			break;

		case MC_QuestDef.E_ITEM.CARD:
			// CARD, AVATAR and MATERIAL look up the sprite named by the item's ICON_ASSET_NAME
			// plus .png in the MC_SP_Quest sprite set.
			sp = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest", cLGetItem.ICON_ASSET_NAME + ".png" );
			break;

		case MC_QuestDef.E_ITEM.AVATAR:
			sp = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest", cLGetItem.ICON_ASSET_NAME + ".png" );
			break;

		case MC_QuestDef.E_ITEM.MATERIAL:
			sp = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest", cLGetItem.ICON_ASSET_NAME + ".png" );
			break;

		case MC_QuestDef.E_ITEM.NOTE:
			sp = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest","QuestIcon_Note.png");
			break;
		}

		// A TYPE that matches none of the cases reaches this line with sp still null and still
		// gets an image. Each icon is parented under the GetItem grid and kept in listGetItem.
		go = GX_ugUtility.createImage("GetItem",goGetItem,sp);
		listGetItem.Add(go);
	}
}
