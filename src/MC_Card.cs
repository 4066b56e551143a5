/*
 * Shows one card or avatar-item image on a UI Image, fetched by ID from an asset bundle, with a
 * spinning loading icon until the sprite is ready, and manages small overlay marks on card
 * objects. setup and setup_avatarItem look up the bundle in master or local data. They then show a
 * sprite already in the GX_Sprite cache, load from a bundle already held, or request the bundle
 * through MC_ApiAssetMng with _loadImage as the callback. ePhase moves from NONE through LOAD to
 * DRAW; Update spins the icon only outside DRAW, and setGrayout is ignored while loading. Static
 * helpers turn rarity, character type and sprite size into display text or file suffixes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

// aセット画面で、指定のカード情の表示を行う
public class MC_Card : MonoBehaviour {
	///クラス定数
	
	/// <summary>
	/// デッキ用のID初期値
	/// </summary>
	public const int DeckIdStartNum = 1;
	/// <summary>
	/// デッキUI内のカードの順番用のID初期値
	/// </summary>
	public const int DeckCardIdStartNum = 1;
	/// <summary>
	/// デッキの最大個数
	/// </summary>
	public const int DeckMaxCount = 9;
	/// <summary>
	/// デッキUIで管理するカードの最大個数
	/// </summary>
	public const int DeckCardMaxCount = 9;
	
	/// <summary>
	/// Suffixes appended to a card's ASSET_PATH, indexed by the card type cast to int, so that
	/// type's int value must be 0, 1 or 2.
	/// </summary>
	private string[] ASSET_NAME_END = new string[]
	{
		"_cutin",
		"_m",
		"_s"
	};

	/// <summary>
	/// Load state of this card; only DRAW stops the loading icon from spinning and lets setGrayout
	/// act when bLoading is true.
	/// </summary>
	private enum E_STATE
	{
		NONE,																// カードの表示情報の無し
		LOAD,																// カードの表示情報のロード中
		DRAW																// カードを表示できる
	};
	private E_STATE		ePhase		= E_STATE.NONE;							// 状態

	private MC_Def.E_CARD_TYPE	eCard;										// カードタイプ
	private float fRotate			= 0.0f;
	private bool  bGray				= false;
	public	string	sName;			// アセット名
	public	string	sPath;			// アセットバンドルのパス
	public	string	sSpName;		// アセットバンドル名

	/// <summary>
	/// Read in Awake: when true, the Image is hidden and a loading icon is created until _loadImage
	/// or a cache hit runs; when false, Awake marks the card as drawable at once and setGrayout
	/// works at any time. It must be set before Awake runs to take effect.
	/// </summary>
	public bool bLoading = true;	// ロード中フラグ

	/// <summary>
	/// Child spinner created in Awake, then destroyed and set to null once a sprite is shown.
	/// </summary>
	private GameObject goLoadIcon = null;
	// 起動時に呼ばれる処理
	void Awake() {
		// Awake is also called directly from setup_avatarItem, so it returns early once the card
		// has left NONE, and the null check below keeps a second loading icon from being made.
		if (ePhase != E_STATE.NONE) {
			return;
		}

		ePhase		= E_STATE.NONE;
		fRotate		= 0.0f;

		// Imageコンポーネントの取得
		if (!GetComponent<Image>()) {
			// Adds an Image if missing, so the later GetComponent<Image>() calls in this class
			// find one.
			gameObject.AddComponent<Image>();
		}

		if (bLoading) {
			GetComponent<Image>().enabled = false;

			// ローディング中の表示アイコン
			if (null == goLoadIcon) {
				// Spinner child built from the common sprite pack, drawn at half size.
				goLoadIcon = GX_ugUtility.createImage("Loading", gameObject, Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Common", "Card_Loading_LoadCircle.png"));
				goLoadIcon.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
			}
		} else {
			ePhase = E_STATE.DRAW;

		}
	}

	// Use this for initialization
	void Start () {
	}

	void OnDestroy() {

	}

	// Update is called once per frame
	void Update () {
		// Only spins while waiting; in DRAW, or after the icon is gone, nothing happens.
		if (ePhase == E_STATE.DRAW) {
			return;
		}

		if (null == goLoadIcon) {
			return;
		}

		// Turns the icon 5 degrees further clockwise each frame by lowering the z angle; once the
		// angle reaches zero or below it is moved back to a positive value.
		fRotate -= 5.0f;
		if (fRotate <= 0) {
			fRotate = 360.0f - fRotate;
		}
		goLoadIcon.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, fRotate);

	}

	// アセットバンドルから画像を読み込んで表示
	void _loadImage(string sKey, AssetBundle assetBundle) {
		Sprite spTex = null;
		// Runs as the GetAssetBundleAPI callback or as a direct call. Unity's overloaded equality
		// makes null == this true for a destroyed component, so a late download for a card already
		// destroyed only logs the key and leaves.
		if ((null == assetBundle) || (null == this)) {
			Debug.Log("sKey:" + sKey);
			return;
		}

		// The sprite is looked up by sName plus ".png": card ID 1001 gives "1001.png", and avatar
		// ID 5 with the default suffix gives "5_Icon.png".
		spTex = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", sName));

		GetComponent<Image>().enabled = true;

		// 画像表示
		if (null != spTex) {
			// Caches the sprite under sSpName + sName, the same key setup checks with
			// isLoadSprite, so later cards with the same ID and bundle skip the bundle load.
			Singleton<GX_Sprite>.getInstance.add(sSpName + sName, spTex, GX_Sprite.E_LOAD_TYPE.GAME);
			GetComponent<Image>().sprite = spTex;
		} else {
			// When the bundle lacks the sprite, a common placeholder image is shown instead, and
			// the card still moves to DRAW.
			spTex = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Common", "Card_Unknown.png");
			GetComponent<Image>().sprite = spTex;
		}
		if (false == bLoading) {
			// Keeps the tint's RGB values and sets its alpha to 255.
			GetComponent<Image>().color = new Color(GetComponent<Image>().color.r, GetComponent<Image>().color.g, GetComponent<Image>().color.b, 255);
		}

		// Loading用を削除
		if (goLoadIcon != null) {
			Object.Destroy(goLoadIcon);
			goLoadIcon = null;
		}


		// データを状態をダウンロードから表示に変更
		ePhase = E_STATE.DRAW;
		// Resets this card's own rotation to zero as it becomes drawable.
		GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
	}

	/// <summary>
	/// カード画像の表示
	/// </summary>
	/// <param name="eCard">E card.</param>
	/// <param name="sKey">Card ID.</param>
	public void setup(MC_Def.E_CARD_TYPE eCard, int sKey) {
		// Stored for changeCardType comparisons and used just below to pick the asset suffix.
		this.eCard	= eCard;

		// マスターデータからカードとアセットバンドルの情報を取得
		M_CARD mCard = Singleton<MC_GameData>.getInstance.dicM_Card[sKey.ToString()];
		// Builds the lowercase asset key from ASSET_PATH and the type suffix: ASSET_PATH "Card_A"
		// with type value 1 gives "card_a_m", which then selects the bundle row. Both dictionary
		// indexers here throw KeyNotFoundException if the card ID or that key is missing.
		string sAssetName = (mCard.ASSET_PATH + ASSET_NAME_END[(int)this.eCard]).ToLower();
		M_ASSET_BUNDLE_LIST_2 mAssetBundle = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[sAssetName];

		// These are kept on the component because _loadImage reads sName and sSpName when the
		// callback arrives.
		sName		= sKey.ToString();
		sPath		= mAssetBundle.ASSET_BUNDLE_PATH;
		sSpName		= mAssetBundle.ASSET_BUNDLE_NAME.ToLower();


		// 既にロード済みの画像ならば、そのまま表示
		if (Singleton<GX_Sprite>.getInstance.isLoadSprite(sSpName + sName)) {
			// ロード中オブジェクトは消して、表示オブジェクトに変える
			if (null == Singleton<GX_Sprite>.getInstance.getSprite(sSpName + sName, sName)) {
				// A cached pack that lacks this sprite is only logged; the Image then gets
				// whatever getSprite returns.
				Debug.Log(sSpName + sName);
			}
			GetComponent<Image>().enabled = true;
			GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite(sSpName + sName, sName);
			// Cache hit: the sprite is shown at once with alpha 255 whatever bLoading is, and the
			// loading icon is removed.
			GetComponent<Image>().color = new Color(GetComponent<Image>().color.r, GetComponent<Image>().color.g, GetComponent<Image>().color.b, 255);
			ePhase = E_STATE.DRAW;

			// Loading用を削除
			if (goLoadIcon != null) {
				Object.Destroy(goLoadIcon);
				goLoadIcon = null;
			}
			return;
		}

		// Set before the load starts; a direct _loadImage call below may switch it to DRAW within
		// this same call.
		ePhase = E_STATE.LOAD;

		// The bundle is requested only when AssetBundleMng does not hold it yet; the request is
		// registered under "GetAssetBundleAPI_" plus the bundle name, with _loadImage as its
		// callback.
		if (!Singleton<AssetBundleMng>.getInstance.isAssetBundle(sSpName)) {
			GetAssetBundleAPI api = new GetAssetBundleAPI(mAssetBundle, _loadImage);
			Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + sSpName, api);
			Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + sSpName);
		} else {
			// When the bundle is already held, _loadImage runs synchronously with the bundle that
			// AssetBundleMng returns for the asset key.
			_loadImage(sAssetName, Singleton<AssetBundleMng>.getInstance.getAssetBundle(sAssetName));
		}
		
	}

	/// <summary>
	/// アバターアイテムの表示
	/// </summary>
	/// <param name="sKey">Avatar item ID.</param>
	/// <param name="sLastName">Postfix of the asset name.</param>
	/// <param name="sAssetPath">Asset bundle name.</param>
	public void setup_avatarItem(int sKey, string sLastName = "_Icon", string sAssetPath = "") {
		Dictionary<string, object>		mDic	= new Dictionary<string, object>();

		// Runs Awake's setup here so the Image and loading icon exist even if this is called
		// before Unity's own Awake; the guard inside makes the call do nothing once the phase is
		// past NONE.
		Awake();

		// With no bundle name given, it is read from the first local L_USER_AVATAR_ITEM row with
		// this AVATAR_ITEM_ID; an empty result makes mList[0] throw.
		if (string.Empty == sAssetPath) {
			mDic.Add("AVATAR_ITEM_ID", sKey);
			List<L_USER_AVATAR_ITEM>	mList = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(mDic);
			sAssetPath = mList[0].ICON_ASSET_PATH;
		}
		Debug.Log("sAssetPath:" + sAssetPath);


		// The same filter dictionary is reused, so it must be cleared before the bundle query;
		// again only the first matching row is used.
		mDic.Clear();
		mDic.Add("ASSET_BUNDLE_NAME", sAssetPath.ToLower());
		List<M_ASSET_BUNDLE_LIST_2>	mCardList = Singleton<MC_LocalData>.getInstance.loadData<M_ASSET_BUNDLE_LIST_2>(mDic);

		// The sprite name is the ID plus the suffix: 5 and "_Icon" give "5_Icon", which with
		// sSpName also forms the cache key.
		sName		= sKey.ToString() + sLastName;
		sPath		= mCardList[0].ASSET_BUNDLE_PATH;
		sSpName		= mCardList[0].ASSET_BUNDLE_NAME.ToLower();

		ePhase		= E_STATE.LOAD;

		// Presence is checked by the lowercase bundle name; unlike setup, the request is keyed by
		// "GetAssetBundleAPI_" plus sName, so each item gets its own request entry.
		if (!Singleton<AssetBundleMng>.getInstance.isAssetBundle(sAssetPath.ToLower())) {
			GetAssetBundleAPI api = new GetAssetBundleAPI(mCardList[0], _loadImage);
			Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_"+sName, api);
			Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_"+sName);
		} else {
			_loadImage(sAssetPath.ToLower(), Singleton<AssetBundleMng>.getInstance.getAssetBundle(sAssetPath.ToLower()));
		}

	}

	// カードのタイプ変更
	public void changeCardType(MC_Def.E_CARD_TYPE eCard) {
		// Only records the type; the image already shown is not reloaded until setup is called
		// again.
		if (eCard == this.eCard) {
			return;
		}

		this.eCard = eCard;
	}

	/// <summary>
	/// Converts card rarity to text
	/// </summary>
	/// <returns>The card rarity.</returns>
	/// <param name="rarity">Rarity.</param>
	public static string ConvertCardRarity(MC_CardList.CardRarity rarity)
	{
		// Maps each rarity to a localized label through MC_CommonText; any value not listed
		// returns null.
		switch(rarity)
		{
		case MC_CardList.CardRarity.Normal:
			return Singleton<MC_CommonText>.getInstance.Get("RarityNormal");
		case MC_CardList.CardRarity.NormalPlus:
			return Singleton<MC_CommonText>.getInstance.Get("RarityNormalPlus");
		case MC_CardList.CardRarity.Rare:
			return Singleton<MC_CommonText>.getInstance.Get("RarityRare");
		case MC_CardList.CardRarity.RarePlus:
			return Singleton<MC_CommonText>.getInstance.Get("RarityRarePlus");
		case MC_CardList.CardRarity.SRare:
			return Singleton<MC_CommonText>.getInstance.Get("RaritySRare");
		case MC_CardList.CardRarity.SRarePlus:
			return Singleton<MC_CommonText>.getInstance.Get("RaritySRarePlus");
		case MC_CardList.CardRarity.SSRare:
			return Singleton<MC_CommonText>.getInstance.Get("RaritySSRare");
		case MC_CardList.CardRarity.SSRarePlus:
			return Singleton<MC_CommonText>.getInstance.Get("RaritySSRarePlus");
		}
		return null;
	}
	
	/// <summary>
	/// Converts card type to text
	/// </summary>
	/// <returns>The card type.</returns>
	/// <param name="cardType">Card type.</param>
	public static string ConvertCardType(CharacterType cardType)
	{
		// Unit uses the "CharacterType_Group" text key; unlisted types return null.
		switch(cardType) {
		case CharacterType.Miku:
			return Singleton<MC_CommonText>.getInstance.Get("CharacterType_Miku");
		case CharacterType.Rin:
			return Singleton<MC_CommonText>.getInstance.Get("CharacterType_Rin");
		case CharacterType.Len:
			return Singleton<MC_CommonText>.getInstance.Get("CharacterType_Len");
		case CharacterType.Luka:
			return Singleton<MC_CommonText>.getInstance.Get("CharacterType_Luka");
		case CharacterType.Meiko:
			return Singleton<MC_CommonText>.getInstance.Get("CharacterType_Meiko");
		case CharacterType.Kaito:
			return Singleton<MC_CommonText>.getInstance.Get("CharacterType_Kaito");
		case CharacterType.Unit:
			return Singleton<MC_CommonText>.getInstance.Get("CharacterType_Group");
		}
		return null;
	}
	
	/// <summary>
	/// Converts file name to card size postfix
	/// </summary>
	/// <returns>The card size.</returns>
	/// <param name="cardSize">Card size.</param>
	public static string ConvertCardSize(MC_Def.CardSpriteSize cardSize)
	{
		// Gives an uppercase file suffix for each size, and an empty string for any other value.
		switch(cardSize)
		{
		case MC_Def.CardSpriteSize.Small:
			return "_S";
		case MC_Def.CardSpriteSize.Medium:
			return "_M";
		case MC_Def.CardSpriteSize.Large:
			return "_L";
		}
		return string.Empty;
	}
	
	/// <summary>
	/// モノクロなどグレーアウトした画像にする
	/// </summary>
	/// <param name="bGray">If set to <c>true</c> gray.</param>
	public void setGrayout(bool bGray) {
		// While bLoading is true the call is dropped until the card reaches DRAW, so graying
		// requested during a load is lost, not queued; with bLoading false it always applies.
		if (false != bLoading) {
			if (E_STATE.DRAW != ePhase) {
				return;
			}
		}

		this.bGray = bGray;

		if (true == this.bGray) {
			// Gray halves the RGB tint and the other branch restores white, keeping the current
			// alpha in both cases.
			GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, GetComponent<Image>().color.a);
		} else {
			GetComponent<Image>().color = new Color(1, 1, 1, GetComponent<Image>().color.a);
		}
	}
	
	/// <summary>
	/// グレーアウトしている画像か
	/// </summary>
	/// <returns><c>true</c> if this instance is grayout; otherwise, <c>false</c>.</returns>
	public bool	isGrayout() {
		return bGray;
	}
	
	/// <summary>
	/// 選択デッキ使用中カード用アイコンを設定
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="deckMark">Deck mark.</param>
	/// <param name="isSelect">If set to <c>true</c> is selected.</param>
	/// <param name="isGrayOut">If set to <c>true</c> gray out.</param>
	public void SetSelectUsedInDeckMark(GameObject target, Sprite deckMark, bool isSelect, bool isGrayOut)
	{
		// These Set*Mark methods add or remove a named child on target, so target, not this card,
		// owns the icon.
		if(isSelect == true)
			setIcon(target, "SelectUsedInDeck", deckMark, 0);
		else
			unsetIcon(target, "SelectUsedInDeck");
		// The card is grayed only when isGrayOut is true and target is non-null; false leaves the
		// gray state unchanged.
		if(isGrayOut == true)
			setGrayout(target != null);
	}
	
	/// <summary>
	/// 使用中カード用アイコンを設定
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="deckMark">Deck mark.</param>
	/// <param name="isUsed">If set to <c>true</c> is used.</param>
	public void SetUsedInDeckMark(GameObject target,  Sprite deckMark, bool isUsed)
	{
		if(isUsed == true)
			setIcon(target, "UsedInDeck", deckMark, 0);
		else
			unsetIcon(target, "UsedInDeck");
	}
	
	/// <summary>
	/// Sets the new mark.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="newMark">New mark.</param>
	/// <param name="isNew">If set to <c>true</c> is new.</param>
	public void SetNewMark(GameObject target,  Sprite newMark, bool isNew)
	{
		if(isNew == true)
			setIcon(target, "New", newMark, 0);
		else
			unsetIcon(target, "New");
	}
	
	/// <summary>
	/// Sets the favorite mark.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="favoriteMark">Favorite mark.</param>
	/// <param name="isFavorite">If set to <c>true</c> is favorite.</param>
	public void SetFavoriteMark(GameObject target,  Sprite favoriteMark, bool isFavorite)
	{
		if(isFavorite == true)
			setIcon(target, "Favorite", favoriteMark, 0);
		else
			unsetIcon(target, "Favorite");
	}
	
	/// <summary>
	/// Unsets the new card.
	/// </summary>
	/// <param name="cardData">Card data.</param>
	public void UnsetNewCard(UserCard cardData)
	{
		// Clears only the IS_NEW flag in local data; a shown "New" icon must be removed separately
		// with SetNewMark.
		UnsetNewCard(cardData.Id);
	}
	
	/// <summary>
	/// Unsets the new card.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void UnsetNewCard(int id)
	{
		// Loads every local L_CARD row, sets IS_NEW to 0 on the first row whose ID matches, and
		// writes the whole list back even when no row matched.
		List<L_CARD> cardData = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>();

		for(int i = 0; i < cardData.Count; i++)
		{
			if(cardData[i].ID == id)
			{
				cardData[i].IS_NEW = 0;
				break;
			}
		}

		Singleton<MC_LocalData>.getInstance.saveData<L_CARD>(cardData);
	}
	
	/// <summary>
	/// Sets the checked mark.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="checkMark">Check mark.</param>
	/// <param name="index">Index.</param>
	/// <param name="isChecked">If set to <c>true</c> is checked.</param>
	public void SetCheckedMark(GameObject target, Sprite checkMark, int index, bool isChecked)
	{
		// Because setIcon skips existing children, checking a card that is already checked keeps
		// its old number; resetCheckedMark is used to renumber.
		if(isChecked == true)
			setIcon(target, "Checked", checkMark, index);
		else
			unsetIcon(target, "Checked");
	}

	/// <summary>
	/// Resets the checked mark.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="checkMark">Check mark.</param>
	/// <param name="index">Index.</param>
	public void resetCheckedMark(GameObject target, Sprite checkMark, int index)
	{
		// Destroy removes the old mark only at the end of the frame, so for that frame target
		// holds two children named "Checked"; the new one is built without going through setIcon.
		unsetIcon(target, "Checked");
		// Create mark
		GameObject markGameObject = new GameObject("Checked");
		markGameObject.AddComponent<RectTransform>();
		markGameObject.layer = target.layer;
		markGameObject.transform.SetParent(target.transform);
		markGameObject.transform.localScale = Vector3.one;
		markGameObject.transform.localPosition = Vector3.zero;
		// The overlay takes target's size; the number label sits at a fixed offset of (-39, -57)
		// in a 30x30 box and shows index + 1, so index 0 shows "1".
		markGameObject.GetComponent<RectTransform>().sizeDelta = target.GetComponent<RectTransform>().sizeDelta;
		Image markImage = markGameObject.AddComponent<Image>();
		markImage.sprite = checkMark;
		// Create text
		GameObject markTextGameObject = new GameObject("Text");
		markTextGameObject.AddComponent<Text>();
		markTextGameObject.transform.SetParent(markGameObject.transform);
		markTextGameObject.transform.localScale = Vector3.one;
		markTextGameObject.transform.localPosition = new Vector3(-39, -57, 0);
		markTextGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2 (30,30);
		markTextGameObject.GetComponent<Text>().fontSize = 18;
		markTextGameObject.GetComponent<Text>().font = (Font)SingletonMono<ResourceMng>.getInstance.getResource("Font");
		markTextGameObject.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		markTextGameObject.GetComponent<Text>().color = Color.white;
		markTextGameObject.GetComponent<Text>().text = (index+1)+"";
	}
	
	/// <summary>
	/// カードにアイコンを設定
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="name">Name.</param>
	/// <param name="sprite">Sprite.</param>
	/// <param name="index">Index.</param>
	private Sprite setIcon(GameObject target, string name, Sprite sprite, int index)
	{
		Image image = null;
		GameObject gameObject = null;
		// Only create if not exist
		if(target.transform.FindChild(name) == null) 
		{
			gameObject = new GameObject(name);
			gameObject.AddComponent<RectTransform>();
		}

		// When a child with this name already existed, gameObject stays null, so the existing
		// icon's sprite and position are left unchanged and null is returned.
		if (gameObject != null) {
			// Set layer and parent
			gameObject.layer = target.layer;
			gameObject.transform.SetParent(target.transform);
			gameObject.transform.localScale = Vector3.one;
			// Set settings based on name
			switch(name)
			{
			// Placement for each icon name; "New", "UsedInDeck" and "SelectUsedInDeck" share one
			// position and size, so they overlap when more than one is set.
			case "Checked":
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.GetComponent<RectTransform>().sizeDelta = target.GetComponent<RectTransform>().sizeDelta;
				// Create text
				GameObject textGameObject = new GameObject("Text");
				textGameObject.AddComponent<Text>();
				textGameObject.transform.SetParent(gameObject.transform);
				textGameObject.transform.localScale = Vector3.one;
				textGameObject.transform.localPosition = new Vector3(-39, -57, 0);
				textGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2 (30,30);
				textGameObject.GetComponent<Text>().fontSize = 18;
				textGameObject.GetComponent<Text>().font = (Font)SingletonMono<ResourceMng>.getInstance.getResource("Font");
				textGameObject.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
				textGameObject.GetComponent<Text>().color = Color.white;
				textGameObject.GetComponent<Text>().text = (index+1)+"";
				break;
			case "Favorite":
				gameObject.transform.localPosition = new Vector3(-30, 48, 0);
				gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2 (48,48);
				break;
			case "New":
				gameObject.transform.localPosition = new Vector3(24, 59.5f, 0);
				gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2 (60,25);
				break;
			case "UsedInDeck":
				gameObject.transform.localPosition = new Vector3(24, 59.5f, 0);
				gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2 (60,25);
				break;
			case "SelectUsedInDeck":
				gameObject.transform.localPosition = new Vector3(24, 59.5f, 0);
				gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2 (60,25);
				break;
			}
			// Set image and sprite
			image = gameObject.GetComponent<Image>();
			// Adds an Image only if none exists, then assigns the sprite.
			if(image == null)
				image = gameObject.AddComponent<Image>();
			image.sprite = sprite;
		}

		if(image != null)
			return image.sprite;
		return null;
	}

	/// <summary>
	/// カードにアイコンを破棄
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="name">Name.</param>
	private void unsetIcon(GameObject target, string name)
	{
		// FindChild with a plain name searches only target's direct children; the icon is
		// destroyed at the end of the frame, so a setIcon with the same name in that frame still
		// finds it and does nothing.
		if(target.transform.FindChild(name) != null) 
		{
			GameObject iconGo = target.transform.FindChild(name).gameObject;

			if(iconGo != null)
				GameObject.Destroy(iconGo);
		}
	}
}
