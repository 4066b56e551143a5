/*
 * Debug scene that downloads card master data and asset bundles, then lets the user step through
 * cards and load a chosen card's bundles. Update dispatches on ePhase. _updateConnecting moves to
 * WAIT and requests the domain server, and the success callbacks chain from there: domain server,
 * then the asset bundle list (which also starts LoadAssetBundleList), then the card master table.
 * That last callback fills _cardInfo and moves to SETUP with a fade-in. SETUP builds the canvas
 * UI, FADE_IN waits for the fade, and PLAY takes clicks until Exit fades back to the debug menu. A
 * failed callback only logs, so the scene then stays in WAIT.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Events;

/// <summary>
/// デバッグメニューシーンDebugCard
/// </summary>
public class DebugCard : SceneBase
{
    /// <summary>
    /// Static reference set in Awake to the most recently awakened scene object.
    /// </summary>
    public static DebugCard instance;

	/// <summary>
	/// フェーズ
	/// </summary>
	private enum E_PHASE
	{
		CONNECTING,
		WAIT,
		SETUP,
		FADE_IN,
		PLAY,
		FADE_OUT,
		MAX
	}

	/// <summary>
	/// カード情報
	/// </summary>
	private class CardInfo
	{
		public string sName;
		public string sPath;
		public string sSpName;

		/// <summary>
		/// _onGetMasterTable fills only sName, the card id as text, and sPath.
		/// </summary>
		public CardInfo(string sName, string sPath, string sSpName = "")
		{
			this.sName = sName;
			this.sPath = sPath;
			this.sSpName = sSpName;

		}
	}

	private E_PHASE ePhase = E_PHASE.CONNECTING;
	private int nCardIdx = 0;
	private GameObject goCard;
	private List<M_CARD> listM_Card = null;
	private List<M_ASSET_BUNDLE_LIST_2> listM_AssetBundleList2 = null;
	private Dictionary<string,M_CARD> dicM_Card = null;
	private Dictionary<string,M_ASSET_BUNDLE_LIST_2> dicM_AssetBundleList2 = null;
	/// <summary>
	/// Receives the bundle from whichever card download callback runs last.
	/// </summary>
	public AssetBundle assetBundleCache;

	/// <summary>
	/// One entry per M_CARD row, in the dictionary's value order; nCardIdx indexes into it and
	/// SETUP reads entry 0, so it must not be empty.
	/// </summary>
	private CardInfo[] _cardInfo;

	/// <summary>
	/// 起こったときに呼ばれる関数.
	/// </summary>
	void Awake()
	{
		Debug.Log( "--- DebugSound Awake -----" );

		this.setup();
		this.ePhase = E_PHASE.CONNECTING;
        this.nCardIdx = 0;

        instance = this;
    }

	/// <summary>
	/// The start.
	/// </summary>
	void Start ()
	{
	}

	/// <summary>
	/// The on destroy.
	/// </summary>
	void OnDestroy()
	{
		// Stops sound and unloads clips through AudioMng, then destroys the card prefab instance
		// made in SETUP.
		Singleton<AudioMng>.getInstance.stop();
		Singleton<AudioMng>.getInstance.unloadAudioClip( false );

		if( null != this.goCard )
		{
			Destroy( this.goCard );
			this.goCard = null;
		}
	}

	/// <summary>
	/// The update.
	/// </summary>
	void Update()
	{
		switch( this.ePhase )
		{
		case E_PHASE.CONNECTING:
			this._updateConnecting();
			break;

		case E_PHASE.WAIT:
			this._updateWait();
			break;

		case E_PHASE.SETUP:
			this._updateSetup();
			break;

		case E_PHASE.FADE_IN:
			this._updateFadeIn();
			break;

		case E_PHASE.PLAY:
			this._updatePlay();
			break;

		case E_PHASE.FADE_OUT:
			this._updateFadeOut();
			break;
		}
	}

	/// <summary>
	/// The update connecting.
	/// </summary>
	void _updateConnecting()
	{
		// Leaves CONNECTING before sending, so the request goes out only once; from here only the
		// callbacks move the phase on.
		this.ePhase = E_PHASE.WAIT;

		// APIリクエスト
		GetDomainServerAPI cApi =
			new GetDomainServerAPI("0.0.60",
			                       new MC_ApiBase.OnSuccess(this._onGetDomainServerAPI));
		
		// The API is registered under a name and then requested by that same name.
		Singleton<MC_ApiMng>.getInstance.createApi("GetDomainServerAPI", cApi);
		Singleton<MC_ApiMng>.getInstance.request("GetDomainServerAPI");
	}

	/// <summary>
	/// The update wait.
	/// </summary>
	void _updateWait()
	{
	}


	/// <summary>
	/// The update setup.
	/// </summary>
	void _updateSetup()
	{
		GameObject go;
		
		Font fontNormal = Resources.Load<Font>( "Font/FOT-SeuratProN-B" );

		// 背景
		go = GX_ugUtility.createImage("bg", GameObject.Find("UI_Canvas"), Singleton<GX_Sprite>.getInstance.getSprite( "MC_SP_Common", "_Blank_Black" ) );
		go.GetComponent<RectTransform>().localPosition = Vector3.zero;
		go.GetComponent<RectTransform>().anchorMin = Vector2.zero;
		go.GetComponent<RectTransform>().anchorMax = Vector2.one;
		go.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
		go.GetComponent<Image>().color = new Color( 0,0,0,1);
		// The full-screen black background also gets the click handler, but _onClick has no case
		// for its name "bg".
		GX_ugUtility.addButton_None( go, _onClick );

		GameObject goTmp = (GameObject)GameObject.Instantiate( SingletonMono<ResourceMng>.getInstance.load("CardUnit","Graphics/Common/Prefab/CardUnit") );
		goCard = goTmp;
        Debug.Log(goCard);
        goCard.transform.SetParent( GameObject.Find("UI_Canvas").transform );
		// SetParent keeps the world position by default, which can alter local scale, so the scale
		// is reset to one after reparenting.
		goCard.GetComponent<RectTransform>().localScale = Vector3.one;

		// カード名
		go = GX_ugUtility.createText("anim_name", GameObject.Find("UI_Canvas"), fontNormal, "0", 32, UnityEngine.Color.white, FontStyle.Normal, 0.5f, TextAnchor.MiddleCenter, null, true);
		// _onClick switches on the GameObject names "anim_name", "anim_play" and "exit", so these
		// names must match its cases.
		go.GetComponent<RectTransform>().localPosition = new Vector3( -300,500, 0 );
		GX_ugUtility.addContentSizeFitter(go, ContentSizeFitter.FitMode.PreferredSize, ContentSizeFitter.FitMode.PreferredSize);
		GX_ugUtility.addButton_None( go, _onClick );
		// _cardInfo is filled from the downloaded M_CARD rows before SETUP runs.
		go.GetComponent<Text>().text = _cardInfo[this.nCardIdx].sName;

		// 再生
		go = GX_ugUtility.createText("anim_play", GameObject.Find("UI_Canvas"), fontNormal, "Load", 32, UnityEngine.Color.white, FontStyle.Normal, 0.5f, TextAnchor.MiddleCenter, null, true);
		go.GetComponent<RectTransform>().localPosition = new Vector3( 300, 500, 0 );
		GX_ugUtility.addContentSizeFitter(go, ContentSizeFitter.FitMode.PreferredSize, ContentSizeFitter.FitMode.PreferredSize);
		GX_ugUtility.addButton_None( go, _onClick );

		// 終了ボタン
		go = GX_ugUtility.createText("exit", GameObject.Find("UI_Canvas"), fontNormal, "Exit", 64, UnityEngine.Color.white, FontStyle.Normal, 0.5f, TextAnchor.MiddleCenter, null, true);
		GX_ugUtility.addContentSizeFitter(go, ContentSizeFitter.FitMode.PreferredSize, ContentSizeFitter.FitMode.PreferredSize);
		GX_ugUtility.addButton_None( go, _onClick );
		go.GetComponent<RectTransform>().localPosition = new Vector3( 0, -500, 0 );

		// FADE_IN relies on the fade started by _onGetMasterTable.
		this.ePhase = E_PHASE.FADE_IN;
	}

	/// <summary>
	/// フェードイン更新処理
	/// </summary>
	void _updateFadeIn()
	{
		if( ! Singleton<MC_Loading>.getInstance.isFade() )
		{
			this.ePhase = E_PHASE.PLAY;
		}
	}

	/// <summary>
	/// 遊び更新処理
	/// </summary>
	void _updatePlay()
	{
	}

	/// <summary>
	/// フェードアウト更新処理
	/// </summary>
	void _updateFadeOut()
	{
		if( ! Singleton<MC_Loading>.getInstance.isFade() )
		{
            Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.DEBUG_MENU);
        }
    }

    /// <summary>
    /// クリック
    /// </summary>
    /// <param name="go">Go.</param>
    void _onClick(GameObject go)
    {
        // Clicks during loading or fades are ignored.
        if (ePhase != E_PHASE.PLAY)
        {
            return;
        }
		switch( go.name )
		{
		// Next card, wrapping to the first after the last.
		case "anim_name":
			// Example: with 3 cards, index 2 becomes 0.
			this.nCardIdx = (this.nCardIdx + 1) % this._cardInfo.Length;
			go.GetComponent<Text>().text = this._cardInfo[this.nCardIdx].sName;
			break;
		// Loads the card's cut-in, M and S bundles.
		case "anim_play":
			// i takes 0, 1 and 2, picking the "_CutIn", "_M" and "_S" suffixes in
			// LoadAssetBundleCard; the three downloads run side by side.
			for( int i = 0; i < 3; i++ )
			{
				StartCoroutine( this.LoadAssetBundleCard( this._cardInfo[this.nCardIdx].sName, i ) );
			}
			break;
		case "exit":
			// _updateFadeOut changes scene once this fade ends.
			Singleton<MC_Loading>.getInstance.startFadeOut();
			this.ePhase = E_PHASE.FADE_OUT;
			break;
		}
	}

	public IEnumerator LoadAssetBundleList()
	{
		string AssetBundleDLUrl = null;
		string ASSETBUNDLEPATH = null;
		string ASSETBUNDLENAME = null;

		// Walks the list up to the first entry whose path contains "Android/"; that entry becomes
		// targetList and the loop breaks after it, so at most one bundle is fetched.
		var sqlite_list = listM_AssetBundleList2;
		M_ASSET_BUNDLE_LIST_2 targetList = null;
		foreach (M_ASSET_BUNDLE_LIST_2 List in sqlite_list)
		{
			var fileDlPath = List.ASSET_BUNDLE_PATH;
			var fileName = List.ASSET_BUNDLE_NAME;
			if (fileDlPath.IndexOf("Android/") != -1)
			{
				ASSETBUNDLENAME = fileName;
				ASSETBUNDLEPATH = fileDlPath;
			}

			if (ASSETBUNDLEPATH != null)
			{
				targetList = List;
			}

			// DLパスが見つからず、ダウンロード済みだったらスキップ

			if (targetList != null && targetList.IS_DOWNLOAD == 0)
			{
                // DLパスの生成
                if (AssetBundleDLUrl == null)
				{
					AssetBundleDLUrl = Singleton<MC_Config>.getInstance.sAssetBundleUrl + "/";
				}

                // パスがない場合は生成しない
                if ((AssetBundleDLUrl != null) && (ASSETBUNDLEPATH != null))
                {
                    // Reached only for an entry with IS_DOWNLOAD 0; the empty callback drops the
                    // loaded bundle.
                    yield return StartCoroutine(this.LoadAssetBundle(
                        AssetBundleDLUrl + ASSETBUNDLEPATH,
                        ASSETBUNDLENAME,
                        targetList.HASH,
                        targetList.CRC,
                        ((AssetBundle r) => { })));
                }
			}

			if (targetList != null)
			{
				break;
			}
		}
	}

	public IEnumerator LoadAssetBundleCard( string card_id, int type )
	{
		string AssetBundleDLUrl = null;
		var assetPathTail = new string[] { "_CutIn", "_M", "_S" };
		// Example: ASSET_PATH "Card001" with type 1 gives "Card001_M", looked up as "card001_m". A
		// card id missing from dicM_Card or a name missing from dicM_AssetBundleList2 throws
		// KeyNotFoundException.
		string ASSETBUNDLENAME = this.dicM_Card[card_id].ASSET_PATH + assetPathTail[type];
		string ASSETBUNDLEPATH = this.dicM_AssetBundleList2[ASSETBUNDLENAME.ToLower()].ASSET_BUNDLE_PATH;
		string hash = this.dicM_AssetBundleList2[ASSETBUNDLENAME.ToLower()].HASH;
		string crc = this.dicM_AssetBundleList2[ASSETBUNDLENAME.ToLower()].CRC;

		Debug.Log( ASSETBUNDLEPATH );
		Debug.Log( ASSETBUNDLENAME );
		Debug.Log( hash );
		Debug.Log( crc );
		// DLパスの生成
		if (AssetBundleDLUrl == null)
		{
			// The URL is the configured asset bundle base URL, a slash, then the list's bundle
			// path.
			AssetBundleDLUrl = Singleton<MC_Config>.getInstance.sAssetBundleUrl + "/";
		}

		// パスがない場合は生成しない
		if ((AssetBundleDLUrl != null) && (ASSETBUNDLEPATH != null))
		{
			yield return StartCoroutine(this.LoadAssetBundle(
				AssetBundleDLUrl + ASSETBUNDLEPATH,
				ASSETBUNDLENAME.ToLower(),
				hash,
				crc,
				((AssetBundle r) =>
				{
                    // Each of the three parallel loads overwrites the cache, so it ends up holding
                    // whichever finished last.
                    this.assetBundleCache = r;
				})));
		}
	}

	public IEnumerator LoadAssetBundle(string assetPath, string assetName, string hash, string crc, System.Action<AssetBundle> callback)
	{
		var url = assetPath;

		Debug.Log( url );

		// DLに失敗した場合、失敗
		// WWWデータ取得
		var www = WWW.LoadFromCacheOrDownload(url, Hash128.Parse(hash), Convert.ToUInt32(crc));

		// LoadFromCacheOrDownload reuses a cached bundle whose hash matches, or downloads it.
		// Convert.ToUInt32 throws on CRC text that is not a number or is out of range. Yielding
		// the WWW already waits for completion, so the loop below normally ends at once.
		yield return www;

		// 読み込みを待つ
		while (!www.isDone)
		{
            // ここのエラー処理は必要
            Debug.Log(www.error);
			yield return null;
		}

        // assetbundle取得
        AssetBundle bundle = www.assetBundle;

        // wwwオブジェクトは破棄
        www.Dispose();

		// コールバック呼び出し
		callback(bundle);
	}

	public void GetAssetBundleList2()
	{
		int type = 0;	//0:両方、1:iOS、2:Andorid
		
		GetMasterAssetBundleAPI api = new GetMasterAssetBundleAPI(
			type,
			0,
			new MC_ApiBase.OnSuccess(_onGetAssetBundleList2)//Success時に呼ばれるコールバック
		);

		Singleton<MC_ApiMng>.getInstance.createApi( "GetMasterAssetBundleAPI", api );
		Singleton<MC_ApiMng>.getInstance.request( "GetMasterAssetBundleAPI" );
	}

	public void GetCard()
	{

		GetMasterTableAPI api = new GetMasterTableAPI(
			"M_CARD",//対象のTABLE_ID
			new MC_ApiBase.OnSuccess(_onGetMasterTable),//Success時に呼ばれるコールバック
			0//汎用データ
		);

        Singleton<MC_ApiMng>.getInstance.createApi( "GetMasterTableAPI", api );
		Singleton<MC_ApiMng>.getInstance.request( "GetMasterTableAPI" );
	}
	/// <summary>
	/// The _on get assetbundle list2.
	/// </summary>
	/// <param name="bConnect">If set to <c>true</c> b connect.</param>
	void _onGetAssetBundleList2( bool bConnect )
	{
		if(!bConnect)
		{
			Debug.Log( "_onGetAssetBundleList2 Error" );
			return;
		}

		Debug.Log( "_onGetAssetBundleList2 Success" + Singleton<MC_GameData>.getInstance.cResult.CODE );
		// LoadAssetBundleList walks this copy of the dictionary's values as a coroutine while
		// GetCard requests the card table.
		this.dicM_AssetBundleList2 = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2;
		this.listM_AssetBundleList2 = new List<M_ASSET_BUNDLE_LIST_2>( this.dicM_AssetBundleList2.Values );
		StartCoroutine( this.LoadAssetBundleList() );
		GetCard();
	}

	/// <summary>
	/// The On get domain server API.
	/// </summary>
	/// <param name="bConnect">If set to <c>true</c> b connect.</param>
	void _onGetDomainServerAPI( bool bConnect )
	{
		if( ! bConnect )
		{
			Debug.Log( "_onGetDomainServerAPI Error" );
			return;
		}

		Debug.Log( "_onGetDomainServerAPI Success" + Singleton<MC_GameData>.getInstance.cResult.CODE );
		GetAssetBundleList2();
	}

	/// <summary>
	/// The on get master table.
	/// </summary>
	/// <param name="bConnect">If set to <c>true</c> b connect.</param>
	void _onGetMasterTable( bool bConnect )
	{
		if( ! bConnect )
		{
			Debug.Log( "_onGetMasterTable Error" );
			return;
		}

		Debug.Log( "_onGetMasterTable Success" + Singleton<MC_GameData>.getInstance.cResult.CODE );
		// Card ids become both the names shown and the keys LoadAssetBundleCard uses for
		// dicM_Card, so they must match that dictionary's keys.
		this.dicM_Card = Singleton<MC_GameData>.getInstance.dicM_Card;
		this.listM_Card = new List<M_CARD>( this.dicM_Card.Values );
		this._cardInfo = this.listM_Card.ConvertAll( c => new CardInfo( c.CARD_ID.ToString(), c.ASSET_PATH ) ).ToArray();
		// The next Update builds the UI in SETUP, and FADE_IN then waits on this fade.
		this.ePhase = E_PHASE.SETUP;
		Singleton<MC_Loading>.getInstance.startFadeIn();
	}
}
