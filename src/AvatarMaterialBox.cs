/*
 * Drives a screen that lists the user's avatar materials as a grid of twenty thumbnail buttons
 * under five labels, with a popup detail window. Start skins the navigation bar and makes sure the
 * "material" asset bundle is loaded, requesting it through an API when absent, and only then calls
 * Init. Init hides the detail window and starts InitLoad, which reads the user id, fills the label
 * texts and calls InitLoadView to assign sprites and counts. Clicking a button opens the detail
 * window with a scale tween, and OK refreshes the buttons and tweens it closed. The footer end tap
 * and the back button destroy the object, and OnDestroy re-enables Home's menu button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 아바타 마테리얼 박스.
/// </summary>
public class AvatarMaterialBox : MonoBehaviour {

    /// <summary>
    /// Passed as the isAppear argument of objPopUpEffect, so calls read as appear or disappear
    /// instead of a bare true or false.
    /// </summary>
    private const bool appear    = true;
    private const bool disappear = false;

    //홈.
    private Home cHome;

    //푸터
    private Footer cFooter;

    //초기화가 끝났는지의 여부
    public bool isInitEnd = false;

    //세션에 보관되어 있는 유저ID
    private int userId = 0;

    //아바타 재료.
    private MC_AvatarMaterial _costumeMaterial;    

    //뒤로갈 수 있는지 여부
    private bool isBackButton  = false;

    //창들. 다소 차이가 있으므로, 어떤 다른 새로운 아이템가이드
    //이미지 창은 인스턴스화가 아니라, 그 때마다 활성-비활성화한다.

    //마테리얼 상세정보 창
    GameObject MaterialDetailWindow;

    //마테리얼이 담겨있는 테이블
    GameObject MaerialLabelTableObj;

    //로딩이 끝났는지 여부
    public bool AllPictLoadDone = false;

    //삭제중인지 여부
    bool isDestroy;

	//창을 초기화.
	private void Start () {

        isDestroy = false;

        // Paired with hide(false) at the end of InitLoadView, so whatever draw shows stays up
        // until the material view has been filled in.
        Singleton<MC_IconConnect>.getInstance.draw();

        //홈.
        cHome = GetComponentInParent<Home>();

        //푸터.
        cFooter = GameObject.Find("Footer").GetComponent<Footer>();
        // Replaces the footer's end-tap handler with this box's, so the footer's end tap destroys
        // this object through OnEndTap.
        cFooter.onEndTap = this.OnEndTap;

        // FindChild returns null when no child has that name, so a renamed NavigationBar makes the
        // .gameObject access throw here.
        GameObject NavBar = gameObject.transform.FindChild("NavigationBar").gameObject;

        //타이틀 배경을 설정한다.
        AssetBundle uipartsBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
        // The null check keeps the prefab's existing sprite when the bundle has no such asset; the
        // two loads below follow the same rule.
        Sprite sprite = uipartsBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
        if (sprite != null) NavBar.GetComponent<Image>().sprite = sprite;

        //타이틀 표시의 뒤로가기 버튼을 설정한다.
        GameObject BackBtn = NavBar.transform.FindChild("BackButton").gameObject;
        sprite = uipartsBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));
        if (sprite != null) BackBtn.GetComponent<Image>().sprite = sprite;

        //타이틀 표시의 메뉴 버튼을 설정한다.
        GameObject MenuBtn = NavBar.transform.FindChild("OptionButton").gameObject;
        sprite = uipartsBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button"));
        if (sprite != null) MenuBtn.GetComponent<Image>().sprite = sprite;

        // Init runs either right here or from the download callback, so everything Init and
        // InitLoadView do can assume the material bundle is available.
        GetAssetBundleMaterial();
    }

    /// <summary>
    /// Removes only a direct child named MaterialDetailWindow, if one exists; Destroy(objct)
    /// resolves to the static UnityEngine.Object.Destroy, not back to this method.
    /// </summary>
    public void Destroy()
    {
        Transform objctTransform = this.gameObject.transform.FindChild("MaterialDetailWindow");
        GameObject objct = objctTransform != null ? objctTransform.gameObject : null;
        if(objct != null)
        {
            Destroy(objct);
            objct = null;
        }

    }
        
    //파괴되었을 때.
    void OnDestroy() {
        // Set first so a footer end tap arriving afterwards is ignored by OnEndTap instead of
        // destroying the object again.
        isDestroy = true;
        // Runs on every way this box is destroyed, whether by the back button, the footer tap or a
        // parent, so the Home menu button is always restored.
        cHome.setEnableMenuBtn(true);
    }

    public void Init()
    {
        // Requires an MC_AvatarMaterial on the same GameObject; every record and button lookup
        // below goes through it.
        _costumeMaterial = GetComponent<MC_AvatarMaterial>();
        
        // GameObject.Find matches by exact name among active objects, so the scene object must
        // keep the spelling MaerialLabelTable.
        MaerialLabelTableObj = GameObject.Find("MaerialLabelTable");

        //초기화가 끝나기까지 보이지 않게 함.

        MaterialDetailWindow = GameObject.Find("MaterialDetailWindow");
        // Found before being deactivated because GameObject.Find cannot find an inactive object;
        // the field keeps the reference for later SetActive calls.
        MaterialDetailWindow.SetActive(false);

        //유저 어바타의 아이템 보유수
        List<L_USER_AVATAR_MATERIAL> MaterialRecords = _costumeMaterial.GetYourAvatarMaterials(userId);

        //뒤로갈 수 있게 함.
        isBackButton = false;

        // The rest of initialisation is deferred to a coroutine so it can start after a short
        // wait.
        StartCoroutine(InitLoad());
    }

    //코루틴 데이터 빌드 대기처리용
    private IEnumerator InitLoad() {
        // Waits 0.2 seconds of scaled time before reading local data, giving the data build time
        // to finish.
        yield return new WaitForSeconds(0.2f);

        //초기화중으로 함.
        isInitEnd = false;

        //세션에서 데이터를 로드
        U_STATUS userStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
        // Must be set before InitLoadView and OnClickOkButton, which both query the user's
        // materials with this id.
        userId = userStatus.USER_ID;

        //근본적으로 하드-코딩 : 텍스트의 출력.

        ShowTheText();

        //근본적으로 하드-코딩 : 외관적 데이터 반영
        InitLoadView();

        // InitLoadView runs synchronously and sets AllPictLoadDone before returning, so this loop
        // normally exits on its first check.
        while (!AllPictLoadDone)
        {
            // Yielding 0 resumes the coroutine on the next frame.
            yield return 0;
        }

        yield break;
    }

    //근본적으로 하드-코딩 -> 외관적 데이터 반영
    public void InitLoadView()
    {
        //Bool값 초기화
        AllPictLoadDone = false;

        AssetBundle uipartsBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");        
        Sprite sprite = null;
                
        //Assets/Bundle_Resource/Uiparts/Costume_Material_Frame.png
        sprite = uipartsBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Material_Frame"));        
        // The five label frames share the same frame sprite; the texts inside them are set by
        // ShowTheText.
        MaerialLabelTableObj.transform.FindChild("MaterialLabelFrame01Scissors").GetComponent<Image>().sprite = sprite;
        MaerialLabelTableObj.transform.FindChild("MaterialLabelFrame02Strings").GetComponent<Image>().sprite = sprite;
        MaerialLabelTableObj.transform.FindChild("MaterialLabelFrame03MagicGems").GetComponent<Image>().sprite = sprite;
        MaerialLabelTableObj.transform.FindChild("MaterialLabelFrame04ShiningGems").GetComponent<Image>().sprite = sprite;
        MaerialLabelTableObj.transform.FindChild("MaterialLabelFrame05Souls").GetComponent<Image>().sprite = sprite;

        MaerialLabelTableObj.transform.FindChild("MaterialLabelFrame01Scissors").GetComponent<Image>().color = new Color(255f, 255f, 255f, 255f);
        MaerialLabelTableObj.transform.FindChild("MaterialLabelFrame02Strings").GetComponent<Image>().color = new Color(255f, 255f, 255f, 255f);
        MaerialLabelTableObj.transform.FindChild("MaterialLabelFrame03MagicGems").GetComponent<Image>().color = new Color(255f, 255f, 255f, 255f);
        MaerialLabelTableObj.transform.FindChild("MaterialLabelFrame04ShiningGems").GetComponent<Image>().color = new Color(255f, 255f, 255f, 255f);
        MaerialLabelTableObj.transform.FindChild("MaterialLabelFrame05Souls").GetComponent<Image>().color = new Color(255f, 255f, 255f, 255f);


        //20개의 Image에 스프라이트를 씌움
        GameObject MaterialThumbnailTableObj = gameObject.transform.FindChild("MaterialThumnailTable").gameObject;
        AssetBundle materialBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("material");
                        
        //Assets/Material_Resource/Icon_Material_04_1.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_04_1"));
        // Row digit 1 to 4 of a button name takes icon set 04, 03, 02, 01, and column digit 0 to 4
        // takes icon suffix 1 to 5; for example MaterialButton23ShiningGem gets
        // Icon_Material_03_4. Unlike Start, there is no null check, so a missing asset clears the
        // button's sprite.
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton10Scissors").GetComponent<Image>().sprite = sprite;
        //Assets/Material_Resource/Icon_Material_04_2.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_04_2"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton11String").GetComponent<Image>().sprite = sprite;        
        //Assets/Material_Resource/Icon_Material_04_3.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_04_3"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton12MagicGem").GetComponent<Image>().sprite = sprite;
        //Assets/Material_Resource/Icon_Material_04_4.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_04_4"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton13ShiningGem").GetComponent<Image>().sprite = sprite;        
        //Assets/Material_Resource/Icon_Material_04_5.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_04_5"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton14Soul").GetComponent<Image>().sprite = sprite;

        //Assets/Material_Resource/Icon_Material_03_1.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_03_1"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton20Scissors").GetComponent<Image>().sprite = sprite;
        //Assets/Material_Resource/Icon_Material_02_1.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_02_1"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton30Scissors").GetComponent<Image>().sprite = sprite;

        //Assets/Material_Resource/Icon_Material_03_2.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_03_2"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton21String").GetComponent<Image>().sprite = sprite;        
        //Assets/Material_Resource/Icon_Material_03_3.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_03_3"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton22MagicGem").GetComponent<Image>().sprite = sprite;
        //Assets/Material_Resource/Icon_Material_03_4.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_03_4"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton23ShiningGem").GetComponent<Image>().sprite = sprite;
        //Assets/Material_Resource/Icon_Material_03_5.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_03_5"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton24Soul").GetComponent<Image>().sprite = sprite;

        //Assets/Material_Resource/Icon_Material_02_2.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_02_2"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton31String").GetComponent<Image>().sprite = sprite;
        //Assets/Material_Resource/Icon_Material_02_3.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_02_3"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton32MagicGem").GetComponent<Image>().sprite = sprite;
        //Assets/Material_Resource/Icon_Material_02_4.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_02_4"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton33ShiningGem").GetComponent<Image>().sprite = sprite;
        //Assets/Material_Resource/Icon_Material_02_5.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_02_5"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton34Soul").GetComponent<Image>().sprite = sprite;

        //Assets/Material_Resource/Icon_Material_01_1.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_01_1"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton40Scissors").GetComponent<Image>().sprite = sprite;
        //Assets/Material_Resource/Icon_Material_01_2.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_01_2"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton41String").GetComponent<Image>().sprite = sprite;
        //Assets/Material_Resource/Icon_Material_01_3.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_01_3"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton42MagicGem").GetComponent<Image>().sprite = sprite;
        //Assets/Material_Resource/Icon_Material_01_4.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_01_4"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton43ShiningGem").GetComponent<Image>().sprite = sprite;
        //Assets/Material_Resource/Icon_Material_01_5.png
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Material_01_5"));
        MaterialThumbnailTableObj.transform.FindChild("MaterialButton44Soul").GetComponent<Image>().sprite = sprite;

        // The same button list drives both passes below, so every button starts disabled, greyed
        // out and at 0 before any records are applied.
        List<GameObject> MaterialButtonObjList = _costumeMaterial.GetMaterialButtonObjList();

        //마테리얼 버튼의 회색 처리
        MakeMaterialThumbnailGrayout(MaterialButtonObjList);

        //마테리얼 개수 글자를 0으로 만든다.
        MakeMaterialQuantityZero(MaterialButtonObjList);

        //유저 어바타의 아이템 보유수
        List<L_USER_AVATAR_MATERIAL> MaterialRecords = _costumeMaterial.GetYourAvatarMaterials(userId);
        // Only materials that have a record are updated; buttons with no record keep the 0 count
        // and grey state set just above.
        foreach (L_USER_AVATAR_MATERIAL MaterialRecord in MaterialRecords)
        {
            // Returns the GameObject name of the button that belongs to this record, which
            // ShowMaterailsQuantity then looks up.
            string MaterialButtonName = _costumeMaterial.SetMaterialButtonsName(MaterialRecord);
            ShowMaterailsQuantity(MaterialRecord, MaterialButtonName);
        }

        // Releases the wait loop in InitLoad.
        AllPictLoadDone = true;

        //초기화가 끝남.
        isInitEnd = true;

        Singleton<MC_IconConnect>.getInstance.hide(false);
    }

    //푸터에서 뒤로가기 버튼을 눌렀을 경우
    private void OnEndTap(string menuname) {
        // Skips the destroy once OnDestroy has already run for this object.
        if(isDestroy) {
            return;
        }

        GameObject.Destroy(gameObject);
    }

    public void OnClickMaterialButton(GameObject obj) {

        // Disables every button, including those with a positive count, so nothing else can be
        // clicked while the detail window is open; OnClickOkButton turns them back on.
        List<GameObject> MaterialButtonObjList = _costumeMaterial.GetMaterialButtonObjList();
        MakeMaterialThumbnailGrayout(MaterialButtonObjList);

        // The record is looked up from the clicked button's GameObject name, so button names must
        // match what MC_AvatarMaterial expects.
        L_USER_AVATAR_MATERIAL MaterialRecord = _costumeMaterial.RetAvatarMaterialRecordByObjName(obj.name);
        ShowMaterialDetailWindow(MaterialRecord);
    }

    public void OnClickOkButton()
    {
        //비동기 처리에 대비하여 다시 한 번 세로운 재료가 표시된 마테리얼 버튼들을 갱신.
        //유저 어바타의 아이템 보유수
        List<L_USER_AVATAR_MATERIAL> MaterialRecords = _costumeMaterial.GetYourAvatarMaterials(userId);
        // Re-runs the enable pass that OnClickMaterialButton undid; without it every button would
        // stay grey after the detail window closes. It does not zero counts first, so it only
        // raises or updates buttons that have records.
        foreach (L_USER_AVATAR_MATERIAL MaterialRecord in MaterialRecords)
        {
            string MaterialButtonName = _costumeMaterial.SetMaterialButtonsName(MaterialRecord);
            ShowMaterailsQuantity(MaterialRecord, MaterialButtonName);
        }

        // The window is deactivated only after its close tween ends, 0.2 seconds later.
        CloseWindow();
    }

    //뒤로가기 버튼
    public void OnBackButtonClick() {

        //아직 뒤로가지 않았다면,
        if (!isBackButton) {

            // Set before changing page so a second tap in the same frame, before the deferred
            // Destroy takes effect, does not change page twice.
            isBackButton = true;
            cHome.changePage(Home.E_PAGE.AVATAR_MENU);            
            Destroy(this.gameObject);
        }
    }

    //근본적으로 하드-코딩 -> 텍스트를 로드하여 출력
    public void ShowTheText()
    {
        // Each label text is fetched by key from MC_CommonText and written into the MaterialText
        // child of its frame.
        MaerialLabelTableObj.transform.FindChild("MaterialLabelFrame01Scissors").transform.FindChild("MaterialText").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("CostumeMaterialBox_Scissors");
        MaerialLabelTableObj.transform.FindChild("MaterialLabelFrame02Strings").transform.FindChild("MaterialText").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("CostumeMaterialBox_String");
        MaerialLabelTableObj.transform.FindChild("MaterialLabelFrame03MagicGems").transform.FindChild("MaterialText").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("CostumeMaterialBox_MagicGem");
        MaerialLabelTableObj.transform.FindChild("MaterialLabelFrame04ShiningGems").transform.FindChild("MaterialText").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("CostumeMaterialBox_ShiningGem");
        MaerialLabelTableObj.transform.FindChild("MaterialLabelFrame05Souls").transform.FindChild("MaterialText").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("CostumeMaterialBox_Soul");
    }

    public void MakeMaterialThumbnailGrayout(List<GameObject> MaterialButtonObjList)
    {
        foreach (GameObject MaterialButtonObj in MaterialButtonObjList)
        {
            MaterialButtonObj.GetComponent<Button>().interactable = false;
            // Half-grey tint with full alpha; ShowMaterailsQuantity restores pure white for
            // materials the user owns.
            MaterialButtonObj.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
    }

    public void MakeMaterialQuantityZero(List<GameObject> MaterialButtonObjList)
    {
        foreach (GameObject MaterialButtonObj in MaterialButtonObjList)
        {
            // Every button is expected to have a MaterialQuantityText child, or the lookup throws.
            MaterialButtonObj.transform.FindChild("MaterialQuantityText").GetComponent<Text>().text = "0";
        }
    }
    public void ShowMaterailsQuantity(L_USER_AVATAR_MATERIAL avatarMaterial, string materialButtonName)
    {

        // GameObject.Find searches the whole scene for an active object with this name and throws
        // when none exists. Example: MATERIAL_CNT 3 writes "3" and enables the button; 0 writes
        // "0" and leaves it disabled and grey.
        GameObject.Find(materialButtonName).transform.FindChild("MaterialQuantityText").GetComponent<Text>().text = avatarMaterial.MATERIAL_CNT.ToString();
        // Enables only; a count of 0 never disables a button here, so any greying must come from
        // MakeMaterialThumbnailGrayout first.
        if (avatarMaterial.MATERIAL_CNT >= 1)
        {
            GameObject.Find(materialButtonName).GetComponent<Button>().interactable = true;
            GameObject.Find(materialButtonName).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
        
    }

    public void ShowMaterialDetailWindow(L_USER_AVATAR_MATERIAL avatarMaterial)
    {
        AssetBundle uipartsBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
        Sprite sprite = null;

        // Activated before the tween starts, since iTween animates the object while it is active;
        // after a close its scale is 0, so it grows from nothing.
        MaterialDetailWindow.SetActive(true);

        MaterialDetailWindow.transform.FindChild("MaterialNameText").GetComponent<Text>().text = avatarMaterial.MATERIAL_NAME;
        MaterialDetailWindow.transform.FindChild("MaterialDescriptionText").GetComponent<Text>().text = avatarMaterial.DESCRIPTION;
        MaterialDetailWindow.transform.FindChild("ButtonConfirm").transform.FindChild("ButtonConfirmText").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("OK");

        //번들의 취득
        AssetBundle materialBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(avatarMaterial.ASSET_PATH.ToLower());

        // The sprite name is the record's ASSET_NAME plus ".png", the same naming used for every
        // sprite in this class.
        sprite = materialBundle.LoadAsset<Sprite>(string.Format("{0}.png", avatarMaterial.ASSET_NAME));
        MaterialDetailWindow.transform.FindChild("MaterialThumbnail").GetComponent<Image>().sprite = sprite;

        uipartsBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
        sprite = uipartsBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_L_Background"));
        MaterialDetailWindow.GetComponent<Image>().sprite = sprite;

        sprite = uipartsBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_OK"));
        MaterialDetailWindow.transform.FindChild("ButtonConfirm").GetComponent<Image>().sprite = sprite;

        // Scales the window to 1.0 over 0.35 seconds with an overshooting ease.
        StartCoroutine(objPopUpEffect(this.MaterialDetailWindow, 1.0f, 0.35f, appear));
    }
    public void CloseWindow()
    {
        // Guards the case where the window field was never assigned or the window has been
        // destroyed.
        if (MaterialDetailWindow != null)
        {
            // Shrinks the window to 0 over 0.2 seconds; objPopUpEffect then deactivates it.
            StartCoroutine(objPopUpEffect(this.MaterialDetailWindow, 0f, 0.2f, disappear));
        }        
    }

    private IEnumerator objPopUpEffect(GameObject gameObj, float howBig, float effectiveTime, bool isAppear)
    {

        if (isAppear)
        {
            // easeInOutBack overshoots slightly past the target before settling.
            iTween.ScaleTo(gameObj, iTween.Hash
           (
               "x", howBig,
               "y", howBig,
               "time", effectiveTime,
               "easetype", iTween.EaseType.easeInOutBack
           ));

            // Waits the same duration as the tween before touching the scale.
            yield return new WaitForSeconds(effectiveTime);

            // Snaps the final scale to the exact target so the window ends at precisely howBig; z
            // is pinned to 1.
            gameObj.transform.localScale = new Vector3(howBig, howBig, 1f);
        }
        else
        {
            // No easetype is given, so the shrink uses iTween's default easing.
            iTween.ScaleTo(gameObj, iTween.Hash
           (
               "x", howBig,
               "y", howBig,
               "time", effectiveTime
           ));

            yield return new WaitForSeconds(effectiveTime);
                        
            // Deactivates the MaterialDetailWindow field rather than gameObj; every call in this
            // class passes that same window.
            MaterialDetailWindow.SetActive(false);
        }
    }

    #region 에셋 번들


    //마테리얼 에셋 번들의 획득
    public void GetAssetBundleMaterial()
    {
        // When the bundle is already loaded, initialisation proceeds immediately without a
        // request.
        if (!Singleton<AssetBundleMng>.getInstance.isAssetBundle("material"))
        {
            //쿼리로 에셋 번들의 리스트 취득
            Dictionary<string, object> _table = new Dictionary<string, object>();
            // The filter selects the bundle-list row whose ASSET_BUNDLE_NAME is "material".
            _table.Add("ASSET_BUNDLE_NAME", "material");

            // Only the first returned row is used; an empty result makes the index throw.
            List<M_ASSET_BUNDLE_LIST_2> AssetBandleRecord = Singleton<MC_LocalData>.getInstance.loadData<M_ASSET_BUNDLE_LIST_2>(_table);

            //에셋 번들이 없으면 특수 처리로 취득
            GetAssetBundleAPI _api = new GetAssetBundleAPI(AssetBandleRecord[0], this._onGetAssetBundleMaterial);
            // The API is registered under a fixed key and then requested by that key, so the two
            // calls must use the same string.
            Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_Material", _api);
            Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_Material");
        }
        else
        {

            Init();
        }
    }


    //마테리얼 에셋 번들의 다운로드를 완료했을 경우
    private void _onGetAssetBundleMaterial(string sKey, AssetBundle assetBundle)
    {
        // Ignores both arguments; InitLoadView fetches the material bundle by name from
        // AssetBundleMng instead of using this parameter.
        Init();
    }

    #endregion



}
