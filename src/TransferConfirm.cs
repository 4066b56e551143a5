/*
 * Shows the confirmation page that starts an account transfer. Start and Update follow the same
 * PageBase phase flow as the other pages. InitializeScene styles the navigation bar and
 * TransferBox only when the active scene is "Home", and hides the navigation bar elsewhere. The
 * start button sends StartUserTransferAPI with the transfer code and password held by
 * MC_GameMaster. On success a one-button "Win_TransferQuit" window appears, and closing it clears
 * the stored user ids, switches to the title scene and quits. The back and cancel buttons set
 * flags that the HIDE phase reads to choose where to go.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// 引き継ぎ開始
/// </summary>
public class TransferConfirm : PageBase
{
    /// <summary>
    /// UIアセットパス
    /// </summary>
    private const string UIAssetPath = "uiparts";


    #region 変数
    /// <summary>
    /// 戻るボタン押下フラグ
    /// </summary>
    private bool isBackButton;
    /// <summary>
    /// オプションメニュー押下フラグ
    /// </summary>
    private bool isOptionMenu;

    // SE
    static private Dictionary<string, int> se;
    #endregion

    #region MonoBehaviour-Functions
    /// <summary>
    /// 初期化.
    /// </summary>
    private void Awake()
    {
    }

    /// <summary>
    /// 開始.
    /// </summary>
	private void Start()
	{
        if (null == listUiParts) {
			listUiParts = new List<GameObject> ();
		}

		MC_Master.actAllGameObject (gameObject, (go) => {
			if (!go.GetComponent<MC_DrawStyle> ()) {
				return;
			}
            addParts (go);
			go.SetActive (false);
		});

        ePhase = E_PHASE.ACT_IN;
	}


	/// <summary>
	/// アクティブ状態(activeInHierarchy)が false になる直前の、フレーム終了前に呼ばれるコールバック.
	/// </summary>
	private void OnDestroy()
	{
	}


    /// <summary>
    /// 更新.
    /// </summary>
	private void Update()
	{
		switch(this.ePhase)
		{
		case E_PHASE.ACT_IN:
			{
				updateActIn();
			}
			break;
		case E_PHASE.DRAW:
			{
				// Switching to NONE first makes this branch run once per entry into DRAW.
				ePhase = E_PHASE.NONE;

				// ゲーム描画
				InitializeScene();
				gameObject.GetComponent<CanvasGroup>().alpha = 1;
			}
			break;
		case E_PHASE.ACT_OUT:
			{
				// 終了
				updateActOut();
			}
			break;
		case E_PHASE.HIDE:
			{
				if (isPartsAnimComplete())
				{
					ePhase = E_PHASE.NONE;
					// The back flag is checked before the cancel flag. Inside Home, both lead to
					// TRANSFER_INPUT_ID.
					if (true == isBackButton) {
                        Home home = GetComponentInParent<Home>();
                        home.changePage(Home.E_PAGE.TRANSFER_INPUT_ID);
                    }
					else if (true == isOptionMenu) {
						// Home起動中
						if (SceneManager.GetActiveScene().name == "Home") {
							Home home = GetComponentInParent<Home>();
                            home.changePage(Home.E_PAGE.TRANSFER_INPUT_ID);
						}
						// Home外起動中
						else {
							// Outside Home there is no page switch: the parent object is
							// deactivated and this page object is destroyed.
							GameObject parentDialog = transform.parent.gameObject;
							parentDialog.SetActive(false);
							Destroy(gameObject);
						}
					}
				}
			}
			break;
		}
	}
    #endregion


    #region Public-Function

    /// <summary>
    /// 画面の初期化
    /// </summary>
	public void InitializeScene()
	{
		// 各値を初期化
		this.isBackButton  = false;

		AssetBundle uiParts                             = null;
		Sprite spr                                      = null;

		// The scene name decides the layout. Only in "Home" is the bundle fetched and the back
		// button hooked up.
		if (SceneManager.GetActiveScene().name == "Home") {
			GameObject navigationBar = this.gameObject.transform.FindChild("NavigationBar").gameObject;
			// Sprite
			uiParts = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
			spr = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));  
			// NULLでない場合(アセット登録されている)
			if (null != spr) {
				navigationBar.GetComponent<Image>().sprite = spr;
			}

			GameObject backBtn = navigationBar.transform.FindChild("BackButton").gameObject;
			// Sprite
			spr = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));  
			// NULLでない場合(アセット登録されている)
			if (null != spr) {
				backBtn.GetComponent<Image>().sprite = spr;
			}

			UnityEngine.Events.UnityAction action =
				() => {
					this.OnBackButtonClick();
					return;
				};
			backBtn.GetComponent<Button> ().onClick.AddListener(action);

		} else {
			// Outside Home the navigation bar is hidden, so its back button cannot be pressed and
			// only cancel leads out.
			GameObject navigationBar = this.gameObject.transform.FindChild("NavigationBar").gameObject;
			if (navigationBar != null) {
				navigationBar.SetActive(false);
			}

		}

		GameObject transferBox = this.gameObject.transform.FindChild("TransferBox").gameObject;
		// This uses the same scene check as above, so uiParts has already been fetched before
		// these sprites are loaded.
		if (SceneManager.GetActiveScene().name == "Home") {
			spr = null;
			spr = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Card_Detail_Background"));  
			transferBox.GetComponent<Image>().sprite = spr;

			spr = null;
			spr = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_No"));  
			transferBox.transform.FindChild("CancelBtn").gameObject.GetComponent<Image>().sprite  = spr;
			spr = null;
			spr = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_Yes"));  
			transferBox.transform.FindChild("SubmitBtn").gameObject.GetComponent<Image>().sprite  = spr;

		}
	}

    /// <summary>
    /// 戻るボタンが押されたときに呼ばれます.
    /// </summary>
    public void OnBackButtonClick()
    {
        this.isBackButton = true;
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty); 
        ePhase = E_PHASE.ACT_OUT;
    }
    /// <summary>
    /// 開始ボタン押下時処理
    /// </summary>
    public void OnClickStartButton()
    {
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
		// The request carries the transfer code and password from MC_GameMaster, the version from
		// MC_Config, and _onStartUserTransferAPI as its callback.
		StartUserTransferAPI startUserTransferAPI = new StartUserTransferAPI(
			Singleton<MC_GameMaster>.getInstance.sTransferCode,
			Singleton<MC_GameMaster>.getInstance.sTransferPassword,
			Singleton<MC_Config>.getInstance.sVersion,
			_onStartUserTransferAPI);
		// The same name both registers and sends the request, so the two strings must match.
		Singleton<MC_ApiMng>.getInstance.createApi("StartUserTransferAPI", startUserTransferAPI);
		Singleton<MC_ApiMng>.getInstance.request("StartUserTransferAPI");
    }
    /// <summary>
    /// キャンセルボタン押下時処理
    /// </summary>
    public void onClickCancelButton()
    {
        // Cancel sets isOptionMenu rather than isBackButton, so the HIDE phase takes the
        // scene-dependent path.
        this.isOptionMenu = true;
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_Cancel", string.Empty);
        ePhase = E_PHASE.ACT_OUT;
    }

    /// <summary>
    /// ウィンドウイベント：
    /// </summary>
	public void onWindowClick( GameObject go,  MC_WindowMng.E_BTN_TYPE eBtnType ){

		// Dispatches on the clicked window's GameObject name. Only "Win_TransferQuit" is handled,
		// and any other name does nothing.
		switch( go.name ){

            // 引き継ぎ開始完了
            case "Win_TransferQuit" :
                Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty); 
                // Clears the local identity before leaving by setting the user id to "0" and the
                // UUID to empty.
                Singleton<MC_Config>.getInstance.sUserId = "0";
                Singleton<MC_Config>.getInstance.sUuId = string.Empty;
                // 閉じる
                Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.TITLE);
                // Quits after requesting the title scene. Application.Quit has no effect in the
                // Unity editor.
                Application.Quit();

                break;

		}
	}
    #endregion

    #region Private-Function
    /// <summary>
    /// 引き継ぎ用アカウント取得API結果処理
    /// </summary>
    /// <param name="bConnect">接続成功フラグ</param>
    private void _onStartUserTransferAPI(bool bConnect)
    {
        // A failed connection returns without showing anything.
        if (false == bConnect)
        {
            return;
        }

        // Window表示
		Dictionary<string,string> keyValuePairs = new Dictionary<string,string>();
		// Builds the window contents from common text keys. The name "Win_TransferQuit" passed
		// below is the one that onWindowClick matches against.
		keyValuePairs.Add( MC_WindowMng.KEY_TITLE,     Singleton<MC_CommonText>.getInstance.Get(string.Empty) );
		keyValuePairs.Add( MC_WindowMng.KEY_MESSAGE,   Singleton<MC_CommonText>.getInstance.Get("Message_TransferExitConfirm") );
		keyValuePairs.Add( MC_WindowMng.KEY_C_BTN,     Singleton<MC_CommonText>.getInstance.Get("Close") );

        // 行き先
        Singleton<MC_WindowMng>.getInstance.addCommonPrefab(
            MC_WindowMng.E_ADD_MODE.CHANGE,
            "Win_TransferQuit", keyValuePairs,
            MC_WindowMng.E_BTN_TYPE.ONE,
            0.0f,
            null,
            null,
            onWindowClick );
    }
    #endregion
}
