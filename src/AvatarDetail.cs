/*
 * Shows the detail panel for one costume item, read either from the catalogue ("AvatarBook") or
 * from the user's owned items, chosen by Type. Start finds the current user, loads the matching
 * local record and sets the title, then Init fills the previews, the skill text, the cost and rank
 * and the equippable-character buttons, and InitLoad applies fixed UI sprites. Tapping the item
 * swaps the normal and max-rank previews, but only at max rank. The lock button sends the inverted
 * favourite flag to the server and the local cache; the success callback flips the lock mark and
 * sets isLockChange, which SetEnd later uses to make the parent screen reload before this panel is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class AvatarDetail : MonoBehaviour {

	const int MAX_RARE = 5;

    /// <summary>
    /// Must be set before Start runs. In "AvatarBook" mode it is matched against the catalogue's
    /// AVATAR_ITEM_ID; otherwise it is matched against the owned row's ID together with the current
    /// user id.
    /// </summary>
    public int ItemId;
    /// <summary>
    /// Selects the data source and the lock/rank layout, and is also the name of the parent screen
    /// GameObject that SetEnd and SetTapStatus look up with GameObject.Find.
    /// </summary>
    public string Type;

    GameObject costumeScene;
    /// <summary>
    /// Mirrors the owned item's FAVORITE flag (1 means locked); after Init it changes only in the
    /// API success callback.
    /// </summary>
    bool isLock = false;
    /// <summary>
    /// True when a catalogue record has IS_MAX_RANK == 1 or an owned item's RANK equals MAX_RANK;
    /// the preview toggle in OnItemButtonClick works only when this is true.
    /// </summary>
    bool isMaxRank = false;
    /// <summary>
    /// Alternates on each item tap: when true, the tap puts the max preview on ItemMaxRank and the
    /// normal preview on Item, then clears the flag; when false, it swaps them and sets the flag.
    /// Init sets it to true.
    /// </summary>
    bool isMaxView = false;
    int userId;
    L_USER_AVATAR_ITEM vAvatarItem;
    L_USER_AVATAR_BOOK uBook;
    /// <summary>
    /// Set by a successful lock toggle and read by SetEnd to choose a full reload of the parent
    /// over just showing its option buttons; SetEnd clears it.
    /// </summary>
    bool isLockChange = false;
    /// <summary>
    /// Tap guards: isBackButton is cleared in SetEnd, while isLockButton is cleared only when the
    /// lock API reports success.
    /// </summary>
    bool isBackButton = false;
    bool isLockButton = false;

    /// <summary>
    /// Values 1 to 6 are the character ids returned by GetTargetSetIdToCharacterIds; each value
    /// maps to one button in CharacterSelectionWindowGrid.
    /// </summary>
    private enum characterList
    {
        Miku = 1,
        Rin,
        Len,
        Luka,
        Kaito,
        Meiko
    };

    void Start() {

        MC_Navigation nav = Singleton<MC_Navigation>.getInstance;
        nav.drawInfomation("CostumeEnhanceDetail", string.Empty, "1");

        GameObject obj = this.gameObject.transform.FindChild("NavigationBar").gameObject;
        // Each sprite is applied only when it is found, so a missing asset leaves the prefab's own
        // sprite in place.
        AssetBundle bundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
        Sprite image = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
        if (image != null) {
            obj.GetComponent<Image>().sprite = image;
        }
        GameObject btnBack = obj.transform.FindChild("BackButton").gameObject;
        image = bundle.LoadAsset< Sprite >( string.Format( "{0}.png", "_UI_Title_Button_Back" ) );
        if (image != null) {
            btnBack.GetComponent<Image>().sprite = image;
        }

        image = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Background"));
        if (image != null) {
            this.gameObject.transform.FindChild("Background").GetComponent<Image>().sprite = image;
        }

        MC_LocalData local = Singleton<MC_LocalData>.getInstance;
        // A null condition loads every status row, and the first row is taken as the current user,
        // so at least one row must exist.
        List<U_STATUS> uStatus = local.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND);
        U_STATUS uData = uStatus[0];
        userId = uData.USER_ID;

        Dictionary<string, object> condition = new Dictionary<string, object>();
        // A catalogue entry is looked up by AVATAR_ITEM_ID alone, an owned item by USER_ID AND ID;
        // in both cases the first match is used.
        if (Type == "AvatarBook"){
            condition.Add("AVATAR_ITEM_ID", ItemId);
            uBook = local.loadData<L_USER_AVATAR_BOOK>(condition, MC_LocalData.E_CONDITION.AND)[0];
            obj.transform.FindChild("Text").gameObject.GetComponent<Text>().text = uBook.ITEM_NAME;
        } else {
            condition.Add("USER_ID", userId);
            condition.Add("ID", ItemId);
            vAvatarItem = local.loadData<L_USER_AVATAR_ITEM>(condition, MC_LocalData.E_CONDITION.AND)[0];
            obj.transform.FindChild("Text").gameObject.GetComponent<Text>().text = vAvatarItem.ITEM_NAME;
        }
        
        // Init reads uBook or vAvatarItem, so it must run after one of them has been loaded above.
        Init();
    }

    void Init() {
        AssetBundle assetBundle = null;
        Sprite sprite = null;

        string path = string.Empty;
        string maxPath = string.Empty;
        string iconPath = string.Empty;
        string iconMaxPath = string.Empty;
        string primaryName = string.Empty;
        string primaryExplain = string.Empty;
        string secondaryName = string.Empty;
        string secondaryExplain = string.Empty;
        int targetSetId = 0;
        int itemCost = 0;
        int favorite = 0;

        // path and iconPath are the same lower-cased bundle name, while maxPath and iconMaxPath
        // are sprite names built from the item id. For example, id 1203 gives
        // "1203_Max_Preview.png" and "1203_Preview.png".
        if (Type == "AvatarBook") {
            path = uBook.ICON_ASSET_PATH.ToLower();
            maxPath = uBook.AVATAR_ITEM_ID.ToString() + "_Max_Preview";
            iconPath = uBook.ICON_ASSET_PATH.ToLower();
            iconMaxPath = uBook.AVATAR_ITEM_ID.ToString() + "_Preview";
            targetSetId = uBook.TARGET_SET_ID;
            itemCost = uBook.MIN_ITEM_COST;
            primaryName = uBook.MIN_PRIMARY_SKILL_NAME;
            primaryExplain  = uBook.MIN_PRIMARY_SKILL_EXPLAIN;
            secondaryName = uBook.MIN_SECONDARY_SKILL_NAME;
            secondaryExplain = uBook.MIN_SECONDARY_SKILL_EXPLAIN;
            // At max rank a catalogue record switches the cost and both skills to its MAX_
            // columns; path and maxPath are reassigned to the same values they already hold.
            if (uBook.IS_MAX_RANK == 1) {
                isMaxRank = true;
                path = uBook.ICON_ASSET_PATH.ToLower();
                maxPath = uBook.AVATAR_ITEM_ID.ToString() + "_Max_Preview";
                itemCost = uBook.MAX_ITEM_COST;
                primaryName = uBook.MAX_PRIMARY_SKILL_NAME;
                primaryExplain = uBook.MAX_PRIMARY_SKILL_EXPLAIN;
                secondaryName = uBook.MAX_SECONDARY_SKILL_NAME;
                secondaryExplain = uBook.MAX_SECONDARY_SKILL_EXPLAIN;
            }
        }else {
            path = vAvatarItem.ICON_ASSET_PATH.ToLower();
            maxPath = vAvatarItem.AVATAR_ITEM_ID.ToString() + "_Max_Preview";
            iconPath = vAvatarItem.ICON_ASSET_PATH.ToLower();
            iconMaxPath = vAvatarItem.AVATAR_ITEM_ID.ToString() + "_Preview";
            targetSetId = vAvatarItem.TARGET_SET_ID;
            itemCost = vAvatarItem.ITEM_COST;
            favorite = vAvatarItem.FAVORITE;
            primaryName = vAvatarItem.PRIMARY_SKILL_NAME;
            primaryExplain = vAvatarItem.PRIMARY_SKILL_EXPLAIN;
            secondaryName = vAvatarItem.SECONDARY_SKILL_NAME;
            secondaryExplain = vAvatarItem.SECONDARY_SKILL_EXPLAIN;

            // An owned item counts as max rank when, for example, RANK 5 equals MAX_RANK 5; its
            // skill fields already match its current rank, so nothing else is swapped.
            if (vAvatarItem.RANK == vAvatarItem.MAX_RANK){
                isMaxRank = true;
            }
        }

        // ItemMaxRank is switched on only here, at max rank and when the bundle loads; otherwise
        // it keeps its prefab state.
        if (isMaxRank) {
            isMaxView = true;
            assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(path);
            if (assetBundle != null) {
                sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", maxPath));
                this.gameObject.transform.FindChild("ItemMaxRank").gameObject.SetActive(true);
                this.gameObject.transform.FindChild("ItemMaxRank").GetComponent<Image>().sprite = sprite;
            }
        }

        assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(iconPath);
        if (assetBundle != null) {
            sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", iconMaxPath));
            this.gameObject.transform.FindChild("Item").GetComponent<Image>().sprite = sprite;
        }

        // Every character button is greyed first so that only the ids returned below are
        // brightened again.
        GameObject CharacterSelectionWindowGrid = GameObject.Find("CharacterSelectionWindowGrid");
        CharacterSelectionWindowGrid.transform.FindChild("Button01MikuIcon").GetComponent<Image>().color = Color.gray;
        CharacterSelectionWindowGrid.transform.FindChild("Button02RinIcon").GetComponent<Image>().color = Color.gray;
        CharacterSelectionWindowGrid.transform.FindChild("Button03LenIcon").GetComponent<Image>().color = Color.gray;
        CharacterSelectionWindowGrid.transform.FindChild("Button04LukaIcon").GetComponent<Image>().color = Color.gray;
        CharacterSelectionWindowGrid.transform.FindChild("Button05KaitoIcon").GetComponent<Image>().color = Color.gray;
        CharacterSelectionWindowGrid.transform.FindChild("Button06MeikoIcon").GetComponent<Image>().color = Color.gray;

        // The single set id is wrapped in an array for the lookup; returned ids outside 1 to 6
        // match no case and are ignored.
        int[] setIds = { targetSetId };
        int[] tIds = this.GetComponent<MC_AvatarItem>().GetTargetSetIdToCharacterIds(setIds);
        foreach(int i in  tIds) {
            switch (i) {
                case (int)characterList.Miku:
                    CharacterSelectionWindowGrid.transform.FindChild("Button01MikuIcon").GetComponent<Image>().color = new Color(255f, 255f, 255f, 255f);
                    break;
                case (int)characterList.Rin:
                    CharacterSelectionWindowGrid.transform.FindChild("Button02RinIcon").GetComponent<Image>().color = new Color(255f, 255f, 255f, 255f);
                    break;
                case (int)characterList.Len:
                    CharacterSelectionWindowGrid.transform.FindChild("Button03LenIcon").GetComponent<Image>().color = new Color(255f, 255f, 255f, 255f);
                    break;
                case (int)characterList.Luka:
                    CharacterSelectionWindowGrid.transform.FindChild("Button04LukaIcon").GetComponent<Image>().color = new Color(255f, 255f, 255f, 255f);
                    break;
                case (int)characterList.Kaito:
                    CharacterSelectionWindowGrid.transform.FindChild("Button05KaitoIcon").GetComponent<Image>().color = new Color(255f, 255f, 255f, 255f);
                    break;
                case (int)characterList.Meiko:
                    CharacterSelectionWindowGrid.transform.FindChild("Button06MeikoIcon").GetComponent<Image>().color = new Color(255f, 255f, 255f, 255f);
                    break;
            }
        }

        // With primary "A"/"x" and secondary "B"/"y" this builds "< A > \n x\n\n< B > \n y". With
        // only a secondary skill the text starts with the blank-line separator, and with neither
        // skill the localized no-skill text is used.
        string description = string.Empty;
        if (primaryName != null && primaryName.Length > 0) {
            description += "< " + primaryName + " > \n";
            description += " " + primaryExplain;
        }
        if (secondaryName != null && secondaryName.Length > 0) {
            description += "\n\n";
            description += "< " + secondaryName + " > \n";
            description += " " + secondaryExplain;
        }
        if (description.Length <= 0) {
            description = Singleton<MC_CommonText>.getInstance.Get("CostumeDetaiil_NoSkill", new string[0]);
        }
        GameObject.Find("DiscriptionScroll").transform.FindChild("Description").GetComponent<Text>().text = description;

        string rankText = string.Empty;

        // A catalogue entry hides the lock button and the rank text. "AvatarRecycle" hides the
        // lock button but shows the rank. Any other Type shows a lock mark taken from FAVORITE.
        if ( Type == "AvatarBook" ) {
            this.gameObject.transform.FindChild("Lock").gameObject.SetActive(false);
            this.gameObject.transform.FindChild("Cost").transform.FindChild("LockText").gameObject.SetActive(false);
        } else if ( Type == "AvatarRecycle" ) {
            this.gameObject.transform.FindChild("Lock").gameObject.SetActive(false);
            // For example, RANK 3 and MAX_RANK 5 give "3/5", which is written into LockText below.
            rankText = vAvatarItem.RANK + "/" + vAvatarItem.MAX_RANK;
        } else {
            if (favorite == 1) {
                isLock = true;
            }else {
                isLock = false;
            }
            LockMarkChange();
            rankText = vAvatarItem.RANK + "/" + vAvatarItem.MAX_RANK;
        }

        this.gameObject.transform.FindChild("Cost").transform.FindChild("CostTextData").GetComponent<Text>().text = itemCost.ToString();
        this.gameObject.transform.FindChild("Cost").transform.FindChild("LockText").GetComponent<Text>().text = rankText;

        // InitLoad sets the character button sprites after their colours were set above; it does
        // not touch those colours.
        InitLoad();
    }

    /// <summary>
    /// Loads the static panel art and localized labels from the "uiparts" bundle and MC_CommonText.
    /// </summary>
    void InitLoad() {
        AssetBundle assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
        Sprite image = null;

        image = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Background_Cost"));
        this.gameObject.transform.FindChild("Cost").GetComponent<Image>().sprite = image;
        this.gameObject.transform.FindChild("Cost").transform.FindChild("CostText").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Costume_CostLabel", new string[0]);

        image = assetBundle.LoadAsset<Sprite>( string.Format( "{0}.png", "_UI_Title_Button" ) );
        this.gameObject.transform.FindChild("Lock").GetComponent<Image>().sprite = image;
        
        image = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Background_Chara"));
        this.gameObject.transform.FindChild("CharacterSelectionWindow").GetComponent<Image>().sprite = image;

        this.gameObject.transform.FindChild("CharacterSelectionWindow").transform.FindChild("CharacterSelectionWindowText").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Costume_CharacterEquipAble", new string[0]);

        GameObject CharacterSelectionWindowGrid = GameObject.Find("CharacterSelectionWindowGrid");
        image = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Icon_Miku"));
        CharacterSelectionWindowGrid.transform.FindChild("Button01MikuIcon").GetComponent<Image>().sprite = image;
        image = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Icon_Rin"));
        CharacterSelectionWindowGrid.transform.FindChild("Button02RinIcon").GetComponent<Image>().sprite = image;
        image = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Icon_Len"));
        CharacterSelectionWindowGrid.transform.FindChild("Button03LenIcon").GetComponent<Image>().sprite = image;
        image = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Icon_Luka"));
        CharacterSelectionWindowGrid.transform.FindChild("Button04LukaIcon").GetComponent<Image>().sprite = image;
        image = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Icon_Kaito"));
        CharacterSelectionWindowGrid.transform.FindChild("Button05KaitoIcon").GetComponent<Image>().sprite = image;
        image = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Icon_Meiko"));
        CharacterSelectionWindowGrid.transform.FindChild("Button06MeikoIcon").GetComponent<Image>().sprite = image;

        image = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Background_Text"));
        this.gameObject.transform.FindChild("DiscriptionArea").GetComponent<Image>().sprite = image;


    }

    /// <summary>
    /// Destroy in SetEnd takes effect only at the end of the frame, so the parent's isPress reset
    /// and SetTapStatus(false) still run afterwards.
    /// </summary>
    public void OnBackButtonClick() {
        if (isBackButton == false) {
            isBackButton = true;
            SetEnd(false);
            GameObject avatarBox = GameObject.Find("tabViewScreen");
            if (avatarBox != null) {
                avatarBox.GetComponent<AvatarChangeScreen>().isPress = false;
            }
            SetTapStatus(false);
        }
    }

    /// <summary>
    /// The flag stays set until _onChangeAvatarItemsApi succeeds, so repeated taps while a request
    /// is pending are ignored.
    /// </summary>
    public void OnLockButtonClick() {
        if ( isLockButton == true ) {
            return;
        }
        isLockButton = true;
        this.LockAvatarItems(userId, ItemId);        
    }

    /// <summary>
    /// Rebuilds the skill description the same way Init does and, at max rank, swaps the two
    /// preview images; cost and rank text are not refreshed here.
    /// </summary>
    public void OnItemButtonClick() {

        string maxPath = string.Empty;
        string maxName = string.Empty;
        string path = string.Empty;
        string name = string.Empty;
        string primaryName = string.Empty;
        string primaryExplain = string.Empty;
        string secondaryName = string.Empty;
        string secondaryExplain = string.Empty;

        if (Type == "AvatarBook") {
            maxPath = uBook.ICON_ASSET_PATH.ToLower();
            maxName = uBook.AVATAR_ITEM_ID.ToString() + "_Max_Preview";
            path = uBook.ICON_ASSET_PATH.ToLower();
            name = uBook.AVATAR_ITEM_ID.ToString() + "_Preview";
            primaryName = uBook.MIN_PRIMARY_SKILL_NAME;
            primaryExplain = uBook.MIN_PRIMARY_SKILL_EXPLAIN;
            secondaryName = uBook.MIN_SECONDARY_SKILL_NAME;
            secondaryExplain = uBook.MIN_SECONDARY_SKILL_EXPLAIN;
            if (uBook.IS_MAX_RANK == 1) {
                isMaxRank = true;
                primaryName = uBook.MAX_PRIMARY_SKILL_NAME;
                primaryExplain = uBook.MAX_PRIMARY_SKILL_EXPLAIN;
                secondaryName = uBook.MAX_SECONDARY_SKILL_NAME;
                secondaryExplain = uBook.MAX_SECONDARY_SKILL_EXPLAIN;
            }
        } else {
            maxPath = vAvatarItem.ICON_ASSET_PATH.ToLower();
            maxName = vAvatarItem.AVATAR_ITEM_ID.ToString() + "_Max_Preview";
            path = vAvatarItem.ICON_ASSET_PATH.ToLower();
            name = vAvatarItem.AVATAR_ITEM_ID.ToString() + "_Preview";
            primaryName = vAvatarItem.PRIMARY_SKILL_NAME;
            primaryExplain = vAvatarItem.PRIMARY_SKILL_EXPLAIN;
            secondaryName = vAvatarItem.SECONDARY_SKILL_NAME;
            secondaryExplain = vAvatarItem.SECONDARY_SKILL_EXPLAIN;

            if (vAvatarItem.RANK == vAvatarItem.MAX_RANK) {
                isMaxRank = true;
            }
        }

        string description = string.Empty;
        if (primaryName != null && primaryName.Length > 0) {
            description = "< " + primaryName + " > \n";
            description += " " + primaryExplain;
        }else {
            primaryName = string.Empty;
        }
        if (secondaryName != null && secondaryName.Length > 0) {
            description += "\n\n";
            description += "< " + secondaryName + " > \n";
            description += " " + secondaryExplain;
        }else {
            secondaryName = string.Empty;
        }
        if (description.Length <= 0) {
            description = Singleton<MC_CommonText>.getInstance.Get("CostumeDetaiil_NoSkill", new string[0]);
        }

        // Reaches Description through DiscriptionArea/DiscriptionScroll, whereas Init finds
        // DiscriptionScroll by a scene-wide name search.
        this.gameObject.transform.FindChild("DiscriptionArea").FindChild("DiscriptionScroll").FindChild("Description").GetComponent<Text>().text = description;

        if (isMaxRank) {
            if (isMaxView) {
                ChangeItemView(path, name, maxPath, maxName);
                isMaxView = false;
            }else {
                ChangeItemView(maxPath, maxName, path, name);
                isMaxView = true;
            }
        }
    }

    /// <summary>
    /// The first pair of arguments is loaded into "Item" and the second into "ItemMaxRank";
    /// swapping the pairs swaps the two images.
    /// </summary>
    void ChangeItemView(string path, string name, string maxPath, string maxName) {
        AssetBundle assetBundle = null;
        Sprite sprite = null;

        assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(maxPath);
        sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", maxName));
        this.gameObject.transform.FindChild("ItemMaxRank").GetComponent<Image>().sprite = sprite;

        assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(path);
        sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", name));
        this.gameObject.transform.FindChild("Item").GetComponent<Image>().sprite = sprite;
    }

    /// <summary>
    /// Chooses the locked or unlocked sprite from isLock, so callers must update isLock before
    /// calling it.
    /// </summary>
    void LockMarkChange() {
        AssetBundle assetBundle = null;
        Sprite sprite = null;

        string path = string.Empty;

        if (isLock) {
            path = "Costume_Recycle_Icon_Lock";
        } else {
            path = "Costume_Detail_Unlock";
        }

        assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
        sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", path));
        this.gameObject.transform.FindChild("Lock").transform.FindChild("LockMark").GetComponent<Image>().sprite = sprite;
    }

    /// <summary>
    /// Copies each matching owned row into a U_AVATAR_ITEM with FAVORITE inverted (1 becomes 0,
    /// anything else becomes 1) and sends the copies to the server. It then writes the same
    /// inverted value into the local cache without waiting for the response.
    /// </summary>
    public void LockAvatarItems(int userId, int itemId) {
        
        int favorite = 0;

        List<L_USER_AVATAR_ITEM> list = new List<L_USER_AVATAR_ITEM>();
        Dictionary<string, object> condition = new Dictionary<string, object>();
        condition.Add("USER_ID", userId);
        condition.Add("ID", itemId);
        list = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(condition, MC_LocalData.E_CONDITION.AND);

        List<U_AVATAR_ITEM> datas = new List<U_AVATAR_ITEM>();

        // When no row matches, no request is sent and favorite stays 0.
        if (list != null && list.Count > 0) {
            foreach (L_USER_AVATAR_ITEM data in list) {
                U_AVATAR_ITEM changeAvatarItem = new U_AVATAR_ITEM();
                changeAvatarItem.ID = data.ID;
                changeAvatarItem.USER_ID = data.USER_ID;
                changeAvatarItem.AVATAR_ITEM_ID = data.AVATAR_ITEM_ID;
                changeAvatarItem.TARGET_SET_ID = data.TARGET_SET_ID;
                changeAvatarItem.STATUS = data.STATUS;
                changeAvatarItem.RANK = data.RANK;
                changeAvatarItem.ITEM_COST = data.ITEM_COST;
                changeAvatarItem.ENABLE = data.ENABLE;
                changeAvatarItem.INS_DATE = data.INS_DATE;
                changeAvatarItem.UPD_DATE = data.UPD_DATE;
                if (data.FAVORITE == 1) {
                    favorite = 0;
                    changeAvatarItem.FAVORITE = 0;
                } else {
                    favorite = 1;
                    changeAvatarItem.FAVORITE = 1;
                }
                datas.Add(changeAvatarItem);
            }
            this.ChangeAvatarItemsApi(datas);
        }
        // Reloads the whole owned-item table, sets FAVORITE on the first row whose ID matches
        // (USER_ID is not checked), and saves the full list back.
        list = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(null, MC_LocalData.E_CONDITION.AND);
        foreach (L_USER_AVATAR_ITEM data in list) {
            if (data.ID == itemId) {
                data.FAVORITE = favorite;
                break;
            }
        }

        Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_ITEM>(list);
    }

    /// <summary>
    /// Notifies the parent screen named by Type, resets its position to the origin, and destroys
    /// this panel. isFinalize true skips ViewOptionButton, but a pending lock change still triggers
    /// the reload.
    /// </summary>
    public void SetEnd(bool isFinalize) {

        costumeScene = GameObject.Find(Type);
        if (costumeScene != null) {
            // "AvatarEnhance" parents also carry the AvatarBox component. "AvatarBook" and
            // "AvatarRecycle" parents are only repositioned.
            if (Type == "AvatarBox" || Type == "AvatarEnhance") {
                AvatarBox avatarBox = costumeScene.GetComponent<AvatarBox>();
                if (isLockChange) {
                    avatarBox.Init();
                }else if(isFinalize == false){
                    avatarBox.ViewOptionButton();
                }
            }else if (Type == "AvatarChange") {
                AvatarChange avatarBox = costumeScene.GetComponent<AvatarChange>();
                if (isLockChange) {
                    avatarBox.isReload = true;
                } else if (isFinalize == false) {
                    avatarBox.ViewOptionButton();
                }
            }
            isLockChange = false;
            costumeScene.transform.localPosition = new Vector3(0f, 0f, 0f);
        }

        isBackButton = false;
        if (this.gameObject != null) {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Maps Type to the parent's component and passes tapStatus to its SetIsTap; "AvatarEnhance"
    /// uses AvatarBox, and an unknown Type does nothing.
    /// </summary>
    void SetTapStatus(bool tapStatus) {
        GameObject GameObject = GameObject.Find(Type);
        if (Type == "AvatarBox") {
            GameObject.GetComponent<AvatarBox>().SetIsTap(tapStatus);
        } else if (Type == "AvatarEnhance") {
            GameObject.GetComponent<AvatarBox>().SetIsTap(tapStatus);
        } else if (Type == "AvatarBook") {
            GameObject.GetComponent<AvatarBook>().SetIsTap(tapStatus);
        } else if (Type == "AvatarRecycle") {
            GameObject.GetComponent<AvatarRecycle>().SetIsTap(tapStatus);
        } else if (Type == "AvatarChange") {
            GameObject.GetComponent<AvatarChange>().SetIsTap(tapStatus);
        }
    }

    /// <summary>
    /// Registers and requests the call under the name "ChangeUserAvatarItemAPI"; the result arrives
    /// in _onChangeAvatarItemsApi.
    /// </summary>
    public void ChangeAvatarItemsApi(List<U_AVATAR_ITEM> data) {
        ChangeUserAvatarItemAPI change = new ChangeUserAvatarItemAPI(data, new MC_ApiBase.OnSuccess(_onChangeAvatarItemsApi));
        Singleton<MC_ApiMng>.getInstance.createApi("ChangeUserAvatarItemAPI", change);
        Singleton<MC_ApiMng>.getInstance.request("ChangeUserAvatarItemAPI");
    }

    void _onChangeAvatarItemsApi(bool bConnect) {
        // When the connection fails nothing changes, and isLockButton stays set.
        if (bConnect == false) {
            return;
        }
        // Flips the local mirror instead of reading the new value back, which matches the inverted
        // flag that LockAvatarItems sent.
        isLock = !isLock;
        isLockChange = true;
        LockMarkChange();
        if (Type == "AvatarChange") {
            GameObject.Find(Type).GetComponent<AvatarChange>().SetLockData(ItemId, isLock);
        }
        isLockButton = false;
    }
}
