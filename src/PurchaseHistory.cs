/*
 * Shows the purchase history page. Start collects and hides the styled parts, and Update then
 * steps through the phase machine inherited from PageBase. When the phase reaches DRAW,
 * InitializeScene fills the page once: it applies title and panel sprites from the "uiparts"
 * bundle, hooks up the back button and writes the purchased and free stone counts from the stored
 * U_STATUS. The back button sets isBackButton and switches to ACT_OUT. Once the HIDE phase sees
 * that the part animations have finished, that flag sends the parent Home to MY_PAGE.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// 購入履歴画面
/// </summary>
public class PurchaseHistory : PageBase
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
        // Creates the inherited part list when it is still null, so that it exists before parts
        // are registered below.
        if (null == listUiParts) {
			listUiParts = new List<GameObject> ();
		}

		// Each GameObject handed to this callback that has an MC_DrawStyle is registered with
		// addParts and then deactivated. Objects without one are left untouched.
		MC_Master.actAllGameObject (gameObject, (go) => {
			if (!go.GetComponent<MC_DrawStyle> ()) {
				return;
			}
            addParts (go);
			go.SetActive (false);
		});

        // Start only enters ACT_IN, and Update drives the page from that phase.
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
				// Switching to NONE first makes this branch run once, so InitializeScene and the
				// alpha change happen a single time per entry into DRAW.
				ePhase = E_PHASE.NONE;

				// ゲーム描画
				InitializeScene();
				// The CanvasGroup is made opaque only after InitializeScene has filled in the
				// sprites and texts.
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
				// Polls every frame until the part animations report completion, then sets NONE to
				// stop further checks. Without the back flag the page simply stays idle here.
				if (isPartsAnimComplete())
				{
					ePhase = E_PHASE.NONE;
					if (true == isBackButton) {
						// Expects a Home component on an ancestor, which is told to switch to
						// MY_PAGE.
						Home home = GetComponentInParent<Home>();
						home.changePage(Home.E_PAGE.MY_PAGE);
					}
				}
			}
			break;
		}
	}
    #endregion


    #region Public-Function

    /// <summary>
    /// メッセージダイアログの表示
    /// </summary>
    private void showMessageDialog() {
        
            // 別ボタンを利用する為、親オブジェクトを取得
        GameObject baseContent = gameObject.transform.FindChild ("PurchaseHistoryBox").gameObject;
        // メッセージダイアログビューを取得

        AssetBundle uiParts = null;
        Sprite spr          = null;
        
        // Sprite
        uiParts = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
        // Loads "_UI_StripePanel_LL_Background.png" from the "uiparts" bundle and puts it on the
        // Image of PurchaseHistoryBox.
        spr = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_StripePanel_LL_Background"));  
        baseContent.GetComponent<Image>().sprite        = spr;

    }

    /// <summary>
    /// 戻るボタンが押されたときに呼ばれます.
    /// </summary>
    public void OnBackButtonClick()
    {
        // The flag is set before ACT_OUT so that the later HIDE phase knows this exit should go to
        // MY_PAGE.
        this.isBackButton = true;
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty); 
        ePhase = E_PHASE.ACT_OUT;
    }

	public void InitializeScene() {

		// 各値を初期化
		this.isBackButton               = false;

		AssetBundle uiParts             = null;
		Sprite spr						= null;

		GameObject navigationBar = this.gameObject.transform.FindChild("NavigationBar").gameObject;
		// Sprite
		uiParts = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
		// Sprite names are built as the name plus ".png", so "_UI_Title_Background" becomes
		// "_UI_Title_Background.png". A null result leaves the existing sprite in place.
		spr = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));  
		// NULLでない場合(アセット登録されている)
		if (null != spr) {
			navigationBar.GetComponent<Image>().sprite = spr;
		}

		GameObject backBtn = navigationBar.transform.FindChild("BackButton").gameObject;
		// Sprite
		uiParts = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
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
		// The lambda routes the click to OnBackButtonClick, the same handler the page exposes
		// publicly.
		backBtn.GetComponent<Button> ().onClick.AddListener(action);

        // メッセージダイアログの表示
        showMessageDialog ();

		// 残額等

        U_STATUS uStatus                        = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND)[0];

        // The three labels take their text from MC_CommonText. The stone counts come from the
        // first U_STATUS record loaded above and are passed as strings, so a PURCHASE_STONE of 120
        // is passed as "120".
        GameObject purchaseHistoryBox = this.gameObject.transform.FindChild("PurchaseHistoryBox").gameObject;

        // 購入履歴
        purchaseHistoryBox.transform.FindChild("PurchaseHistoryMessage").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("PurchaseHistory_MessageTitle");
        // 購入済みガチャ石
        purchaseHistoryBox.transform.FindChild("PurchasedStoneQuantity").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("PurchaseHistory_LabelPurchasedStoneQuantity",uStatus.PURCHASE_STONE.ToString());
        // 無償ガチャ石
        purchaseHistoryBox.transform.FindChild("FreeStoneQuantity").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("PurchaseHistory_LabelFreeStoneQuantity",uStatus.FREE_STONE.ToString());

	}

    #endregion


    #region Private-Function

	#endregion

}
