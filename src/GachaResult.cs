/*
 * Runs the gacha result screen. It lays out a hidden thumbnail for each drawn card, reveals a note
 * coloured by rarity for each card in turn, then replaces each note with its card using a flash
 * and a sound. It pauses on every card whose ID is in the game data's ID list until the player
 * taps it; that pause works through the shared isYouGotTheNewCard flag, which
 * ShowTheCardThumbnailEgg sets and shrinkTheCard clears after onClick. The whole sequence is one
 * coroutine started from Start, and afterwards it shows an optional special-gacha dialog and a
 * bonus-reward dialog, then enables the OK button and card taps. A tapped card opens a detail
 * panel filled from local card data, and the close methods destroy the result objects, re-enable
 * the footer and send Home back to the gacha menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Page component; every tap from the thumbnails, the new card and the detail panel is routed
/// through onClick, which ignores input outside the DRAW phase.
/// </summary>
public class GachaResult : PageBase
{
	/// <summary>
	/// Parent Home page, used to refresh user status and switch back to the gacha menu when the
	/// screen closes.
	/// </summary>
	private Home cHome;
	/// <summary>
	/// Footer found by object name; its buttons are re-enabled on every close path.
	/// </summary>
	private Footer cFooter;

	/// <summary>
	/// Index of the first slot, which selects the fixed starting position in the layout switch.
	/// </summary>
	private const int thisIsMyFirstTime = 0;
	/// <summary>
	/// Mode values passed as the last argument of ShowTheCardThumbnailEgg: eggThumbnail creates a
	/// note, cardThumbnail reveals the card over that note.
	/// </summary>
	private const int eggThumbnail = 0;
	private const int cardThumbnail = 1;

	/// <summary>
	/// Resources paths loaded at runtime; each must exist under a Resources folder, or
	/// Resources.Load returns null and the Instantiate call on it fails.
	/// </summary>
	private const string prefabCardThumbnail = "Graphics/Gacha/Prefab/CardThumbnail";
	private const string prefabEggThumbnail = "Graphics/Gacha/Prefab/EggThumbnail";
	private const string prefabPlusMark = "Graphics/Gacha/Prefab/PlusMark";
	private const string prefabEffectItemGet = "Graphics/Gacha/Prefab/Effect_ItemGet";

	private const string Path_SpecialGachaDialogPrefab	= "Graphics/Gacha/Prefab/SpecialGachaDialog";
	private const string Path_RewardDialogLargePrefab	= "Graphics/Gacha/Prefab/RewardDialog_L";

	/// <summary>
	/// Local position of the new card before it flies to the centre, captured in
	/// atThefirstTimeWeMet and restored in shrinkTheCard; a single slot, so it holds only the card
	/// currently enlarged.
	/// </summary>
	private Vector3 tempPosition;

	/// <summary>
	/// Root of the result screen; the OK handler destroys its children, the other close paths
	/// destroy the root itself.
	/// </summary>
	private GameObject GachaResultObj;
	/// <summary>
	/// Child of the root that parents every thumbnail, note, effect and the detail cluster; the
	/// result coroutine sets it before Start reads it.
	/// </summary>
	private GameObject GachaResultBackGround;

	/// <summary>
	/// Card detail panel, kept inactive until a thumbnail is tapped.
	/// </summary>
	private GameObject CardDetailClusterObj;

	/// <summary>
	/// Previous object of the same kind (note or card), used as the anchor for the +123, +30 layout
	/// step.
	/// </summary>
	private GameObject lastInstantiated;

	private GameObject CardDetailObj;
	/// <summary>
	/// Thumbnail of the new card currently enlarged; during the pause any thumbnail tap shrinks
	/// this object rather than the tapped one.
	/// </summary>
	private GameObject NewCardObj;

	private GameObject OkButton;
	/// <summary>
	/// Plus mark created for the eleventh slot; hidden while the detail panel is open and shown
	/// again when it closes.
	/// </summary>
	private GameObject PlusMarkObj;

	/// <summary>
	/// Index passed in the previous ShowTheCardThumbnailEgg call, used to rebuild the previous
	/// object's name.
	/// </summary>
	private int lastCardThumbnailnum;
	private string lastTimeInstantiatedObjName;

	/// <summary>
	/// True from the moment a listed card is revealed until shrinkTheCard runs; the result
	/// coroutine waits on it, and onClick uses it to send taps to newCardPressed.
	/// </summary>
	private bool isYouGotTheNewCard;
	private bool isShowNewCard;
	private bool gachaResultContinueTrigger;

	/// <summary>
	/// The result coroutine loops while this is false before it reveals the cards.
	/// </summary>
	private bool StrartToShowresult = true;

	/// <summary>
	/// Tap guards: cardThumbnailIsPressed blocks opening details (it is true during the reveal and
	/// while a panel is open), and cardDetailImageIsPressed blocks a second close of the same
	/// panel.
	/// </summary>
	private bool cardThumbnailIsPressed;
	private bool cardDetailImageIsPressed;

	//前確認する為の取り出した変数
	List<L_CARD> lCardDataStrage;

	// Use this for initialization
	void Start()
	{
		// Blocks thumbnail taps until the reveal sequence finishes and clears the guard.
		cardThumbnailIsPressed = true;

		// Cards to show, in display order; each card's index decides its slot position.
		lCardDataStrage = Singleton<MC_GameData>.getInstance.listL_Card;
		// StartCoroutine runs the coroutine synchronously up to its first yield, which sets
		// GachaResultBackGround and creates all thumbnails; the OkButton lookup below depends on
		// that, so this call must stay ahead of it.
		StartCoroutine(startToShowtheResults(lCardDataStrage));

		// GameObject.Find returns only active objects, so the cluster must be active in the scene
		// when Start runs; it is then hidden until a thumbnail is tapped.
		CardDetailClusterObj = GameObject.Find("CardDetailCluster");

		if(CardDetailClusterObj != null)CardDetailClusterObj.SetActive(false);

		OkButton = GachaResultBackGround.transform.FindChild("OkButton").gameObject;
		OkButton.SetActive(false);

		this.cHome = this.GetComponentInParent<Home>();
		this.cFooter = GameObject.Find("Footer").GetComponent<Footer>();

		// Like the other pages, enters its draw phase; onClick acts only in DRAW.
		this.ePhase = E_PHASE.ACT_IN;
	}

	void OnDestroy()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// Per-frame phase handling; DRAW does nothing here, and HIDE moves to NONE once the part
		// animations report complete.
		switch( this.ePhase )
		{
		case E_PHASE.ACT_IN:
			updateActIn();
			break;
		case E_PHASE.DRAW:
			break;
		case E_PHASE.ACT_OUT:
			updateActOut();
			break;
		case E_PHASE.HIDE:
			if( isPartsAnimComplete() )
			{
				this.ePhase = E_PHASE.NONE;
			}
			break;
		}
	}

	//一連の<描画のDirectingメソットです
	private IEnumerator startToShowtheResults(List<L_CARD> lCardStrage)
	{
		// Filled by the tag poll below, and later used to find the parent object for re-enabling
		// card taps.
		GameObject [] NoteObjs = null;
		bool isNoteEggAllGenerated = false;

		GachaResultObj = GameObject.Find("GachaResult");
		GachaResultBackGround = GachaResultObj.transform.FindChild("GachaResultBackGround").gameObject;

		// Sets the sprites and fixed captions on the detail panel once, before any card is shown.
		if (GachaResultObj != null) setSpritesToCardDetailCluster(GachaResultBackGround);

		//カードを出現させる
		int cardOrEggCount = 0;
		// All card thumbnails are created up front at an off-screen position, so later steps can
		// find them by name (CardThumbnail0, CardThumbnail1, ...).
		foreach (L_CARD _lCARD in lCardStrage)
		{
			CreatecardThumbnail(_lCARD, cardOrEggCount);
			cardOrEggCount++;
		}

		//イーグルのエフェクト
		cardOrEggCount = 0;
		// Notes appear one at a time; each yield waits for the previous note's call to finish
		// before the next one starts.
		foreach (L_CARD _lCARD in lCardStrage)
		{
			yield return StartCoroutine(ShowTheCardThumbnailEgg(_lCARD, cardOrEggCount, Singleton<MC_GameData>.getInstance.listIdList, eggThumbnail));
			cardOrEggCount++;
		}

		// Polls once per frame until the number of objects tagged Clef equals the card count.
		while(isNoteEggAllGenerated == false)
		{
			//タグ検索
			NoteObjs = GameObject.FindGameObjectsWithTag("Clef");

			if(lCardStrage.Count == NoteObjs.Length)
			{
				isNoteEggAllGenerated = true;
			}
			yield return 0;
		}

		//イーグル起動まち
		while(StrartToShowresult == false)
		{
			yield return 0;
		}

		Singleton<MC_IconConnect>.getInstance.hide(false);

		//カード出現のエフェクト
		cardOrEggCount = 0;
		// Second pass reveals the cards in the same order; cardOrEggCount restarts at 0 so each
		// card lands on the slot of its note.
		foreach (L_CARD _lCARD in lCardStrage)
		{
			yield return StartCoroutine(ShowTheCardThumbnailEgg(_lCARD, cardOrEggCount, Singleton<MC_GameData>.getInstance.listIdList, cardThumbnail));

			//カードの色変更の為、このところで確認するのが一番エレガンだと思います
			if(Singleton<MC_GameData>.getInstance.listIdList != null && Singleton<MC_GameData>.getInstance.listIdList.Count != 0)
			{
				// For a card whose ID is in the ID list, waits briefly, then blocks until
				// isYouGotTheNewCard is cleared by the player's tap through onClick and
				// shrinkTheCard; other cards continue straight away.
				foreach(ID_LIST _idList in Singleton<MC_GameData>.getInstance.listIdList)
				{
					if(_lCARD.ID == _idList.ID)
					{
						yield return new WaitForSeconds(0.01f);
						while(isYouGotTheNewCard == true)
						{
							yield return 0;
						}
					}
				}
			}

			cardOrEggCount++;
		}
		yield return new WaitForSeconds(0.01f);

		// The special-gacha dialog is shown only when that list has entries; the loop waits until
		// the dialog object is destroyed, since a destroyed GameObject compares equal to null.
		if ((Singleton<MC_GameData>.getInstance.listL_SpecialGacha != null) && (Singleton<MC_GameData>.getInstance.listL_SpecialGacha.Count > 0))
		{
			Singleton<MC_IconConnect>.getInstance.hide(false);
			GameObject dialog = CreateSpecialGachaDialog(GameObject.Find("GachaMenu").GetComponent<GachaMenu>().gachaTimesType, Singleton<MC_GameData>.getInstance.listL_SpecialGacha, Singleton<MC_Config>.getInstance.SPECIAL_GACHA_RESULT_MESSAGE);
			while (null != dialog)
			{
				yield return null;
			}
		}
		// Bonus rewards are copied field by field into new L_REWARD objects for the dialog; this
		// dialog is not waited on, so the OK button appears together with it.
		if ((Singleton<MC_GameData>.getInstance.listL_BonusReward != null) && (Singleton<MC_GameData>.getInstance.listL_BonusReward.Count > 0))
		{
			//ボーナス報酬一時保存
			List<L_REWARD> bonusReward = new List<L_REWARD>();
			for ( int call = 0; call < Singleton<MC_GameData>.getInstance.listL_BonusReward.Count; ++call)
			{
				bonusReward.Add(new L_REWARD
				{
					ITEM_TYPE_ID	= Singleton<MC_GameData>.getInstance.listL_BonusReward[call].ITEM_TYPE_ID,
					ITEM_ID		= Singleton<MC_GameData>.getInstance.listL_BonusReward[call].ITEM_ID,
					ITEM_COUNT		= Singleton<MC_GameData>.getInstance.listL_BonusReward[call].ITEM_COUNT,
					ITEM_NAME		= Singleton<MC_GameData>.getInstance.listL_BonusReward[call].ITEM_NAME,
					ASSET_NAME		= Singleton<MC_GameData>.getInstance.listL_BonusReward[call].ASSET_NAME,
					ASSET_PATH		= Singleton<MC_GameData>.getInstance.listL_BonusReward[call].ASSET_PATH
				});
			}
			// ボーナス報酬ダイアログ表示
			RewardDialog dialog			 = CreateRewardDialogLarge(bonusReward);
			dialog.SetTitleLabel(Singleton<MC_CommonText>.getInstance.Get("Message_GetGachaBonus_DialogTitle"));
		}

		// OK is shown last because CreateSpecialGachaDialog and each new-card reveal hide it.
		ShowTheOkayButton(true);

		Singleton<MC_IconConnect>.getInstance.hide(false);

		// Takes the parent of the first tagged note, so at least one card must have been drawn;
		// card taps are enabled on the next frame, then the thumbnail guard is released.
		GameObject GachaResultBackGroundObj = NoteObjs[0].transform.parent.gameObject;
		StartCoroutine(turnCardCollider(true, true, GachaResultBackGroundObj, "CardDetailCluster"));
		cardThumbnailIsPressed = false;
	}

	//ガチャの確認画面
	public GameObject CreateSpecialGachaDialog(GachaMenu.GachaTimesType type, List<L_SPECIAL_GACHA> specialGachaList, string message, int sheetCount = 0, int sheetMax = 0, int sheetFlag = 0)
	{
		// Hides OK while the dialog is up, and returns the GameObject so the caller can poll for
		// its destruction.
		OkButton.SetActive(false);

		GameObject go = (GameObject)Instantiate(Resources.Load(Path_SpecialGachaDialogPrefab));
		go.name = "SpecialGachaDialog";
		go.transform.SetParent(GameObject.Find("UI_Canvas").transform);
		go.transform.localScale = Vector3.one;
		go.SetActive(true);
		SpecialGachaDialog component = go.GetComponent<SpecialGachaDialog>();
		component.InitDialog(type, specialGachaList, message, sheetCount, sheetMax, sheetFlag);

		return go;
	}

	// お得報酬ボーナスダイアログ生成（大画面）
	public RewardDialog CreateRewardDialogLarge(List<L_REWARD> lRewardList)
	{
		// Instantiated under UI_Canvas at unit scale; returns the component so the caller can set
		// the title after InitScrollViewDialog.
		GameObject go			 = (GameObject)Instantiate(Resources.Load(Path_RewardDialogLargePrefab));
		go.name					 = "RewardDialog_L";
		go.transform.SetParent(GameObject.Find("UI_Canvas").transform);
		go.transform.localScale	 = Vector3.one;
		go.SetActive(true);
		RewardDialog component	 = go.GetComponent<RewardDialog>();
		component.InitScrollViewDialog(lRewardList);

		return component;
	}

	//Ok[が入るやつ
	public void ShowTheOkayButton(bool isAvailable)
	{
		OkButton.SetActive(isAvailable);
	}

	//スプライトの設定
	public void setSpritesToCardDetailCluster(GameObject _cardDetailImageObj)
	{
		// Walks a fixed child hierarchy under the given background; every FindChild here must
		// succeed, or reading gameObject on its null result throws. Background sprites are applied
		// only when the uiparts bundle is loaded, while the stat and illustrator captions are set
		// from common text either way.
		GameObject CardDetailClusterObj = _cardDetailImageObj.transform.FindChild("CardDetailCluster").gameObject;
		GameObject CardDetailImageObj = CardDetailClusterObj.transform.FindChild("CardDetail_image").gameObject;
		GameObject CardDetail_cardNameArea = CardDetailImageObj.transform.FindChild("CardDetail_cardNameArea").gameObject;
		GameObject CardDetail_descriptionArea = CardDetailImageObj.transform.FindChild("CardDetail_descriptionArea").gameObject;
		GameObject CardDetail_descriptionGrid = CardDetail_descriptionArea.transform.FindChild("CardDetail_descriptionGrid").gameObject;
		GameObject CardDetail_Author = CardDetail_descriptionArea.transform.FindChild("CardDetail_Author").gameObject;
		GameObject CardDetail_SkillContainer = CardDetail_descriptionArea.transform.FindChild("CardDetail_SkillContainer").gameObject;

		//アセットバンドルの取り出し
		AssetBundle uiparts_asset = null;
		if (Singleton<AssetBundleMng>.getInstance.isAssetBundle("uiparts") == true)
		{
			uiparts_asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
		}

		//背景設定
		Sprite uiSprite = null;

		if (uiparts_asset != null)
		{
			// Asset names inside the bundle carry a .png suffix, so each lookup formats the name
			// with it.
			uiSprite = uiparts_asset.LoadAsset<Sprite>(string.Format("{0}.png", "Gacha_Result_Background_4x3"));
			_cardDetailImageObj.GetComponent<Image>().sprite = uiSprite;

			//説明箇所設定
			uiSprite = uiparts_asset.LoadAsset<Sprite>(string.Format("{0}.png", "Card_Detail_Background"));
			CardDetail_descriptionArea.GetComponent<Image>().sprite = uiSprite;

			//ATK,DEF,HP,Cost箇所設定
			uiSprite = uiparts_asset.LoadAsset<Sprite>(string.Format("{0}.png", "Card_Deck_Formation_Deckstatus"));
			// One status-frame sprite is shared by all four stat boxes.
			CardDetail_descriptionGrid.transform.FindChild("CardDetail_ATK").GetComponent<Image>().sprite = uiSprite;
			CardDetail_descriptionGrid.transform.FindChild("CardDetail_DEF").GetComponent<Image>().sprite = uiSprite;
			CardDetail_descriptionGrid.transform.FindChild("CardDetail_HP").GetComponent<Image>().sprite = uiSprite;
			CardDetail_descriptionGrid.transform.FindChild("CardDetail_Cost").GetComponent<Image>().sprite = uiSprite;

			//イラストレタ設定
			uiSprite = uiparts_asset.LoadAsset<Sprite>(string.Format("{0}.png", "Card_Detail_Background_Illustrator"));
			CardDetail_Author.GetComponent<Image>().sprite = uiSprite;

			//スキル箇所設定
			uiSprite = uiparts_asset.LoadAsset<Sprite>(string.Format("{0}.png", "Player_Detail_Comment_Background"));
			CardDetail_SkillContainer.GetComponent<Image>().sprite = uiSprite;

			uiSprite = uiparts_asset.LoadAsset<Sprite>(string.Format("{0}.png", "Card_Detail_Text_Skill"));
			CardDetail_SkillContainer.transform.FindChild("CardDetail_Skill").GetComponent<Image>().sprite = uiSprite;

			//タイトル箇所設定
			uiSprite = uiparts_asset.LoadAsset<Sprite>(string.Format("{0}.png", "_Ui_Title_Background"));
			CardDetail_cardNameArea.GetComponent<Image>().sprite = uiSprite;
		}

		//文字の入れ替え
		CardDetail_descriptionGrid.transform.FindChild("CardDetail_ATK").transform.FindChild("CardDetail_ATK_text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("SongPower");
		CardDetail_descriptionGrid.transform.FindChild("CardDetail_DEF").transform.FindChild("CardDetail_DEF_text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Def");
		CardDetail_descriptionGrid.transform.FindChild("CardDetail_HP").transform.FindChild("CardDetail_HP_text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("HP");
		CardDetail_descriptionGrid.transform.FindChild("CardDetail_Cost").transform.FindChild("CardDetail_Cost_text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("CostJP");
		CardDetail_Author.transform.FindChild("CardDetail_Author_text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Illustrator");

		uiSprite = null;
	}

	//サムネイル表示の本編
	public void CreatecardThumbnail(L_CARD _lCard, int cardCnt)
	{
		//生成
		GameObject CardThumbnailObj = (GameObject)Instantiate(Resources.Load(prefabCardThumbnail));
		// Parented to the background at unit scale and parked at (-9999, -9999) until
		// ShowTheCardThumbnailEgg moves it into its slot.
		CardThumbnailObj.transform.SetParent(GachaResultBackGround.transform);
		CardThumbnailObj.transform.localScale = Vector3.one;

		CardThumbnailObj.transform.localPosition = new Vector3(-9999, -9999, 0);

		//一旦なしにしてます
		CardThumbnailObj.GetComponent<Button>().interactable = false;

		AssetBundle _asset = null;
		// The art bundle name is ASSET_PATH plus _m in lower case; for example an ASSET_PATH of
		// Card/A1 gives card/a1_m, and the sprite inside it is ASSET_NAME.png.
		string fullPath = (_lCard.ASSET_PATH + "_m").ToLower();
		_asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle(fullPath);
		Sprite _sp = null;

		if (_asset != null)
		{
			_sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", _lCard.ASSET_NAME));
			CardThumbnailObj.GetComponent<Image>().sprite = _sp;
		}
		else {
			// Without the bundle, MC_Card.setup builds the image from ASSET_NAME parsed as an
			// integer, so ASSET_NAME must be numeric here or int.Parse throws a FormatException.
			CardThumbnailObj.GetComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_M, int.Parse(_lCard.ASSET_NAME));
		}
		// The name carries the list index; ShowTheCardThumbnailEgg and the layout anchor look
		// thumbnails up by this exact name.
		CardThumbnailObj.name = "CardThumbnail" + cardCnt.ToString();

		// Removing first keeps a single listener; the tap goes through onClick, which acts only in
		// the DRAW phase.
		CardThumbnailObj.GetComponent<Button>().onClick.RemoveAllListeners();
		CardThumbnailObj.GetComponent<Button>().onClick.AddListener(delegate{ onClick(CardThumbnailObj); });
	}

	//サムネイル表示とエフェクトのラッパー
	public IEnumerator ShowTheCardThumbnailEgg(L_CARD _lCard, int cardCnt, List<ID_LIST> IDLIST, int whichYouGonnaShow)
	{
		// Yields one frame before doing anything, so each call takes at least one frame.
		yield return null;

		GameObject instantiatedCardThumbnail = null;
		GameObject instantiatedEggThumbnail = null;
		GameObject instantiatedCardAppearFlash = null;

		//新しいのかどうか確認
		if(whichYouGonnaShow == cardThumbnail && IDLIST != null)
		{
			// In card mode only, sets the shared new-card flag when the card's ID appears in the
			// list; the flag is never cleared here, only by shrinkTheCard.
			foreach(ID_LIST _idList in IDLIST)
			{
				if(_lCard.ID == _idList.ID)
				{
					isYouGotTheNewCard = true;
				}
			}
		}

		//表示物によって違うモノを生成
		if (whichYouGonnaShow == eggThumbnail)
		{
			// Note colour follows rarity: 1–2 blue, 3–4 silver, 5–6 gold, 7–8 rainbow, and any
			// other value blue. If the uiparts bundle is absent the sprite stays null.
			string assetNameOfNote = string.Empty;

			instantiatedEggThumbnail = (GameObject)Instantiate(Resources.Load(prefabEggThumbnail));
			instantiatedEggThumbnail.transform.SetParent(GachaResultBackGround.transform);
			instantiatedEggThumbnail.transform.localScale = Vector3.one;

			//音符に合わせて色付け
			switch (_lCard.RARE)
			{
			//ノーマル
			case 1:
				assetNameOfNote = "Gacha_Result_Note_Blue";
				break;
			case 2:
				assetNameOfNote = "Gacha_Result_Note_Blue";
				break;

			//レア
			case 3:
				assetNameOfNote = "Gacha_Result_Note_Silver";
				break;
			case 4:
				assetNameOfNote = "Gacha_Result_Note_Silver";
				break;

			//SR
			case 5:
				assetNameOfNote = "Gacha_Result_Note_Gold";
				break;
			case 6:
				assetNameOfNote = "Gacha_Result_Note_Gold";
				break;

			//SSR
			case 7:
				assetNameOfNote = "Gacha_Result_Note_Rainbow";
				break;
			case 8:
				assetNameOfNote = "Gacha_Result_Note_Rainbow";
				break;

			default:
				assetNameOfNote = "Gacha_Result_Note_Blue";
				break;
			}

			//アセットバンドルの取り出し
			AssetBundle uiparts_asset = null;
			if (Singleton<AssetBundleMng>.getInstance.isAssetBundle("uiparts") == true)
			{
				uiparts_asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
			}

			Sprite uiSprite = null;
			if ( uiparts_asset != null)
			{
				uiSprite = uiparts_asset.LoadAsset<Sprite>(string.Format("{0}.png",assetNameOfNote));
			}
			instantiatedEggThumbnail.GetComponent<Image>().sprite = uiSprite; 
			// Notes do not take raycasts, so they never block taps on the cards beneath them.
			instantiatedEggThumbnail.GetComponent<Image>().raycastTarget = false;

		} else {
			// The flash is placed on the note with the same index, which the note pass must
			// already have named EggThumbnail plus that index.
			instantiatedCardAppearFlash = (GameObject)Instantiate(Resources.Load(prefabEffectItemGet));
			instantiatedCardAppearFlash.transform.SetParent(GachaResultBackGround.transform);

			//アクティブなやつの座標を取る
			GameObject targetGameObject = GachaResultBackGround.transform.FindChild("EggThumbnail" + cardCnt).gameObject;

			//3階設定
			instantiatedCardAppearFlash.transform.localScale = new Vector3(1, 1, 1);
			instantiatedCardAppearFlash.transform.localPosition = targetGameObject.transform.localPosition;

			// Timeline: 0.5 s after the flash the sound plays; after another 0.5 s the note is
			// scaled to 0.01 so it vanishes while still existing; the flash is destroyed 0.5 s
			// after that.
			yield return new WaitForSeconds(0.5f);

			Singleton<MC_Sound>.getInstance.loadPlaySE("Common/Sounds/se_quest_slip_yuki_1");

			yield return new WaitForSeconds(0.5f);
			GachaResultBackGround.transform.FindChild("EggThumbnail" + cardCnt).transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

			StartCoroutine(destroyTargetObj(instantiatedCardAppearFlash, 0.5f));
		}

		// For every slot after the first, rebuilds the previous object's name from
		// lastCardThumbnailnum and the current mode to get the layout anchor.
		if(cardCnt != 0)
		{
			if( whichYouGonnaShow == eggThumbnail )
			{
				// 卵
				lastTimeInstantiatedObjName = "EggThumbnail" + lastCardThumbnailnum.ToString();
			}
			else
			{
				// カード
				lastTimeInstantiatedObjName = "CardThumbnail" + lastCardThumbnailnum.ToString();
			}

			lastInstantiated = GachaResultBackGround.transform.FindChild(lastTimeInstantiatedObjName).gameObject;
		}

		//カード座標指定(10枚ずらした系)
		instantiatedCardThumbnail = GachaResultBackGround.transform.FindChild("CardThumbnail" + cardCnt).gameObject;

		// Slots 0, 5 and 10 have fixed positions; every other slot steps 123 right and 30 up from
		// the previous one. For example slot 0 sits at (-246, 108), so slot 4 lands at (246, 228);
		// slot 5 restarts at (-246, -121) and slot 9 reaches (246, -1).
		switch(cardCnt)
		{
		case thisIsMyFirstTime:
			if(whichYouGonnaShow == eggThumbnail)instantiatedEggThumbnail.transform.localPosition = new Vector3(-246f, 108, 1);
			else instantiatedCardThumbnail.transform.localPosition = new Vector3(-246f, 108, 1);
			break;

		case 5:
			if(whichYouGonnaShow == eggThumbnail)instantiatedEggThumbnail.transform.localPosition = new Vector3(-246f, -121f, 1);
			else instantiatedCardThumbnail.transform.localPosition = new Vector3(-246f, -121f, 1);
			break;

		// Slot 10 goes to (246, -228); in card mode a plus mark is also added at (143, -220) with
		// a small pop, and stored so the detail panel can hide it.
		case 10:
			if(whichYouGonnaShow == eggThumbnail)
			{
				instantiatedEggThumbnail.transform.localPosition = new Vector3(246f, -228f, 1);
			}
			else
			{
				instantiatedCardThumbnail.transform.localPosition = new Vector3(246f, -228f, 1);

				//プラスマーク生成
				GameObject instantiatedPlusMark = (GameObject)Instantiate(Resources.Load(prefabPlusMark));
				instantiatedPlusMark.name = "PlusMark";
				instantiatedPlusMark.transform.SetParent(GachaResultBackGround.transform);
				instantiatedPlusMark.transform.localScale = Vector3.one;
				instantiatedPlusMark.transform.localPosition = new Vector3(143, -220, 1);
				StartCoroutine(objPopUpEffect(instantiatedPlusMark, 1.05f, 0.2f));

				PlusMarkObj = instantiatedPlusMark;
			}
			break;

		default:
			if(whichYouGonnaShow == eggThumbnail)instantiatedEggThumbnail.transform.localPosition = new Vector3(lastInstantiated.transform.localPosition.x + 123f, lastInstantiated.transform.localPosition.y + 30, 1f);
			else instantiatedCardThumbnail.transform.localPosition = new Vector3(lastInstantiated.transform.localPosition.x + 123f, lastInstantiated.transform.localPosition.y + 30, 1f);
			break;
		}

		// Remembered for the next call's anchor; when the card pass starts at 0, the value left
		// from the note pass is not read.
		lastCardThumbnailnum = cardCnt;

		//以下、カードを作ったら行われる微調整
		//カードの背景を暗くして、カードの明度を上げる
		if(whichYouGonnaShow == cardThumbnail)
		{
			// A new card darkens everything else, plays its rarity sound and starts the fly-in,
			// and OK stays hidden until the sequence ends. Other cards pop to 1.03 and back, 0.2 s
			// each way.
			if(isYouGotTheNewCard == true)
			{
				changeColorOfBackground(true, instantiatedCardThumbnail);
				StartCoroutine(playAppearanceSound(_lCard.RARE));

				NewCardObj = instantiatedCardThumbnail;
				StartCoroutine(atThefirstTimeWeMet(instantiatedCardThumbnail, _lCard));

				OkButton.SetActive(false);
			} else {
				StartCoroutine(objPopUpEffect(instantiatedCardThumbnail, 1.03f, 0.2f));
			}
		}
		else {
			// The note is named only now, after layout, so the next call can find it as its
			// anchor.
			instantiatedEggThumbnail.name = "EggThumbnail" + cardCnt.ToString();
		}
	}

	//レア度に合わせて音を再生
	private IEnumerator playAppearanceSound(int rarelity)
	{
		// Rarity picks the sound in pairs (1–2, 3–4, 5–6, 7–8); values outside 1–8 keep the
		// initial name, the same one as rarity 1.
		string eachRarelity = "SE-G03A-0929_4416";

		switch (rarelity)
		{
		case 1:
			//ノーマル
			eachRarelity = "SE-G03A-0929_4416";
			break;
		case 2:
			//ノーマル
			eachRarelity = "SE-G03A-0929_4416";
			break;
		case 3:
			//レア
			eachRarelity = "SE-G03-0928_4416";
			break;
		case 4:
			//レア
			eachRarelity = "SE-G03-0928_4416";
			break;
		case 5:
			//SR
			eachRarelity = "SE-G05-0928_4416";
			break;
		case 6:
			//SR
			eachRarelity = "SE-G05-0928_4416";
			break;
		case 7:
			//SSR
			eachRarelity = "SE-G06-0928_4416";
			break;
		case 8:
			//SSR
			eachRarelity = "SE-G06-0928_4416";
			break;
		}
		Singleton<MC_Sound>.getInstance.loadPlaySE(eachRarelity);
		yield return 0;
	}

	//☆排出エフェクトの際に、男色のレイヤーに保護されたカードの明度を指定してる背景への攻撃
	public void changeColorOfBackground(bool isBlack, GameObject exclusiveObj)
	{
		// Collects only images that are active at call time, since GetComponentsInChildren skips
		// inactive ones by default.
		Image[] allImages = GachaResultBackGround.GetComponentsInChildren<Image>();

		if(isBlack == true)
		{
			// The loop finishes within this call without yielding, so the colour that remains is
			// the 0.4 grey set after it.
			for(float r = 1f; r > 0.4f; r -= 0.03f)
			{
				GachaResultBackGround.GetComponent<Image>().color = new Color(r, r, r, 1f);
			}

			GachaResultBackGround.GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 1f);
			foreach(Image r in allImages)
			{
				// Every other active image except the excluded object and the background gets
				// alpha 0.004, nearly invisible. Matching is by name, so children of the excluded
				// object that have other names are dimmed too.
				if(r != null &&
					r.gameObject.activeInHierarchy == true &&
					r.gameObject.name != exclusiveObj.name &&
					r.gameObject.name != "GachaResultBackGround"
				)
				{
					r.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.004f);	//なんとなく
				}
			}
		} else {
			// Restore path: the same images go back to opaque white, then the background returns
			// to white.
			foreach(Image r in allImages)
			{
				if(r.gameObject.activeInHierarchy == true &&
					r.gameObject.name != exclusiveObj.name &&
					r.gameObject.name != "GachaResultBackGround"
				)
				{
					r.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);	//通常
				}
			}

			for(float r = 0.4f; r < 1f; r += 0.03f)
			{
				GachaResultBackGround.GetComponent<Image>().color = new Color(r, r, r, 1f);
			}

			GachaResultBackGround.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
		}
	}

	public void showCardDetail(GameObject go)
	{
		// Ignored while the guard is set; otherwise sets it, hides the other card objects on the
		// next frame and opens the panel.
		if(cardThumbnailIsPressed == false)
		{
			cardThumbnailIsPressed = true;
			StartCoroutine(turnCardCollider(false, false, CardDetailClusterObj, "CardDetailCluster"));

			Singleton<MC_Sound>.getInstance.loadPlaySE("Common/Sounds/ClickSound_OK");

			// DetailCluster ノードにイベント登録
			CardDetailClusterObj.SetActive(true);
			CardDetailClusterObj.transform.SetParent(GachaResultBackGround.transform);

			GameObject CardDetailImageObj = CardDetailClusterObj.transform.FindChild("CardDetail_image").gameObject;

			//カード一覧<MC_LocalData>から対象のカードのアセット名を取得する
			string SelectingCardName = go.GetComponent<Image>().sprite.name;

			//カード一覧取得
			List<L_CARD> lCardStrage = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>();
			// The card is found by the thumbnail's sprite name, which must equal a CARD_ID in
			// local data. Entries with CARD_ID -1 are left out, a duplicate CARD_ID keeps the last
			// entry, and a name with no match throws KeyNotFoundException.
			Dictionary<string, L_CARD> searchCardIDs = new Dictionary<string, L_CARD>();
			foreach (L_CARD _l in lCardStrage)
			{
				if ( _l != null && _l.CARD_ID != -1 )
				{
					searchCardIDs[_l.CARD_ID.ToString()] = _l;
				}
			}
			L_CARD _lCard = searchCardIDs[SelectingCardName];

			//カードの情報を、カードの詳細表示エリアに設定
			StartCoroutine(setCardInfoToCardDetailCluster(_lCard, CardDetailImageObj));
			StartCoroutine(setVisibleCardDetails(true));

			// Tapping the panel routes through onClick to closeCardDetail; clearing the close
			// guard last arms it.
			CardDetailImageObj.GetComponent<Button>().onClick.RemoveAllListeners();
			CardDetailImageObj.GetComponent<Button>().onClick.AddListener(delegate{ onClick(CardDetailImageObj); });

			cardDetailImageIsPressed = false;
		}
	}

	public void closeCardDetail()
	{
		// Guarded like showCardDetail: it closes only once, restores the other card objects on the
		// next frame and releases the thumbnail guard.
		if(cardDetailImageIsPressed == false)
		{
			cardDetailImageIsPressed = true;

			StartCoroutine(setVisibleCardDetails(false));

			StartCoroutine(turnCardCollider(true, true, CardDetailClusterObj, "CardDetailCluster"));

			cardThumbnailIsPressed = false;
		}
	}

	public IEnumerator setVisibleCardDetails(bool isSetVisible)
	{
		// Waits one frame first; the alpha loops below run without yielding, so only their end
		// states matter.
		yield return null;
		GameObject CardDetailImageObj = CardDetailClusterObj.transform.FindChild("CardDetail_image").gameObject;

		// Shown: alpha 1, the panel button becomes clickable and the plus mark is hidden. Hidden:
		// alpha 0.1, the sprite is cleared, the cluster is deactivated, the button is turned off
		// and the plus mark is shown again.
		if(isSetVisible == true)
		{
			//アルファ系を上げる
			CardDetailImageObj.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.1f);
			CardDetailClusterObj.SetActive(true);

			if(PlusMarkObj != null)PlusMarkObj.SetActive(false);

			//うp
			for(float thisAlpha = 0.1f; thisAlpha < 1f; thisAlpha += 0.15f)
			{
				CardDetailImageObj.GetComponent<Image>().color = new Color(1f, 1f, 1f, thisAlpha);
			}

			CardDetailImageObj.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
			CardDetailImageObj.GetComponent<Button>().interactable = true;

		} else {
			for(float thisAlpha = 1f; thisAlpha > 0.1f; thisAlpha -= 0.15f)
			{
				CardDetailImageObj.GetComponent<Image>().color = new Color(1f, 1f, 1f, thisAlpha);
			}

			CardDetailImageObj.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.1f);
			CardDetailImageObj.GetComponent<Image>().sprite = null;
			CardDetailClusterObj.SetActive(false);

			CardDetailImageObj.GetComponent<Button>().interactable = false;

			if(PlusMarkObj != null) PlusMarkObj.SetActive(true);
		}
	}

	//カードの詳細の表示をちっちゃくする
	private IEnumerator shrinkTheCard(GameObject targetObj)
	{
		//別に入り込んでくるカードがあったら除去
		if (GachaResultBackGround.transform.FindChild("PopedDummyCard") != null)
		{
			// Removes the glow copy and the rarity effect created by atThefirstTimeWeMet, found by
			// their fixed names.
			GameObject PopedDummyCardObj = GachaResultBackGround.transform.FindChild("PopedDummyCard").gameObject;
			if (PopedDummyCardObj != null) Destroy(PopedDummyCardObj);
		}

		if (GachaResultBackGround.transform.FindChild("rarelityEffect") != null)
		{
			GameObject rarelityEffectObj = GachaResultBackGround.transform.FindChild("rarelityEffect").gameObject;
			if (rarelityEffectObj != null) Destroy(rarelityEffectObj);
		}

		if (targetObj != null)
		{
			// Scales back to 1 and moves to tempPosition in local space over 0.2 s, then sets the
			// scale exactly to one and restores the background colours.
			iTween.ScaleTo(targetObj, iTween.Hash("x", 1, "y", 1, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuart));

			//もともとのカード位置に戻る
			iTween.MoveTo(targetObj, iTween.Hash("islocal", true, "position", tempPosition, "time", 0.2f, "easetype", iTween.EaseType.easeInOutCubic));
			yield return new WaitForSeconds(0.2f);
			targetObj.transform.localScale = Vector3.one;

			changeColorOfBackground(false, targetObj);
		}

		// Clearing the flag releases the result coroutine's wait and makes later thumbnail taps
		// open details again.
		isYouGotTheNewCard = false;
		isShowNewCard = false;
	}

	//カード詳細表示に文字列設定
	public IEnumerator setCardInfoToCardDetailCluster(L_CARD _lCard, GameObject _cardDetailImageObj)
	{
		//スプライトへの変換
		AssetBundle _asset = null;
		// The art sprite is replaced only when the card's _m bundle is loaded; otherwise the image
		// keeps its current sprite.
		if (Singleton<AssetBundleMng>.getInstance.isAssetBundle((_lCard.ASSET_PATH + "_m").ToLower()) == true)
		{
			_asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle((_lCard.ASSET_PATH + "_m").ToLower());
		}
		Sprite _sp = null;

		if (_asset != null)
		{
			_sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",_lCard.ASSET_NAME));
			_cardDetailImageObj.GetComponent<Image>().sprite = _sp;
		}

		GameObject CardDetail_image = CardDetailClusterObj.transform.FindChild("CardDetail_image").gameObject;
		GameObject CardDetail_cardNameArea = CardDetail_image.transform.FindChild("CardDetail_cardNameArea").gameObject;
		GameObject CardDetail_descriptionArea = CardDetail_image.transform.FindChild("CardDetail_descriptionArea").gameObject;
		GameObject CardDetail_descriptionGrid = CardDetail_descriptionArea.transform.FindChild("CardDetail_descriptionGrid").gameObject;
		GameObject CardDetail_Author = CardDetail_descriptionArea.transform.FindChild("CardDetail_Author").gameObject;
		GameObject CardDetail_SkillContainer = CardDetail_descriptionArea.transform.FindChild("CardDetail_SkillContainer").gameObject;

		// Fills the name, attack, defence, HP, cost, illustrator and skill texts from the card
		// row.
		CardDetail_cardNameArea.transform.FindChild("CardName").GetComponent<Text>().text = _lCard.CARD_NAME;
		CardDetail_descriptionGrid.transform.FindChild("CardDetail_ATK").transform.FindChild("CardDetail_ATK_Label").GetComponent<Text>().text = _lCard.ATT_INIT.ToString();
		CardDetail_descriptionGrid.transform.FindChild("CardDetail_DEF").transform.FindChild("CardDetail_DEF_Label").GetComponent<Text>().text = _lCard.DEF_INIT.ToString();
		CardDetail_descriptionGrid.transform.FindChild("CardDetail_HP").transform.FindChild("CardDetail_HP_Label").GetComponent<Text>().text = _lCard.HP_INIT.ToString();
		CardDetail_descriptionGrid.transform.FindChild("CardDetail_Cost").transform.FindChild("CardDetail_Cost_Label").GetComponent<Text>().text = _lCard.COST.ToString();
		CardDetail_Author.transform.FindChild("CardDetail_Author_Label").GetComponent<Text>().text = _lCard.ILLUSTRATOR;
		CardDetail_SkillContainer.transform.FindChild("CardDetail_Skill").transform.FindChild("CardDetail_SkillName_Label").GetComponent<Text>().text = _lCard.SKILL_NAME;
		CardDetail_SkillContainer.transform.FindChild("CardDetail_Skill").transform.FindChild("CardDetail_SkillDesc_Label").GetComponent<Text>().text = _lCard.SKILL_EXPLAIN;

		// Finishes by running the show routine and waiting for it.
		yield return StartCoroutine(setVisibleCardDetails(true));
	}

	//新しいカードが見つかった瞬間のエフェクト
	private IEnumerator atThefirstTimeWeMet(GameObject targetObj, L_CARD _lCard)
	{
		// The card's button is off during the animation so taps cannot reach it; isShowNewCard is
		// set for the same span and cleared by shrinkTheCard.
		targetObj.GetComponent<Button>().enabled = false;

		isShowNewCard = true;
		yield return new WaitForSeconds(0.2f);

		//超方採用ポジを獲得
		tempPosition = Vector3.zero;
		// Captured after the 0.2 s wait, in local space; shrinkTheCard moves the card back to this
		// position.
		tempPosition = targetObj.transform.localPosition;

		//まず、メインらしく、視界真ん中に移動
		iTween.MoveTo(targetObj, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutCubic));

		//拡大 且つ回転
		iTween.ScaleTo(targetObj, iTween.Hash("x", 4.2f, "y", 4.2f, "time", 0.4f, "easetype", iTween.EaseType.easeInExpo));
		// RotateBy amounts are whole turns, so y 1 spins the card once over 0.5 s while it moves
		// to world (0, 0) and grows toward 4.2.
		iTween.RotateBy(targetObj, iTween.Hash("y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart));

		//プチ意味不明なえふぇくでお
		yield return new WaitForSeconds(0.4f);
		// Eases from the 4.2 overshoot down to 4 over 0.2 s, then sets 4 exactly.
		iTween.ScaleTo(targetObj, iTween.Hash("x", 4f, "y", 4f, "time", 0.2f, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds(0.2f);
		targetObj.transform.localScale = new Vector3(4f, 4f, 4f);

		//輝き素材生成
		GameObject PopedDummyCardObj = (GameObject)Instantiate(Resources.Load("Graphics/Gacha/Prefab/PopedDummyCard"));

		//スプライトへの変換
		AssetBundle _asset = null;
		// The glow copy uses a SpriteRenderer and gets the same art from the card's _m bundle;
		// without the bundle it has no sprite.
		if (Singleton<AssetBundleMng>.getInstance.isAssetBundle((_lCard.ASSET_PATH + "_m").ToLower()) == true)
		{
			_asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle((_lCard.ASSET_PATH + "_m").ToLower());
		}
		Sprite _sp = null;

		if (_asset != null)
		{
			_sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",_lCard.ASSET_NAME));
			PopedDummyCardObj.GetComponent<SpriteRenderer>().sprite = _sp;
		}

		// Placed at the centre at z 1 and named so shrinkTheCard can find and destroy it.
		PopedDummyCardObj.transform.SetParent(GachaResultBackGround.transform);
		PopedDummyCardObj.transform.localPosition = new Vector3(0, 0, 1);
		PopedDummyCardObj.name = "PopedDummyCard";

		//aレア以下では生成しない
		if (_lCard.RARE != 1 && _lCard.RARE != 2 )
		{
			// Rarities 3–8 each add their own Cardget effect prefab at z 2, named rarelityEffect;
			// rarities 1 and 2 get none.
			string rarelityPrefabPath	= string.Empty;

			switch (_lCard.RARE)
			{
			case 3:
				rarelityPrefabPath	 = "Graphics/Gacha/Prefab/Cardget/Cardget_R";
				break;
			case 4:
				rarelityPrefabPath	 = "Graphics/Gacha/Prefab/Cardget/Cardget_R+";
				break;
			case 5:
				rarelityPrefabPath	 = "Graphics/Gacha/Prefab/Cardget/Cardget_SR";
				break;
			case 6:
				rarelityPrefabPath	 = "Graphics/Gacha/Prefab/Cardget/Cardget_SR+";
				break;
			case 7:
				rarelityPrefabPath	 = "Graphics/Gacha/Prefab/Cardget/Cardget_SSR";
				break;
			case 8:
				rarelityPrefabPath	 = "Graphics/Gacha/Prefab/Cardget/Cardget_SSR+";
				break;

			}

			//星型画像
			GameObject rarelityEffectObj = (GameObject)Instantiate(Resources.Load(rarelityPrefabPath));
			rarelityEffectObj.transform.SetParent(GachaResultBackGround.transform);
			rarelityEffectObj.transform.localPosition = new Vector3(0, 0, 2);
			rarelityEffectObj.transform.localScale = Vector3.one;
			rarelityEffectObj.name = "rarelityEffect";
		}

		// Button turned back on with onClick as its only listener; while the new-card flag is set,
		// the tap goes to newCardPressed.
		targetObj.GetComponent<Button>().enabled = true;
		targetObj.GetComponent<Button>().onClick.RemoveAllListeners();
		targetObj.GetComponent<Button>().onClick.AddListener(delegate{ onClick(targetObj); });

		targetObj.GetComponent<Button>().interactable = true;
	}

	private IEnumerator objPopUpEffect(GameObject gameObj, float howBig, float effectiveTime)
	{
		// Scales to howBig over effectiveTime, waits that long, then scales back to 1 over the
		// same time.
		iTween.ScaleTo(gameObj, iTween.Hash("x", howBig, "y", howBig, "time", effectiveTime, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds(effectiveTime);
		iTween.ScaleTo(gameObj, iTween.Hash("x", 1f, "y", 1f, "time", effectiveTime, "easetype", iTween.EaseType.easeInOutQuad));
	}

	//カードたちのcolliderの除去
	private IEnumerator turnCardCollider(bool isTurningOn, bool isAddingEvent, GameObject parentObj, string exclusivObjsName)
	{
		// Waits one frame, then acts on every active object tagged Cards except those named
		// exclusivObjsName or parentObj.
		yield return null;
		GameObject[] cards = GameObject.FindGameObjectsWithTag("Cards");
		// Turning on, and only when isAddingEvent is set, re-enables the button, clicks, raycasts
		// and full colour; turning off makes the objects non-interactable and raycast-free with
		// alpha 0, which hides them without deactivating them.
		if(isTurningOn == true)
		{
			foreach(GameObject target in cards)
			{
				if(target.gameObject.activeInHierarchy == true &&
					target.gameObject.name != exclusivObjsName &&
					target.gameObject.name != parentObj.name &&
					isAddingEvent == true
				)
				{
					target.GetComponent<Button>().enabled = true;
					target.GetComponent<Button>().interactable = true;
					target.GetComponent<Image>().raycastTarget = true;
					target.GetComponent<Image>().color = new Color( 255, 255, 255, 255 );
				}
			}
		} else {
			foreach(GameObject target in cards)
			{
				if(target.gameObject.activeInHierarchy == true &&
					target.gameObject.name != exclusivObjsName &&
					target.gameObject.name != parentObj.name)
				{
					target.GetComponent<Button>().interactable = false;
					target.GetComponent<Image>().raycastTarget = false;
					target.GetComponent<Image>().color = new Color( 255, 255, 255, 0 );
				}
			}
		}
	}

	//特定のオブジェクトを消去
	private IEnumerator destroyTargetObj(GameObject targetObj, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		Destroy(targetObj);
	}

	//特定のオブジェクトを無効にす
	private IEnumerator disableTargetObj(GameObject targetObj, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		// Deactivates only if the object is still active in the hierarchy.
		if(targetObj.activeInHierarchy != false)
		{
			targetObj.SetActive(false);
		}
	}

	private void newCardPressed(GameObject targetObj)
	{
		// The button is disabled first so repeated taps cannot start a second shrink.
		targetObj.GetComponent<Button>().enabled = false;

		StartCoroutine(shrinkTheCard(targetObj));
	}

	//api用
	private void GoToTitle()
	{
	}

	//api用
	private void goToStoneShop()
	{
		CloseWindow();
	}

	//api用
	private void CloseWindow()
	{
	}

	public void touchTheNewCardThumbnail()
	{
		gachaResultContinueTrigger = true;
	}

	//排出ボタン押下後の処理
	public void CloseGachaResultOkButtonClick()
	{
		//ボリウム変更
		List<L_CONFIG> lConfigDataStrage	 = Singleton<MC_LocalData>.getInstance.loadData<L_CONFIG>();
		if (lConfigDataStrage != null && lConfigDataStrage.Count > 0)//ローカルにデータがありなら新たなデータの受取。
		{
			// Restores the BGM volume from the first config row.
			Singleton<AudioMng>.getInstance.setVolumeBgm(lConfigDataStrage[0].BGM_VOLUMED);
		}

		//表示消し
		int childCnt = GachaResultObj.transform.childCount;
		// Destroys every child of the result root from last to first; the root itself stays.
		for (int num = childCnt - 1; 0 <= num; num--)
		{
			GameObject obj	 = GachaResultObj.transform.GetChild(num).gameObject;
			Destroy(obj);
		}

		// Re-enables the footer, refreshes user status and switches Home back to the gacha menu.
		cFooter.setButtonEnable(true);

		// 再度ガチャメニュー＋トピックゾーン表示
		cHome.UpdateUserStatus();
		cHome.changePage(Home.E_PAGE.GACHA_MENU);
	}

	/// <summary>
	/// Unlike the OK handler, destroys the whole result root and leaves the BGM volume untouched.
	/// </summary>
	public void CloseGachaResult()
	{
		cHome.UpdateUserStatus();
		cHome.changePage(Home.E_PAGE.GACHA_MENU);

		cFooter.setButtonEnable(true);
		Destroy(GachaResultObj);
	}

	//
	//送受文系
	//
	/**
	 * ユーザーテーブル情報取得API通信完了コールバック.
	 * @param bConnect 通信結果.
	 */
	private void _onGetUserTableAPI(bool bConnect)
	{
		// API callback: on a failed connection it returns and leaves the screen as it is; on
		// success it closes the screen like CloseGachaResult.
		if ( !bConnect
		) {
			return;
		}
		//トピックボード制作
		cHome.UpdateUserStatus();

		cHome.changePage(Home.E_PAGE.GACHA_MENU);

		cFooter.setButtonEnable(true);
		Destroy(GachaResultObj);
	}

	/// <summary>
	/// Same close steps as the user table callback.
	/// </summary>
	private void _onGetUserCardTableAPI(bool bConnect)
	{
		if ( !bConnect
		) {
			return;
		}

		//トピックボード制作
		cHome.UpdateUserStatus();
		cHome.changePage(Home.E_PAGE.GACHA_MENU);

		cFooter.setButtonEnable(true);
		Destroy(GachaResultObj);
	}

	public void onClick(GameObject go)
	{
		// Taps are ignored outside DRAW, including during the entry phase set by Start.
		if( ePhase != E_PHASE.DRAW ) return;

		string buttonName = go.name;
		// Any name containing CardThumbnail maps to one case, so CardThumbnail0 and
		// CardThumbnail10 are handled alike; note names do not match.
		if(go.name.IndexOf("CardThumbnail") >= 0)buttonName = "CardThumbnail";

		switch(buttonName)
		{
		case "CardDetail_image":
			closeCardDetail();
			break;
		case "CardThumbnail":
			CardDetailObj = go;
			// While a new card is pending, any thumbnail tap shrinks NewCardObj instead of opening
			// details.
			if (isYouGotTheNewCard == true)
			{
				newCardPressed(NewCardObj);
			}else{
				showCardDetail(go);
			}
			break;
		// OK has no action in this switch.
		case "OkButton":
			break;
		}
	}
}
