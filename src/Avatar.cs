/*
 * Drives the player's on-screen avatar: it spawns the avatar model, shows or hides it and friend
 * avatars, and wraps outfit and character changes in a curtain animation. A change request sets
 * ChangingStatus and closes the curtain through NowChanging. The close callback records or applies
 * the change, and checkChange then reopens the curtain. Pending item equips and removals collect
 * in two dictionaries until CommitAvatarItem sends them with ChangeCostumeAPI, while
 * CommitAvatarChara sends a character switch with ChangeCharacterAPI. Both requests then chain
 * GetUserAvatarAPI and GetUserAvatarItemAPI before calling OnResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Avatar : MonoBehaviour
{

	//------------------------------------------
	// アバター自体のステータス
	//------------------------------------------

	private const int AVATAR_STATUS_NON = 0;
	/// <summary>
	/// IS_ACTIVE value of the avatar row in use; ChangeUserAvatarSet queries rows with it and
	/// writes 0 to rows being switched off.
	/// </summary>
	private const int AVATAR_STATUS_ACTIVE = 1;

	private const int A_MODEL_FALSE = 0;
	private const int A_MODEL_TRUE = 1;

	private const string FRIEND_AVATAR_OBJECT = "FriendAvatar";
	private const string MY_AVATAR_OBJECT = "UserAvatar";

	//交換中のアニメーションと名称定義
	private const string NOW_CHANGING_OBJECT = "NowChanging";
	private const string SCR_AVATAR_COMPONENT = "AvatarComponent";
	private const string NOW_CHANGING_PATH = "UIParts";
	private const string NOW_CHANGING_NAME = "Card_Card_Box_Secret";

	//交換中のアニメーションと名称定義
	private const int AVATAR_ITEM_TYPE_LEFT = 3;
	/// <summary>
	/// Item types 3 and 4 are the only ones whose pending removal is cancelled when
	/// ChangeAvatarItem equips an item of the same type.
	/// </summary>
	private const int AVATAR_ITEM_TYPE_RIGHT = 4;


	public GameObject userAvatar;			//アバターオブジェクト（UserDataから持ち込み）
	public GameObject nowChanging;			//交換中アニメーション（ロード）
	
	private MC_Avatar avatarModel;			//アバターモデル
	private MC_AvatarItem avatarItemModel;	//アイテムモデル
	
	private bool isAvatarView;				//アバター表示しているかどうか
	/// <summary>
	/// Set by NowChanging to its isChange argument; checkChange reads it to decide whether the
	/// curtain is still closed and must be opened.
	/// </summary>
	private bool changeAnimation;			//アニメーション中かどうか
	/// <summary>
	/// True from the moment a change request is accepted until the close callback runs, and cleared
	/// again when the reopening ends; item requests arriving while it is true are dropped, and the
	/// check coroutines poll it each frame.
	/// </summary>
	private bool ChangingStatus;			//コースチュームチェンジ中かどうか

	private GameObject friendAvatar;		//フレンドアバター
	private int FriendAvatarCnt;			//フレンドアバターカウント
	/// <summary>
	/// Raised by the public change entry points and lowered when the change callback finishes or
	/// the request is rejected; checkChangeAvatar waits on it together with ChangingStatus.
	/// </summary>
	private bool isChangingClothe;			//アバター着せ替え
	/// <summary>
	/// When true, NowChanging skips the costume animation on reopening, so a character switch opens
	/// the curtain without it.
	/// </summary>
	private bool isChangingCharacter;		//アバターキャラクター

	private bool isMyRoom;					// 自室使用時

	/// <summary>
	/// Local position of the curtain overlay under 3DWorld, applied again on each close.
	/// </summary>
	private Vector3 ChangingPos = new Vector3(-1.5f, 3.15f, 0);
	/// <summary>
	/// int.Parse throws if the configured id string is not an integer; Initialize later overwrites
	/// this with the USER_ID of the first local U_STATUS row.
	/// </summary>
	private int userId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
	/// <summary>
	/// Pending equips keyed by item type with the item id as value, so each type holds at most one
	/// pending item; CommitAvatarItem sends and clears them.
	/// </summary>
	private Dictionary<int, int> changeingItemIds = new Dictionary<int, int>();
	/// <summary>
	/// Pending removals, with the item type as both key and value; CommitAvatarItem sends the
	/// values as the types to take off.
	/// </summary>
	private Dictionary<int,int> SetOffItemTypes = new Dictionary<int,int>();

	private Vector3 movingAvatar = new Vector3(-3, 0.44f, 0);	// マイルーム以外用のアバター位置サイズ

	public bool isWalkingAnim = false;							// マイルーム「おさんぽ」用
	
	/// <summary>
	/// 計測
	/// </summary>
	private string textData = string.Empty;
	/// <summary>
	/// Timing state for MeasureAvatarCreate: startTime is taken when the own avatar is spawned,
	/// preRapTime holds the previous lap, and textData collects one line per measured step.
	/// </summary>
	private float startTime;
	private float preRapTime;
	private float dataTime;
	private float endTime;

	
    /// <summary>
    /// アバター表示開始時アニメーションからアイドル状態再生までの間隔時間[秒]
    /// </summary>
    private float ANIMATION_WAIT_SEC = 2.5f;

	private bool isFirst = true;

	private bool friendFlg = false;	

	private MC_User U_Model = new MC_User();

	/// <summary>
	/// Invoked once the save request and both reload requests have succeeded; it is called without
	/// a null check, so it must be assigned before a commit.
	/// </summary>
	public System.Action OnResult;
	
	// Use this for initialization
	void Awake () {}
	
	// Use this for initialization
	void Start ()
	{
		// Fetched before Initialize because the commit and cost methods depend on this reference.
		avatarItemModel = GetComponent<MC_AvatarItem>();
		Initialize();
	}

	void OnDestroy()
	{
		// The curtain overlay is parented to 3DWorld, not to this object, so it is destroyed
		// explicitly or it would outlive this component.
		Destroy(nowChanging);
	}


	/// <summary>
	/// オブジェクト初期化
	/// </summary>
    public void Initialize()
    {
		// Indexes the first U_STATUS row, so local data must hold at least one row before
		// Initialize runs.
		userId = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null,MC_LocalData.E_CONDITION.AND)[0].USER_ID;

		// Builds the curtain overlay in advance; NowChanging only rebuilds it if this reference
		// becomes null.
		InitializeAnimation();

		// The own avatar is spawned only when no friend is targeted; otherwise userAvatar stays as
		// assigned, and the view methods return early while it is null.
		if(Singleton<MC_GameMaster>.getInstance.TargetFriendId == 0)
		{
			// Starting point for the laps recorded by MeasureAvatarCreate.
			startTime = Time.realtimeSinceStartup;
			userAvatar = (GameObject)Resources.Load("Graphics/Common/Prefab/Character");
			userAvatar = (GameObject)Instantiate(userAvatar);
			userAvatar.transform.FindChild("Avatar").gameObject.SetActive(true);
			// The avatar lives under 3DWorld at half size, and all later moves are local positions
			// relative to that parent.
			userAvatar.transform.parent = GameObject.Find("3DWorld").transform;
			userAvatar.transform.name = MY_AVATAR_OBJECT;
			userAvatar.transform.localPosition = new Vector3(0, -0.2f, 0);
			userAvatar.transform.localScale = new Vector3(0.5f , 0.5f , 0.5f);

			// アプリケーション起動時にアバターを取得して表示
			userAvatar.GetComponent<MC_Avatar>().setup(GetComponent<MC_AvatarItem>().GetUserActiveAvatar(userId));
		}
	}

	/// <summary>
	/// アバター生成所用時間計測用
	/// </summary>
	/// <param name="rapTime"></param>
	/// <param name="msg"></param>
	/// <param name="isSetData"></param>
	/// <param name="isFinish"></param>
	public void MeasureAvatarCreate(float rapTime , string msg , bool isSetData , bool isFinish)
	{
		// 初期化
		if(isFinish == true)
		{
			// The finishing call stores the total time since spawning and leaves the lap state
			// untouched.
			endTime = rapTime - startTime;
		}
		else
		{
			// 最初
			if(preRapTime == 0.0f)
			{
				// The first lap is measured from startTime because preRapTime is still 0.
				preRapTime =  startTime;
			}
			
			// -- データ生成開始～
			if(isSetData == true)
			{
				// Example: with startTime 10.0, calls at 10.4 and 11.0 with isSetData give laps of
				// 0.4 and 0.6, each appended to textData as one line after its message; preRapTime
				// advances even when isSetData is false, so that interval is left out of the next
				// lap.
				dataTime = rapTime - preRapTime;

				// テキスト
				textData = textData + msg + "：" + dataTime +"\n";
				
				//リセット
				dataTime = 0;
			}
			
			// -- 前回シーンからの時間設定
			preRapTime = rapTime;
		}
	}

	/// <summary>
	/// ユーザーアバターの位置を設定
	/// </summary>
	/// <param name="pos"></param>
	public void setUserAvatarlocalPosition(Vector3 pos)
	{
		// Both setters require the own avatar to exist; they do not check for null.
		userAvatar.transform.localPosition = pos;
	}

	/// <summary>
	/// ユーザーアバターの拡縮を設定
	/// </summary>
	/// <param name="scl"></param>
	public void setUserAvatarScale(Vector3 scl)
	{
		userAvatar.transform.localScale = scl;
	}

	/// <summary>
	/// アバター描写
	/// </summary>
	public void avatarView(bool isView)
	{
		isMyRoom = false;
		avatarView(isView,new Vector3(0, 0.25f, 0),false);
	}

	/// <summary>
	/// アバター描写
	/// </summary>
	public void avatarView(bool isView , bool isRandom)
	{
		isMyRoom = false;
		avatarView(isView,new Vector3(0 ,0.44f , 0),isRandom);
	}

	/// <summary>
	/// アバター描写
	/// </summary>
	public void avatarView(bool isView , bool isRandom , bool isMyRoom)
	{
		this.isMyRoom = true;
		avatarView(isView,new Vector3(0 ,0.44f , 0),isRandom);
	}

	public void avatarView(bool isView ,Vector3 pos , bool isRandom)
	{
		// There is nothing to show before Initialize has spawned the own avatar.
		if(userAvatar == null)
			return;

		if(isView)
		{
			// Showing goes through checkChange so that it waits for any running change and reopens
			// the curtain if it is closed.
			StartCoroutine(checkChange(pos,isRandom));
		}
		else
		{
			// 2回目以降はこっち
			if(isAvatarView) {
				// Hiding only acts if the avatar was shown before, and it stops the running iTween
				// tweens on the avatar first.
				iTween.Stop (userAvatar);
				StartCoroutine(checkChange(new Vector3(-5f ,0 ,0) , isRandom));
			}
		}
		// Recorded after the branch so the hide branch above sees the previous state.
		isAvatarView = isView;
	}

	/// <summary>
	//アバター再読込
	/// </summary>
	public IEnumerator UserAvatarReload(bool isView , System.Action callback)
	{
		//※ 特殊対応
		userAvatar.transform.localPosition = new Vector3(-5, 0, 0);
		// The avatar is parked off screen at x = -5 and pending removals are dropped before
		// waiting, while pending equips in changeingItemIds are kept.
		SetOffItemTypes.Clear();
		//※ 特殊対応


		while(ChangingStatus)
		{
			// Polls once per frame until no change is marked as running.
			yield return 0;
		}
		this.avatarView(isView);
		
		// callback must not be null; it runs as soon as the view has been requested, not after the
		// checkChange coroutine ends.
		callback();
	}
	

	/// <summary>
	/// アバター描写
	/// </summary>
	public void friendAvatarView(bool isView)
	{
		// Uses the stored friendAvatar and the default friend position (0, 0.25, 0).
		friendAvatarView(friendAvatar,isView,new Vector3(0 ,0.25f,0),false);
	}

	/// <summary>
	/// アバター描写
	/// </summary>
	public void friendAvatarView(bool isView , Vector3 pos)
	{
		friendAvatarView(friendAvatar,isView,pos,false);
	}

	/// <summary>
	/// アバター描写
	/// </summary>
	public void friendAvatarView(GameObject FObj , bool isView)
	{
		friendAvatarView(FObj,isView,new Vector3(0 ,0.25f,0),false);
	}

	/// <summary>
	/// アバター描写
	/// </summary>
	public void friendAvatarView(GameObject FObj , bool isView , Vector3 pos , bool isRandom)
	{
		// Null objects are ignored.
		if( FObj == null)
			return;
		AvatarActionHome fAvatarAction = null;
		// 描写アニメーションが終了してから、フレンドアバターオブジェクトを描写する。
		if(isView)
		{
			// Showing waits in checkFriendChange until the friend's AvatarComponent reports ready.
			StartCoroutine(checkFriendChange(FObj,pos,isRandom));
		}
		else
		{
			if(fAvatarAction == null)
			{
				// フレンドアバターアニメーション
				fAvatarAction = FObj.transform.FindChild("UAvatar/Avatar").GetComponent<AvatarActionHome>();
			}
			fAvatarAction.stopAnimator();
			
			FObj.transform.localPosition = new Vector3(-5, 0, 0);
			FObj.SetActive(false);
		}
	}

	/// <summary>
	/// アバター着せ替え監視メソッド（コールバックあり）
	/// </summary>
	/// <returns></returns>
	public IEnumerator checkChange(Action callback)
	{
		// Waits only for ChangingStatus, so it may resume while isChangingClothe is still true;
		// checkChangeAvatar waits for both flags.
		while(ChangingStatus)
		{
			yield return 0;
		}
		callback();
	}

	/// <summary>
	/// アバター着せ替え監視メソッド
	/// </summary>
	/// <returns></returns>
	public bool checkEndChangingAvatar()
	{
		// アバター着替え中のときはfalse
		if(isChangingClothe)
		{
			return false;
		}
		
		// Outside a clothing change the result is ChangingStatus itself, so true means a change is
		// still marked as running.
		return ChangingStatus;
	}

	/// <summary>
	/// アバター着せ替え監視メソッド
	/// </summary>
	/// <returns></returns>
	public IEnumerator checkChangeAvatar(Action callback)
	{
		// Resumes on the first frame in which both flags are false, then runs callback.
		while(isChangingClothe || ChangingStatus)
		{
			yield return 0;
		}
		
		callback();
	}
	
	/// <summary>
	/// アバター描写監視メソッド
	/// </summary>
	/// <returns></returns>
	public IEnumerator checkChange(Vector3 pos , bool isRandom)
	{
		// Captured before waiting, so a move made while ChangingStatus is true is undone before
		// the curtain opens.
		Vector3 orgPos = userAvatar.transform.localPosition;
		while(ChangingStatus)
		{
			yield return 0;
		}
		
		// 交換アニメーションが表示されている場合
		if(changeAnimation) {
			
			// 衣装着せ替え前に位置を戻す
			userAvatar.transform.localPosition = orgPos;
		
			// アバター着せ替え開始
			StartCoroutine(NowChanging(false, () =>
                                       {
				// Cleared once the curtain has fully opened, which ends the change cycle.
				ChangingStatus = false;
				return;
			})); 
		}
		else {
			// With no closed curtain the avatar is simply activated.
			userAvatar.SetActive(true);
			if(isMyRoom)
			{
				if(isFirst || isWalkingAnim)
                {
			    }
			}
		}
	}
	
	/// <summary>
	/// フレンドアバター描写監視メソッド
	/// </summary>
	/// <returns></returns>
	public IEnumerator checkFriendChange(Vector3 pos)
	{
		// Uses the stored friendAvatar and finishes only when the inner coroutine does.
		yield return StartCoroutine(checkFriendChange(friendAvatar,pos,false));
	}

	
	/// <summary>
	/// フレンドアバター描写監視メソッド
	/// </summary>
	/// <returns></returns>
	public IEnumerator checkFriendChange(GameObject FObj ,Vector3 pos , bool isRandom)
	{
		if(FObj != null)
		{
			AvatarComponent fAvatarComponent = FObj.GetComponent<AvatarComponent>();
			// Polls each frame until the friend's AvatarComponent reports its change done.
			while(!fAvatarComponent.GetIsChangeFriend())
			{
				yield return 0;
			}
			
			// アバター再生
			playAnimatorFriend(FObj,isRandom);
			
			FObj.SetActive(true);
			FObj.transform.localPosition = pos;
			// friendFlg makes NowChanging(false) skip the costume animation, here and in later
			// openings.
			friendFlg = true;

			// Only the opening half of the curtain cycle runs, with an empty callback.
			StartCoroutine(NowChanging(false , () => {
			}));
		}
	}
	
	/// <summary>
	/// フレンドアバター描写監視メソッド
	/// </summary>
	/// <returns></returns>
	public IEnumerator checkFriendChange(GameObject FObj ,Action callback)
	{
		if(FObj != null)
		{
			AvatarComponent fAvatarComponent = FObj.GetComponent<AvatarComponent>();
			while(!fAvatarComponent.GetIsChangeFriend())
			{
				yield return 0;
			}
			// Same wait as above, but without animation, placement or curtain; the caller's
			// callback does the rest.
			friendFlg = true;
			callback();
		}
	}
	
	/// <summary>
	/// アバター着せ替え
	/// </summary>
	public void ChangeAvatarChara(int avatarId)
	{
		// isChangingCharacter makes the reopening skip the costume animation.
		isChangingClothe = true;
		isChangingCharacter = true;
		ChangeAvatarChara(avatarId,false);
	}
	
	/// <summary>
	/// アバター着せ替え
	/// </summary>
	public void ChangeAvatarChara(int avatarId , bool isRandom)
	{
		// Marks the change as running until the curtain has closed.
		ChangingStatus = true;
		StartCoroutine(NowChanging(true,() => {
			
			ChangingStatus = false;
			
			Dictionary<string,object> wheres = new Dictionary<string, object>();
			wheres.Add("ID" , avatarId);

			// Takes element 0 of the rows with this ID, so such a row must exist locally; the
			// model is rebuilt while the curtain hides it.
			L_USER_AVATAR avatarStatus =  Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>(wheres,MC_LocalData.E_CONDITION.AND)[0];
			userAvatar.GetComponent<MC_Avatar>().setup(avatarStatus);

			// checkChange then sees changeAnimation still true from the close and opens the
			// curtain.
			StartCoroutine(checkChange(userAvatar.transform.localPosition , isRandom));
			isChangingClothe = false;
			return;
		}));
	}
	
	/// <summary>
	/// アバター着せ替え
	/// </summary>
	public void ChangeAvatarItem(int itemId ,int itemType)
	{
		isChangingClothe = true;
		ChangeAvatarItem(itemId,itemType,false);
	}
	
	/// <summary>
	/// アバター着せ替え
	/// </summary>
	public void ChangeAvatarItem(int itemId ,int itemType, bool isRandom)
	{
		// A request made while another change runs is dropped, not queued.
		if( ChangingStatus == true)
		{
			// 着せ替え処理は一旦終了
			isChangingClothe = false;
			return;
		}

		// Item changes keep the costume animation on reopening.
		isChangingCharacter = false;

		int setItemId;
		// Example: with {3: 101} pending, equipping 101 as type 3 returns at once, while 102
		// replaces the entry; the old entry is removed now so the Add in the callback does not
		// throw on a duplicate key.
		bool itemInfo = changeingItemIds.TryGetValue(itemType , out setItemId);
		if(itemInfo == true)
		{
			// 同じアイテムなら何もしない。
			if(setItemId == itemId)
			{
				isChangingClothe = false;
				return;
			}
			
			// 交換アイテムならそのIDを除外する。(片方壊して新規に登録するため)
			changeingItemIds.Remove(itemType);
		}

		// Set until the curtain has closed, so a request made meanwhile is dropped.
		ChangingStatus = true;
		StartCoroutine(NowChanging(true,() => {

			ChangingStatus = false;
			// The pending equip is recorded only after the curtain has closed.
			changeingItemIds.Add(itemType , itemId);
			// 交換アイテムなら着替える時に外すアイテムから削除する
			if(itemType == AVATAR_ITEM_TYPE_LEFT || itemType == AVATAR_ITEM_TYPE_RIGHT)
			{
				int outItemId;
				// Removal keys and values are both the item type, so the value found equals
				// itemType and removing it cancels that type's pending removal; for example, {3:
				// 3} becomes empty when a type 3 item is equipped.
				bool outItemInfo = SetOffItemTypes.TryGetValue(itemType , out outItemId);
				if(outItemInfo == true)
				{
					// 外すアイテムから削除
					SetOffItemTypes.Remove(outItemId);
				}
			}
			
			// Reopens the curtain at the avatar's current spot.
			StartCoroutine(checkChange(userAvatar.transform.localPosition ,isRandom));
			isChangingClothe = false;
		}));
	}


	/// <summary>
	/// アバターアイテムはずし
	/// </summary>
	public void SetOffAvatarItem(int itemType)
	{
		// The flags are raised before the running-change check and lowered again if the request is
		// rejected.
		isChangingClothe = true;
		isChangingCharacter = false;
		
		if( ChangingStatus == true)
		{
			// 着せ替え処理は一旦終了
			isChangingClothe = false;
			return;
		}

		int offItemType;
		// A type that is already marked for removal is a no-op.
		bool OffItemTypeInfo = SetOffItemTypes.TryGetValue(itemType , out offItemType);
		if(OffItemTypeInfo == true)
		{
			// 同じアイテムなら何もしない。
			isChangingClothe = false;
			return;
		}

		ChangingStatus = true;
		StartCoroutine(NowChanging(true,() => {
			
			ChangingStatus = false;

			int setItemId;
			// Removing a type cancels any pending equip of that type, so after this callback the
			// type is pending only as a removal.
			bool itemInfo = changeingItemIds.TryGetValue(itemType , out setItemId);
			if(itemInfo == true)
			{
				// 更新のみならアイテムリストから除外する。（上下着せ替え時）
				changeingItemIds.Remove(itemType);
			}
			//アイテムタイプから削除する場合
			if(!SetOffItemTypes.ContainsKey(itemType))
			{
				SetOffItemTypes.Add(itemType , itemType);	//登録済みでなければadd
			}

			// Reopens with isRandom false, whatever the caller passed.
			StartCoroutine(checkChange(userAvatar.transform.localPosition ,false));
			isChangingClothe = false;
		}));
	}

	/// <summary>
	/// アバターアイテムはずし
	/// </summary>
	public void CommitAvatarItem()
	{
		// The values are copied out before the dictionaries are cleared below, and their order
		// follows dictionary enumeration.
		List<int> itemIds = new List<int>();
		foreach(int itemId in changeingItemIds.Values)
		{
			itemIds.Add(itemId);
		}
		
		List<int> OffItemTypes = new List<int>();
		foreach(int itemType in SetOffItemTypes.Values)
		{
			OffItemTypes.Add(itemType);
		}
		
		// Both pending collections are cleared once the request has been handed to MC_ApiMng; the
		// callbacks do not restore them.
		CommitAvatarItem(userId , itemIds , OffItemTypes);
		changeingItemIds.Clear();
		SetOffItemTypes.Clear();

	}

	/// <summary>
	/// アバターアイテムはずし
	/// </summary>
	public void CommitAvatarItem(int memberId , List<int> itemIds , List<int> OffItemType)
	{
		List<U_AVATAR_ITEM> aItemList= avatarItemModel.ChangeAvatarItems( memberId , itemIds.ToArray(), OffItemType.ToArray());	//APIで送る後用のアイテムリストを作成
		int[] costumeItemids = avatarItemModel.costumeItemids;
		// costumeItemids is read after ChangeAvatarItems, and elements 1 to 4 are passed as head,
		// clothes, left and right ids, where 0 means keep the current one.
		List<U_AVATAR> avatarList = ChangeUserAvatarSet(memberId , costumeItemids[1] , costumeItemids[2] , costumeItemids[3] , costumeItemids[4] , OffItemType.ToArray());
		// On success the chain continues in _onChangeCostumeAPI.
		ChangeCostumeAPI changeCostume = new ChangeCostumeAPI(avatarList , aItemList , new MC_ApiBase.OnSuccess(_onChangeCostumeAPI));
		Singleton<MC_ApiMng>.getInstance.createApi("ChangeCostumeAPI",changeCostume);
		Singleton<MC_ApiMng>.getInstance.request("ChangeCostumeAPI");
	}

	private void _onChangeCostumeAPI(bool bConnect)
	{
		// Each step stops silently when the connection failed, so OnResult fires only after the
		// save request and both reload requests succeed.
		if(!bConnect)	return;

		// アバターステータス取得
		GetUserAvatarAPI ga = new GetUserAvatarAPI(_onGetUserAvatarAPI);
		Singleton<MC_ApiMng>.getInstance.createApi("GetUserAvatarAPI", ga);
		Singleton<MC_ApiMng>.getInstance.request("GetUserAvatarAPI");
	}
	
	private void _onGetUserAvatarAPI(bool bConnect)
	{
		if(!bConnect)	return;
		
		// アバターステータス取得
		GetUserAvatarItemAPI gai = new GetUserAvatarItemAPI(_onGetUserAvatarItemAPI);
		Singleton<MC_ApiMng>.getInstance.createApi("GetUserAvatarItemAPI", gai);
		Singleton<MC_ApiMng>.getInstance.request("GetUserAvatarItemAPI");		
	}
	
    private void _onGetUserAvatarItemAPI(bool bConnect)
	{
		if(!bConnect)	return;

		// Final step of both the costume save chain and the character save chain.
		OnResult();

	}

	private GameObject CurtainObj;

	/// <summary>
	/// アバター着せ替え時間
	/// </summary>
	public IEnumerator NowChanging(bool isChange, Action callback)
	{
		// Rebuilds the overlay if its reference has been lost since Initialize.
		if(nowChanging == null) {
			
			// アニメーション表示オブジェクトを読み込む。
			InitializeAnimation();
		}

		// checkChange reads this afterwards: true after a close, false after an open.
		changeAnimation = isChange;

		// The Curtain child is looked up once and cached for later cycles.
		if(CurtainObj == null) { CurtainObj = nowChanging.transform.FindChild("Curtain").gameObject;}
	
		if(isChange)
		{
			// 着替え中のアニメーション表示
			changeAnimation = true;
			
			// アバターを着替えた後に逆アニメーションさせているため。位置修正を行う
			nowChanging.SetActive(isChange);

			// アニメーションを表示する位置を固定する。
			nowChanging.transform.localPosition = ChangingPos;
			
			// 交換中アニメーションを再生
			CurtainObj.GetComponent<Animation>().Play("Curtain_Close");
			// Polls each frame until the close clip has finished, then waits a further 0.01 s, so
			// the callback runs behind the closed curtain.
			while(CurtainObj.GetComponent<Animation>().isPlaying)
			{
				yield return 0;
			}
			yield return new WaitForSeconds(0.01f);
		}
		else {
			// 着せ替え時のアニメーション
			
			if(!isChangingCharacter && !friendFlg )	// 衣装交換のアニメーション
			{
				// Skipped for character switches and once friendFlg has been set.
				changeCostumeAnimation();
				yield return new WaitForSeconds(0.01f);
			}
			
			// 再生後はカーテン中は全身が見えないためにカーテンを消して（交換を終了して）閉じる	
			CurtainObj.GetComponent<Animation>().Play("Curtain_Open");
			// The opening sound plays and the overlay is hidden only after the open clip has
			// finished.
			while(CurtainObj.GetComponent<Animation>().isPlaying)
			{
				yield return 0;
			}
			Singleton<MC_Sound>.getInstance.loadPlaySE("miku_voice_003");
			nowChanging.SetActive(isChange);
		}
		
		// The callback runs last in both branches, after the curtain has stopped moving.
		callback();
	}

	/// <summary>
	/// ステージの表示非表示//ルーム参照から移動用
	/// </summary>
	/// <param name="isView"></param>
	public void StandView(bool isView)
	{
		// GameObject.Find only sees active objects, so a stand hidden here is not found by a later
		// call.
		GameObject obj = GameObject.Find("Stand");
		
		if(obj != null)
		{
			obj.SetActive(isView);
		}
	}

	/// <summary>
	/// アバター着せ替え用（アニメーション）オブジェクトの初期化処理
	/// </summary>
	public void InitializeAnimation()
	{
		InitializeAnimation(this.gameObject);
	}

	/// <summary>
	/// アバター着せ替え用（アニメーション）オブジェクトの初期化処理
	/// 後で座標を３Dの親から計算する。
	/// </summary>
	public void InitializeAnimation(GameObject parent)
	{
		// 交換中アニメーションのロードと各設定
		if(nowChanging == null)
		{
			// On the first call the prefab is loaded and instantiated; with an existing reference,
			// the scene object named NowChanging is looked up instead.
			nowChanging = (GameObject)Resources.Load ("Graphics/Avatar/Prefab/NowChanging");
			nowChanging = (GameObject)Instantiate(nowChanging);
		}
		else
		{
			nowChanging = (GameObject)GameObject.Find(NOW_CHANGING_OBJECT);
		}
		
		// Whichever object was obtained is reparented to 3DWorld and given the fixed name,
		// position and half scale.
		nowChanging.transform.parent = GameObject.Find("3DWorld").transform;
		nowChanging.transform.name = NOW_CHANGING_OBJECT;
		nowChanging.transform.localPosition = ChangingPos;
		nowChanging.transform.localScale = new Vector3(0.5f , 0.5f , 0.5f);

		//セットする画像
		AssetBundle UIPartsAssetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle ("uiparts");
		Sprite animation = null;
		// One sprite from the uiparts bundle is used for both curtain halves.
		animation = UIPartsAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png" , "Curtain_2"));

		//アニメーション対象オブジェクトのセット
		GameObject curtainObj = nowChanging.transform.FindChild("Curtain").gameObject;
		GameObject right = curtainObj.transform.FindChild("Curtain_Right").gameObject;
		right.GetComponent<SpriteRenderer>().sprite = animation;
		right.GetComponent<SpriteRenderer>().sprite.name = animation.name;

		GameObject left = curtainObj.transform.FindChild("Curtain_Left").gameObject;
		left.GetComponent<SpriteRenderer>().sprite = animation;
		left.GetComponent<SpriteRenderer>().sprite.name = animation.name;

		// The overlay starts hidden, and NowChanging activates it for each close.
		nowChanging.SetActive(false);
	}

	/// <summary>
	/// アバターのアニメーションを再生
	/// </summary>
	public void playAnimator()
	{
		playAnimator(false);
	}
	
	/// <summary>
	/// アバターのアニメーションを再生
	/// </summary>
	public void playAnimator(bool isRandom)
	{		
		if(isRandom)
		{
		}
	}
	
	public void MovingAnimation()
	{
	}

	public void StopAnimation()
	{
	}
	
	/// <summary>
	/// フレンド用
	/// </summary>
	public void playAnimatorFriend(GameObject FObj, bool isRandom)
	{
		
		// The friend's animator lives on the UAvatar/Avatar child.
		AvatarActionHome fAvatarAction = FObj.transform.FindChild("UAvatar/Avatar").GetComponent<AvatarActionHome>();
		fAvatarAction.playAnimator(isRandom);
		
		if(isRandom)
		{
			// With random play, AnimatorCheck runs as a coroutine on this component, so it stops
			// if this object is destroyed.
			StartCoroutine(fAvatarAction.AnimatorCheck());
		}
	}
	
	/// <summary>
	/// 着せ替えアニメーション
	/// </summary>
	public void changeCostumeAnimation()
	{
		// Both animation helpers skip silently before the avatar has been spawned.
		if(userAvatar != null) {
			userAvatar.GetComponent<MC_Avatar>().playAnim_fixed(MC_Avatar.E_ANIM.COSTUME_CHANGE , true , 0f);
		}
	}

	/// <summary>
	/// キャラクター着せ替えアニメーション
	/// </summary>
	public void commitCharacterAnimation()
	{
		if(userAvatar != null) {
			userAvatar.GetComponent<MC_Avatar>().playAnim_fixed(MC_Avatar.E_ANIM.COSTUME_CHANGE2 , true , 0f);
		}
	}

	/// <summary>
	/// アバター着せ替え、着せ外し情報削除
	/// </summary>
	public void resetChangeAvatarIds()
	{
		// Clears only pending equips; pending removals in SetOffItemTypes stay.
		changeingItemIds.Clear();
	}

	/// <summary>
	/// 現在着せ替え用に登録されているアイテムID一覧を返す
	/// </summary>
	/// <returns></returns>
	public int[] getChanginItemIds()
	{
		// Returns a copy, so callers cannot alter the pending dictionary through it.
		List<int> itemIds = new List<int>();
		foreach(int itemId in changeingItemIds.Values)
		{
			itemIds.Add(itemId);
		}
		
		return itemIds.ToArray();
	}

	/// <summary>
	/// アバターキャラ入れ替え


	/// </summary>
	public void CommitAvatarChara(int user_id , int avatar_Id)
	{
		// Unlike CommitAvatarItem, this sends the change at once and keeps no pending state.
		ChangeUserAvatarSet(user_id,avatar_Id);
	}
	
	/// <summary>
	/// ユーザーアバター変更処理
	/// </summary>
	/// <param name="user_id">User_id.</param>
	public void ChangeUserAvatarSet(int user_id ,int newId)
	{
		List<L_USER_AVATAR> ChangeAvatarDataAct = new List<L_USER_AVATAR>();
		
		Dictionary<string,object> whereAct = new Dictionary<string, object>();
		whereAct.Add("USER_ID" , user_id);
		whereAct.Add("IS_ACTIVE" , AVATAR_STATUS_ACTIVE);
		// 削除対象
		List<L_USER_AVATAR> avatarAct = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>(whereAct,MC_LocalData.E_CONDITION.AND);
		// Each row currently active for the user is sent with IS_ACTIVE 0, and the row with newId
		// follows with IS_ACTIVE set, so one request carries both the switch-off and the
		// switch-on.
		if(avatarAct != null && avatarAct.Count > 0)
		{
			foreach(L_USER_AVATAR data in avatarAct)
			{
				data.IS_ACTIVE = 0;
				ChangeAvatarDataAct.Add(data);
			}
		}
		
		Dictionary<string,object> whereNewest = new Dictionary<string, object>();
		whereNewest.Add("USER_ID" , user_id);
		whereNewest.Add("ID" , newId);
		// 登録対象
		List<L_USER_AVATAR> avatarNewest = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>(whereNewest,MC_LocalData.E_CONDITION.AND);
		// If newId has no row for this user, only the deactivations are sent.
		if(avatarNewest != null && avatarNewest.Count > 0)
		{
			foreach(L_USER_AVATAR data in avatarNewest)
			{
				data.IS_ACTIVE = AVATAR_STATUS_ACTIVE;    //Active
				ChangeAvatarDataAct.Add(data);
			}
		}
		
		List<U_AVATAR> ChangeAvatarList = new List<U_AVATAR>();
		ChangeAvatarList = ConvertUserAvatarData(ChangeAvatarDataAct);
		ChangeAvatarApi(ChangeAvatarList);
	}

	/// <summary>
	/// ユーザーアバター変更処理
	/// </summary>
	/// <param name="user_id">User_id.</param>
	public List<U_AVATAR> ChangeUserAvatarSet(int userId, int headId, int clotheId, int leftId, int rightId, int[] OffItems)
	{
		Dictionary<string,object> whereAct = new Dictionary<string, object>();
		whereAct.Add("USER_ID" , userId);
		whereAct.Add("IS_ACTIVE" , AVATAR_STATUS_ACTIVE);
		// 削除対象
		List<L_USER_AVATAR> avatarAct = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>(whereAct,MC_LocalData.E_CONDITION.AND);

		//外すアイテムをリストにして取得
		List<U_AVATAR> ChangeAvatarList = new List<U_AVATAR>();
		bool isLeftOffItems = false;
		bool isRightOffItems = false;
		// Left and right are flagged when their type is among the removals, so a 0 id for them
		// clears the slot instead of keeping it.
		foreach(int offType in OffItems)
		{
			// 左右のに変更がある場合
			if(offType == avatarItemModel.AVATAR_ITEM_TYPE_LEFT)
				isLeftOffItems = true;
			else if(offType == avatarItemModel.AVATAR_ITEM_TYPE_RIGHT)
				isRightOffItems = true;
		}

		// アイテムID登録
		if(avatarAct != null && avatarAct.Count > 0)
		{
			// Builds one updated copy per active row; nothing is written back to local data.
			foreach(L_USER_AVATAR data in avatarAct)
			{
				U_AVATAR avatarData = new U_AVATAR();
				avatarData.ID = data.ID;
				avatarData.USER_ID = data.USER_ID;
				avatarData.AVATAR_ID = data.AVATAR_ID;
				avatarData.IS_ACTIVE = data.IS_ACTIVE;
				avatarData.AVATAR_COSTS = data.AVATAR_COSTS;
				avatarData.HAIR_ID = data.HAIR_ID;
				avatarData.CLOTHE_ID = data.CLOTHE_ID;
				avatarData.LEFT_ID = data.LEFT_ID;
				avatarData.RIGHT_ID = data.RIGHT_ID;
				avatarData.ENABLE = data.ENABLE;
				avatarData.INS_DATE = data.INS_DATE;
				avatarData.UPD_DATE = data.UPD_DATE;

				// Example: head 0, clothes 7, left 0 with the left type in OffItems, and right 0
				// keep HAIR_ID and RIGHT_ID, set CLOTHE_ID to 7 and set LEFT_ID to 0.
				if(headId != 0) avatarData.HAIR_ID = headId;
				if(clotheId != 0) avatarData.CLOTHE_ID = clotheId;
				if(leftId != 0 || isLeftOffItems == true) avatarData.LEFT_ID = leftId;
				if(rightId != 0 || isRightOffItems == true) avatarData.RIGHT_ID = rightId;

				// The cost is recomputed from the merged ids rather than kept from the row.
				int avatarCost = GetAvatarCost(avatarData.HAIR_ID, avatarData.CLOTHE_ID, avatarData.LEFT_ID, avatarData.RIGHT_ID);
				avatarData.AVATAR_COSTS = avatarCost;
				ChangeAvatarList.Add(avatarData);
			}
		}
		// Empty when the user has no active avatar row.
		return ChangeAvatarList;

	}

	/// <summary>
	/// アバター着せ替え時の状態取得
	/// </summary>
	/// <returns>The avatar cost.</returns>
	/// <param name="headId">Head identifier.</param>
	/// <param name="clotheId">Clothe identifier.</param>
	/// <param name="leftId">Left identifier.</param>
	/// <param name="rightId">Right identifier.</param>
	private int GetAvatarCost(int headId , int clotheId , int leftId , int rightId)
	{
		List<int> itemIds = new List<int>();
		// Zero ids are empty slots and are left out; for example, (5, 0, 0, 9) asks
		// GetAvatarItemCosts for [5, 9], and all zeros give a cost of 0 without any call.
		if(headId != 0) itemIds.Add(headId);
		if(clotheId != 0) itemIds.Add(clotheId);
		if(leftId != 0) itemIds.Add(leftId);
		if(rightId != 0) itemIds.Add(rightId);

		int result = 0;
		if(itemIds.Count > 0)
		{
			result = avatarItemModel.GetAvatarItemCosts(itemIds.ToArray());
		}
		return result;

	}
	
	/// <summary>
	/// ユーザー用アバター構造体へ変換
	/// </summary>
	/// <returns>The user avatar data.</returns>
	/// <param name="lAvatar">L avatar.</param>
	private List<U_AVATAR> ConvertUserAvatarData(List<L_USER_AVATAR> lAvatar)
	{
		List<U_AVATAR> userAvatarList = new List<U_AVATAR>();

		// Copies the avatar fields except INS_DATE and UPD_DATE, which the costume path in
		// ChangeUserAvatarSet does copy.
		foreach(L_USER_AVATAR data in lAvatar)
		{
			U_AVATAR userAvatar = new U_AVATAR();
			userAvatar.ID = data.ID;
			userAvatar.USER_ID = data.USER_ID;
			userAvatar.AVATAR_ID = data.AVATAR_ID;
			userAvatar.HAIR_ID = data.HAIR_ID;
			userAvatar.CLOTHE_ID = data.CLOTHE_ID;
			userAvatar.LEFT_ID = data.LEFT_ID;
			userAvatar.RIGHT_ID = data.RIGHT_ID;
			userAvatar.IS_ACTIVE = data.IS_ACTIVE;
			userAvatar.AVATAR_COSTS = data.AVATAR_COSTS;
			userAvatar.ENABLE = data.ENABLE;
			
			userAvatarList.Add(userAvatar);
		}
		
		return userAvatarList;
	}
	
	/// <summary>
	/// APIコール
	/// </summary>
	/// <param name="avatarList"></param>
	private void ChangeAvatarApi(List<U_AVATAR> avatarList)
	{
		// On success, _onChangeCharacterAPI continues the chain.
		ChangeCharacterAPI cca = new ChangeCharacterAPI(avatarList , _onChangeCharacterAPI );
		Singleton<MC_ApiMng>.getInstance.createApi("ChangeCharacterAPI", cca);
		Singleton<MC_ApiMng>.getInstance.request("ChangeCharacterAPI");
	}
	
	/// <summary>
	/// Api結果
	/// </summary>
	private void _onChangeCharacterAPI(bool bConnect)
	{
		if(!bConnect)	return;

		// ユーザー情報を再取得
		Home shome = GameObject.Find("Home").GetComponent<Home>();
		shome.UpdateUserStatus();

		// アバターステータス取得
		GetUserAvatarAPI ga = new GetUserAvatarAPI(_onGetUserAvatarAPI);
		Singleton<MC_ApiMng>.getInstance.createApi("GetUserAvatarAPI", ga);
		Singleton<MC_ApiMng>.getInstance.request("GetUserAvatarAPI");
	}
	
}
