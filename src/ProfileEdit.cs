/*
 * Runs a page for editing the player's profile comment. Start gathers every child that has
 * MC_DrawStyle into the page parts and hides them. Update then steps through the PageBase phases
 * and calls InitializeScene once on DRAW, which skins the UI and fills the field from the first
 * locally stored U_STATUS record. OnSubmitBtn checks the text with checkInpuptString and then
 * either sends it through EditProfileAPI or shows a length-error dialog. The API callback opens a
 * result dialog; closing it sets isBackButton and starts ACT_OUT, so Home switches to the PROFILE
 * page once HIDE sees the part animations finish.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ProfileEdit : PageBase
{
	#region AssetPath
	private const string UIAssetPath = "uiparts"; //UI関係アセットファイルのパス
	
	#endregion
	/// <summary>
	/// 戻るボタン用ダイアログフラグ
	/// </summary>
	private bool isBackButton;

	/// <summary>
	/// コメント入力欄
	/// </summary>
	public GameObject Comment { get; set; }

	/// <summary>
	/// Error dialog title and message, filled by checkInpuptString only when it rejects the text
	/// and read right after by OnSubmitBtn.
	/// </summary>
	private string title = string.Empty;
	private string dialogText = string.Empty;
	/// <summary>
	/// Found in InitializeScene; until then it is null, which makes OnSubmitBtn do nothing.
	/// </summary>
	private InputField gUIInputComment = null;

    /// <summary>
    /// ユーザ情報
    /// </summary>
    public List<U_STATUS> userInfo { get; set; }

    void Awake()
    {
    }
	/// <summary>
	/// Every descendant with MC_DrawStyle is registered as a page part and deactivated before the
	/// intro phase begins.
	/// </summary>
	void Start () {
		if( listUiParts == null ) {
			listUiParts = new List<GameObject>();
		}

		MC_Master.actAllGameObject( gameObject, go => {
			if( !go.GetComponent<MC_DrawStyle>() ) return;//空なら帰る

			// 配列へ追加
			addParts( go );

			go.SetActive( false );

		}, true );



		ePhase = E_PHASE.ACT_IN;
	}

	void OnDestroy()
	{

		Home home = GetComponentInParent<Home> ();
		home.ToggleStand( false );

		// 立ち絵用キャラクター削除
		var profileCharacterObj = GameObject.Find( "ProfileCharacter") ;
		if( profileCharacterObj != null ){
			Destroy( profileCharacterObj );
		}
	}

	void Update () {

		// Phase machine driven once per frame: ACT_IN and ACT_OUT delegate to the base animations,
		// DRAW builds the page, and HIDE waits for the parts before navigating.
		switch ( ePhase ) {
		case E_PHASE.ACT_IN: 
			updateActIn();
			break;
		case E_PHASE.DRAW:
			// The phase is cleared before InitializeScene runs, so the build and the listener
			// registration inside it happen on a single frame only.
			ePhase = E_PHASE.NONE;
			//----------------------------------------------------------
			InitializeScene();

			//----------------------------------------------------------
			gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;
			break;
		case E_PHASE.ACT_OUT:
			updateActOut();
			break;
		case E_PHASE.HIDE:
			// Setting NONE here stops changePage from being requested again on later frames.
			if( isPartsAnimComplete() ) {
				ePhase =E_PHASE.NONE;
                // the previous Scene
				Home home = GetComponentInParent<Home>();
				// Only a back request leads anywhere; with the flag false the page stays hidden in
				// phase NONE.
				if (isBackButton)
                {
					home.changePage (Home.E_PAGE.PROFILE);
				} 
			}
			break;
		}
	}

	// 初期表示
	public void InitializeScene()
	{
		// Cleared on each build so a stale back request cannot trigger navigation after the page
		// is shown again.
		isBackButton = false;
		AssetBundle assetbundle = null;
		Sprite	tSprite = null;
		

		// All sprites below come from the "uiparts" bundle; the bar and back-button sprites are
		// replaced only when the asset loads.
		assetbundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle (UIAssetPath);

		// バー
		GameObject navigationBar = gameObject.transform.FindChild ("NavigationBar").gameObject;
		tSprite = assetbundle.LoadAsset<Sprite> (string.Format ("{0}.png", "_UI_Title_Background"));
		if (tSprite != null) {
			navigationBar.GetComponent<Image> ().sprite = tSprite;
		}

		// 戻るボタン
		GameObject backButtonObj = navigationBar.transform.FindChild ("BackButton").gameObject;
		tSprite = null;
		tSprite = assetbundle.LoadAsset<Sprite> (string.Format ("{0}.png", "_UI_Title_Button_Back"));
		if (tSprite != null) {
			backButtonObj.GetComponent<Image> ().sprite = tSprite;
		}
		// The lambda forwards to OnBackButtonClick, which sets the back flag and starts ACT_OUT.
		UnityEngine.Events.UnityAction act = () => {
			this.OnBackButtonClick ();
		};
		backButtonObj.GetComponent<Button> ().onClick.AddListener (act);

		GameObject profileEditBox = gameObject.transform.FindChild("EditBox").gameObject;
		gUIInputComment = profileEditBox.transform.FindChild ("InputField").gameObject.GetComponent <InputField>();
		// Comment exposes the same InputField object that checkInpuptString and OnSubmitBtn read
		// through gUIInputComment.
		this.Comment = gUIInputComment.gameObject;

		GameObject profileEditBtnText = profileEditBox.transform.FindChild ("SubmitBtn").gameObject.transform.FindChild ("Text").gameObject;
		profileEditBtnText.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get ("OK");

		tSprite = null;
		tSprite = assetbundle.LoadAsset<Sprite> (string.Format ("{0}.png", "_UI_Dialog_Button_Yes"));
		profileEditBox.transform.FindChild ("SubmitBtn").gameObject.GetComponent<Image> ().sprite = tSprite;

		tSprite = null;
		tSprite = assetbundle.LoadAsset<Sprite> (string.Format ("{0}.png", "Card_Detail_Background"));
		profileEditBox.GetComponent<Image> ().sprite = tSprite;

		tSprite = null;
		tSprite = assetbundle.LoadAsset<Sprite> (string.Format ("{0}.png", "Player_Detail_CommentEdit_Background"));
		gUIInputComment.gameObject.GetComponent<Image> ().sprite = tSprite;


		// A null filter loads the U_STATUS records; index 0 requires at least one record, and its
		// COMMENT pre-fills the field.
		userInfo = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS> (null);
		Comment.GetComponent<InputField> ().text = userInfo[0].COMMENT;
    }

    /// <summary>
    /// 入力値チェック関数
    /// </summary>
    /// <returns>true 入力OK<br />false 入力エラー</returns>
    private bool checkInpuptString()
    {
		// Line breaks are removed and written back into the field, so the text that is measured is
		// also the text that is sent.
		gUIInputComment.text = gUIInputComment.text.Replace ("\r\n", string.Empty);
		gUIInputComment.text = gUIInputComment.text.Replace ("\r", string.Empty);
		gUIInputComment.text = gUIInputComment.text.Replace ("\n", string.Empty);
        int index = gUIInputComment.text.IndexOf("\r\n");
        int txtLength = 0;
        int txtIndex = 0;
        int enterNum = index;
        if (index != -1)
        {
            txtIndex = index + 2;
            txtLength = gUIInputComment.text.Length - (txtIndex);
            string tmpText = gUIInputComment.text.Substring(txtIndex, txtLength);

            bool breakFlg = false;
            int cntEnterNum = 0;
            enterNum = 1;
            while (!breakFlg)
            {
                cntEnterNum = tmpText.IndexOf("\r\n");
                if (cntEnterNum != -1)
                {
                    txtIndex = cntEnterNum + 2;
                    txtLength = txtLength - cntEnterNum - 2;
                    tmpText = tmpText.Substring(txtIndex, txtLength);
                    enterNum++;
                }
                else
                {
                    breakFlg = true;
                }
            }
        }
        // With enterNum at -1 the limit is 48 characters: a 48-character comment returns true,
        // while a 49-character one falls through to the error text below.
        if (enterNum == -1)
        {
            if (gUIInputComment.text.Length <= 48)
            {
                return true;

            }
        }
        else if (enterNum == 1)
        {
            if (gUIInputComment.text.Length <= 49)
            {
                return true;

            }
        }
        else if (enterNum == 2)
        {
            if (gUIInputComment.text.Length <= 50)
            {
                return true;

            }
        }
		//文字数が上限を超えていた時
		title = Singleton<MC_CommonText>.getInstance.Get("UserNameEdit_Error");
		// Falling through from any branch sets both dialog strings before returning false; the
		// title key is shared with the user-name error.
		dialogText = Singleton<MC_CommonText>.getInstance.Get("ProfileEdit_LengthOver");
        return false;
    }

	/// <summary>
	/// プロフィール設定応答
	/// </summary>
	private void resultEditProfile()
	{
		// The status code chooses the message: 0 for success, 1 for an update error and 2 for a
		// word error. Any other value shows no dialog and leaves the page as it is.
		if (Singleton<MC_GameMaster>.getInstance.nProfileStatus == 0)
		{
			Dictionary<string,string> dicPrm = new Dictionary<string,string>();
			dicPrm.Add(MC_WindowMng.KEY_TITLE,				string.Empty);
			dicPrm.Add(MC_WindowMng.KEY_MESSAGE,			Singleton<MC_CommonText>.getInstance.Get("Message_ProfileUpdate_Success"));
			dicPrm.Add(MC_WindowMng.KEY_C_BTN,				Singleton<MC_CommonText>.getInstance.Get("Close"));

			// Every result dialog closes through onWindowClick, so after success or error the page
			// returns to the profile page.
			Singleton<MC_WindowMng>.getInstance.addCommonPrefab (MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Close", dicPrm, MC_WindowMng.E_BTN_TYPE.ONE, 0, null, null, this.onWindowClick);
		}
		else if (Singleton<MC_GameMaster>.getInstance.nProfileStatus == 1)
		{
			Dictionary<string,string> dicPrm = new Dictionary<string,string>();
			dicPrm.Add(MC_WindowMng.KEY_TITLE,				string.Empty);
			dicPrm.Add(MC_WindowMng.KEY_MESSAGE,			Singleton<MC_CommonText>.getInstance.Get("Message_ProfileUpdate_Error"));
			dicPrm.Add(MC_WindowMng.KEY_C_BTN,				Singleton<MC_CommonText>.getInstance.Get("Close"));

			Singleton<MC_WindowMng>.getInstance.addCommonPrefab (MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Close", dicPrm, MC_WindowMng.E_BTN_TYPE.ONE, 0, null, null, this.onWindowClick);
		}
		else if (Singleton<MC_GameMaster>.getInstance.nProfileStatus == 2) 
		{
			Dictionary<string,string> dicPrm = new Dictionary<string,string>();
			dicPrm.Add (MC_WindowMng.KEY_TITLE, string.Empty);
			dicPrm.Add (MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get ("Message_ProfileUpdate_WordError"));
			dicPrm.Add (MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get ("Close") );

			Singleton<MC_WindowMng>.getInstance.addCommonPrefab (MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Close", dicPrm, MC_WindowMng.E_BTN_TYPE.ONE, 0, null, null, this.onWindowClick);
		}
	}

    #region Click Callback
    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnBackButtonClick()
    {
        // The HIDE phase reads this flag after the ACT_OUT animation to pick the PROFILE page.
        isBackButton = true;
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
        ePhase = E_PHASE.ACT_OUT;
        
    }

    /// <summary>
    /// ウィンドウクリックコールバック関数
    /// </summary>
    /// <param name="go"></param>
    /// <param name="eBtnType"></param>
    public void onWindowClick( GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType )
    {
        // The name matches the "Win_Close" prefab passed to addCommonPrefab; unlike the
        // length-error handler, this path also leaves the page.
        switch( go.name ) {
        case "Win_Close":
            isBackButton = true;
            Singleton<MC_Sound>.getInstance.loadPlaySE( "ClickSound_OK", string.Empty );
            Singleton<MC_WindowMng>.getInstance.closeWindow( 0 );
            ePhase = E_PHASE.ACT_OUT;
            break;
        }
    }

    /// <summary>
    /// 文字数エラーウィンドウのクリックコールバック関数
    /// </summary>
    private void onLengthErrorWindowClick( GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType )
    {
        // Only closes the dialog; the phase and the text stay untouched so the user can shorten
        // the comment.
        Singleton<MC_Sound>.getInstance.loadPlaySE( "ClickSound_OK", string.Empty );
        Singleton<MC_WindowMng>.getInstance.closeWindow( 0 );
    }

    /// <summary>
    /// API通信のコールバック
    /// </summary>
    /// <param name="bConnect"></param>
    private void _onEditProfileAPI(bool bConnect)
    {
        // A failed connection returns without a result dialog, so the page stays open.
        if( !bConnect )
        {
            return;
        }
		resultEditProfile();
    }

    /// <summary>
    /// 送信ボタンが押されたとき
    /// </summary>
    public void OnSubmitBtn()
    {
        // Unity's object-to-bool check is false before InitializeScene has found the field or
        // after the field is destroyed.
        if (gUIInputComment)
        {
            Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
            // The check must run first, because on failure it fills title and dialogText, which
            // the else branch shows.
            if (checkInpuptString())
            {
                EditProfileAPI apiProfileEdit = new EditProfileAPI(gUIInputComment.text, _onEditProfileAPI);
                Singleton<MC_ApiMng>.getInstance.createApi("EditProfileAPI", apiProfileEdit);
                Singleton<MC_ApiMng>.getInstance.request("EditProfileAPI");
            }
            else
            {
				Dictionary<string,string> dicPrm = new Dictionary<string,string>();
				dicPrm.Add(MC_WindowMng.KEY_TITLE,				title);
				dicPrm.Add(MC_WindowMng.KEY_MESSAGE,			dialogText);
				dicPrm.Add(MC_WindowMng.KEY_C_BTN,				Singleton<MC_CommonText>.getInstance.Get("OK"));

				// Uses the same prefab name as the result dialog but a different callback, which
				// keeps the page open.
				Singleton<MC_WindowMng>.getInstance.addCommonPrefab (MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Close", dicPrm, MC_WindowMng.E_BTN_TYPE.ONE, 0, null, null, this.onLengthErrorWindowClick);
            }
        }
    }

    #endregion
}
