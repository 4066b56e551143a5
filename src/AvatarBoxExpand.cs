/*
 * Runs the page that spends stones to raise the costume box capacity. Start registers and hides
 * the page's draw-style parts, hooks the footer and calls initLoad, which skins the message window
 * and navigation bar and shows the current COSTUME_MAX. OKButtonPressed checks the stone total and
 * either shows the failure dialog or sends ExpandCostumeBoxAPI. The API reply reloads U_STATUS,
 * maps the game master's error code to a dialog, and closing that dialog refreshes the text and
 * unlocks the OK button. Update drives the PageBase phase machine that plays the page out again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AvatarBoxExpand : PageBase
{
	private const int howMuchCostToExpand = 1;
	/// <summary>
	/// The literals passed to DisplayConfirmDialog match these values: failed 0, success 1,
	/// gotLimit 2, plzDoRetry 3, unknownErr 9.
	/// </summary>
	private const int success = 1;
	private const int failed = 0;
	private const int gotLimit = 2;
	private const int plzDoRetry = 3;
	private const int unknownErr = 9;
	private Home cHome;
	private Footer cFooter;
	/// <summary>
	/// Local U_STATUS rows, of which only index 0 is read; every reader needs at least one row to
	/// be loaded.
	/// </summary>
	private List<U_STATUS> _u_status;
	private int quantityOfStoneYouHave;
	/// <summary>
	/// Stays true from an OK tap until ReloadStatus runs after the result dialog closes, so
	/// repeated taps can't send a second expand request.
	/// </summary>
	public bool isButtonPressed;
	private bool isBackButton;
	private bool isDestroy;

	private void Start()
	{
		this.isDestroy = false;
		this.cHome = this.GetComponentInParent<Home>();
		this.cFooter = GameObject.Find("Footer").GetComponent<Footer>();
		// Plain assignment replaces any callback the footer already had. The delegate is never
		// removed, which is why OnEndTap checks isDestroy.
		this.cFooter.onEndTap = new Footer.OnEndTapCallback(this.OnEndTap);
		// For each object that actAllGameObject reaches under the object named keyName, those with
		// an MC_DrawStyle are registered as animated parts and start hidden.
		MC_Master.actAllGameObject(GameObject.Find(this.keyName), delegate(GameObject go)
		{
			if (!go.GetComponent<MC_DrawStyle>())
			{
				return;
			}
			this.addParts(go);
			go.SetActive(false);
		}
		, true);
		this.initLoad();
	}

	private void OnDestroy()
	{
		this.isDestroy = true;
	}

	private void initLoad()
	{
		AssetBundle assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
		// The message window sprites are set without a null check, unlike the navigation bar
		// sprites further down, which keep their current image if the bundle lacks them.
		Sprite sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_StripePanel_LL_Background"));
		this.gameObject.transform.FindChild("MessageWindow").GetComponent<Image>().sprite = sprite;
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_Yes"));
		this.gameObject.transform.FindChild("MessageWindow").transform.FindChild("ButtonOK").GetComponent<Image>().sprite = sprite;
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_No"));
		this.gameObject.transform.FindChild("MessageWindow").transform.FindChild("ButtonCancel").GetComponent<Image>().sprite = sprite;
		this._u_status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND);
		// Fills the prompt with the current capacity taken from the first U_STATUS row.
		this.gameObject.transform.FindChild("MessageWindow").transform.FindChild("DescriptionText").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("CostumeBoxExpand_messageBefore", new string[]
		{
			this._u_status[0].COSTUME_MAX.ToString()
		});
		this.gameObject.transform.FindChild("MessageWindow").transform.FindChild("ButtonOK").transform.FindChild("ButtonText").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("OK", new string[0]);
		this.gameObject.transform.FindChild("MessageWindow").transform.FindChild("ButtonCancel").transform.FindChild("ButtonText").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Cancel", new string[0]);
		// Resets the back-button latch; initLoad is the only place that clears it.
		this.isBackButton = false;
		GameObject gameObject = this.gameObject.transform.FindChild("NavigationBar").gameObject;
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
		if (sprite != null)
		{
			gameObject.GetComponent<Image>().sprite = sprite;
		}
		GameObject gameObject2 = gameObject.transform.FindChild("BackButton").gameObject;
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));
		if (sprite != null)
		{
			gameObject2.GetComponent<Image>().sprite = sprite;
		}
		GameObject gameObject3 = gameObject.transform.FindChild("OptionButton").gameObject;
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button"));
		if (sprite != null)
		{
			gameObject3.GetComponent<Image>().sprite = sprite;
		}
		gameObject.transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("CostumeBoxExpand_dialogTitle", new string[0]);
		this.isButtonPressed = false;
	}

	/// <summary>
	/// Footer callback that plays the page out, ignored once OnDestroy has run.
	/// </summary>
	private void OnEndTap(string menuname)
	{
		if (this.isDestroy)
		{
			return;
		}
		if (this.gameObject != null)
		{
			this.ePhase = PageBase.E_PHASE.ACT_OUT;
		}
	}

	private void ExpandAvatarBoxAPI()
	{
		// Sends 1, matching howMuchCostToExpand, along with the current capacity and the stone
		// total computed in OKButtonPressed. The API is created under a name and then requested by
		// that same name, so creation has to come first.
		ExpandCostumeBoxAPI api = new ExpandCostumeBoxAPI(1, this._u_status[0].COSTUME_MAX, this.quantityOfStoneYouHave, new MC_ApiBase.OnSuccess(this._onExpandAvatarBoxAPI));
		Singleton<MC_ApiMng>.getInstance.createApi("ExpandCostumeBoxAPI", api);
		Singleton<MC_ApiMng>.getInstance.request("ExpandCostumeBoxAPI");
	}

	private void _onExpandAvatarBoxAPI(bool bConnect)
	{
		// When the connection fails nothing happens here, so no dialog opens and isButtonPressed
		// keeps its value.
		if (!bConnect)
		{
			return;
		}
		this.cHome.UpdateUserStatus();
		this.expandAvatarBoxAPICallBack();
	}

	private void expandAvatarBoxAPICallBack()
	{
		this._u_status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND);
		// Error code mapping: 0 gives the success dialog (1), 104 the limit-full dialog (2), 110
		// the retry dialog (3), and any other value the system-error dialog (9).
		int nCostumeBoxErrCode = Singleton<MC_GameMaster>.getInstance.nCostumeBoxErrCode;
		if (nCostumeBoxErrCode != 0)
		{
			if (nCostumeBoxErrCode != 104)
			{
				if (nCostumeBoxErrCode != 110)
				{
					this.DisplayConfirmDialog(9, this._u_status);
				}
				else
				{
					this.DisplayConfirmDialog(3, this._u_status);
				}
			}
			else
			{
				this.DisplayConfirmDialog(2, this._u_status);
			}
		}
		else
		{
			this.DisplayConfirmDialog(1, this._u_status);
		}
	}

	private void ReloadStatus()
	{
		List<U_STATUS> list = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND);
		this.gameObject.transform.FindChild("MessageWindow").transform.FindChild("DescriptionText").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("CostumeBoxExpand_messageBefore", new string[]
		{
			list[0].COSTUME_MAX.ToString()
		});
		this.isButtonPressed = false;
	}

	public void CancelButtonPressed()
	{
		this.cHome.changePage(Home.E_PAGE.AVATAR_MENU);
		this.ePhase = PageBase.E_PHASE.ACT_OUT;
	}

	public void OKButtonPressed()
	{
		if (this.isButtonPressed)
		{
			return;
		}
		this.isButtonPressed = true;
		// Paid and free stones count together. For example 0 + 0 = 0 is below 1 and shows the
		// failure dialog, while 0 + 1 = 1 sends the request.
		this.quantityOfStoneYouHave = this._u_status[0].PURCHASE_STONE + this._u_status[0].FREE_STONE;
		if (1 > this.quantityOfStoneYouHave)
		{
			this.DisplayConfirmDialog(0, this._u_status);
		}
		else
		{
			this.ExpandAvatarBoxAPI();
		}
	}

	public void OnBackButtonClick()
	{
		// Latches the first back tap so that repeated taps don't request the page change again.
		if (this.isBackButton)
		{
			return;
		}
		this.isBackButton = true;
		this.cHome.changePage(Home.E_PAGE.AVATAR_MENU);
		this.ePhase = PageBase.E_PHASE.ACT_OUT;
	}

	/// <summary>
	/// Builds a one-button window with the dialog title and OK label. Any code outside 0, 1, 2, 3
	/// and 9 leaves the message null. The success and limit-full texts are given COSTUME_MAX from
	/// the list passed in.
	/// </summary>
	public void DisplayConfirmDialog(int SuccessOrFailure, List<U_STATUS> _u_status)
	{
		string message = null;
		switch (SuccessOrFailure)
		{
		case 0:
			message = Singleton<MC_CommonText>.getInstance.Get("CostumeBoxExpand_messageFailed", new string[0]);
			break;
		case 1:
			message = Singleton<MC_CommonText>.getInstance.Get("CostumeBoxExpand_messageSuccess", new string[]
			{
				_u_status[0].COSTUME_MAX.ToString()
			});
			break;
		case 2:
			message = Singleton<MC_CommonText>.getInstance.Get("CostumeBoxExpand_messageLimitFull", new string[]
			{
				_u_status[0].COSTUME_MAX.ToString()
			});
			break;
		case 3:
			message = Singleton<MC_CommonText>.getInstance.Get("Message_PlzDoRetry", new string[0]);
			break;
		case 9:
			message = Singleton<MC_CommonText>.getInstance.Get("Gacha_SystemErr", new string[0]);
			break;
		}
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get("CostumeBoxExpand_dialogTitle", new string[0]));
		dictionary.Add(MC_WindowMng.KEY_MESSAGE, message);
		dictionary.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK", new string[0]));
		// All four button callbacks route to onWindowClick, so any button on the window closes it
		// the same way.
		Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Avatar_Box_Expand", dictionary, MC_WindowMng.E_BTN_TYPE.ONE, 0f, new MC_WindowMng.OnButtonClick(this.onWindowClick), new MC_WindowMng.OnButtonClick(this.onWindowClick), new MC_WindowMng.OnButtonClick(this.onWindowClick), new MC_WindowMng.OnButtonClick(this.onWindowClick));
	}

	/// <summary>
	/// Looks up the local M_SYSTEM_LIMIT rows whose LIMIT_ID is 201 and returns the first. When
	/// none match it returns a newly constructed default instance rather than null.
	/// </summary>
	public M_SYSTEM_LIMIT getCostumeOwnLimit()
	{
		M_SYSTEM_LIMIT result = new M_SYSTEM_LIMIT();
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("LIMIT_ID", 201);
		List<M_SYSTEM_LIMIT> list = Singleton<MC_LocalData>.getInstance.loadData<M_SYSTEM_LIMIT>(dictionary, MC_LocalData.E_CONDITION.AND);
		if (list.Count > 0)
		{
			result = list[0];
		}
		return result;
	}

	private void Update()
	{
		switch (this.ePhase)
		{
		case PageBase.E_PHASE.ACT_IN:
			this.updateActIn();
			break;
		case PageBase.E_PHASE.DRAW:
			break;
		case PageBase.E_PHASE.ACT_OUT:
			this.updateActOut();
			break;
		case PageBase.E_PHASE.HIDE:
			// HIDE waits for the parts animation to finish before dropping to NONE. DRAW and
			// unknown phases do nothing each frame.
			if (this.isPartsAnimComplete())
			{
				this.ePhase = PageBase.E_PHASE.NONE;
			}
			break;
		default:
			return;
		}
	}

	public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
	{
		string name = go.name;
		// Only the expand-result window is handled: window 0 closes, the user status is refreshed,
		// and ReloadStatus shows the new capacity and unlocks OK.
		if (name == "Win_Avatar_Box_Expand")
		{
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			this.cHome.UpdateUserStatus();
			this.ReloadStatus();
		}
	}
}
