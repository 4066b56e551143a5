/*
 * Drives the opening scene: Start freezes the Animator, then InitializeScene either jumps straight
 * to the home-scene transition when the Title object's skip flag is set, or requests the master
 * asset-bundle list. That request's callback asks for the tutorial_textures bundle, whose callback
 * fills the SpriteRenderers of this object and its children "1", "2" and "3" from the bundle,
 * starts the opening music and sets the Animator running. onOpeningAnimationEnded, also called
 * directly on skip, stops the music, fades out and switches to the home scene.
 * animationStartTrigger is the progress state other code can read, through isLoading.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OpeningControl : MonoBehaviour {

	List<M_ASSET_BUNDLE_LIST_2> listM_AssetBundleList2;
	Dictionary<string, M_ASSET_BUNDLE_LIST_2> dicM_AssetBundleList2;

	/// <summary>
	/// Maps each bundle name already requested to 1; since Dictionary.Add throws on a repeated key,
	/// the master-list callback must run at most once per instance.
	/// </summary>
	private Dictionary<string,int> dicApiRequest = new Dictionary<string, int>(); //!< リクエストしているAPIをチェックするためのディクショナリ

	/// <summary>
	/// False until every opening sprite is assigned; openingSpriteLoading sets it true just before
	/// starting the animation, and isLoading returns it as is, so true means the sprites are in
	/// place.
	/// </summary>
	bool animationStartTrigger; //!<ロード開始フラグ

	void Awake() {
	}

	// Use this for initialization
	void Start () {

		animationStartTrigger = false;

		// Speed 0 holds the animation still until the sprites have been loaded;
		// SwitchTheAnimation(true) later sets it back to 1.
		GetComponent<Animator>().speed = 0;

		InitializeScene ();
	}

	void OnDestroy() {	
	}

	// Update is called once per frame
	void Update () {
	}

	/*
	 * 初期シーン設定
	 */
	void InitializeScene(){
		// Requires a scene object named Title carrying a Title component; if either is missing
		// this line throws before any request is made.
		bool bOpeningSkipFlag = GameObject.Find ("Title").gameObject.GetComponent <Title>().isOpeningSkipFlag ;
		if( !bOpeningSkipFlag ) {
			// The API is built with the arguments 2 and 0 and _onGetMasterAssetBundleAPI as its
			// callback, then registered and requested under the same name, so both strings must
			// match.
			GetMasterAssetBundleAPI api = new GetMasterAssetBundleAPI( 2, 0, _onGetMasterAssetBundleAPI);
			Singleton<MC_ApiMng>.getInstance.createApi("GetMasterAssetBundleAPI",api);
			Singleton<MC_ApiMng>.getInstance.request("GetMasterAssetBundleAPI");
		}else{
			//	飛ばす場合はとりあえずすぐ終わる
			onOpeningAnimationEnded();
		}
	}

	/// <summary>
	/// Runs only after tutorial_textures has arrived, and reads that bundle back from
	/// AssetBundleMng rather than receiving it as an argument.
	/// </summary>
	void openingSpriteLoading(){

		AssetBundle ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle("tutorial_textures");

		Sprite sp = null;
		GameObject fg = this.gameObject;
		// Each child lookup throws if the child is missing, because FindChild then returns null
		// and .gameObject is read from it.
		GameObject fg1 = this.gameObject.transform.FindChild("1").gameObject;
		GameObject fg2 = this.gameObject.transform.FindChild("2").gameObject;
		GameObject fg3 = this.gameObject.transform.FindChild("3").gameObject;

		sp = null;
		// Each asset is looked up as its name plus ".png", e.g. "OpeningText_1.png"; a sprite
		// absent from the bundle leaves that renderer's current sprite untouched, and the target
		// is the child with the same name, so asset names and child names must agree.
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "OpeningText_1"  )	);
		if( null != sp)		fg.transform.FindChild("OpeningText_1"     ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "OpeningText_1_2"  )	);
		if( null != sp)		fg.transform.FindChild("OpeningText_1_2"   ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "OpeningText_2"  )	);
		if( null != sp)		fg.transform.FindChild("OpeningText_2"     ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "OpeningText_2_2"  )	);
		if( null != sp)		fg.transform.FindChild("OpeningText_2_2"   ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "OpeningText_3"  )	);
		if( null != sp)		fg.transform.FindChild("OpeningText_3"     ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "OpeningText_3_2"  )	);
		if( null != sp)		fg.transform.FindChild("OpeningText_3_2"   ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;

		sp = null;
		// Sprites prefixed 1_ go to children of "1", those prefixed 2_ to children of "2", and
		// those prefixed 3_ to children of "3".
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "1_town2"  )	);
		if( null != sp)		fg1.transform.FindChild("1_town2"     ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "1_background"  )	);
		if( null != sp)		fg1.transform.FindChild("1_background").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "1_charactors"  )	);
		if( null != sp)		fg1.transform.FindChild("1_charactors").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "1_hill"  )	);
		if( null != sp)		fg1.transform.FindChild("1_hill"      ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "1_meteor"  )	);
		if( null != sp)		fg1.transform.FindChild("1_meteor"    ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "1_town"  )	);
		if( null != sp)		fg1.transform.FindChild("1_town"      ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;

		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_tree"  )	);
		if( null != sp)		fg2.transform.FindChild("2_tree"      ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_pot"  )	);
		if( null != sp)		fg2.transform.FindChild("2_pot"		  ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_piano"  )	);
		if( null != sp)		fg2.transform.FindChild("2_piano"     ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_organ"  )	);
		if( null != sp)		fg2.transform.FindChild("2_organ"     ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_meteor"  )	);
		if( null != sp)		fg2.transform.FindChild("2_meteor"    ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_man"  )	);
		if( null != sp)		fg2.transform.FindChild("2_man"       ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_kettle"  )	);
		if( null != sp)		fg2.transform.FindChild("2_kettle"    ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_flower"  )	);
		if( null != sp)		fg2.transform.FindChild("2_flower"    ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_family"  )	);
		if( null != sp)		fg2.transform.FindChild("2_family"    ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_cup"  )	);
		if( null != sp)		fg2.transform.FindChild("2_cup"       ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_cat"  )	);
		if( null != sp)		fg2.transform.FindChild("2_cat"       ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_boy"  )	);
		if( null != sp)		fg2.transform.FindChild("2_boy"       ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_bear"  )	);
		if( null != sp)		fg2.transform.FindChild("2_bear"      ).gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_background"  )	);
		if( null != sp)		fg2.transform.FindChild("2_background").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_cat_note"  )	);
		if( null != sp)		fg2.transform.FindChild("2_cat_note").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_flower_note"  )	);
		if( null != sp)		fg2.transform.FindChild("2_flower_note").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_organ_note"  )	);
		if( null != sp)		fg2.transform.FindChild("2_organ_note").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_other_note"  )	);
		if( null != sp)		fg2.transform.FindChild("2_other_note").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_tree_note"  )	);
		if( null != sp)		fg2.transform.FindChild("2_tree_note").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_pot_note"  )	);
		if( null != sp)		fg2.transform.FindChild("2_pot_note").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_grass"  )	);
		if( null != sp)		fg2.transform.FindChild("2_grass").gameObject.GetComponent<SpriteRenderer>().sprite = sp;

		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_family1"  )	);
		if( null != sp)		fg2.transform.FindChild("2_family1").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_family2"  )	);
		if( null != sp)		fg2.transform.FindChild("2_family2").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "2_family3"  )	);
		if( null != sp)		fg2.transform.FindChild("2_family3").gameObject.GetComponent<SpriteRenderer>().sprite = sp;

		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "3_background"  )	);
		if( null != sp)		fg3.transform.FindChild("3_background").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "3_hill"  )	);
		if( null != sp)		fg3.transform.FindChild("3_hill").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "3_luka"  )	);
		if( null != sp)		fg3.transform.FindChild("3_luka").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "3_meiko_kaito"  )	);
		if( null != sp)		fg3.transform.FindChild("3_meiko_kaito").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "3_miku"  )	);
		if( null != sp)		fg3.transform.FindChild("3_miku").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "3_rin_len"  )	);
		if( null != sp)		fg3.transform.FindChild("3_rin_len").gameObject.GetComponent<SpriteRenderer>().sprite = sp;
		sp = null;
		sp = ab.LoadAsset <Sprite>(string.Format("{0}.png",   "3_town"  )	);
		if( null != sp)		fg3.transform.FindChild("3_town").gameObject.GetComponent<SpriteRenderer>().sprite = sp;



		sp = null;

		// The opening music starts only here, once all sprites are assigned, and
		// onOpeningAnimationEnded stops it.
		Singleton<MC_Sound>.getInstance.loadPlayBGM( "BGM-OP2-1014_4416", "bgm_001", 0.2f );

		// The flag is set before SwitchTheAnimation, so isLoading already reports true when the
		// fade-in starts.
		animationStartTrigger = true;
		SwitchTheAnimation(animationStartTrigger);
	}

	public bool isLoading() {
		return animationStartTrigger;
	}

	public void SwitchTheAnimation(bool switchingFlg)
	{
		// Assumes an Animator on this object, as Start does.
		Animator anime = this.gameObject.GetComponent<Animator>();

		if( switchingFlg )
		{
			// Only turning the animation on starts the loading fade-in; turning it off just
			// freezes the Animator and leaves the fade alone.
			Singleton<MC_Loading>.getInstance.startFadeIn();
			anime.speed = 1;
		}
		else
		{
			anime.speed = 0;
		}
	}

	/**
	** オープニングアニメーションが終わってローディングするときに呼ばれる
	*/
	public void onOpeningAnimationEnded() {
		// The fade colour, logo and draw mode are set before startFadeOut is called, and the home
		// scene change is requested last.
		Singleton< AudioMng >.getInstance.stopBGM( 0.4f );
		Singleton< MC_Loading  >.getInstance.setFadeColor( Color.black );
		Singleton< MC_Loading  >.getInstance.hideLogo();
		Singleton< MC_Loading  >.getInstance.setDrawMode( MC_Loading.E_DRAW_MODE.NONE );
		Singleton< MC_Loading  >.getInstance.startFadeOut();
		// On skip this runs from InitializeScene during Start, so the home scene is requested
		// without any bundle download or sprite loading.
		Singleton< MC_GameMain >.getInstance.changeScene( MC_GameMain.E_SCENE.HOME );
	}

	#region Api関連
	/// <summary>
	/// GetMasterAssetBundleAPI取得後のコールバック.
	/// </summary>
	/// <param name="bConnect">If set to <c>true</c> b connect.</param> bConnect API取得成否
	private void _onGetMasterAssetBundleAPI( bool bConnect )
	{
		// A failed connection just returns: no retry is made here and the Animator stays frozen at
		// speed 0.
		if( false == bConnect ) return;

		//tutorial_textures
		M_ASSET_BUNDLE_LIST_2 api_tuto = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[ "tutorial_textures" ];
		GetAssetBundleAPI apiAsset_tuto = new GetAssetBundleAPI(api_tuto.ASSET_BUNDLE_PATH,"tutorial_textures",api_tuto.HASH,api_tuto.CRC,api_tuto.VERSION,_onGetAssetBundleTutorial);
		// Registered and requested under the same name, as with the master-list API.
		Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_tutorial_textures",apiAsset_tuto);
		Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_tutorial_textures");	
		dicApiRequest.Add ("tutorial_textures", 1);

	}

	/// <summary>
	/// GetAssetBundleAPI(tutorial_textures)取得後のコールバック.
	/// </summary>
	/// <param name="sKey">S key.</param>
	/// <param name="assetBundle">Asset bundle.</param>
	private void _onGetAssetBundleTutorial( string sKey, AssetBundle assetBundle ) {
		// A null bundle ends the flow here, leaving the animation frozen and the sprites unset.
		if( null == assetBundle ) return;

		openingSpriteLoading();
	}

	#endregion Api関連
}
