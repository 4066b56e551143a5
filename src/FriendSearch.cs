/*
 * Friend search page. On Start it gathers its drawable parts, skins the navigation bar and content
 * boxes from the "uiparts" asset bundle, and fills its labels from the first locally stored
 * U_STATUS row. OnSearch validates the typed ID, converts it from display form to an internal ID,
 * and calls the search API. That API's callback reads the first local L_FRIEND row and either
 * shows a result dialog or opens the friend info page. Update drives the page's phase transitions.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FriendSearch : PageBase
{
	private Home cHome;
	private MC_Friend mFriend;
	/// <summary>
	/// Blocks repeated back presses; Init resets it each time the page is set up.
	/// </summary>
	private bool isBackButton = false;
	private GameObject Contents;
	private Sprite backgroundSprite;

	public U_STATUS uStatus { get; set; }

	// Use this for initialization.
	void Start(){
		cHome = GameObject.Find ("Home").GetComponent<Home> ();
		mFriend = GetComponent<MC_Friend> ();
		Contents = GameObject.Find ("Contents");


		// Walks every descendant of the object named keyName; each one carrying MC_DrawStyle is
		// registered as a part and hidden.
		MC_Master.actAllGameObject(GameObject.Find(this.keyName), delegate(GameObject go)
			{
				if(!go.GetComponent<MC_DrawStyle>()) return;
				addParts (go); go.SetActive (false);
			}, true
		);
		// Must run after Contents is found, because Init and InitLoad read children of Contents.
		Init ();
	}
	// Update is called once per frame.
	void Update ()
	{
		// DRAW returns to NONE after one frame, while HIDE waits until all part animations report
		// complete.
		switch (this.ePhase) {
		case E_PHASE.ACT_IN:
			this.updateActIn ();
			break;
		case E_PHASE.DRAW:
			ePhase = PageBase.E_PHASE.NONE;
			break;
		case E_PHASE.ACT_OUT:
			this.updateActOut ();
			break;
		case E_PHASE.HIDE:
			if (this.isPartsAnimComplete ()) {
				ePhase = PageBase.E_PHASE.NONE;
			}
			break;
		default:
			break;
		}
	}

	public  GameObject InvitationID { get; set; }
	public  GameObject InvitationLabel { get; set; }
	public  GameObject ReviewButton { get; set; }
	public  GameObject SearchBox { get; set; }
	public  GameObject SearchBoxLabel { get; set; }
	public  GameObject SearchButton { get; set; }
	public  GameObject SearchInput { get; set; }
	public  GameObject SearchInputLabel { get; set; }

	/*  初期化 */
	private void Init ()
	{
		GameObject tNavigationBar = this.gameObject.transform.FindChild ("NavigationBar").gameObject;
		AssetBundle assetBundle = AssetBundleMng.getInstance.getAssetBundle("uiparts");
		Sprite tSprite = assetBundle.LoadAsset<Sprite> ((string.Format ("{0}.png", "_UI_Title_Background")));
		// Each navigation-bar sprite is replaced only when the bundle has it; otherwise the
		// prefab's sprite stays.
		if (tSprite != null) {
			tNavigationBar.GetComponent<Image> ().sprite = tSprite;
		}

		GameObject BackButton = tNavigationBar.transform.FindChild ("BackButton").gameObject;
		tSprite = assetBundle.LoadAsset<Sprite> ((string.Format ("{0}.png", "_UI_Title_Button_Back")));
		if (tSprite != null) {
			BackButton.GetComponent<Image> ().sprite = tSprite;
		}
		GameObject OptionButton = tNavigationBar.transform.FindChild ("OptionButton").gameObject;
		tSprite = assetBundle.LoadAsset<Sprite> ((string.Format ("{0}.png", "_UI_Title_Button")));
		if (tSprite != null) {
			OptionButton.GetComponent<Image> ().sprite = tSprite;
		}

		Text tText = tNavigationBar.transform.FindChild ("Text").GetComponent<Text> ();
		tText.text = MC_CommonText.getInstance.Get ("FriendSearch");

		InvitationID = Contents.transform.FindChild ("InvitationID").gameObject;
		InvitationLabel = InvitationID.gameObject.transform.FindChild ("Text").gameObject;
		SearchBox = Contents.transform.FindChild ("SearchBox").gameObject;
		SearchBoxLabel = SearchBox.transform.FindChild ("Text").gameObject;
		SearchButton = Contents.transform.FindChild ("SearchButton").gameObject;
		SearchInput = Contents.transform.FindChild ("SearchInput").gameObject;
		SearchInputLabel = SearchInput.transform.FindChild ("Text").gameObject;

		// Takes the first U_STATUS row, so at least one row must exist locally; its USER_ID feeds
		// the displayed ID and the self-search check.
		this.uStatus = MC_LocalData.getInstance.loadData<U_STATUS> (null, MC_LocalData.E_CONDITION.AND)[0];

		this.isBackButton = false;

		// Chain order: Init finds the objects, InitLoad skins them, then InitView fills their
		// texts.
		this.InitLoad ();
	}

	// load.
	private void InitLoad ()
	{
		AssetBundle assetBundle = null;
		Sprite tSprite = null;

		assetBundle = AssetBundleMng.getInstance.getAssetBundle("uiparts");
		tSprite = assetBundle.LoadAsset<Sprite> ((string.Format ("{0}.png", "_UI_Background")));
		backgroundSprite = tSprite;
		tSprite = assetBundle.LoadAsset<Sprite> ((string.Format ("{0}.png", "_UI_Dialog_S_Background")));
		Contents.transform.FindChild ("InvitationID").gameObject.GetComponent<Image> ().sprite = tSprite;
		tSprite = assetBundle.LoadAsset<Sprite> ((string.Format ("{0}.png", "Card_Detail_Background")));
		Contents.transform.FindChild ("SearchBox").GetComponent<Image> ().sprite = tSprite;
		tSprite = assetBundle.LoadAsset<Sprite> ((string.Format ("{0}.png", "_UI_Dialog_S_Button_Yes")));
		Contents.transform.FindChild ("SearchButton").GetComponent<Image> ().sprite = tSprite;

		InitView ();
	}

	public void InitView(){
		// The displayed ID is shown in its display form, keeping any leading zeros it
		// carries.
		InvitationLabel.GetComponent<Text> ().text = string.Format(MC_CommonText.getInstance.Get ("FriendSearchUserId"), MC_User.ConvertDispUserID(uStatus.USER_ID));
		SearchBoxLabel.GetComponent<Text> ().text = MC_CommonText.getInstance.Get ("FriendSearchLabel");
		// Clearing both the field and its displayed Text means each InitView starts with an empty
		// search.
		SearchInput.GetComponent<InputField> ().text = string.Empty;
		SearchInputLabel.GetComponent<Text> ().text = string.Empty;
	}
	/*  ボタン.  */
	/* backボタンを押した時 */
	public void OnBackButtonClick ()
	{
		if (this.isBackButton == false) {
			// The flag is set before the page change, so taps during the out transition are
			// ignored.
			this.isBackButton = true;
			this.cHome.changePage (Home.E_PAGE.FRIEND_MENU);
			Destroy (GameObject.Find ("FriendAvatar"));
			this.ePhase = PageBase.E_PHASE.ACT_OUT;
		}
	}

	public void resultSearch(){
		// Only the first stored L_FRIEND row is treated as the search result; null or no rows
		// means no matching user.
		List<L_FRIEND> RsFriend = MC_LocalData.getInstance.loadData<L_FRIEND> (null, MC_LocalData.E_CONDITION.AND);
		Dictionary<string, string> _buttondic = new Dictionary<string, string> ();
		if (RsFriend == null || RsFriend.Count == 0) {
			_buttondic.Add (MC_WindowMng.KEY_C_BTN, MC_CommonText.getInstance.Get ("Close"));
			_createErrorDialog ("Message_NoTargetUser", 0, MC_CommonText.getInstance.Get ("Message_FriendSearchResult"), MC_CommonText.getInstance.Get ("Message_NoTargetUser"), MC_WindowMng.E_BTN_TYPE.ONE, _buttondic);
			return;
		} else if (RsFriend [0].STATE_ID == 2) {
			_buttondic.Add (MC_WindowMng.KEY_C_BTN, MC_CommonText.getInstance.Get ("Close"));
			_createErrorDialog ("Message_ApplyAlready", 0, MC_CommonText.getInstance.Get ("Message_FriendSearchResult"), MC_CommonText.getInstance.Get ("Message_ApplyAlready"), MC_WindowMng.E_BTN_TYPE.ONE, _buttondic);
			return;
		} else {
			switch (RsFriend [0].STATE_ID) {
			case 7:
				_buttondic.Add (MC_WindowMng.KEY_C_BTN, MC_CommonText.getInstance.Get ("Close"));
				_createErrorDialog ("Message_AppliedAlready", 0, MC_CommonText.getInstance.Get ("Message_FriendSearchResult"), MC_CommonText.getInstance.Get ("Message_AppliedAlready"), MC_WindowMng.E_BTN_TYPE.ONE, _buttondic);
				return;
			case 1:
				_buttondic.Add (MC_WindowMng.KEY_C_BTN, MC_CommonText.getInstance.Get ("Close"));
				_createErrorDialog ("Message_FriendAlready", 0, MC_CommonText.getInstance.Get ("Message_FriendSearchResult"), MC_CommonText.getInstance.Get ("Message_FriendAlready"), MC_WindowMng.E_BTN_TYPE.ONE, _buttondic);
				return;
			default:
				// The target ID is stored before the page change so it is already set when
				// FRIEND_INFO is opened.
				MC_GameMaster.getInstance.TargetFriendId = RsFriend [0].USER_ID;
				this.cHome.changePage (Home.E_PAGE.FRIEND_INFO);
				break;

			}
		}
	}

	private Input getSearchTextUIInput()
	{
		Transform TSearchInput = this.gameObject.transform.FindChild ("SearchInput");
		Transform TTextObj = TSearchInput.transform.FindChild( "Text" );
		Input inpuSearch = TTextObj.GetComponent<Input>();
		return inpuSearch;
	}

	public void OnSearch(){
		// Reads the InputField's displayed Text child rather than InputField.text.
		string loginText = SearchInputLabel.GetComponent<Text> ().text;
		U_STATUS uStatus = MC_LocalData.getInstance.loadData<U_STATUS> (null, MC_LocalData.E_CONDITION.AND)[0];
		Dictionary<string, string> _buttondic = new Dictionary<string, string> ();
		int searchID;
		// Both half-width and full-width spaces are stripped, so input made only of spaces counts
		// as empty.
		if (string.IsNullOrEmpty(loginText.Replace (" ", string.Empty).Replace ("　", string.Empty)) || uStatus == null) {
			// 未入力・ユーザIDなし
			_buttondic.Add (MC_WindowMng.KEY_C_BTN, MC_CommonText.getInstance.Get ("Close"));
			_createErrorDialog ("Message_NoUserID", 0, MC_CommonText.getInstance.Get ("Message_FriendSearchResult"), MC_CommonText.getInstance.Get ("Message_NoUserID"), MC_WindowMng.E_BTN_TYPE.ONE, _buttondic);
			return;
		} else if (loginText.Length != 9 || !int.TryParse(loginText, out searchID) || searchID < 0) {
			// 入力データが数値でない.
			_buttondic.Add (MC_WindowMng.KEY_C_BTN, MC_CommonText.getInstance.Get ("Close"));
			_createErrorDialog ("Message_BadFormat", 0, MC_CommonText.getInstance.Get ("Message_FriendSearchResult"), MC_CommonText.getInstance.Get ("Message_BadFormat"), MC_WindowMng.E_BTN_TYPE.ONE, _buttondic);
			return;
		} else {
			// Converts the display ID to the internal user ID; that string is used for both the
			// self check and the API call.
			loginText = MC_User.ConvertUserIDFromDispUserID(SearchInputLabel.GetComponent<Text> ().text).ToString();
		}
		// Compares against the U_STATUS loaded in Init, blocking a search for one's own ID.
		if( loginText == this.uStatus.USER_ID.ToString()){
			_buttondic.Add (MC_WindowMng.KEY_C_BTN, MC_CommonText.getInstance.Get ("Close"));
			_createErrorDialog ("Message_OtherUser", 0, MC_CommonText.getInstance.Get ("Message_FriendSearchResult"), MC_CommonText.getInstance.Get ("Message_OtherUser"), MC_WindowMng.E_BTN_TYPE.ONE, _buttondic);
			return;
		}

		// By this point loginText holds the converted ID, which is parsed back to an int for the
		// request.
		GetSearchUserFriend (int.Parse(loginText));
	}

	/*  API.  */
	/* フレンドリストを取得 */
	public void GetUserFriend()
	{
		GetUserFriendAPI getUserFriendAPI = new GetUserFriendAPI(this._onGetUserFriendAPI);
		// The API is registered and requested under the same name string, so the two literals must
		// match.
		MC_ApiMng.getInstance.createApi("GetUserFriendAPI", getUserFriendAPI);
		MC_ApiMng.getInstance.request("GetUserFriendAPI");
	}
	/* フレンド検索 */
	public void GetSearchUserFriend(int friendID)
	{
		SearchUserFriendAPI searchUserFriendAPI = new SearchUserFriendAPI (friendID, this._onSearchUserFriendAPI);
		MC_ApiMng.getInstance.createApi ("SearchUserFriendAPI", searchUserFriendAPI);
		MC_ApiMng.getInstance.request ("SearchUserFriendAPI");
	}

	/*  レスポンス.   */
	private void _onGetUserFriendAPI(bool bConnect)
	{
		// Returns on a failed connection, and does nothing more on success.
		if(bConnect == false)   return;
	}
	private void _onSearchUserFriendAPI(bool bConnect)
	{
		if(bConnect == false)   return;
		// Only a successful connection reaches resultSearch.
		this.resultSearch ();
	}
	private void _onApplyUserFriendAPI(bool bConnect)
	{
		if(bConnect == false)   return;
	}

	/* ウィンドウ表示.  */
	private void _createErrorDialog(string name, int eErrorDetail, string title, string message, MC_WindowMng.E_BTN_TYPE type, Dictionary<string, string> _buttondic)
	{
		// Title and message go in first; button entries are then copied in with Add, so a button
		// key equal to either of these would throw.
		Dictionary<string, string> _paramdic = new Dictionary<string, string>
		{
			{MC_WindowMng.KEY_TITLE, title},
			{MC_WindowMng.KEY_MESSAGE, message}
		};

		if (_buttondic != null) {
			foreach (string key in _buttondic.Keys) {
				_paramdic.Add (key, _buttondic [key]);
			}
		}

		// One handler serves all four button callbacks, with a delay of 0.
		MC_WindowMng.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, name, _paramdic, type, 0.0f,
			new MC_WindowMng.OnButtonClick (this.onWindowClick), new MC_WindowMng.OnButtonClick (this.onWindowClick),
			new MC_WindowMng.OnButtonClick (this.onWindowClick), new MC_WindowMng.OnButtonClick (this.onWindowClick));
	}

	/* ウィンドウクリック.    */
	public void onWindowClick (GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
	{
		// Branches on the clicked window's GameObject name; every branch closes window 0, and
		// Win_Friend_Error also returns to the friend list in List mode.
		switch(go.name){
		case "Win_Error":
			MC_WindowMng.getInstance.closeWindow (0);
			break;
		case "Win_Friend_Error":
			MC_WindowMng.getInstance.closeWindow (0);
			// フレンドリストに移動.
			cHome.changePage(Home.E_PAGE.FRIEND_LIST);
			MC_GameMaster.getInstance.TargetMode = FriendMode.List;
			break;
		default:
			MC_WindowMng.getInstance.closeWindow (0);
			break;
		}
	}

}
