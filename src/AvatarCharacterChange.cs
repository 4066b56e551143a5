/*
 * Runs the screen where the user switches which owned character their avatar uses. Start skins the
 * navigation bar from the "uiparts" asset bundle, routes footer taps to OnEndTap and calls Init,
 * which reads the user id from local data, greys out all six character icons, re-enables those the
 * user owns and records the active one. An icon tap previews that character through the Avatar
 * component, and the commit button is enabled only when the previewed character differs from the
 * committed one held in SetOncharacterId. Committing saves the change, clears the avatar's new
 * flag and shows a result window whose close runs the commit animation.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// アバター切り替え
/// </summary>
public class AvatarCharacterChange : MonoBehaviour
{
	private Home cHome;
	private GameObject clothierAvatar;
	/// <summary>
	/// Values match CHARACTER_ID in L_USER_AVATAR rows and the 1–6 cases in Init and SelectCursor,
	/// so the three must stay in step.
	/// </summary>
	private enum characterList {
		Miku = 1,
		Rin = 2,
		Len = 3,
		Luka = 4,
		Kaito = 5,
		Meiko = 6
	}

	// Use this for initialization
	void Start() {
		// Reset here and set by OnDestroy, so OnEndTap can tell whether this screen is already
		// gone.
		this.isDestroy = false;

		//戻るボタン
		this.cHome = this.GetComponentInParent<Home>();
		
		//フッター
		this.cFooter = GameObject.Find("Footer").GetComponent<Footer>();
		// The footer's tap callback is replaced with this screen's handler, so a footer tap tears
		// this screen down.
		this.cFooter.onEndTap = this.OnEndTap;
		//タイトル部分
		GameObject NavigationBarObj = this.gameObject.transform.FindChild ("NavigationBar").gameObject;
		// The same bundle is fetched again in InitLoad for the icon and window sprites.
		AssetBundle AssetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle ("uiparts");

		//タイトルバー背景の貼り付け
		Sprite sp = (Sprite)AssetBundle.LoadAsset<Sprite> ("_UI_Title_Background" + ".png");
		// A missing sprite leaves the Image's existing sprite in place instead of clearing it.
		if (sp != null) {
			NavigationBarObj.GetComponent<Image> ().sprite = sp;
		}	

		// 戻るボタンの選択
		GameObject backButton = NavigationBarObj.transform.FindChild ("BackButton").gameObject;
		
		// 戻るボタンに画像を貼り付ける
		sp = (Sprite)AssetBundle.LoadAsset<Sprite> ("_UI_Title_Button_Back" + ".png");
		if (sp != null) {
			backButton.GetComponent<Image>().sprite = sp;
		}
		
		// 十字キーボタンの選択（現在ボタンの役割は無し、実行ボタンとして存在している）
		GameObject optionButton = NavigationBarObj.transform.FindChild ("OptionButton").gameObject;
		
		// 十字キーボタンに画像を貼り付ける
		sp = (Sprite)AssetBundle.LoadAsset<Sprite> ("_UI_Title_Button" + ".png");

		if (sp != null) {
			optionButton.GetComponent<Image>().sprite = sp;
		}
		
		// 初期化
		this.Init();
	}
	/// <summary>
	/// Destroy this instance.
	/// </summary>
	public void Destroy()			//最後に実行される
	{
		// isChange is set only when an icon tap previewed another character, so in that case the
		// user's avatar is reloaded through the coroutine; otherwise the stand and avatar view are
		// just hidden.
		if(this.isChange)
		{
			StartCoroutine(this.avatarController.UserAvatarReload(false,() =>{}));
		}
		else {
			this.avatarController.StandView(false);
			this.avatarController.avatarView(false);
		}
		// Cleared so a later call takes the hide-only branch.
		this.isChange = false;
	}
	private void OnDestroy()
	{
		// The footer still holds OnEndTap after this object is destroyed, so this flag makes a
		// later footer tap return early.
		this.isDestroy = true;
	}
	private void OnEndTap(string menuname)
	{
		if (this.isDestroy)
		{
			return;
		}
		// The menuname argument is not used; any footer tap destroys this screen, the "UserAvatar"
		// object and hides the stand.
		GameObject.Destroy(this.gameObject);
		GameObject.Destroy(GameObject.Find("UserAvatar"));
		this.cHome.ToggleStand(false);
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init() {

		// Stays false until InitLoad has assigned every sprite.
		this.isInitEnd = false;
		// The null condition is passed to loadData, and only the first row's USER_ID is read, so
		// at least one status row must exist.
		List<U_STATUS> status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND);	//LocalDBから

		this.userId = status[0].USER_ID;
		// Commit stays disabled until a tap previews a character other than the committed one.
		this.IsSetExecButton(false);			//決定ボタンを無効化

		List<L_USER_AVATAR> avatarlList = null;

		//CharacterSelectWindowの選択
		this.CharacterSelectionWindowGrid = GameObject.Find("CharacterSelectionWindowGrid");
		// All six icons start greyed and non-interactable; the loop below re-enables only
		// characters with an owned avatar row.
		this.turnIconsDisplay(this.CharacterSelectionWindowGrid.transform.FindChild("Button01MikuIcon").gameObject, false);
		this.turnIconsDisplay(this.CharacterSelectionWindowGrid.transform.FindChild("Button02RinIcon").gameObject, false);
		this.turnIconsDisplay(this.CharacterSelectionWindowGrid.transform.FindChild("Button03LenIcon").gameObject, false);
		this.turnIconsDisplay(this.CharacterSelectionWindowGrid.transform.FindChild("Button04LukaIcon").gameObject, false);
		this.turnIconsDisplay(this.CharacterSelectionWindowGrid.transform.FindChild("Button05KaitoIcon").gameObject, false);
		this.turnIconsDisplay(this.CharacterSelectionWindowGrid.transform.FindChild("Button06MeikoIcon").gameObject, false);

		this.isBackButton = false;
		this.clothierAvatar = GameObject.Find("Avatar");
		// The Avatar component sits on this same GameObject and drives the preview, the commit and
		// the result callback.
		this.avatarController = this.gameObject.GetComponent<Avatar>();
		this.avatarController.avatarView(true);
		this.avatarController.StandView(true);

		//全アバター所持リストを取得
		avatarlList = this.GetAvatarList(0);

		// GetAvatarList returns null rather than an empty list, so this check also covers a user
		// with no rows.
		if (avatarlList != null) {		//値が取得できる場合
			foreach (var avatar in avatarlList) {
				//所持キャラアイコンの有効化
				switch (avatar.CHARACTER_ID) {
				case 1:		//MIKU
					//表示する
					this.turnIconsDisplay(this.CharacterSelectionWindowGrid.transform.FindChild("Button01MikuIcon").gameObject, true);
					break;
				case 2:		//RIN
					this.turnIconsDisplay(this.CharacterSelectionWindowGrid.transform.FindChild("Button02RinIcon").gameObject, true);
					break;
				case 3:		//LEN
					this.turnIconsDisplay(this.CharacterSelectionWindowGrid.transform.FindChild("Button03LenIcon").gameObject, true);
					break;
				case 4:		//LUKA
					this.turnIconsDisplay(this.CharacterSelectionWindowGrid.transform.FindChild("Button04LukaIcon").gameObject, true);
					break;
				case 5:		//KAITO
					this.turnIconsDisplay(this.CharacterSelectionWindowGrid.transform.FindChild("Button05KaitoIcon").gameObject, true);
					break;
				case 6:		//MEIKO
					this.turnIconsDisplay(this.CharacterSelectionWindowGrid.transform.FindChild("Button06MeikoIcon").gameObject, true);
					break;
				// A CHARACTER_ID outside 1–6 leaves every icon as it was.
				default:
					break;
				}
				// 装備中
				if (avatar.IS_ACTIVE == 1)
				{
					// If several rows have IS_ACTIVE 1, the last one wins. All three ids start
					// equal, so tapping the active icon returns early and commit stays disabled.
					this.selectedCharacter = avatar.CHARACTER_ID;
					this.avatarId = avatar.ID;
					this.characterId = avatar.CHARACTER_ID;
					this.SetOncharacterId = avatar.CHARACTER_ID;
				}
			}
			//IconCursorの位置を合わせる
			SelectCursor (this.selectedCharacter);
		}

		// Runs even when no avatar list was found, so the sprites are always assigned.
		this.InitLoad();
	}

	/// <summary>
	/// 画像のセットアップ
	/// </summary>
	private void InitLoad()
	{
		AssetBundle assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
		Sprite sp = null;
		// Sprites are looked up by fixed asset names; unlike Start, the results are assigned
		// without a null check.
		sp = assetBundle.LoadAsset<Sprite>("Costume_CharaChange_Background" + ".png");
		GameObject tempGameObj = this.gameObject.transform.FindChild("CharacterSelectionWindow").gameObject;
		tempGameObj.GetComponent<Image>().sprite = sp;
		tempGameObj = tempGameObj.transform.FindChild("CharacterSelectionWindowText").gameObject;
		tempGameObj.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Costume_CharacterSelection");


		//MIKUアイコン読み込み
		sp = assetBundle.LoadAsset<Sprite>("Costume_CharaChange_Miku" + ".png");
		// The grey tint set in Init multiplies this sprite, so disabled icons appear darkened.
		this.CharacterSelectionWindowGrid.transform.FindChild("Button01MikuIcon").GetComponent<Image>().sprite = sp;
		
		//Rinアイコン読み込み
		sp = assetBundle.LoadAsset<Sprite>("Costume_CharaChange_Rin" + ".png");
		this.CharacterSelectionWindowGrid.transform.FindChild("Button02RinIcon").GetComponent<Image>().sprite = sp;

		//Lenアイコン読み込み
		sp = assetBundle.LoadAsset<Sprite>("Costume_CharaChange_Len" + ".png");
		this.CharacterSelectionWindowGrid.transform.FindChild("Button03LenIcon").GetComponent<Image>().sprite = sp;

		//Lukaアイコン読み込み
		sp = assetBundle.LoadAsset<Sprite>("Costume_CharaChange_Luka" + ".png");
		this.CharacterSelectionWindowGrid.transform.FindChild("Button04LukaIcon").GetComponent<Image>().sprite = sp;
		
		//Kaitoアイコン読み込み
		sp = assetBundle.LoadAsset<Sprite>("Costume_CharaChange_Kaito" + ".png");
		this.CharacterSelectionWindowGrid.transform.FindChild("Button05KaitoIcon").GetComponent<Image>().sprite = sp;

		//Meikoアイコン読み込み
		sp = assetBundle.LoadAsset<Sprite>("Costume_CharaChange_Meiko" + ".png");
		this.CharacterSelectionWindowGrid.transform.FindChild("Button06MeikoIcon").GetComponent<Image>().sprite = sp;

		//IconCursor読み込み
		sp = assetBundle.LoadAsset<Sprite>("Costume_CharaChange_IconFrame" + ".png");
		// The cursor and the icons are siblings under the same grid, which lets SelectCursor copy
		// an icon's localPosition directly.
		this.CharacterSelectionWindowGrid.transform.FindChild("SelectedCursor").GetComponent<Image>().sprite = sp;
		//IconCursor上の「set」読み込み
		sp = assetBundle.LoadAsset<Sprite>("Costume_CharaChange_Icon_Set" + ".png");
		// The "set" image is a child of the cursor, so it moves with the cursor.
		this.CharacterSelectionWindowGrid.transform.FindChild("SelectedCursor").transform.FindChild("SelectedCursorText").GetComponent<Image>().sprite = sp;

		// 衣装変更決定ボタン
		sp = assetBundle.LoadAsset<Sprite>("Button_Circle" + ".png");
		tempGameObj = this.gameObject.transform.FindChild("CommitAvatarButton").gameObject;
		tempGameObj.GetComponent<Image>().sprite = sp;
		tempGameObj = tempGameObj.transform.FindChild("ChangeCommitButtonText").gameObject;
		tempGameObj.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Costume_Commit");
		
		// スタンド表示、画像をセットしたのち、非表示から表示に切り替え
		this.cHome.ToggleStand(true);

		// キャラクター領域（スタンド）画像の読み込み
		sp = assetBundle.LoadAsset<Sprite>("Costume_ChangeOfClothes_Stand" + ".png");
		// Found by name across the scene, not under this object.
		GameObject standObj = GameObject.Find("Stand");
		standObj.GetComponent<Image>().sprite = sp;

		// Public and set last, so other code can check that the screen has finished setting up.
		this.isInitEnd = true;
	}

	/// <summary>
	/// 実行ボタンの有効と無効を切り替える
	/// isView : true 有効 , false 無効
	/// </summary>
	/// <param name="isView"></param>
	public void SetExecButton(bool isView)
	{
		bool tempIsView = isView;
		
		// The button is looked up by name on every call rather than cached.
		Button registButton = this.gameObject.transform.FindChild("CommitAvatarButton").GetComponent<Button>();
		registButton.interactable = tempIsView;
	}

	/// <summary>
	/// 衣装変更ボタンを押した時に処理
	/// </summary>
	public void OnCommitAvatarButtonClick()
	{
		//アバター情報の更新
		if (this.avatarId > 0) {
			// OnResult is assigned before CommitAvatarChara runs, so the callback is in place when
			// the result arrives. The window routes all four button callbacks to onWindowClick.
			this.avatarController.OnResult = delegate() {
				
				Dictionary<string, string> dict = new Dictionary<string, string>();
				
				dict.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
				dict.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get("Costume_Change"));
				dict.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Costume_CharacterChange") + Singleton<MC_CommonText>.getInstance.Get("Message_Success2"));
				
				// The window name "Costume_Change" is the one case onWindowClick handles.
				Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Costume_Change", dict, MC_WindowMng.E_BTN_TYPE.ONE, 0f,
				                                                    this.onWindowClick, this.onWindowClick, this.onWindowClick, this.onWindowClick);
			};
			// The avatarId > 0 guard skips the commit while avatarId is still 0, which happens
			// when no active row was found and no icon has been previewed.
			this.avatarController.CommitAvatarChara(this.userId, this.avatarId);
			//new衣装の表示削除する
			MC_AvatarItem itemController = this.GetComponent<MC_AvatarItem>();
			// Clears the new flag only for the avatar that was just committed.
			itemController.UpdateIsNewOff (this.avatarId);
			
			// IconCursorの位置を変更する
			SelectCursor (this.characterId);
			// 決定ボタンを無効化する
			this.IsSetExecButton (false);
			
			// After this, tapping the committed character again returns early. Previewing another
			// and coming back leaves isChangeCharacter false.
			this.SetOncharacterId = this.characterId;//決定したキャラ
		}
	}

	/// <summary>
	/// ボタン01MIKUアイコン決定ボタン
	/// </summary>
	public void OnButton01MikuIconClick()
	{
		// OnTapping blocks a second tap while a preview is running; the checkChangeAvatar callback
		// clears it, as does the same-character early return.
		if (this.OnTapping) {
			return;
		}
		this.OnTapping = true;
		// Example: tempId is 1, so when characterId is already 1 the handler returns without
		// reloading.
		int tempId = (int)characterList.Miku;
		// 現在と同じ
		if (this.characterId == tempId) {
			this.OnTapping = false;
			return;
		}
		List<L_USER_AVATAR> avatarlList = null;
		avatarlList = this.GetAvatarList(tempId);
		if (avatarlList != null)
		{
			// 決定ボタンを無効化する
			this.IsSetExecButton(false);

			//アバター情報の変更
			this.avatarId = avatarlList [0].ID;

			// Example: with 3 committed and 1 being previewed, tapping 3 sets this to false, so
			// commit stays disabled after the preview.
			if (this.SetOncharacterId == avatarlList [0].CHARACTER_ID)
			{
				this.isChangeCharacter = false;
			}
			else
			{
				this.isChangeCharacter = true;
			}
			this.characterId = avatarlList [0].CHARACTER_ID;

			// Marks that the shown avatar may differ from the saved one, so Destroy reloads it.
			this.isChange = true;
			//アバター変更
			this.avatarController.ChangeAvatarChara(this.avatarId);
			// Commit is re-enabled only inside the callback, after checkChangeAvatar finishes, so
			// nothing can be committed while the avatar is still changing.
			StartCoroutine(this.avatarController.checkChangeAvatar(()=>{this.OnTapping = false;
				//決定ボタンを有効化
				if(this.isChangeCharacter)
				{
					this.IsSetExecButton(true);
				}
			}));
		}
	}

	/// <summary>
	/// ボタン02RINアイコン決定ボタン
	/// </summary>
	public void OnButton02RinIconClick()
	{
		// Same flow as the first icon handler, for character id 2.
		if (this.OnTapping) {
			return;
		}
		this.OnTapping = true;
		int tempId = (int)characterList.Rin;
		// 現在と同じ
		if (this.characterId == tempId) {
			this.OnTapping = false;
			return;
		}
		List<L_USER_AVATAR> avatarlList = null;
		avatarlList = this.GetAvatarList(tempId);
		if (avatarlList != null)
		{
			// 決定ボタンを無効化する
			this.IsSetExecButton(false);

			//アバター情報の変更
			this.avatarId = avatarlList [0].ID;
			
			if (this.SetOncharacterId == avatarlList [0].CHARACTER_ID)
			{
				this.isChangeCharacter = false;
			}
			else
			{
				this.isChangeCharacter = true;
			}
			this.characterId = avatarlList [0].CHARACTER_ID;
			
			this.isChange = true;
			//アバター変更
			this.avatarController.ChangeAvatarChara(this.avatarId);
			StartCoroutine(this.avatarController.checkChangeAvatar(()=>{this.OnTapping = false;
				//決定ボタンを有効化
				if(this.isChangeCharacter)
				{
					this.IsSetExecButton(true);
				}
			}));
		}
	}

	/// <summary>
	/// ボタン03lenアイコン決定ボタン
	/// </summary>
	public void OnButton03LenIconClick()
	{
		// Same flow as the first icon handler, for character id 3.
		if (this.OnTapping) {
			return;
		}
		this.OnTapping = true;
		int tempId = (int)characterList.Len;
		// 現在と同じ
		if (this.characterId == tempId) {
			this.OnTapping = false;
			return;
		}
		List<L_USER_AVATAR> avatarlList = null;
		avatarlList = this.GetAvatarList(tempId);
		if (avatarlList != null)
		{
			// 決定ボタンを無効化する
			this.IsSetExecButton(false);

			//アバター情報の変更
			this.avatarId = avatarlList [0].ID;
			
			if (this.SetOncharacterId == avatarlList [0].CHARACTER_ID)
			{
				this.isChangeCharacter = false;
			}
			else
			{
				this.isChangeCharacter = true;
			}
			this.characterId = avatarlList [0].CHARACTER_ID;
			
			this.isChange = true;
			//アバター変更
			this.avatarController.ChangeAvatarChara(this.avatarId);
			StartCoroutine(this.avatarController.checkChangeAvatar(()=>{this.OnTapping = false;
				//決定ボタンを有効化
				if(this.isChangeCharacter)
				{
					this.IsSetExecButton(true);
				}
			}));
		}
	}


	/// <summary>
	/// ボタン04lukaアイコン決定ボタン
	/// </summary>
	public void OnButton04LukaIconClick()
	{
		// Same flow as the first icon handler, for character id 4.
		if (this.OnTapping) {
			return;
		}
		this.OnTapping = true;
		int tempId = (int)characterList.Luka;
		// 現在と同じ
		if (this.characterId == tempId) {
			this.OnTapping = false;
			return;
		}
		List<L_USER_AVATAR> avatarlList = null;
		avatarlList = this.GetAvatarList(tempId);
		if (avatarlList != null)
		{
			//決定ボタンを無効化する
			this.IsSetExecButton(false);
			
			//アバター情報の変更
			this.avatarId = avatarlList [0].ID;
			
			if (this.SetOncharacterId == avatarlList [0].CHARACTER_ID)
			{
				this.isChangeCharacter = false;
			}
			else
			{
				this.isChangeCharacter = true;
			}
			this.characterId = avatarlList [0].CHARACTER_ID;
			
			this.isChange = true;
			//アバター変更
			this.avatarController.ChangeAvatarChara(this.avatarId);
			StartCoroutine(this.avatarController.checkChangeAvatar(()=>{this.OnTapping = false;
				//決定ボタンを有効化
				if(this.isChangeCharacter)
				{
					this.IsSetExecButton(true);
				}
			}));
		}
	}


	/// <summary>
	/// ボタン05kaitoアイコン決定ボタン
	/// </summary>
	public void OnButton05KaitoIconClick()
	{
		// Same flow as the first icon handler, for character id 5.
		if (this.OnTapping) {
			return;
		}
		this.OnTapping = true;
		int tempId = (int)characterList.Kaito;
		// 現在と同じ
		if (this.characterId == tempId) {
			this.OnTapping = false;
			return;
		}
		List<L_USER_AVATAR> avatarlList = null;
		avatarlList = this.GetAvatarList(tempId);
		if (avatarlList != null)
		{
			// 決定ボタンを無効化する
			this.IsSetExecButton(false);

			//アバター情報の変更
			this.avatarId = avatarlList [0].ID;
			
			if (this.SetOncharacterId == avatarlList [0].CHARACTER_ID)
			{
				this.isChangeCharacter = false;
			}
			else
			{
				this.isChangeCharacter = true;
			}
			this.characterId = avatarlList [0].CHARACTER_ID;
			
			this.isChange = true;
			//アバター変更
			this.avatarController.ChangeAvatarChara(this.avatarId);
			StartCoroutine(this.avatarController.checkChangeAvatar(()=>{this.OnTapping = false;
				//決定ボタンを有効化
				if(this.isChangeCharacter)
				{
					this.IsSetExecButton(true);
				}
			}));
		}
	}


	/// <summary>
	/// ボタン06meikoアイコン決定ボタン
	/// </summary>
	public void OnButton06MeikoIconClick()
	{
		// Same flow as the first icon handler, for character id 6.
		if (this.OnTapping) {
			return;
		}
		this.OnTapping = true;
		int tempId = (int)characterList.Meiko;
		// 現在と同じ
		if (this.characterId == tempId) {
			this.OnTapping = false;
			return;
		}
		List<L_USER_AVATAR> avatarlList = null;
		avatarlList = this.GetAvatarList(tempId);
		if (avatarlList != null)
		{
			// 決定ボタンを無効化する
			this.IsSetExecButton(false);

			//アバター情報の変更
			this.avatarId = avatarlList [0].ID;
			
			if (this.SetOncharacterId == avatarlList [0].CHARACTER_ID)
			{
				this.isChangeCharacter = false;
			}
			else
			{
				this.isChangeCharacter = true;
			}
			this.characterId = avatarlList [0].CHARACTER_ID;
			
			this.isChange = true;
			//アバター変更
			this.avatarController.ChangeAvatarChara(this.avatarId);
			StartCoroutine(this.avatarController.checkChangeAvatar( ()=>{this.OnTapping = false;
				//決定ボタンを有効化
				if(this.isChangeCharacter)
				{
					this.IsSetExecButton(true);
				}
			}));
		}
	}


	/// <summary>
	/// 戻るボタンを押した時に処理
	/// </summary>
	public void OnBackButtonClick()
	{
		// isBackButton blocks re-entry while the page change and object teardown run, and is reset
		// at the end.
		if(!this.isBackButton)
		{
			this.isBackButton = true;
			// When the game's target mode is StageSelect, the back button returns to the deck
			// selection page; in every other mode it returns to the avatar menu.
			if(Singleton<MC_GameMaster>.getInstance.TargetMode == FriendMode.StageSelect)
			{
				// 前ページに戻る
				this.cHome.changePage(Home.E_PAGE.DECK_SELECT);
				GameObject.Destroy(this.gameObject);
				GameObject.Destroy(GameObject.Find("UserAvatar"));
			}
			else
			{
				// 前ページに戻る
				this.cHome.changePage(Home.E_PAGE.AVATAR_MENU);
				GameObject.Destroy(this.gameObject);
				GameObject.Destroy(GameObject.Find("UserAvatar"));
			}
			// Like OnEndTap, the stand is hidden after this screen and "UserAvatar" are destroyed.
			this.cHome.ToggleStand(false);
			this.isBackButton = false;
		}
	}

	/// <summary>
	/// 所持アバターリストを取得
	/// </summary>
	/// <returns>所持アバターリスト</returns>
	private List<L_USER_AVATAR> GetAvatarList(int characterId)
	{
		
		// USER_ID is always a condition, and CHARACTER_ID is added only for ids above 0. So
		// GetAvatarList(0) returns every avatar the user owns, and GetAvatarList(4) returns only
		// character 4's avatars.
		Dictionary<string, object> where = new Dictionary<string, object>();
		List<L_USER_AVATAR> avatarlList = null;
		
		// ユーザID
		where.Add("USER_ID", this.userId);
		//キャラクターID
		if (characterId > 0)
		{
			where.Add("CHARACTER_ID", characterId);
		}

		List<L_USER_AVATAR> dataArray = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>(where, MC_LocalData.E_CONDITION.AND);

		// An empty result is turned into null, which is what every caller checks for.
		if (dataArray != null && dataArray.Count > 0)
		{
			avatarlList = dataArray;
		}
		return avatarlList;
	}

	//IconCursor(HyoujyouIcon)上部のCursorを選択キャラの位置に合わせる
	void SelectCursor(int characterId)
	{
		// An id outside 1–6, such as 0 when no row was active, leaves the cursor where it is.
		switch(characterId)
		{
		case 1:		//MIKU
			this.CharacterSelectionWindowGrid.transform.FindChild ("SelectedCursor").transform.localPosition = 
				this.CharacterSelectionWindowGrid.transform.FindChild ("Button01MikuIcon").transform.localPosition;
			break;
		case 2:		//RIN
			this.CharacterSelectionWindowGrid.transform.FindChild ("SelectedCursor").transform.localPosition = 
				this.CharacterSelectionWindowGrid.transform.FindChild ("Button02RinIcon").transform.localPosition;
			break;
		case 3:		//LEN
			this.CharacterSelectionWindowGrid.transform.FindChild ("SelectedCursor").transform.localPosition = 
				this.CharacterSelectionWindowGrid.transform.FindChild ("Button03LenIcon").transform.localPosition;
			break;
		case 4:		//LUKA
			this.CharacterSelectionWindowGrid.transform.FindChild ("SelectedCursor").transform.localPosition =
				this.CharacterSelectionWindowGrid.transform.FindChild ("Button04LukaIcon").transform.localPosition;
			break;
		case 5:		//KAITO
			this.CharacterSelectionWindowGrid.transform.FindChild ("SelectedCursor").transform.localPosition = 
				this.CharacterSelectionWindowGrid.transform.FindChild ("Button05KaitoIcon").transform.localPosition;
			break;
		case 6:		//MEIKO
			this.CharacterSelectionWindowGrid.transform.FindChild ("SelectedCursor").transform.localPosition =
				this.CharacterSelectionWindowGrid.transform.FindChild ("Button06MeikoIcon").transform.localPosition;
			break;
		default:
			break;
		}
	}

	//キャラアイコンの有効・無効を切り替え、無効時は灰色にする
	void turnIconsDisplay(GameObject targetGameObj, bool enableFlag)
	{
		// Both branches set interactable to the flag; only the tint differs, white for enabled and
		// gray for disabled.
		if (enableFlag) {
			//ボタンの切り替え
			targetGameObj.GetComponent<Button> ().interactable = enableFlag;
			//色の切り替え
			targetGameObj.GetComponent<Image> ().color = Color.white;
		} else {
			//ボタンの切り替え
			targetGameObj.GetComponent<Button> ().interactable = enableFlag;
			//色の切り替え
			targetGameObj.GetComponent<Image> ().color = Color.gray;
		}

	}

	/// <summary>
    /// 実行ボタンの有効・無効を設定する
    /// </summary>
    /// <param name="isSet">有効にするか</param>
    public void IsSetExecButton(bool isSet)
    {
        // Only forwards to SetExecButton.
        this.SetExecButton(isSet);

	}

	#region callback

	/// <summary>
	/// Handles only the commit result window: it closes window 0, then runs the character-change
	/// animation. Clicks from windows with any other name are ignored.
	/// </summary>
	public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
	{
		switch (go.name)
		{
		case "Costume_Change":
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			avatarController.commitCharacterAnimation();		//キャラ変更完了時アニメーション更新
			break;
		}
	}


	#endregion
	public bool isInitEnd;
	
	//外部クラス・コンポーネント
	private Footer cFooter;						//メニューへ戻るフッター
	
	public int ItemId;
		private int userId;							//ユーザID
	private int avatarId;						//アバターID
	private int characterId;					//キャラクターID
	
	/// <summary>
	/// Updated only when a commit succeeds locally; icon handlers compare against it to decide
	/// whether commit should be enabled.
	/// </summary>
	private int SetOncharacterId;	//決定済みのキャラ	//実行ボタンで変更後の値をいれなおし
	
	/// <summary>
	/// Set only in Init from the active row and used once to place the cursor.
	/// </summary>
	private int selectedCharacter;				//アイコンカーソル切り替え用
	
	private GameObject CharacterSelectionWindowGrid;	//キャラクター選択ウィンドウ内のGrid

	//チェンジフラグ
	private bool isChange;
	
	//アバター
	private Avatar avatarController;
	
	//バックボタンの処理

	private bool isBackButton;
	
	//ボタン二重タップ防止
	private bool OnTapping = false;

	/// <summary>
	/// The is destroy.
	/// </summary>
	private bool isDestroy;	

	/// <summary>
	/// キャラクター切り替え時の処理判定 
	/// </summary>
	private bool isChangeCharacter;
}
