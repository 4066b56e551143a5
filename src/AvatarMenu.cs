/*
 * Costume menu page. On Start it hooks itself to the footer, gives the navigation bar sprites from
 * the uiparts asset bundle, registers and hides every MC_DrawStyle part under the keyName root,
 * and fills the button labels. Update then moves the page through the phase inherited from
 * PageBase. Each menu button plays the button sound, opens a costume screen (a prefab placed under
 * UI_Canvas, or a Home page change), sets the phase to ACT_OUT and turns the footer popup on. A
 * shared isClick flag lets only one of the guarded buttons act.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarMenu : PageBase
{

    /// <summary>
    /// Taken from the parent chain in Start, so this page must sit under the Home object; every
    /// button handler uses it for the sound, and back and expand also use it for page changes.
    /// </summary>
    Home			cHome;		//!< ホームシーンクラス

    /// <summary>
    /// Looked up by the scene name Footer in Start.
    /// </summary>
    Footer cFooter;

    /// <summary>
    /// Double-tap latch for every menu button except Back: it is set on the first accepted tap and
    /// cleared nowhere in this class, so only one of those buttons can act for the life of this
    /// page.
    /// </summary>
    bool isClick;

    // Use this for initialization
    void Start()
    {
        isClick = false;

        cHome = this.GetComponentInParent<Home>();

        cFooter = GameObject.Find("Footer").GetComponent<Footer>();
        // Plain assignment, not +=, so a handler set by an earlier page is dropped and footer taps
        // now reach this page only.
        cFooter.onEndTap = OnEndTap;

        GameObject objNavigationBar = this.gameObject.transform.FindChild("NavigationBar").gameObject;
        // All three sprites come from this one bundle. The null checks below mean a sprite missing
        // from it leaves the image already on that object in place.
        AssetBundle assetBundle = AssetBundleMng.getInstance.getAssetBundle("uiparts");
        // ナビゲーションバーの画像の変更
        Sprite spriteNavigationBar = assetBundle.LoadAsset<Sprite>(
            string.Format("{0}.png",
                              "_UI_Title_Background"));
        if (null != spriteNavigationBar)
        {
            objNavigationBar.GetComponent<Image>().sprite = spriteNavigationBar;
        }

        // バックボタンの画像の変更
        GameObject objBackButton = objNavigationBar.transform.FindChild("BackButton").gameObject;
        spriteNavigationBar = assetBundle.LoadAsset<Sprite>(
            string.Format("{0}.png",
                              "_UI_Title_Button_Back"));
        if (null != spriteNavigationBar)
        {
            objBackButton.GetComponent<Image>().sprite = spriteNavigationBar;
        }

        // オプションボタンの画像の変更
        GameObject objOptionButton = objNavigationBar.transform.FindChild("OptionButton").gameObject;
        spriteNavigationBar = assetBundle.LoadAsset<Sprite>(
            string.Format("{0}.png",
                              "_UI_Title_Button"));
        if (null != spriteNavigationBar)
        {
            objOptionButton.GetComponent<Image>().sprite = spriteNavigationBar;
        }

        Text objTextTitle = objNavigationBar.transform.FindChild("Text").gameObject.GetComponent<Text>();
        objTextTitle.text = MC_CommonText.getInstance.Get("Title_CostumeMenu");

        // パーツ非表示
        MC_Master.actAllGameObject(
            GameObject.Find(keyName),
            (GameObject go) =>
            {
                // Objects without MC_DrawStyle are skipped, so they stay active and are not
                // registered with addParts.
                if (!go.GetComponent<MC_DrawStyle>())
                {
                    return;
                }
                addParts(go);
                go.SetActive(false);
            },
            true);

        // Runs after the hide pass. setLabelText uses GameObject.Find, which returns only active
        // objects, so a label that is inactive here, on its own or through a parent, keeps its
        // scene text.
        SetMenu();
    }
    void OnDestroy()
    {
    }

    //-----------------------------------------------.
    // 更新											.
    //-----------------------------------------------.
    void Update()
    {
        // Only ACT_IN, ACT_OUT and HIDE do work each frame. DRAW and any value not listed, such as
        // NONE, do nothing.
        switch (ePhase)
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
                // This check repeats every frame until the part animations report completion, and
                // only then does the phase drop to NONE.
                if (isPartsAnimComplete())
                {
                    ePhase = E_PHASE.NONE;
                }
                break;
        }
    }

    /// <summary>
    /// Any footer tap starts this page's exit, whichever menu name the footer passes.
    /// </summary>
    private void OnEndTap(string menuname)
    {
        //遷移時の演出終了
        ePhase = E_PHASE.ACT_OUT;
    }


    //-----------------------------------------------.
    // バックボタンクリック.
    //-----------------------------------------------.
    public void OnBackButtonClick()
    {

        // Back has no isClick check, so it still works after another button has latched the flag.
        cHome.GetComponent<Home>().playSe_Button(true);

        cHome.changePage(Home.E_PAGE.MY_PAGE);

        ePhase = E_PHASE.ACT_OUT;
    }

    void SetMenu()
    {
        // アバター着せ替え
        setLabelText("Change_Button", MC_CommonText.getInstance.Get("Costume_Change"));
        
        // アバター着せ替え
        setLabelText("Chara_Button", MC_CommonText.getInstance.Get("Costume_CharacterChange"));

        // アバター合成
        setLabelText("Rank_Button", MC_CommonText.getInstance.Get("Costume_Enhance"));

        // アバター図鑑
        setLabelText("Book_Button", MC_CommonText.getInstance.Get("Costume_Book"));

        // アバター分解
        setLabelText("Recycle_Button", MC_CommonText.getInstance.Get("Costume_Recycle"));

        // アバター一覧
        setLabelText("Box_Button", MC_CommonText.getInstance.Get("Costume_Box"));

        // アバター素材一覧
        setLabelText("Material_Button", MC_CommonText.getInstance.Get("Costume_MaterialBox"));
        
        // アバターBOX拡張
        setLabelText("Expand_Button", MC_CommonText.getInstance.Get("Title_CostumeBoxExpand"));

    }

    /// <summary>
    /// Searches the whole scene by name, not just this page. If the object or its Text component is
    /// absent, the label is skipped without error. If two active objects share the name, only the
    /// one Find returns is updated.
    /// </summary>
    void setLabelText(string name, string text)
    {
        GameObject obj = GameObject.Find(name);
        if (obj != null)
        {
            Text objText = obj.GetComponent<Text>();
            if (objText != null)
            {
                objText.text = text;
            }
        }
    }

    public void OnAvatarChangeButtonClick()
    {
        if (isClick)
            return;

        cHome.GetComponent<Home>().playSe_Button(true);

        isClick = true;

        GameObject obj = (GameObject)Instantiate(Resources.Load("Graphics/Avatar/Prefab/AvatarChange"));
        obj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
        // SetParent keeps world scale by default, so the local scale is reset to one afterwards to
        // match the canvas.
        obj.transform.localScale = Vector3.one;

        // Renaming drops the (Clone) suffix that Instantiate adds, so the screen can be found by
        // this exact name.
        obj.name = "AvatarChange";
        
        ePhase = E_PHASE.ACT_OUT;

        // The navigation key differs per screen. Character change, book, box and material call no
        // drawNavigation at all.
        MC_Navigation.getInstance.drawNavigation("CostumeChange");

        cFooter.setActivePopUp(true);
    }

    // アバターキャラチェンジボタンクリック
    public void OnCharacterChangeButtonClick()
    {
        if (isClick)
            return;

        cHome.GetComponent<Home>().playSe_Button(true);

        isClick = true;

        var obj = (GameObject)Instantiate(Resources.Load("Graphics/Avatar/Prefab/AvatarCharacterChange"));
        obj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
        obj.transform.localScale = Vector3.one;

        obj.name = "AvatarCharacterChange";

        ePhase = E_PHASE.ACT_OUT;

        cFooter.setActivePopUp(true);

    }

    // ランクアップボタンクリック
    public void OnRankUpButtonClick()
    {

        // 二度押し防止
        if (isClick)
            return;

        cHome.GetComponent<Home>().playSe_Button(true);

        isClick = true;

        // Rank up and the box list share the AvatarBox prefab. Only sSceneName and the object name
        // tell them apart: AvatarRankUp with the name AvatarEnhance here, against AvatarBox with
        // the name AvatarBox in OnBoxButtonClick.
        var obj = (GameObject)Instantiate(Resources.Load("Graphics/Avatar/Prefab/AvatarBox"));
        obj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
        obj.transform.localScale = Vector3.one;

        // リストシーンの障害値
        obj.GetComponent<AvatarItemList>().sSceneName = SceneNames.AvatarRankUp;

        obj.name = "AvatarEnhance";

        ePhase = E_PHASE.ACT_OUT;

        MC_Navigation.getInstance.drawNavigation("CostumeEnhance");

        cFooter.setActivePopUp(true);
    }


    // アバター図鑑クリック
    public void OnBookButtonClick()
    {
        // 二度押し防止
        if (isClick)
            return;

        cHome.GetComponent<Home>().playSe_Button(true);

        isClick = true;

        var obj = (GameObject)Instantiate(Resources.Load("Graphics/Avatar/Prefab/AvatarBook"));
        obj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
        obj.transform.localScale = Vector3.one;

        // リストシーンの障害値
        obj.GetComponent<AvatarItemList>().sSceneName = SceneNames.AvatarBook;

        obj.name = "AvatarBook";

        ePhase = E_PHASE.ACT_OUT;

        cFooter.setActivePopUp(true);
    }

    // アバター分解クリック
    public void OnRecycleButtonClick()
    {
        // 二度押し防止
        if (isClick)
            return;

        cHome.GetComponent<Home>().playSe_Button(true);

        isClick = true;

        GameObject obj = (GameObject)Instantiate(Resources.Load("Graphics/Avatar/Prefab/AvatarRecycle"));
        obj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
        obj.transform.localScale = Vector3.one;

        // リストシーンの障害値
        obj.GetComponent<AvatarItemList>().sSceneName = SceneNames.AvatarRecycle;

        obj.name = "AvatarRecycle";

        ePhase = E_PHASE.ACT_OUT;

        MC_Navigation.getInstance.drawNavigation("CostumeRecycle");

        cFooter.setActivePopUp(true);
    }

    // アバター一覧ボタンクリック
    public void OnBoxButtonClick()
    {
        // 二度押し防止
        if (isClick)
            return;

        cHome.GetComponent<Home>().playSe_Button(true);

        isClick = true;

        GameObject obj = (GameObject)Instantiate(Resources.Load("Graphics/Avatar/Prefab/AvatarBox"));
        obj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
        obj.transform.localScale = Vector3.one;

        // リストシーンの障害値
        obj.GetComponent<AvatarItemList>().sSceneName = SceneNames.AvatarBox;

        obj.name = "AvatarBox";

        ePhase = E_PHASE.ACT_OUT;

        cFooter.setActivePopUp(true);
    }


    // 素材一覧クリック
    public void OnMaterialButtonClick()
    {
        // 二度押し防止
        if (isClick)
            return;

        cHome.GetComponent<Home>().playSe_Button(true);

        isClick = true;

        GameObject obj = (GameObject)Instantiate(Resources.Load("Graphics/Avatar/Prefab/AvatarMaterialBox"));
        obj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
        obj.transform.localScale = Vector3.one;

        obj.name = "AvatarMaterialBox";

        ePhase = E_PHASE.ACT_OUT;

        cFooter.setActivePopUp(true);
    }

    // アバター拡張クリック
    public void OnAvatarBoxExpandButtonClick()
    {
        // 二度押し防止
        if (isClick)
            return;

        cHome.GetComponent<Home>().playSe_Button(true);

        isClick = true;

        // Opens the expansion as a Home page instead of instantiating a prefab, but still starts
        // this page's exit and turns the footer popup on.
        cHome.changePage(Home.E_PAGE.AVATAR_BOX_EXPAND);

        ePhase = E_PHASE.ACT_OUT;

        cFooter.setActivePopUp(true);
    }


    //==========================================================.
    //クリックイベント処理.
    //==========================================================.
    public void onClick(GameObject go)
    {
        if (ePhase != E_PHASE.DRAW)
        {
            return;
        }
    }

    void _onGetMasterAvatarItemAPI(bool bConnect)
    {
        if (bConnect != true)
            return;
    }
}
