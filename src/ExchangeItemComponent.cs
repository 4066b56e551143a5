/*
 * Renders one exchange offer in a list and runs the exchange when the player confirms it. Awake
 * skins the row with sprites from the "uiparts" asset bundle and blanks its labels. Init then
 * fills the reward icon, name and quantity, up to three cost slots, the remaining time and the
 * remaining count, and builds the pay and give summaries. OnExchangeButtonClick opens a
 * confirmation window whose buttons come back to onWindowClick, which sends the exchange request.
 * _onExecExchangeAPI shows a result or error window that again routes through onWindowClick, where
 * success reloads the parent list. The button does nothing until Init has stored an exchange.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class ExchangeItemComponent : MonoBehaviour
{
    /// <summary>
    /// Base names of sprites in the UI bundle; Awake appends ".png" to each before loading.
    /// </summary>
    private struct ResourceName
    {
        public const string ExchangeItemBackground = "Card_Detail_Background";
        public const string PayItemBackground = "QuestClear_TextBackground_3";
        public const string ExchangeButton = "Sort_Button_OK";
        public const string LabelArea = "_Blank_Blue";
        public const string MaterialArea = "_Blank_White";
    }

    //===================================================================
    // Consts

    private const string UIAssetPath = "uiparts";
    //===================================================================
    // Properties

    private L_EXCHANGE lExchange;
    /// <summary>
    /// Summaries built by Init and inserted into the confirmation message: payItemMessage holds one
    /// "name countunit" entry per cost line, and giveItemMessage joins reward entries with commas.
    /// </summary>
    private string payItemMessage = string.Empty;
    private string giveItemMessage;

    /// <summary>
    /// The prefab of the confirm message dialog.
    /// </summary>
    public GameObject DialogContentPrefab;

    /// <summary>
    /// The format of quantity
    /// </summary>
    public string Quantity = "×{0}";

    //===================================================================
    // MonoBehaviour methods

    void Awake()
    {
        // The UI bundle comes from AssetBundleMng; each sprite below is assigned only if found, so
        // a missing asset leaves the prefab's own sprite in place.
        AssetBundle lAssetBundle = null;
        Sprite loadSprite = null;
        lAssetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);

        Image bgImage = this.gameObject.GetComponent<Image>();
        loadSprite = lAssetBundle.LoadAsset<Sprite>(ResourceName.ExchangeItemBackground + ".png");
        if (loadSprite != null)
        {
            bgImage.sprite = loadSprite;
        }

        // Placeholder text in the title, material, remaining count and remaining time labels is
        // cleared so nothing stale shows before Init fills them.
        this.gameObject.transform.FindChild("Title").gameObject.GetComponentInChildren<Text>().text = string.Empty;
        Image labelAreaImage = this.gameObject.transform.FindChild("Title").gameObject.GetComponent<Image>();
        loadSprite = lAssetBundle.LoadAsset<Sprite>(ResourceName.LabelArea + ".png");
        if (loadSprite != null)
        {
            labelAreaImage.sprite = loadSprite;
        }

        GameObject payItemObject = this.gameObject.transform.FindChild("PayItem").gameObject;
        Image payItemImage = payItemObject.GetComponent<Image>();
        loadSprite = lAssetBundle.LoadAsset<Sprite>(ResourceName.PayItemBackground + ".png");
        if (loadSprite != null)
        {
            payItemImage.sprite = loadSprite;
        }

        // Only the pay area's caption and the button caption get localized text here; the other
        // labels wait for Init.
        Text payItemText = payItemObject.GetComponentInChildren<Text>();
        payItemText.text = Singleton<MC_CommonText>.getInstance.Get("ExchangeMaterialText");

        GameObject receEoButton = this.gameObject.transform.FindChild("ReceiveBtn").gameObject;
        Image receBtnImage = receEoButton.GetComponent<Image>();
        loadSprite = lAssetBundle.LoadAsset<Sprite>(ResourceName.ExchangeButton + ".png");
        if (loadSprite != null)
        {
            receBtnImage.sprite = loadSprite;
        }

        Text receBtnText = receEoButton.GetComponentInChildren<Text>();
        receBtnText.text = Singleton<MC_CommonText>.getInstance.Get("ExchangeButtonText");

        // All three material slots share the white area sprite.
        this.gameObject.transform.FindChild("Material1").gameObject.GetComponentInChildren<Text>().text = string.Empty;
        Image meterial1LabelImage = this.gameObject.transform.FindChild("Material1").gameObject.GetComponent<Image>();
        loadSprite = lAssetBundle.LoadAsset<Sprite>(ResourceName.MaterialArea + ".png");
        if (loadSprite != null)
        {
            meterial1LabelImage.sprite = loadSprite;
        }

        this.gameObject.transform.FindChild("Material2").gameObject.GetComponentInChildren<Text>().text = string.Empty;
        Image material2LabelImage = this.gameObject.transform.FindChild("Material2").gameObject.GetComponent<Image>();
        loadSprite = lAssetBundle.LoadAsset<Sprite>(ResourceName.MaterialArea + ".png");
        if (loadSprite != null)
        {
            material2LabelImage.sprite = loadSprite;
        }

        this.gameObject.transform.FindChild("Material3").GetComponentInChildren<Text>().text = string.Empty;
        Image material3LabelImage = this.gameObject.transform.FindChild("Material3").gameObject.GetComponent<Image>();
        loadSprite = lAssetBundle.LoadAsset<Sprite>(ResourceName.MaterialArea + ".png");
        if (loadSprite != null)
        {
            material3LabelImage.sprite = loadSprite;
        }

        // RemainCount and RemainTime each hold a child named "Text"; setRemainText writes to the
        // same objects later.
        this.gameObject.transform.FindChild("RemainCount").transform.FindChild("Text").gameObject.GetComponent<Text>().text = string.Empty;
        this.gameObject.transform.FindChild("RemainTime").transform.FindChild("Text").gameObject.GetComponent<Text>().text = string.Empty;
    }

    void Start()
    {

    }

    void OnDestroy()
    {
    }

    void Update()
    {
    }

    //===================================================================
    // Public and Private methods.

    private void setRemainText(string remainTimeText, string remainCount)
    {
        // A null or empty value blanks the label instead of formatting the localized template, so
        // a missing end time or count leaves no stray wording.
        Text text = this.gameObject.transform.FindChild("RemainTime").transform.FindChild("Text").gameObject.GetComponent<Text>();
        if (string.IsNullOrEmpty(remainTimeText))
        {
            text.text = string.Empty;
        }
        else
        {
            text.text = Singleton<MC_CommonText>.getInstance.Get("ExchangeRemainTimeText", remainTimeText);
        }

        text = this.gameObject.transform.FindChild("RemainCount").transform.FindChild("Text").gameObject.GetComponent<Text>();
        if (string.IsNullOrEmpty(remainCount))
        {
            text.text = string.Empty;
        }
        else
        {
            // Init passes null for counts of zero or less, which lands in the blank branch above.
            text.text = Singleton<MC_CommonText>.getInstance.Get("LeftCount", remainCount);
        }
    }

    /// <summary>
    /// Initialize ExchangeItem with server api exchangelist response result.
    /// </summary>
    /// <param name="exchange"></param>
    /// <param name="exchangeItem"></param>
    public void Init(L_EXCHANGE exchange, L_EXCHANGE_ITEM[] exchangeItem)
    {
        // With either argument null nothing is drawn and lExchange keeps its previous value, so a
        // row that was never initialized ignores the exchange button.
        if(exchange != null && exchangeItem != null)
        {
            // Stored for the click handler, which sends its EXCHANGE_ID to the server.
            this.lExchange = exchange; // keep

            Image iconImage = this.gameObject.transform.FindChild("ItemImg").gameObject.GetComponent<Image>();
            Text iconText = this.gameObject.transform.FindChild("Title").transform.FindChild("Text").gameObject.GetComponentInChildren<Text>();
            Text quanlityText = this.gameObject.transform.FindChild("Quantity").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>();

            // Both summaries are reset so that calling Init again on the same row rebuilds them
            // instead of appending to them.
            this.giveItemMessage = string.Empty;
            this.payItemMessage = string.Empty;

            // Cost slots are blanked first because only as many slots as there are Pay items get
            // new text below.
            for (int i = 1; i <= 3; i++)
            {
                this.gameObject.transform.FindChild("Material" + i).GetComponentInChildren<Text>().text = string.Empty;
            }

            // Counts the Pay items seen so far and picks the next "MaterialN" slot, so costs fill
            // Material1, Material2 and Material3 in array order.
            int payTypeCount = 0;
            for (int i = 0; i < exchangeItem.Length; i++)
            {
                // The item type field is cast to ExchangeItemType; values matching neither Give
                // nor Pay are skipped.
                switch((ExchangeItemType)exchangeItem[i].EXCHANGE_ITEM_TYPE)
                {
                    case ExchangeItemType.Give:
                        // The icon is loaded only when both asset path and name are present; the
                        // name and quantity labels are filled either way.
                        if (!string.IsNullOrEmpty(exchangeItem[i].ASSET_PATH) && !string.IsNullOrEmpty(exchangeItem[i].ASSET_NAME)){
                            // Cards and other items load their images from different sources.
                            if (exchangeItem[i].EXCHANGE_ITEM_TYPE == 201)
                            {
                                iconImage.gameObject.AddComponent<MC_Card>();
                                // For this type the asset name is parsed as an integer card id;
                                // int.Parse throws FormatException on non-numeric text.
                                iconImage.gameObject.GetComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_S, int.Parse(exchangeItem[i].ASSET_NAME));
                            }
                            else
                            {
                                iconImage.gameObject.AddComponent<MC_ImageLoader>();
                                // Other rewards load from an asset bundle whose path is lowercased
                                // first.
                                iconImage.gameObject.GetComponent<MC_ImageLoader>().setup_assetBundle(
                                    0,
                                    exchangeItem[i].ASSET_PATH.ToLower(),
                                    exchangeItem[i].ASSET_NAME);
                            }
                        }

                        // Each Give item overwrites the quantity and title labels, so with several
                        // rewards the row shows the last one, while the message below lists them
                        // all.
                        quanlityText.text = string.Format(Quantity, exchangeItem[i].ITEM_COUNT);
                        iconText.text = exchangeItem[i].ITEM_NAME;
                        // A comma is added only once the message already has text, so two rewards
                        // give "A 1x,B 2y".
                        this.giveItemMessage += !string.IsNullOrEmpty(this.giveItemMessage) ? "," : string.Empty;
                        this.giveItemMessage += string.Format("{0} {1}{2}",
                            exchangeItem[i].ITEM_NAME,
                            exchangeItem[i].ITEM_COUNT,
                            exchangeItem[i].ITEM_UNIT);
                        break;
                    case ExchangeItemType.Pay:
                        payTypeCount++;
                        this.gameObject.transform.FindChild("Material" + payTypeCount).gameObject.SetActive(true);
                        Text payText = this.gameObject.transform.FindChild("Material" + payTypeCount).GetComponentInChildren<Text>();
                        payText.text = string.Format("{0} {1}{2}",
                            exchangeItem[i].ITEM_NAME,
                            exchangeItem[i].ITEM_COUNT,
                            exchangeItem[i].ITEM_UNIT);

                        // The first two cost lines end with a newline and the third does not:
                        // three costs give "A 1x\nB 2y\nC 3z", while one or two costs leave a
                        // trailing newline.
                        if (payTypeCount < 3)
                        {
                            this.payItemMessage = this.payItemMessage + payText.text + "\n";
                        }
                        else
                        {
                            this.payItemMessage += payText.text;
                        }
                        break;
                }
            }

            string remainTimeText = null;
            string remainCountText = null;

            string endDateTimeText = string.Empty;

            // The end text is composed from the date and time fields: a date alone stays a date, a
            // time alone is prefixed with today's date as yyyy-MM-dd, and both become "date time".
            if (!string.IsNullOrEmpty(exchange.END_DATE))
            {
                endDateTimeText = exchange.END_DATE;
            }
            if (!string.IsNullOrEmpty(exchange.END_TIME))
            {
                if(string.IsNullOrEmpty(endDateTimeText))
                {
                    endDateTimeText = DateTime.Now.ToString("yyyy-MM-dd");
                }

                endDateTimeText = endDateTimeText + " " + exchange.END_TIME;
            }

            DateTime endTime;
            // If nothing was composed or DateTime.TryParse fails, remainTimeText stays null and
            // the time label is blanked.
            if (!string.IsNullOrEmpty(endDateTimeText) && DateTime.TryParse(endDateTimeText, out endTime))
            {
                // Picks the largest whole unit left: 2 days 5 hours gives LeftDay with 2, 3 hours
                // 20 minutes gives LeftHour with 3, and 45 minutes gives LeftMinute with 45; under
                // a minute, or an end already passed, falls to EndExchange.
                TimeSpan ts = endTime - DateTime.Now;
                if (ts.Days > 0)
                {
                    remainTimeText = Singleton<MC_CommonText>.getInstance.Get("LeftDay", ts.Days.ToString());
                }
                else if (ts.Hours > 0 && ts.Hours < 24)
                {
                    remainTimeText = Singleton<MC_CommonText>.getInstance.Get("LeftHour", ts.Hours.ToString());
                }
                else if (ts.Minutes > 0 && ts.Minutes <= 59)
                {
                    remainTimeText = Singleton<MC_CommonText>.getInstance.Get("LeftMinute", ts.Minutes.ToString());
                }
                else
                {
                    remainTimeText = Singleton<MC_CommonText>.getInstance.Get("EndExchange");
                }
            }

            // A count of zero or less leaves the count label empty rather than showing zero.
            if (exchange.EXCHANGE_COUNT > 0)
            {
                remainCountText = exchange.EXCHANGE_COUNT.ToString();
            }
            else
            {
                remainCountText = null;
            }

            setRemainText(remainTimeText, remainCountText);
        }
    }

    public void OnExchangeButtonClick()
    {
        // Clicks before a successful Init do nothing.
        if (this.lExchange != null)
        {
            Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);

            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get("ConfirmExchange_DialogTitle"));
            // The message template receives the cost summary first and the reward summary second.
            args.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Message_ConfirmExchange", this.payItemMessage, this.giveItemMessage));
            args.Add(MC_WindowMng.KEY_L_BTN, Singleton<MC_CommonText>.getInstance.Get("ConfirmExchange_NoButtonText"));
            args.Add(MC_WindowMng.KEY_R_BTN, Singleton<MC_CommonText>.getInstance.Get("ConfirmExchange_YesButtonText"));
            // The window is named "Win_ExchangeConfirm", the name onWindowClick switches on; both
            // registered callbacks are the same handler, which tells the buttons apart by
            // eBtnType.
            Singleton<MC_WindowMng>.getInstance.addCommonPrefab(
                MC_WindowMng.E_ADD_MODE.CHANGE,
                "Win_ExchangeConfirm",
                args,
                MC_WindowMng.E_BTN_TYPE.TWO,
                0.00F,
                new MC_WindowMng.OnButtonClick(this.onWindowClick),
                new MC_WindowMng.OnButtonClick(this.onWindowClick),
                null,
                null);
        }

    }

    /// <summary>
    /// Alert window button click.
    /// 1) Confirm
    ///     - OK: execute the exchange.
    ///     - Cancel: close the window.
    /// 2) Success
    ///     - Close the window and reload the exchange list.
    /// 3) Error.
    ///     - Close Window.
    /// </summary>
    /// <param name="go"></param>
    /// <param name="eBtnType"></param>
    public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        // Dispatches on the window object's name, which matches the prefab names this class passes
        // to addCommonPrefab; other names do nothing.
        switch (go.name)
        {
            // Confirm
            case "Win_ExchangeConfirm":
                // Button type ONE runs the exchange; any other type just closes the window with
                // the cancel sound.
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
                {
                    Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
                    // The confirm window is closed before the request is sent, and the reply
                    // arrives in _onExecExchangeAPI.
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                    ExecExchangeAPI api = new ExecExchangeAPI(lExchange.EXCHANGE_ID, new MC_ApiBase.OnSuccess(_onExecExchangeAPI));
                    Singleton<MC_ApiMng>.getInstance.createApi("ExecExchangeAPI", api);
                    Singleton<MC_ApiMng>.getInstance.request("ExecExchangeAPI");
                }
                else
                {
                    Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_Cancel", string.Empty);
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                }
                break;

            // Exec Exchange
            case "Win_ExchangeSuccess":
                {
                    Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                    // Reload is found three parents up, so this row must sit at exactly that depth
                    // under the object carrying Exchange.
                    this.gameObject.transform.parent.parent.parent.gameObject.GetComponent<Exchange>().reload();
                    break;
                }
            case "Win_Error":
                {
                    Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                    break;
                }
        }
    }
    #region "Api Method"

    private void _onExecExchangeAPI(bool bConnect)
    {
        // On a failed connection no window opens here; the confirmation was already closed before
        // the request.
        if (!bConnect)
        {
            return;
        }

        // The outcome is read from MC_GameMaster fields rather than from the callback argument; a
        // nonzero error code shows the stored error message.
        if (Singleton<MC_GameMaster>.getInstance.nExchangeErrCode != 0)
        {
            // Error
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get("ExchangeResult_DialogTitle"));
            args.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_GameMaster>.getInstance.sExchangeErrMsg);
            args.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK"));
            // Only the center-button callback is set, matching the single-button window, and the
            // name "Win_Error" leads onWindowClick to just close it.
            Singleton<MC_WindowMng>.getInstance.addCommonPrefab(
                MC_WindowMng.E_ADD_MODE.CHANGE,
                "Win_Error",
                args,
                MC_WindowMng.E_BTN_TYPE.ONE,
                0.00F,
                null,
                null,
                new MC_WindowMng.OnButtonClick(this.onWindowClick),
                null);
        }
        else
        {
            string resultMessage = string.Empty;

            // Success
            if(Singleton<MC_GameMaster>.getInstance.nExchangeIsGivePresent == 1)
            {
                resultMessage = Singleton<MC_CommonText>.getInstance.Get("Message_ExchangeResult_LimitOver");
            }
            else
            {
                resultMessage = Singleton<MC_CommonText>.getInstance.Get("Message_ExchangeResult");
            }

            // User status on Home is refreshed before the result window opens.
            Home home = GetComponentInParent<Home>();
            home.UpdateUserStatus();

            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get("ConfirmExchange_DialogTitle"));
            args.Add(MC_WindowMng.KEY_MESSAGE,resultMessage);
            args.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK"));
            // Named "Win_ExchangeSuccess" so that closing it through onWindowClick also reloads
            // the exchange list.
            Singleton<MC_WindowMng>.getInstance.addCommonPrefab(
                MC_WindowMng.E_ADD_MODE.CHANGE,
                "Win_ExchangeSuccess",
                args,
                MC_WindowMng.E_BTN_TYPE.ONE,
                0.00F,
                null,
                null,
                new MC_WindowMng.OnButtonClick(this.onWindowClick),
                null);
        }
    }
    #endregion
}
