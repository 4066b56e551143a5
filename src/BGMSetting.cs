/*
 * Builds and runs the background-music picker page: it loads the saved selection from PlayerPrefs,
 * downloads the banner asset bundle if needed, then builds albums and a numbered track queue from
 * local quest, area and music tables. Update moves the page through connecting, draw and hide
 * phases. The connecting step and the download callback share eSubPhaseDataDL to signal when
 * drawing may start. InitializeScene fills AlbumPlayList before createPlayerQueue turns it into
 * buttons and PlayerQueue entries. SelectBGM looks tracks up by their queue number, and OnDestroy
 * writes the current selection back to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class BGMSetting : PageBase
{
	private const string BannerAssetPath = "banner";
	private const string UIAssetPath = "uiparts";

	private const string keyNameDelimiter = "_";
	
	/// <summary>
	/// Fallback selection used when PlayerPrefs holds no value or the stored title cannot be
	/// decoded; DefaultBGMTitle is also the AlbumPlayList key and track title of the default album.
	/// </summary>
	private const string DefaultBGMPath = "bgm_001";
	private const string DefaultBGMFile = "MyRoom_DefaultBGM";
	private const string DefaultBGMTitle = "Default";

	private const string EventMusicAssetPath = "Music";
	
	/// <summary>
	/// 選択するBGMの背景アートが写っているフォルダのパス(一時保存用)
	/// </summary>
	public string TempBGMPath { get; private set; }
	
	/// <summary>
	/// BGMのファイル名(一時保存用)
	/// </summary>
	public string TempBGMFile { get; private set; }
	
	/// <summary>
	/// BGMのタイトル(一時保存用)
	/// </summary>
	public string TempBGMTitle { get; private set; }

	/// <summary>
	/// 表示側を加工したBGMのタイトル(一時保存用)
	/// </summary>
	public string TempBGMTitle_Pub
	{
		// The public title is what the UI shows; the raw title in TempBGMTitle is what gets
		// persisted.
		get {return tempBGMTitle_pub;}
		private set
		{
			// The internal title "Default" is replaced with the localized name held in
			// defaultBGMTitle; any other title is stored unchanged.
			if(value == DefaultBGMTitle)
			{
				tempBGMTitle_pub = defaultBGMTitle;
			}else{
				tempBGMTitle_pub = value;
			}
		}
	}
	/// <summary>
	/// Stays empty until Awake reads the localized default name, so a public title set earlier from
	/// "Default" is empty.
	/// </summary>
	private string defaultBGMTitle = string.Empty;
	private string tempBGMTitle_pub = string.Empty;

	/// <summary>
	/// BGMのレベル（あれば）(一時保存用)
	/// </summary>
	public string TempBGMLv { get; private set; }

	/// <summary>
	/// クリップを一時保存するメンバ
	/// </summary>
	public AudioClip TempClip { get; set; }

	//================================================
	// 各キーを作る領域
	//================================================
	private const string KeyName_Path	= "BGM_PATH";
	/// <summary>
	/// PlayerPrefs keys for the saved selection; Save writes and GetTempBGMSetting reads under the
	/// same four keys, so they must stay in step.
	/// </summary>
	private const string KeyName_File	= "BGM_FILE";
	private const string KeyName_Title	= "BGM_TITLE";
	private const string KeyName_Level	= "BGM_LEVEL";

	/// <summary>
	/// Set only by OnBackButtonClick; the HIDE phase checks it to decide whether to return to the
	/// my-page screen once the exit animation ends.
	/// </summary>
	bool isBackButton = false;

	GameObject buttonPref;		// BGM選択ボタンのプレハブを格納
	GameObject albumPref;		// アルバム（エリアBGM専用）のプレハブを格納

	public GameObject AlbumParent;
	/// <summary>
	/// Cleared at the start of InitializeScene and set again only at its end.
	/// </summary>
	public bool isInitEnd = false;

	//=============================================
	// 画像を格納するDictionary
	//=============================================
	Dictionary<string,Sprite> spriteDic = new Dictionary<string, Sprite>();
	
	//=============================================
	// 曲名の名前を格納する領域
	//=============================================
	public Image NowPlayingPanel;
	public Text NowPlaying;

	/// <summary>
	/// 記入されているトラックの詳細
	/// </summary>
	public List<GameObject> TableList = new List<GameObject>();

	/// <summary>
	/// プレイリスト（ループ用）
	/// </summary>
	public Dictionary<string, BGM_Album> AlbumPlayList = new Dictionary<string, BGM_Album>();

	//================================================
	// 再生する曲の順番を管理する領域
	//================================================
	public Dictionary<int, TrackQueue> PlayerQueue = new Dictionary<int, TrackQueue>();
	/// <summary>
	/// Queue number of the last selected track; SelectBGM reads it to stop the previous track's
	/// playing icon before recording the new number.
	/// </summary>
	public int								PlayingTrackNum		{ get; set; }

	//================================================
	// 外部テーブルからデータ参照する用
	//================================================
	private Dictionary<int, int> questLevel = new Dictionary<int, int>();
	/// <summary>
	/// Lookup tables filled in InitializeScene; entries are added only for IDs not yet present, so
	/// the first row for each ID wins.
	/// </summary>
	private Dictionary<int, M_AREA> areaData = new Dictionary<int, M_AREA>();
	private Dictionary<int, M_EVENT> eventData = new Dictionary<int, M_EVENT>();
	private Dictionary<int, M_MUSIC> areaMusic = new Dictionary<int, M_MUSIC>();
	private List<int> eventList = new List<int>();

    private string  sPlatform               = "Android";

	// サブフェイズ（download用）
	private enum E_SUB_PHASE_DATADL
	{
		WAIT = 0,		// 待機
		SETUP,			// 設定
		END,			// 終了
	}
	/// <summary>
	/// Starts at SETUP; Start also resets it to SETUP, so each page start runs the download check
	/// again.
	/// </summary>
	private E_SUB_PHASE_DATADL	eSubPhaseDataDL = E_SUB_PHASE_DATADL.SETUP;		// サブフェイズ（データロード）

	#region 初期化
	void Awake()
	{
		// Runs before defaultBGMTitle is loaded two lines below, so TempBGMTitle_Pub is only
		// correct for the default track after InitializeScene calls this again.
		GetTempBGMSetting();

		buttonPref = (GameObject)Resources.Load("Graphics/Home/Prefab/BGMSelectBtn");
		albumPref = (GameObject)Resources.Load("Graphics/Home/Prefab/BGMSettingNode");

		// Localized label that the TempBGMTitle_Pub setter substitutes for the internal "Default"
		// title.
		defaultBGMTitle = Singleton<MC_CommonText>.getInstance.Get("BGM_DefaultName");
	}

	// Use this for initialization
	void Start ()
	{
		// Every child object carrying MC_DrawStyle is registered as a UI part and hidden, so the
		// page starts invisible until its parts are animated in.
		if( null == listUiParts )
		{
			// 生成
			listUiParts	= new List<GameObject>();
		}

		// 枠設定とボタン設定
		MC_Master.actAllGameObject( this.gameObject, ( GameObject go) => {
			// 枠なら終了
			if( !go.GetComponent<MC_DrawStyle>() )
			{
				return ;
			}

			// UI部品リストに追加
			this.addParts( go );

			// 見えないようにする
			go.SetActive( false );
		}, true);

		// フェイズ移行
		ePhase = E_PHASE.CONNECTING;
		// Starting in CONNECTING with sub-phase SETUP makes the first Update run the banner bundle
		// check.
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.SETUP;
	}

	void OnDestroy()
	{
        // Writing on destroy makes the last selection persist even when the page is closed without
        // the back button.
        Save();
    }
	#endregion

	private void Save()
	{
        // 設定の保存
        PlayerPrefs.SetString(KeyName_Path, TempBGMPath);
        PlayerPrefs.SetString(KeyName_File, TempBGMFile);
        // The title is stored as Base64 of its UTF-8 bytes, and GetTempBGMSetting reverses exactly
        // this encoding when reading it back.
        PlayerPrefs.SetString(KeyName_Title, Convert.ToBase64String(Encoding.UTF8.GetBytes(TempBGMTitle)));
        PlayerPrefs.SetString(KeyName_Level, TempBGMLv);
        PlayerPrefs.Save ();
    }

	#region Update
	// Update is called once per frame
	void Update ()
	{
		// フェイズで分岐
		switch (ePhase)
		{
			case E_PHASE.CONNECTING:	// 通信フェーズ
				{
					// サブフェイズで分岐
					_updateConnecting();
				}
				break;

			case E_PHASE.ACT_IN:	// ページイン
				{
					// アニメーション更新
					this.updateActIn();
				}
				break;

			case E_PHASE.DRAW:		// 描画
				{
					// Drawing waits until the download sub-phase has reached END; until then this
					// case does nothing each frame.
					if(E_SUB_PHASE_DATADL.END != eSubPhaseDataDL)
					{
						break;
					}

					// アイコン処理を消す
					Singleton<MC_IconConnect>.getInstance.hide(false);
					
					// パーツ描画
					ePhase	= E_PHASE.NONE;

					// 完全に描画し終わったフラグ
					InitializeScene();

					// ページを表示する
					this.gameObject.GetComponent<CanvasGroup>().alpha = 1;
				}
				break;

			case E_PHASE.ACT_OUT:	// ページアウト
				{
					// アニメーション更新
					this.updateActOut();
				}
				break;

			case E_PHASE.HIDE:		// 非描画
				{
					// パーツのアニメーションが終わったら
					if( this.isPartsAnimComplete() )
					{
						// フェイズをNONEに
						ePhase	= E_PHASE.NONE;

						// After the exit animation the page returns to MY_PAGE only when the exit
						// came from the back button.
						if (isBackButton == true)
						{
							Home home = this.GetComponentInParent<Home>();
							home.changePage(Home.E_PAGE.MY_PAGE);
						}
					}
				}
				break;
		}
	}

	void _updateConnecting()
	{
		switch( eSubPhaseDataDL )
		{
			case E_SUB_PHASE_DATADL.SETUP:		// 設定
				{
					// Moving to WAIT at once stops the next frame from issuing a second request;
					// only the download callback or the else branch below moves it on to END.
					eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;
					Singleton<MC_IconConnect>.getInstance.draw();

					// アセットバンドルが存在しない場合はDL
					if( !Singleton<AssetBundleMng>.getInstance.isAssetBundle( BannerAssetPath ) )
					{
						// アセットバンドルのバージョン番号を取得
						Dictionary<string, object> dicWhere	= new Dictionary<string, object>();
						dicWhere.Add("ASSET_BUNDLE_NAME", BannerAssetPath);
						List<M_ASSET_BUNDLE_LIST_2>	_listBannerData = Singleton<MC_LocalData>.getInstance.loadData<M_ASSET_BUNDLE_LIST_2>(dicWhere);
						// The local asset table must hold a row for the banner bundle, since its
						// first row supplies the hash, CRC and version passed to the download
						// request.
						M_ASSET_BUNDLE_LIST_2		_bannerData = _listBannerData[0];

						//GetAssetBundleが存在しない可能性を考えてMC_ApiAssetMngから辿る
						var assetBundleAPI = new GetAssetBundleAPI ("renewal/" + sPlatform + "/banner", BannerAssetPath, _bannerData.HASH, _bannerData.CRC, _bannerData.VERSION, _onGetAssetBundleBanner);
						Singleton<MC_ApiAssetMng>.getInstance.createApi ("GetAssetBundleAPI_banner", assetBundleAPI);
						Singleton<MC_ApiAssetMng>.getInstance.request ("GetAssetBundleAPI_banner");
					}
					else
					{
						// When the bundle is already present no request is made, and the next
						// frame's END case hides the connecting icon and starts the page-in
						// animation.
						eSubPhaseDataDL = E_SUB_PHASE_DATADL.END;
					}
				}
				break;

			case E_SUB_PHASE_DATADL.END:		// 通信終了
				{
					// アイコン処理を消す
					Singleton<MC_IconConnect>.getInstance.hide(false);

					// Moving to ACT_IN hands control to updateActIn.
					ePhase = E_PHASE.ACT_IN;
				}
				break;
		}
	}
	#endregion

	#region 更新処理
	private void InitializeScene()
	{
		isBackButton = false;
		// Both flags are reset, so a back press recorded earlier does not carry into this run.
		isInitEnd = false;

		// AlbumParentに関する実装
		// ------------------------------
		AlbumParent = ((GameObject)((GameObject)this.gameObject.transform.FindChild("ScrollView").gameObject.transform.FindChild("ScrollContent").gameObject));
		// The content stays hidden while album nodes and track buttons are added beneath it, and
		// it is shown again near the end of this method.
		AlbumParent.SetActive(false);	// 初期化のために一時的に不可視化
		// ------------------------------

		//------------------------------
		// 初期化処理
		//------------------------------
		{
			AssetBundle tempBundle = null;
			Sprite tempSprite = null;
			GameObject tempObj = null;
			tempBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle( UIAssetPath );	// UIパーツのAssetBundle取得

			// バックボタンの初期化
			tempObj = ((GameObject)this.gameObject.transform.FindChild("NavigationBar").gameObject);
			tempSprite = tempBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background") );
			if( tempSprite != null)
			{
                tempObj.GetComponent<Image> ().sprite = tempSprite;
            }
			tempObj = ((GameObject)tempObj.transform.FindChild("BackButton").gameObject);
			tempSprite = tempBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back") );
			if ( tempSprite != null)
			{
				tempObj.GetComponent<Image>().sprite = tempSprite;
			}

			UnityEngine.Events.UnityAction backButtonEvent = delegate{
				OnBackButtonClick();
			};
			tempObj.GetComponent<Button>().onClick.AddListener(backButtonEvent);

			// NowPlayingPanelの初期化
			tempObj = ((GameObject)this.gameObject.transform.FindChild("NowPlayingPanel").gameObject);

			// _Blank_White
			tempSprite = tempBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_Blank_White"));
			if( tempSprite != null)
			{
				spriteDic.Add("_Blank_White", tempSprite);
				tempObj.transform.FindChild("LabelBG").gameObject.GetComponent<Image>().sprite = tempSprite;
			}
			tempSprite = null;

			// Quest_AcquireNote_On
			tempSprite = tempBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Quest_AcquireNote_On"));
			if( tempSprite != null)
			{
				spriteDic.Add("Quest_AcquireNote_On", tempSprite);
			}
			tempSprite = null;

			tempSprite = tempBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_S_Background"));;
			if (tempSprite != null)
			{
				((GameObject)tempObj).GetComponent<Image>().sprite = tempSprite;
			}
			tempSprite = null;

			// 必要参照テーブルの取得
			List<U_QUEST_DETAIL> _listU_QuestDetail = Singleton<MC_LocalData> .getInstance.loadData<U_QUEST_DETAIL>();
			// Note counts are summed per area; this sum becomes the highest level offered for that
			// area's music. Example: two quest rows for area 3 with counts 2 and 1 give
			// questLevel[3] = 3.
			foreach (var questDetail in _listU_QuestDetail)
			{
				if (questLevel.ContainsKey(questDetail.AREA_ID))
				{
					questLevel[questDetail.AREA_ID] += questDetail.NOTE_COUNT;
				}else{
					questLevel.Add(questDetail.AREA_ID, questDetail.NOTE_COUNT);
				}
			}
			List<M_AREA> _listM_Area = Singleton<MC_LocalData> .getInstance.loadData<M_AREA>();
			foreach (var mArea in _listM_Area)
			{
				if (!areaData.ContainsKey(mArea.AREA_ID))
				{
					areaData.Add(mArea.AREA_ID, mArea);
				}
			}
			List<M_MUSIC> _listM_Music = Singleton<MC_LocalData> .getInstance.loadData<M_MUSIC>();
			foreach (var mMusic in _listM_Music)
			{
				if (!areaMusic.ContainsKey(mMusic.MUSIC_ID))
				{
					areaMusic.Add(mMusic.MUSIC_ID, mMusic);
				}
			}

			// The default album is added before the area albums, and both exist before
			// createPlayerQueue reads AlbumPlayList below.
			createDefaultAlbum();
			createAreaAlbum();
		}

		//選択中のパスを取得
		GetTempBGMSetting();

		// The coroutine builds the buttons and PlayerQueue entries; it only yields at the end, so
		// all entries are created during this call.
		StartCoroutine(createPlayerQueue());

		// 現在再生中のBGM情報を表示
		NowPlaying = ((GameObject)((GameObject)this.gameObject.transform.FindChild("NowPlayingPanel").FindChild("NowPlaying").gameObject).transform.FindChild("Text").gameObject).GetComponent<Text>();
		// Title and level are joined with a space; the default track has an empty level, so only
		// its title and a trailing space appear.
		NowPlaying.text = string.Format("{0} {1}", TempBGMTitle_Pub, TempBGMLv);
		// The root content goes first in TableList; createPlayerQueue appends album contents whose
		// art was found.
		TableList.Add(AlbumParent);
		AlbumParent.SetActive(true);
		((GameObject)((GameObject)this.gameObject.transform.FindChild("NowPlayingPanel").FindChild("LabelBG").gameObject).transform.FindChild("Text").gameObject).GetComponent<Text>().text = Singleton<MC_CommonText> .getInstance.Get("BGM_Playing");

		isInitEnd = true;
	}

	/// <summary>
	/// 受付可能となっているBGMと参照可能なデータをプレイリストに登録する
	/// </summary>
	private IEnumerator setupPlayer()
	{
		// 必要参照テーブルの取得
		List<U_QUEST_DETAIL> _listU_QuestDetail = Singleton<MC_LocalData> .getInstance.loadData<U_QUEST_DETAIL>();
		foreach (var questDetail in _listU_QuestDetail)
		{
			if (questLevel.ContainsKey(questDetail.AREA_ID))
			{
				questLevel[questDetail.AREA_ID] += questDetail.NOTE_COUNT;
			}else{
				questLevel.Add(questDetail.AREA_ID, questDetail.NOTE_COUNT);
			}
		}
		List<M_AREA> _listM_Area = Singleton<MC_LocalData> .getInstance.loadData<M_AREA>();
		foreach (var mArea in _listM_Area)
		{
			if (!areaData.ContainsKey(mArea.AREA_ID))
			{
				areaData.Add(mArea.AREA_ID, mArea);
			}
		}
		List<M_MUSIC> _listM_Music = Singleton<MC_LocalData> .getInstance.loadData<M_MUSIC>();
		foreach (var mMusic in _listM_Music)
		{
			if (!areaMusic.ContainsKey(mMusic.MUSIC_ID))
			{
				areaMusic.Add(mMusic.MUSIC_ID, mMusic);
			}
		}

		createDefaultAlbum();
		createAreaAlbum();
		yield return null;
	}

	/// <summary>
	/// 現在選択中のBGMの情報を更新する
	/// </summary>
	public void GetTempBGMSetting()
	{
		string title;
		try
		{
			// Each key falls back to its default when absent; the level falls back to an empty
			// string, matching the default track.
			TempBGMPath = PlayerPrefs.GetString(KeyName_Path, DefaultBGMPath);
			TempBGMFile = PlayerPrefs.GetString(KeyName_File, DefaultBGMFile);
			// The stored title is Base64-decoded and then read as UTF-8; a missing key decodes the
			// Base64 of the default title, which yields "Default".
			title = Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString(KeyName_Title, Convert.ToBase64String(Encoding.UTF8.GetBytes(DefaultBGMTitle)))));
			TempBGMTitle = title;
			TempBGMTitle_Pub = title;
			TempBGMLv = PlayerPrefs.GetString(KeyName_Level, string.Empty);
		} catch
		{
			// Any exception while reading, such as an invalid Base64 title, resets the whole
			// selection to the default track so the fields never stay partly updated.
			TempBGMPath = DefaultBGMPath;
			TempBGMFile = DefaultBGMFile;
			title = DefaultBGMTitle;
			TempBGMTitle = title;
			TempBGMTitle_Pub = title;
			TempBGMLv = string.Empty;
		}
	}

	private IEnumerator createPlayerQueue()
	{
		foreach ( var pair in AlbumPlayList)
		{
			GameObject tempParent = AlbumParent;
			bool setSideAnchor = false;
			GameObject _goParent = ((GameObject)((GameObject)this.gameObject.transform.FindChild("ScrollView").gameObject.transform.FindChild("ScrollContent").gameObject));

			// The default album gets no new album node; its tracks are bound to the existing
			// BgmSelectBtnL button in the scroll content.
			if( pair.Key == DefaultBGMTitle )
			{
				// デフォルトならばアルバムをなくす
				BGMSelectComponent selector = ((GameObject)_goParent.transform.FindChild("BgmSelectBtnL").gameObject).GetComponent<BGMSelectComponent>();
				selector.PlayingIcon = spriteDic["Quest_AcquireNote_On"];
				selector.BGMSetting = this;
				// The button takes the queue number the first default track is about to receive,
				// because Count is read before that track is added.
				selector.TrackNumber = PlayerQueue.Count;
				foreach( var track in pair.Value.TrackList)
				{
					// Keys are assigned as the current Count, so queue numbers run 0, 1, 2… in
					// creation order across all albums.
					PlayerQueue.Add(PlayerQueue.Count, new TrackQueue(){ Obj = selector.gameObject, Data = track });
				}
			}else{
				//------------------------------
				// Not デフォルトならアルバムをつくる
				//------------------------------
				// ------------------------------
				GameObject tempAlbum = Instantiate(albumPref) as GameObject;
				tempAlbum.transform.SetParent(_goParent.transform);
				tempAlbum.transform.localScale = new Vector3(1f, 1f, 1f);
				
				// アルバムアートのAssetBundle取得
				BGM_Album thisAlbum = pair.Value;
				AssetBundle tempBundle = null;
				Sprite tempSprite = null;
				// The album-art bundle is looked up by the lower-cased path, and the sprite is
				// loaded by file name plus ".png".
				tempBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle( thisAlbum.AlbumArt_Path.ToLower() );
				tempSprite = tempBundle.LoadAsset<Sprite> ( string.Format ("{0}.png", thisAlbum.AlbumArt_File) );
				// A sprite named Card_Unknown counts as no art, so that album gets the same
				// handling as one whose sprite failed to load.
				if (tempSprite != null && tempSprite.name == "Card_Unknown") {
					tempSprite = null;
				}
				if ( tempSprite != null)
				{
					((GameObject)tempAlbum.transform.FindChild("AlbumArt").gameObject).GetComponent<Image>().sprite = tempSprite;
					// With art, the album's own scroll content is registered in TableList and
					// becomes the parent for its track buttons.
					TableList.Add(((GameObject)((GameObject)tempAlbum.transform.FindChild("ScrollView").gameObject.transform.FindChild("ScrollContent").gameObject)));
					tempParent = ((GameObject)((GameObject)tempAlbum.transform.FindChild("ScrollView").gameObject.transform.FindChild("ScrollContent").gameObject));
				}else{
					// 用意されたアートがないならば消す
					Destroy(tempAlbum);
				}
				// ------------------------------

				GameObject childPref = buttonPref;
				// Only Normal-area albums get track buttons here; any other type keeps its album
				// node but adds nothing to PlayerQueue.
				if ( pair.Value.AlbumAreaType != AreaType.Normal )
				{
					continue;
				}
				
				// アルバムにBGMのリストをつけていく
				foreach( var track in pair.Value.TrackList)
				{
					// リストの要素を追加する
					createEachTracks(childPref, track, tempParent, setSideAnchor);
				}
			}
		}
		yield return null;
	}

	/// <summary>
	/// 各トラックのオブジェクトを作る
	/// </summary>
	/// <param name="chObj"></param>
	/// <param name="trackData"></param>
	/// <param name="parentObj"></param>
	private void createEachTracks(GameObject chObj, TrackData trackData, GameObject parentObj, bool setSideAnchor)
	{
		// The new track's number is the queue size before insertion, so it matches the key it is
		// stored under at the end of this method.
		int trackNumber = PlayerQueue.Count;
		GameObject tempTrack = Instantiate(chObj) as GameObject;
		tempTrack.transform.SetParent(parentObj.transform);
		tempTrack.transform.localScale = new Vector3(1f, 1f, 1f);
		BGMSelectComponent selector = tempTrack.GetComponent<BGMSelectComponent>();
		selector.ButtonSprite = spriteDic["_Blank_White"];
		selector.LVSprite = spriteDic["_Blank_White"];

		selector.PlayingIcon = spriteDic["Quest_AcquireNote_On"];
		selector.BGMSetting = this;
		selector.TrackTitle = trackData.Title_Pub;
		selector.TrackLevel = trackData.Lv;
		selector.TrackNumber = trackNumber;
		// Button and queue entry share the same number, and SelectBGM uses that number to find
		// this entry again.
		PlayerQueue.Add(trackNumber, new TrackQueue(){ Obj = tempTrack, Data = trackData });
	}

	// BackButtonを押して発生するイベント
	public void OnBackButtonClick()
	{
		isBackButton = true;

		// 共通のサウンドを再生
		Singleton<MC_Sound> .getInstance.loadPlaySE("ClickSound_OK", string.Empty);

		ePhase = E_PHASE.ACT_OUT;
	}

	#region BGMを選択した時

	/// <summary>
	/// BGMを選択した場合の動作
	/// </summary>
	/// <param name="trackNum"></param>
	public void SelectBGM(int trackNum)
	{
		// 共通のサウンドを再生
		Singleton<MC_Sound> .getInstance.loadPlaySE("ClickSound_OK", string.Empty);

		// A number not in PlayerQueue changes nothing except playing the click sound and rewriting
		// the now-playing label.
		if (PlayerQueue.ContainsKey(trackNum))			// 選択されたボタンがリストの中に存在していた場合
		{
			if (PlayerQueue.ContainsKey(trackNum))	// 存在するかのチェック
			{
				TrackData trackData;
				var nextActive = PlayerQueue[trackNum];
				trackData = nextActive.Data;

				// The chosen track's data replaces the current selection, and Save writes it on
				// destroy; the title setter again swaps "Default" for the localized name.
				TempBGMPath = trackData.Path;
				TempBGMFile = trackData.Name;
				TempBGMTitle_Pub = TempBGMTitle = trackData.Title;
				TempBGMLv = trackData.Lv;
			}

			//BGM再生処理
			PlayBGM();
			// Entry 0 is always stopped, and the previous track only when its number is above 0,
			// before the chosen track's icon is started.
			PlayerQueue[0].Obj.GetComponent<BGMSelectComponent>().StopPlaying();
			if (PlayingTrackNum > 0)
			{
				PlayerQueue[PlayingTrackNum].Obj.GetComponent<BGMSelectComponent>().StopPlaying();
			}
			PlayerQueue[trackNum].Obj.GetComponent<BGMSelectComponent>().StartPlaying();

			//直前に再生していた曲の番号を記録
			PlayingTrackNum = trackNum;
		}
		// The label is refreshed whether or not the number was found.
		NowPlaying.text = string.Format("{0} {1}", TempBGMTitle_Pub, TempBGMLv);
	}

	/// <summary>
	/// BGMを再生する関数（一次保存したBGMを再生する場合は保存する関数も一緒に呼ぶ必要あります）
	/// </summary>
	public void PlayBGM()
	{
		// Any clip already loaded under the same file name is unloaded first, then the track is
		// loaded from its path and played at volume 0.3.
		Singleton<AudioMng>.getInstance.unloadAudioClip(TempBGMFile, false);
		Singleton<MC_Sound>.getInstance.loadPlayBGM(TempBGMFile, TempBGMPath, 0.3f);
	}

	#endregion

	#endregion
	
	#region AssetBundleダウンロード通知
	// アセットバンドルダウンロード(バナー)
	private void _onGetAssetBundleBanner( string sKey, AssetBundle assetBundle )
	{
		// 失敗
		if( null == assetBundle )
		{
			// On failure the page still moves on without the banner bundle.
			eSubPhaseDataDL	= E_SUB_PHASE_DATADL.END;
			// Success and failure both move the sub-phase to END, so the page continues either
			// way.
			return;
		}

		// 描画準備完了
		eSubPhaseDataDL	= E_SUB_PHASE_DATADL.END;
	}
	#endregion

	#region BGMリストの作成
	/// <summary>
	/// ゲーム開始時から使えるデフォルトのBGM（自宅 BGM）
	/// </summary>
	private void createDefaultAlbum()
	{
		//--------------------------------------
		// 必要なデータの格納
		//--------------------------------------
		BGM_Album album = new BGM_Album()
		{
			AlbumAreaType	= AreaType.None,
			AreaID			= 0,
			AlbumTitle		= DefaultBGMTitle,
			AlbumArt_Path	= string.Empty,
			AlbumArt_File	= string.Empty,
			TrackList		= createDefaultTrackList()
		};
		// Keyed by the internal default title, which is the key createPlayerQueue checks to treat
		// this album as the default one.
		AlbumPlayList.Add(DefaultBGMTitle, album);
	}

	/// <summary>
	/// クエストのエリア解放状況からBGMのリストを作る
	/// </summary>
	private void createAreaAlbum()
	{
		foreach (var particlesTrack in questLevel)
		{
			// Albums are keyed as the area type name, an underscore and the area ID, for example
			// "Normal_3"; areas missing from areaData are skipped.
			if (!AlbumPlayList.ContainsKey(AreaType.Normal + "_" + particlesTrack.Key) && areaData.ContainsKey(particlesTrack.Key))
			{
				BGM_Album album = new BGM_Album()
				{
					AlbumAreaType = AreaType.Normal,
					AreaID = particlesTrack.Key,
					AlbumTitle = areaData[particlesTrack.Key].NAME,
					AlbumArt_Path = areaData[particlesTrack.Key].RESOURCES_IMG_PATH,
					AlbumArt_File = areaData[particlesTrack.Key].RESOURCES_IMG_FILE_NAME,
					TrackList = createAreaTrackList(particlesTrack.Key, particlesTrack.Value)
				};
				// The track list holds one entry per level from 0 to the summed note count, as
				// built by createAreaTrackList.
				AlbumPlayList.Add(AreaType.Normal + "_" + particlesTrack.Key, album);
			}
		}
	}
	/// <summary>
	/// イベントのエリア解放状況からBGMのリストを作る
	/// </summary>
	private void createEventAlbum()
	{
		// Works like createAreaAlbum but reads eventList and eventData, using keys such as
		// "Event_5" with a single track per event.
		foreach (var particlesEvent in eventList)
		{
			if (!AlbumPlayList.ContainsKey(AreaType.Event + "_" + particlesEvent) && eventData.ContainsKey(particlesEvent))
			{
				BGM_Album album = new BGM_Album()
				{
					AlbumAreaType = AreaType.Event,
					AreaID = particlesEvent,
					AlbumTitle = eventData[particlesEvent].TITLE,
					AlbumArt_Path = eventData[particlesEvent].RESOURCES_IMG_PATH,
					AlbumArt_File = eventData[particlesEvent].RESOURCES_IMG_FILE_NAME,
					TrackList = createEventTrackList(particlesEvent)
				};
				AlbumPlayList.Add(AreaType.Event + "_" + particlesEvent, album);
			}
		}
	}

	/// <summary>
	/// ゲーム開始時から使えるデフォルトのBGMのトラックリストをつくる
	/// デフォルトは一曲なのでListを使う必要はないのだが、わかりやすいように
	/// </summary>
	/// <returns></returns>
	private List<TrackData> createDefaultTrackList()
	{
		List<TrackData> tracks = new List<TrackData>();
		TrackData track = new TrackData()
		{
			MusicID = 0,
			Lv = string.Empty,
			Title = DefaultBGMTitle,
			Title_Pub = Singleton<MC_CommonText>.getInstance.Get("BGM_DefaultName"),
			Path = DefaultBGMPath,
			Name = DefaultBGMFile,
		};
		tracks.Add(track);
		return tracks;
	}

	/// <summary>
	/// エリアのトラックリストをつくる
	/// </summary>
	/// <param name="areaID"></param>
	/// <returns></returns>
	private List<TrackData> createAreaTrackList(int areaID, int level)
	{
		List<TrackData> tracks = new List<TrackData>();
		if( areaData.ContainsKey(areaID) )	// 登録されているエリアじゃないと本処理しない
		{
			// The loop runs from 0 to level inclusive, giving level + 1 tracks. Example: level 3
			// gives LV.0 to LV.3 with file names ending _0 to _3.
			for (int i = 0; i <= level; ++i)
			{
				TrackData track = new TrackData()
				{
					MusicID = areaData[areaID].MUSIC_ID,
					Lv = string.Format("LV.{0}", i),
					Title = areaMusic[areaData[areaID].MUSIC_ID].MUSIC_NAME,
					Title_Pub = areaMusic[areaData[areaID].MUSIC_ID].MUSIC_NAME,
					Path = areaData[areaID].RESOURCES_BGM_PATH,
					Name = areaData[areaID].RESOURCES_BGM_FILE_NAME + "_" + i.ToString(),
				};
				tracks.Add(track);
			}
		}
		return tracks;
	}

	/// <summary>
	/// Builds one track for a known event; the path gets a "_Music" suffix and the file name a "_0"
	/// suffix, and the title comes from the music table by the event's music ID.
	/// </summary>
	private List<TrackData> createEventTrackList(int eventID)
	{
		List<TrackData> tracks = new List<TrackData>();
		if( eventData.ContainsKey(eventID) )	// 登録されているイベントじゃないと本処理しない
		{
			TrackData track = new TrackData()
			{
				MusicID = eventData[eventID].MUSIC_ID,
				Lv = string.Empty,
				Title = areaMusic[eventData[eventID].MUSIC_ID].MUSIC_NAME,
				Title_Pub = areaMusic[eventData[eventID].MUSIC_ID].MUSIC_NAME,
				Path = eventData[eventID].RESOURCES_BGM_PATH + "_Music",
				Name = eventData[eventID].RESOURCES_BGM_FILE_NAME + "_0",
			};
			// An unknown event ID returns an empty list.
			tracks.Add(track);
		}
		return tracks;
	}
	#endregion
}
