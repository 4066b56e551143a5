/*
 * Runs a sort-and-filter popup for costume lists. On Start it loads an AvatarBoxSort from
 * PlayerPrefs, or takes the one held by the parent page named in pageParent, and shows its state
 * as Checker overlays. It then skins the window from the "uiparts" asset bundle. Button handlers
 * change that one AvatarBoxSort object in place, toggling character and part filters or picking a
 * sort column and direction. OK hands the object to the parent page, stores it in MC_Config and
 * saves it as serialized text under a per-page PlayerPrefs key; Close only tells the parent to
 * close.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarBoxSortMenu : MonoBehaviour {

	/// <summary>
	/// Parent page object, looked up by the name in pageParent in Start and again in each of
	/// SetCloseButton and SetOKButton.
	/// </summary>
	GameObject ParentObj;
	/// <summary>
	/// The settings being edited. SortCharacter holds six flags and SortItme three, with 0 meaning
	/// off and any other value on. SortColumn is 0 receive order, 1 cost, 2 rank, 3 locked.
	/// SortSetting is 0 ascending, 1 descending.
	/// </summary>
	AvatarBoxSort costumeBoxSort; //	ボックスの並び順

	bool isChange;

	/// <summary>
	/// Name of the parent GameObject, which must be set before Start. It selects the parent
	/// component, the PlayerPrefs key and page-specific layout; the names handled are "AvatarBook",
	/// "AvatarChange", "AvatarBox", "AvatarEnhance" and "AvatarRecycle".
	/// </summary>
	public string pageParent = string.Empty;
	// Use this for initialization
	void Start () {

		// A non-empty saved string wins and is deserialized; otherwise the parent component's
		// costumeBoxSort is used. In each branch only a non-null result is assigned to
		// costumeBoxSort.
		ParentObj = GameObject.Find (pageParent);

		// 本店
		if (pageParent == "AvatarBook") {
			string jsonData = PlayerPrefs.GetString( "avatarBookSort", string.Empty );
			if( jsonData != string.Empty ){
				// The deserialized settings also become MC_Config's shared avatarBoxSort, so code
				// reading MC_Config sees the stored settings from the moment this menu starts.
				Singleton<MC_Config>.getInstance.avatarBoxSort = Singleton<MC_PlayerPrefs>.getInstance.Deserialize<AvatarBoxSort>( PlayerPrefs.GetString( "avatarBookSort", string.Empty ) );
				if (Singleton<MC_Config>.getInstance.avatarBoxSort != null) {
					costumeBoxSort = Singleton<MC_Config>.getInstance.avatarBoxSort;
				}
			}else if (ParentObj.GetComponent<AvatarBook> ().costumeBoxSort != null) {
				costumeBoxSort = ParentObj.GetComponent<AvatarBook> ().costumeBoxSort;
			}
		}else if (pageParent == "AvatarChange") {
			string jsonData = PlayerPrefs.GetString( "avatarChangeSort", string.Empty );
			if( jsonData != string.Empty ){
				Singleton<MC_Config>.getInstance.avatarBoxSort = Singleton<MC_PlayerPrefs>.getInstance.Deserialize<AvatarBoxSort>( PlayerPrefs.GetString( "avatarChangeSort", string.Empty ) );
				if (Singleton<MC_Config>.getInstance.avatarBoxSort != null) {
					costumeBoxSort = Singleton<MC_Config>.getInstance.avatarBoxSort;
				}
			}else if (ParentObj.GetComponent<AvatarChange> ().costumeBoxSort != null) {
				costumeBoxSort = ParentObj.GetComponent<AvatarChange> ().costumeBoxSort;
			}
		} else {
			// Every page other than AvatarBook and AvatarChange shares the "avatarBoxSort" key, so
			// a choice saved on AvatarBox, AvatarEnhance or AvatarRecycle loads on the others. The
			// parent fallbacks below run only when nothing is saved under that key.
			string jsonData = PlayerPrefs.GetString( "avatarBoxSort", string.Empty );
			if( jsonData != string.Empty ){
				Singleton<MC_Config>.getInstance.avatarBoxSort = Singleton<MC_PlayerPrefs>.getInstance.Deserialize<AvatarBoxSort>( PlayerPrefs.GetString( "avatarBoxSort", string.Empty ) );
				if (Singleton<MC_Config>.getInstance.avatarBoxSort != null) {
					costumeBoxSort = Singleton<MC_Config>.getInstance.avatarBoxSort;
				}
			} else if (pageParent == "AvatarBox") {
				if (ParentObj.GetComponent<AvatarBox> ().costumeBoxSort != null) {
					costumeBoxSort = ParentObj.GetComponent<AvatarBox> ().costumeBoxSort;
				}
			} else if ( pageParent == "AvatarEnhance" ){
				// AvatarEnhance reads from an AvatarBox component on its parent object, as
				// SetCloseButton and SetOKButton also do.
				if( ParentObj.GetComponent<AvatarBox>().costumeBoxSort != null ){
					costumeBoxSort = ParentObj.GetComponent<AvatarBox>().costumeBoxSort;
				}
			} else if (pageParent == "AvatarRecycle") {
				if (ParentObj.GetComponent<AvatarRecycle> ().costumeBoxSort != null) {
					costumeBoxSort = ParentObj.GetComponent<AvatarRecycle> ().costumeBoxSort;
				}
			}
		}

		// InitLoad runs before InitLoadView. It sets the Checker states and the cost button label,
		// which SetUiSprite never touches, while SetUiSprite assigns the sprites and the other
		// labels.
		InitLoad ();

		InitLoadView ();
	}
	/// <summary>
	/// ボタンのチェック表示を切り替える
	/// </summary>
	/// <param name="target">ボタン</param>
	/// <param name="color">設定値</param>
	void setButtonColor( GameObject target ,Color color){
		// Only Color.white shows the target's "Checker" child; any other colour, gray included,
		// hides it. The colour itself is never applied to the button, and a null target such as a
		// failed GameObject.Find is skipped.
		if (target != null) {
			if( color == Color.white )
			{
				target.transform.FindChild ("Checker").gameObject.SetActive (true);
			}else {
				target.transform.FindChild ("Checker").gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Maps a stored flag to a checker: 0 becomes gray (hidden), any other value, such as 1,
	/// becomes white (shown).
	/// </summary>
	void setButtonColor( GameObject target ,int Setting ){
		if (Setting == 0) {
			setButtonColor (target, Color.gray);
		} else {
			setButtonColor (target, Color.white);
		}
	}

	/// <summary>
	/// Sets Button.interactable; only the AvatarBook layout in InitLoad uses it, to disable the
	/// other column buttons.
	/// </summary>
	void setButtonCollider( GameObject target , bool isSet ){
		target.GetComponent<Button> ().interactable = isSet;
	}

	/// <summary>
	/// Returns false when more than four of the six flags are 0, that is, when at most one
	/// character is on. Handlers call it only when the pressed flag is on, so false means that flag
	/// is the last one on and must stay on. Example: [1,0,0,0,0,0] has 5 zeros, so false and Miku
	/// can't be switched off; [1,1,0,0,0,0] has 4 zeros, so true.
	/// </summary>
	bool checkCharacterSort(){
		int onFlgCnt = 0;
		if (costumeBoxSort.SortCharacter [0] == 0) {
			onFlgCnt++;
		}
		if (costumeBoxSort.SortCharacter [1] == 0) {
			onFlgCnt++;
		}
		if (costumeBoxSort.SortCharacter [2] == 0) {
			onFlgCnt++;
		}
		if (costumeBoxSort.SortCharacter [3] == 0) {
			onFlgCnt++;
		}
		if (costumeBoxSort.SortCharacter [4] == 0) {
			onFlgCnt++;
		}
		if (costumeBoxSort.SortCharacter [5] == 0) {
			onFlgCnt++;
		}
		if (onFlgCnt > 4) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Same rule for the three part flags: more than one zero means the pressed flag is the only
	/// one on, so switching it off is refused. Example: [0,1,0] has 2 zeros, false; [1,1,0] has 1
	/// zero, true.
	/// </summary>
	bool checkItemSort(){
		int onFlgCnt = 0;

		if (costumeBoxSort.SortItme [0] == 0) {
			onFlgCnt++;
		}

		if (costumeBoxSort.SortItme [1] == 0) {
			onFlgCnt++;
		}

		if (costumeBoxSort.SortItme [2] == 0) {
			onFlgCnt++;
		}

		if (onFlgCnt > 1) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Mikuボタンを押した時
	/// </summary>
	public void SetMiku(){

		// Toggle pattern shared by every character and part handler. Off becomes on freely; on
		// becomes off only if the check passes; otherwise it returns without touching the checker.
		// isChange is set before the check, so a refused press also sets it. Character indexes are
		// 0 Miku, 1 Rin, 2 Len, 3 Luka, 4 Kaito, 5 Meiko; each icon name's prefix is index plus
		// one.
		isChange = true;
		if (costumeBoxSort.SortCharacter [0] == 0) {
			costumeBoxSort.SortCharacter [0] = 1;
		}else if (checkCharacterSort () == true) {
			costumeBoxSort.SortCharacter [0] = 0;
		}else{
			return;
		}

		// GameObject.Find searches the whole scene and returns only active objects; a null result
		// is ignored by setButtonColor.
		this.setButtonColor( GameObject.Find ("01MikuIcon"), costumeBoxSort.SortCharacter[0] );
	}

	/// <summary>
	/// Rinボタンを押した時
	/// </summary>
	public void SetRin(){
		
		isChange = true;
		if (costumeBoxSort.SortCharacter [1] == 0) {
			costumeBoxSort.SortCharacter [1] = 1;
		} else if (checkCharacterSort () == true) {
			costumeBoxSort.SortCharacter [1] = 0;
		}else{
			return;
		}
		this.setButtonColor( GameObject.Find ("02RinIcon"), costumeBoxSort.SortCharacter[1] );
	}

	/// <summary>
	/// Lenボタンを押した時
	/// </summary>
	public void SetLen(){

		isChange = true;
		if (costumeBoxSort.SortCharacter [2] == 0) {
			costumeBoxSort.SortCharacter [2] = 1;
		} else if (checkCharacterSort () == true) {
			costumeBoxSort.SortCharacter [2] = 0;
		}else{
			return;
		}
		this.setButtonColor( GameObject.Find ("03LenIcon"), costumeBoxSort.SortCharacter[2] );
	}

	/// <summary>
	/// Meikoボタンを押した時
	/// </summary>
	public void SetMeiko(){

		isChange = true;
		// Meiko is flag index 5 with icon "06MeikoIcon", even though its handler sits before Luka
		// and Kaito.
		if (costumeBoxSort.SortCharacter [5] == 0) {
			costumeBoxSort.SortCharacter [5] = 1;
		} else if (checkCharacterSort () == true) {
			costumeBoxSort.SortCharacter [5] = 0;
		}else{
			return;
		}
		this.setButtonColor( GameObject.Find ("06MeikoIcon"), costumeBoxSort.SortCharacter[5] );
	}

	/// <summary>
	/// Lukaボタンを押した時
	/// </summary>
	public void SetLuka(){

		isChange = true;
		if (costumeBoxSort.SortCharacter [3] == 0) {
			costumeBoxSort.SortCharacter [3] = 1;
		} else if (checkCharacterSort () == true) {
			costumeBoxSort.SortCharacter [3] = 0;
		}else{
			return;
		}
		this.setButtonColor( GameObject.Find ("04LukaIcon"), costumeBoxSort.SortCharacter[3] );
	}

	/// <summary>
	/// Kaitoボタンを押した時
	/// </summary>
	public void SerKaito(){

		isChange = true;
		if (costumeBoxSort.SortCharacter [4] == 0) {
			costumeBoxSort.SortCharacter [4] = 1;
		} else if (checkCharacterSort () == true) {
			costumeBoxSort.SortCharacter [4] = 0;
		}else{
			return;
		}
		this.setButtonColor( GameObject.Find ("05KaitoIcon"), costumeBoxSort.SortCharacter[4] );
	}

	/// <summary>
	/// Headボタンを押した時
	/// </summary>
	public void SetHead(){

		isChange = true;
		// Part indexes are 0 head ("01PartsButtonHair"), 1 body ("02PartsButtonClothes") and 2
		// arms ("03PartsButtonArms").
		if (costumeBoxSort.SortItme [0] == 0) {
			costumeBoxSort.SortItme [0] = 1;
		} else if (checkItemSort () == true) {
			costumeBoxSort.SortItme [0] = 0;
		}else{
			return;
		}
		this.setButtonColor( GameObject.Find ("01PartsButtonHair"), costumeBoxSort.SortItme[0] );
	}

	/// <summary>
	/// Bodyボタンを押した時
	/// </summary>
	public void SetBody(){

		isChange = true;
		if (costumeBoxSort.SortItme [1] == 0) {
			costumeBoxSort.SortItme [1] = 1;
		} else if (checkItemSort () == true) {
			costumeBoxSort.SortItme [1] = 0;
		}else{
			return;
		}
		this.setButtonColor( GameObject.Find ("02PartsButtonClothes"), costumeBoxSort.SortItme[1] );
	}

	/// <summary>
	/// Armボタンを押した時
	/// </summary>
	public void SetArm(){
		isChange = true;
		if (costumeBoxSort.SortItme [2] == 0) {
			costumeBoxSort.SortItme [2] = 1;
		} else if (checkItemSort () == true) {
			costumeBoxSort.SortItme [2] = 0;
		}else{
			return;
		}
		this.setButtonColor(  GameObject.Find ("03PartsButtonArms"), costumeBoxSort.SortItme[2] );
	}

	/// <summary>
	/// Costボタンを押した時
	/// </summary>
	public void SetCost(){
		//　本店だったらソートされないぜ
		if (pageParent != "AvatarBook") {
			isChange = true;
			// Each of the four column handlers writes its own SortColumn value and shows only its
			// own checker, so exactly one of the four is visible after any of them runs.
			costumeBoxSort.SortColumn = 1;
			setButtonColor (GameObject.Find ("01ButtonCost"), Color.white);
			setButtonColor (GameObject.Find ("02ButtonRank"), Color.gray);
			setButtonColor (GameObject.Find ("03ButtonReceiveOrder"), Color.gray);
			setButtonColor (GameObject.Find ("04ButtonLocked"), Color.gray);
		}
	}

	/// <summary>
	/// Rankボタンを押した時
	/// </summary>
	public void SetRank(){

		isChange = true;
		costumeBoxSort.SortColumn = 2;
		setButtonColor( GameObject.Find ("01ButtonCost"), Color.gray );
		setButtonColor( GameObject.Find ("02ButtonRank"), Color.white );
		setButtonColor( GameObject.Find ("03ButtonReceiveOrder"), Color.gray );
		setButtonColor( GameObject.Find ("04ButtonLocked"), Color.gray );
	}

	/// <summary>
	/// ReceiveOrderボタンを押した時
	/// </summary>
	public void SetReceiveOrder(){

		isChange = true;
		costumeBoxSort.SortColumn = 0;
		setButtonColor (GameObject.Find ("01ButtonCost"), Color.gray);
		setButtonColor (GameObject.Find ("02ButtonRank"), Color.gray);
		setButtonColor (GameObject.Find ("03ButtonReceiveOrder"), Color.white);
		setButtonColor (GameObject.Find ("04ButtonLocked"), Color.gray);
	}

	/// <summary>
	/// Lockedボタンを押した時
	/// </summary>
	public void SetLocked(){

		isChange = true;
		costumeBoxSort.SortColumn = 3;
		setButtonColor (GameObject.Find ("01ButtonCost"), Color.gray);
		setButtonColor (GameObject.Find ("02ButtonRank"), Color.gray);
		setButtonColor (GameObject.Find ("03ButtonReceiveOrder"), Color.gray);
		setButtonColor (GameObject.Find ("04ButtonLocked"), Color.white);
	}

	/// <summary>
	/// Assendボタンを押した時
	/// </summary>
	public void SetButtonAssend(){

		isChange = true;
		// The two direction handlers keep exactly one of the two checkers shown, matching
		// SortSetting 0 or 1.
		costumeBoxSort.SortSetting = 0;

		setButtonColor (GameObject.Find ("01ButtonAssend"), Color.white);
		setButtonColor (GameObject.Find ("02ButtonDescend"), Color.gray);
	}

	/// <summary>
	/// Descendボタンを押した時
	/// </summary>
	public void SetButtonDescend(){

		isChange = true;
		costumeBoxSort.SortSetting = 1;

		setButtonColor (GameObject.Find ("01ButtonAssend"), Color.gray);
		setButtonColor (GameObject.Find ("02ButtonDescend"), Color.white);
	}

	/// <summary>
	/// CloseButton
	/// </summary>
	public void SetCloseButton(){

		// Close looks up the parent again and calls SetSortMenuClose(false); nothing is handed
		// back to the parent or written to PlayerPrefs here. A pageParent matching none of the
		// names closes nothing.
		ParentObj = GameObject.Find (pageParent);
		if (pageParent == "AvatarBox") {
			ParentObj.GetComponent<AvatarBox> ().SetSortMenuClose (false);
		} else if (pageParent == "AvatarChange") {
			ParentObj.GetComponent<AvatarChange> ().SetSortMenuClose (false);
		} else if (pageParent == "AvatarEnhance") {
			ParentObj.GetComponent<AvatarBox> ().SetSortMenuClose (false);
		} else if (pageParent == "AvatarRecycle") {
			ParentObj.GetComponent<AvatarRecycle> ().SetSortMenuClose (false);
		} else if (pageParent == "AvatarBook") {
			ParentObj.GetComponent<AvatarBook> ().SetSortMenuClose (false);
		}

		isChange = false;
	}

	/// <summary>
	/// OKButton
	/// </summary>
	public void SetOKButton(){

		// OK hands the edited object to the parent and calls SetSortMenuClose(true), using the
		// same page-to-component mapping as Close; AvatarEnhance again goes through AvatarBox.
		ParentObj = GameObject.Find (pageParent);
		if (pageParent == "AvatarBox") {
			ParentObj.GetComponent<AvatarBox> ().costumeBoxSort = costumeBoxSort;
			ParentObj.GetComponent<AvatarBox> ().SetSortMenuClose (true);
		} else if (pageParent == "AvatarChange") {
			ParentObj.GetComponent<AvatarChange> ().costumeBoxSort = costumeBoxSort;
			ParentObj.GetComponent<AvatarChange> ().SetSortMenuClose (true);
		} else if (pageParent == "AvatarEnhance") {
			ParentObj.GetComponent<AvatarBox> ().costumeBoxSort = costumeBoxSort;
			ParentObj.GetComponent<AvatarBox> ().SetSortMenuClose (true);
		} else if( pageParent == "AvatarRecycle" ) {
			ParentObj.GetComponent<AvatarRecycle> ().costumeBoxSort = costumeBoxSort;
			ParentObj.GetComponent<AvatarRecycle> ().SetSortMenuClose (true);
		} else if( pageParent == "AvatarBook"){
			ParentObj.GetComponent<AvatarBook> ().costumeBoxSort = costumeBoxSort;
			ParentObj.GetComponent<AvatarBook> ().SetSortMenuClose (true);
		}

		// This store into MC_Config and the save below run for every page, including a pageParent
		// matching none of the branches above.
		Singleton<MC_Config> .getInstance.avatarBoxSort = costumeBoxSort;
		string jsonData = Singleton<MC_PlayerPrefs>.getInstance.Serialize<AvatarBoxSort> (Singleton<MC_Config> .getInstance.avatarBoxSort);

		// The key is chosen exactly as Start chooses it, so the next opening of this menu on the
		// same page reads back what was saved here.
		if (pageParent == "AvatarBook") {
			PlayerPrefs.SetString ("avatarBookSort", jsonData );
		}else if( pageParent == "AvatarChange" ){
			PlayerPrefs.SetString ("avatarChangeSort", jsonData );
		} else {
			PlayerPrefs.SetString ("avatarBoxSort", jsonData );
		}

		// PlayerPrefs.Save writes modified prefs to disk now rather than only when the application
		// quits.
		PlayerPrefs.Save ();

		isChange = false;
	}

	/// <summary>
	/// UIの初期読み込み
	/// </summary>
	void InitLoadView(){

		// Only forwards to SetUiSprite.
		this.SetUiSprite ();
	}

	/// <summary>
	/// スプライトの読み込み
	/// </summary>
	void SetUiSprite(){

		// Every sprite is loaded from the bundle returned for "uiparts", by the asset name
		// "<name>.png"; one checker sprite is shared by all Checker children.
		AssetBundle uiParts = Singleton<AssetBundleMng> .getInstance.getAssetBundle ( "uiparts" );

		Sprite spr = null;
		Sprite sprChecker = uiParts.LoadAsset<Sprite> (string.Format ("{0}.png", "Sort_Checker"));

		spr = uiParts.LoadAsset<Sprite> (string.Format ("{0}.png", "Sort_Costume_Background"));
		transform.FindChild ("Background").GetComponent<Image> ().sprite = spr;
		// Visible labels come from MC_CommonText keys; the character section title joins two keys,
		// "SortMenu_Wear" then "SortMenu_Character".
		transform.FindChild ("01CostumeBoxSortManuText").GetComponent<Text> ().text = Singleton<MC_CommonText>.getInstance.Get ("SortMenu_WindowTitle");

		GameObject EquipmentCharacterTable = transform.FindChild ("02EquipmentCharacterTable").gameObject;
		EquipmentCharacterTable.transform.FindChild ("0201EquipmentCharacterTableText").GetComponent<Text> ().text =
			Singleton<MC_CommonText> .getInstance.Get ("SortMenu_Wear") + Singleton<MC_CommonText> .getInstance.Get ("SortMenu_Character");

		GameObject CharacterIconTable = EquipmentCharacterTable.transform.FindChild ("0202CharacterIconTable").gameObject;
		spr = uiParts.LoadAsset<Sprite> (string.Format ("{0}.png", "Costume_Detail_Icon_Miku"));
		CharacterIconTable.transform.FindChild ("01MikuIcon").GetComponent<Image> ().sprite = spr;
		CharacterIconTable.transform.FindChild ("01MikuIcon").transform.FindChild ("Checker").GetComponent<Image> ().sprite = sprChecker;

		spr = uiParts.LoadAsset<Sprite> (string.Format ("{0}.png", "Costume_Detail_Icon_Rin"));
		CharacterIconTable.transform.FindChild ("02RinIcon").GetComponent<Image> ().sprite = spr;
		CharacterIconTable.transform.FindChild ("02RinIcon").transform.FindChild ("Checker").GetComponent<Image> ().sprite = sprChecker;

		spr = uiParts.LoadAsset<Sprite> (string.Format ("{0}.png", "Costume_Detail_Icon_Kaito"));
		CharacterIconTable.transform.FindChild ("05KaitoIcon").GetComponent<Image> ().sprite = spr;
		CharacterIconTable.transform.FindChild ("05KaitoIcon").transform.FindChild ("Checker").GetComponent<Image> ().sprite = sprChecker;

		spr = uiParts.LoadAsset<Sprite> (string.Format ("{0}.png", "Costume_Detail_Icon_Luka"));
		CharacterIconTable.transform.FindChild ("04LukaIcon").GetComponent<Image> ().sprite = spr;
		CharacterIconTable.transform.FindChild ("04LukaIcon").transform.FindChild ("Checker").GetComponent<Image> ().sprite = sprChecker;

		spr = uiParts.LoadAsset<Sprite> (string.Format ("{0}.png", "Costume_Detail_Icon_Meiko"));
		CharacterIconTable.transform.FindChild ("06MeikoIcon").GetComponent<Image> ().sprite = spr;
		CharacterIconTable.transform.FindChild ("06MeikoIcon").transform.FindChild ("Checker").GetComponent<Image> ().sprite = sprChecker;

		spr = uiParts.LoadAsset<Sprite> (string.Format ("{0}.png", "Costume_Detail_Icon_Len"));
		CharacterIconTable.transform.FindChild ("03LenIcon").GetComponent<Image> ().sprite = spr;
		CharacterIconTable.transform.FindChild ("03LenIcon").transform.FindChild ("Checker").GetComponent<Image> ().sprite = sprChecker;

		// Part buttons are reached with Transform.FindChild relative to this menu. Unlike
		// GameObject.Find, that also finds inactive children, so these buttons get sprites even
		// after InitLoad has deactivated them on AvatarChange.
		GameObject PartsNameTable = EquipmentCharacterTable.transform.FindChild ("0203PartsNameTable").gameObject;
		spr = uiParts.LoadAsset<Sprite> (string.Format ("{0}.png", "Sort_Costume_Button_Orange"));
		PartsNameTable.transform.FindChild ("01PartsButtonHair").GetComponent<Image> ().sprite = spr;
		PartsNameTable.transform.FindChild ("01PartsButtonHair").transform.FindChild ("ButtonText").GetComponent<Text> ().text = Singleton<MC_CommonText>.getInstance.Get ("SortMenu_Head");
		PartsNameTable.transform.FindChild ("01PartsButtonHair").transform.FindChild ("Checker").GetComponent<Image> ().sprite = sprChecker;

		PartsNameTable.transform.FindChild ("02PartsButtonClothes").GetComponent<Image> ().sprite = spr;
		PartsNameTable.transform.FindChild ("02PartsButtonClothes").transform.FindChild ("ButtonText").GetComponent<Text> ().text = Singleton<MC_CommonText>.getInstance.Get ("SortMenu_Clothe");
		PartsNameTable.transform.FindChild ("02PartsButtonClothes").transform.FindChild ("Checker").GetComponent<Image> ().sprite = sprChecker;

		PartsNameTable.transform.FindChild ("03PartsButtonArms").GetComponent<Image> ().sprite = spr;
		PartsNameTable.transform.FindChild ("03PartsButtonArms").transform.FindChild ("ButtonText").GetComponent<Text> ().text = Singleton<MC_CommonText>.getInstance.Get ("SortMenu_Arms");
		PartsNameTable.transform.FindChild ("03PartsButtonArms").transform.FindChild ("Checker").GetComponent<Image> ().sprite = sprChecker;

		GameObject DisplayOrderTable = transform.FindChild ("03DisplayOrderTable").gameObject;
		DisplayOrderTable.transform.FindChild ("0301DisplayOrderTableText").GetComponent<Text> ().text = Singleton<MC_CommonText>.getInstance.Get ("SortMenu_SortTypeTitle");

		// This table and the ones below are found with GameObject.Find across the whole scene,
		// unlike the relative lookups above, so they must be active and their names unique in the
		// scene.
		GameObject DispalyOrderTable01 = GameObject.Find ("0302DispalyOrderTable01");
		spr = uiParts.LoadAsset<Sprite> (string.Format ("{0}.png", "Sort_Costume_Button_Green"));
		// The cost button's label is not set here; InitLoad chooses it per page.
		DispalyOrderTable01.transform.FindChild ("01ButtonCost").GetComponent<Image> ().sprite = spr;
		DispalyOrderTable01.transform.FindChild ("01ButtonCost").transform.FindChild ("Checker").GetComponent<Image> ().sprite = sprChecker;

		DispalyOrderTable01.transform.FindChild ("02ButtonRank").GetComponent<Image> ().sprite = spr;
		DispalyOrderTable01.transform.FindChild ("02ButtonRank").transform.FindChild ("ButtonText").GetComponent<Text> ().text = Singleton<MC_CommonText>.getInstance.Get ("SortMenu_Rank");
		DispalyOrderTable01.transform.FindChild ("02ButtonRank").transform.FindChild ("Checker").GetComponent<Image> ().sprite = sprChecker;

		DispalyOrderTable01.transform.FindChild ("03ButtonReceiveOrder").GetComponent<Image> ().sprite = spr;
		// The receive-order label is filled only when blank, so text already set on it in the
		// scene is kept.
		if (DispalyOrderTable01.transform.FindChild ("03ButtonReceiveOrder").transform.FindChild ("ButtonText").GetComponent<Text> ().text == string.Empty) {
			DispalyOrderTable01.transform.FindChild ("03ButtonReceiveOrder").transform.FindChild ("ButtonText").GetComponent<Text> ().text = Singleton<MC_CommonText>.getInstance.Get ("SortMenu_GetId");
		}
		DispalyOrderTable01.transform.FindChild ("03ButtonReceiveOrder").transform.FindChild ("Checker").GetComponent<Image> ().sprite = sprChecker;

		DispalyOrderTable01.transform.FindChild ("04ButtonLocked").GetComponent<Image> ().sprite = spr;
		DispalyOrderTable01.transform.FindChild ("04ButtonLocked").transform.FindChild ("ButtonText").GetComponent<Text> ().text = Singleton<MC_CommonText>.getInstance.Get ("SortMenu_Favorite");
		DispalyOrderTable01.transform.FindChild ("04ButtonLocked").transform.FindChild ("Checker").GetComponent<Image> ().sprite = sprChecker;
		DispalyOrderTable01.transform.FindChild ("04ButtonLocked").transform.FindChild ("Checker").GetComponent<Image> ().sprite.name = sprChecker.name;

		GameObject DispalyOrderTable02 = GameObject.Find ("0302DispalyOrderTable02");
		spr = uiParts.LoadAsset<Sprite> (string.Format ("{0}.png", "Sort_Costume_Button_White"));
		DispalyOrderTable02.transform.FindChild ("01ButtonAssend").GetComponent<Image> ().sprite = spr;
		DispalyOrderTable02.transform.FindChild ("01ButtonAssend").transform.FindChild ("ButtonText").GetComponent<Text> ().text = Singleton<MC_CommonText>.getInstance.Get ("SortMenu_Assend");
		DispalyOrderTable02.transform.FindChild ("01ButtonAssend").transform.FindChild ("Checker").GetComponent<Image> ().sprite = sprChecker;

		DispalyOrderTable02.transform.FindChild ("02ButtonDescend").GetComponent<Image> ().sprite = spr;
		DispalyOrderTable02.transform.FindChild ("02ButtonDescend").transform.FindChild ("ButtonText").GetComponent<Text> ().text = Singleton<MC_CommonText>.getInstance.Get ("SortMenu_Descend");
		DispalyOrderTable02.transform.FindChild ("02ButtonDescend").transform.FindChild ("Checker").GetComponent<Image> ().sprite = sprChecker;

		// The close and OK buttons get their own sprites and localized labels; their clicks are
		// expected to reach SetCloseButton and SetOKButton.
		GameObject ConfirmButtonTable = GameObject.Find ("04ConfirmButtonTable").gameObject;
		spr = uiParts.LoadAsset<Sprite> (string.Format ("{0}.png", "Sort_Card_Button_Close"));
		ConfirmButtonTable.transform.FindChild ("01CloseButton").GetComponent<Image> ().sprite = spr;
		ConfirmButtonTable.transform.FindChild ("01CloseButton").GetComponent<Image> ().sprite.name = spr.name;
		ConfirmButtonTable.transform.FindChild ("01CloseButton").transform.FindChild ("ButtonText").GetComponent<Text> ().text = Singleton<MC_CommonText>.getInstance.Get ("SortMenu_Close");

		spr = uiParts.LoadAsset<Sprite> (string.Format ("{0}.png", "Sort_Button_OK"));
		ConfirmButtonTable.transform.FindChild ("02OKButton").GetComponent<Image> ().sprite = spr;
		ConfirmButtonTable.transform.FindChild ("02OKButton").GetComponent<Image> ().sprite.name = spr.name;
		ConfirmButtonTable.transform.FindChild ("02OKButton").transform.FindChild ("ButtonText").GetComponent<Text> ().text = Singleton<MC_CommonText>.getInstance.Get ("SortMenu_Submit");
	}

	/// <summary>
	/// CostumeSortのセット
	/// </summary>
	public void SetCostumeSort(AvatarBoxSort data, AvatarBoxSort setData)
	{
		//中身のコピー
		// キャラクター
		for (int i = 0; i < setData.SortCharacter.Length; i++) {
			// Copies element by element into data's existing arrays, with loop bounds taken from
			// setData, so data's arrays must be at least as long as setData's. data keeps its own
			// array instances and none of setData's arrays are shared.
			data.SortCharacter [i] = setData.SortCharacter [i];
		}

		// ソート順
		data.SortSetting = setData.SortSetting;

		// ボックスに入っているアイテムの表示切り替え
		for (int i = 0; i < setData.SortItme.Length; i++) {
			data.SortItme [i] = setData.SortItme [i];
		}

		// 並び順
		data.SortColumn = setData.SortColumn;

		// Copying always clears data.isFirst, whatever setData holds.
		data.isFirst = false;
	}

	/// <summary>
	/// CostumeSortのセット
	/// </summary>
	public void SetCostumeBoxSort( AvatarBoxSort SortData )
	{
		// Overwrites the menu's current settings in place from SortData; only the data changes,
		// and the checkers on screen are not refreshed here.
		SetCostumeSort (costumeBoxSort, SortData);
	}

	/// <summary>
	/// 設定されてるCostumeSortの中身をクラスごと渡す
	/// </summary>
	public AvatarBoxSort GetCostumeBoxSort()
	{
		// Returns the object the menu edits, not a copy, so later button presses also change what
		// the caller holds.
		return costumeBoxSort;
	}
	/// <summary>
	/// Brings each Checker in line with the loaded settings. Character icons are listed by flag
	/// index, not by display order.
	/// </summary>
	void InitLoad(){
		// キャラクター
		setButtonColor (GameObject.Find ("01MikuIcon"), costumeBoxSort.SortCharacter [0]);
		setButtonColor (GameObject.Find ("02RinIcon"), costumeBoxSort.SortCharacter [1]);
		setButtonColor (GameObject.Find ("03LenIcon"), costumeBoxSort.SortCharacter [2]);
		setButtonColor (GameObject.Find ("06MeikoIcon"), costumeBoxSort.SortCharacter [5]);
		setButtonColor (GameObject.Find ("04LukaIcon"), costumeBoxSort.SortCharacter [3]);
		setButtonColor (GameObject.Find ("05KaitoIcon"), costumeBoxSort.SortCharacter [4]);

		// ボックスに入っているアイテムの表示切り替え
		setButtonColor (GameObject.Find ("01PartsButtonHair"), costumeBoxSort.SortItme [0]);
		setButtonColor (GameObject.Find ("02PartsButtonClothes"), costumeBoxSort.SortItme [1]);
		setButtonColor (GameObject.Find ("03PartsButtonArms"), costumeBoxSort.SortItme [2]);

		// 並び順
		if (costumeBoxSort.SortColumn == 1) {
			setButtonColor (GameObject.Find ("01ButtonCost"), Color.white);
		}else {
			setButtonColor (GameObject.Find ("01ButtonCost"), Color.gray);
		}
		if (costumeBoxSort.SortColumn == 2) {
			setButtonColor (GameObject.Find ("02ButtonRank"), Color.white);
		}else {
			setButtonColor (GameObject.Find ("02ButtonRank"), Color.gray);
		}
		if (costumeBoxSort.SortColumn == 0) {
			setButtonColor (GameObject.Find ("03ButtonReceiveOrder"), Color.white);
		}else {
			setButtonColor (GameObject.Find ("03ButtonReceiveOrder"), Color.gray);
		}
		if (costumeBoxSort.SortColumn == 3) {
			setButtonColor (GameObject.Find ("04ButtonLocked"), Color.white);
		}else {
			setButtonColor (GameObject.Find ("04ButtonLocked"), Color.gray);
		}

		// ソート順
		if (costumeBoxSort.SortSetting == 0) {
			setButtonColor (GameObject.Find ("01ButtonAssend"), Color.white);
			setButtonColor (GameObject.Find ("02ButtonDescend"), Color.gray);
		} else {
			setButtonColor (GameObject.Find ("01ButtonAssend"), Color.gray);
			setButtonColor (GameObject.Find ("02ButtonDescend"), Color.white);
		}

		// On AvatarChange the three part buttons are deactivated after their checkers are set.
		// Later lookups of them by GameObject.Find return null, which setButtonColor skips.
		if (pageParent == "AvatarChange") {
			GameObject.Find ("01PartsButtonHair").SetActive (false);
			GameObject.Find ("02PartsButtonClothes").SetActive (false);
			GameObject.Find ("03PartsButtonArms").SetActive (false);
		}

		// 本店
		if (pageParent == "AvatarBook") {
			// On AvatarBook the cost button is relabelled with the "SortMenu_CostumeID" text and
			// its checker is forced on whatever SortColumn holds. The other three buttons are made
			// non-interactable and their checkers hidden, so this layout always shows the one
			// column.
			GameObject.Find ("01ButtonCost").transform.FindChild ("ButtonText").GetComponent<Text> ().text = Singleton<MC_CommonText>.getInstance.Get ("SortMenu_CostumeID");
			GameObject.Find ("01ButtonCost").transform.FindChild ("Checker").gameObject.SetActive (true);
			setButtonCollider (GameObject.Find ("02ButtonRank"), false);
			GameObject.Find ("02ButtonRank").transform.FindChild ("Checker").gameObject.SetActive (false);
			setButtonCollider (GameObject.Find ("03ButtonReceiveOrder"), false);
			GameObject.Find ("03ButtonReceiveOrder").transform.FindChild ("Checker").gameObject.SetActive (false);
			setButtonCollider (GameObject.Find ("04ButtonLocked"), false);
			GameObject.Find ("04ButtonLocked").transform.FindChild ("Checker").gameObject.SetActive (false);
		} else {
			// Every other page labels this button with the "SortMenu_Cost" text; its checker keeps
			// the state set from SortColumn above.
			GameObject.Find ("01ButtonCost").transform.FindChild ("ButtonText").GetComponent<Text> ().text = Singleton<MC_CommonText>.getInstance.Get ("SortMenu_Cost");
		}
	}		
}
