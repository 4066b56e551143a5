/*
 * Receives Unity IAP callbacks and forwards them to a shop component on a scene object found by
 * name. InitializeIAP configures the store with the Google Play public key and every locally saved
 * product as consumable, then hands this listener to UnityPurchasing; OnInitialized stores the
 * controller, which BuyProductID and ConfirmPendingPurchase require. On initialization it also
 * reads receipts and locally saved unfinished payments, passing the first saved payment to the
 * shop for restoring when the shop object exists.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.Purchasing;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class UnityIAPStoreListener : IStoreListener {
    // Unity Purchasingのコントローラ
    private IStoreController m_Controller;
    // Apple固有の拡張機能へのアクセス
    private IAppleExtensions m_AppleExtensions;

    private int m_SelectedItemIndex = -1;

	// Use this for initialization
	public UnityIAPStoreListener() {
    }

    //
    // InApp初期化：
    // UnityPurchasingは、OnInitialized: 成功、OnInitializeFailed: 失敗
    //
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		
		// From here on GetInitialized returns true.
		m_Controller = controller;

        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

        foreach (var item in controller.products.all) 
        {
            if (item.availableToPurchase) {
            }

            // 未処理のレシートを確認
            // 購入した商品を再度購入させない為に、自前でレシート復元 
            if (item.hasReceipt && GameObject.Find("MikucoinShop") != null) {
                // The receipt is nested JSON: its Payload string holds json and signature fields,
                // and json holds orderId, or purchaseToken when orderId is absent. A missing key
                // or wrong type throws and is caught, so that product is skipped.
                try {
                    string signeddata = string.Empty;
                    Dictionary<string, object> temp = (Dictionary<string, object>)MiniJSON.Json.Deserialize(item.receipt);
                    // Androidの署名付きデータを取得する
                    Dictionary<string, object> temp2 = (Dictionary<string, object>)MiniJSON.Json.Deserialize((string)temp["Payload"]);
                    string receipt_id = string.Empty;
                    Dictionary<string, object> temp3 = (Dictionary<string, object>)MiniJSON.Json.Deserialize((string)temp2["json"]);
                    if (temp3.ContainsKey("orderId")) {
                        receipt_id = (string)temp3["orderId"];
                    } else {
                        receipt_id = (string)temp3["purchaseToken"];
                    }
                    L_PAYMENT data = new L_PAYMENT();
                    data.PRODUCT_ID = item.definition.id;
                    data.RECEIPT_ID = receipt_id;
                    data.ANDROID_SIGNED_DATA = (string)temp2["json"];
                    data.ANDROID_SIGNATURE = (string)temp2["signature"];
                } catch (System.Exception) {
                }
            }
        }

        // 未処理のレシート
        List<L_PAYMENT> payment_list = MC_LocalData.getInstance.loadData<L_PAYMENT>(null);
        // Only the first saved payment is passed; an empty or null list, or no shop object, does
        // nothing.
        if (payment_list != null && payment_list.Count > 0 && GameObject.Find("MikucoinShop") != null) {
            // 処理
            GameObject.Find("MikucoinShop").GetComponent<MikucoinShop>().requestRestore(null, payment_list[0]);
        }
	}

    //
    // InApp購入処理
    //
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        if (GameObject.Find("MikucoinShop") != null) {
            // 処理
            GameObject.Find("MikucoinShop").GetComponent<MikucoinShop>().purchaseSucceeded(e, e.purchasedProduct.definition.id, e.purchasedProduct.receipt);
        }

        // Complete is returned in every case, so the store does not wait for a later
        // ConfirmPendingPurchase for this purchase.
        var val2 = PurchaseProcessingResult.Complete;
        return val2;
    }

    // 課金に失敗した際のイベント
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        if (GameObject.Find("MikucoinShop")) {
            // A user cancellation is reported with code -1005; every other reason with 0.
            if (r == PurchaseFailureReason.UserCancelled) {
                GameObject.Find("MikucoinShop").GetComponent<MikucoinShop>().purchaseFailed(-1005);
            } else {
                GameObject.Find("MikucoinShop").GetComponent<MikucoinShop>().purchaseFailed(0);
            }
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                break;
            case InitializationFailureReason.NoProductsAvailable:
                break;
        }
    }

    // InApp初期化
    public void InitializeIAP()
    {
        // Returns early once a controller has been stored; calls made before OnInitialized arrives
        // start initialization again.
        if (GetInitialized())
        {
            return;
        }

        var module = StandardPurchasingModule.Instance();

        // Uses the real store rather than Unity's mock billing.
        module.useMockBillingSystem = false;
		
        var builder = ConfigurationBuilder.Instance(module);
		
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(Singleton<MC_Config>.getInstance.sLicenseKey);
		
        // Each saved payment item becomes a consumable product; a null list registers none.
        List<L_PAYMENT_ITEM> list = Singleton<MC_LocalData>.getInstance.loadData<L_PAYMENT_ITEM>(null);
        if (list != null) {
            for (int i = 0; i < list.Count; i++) {
                builder.AddProduct(list[i].PRODUCT_ID, ProductType.Consumable);
            }
        }
		
        UnityPurchasing.Initialize(this, builder);
    }

    private void OnTransactionsRestored(bool success)
    {
    }

    // 課金買い物かごに入った
    private void OnDeferred(Product item) 
    {
    }

    public void BuyProductID(string productId)
    {
        // Needs OnInitialized to have run, since m_Controller is used unchecked; unknown or
        // unavailable product ids start nothing.
        Product product = m_Controller.products.WithID(productId);
        if (product != null && product.availableToPurchase) {
            m_Controller.InitiatePurchase(product);
        }
    }

    public bool GetInitialized()
    {
        bool m_StoreControllerInitialized = false;
        if (m_Controller == null)
        {
            m_StoreControllerInitialized = false;
        }
        else
        {
            m_StoreControllerInitialized = true;
        }
        return m_StoreControllerInitialized;
    }

    public bool ConfirmPendingPurchase(Product product)
    {
        // Returns false without touching the store until initialization succeeds.
        if (GetInitialized() == false)
        {
            return false;
        }

        m_Controller.ConfirmPendingPurchase(product);

        return true;
    }
}
