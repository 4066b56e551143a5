using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
//追加

public class FriendInfo : PageBase {
	private const string prefabCardDetail = "Graphics/Card/Prefab/CardDetail";

	public struct ResourceName{
		public const string CardDetailBackgroundCost = "Player_Detail_Status_Background";
		public const string PlayerDetailCommentBackground = "Player_Detail_Comment_Background";
		public const string CostumeDetailUnlock = "Costume_Detail_Unlock";
		public const string BlankWhite = "Player_Detail_Comment_Background";
		public const string UIDialogSButtonNo = "_UI_Dialog_S_Button_No";
		public const string ButtonCircle = "Button_Circle";
		public const string CardCardBoxSecret = "Card_Card_Box_Secret";
		public const string PlayerDetailBackground = "Player_Detail_Background";
		public const string CostumeRecycleIconLock = "Costume_Recycle_Icon_Lock";
		public const string UITitleButton = "_UI_Title_Button";
		public const string UICardShadowM = "_UI_CardShadow_M";
	}

	private const string UiAssetPath = "uiparts";
	private const string UiAssetCardPath = "card";

	//ページ関連
	private Home			cHome;		//!< ホーム
	private Footer			cFooter;	//!< フッター
	private Avatar			mAvatar;	//!< アバター

	/// <summary>
	/// フレンド情報登録モデル
	/// </summary>
	private MC_Friend		friendModel;
	/// <summary>
	/// フレンド情報管理ゲームオブジェクト
	/// </summary>
	private GameObject		friendInfo;
	/// <summary>
	/// フレンド表示アバター
	/// </summary>
	private GameObject		friendAvatar;

	/// <summary>
	/// カード詳細データ表示ボックス「オブジェクト格納用変数」
	/// </summary>
	private GameObject		CardDetailObj;

	//共通データ格納用
	private Dictionary<string, UnityEngine.Object> resourceDic;

	/// <summary>
	/// カードのスプライト管理クラス
	/// </summary>
	public CardSprite cardSpriteCmp;

	/// <summary>
	/// 連打防止
	/// </summary>
	private bool isBackButton;

	private bool isDestroy;

	/// <summary>
	/// 直近のフレンド申請種別（0は承認）
	/// </summary>
	private int applyMode;

	/// <summary>
	/// 対象フレンドID
	/// </summary>
	public int TargetFriendId = 0;

	public string TargetFriendStateID;

	/// <summary>
	/// 戻る画面情報
	/// </summary>
	public string BackScene;

	//--------------------------------------------------------------------------------
	// Override Functions
	//--------------------------------------------------------------------------------
	void Start() {
		isDestroy = false;
		Singleton <MC_IconConnect>.getInstance.draw();

		//アバター元データ継承
		mAvatar = GetComponent<Avatar>();

		//プレファブ関連の初期化
		friendInfo = this.gameObject;
		cHome = GetComponentInParent<Home>();
		cFooter = GameObject.Find("Footer").GetComponent<Footer>();
		// The footer holds a single onEndTap delegate; this assignment replaces whatever handler
		// the previous page set.
		cFooter.onEndTap = OnEndTap;

		//表示順数調整
		MC_Master.actAllGameObject( GameObject.Find(keyName), (sortObj) => {
			//部品の場合
			if (sortObj.GetComponent<MC_DrawStyle>() == true) {
				// Every MC_DrawStyle part under keyName is registered and hidden. The ACT_IN and
				// ACT_OUT phases of Update then animate them.
				addParts(sortObj);
				sortObj.SetActive(false);
			}
		}, true);

		// The id is copied from the shared game master, so opening this page requires
		// MC_GameMaster.TargetFriendId to be set beforehand.
		TargetFriendId = Singleton<MC_GameMaster>.getInstance.TargetFriendId;

		//----------------- ナビバーのスプライト調整 -----------------
		//ナビバー
		var objNaviBar = base.gameObject.transform.FindChild("NavigationBar").gameObject;
		var assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UiAssetPath);

