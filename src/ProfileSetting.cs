/*
 * Shows the player's profile page. On DRAW, InitializeScene reads the first U_STATUS record and
 * the main deck's stats and fills the name, level, attack, defense, HP and comment boxes. It also
 * shows the stand image and places the active avatar as a "ProfileCharacter" object under
 * "3DWorld". The back, comment-edit and name-change buttons each set their own flag and start
 * ACT_OUT. When HIDE sees the part animations finish, Update goes to My Page, the comment editor
 * or the name editor, checking the flags in that order. OnDestroy hides the stand and destroys the
 * character object that InitializeScene created.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ProfileSetting : PageBase
{
    #region ResourceName
    public struct ResourceName
    {
        public  const string 	PlayerDetailStatusBackground = "Player_Detail_Status_Background";
        public  const string 	PlayerDetailCommentBackground = "Player_Detail_Comment_Background";
        public  const string 	UIDialogSButtonNo = "_UI_Dialog_S_Button_No";
        public  const string 	PlayerDetailBackground = "Player_Detail_Background";
        public  const string 	SortCardButtonBlue = "Sort_Card_Button_Blue";
        public  const string 	ButtonInvite = "Button_Invite";
        public  const string 	BubbleTwoButton = "Bubble_TwoButton";
    }
    #endregion

	#region AssetPath
	private const string UIAssetPath = "uiparts"; //UI関係アセットファイルのパス
	private const string UIAssetPath02 = "uiparts02"; //UI関係アセットファイルのパス2
	#endregion
	/// <summary>
	/// 戻るボタン用ダイアログフラグ
	/// </summary>
	private bool isBackButton;
	/// <summary>
	/// プロフィール編集ダイアログフラグ
	/// </summary>
	private bool isProfileEdit;
	/// <summary>
	/// Set by OnUserNameEditButtonClick; HIDE checks it last, after isBackButton and isProfileEdit.
	/// </summary>
	private bool isUserNameChange;

	public DeckStatus deckStatus;

	public CardSprite cardSpriteComponent;

	/// <summary>
	/// Child references are looked up by name in InitializeScene each time the page is built; the
	/// box blocks there skip any that are null.
	/// </summary>
	private GameObject profileBox { get; set; }
	private GameObject cardSprite { get; set; }
	private GameObject nameBox { get; set; }
	private GameObject lvBox { get; set; }
	private GameObject attBox { get; set; }
	private GameObject defBox { get; set; }
	private GameObject hpBox { get; set; }
	private GameObject inviteBox { get; set; }

    private GameObject commentBox { get; set; }
    private GameObject profileEditButton { get; set; }
    private GameObject invitationButton { get; set; }
    private GameObject UserNameChangeButton { get; set; }
    private GameObject BackgroundBubble { get; set; }


	void Awake()
	{
	}
	/// <summary>
	/// Every descendant with MC_DrawStyle becomes a page part and is hidden until the ACT_IN
	/// animation shows it.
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

	/// <summary>
	/// Undoes InitializeScene's display: hides the stand and destroys the avatar object, looked up
	/// by the name InitializeScene gave it.
	/// </summary>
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

		// ACT_IN and ACT_OUT run the base animations every frame, DRAW builds the page once, and
		// HIDE waits for the parts to finish before navigating.
		switch ( ePhase ) {
		case E_PHASE.ACT_IN: 
			updateActIn();
			break;
		case E_PHASE.DRAW:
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
			// Phase NONE is set before navigating so the page change is requested only once.
			if( isPartsAnimComplete() ) {
				ePhase =E_PHASE.NONE;
				// the previous Scene
				Home home = GetComponentInParent<Home>();
				// If more than one flag were set, the back flag wins, then comment edit, then name
				// change; with none set nothing happens.
				if (isBackButton){
						home.changePage (Home.E_PAGE.MY_PAGE);
				} else if( isProfileEdit ) {
					home.changePage( Home.E_PAGE.PROFILE_EDIT_MESSAGE );
				} else if( isUserNameChange ) {
					home.changePage( Home.E_PAGE.PROFILE_EDIT_NAME );
				}
			}
			break;
		}
	}

	// 初期表示
	public void InitializeScene()
	{
		// All navigation flags are reset each time the page is shown.
		isBackButton = false;
		isProfileEdit = false;
		isUserNameChange = false;

		
		// Index 0 requires at least one stored U_STATUS record; its MAIN_DECK_ID drives both the
		// deck stats and the card picture.
		U_STATUS userInfo = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS> (null) [0];

        profileBox = gameObject.transform.FindChild("ProfileBox").gameObject;
		cardSprite = profileBox.transform.FindChild("CardSprite").gameObject;
		lvBox = profileBox.transform.FindChild("LvBox").gameObject;
		nameBox = profileBox.transform.FindChild("NameBox").gameObject;
		attBox = profileBox.transform.FindChild("AttBox").gameObject;
		defBox = profileBox.transform.FindChild("DefBox").gameObject;
		hpBox = profileBox.transform.FindChild("HpBox").gameObject;
		commentBox = profileBox.transform.FindChild("CommentBox").gameObject;

		BackgroundBubble = gameObject.transform.FindChild ("BackgroundBubble").gameObject;
        profileEditButton = BackgroundBubble.transform.FindChild("ProfileEditBtn").gameObject;
		UserNameChangeButton = BackgroundBubble.transform.FindChild("UserNameChangeBtn").gameObject;
		// Looks up the MC_Deck component on this page's own object; the totals it returns feed the
		// attack, defense and HP values below.
		DeckStatus deckstatus = gameObject.GetComponent<MC_Deck> ().GetUserDeckStatus (userInfo.MAIN_DECK_ID);

		AssetBundle assetbundle = null;
		Sprite	tSprite = null;
		

		// Every sprite up to the bundle switch further down is loaded from "uiparts".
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
		UnityEngine.Events.UnityAction act = () => {
			this.OnBackButtonClick ();
		};
		backButtonObj.GetComponent<Button> ().onClick.AddListener (act);

		//立ち絵表示
		Home home = GetComponentInParent<Home>();
		// Turns the stand on; OnDestroy turns it off again when the page goes away.
		home.ToggleStand( true );
		// 立ち絵
		tSprite = assetbundle.LoadAsset<Sprite> (String.Format ("{0}.png", "Costume_ChangeOfClothes_Stand"));
		if (tSprite != null) 
		{
			// Finds the "Stand" object by name anywhere in the scene.
			GameObject.Find ("Stand").GetComponent<Image> ().sprite = tSprite;
		}


		UnityEngine.UI.Image img;
		UnityEngine.UI.Text title;
		UnityEngine.UI.Text value2;

		if(profileBox != null){
			img = profileBox.GetComponent<Image> ();
			if (img != null) {
				img.sprite = assetbundle.LoadAsset<Sprite> (String.Format ("{0}.png", "Player_Detail_Background"));
			}
		}
		if (cardSprite != null) {
			CardSprite cardSpriteComponent = cardSprite.GetComponent<CardSprite> () as CardSprite;
			if (cardSpriteComponent != null) {


				// Shows the first card of the main deck at the small sprite size; a null array or
				// a null first entry leaves the picture unchanged.
				UserCard[] userCards = gameObject.GetComponent<MC_Deck> ().GetUserDeckCardDatas (userInfo.MAIN_DECK_ID);
				if (userCards != null && userCards [0] != null) {
					cardSpriteComponent.SetCardSprite (userCards [0].CardId, MC_Def.CardSpriteSize.Small);
				}
			}
		}
		if (nameBox != null) {
			UnityEngine.UI.Image imgName = nameBox.GetComponent<Image> ();
			if (imgName != null) {
				imgName.sprite = assetbundle.LoadAsset<Sprite> (String.Format ("{0}.png", "Player_Detail_Comment_Background"));
			} 
			UnityEngine.UI.Text value = nameBox.transform.FindChild("Text").gameObject.GetComponent<Text> ();
			if (value != null) { 
				value.text = userInfo.USER_NAME;
			}
		}
		if ( lvBox != null) {
			UnityEngine.UI.Image imgLv = lvBox.GetComponent<Image> ();
			if (imgLv != null) {
				imgLv.sprite = assetbundle.LoadAsset<Sprite> (String.Format ("{0}.png", "Player_Detail_Comment_Background"));
			} 
			UnityEngine.UI.Text valueLv = lvBox.transform.FindChild("Text").gameObject.GetComponent<Text> ();
			if (valueLv != null) {
				// Level text is the "LevelHead" text followed by LV; for example, with a prefix of
				// "Lv." and LV 12 the label reads "Lv.12".
				valueLv.text = Singleton<MC_CommonText>.getInstance.Get ("LevelHead") + userInfo.LV.ToString ();
			}
		}
		if (attBox != null) {
			img = attBox.GetComponent<Image> ();
			if (img != null) {
				img.sprite = assetbundle.LoadAsset<Sprite> (String.Format ("{0}.png", "Player_Detail_Status_Background"));
			}
			title = attBox.transform.FindChild("Title").gameObject.GetComponent<Text> ();
			if (title != null) {
				title.text = Singleton<MC_CommonText>.getInstance.Get ("SongPower");
			}
			value2 = attBox.transform.FindChild("Value").gameObject.GetComponent<Text> ();
			if (value2 != null) {
				// Attack, defense and HP show the deck totals as plain integers.
				value2.text = deckstatus.TotalAttack.ToString ();
			}
		}
		if (defBox != null) {
			img = defBox.GetComponent<Image> ();
			if (img != null) {
				img.sprite = assetbundle.LoadAsset<Sprite> (String.Format ("{0}.png", "Player_Detail_Status_Background"));
			}
			title = defBox.transform.FindChild("Title").gameObject.GetComponent<Text> ();
			if (title != null) {
				title.text = Singleton<MC_CommonText>.getInstance.Get ("Def");
			}
			value2 = defBox.transform.FindChild ("Value").gameObject.GetComponent<Text> ();
			if (value2 != null) {
				value2.text = deckstatus.TotalDefense.ToString ();
			}
		}
		if (hpBox != null) {
			img = hpBox.GetComponent<Image> ();
			if (img != null) {
				img.sprite = assetbundle.LoadAsset<Sprite> (String.Format ("{0}.png", "Player_Detail_Status_Background"));
			}
			title = hpBox.transform.FindChild("Title").gameObject.GetComponent<Text> ();
			if (title != null) {
				title.text = Singleton<MC_CommonText>.getInstance.Get ("HP");
			}
			value2 = hpBox.transform.FindChild("Value").gameObject.GetComponent<Text> ();
			if (value2 != null) {
				value2.text = deckstatus.TotalHp.ToString();
			}
		}

		if(inviteBox != null){
			img = inviteBox.GetComponent<Image> ();
			if (img != null) {
				img.sprite = assetbundle.LoadAsset<Sprite> (String.Format ("{0}.png", "Player_Detail_Status_Background"));
			}
			title = inviteBox.transform.FindChild("Title").gameObject.GetComponent<Text> ();
			if (title != null) {
				title.text = Singleton<MC_CommonText>.getInstance.Get ("InviteID");
			}
			value2 = inviteBox.transform.FindChild("Value").gameObject.GetComponent<Text> ();
			if (value2 != null) {
				value2.text = userInfo.INVITE_CODE;
			}
		}

        if (commentBox != null)
        {
			img = commentBox.GetComponent<Image> ();
            if (img != null)
            {
				img.sprite = assetbundle.LoadAsset<Sprite> (String.Format ("{0}.png", "Player_Detail_Comment_Background"));
            }
		       
			UnityEngine.UI.Text comment = commentBox.transform.FindChild ("Text").gameObject.GetComponent<Text> ();
			if (comment != null) {
				comment.text = userInfo.COMMENT;
			} 	
        }
        if(profileEditButton != null){
			img = profileEditButton.GetComponent<Image> () as UnityEngine.UI.Image;
			if (img != null) {
				img.sprite = assetbundle.LoadAsset<Sprite> (String.Format ("{0}.png", "Sort_Card_Button_Blue"));
			}

			UnityEngine.UI.Text text = profileEditButton.transform.FindChild ("Text").gameObject.GetComponent<Text> ();
			if (text != null) {
				text.text = Singleton<MC_CommonText>.getInstance.Get ("Profile_EditComment");
			}
        }
		if (UserNameChangeButton != null) {
			img = UserNameChangeButton.GetComponent<Image> () as UnityEngine.UI.Image;
			if (img != null) {
				img.sprite = assetbundle.LoadAsset<Sprite> (String.Format ("{0}.png", "Sort_Card_Button_Blue"));
			}

			UnityEngine.UI.Text text = UserNameChangeButton.transform.FindChild ("Text").gameObject.GetComponent<Text> ();
			if (text != null) {
				text.text = Singleton<MC_CommonText>.getInstance.Get ("Profile_ChangeUserName");
			}
		}

		// From here on sprites come from the second bundle, "uiparts02", so the invitation and
		// bubble images must be loaded after this switch.
		assetbundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle (UIAssetPath02);

		if (invitationButton != null) {
			// The button is shown and skinned only while the common setting allows it; otherwise
			// it is deactivated.
			if (checkInvitationButtonEnabled ()) {
				invitationButton.SetActive(true);
				UnityEngine.UI.Image img2 = invitationButton.GetComponent<Image> () as UnityEngine.UI.Image;
				if (img2 != null) {
					img2.sprite = assetbundle.LoadAsset<Sprite> (String.Format ("{0}.png", "Button_Invite"));
				}

				UnityEngine.UI.Text text = invitationButton.transform.FindChild ("Text").gameObject.GetComponent<Text> ();
				if (text != null) {
					text.text = Singleton<MC_CommonText>.getInstance.Get ("Profile_Invite");
				}
			} else {
				invitationButton.SetActive (false);
			}
		}

		if (BackgroundBubble != null) {
			var image = BackgroundBubble.GetComponent<Image> () as UnityEngine.UI.Image;
			if (image != null) {
				image.sprite = assetbundle.LoadAsset<Sprite> (String.Format ("{0}.png", "Bubble_TwoButton"));
			}
		};

		GameObject profileCharacterObj;
		// An existing "ProfileCharacter" is reused, so building the page again does not add a
		// second avatar.
		GameObject tmpObj = GameObject.Find ( "ProfileCharacter") ;
		if( tmpObj == null ){
			profileCharacterObj = GameObject.Instantiate( Resources.Load( "Graphics/Common/Prefab/Character" ) ) as GameObject;
		} else {
			profileCharacterObj = tmpObj;
		}

		// The character becomes a child of "3DWorld", placed 0.2 units below the parent origin at
		// half scale.
		profileCharacterObj.transform.SetParent( GameObject.Find( "3DWorld").transform );

		// GetComponent is called right after adding the component, so the RectTransform used below
		// is the one on the character.
		profileCharacterObj.AddComponent<RectTransform>();
		var rect = profileCharacterObj.GetComponent<RectTransform>();
		rect.localPosition = new Vector3( 0, -0.2f, 0);
		rect.localScale = new Vector3( 0.5f, 0.5f, 0.5f);


		Dictionary<string, object> dicWhere  = new Dictionary<string, object>();
		dicWhere.Add("IS_ACTIVE", 1);
		// Only avatar rows with IS_ACTIVE equal to 1 are loaded, and the first one is shown; the
		// list must contain at least one row.
		List<L_USER_AVATAR> list = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>(dicWhere);
		MC_Avatar avatarComponent = profileCharacterObj.GetComponent<MC_Avatar>();
		avatarComponent.enabled = true;
		// The avatar component is enabled only while setup runs and is left disabled afterwards.
		avatarComponent.setup( list[0] );
		avatarComponent.enabled = false;
		// The rename comes last so that later builds and OnDestroy find this instance by name.
		profileCharacterObj.name = "ProfileCharacter";
	}
	public void ShowCardDetail()
	{
	}
    #region ClickCallback

    /// <summary>
    /// プロフィール編集ボタンが押されたとき
    /// </summary>
    public void OnProfileEditButtonClick()
    {
		// HIDE turns this flag into a switch to the PROFILE_EDIT_MESSAGE page once the ACT_OUT
		// animation has finished.
		isProfileEdit = true;
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
		ePhase = E_PHASE.ACT_OUT;
    }

    /// <summary>
    /// Usernameの変更して貰う
    /// </summary>
    public void OnUserNameEditButtonClick()
    {
		// HIDE turns this flag into a switch to the PROFILE_EDIT_NAME page once the ACT_OUT
		// animation has finished.
		isUserNameChange = true;
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
		ePhase = E_PHASE.ACT_OUT;
    }

    /// <summary>
    /// 友達招待ボタンが使用可能かどうか
    /// </summary>
    private bool checkInvitationButtonEnabled()
    {
        int nData = 1;
        // An integer setting enables the button only when it equals 1, so "0" or "2" gives false.
        if( int.TryParse(Singleton<MC_CommonSetting>.getInstance.Get( "InviteFriendButtonEnabled"), out nData)) {
            return (nData == 1);
        } else {
            // Text that does not parse as an integer leaves the button enabled.
            return true;
        }
    }
    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnBackButtonClick()
    {
		// The back flag has top priority in HIDE and leads to the MY_PAGE page.
		isBackButton = true;
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
		ePhase = E_PHASE.ACT_OUT;
	}
    #endregion
}
