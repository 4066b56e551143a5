/*
 * Shows the player's presents as a list of claimable rows and lets them claim one present or all
 * of them. Start sets the CONNECTING phase; Update then downloads the material asset bundle if it
 * is not loaded, enters ACT_IN, and on DRAW skins the navigation bar and starts a list build. A
 * build chains GetPresentListAPI and GetUserInfoAPI, then makes one row per local present and
 * reveals the rows in batches. Claiming calls ReceivePresentAPI, clears the rows, shows a result
 * dialog, waits for it to close and rebuilds the list, leaving for My Page when no rows remain.
 * The page arrows save the new page number in MC_GameMaster and leave through ACT_OUT and HIDE,
 * which reopens the present box; isCompletedShowAll is the shared flag that gates reloads and
 * paging while a build runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System.Collections;
using System.Collections.Generic;

using LitJson;

/// <summary>
/// ePhase, listUiParts, addParts, isPartsAnimComplete and the act-in and act-out updates come from
/// PageBase; Update drives this page through those phases.
/// </summary>
public class PresentBox : PageBase
{
    /// <summary>
    /// Sub-phase of the material bundle download during CONNECTING. Start sets SETUP,
    /// _updateConnecting moves SETUP to WAIT while the download runs, or straight to END if the
    /// bundle is already loaded, and _onGetAssetBundleMaterial sets END.
    /// </summary>
    private enum E_SUB_PHASE_DATADL
    {
        WAIT,
        SETUP,
        END,
    };

    /// <summary>
    /// Bundle name checked and downloaded in _updateConnecting; UIAssetPath names the bundle that
    /// every sprite on this page is loaded from.
    /// </summary>
    const string MaterialAssetPath = "material";
    const string UIAssetPath = "uiparts";

    private E_SUB_PHASE_DATADL          eSubPhaseDataDL;

    /// <summary>
    /// One-based page of the present list. It is restored from and written back to
    /// MC_GameMaster.nPresentListPageNum, so a page change is still known when the page is opened
    /// again.
    /// </summary>
    private int nowPage = 1;
    /// <summary>
    /// Rows are revealed in batches of this size by createPresentObjectList, and it also sizes the
    /// batch array.
    /// </summary>
    private int Const_DisplayCountPerPage = 10;
	private int presentId = 0;

	private List<L_PRESENT> presentList = null;
	/// <summary>
	/// Row cap taken from the user status PRESENT_COUNT; createPresentObjectList builds no more
	/// rows than this.
	/// </summary>
	private int presentMaxCnt = 0;
	/// <summary>
	/// Presents loaded from local data with ENABLE = 1, read again after each GetPresentListAPI
	/// response.
	/// </summary>
	private List<L_PRESENT> lPresentList = null;

	private GameObject presentListScrollViewObj = null;
	private GameObject presentListTableObj = null;
	/// <summary>
	/// Hidden template row cloned for each present. It is destroyed once the list is built, so
	/// InitObject must create a new one before every rebuild.
	/// </summary>
	private GameObject receiveItemBaseObj = null;
	private GameObject receivedItemObj = null;

	/// <summary>
	/// Set false when a rebuild starts and true once every row exists. ListReload, afterReceived,
	/// deleteReceivedItemObj and the page buttons wait on it or check it.
	/// </summary>
	private bool isCompletedShowAll = false;
	/// <summary>
	/// Read in HIDE: when set, Home switches to MY_PAGE.
	/// </summary>
	private bool isBackButton = false;

	/// <summary>
	/// Set by onWindowClick; afterReceived polls it to know the result dialog was dismissed.
	/// </summary>
	private bool isDialogClose = false;

	/// <summary>
	/// Set by the page buttons. It blocks further page clicks and makes HIDE reopen PRESENT_BOX.
	/// </summary>
	private bool isPageChange = false;

	/// <summary>
	/// Values behind the page label: current page, rows per page (the
	/// PRESENT_LIST_COUNT_MAX_PER_PAGE setting can replace the 50) and the remaining present count
	/// used to derive the last page.
	/// </summary>
	private int PresentListNowPage = 1;
	private int PresentListMaxCountPerPage = 50;
	private int PresentListNowCount = 0;

	/// <summary>
	/// Whether each page arrow may show, worked out by UpdatePageInfoLabel and applied by
	/// ChangeStatusPagebutton.
	/// </summary>
	private bool NextPagebuttonStatus = false;
	private bool PrevPagebuttonStatus = false;

	private GameObject pageInfoObj = null;
	private GameObject pageInfoPrevButtonObj = null;
	private GameObject pageInfoNextButtonObj = null;

	private GameObject presentButtonObj = null;
	private Text presentNumLabel = null;
	private Text pageInfoLabel = null;
	private Text presentHistoryLabel = null;

	/// <summary>
	/// Copy of the page last requested, or last passed to ReceivePresentApi.
	/// </summary>
	public int showPageNum = 1;

    /// <summary>
    /// Platform segment of the asset bundle download path.
    /// </summary>
    string sPlatform = "Android";

	public enum PresentState
	{
		Received = 0,
		NotReceived = 1,
		SystemStash = 2
	}

	private void Awake()
	{
		
	}

	/// <summary>
	/// Collects every child that has an MC_DrawStyle as a UI part and hides it, restores the saved
	/// page number, and enters CONNECTING so that the first Update starts the material download.
	/// </summary>
	private void Start()
	{
		// UIパーツリスト初期化
		if( listUiParts == null )
		{
			listUiParts = new List<GameObject>();
		}
		
		// ： に繋がっている子のUIパーツリストを作成
		MC_Master.actAllGameObject( this.gameObject, delegate( GameObject go )
		{
			if( ! go.GetComponent<MC_DrawStyle>() )
			{
				return;
			}

			this.addParts( go );
			
			// 隠しておく
			go.SetActive( false );
		}, true );

		// 前の情報を保持しておく.
		nowPage = Singleton<MC_GameMaster>.getInstance.nPresentListPageNum;
		
		// フェーズを更新
		ePhase = PageBase.E_PHASE.CONNECTING;

		// SETUP makes _updateConnecting begin the download on the next Update.
		this.eSubPhaseDataDL = E_SUB_PHASE_DATADL.SETUP;
	}

	private void OnDestroy()
	{
	}

	/// <summary>
	/// Clearing isCompletedShowAll first makes every waiter block until the new rows exist.
	/// </summary>
	private void ListInitialize()
	{
		isCompletedShowAll = false;
		StartCoroutine( showPresentListScene() );
	}

	/// <summary>
	/// Waits for any build in progress to finish before starting another, so two builds never fill
	/// the same content at once.
	/// </summary>
	private IEnumerator ListReload()
	{
		while( !isCompletedShowAll ) yield return null;
		ListInitialize();
	}

	/// <summary>
	/// Finds the scroll view and makes a fresh template, sets up labels and sprites, hides the
	/// arrows, then requests the present list. The rows are created later, in _onGetUserInfoAPI,
	/// which the request's callback chains to.
	/// </summary>
	private IEnumerator showPresentListScene()
	{
		InitObject();

		// InitView reads the template's ReceiveBtn, so InitObject must run first.
		yield return StartCoroutine (InitView ());

		ChangeStatusPagebutton (false);
		showPageNum = nowPage;
		GetPresentListAPI _api = new GetPresentListAPI( nowPage, _onGetPresentListAPI );
		Singleton<MC_ApiMng>.getInstance.createApi( "GetPresentListAPI", _api );
		Singleton<MC_ApiMng>.getInstance.request( "GetPresentListAPI" );
	}

	/// <summary>
	/// Finds ScrollView/ScrollContent and clones the PresentNode prefab as a hidden template under
	/// the content. The scroll view stays hidden until the first batch of rows is ready.
	/// </summary>
	private void InitObject()
	{
		presentListScrollViewObj = this.gameObject.transform.FindChild("ScrollView").gameObject;
		presentListTableObj = presentListScrollViewObj.transform.FindChild("ScrollContent").gameObject;
		GameObject _restypefab = (GameObject)Resources.Load( "Graphics/Home/Prefab/PresentNode" );
		receiveItemBaseObj = Instantiate(_restypefab);
		receiveItemBaseObj.transform.SetParent(presentListTableObj.transform);
		receiveItemBaseObj.transform.localScale = new Vector3(1,1,1);
		receiveItemBaseObj.SetActive (false);
		presentListScrollViewObj.SetActive (false);
	}

	/// <summary>
	/// Builds one row per present, up to presentMaxCnt, and shows the rows in batches. With 23
	/// presents and a cap of 23, batches of 10, 10 and 3 become active. An empty list gets a single
	/// nothing-to-show row instead.
	/// </summary>
	private IEnumerator createPresentObjectList(List<L_PRESENT> lPresentList, int presentMaxCnt)
	{
		if( lPresentList != null && lPresentList.Count > 0 )
		{
			// Arrows stay hidden while rows are built; the final ChangeStatusPagebutton(true)
			// shows the allowed ones.
			SetPresentInfo(presentMaxCnt, nowPage, false);
			bool isFirstShow = true;
			int addCnt = 0;
			GameObject[] addObjList = new GameObject[Const_DisplayCountPerPage];
			int _nPresentListCntMax = lPresentList.Count;
			// With 15 local presents and a PRESENT_COUNT of 12, only 12 rows are made.
			if(_nPresentListCntMax > presentMaxCnt)
			{
				_nPresentListCntMax = presentMaxCnt;
			}
			for(int i = 1; i <= _nPresentListCntMax; i += 1)
			{
				addCnt++;
				L_PRESENT lPresent = lPresentList[i-1];
				// Cloned from the hidden template, so each row stays inactive until its batch is
				// revealed.
				addObjList[addCnt - 1] = Instantiate(receiveItemBaseObj);
				// Index 3 and ID 57 give 0003_57_receiveItemObj. afterReceived and
				// deleteReceivedItemObj find rows by the _receiveItemObj and _ID_receiveItemObj
				// suffixes.
				addObjList[addCnt - 1].name = i.ToString("D4") + "_" + lPresent.ID.ToString() + "_receiveItemObj";
				addObjList[addCnt - 1].transform.SetParent(presentListTableObj.transform);
				addObjList[addCnt - 1].transform.localScale = new Vector3(1,1,1);

				yield return StartCoroutine(InitReceiveItemObject(addObjList[addCnt - 1], lPresent));

				// A batch closes when it is full or at the last row, so a short final batch is
				// still shown.
				if(addCnt >= Const_DisplayCountPerPage || i == _nPresentListCntMax)
				{
					if(isFirstShow)
					{
						StartCoroutine(WaitResetPosition(true));
						isFirstShow = false;
					}
					else
					{
						StartCoroutine(WaitResetPosition(false));
					}
					presentListScrollViewObj.SetActive(true);

					// A short batch leaves trailing entries null.
					for(int j = 0; j < addObjList.Length; j++)
					{
						if(addObjList[j] != null)
						{
							addObjList[j].SetActive(true);
						}
					}
					addCnt = 0;
					// A fresh array for the next batch, so rows that are already shown are not
					// touched again.
					addObjList = new GameObject[Const_DisplayCountPerPage];
				}
			}
			Destroy(receiveItemBaseObj);
			StartCoroutine(WaitResetPosition(false));
			isCompletedShowAll = true;
		}
		else
		{
			// A count of zero makes the label show page/1 and keeps the next arrow hidden.
			SetPresentInfo(0, nowPage, false);

			GameObject nothingMessageObj = Instantiate((GameObject)Resources.Load("Graphics/Home/Prefab/PresentNothingNode"));
			nothingMessageObj.transform.SetParent(presentListTableObj.transform);
			nothingMessageObj.transform.localScale = new Vector3(1,1,1);
			nothingMessageObj.SetActive(true);
			yield return StartCoroutine(InitNothingMessageObj(nothingMessageObj));
			Destroy(receiveItemBaseObj);
			StartCoroutine(WaitResetPosition(true));
			isCompletedShowAll = true;
			presentListScrollViewObj.SetActive(true);
		}
		ChangeStatusPagebutton (true);
	}

	/// <summary>
	/// Yields until the end of the current frame and then finishes.
	/// </summary>
	private IEnumerator WaitResetPosition(bool isReset)
	{
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Plays the click sound, shows the allowed arrows and sends ReceivePresentAPI for this single
	/// present; _onReceivePresentAPI handles the result.
	/// </summary>
	private void OnClickReceiveButton(int presentId)
	{
		Singleton<MC_Sound>.getInstance.loadPlaySE( "ClickSound_OK", string.Empty );
		List<int> presentIdList = new List<int>();
		presentIdList.Add(presentId);

		ChangeStatusPagebutton(true);

		ReceivePresentAPI _api = new ReceivePresentAPI( presentIdList, this.nowPage, _onReceivePresentAPI);
		Singleton<MC_ApiMng>.getInstance.createApi( "ReceivePresentAPI", _api );
		Singleton<MC_ApiMng>.getInstance.request( "ReceivePresentAPI" );
	}

	/// <summary>
	/// Sends ReceivePresentAPI with an empty ID list for the current page. The result goes through
	/// the same _onReceivePresentAPI path as a single claim.
	/// </summary>
	private void AllReceiveAction()
	{
		Singleton<MC_Sound>.getInstance.loadPlaySE( "ClickSound_OK", string.Empty );
		List<int> presentIdList = new List<int>();

		ReceivePresentAPI _api = new ReceivePresentAPI( presentIdList, this.nowPage, _onReceivePresentAPI);
		Singleton<MC_ApiMng>.getInstance.createApi( "ReceivePresentAPI", _api );
		Singleton<MC_ApiMng>.getInstance.request( "ReceivePresentAPI" );
	}

	/// <summary>
	/// Opens the Win_Receive dialog with the success message; onWindowClick matches that name and
	/// sets isDialogClose.
	/// </summary>
	private void showCompleteReceiveDialogAction()
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get(string.Empty));
		dic.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Present_Receive_Complete"));
		dic.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK"));

		Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Receive", dic, MC_WindowMng.E_BTN_TYPE.ONE, 0.00f, null, null, onWindowClick, null);
	}

	/// <summary>
	/// Uses the same dialog name as the success case, with the limit-failure message, so both close
	/// through the Win_Receive branch of onWindowClick.
	/// </summary>
	private void showNotReceiveDialogAction()
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get(string.Empty));
		dic.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Present_Receive_Limit_Fail"));
		dic.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK"));

		Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Receive", dic, MC_WindowMng.E_BTN_TYPE.ONE, 0.00f, null, null, onWindowClick, null);
	}

	/// <summary>
	/// Shows the result dialog, waits for it to be dismissed and rebuilds the list. Once the
	/// rebuild completes, it leaves for My Page if no present row remains.
	/// </summary>
	private IEnumerator afterReceived(bool isSuccess)
	{
		// Cleared before the dialog opens, so a close left over from an earlier dialog does not
		// skip the wait.
		isDialogClose = false;
		if(isSuccess)
		{
			showCompleteReceiveDialogAction();
		}
		else
		{
			showNotReceiveDialogAction();
		}

		while(! isDialogClose)
		{
			yield return null;
		}
		
		// ListReload first waits for any running build, then starts the new one.
		StartCoroutine(ListReload());
		while(! isCompletedShowAll) yield return null;

		// GetComponentsInChildren includes the content itself and, by default, only active
		// objects. An empty list leaves only the nothing-message row, whose name lacks the suffix,
		// so the page goes back to My Page.
		Transform[] itemObjList = presentListTableObj.GetComponentsInChildren<Transform>();
		if(itemObjList != null)
		{
			Transform itemObj = System.Array.Find<Transform>(itemObjList, obj => obj.name.EndsWith("_receiveItemObj"));

			if(itemObj == null)
			{
				isBackButton = true;
				ePhase = PageBase.E_PHASE.ACT_OUT;
			}
		}
		else
		{
			isBackButton = true;
			ePhase = PageBase.E_PHASE.ACT_OUT;
		}
	}

	/// <summary>
	/// Sets sprites from the UI bundle on the template row, its ReceiveBtn, the count panel, the
	/// page info panel and both arrows. Any assignment is skipped when LoadAsset returns null,
	/// which keeps the prefab's sprite.
	/// </summary>
	private IEnumerator InitloadSprite()
	{
		AssetBundle _assetBundle = null;
		Sprite _sprite = null;
		_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle( UIAssetPath );
		_sprite = _assetBundle.LoadAsset<Sprite>( string.Format("{0}.png", "_UI_Number_Background") );
		if(_sprite != null)
		{
			receiveItemBaseObj.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = _sprite;
		}
		
		_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle( UIAssetPath );
		_sprite = _assetBundle.LoadAsset<Sprite>( string.Format("{0}.png", "_UI_WhitePanel_Short") );
		if(_sprite != null)
		{
			receiveItemBaseObj.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = _sprite;
		}

		_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle( UIAssetPath );
		_sprite = _assetBundle.LoadAsset<Sprite>( string.Format("{0}.png", "_UI_Title_Button") );
		if(_sprite != null)
		{
			receiveItemBaseObj.gameObject.transform.FindChild("ReceiveBtn").gameObject.GetComponent<UnityEngine.UI.Image>().sprite = _sprite;
		}

		_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle( UIAssetPath );
		_sprite = _assetBundle.LoadAsset<Sprite>( string.Format("{0}.png", "_UI_Number_Background") );
		if(_sprite != null)
		{
			this.gameObject.transform.FindChild("PresentCountPanel").gameObject.transform.FindChild("PresentCount").gameObject.GetComponent<UnityEngine.UI.Image>().sprite = _sprite;
			pageInfoObj.GetComponent<UnityEngine.UI.Image>().sprite = _sprite;
		}

		_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle( UIAssetPath );
		_sprite = _assetBundle.LoadAsset<Sprite>( string.Format("{0}.png", "Costume_Arrow") );
		if(_sprite != null)
		{
			pageInfoPrevButtonObj.GetComponent<UnityEngine.UI.Image>().sprite = _sprite;
			pageInfoNextButtonObj.GetComponent<UnityEngine.UI.Image>().sprite = _sprite;
		}

		// The arrows stay hidden until a build has finished.
		pageInfoPrevButtonObj.SetActive(false);
		pageInfoNextButtonObj.SetActive(false);

		yield return null;
	}

	/// <summary>
	/// Caches the page info panel, its arrows, the history button and the count label, and sets
	/// localized texts on the template and the history button. It also reads the per-page size
	/// before loading sprites.
	/// </summary>
	public IEnumerator InitView()
	{
		pageInfoObj = this.gameObject.transform.FindChild("PresentListPageInfo").gameObject;
		pageInfoPrevButtonObj = pageInfoObj.transform.FindChild("PrevButton").gameObject;
		pageInfoNextButtonObj = pageInfoObj.transform.FindChild("NextButton").gameObject;
		presentButtonObj = this.gameObject.transform.FindChild("PresentCountPanel").gameObject.transform.FindChild("PresentHistoryButton").gameObject;
		GameObject receiveBaseButtonObj = receiveItemBaseObj.transform.FindChild("ReceiveBtn").gameObject;
		receiveBaseButtonObj.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Receive");
		presentNumLabel = this.gameObject.transform.FindChild("PresentCountPanel").gameObject.transform.FindChild("PresentCount").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>();
		// int.Parse throws if the setting is not a whole number.
		if(Singleton<MC_CommonSetting>.getInstance.Get("PRESENT_LIST_COUNT_MAX_PER_PAGE") != null)
		{
			PresentListMaxCountPerPage = int.Parse(Singleton<MC_CommonSetting>.getInstance.Get("PRESENT_LIST_COUNT_MAX_PER_PAGE"));
		}
		pageInfoLabel = pageInfoObj.transform.FindChild("Text").gameObject.GetComponent<Text>();
		presentHistoryLabel = presentButtonObj.transform.FindChild("Text").gameObject.GetComponent<Text>();
		if(presentHistoryLabel != null)
		{
			presentHistoryLabel.text = Singleton<MC_CommonText>.getInstance.Get("PresentBoxHistory");
		}

		yield return StartCoroutine(InitloadSprite());
	}

	/// <summary>
	/// CONNECTING runs the asset download, ACT_IN and ACT_OUT run the base-class transitions, and
	/// DRAW builds the page once the download has ended. After the part animations finish, HIDE
	/// changes to My Page or reopens this page.
	/// </summary>
	private void Update()
	{
		switch( ePhase )
		{
		case E_PHASE.CONNECTING:
			_updateConnecting();
			break;

		case E_PHASE.ACT_IN:
			updateActIn();
			break;

		case E_PHASE.DRAW:
			// DRAW waits until the download sub-phase has reached END.
			if( E_SUB_PHASE_DATADL.END != eSubPhaseDataDL )
			{
				return;
			}
			
			Singleton<MC_IconConnect>.getInstance.hide();
			// Setting NONE makes this branch run only once, so InitializeScene runs a single time
			// per DRAW.
			ePhase = E_PHASE.NONE;

			InitializeScene();
			
			// 表示する
			this.gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;
			break;

		case E_PHASE.ACT_OUT:
			updateActOut();
			break;

		case E_PHASE.HIDE:
			// 完全に閉じたら次の画面へ.
			if( isPartsAnimComplete() )
			{
				// Back takes precedence over a page change when both flags are set. With neither
				// flag set, the page stays in NONE.
				ePhase = E_PHASE.NONE;
				
				// 指定の人に飛ぶ
				if( true == isBackButton )
				{
					Home _home = GetComponentInParent<Home>();
					_home.changePage( Home.E_PAGE.MY_PAGE );
				}
				else if( true == isPageChange)
				{
					Home _home = GetComponentInParent<Home>();
					_home.changePage( Home.E_PAGE.PRESENT_BOX );
				}
			}
			break;
		}
	}

	/// <summary>
	/// Skins the navigation bar and the history button, wires Back to OnBackButtonClick and the
	/// option button to AllReceiveAction, then starts the list build. The listeners are added again
	/// on each call.
	/// </summary>
	public void InitializeScene()
	{
		AssetBundle _assetBundle = null;
		Sprite _sprite = null;

		_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle( UIAssetPath );

		// ナビゲーションバーの表示
		// タイトルバー背景.
		GameObject _titlebarObj = this.gameObject.transform.FindChild("NavigationBar").gameObject;
		_sprite = _assetBundle.LoadAsset<Sprite>( string.Format("{0}.png", "_UI_Title_Background") );
		if(_sprite != null)
		{
			_titlebarObj.GetComponent<UnityEngine.UI.Image>().sprite = _sprite;
		}
		// バックボタン
		GameObject _Backobj = _titlebarObj.transform.FindChild("BackButton").gameObject;
		_sprite = _assetBundle.LoadAsset<Sprite>( string.Format("{0}.png", "_UI_Title_Button_Back") );
		if(_sprite != null)
		{
			_Backobj.GetComponent<UnityEngine.UI.Image>().sprite = _sprite;
		}
		UnityEngine.Events.UnityAction clickAction_back = delegate()
		{
			OnBackButtonClick();
		};
		_Backobj.GetComponent<Button>().onClick.AddListener(clickAction_back);
		// オプションボタン
		GameObject _Optionobj = _titlebarObj.transform.FindChild("OptionButton").gameObject;
		_sprite = _assetBundle.LoadAsset<Sprite>( string.Format("{0}.png", "_UI_Title_Button") );
		if(_sprite != null)
		{
			_Optionobj.GetComponent<UnityEngine.UI.Image>().sprite = _sprite;
		}
		UnityEngine.Events.UnityAction clickAction_option = delegate()
		{
			AllReceiveAction();
		};
		_Optionobj.GetComponent<Button>().onClick.AddListener(clickAction_option);
		// The option button stays hidden until _onGetUserInfoAPI finds at least one local present.
		_Optionobj.SetActive(false);

		GameObject _HistoryButton = this.gameObject.transform.FindChild("PresentCountPanel").gameObject.transform.FindChild("PresentHistoryButton").gameObject;
		_sprite = _assetBundle.LoadAsset<Sprite>( string.Format("{0}.png", "_UI_Title_Button") );
		if(_sprite != null)
		{
			_HistoryButton.GetComponent<UnityEngine.UI.Image>().sprite = _sprite;
		}

		ListInitialize();
	}

	/**
	 * 「オプション」ボタン押下時のコールバック.
	 */
	public void OnOptionButtonClick()
	{
		// 効果音再生
		Singleton<MC_Sound>.getInstance.loadPlaySE( "ClickSound_OK", string.Empty );
		
		// Takes the same claim-all path as the navigation bar option button.
		AllReceiveAction();
	}

	/**
	 * 「戻る」ボタン押下時のコールバック.
	 */
	public void OnBackButtonClick()
	{
		// Set before the phase change so that HIDE goes to My Page.
		isBackButton = true;

		// 効果音再生
		Singleton<MC_Sound>.getInstance.loadPlaySE( "ClickSound_OK", string.Empty );
		
		ePhase = E_PHASE.ACT_OUT;
	}

	/**
	 * 「前へ」ボタン押下時のコールバック.
	 */
	public void OnClickPreviousPage()
	{
		// Ignores clicks once a page change is under way.
		if(isPageChange)
		{
			return;
		}
		// 効果音再生
		Singleton<MC_Sound>.getInstance.loadPlaySE( "ClickSound_OK", string.Empty );

		// Paging works only while no build is running. The page is saved to MC_GameMaster before
		// leaving, so Start and _onGetPresentListAPI pick it up.
		if(isCompletedShowAll)
		{
			ChangeStatusPagebutton (false);

			// No lower bound is checked here; the previous arrow only shows when the current page
			// is above 1.
			nowPage--;
			Singleton<MC_GameMaster>.getInstance.nPresentListPageNum = nowPage;

			isPageChange = true;
			ePhase = PageBase.E_PHASE.ACT_OUT;
		}
	}

	/**
	 * 「次へ」ボタン押下時のコールバック.
	 */
	public void OnClickNextPage()
	{
		if(isPageChange)
		{
			return;
		}
		// 効果音再生
		Singleton<MC_Sound>.getInstance.loadPlaySE( "ClickSound_OK", string.Empty );

		if(isCompletedShowAll)
		{
			ChangeStatusPagebutton (false);

			// The next arrow only shows while the current page is below calcMaxPage.
			nowPage++;
			Singleton<MC_GameMaster>.getInstance.nPresentListPageNum = nowPage;

			isPageChange = true;
			ePhase = PageBase.E_PHASE.ACT_OUT;
		}
	}

	/**
	 * 「プレゼント履歴」ボタン押下時のコールバック.
	 */
	public void OnClickPresentBoxHistory()
	{
		// 効果音再生
		Singleton<MC_Sound>.getInstance.loadPlaySE( "ClickSound_OK", string.Empty );

		// プレゼントボックスWEBページ表示.
		string userDispId = string.Empty;
		// The first stored U_STATUS row supplies the user ID shown in the history URL.
		U_STATUS _status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND)[0];
		if (_status!=null) {
			userDispId = MC_User.ConvertDispUserID (_status.USER_ID);
		}
		string strWebUrl = Singleton<MC_CommonSetting>.getInstance.Get("PRESENT_BOX_HISTORY_LIST_URL");
		// The PRESENT_BOX_HISTORY_LIST_URL setting is a format string: {0} receives the configured
		// web URL plus a slash, and {1} receives the display user ID.
		strWebUrl = string.Format (strWebUrl, Singleton<MC_Config>.getInstance.sWebUrl+"/", userDispId);
		Application.OpenURL (strWebUrl);
	}

	/// <summary>
	/// The last page is the current page unless the count exceeds one page; then it is the count
	/// divided by the page size, rounded up. With 120 presents at 50 per page, 2.4 rounds up to 3;
	/// with 30 presents on page 2, it stays 2.
	/// </summary>
	private int calcMaxPage()
	{
		int maxPage = PresentListNowPage;
		if(PresentListNowCount > PresentListMaxCountPerPage)
		{
			double countValue = (double)PresentListNowCount / (double)PresentListMaxCountPerPage;
			maxPage = (int) System.Math.Ceiling(countValue);
		}

		return maxPage;
	}

	private void UpdatePresentNumLabel()
	{
		presentNumLabel.text = Singleton<MC_CommonText>.getInstance.Get("PresentNowNumText", PresentListNowCount.ToString());
	}

	/// <summary>
	/// Can wait for the current build first. It then destroys the rows whose names end in
	/// _ID_receiveItemObj for each listed ID and lowers the shown count by the number removed.
	/// </summary>
	public IEnumerator deleteReceivedItemObj(bool isWaitingForAll)
	{
		if(isWaitingForAll)
		{
			while(! isCompletedShowAll) yield return null;
		}

		List<ID_LIST> idList = new List<ID_LIST>();
		if(idList != null)
		{
			Transform[] itemObjList = presentListTableObj.GetComponentsInChildren<Transform>();

			int deleteCount = 0;

			int n = idList.Count;

			for(int i = 0; i < n; i++)
			{
				// Putting underscores around the ID keeps ID 7 from matching the row for ID 17,
				// whose name ends _17_receiveItemObj.
				Transform itemObj = System.Array.Find<Transform>(itemObjList, obj => obj != null && obj.name.EndsWith("_" + idList[i].ID.ToString() + "_receiveItemObj"));

				if(itemObj != null)
				{
					Destroy(itemObj.gameObject);
					deleteCount++;
				}
			}

			UpdatePresentNumLabelText(deleteCount, false);

			if(isWaitingForAll)
			{
				StartCoroutine(WaitResetPosition(true));
			}
			else
			{
				StartCoroutine(WaitResetPosition(false));
			}
		}
		else
		{
			yield return null;
		}
	}

	/// <summary>
	/// Skins the empty-list row and sets its localized message; a null row is ignored.
	/// </summary>
	public IEnumerator InitNothingMessageObj(GameObject nothingMessageObj)
	{
		if(nothingMessageObj == null)
		{
			yield break;
		}

		AssetBundle _assetBundle = null;
		Sprite _sprite = null;
		_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle( UIAssetPath );
		_sprite = _assetBundle.LoadAsset<Sprite>( string.Format("{0}.png", "_UI_Dialog_S_Background") );
		if(_sprite != null)
		{
			nothingMessageObj.GetComponent<UnityEngine.UI.Image>().sprite = _sprite;
		}

		nothingMessageObj.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Message_Present_Nothing");
	}

	/// <summary>
	/// Fills the title, post date and message, stores the ID on the row's ReceiveItemInfoComponent
	/// and wires the button to claim that ID. When ASSET_PATH and ASSET_NAME are both set,
	/// ITEM_TYPE_ID 201 gets a small MC_Card built from ASSET_NAME; any other type loads an icon
	/// from the lowercased path.
	/// </summary>
	public IEnumerator InitReceiveItemObject(GameObject receiveItemObj, L_PRESENT lPRESENT)
	{
		receiveItemObj.transform.FindChild("Title").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = lPRESENT.ITEM_NAME;
		receiveItemObj.transform.FindChild("PostDate").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = lPRESENT.POST_DATE;
		receiveItemObj.transform.FindChild("Message").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = lPRESENT.PRESENT_MESSAGE;
		receiveItemObj.transform.FindChild("ReceiveBtn").gameObject.GetComponent<ReceiveItemInfoComponent>().presentId = lPRESENT.ID;

		GameObject receiveButton = receiveItemObj.transform.FindChild("ReceiveBtn").gameObject;

		// Copied to a local so the click handler keeps this row's ID.
		int _presentId = lPRESENT.ID;
		UnityEngine.Events.UnityAction _onClickAction = delegate
		{
			OnClickReceiveButton( _presentId );
		};
		receiveButton.GetComponent<Button>().onClick.AddListener(_onClickAction);

		if(lPRESENT.ASSET_PATH != null && lPRESENT.ASSET_NAME != null)
		{
			if( lPRESENT.ITEM_TYPE_ID==201) {
				// カード表示.
				receiveItemObj.transform.FindChild("ItemImg").gameObject.AddComponent<MC_Card>();
				// int.Parse throws when ASSET_NAME is not a whole number.
				receiveItemObj.transform.FindChild("ItemImg").gameObject.GetComponent<MC_Card>().setup( MC_Def.E_CARD_TYPE.CARD_S, int.Parse(lPRESENT.ASSET_NAME));

			} else {
				// アイテムアイコン表示.
				receiveItemObj.transform.FindChild("ItemImg").gameObject.AddComponent<MC_ImageLoader>();
				receiveItemObj.transform.FindChild("ItemImg").gameObject.GetComponent<MC_ImageLoader>().setup_assetBundle( 0, lPRESENT.ASSET_PATH.ToLower(), lPRESENT.ASSET_NAME );
			}

		}

		yield return null;
	}

	/// <summary>
	/// Stores the count and page, then refreshes both labels and the arrow states.
	/// </summary>
	public void SetPresentInfo(int nowNum, int nowPage, bool isDispPageButton)
	{
		PresentListNowCount = nowNum;
		PresentListNowPage = nowPage;

		UpdatePresentNumLabel();
		UpdatePageInfoLabel(isDispPageButton);
	}

	/// <summary>
	/// Subtracts the claimed presents and clamps at zero: 3 left minus 5 received shows 0.
	/// </summary>
	public void UpdatePresentNumLabelText(int receivedNum, bool isDispPageButton)
	{
		PresentListNowCount = PresentListNowCount - receivedNum;
		if(PresentListNowCount < 0)
		{
			PresentListNowCount = 0;
		}
		
		UpdatePresentNumLabel();
		UpdatePageInfoLabel(isDispPageButton);
	}
	
	/// <summary>
	/// Prev is allowed above page 1 and next below calcMaxPage. On page 3 with 120 presents at 50
	/// per page, prev is allowed and next is not.
	/// </summary>
	public void UpdatePageInfoLabel(bool isDispPageButton)
	{
		int maxPage = calcMaxPage();
		pageInfoLabel.text = Singleton<MC_CommonText>.getInstance.Get("PresentPageText", PresentListNowPage.ToString(), maxPage.ToString());
		if(PresentListNowPage > 1)
		{
			PrevPagebuttonStatus = true;
		}
		else
		{
			PrevPagebuttonStatus = false;
		}

		if(PresentListNowPage < maxPage)
		{
			NextPagebuttonStatus = true;
		}
		else
		{
			NextPagebuttonStatus = false;
		}

		ChangeStatusPagebutton (isDispPageButton);
	}

	/// <summary>
	/// False hides both arrows; true shows each as its stored status allows.
	/// </summary>
	public void ChangeStatusPagebutton(bool isActive)
	{
		if(isActive)
		{
			pageInfoNextButtonObj.SetActive(NextPagebuttonStatus);
			pageInfoPrevButtonObj.SetActive(PrevPagebuttonStatus);
		}
		else
		{
			pageInfoNextButtonObj.SetActive(false);
			pageInfoPrevButtonObj.SetActive(false);
		}
	}

	/// <summary>
	/// Wraps one ID in a list for the list overload; both overloads record nowPage in showPageNum.
	/// </summary>
	public void ReceivePresentApi(int presentId, int nowPage, System.Action completeReceiveAction, System.Action notReceiveAction)
	{
		showPageNum = nowPage;
		List<int> presentIdList = new List<int>();
		presentIdList.Add(presentId);
		ReceivePresentApi(presentIdList, nowPage, completeReceiveAction, notReceiveAction);
	}

	public void ReceivePresentApi(List<int> presentIdList, int nowPage, System.Action completeReceiveAction, System.Action notReceiveAction)
	{
		showPageNum = nowPage;
	}

	/// <summary>
	/// Replaces the cached present list in MC_GameData and saves it to local data.
	/// </summary>
	public void RefreshLocalPresent(List<L_PRESENT> presentList )
	{
		Singleton<MC_GameData>.getInstance.listL_Present = presentList;
		Singleton<MC_LocalData>.getInstance.saveData( Singleton<MC_GameData>.getInstance.listL_Present );
	}

	/// <summary>
	/// Loads the local presents whose ENABLE column equals 1.
	/// </summary>
	public List<L_PRESENT> GetLocalPresentList()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add( "ENABLE", 1 );
		List<L_PRESENT> ret = Singleton<MC_LocalData>.getInstance.loadData<L_PRESENT>( dic , MC_LocalData.E_CONDITION.AND );
		return ret;
	}

	/*
	 * API通信完了時のコールバック関数.
	 */
	private void _onGetPresentListAPI( bool bConnect )
	{
		// When the request fails, nothing else runs, so no rows are built and isCompletedShowAll
		// stays false.
		if( !bConnect )
		{
			return;
		}

		// プレゼント管理ページ情報を復帰する.
		if(Singleton<MC_GameMaster>.getInstance.nPresentListPageNum > 0)
		{
			// A saved page above 0 replaces nowPage.
			nowPage = Singleton<MC_GameMaster>.getInstance.nPresentListPageNum;
		}
		lPresentList = GetLocalPresentList();

		// Chains to GetUserInfoAPI; rows are built in its callback once PRESENT_COUNT is known.
		GetUserInfoAPI _api = new GetUserInfoAPI( _onGetUserInfoAPI );
		Singleton<MC_ApiMng>.getInstance.createApi( "GetUserInfoAPI", _api );
		Singleton<MC_ApiMng>.getInstance.request( "GetUserInfoAPI" );
	}


	private void _onGetUserInfoAPI( bool bConnect )
	{
		if( !bConnect )
		{
			return;
		}

		// The first stored U_STATUS row's PRESENT_COUNT caps how many rows are built.
		U_STATUS _status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND)[0];
		presentMaxCnt = _status.PRESENT_COUNT;
		UpdatePresentNumLabel();

		GameObject _OptionBtn = this.gameObject.transform.FindChild("NavigationBar").gameObject.transform.FindChild("OptionButton").gameObject;

		// The claim-all button shows only when local data holds at least one enabled present.
		if(lPresentList.Count >0)
		{
			_OptionBtn.SetActive(true);
		}
		else
		{
			_OptionBtn.SetActive(false);
		}

		StartCoroutine(createPresentObjectList(lPresentList, presentMaxCnt));
	}

	/// <summary>
	/// Clears the rows, then reports failure if the request failed. Otherwise it refreshes the user
	/// status through Home and reports the success flag stored in MC_GameMaster.
	/// </summary>
	private void _onReceivePresentAPI( bool bConnect )
	{
		GameObject presentScrollView = this.gameObject.transform.FindChild("ScrollView/ScrollContent").gameObject;
		// Enumerating a Transform yields only its direct children, and Destroy takes effect at the
		// end of the frame. The rows are therefore cleared before afterReceived rebuilds the list,
		// after a failed claim too.
		foreach(Transform child in presentScrollView.gameObject.transform)
		{
			if(child.gameObject == presentScrollView)
			{
				continue;
			}
			Destroy(child.gameObject);
		}

		if( !bConnect )
		{
			StartCoroutine(afterReceived(false));
			return;
		}

		Home home = GetComponentInParent<Home>();
		home.UpdateUserStatus();

		// bPresentIsSuccess chooses between the success dialog and the limit-failure dialog.
		StartCoroutine(afterReceived(Singleton<MC_GameMaster>.getInstance.bPresentIsSuccess));
	}

	/*
	 * API通信完了時のコールバック関数.
	 */
	private void _onGetAssetBundleMaterial( string sKey, AssetBundle assetBundle )
	{
		// A null bundle leaves the sub-phase at WAIT, so the page stays in CONNECTING.
		if( null == assetBundle )
		{
			return;
		}
		
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.END;
	}

	// 接続中サブフェーズの更新
	private void _updateConnecting()
	{
		// SETUP moves to WAIT before requesting, so later frames wait for
		// _onGetAssetBundleMaterial. END hides the connecting icon and moves to ACT_IN.
		switch( this.eSubPhaseDataDL )
		{
		case E_SUB_PHASE_DATADL.SETUP:

			// 次のサブフェーズへ
			eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;
			
			// アイコン稼動開始
			Singleton<MC_IconConnect>.getInstance.draw();
			
			// When the material bundle is not loaded, the hash, CRC and version for the download
			// come from the first M_ASSET_BUNDLE_LIST_2 row with that bundle name.
			if( false == Singleton<AssetBundleMng>.getInstance.isAssetBundle(MaterialAssetPath) )
			{
				// データを検索する条件.
				Dictionary<string, object> dic = new Dictionary<string, object>();
				dic.Add( "ASSET_BUNDLE_NAME", MaterialAssetPath );
		
				// アセットバンドルテーブルからデータ取得
				List<M_ASSET_BUNDLE_LIST_2> assetBundleList = Singleton<MC_LocalData>.getInstance.loadData<M_ASSET_BUNDLE_LIST_2>( dic , MC_LocalData.E_CONDITION.AND );
				M_ASSET_BUNDLE_LIST_2 _work = assetBundleList[ 0 ];
				
				// マテリアルアセットバンドルを取得
				GetAssetBundleAPI _api = new GetAssetBundleAPI( "renewal/" + sPlatform + "/" + MaterialAssetPath, MaterialAssetPath, _work.HASH, _work.CRC, _work.VERSION, _onGetAssetBundleMaterial );
				Singleton<MC_ApiAssetMng>.getInstance.createApi( "GetAssetBundleAPI_material", _api );
				Singleton<MC_ApiAssetMng>.getInstance.request( "GetAssetBundleAPI_material" );
			}
			else
			{
				// 次のサブフェーズへ
				eSubPhaseDataDL = E_SUB_PHASE_DATADL.END;
			}
			
			break;

		// Moving to ACT_IN leaves CONNECTING, so this runs once; DRAW later checks the same END
		// state.
		case E_SUB_PHASE_DATADL.END:
			Singleton<MC_IconConnect>.getInstance.hide();
			
			ePhase = E_PHASE.ACT_IN;
			break;
		}
	}

	/// <summary>
	/// Both dialog names set isDialogClose and close the window through MC_WindowMng; Win_Close
	/// also leaves for My Page.
	/// </summary>
	public void onWindowClick( GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType )
	{
		switch( go.name )
		{
		case "Win_Receive":

			isDialogClose = true;

			Singleton<MC_Sound>.getInstance.loadPlaySE( "ClickSound_OK", string.Empty );
			Singleton<MC_WindowMng>.getInstance.closeWindow( 0 );
			break;
		case "Win_Close":

			isDialogClose = true;

			Singleton<MC_Sound>.getInstance.loadPlaySE( "ClickSound_OK", string.Empty );
			Singleton<MC_WindowMng>.getInstance.closeWindow( 0 );

			isBackButton = true;

			ePhase = E_PHASE.ACT_OUT;
			break;
		}
	}
}
