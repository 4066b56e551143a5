/*
 * Shows the stage and quest list for the area or event held in UserSelectQuestInfo, built from
 * local user and master tables, and leaves for another page when a quest or the back button is
 * pressed. Start registers styled child parts and sets the phase to CONNECTING; Update then starts
 * WaitSyncBGM once, and on the first DRAW frame calls InitializeScene. InitializeScene builds one
 * hidden row template in createStageObject, then runs one of createStageData,
 * createEventNormalStageData or createEventStageData. Each builder turns its rows into StageInfo
 * or EventInfo arrays and hands them, with the template, to ViewArea and ViewSelectStage. Quest
 * buttons write the chosen ids back into UserSelectQuestInfo, and the isBackButton and
 * isSelectButton latches, read in the HIDE phase, pick the next page. Missing data raises an error
 * window whose button returns to the title scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class QuestStageSelect : PageBase {
	#region define

	// WINDOW ボタンラベル
	private const string CloseButtonLabel = "Close";
	// ローカライズ文
	private const string NoQuestDataMessage = "Message_NoQuestData";

	// ステージプレハブのパス
	private const string StagePrefabsPath = "Graphics/Home/Prefab/QuestStageNode";

	// UIパーツのオブジェクト名
	// ステージ一覧オブジェクト
	public const string StageScrollViewObjectName = "ScrollView";
	// ステージ一覧生成用オブジェクト
	public const string StageTableObjectName = "ScrollContent";
	// ステージ背景
	public const string StageBackgroundObjectName = "StageBackground";
	// イベント背景
	public const string EventBackgroundObjectName = "EventBackground";
	// ステージID
	public const string StageIdObjectName = "StageId";
	// ステージ
	public const string StageLabelObjectName = "StageLabel";
	// クエスト生成用オブジェクト
	public const string QuestRootObjectName = "Group1234";
	// クエスト
	public const string QuestObjectName = "Quest";
	// クエストステータス
	public const string QuestStatusObjectName = "QuestStatus";
	// New
	public const string QuestStatusNewObjectName = "New";
	// Clear
	public const string QuestStatusClearObjectName = "Clear";
	// Special
	public const string QuestStatusSpecialObjectName = "Special";
	// スタミナ
	public const string QuestStaminaLabelObjectName = "Stamina";
    // スタミナ値
    public const string QuestStaminaPointObjectName = "StaminaPoint";
	// 報酬
	public const string QuestAcquireObjectName = "Acquire";
	// 報酬中央配置用
	public const string QuestAcquireCenteringObjectName = "Centering";
	// 報酬ノートあり
	public const string QuestAcquireNoteOnObjectName = "AcquireNote_On";
	// 報酬ノートなし
	public const string QuestAcquireNoteOffObjectName = "AcquireNote_Off";
	// 報酬アイテムあり
	public const string QuestAcquireTreasureOnObjectName = "AcquireItem_On";
	// 報酬アイテムなし
	public const string QuestAcquireTreasureOffObjectName = "AcquireItem_Off";

	// イベント箱
	public const string EventBoxObjectName = "EventBox";
	// イベントスタミナ
	public const string EventStaminaLabelObjectName = "Stamina";
	// イベントレベル
	public const string EventLevelLabelObjectName = "LevelLabel";

	// エリアオブジェクト
	public const string AreaRootObjectName = "AreaRoot";
	// BGM再生ボタン
	public const string MusicDetailButtonObjectName = "MusicDetailBtn";
	// エリア名ゾーン
	public const string AreaZoneObjectName = "AreaZone";
	// エリア情報
	public const string AreaStatusObjectName = "Status";
	// 制限時間
	public const string RemainTimeObjectName = "RemainTime";
	// キャラクター生成用オブジェクト
	public const string CharacterParentObjectName = "Characters";

	// テキスト：ステージ表記
	public const string StageLabelText = "StageName";
	// テキスト：スタミナ表記
	public const string StaminaLabelText = "StaminaName";

	// ステージ開始番号
	public const int StageStartNum = 1;

	// クエスト開始番号
	public const int QuestStartNum = 1;

	// ステージ接頭辞
	public const string PreStageName = "Stage";

	// リソース名
	private struct ResourceName {
		// ステージ背景画像
		public const string StageBackground = "QuestSelect_StageNumber_Background";
		// イベント背景
		public const string EventBackground = "EventQuestSelect_StageNumber_Background";
		// ステージクエスト NEW
		public const string QuestSelectNewMark = "QuestSelect_Text_New";
		// ステージクエスト CLEAR
		public const string QuestSelectClearMark = "QuestSelect_Text_Clear";
		// ステージクエスト SPECIAL
		public const string QuestSelectSpecialMark = "QuestSelect_Text_ExtraStage";
		// ステージクエスト ステージ数
		public const string QuestSelectStageNumber = "QuestSelect_StageNumber_";
		// チェストエリア背景画像
		public const string QuestAcquireBackground = "Quest_Acquire_Background";
		// チェストアイテム有
		public const string QuestAcquireTreasureOn = "Quest_AcquireItem_On";
		// チェストアイテム無
		public const string QuestAcquireTreasureOff = "Quest_AcquireItem_Off";
		// チェストメモ有
		public const string QuestAcquireNoteOn = "Quest_AcquireNote_On";
		// チェストメモ無
		public const string QuestAcquireNoteOff = "Quest_AcquireNote_Off";
	}

	/// <summary>
	/// Asset bundle name that every sprite on this page is loaded from through AssetBundleMng;
	/// sprite lookups append ".png" to the resource names in ResourceName.
	/// </summary>
	private const string UIAssetPath = "uiparts";

	private enum E_SUB_PHASE_DATADL {
		WAIT = 0,
		SETUP,
		API_GET_USER_DECK_STATUS,
		API_PREPARE_QUEST,
		API_START_QUEST,
		END
	};

	// エラーコード
	private enum E_QUEST_STAGE_SELECT_ERROR_CODE {
		// イベントミッションを取得できない
		GetEventMissionError = -10,
		// MASTERのEVENT_QUESTを取得できない
		GetMasterEventQuestError = -11,
		// MASTERのQUESTを取得できない
		GetMasterQuestError = -12,
		// MASTERから指定のQUESTを取得できない
		GetMasterQuestFindError = -13,
		// ユーザー情報からのQUEST_DETAILを取得できない
		GetQuestDetailFromAreaIdError = -40000,
	};

	// イベントミッションの種類
	public enum E_EVENT_QUEST_TYPE {
		// デイリーミッション
		Daily = 1,
		// プライベートミッション
		PrivateQuest,
		// サーバントミッション
		MeetQuest,
		// クリアミッション
		ClearQuest,
		// エクストラミッション
		ExtraQuest,
		// レイドミッション
		RaidQuest,
	};

	#endregion

	#region members
	// 戻るボタンを押したかどうか
	private bool isBackButton = false;

    // クエスト選択のボタンを押したかどうか
    private bool isSelectButton = false;

    // 初期化が成功したかどうか
    private bool isInit = false;

    /// <summary>
    /// Set once the stage-select navigation has been drawn, so the second DRAW branch in Update
    /// draws it only once for the life of this page.
    /// </summary>
    private bool isTutorialNavi = false;

	// ステージオブジェクト
	private GameObject stageObject;

	// エリアオブジェクト
	private GameObject areaObject;

	// ステージオブジェクト群
	private GameObject[] stageObjects;

	// AssetBundleListデータとAssetBundle管理用
	private List<M_ASSET_BUNDLE_LIST_2> listM_AssetBundleList2;
	// ファイル探索用
	private Dictionary<string, M_ASSET_BUNDLE_LIST_2> dicM_AssetBundleList2;

	#endregion

	#region unity event

	// Use this for initialization
	void Start() {

        // Walks every object under the object named by keyName. Each one that has an MC_DrawStyle
        // component is passed to addParts and then deactivated; objects without that component are
        // skipped and keep their active state.
        MC_Master.actAllGameObject( GameObject.Find( keyName ), ( go ) => {
            if (go.GetComponent<MC_DrawStyle>() == null)  return;
            addParts( go );
            go.SetActive( false );
        }, true );

        //ローカルデータ準備
        ePhase = E_PHASE.CONNECTING;
	}

	void OnDestroy() {
	}

	// Update is called once per frame
	void Update() {
		// Per-frame phase machine shared with the base page. CONNECTING starts the BGM wait,
		// ACT_IN and ACT_OUT hand off to the base class updaters, DRAW builds the page and then
		// the navigation, and HIDE picks the next page once part animations finish.
		switch (ePhase) {
			case E_PHASE.CONNECTING:
				_updateConnecting();
				break;
			case E_PHASE.ACT_IN:
				updateActIn();
				break;
			case E_PHASE.DRAW:
				// First DRAW frame: the phase is set to NONE before InitializeScene, which itself
				// sets isInit and puts the phase back to DRAW. The next frame therefore falls into
				// the navigation branch below instead of building the page twice.
				if (!isInit) {
                    ePhase = E_PHASE.NONE;
					// 初期化できたので描画
					InitializeScene();
                    // The CanvasGroup alpha is raised to full only after InitializeScene has built
                    // the rows and area, so the list is not shown half built.
                    base.gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;
                } else if (isInit && !isTutorialNavi) {
                    // While tips, a window or the connection icon are still drawn, this returns
                    // with the phase left at DRAW, so the same check runs again next frame until
                    // all three are clear.
                    if (Singleton<MC_TipsMng>.getInstance.isDraw() || Singleton<MC_WindowMng>.getInstance.isDrawWindow() || Singleton<MC_IconConnect>.getInstance.isDraw()) return;
                    
                    ePhase = E_PHASE.NONE;
                    isTutorialNavi = true;
                    Singleton<MC_Navigation>.getInstance.drawNavigation("QuestStageSelect", string.Empty);
                }

                break;
			case E_PHASE.ACT_OUT:
				updateActOut();
				break;
			case E_PHASE.HIDE:
				// HIDE waits for isPartsAnimComplete. Because isBackButton is tested first, a back
				// press wins if both latches were set before this point.
				if (isPartsAnimComplete()) {
					ePhase = E_PHASE.NONE;
                    if (isBackButton) {
                        Home home = GetComponentInParent<Home>();
                        home.changePage(Home.E_PAGE.QUEST_AREA_SELECT);
                    } else if (isSelectButton) {
                        // TargetMode is set to FriendMode.StageSelect before the page change, so
                        // the value is already in place when FRIEND_LIST is opened.
                        Singleton<MC_GameMaster>.getInstance.TargetMode = FriendMode.StageSelect;
                        goHome.GetComponent<Home>().changePage(Home.E_PAGE.FRIEND_LIST);
                    }
				}
				break;
		}
	}

	#endregion

	#region game event
	/// <summary>
	/// エリア情報を取得中
	/// </summary>
	private void _updateConnecting() {
		// Called every frame while the phase is CONNECTING, but StartCoroutine runs WaitSyncBGM up
		// to its first yield at once. That first step sets the phase to ACT_IN, so only one
		// coroutine is started. Both asset strings are lowercased here before being passed in.
		StartCoroutine(WaitSyncBGM(UserSelectQuestInfo.SelectMusicAssetPath.ToLower(), UserSelectQuestInfo.SelectMusicAssetFileName.ToLower()));
	}

	#endregion

	#region function

	/// <summary>
	/// ステージの生成
	/// </summary>
	private IEnumerator createStageObject() {

		GameObject scrollView = this.gameObject.transform.FindChild(StageScrollViewObjectName).gameObject;
		if (scrollView == null) yield break;

		GameObject stageRootObject = scrollView.transform.FindChild(StageTableObjectName).gameObject;
		if (stageRootObject == null) yield break;

		// クエストボタンのオブジェクトをロード
		GameObject stageObjectPrefab = Resources.Load(StagePrefabsPath) as GameObject;

		if (stageObjectPrefab != null) {
			int questNum = QuestStartNum;

			GameObject questObject = null;
			GameObject statusObject = null;
			GameObject acquireObject;

            GameObject obj = null;
            AssetBundle _assetBundle = null;
            Sprite _sprite = null;
            Image _image = null;
			Text label = null;


			// ステージオブジェクト生成
			stageObject = (GameObject)Instantiate(stageObjectPrefab);
            stageObject.name = PreStageName;
            stageObject.transform.SetParent(stageRootObject.transform);
            stageObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			#region ステージオブジェクトにファイルの内容を反映
			if (stageObject != null) {
				// The template is hidden here; ViewSelectStage activates it, or its clones, only
				// when a data row is assigned to it.
				stageObject.SetActive(false);

				// マル被せ
				// ステージ数
				obj = (GameObject)stageObject.transform.FindChild(StageBackgroundObjectName).gameObject;
				if (obj != null) {
					_image = obj.GetComponent<Image>();
					if (_image != null) {
						// Every sprite swap in this method asks AssetBundleMng for the same
						// "uiparts" bundle again, then keeps the prefab's own sprite whenever
						// LoadAsset returns null.
						_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
						_sprite = _assetBundle.LoadAsset<Sprite>(ResourceName.StageBackground + ".png");
						if (_sprite != null) {
							_image.sprite = _sprite;
						}
					}
				}
				obj = (GameObject)stageObject.transform.FindChild(EventBackgroundObjectName).gameObject;
				if (obj != null) {
					_image = obj.GetComponent<Image>();
					if (_image != null) {
						_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
						_sprite = _assetBundle.LoadAsset<Sprite>(ResourceName.EventBackground + ".png");
						if (_sprite != null) {
							_image.sprite = _sprite;
						}
					}
				}

				// ラベル
				obj = stageObject.transform.FindChild(StageLabelObjectName).gameObject.transform.FindChild("Text").gameObject;
				if (obj != null) {
					label = obj.GetComponent<Text>();
					if (label != null) {
						label.text = Singleton<MC_CommonText>.getInstance.Get(StageLabelText);
					}
				}

				// クエストのステータスボード
				GameObject _goEventBox = (GameObject)stageObject.transform.FindChild(EventBoxObjectName).gameObject;
				// The event box has its own status board and reward icons. These are the objects
				// the event branch of ViewSelectStage toggles, so their sprites are set here and
				// all of the marks start hidden.
				statusObject = (GameObject)_goEventBox.transform.FindChild(QuestStatusObjectName).gameObject;
				if (statusObject != null) {

					// NEWマーク
					obj = (GameObject)statusObject.transform.FindChild(QuestStatusNewObjectName).gameObject;
					if (obj != null) {
						obj.SetActive(false);
						_image = obj.GetComponent<Image>();
						if (_image != null) {
							_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
							_sprite = _assetBundle.LoadAsset<Sprite>(ResourceName.QuestSelectNewMark + ".png");
							if (_sprite != null) {
								_image.sprite = _sprite;
							}
						}
					}
					// CLEARマーク
					obj = (GameObject)statusObject.transform.FindChild(QuestStatusClearObjectName).gameObject;
					if (obj != null) {
						obj.SetActive(false);
						_image = obj.GetComponent<Image>();
						if (_image != null) {
							_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
							_sprite = _assetBundle.LoadAsset<Sprite>(ResourceName.QuestSelectClearMark + ".png");
							if (_sprite != null) {
								_image.sprite = _sprite;
							}
						}
					}
					// SPECIALマーク
					obj = (GameObject)statusObject.transform.FindChild(QuestStatusSpecialObjectName).gameObject;
					if (obj != null) {
						obj.SetActive(false);
						_image = obj.GetComponent<Image>();
						if (_image != null) {
							_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
							_sprite = _assetBundle.LoadAsset<Sprite>(ResourceName.QuestSelectSpecialMark + ".png");
							if (_sprite != null) {
								_image.sprite = _sprite;
							}
						}
					}

					// 報酬
					// イベント
					acquireObject = (GameObject)_goEventBox.transform.FindChild(QuestAcquireObjectName).gameObject;

					// アイテムあり
					if (acquireObject != null) {
						// In the event box the reward icons sit directly under Acquire with no
						// Centering child. ViewSelectStage's event branch looks them up the same
						// way.
						obj = (GameObject)acquireObject.transform.FindChild(QuestAcquireTreasureOnObjectName).gameObject;
						if (obj != null) {
							obj.SetActive(false);
							_image = obj.GetComponent<Image>();
							if (_image != null) {
								_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
								_sprite = _assetBundle.LoadAsset<Sprite>(ResourceName.QuestAcquireTreasureOn + ".png");
								if (_sprite != null) {
									_image.sprite = _sprite;
								}
							}
						}
					}
					// アイテムなし
					if (acquireObject != null) {
						obj = (GameObject)acquireObject.transform.FindChild(QuestAcquireTreasureOffObjectName).gameObject;
						if (obj != null) {
							obj.SetActive(false);
							_image = obj.GetComponent<Image>();
							if (_image != null) {
								_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
								_sprite = _assetBundle.LoadAsset<Sprite>(ResourceName.QuestAcquireTreasureOff + ".png");
								if (_sprite != null) {
									_image.sprite = _sprite;
								}
							}
						}
					}
				}

				// クエスト
				GameObject _goGroup1234 = (GameObject)stageObject.transform.FindChild(QuestRootObjectName).gameObject;
				// The condition is always true, because a concatenated string is never null. The
				// loop ends only through the break when no child named Quest plus the next number
				// exists. For example, with Quest1 to Quest4 present, the loop stops when it looks
				// for Quest5.
				while (QuestObjectName + questNum.ToString() != null) {

					// クエスト有無を確認
					if (_goGroup1234.transform.FindChild(QuestObjectName + questNum.ToString()) == null) {
						break;
					}

					questObject = (GameObject)_goGroup1234.transform.FindChild(QuestObjectName + questNum.ToString()).gameObject;
					if (questObject != null) {

						// クエストマル被せ
						// ステージ数
						_image = questObject.GetComponent<Image>();
						if (_image != null) {
							_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
							// The quest slot number picks its numeral sprite, padded to two
							// digits. Slot 3 loads "QuestSelect_StageNumber_03.png" and slot 12
							// loads "QuestSelect_StageNumber_12.png".
							_sprite = _assetBundle.LoadAsset<Sprite>(ResourceName.QuestSelectStageNumber + questNum.ToString().PadLeft(2, '0') + ".png");
							if (_sprite != null) {
								_image.sprite = _sprite;
							}
						}
						// 報酬背景
						acquireObject = (GameObject)questObject.transform.FindChild(QuestAcquireObjectName).gameObject;
						if (acquireObject != null) {
							_image = acquireObject.GetComponent<Image>();
							if (_image != null) {
								_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
								_sprite = _assetBundle.LoadAsset<Sprite>(ResourceName.QuestAcquireBackground + ".png");
								if (_sprite != null) {
									_image.sprite = _sprite;
								}
							}

							// 中央配置用
							GameObject _goCentering = (GameObject)acquireObject.transform.FindChild(QuestAcquireCenteringObjectName).gameObject;

							// ノートあり
							obj = (GameObject)_goCentering.transform.FindChild(QuestAcquireNoteOnObjectName).gameObject;
							if (obj != null) {
								obj.SetActive(false);
								_image = obj.GetComponent<Image>();
								if (_image != null) {
									_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
									_sprite = _assetBundle.LoadAsset<Sprite>(ResourceName.QuestAcquireNoteOn + ".png");
									if (_sprite != null) {
										_image.sprite = _sprite;
									}
								}
							}
							// ノートなし
							obj = (GameObject)_goCentering.transform.FindChild(QuestAcquireNoteOffObjectName).gameObject;
							if (obj != null) {
								obj.SetActive(false);
								_image = obj.GetComponent<Image>();
								if (_image != null) {
									_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
									_sprite = _assetBundle.LoadAsset<Sprite>(ResourceName.QuestAcquireNoteOff + ".png");
									if (_sprite != null) {
										_image.sprite = _sprite;
									}
								}
							}
							// アイテムあり
							obj = (GameObject)_goCentering.transform.FindChild(QuestAcquireTreasureOnObjectName).gameObject;
							if (obj != null) {
								obj.SetActive(false);
								_image = obj.GetComponent<Image>();
								if (_image != null) {
									_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
									_sprite = _assetBundle.LoadAsset<Sprite>(ResourceName.QuestAcquireTreasureOn + ".png");
									if (_sprite != null) {
										_image.sprite = _sprite;
									}
								}
							}
							// アイテムなし
							obj = (GameObject)_goCentering.transform.FindChild(QuestAcquireTreasureOffObjectName).gameObject;
							if (obj != null) {
								obj.SetActive(false);
								_image = obj.GetComponent<Image>();
								if (_image != null) {
									_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
									_sprite = _assetBundle.LoadAsset<Sprite>(ResourceName.QuestAcquireTreasureOff + ".png");
									if (_sprite != null) {
										_image.sprite = _sprite;
									}
								}
							}
						}

						// クエストステータスの表記
						statusObject = (GameObject)questObject.transform.FindChild(QuestStatusObjectName).gameObject;
						if (statusObject != null) {

							// NEWマーク
							obj = (GameObject)statusObject.transform.FindChild(QuestStatusNewObjectName).gameObject;
							if (obj != null) {
								obj.SetActive(false);
								_image = obj.GetComponent<Image>();
								if (_image != null) {
									_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
									_sprite = _assetBundle.LoadAsset<Sprite>(ResourceName.QuestSelectNewMark + ".png");
									if (_sprite != null) {
										_image.sprite = _sprite;
									}
								}
							}
							// CLEARマーク
							obj = (GameObject)statusObject.transform.FindChild(QuestStatusClearObjectName).gameObject;
							if (obj != null) {
								obj.SetActive(false);
								_image = obj.GetComponent<Image>();
								if (_image != null) {
									_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
									_sprite = _assetBundle.LoadAsset<Sprite>(ResourceName.QuestSelectClearMark + ".png");
									if (_sprite != null) {
										_image.sprite = _sprite;
									}
								}
							}

							// スタミナマル被せ
							obj = questObject.transform.FindChild(QuestStaminaLabelObjectName).gameObject.transform.FindChild("Text").gameObject;
							if (obj != null) {
								label = obj.GetComponent<Text>();
								if (label != null) {
									label.text = Singleton<MC_CommonText>.getInstance.Get(StaminaLabelText);
								}
							}
						}

						// The counter advances only inside the non-null branch. Since the slot was
						// just found by name, it advances once per slot and keeps the name lookup
						// in step.
						questNum++;
					}

				}

			}
			#endregion
		}

        // This is the coroutine's only yield, apart from the early yield breaks. The whole build
        // therefore runs inside the StartCoroutine call in InitializeScene, and stageObject is set
        // before that method picks a data builder.
        yield return null;
	}

	/// <summary>
	/// イベント用のステージの生成
	/// </summary>
	private void createEventStageData() {
		// エリアIDからEVENTを取得
		int areaId = UserSelectQuestInfo.SelectAreaId;
		// A SelectAreaId of -1 means no selection. The builder returns without clearing or drawing
		// anything, and no error window is shown.
		if (areaId == -1) {
			return;
		}

		int eventType = 0;
		// Local value that U_EVENT_DETAIL.IS_RAID is compared with to mark a raid row.
		int ENUM_EVENT_QUEST_EVENT_TYPE_RAID = 1;
		List<M_EVENT> eventList = null;
		Dictionary<string, object> conditionDict = new Dictionary<string, object>();
		conditionDict.Add("EVENT_ID", areaId);


		eventList = Singleton<MC_LocalData>.getInstance.loadData<M_EVENT>(conditionDict);
		if (eventList != null) {
			// The event type is taken from the first M_EVENT row for this id. If loadData returns
			// null, eventType stays 0, which matches no E_EVENT_QUEST_TYPE value, so no row is
			// marked special.
			eventType = eventList[0].EVENT_TYPE;
		}

		// エリアIDからUSER-Eventを取得
		List<U_EVENT_DETAIL> eventQuestDetailDataList = null;
		conditionDict = new Dictionary<string, object>();
		conditionDict.Add("EVENT_ID", areaId);

		eventQuestDetailDataList = Singleton<MC_LocalData>.getInstance.loadData<U_EVENT_DETAIL>(conditionDict);

		// エリアIDからMASTER-EventQuestを取得
		List<M_EVENT_QUEST> eventQuestDataList = null;
		conditionDict = new Dictionary<string, object>();
		conditionDict.Add("EVENT_ID", areaId);

		eventQuestDataList = Singleton<MC_LocalData>.getInstance.loadData<M_EVENT_QUEST>(conditionDict);

		//EVENT_QUEST_SUB_IDが複数マスタに存在するバグに対して重複削除
		List<M_EVENT_QUEST> _reList = new List<M_EVENT_QUEST>();
		Dictionary<string, string> _checkDic = new Dictionary<string, string>();
		string key;
		// Keeps only the first master row for each EVENT_ID-EVENT_QUEST_ID-EVENT_QUEST_SUB_ID key.
		// For example, two rows keyed "5-2-1" collapse to one, while "5-2-2" stays, and the kept
		// rows stay in their loaded order.
		foreach (M_EVENT_QUEST _q in eventQuestDataList) {
			key = _q.EVENT_ID.ToString() + "-" + _q.EVENT_QUEST_ID.ToString() + "-" + _q.EVENT_QUEST_SUB_ID.ToString();
			if (_checkDic.ContainsKey(key)) {
				continue;
			} else {
				_checkDic.Add(key, string.Empty);
				_reList.Add(_q);
			}
		}
		eventQuestDataList = _reList;

		if (eventQuestDataList == null || eventQuestDataList.Count == 0) {
			// An empty list after deduping shows the shared no-data error window and stops;
			// nothing already on screen is cleared.
			_createErrorDialog((int)E_QUEST_STAGE_SELECT_ERROR_CODE.GetEventMissionError);
			return;
		}

		// EventInfoを生成
		EventInfo[] eventInfoDatas = new EventInfo[eventQuestDataList.Count];
		int num = 0;

		for (int idx = 0; idx < eventQuestDataList.Count; idx++) {
			eventInfoDatas[num] = new EventInfo();
			eventInfoDatas[num].EventId = eventQuestDataList[idx].EVENT_ID;
			eventInfoDatas[num].EventMissionId = eventQuestDataList[idx].EVENT_QUEST_ID;
			eventInfoDatas[num].EventMissionSubId = eventQuestDataList[idx].EVENT_QUEST_SUB_ID;
			eventInfoDatas[num].Title = eventQuestDataList[idx].NAME;
			eventInfoDatas[num].UseStamina = eventQuestDataList[idx].STM_USE;
			eventInfoDatas[num].IsClear = false;
			eventInfoDatas[num].IsNew = true;
			eventInfoDatas[num].AppearNoteCount = eventQuestDataList[idx].NOTE_APPEAR;
			eventInfoDatas[num].AppearTreasureCount = eventQuestDataList[idx].TREASURE_APPEAR;

			if (eventQuestDetailDataList != null) {
				if (eventQuestDetailDataList.Count != 0) {
					// クリアフラグはDetailにある: ないのでマルを既存のものに合わせる
					U_EVENT_DETAIL ueed = eventQuestDetailDataList.Find(
						(uEvent) => {
							// The match compares EVENT_ID and EVENT_QUEST_ID only, not
							// EVENT_QUEST_SUB_ID. Every sub quest of one quest id therefore takes
							// its clear state and counts from the first detail row with that id.
							// Find runs at once, so capturing num here reads the current row.
							return (uEvent.EVENT_ID == eventInfoDatas[num].EventId && uEvent.EVENT_QUEST_ID == eventInfoDatas[num].EventMissionId);
						}
					);

					// スペシャル
					if (eventType == (int)E_EVENT_QUEST_TYPE.ExtraQuest) {
						eventInfoDatas[num].IsNew = false;
						eventInfoDatas[num].IsSpecial = true;
						// レイド戦
					} else if (ueed != null && ENUM_EVENT_QUEST_EVENT_TYPE_RAID == ueed.IS_RAID) {
						eventInfoDatas[num].IsNew = false;
						eventInfoDatas[num].IsSpecial = false;
						eventInfoDatas[num].IsRaid = true;
						// その他
					} else if (eventQuestDetailDataList != null && ueed != null) {
						if (ueed.CLEAR_COUNT > 0) {
							eventInfoDatas[num].IsClear = true;
						}
						eventInfoDatas[num].IsNew = false;
						eventInfoDatas[num].GetNoteCount = ueed.NOTE_COUNT;
						eventInfoDatas[num].GetTreasureCount = ueed.TREASURE_COUNT;
					}
				}
			}
			num++;
		}

		// Rows are sorted by EventMissionId, largest first. Ids 1, 3, 2 end up as 3, 2, 1, so the
		// first list row shows the highest id.
		Array.Sort(eventInfoDatas, (x, y) => -1 * x.EventMissionId.CompareTo(y.EventMissionId));

		// The previous area clone is destroyed before ViewArea makes a new one, so repeated builds
		// do not stack area panels.
		ClearAreaObject();
		ClearStageObjects();

		// エリア情報の生成
		ViewArea();

		// ステージ一覧の生成
		ViewSelectStage(this.stageObject, null, eventInfoDatas);
		return;
	}

	/// <summary>
	/// イベント用のステージの生成 ノーマルクエスト
	/// </summary>
	private void createEventNormalStageData() {
		// エリアIDからUSER-Eventを取得
		int areaId = UserSelectQuestInfo.SelectAreaId;
		if (areaId == -1) {
			return;
		}

		Dictionary<string, object> conditionDict = new Dictionary<string, object>();
		conditionDict.Add("EVENT_ID", areaId);

		List<U_EVENT_DETAIL> eventQuestDetailDataList = Singleton<MC_LocalData>.getInstance.loadData<U_EVENT_DETAIL>(conditionDict);
		// The user detail rows drive which stages and quests appear. With none, the
		// GetQuestDetailFromAreaIdError window is shown and nothing is drawn.
		if (eventQuestDetailDataList == null || eventQuestDetailDataList.Count == 0) {
			_createErrorDialog((int)E_QUEST_STAGE_SELECT_ERROR_CODE.GetQuestDetailFromAreaIdError);
			return;
		}

		// エリアIDからMASTER-EventQuestを取得
		conditionDict = new Dictionary<string, object>();
		conditionDict.Add("EVENT_ID", areaId);

		List<M_EVENT_QUEST> eventQuestDataList = Singleton<MC_LocalData>.getInstance.loadData<M_EVENT_QUEST>(conditionDict);

		//EVENT_QUEST_SUB_IDが複数マスタに存在するバグに対して重複削除
		List<M_EVENT_QUEST> _reList = new List<M_EVENT_QUEST>();
		Dictionary<string, string> _checkDic = new Dictionary<string, string>();
		string key;
		foreach (M_EVENT_QUEST _q in eventQuestDataList) {
			key = _q.EVENT_ID.ToString() + "-" + _q.EVENT_QUEST_ID.ToString() + "-" + _q.EVENT_QUEST_SUB_ID.ToString();
			if (_checkDic.ContainsKey(key)) {
				continue;
			} else {
				_checkDic.Add(key, string.Empty);
				_reList.Add(_q);
			}
		}

		eventQuestDataList = _reList;

		if (eventQuestDataList == null || eventQuestDataList.Count == 0) {
			_createErrorDialog((int)E_QUEST_STAGE_SELECT_ERROR_CODE.GetMasterEventQuestError);
			return;
		}

		// InfoDataを生成
		Dictionary<int, Dictionary<int, U_EVENT_DETAIL>> questDetailDataDict = this.convertEventQuestDetailData(eventQuestDetailDataList);
		Dictionary<int, Dictionary<int, M_EVENT_QUEST>> mQuestDataDict = this.convertMasterEventQuestData(eventQuestDataList);

		// The array is sized from the user detail groups, so a stage that exists only in the
		// master data gets no row.
		StageInfo[] stageInfoDatas = new StageInfo[questDetailDataDict.Count];
		int _lIdx = 0, jIdx = 0;

		foreach (int stageId in questDetailDataDict.Keys) {
			stageInfoDatas[_lIdx] = new StageInfo();
			stageInfoDatas[_lIdx].StageId = stageId;

			stageInfoDatas[_lIdx].QuestInfoDatas = new QuestInfo[questDetailDataDict[stageId].Count];

			jIdx = 0;

			foreach (int questId in questDetailDataDict[stageId].Keys) {
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx] = new QuestInfo();
				// The QuestId shown is the sub id. ViewSelectStage places it in the child named
				// Quest plus that number, so sub id 2 fills Quest2.
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].QuestId = questDetailDataDict[stageId][questId].EVENT_QUEST_SUB_ID;
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].IsNew = (questDetailDataDict[stageId][questId].CHALLENGE_COUNT == 0);
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].IsClear = (questDetailDataDict[stageId][questId].CLEAR_COUNT >= 1);
				// Each detail pair must also exist in the master dictionary, because the indexer
				// is used directly. A missing pair throws KeyNotFoundException and ends the build.
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].UseStamina = mQuestDataDict[stageId][questId].STM_USE;
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].AppearNoteCount = mQuestDataDict[stageId][questId].NOTE_APPEAR;
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].AppearTreasureCount = mQuestDataDict[stageId][questId].TREASURE_APPEAR;
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].GetNoteCount = questDetailDataDict[stageId][questId].NOTE_COUNT;
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].GetTreasureCount = questDetailDataDict[stageId][questId].TREASURE_COUNT;

				jIdx++;
			}

			// Quests within a stage are sorted by id, smallest first, while stages are sorted
			// largest first below. Stage ids 1, 2, 3 appear as 3, 2, 1, each with quests in order
			// 1, 2, 3.
			Array.Sort(stageInfoDatas[_lIdx].QuestInfoDatas, (x, y) => x.QuestId.CompareTo(y.QuestId));

			_lIdx++;
		}

		Array.Sort(stageInfoDatas, (x, y) => -1 * x.StageId.CompareTo(y.StageId));

		ClearAreaObject();
		ClearStageObjects();

		// エリア情報の生成
		ViewArea();

		// ステージ一覧の生成
		ViewSelectStage(this.stageObject, stageInfoDatas, null);
	}

	/// <summary>
	/// ステージ一覧表の生成
	/// </summary>
	private void createStageData() {

		int areaId = UserSelectQuestInfo.SelectAreaId;
		if (areaId == -1) {
			return;
		}

		// エリアIDから指定のQUEST_DETAILも取得する
		Dictionary<string, object> conditionDict = new Dictionary<string, object>();
		// User quest details are filtered by AREA_ID. The master quests are loaded whole and
		// narrowed to the same area with FindAll below.
		conditionDict.Add("AREA_ID", areaId);

		List<U_QUEST_DETAIL> questDetailDataList = Singleton<MC_LocalData>.getInstance.loadData<U_QUEST_DETAIL>(conditionDict);
		if (questDetailDataList == null || questDetailDataList.Count == 0) {
			_createErrorDialog((int)E_QUEST_STAGE_SELECT_ERROR_CODE.GetQuestDetailFromAreaIdError);
			return;
		}

		// ローカルからクエストを生成
		List<M_QUEST> mQuestDataList = Singleton<MC_LocalData>.getInstance.loadData<M_QUEST>();
		if (mQuestDataList == null || mQuestDataList.Count == 0) {
			_createErrorDialog((int)E_QUEST_STAGE_SELECT_ERROR_CODE.GetMasterQuestError);
			return;
		}

		// 指定のエリアで絞る
		mQuestDataList = mQuestDataList.FindAll((data) => data.AREA_ID == areaId);
		if (mQuestDataList == null || mQuestDataList.Count == 0) {
			_createErrorDialog((int)E_QUEST_STAGE_SELECT_ERROR_CODE.GetMasterQuestFindError);
			return;
		}

		bool isStamina = true;

		// スタミナが有効かチェック
		string smallNoLimit = Singleton<MC_CommonSetting>.getInstance.Get("NO_STM_USER_LV_LIMIT");
		// An empty or missing NO_STM_USER_LV_LIMIT setting leaves stamina costs as they are.
		// Otherwise players at or below that level see a cost of 0: with a limit of "10", level 10
		// shows 0 and level 11 shows the master STM_USE.
		if (!string.IsNullOrEmpty(smallNoLimit)) {
			int noStmLimit = int.Parse(smallNoLimit);
			// The first U_STATUS row is used as the player's status for the level check.
			U_STATUS us = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
			if (us.LV <= noStmLimit) {
				isStamina = false;
			}
		}

		// StageInfoDataを生成
		Dictionary<int, Dictionary<int, U_QUEST_DETAIL>> questDetailDataDict = this.convertQuestDetailData(questDetailDataList);
		Dictionary<int, Dictionary<int, M_QUEST>> mQuestDataDict = this.convertMasterQuestData(mQuestDataList);

		StageInfo[] stageInfoDatas = new StageInfo[questDetailDataDict.Count];
		int _lIdx = 0, jIdx = 0;

		foreach (int stageId in questDetailDataDict.Keys) {
			stageInfoDatas[_lIdx] = new StageInfo();
			stageInfoDatas[_lIdx].StageId = stageId;

			stageInfoDatas[_lIdx].QuestInfoDatas = new QuestInfo[questDetailDataDict[stageId].Count];

			jIdx = 0;

			foreach (int questId in questDetailDataDict[stageId].Keys) {
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx] = new QuestInfo();
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].QuestId = questDetailDataDict[stageId][questId].QUEST_ID;
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].IsNew = (questDetailDataDict[stageId][questId].CHALLENGE_COUNT == 0);
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].IsClear = (questDetailDataDict[stageId][questId].CLEAR_COUNT >= 1);
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].UseStamina = mQuestDataDict[stageId][questId].STM_USE;
				// 指定Lvより低いと0
				if (!isStamina) {
					stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].UseStamina = 0;
				}
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].AppearNoteCount = mQuestDataDict[stageId][questId].NOTE_APPEAR;
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].AppearTreasureCount = mQuestDataDict[stageId][questId].TREASURE_APPEAR;
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].GetNoteCount = questDetailDataDict[stageId][questId].NOTE_COUNT;
				stageInfoDatas[_lIdx].QuestInfoDatas[jIdx].GetTreasureCount = questDetailDataDict[stageId][questId].TREASURE_COUNT;

				jIdx++;
			}

			Array.Sort(stageInfoDatas[_lIdx].QuestInfoDatas, (x, y) => x.QuestId.CompareTo(y.QuestId));

			_lIdx++;
		}

		Array.Sort(stageInfoDatas, (x, y) => -1 * x.StageId.CompareTo(y.StageId));

		ClearAreaObject();
		ClearStageObjects();

		// エリア情報の生成
		ViewArea();

		// ステージ一覧の生成
		ViewSelectStage(this.stageObject, stageInfoDatas, null);
		return;
	}


	/// <summary>
	/// ユーザー情報から
	/// 指定のエリアの情報を変換
	/// </summary>
	/// <param name="questDetailDataList">Quest data list.</param>
	private Dictionary<int, Dictionary<int, U_QUEST_DETAIL>> convertQuestDetailData(List<U_QUEST_DETAIL> questDetailDataList) {
		Dictionary<int, Dictionary<int, U_QUEST_DETAIL>> _convertData = new Dictionary<int, Dictionary<int, U_QUEST_DETAIL>>();

		for (int idx = 0; idx < questDetailDataList.Count; idx++) {
			// Groups detail rows by STAGE_ID, then by QUEST_ID. A second row with the same stage
			// and quest is skipped, so the first one loaded wins.
			if (!_convertData.ContainsKey(questDetailDataList[idx].STAGE_ID)) {
				_convertData.Add(questDetailDataList[idx].STAGE_ID, new Dictionary<int, U_QUEST_DETAIL>());
			}
			if (!_convertData[questDetailDataList[idx].STAGE_ID].ContainsKey(questDetailDataList[idx].QUEST_ID)) {
				_convertData[questDetailDataList[idx].STAGE_ID].Add(questDetailDataList[idx].QUEST_ID, questDetailDataList[idx]);
			}
		}

		return _convertData;
	}

	/// <summary>
	/// マスターから
	/// 指定のエリアの情報を変換
	/// </summary>
	/// <param name="mQuestList">M quest list.</param>
	private Dictionary<int, Dictionary<int, M_QUEST>> convertMasterQuestData(List<M_QUEST> mQuestList) {
		Dictionary<int, Dictionary<int, M_QUEST>> _convertData = new Dictionary<int, Dictionary<int, M_QUEST>>();

		for (int idx = 0; idx < mQuestList.Count; idx++) {
			if (!_convertData.ContainsKey(mQuestList[idx].STAGE_ID)) {
				_convertData.Add(mQuestList[idx].STAGE_ID, new Dictionary<int, M_QUEST>());
			}
			// Dictionary.Add throws ArgumentException on a repeated STAGE_ID and QUEST_ID pair,
			// unlike convertQuestDetailData, which keeps the first row.
			_convertData[mQuestList[idx].STAGE_ID].Add(mQuestList[idx].QUEST_ID, mQuestList[idx]);
		}

		return _convertData;
	}

	/// <summary>
	/// ユーザー情報から
	/// 指定のエリアの情報を変換
	/// </summary>
	/// <param name="questDetailDataList">Quest data list.</param>
	private Dictionary<int, Dictionary<int, U_EVENT_DETAIL>> convertEventQuestDetailData(List<U_EVENT_DETAIL> questDetailDataList) {
		Dictionary<int, Dictionary<int, U_EVENT_DETAIL>> _convertData = new Dictionary<int, Dictionary<int, U_EVENT_DETAIL>>();

		for (int idx = 0; idx < questDetailDataList.Count; idx++) {
			// Groups event detail rows by EVENT_QUEST_ID, then by EVENT_QUEST_SUB_ID. A repeated
			// pair throws ArgumentException from Dictionary.Add.
			if (!_convertData.ContainsKey(questDetailDataList[idx].EVENT_QUEST_ID)) {
				_convertData.Add(questDetailDataList[idx].EVENT_QUEST_ID, new Dictionary<int, U_EVENT_DETAIL>());
			}
			_convertData[questDetailDataList[idx].EVENT_QUEST_ID].Add(questDetailDataList[idx].EVENT_QUEST_SUB_ID, questDetailDataList[idx]);
		}

		return _convertData;
	}

	/// <summary>
	/// マスターから
	/// 指定のエリアの情報を変換
	/// </summary>
	/// <param name="mQuestList">M quest list.</param>
	private Dictionary<int, Dictionary<int, M_EVENT_QUEST>> convertMasterEventQuestData(List<M_EVENT_QUEST> mQuestList) {
		Dictionary<int, Dictionary<int, M_EVENT_QUEST>> _convertData = new Dictionary<int, Dictionary<int, M_EVENT_QUEST>>();

		for (int idx = 0; idx < mQuestList.Count; idx++) {
			// Same grouping for master event quests. The caller's dedupe on EVENT_ID,
			// EVENT_QUEST_ID and EVENT_QUEST_SUB_ID runs before this, so rows repeating all three
			// ids never reach Add.
			if (!_convertData.ContainsKey(mQuestList[idx].EVENT_QUEST_ID)) {
				_convertData.Add(mQuestList[idx].EVENT_QUEST_ID, new Dictionary<int, M_EVENT_QUEST>());
			}
			_convertData[mQuestList[idx].EVENT_QUEST_ID].Add(mQuestList[idx].EVENT_QUEST_SUB_ID, mQuestList[idx]);
		}

		return _convertData;
	}

	/// <summary>
	/// オブジェクトのSetActiveを切り替えてアニメを準備する
	/// </summary>
	/// <returns>The object active.</returns>
	/// <param name="obj">Object.</param>
	private IEnumerator switchObjectActive(GameObject obj) {
		// Turns the object off and back on across two end-of-frame waits. Re-enabling makes the
		// Animators on it and its children start over, which replays the New, Clear and Special
		// mark animations.
		yield return new WaitForEndOfFrame();

		obj.SetActive(false);

		yield return new WaitForEndOfFrame();

		obj.SetActive(true);
	}

	/// <summary>
	/// エラーダイアログを作成
	/// </summary>
	private void _createErrorDialog(int eErrorDetail) {
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get(""));
		// The message is always the no-quest-data text whatever error code is passed in. Only the
		// window name and the close label come from the other values.
		dict.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get(NoQuestDataMessage));
		dict.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get(CloseButtonLabel));

		// The window is created under the name "Win_Error", which is the name onWindowClick
		// switches on. onWindowClick is passed as its click callback.
		Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Error", dict, MC_WindowMng.E_BTN_TYPE.ONE, 0, null, null, onWindowClick, null);
	}

    public void InitializeScene()
	{
        // createStageObject has no yield before its end, so this call runs the whole template
        // build at once. this.stageObject is therefore ready when a data builder below reaches
        // ViewSelectStage.
        StartCoroutine(createStageObject());
        isBackButton = false;

		AssetBundle _assetBundle;
		Sprite _sprite;

		// Skins the navigation bar and its back button from the same bundle, keeping the prefab
		// sprites if either asset is missing.
		GameObject naviObject = (GameObject)this.gameObject.transform.FindChild("NavigationBar").gameObject;

		// 背景
		_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
		_sprite = _assetBundle.LoadAsset<Sprite>("_UI_Title_Background" + ".png");
		if (_sprite != null) {
			naviObject.GetComponent<Image>().sprite = _sprite;
		}

		// 戻るボタン
		GameObject obj = (GameObject)(naviObject.transform.FindChild("BackButton").gameObject);
		_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
		_sprite = _assetBundle.LoadAsset<Sprite>("_UI_Title_Button_Back" + ".png");
		if (_sprite != null) {
			obj.GetComponent<Image>().sprite = _sprite;
		}

		UnityAction action = delegate {
            OnBackButtonClick();
        };
		// The back button gets its listener here. InitializeScene runs once because isInit is set
		// at its end, so only one listener is added.
		obj.GetComponent<Button>().onClick.AddListener(action);

		// 設定ボタン
		obj = (GameObject)(naviObject.transform.FindChild("OptionButton").gameObject);
		if (obj != null) {
			// The option button is hidden on this page.
			obj.SetActive(false);
		}

        // Event quests pick their builder from the event type. ClearQuest events use the
        // stage-and-quest grid, other events and a null event list use one row per event mission,
        // and non-event quests use createStageData.
        if (UserSelectQuestInfo.QuestType == QuestAreaSelect.E_QUEST_TYPES.EventQuest) {
			Dictionary<string, object> conditionDict = new Dictionary<string, object>();
			conditionDict.Add("EVENT_ID", UserSelectQuestInfo.SelectAreaId);

			List<M_EVENT> events = Singleton<MC_LocalData>.getInstance.loadData<M_EVENT>(conditionDict);
			if (events != null) {
				// Only the first M_EVENT row's EVENT_TYPE is checked.
				if (events[0].EVENT_TYPE == (int)E_EVENT_QUEST_TYPE.ClearQuest) {
					createEventNormalStageData();
				} else {
					createEventStageData();
				}
			} else {
				createEventStageData();
			}

        } else {
			createStageData();
		}

        // These are set even when a builder stopped on an error window. The next DRAW frame then
        // goes to the navigation branch, which waits while any window is drawn.
        isInit = true;
		ePhase = E_PHASE.DRAW;

	}

	/// <summary>
	/// エリア情報の表示
	/// </summary>
	public void ViewArea()
	{
		// Shows the area panel picked on the previous page. The panel is cloned from
		// MC_GameMaster.goSelectAreaObject, laid over the AreaRoot placeholder and stripped of
		// interactive parts. Nothing happens if that object or the placeholder is missing.
		if (Singleton<MC_GameMaster>.getInstance.goSelectAreaObject != null) 
		{
			Transform targetObj = this.gameObject.transform.FindChild(AreaRootObjectName);
			if (targetObj != null) 
			{
				GameObject obj = (GameObject)GameObject.Instantiate(Singleton<MC_GameMaster>.getInstance.goSelectAreaObject);
				obj.SetActive(true);
				this.areaObject = obj;

                // The clone takes the placeholder's name and parent, so it sits in the same slot
                // under this page.
                this.areaObject.name = AreaRootObjectName;
                this.areaObject.transform.SetParent(this.gameObject.transform);
                this.areaObject.transform.localScale = new Vector3(1, 1, 1);

                //ここから位置を合わせる
                RectTransform areaRect = this.areaObject.GetComponent<RectTransform>();
                RectTransform _rect = targetObj.GetComponent<RectTransform>();
                // Anchors, pivot and size are copied before localPosition, so the position is
                // applied in the same anchor frame the placeholder used and the clone lands
                // exactly where the placeholder was.
                areaRect.anchorMin = new Vector2(_rect.anchorMin.x, _rect.anchorMin.y);
                areaRect.anchorMax = new Vector2(_rect.anchorMax.x, _rect.anchorMax.y);
                areaRect.pivot = new Vector2(_rect.pivot.x, _rect.pivot.y);
                areaRect.sizeDelta = new Vector2(_rect.sizeDelta.x, _rect.sizeDelta.y);
                areaRect.localPosition = new Vector3(_rect.localPosition.x, _rect.localPosition.y, _rect.localPosition.z);

                // The placeholder is destroyed only after its layout has been read; Destroy itself
                // takes effect at the end of the frame.
                UnityEngine.Object.Destroy(_rect.gameObject);


				if (this.areaObject != null) {
					// エリアボタン無効化
					this.areaObject.GetComponent<Button>().enabled = false;
					this.areaObject.GetComponent<Image>().raycastTarget = false;

					// パーツ制限
					Transform charaRootTrans = this.areaObject.transform.FindChild(CharacterParentObjectName);
					if (charaRootTrans != null) {
						Destroy(charaRootTrans.gameObject);
					}
					//BGM
					Transform bgmTrans = this.areaObject.transform.FindChild(MusicDetailButtonObjectName);
					if (bgmTrans != null) {
						Destroy(bgmTrans.gameObject);
					}

					Transform areaZoneTrans = this.areaObject.transform.FindChild(AreaZoneObjectName);
					if (areaZoneTrans != null) {
						Transform areaStatusTrans = areaZoneTrans.transform.FindChild(AreaStatusObjectName);
						if (areaStatusTrans != null) {
							Destroy(areaStatusTrans.gameObject);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// ステージ一覧の表示
	/// 各ステージのIDナンバー移動
	/// トグルのバッティング対策
	/// </summary>
	/// <param name="stageObject">Stage object.</param>
	/// <param name="stageInfoDatas">Stage info datas.</param>
	public void ViewSelectStage(GameObject stageObject, StageInfo[] stageInfoDatas, EventInfo[] eventInfoDatas) {
		// Without the template or any data array, the method returns and leaves the existing rows
		// as they are.
		if (stageObject == null) {
			return;
		}

		if (stageInfoDatas == null && eventInfoDatas == null) {
			return;
		}

		Transform scrollView = this.gameObject.transform.FindChild(StageScrollViewObjectName);
		if (scrollView == null) {
			return;
		}

		Transform stageRootObject = scrollView.transform.FindChild(StageTableObjectName);
		if (stageRootObject == null) {
			return;
		}

		int stageNum = StageStartNum;
		int childCount = 0;

		GameObject targetStageObject = null;
		GameObject targetQuestObject = null;
		GameObject statusObject = null;
		GameObject acquireObject = null;
		GameObject bgObject = null;

		Text label = null;

		Animator animetor = null;

		Button button = null;

		StageInfo stageInfoData = null;
		QuestInfo questInfoData = null;

		EventInfo eventInfoData = null;

		// The child count is read once, so rows cloned inside the loop are not visited again.
		// Example with one child (the template) and three data rows: index 0 reuses it as Stage1,
		// indexes 1 and 2 clone Stage2 and Stage3, and index 3 has no child and no data, so
		// targetStageObject is null and the loop ends.
		int count = stageRootObject.transform.childCount;

		// 使用しないステージを非表示
		do {
			if (childCount < count) {
				targetStageObject = (GameObject)stageRootObject.transform.GetChild(childCount).gameObject;
			} else {
				targetStageObject = null;
			}

			stageInfoData = null;
			eventInfoData = null;
			// When both arrays are given, stage data wins and the event array is ignored. Each
			// index reads from one array only.
			if (stageInfoDatas != null)
			{ 
				if (childCount < stageInfoDatas.Length) {
					stageInfoData = stageInfoDatas[childCount];
				}
			}
			else if (eventInfoDatas != null)
			{
				if (childCount < eventInfoDatas.Length) {
					eventInfoData = eventInfoDatas[childCount];
				}
			}

			// Existing children beyond the data count are hidden rather than destroyed, so a later
			// build can reuse them.
			if (stageInfoData == null && eventInfoData == null) {
				if (targetStageObject != null) {
					targetStageObject.SetActive(false);
				}
			} else {
				if (targetStageObject == null) {
					// データの数だけステージを作る
					targetStageObject = (GameObject)GameObject.Instantiate(stageObject);
					targetStageObject.transform.SetParent(stageRootObject.transform);
					targetStageObject.transform.localScale = new Vector3(1, 1, 1);
				}
				// stageNum starts at 1 and advances with childCount, so the row at index 0 is
				// named Stage1 and index 4 is named Stage5.
				targetStageObject.name = PreStageName + stageNum.ToString();
				targetStageObject.SetActive(true);

				// 背景
				bgObject = (GameObject)targetStageObject.transform.FindChild(EventBoxObjectName).gameObject;
				if (bgObject != null) {
					// The event box and event background are shown only for event rows, and the
					// stage background only for stage rows, so a reused child switches cleanly
					// between kinds.
					bgObject.SetActive((null != eventInfoData));
				}
				bgObject = (GameObject)targetStageObject.transform.FindChild(StageBackgroundObjectName).gameObject;
				if (bgObject != null) {
					bgObject.SetActive((null != stageInfoData));
				}
				bgObject = (GameObject)targetStageObject.transform.FindChild(EventBackgroundObjectName).gameObject;
				if (bgObject != null) {
					bgObject.SetActive((null != eventInfoData));
				}


				// ステージID表記
				statusObject = targetStageObject.transform.FindChild(StageIdObjectName).gameObject.transform.FindChild("Text").gameObject;
				if (statusObject != null) {
					label = statusObject.GetComponent<Text>();
					if (label != null) {
						// Stage rows show StageId and event rows show EventMissionId, padded to
						// two digits: 7 becomes "07" and 12 stays "12".
						label.text = ((stageInfoData != null) ? stageInfoData.StageId : eventInfoData.EventMissionId).ToString().PadLeft(2, '0');
					}
				}

				// クエストステージ
				GameObject _RootObject = (GameObject)targetStageObject.transform.FindChild(QuestRootObjectName).gameObject;
				if (_RootObject != null) {
					// The quest group is visible only on stage rows. The loop below walks its
					// children Quest1, Quest2 and so on until a name is missing.
					_RootObject.SetActive((null != stageInfoData));
				}
				if (stageInfoData != null) {
					// 使用しないクエストを非表示
					int questNum = QuestStartNum;
					while (true) {

						// クエスト存在確認
						if (_RootObject.transform.FindChild(QuestObjectName + questNum) == null) {
							break;
						}

						targetQuestObject = (GameObject)_RootObject.transform.FindChild(QuestObjectName + questNum).gameObject;

						if (targetQuestObject != null) {

							// The child's position number is matched to a quest id, so id 3 fills
							// Quest3. An id with no matching child is never shown, and a child
							// with no matching id is hidden. Find runs at once, so the captured
							// questNum is the current one.
							questInfoData = System.Array.Find(stageInfoData.QuestInfoDatas, (data) => data.QuestId == questNum);

							// データのIDが存在しない場合は非表示
							if (questInfoData == null) {
								targetQuestObject.SetActive(false);
								questNum++;
								continue;
							}

							targetQuestObject.SetActive(true);

							button = targetQuestObject.GetComponent<Button>();
							if (button != null) {
								// The ids are copied into locals for each button, so every
								// listener keeps its own stage and quest. On click they are stored
								// in UserSelectQuestInfo before OnClickQuestImage starts the exit.
								int stageId = stageInfoData.StageId;
								int questId = questInfoData.QuestId;
								UnityAction action = delegate {
									UserSelectQuestInfo.SelectStageId = stageId;
									UserSelectQuestInfo.SelectQuestId = questId;
									OnClickQuestImage();
								};
								button.onClick.AddListener(action);
							}

							// 報酬
							acquireObject = (GameObject)targetQuestObject.transform.FindChild(QuestAcquireObjectName).gameObject;
								GameObject _goCentering = (GameObject)acquireObject.transform.FindChild(QuestAcquireCenteringObjectName).gameObject;
							if (acquireObject != null) {
								// Reward icons appear only on cleared quests. For notes, with
								// AppearNoteCount 2, a GetNoteCount of 0 shows the Off icon and 1
								// shows the On icon. With AppearNoteCount 0 both stay hidden.
								// Treasure follows the same rule.
								if (questInfoData.IsClear) {
									acquireObject.SetActive(true);
									// ノートあり
									statusObject = (GameObject)_goCentering.transform.FindChild(QuestAcquireNoteOffObjectName).gameObject;
									if (statusObject != null) {
										statusObject.SetActive(questInfoData.AppearNoteCount > 0 && questInfoData.GetNoteCount == 0);
									}
									statusObject = (GameObject)_goCentering.transform.FindChild(QuestAcquireNoteOnObjectName).gameObject;
									if (statusObject != null) {
										statusObject.SetActive(questInfoData.AppearNoteCount > 0 && questInfoData.GetNoteCount > 0);
									}
									// アイテムあり
									statusObject = (GameObject)_goCentering.transform.FindChild(QuestAcquireTreasureOffObjectName).gameObject;
									if (statusObject != null) {
										statusObject.SetActive(questInfoData.AppearTreasureCount > 0 && questInfoData.GetTreasureCount == 0);
									}
									statusObject = (GameObject)_goCentering.transform.FindChild(QuestAcquireTreasureOnObjectName).gameObject;
									if (statusObject != null) {
										statusObject.SetActive(questInfoData.AppearTreasureCount > 0 && questInfoData.GetTreasureCount > 0);
									}
								} else {
									acquireObject.SetActive(false);
								}

							}

							// 画像で表記するとき リソース[QuestSelect_Text_New]
							statusObject = (GameObject)targetQuestObject.transform.FindChild(QuestStatusObjectName).gameObject;
							if (statusObject != null) {
								statusObject.SetActive(false);
								// When a quest is both new and cleared, only Clear is shown. New
								// appears only on a quest that is new and not yet cleared.
								if (questInfoData.IsNew || questInfoData.IsClear) {

									// Clear
									GameObject obj = (GameObject)statusObject.transform.FindChild(QuestStatusClearObjectName).gameObject;
									if (obj != null) {
										obj.SetActive(false);
										if (questInfoData.IsClear) {
											// アニメーターをリセット
											animetor = obj.GetComponent<Animator>();
											if (animetor != null) {
												animetor.Play(0);
											}
											// 再アクティブ
											obj.SetActive(true);
										}
									}
									// New
									obj = (GameObject)statusObject.transform.FindChild(QuestStatusNewObjectName).gameObject;
									if (obj != null) {
										obj.SetActive(false);
										if (!questInfoData.IsClear && questInfoData.IsNew) {
											// アニメーターをリセット
											animetor = obj.GetComponent<Animator>();
											if (animetor != null) {
												animetor.Play(0);
											}
											// 再アクティブ
											obj.SetActive(true);
										}
									}

									// The board is turned on now, then switchObjectActive turns it
									// off and on over the next frames to replay the mark
									// animations.
									statusObject.SetActive(true);
									StartCoroutine(switchObjectActive(statusObject));
								}
							}

							GameObject _goObj = targetQuestObject.transform.FindChild(QuestStaminaLabelObjectName).gameObject.transform.FindChild("Text").gameObject;
							if (_goObj != null) {
								Text _obj = _goObj.GetComponent<Text>();

								if (_obj != null) {
									// The stamina word is followed directly by the cost, with no
									// separator, so a cost of 5 is appended as "5" after the word.
									_obj.text = Singleton<MC_CommonText>.getInstance.Get(StaminaLabelText) + questInfoData.UseStamina;
								}
							}
						}
						questNum++;
					}
				} else {
					// Event rows use the event box as their single button. The click stores
					// EventMissionId as the stage id and EventMissionSubId as the quest id.
					targetQuestObject = (GameObject)targetStageObject.transform.FindChild(EventBoxObjectName).gameObject;
					targetQuestObject.SetActive(true);

					button = targetQuestObject.GetComponent<Button>();
					if (button != null) {
						int EventMisssionId = eventInfoData.EventMissionId;
						int EventMissionSubId = eventInfoData.EventMissionSubId;
						UnityAction action = delegate {
							UserSelectQuestInfo.SelectStageId = EventMisssionId;
							UserSelectQuestInfo.SelectQuestId = EventMissionSubId;
							OnClickQuestImage();
						};
						button.onClick.AddListener(action);
					}

					// レベル
					GameObject _goObj = targetQuestObject.transform.FindChild(EventLevelLabelObjectName).gameObject.transform.FindChild("Text").gameObject;
					if (_goObj != null) {
						Text _obj = _goObj.GetComponent<Text>();
						if (_obj != null) {
							// The event box's level label shows the mission title from
							// M_EVENT_QUEST.NAME.
							_obj.text = eventInfoData.Title;
						}
					}

					_goObj = targetQuestObject.transform.FindChild(EventStaminaLabelObjectName).gameObject.transform.FindChild("Text").gameObject;	
					if(_goObj != null) {
						Text _obj = _goObj.GetComponent<Text>();

						if(_obj != null) {
							_obj.text = Singleton<MC_CommonText>.getInstance.Get(StaminaLabelText) + eventInfoData.UseStamina;
						}
					}

						// 報酬
					acquireObject = (GameObject)targetQuestObject.transform.FindChild(QuestAcquireObjectName).gameObject;
					// Same reward rule as stage rows, but the icons are looked up directly under
					// Acquire, with null checks on each Transform.
					if(acquireObject != null) {
						if( eventInfoData.IsClear) {
							acquireObject.SetActive(true);
							// ノートあり
							Transform _trans = acquireObject.transform.FindChild(QuestAcquireNoteOffObjectName);
							if (_trans != null) {
								_goObj = (GameObject)_trans.gameObject;
								if(_goObj != null) {
									_goObj.SetActive( (eventInfoData.AppearNoteCount > 0 && eventInfoData.GetNoteCount == 0));
								}
							}
							_trans = null;
							_trans = acquireObject.transform.FindChild(QuestAcquireNoteOnObjectName);
							if (_trans != null) {
							 	_goObj = (GameObject)_trans.gameObject;
								if(_goObj != null) {
							 		_goObj.SetActive( (eventInfoData.AppearNoteCount > 0 && eventInfoData.GetNoteCount > 0));
							 	}
							}
							// アイテムあり
							_trans = null;
							_trans = acquireObject.transform.FindChild(QuestAcquireTreasureOffObjectName);
							if (_trans != null) {
								_goObj = (GameObject)_trans.gameObject;
								if(_goObj != null) {
									_goObj.SetActive( (eventInfoData.AppearTreasureCount > 0 && eventInfoData.GetTreasureCount == 0));
								}
							}
							_trans = null;
							_trans = acquireObject.transform.FindChild(QuestAcquireTreasureOnObjectName);
							if (_trans != null) {
								_goObj = (GameObject)_trans.gameObject;
								if(_goObj != null) {
									_goObj.SetActive( (eventInfoData.AppearTreasureCount > 0 && eventInfoData.GetTreasureCount > 0));
								}
							}
						} else {
							acquireObject.SetActive(false);
						}

					}

					// ステータスの表記
					statusObject = (GameObject)targetQuestObject.transform.FindChild(QuestStatusObjectName).gameObject;
					if (statusObject != null) {
						statusObject.SetActive(false);
						// A raid row enters this block too and shows its mark on the Special child.
						if (eventInfoData.IsNew || eventInfoData.IsClear || eventInfoData.IsSpecial || eventInfoData.IsRaid) {

							// Given how createEventStageData sets the flags, at most one of New,
							// Clear or the Special child ends up active on an event row.
							GameObject obj = (GameObject)statusObject.transform.FindChild(QuestStatusNewObjectName).gameObject;
							if (obj != null) {
								obj.SetActive(false);
								if (eventInfoData.IsNew) {
									// アニメーターをリセット
									animetor = obj.GetComponent<Animator>();
									if (animetor != null) {
										animetor.Play(0);
									}
									// 再アクティブ
									obj.SetActive(true);
								}
							}

							// Clear
							obj = (GameObject)statusObject.transform.FindChild(QuestStatusClearObjectName).gameObject;
							if (obj != null) {
								obj.SetActive(false);
								if (eventInfoData.IsClear) {
									// アニメーターをリセット
									animetor = obj.GetComponent<Animator>();
									if (animetor != null) {
										animetor.Play(0);
									}
									// 再アクティブ
									obj.SetActive(true);
								}
							}
							// Special
							obj = (GameObject)statusObject.transform.FindChild(QuestStatusSpecialObjectName).gameObject;
							if (obj != null) {
								obj.SetActive(false);
								if (eventInfoData.IsSpecial) {
									// アニメーターをリセット
									animetor = obj.GetComponent<Animator>();
									if (animetor != null) {
										animetor.Play(0);
									}
									// 再アクティブ
									obj.SetActive(true);
								}
							}
							// RAID
							obj = (GameObject)statusObject.transform.FindChild(QuestStatusSpecialObjectName).gameObject;
							if (obj != null) {
								obj.SetActive(eventInfoData.IsSpecial);
								if (eventInfoData.IsRaid) {
									// アニメーターをリセット
									animetor = obj.GetComponent<Animator>();
									if (animetor != null) {
										animetor.Play(0);
									}
									// 再アクティブ
									obj.SetActive(true);
								}
							}

							// Unlike the stage branch, the board is left off here. It becomes
							// visible only when switchObjectActive turns it back on after its two
							// end-of-frame waits.
							StartCoroutine(switchObjectActive(statusObject));
						}
					}
				}
			}

			// Both counters advance together, so stageNum always equals childCount plus one.
			childCount++;
			stageNum++;
		} while (targetStageObject != null);
	}

	/// <summary>
	/// エリア情報の削除
	/// </summary>
	public void ClearAreaObject() {
		// Destroys the area clone made by ViewArea and forgets it, so the next ViewArea call
		// starts from an empty slot.
		if (this.areaObject != null) {
			Destroy(this.areaObject);
			this.areaObject = null;
		}
	}

	/// <summary>
	/// ステージクエスト情報の削除
	/// </summary>
	public void ClearStageObjects() {
		if (this.stageObjects != null) {
			for (int i = 0; i < this.stageObjects.Length; i++) {
				Destroy(this.stageObjects[i]);
				this.stageObjects[i] = null;
			}
			this.stageObjects = null;
		}
	}

	/// <summary>
	/// 同期が取れたらWindow非表示
	/// </summary>
	/// <param name="sBgmAssetPath">S bgm asset path.</param>
	/// <param name="sBgmAssetFileName">S bgm asset file name.</param>
	/// <returns>The sync BG.</returns>
	IEnumerator WaitSyncBGM(string sBgmAssetPath, string sBgmAssetFileName) {
		// Stops the current BGM and sets the phase to ACT_IN. This first step runs inside
		// StartCoroutine, which is why _updateConnecting starts this coroutine only once.
		Singleton<AudioMng>.getInstance.stopBGM(0);
		ePhase = E_PHASE.ACT_IN;

        bool _bErrFlag = false;
        try {
            if (UserSelectQuestInfo.QuestType == QuestAreaSelect.E_QUEST_TYPES.EventQuest) {
                // For event quests "_Music" is added after the caller lowercased the path, so the
                // suffix keeps its capitals. For example "bgm/ev01" becomes "bgm/ev01_Music".
                Singleton<MC_Sound>.getInstance.loadPlayBGM(sBgmAssetFileName, sBgmAssetPath + "_Music", 0.4f);
            } else {
                Singleton<MC_Sound>.getInstance.loadPlayBGM(sBgmAssetFileName, sBgmAssetPath, 0.4f);
            }

        }
        catch( Exception ) {
            // C# forbids yield return inside a try block that has a catch clause. The error is
            // therefore recorded in a flag, and the wait for playback happens after the try.
            _bErrFlag = true;
        }

        // After a load error the wait is skipped and the connection icon is hidden at once.
        // Otherwise the coroutine yields each frame until AudioMng reports BGM playing.
        if( !_bErrFlag ) {
            // BGM再生まで
            while (!Singleton<AudioMng>.getInstance.isPlayBgm()) {
                // BGM再生まで
                yield return null;
            }
        }

        // 完成だ！
        Singleton<MC_IconConnect>.getInstance.hide();
    }

	/// <summary>
	/// クエストが押されたらパーツを下がるようにしてから表示を
	/// </summary>
	public void OnClickQuestImage()
	{
        // Latches the first quest tap. Later taps play no sound and do not restart ACT_OUT; the
        // HIDE phase then opens the friend list unless a back press also latched.
        if( !isSelectButton ) {
            isSelectButton = true;
            Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
            ePhase = E_PHASE.ACT_OUT;
        }
	}

	/// <summary>
	/// ナビゲーションボタンが押されたらパーツを下がるようにしてから表示を
	/// </summary>
	public void OnBackButtonClick() {
        // Latches the first back press in the same way. The HIDE phase then returns to
        // QUEST_AREA_SELECT.
        if( !isBackButton ) {
            isBackButton = true;
            Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
            ePhase = E_PHASE.ACT_OUT;
        }
	}

	#endregion

	#region api event

	// ユーザーゲームステータス取得（完了）
	private void _onGetUserDeckStatusAPI(bool bConnect) {
		if (!bConnect) {
			return;
		}
	}

	// クエスト準備（完了）
	private void _onPrepareQuestAPI(bool bConnect) {
		if (!bConnect) {
			return;
		}

		// クエスト開始
		StartQuestAPI api = new StartQuestAPI(UserSelectQuestInfo.SelectAreaId, UserSelectQuestInfo.SelectStageId, UserSelectQuestInfo.SelectQuestId, 0, _onStartQuestAPI);

		// Registers the start request under the name "StartQuestAPI" and sends it; its completion
		// goes to _onStartQuestAPI. A failed prepare call (bConnect false) leaves the phase
		// unchanged.
		Singleton<MC_ApiMng>.getInstance.createApi("StartQuestAPI", api);
		Singleton<MC_ApiMng>.getInstance.request("StartQuestAPI");
	}

	// クエスト準備（完了）
	private void _onPrepareEventQuestAPI(bool bConnect) {
		if (!bConnect) {
			return;
		}

		// クエスト開始
		StartEventQuestAPI api = new StartEventQuestAPI(UserSelectQuestInfo.SelectAreaId, UserSelectQuestInfo.SelectStageId, UserSelectQuestInfo.SelectQuestId, 0, -1 ,0, _onStartEventQuestAPI);

		// Event version of the same chain, registered as "StartEventQuestAPI" and completing in
		// _onStartEventQuestAPI.
		Singleton<MC_ApiMng>.getInstance.createApi("StartEventQuestAPI", api);
		Singleton<MC_ApiMng>.getInstance.request("StartEventQuestAPI");
	}

	// クエスト開始（完了）
	private void _onStartQuestAPI(bool bConnect) {
		if (!bConnect) {
			return;
		}

		// A successful start moves the page to ACT_OUT; a failed one returns without changing the
		// phase.
		ePhase = E_PHASE.ACT_OUT;
	}

	// クエスト開始（完了）
	private void _onStartEventQuestAPI(bool bConnect) {
		if (!bConnect) {
			return;
		}

		ePhase = E_PHASE.ACT_OUT;
	}

	/// <summary>
	/// ウィンドウボタンクリック
	/// </summary>
	/// <param name="go"></param>
	/// <param name="eBtnType"></param>
	public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType) {
		// Only the "Win_Error" window is handled. It closes the window and changes to the title
		// scene; clicks from windows with other names are ignored.
		switch (go.name) {
			case "Win_Error":
				// OKボタンのみ 閉じたらタイトルへ
				Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
				Singleton<MC_WindowMng>.getInstance.closeWindow(0);
				Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.TITLE);
				break;
		}
	}

	#endregion
}
