/*
 * Runs a costume recycle screen built on the paged item list from AvatarItemList. The player
 * toggles up to ten selectable avatar items, and each selected tile shows its place in the
 * selection as a numbered frame. A confirm dialog shows the chosen items, and confirming sends
 * their IDs to a recycle API. A successful request fetches the material asset bundle, then
 * ResultRecycle reads the game master's error code and either shows an error window or builds
 * result rows from local data in Success. doReload chains requests for avatar items, materials and
 * user status, then refreshes the portal and calls Reload, which clears selection and result rows
 * and reloads the list. The SetUiSprite coroutines wait on the shared isLoad flag, so their sprite
 * loads run one after another.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Subclass of AvatarItemList. It sets the page size, overrides the per-tile sprite setup and
/// drives the base list through CreateItemTables, InitLoad, ItemListFinalize and
/// RestartCreateTables. It also reads base state such as ItemListTable, isTapStatus and userId.
/// </summary>
public class AvatarRecycle : AvatarItemList
{

    //リサイクルの数制限
    const int RECYCLE_LIMIT_NUM = 10;

    //リストインデックス値
    const int INT_LIST_STONE = 0;
    /// <summary>
    /// Indexes into the INT_LIST rows that Success reads, where each row's KEY holds an amount.
    /// When intList has any rows, Success reads indexes 0, 1 and 2 directly, so a non-empty list
    /// needs at least three rows.
    /// </summary>
    const int INT_LIST_GOLD = 1;
    const int INT_LIST_YELL_POINT = 2;

    const int INT_LIST_CARD = 3;
    const int INT_LIST_AVATAR_ITEM = 4;
    const int INT_LIST_AVATAR_MATERIAL = 5;

    // ポータル領域への参照
    Home cHome = null;

    // フッター領域へのポインタ
    Footer cFooter = null;

    // コスチュームリサイクルポップアップ
    GameObject RecycleConfirmDialogClusterObj;

    // リサイクル後アイテム付与結果表示ポップアップ
    GameObject RecycleResultDialogClusterObj;

    // リサイクル後アイテム付与クラスタオブジェクト
    GameObject GridForStoreTheResultObj;

    // リサイクル後アイテム付与結果表示線
    GameObject RecycleInsentiveClusterObj;

    //初期表示済みフラグ
    private bool isBackButton = false;
    /// <summary>
    /// Busy flag shared by both SetUiSprite coroutines. Each one waits a frame at a time while it
    /// is set, then holds it during its own load.
    /// </summary>
    private bool isLoad = false;

    //リサイクルアイテム
    public Dictionary<int, GameObject> RecycleItems = new Dictionary<int, GameObject>();
    /// <summary>
    /// Snapshot of the selected item IDs, taken when the confirm dialog opens and sent to the
    /// recycle API. It is cleared on cancel, reset and on an error result.
    /// </summary>
    private List<int> RecycleItemIds = new List<int>();

    //リザルト付与アイテム名リスト
    List<string> ResultItemNames = new List<string>();

    //リサイクル画面内侵入可能数
    int RECYCLE_PAGE_ITEM_CNT = 15;

    //装備中カード
    private Dictionary<int, int> SelectItems = new Dictionary<int, int>();

    // カードの影
    Sprite uiCardShadowS;

    /// <summary>
    /// Set in OnDestroy so that a footer tap arriving after this object is gone does nothing.
    /// </summary>
    private bool isDestroy = false;

    /// <summary>
    /// The dialog references must be found before Init runs, because InitLoadView hides the result
    /// and confirm clusters through these fields.
    /// </summary>
    void Start()
    {
        isDestroy = false;
        //ポップアップの外部参照一覧
        RecycleConfirmDialogClusterObj = GameObject.Find("RecycleConfirmDialogCluster");
        RecycleResultDialogClusterObj = GameObject.Find("RecycleResultDialogCluster");
        GridForStoreTheResultObj = GameObject.Find("GridForStoreTheResult");
        RecycleInsentiveClusterObj = GameObject.Find("RecycleInsentiveCluster");

        // ポータル領域への参照を取得
        cHome = GetComponentInParent< Home >();

        // フッター領域に参照を取得
        cFooter = GameObject.Find( "Footer" ).GetComponent< Footer >();

        // フッター時のコールバックを登録
        cFooter.onEndTap = OnEndTap;

		//ナビゲーションバー
		GameObject oNavigationBar = gameObject.transform.FindChild("NavigationBar").gameObject;
		// Each navigation sprite is assigned only when it is found in the bundle, so the scene's
		// own image stays otherwise.
		AssetBundle _assetIcon = Singleton<AssetBundleMng>.getInstance. getAssetBundle("uiparts");
        
		Sprite _sprite = _assetIcon.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
		if( _sprite != null) {
			oNavigationBar.GetComponent<Image>().sprite = _sprite;
		}
        
		GameObject oBackButton = oNavigationBar.transform.FindChild("BackButton").gameObject;
		_sprite = _assetIcon.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));
		if( _sprite != null) {
			oBackButton.GetComponent<Image>().sprite = _sprite;
		}
		GameObject oOptionButton = oNavigationBar.transform.FindChild("OptionButton").gameObject;
		_sprite = _assetIcon.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button"));
		if( _sprite != null) {
			oOptionButton.GetComponent<Image>().sprite = _sprite;
		}

        // Runs last, after every reference above has been set.
        Init();

    }

    void OnDestroy()
    {
        isDestroy = true;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {

        // Pages of the inherited list hold 15 tiles on this screen.
        PAGE_MAX = RECYCLE_PAGE_ITEM_CNT;

        // The chain runs in order: build the list tables, then show the counter as "0/10" with the
        // recycle button disabled (ItemNum is 0), then load the unequipped avatar items.
        StartCoroutine(CreateItemTables(ITEMLIST_POSITION_CENTER, () =>
        {
            SetSelectItemsView(0, "0/"+RECYCLE_LIMIT_NUM,()=>
            {
                //装備していないアバターアイテム一覧を取得、描画
                StartCoroutine(InitLoad());
            });
        }));
        
        // StartCoroutine runs CreateItemTables up to its first yield before returning, so the
        // lines below run after that first part and not after the whole chain.
        isBackButton = false;

        InitLoadView();
    }

    /// <summary>
    /// 初期ロードをセットアップ
    /// </summary>
    private void InitLoadView()
    {
        GameObject recycleConfirmDialogObj = GameObject.Find("RecycleConfirmDialog");
        // Clears the sprite busy flag so that later SetUiSprite calls do not wait on a stale
        // value.
        isLoad = false;

        AssetBundle _asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
        Sprite _sp = null;

        _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_L_Background"));
        recycleConfirmDialogObj.GetComponent<Image>().sprite = _sp;

        _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Arrow"));
        GameObject.Find("CostumeListPageInfo").transform.FindChild("NextButton").GetComponent<Image>().sprite = _sp;
        GameObject.Find("CostumeListPageInfo").transform.FindChild("PrevButton").GetComponent<Image>().sprite = _sp;
        // Both page arrows use the same arrow sprite, and the previous-page arrow starts hidden.
        GameObject.Find("CostumeListPageInfo").transform.FindChild("PrevButton").gameObject.SetActive(false);

        _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_IconList_Background"));
        gameObject.transform.FindChild("CostumeListPageBG").GetComponent<Image>().sprite = _sp;
        gameObject.transform.FindChild("CostumeListPageBG").gameObject.SetActive(true);

        _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Number_Background"));
        gameObject.transform.FindChild("Costume_Number_Background").GetComponent<Image>().sprite = _sp;


        recycleConfirmDialogObj.transform.FindChild("Label01RecyleDialogTitle").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Costume_Recycle_MessageConfirmation");
        recycleConfirmDialogObj.transform.FindChild("Label02RecyleDialogMessage").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Costume_Recycle_DialogMessage");

        _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_No"));
        recycleConfirmDialogObj.transform.FindChild("Button01Cancel").GetComponent<Image>().sprite = _sp;
        recycleConfirmDialogObj.transform.FindChild("Button01Cancel").transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Cancel");

        _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_Yes"));
        recycleConfirmDialogObj.transform.FindChild("Button02OK").GetComponent<Image>().sprite = _sp;
        recycleConfirmDialogObj.transform.FindChild("Button02OK").transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("OK");

        // カードの影画像
        _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_CardShadow_S"));
        // Cached shadow sprite that fills empty thumbnail slots in the confirm dialog, both when
        // it is filled and when it is reset.
        uiCardShadowS = _sp;

        // Hides the dialogs that Start could only find while they were active.
        RecycleResultDialogClusterObj.SetActive(false);
        RecycleConfirmDialogClusterObj.SetActive(false);
    }

    /// <summary>
    /// 破棄処理
    /// </summary>
    public void Destroy()
    {
        RecycleResultDialogClusterObj.SetActive(false);
        RecycleConfirmDialogClusterObj.SetActive(false);
        RecycleItems.Clear();

        bool isEnd = SetEndDetails(true);

        StartCoroutine(ItemListFinalize());
    }

    //-----------------------------------------------------------------------------------------
    // コールバック
    //-----------------------------------------------------------------------------------------

    /// <summary>
    /// フッターがタップされた時
    /// </summary>
    void OnEndTap( string menuname )
    {
        // Skips the destroy when OnDestroy has already run.
        if (isDestroy)
        {
            return;
        }

        // コスチューム一覧
        Destroy(gameObject);
    }

    //Sprite取得
    public IEnumerator SetUiSprite(GameObject Obj, string assetPath, string assetName)
    {
        //コールバック不整合対策
        while (isLoad)
        {
            // Waits one frame before checking the flag again.
            yield return 0;
        }
        isLoad = true;

        AssetBundle _asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle(assetPath.ToLower());
        Sprite _sp = null;

        _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", assetName));
        Obj.GetComponent<Image>().sprite = _sp;
        isLoad = false;       
    }

    //新規装着アイテム
    public override IEnumerator SetUiSprite(GameObject Obj, L_USER_AVATAR_ITEM vAvatarItem, Sprite image, bool isCostSort)
    {
        // Set when the item is equipped or locked, and decides at the end whether the tile can be
        // tapped.
        bool notSelect = false;
        //コールバック不整合対策
        while (isLoad)
        {
            yield return 0;
        }
        isLoad = true;

        AssetBundle _asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
        Sprite _sp = null;

        //ボタン機能を解除しデフォルト画像に
        Obj.GetComponent<Button>().interactable = true;

        Obj.transform.FindChild("Character").gameObject.SetActive(false);
        Obj.transform.FindChild("SetOn").gameObject.SetActive(false);
        Obj.transform.FindChild("New").gameObject.SetActive(false);
        Obj.transform.FindChild("Lock").gameObject.SetActive(false);
        // Every status overlay and the selection number start hidden, so a reused tile carries
        // nothing over from an earlier item.
        Obj.transform.FindChild("SelectorNo").gameObject.SetActive(false);

        Obj.transform.FindChild("CostRankText").gameObject.SetActive(false);

        //装着中
        if (vAvatarItem.STATUS == 2)
        {
            _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_StatusIcon_Equipment"));
            Obj.transform.FindChild("SetOn").gameObject.SetActive(true);
            Obj.transform.FindChild("SetOn").GetComponent<Image>().sprite = _sp;
            Obj.transform.FindChild("SetOn").GetComponent<Image>().sprite.name = _sp.name;

            Obj.transform.FindChild("Character").gameObject.SetActive(true);
            Obj.GetComponent<MC_AvatarIcon>().SetCharacterIcon(vAvatarItem.AVATAR_ITEM_TYPE, vAvatarItem.ID);

            notSelect = true;

            //NEW
        }
        else if (vAvatarItem.IS_NEW == 1)
        {
            _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_StatusIcon_New"));
            Obj.transform.FindChild("New").gameObject.SetActive(true);
            Obj.transform.FindChild("New").GetComponent<Image>().sprite = _sp;
            Obj.transform.FindChild("New").GetComponent<Image>().sprite.name = _sp.name;
        }

        //ロックされ選択不可
        if (vAvatarItem.FAVORITE == 1)
        {
            _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Recycle_Icon_Lock"));
            Obj.transform.FindChild("Lock").gameObject.SetActive(true);
            Obj.transform.FindChild("Lock").GetComponent<Image>().sprite = _sp;
            Obj.transform.FindChild("Lock").GetComponent<Image>().sprite.name = _sp.name;

            notSelect = true;

        }

        // Runs after SelectorNo was hidden above, so an item that was already selected when the
        // page was rebuilt gets its number frame back on the new tile.
        ResetTecycleItems(vAvatarItem.ID, Obj);

        Obj.transform.FindChild("CostRankText").gameObject.SetActive(true);
        // When sorting by cost the label shows ITEM_COST; otherwise it shows a star followed by
        // the rank, for example rank 4 shows "★4".
        if (isCostSort)
        {
            Obj.transform.FindChild("CostRankText").GetComponent<Text>().text = vAvatarItem.ITEM_COST.ToString();
        }
        else
        {
            Obj.transform.FindChild("CostRankText").GetComponent<Text>().text = "★" + vAvatarItem.RANK.ToString();
        }

        if (notSelect)
        {
            Obj.GetComponent<Button>().interactable = false;
        }
        else
        {
            Obj.GetComponent<Button>().interactable = true;
        }


        isLoad = false;

    }




    //リサイクル時画像
    public void SetSelecNoSprite(int itemId, GameObject Obj, int number)
    {
        int BoxItemId = Obj.GetComponent<AvatarBoxItem>().ItemId;
        if(BoxItemId == itemId)
        {
            string assetName = "Card_Enhance_Select_CardFrame_" + number.ToString("D2");
            AssetBundle _asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
            Sprite _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", assetName));
            Obj.transform.FindChild("SelectorNo").gameObject.SetActive(true);
            Obj.transform.FindChild("SelectorNo").GetComponent<Image>().sprite = _sp;
            Obj.transform.FindChild("SelectorNo").GetComponent<Image>().sprite.name = _sp.name;

        }
        // isLoad is cleared on every call, whether or not the IDs matched.
        isLoad = false;
    }

    //画像リセット
    public void InitRecycleConfirmDialogCluster(GameObject obj)
    {
        GameObject selectItemsBar = GameObject.Find("GridforCostumeThumbnails");
        string selectObjName = string.Empty;
        //全初期化
        for (int i = 0; i < RECYCLE_LIMIT_NUM; i++)
        {
            // Thumbnail names are 1-based with two digits: index 0 gives "CostumeThumbnail01" and
            // index 9 gives "CostumeThumbnail10".
            selectObjName = "CostumeThumbnail" + (i + 1).ToString("D2");
            Image itemImage = selectItemsBar.transform.FindChild(selectObjName).GetComponent<Image>();
            if (itemImage != null)
            {
                itemImage.sprite = uiCardShadowS;
            }
        }

        obj.SetActive(false);

    }

    //選択アイテム
    public void SetSelectItems(GameObject Obj, List<L_USER_AVATAR_ITEM> vItems,Action callback)
    {

        AssetBundle _asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
        Sprite _sp = null;

        GameObject selectItemsBar = GameObject.Find("GridforCostumeThumbnails");
        string selectObjName = string.Empty;
        string assetPath = string.Empty;
        string assetName = string.Empty;
        int rank = 0;
        for (int i = 0; i < RECYCLE_LIMIT_NUM; i++)
        {
            selectObjName = "CostumeThumbnail" + (i + 1).ToString("D2");
            assetPath = string.Empty;
            assetName = string.Empty;
            rank = 0;
            _sp = null;

            //もし、空箇所があったら通常枠表示
            if ((i + 1) > vItems.Count)
            {
                assetPath = "uiparts";
                assetName = "_UI_CardShadow_S";
                _sp = uiCardShadowS;
            }
            else
            {
                rank = vItems[i].RANK;
                assetPath = vItems[i].ICON_ASSET_PATH;
                // An item at its maximum rank uses the "<AVATAR_ITEM_ID>_Max_Icon" asset; any
                // other rank uses "<AVATAR_ITEM_ID>_Icon".
                if (vItems[i].RANK == vItems[i].MAX_RANK)
                {
                    assetName = vItems[i].AVATAR_ITEM_ID.ToString() + "_Max_Icon";
                }
                else
                {
                    assetName = vItems[i].AVATAR_ITEM_ID.ToString() + "_Icon";
                }
            }
            // If the icon bundle is already loaded, the sprite is assigned directly. Otherwise
            // MC_AvatarIcon.setup on the slot is given the item ID and asset name.
            if (Singleton<AssetBundleMng>.getInstance.isAssetBundle(assetPath.ToLower()))
            {
                _asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle(assetPath.ToLower());
                _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", assetName));
                Image itemImage = selectItemsBar.transform.FindChild(selectObjName).GetComponent<Image>();
                if (itemImage != null)
                {
                    itemImage.sprite = _sp;
                }
            }
            else
            {
                selectItemsBar.transform.FindChild(selectObjName).gameObject.GetComponent<MC_AvatarIcon>().setup(vItems[i].AVATAR_ITEM_ID.ToString(),assetName,SceneNames.AvatarRecycle);
            }




        }
		callback();

    }
    /// <summary>
    /// Styles the selection counter panel and its reset and recycle buttons. The recycle button is
    /// enabled only when ItemNum is not zero, and ItemNumsText is shown as is, for example "0/10".
    /// The callback runs synchronously at the end.
    /// </summary>
    public void SetSelectItemsView(int ItemNum, string ItemNumsText, Action callback)
    {
        AssetBundle _asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
        Sprite _sp = null;

        //プレートの背景
        _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_S_Background"));
        gameObject.transform.FindChild("RecycleCountDisplay").gameObject.SetActive(true);
        gameObject.transform.FindChild("RecycleCountDisplay").GetComponent<Image>().sprite = _sp;
        //リセットボタン
        _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_S_Button_No"));
        GameObject resetButton = GameObject.Find("ButtonReset");
        resetButton.GetComponent<Image>().sprite = _sp;
        resetButton.transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Reset");
        //リサイクルボタン
        _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_S_Button_Yes"));
        GameObject recycleButton = gameObject.transform.FindChild("RecycleCountDisplay").transform.FindChild("ButtonExecRecycle").gameObject;
        recycleButton.GetComponent<Image>().sprite = _sp;
        if (ItemNum == 0)
        {
            recycleButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            recycleButton.GetComponent<Button>().interactable = true;
        }
        recycleButton.transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Costume_RecycleShortName");
        //選択中の文言
        gameObject.transform.FindChild("RecycleCountDisplay").transform.FindChild("Label01SelectedCount").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("SelectCnt") + " : ";
        //選択数
        gameObject.transform.FindChild("RecycleCountDisplay").transform.FindChild("Label02CountDigit").GetComponent<Text>().text = ItemNumsText;

        callback();

    }

    /// <summary>
    /// Updates the counter and leaves the recycle button enabled.
    /// </summary>
    public void CountSelectItems(string ItemNums)
    {
        CountSelectItems(ItemNums, false);
    }

    /// <summary>
    /// Writes the counter text and sets the recycle button. It is disabled when isReset is true,
    /// which callers pass when the selection is empty, and enabled otherwise.
    /// </summary>
    public void CountSelectItems(string ItemNums, bool isReset)
    {
        gameObject.transform.FindChild("RecycleCountDisplay").transform.FindChild("Label02CountDigit").GetComponent<Text>().text = ItemNums;
        GameObject recycleButton = gameObject.transform.FindChild("RecycleCountDisplay").transform.FindChild("ButtonExecRecycle").gameObject;

        if (isReset)
        {
            recycleButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            recycleButton.GetComponent<Button>().interactable = true;
        }


    }

    //リサイクルリセット
    public void ResetSelectItems(GameObject Obj)
    {
        Obj.transform.FindChild("SelectorNo").gameObject.SetActive(false);
    }

    /// <summary>
    /// Styles the result dialog under Obj. The title joins the recycle short name with the "Result"
    /// text. The callback runs synchronously, and Success builds its rows inside it.
    /// </summary>
    public void SetResultView(GameObject Obj, Action callback)
    {
        AssetBundle _asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
        Sprite _sp = null;

        //プレートの背景
        _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_L_Background"));
        Obj.transform.FindChild("RecycleResultDialog").GetComponent<Image>().sprite = _sp;
        //リザルトローカライズ
        Obj.transform.FindChild("RecycleResultDialog").transform.FindChild("Label01RecyleDialogTitle").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Costume_RecycleShortName") + Singleton<MC_CommonText>.getInstance.Get("Result");

        _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_OK"));
        Obj.transform.FindChild("RecycleResultDialog").transform.FindChild("ButtonOK").GetComponent<Image>().sprite = _sp;
        Obj.transform.FindChild("RecycleResultDialog").transform.FindChild("ButtonOK").transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("OK");
        callback();
    }

    /// <summary>
    /// Fills one result row. When unit is "avatar", the icon goes through MC_AvatarIcon.setup with
    /// the lower-cased path; any other unit loads the sprite straight from the bundle.
    /// </summary>
    public void SetResultViewDetail(GameObject GmObj, string AssetPath, string AssetName, string Name, int Cnt, bool isValue,string unit, Action callback)
    {
        AssetBundle _asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle(AssetPath.ToLower());
        Sprite _sp = null;

        if (unit == "avatar")
        {
            GmObj.transform.FindChild("MaterialImage").gameObject.GetComponent<MC_AvatarIcon>().setup(AssetName,AssetPath.ToLower(),SceneNames.AvatarRecycle);
        }
        else
        {
            _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", AssetName));
            GmObj.transform.FindChild("MaterialImage").GetComponent<Image>().sprite = _sp;
        }
        GmObj.transform.FindChild("Label1MaterialName").GetComponent<Text>().text = Name;
        // With isValue set, only Label4Value shows, as the count followed by unit: gold 300 with
        // unit "GP" shows "300GP", and stone with an empty unit shows "300". Otherwise the row
        // shows the dots label and the count followed by the localized unit text.
        if (isValue)
        {
            GmObj.transform.FindChild("Label2threeDots").gameObject.SetActive(false);
            GmObj.transform.FindChild("Label3Amount").gameObject.SetActive(false);
            GmObj.transform.FindChild("Label4Value").gameObject.SetActive(true);
            GmObj.transform.FindChild("Label4Value").GetComponent<Text>().text = Cnt.ToString() + unit;
        }
        else
        {
            GmObj.transform.FindChild("Label2threeDots").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("ThreeDots");
            GmObj.transform.FindChild("Label3Amount").GetComponent<Text>().text = Cnt.ToString() + Singleton<MC_CommonText>.getInstance.Get("Unit_Number");
        }

        callback();

    }
    //戻るボタン
    public void OnBackButtonClick()
    {
        if (!isBackButton)
        {
            isBackButton = true;
            if (isTapStatus)
            {
                isBackButton = false;
                return;
            }
            bool isEnd = SetEndDetails(false);
            if (isEnd)
            {
                isBackButton = false;
            }

            // ポータルの表示を変更
            cHome.changePage(Home.E_PAGE.AVATAR_MENU);

            // コスチューム一覧
            Destroy(gameObject);

        }
    }

    /// <summary>
    /// Toggles one tile in or out of the selection. Adding is refused once ten items are held. On
    /// removal the rest are renumbered in selection order: if A, B and C hold 1, 2 and 3 and B is
    /// removed, A keeps 1 and C becomes 2.
    /// </summary>
    public void RecycleSelect(GameObject item)
    {
        int itemId = item.GetComponent<AvatarBoxItem>().ItemId;
        //ディクショナリに格納済みで存在しませんでした
        if (!RecycleItems.ContainsKey(itemId))
        {
            // A tap on an unselected tile at the limit changes nothing, but the counter below is
            // still rewritten.
            if (RecycleItems.Count == RECYCLE_LIMIT_NUM)
            {
                return;
            }
            else
            {
                RecycleItems.Add(itemId, item);
                // The new entry's number is the selection size after adding, so the fourth
                // selected item shows frame 04.
                SetSelecNoSprite(itemId, item, RecycleItems.Count);
            }
        }
        else
        {
            RecycleItems.Remove(itemId);
            item.transform.FindChild("SelectorNo").gameObject.SetActive(false);
            // Numbering follows the dictionary's enumeration order, so the remaining entries are
            // copied into a fresh dictionary before they are renumbered.
            Dictionary<int, GameObject> TmpItem = new Dictionary<int, GameObject>();

            foreach (int key in RecycleItems.Keys)
            {
                GameObject Obj;
                RecycleItems.TryGetValue(key, out Obj);
                TmpItem.Add(key, Obj);
            }

            RecycleItems.Clear();
            RecycleItems = TmpItem;

            int RecycleItemCnt = 0;

            foreach (int key in RecycleItems.Keys)
            {
                RecycleItemCnt++;
                GameObject Obj;
                if (RecycleItems.TryGetValue(key, out Obj))
                {
                    SetSelecNoSprite(key, Obj, RecycleItemCnt);
                }
            }
        }
        bool isReset = false;
        // An empty selection disables the recycle button through CountSelectItems.
        if (RecycleItems.Count <= 0)
        {
            isReset = true;
        }
        // Counter text has the form "selected/limit", for example "3/10".
        CountSelectItems(RecycleItems.Count.ToString() + "/" + RECYCLE_LIMIT_NUM.ToString(), isReset);
    }

  
    /// <summary>
    /// Opens the confirm dialog and sets isTapStatus, which blocks the back button. It copies the
    /// selected IDs into RecycleItemIds, loads their item data and fills the thumbnails. Once the
    /// thumbnails are set, the item list is hidden and the dialog's saved position is put back.
    /// </summary>
    public void OnRecycleViewButton()
    {
        RecycleConfirmDialogClusterObj.SetActive(true);
        Vector3 pos = RecycleConfirmDialogClusterObj.transform.localPosition;
        isTapStatus = true;

        foreach (int id in RecycleItems.Keys)
        {
            RecycleItemIds.Add(id);
        }

        //選択されたアイテムを表示
        MC_AvatarItem cAvatarItem = GetComponent<MC_AvatarItem>();
        //一度も処理されていなかったら入る
        if (userId == 0)
        {
            //ユーザーIDを取得
            U_STATUS uStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>().ToArray()[0];
            userId = uStatus.USER_ID;
        }
        // The item rows passed to SetSelectItems come from GetAvatarItemsData for the snapshot
        // IDs.
        List<L_USER_AVATAR_ITEM> vItems = cAvatarItem.GetAvatarItemsData(userId, RecycleItemIds.ToArray(), true);

        SetSelectItems(RecycleConfirmDialogClusterObj, vItems,()=> 
        {
            GameObject itemListGObj;
            ItemListTable.TryGetValue(ITEMLIST_POSITION_CENTER, out itemListGObj);
            itemListGObj.SetActive(false);
            RecycleConfirmDialogClusterObj.transform.localPosition = pos;
        });
    }

    /// <summary>
    /// Sends the ID snapshot and hides the dialog at once. The result arrives later through
    /// _onRecycleAvatarItemAPI.
    /// </summary>
    public void OnRecycleButton()
    {
        RankUpAvatarItemApi(RecycleItemIds);
        RecycleConfirmDialogClusterObj.SetActive(false);
    }

    /// <summary>
    /// Backs out of the confirm dialog. It resets the thumbnails, shows the list again, unblocks
    /// taps, drops the ID snapshot and rebuilds the tables. The selection in RecycleItems is kept.
    /// </summary>
    public void OnRecycleCancelButton()
    {
        //リセットしてページめくり時に初期画面に戻す
        InitRecycleConfirmDialogCluster(GameObject.Find("RecycleConfirmDialogCluster"));
        GameObject itemListGObj;
        ItemListTable.TryGetValue(ITEMLIST_POSITION_CENTER, out itemListGObj);
        itemListGObj.SetActive(true);
        isTapStatus = false;
        RecycleItemIds.Clear();
        RestartCreateTables();
        
    }

    //リセット処理
    public void OnRecycleResetButton()
    {
        foreach (GameObject recycleObj in RecycleItems.Values)
        {
            ResetSelectItems(recycleObj);
        }
        RecycleItemIds.Clear();
        RecycleItems.Clear();
        CountSelectItems(RecycleItems.Count.ToString() + "/" + RECYCLE_LIMIT_NUM.ToString(), true);
    }

    //-----------------------------------------------------------------------------------------
    // avatarItem関連API
    //-----------------------------------------------------------------------------------------
    /// <summary>
    /// ItemIdからリサイクル処理
    /// </summary>
    /// <param name="itemIds">Item identifiers.</param>
    public void RankUpAvatarItemApi(List<int> itemIds)
    {
        RecycleAvatarItemAPI api = new RecycleAvatarItemAPI(itemIds, new MC_ApiBase.OnSuccess(_onRecycleAvatarItemAPI));
        Singleton<MC_ApiMng>.getInstance.createApi("RecycleAvatarItemAPI", api);
        Singleton<MC_ApiMng>.getInstance.request("RecycleAvatarItemAPI");
    }

    //最終結果 API終了後gamemaster読み込みによりSuccessケースへ
    public void ResultRecycle()
    {
        //処理を進めるか
        bool isUpdate = false;

        string Massage = string.Empty;
        // Dialog title for every message this method shows: the recycle text followed by the error
        // text.
        string Build = Singleton<MC_CommonText>.getInstance.Get("Costume_Recycle") + Singleton<MC_CommonText>.getInstance.Get("Error");
        bool isError = false;
        // The flag is named isError, but it is true for the codes that go on to show results: 0
        // goes straight to the result view, and 100 first shows a message window and then the
        // results. Every other code shows an error message window and unlocks taps again.
        switch (Singleton<MC_GameMaster>.getInstance.nAvatarErrCode)
        {
            //処理成功
            case 0:
                //リザルトを作成
                isError = true;
                break;
            //HP不足
            case 100:
                isError = true;
                isUpdate = true;
                Massage = Singleton<MC_CommonText>.getInstance.Get("Message_QuestClear_SystemLimitOver");
                break;
            //アバターのセットオン中
            case 608:
                Massage = Singleton<MC_CommonText>.getInstance.Get("CostumeErrCodeRecycleIsSetOn");
                break;
            //アバターがロック中
            case 609:
                Massage = Singleton<MC_CommonText>.getInstance.Get("CostumeErrCodeRecycleIsLock");
                break;
 
            default:
                // Codes without their own case show the generic failure text with the numeric code
                // appended.
                Massage = Singleton<MC_CommonText>.getInstance.Get("CostumeErrCodeRecycleNG") + " ErrorCode : " + Singleton<MC_GameMaster>.getInstance.nAvatarErrCode;
                break;
        }

        //エラーでなければ
        if (isError )
        {
            // For code 100 the message window comes first. Its click handler, onWindowClick under
            // the name "RecycleResult", closes it and then starts Success.
            if (isUpdate == true)
            {
                //処理ウィンドウ生成
                Dictionary<string, string> dicParam = new Dictionary<string, string>();
                dicParam.Add(MC_WindowMng.KEY_TITLE, Build);
                dicParam.Add(MC_WindowMng.KEY_MESSAGE, Massage);
                dicParam.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK"));
                Singleton<MC_WindowMng>.getInstance.addCommonPrefab(
                    MC_WindowMng.E_ADD_MODE.CHANGE
                    , "RecycleResult"
                    , dicParam
                    , MC_WindowMng.E_BTN_TYPE.ONE
                    , 0.0f
                    , onWindowClick
                    , onWindowClick
                    , onWindowClick
                    , onWindowClick);
            }
            else
            {//リサイクルリザルト
                // Builds the result rows from the avatar items, materials, amount rows and count
                // rows in local data.
                StartCoroutine(Success(
                    Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(),
                    Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_MATERIAL>(),
                    Singleton<MC_LocalData>.getInstance.loadData<INT_LIST>(),
                    Singleton<MC_LocalData>.getInstance.loadData<CNT_LIST>()));

            }
        }
        else
        {
            // On a failure code taps are unblocked, the ID snapshot is dropped and the list is
            // shown again. The selection itself stays as it was.
            isTapStatus = false;
            RecycleItemIds.Clear();
            GameObject itemListGObj;
            ItemListTable.TryGetValue(ITEMLIST_POSITION_CENTER, out itemListGObj);
            itemListGObj.SetActive(true);
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam.Add(MC_WindowMng.KEY_TITLE, Build);
            dicParam.Add(MC_WindowMng.KEY_MESSAGE, Massage);
            dicParam.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK"));
            Singleton<MC_WindowMng>.getInstance.addCommonPrefab(
                MC_WindowMng.E_ADD_MODE.CHANGE
                , "RecycleError"
                , dicParam
                , MC_WindowMng.E_BTN_TYPE.ONE
                , 0.0f
                , onWindowClick
                , onWindowClick
                , onWindowClick
                , onWindowClick);
        }

    }


    //最終表示
    private IEnumerator Success(List<L_USER_AVATAR_ITEM> uAvatarItem, List<L_USER_AVATAR_MATERIAL> uAvatarMaterial, List<INT_LIST> intList, List<CNT_LIST> cntList)
    {

        RecycleResultDialogClusterObj.SetActive(true);
        RecycleInsentiveClusterObj.SetActive(true);

        //親オブジェクト
        GameObject ResultObj = RecycleResultDialogClusterObj;
        //リザルトウインドウ
        GameObject RetObj = GameObject.Find("RecycleResultDialog").gameObject;
        //アイテム反映先接続オブジェクト
        GameObject Obj = GameObject.Find("GridForStoreTheResult").gameObject;

        Vector3 pos = RetObj.transform.localPosition;
        RetObj.transform.localPosition = new Vector3(10.0f, 10.0f, 0);

        // TotalCnt starts at -1, meaning no rows yet; the first row sets it to 1 and each later
        // row adds one. EndCnt counts completed row callbacks. For example, stone, two enabled
        // items and gold give rows 001 to 004 with both counts at 4.
        int TotalCnt = -1;
        int EndCnt = 0;
        SetResultView(ResultObj,()=> 
        {
            if (intList.Count > 0)
            {
                //ストーン
                if (intList[INT_LIST_STONE].KEY > 0)
                {
                    //存在しないオブジェクト作成
                    if (TotalCnt < 0)
                    {
                        TotalCnt = 1;
                    }
                    else
                    {
                        TotalCnt++;
                    }
                    // Each row is a clone of the template, parented under the result grid and
                    // named with the current TotalCnt.
                    GameObject instanceObject = InstantiateResultObject(Obj, TotalCnt);
                    //アセットが外侵入することは考え辛い
                    string assetPath = "uiparts";
                    string assetName = "_UI_Item_MikuCoin_L";
                    string Name = Singleton<MC_CommonText>.getInstance.Get("Stone");
                    int Cnt = intList[INT_LIST_STONE].KEY;
                    SetResultViewDetail(instanceObject, assetPath, assetName, Name, Cnt, true, string.Empty,()=> 
                    {
                        EndCnt++;
                    });
                }
            }

            if (uAvatarItem.Count > 0 && uAvatarItem.Count > 0)
            {

                foreach (L_USER_AVATAR_ITEM items in uAvatarItem)
                {

                    //使われない廃棄
                    if (items.ENABLE != 1)
                    {
                        continue;
                    }
                    //存在しないオブジェクト作成
                    if (TotalCnt < 0)
                    {
                        TotalCnt = 1;
                    }
                    else
                    {
                        TotalCnt++;
                    }
                    GameObject instanceObject = InstantiateResultObject(Obj, TotalCnt);
                    //アセットが外侵入することは考え辛い
                    string assetPath = items.ICON_ASSET_PATH;
                    string assetName = string.Empty;
                    if (items.RANK == items.MAX_RANK)
                    {
                        assetName = items.AVATAR_ITEM_ID.ToString() + "_Max_Icon";
                    }
                    else
                    {
                        assetName = items.AVATAR_ITEM_ID.ToString() + "_Icon";
                    }
                    string Name = items.ITEM_NAME;
                    // Each recycled avatar item is listed on its own row with a count of 1.
                    int Cnt = 1;
                    // Avatar rows add one to EndCnt in the callback, like every other row.

                    SetResultViewDetail(instanceObject, assetPath, assetName, Name, Cnt, false, "avatar",()=> 
                    {
                        EndCnt++;
                    });
                }

            }

            if (uAvatarMaterial.Count > 0)
            {

                List<int> MaterialIds = new List<int>();
                // Only ENABLE == 1 materials are collected. The list below gates whether any
                // row is drawn, and the loop draws only enabled materials.
                foreach (L_USER_AVATAR_MATERIAL items in uAvatarMaterial)
                {
                    //処理されるもの
                    if (items.ENABLE == 1)
                    {
                        MaterialIds.Add(items.MATERIAL_ID);
                    }
                }

                if (MaterialIds.Count > 0)
                {
                    foreach (L_USER_AVATAR_MATERIAL items in uAvatarMaterial)
                    {
                        if (items.ENABLE != 1)
                        {
                            continue;
                        }
                        //存在しないオブジェクト作成
                        if (TotalCnt < 0)
                        {
                            TotalCnt = 1;
                        }
                        else
                        {
                            TotalCnt++;
                        }
                        GameObject instanceObject = InstantiateResultObject(Obj, TotalCnt);
                        //アセットが外侵入することは考え辛い
                        string assetPath = items.ASSET_PATH;
                        string assetName = items.ASSET_NAME;
                        string Name = items.MATERIAL_NAME;
                        int Cnt = 0;
                        //リストのIDと対応する破棄成功数
                        foreach (CNT_LIST id in cntList)
                        {
                            if (id.ID == items.ID)
                            {
                                Cnt = id.CNT;
                            }
                        }
                        SetResultViewDetail(instanceObject, assetPath, assetName, Name, Cnt, false, string.Empty,()=> 
                        {
                            EndCnt++;
                        });
                    }

                }
            }
            if (intList.Count > 0)
            {
                //Yell
                if (intList[INT_LIST_YELL_POINT].KEY > 0)
                {
                    //存在しないオブジェクト作成
                    if (TotalCnt < 0)
                    {
                        TotalCnt = 1;
                    }
                    else
                    {
                        TotalCnt++;
                    }
                    GameObject instanceObject = InstantiateResultObject(Obj, TotalCnt);
                    //アセットが外侵入することは考え辛い
                    string assetPath = "UIParts";
                    string assetName = "_UI_Item_YellP_L";
                    string Name = Singleton<MC_CommonText>.getInstance.Get("YellP");
                    int Cnt = intList[INT_LIST_YELL_POINT].KEY;
                    SetResultViewDetail(instanceObject, assetPath, assetName, Name, Cnt, true, string.Empty,()=> 
                    {
                        EndCnt++;
                    });
                }
            }

            if (intList.Count > 0)
            {
                //ゴールド
                if (intList[INT_LIST_GOLD].KEY > 0)
                {
                    //存在しないオブジェクト作成
                    if (TotalCnt < 0)
                    {
                        TotalCnt = 1;
                    }
                    else
                    {
                        TotalCnt++;
                    }
                    GameObject instanceObject = InstantiateResultObject(Obj, TotalCnt);
                    //アセットが外侵入することは考え辛い
                    string assetPath = "uiparts";
                    string assetName = "_UI_Item_GP_L";
                    string Name = Singleton<MC_CommonText>.getInstance.Get("Gold");
                    int Cnt = intList[INT_LIST_GOLD].KEY;
                    SetResultViewDetail(instanceObject, assetPath, assetName, Name, Cnt, true, "GP",()=> 
                    {
                        EndCnt++;
                    });
                }
            }
            
        });

        // Hides the template once all clones exist, so only the clones show in the grid.
        RecycleInsentiveClusterObj.SetActive(false);

        yield return new WaitForSeconds(0.2f);
       
        // When there is data, waits frame by frame until each row's callback has counted. Then it
        // hides the confirm cluster and returns the result dialog to its saved position.
        if (intList.Count > 0 || cntList.Count > 0)
        {
            while (TotalCnt != EndCnt)
            {
                yield return 0;
            }
            RecycleConfirmDialogClusterObj.SetActive(false);
            RetObj.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Clones the row template under GridForStoreTheResult with a three-digit suffix, so row 7
    /// becomes "RecycleInsentiveCluster007". The name is recorded in ResultItemNames so that Reload
    /// can find and destroy the clone.
    /// </summary>
    private GameObject InstantiateResultObject(GameObject parent, int ResultCnt)
    {
        GameObject obj = GameObject.Find("GridForStoreTheResult");
        GameObject instanceObject = null;

        instanceObject = Instantiate(RecycleInsentiveClusterObj) as GameObject;
        instanceObject.transform.parent = obj.transform;
        instanceObject.transform.localScale = Vector3.one;
        instanceObject.name = "RecycleInsentiveCluster" + ResultCnt.ToString("D3");
        ResultItemNames.Add(instanceObject.name);
        
        return instanceObject;
    }

    //リザルト画像サブ
    private IEnumerator SetSuccessItemVIew(string assetPath, string assetName, string Name, int itemCnt)
    {
        yield return null;
    }

    /// <summary>
    /// Clears the selection, finalizes the current list and starts a reload flagged through
    /// isReloadInit. It then yields until the base class reports isInitEnd.
    /// </summary>
    public IEnumerator InitReload()
    {
        OnRecycleResetButton();


        StartCoroutine(ItemListFinalize());

        isReloadInit = true; 
        StartCoroutine(InitLoad());

        //コールバック不整合の防止
        while (!isInitEnd)
        {
            yield return 0;
        }
    }

    /// <summary>
    /// Resets to page 1 and starts the reload. It destroys every result row recorded by name, then
    /// hides both dialogs and shows the item list again.
    /// </summary>
    public void Reload()
    {
        nowPage = 1;
        StartCoroutine(InitReload());

        foreach (string items in ResultItemNames)
        {
            // Each row is looked up by its recorded name under the result grid; the list of names
            // is cleared after the loop.
            Destroy(GridForStoreTheResultObj.transform.FindChild(items).gameObject);
        }

        ResultItemNames.Clear();
        RecycleResultDialogClusterObj.SetActive(false);
        RecycleConfirmDialogClusterObj.SetActive(false);
        GameObject itemListGObj;
        ItemListTable.TryGetValue(ITEMLIST_POSITION_CENTER, out itemListGObj);
        itemListGObj.SetActive(true);
    }

    public void ViewOptionButton()
	{
        string labelText = getOptionButtomLabel();
	}

    //ページめくり防止1
    public void ResetTecycleItems(int itemId, GameObject Obj)
    {
        if (RecycleItems != null && RecycleItems.Count > 0)
        {

            // Keys are copied into an array first because the loop removes and re-adds entries.
            int[] TmpKey = new int[RecycleItems.Count];
            RecycleItems.Keys.CopyTo(TmpKey, 0);
            for (int i = 0; i < RecycleItems.Count; i++)
            {
                //一致見つけ次第退避して削除
                if (TmpKey[i] == itemId)
                {
                    RecycleItems.Remove(TmpKey[i]);
                    RecycleItems.Add(TmpKey[i], Obj);
                    SetSelecNoSprite(itemId, Obj, i + 1);
                }
            }
        }
    }


    //-----------------------------------------------------------------------------------------
    // ウインドウ制御
    //-----------------------------------------------------------------------------------------
    public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        // Windows are told apart by the names given to addCommonPrefab in ResultRecycle.
        // "RecycleResult" closes and shows the result rows; "RecycleError" only closes.
        switch (go.name)
        {
            case "RecycleResult":
                //アイテムリストを読み込み
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                StartCoroutine(Success(
                    Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(),
                    Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_MATERIAL>(),
                    Singleton<MC_LocalData>.getInstance.loadData<INT_LIST>(),
                    Singleton<MC_LocalData>.getInstance.loadData<CNT_LIST>()));

                break;
            case "RecycleError":
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                break;
        }
    }
    //-----------------------------------------------------------------------------------------
    // Http通過先
    //-----------------------------------------------------------------------------------------

    private void _onRecycleAvatarItemAPI(bool bConnect)
    {
        if (!bConnect)
        {
            return;
        }
        M_ASSET_BUNDLE_LIST_2 mAsset = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2["material"];
        GetAssetBundleAPI api = new GetAssetBundleAPI(mAsset, new MC_ApiBase.OnAssetSuccess(_onGetAssetBundleMaterial));
        Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_Material", api);
        Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_Material");
    }

    /// <summary>
    /// Last step of the doReload chain: refreshes the portal's user status, then reloads this
    /// screen.
    /// </summary>
    private void _onGetUserTableAPI(bool bConnect)
    {
        if (!bConnect)
        {
            return;
        }
        //ポータルのユーザーステータスを更新
        cHome.UpdateUserStatus();

        Reload();
    }

    /// <summary>
    /// The loaded bundle is not read here; its arrival only triggers ResultRecycle.
    /// </summary>
    private void _onGetAssetBundleMaterial(string sKey, AssetBundle assetBundle)
    {
        //最終リザルト
        ResultRecycle();
    }

    //処理途中リロード
    public void doReload()
    {
        //アバターアイテム一覧を取り直し
        GetUserAvatarItemAPI api = new GetUserAvatarItemAPI(new MC_ApiBase.OnSuccess(_onGetUserAvatarItemAPI));
        Singleton<MC_ApiMng>.getInstance.createApi("GetUserAvatarItemAPI", api);
        Singleton<MC_ApiMng>.getInstance.request("GetUserAvatarItemAPI");
    }

    /// <summary>
    /// Second step of the chain: requests the avatar material list once the avatar items have
    /// arrived.
    /// </summary>
    private void _onGetUserAvatarItemAPI(bool bConnect)
    {

        if (!bConnect)
        {
            return;
        }
        //アバター素材一覧を取得
        GetUserAvatarMaterialAPI api = new GetUserAvatarMaterialAPI(new MC_ApiBase.OnSuccess(_onGetUserAvatarMaterialAPI));
        Singleton<MC_ApiMng>.getInstance.createApi("GetUserAvatarMaterialAPI", api);
        Singleton<MC_ApiMng>.getInstance.request("GetUserAvatarMaterialAPI");

    }

    /// <summary>
    /// Third step: requests the user status table. Its callback, _onGetUserTableAPI, refreshes the
    /// portal and reloads this screen.
    /// </summary>
    private void _onGetUserAvatarMaterialAPI(bool bConnect)
    {

        if (!bConnect)
        {
            return;
        }
        //ユーザーステータスを取得
        GetUserTableAPI api = new GetUserTableAPI("U_STATUS", new MC_ApiBase.OnSuccess(_onGetUserTableAPI));
        Singleton<MC_ApiMng>.getInstance.createApi("GetUserTableAPI", api);
        Singleton<MC_ApiMng>.getInstance.request("GetUserTableAPI");
    }
}
