/*
 * Drives a card sort window: it builds the window's artwork and labels, tracks the player's choice
 * of character filter, sort key and order, saves that choice, and sorts card lists by it. Init
 * must run first: it creates the lists and dictionary and fills the window from the "uiparts"
 * asset bundle. SetSort then picks the active settings from a named in-memory condition, the
 * FirstSort properties and any JSON saved in PlayerPrefs. While the window is open, clicks change
 * only temp copies of the settings. OnOkButtonClick copies them into the Selected values, writes
 * them to PlayerPrefs and the shared config, and calls the callback. SortCardList sorts a caller's
 * list in place, with BookId and Id as tie-breakers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MC_CardSort : MonoBehaviour {
  // ==========================================
  // public
  // ==========================================
  public string CardSortConditionName { get; set; }
  /// <summary>
  /// SetSort reads this only when it makes a new condition for a name with no stored entry. None
  /// means use SelectedSortType instead.
  /// </summary>
  public CardSortType FirstSortType { get; set; }
  /// <summary>
  /// An unset value is 0, which is neither Desc (-1) nor Asc (1). SetSort takes 0 to mean use
  /// SelectedSortOrder.
  /// </summary>
  public SortOrder FirstSortOrder { get; set; }
  /// <summary>
  /// Element i is the sort type given to the i-th numbered sort button. Extra buttons and None
  /// entries are hidden. By default this is the shared static array, so writing its elements would
  /// change the buttons of every instance.
  /// </summary>
  public CardSortType[] CardSortButtons = DefaultCardSortButtons;
  /// <summary>
  /// The sort buttons of every list but the card book; no one writes into it.
  /// </summary>
  public static readonly CardSortType[] DefaultCardSortButtons = {
    CardSortType.Attack,
    CardSortType.Defense,
    CardSortType.HP,
    CardSortType.StrengthenCard,
    CardSortType.Cost,
    CardSortType.Rarity,
    CardSortType.Favorite,
    CardSortType.GotDate,
    CardSortType.Level,
  };
  /// <summary>
  /// The confirmed character filter. SetSort may replace it with a saved or condition array, and
  /// OnOkButtonClick resizes it and copies the temp choice into it.
  /// </summary>
  public CharacterType[] selectedCardTypes = {
    CharacterType.Miku,
    CharacterType.Rin,
    CharacterType.Len,
    CharacterType.Luka,
    CharacterType.Meiko,
    CharacterType.Kaito,
    CharacterType.Unit,
  };
  public CharacterType OwnCardType = CharacterType.None;
  public CardSortType SelectedSortType { get; private set; }
  public SortOrder SelectedSortOrder { get; private set; }
  public CharacterType SelectedCharacterType { get; private set; }
  /// <summary>
  /// Invoked last in OnOkButtonClick, after the choice is saved and the window is hidden.
  /// </summary>
  public Action OnOkButtonClickCallBackAction { get; set; } //OKボタンが押された時のコールバック

  // カードソートに使う項目名
  private const string TextObjectName = "Text"; //Textコンポーネントをアタッチしたオブジェクトの名称

  // 各オブジェクトの親に当たるオブジェクト名
  private const string WindowObjectName = "Window"; //ウィンドウの名称
  private const string BackgroundObjectName = "Background"; //背景オブジェクトの名称
  private const string TitleTextGroupObjectName = "TitleTextGroup"; //ウィンドウタイトルなど、テキストをまとめているグループオブジェクトの名称
  private const string WindowTitleTextObjectName = "WindowTitleText"; //ウィンドウタイトルのオブジェクト名
  private const string CardTypeTextObjectName = "CardTypeText"; //カードタイプ見出しのオブジェクト名
  private const string SortTypeTextObjectName = "SortTypeText"; //ソートタイプ見出しのオブジェクト名
  private const string CardTypeGroupObjectName = "CardTypeGroup"; //カードタイプアイコンをまとめているグループオブジェクトの名称
  private const string CardTypeObjectName = "Icon"; //カードタイプのオブジェクト名（末尾に数字をつけたもの）

  /// <summary>
  /// Card type icons are looked up as "Icon1", "Icon2" and so on. The scan stops at the first
  /// missing number, so children must be numbered without gaps.
  /// </summary>
  private const int CardTypeObjectStartNum = 1; //カードタイプのオブジェクト名の末尾につける番号の開始値

  private const string SortTypeGroupObjectName = "SortTypeGroup"; //ソートタイプボタンをまとめているグループオブジェクトの名称
  private const string SortTypeButtonObjectName = "SortTypeButton"; //ソートタイプのオブジェクト名（末尾に数字をつけたもの）

  /// <summary>
  /// Sort buttons are numbered the same way, from "SortTypeButton1" upward.
  /// </summary>
  private const int SortTypeObjectStartNum = 1; //ソートタイプのオブジェクト名の末尾につける番号の開始値

  private const string OrderTypeGroupObjectName = "OrderTypeGroup"; //昇順・降順ボタンをまとめているグループオブジェクトの名称
  private const string  AscOrderButtonObjectName = "AscOrderButton"; //昇順のオブジェクト名
  private const string  DescOrderButtonObjectName = "DescOrderButton"; //降順のオブジェクト名

  private const string  ButtonGroupObjectName = "ButtonGroup"; //ボタンをまとめているグループオブジェクトの名称
  private const string  OkButtonObjectName = "OkButton"; //OKボタンのオブジェクト名
  private const string  CloseButtonObjectName = "CloseButton"; //CLOSEボタンのオブジェクト名

  private const string  CheckIconObjectName = "Checker"; //チェックマークのオブジェクト名

  // アセットのファイルパス
  private const string UIAssetPath = "uiparts"; //カードソート画面のUIデータのファイル名

  // テキスト
  private const string WindowTitleLabelTextName = "CardSort_WindowTitle";
  private const string CardTypeLabelTextName = "CardSort_CardTypeTitle";
  private const string SortTypeLabelTextName = "CardSort_SortTypeTitle";
  private const string OkButtonTextName = "OkButtonText";
  private const string CloseButtonTextName = "CloseButtonText";

  private const string AttackSortTypeTextName = "AttackSort";
  private const string DefenseSortTypeTextName = "DefenseSort";
  private const string HpSortTypeTextName = "HpSort";
  private const string StrengthenCardSortTypeTextName = "StrengthenCardSort";
  private const string CostSortTypeTextName = "CostSort";
  private const string RaritySortTypeTextName = "RaritySort";
  private const string FavoriteSortTypeTextName = "FavoriteSort";
  private const string GotDateSortTypeTextName = "GotDateSort";
  private const string LevelSortTypeTextName = "LevelSort";
  private const string CardIdSortTypeTextName = "CardIdSort";
  private const string BookIdSortTypeTextName = "CardIdSort";

  /// <summary>
  /// Sprite names in the "uiparts" bundle. Each one is loaded as "&lt;name&gt;.png".
  /// </summary>
  private struct ResourceName {
    public const string WindowBackground = "Sort_Card_Background";
    public const string MikuIcon = "_UI_Header_AvatarIcon_Miku";
    public const string KaitoIcon = "_UI_Header_AvatarIcon_Kaito";
    public const string LenIcon = "_UI_Header_AvatarIcon_Len";
    public const string LukaIcon = "_UI_Header_AvatarIcon_Luka";
    public const string MeikoIcon = "_UI_Header_AvatarIcon_Meiko";
    public const string RinIcon = "_UI_Header_AvatarIcon_Rin";
    public const string GroupIcon = "_UI_Header_AvatarIcon_GroupCard";
    public const string SortTypeButton = "Sort_Card_Button_Green";
    public const string OrderTypeButton = "Sort_Card_Button_White";
    public const string OkButton = "Sort_Button_OK";
    public const string CloseButton = "Sort_Card_Button_Close";
    public const string CheckIcon = "Sort_Checker";
  }

  /// <summary>
  /// Stored in saved conditions and read back from them. None marks no sort type and makes SetSort
  /// fall back to the condition's value.
  /// </summary>
  public enum CardSortType {
    None, // NULL
    Attack, // 攻撃力順
    Defense, // 防御力順
    HP, // HP順
    StrengthenCard, // 強化カード順
    Cost, // Cost順
    Rarity, // レア度順
    Favorite, // お気に入り順
    GotDate, // カードを手に入れた順
    Level, // レベル順
    BookId, // 図鑑ID順（カード獲得状況のソート）
    CardId, // カードID順
    Id, // ID順
  }

  /// <summary>
  /// The numeric values act as multipliers in the comparator: -1 flips each comparison and 1 keeps
  /// it.
  /// </summary>
  public enum SortOrder {
    Desc = -1, // 降順
    Asc = 1, // 昇順
  }

  /// <summary>
  /// One key in the comparator's priority chain. The order is applied to that key's result.
  /// </summary>
  public class CardSortData {
    public CardSortType SortType;
    public SortOrder Order;
  }

  // ==========================================
  // variable
  // ==========================================
  private GameObject CardSortWindowObj;
  /// <summary>
  /// Keyed by CardSortConditionName. The stored objects are the same ones OnOkButtonClick updates,
  /// so a later SetSort with that name picks up the last confirmed choice. Init replaces the
  /// dictionary, which drops all stored entries.
  /// </summary>
  private Dictionary<string, CardSortCondition > cardSortConditionDic;
  private CardSortCondition selectedCardSortCondition;


  // cardTypeComponentList内にあるオブジェクトをクリックした時、
  // そのオブジェクトを選択・解除してtempSelectedCardTypeListの内容を
  // 反映する用の配列
  private List<CharacterType> tempSelectedCardTypeList;

  // カードタイプのボタンリスト
  private List<CardTypeComponent> cardTypeComponentList;

  // sortTypeComponentList内にあるオブジェクトをクリックした時、
  // そのオブジェクトを選択してtempSelectedSortTypeの内容を
  // 反映する用の変数
  private CardSortType tempSelectedSortType;

  // ソートボタンリスト
  private List<CardSortTypeComponent> sortTypeComponentList;
  // 現在選択されているソートボタンオブジェクト
  private GameObject selectedSortTypeButton;

  // 昇順・降順ボタンをクリックした時、
  // tempSelectedSortOrderの内容を
  // 反映する用の変数
  private SortOrder tempSelectedSortOrder;

  // 昇順ボタン
  private GameObject ascOrderButton;
  // 降順ボタン
  private GameObject descOrderButton;

  // カードタイプのアイコン選択時の色（白）
  private readonly Color SelectedCardTypeButtonColor = new Color(1.0F, 1.0F, 1.0F);
  // カードタイプのアイコン非選択時の色（白ブルー）
  private readonly Color NotSelectedCardTypeButtonColor = new Color(0.34F, 0.47F, 0.6F, 1.0F);
  // ソートタイプのボタン選択時の色（白）
  private readonly Color SelectedSortTypeButtonColor = new Color(1.0F, 1.0F, 1.0F);
  // ソートタイプのボタン非選択時の色（白ブルー）
  private readonly Color NotSelectedSortTypeButtonColor = new Color(0.34F, 0.47F, 0.6F);

  private CardSortType ownCardSortType;

  // ==========================================
  // unity event method
  // ==========================================
  void Awake() {
    //カードソートウィンドウオブジェクトの取得
    CardSortWindowObj = GameObject.Find("CardSortWindow");
  }

  /// <summary>
  /// 各種初期設定
  /// 設定の内容
  /// ・背景の設定
  /// ・タイトル文言の設定
  /// ・カードタイプボタンに画像の設定
  /// ・ソートタイプボタンに画像の設定
  /// ・昇順降順ボタンに画像の設定
  /// ・OKボタンとCLOSEボタンに画像の設定
  /// </summary>
  public void Init() {
    //デフォルトのソートタイプ・ソート順を設定
    SelectedSortType = CardSortType.Level;
    // These defaults seed the temp values below and serve as SetSort's fallback when FirstSortType
    // or FirstSortOrder is unset.
    SelectedSortOrder = SortOrder.Desc;

    //各要素のリストを作成
    cardTypeComponentList = new List<CardTypeComponent>();
    sortTypeComponentList = new List<CardSortTypeComponent>();

    // SortConditionのDictionaryを初期化
    cardSortConditionDic = new Dictionary<string, CardSortCondition>();

    //一時作成用のリストを作成
    tempSelectedCardTypeList = new List<CharacterType>();
    // The temp list starts as a copy, so toggling icons does not touch selectedCardTypes until OK.
    tempSelectedCardTypeList.AddRange(selectedCardTypes);
    tempSelectedSortType = SelectedSortType;
    tempSelectedSortOrder = SelectedSortOrder;

    // Each setting step looks up its own group under the "Window" child. settingSortTypeButtons
    // fills the list that setSortTypeButtons reads later. settingOrderTypeButtons stores the two
    // order buttons that the check-icon helpers use.
    settingBackground();
    settingTitleLabels();
    settingCardTypeIcons();
    settingSortTypeButtons();
    settingOrderTypeButtons();
    settingButtons();
  }

  /// <summary>
  /// Adds BookId and then Id as tie-breakers, all sharing the requested order. Example: Attack Desc
  /// with equal attack compares BookId, and if that is also equal, compares Id, each descending.
  /// </summary>
  public List<UserCard> SortCardList(List<UserCard> cardList, CardSortType sortType, SortOrder order) {
    //図鑑ID、カードIDもソート条件に挿入
    var sortDatas = new CardSortData[3] { 
      new CardSortData() { SortType=sortType, Order=order },
      new CardSortData() { SortType=CardSortType.BookId, Order=order },
      new CardSortData() { SortType=CardSortType.Id, Order=order }
    };

    return sortCardList(cardList, sortDatas);
  }

  /// <summary>
  /// カードリストの中身をソートする
  /// </summary>
  /// <param name="cardList">並び替えるリスト</param>
  /// <param name="sortDatas">ソートの種類と順番（優先順）</param>
  /// <returns>並び替え後のリスト  </returns>
  private List<UserCard> sortCardList(List<UserCard> cardList, CardSortData[] sortDatas) {
    // A null list or null key array comes back unchanged, so the result can be null.
    if (cardList == null || sortDatas == null) {
      Debug.Log("ソートに必要な情報がありません。");
      return cardList;
    }

    // This is the same list object, so List.Sort reorders the caller's list in place, and the
    // return value is that list. List.Sort is not stable, so cards equal on every key can end up
    // in any order.
    List<UserCard> sortedCardList = cardList;
    sortedCardList.Sort(
      delegate(UserCard x, UserCard y) {
        int result = 0;

        // Keys are tried in priority order. The first non-zero comparison decides the pair.
        // Example: x.Attack 10 and y.Attack 20 give -1, and Desc (-1) turns that into 1, so x
        // sorts after y.
        for (int i = 0; i < sortDatas.Length; ++i) {
          switch (sortDatas[i].SortType) {

          case CardSortType.Attack:
            result = x.Attack.CompareTo(y.Attack);
            break;
          case CardSortType.BookId:
            result = x.BookId.CompareTo(y.BookId);
            break;
          case CardSortType.CardId:
            result = x.CardId.CompareTo(y.CardId);
            break;
          case CardSortType.Cost:
            result = x.Cost.CompareTo(y.Cost);
            break;
          case CardSortType.Defense:
            result = x.Defense.CompareTo(y.Defense);
            break;
          case CardSortType.Favorite:
            // Negated before the order is applied. Under Asc, larger Favorite values come first.
            // Under Desc, smaller ones come first.
            result = x.Favorite.CompareTo(y.Favorite) * -1; //お気に入りの場合は降順がデフォルト
            break;
          case CardSortType.GotDate:
          // GotDate and Id both compare the card's Id field.
          case CardSortType.Id:
            result = x.Id.CompareTo(y.Id);
            break;
          case CardSortType.HP:
            result = x.Hp.CompareTo(y.Hp);
            break;
          case CardSortType.Level:
            result = x.Level.CompareTo(y.Level);
            break;
          case CardSortType.Rarity:
            result = x.Rarity.CompareTo(y.Rarity);
            break;
          case CardSortType.StrengthenCard:
            // 特殊カードはIDがゼロより小さいことを利用して、末尾に並び替える
            int xId = (x.Category.Equals(MC_CardList.CardCategory.Mix)) ? -99 : -(int)x.Category;
            int yId = (y.Category.Equals(MC_CardList.CardCategory.Mix)) ? -99 : -(int)y.Category;
            result = xId.CompareTo(yId);
            break;
          default:
            break;
          }

          // Multiplying by the order (-1 or 1) only flips the sign, so a key that ties leaves the
          // next key to decide.
          if (result != 0) {
            return result * (int)sortDatas[i].Order;
          }
        }

        // This is reached only when every key tied. Result is then 0, so the product is 0 and the
        // pair counts as equal.
        return result * (int)sortDatas[sortDatas.Length -1].Order;
      }
    );

    return sortedCardList;
  }

  /// <summary>
  /// With a non-empty name, Init must have created the dictionary first. Settings come from a saved
  /// PlayerPrefs condition when there is one, field by field, with the named or new condition
  /// filling any gaps.
  /// </summary>
  public void SetSort() {
    // ConditionNameが指定されてかつ、すでにデータがあったら、
    // そのデータをもとにCardSortを行う
    if (!string.IsNullOrEmpty(CardSortConditionName) && 
    cardSortConditionDic.ContainsKey(CardSortConditionName)) {
      selectedCardSortCondition = cardSortConditionDic[CardSortConditionName];


    }
    else {
      selectedCardSortCondition = new CardSortCondition();
      selectedCardSortCondition.CharacterTypes = new CharacterType[] {
        CharacterType.Miku,
        CharacterType.Rin,
        CharacterType.Len,
        CharacterType.Luka,
        CharacterType.Meiko,
        CharacterType.Kaito,
        CharacterType.Unit,
      };
      
      // FirstSortType and FirstSortOrder shape only a newly created condition. An existing named
      // entry keeps its own values.
      if (FirstSortType!=CardSortType.None) {
        selectedCardSortCondition.SortType = FirstSortType;
      } else {
        selectedCardSortCondition.SortType = SelectedSortType;
      }

      if (FirstSortOrder!=0) {
        selectedCardSortCondition.Order = FirstSortOrder;
      } else {
        selectedCardSortCondition.Order = SelectedSortOrder;
      }

      // With no name, the new condition is not stored, so each call builds a fresh one.
      if (!string.IsNullOrEmpty(CardSortConditionName)) {
        cardSortConditionDic.Add(CardSortConditionName, selectedCardSortCondition);
      }
    }


    // PlayerPrefsに保存されていれば、そこからとってくる
    // The config slot is shared by the book and the box, so one with nothing saved starts empty.
    Singleton<MC_Config>.getInstance.cardBoxSort = null;
    // The book and the other lists keep separate PlayerPrefs keys. An empty string for the key
    // means nothing has been saved under it.
    if (CardSortConditionName == "CardBook") {
      if (PlayerPrefs.GetString("cardBookSort", string.Empty)!=string.Empty) {
        Singleton<MC_Config>.getInstance.cardBoxSort = Singleton<MC_PlayerPrefs>.getInstance.Deserialize<CardSortCondition>(PlayerPrefs.GetString("cardBookSort"));
      }
    }
    else {
      if (PlayerPrefs.GetString("cardBoxSort", string.Empty)!=string.Empty) {
        Singleton<MC_Config>.getInstance.cardBoxSort = Singleton<MC_PlayerPrefs>.getInstance.Deserialize<CardSortCondition>(PlayerPrefs.GetString("cardBoxSort"));
      }
    }

    // itemがnullならデフォルトの設定のままSortする
    if (Singleton<MC_Config>.getInstance.cardBoxSort!=null) {
      if (Singleton<MC_Config>.getInstance.cardBoxSort.CharacterTypes!=null) {
        selectedCardTypes = Singleton<MC_Config>.getInstance.cardBoxSort.CharacterTypes;
      }
      else {
        // コンフィグから取って来れず、ConditionNameから指定された値がなければ、最後に取得された値を使う
        selectedCardTypes = selectedCardSortCondition.CharacterTypes;
      }

      if (Singleton<MC_Config>.getInstance.cardBoxSort.SortType!=CardSortType.None) {
        SelectedSortType = Singleton<MC_Config>.getInstance.cardBoxSort.SortType;
      }
      else {
        SelectedSortType = selectedCardSortCondition.SortType;
      }

      if (Singleton<MC_Config>.getInstance.cardBoxSort.Order!=0) {
        SelectedSortOrder = Singleton<MC_Config>.getInstance.cardBoxSort.Order;
      }
      else {
        SelectedSortOrder = selectedCardSortCondition.Order;
      }

      // PlayerPrefSortから取ってきた中身が図鑑と手持ちカードの中身じゃなかったら、
      // それぞれの所定の値に戻す
      if (CardSortConditionName == "CardBook") {
        // The card book accepts only these sort types. Any other stored type becomes BookId.
        if (SelectedSortType == CardSortType.BookId ||
            SelectedSortType == CardSortType.Attack ||
            SelectedSortType == CardSortType.Defense ||
            SelectedSortType == CardSortType.HP ||
            SelectedSortType == CardSortType.Cost ||
            SelectedSortType == CardSortType.Rarity ) {
        }
        else {
          SelectedSortType = CardSortType.BookId;
        }
      }
      else {
        // BookId is meant for the book only, so other lists switch it to Level. Their other types
        // pass through unchanged.
        if (SelectedSortType == CardSortType.BookId) {
          SelectedSortType = CardSortType.Level;
        }
      }
    }
    //nullで来たらそれぞれの指定値に戻す
    else {
      // This shares the condition's array instead of copying it, so later writes into
      // selectedCardTypes can show up in the condition.
      selectedCardTypes = selectedCardSortCondition.CharacterTypes;
      SelectedSortType = selectedCardSortCondition.SortType;
      SelectedSortOrder = selectedCardSortCondition.Order;

    }

  }

  /// <summary>
  /// 背景の設定
  /// </summary>
  private void settingBackground() {
    // When the window object was not found in Awake, the background step does nothing.
    // GameObject.Find only finds active objects, so the window must be active at Awake.
    if (CardSortWindowObj != null && CardSortWindowObj.transform.FindChild(WindowObjectName) != null) {
      GameObject window = CardSortWindowObj.transform.FindChild(WindowObjectName).gameObject;
      if (window != null) {
        GameObject windowBackground = window.transform.FindChild(BackgroundObjectName).gameObject;
        if (windowBackground != null) {
          UnityEngine.AssetBundle bundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle ( UIAssetPath );
          Sprite sprite = bundle.LoadAsset<Sprite>( string.Format("{0}.png" , ResourceName.WindowBackground ) );
          windowBackground.GetComponent<Image>().sprite = sprite;
        }
      }
    }
  }

  /// <summary>
  /// ウィンドウタイトルなどの文言の設定
  /// </summary>
  private void settingTitleLabels() {
    Transform window = CardSortWindowObj.transform.FindChild(WindowObjectName);
    // A layout without this group skips the title texts.
    if (window.FindChild (TitleTextGroupObjectName) == null) {
      return;
    }

    GameObject wrapper = window.FindChild(TitleTextGroupObjectName).gameObject;
    if (wrapper != null) {
      GameObject  child;
      Text        text;

      child = wrapper.transform.FindChild(WindowTitleTextObjectName).gameObject;
      if (child != null) {
        text = child.GetComponent<Text>();
        text.text = Singleton<MC_CommonText>.getInstance.Get(WindowTitleLabelTextName);
      }

      child = wrapper.transform.FindChild(CardTypeTextObjectName).gameObject;
      if (child != null) {
        text = child.GetComponent<Text>();
        text.text = Singleton<MC_CommonText>.getInstance.Get(CardTypeLabelTextName);
      }

      child = wrapper.transform.FindChild(SortTypeTextObjectName).gameObject;
      if (child != null) {
        text = child.GetComponent<Text>();
        text.text = Singleton<MC_CommonText>.getInstance.Get(SortTypeLabelTextName);
      }
    }
  }

  /// <summary>
  /// カードタイプアイコンの設定
  /// </summary>
  private void settingCardTypeIcons() {
    Transform window = CardSortWindowObj.transform.FindChild(WindowObjectName);
    if (window.FindChild (CardTypeGroupObjectName) == null) {
      return;
    }

    UnityEngine.AssetBundle bundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle ( UIAssetPath );
    Sprite sprite = null;

    GameObject wrapper = window.FindChild(CardTypeGroupObjectName).gameObject;
    if (wrapper != null) {
      Transform childTransform;
      // The numbering starts at CardTypeObjectStartNum and goes up by one until a name is missing.
      int objectIndex = CardTypeObjectStartNum;
      GameObject cardTypeButtonObj = null;
      GameObject cardTypeButtonCheckObj = null;
      CardTypeComponent cardTypeComp;

      while (true) {

        childTransform = wrapper.transform.FindChild(CardTypeObjectName + objectIndex);
        if (childTransform != null) {

          cardTypeButtonObj = childTransform.gameObject;
          cardTypeButtonCheckObj = cardTypeButtonObj.transform.FindChild(CheckIconObjectName).gameObject;
          if (cardTypeButtonCheckObj != null) {
            sprite = bundle.LoadAsset<Sprite>( string.Format("{0}.png" , ResourceName.CheckIcon ) );
            cardTypeButtonCheckObj.GetComponent<Image>().sprite = sprite;
          }
          // カードタイプ単位でのコンポーネントを取得
          cardTypeComp = cardTypeButtonObj.GetComponent<CardTypeComponent>();

          // List order follows the icon numbering. This list is what setCardTypeButtons uses to
          // set the check marks.
          cardTypeComponentList.Add(cardTypeComp);

          // カードタイプアイコンの設定
          Image iconImage = cardTypeButtonObj.GetComponent<Image>();
          if (iconImage != null) {
            string resourceName = string.Empty;
            // The icon sprite comes from the CardTypeComponent's OwnCardType on the object. The
            // object's name and position do not matter.
            switch (cardTypeComp.OwnCardType) {
            case CharacterType.Miku:
              resourceName = ResourceName.MikuIcon;
              break;
            case CharacterType.Rin:
              resourceName = ResourceName.RinIcon;
              break;
            case CharacterType.Len:
              resourceName = ResourceName.LenIcon;
              break;
            case CharacterType.Meiko:
              resourceName = ResourceName.MeikoIcon;
              break;
            case CharacterType.Luka:
              resourceName = ResourceName.LukaIcon;
              break;
            case CharacterType.Kaito:
              resourceName = ResourceName.KaitoIcon;
              break;
            case CharacterType.Unit:
              resourceName = ResourceName.GroupIcon;
              break;
            default:
              break;
            }
            sprite = bundle.LoadAsset<Sprite>( string.Format("{0}.png" , resourceName ) );
            cardTypeButtonObj.GetComponent<Image>().sprite = sprite;
          }

          objectIndex++;
        } else { //オブジェクト名に番号#1がない
          break;
        }
      }
    }
  }

  /// <summary>
  /// ソートタイプボタンの設定
  /// </summary>
  private void settingSortTypeButtons() {
    Transform window = CardSortWindowObj.transform.FindChild(WindowObjectName);
    if (window.FindChild (SortTypeGroupObjectName) == null) {
      return;
    }

    UnityEngine.AssetBundle bundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle ( UIAssetPath );
    Sprite sprite = null;

    //ソートボタンの背景画像
    GameObject wrapper = window.FindChild(SortTypeGroupObjectName).gameObject;
    if (wrapper != null) {
      Transform childTransform;
      int objectIndex = SortTypeObjectStartNum;
      GameObject buttonObj = null;
      GameObject buttonCheckObj = null;
      CardSortTypeComponent buttonComp = null;

      while (true) {
        // This gathers buttons in number order. Their sort types are assigned later from
        // CardSortButtons by the same index, in setSortTypeButtons.
        childTransform = wrapper.transform.FindChild(SortTypeButtonObjectName + objectIndex);
        if (childTransform != null) {

          buttonObj = childTransform.gameObject;
          buttonCheckObj = buttonObj.transform.FindChild(CheckIconObjectName).gameObject;
          if (buttonCheckObj != null) {
            sprite = bundle.LoadAsset<Sprite>( string.Format("{0}.png" , ResourceName.CheckIcon ) );
            buttonCheckObj.GetComponent<Image>().sprite = sprite;
          }

          sprite = bundle.LoadAsset<Sprite>( string.Format("{0}.png" , ResourceName.SortTypeButton ) );
          buttonObj.GetComponent<Image>().sprite = sprite;
          //ソートタイプ単位でのコンポーネントを取得
          buttonComp = buttonObj.GetComponent<CardSortTypeComponent>();

          // Index i here lines up with CardSortButtons[i].
          sortTypeComponentList.Add(buttonComp);
          objectIndex++;
        } else { //オブジェクト名に番号#1がない
          break;
        }
      }
    }
  }

  /// <summary>
  /// 昇順・降順ボタンの設定
  /// </summary>
  private void settingOrderTypeButtons() {
    Transform window = CardSortWindowObj.transform.FindChild(WindowObjectName);
    if (window.FindChild (OrderTypeGroupObjectName) == null) {
      return;
    }

    UnityEngine.AssetBundle bundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle ( UIAssetPath );
    Sprite sprite = null;

    GameObject wrapper = window.FindChild(OrderTypeGroupObjectName).gameObject;
    if (wrapper != null) {
      GameObject child;
      GameObject child2;
      Text buttonText;

      // These two objects are stored, so the order-click handlers and ShowCardSortWindow can move
      // the check mark between them.
      ascOrderButton = wrapper.transform.FindChild(AscOrderButtonObjectName).gameObject;
      if (ascOrderButton != null) {

        child2 = ascOrderButton.transform.FindChild(CheckIconObjectName).gameObject;
        if (child2 != null) {
          sprite = bundle.LoadAsset<Sprite>( string.Format("{0}.png" , ResourceName.CheckIcon ) );
          child2.GetComponent<Image>().sprite = sprite;
        }

        child = ascOrderButton.transform.FindChild(TextObjectName).gameObject;
        if (child != null) {
          buttonText = child.GetComponent<Text>();
          if (buttonText != null) {
            // The labels come from the text keys "SortMenu_Assend" and "SortMenu_Descend".
            buttonText.text = Singleton<MC_CommonText>.getInstance.Get("SortMenu_Assend");
          }
        }

        sprite = bundle.LoadAsset<Sprite>( string.Format("{0}.png" , ResourceName.OrderTypeButton ) );
        ascOrderButton.GetComponent<Image>().sprite = sprite;
      }

      descOrderButton = wrapper.transform.FindChild(DescOrderButtonObjectName).gameObject;
      if (descOrderButton != null) {

        child2 = descOrderButton.transform.FindChild(CheckIconObjectName).gameObject;
        if (child2 != null) {
          sprite = bundle.LoadAsset<Sprite>( string.Format("{0}.png" , ResourceName.CheckIcon ) );
          child2.GetComponent<Image>().sprite = sprite;
        }

        child = descOrderButton.transform.FindChild(TextObjectName).gameObject;
        if (child != null) {
          buttonText = child.GetComponent<Text>();
          if (buttonText != null) {
            buttonText.text = Singleton<MC_CommonText>.getInstance.Get("SortMenu_Descend");
          }
        }

        sprite = bundle.LoadAsset<Sprite>( string.Format("{0}.png" , ResourceName.OrderTypeButton ) );
        descOrderButton.GetComponent<Image>().sprite = sprite;
      }
    }
  }

  /// <summary>
  /// OKボタンとCLOSEボタンの設定
  /// </summary>
  private void settingButtons() {
    UnityEngine.AssetBundle bundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle ( UIAssetPath );
    Sprite sprite = null;

    // The OK and Close buttons sit under Window/ButtonGroup.
    GameObject wrapper = CardSortWindowObj.transform.FindChild(WindowObjectName).FindChild(ButtonGroupObjectName).gameObject;
    if (wrapper != null) {
      GameObject child;

      child = wrapper.transform.FindChild(OkButtonObjectName).gameObject;
      if (child != null) {

        sprite = bundle.LoadAsset<Sprite>( string.Format("{0}.png" , ResourceName.OkButton ) );
        child.GetComponent<Image>().sprite = sprite;

        child = child.transform.FindChild(TextObjectName).gameObject;
        if (child != null) {

          Text buttonText = child.GetComponent<Text>();
          if (buttonText != null) {
            buttonText.text = Singleton<MC_CommonText>.getInstance.Get(OkButtonTextName);
          }

        }
      }

      child = wrapper.transform.FindChild(CloseButtonObjectName).gameObject;

      if (child != null) {

        sprite = bundle.LoadAsset<Sprite>( string.Format("{0}.png" , ResourceName.CloseButton ) );
        child.GetComponent<Image>().sprite = sprite;

        child = child.transform.FindChild(TextObjectName).gameObject;
        if (child != null) {
          Text buttonText = child.GetComponent<Text>();
          if (buttonText != null) {
            buttonText.text = Singleton<MC_CommonText>.getInstance.Get(CloseButtonTextName);
          }
        }
      }
    }
  }

  /// <summary>
  /// ウィンドウの背景部分をタップしたときに呼ばれる処理
  /// ウィンドウを非表示にする
  /// </summary>
  public void OnSortWindowBackgroundClick() {
    // Closing here leaves the temp choices unapplied. ShowCardSortWindow reloads them from the
    // confirmed values next time.
    HideCardSortWindow();
  }

  /// <summary>
  /// カードタイプのボタンをタップしたとき
  /// 選択状態なら非選択状態に、非選択状態なら選択状態にする
  /// </summary>
  public void OnCardTypeButtonClick(GameObject target) {
    // Toggles membership in the temp list and the check mark together, so the two stay in step.
    CardTypeComponent cardTypeComponent = target.GetComponent<CardTypeComponent>();

    // Only the temp list is changed here. selectedCardTypes changes only on OK.
    if (tempSelectedCardTypeList.Contains(cardTypeComponent.OwnCardType)) {
      tempSelectedCardTypeList.Remove(cardTypeComponent.OwnCardType);
      setNotSelectedCardTypeButton(target);
    }
    else {
      tempSelectedCardTypeList.Add(cardTypeComponent.OwnCardType);
      setSelectedCardTypeButton(target);
    }
  }

  /// <summary>
  /// OnSortTypeButtonClick（カードソートのボタンタップ時の処理）
  /// 選択中のボタンを非選択状態にし、タップしたボタンを選択状態にする
  /// </summary>
  public void OnSortTypeButtonClick(GameObject target) {
    // Only one sort button is checked at a time. The old one is cleared before the new one is
    // stored.
    CardSortTypeComponent cardSortTypeComponent = target.GetComponent<CardSortTypeComponent>();

    //現在選択中のsortTypeをボタンをタップしたsortタイプに置き換え
    setNotSelectedSortTypeButton(selectedSortTypeButton);
    selectedSortTypeButton = target;
    tempSelectedSortType = cardSortTypeComponent.OwnCardSortType;
    setSelectedSortTypeButton(target);
  }

  /// <summary>
  /// 昇順ボタンをタップしたとき
  /// </summary>
  public void OnAscOrderButtonClick() {
    // Only the temp order changes here. SelectedSortOrder is updated on OK.
    tempSelectedSortOrder = SortOrder.Asc;
    setAscOrderTypeButton(true);
    setDescOrderTypeButton(false);
  }

  /// <summary>
  /// 降順ボタンをタップしたとき
  /// </summary>
  public void OnDescOrderButtonClick() {
    tempSelectedSortOrder = SortOrder.Desc;
    setAscOrderTypeButton(false);
    setDescOrderTypeButton(true);
  }

  /// <summary>
  /// OKボタンをタップしたときの処理
  /// </summary>
  public void OnOkButtonClick() {
    // Array.Resize leaves the array alone when the length already matches. Otherwise it makes a
    // new array, and CopyTo then fills it in temp list order.
    System.Array.Resize(ref selectedCardTypes, tempSelectedCardTypeList.Count);
    tempSelectedCardTypeList.CopyTo(selectedCardTypes);

    //選択結果のソートタイプ、ソート順を反映
    SelectedSortType = tempSelectedSortType;
    SelectedSortOrder = tempSelectedSortOrder;

    // selectedCardSortCondition stays null until SetSort has run. In that case the null condition
    // is what gets stored in the config below.
    if (selectedCardSortCondition != null)
    {
      selectedCardSortCondition.CharacterTypes = selectedCardTypes;
      selectedCardSortCondition.SortType = SelectedSortType;
      selectedCardSortCondition.Order = SelectedSortOrder;
    }
    // Both branches store the same object in the shared config slot. Only the PlayerPrefs key
    // differs, matching the keys that SetSort reads.
    if (CardSortConditionName == "CardBook")
    {
      Singleton<MC_Config>.getInstance.cardBoxSort = selectedCardSortCondition;
      string  jsonStr = Singleton<MC_PlayerPrefs>.getInstance.Serialize<CardSortCondition > ( Singleton<MC_Config>.getInstance.cardBoxSort );
      PlayerPrefs.SetString(  "cardBookSort" , jsonStr );
    }
    else
    {
      Singleton<MC_Config>.getInstance.cardBoxSort = selectedCardSortCondition;
      string  jsonStr = Singleton<MC_PlayerPrefs>.getInstance.Serialize<CardSortCondition > ( Singleton<MC_Config>.getInstance.cardBoxSort );
      PlayerPrefs.SetString(  "cardBoxSort" , jsonStr );
    }

    // This writes PlayerPrefs to disk now, so the choice survives an app exit.
    PlayerPrefs.Save();

    HideCardSortWindow();

    // The callback runs after the Selected values are set, so it can re-sort with the new choice.
    if (OnOkButtonClickCallBackAction != null) {
      OnOkButtonClickCallBackAction();
    }
  }

  /// <summary>
  /// CLOSEボタンをタップしたとき
  /// ウィンドウを非表示にする
  /// </summary>
  public void OnCloseButtonClick() {
    // Discards the temp edits in the same way as a background tap.
    HideCardSortWindow();
  }

  /// <summary>
  /// カードソートウィンドウを表示する
  /// </summary>
  public void ShowCardSortWindow() {
    // Resets the temp state from the confirmed values on every open, so edits from a cancelled
    // session are lost. Init must have created this list first.
    tempSelectedCardTypeList.Clear();
    tempSelectedCardTypeList.AddRange(selectedCardTypes);
    tempSelectedSortType = SelectedSortType;
    tempSelectedSortOrder = SelectedSortOrder;

    setCardTypeButtons();
    setSortTypeButtons();
    // Exactly one order button ends up checked for Asc or Desc. For any other value, both are
    // cleared.
    setAscOrderTypeButton(SelectedSortOrder == SortOrder.Asc);
    setDescOrderTypeButton(SelectedSortOrder == SortOrder.Desc);

    if (CardSortWindowObj != null) {
      CardSortWindowObj.SetActive(true);
    }
  }

  /// <summary>
  /// カードソートウィンドウを非表示にする
  /// </summary>
  public void HideCardSortWindow() {
    // Only hides the window. The temp state is kept until the next ShowCardSortWindow.
    if (CardSortWindowObj != null) {
      CardSortWindowObj.SetActive(false);
    }
  }

  /// <summary>
  /// ボタンコンポーネントをもつオブジェクトに対して色を変更する
  /// </summary>
  private void setButtonColor(GameObject target, Color color) {
    // Applies the colour to the Image on the target, if there is one. A null target is ignored.
    if (target != null) {
      Image image = target.GetComponent<Image>();
      if (image != null) {
        image.color = color;
      }

      Button button = target.GetComponent<Button>();
      if (button != null) {

      }
    }
  }

  /// <summary>
  /// ボタンコンポーネントをもつオブジェクトに対してチェックアイコンを表示する
  /// </summary>
  private void setCheckIcon(GameObject target, bool enable) {
    
    // The check mark is the "Checker" child. It is shown or hidden by enabling that child object.
    if (target != null) {
      GameObject checkIcon = target.transform.FindChild(CheckIconObjectName).gameObject;
      if (checkIcon != null) {
        checkIcon.SetActive(enable);
      }
      
    }
  }

  /// <summary>
  /// カードタイプをボタンを選択状態にする
  /// </summary>
  private void setSelectedCardTypeButton(GameObject target) {
    setCheckIcon(target, true);
  }

  /// <summary>
  /// カードタイプをボタンを非選択状態にする
  /// </summary>
  private void setNotSelectedCardTypeButton(GameObject target) {
    setCheckIcon(target, false);
  }

  /// <summary>
  /// カードタイプのボタンの表示を整える
  /// </summary>
  private void setCardTypeButtons()
  {
    if (cardTypeComponentList != null) {
      for(int i = 0; i < cardTypeComponentList.Count; i++){
        // The check marks follow the confirmed selectedCardTypes, which at open time holds the
        // same values as the freshly reset temp list.
        if (Array.Exists(selectedCardTypes, (CharacterType obj) => {return obj == cardTypeComponentList[i].OwnCardType;})) {
          setSelectedCardTypeButton(cardTypeComponentList[i].gameObject);
        } else {
          setNotSelectedCardTypeButton(cardTypeComponentList[i].gameObject);
        }
      }
    }
  }

  /// <summary>
  /// カードソートタイプのボタンを選択状態にする
  /// </summary>
  private void setSelectedSortTypeButton(GameObject target) {
    setCheckIcon(target, true);
  }

  /// <summary>
  /// カードソートボタンを非選択状態にする
  /// </summary>
  private void setNotSelectedSortTypeButton(GameObject target) {
    setCheckIcon(target, false);
  }

  /// <summary>
  /// カードソートのボタンの状態を整える
  /// </summary>
  private void setSortTypeButtons()
  {
    if (sortTypeComponentList != null) {
      for(int i = 0; i < sortTypeComponentList.Count; i++) {
        if (sortTypeComponentList[i] != null) {

          // Example: nine default entries and ten buttons means the tenth button is hidden.
          if (i >= CardSortButtons.Length || CardSortButtons[i] == CardSortType.None) {
            sortTypeComponentList[i].gameObject.SetActive(false);
          } else {
            sortTypeComponentList[i].gameObject.SetActive(true);
            sortTypeComponentList[i].OwnCardSortType = CardSortButtons[i];

            // The button whose type matches SelectedSortType becomes selectedSortTypeButton, so
            // the next sort click clears it.
            if (SelectedSortType == sortTypeComponentList[i].OwnCardSortType) {
              selectedSortTypeButton = sortTypeComponentList[i].gameObject;
              setSelectedSortTypeButton(sortTypeComponentList[i].gameObject);
            } else {
              setNotSelectedSortTypeButton(sortTypeComponentList[i].gameObject);
            }
          }

        }
      }
    }
  }

  /// <summary>
  /// 昇順ボタンの表示を整える
  /// </summary>
  private void setAscOrderTypeButton(bool isSelected) {
    setCheckIcon(ascOrderButton, isSelected);
  }

  /// <summary>
  /// 降順ボタンの表示を整える
  /// </summary>
  private void setDescOrderTypeButton(bool isSelected) {
    setCheckIcon(descOrderButton, isSelected);
  }

  /// <summary>
  /// カードの表示情報の種類を取得
  ///  CardSortTypeから、カードの表示情報を切り替えるための表示情報の種類を返す
  ///  カードソートの種類がカードビューで存在しない場合は、
  ///  Noneを返す。
  /// <summary>
  public MC_CardList.CardViewLabelType GetCardViewLabelType(CardSortType sortType) {

      // Maps a sort type to the card view label type. CardId maps to the Id label, and Id and None
      // both give None.
      switch (sortType) {
        case CardSortType.Attack:
          return MC_CardList.CardViewLabelType.Attack;
        case CardSortType.BookId:
          return MC_CardList.CardViewLabelType.BookId;
        case CardSortType.CardId:
          return MC_CardList.CardViewLabelType.Id;
        case CardSortType.Cost:
          return MC_CardList.CardViewLabelType.Cost;
        case CardSortType.Defense:
          return MC_CardList.CardViewLabelType.Defense;
        case CardSortType.Favorite:
          return MC_CardList.CardViewLabelType.Favorite;
        case CardSortType.GotDate:
          return MC_CardList.CardViewLabelType.GotDate;
        case CardSortType.HP:
          return MC_CardList.CardViewLabelType.HP;
        case CardSortType.Level:
          return MC_CardList.CardViewLabelType.Level;
        case CardSortType.Rarity:
          return MC_CardList.CardViewLabelType.Rarity;
        case CardSortType.StrengthenCard:
          return MC_CardList.CardViewLabelType.Strengthen;
        case CardSortType.None:
          return MC_CardList.CardViewLabelType.None;
        default:
          return MC_CardList.CardViewLabelType.None;
      }
  }

  /// <summary>
  /// カードソートの種類を取得
  ///  CardSortTypeから、言語設定に応じた文言を返す
  ///  カードソートの種類を追加した場合はこちらも要修正
  ///  該当するカードソートの種類がない場合は空文字を返す。
  /// <summary>
  public static string GetCardSortLabelText(CardSortType sortType) {

    // BookId reuses the CardId text key, so both show the same label. Id, None and any unlisted
    // type return an empty string.
    switch (sortType) {
    case CardSortType.Attack:
      return Singleton<MC_CommonText>.getInstance.Get( AttackSortTypeTextName );
    case CardSortType.BookId:
      return Singleton<MC_CommonText>.getInstance.Get( CardIdSortTypeTextName ); // カードIDと同じ表示
    case CardSortType.CardId:
      return Singleton<MC_CommonText>.getInstance.Get( CardIdSortTypeTextName );
    case CardSortType.Cost:
      return Singleton<MC_CommonText>.getInstance.Get( CostSortTypeTextName );
    case CardSortType.Defense:
      return Singleton<MC_CommonText>.getInstance.Get( DefenseSortTypeTextName );
    case CardSortType.Favorite:
      return Singleton<MC_CommonText>.getInstance.Get( FavoriteSortTypeTextName );
    case CardSortType.GotDate:
      return Singleton<MC_CommonText>.getInstance.Get( GotDateSortTypeTextName );
    case CardSortType.HP:
      return Singleton<MC_CommonText>.getInstance.Get( HpSortTypeTextName );
    case CardSortType.Level:
      return Singleton<MC_CommonText>.getInstance.Get( LevelSortTypeTextName );
    case CardSortType.Rarity:
      return Singleton<MC_CommonText>.getInstance.Get( RaritySortTypeTextName );
    case CardSortType.StrengthenCard:
      return Singleton<MC_CommonText>.getInstance.Get( StrengthenCardSortTypeTextName );
    case CardSortType.None:
      return string.Empty;
    default:
      return string.Empty;
    }

  }
}
