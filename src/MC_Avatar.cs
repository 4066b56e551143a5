/*
 * Builds and drives a layered player avatar: a body rig whose head, body and hand-item renderers
 * get textures from asset bundles, and whose Animator is driven by named bool parameters and
 * cross-fades. The setup overloads turn a user record, a friend record or a single item into four
 * slot requests; each finished bundle comes back through _onGetAssetBundleAPI. Both paths share
 * nDLCount, and when it reaches E_ASSET_TYPE.MAX (4) the parts are shown and the state becomes
 * DRAW. Awake must run first, because every other method relies on the child objects it caches in
 * cAvatarInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class MC_Avatar : MonoBehaviour {

	//-----------------------------------------------------------------------------//
	// public ,static 宣言
	//-----------------------------------------------------------------------------//
	public enum E_ASSET_TYPE {
		HEAD = 0,
		BODY,
		ITEM_R,
		ITEM_L,
		/// <summary>
		/// MAX doubles as the number of slots (4) that must finish, through a texture load or an
		/// empty slot, before the avatar is shown.
		/// </summary>
		MAX,
	}
	/// <summary>
	/// NONE until a setup call, LOAD while bundle requests are outstanding, DRAW once all four
	/// slots are done; isLoadComplete reports only DRAW.
	/// </summary>
	public enum E_STATE {
		NONE = 0,
		LOAD,
		DRAW,
	}
	public enum E_ANIM {
		RESET = 0,
		STAND,						//立ち
		JUMP,						//ジャンプ
		DAMAGE,						//ダメージ
		CONFUSION,					//混乱
		QUEST_START,				//クエスト開始
		MOVE_TILE,					//マス移動
		WAVEHAND,					//手を振る
		SKIP,						//お買い物マス
		SNOOZE,						//うたたね
		EXCITEMENT,					//はしゃぐ
		GOODHUMOR,					//ごきげん
		JUMP_SHORT,					//小ジャンプ
		SKATE,						//スケート
		QUEST_GOAL,					//クエストゴール
		REVERSE,					//リバース
		FRIEND_ENCOUNTER,			//キャラと遭遇
		PANIC,						//動転
		ONEDARI,					//おねだり
		SING,						//歌
		COSTUME_CHANGE,				//着替え
		GUTS,						//ガッツ
		COSTUME_CHANGE2,			//着替え2
		APPLAUSE,					//拍手
		THINKING,					//考える
		JUMP_LARGE,					//大ジャンプ
		RECOVERY,					//回復

		MAX,
	}


	//-----------------------------------------------------------------------------//
	// private 変数
	//-----------------------------------------------------------------------------//
	private const string ASSET_KEY_HEAD ="head";
	/// <summary>
	/// These key fragments are matched with Contains against the key the asset callback receives;
	/// the head and body keys also name the texture file inside the bundle (head.png, body.png).
	/// </summary>
	private const string ASSET_KEY_BODY ="body";
	private const string ASSET_KEY_ITEM_L = "iteml";
	private  const string ASSET_KEY_ITEM_R = "itemr";

	/// <summary>
	/// Hand bone paths are relative to the Avatar child, not to this object.
	/// </summary>
	private  const string ITEM_L_OBJ_NAME = "kosi_joint/armL_joint1/armL_joint2/armL_joint3/ItemL";
	private  const string ITEM_R_OBJ_NAME = "kosi_joint/armR_joint1/armR_joint2/armR_joint3/ItemR";
	
	private const string PET_OBJ_NAME = "Pet";

	/// <summary>
	/// goChara is the Avatar child whose Animator and renderers every play, draw and load method
	/// works on.
	/// </summary>
	private GameObject  goChara;
	private GameObject goShadow;
	private AvatarInfo cAvatarInfo;
	/// <summary>
	/// eState and nDLCount are written by both setup and the asset callback; they form the load
	/// progress shown by isLoadComplete.
	/// </summary>
	private E_STATE eState;
	/// <summary>
	/// Last enum animation started through playAnim or playAnim_fixed; playAnim_fixed compares
	/// against it to pick the fade time.
	/// </summary>
	private E_ANIM eAnimType;


	private L_USER_AVATAR cUserAvatar;
	private L_TEMP_FRIEND		cTempFriend;
	/// <summary>
	/// Filled only by setup(L_USER_AVATAR), in the order hair, clothes, right item, left item,
	/// which matches E_ASSET_TYPE, so getAvatarItem can index it by the enum; an empty slot is
	/// stored as null.
	/// </summary>
	private List<L_USER_AVATAR_ITEM> listAvatarItem;
	/// <summary>
	/// Counts slots that are finished: either a texture was applied or the slot was empty. Example:
	/// no items equipped gives 2 at once, and the head and body callbacks bring it to 4.
	/// </summary>
	private int nDLCount;

	//アニメーション速度
	private float fAnimSpeed;
	//移動スピード
	private float fMoveSpeed;
	//移動スピード用のプロパティ
	public float MoveSpeed
	{
		get { return this.fMoveSpeed; }
		set {
			this.fMoveSpeed = value;
			// Fieldに変更が反映されるようにAnimatorに渡しておく
			if(this.goChara)
			{
			 	// Only the property setter forwards to the Animator; setMoveSpeed changes the
			 	// field alone, and no value is sent while goChara is not yet cached.
			 	this.goChara.GetComponent<Animator>().SetFloat("MoveSpeed", this.fMoveSpeed);
			}
		}
	}
	/// <summary>
	/// Indexed by (int)E_ANIM, so its order must match the enum entry for entry; MAX has no entry.
	/// Each string is used both as an Animator bool parameter name and as a state name for
	/// CrossFade and IsName.
	/// </summary>
	private string[] ANIM_NAME = {
		"Reset", //0
		"Stand", //立ち
		"Jump", //ジャンプ
		"Damage", //ダメージ
		"Confusion", //混乱
		"QuestStart", //クエスト開始
		"MoveTile", //マス移動
		"WaveHand", //手を振る
		"Skip", //お買い物マス
		"Snooze", //うたたね
		"Excitement", //はしゃぐ
		"GoodHumor", //ごきげん
		"JumpShort", //小ジャンプ
		"Skate", //スケート
		"QuestGoal", //クエストゴール
		"Reverse", //逆戻り
		"FriendEncounter", //キャラと遭遇
		"Panic", //動転
		"Onedari", //おねだり
		"Sing", //歌い
		"CostumeChange", //きせかえ
		"Guts", //ガッツ
		"CostumeChange2",//きせかえ2
		"Applause",//拍手
		"Thinking",//考える
		"JumpLarge",//大ジャンプ
		"Recovery",//回復

	};
	/// <summary>
	/// Every renderer in this list gets the same body texture in the asset callback and is toggled
	/// together in drawAvatar.
	/// </summary>
	private string[] BODY_OBJ_NAME = {
		"AArmLT", //上半身-左腕
		"AArmRT", //上半身-右腕
		"ALegLT", //左足
		"ALegRT", //右足
		"kosi_joint/ABoddy_Upper", //上半身
		"undertop_joint/ABoddyLower_Away",//下半身
	};
	/// <summary>
	/// Hair, eyebrow, eye and mouth variants all share one head texture; drawAvatar shows or hides
	/// every one of them together.
	/// </summary>
	private string[] HEAD_OBJ_NAME = {
		"kosi_joint/kubi_joint/BHair_All", //髪
		"kosi_joint/kubi_joint/EyeBrow_Kiri", //キリリ
		"kosi_joint/kubi_joint/EyeBrow_Normal", //ノーマル
		"kosi_joint/kubi_joint/EyeBrow_shobon", //しょぼん
		"kosi_joint/kubi_joint/kao_joint/Eye_Close", //目-閉じ
		"kosi_joint/kubi_joint/kao_joint/Eye_Kyaa", //目-キャー
		"kosi_joint/kubi_joint/kao_joint/Eye_Kyoton", //目-キョトン
		"kosi_joint/kubi_joint/kao_joint/Eye_Niko", //目-にこ
		"kosi_joint/kubi_joint/kao_joint/Eye_Normal", //目-ノーマル
		"kosi_joint/kubi_joint/kao_joint/Eye_Oko", //目-おこ
		"kosi_joint/kubi_joint/kuchi_joint/Mouth_Anguri", //口-あんぐり
		"kosi_joint/kubi_joint/kuchi_joint/Mouth_Nikkori", //口-にっこり
		"kosi_joint/kubi_joint/kuchi_joint/Mouth_Oko", //口-おこ
		"kosi_joint/kubi_joint/kuchi_joint/Mouth_Open", //口-ノーマル
		"kosi_joint/kubi_joint/kuchi_joint/Mouth_Pokaan", //口-ポカン
	};

	//-----------------------------------------------------------------------------//
	// public ,static 関数
	//-----------------------------------------------------------------------------//


	void Awake(){
		cUserAvatar = null;
		listAvatarItem = new List<L_USER_AVATAR_ITEM> ();
		nDLCount = 0;
		fAnimSpeed = 1f;
		fMoveSpeed = 0f;
		eState = E_STATE.NONE;

		cAvatarInfo = new AvatarInfo ();
		// FindChild returns null for a missing path, so .gameObject throws here; each path in the
		// arrays below must exist under the Avatar child.
		goChara = transform.FindChild ("Avatar").gameObject;
		cAvatarInfo.listHead = new List<GameObject> ();
		for (int i = 0; i < HEAD_OBJ_NAME.Length; i++) {
			// The list order follows HEAD_OBJ_NAME, and the callback and drawAvatar loop up to
			// that array's length over this list.
			cAvatarInfo.listHead.Add(goChara.transform.FindChild (HEAD_OBJ_NAME [i]).gameObject);
		}
		cAvatarInfo.listBody = new List<GameObject> ();
		for (int i = 0; i < BODY_OBJ_NAME.Length; i++) {
			cAvatarInfo.listBody.Add(goChara.transform.FindChild (BODY_OBJ_NAME[i]).gameObject);
		}
		cAvatarInfo.goItemL = goChara.transform.FindChild (ITEM_L_OBJ_NAME).gameObject;
		cAvatarInfo.goItemR = goChara.transform.FindChild (ITEM_R_OBJ_NAME).gameObject;
		cAvatarInfo.goPet = goChara.transform.FindChild (PET_OBJ_NAME).gameObject;
		goShadow = transform.FindChild ("Shadow").gameObject;

		//炎実装まで非表示にしておく
		drawAvatar (false);
	}

	void Start(){
		// When the local store has no change records yet, an empty list is saved, so later lookups
		// by ID find an empty list.
		List<L_USER_AVATAR_CHANGE> listChange = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_CHANGE> ();
		if (listChange == null) {
			List<L_USER_AVATAR_CHANGE> listSave = new List<L_USER_AVATAR_CHANGE> ();
			Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_CHANGE> (listSave);
		}
	}

	void OnDestroy(){
		cUserAvatar = null;
		// Clearing and then nulling the list means getAvatarItem and getUserActiveAvatarItem throw
		// once this component is destroyed.
		listAvatarItem.Clear ();
		listAvatarItem = null;
	}

	void Update () {
	}

	void _onGetAssetBundleAPI(string sKey, AssetBundle assetBundle){
		// A failed download only logs; nDLCount is not advanced, so the avatar stays hidden in the
		// LOAD state.
		if (null == assetBundle) {
			Debug.Log (sKey + " : _onGetAssetBundleAPI Error");
			return;
		}
	
		Texture texture;
		// Slots are told apart by substring, and head is tested before body and the items, so the
		// first fragment the key contains decides the slot.
		if (sKey.Contains (ASSET_KEY_HEAD)) {
			texture = assetBundle.LoadAsset<Texture> (ASSET_KEY_HEAD+".png");
			// A missing head or body texture also returns without counting, which keeps the avatar
			// hidden.
			if (!texture) {
				return;
			}
			for (int i = 0; i < HEAD_OBJ_NAME.Length; ++i) {
				cAvatarInfo.listHead[i].GetComponent<Renderer> ().material.mainTexture = texture;
			}
		} else if (sKey.Contains (ASSET_KEY_BODY)) {
			texture = assetBundle.LoadAsset<Texture> (ASSET_KEY_BODY+".png");
			if (!texture) {
				return;
			}
			for (int i = 0; i < BODY_OBJ_NAME.Length; ++i) {
				cAvatarInfo.listBody[i].GetComponent<Renderer> ().material.mainTexture = texture;
			}
		} else if (sKey.Contains (ASSET_KEY_ITEM_L)) {
			texture = assetBundle.LoadAsset<Texture> ("Item_L.png");
			if (!texture) {
				// A missing item texture hides that hand object but still returns before the
				// counter, so loading does not complete.
				cAvatarInfo.goItemL.SetActive (false);
				return;
			}
			cAvatarInfo.goItemL.GetComponent<Renderer> ().material.mainTexture = texture;
		} else if (sKey.Contains (ASSET_KEY_ITEM_R)) {
			// nRightSp must already be set by a setup overload before this callback runs: 0 loads
			// Item_R.png onto the hand item, any other value loads pet.png onto the pet.
			if (0 == cAvatarInfo.nRightSp) {
				texture = assetBundle.LoadAsset<Texture> ("Item_R.png");
				if (!texture) {
					cAvatarInfo.goItemR.SetActive (false);
					cAvatarInfo.goPet.SetActive (false);
					return;
				}
				cAvatarInfo.goItemR.GetComponent<Renderer> ().material.mainTexture = texture;
			} else {
				texture = assetBundle.LoadAsset<Texture> ("pet.png");
				if (!texture) {
					cAvatarInfo.goItemR.SetActive (false);
					cAvatarInfo.goPet.SetActive (false);
					return;
				}
				cAvatarInfo.goPet.GetComponent<Renderer> ().material.mainTexture = texture;
			}
		} 

		// Reached after any applied texture and also when the key matched no slot, so such a key
		// still counts as a finished slot.
		nDLCount++;
		// Example: left slot empty (count 1), right item applied (2), head (3), body (4) gives 4
		// >= 4, so all parts are shown.
		if ((int)E_ASSET_TYPE.MAX <= nDLCount) {
			drawAvatar (true);
			eState = E_STATE.DRAW;
		}

	}
	public void setup(int nUserId, string sHairId, string sClotheId, string sLeftId, string sRightId){
		// Resets progress for a full reload of all four slots; an empty hair or clothes id starts
		// no request and is never counted.
		nDLCount = 0;
		M_ASSET_BUNDLE_LIST_2 mAssetBundleList;

		if (false == string.IsNullOrEmpty (sHairId)) {
			// The Dictionary indexer throws KeyNotFoundException if the id is not in the bundle
			// list, so every non-empty id must be a known bundle name.
			mAssetBundleList = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2 [sHairId];
			GetAssetBundleAPI api = new GetAssetBundleAPI (mAssetBundleList,_onGetAssetBundleAPI);
			// The request name is "GetAssetBundleAPI" plus the slot fragment plus a user id; that
			// name is created and then requested with the same string.
			Singleton<MC_ApiAssetMng>.getInstance.createApi ("GetAssetBundleAPIhead" + nUserId,api);
			Singleton<MC_ApiAssetMng>.getInstance.request ("GetAssetBundleAPIhead" + nUserId);
		}
		if (false == string.IsNullOrEmpty (sClotheId)) {
			mAssetBundleList = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2 [sClotheId];
			GetAssetBundleAPI api = new GetAssetBundleAPI (mAssetBundleList,_onGetAssetBundleAPI);
			Singleton<MC_ApiAssetMng>.getInstance.createApi ("GetAssetBundleAPIbody" + cAvatarInfo.nUserId,api);
			Singleton<MC_ApiAssetMng>.getInstance.request ("GetAssetBundleAPIbody" + cAvatarInfo.nUserId);
		}
		if (false == string.IsNullOrEmpty (sLeftId)) {
			mAssetBundleList = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2 [sLeftId];
			GetAssetBundleAPI api = new GetAssetBundleAPI (mAssetBundleList,_onGetAssetBundleAPI);
			Singleton<MC_ApiAssetMng>.getInstance.createApi ("GetAssetBundleAPIiteml" + cAvatarInfo.nUserId,api);
			Singleton<MC_ApiAssetMng>.getInstance.request ("GetAssetBundleAPIiteml" + cAvatarInfo.nUserId);
		} else {
			// An empty item slot is hidden and counted as done, since no callback will arrive for
			// it.
			cAvatarInfo.goItemL.SetActive (false);
			nDLCount++;
		}
		if (false == string.IsNullOrEmpty (sRightId)) {
			mAssetBundleList = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2 [sRightId];
			GetAssetBundleAPI api = new GetAssetBundleAPI (mAssetBundleList,_onGetAssetBundleAPI);
			Singleton<MC_ApiAssetMng>.getInstance.createApi ("GetAssetBundleAPIitemr" + cAvatarInfo.nUserId,api);
			Singleton<MC_ApiAssetMng>.getInstance.request ("GetAssetBundleAPIitemr" + cAvatarInfo.nUserId);
		} else {
			// An empty right slot hides both the hand item and the pet, because either can occupy
			// that hand.
			cAvatarInfo.goItemR.SetActive (false);
			cAvatarInfo.goPet.SetActive (false);
			nDLCount++;
		}

		UnityEngine.Object goAnim = SingletonMono<ResourceMng>.getInstance.load ("Avatar_anim", "Graphics/Common/Animation/motion/avatar");
		// A copy of the loaded controller is assigned before the resource is unloaded, so the
		// Animator keeps a working controller.
		goChara.GetComponent<Animator> ().runtimeAnimatorController = (RuntimeAnimatorController)Instantiate (goAnim);
		SingletonMono<ResourceMng>.getInstance.unload ("Avatar_anim");


		eState = E_STATE.LOAD;

		// Draws at once when the counter is already at 4 here, for example when every earlier slot
		// was finished before this point.
		if ((int)E_ASSET_TYPE.MAX <= nDLCount) {
			drawAvatar (true);
			eState = E_STATE.DRAW;
		}
	}

	/// <summary>
	/// Changes one slot: nType 1 head, 2 body, 3 left item, 4 right item; other values change
	/// nothing except the state. nDLCount is not reset here, so counts add to those of earlier
	/// calls.
	/// </summary>
	public void setup(int nType, L_USER_AVATAR_ITEM lUserAvatarItem)
	{
		Dictionary<string, object> dicWhere = new Dictionary<string, object>();
		List<M_ASSET_BUNDLE_LIST_2> listM_AssetBundleList2;
		GetAssetBundleAPI api;

		// Picks the bundle path: a change record with IS_CHANGE 1 gives ASSET_PATH and any other
		// value gives MAX_RANK_ASSET_PATH; with no record, RANK equal to MAX_RANK gives the
		// max-rank path. When the load returns null, dicWhere stays empty.
		if (lUserAvatarItem != null)
		{
			Dictionary<string, object> wheretmp = new Dictionary<string, object>();
			wheretmp.Add("ID", lUserAvatarItem.ID);
			List<L_USER_AVATAR_CHANGE> listChange_L = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_CHANGE> (wheretmp, MC_LocalData.E_CONDITION.AND);
			if (listChange_L != null){
				if (listChange_L.Count > 0){
					if (listChange_L[0].IS_CHANGE == 1){
						dicWhere.Add("ASSET_BUNDLE_NAME", lUserAvatarItem.ASSET_PATH.ToLower());
					} else {
						dicWhere.Add("ASSET_BUNDLE_NAME", lUserAvatarItem.MAX_RANK_ASSET_PATH.ToLower());
					}
				}else if (lUserAvatarItem.MAX_RANK == lUserAvatarItem.RANK){
					dicWhere.Add("ASSET_BUNDLE_NAME", lUserAvatarItem.MAX_RANK_ASSET_PATH.ToLower());
				}else{
					dicWhere.Add("ASSET_BUNDLE_NAME", lUserAvatarItem.ASSET_PATH.ToLower());
				}
			}
		}

		switch (nType) {
		case 1:
			if (lUserAvatarItem != null)
			{
				listM_AssetBundleList2 = Singleton<MC_LocalData>.getInstance.loadData<M_ASSET_BUNDLE_LIST_2>(dicWhere, MC_LocalData.E_CONDITION.AND);

				// Takes the first matching bundle row; the request name carries the item's
				// lowercase path instead of a user id.
				api = new GetAssetBundleAPI(listM_AssetBundleList2[0], _onGetAssetBundleAPI);
				Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPIhead" + lUserAvatarItem.ASSET_PATH.ToLower(), api);
				Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPIhead" + lUserAvatarItem.ASSET_PATH.ToLower());

				dicWhere.Clear();
				listM_AssetBundleList2.Clear();
			}
			break;
		case 2:
			if (lUserAvatarItem != null)
			{
				listM_AssetBundleList2 = Singleton<MC_LocalData>.getInstance.loadData<M_ASSET_BUNDLE_LIST_2>(dicWhere, MC_LocalData.E_CONDITION.AND);

				api = new GetAssetBundleAPI(listM_AssetBundleList2[0], _onGetAssetBundleAPI);
				Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPIbody" + lUserAvatarItem.ASSET_PATH.ToLower(), api);
				Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPIbody" + lUserAvatarItem.ASSET_PATH.ToLower());

				dicWhere.Clear();
				listM_AssetBundleList2.Clear();
			}
			break;
		case 3:
			if (lUserAvatarItem != null)
			{
				// Marks the left slot as equipped so drawAvatar will show it; the item id itself
				// is not stored.
				cAvatarInfo.nLeftId = 1;

				listM_AssetBundleList2 = Singleton<MC_LocalData>.getInstance.loadData<M_ASSET_BUNDLE_LIST_2>(dicWhere, MC_LocalData.E_CONDITION.AND);

				api = new GetAssetBundleAPI(listM_AssetBundleList2[0], _onGetAssetBundleAPI);
				Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPIiteml" + lUserAvatarItem.ASSET_PATH.ToLower(), api);
				Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPIiteml" + lUserAvatarItem.ASSET_PATH.ToLower());

				dicWhere.Clear();
				listM_AssetBundleList2.Clear();

			}
			else
			{
				cAvatarInfo.nLeftId = 0;
				cAvatarInfo.nLeftSp = 0;
				cAvatarInfo.goItemL.SetActive(false);
				// An unequipped left hand is counted at once because no callback follows; each
				// such call adds one to the shared counter.
				nDLCount++;
			}
			break;
		case 4:
			if (lUserAvatarItem != null)
			{
				cAvatarInfo.nRightId = 1;
				// SP_TYPE 1 marks the right item as a pet; the callback reads nRightSp to pick
				// pet.png instead of Item_R.png.
				if (lUserAvatarItem.SP_TYPE == 1) {
					cAvatarInfo.nRightSp = 1;

				} else {
					cAvatarInfo.nRightSp = 0;
				}
				listM_AssetBundleList2 = Singleton<MC_LocalData>.getInstance.loadData<M_ASSET_BUNDLE_LIST_2>(dicWhere, MC_LocalData.E_CONDITION.AND);

				api = new GetAssetBundleAPI(listM_AssetBundleList2[0], _onGetAssetBundleAPI);
				Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPIitemr" + lUserAvatarItem.ASSET_PATH.ToLower(), api);
				Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPIitemr" + lUserAvatarItem.ASSET_PATH.ToLower());

				dicWhere.Clear();
				listM_AssetBundleList2.Clear();

			}
			else
			{
				cAvatarInfo.nRightId = 0;
				cAvatarInfo.nRightSp = 0;
				cAvatarInfo.goItemR.SetActive(false);
				cAvatarInfo.goPet.SetActive(false);
				nDLCount++;
			}
			break;
		}

		// The state returns to LOAD even when only one slot changed, so isLoadComplete reads false
		// until the counter reaches 4.
		eState = E_STATE.LOAD;

		if ((int)E_ASSET_TYPE.MAX <= nDLCount)
		{
			drawAvatar(true);
			eState = E_STATE.DRAW;
		}
	}
	/// <summary>
	/// Resolves the user's equipped items from local data into bundle paths, then hands them to the
	/// string overload, which starts the downloads.
	/// </summary>
	public void setup(L_USER_AVATAR cUserAvatar){
		Dictionary<string,object> dicWhere = new Dictionary<string, object> ();
		this.cUserAvatar = cUserAvatar;
		listAvatarItem.Clear ();

		// The ids are copied before any lookup; drawAvatar and the callback later read nLeftId,
		// nRightId and nRightSp from here.
		cAvatarInfo.nUserId = cUserAvatar.ID;
		cAvatarInfo.nHairId = cUserAvatar.HAIR_ID;
		cAvatarInfo.nClotheId = cUserAvatar.CLOTHE_ID;
		cAvatarInfo.nLeftId = cUserAvatar.LEFT_ID;
		cAvatarInfo.nRightId = cUserAvatar.RIGHT_ID;
		string sHairId;
		string sClotheId;
		string sLeftId;
		string sRightId;

		dicWhere.Add("ID", cAvatarInfo.nHairId);
		List<L_USER_AVATAR_ITEM> listAvatarItemTmp = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(dicWhere, MC_LocalData.E_CONDITION.AND);
		// Index 0 is read with no count check, so a hair id that has no local item row throws
		// here.
		cAvatarInfo.nHairSp = listAvatarItemTmp[0].SP_TYPE;
		dicWhere.Clear ();
		listAvatarItem.Add (listAvatarItemTmp [0]);

		Dictionary<string,object> wheretmp = new Dictionary<string, object> ();
		wheretmp.Add ("ID", listAvatarItemTmp [0].ID);
		List<L_USER_AVATAR_CHANGE> listChange = Singleton<MC_LocalData> .getInstance.loadData<L_USER_AVATAR_CHANGE> (wheretmp, MC_LocalData.E_CONDITION.AND);
		// Without a change record, RANK below MAX_RANK picks ASSET_PATH; otherwise the max-rank
		// path is used. Example: RANK 2, MAX_RANK 3 gives ASSET_PATH.
		if (listChange != null) {
			if (listChange.Count > 0) {
				if (listChange[0].IS_CHANGE == 1)
				{
					sHairId = listAvatarItemTmp[0].ASSET_PATH.ToLower();
				} else {
					sHairId = listAvatarItemTmp[0].MAX_RANK_ASSET_PATH.ToLower();
				}
			}else if (listAvatarItemTmp[0].RANK < listAvatarItemTmp[0].MAX_RANK) {
				sHairId = listAvatarItemTmp[0].ASSET_PATH.ToLower();
			} else {
				sHairId = listAvatarItemTmp[0].MAX_RANK_ASSET_PATH.ToLower();
			}
		} else if (listAvatarItemTmp[0].RANK < listAvatarItemTmp[0].MAX_RANK) {
			sHairId = listAvatarItemTmp[0].ASSET_PATH.ToLower();
		} else {
			sHairId = listAvatarItemTmp[0].MAX_RANK_ASSET_PATH.ToLower();
		}

		dicWhere.Add("ID", cAvatarInfo.nClotheId);
		listAvatarItemTmp = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(dicWhere, MC_LocalData.E_CONDITION.AND);
		cAvatarInfo.nClotheSp = listAvatarItemTmp[0].SP_TYPE;
		dicWhere.Clear ();
		listAvatarItem.Add (listAvatarItemTmp [0]);

		wheretmp = new Dictionary<string, object> ();
		wheretmp.Add ("ID", listAvatarItemTmp [0].ID);
		listChange = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_CHANGE> (wheretmp, MC_LocalData.E_CONDITION.AND);
		if (listChange != null) {
			if (listChange.Count > 0) {
				if (listChange[0].IS_CHANGE == 1)
				{
					sClotheId = listAvatarItemTmp [0].ASSET_PATH.ToLower();
				} else {
					sClotheId = listAvatarItemTmp [0].MAX_RANK_ASSET_PATH.ToLower();
				}
			}else if (listAvatarItemTmp[0].RANK < listAvatarItemTmp[0].MAX_RANK) {
				sClotheId = listAvatarItemTmp [0].ASSET_PATH.ToLower();
			} else {
				sClotheId = listAvatarItemTmp [0].MAX_RANK_ASSET_PATH.ToLower();
			}
		} else if (listAvatarItemTmp[0].RANK < listAvatarItemTmp[0].MAX_RANK) {
			sClotheId = listAvatarItemTmp [0].ASSET_PATH.ToLower();
		} else {
			sClotheId = listAvatarItemTmp [0].MAX_RANK_ASSET_PATH.ToLower();
		}

		// The right item is added before the left one so the list order matches ITEM_R = 2 and
		// ITEM_L = 3.
		if (0 < cAvatarInfo.nRightId) {
			dicWhere.Add("ID", cAvatarInfo.nRightId);

			listAvatarItemTmp = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(dicWhere, MC_LocalData.E_CONDITION.AND);
			cAvatarInfo.nRightSp = listAvatarItemTmp[0].SP_TYPE;
			dicWhere.Clear ();
			listAvatarItem.Add (listAvatarItemTmp [0]);

			wheretmp = new Dictionary<string, object> ();
			wheretmp.Add ("ID", listAvatarItemTmp [0].ID);
			listChange = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_CHANGE> (wheretmp, MC_LocalData.E_CONDITION.AND);
			if (listChange != null) {
				if (listChange.Count > 0)
				{
					if (listChange[0].IS_CHANGE == 1){
						sRightId = listAvatarItemTmp [0].ASSET_PATH.ToLower ();
					} else {
						sRightId = listAvatarItemTmp [0].MAX_RANK_ASSET_PATH.ToLower ();
					}
				}else if (listAvatarItemTmp[0].RANK < listAvatarItemTmp[0].MAX_RANK) {
					sRightId = listAvatarItemTmp [0].ASSET_PATH.ToLower ();
				} else {
					sRightId = listAvatarItemTmp [0].MAX_RANK_ASSET_PATH.ToLower ();
				}
			} else if (listAvatarItemTmp[0].RANK < listAvatarItemTmp[0].MAX_RANK) {
				sRightId = listAvatarItemTmp [0].ASSET_PATH.ToLower ();
			} else {
				sRightId = listAvatarItemTmp [0].MAX_RANK_ASSET_PATH.ToLower ();
			}
		} else {
			// A null placeholder keeps the index positions stable when the right hand is empty.
			listAvatarItem.Add (null);
			cAvatarInfo.nRightSp = 0;
			// An empty path makes the string overload hide the slot and count it as done.
			sRightId = string.Empty;
		}
		if (0 < cAvatarInfo.nLeftId) {
			dicWhere.Add("ID", cAvatarInfo.nLeftId);
			listAvatarItemTmp = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(dicWhere, MC_LocalData.E_CONDITION.AND);
			cAvatarInfo.nLeftSp = listAvatarItemTmp[0].SP_TYPE;
			dicWhere.Clear ();
			listAvatarItem.Add (listAvatarItemTmp [0]);

			wheretmp = new Dictionary<string, object> ();
			wheretmp.Add ("ID", listAvatarItemTmp [0].ID);
			listChange = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_CHANGE> (wheretmp, MC_LocalData.E_CONDITION.AND);
			if (listChange != null) {
				if (listChange.Count > 0)
				{
					if (listChange[0].IS_CHANGE == 1){
						sLeftId = listAvatarItemTmp [0].ASSET_PATH.ToLower ();
					} else {
						sLeftId = listAvatarItemTmp [0].MAX_RANK_ASSET_PATH.ToLower ();
					}
				}else if (listAvatarItemTmp[0].RANK < listAvatarItemTmp[0].MAX_RANK) {
					sLeftId = listAvatarItemTmp [0].ASSET_PATH.ToLower ();
				} else {
					sLeftId = listAvatarItemTmp [0].MAX_RANK_ASSET_PATH.ToLower ();
				}
			} else if (listAvatarItemTmp[0].RANK < listAvatarItemTmp[0].MAX_RANK) {
				sLeftId = listAvatarItemTmp [0].ASSET_PATH.ToLower ();
			} else {
				sLeftId = listAvatarItemTmp [0].MAX_RANK_ASSET_PATH.ToLower ();
			}
		} else {
			// Same null placeholder for an empty left hand, keeping ITEM_L at index 3.
			listAvatarItem.Add (null);
			cAvatarInfo.nLeftSp = 0;
			sLeftId = string.Empty;
		}

		setup (cAvatarInfo.nUserId, sHairId, sClotheId, sLeftId, sRightId);
	}
	/// <summary>
	/// Copies ids, lowercase paths and type flags straight from the record; nothing is read from
	/// local data or stored in listAvatarItem.
	/// </summary>
	public void setup(L_TEMP_FRIEND cTempFriend)
	{
		cAvatarInfo.nUserId = cTempFriend.FRIEND_ID;
		cAvatarInfo.nHairId = cTempFriend.HAIR_ID;
		cAvatarInfo.nClotheId = cTempFriend.CLOTHE_ID;
		cAvatarInfo.nLeftId = cTempFriend.LEFT_ID;
		cAvatarInfo.nRightId = cTempFriend.RIGHT_ID;
		string sHairId = cTempFriend.HAIR_ASSET_PATH.ToLower();
		cAvatarInfo.nHairSp = cTempFriend.HAIR_SP_TYPE;
		string sClotheId = cTempFriend.CLOTHE_ASSET_PATH.ToLower();
		cAvatarInfo.nClotheSp = cTempFriend.CLOTHE_SP_TYPE;
		string sLeftId = cTempFriend.LEFT_ASSET_PATH.ToLower();
		cAvatarInfo.nLeftSp = cTempFriend.LEFT_SP_TYPE;
		string sRightId = cTempFriend.RIGHT_ASSET_PATH.ToLower();
		cAvatarInfo.nRightSp = cTempFriend.RIGHT_SP_TYPE;

		setup (cAvatarInfo.nUserId, sHairId, sClotheId, sLeftId, sRightId);
	}
	/// <summary>
	/// This record has no item ids, so nLeftId and nRightId are set to 1 only when the path is
	/// non-empty; otherwise they keep their earlier value, and drawAvatar reads them.
	/// </summary>
	public void setup(L_FRIEND cTempFriend)
	{
		cAvatarInfo.nUserId = cTempFriend.USER_ID;
		string sHairId = cTempFriend.HAIR_ASSET_PATH.ToLower();
		cAvatarInfo.nHairSp = cTempFriend.HAIR_SP_TYPE;
		string sClotheId = cTempFriend.CLOTHE_ASSET_PATH.ToLower();
		cAvatarInfo.nClotheSp = cTempFriend.CLOTHE_SP_TYPE;
		string sLeftId = cTempFriend.LEFT_ASSET_PATH.ToLower();
		cAvatarInfo.nLeftSp = cTempFriend.LEFT_SP_TYPE;
		if (false == string.IsNullOrEmpty (sLeftId)) {
			cAvatarInfo.nLeftId = 1;
		}
		string sRightId = cTempFriend.RIGHT_ASSET_PATH.ToLower();
		cAvatarInfo.nRightSp = cTempFriend.RIGHT_SP_TYPE;
		if (false == string.IsNullOrEmpty (sRightId)) {
			cAvatarInfo.nRightId = 1;
		}

		setup (cAvatarInfo.nUserId, sHairId, sClotheId, sLeftId, sRightId);
	}

	public void remove(){
		// Destroy(this) removes only this component; the GameObject and its children stay.
		Destroy (this);
	}
	/// <summary>
	/// With bDraw false every part is hidden. With true, the left item shows only when nLeftId &gt;
	/// 0, and the right hand shows the item when nRightSp is 0 or the pet otherwise, never both.
	/// </summary>
	public void drawAvatar(bool bDraw){
		for (int i = 0; i < HEAD_OBJ_NAME.Length; ++i) {
			cAvatarInfo.listHead [i].SetActive (bDraw);
		}
		for (int i = 0; i < BODY_OBJ_NAME.Length; ++i) {
			cAvatarInfo.listBody [i].SetActive (bDraw);
		}
		if (0 < cAvatarInfo.nLeftId) {
			cAvatarInfo.goItemL.SetActive (bDraw);
		} else {
			cAvatarInfo.goItemL.SetActive (false);
		}
		// Both right-hand objects are switched off first, so a swap between item and pet never
		// leaves the old one visible.
		cAvatarInfo.goItemR.SetActive (false);
		cAvatarInfo.goPet.SetActive (false);
		if (0 < cAvatarInfo.nRightId) {
			if (0 == cAvatarInfo.nRightSp) {
				cAvatarInfo.goItemR.SetActive (bDraw);
			} else {
				cAvatarInfo.goPet.SetActive (bDraw);
			}
		}
	}
	public bool isLoadComplete(){
		return (E_STATE.DRAW == eState);
	}
	/// <summary>
	/// Returns the record stored by setup(L_USER_AVATAR) whatever user_id is passed; it is null
	/// until that overload runs.
	/// </summary>
	public L_USER_AVATAR getUserActiveAvatar(int user_id){
		return cUserAvatar;
	}
	/// <summary>
	/// Same lookup as getAvatarItem; an index past the filled list throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public L_USER_AVATAR_ITEM getUserActiveAvatarItem(E_ASSET_TYPE eType){
		return listAvatarItem [(int)eType];
	}
	public List<string> getAnimNameList(AnimatorControllerParameterType eType){
		List<string> listAnimName = new List<string>();
		// Reads the Animator on this object itself, not the one on the Avatar child that the play
		// methods drive.
		AnimatorControllerParameter[] acps = this.gameObject.GetComponent<Animator>().parameters;

		for (int i = 0; i < acps.Length; ++i) {
			if (eType == acps [i].type) {
				listAnimName.Add (acps [i].name);
			}
		}
		return listAnimName;
	}


	public void setPos(Vector3 vecPos){
		transform.localPosition = vecPos;
	}
	public void setScale(Vector3 vecScale){
		transform.localScale = vecScale;
	}
	public void setActive(bool bActive){
		gameObject.SetActive (bActive);
	}
	public void play(){
		// Resumes at the speed last stored by setAnimSpeed, which is 1 by default.
		goChara.GetComponent<Animator> ().speed = fAnimSpeed;
	}
	public void pause(){
		goChara.GetComponent<Animator> ().speed = 0;
	}
	public void playAnim(E_ANIM eAnim){
		// The MC_AvatarReset component on the Avatar child is called before the animation bool is
		// set.
		transform.FindChild ("Avatar").GetComponent<MC_AvatarReset> ().Reset ();
		playAnim (ANIM_NAME[(int)eAnim]);
		eAnimType = eAnim;
	}
	public void playAnim(string sAnims){
		goChara.GetComponent<Animator> ().speed = fAnimSpeed;
		// Both the Reset bool and the named bool are set and neither is cleared here; stopAnim
		// clears a named bool.
		goChara.GetComponent<Animator> ().SetBool ("Reset", true);
		goChara.GetComponent<Animator> ().SetBool (sAnims, true);
	}
	public void playAnim_fixed(E_ANIM eAnim, bool bReset = true, float fFixedTime = 0){
		transform.FindChild ("Avatar").GetComponent<MC_AvatarReset> ().Reset ();
		// Example: playing JUMP twice with fFixedTime 0 gives an instant switch the first time and
		// a 0.5 second fade the second time.
		if (eAnim != eAnimType) {
			playAnim_fixed (ANIM_NAME [(int)eAnim], bReset, fFixedTime);
		} else { //連続再生防止策
			playAnim_fixed (ANIM_NAME [(int)eAnim], bReset, 0.5f);
		}
		eAnimType = eAnim;
	}
	public void playAnim_fixed(string sAnims, bool bReset = true, float fFixedTime = 0){
		goChara.GetComponent<Animator> ().speed = fAnimSpeed;
		goChara.GetComponent<Animator> ().SetBool (sAnims, true);
		// A positive time cross-fades over that many seconds; 0 or below jumps to the state at
		// once with CrossFade(sAnims, 0).
		if (0 < fFixedTime) {
			goChara.GetComponent<Animator> ().CrossFadeInFixedTime(sAnims, fFixedTime);
		} else {
			goChara.GetComponent<Animator> ().CrossFade(sAnims, 0);
		}
	}
	public void stopAnim(string sAnim){
		goChara.GetComponent<Animator> ().SetBool (sAnim, false);
	}
	public bool isStand(){
		// Checks only layer 0, like isAnim, so a state playing on another layer is not seen.
		return goChara.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName (ANIM_NAME [(int)E_ANIM.STAND]);
	}
	public bool isAnim(E_ANIM eAnim){
		return goChara.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName (ANIM_NAME [(int)eAnim]);
	}
	public bool isAnim(string sAnim){
		return goChara.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName (sAnim);
	}
	public bool isAnimComplete(string sAnimName = ""){
		// normalizedTime counts whole plays of the current layer-0 state, so 1.0 means one full
		// pass; a looping state keeps rising past it, for example to 2.3.
		return (1f <= goChara.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).normalizedTime);
	}
	public void drawShadow(){
		goShadow.SetActive (true);
	}
	public void hideShadow(){
		goShadow.SetActive (false);
	}
	public L_USER_AVATAR_ITEM getAvatarItem(E_ASSET_TYPE eAssetType){
		return listAvatarItem [(int)eAssetType];
	}
	public void setAnimSpeed(float fSpeed){
		// Takes effect at the next play or playAnim call, which copy it into Animator.speed.
		fAnimSpeed = fSpeed;
	}
	public void setMoveSpeed(float fSpeed){
		// Unlike the MoveSpeed setter, this stores the value without passing it to the Animator.
		fMoveSpeed = fSpeed;
	}

	//-----------------------------------------------------------------------------//
	// クラス
	//-----------------------------------------------------------------------------//

	private class AvatarInfo{
		/// <summary>
		/// The Id fields greater than 0 mean the slot is equipped; the Sp fields hold the item's
		/// SP_TYPE, and nRightSp decides between the right item and the pet.
		/// </summary>
		public int nUserId;
		public int nHairId;
		public int nHairSp;
		public int nClotheId;
		public int nClotheSp;
		public int nLeftId;
		public int nLeftSp;
		public int nRightId;
		public int nRightSp;
		public List<GameObject> listBody;
		public List<GameObject> listHead;
		public GameObject goItemR;
		public GameObject goItemL;
		public GameObject goPet;
	}


}