		//バックグラウンド
		var sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "_UI_Title_Background"));
		if (sprite != null) objNaviBar.GetComponent<Image>().sprite = sprite;

		//戻るボタン
		var objBackButton = objNaviBar.transform.FindChild("BackButton").gameObject;
		
		sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "_UI_Title_Button_Back"));
		if (sprite != null) objBackButton.GetComponent<Image>().sprite = sprite;

		//オプションボタン
		var objOptionButton = objNaviBar.transform.FindChild("OptionButton").gameObject;
		
		sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "_UI_Title_Button"));
		if (sprite != null) objOptionButton.GetComponent<Image>().sprite = sprite;

		// The option button serves as the favourite toggle, so it is shown only when the page was
		// opened from the friend list.
		if (Singleton<MC_GameMaster>.getInstance.TargetMode == FriendMode.List) {
			objOptionButton.SetActive(true);
		} else {
			objOptionButton.SetActive(false);
		}

		//----------------- フレンド情報画面 -----------------
		//立ち絵
		cHome.ToggleStand(true);
		sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "Costume_ChangeOfClothes_Stand"));
		GameObject.Find("Stand").GetComponent<Image>().sprite = sprite;

		//対象フレンドのホームステータスを読み込む
		Init();
	}

	/// <summary>
	/// アップデート
	/// </summary>
	void Update() {
		switch (ePhase) {
			case E_PHASE.ACT_IN:
				updateActIn();
				break;

			case E_PHASE.DRAW:
				ePhase = E_PHASE.NONE;
				break;

			case E_PHASE.ACT_OUT:
				updateActOut();
				break;

			case E_PHASE.HIDE:
				if (isPartsAnimComplete() == true) {
					ePhase = E_PHASE.NONE;
				}
				break;
		}

	}
	void OnDestroy() {
		isDestroy = true;
	}

	void OnEndTap( string menuname ) {
		// The footer can still fire after this page is destroyed, so the isDestroy flag stops it
		// from touching a dead component.
		if (isDestroy == false) {
			Home cHome = GetComponentInParent<Home> ();
			cHome.ToggleStand (false);
			Singleton<MC_GameMaster>.getInstance.TargetFriendId = 0;
			TargetFriendId = 0;
			Destroy (GameObject.Find ("FriendAvatar"));
		}
	}




	//--------------------------------------------------------------------------------
	// Original Functions
	//--------------------------------------------------------------------------------

	/// <summary>
	/// フレンド情報初期化
	/// </summary>
	public void Init(){

		isBackButton = false;

		//モデルの初期化
		friendModel = GetComponent<MC_Friend>();

		//立ち絵関連
		mAvatar.StandView(true);
		StartCoroutine(mAvatar.NowChanging(true , (() =>
		{
		})));

		Dictionary<string, object> option = new Dictionary<string, object>();
		option.Add("USER_ID", TargetFriendId);

		// Local data is queried by USER_ID. If nothing matches, the lFriend kept from an earlier
		// open is reused. Init stops only when there is neither a match nor a previous lFriend,
		// and in that case InitLoad and the avatar never run.
		List<L_FRIEND> lFriends = Singleton <MC_LocalData>.getInstance.loadData<L_FRIEND>(option,MC_LocalData.E_CONDITION.AND);
		if (lFriends == null || lFriends.Count == 0) {
			if (lFriend == null) {
				return;
			}
		} else {
			//フレンド情報を取得
			lFriend = lFriends[0];
			
		}
		if (lFriend != null) {
			lFriend = lFriend;

		}
		
		//対象フレンドのホームステータスを読み込む
		InitLoad();
	}

	public void InitLoad(){
		
		var assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UiAssetPath);
		
		Sprite sprite = null;
		
		//----------------- プレファブのスプライト調整 -----------------
		//プレファブの設定
		setPrefabs(base.gameObject.transform.FindChild("Background").gameObject);
		
		//ボタンのアクティブフラグ調整
		SetButtonActive();
		
		//ナビバーの名前
		setNaviTitle();
		
		//バックグラウンド
		if (background != null) {
			var image = background.GetComponent<Image>();
			if (image != null) {
				sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "Player_Detail_Background"));
				image.sprite = sprite;
			}
		}
		
		//お気に入りから外すボタン
		if (favoriteButton != null) {
			var image = favoriteButton.GetComponent<Image>();
			if (image != null) {
				sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "Costume_Recycle_Icon_Lock"));
				image.sprite = sprite;
			}
		}
		
		//お気に入りボタン
		if (favoriteCancelButton != null) {
			var image = favoriteCancelButton.GetComponent<Image>();
			if (image != null) {
				sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "Costume_Detail_Unlock"));
				image.sprite = sprite;
			}
		}
		
		//申請拒否ボタン
		if (requestCancelButton != null) {
			var image = requestCancelButton.GetComponent<Image>();
			if (image != null) {
				sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "_UI_Dialog_S_Button_No"));
				image.sprite = sprite;
			}
			
			var text = requestCancelButton.transform.FindChild("Text").GetComponent<Text>();
			if (text != null) {
				text.text = Singleton<MC_CommonText>.getInstance.Get( "Refuse" );
			}
		}
		
		//申請ボタン
		if (requestButton != null) {
			var image = requestButton.GetComponent<Image>();
			if (image != null) {
				sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "Button_Circle"));
				image.sprite = sprite;
			}
			
			var text = requestButton.transform.FindChild("Text").GetComponent<Text>();
			if (text != null) {
				text.text = Singleton<MC_CommonText>.getInstance.Get( "Apply" );
			}
		}
		
		//拒否ボタン
		if (removeButton != null) {
			var image = removeButton.GetComponent<Image>();
			if (image != null) {
				sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "_UI_Dialog_S_Button_No"));
				image.sprite = sprite;
			}
			
			var text = removeButton.transform.FindChild("Text").GetComponent<Text>();
			if (text != null) {
				text.text = Singleton<MC_CommonText>.getInstance.Get( "Revert" );
			}
		}
		//解消ボタン
		if (cancelButton != null) {
			var image = cancelButton.GetComponent<Image>();
			if (image != null) {
				sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "_UI_Dialog_S_Button_No"));
				image.sprite = sprite;
			}
			
			var text = cancelButton.transform.FindChild("Text").GetComponent<Text>();
			if (text != null) {
				text.text = Singleton<MC_CommonText>.getInstance.Get( "Release" );
			}
		}
		
		//承認ボタン
		if (approveButton != null) {
			var image = approveButton.GetComponent<Image>();
			if (image != null) {
				sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "_UI_Title_Button"));
				image.sprite = sprite;
			}
			
			var text = approveButton.transform.FindChild("Text").GetComponent<Text>();
			if (text != null) {
				text.text = Singleton<MC_CommonText>.getInstance.Get( "Approve" );
			}
		}
		
		//フレンド名背景
		if (friendNameBox != null) {
			var image = friendNameBox.GetComponent<Image>();
			if (image != null) {
				sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "Player_Detail_Comment_Background"));
				image.sprite = sprite;
			}
			
			var text = friendNameBox.transform.FindChild("Text").GetComponent<Text>();
			if (text != null) {
				text.text = lFriend.FRIEND_NAME;
			}
		}
		
		//カード
		if (cardSprite != null) {
			var cardSpriteCtrl = cardSprite.GetComponent<CardSprite>();
			if (cardSpriteCtrl != null) {
				// The indexer throws KeyNotFoundException when the leader card id is missing from
				// dicM_Card.
				var value = Singleton<MC_GameData>.getInstance.dicM_Card[ lFriend.LEADER_CARD_ID.ToString() ];
				cardSpriteCtrl.SetCardSprite(lFriend.LEADER_CARD_ID, MC_Def.CardSpriteSize.Small);
				cardSpriteCtrl.SetCardData(new UserCard(lFriend, value));
				
				//カード詳細ボタンのリスナー部分を付け替え
				var button = cardSpriteCtrl.GetComponent<Button>();
				//カード詳細ボタン挙動調整
				button.onClick.AddListener(() => onShortTap(cardSprite));
			}
		
			// The card stays non-interactable until setCardDetail has spawned the avatar, which
			// keeps the detail view from opening mid-load.
			SetCardDetailCollider(false);
		}
		
		//ステータス
		if (attBox != null) {
			var image = attBox.GetComponent<Image>();
			if (image != null) {
				sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "Player_Detail_Status_Background"));
				image.sprite = sprite;
			}
			
			var text = attBox.transform.FindChild("Text").GetComponent<Text>();
			if (text != null) {
				text.text = Singleton<MC_CommonText>.getInstance.Get( "SongPower" );
			}
			text = attBox.transform.FindChild("Value").GetComponent<Text>();
			if (text != null) {
				text.text = lFriend.ATT.ToString();
			}
		}
		
		//ステータス
		if (defBox != null) {
			var image = defBox.GetComponent<Image>();
			if (image != null) {
				sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "Player_Detail_Status_Background"));
				image.sprite = sprite;
			}
			
			var text = defBox.transform.FindChild("Text").GetComponent<Text>();
			if (text != null) {
				text.text = Singleton<MC_CommonText>.getInstance.Get( "Def" );
			}
			text = defBox.transform.FindChild("Value").GetComponent<Text>();
			if (text != null) {
				text.text = lFriend.DEF.ToString();
			}
		}
		
		//ステータス
		if (hpBox != null) {
			var image = hpBox.GetComponent<Image>();
			if (image != null) {
				sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "Player_Detail_Status_Background"));
				image.sprite = sprite;
			}
			
			var text = hpBox.transform.FindChild("Text").GetComponent<Text>();
			if (text != null) {
				text.text = Singleton<MC_CommonText>.getInstance.Get( "HP" );
			}
			text = hpBox.transform.FindChild("Value").GetComponent<Text>();
			if (text != null) {
				text.text = lFriend.HP.ToString();
			}
		}
		
		//ステータス
		if (lastLoginBox != null) {
			var image = lastLoginBox.GetComponent<Image>();
			if (image != null) {
				sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "Player_Detail_Status_Background"));
				image.sprite = sprite;
			}
			
			var text = lastLoginBox.transform.FindChild("Text").GetComponent<Text>();
			if (text != null) {
				text.text = Singleton<MC_CommonText>.getInstance.Get( "LastLogin" );
			}
			text = lastLoginBox.transform.FindChild("Value").GetComponent<Text>();
			if (text != null) {
				text.text = friendModel.CalDate(lFriend.LAST_ACCESS_DATE);
			}
		}
		
		//ステータス
		if (commentBox != null) {
			var image = commentBox.GetComponent<Image>();
			if (image != null) {
				sprite = assetBundle.LoadAsset<Sprite>(String.Format("{0}.png", "Player_Detail_Comment_Background"));
				image.sprite = sprite;
			}
			
			var text = commentBox.transform.FindChild("Text").GetComponent<Text>();
			if (text != null) {
				text.text = lFriend.COMMENT;
			}
		}

		StartCoroutine(setCardDetail());
	}

	IEnumerator setCardDetail() {
		// The waits here, 0.3 s before spawning and 0.6 s before ending the change effect, set the
		// load pacing; the loading icon hides only in the final callback.
		yield return new WaitForSeconds (0.3f);
		GameObject Avatar = (GameObject)Resources.Load("Graphics/Common/Prefab/Character");

		friendAvatar = Instantiate (Avatar);
		friendAvatar.transform.FindChild ("Avatar").gameObject.SetActive (true);
		friendAvatar.transform.parent = GameObject.Find("3DWorld").transform;
		// The name "FriendAvatar" is the handle that OnEndTap, OnBackButtonClick and onWindowClick
		// use with GameObject.Find to destroy this avatar, so it must stay unique in the scene.
		friendAvatar.transform.name = "FriendAvatar";

		// This placement means the friend appears at half scale, 0.2 units below the 3DWorld
		// origin.
		friendAvatar.transform.localPosition = new Vector3(0,-0.2f,0);
		friendAvatar.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
		friendAvatar.AddComponent<AvatarComponent>();
		friendAvatar.GetComponent<MC_Avatar>().setup( lFriend );

		//カード詳細ボタンコライダー関連
		SetCardDetailCollider(true);
		yield return new WaitForSeconds (0.6f);
		yield return StartCoroutine(mAvatar.NowChanging(false , (() =>
		{
			Singleton <MC_IconConnect>.getInstance.hide( false );
		})));

	}

	public void FinalizeScene(){
		mAvatar.StandView(false);
		lFriend = null;
	}
	
	private GameObject attBox{ get; set; }
	
	private GameObject avatarSprite{ get; set; }
	
	private GameObject background{ get; set; }
	
	private GameObject cardSprite{ get; set; }
	
	private GameObject defBox{ get; set; }
	
	private GameObject hpBox{ get; set; }
	
	private GameObject lastLoginBox{ get; set; }
	
	private GameObject commentBox{ get; set; }
	
	private GameObject favoriteButton{ get; set; }
	
	private GameObject favoriteCancelButton{ get; set; }
	
	private GameObject friendNameBox{ get; set; }
	
	private GameObject hpText {get;set;}
	
	private GameObject removeButton {get;set;}
	
	private GameObject requestButton {get;set;}
	
	private GameObject requestCancelButton{ get; set; }
	
	private GameObject approveButton{ get; set; }
	
	private GameObject cancelButton{ get; set; }
	
	public L_FRIEND lFriend{ get; set; }
	
	//--------------------------------------------------------------------------------
	// Link Functions
	//--------------------------------------------------------------------------------
	
	/// <summary>
	/// 「戻る」ボタンが押された
	/// </summary>
	public void OnBackButtonClick() {
		//連打されると困るので退避
		if (isBackButton == false) {
			isBackButton = true;
			//対象ページを取得
			var home = GetComponentInParent<Home>();
			
			// Search returns to the friend search page and unknown modes to the friend menu; every
			// other mode goes back to the list. Every branch clears the target id in both places
			// and destroys the avatar.
			switch(Singleton<MC_GameMaster>.getInstance.TargetMode){
				case FriendMode.List:
					home.changePage(Home.E_PAGE.FRIEND_LIST);
					mAvatar.StandView(false);
					Singleton<MC_GameMaster>.getInstance.TargetFriendId = 0;
					TargetFriendId = 0;
					Destroy(GameObject.Find("FriendAvatar"));
					break;
				case FriendMode.Apply:
					home.changePage(Home.E_PAGE.FRIEND_LIST);
					mAvatar.StandView(false);
					Singleton<MC_GameMaster>.getInstance.TargetFriendId = 0;
					TargetFriendId = 0;
					Destroy(GameObject.Find("FriendAvatar"));
					break;
				case FriendMode.Reservation:
					home.changePage(Home.E_PAGE.FRIEND_LIST);
					mAvatar.StandView(false);
					Singleton<MC_GameMaster>.getInstance.TargetFriendId = 0;
					TargetFriendId = 0;
					Destroy(GameObject.Find("FriendAvatar"));
					break;
				case FriendMode.Search:
					home.changePage(Home.E_PAGE.FRIEND_SEARCH);
					mAvatar.StandView(false);
					Singleton<MC_GameMaster>.getInstance.TargetFriendId = 0;
					TargetFriendId = 0;
					Destroy(GameObject.Find("FriendAvatar"));
					break;
				case FriendMode.QuestClear:
					home.changePage(Home.E_PAGE.FRIEND_LIST);
					mAvatar.StandView(false);
					Singleton<MC_GameMaster>.getInstance.TargetFriendId = 0;
					TargetFriendId = 0;
					Destroy(GameObject.Find("FriendAvatar"));
					break;
				case FriendMode.StageSelect:
					home.changePage(Home.E_PAGE.FRIEND_LIST);
					mAvatar.StandView(false);
					Singleton<MC_GameMaster>.getInstance.TargetFriendId = 0;
					TargetFriendId = 0;
					Destroy(GameObject.Find("FriendAvatar"));
					break;
				default:
					home.changePage(Home.E_PAGE.FRIEND_MENU);
					mAvatar.StandView(false);
					Singleton<MC_GameMaster>.getInstance.TargetFriendId = 0;
					TargetFriendId = 0;
					Destroy(GameObject.Find("FriendAvatar"));
					break;
			}
			home.ToggleStand (false);
		}
	}
	
	private void resultApplyCancelUserFriend (){
		// Only STATUS 3 produces a dialog; any other status returns silently.
		if (Singleton <MC_Config>.getInstance.STATUS == 3) {
			Dictionary<string, string> button_dic = new Dictionary<string, string>();
			button_dic.Add(MC_WindowMng.KEY_C_BTN, Singleton <MC_CommonText>.getInstance.Get("Close"));
			_createErrorDialog( "Message_FriendAlready", 0, Singleton <MC_CommonText>.getInstance.Get("Message_CommonConfirm"), Singleton <MC_CommonText>.getInstance.Get("Message_FriendAlready"), MC_WindowMng.E_BTN_TYPE.ONE, button_dic );
			
			return;
		}
	}
	
	public void ApplyCancelUserFriend() {
		Dictionary<string, string> button_dic = new Dictionary<string, string>();
		button_dic.Add(MC_WindowMng.KEY_L_BTN, Singleton <MC_CommonText>.getInstance.Get("No"));
		button_dic.Add(MC_WindowMng.KEY_R_BTN, Singleton <MC_CommonText>.getInstance.Get("Yes"));
		_createErrorDialog( "Message_ConfirmFriendCancel", 0, Singleton <MC_CommonText>.getInstance.Get("Message_CommonConfirm"), Singleton <MC_CommonText>.getInstance.Get("Message_ConfirmFriendCancel"), MC_WindowMng.E_BTN_TYPE.TWO, button_dic );
	}

	/// <summary>
	/// フレンド申請キャンセル処理
	/// </summary>
	private void doApplyCancelUserFriend() {
		//フレンド情報登録
		applyMode = 3;
		ApplyUserFriendAPI applyUApi = new ApplyUserFriendAPI(TargetFriendId , 3, _onApplyUserFriendAPI);
		Singleton <MC_ApiMng>.getInstance.createApi("ApplyUserFriendAPI", applyUApi);
		Singleton <MC_ApiMng>.getInstance.request("ApplyUserFriendAPI");
	}

	/// <summary>
	/// フレンド情報登録APIコールバック関数
	/// </summary>
	/// <param name="bConnect">通信ステータス</param>
	private void _onApplyUserFriendAPI (bool bConnect) {
		if (bConnect == false)
			return;
		//フレンド情報を取得
		GetUserFriendAPI getUapi = new GetUserFriendAPI(_onGetUserFriendAPI);
		Singleton <MC_ApiMng>.getInstance.createApi( "GetUserFriendAPI", getUapi );
		Singleton <MC_ApiMng>.getInstance.request( "GetUserFriendAPI" );
	}

	/// <summary>
	/// 申請承認API結果1
	/// </summary>
	private void doPermitUserFriend (){
		List<int> userIdList = new List<int>();
		userIdList.Add(TargetFriendId);
		applyMode = 0;
		PermitUserFriendAPI api = new PermitUserFriendAPI(userIdList, _onPermitUserFriendAPI);
			Singleton <MC_ApiMng>.getInstance.createApi("PermitUserFriendAPI", api);
			Singleton <MC_ApiMng>.getInstance.request("PermitUserFriendAPI");
	}
	
	private void resultPermitUserFriend() {
		Dictionary<string, string> button_dic = new Dictionary<string, string>();
		// An empty local friend table is checked before any status code, so the "miss" dialog wins
		// over every STATUS value.
		if (Singleton<MC_LocalData>.getInstance.loadData <L_FRIEND>() == null) {
			button_dic.Add(MC_WindowMng.KEY_C_BTN, Singleton <MC_CommonText>.getInstance.Get("Close"));
			_createErrorDialog( "Message_Miss", 0, Singleton <MC_CommonText>.getInstance.Get("Message_CommonConfirm"), Singleton <MC_CommonText>.getInstance.Get("Message_Miss"), MC_WindowMng.E_BTN_TYPE.ONE, button_dic );
			
			return;
		}
		// STATUS is checked in the order 5, 4, 1. Any other value, including 3, reaches the final
		// branch and shows the completion message.
		if (Singleton <MC_Config>.getInstance.STATUS == 5) {
			button_dic.Add(MC_WindowMng.KEY_C_BTN, Singleton <MC_CommonText>.getInstance.Get("Close"));
			_createErrorDialog( "Message_DoneFriendCancel", 0, Singleton <MC_CommonText>.getInstance.Get("Message_CommonConfirm"), Singleton <MC_CommonText>.getInstance.Get("Message_DoneFriendCancel"), MC_WindowMng.E_BTN_TYPE.ONE, button_dic );
			
			return;
		}
		if (Singleton <MC_Config>.getInstance.STATUS == 4) {
			button_dic.Add(MC_WindowMng.KEY_C_BTN, Singleton <MC_CommonText>.getInstance.Get("Close"));
			_createErrorDialog( "Message_FriendLimited", 0, Singleton <MC_CommonText>.getInstance.Get("Message_CommonConfirm"), Singleton <MC_CommonText>.getInstance.Get("Message_Friend_Limited"), MC_WindowMng.E_BTN_TYPE.ONE, button_dic );
			
			return;
		}
		if (Singleton <MC_Config>.getInstance.STATUS == 1) {
			button_dic.Add(MC_WindowMng.KEY_C_BTN, Singleton <MC_CommonText>.getInstance.Get("Close"));
			_createErrorDialog( "Message_FriendCancel", 0, Singleton <MC_CommonText>.getInstance.Get("Message_CommonConfirm"), Singleton <MC_CommonText>.getInstance.Get("Message_Limited"), MC_WindowMng.E_BTN_TYPE.ONE, button_dic );
			return;
		} else {
			button_dic.Add(MC_WindowMng.KEY_C_BTN, Singleton <MC_CommonText>.getInstance.Get("Close"));
			_createErrorDialog( "Message_FriendDone", 0, Singleton <MC_CommonText>.getInstance.Get("Message_CommonConfirm"), Singleton <MC_CommonText>.getInstance.Get("Message_Done"), MC_WindowMng.E_BTN_TYPE.ONE, button_dic );
			
			return;
		}
	}

	/// <summary>
	/// フレンド承認
	/// </summary>
	public void PermitUserFriend (){
		Dictionary<string, string> button_dic = new Dictionary<string, string>();
		button_dic.Add(MC_WindowMng.KEY_L_BTN, Singleton <MC_CommonText>.getInstance.Get("No"));
		button_dic.Add(MC_WindowMng.KEY_R_BTN, Singleton <MC_CommonText>.getInstance.Get("Yes"));

		_createErrorDialog( "Message_ConfirmFriendApproval", 0, Singleton <MC_CommonText>.getInstance.Get("Message_CommonConfirm"), Singleton <MC_CommonText>.getInstance.Get("Message_ConfirmFriendApproval"), MC_WindowMng.E_BTN_TYPE.TWO, button_dic );
	}

	private void resuleNGUserFriend () {
		//完了画面の出力→フレンド一覧画面に遷移
		Dictionary<string, string> button_dic = new Dictionary<string, string>();
		button_dic.Add(MC_WindowMng.KEY_C_BTN, Singleton <MC_CommonText>.getInstance.Get("Close"));
		_createErrorDialog( "Message_Done", 0, Singleton <MC_CommonText>.getInstance.Get("Message_CommonConfirm"), Singleton <MC_CommonText>.getInstance.Get("Message_Done"), MC_WindowMng.E_BTN_TYPE.ONE, button_dic );
	}

	public void NGUserFriend() {
		Dictionary<string, string> button_dic = new Dictionary<string, string>();
		button_dic.Add(MC_WindowMng.KEY_L_BTN, Singleton <MC_CommonText>.getInstance.Get("No"));
		button_dic.Add(MC_WindowMng.KEY_R_BTN, Singleton <MC_CommonText>.getInstance.Get("Yes"));
		_createErrorDialog( "Message_ConfirmFriendRemove", 0, Singleton <MC_CommonText>.getInstance.Get("Message_CommonConfirm"), Singleton <MC_CommonText>.getInstance.Get("Message_ConfirmFriendRemove"), MC_WindowMng.E_BTN_TYPE.TWO, button_dic );
	}

	private void resultRequestFriend (){
		Dictionary<string, string> button_dic = new Dictionary<string, string>();
		ApplyUserFriendAPI api = friendModel.ApplyUserFriend;

		// STATUS 4 returns without any dialog, so the user gets no feedback in that case.
		if (Singleton <MC_Config>.getInstance.STATUS == 4) {
			return;
		}
		if (Singleton <MC_Config>.getInstance.STATUS == 3) {
			button_dic.Add(MC_WindowMng.KEY_C_BTN, Singleton <MC_CommonText>.getInstance.Get("Close"));
			_createErrorDialog( "Message_FriendAlready", 0, Singleton <MC_CommonText>.getInstance.Get("Message_FriendApply"), Singleton <MC_CommonText>.getInstance.Get("Message_FriendAlready"), MC_WindowMng.E_BTN_TYPE.ONE, button_dic );
			
			return;
		}
		if (Singleton <MC_Config>.getInstance.STATUS == 2) {
			button_dic.Add(MC_WindowMng.KEY_C_BTN, Singleton <MC_CommonText>.getInstance.Get("Close"));
			_createErrorDialog( "Message_Applied", 0, Singleton <MC_CommonText>.getInstance.Get("Message_FriendApply"), Singleton <MC_CommonText>.getInstance.Get("Message_Applied"), MC_WindowMng.E_BTN_TYPE.ONE, button_dic );
			
			return;
		}
		if (Singleton <MC_Config>.getInstance.STATUS == 1) {
			button_dic.Add(MC_WindowMng.KEY_C_BTN, Singleton <MC_CommonText>.getInstance.Get("Close"));
			_createErrorDialog( "Message_Applied", 0, Singleton <MC_CommonText>.getInstance.Get("Message_FriendApply"), Singleton <MC_CommonText>.getInstance.Get("Message_Limited"), MC_WindowMng.E_BTN_TYPE.ONE, button_dic );
			return;
		} else {
			button_dic.Add(MC_WindowMng.KEY_C_BTN, Singleton <MC_CommonText>.getInstance.Get("Close"));
			_createErrorDialog( "Message_ApplyFriend", 0, Singleton <MC_CommonText>.getInstance.Get("Message_FriendApply"), Singleton <MC_CommonText>.getInstance.Get("Message_ApplyFriend"), MC_WindowMng.E_BTN_TYPE.ONE, button_dic );
			
			return;
		}
	}

	public void RequestFriend (){
		Dictionary<string, string> button_dic = new Dictionary<string, string>();
		button_dic.Add(MC_WindowMng.KEY_L_BTN, Singleton <MC_CommonText>.getInstance.Get("No"));
		button_dic.Add(MC_WindowMng.KEY_R_BTN, Singleton <MC_CommonText>.getInstance.Get("Yes"));

		_createErrorDialog( "Message_ConfirmFriendApply", 0, Singleton <MC_CommonText>.getInstance.Get("Message_FriendApply"), Singleton <MC_CommonText>.getInstance.Get("Message_ConfirmFriendApply"), MC_WindowMng.E_BTN_TYPE.TWO, button_dic );
	}
	
	/// <summary>
	/// bStatus is ignored, so the friend list is refreshed and "done" is shown whether the refuse
	/// call succeeded or not.
	/// </summary>
	private void resultRemoveFriend (bool bStatus){
		GetUserFriendAPI getUapi = new GetUserFriendAPI(_onGetUserFriendRemoveAPI);
		Singleton <MC_ApiMng>.getInstance.createApi( "GetUserFriendRemoveAPI", getUapi );
		Singleton <MC_ApiMng>.getInstance.request( "GetUserFriendRemoveAPI" );
	}

	public void RemoveFriend (){
		Dictionary<string, string> button_dic = new Dictionary<string, string>();
		button_dic.Add(MC_WindowMng.KEY_L_BTN, Singleton <MC_CommonText>.getInstance.Get("No"));
		button_dic.Add(MC_WindowMng.KEY_R_BTN, Singleton <MC_CommonText>.getInstance.Get("Yes"));

		_createErrorDialog( "Message_ConfirmRemove", 0, Singleton <MC_CommonText>.getInstance.Get("Message_FriendReject"), Singleton <MC_CommonText>.getInstance.Get("Message_ConfirmRemove"), MC_WindowMng.E_BTN_TYPE.TWO, button_dic );
	}
	
	//カード詳細メニューの表示
	public void ShowCardDetail(){
		//カード情報を読込
		var option = new Dictionary<string, object>();
		option.Add("CARD_ID", lFriend.LEADER_CARD_ID);
		List<M_CARD> m_cards = Singleton <MC_LocalData>.getInstance.loadData<M_CARD>(option,MC_LocalData.E_CONDITION.AND);
		if (m_cards != null) {
		}
		
	}
	
	
	//カード詳細画面遷移に戻るボタンが押された
	public void onCardDetailBackButtonClick(){
		friendInfo.SetActive(true);
	}
	/// <summary>
	/// ショートタップイベント
	/// </summary>
	private void onShortTap(GameObject obj) {
		//タップボタンのスプライト管理クラスを取得
		CardSprite sprite = obj.GetComponent<CardSprite>();
		if (sprite != null && sprite.CardData != null) {
			//タップされたカードの情報をオブジェクトに格納
			if (CardDetailObj == null) {
				// The detail panel is created once and reused. Later taps only reactivate it and
				// reload its data.
				CardDetailObj = (GameObject)Instantiate(Resources.Load(prefabCardDetail));
				CardDetailObj.transform.parent = GameObject.Find("UI_Canvas").transform;
				CardDetailObj.transform.localScale = Vector3.one;
			}
			
			CardDetailObj.SetActive(true);
			CardDetail cardDetail = CardDetailObj.GetComponent<CardDetail>();
			cardDetail.IsShowFavoriteButton = false;
			cardDetail.IsShowExpBar = false;
			cardDetail.IsShowFriendInfo = true;
			cardDetail.friendInfo = friendInfo;
			cardDetail.ShowCardDetail(sprite.CardData , false);
			// This page is hidden while the detail panel is open; onCardDetailBackButtonClick
			// reactivates it.
			friendInfo.SetActive(false);
		}
	}
	
	private void onLongTap(GameObject obj) {
		//カードが存在するか確認
		CardSprite sprite =	obj.GetComponent<CardSprite>();
		if (sprite != null && sprite.CardData != null) {
			if (CardDetailObj == null) {
				CardDetailObj = (GameObject)Instantiate(Resources.Load(prefabCardDetail));
				CardDetailObj.transform.parent = GameObject.Find("UI_Canvas").transform;
				CardDetailObj.transform.localScale = Vector3.one;
			}
			
			CardDetailObj.SetActive(true);
			CardDetail cardDetail = CardDetailObj.GetComponent<CardDetail>();
			cardDetail.ShowCardDetail(sprite.CardData , true);
		}
	}
	
	public void OnFavoriteButtonClick() {
		// Blocks OnBackButtonClick until _onGetUserFriendFavoriteAPI or
		// _onGetUserFriendFavoriteCancelAPI clears the flag.
		isBackButton = true;
		
		// FAVORITE == 1 means the friend is already a favourite, so a tap unsets it (value 0); any
		// other value sets it (value 1).
		if(lFriend.FAVORITE==1){
			favoriteCancelFriend();
		}else{
			favoriteFriend();
		}
	}
	
	//プレファブのセット
	private void setPrefabs(GameObject obj){
		attBox = obj.transform.FindChild("AttBox").gameObject;
		
		avatarSprite = obj.transform.FindChild("AvatarSprite").gameObject;
		
		// Unlike its siblings, this is looked up on this page's root, which is the same node
		// passed in as obj by InitLoad.
		background = base.gameObject.transform.FindChild("Background").gameObject;
		
		cardSprite = obj.transform.FindChild("CardSprite").gameObject;
		
		defBox = obj.transform.FindChild("DefBox").gameObject;
		
		hpBox = obj.transform.FindChild("HpBox").gameObject;
		
		lastLoginBox = obj.transform.FindChild("LastLoginBox").gameObject;
		
		commentBox = obj.transform.FindChild("CommentBox").gameObject;
		
		friendNameBox = obj.transform.FindChild("FriendNameBox").gameObject;

		removeButton = obj.transform.FindChild("RemoveButton").gameObject;
		
		requestButton = obj.transform.FindChild("RequestButton").gameObject;
		
		requestCancelButton = obj.transform.FindChild("RequestCancelButton").gameObject;
		
		approveButton = obj.transform.FindChild("ApproveButton").gameObject;
		
		cancelButton = obj.transform.FindChild("CancelButton").gameObject;
	}

	/// <summary>
	/// The title is computed per mode but never assigned anywhere. In StageSelect, STATE_ID 1
	/// selects the friend title.
	/// </summary>
	private void setNaviTitle(){
		string title = string.Empty;
		switch(Singleton<MC_GameMaster>.getInstance.TargetMode){
		case FriendMode.Apply:
			title =  Singleton <MC_CommonText>.getInstance.Get("Title_Not_Friend");
			break;
		case FriendMode.List:
			title =  Singleton <MC_CommonText>.getInstance.Get("Title_FriendInfo");
			break;
		case FriendMode.Search:
			title =  Singleton <MC_CommonText>.getInstance.Get("Title_Not_Friend");
			break;
		case FriendMode.Reservation:
			title =  Singleton <MC_CommonText>.getInstance.Get("Title_Not_Friend");
			break;
		case FriendMode.StageSelect:
			if (lFriend.STATE_ID == 1) {
				title = Singleton <MC_CommonText>.getInstance.Get("Title_FriendInfo");
			} else {
				title =  Singleton <MC_CommonText>.getInstance.Get("Title_Not_Friend");
			}
			break;
		}
	}

	/// <summary>
	/// All action buttons are hidden first, then only those for the current TargetMode are shown.
	/// StageSelect, and any other mode, shows none.
	/// </summary>
	public void SetButtonActive(){
		
		removeButton.SetActive(false);
		requestButton.SetActive(false);
		requestCancelButton.SetActive(false);
		approveButton.SetActive(false);
		cancelButton.SetActive(false);

		switch(Singleton<MC_GameMaster>.getInstance.TargetMode){
		case FriendMode.Apply:
			removeButton.SetActive(true);
			break;
		case FriendMode.List:
			cancelButton.SetActive(true);
			if (lFriend.FAVORITE == 1) {
				SetFavoriteTextText(true);
			} else {
				SetFavoriteTextText(false);
			}
			break;
		case FriendMode.Search:
			requestButton.SetActive(true);
			break;
		case FriendMode.Reservation:
			approveButton.SetActive(true);
			requestCancelButton.SetActive(true);
			break;
		case FriendMode.StageSelect:
			break;
		}
	}
	
	/// <summary>
	/// Setting a favourite hides the end-friendship button, and unsetting it shows the button
	/// again. The option button text always names the action the next tap will perform.
	/// </summary>
	public void SetFavoriteTextText(bool isFavorite) {
		//ナビバー
		var objNaviBar = base.gameObject.transform.FindChild("NavigationBar").gameObject;
		//オプションボタン
		var objOptionButton = objNaviBar.transform.FindChild("OptionButton").gameObject;
		if (isFavorite == true) {
			cancelButton.SetActive(false);
			objOptionButton.transform.FindChild("Text").GetComponent<Text>().text = Singleton <MC_CommonText>.getInstance.Get("FavoriteUnset" );
		} else {
			cancelButton.SetActive(true);
			objOptionButton.transform.FindChild("Text").GetComponent<Text>().text = Singleton <MC_CommonText>.getInstance.Get("FavoriteSet" );
		}
	}
	
	public void SetCardDetailCollider(bool isView){
		// Throws if the card object has no Button component. Callers rely on setPrefabs having
		// assigned cardSprite first.
		cardSprite.GetComponent<Button>().interactable = isView;
	}
	
	/// <summary>
	/// フレンド申請処理
	/// </summary>
	private void doRequestFriend() {
		//フレンド情報登録
		applyMode = 2;
		ApplyUserFriendAPI api = new ApplyUserFriendAPI(lFriend.USER_ID , 2, _onApplyUserFriendAPI);
		Singleton <MC_ApiMng>.getInstance.createApi("ApplyUserFriendAPI", api);
		Singleton <MC_ApiMng>.getInstance.request("ApplyUserFriendAPI");
	}

	private void favoriteFriend() {

		SetUserFriendFavoriteAPI api = new SetUserFriendFavoriteAPI(TargetFriendId , 1 , resultFavoriteFriend);
		Singleton <MC_ApiMng>.getInstance.createApi("SetUserFriendFavoriteAPI", api);
		Singleton <MC_ApiMng>.getInstance.request("SetUserFriendFavoriteAPI");
	}

	private void favoriteCancelFriend() {

		SetUserFriendFavoriteAPI api = new SetUserFriendFavoriteAPI(TargetFriendId , 0 , resultFavoriteCancelFriend);
		Singleton <MC_ApiMng>.getInstance.createApi("SetUserFriendFavoriteAPI", api);
		Singleton <MC_ApiMng>.getInstance.request("SetUserFriendFavoriteAPI");
	}

	/// <summary>
	/// フレンド拒否
	/// </summary>
	private void DoRemoveFriend() {
		//フレンド情報登録
		List<int> userList = new List<int>();
		userList.Add(TargetFriendId);
		RefuseUserFriendAPI api = new RefuseUserFriendAPI(userList, resultRemoveFriend);
		Singleton <MC_ApiMng>.getInstance.createApi("RefuseUserFriendAPI", api);
		Singleton <MC_ApiMng>.getInstance.request("RefuseUserFriendAPI");
	}

	public void setFavoriteApiResult() {
		SetFavoriteTextText (lFriend.FAVORITE == 1);
	}

	/// <summary>
	/// フレンド申請処理
	/// </summary>
	private void doNGUserFriend() {
		//フレンド情報登録
		applyMode = 4;
		ApplyUserFriendAPI api = new ApplyUserFriendAPI(TargetFriendId , 4, _onApplyUserFriendAPI);
		Singleton <MC_ApiMng>.getInstance.createApi("ApplyUserFriendAPI", api);
		Singleton <MC_ApiMng>.getInstance.request("ApplyUserFriendAPI");
	}

	/// <summary>
	/// エラー表示
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="eErrorDetail">E error detail.</param>
	/// <param name="title">Title.</param>
	/// <param name="message">Message.</param>
	/// <param name="type">Type.</param>
	/// <param name="_buttondic">Buttondic.</param>
	private void _createErrorDialog( string name, int eErrorDetail, string title, string message, MC_WindowMng.E_BTN_TYPE type, Dictionary<string, string> _buttondic ) {
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add(MC_WindowMng.KEY_TITLE, title);
		dic.Add(MC_WindowMng.KEY_MESSAGE, message);
		
		//ボタン要素を代入
		if (_buttondic != null) {
			// Button keys are merged after the title and message keys. Dictionary.Add throws on a
			// duplicate, so a button dictionary must never reuse KEY_TITLE or KEY_MESSAGE.
			foreach (string key in _buttondic.Keys) {
				dic.Add(key, _buttondic[key]);
			}
		}
		// Every button of every dialog routes to onWindowClick; the dialog's name is what
		// onWindowClick switches on, so the name passed here must match one of its case labels or
		// the default branch runs.
		Singleton <MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, name, dic, type, 0.0f, onWindowClick, onWindowClick, onWindowClick, onWindowClick);
	}
	public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType) {
		Home home = gameObject.GetComponentInParent<Home>();
		// Dispatch is by the dialog GameObject's name, which _createErrorDialog sets from its name
		// argument. A Yes press arrives as E_BTN_TYPE.ONE, so only that value starts the server
		// call.
		switch(go.name){
		case "Message_ConfirmFriendApply":
			Singleton <MC_WindowMng>.getInstance.closeWindow();
			if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE) {
				doRequestFriend();
			}
			break;
		case "Message_ConfirmFriendCancel":
			//フレンド解消の共通処理
			Singleton <MC_WindowMng>.getInstance.closeWindow();
			if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE) {
				doApplyCancelUserFriend();
			} else {
				//キャンセル処理
			}
			break;
		case "Message_ConfirmFriendApproval":
			Singleton <MC_WindowMng>.getInstance.closeWindow();
			if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE) {
				//承認処理
				doPermitUserFriend();
			} else {
				//キャンセル処理
			}
			break;
		case "Message_ConfirmFriendRemove":
			Singleton <MC_WindowMng>.getInstance.closeWindow();
			if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE) {
				doNGUserFriend();
			} else {
				//キャンセル処理
			}
			break;
		// Closing the removal-done dialog leaves through OnBackButtonClick, so the return page
		// follows TargetMode rather than the fixed search page used by the default branch.
		case "Message_DoneRemove":
			Singleton <MC_WindowMng>.getInstance.closeWindow();
			if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE) {
				OnBackButtonClick();
			}
			break;
		case "Message_ConfirmRemove":
			Singleton <MC_WindowMng>.getInstance.closeWindow();
			if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE) {
				DoRemoveFriend();
			}
			break;
		case "Message_ApplyFriend":
			Singleton <MC_WindowMng>.getInstance.closeWindow();
			home.changePage(Home.E_PAGE.FRIEND_SEARCH);
			if (GameObject.Find("FriendAvatar") != null) {
				Destroy(GameObject.Find("FriendAvatar"));
			}
			break;
		// Result dialogs with no case of their own land here, and closing one always returns to
		// the friend search page, whatever mode the screen was opened in.
		default:
			Singleton <MC_WindowMng>.getInstance.closeWindow();
			home.changePage(Home.E_PAGE.FRIEND_SEARCH);
			if (GameObject.Find("FriendAvatar") != null) {
				Destroy(GameObject.Find("FriendAvatar"));
				mAvatar.StandView(false);
			}
			break;
		}
	}
	
	/// <summary>
	/// Used for both the favourite success and failure paths, since bStatus is not checked. lFriend
	/// is refreshed from the first entry of MC_GameMaster's list before the option button text is
	/// redrawn from its FAVORITE flag.
	/// </summary>
	private void resultFavoriteFriend(bool bStatus){
		//対象フレンドのホームステータスを読み込む
		if (Singleton <MC_GameMaster>.getInstance.lFriend != null) {
			lFriend = Singleton <MC_GameMaster>.getInstance.lFriend[0];
		}

		setFavoriteApiResult ();
		GetUserFriendAPI getUapi = new GetUserFriendAPI(_onGetUserFriendFavoriteAPI);
		Singleton <MC_ApiMng>.getInstance.createApi( "GetUserFriendFavoriteAPI", getUapi );
		Singleton <MC_ApiMng>.getInstance.request( "GetUserFriendFavoriteAPI" );
	}

	private void resultFavoriteCancelFriend(bool bStatus){
		//対象フレンドのホームステータスを読み込む
		if (Singleton <MC_GameMaster>.getInstance.lFriend != null) {
			lFriend = Singleton <MC_GameMaster>.getInstance.lFriend[0];
		}
		
		setFavoriteApiResult ();
		GetUserFriendAPI getUapi = new GetUserFriendAPI(_onGetUserFriendFavoriteCancelAPI);
		// The API is registered under a different key than GetUserFriendFavoriteAPI, so both
		// refresh requests can exist in MC_ApiMng at once.
		Singleton <MC_ApiMng>.getInstance.createApi( "_onGetUserFriendFavoriteCancelAPI", getUapi );
		Singleton <MC_ApiMng>.getInstance.request( "_onGetUserFriendFavoriteCancelAPI" );
	}

	private void _onPermitUserFriendAPI( bool bConnect ) {
		if ( bConnect == false )	return;

		cHome.UpdateUserStatus();

		//フレンド情報を更新
		GetUserFriendAPI getUapi = new GetUserFriendAPI(_onGetUserFriendAPI);
		Singleton <MC_ApiMng>.getInstance.createApi( "GetUserFriendAPI", getUapi );
		Singleton <MC_ApiMng>.getInstance.request( "GetUserFriendAPI" );
	}
	/// <summary>
	/// Every refresh after an apply or permit call ends in the result handler matching the action
	/// that started the chain. Its result dialog reflects MC_Config.STATUS from the latest response.
	/// </summary>
	private void _onGetUserFriendAPI( bool bConnect ) {
		if ( bConnect == false )	return;
		switch (applyMode) {
		case 2:
			resultRequestFriend();
			break;
		case 3:
			resultApplyCancelUserFriend();
			break;
		case 4:
			resuleNGUserFriend();
			break;
		default:
			resultPermitUserFriend();
			break;
		}
	}
	private void _onGetUserFriendRemoveAPI( bool bConnect ) {
		if ( bConnect == false )	return;
		//完了画面の出力→フレンド一覧画面に遷移
		Dictionary<string, string> button_dic = new Dictionary<string, string>();
		button_dic.Add(MC_WindowMng.KEY_C_BTN, Singleton <MC_CommonText>.getInstance.Get("Close"));
		_createErrorDialog( "Message_DoneRemove", 0, Singleton <MC_CommonText>.getInstance.Get("Message_FriendReject"), Singleton <MC_CommonText>.getInstance.Get("Message_DoneRemove"), MC_WindowMng.E_BTN_TYPE.ONE, button_dic );
	}

	private void _onGetUserFriendFavoriteAPI( bool bConnect ) {
		if ( bConnect == false ) {
			return;
		}
		// isBackButton is set by OnFavoriteButtonClick to lock the back button while the favourite
		// call is in flight. It is cleared only after a connected refresh, so a failed refresh
		// leaves the back button locked.
		isBackButton = false;
	}
	
	private void _onGetUserFriendFavoriteCancelAPI( bool bConnect ) {
		if ( bConnect == false ) {
			return;
		}
		isBackButton = false;
	}
}
