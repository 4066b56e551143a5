/*
 * Shows rewards as rows in a scroll view dialog. Awake caches child objects found by fixed names
 * under Background/Content and sets the background and OK button sprites from the uiparts bundle;
 * it must run before any setter or InitView. Each InitView overload clones the template row once
 * per reward and fills its icon, name, count and unit suffix. It then destroys the template and
 * starts WaitResetPosition to move the scrollbar after layout. CloseDialog destroys the dialog
 * and, when the bonus overload filled it, also clears MC_GameMaster's sBonus.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;


public class RewardDialog : MonoBehaviour {

	/// <summary>
	/// アイテムＩＤ
	/// </summary>
	public enum ItemId
	{
		/// <summary>
		/// 無料ストーン
		/// </summary>
		freeStone=1,
		/// <summary>
		/// 有料ストーン
		/// </summary>
		purchaseStone=2,
		/// <summary>
		/// Ｇｐ
		/// </summary>
		goldPoint=101,
		/// <summary>
		/// よろこび
		/// </summary>
		yellPoint=102,
		/// <summary>
		/// カード
		/// </summary>
		card=201,
		/// <summary>
		/// コスチューム
		/// </summary>
		costume=202,
		/// <summary>
		/// ランクアップ用素材
		/// </summary>
		rankUpMaterial=203,
	}

	/// <summary>
	/// アイテムタイプ
	/// </summary>
	public enum ItemType
	{
		/// <summary>
		/// 無料ストーン
		/// </summary>
		freeStone=1,
		/// <summary>
		/// Ｇｐ
		/// </summary>
		goldPoint=101,
		/// <summary>
		/// よろこび
		/// </summary>
		yellPoint=102,
		/// <summary>
		/// カード
		/// </summary>
		card=201,
		/// <summary>
		/// コスチューム
		/// </summary>
		costume=202,
		/// <summary>
		/// ランクアップ用素材
		/// </summary>
		rankUpMaterial=203,
	}

	#region member

	/// <summary>
	/// Child names searched with FindChild; renaming a child in the prefab makes the lookups in
	/// Awake or InitView throw.
	/// </summary>
	private const string Path_Background = "Background";
	private const string Path_Title = "Title";
	private const string Path_SubTitle = "SubTitle";
	private const string Path_OKButton = "OKButton";
	private const string Path_Label = "Text";

	private const string Path_ScrollViewArea = "ScrollViewArea";
	private const string Path_ItemListTable = "ItemListTable";
	private const string Path_0_ItemObj_Base = "0_ItemObj_Base";
	private const string Path_ScrollBar_Vertical = "Scrollbar";

	private const string Path_ItemSprite = "ItemSprite";

	private const string Path_ItemName = "ItemName";
	private const string Path_DotLabel = "DotLabel";
	private const string Path_ItemCountLabel = "ItemCountLabel";
	private const string Path_CounterSuffixLabel = "CounterSuffixLabel";


	/// <summary>
	/// Layer number given to the scroll view in WaitResetPosition.
	/// </summary>
	private const int Layer_ForeGround = 12;

	/// <summary>
	/// Set only by the L_BONUS_REWARD InitView, and read by CloseDialog to decide whether to clear
	/// sBonus.
	/// </summary>
	bool mikucoin = false;

	private GameObject backgroundObj = null;
	private GameObject titleLabelObj = null;
	private GameObject subTitleLabelObj = null;
	public GameObject okButtonObj { get; set; }

	private GameObject scrollViewObj = null;
	private GameObject itemListTableObj = null;
	private GameObject itemBaseObj = null;
	private GameObject scrollBarObj = null;


	#endregion

	#region init function

	public void Awake()
	{
        //ダイアログバックグラウンドのイメージをセット
		mikucoin =false;
        AssetBundle ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
		Sprite sp = null;

        // The chained lookups assume the Background/Content hierarchy; a missing link throws and
        // leaves the remaining fields unset.
        var contentObj = this.gameObject.transform.FindChild(Path_Background).transform.FindChild("Content").gameObject;

        backgroundObj = gameObject.transform.FindChild(Path_Background).gameObject;
		titleLabelObj = contentObj.transform.FindChild(Path_Title).gameObject;
		subTitleLabelObj = contentObj.transform.FindChild(Path_SubTitle).gameObject;
		okButtonObj = contentObj.transform.FindChild(Path_OKButton).gameObject;

		scrollViewObj = contentObj.transform.FindChild(Path_ScrollViewArea).gameObject;
		itemListTableObj = scrollViewObj.transform.FindChild(Path_ItemListTable).gameObject;
		itemBaseObj = itemListTableObj.transform.FindChild(Path_0_ItemObj_Base).gameObject;
		scrollBarObj = scrollViewObj.transform.FindChild(Path_ScrollBar_Vertical).gameObject;

        UnityEngine.UI.Image image = backgroundObj.GetComponent<UnityEngine.UI.Image>();
		if(image!=null){
			// Sprites in the bundle are looked up with a .png suffix, the same naming InitView
			// uses for reward icons.
			sp = ab.LoadAsset<Sprite>(string.Format("{0}.png","_UI_Dialog_L_Background"));
            image.sprite = sp;
		}
       
        UnityEngine.UI.Image image2 = okButtonObj.GetComponent<UnityEngine.UI.Image>();
		if(image2!=null){
			sp = ab.LoadAsset<Sprite>(string.Format("{0}.png","_UI_Dialog_Button_OK"));
			image2.sprite = sp;
		}
	}

	/// <summary>
	/// タイトルラベルにテキスト設定
	/// </summary>
	public void SetTitleLabel(string text)
	{
		// Uses the object cached in Awake, so it works only after Awake has run.
		var target = titleLabelObj;
        UnityEngine.UI.Text label = target.GetComponent<UnityEngine.UI.Text>();

		if(label!=null){
			label.text = text;
		}
	}


	/// <summary>
	/// OKボタンにテキスト設定
	/// </summary>
	public void SetOkButtonLabel(string text)
	{
		var target = okButtonObj.transform.FindChild(Path_Label).gameObject;
        UnityEngine.UI.Text label = target.GetComponent<UnityEngine.UI.Text>();

		if(label!=null){
			label.text = text;
		}
	}

	/// <summary>
	/// サブタイトルラベルを設定
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetSubTitleLabel(string text)
	{
		var target = subTitleLabelObj;
        UnityEngine.UI.Text label = target.GetComponent<UnityEngine.UI.Text>();

		if(label!=null){
			label.text = text;
		}
	}
    
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="lRewardList">L reward list.</param>
	public void InitView(List<L_REWARD> lRewardList)
	{
		AssetBundle ab = null;
		Sprite sp = null;
		// A null or empty list returns before anything changes: the template row stays and the
		// scrollbar is not reset.
		if (  lRewardList == null || lRewardList.Count == 0)
		{
			return;
		}

        // The title is cleared here, so a title must be set after InitView to stay visible.
        this.SetTitleLabel (string.Empty);
        this.SetOkButtonLabel(Singleton<MC_CommonText>.getInstance.Get("OkButtonText"));

		for (int i = 0; i < lRewardList.Count; i++)
		{
			var reward = lRewardList[i];
			var itemObj = GameObject.Instantiate(itemBaseObj);

			itemObj.transform.SetParent(itemListTableObj.transform);
			// SetParent keeps world scale by default and adjusts the local scale, so it is reset
			// to one to match the table.
			itemObj.transform.localScale = Vector3.one;
			itemObj.SetActive(true);
			// The zero-padded index keeps hierarchy names in list order; for example, i = 7 gives
			// 0007_ItemObj.
			itemObj.name = i.ToString("D4") + "_ItemObj";

			var spriteObj = itemObj.transform.FindChild(Path_ItemSprite).gameObject;
            UnityEngine.UI.Image sprite = itemObj.transform.FindChild(Path_ItemSprite).GetComponent<UnityEngine.UI.Image>();
            UnityEngine.UI.Text itemNameLabel = itemObj.transform.FindChild(Path_ItemName).GetComponent<UnityEngine.UI.Text>();
            UnityEngine.UI.Text dotLabel = itemObj.transform.FindChild(Path_DotLabel).GetComponent<UnityEngine.UI.Text>();
            UnityEngine.UI.Text itemCountLabel = itemObj.transform.FindChild(Path_ItemCountLabel).GetComponent<UnityEngine.UI.Text>();
            UnityEngine.UI.Text counterSuffixLabel = itemObj.transform.FindChild(Path_CounterSuffixLabel).GetComponent<UnityEngine.UI.Text>();

			if (sprite != null)
			{
				// Cards and costumes hand the icon to the MC_Card and MC_AvatarIcon components.
				// Every other type loads ASSET_NAME.png from the bundle named by ASSET_PATH, which
				// is lowercased because Unity stores bundle names in lowercase.
				if (reward.ITEM_TYPE_ID == (int)ItemType.card)
				{
					//カードアイテム
                    spriteObj.GetComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_S, reward.ITEM_ID);
				}
				else if (reward.ITEM_TYPE_ID == (int)ItemType.costume)
				{
					//コスチュームの場合
                    spriteObj.GetComponent<MC_AvatarIcon>().setup(reward.ASSET_NAME, reward.ASSET_PATH.ToLower(), SceneNames.Gacha);
				}
                else
                {
                    ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(reward.ASSET_PATH.ToLower());
                    sp = ab.LoadAsset<Sprite>(string.Format("{0}.png",reward.ASSET_NAME));
                    sprite.sprite = sp;
                }
			}

			if (itemNameLabel != null)
			{
				itemNameLabel.text = reward.ITEM_NAME;
			}

			if (dotLabel != null)
			{
				dotLabel.text = "・・・";
			}

			if (itemCountLabel != null)
			{
				itemCountLabel.text = reward.ITEM_COUNT.ToString();
			}

			if (counterSuffixLabel != null)
			{
				// freeStone and card use Unit_Per, goldPoint uses Unit_Gp, yellPoint uses
				// Unit_Expense, and costume and rankUpMaterial use Unit_Piece. Any other type,
				// such as 2, which ItemId has but ItemType lacks, gets no suffix.
				switch (reward.ITEM_TYPE_ID)
				{
					case (int)ItemType.freeStone:
                        counterSuffixLabel.text = Singleton<MC_CommonText>.getInstance.Get("Unit_Per");
						break;
					case (int)ItemType.goldPoint:
                        counterSuffixLabel.text = Singleton<MC_CommonText>.getInstance.Get("Unit_Gp");
						break;
					case (int)ItemType.yellPoint:
                        counterSuffixLabel.text = Singleton<MC_CommonText>.getInstance.Get("Unit_Expense");
						break;
					case (int)ItemType.card:
                        counterSuffixLabel.text = Singleton<MC_CommonText>.getInstance.Get("Unit_Per");
						break;
					case (int)ItemType.costume:
                        counterSuffixLabel.text = Singleton<MC_CommonText>.getInstance.Get("Unit_Piece");
						break;
					case (int)ItemType.rankUpMaterial:
                        counterSuffixLabel.text = Singleton<MC_CommonText>.getInstance.Get("Unit_Piece");
						break;
					default:
						counterSuffixLabel.text = "";
						break;
				}
			}
		}

		// Destroy takes effect later in the frame, so the clones already made are unaffected, but
		// no template is left for a second InitView call.
		Destroy(itemBaseObj);

		StartCoroutine(WaitResetPosition());
	}

	/// <summary>
	/// ボーナスカード初期化
	/// </summary>
	/// <param name="lBonusRewardList">L bonus reward list.</param>
	public void InitView(List<L_BONUS_REWARD> lBonusRewardList)
	{
		// The flag is set before the empty-list check, so even an empty bonus list makes
		// CloseDialog clear sBonus.
		mikucoin = true;
		AssetBundle ab = null;
		Sprite sp = null;
		if (  lBonusRewardList == null || lBonusRewardList.Count == 0)
		{
			return;
		}

		this.SetTitleLabel (string.Empty);
		this.SetOkButtonLabel(Singleton<MC_CommonText>.getInstance.Get("OkButtonText"));

		// Rows are built exactly as in the L_REWARD overload, reading the same fields from
		// L_BONUS_REWARD.
		for (int i = 0; i < lBonusRewardList.Count; i++)
		{
			var bonusReward = lBonusRewardList[i];
			var itemObj = GameObject.Instantiate(itemBaseObj);

			itemObj.transform.SetParent(itemListTableObj.transform);
			itemObj.transform.localScale = Vector3.one;
			itemObj.SetActive(true);
			itemObj.name = i.ToString("D4") + "_ItemObj";

			var spriteObj = itemObj.transform.FindChild(Path_ItemSprite).gameObject;
            UnityEngine.UI.Image sprite = itemObj.transform.FindChild(Path_ItemSprite).GetComponent<UnityEngine.UI.Image>();
			UnityEngine.UI.Text itemNameLabel = itemObj.transform.FindChild(Path_ItemName).GetComponent<UnityEngine.UI.Text>();
			UnityEngine.UI.Text dotLabel = itemObj.transform.FindChild(Path_DotLabel).GetComponent<UnityEngine.UI.Text>();
			UnityEngine.UI.Text itemCountLabel = itemObj.transform.FindChild(Path_ItemCountLabel).GetComponent<UnityEngine.UI.Text>();
			UnityEngine.UI.Text counterSuffixLabel = itemObj.transform.FindChild(Path_CounterSuffixLabel).GetComponent<UnityEngine.UI.Text>();

			if (sprite != null)
			{
				if (bonusReward.ITEM_TYPE_ID == (int)ItemType.card)
				{
					//カードアイテム
                    spriteObj.GetComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_S, bonusReward.ITEM_ID);
				}
				else if (bonusReward.ITEM_TYPE_ID == (int)ItemType.costume)
				{
					//コスチュームの場合
                    spriteObj.GetComponent<MC_AvatarIcon>().setup(bonusReward.ASSET_NAME, bonusReward.ASSET_PATH.ToLower(), SceneNames.Gacha);
				}
				else
				{
					ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(bonusReward.ASSET_PATH.ToLower());
					sp = ab.LoadAsset<Sprite>(string.Format("{0}.png",bonusReward.ASSET_NAME));
                    sprite.sprite = sp;
				}
			}

			if (itemNameLabel != null)
			{
				itemNameLabel.text = bonusReward.ITEM_NAME;
			}

			if (dotLabel != null)
			{
				dotLabel.text = "・・・";
			}

			if (itemCountLabel != null)
			{
				itemCountLabel.text = bonusReward.ITEM_COUNT.ToString();
			}

			if (counterSuffixLabel != null)
			{
				switch (bonusReward.ITEM_TYPE_ID)
				{
				case (int)ItemType.freeStone:
                    counterSuffixLabel.text = Singleton<MC_CommonText>.getInstance.Get("Unit_Per");
					break;
				case (int)ItemType.goldPoint:
                    counterSuffixLabel.text = Singleton<MC_CommonText>.getInstance.Get("Unit_Gp");
					break;
				case (int)ItemType.yellPoint:
                    counterSuffixLabel.text = Singleton<MC_CommonText>.getInstance.Get("Unit_Expense");
					break;
				case (int)ItemType.card:
                    counterSuffixLabel.text = Singleton<MC_CommonText>.getInstance.Get("Unit_Per");
					break;
				case (int)ItemType.costume:
                    counterSuffixLabel.text = Singleton<MC_CommonText>.getInstance.Get("Unit_Piece");
					break;
				case (int)ItemType.rankUpMaterial:
                    counterSuffixLabel.text = Singleton<MC_CommonText>.getInstance.Get("Unit_Piece");
					break;
				default:
					counterSuffixLabel.text = "";
					break;
				}
			}
		}

		Destroy(itemBaseObj);

		StartCoroutine(WaitResetPosition());
	}

	/// <summary>
	/// Sets the layer, waits one frame and then waits for the end of that next frame. The waits let
	/// the UI layout size the new rows before the scrollbar value is set to 0.
	/// </summary>
	private IEnumerator WaitResetPosition()
	{
		GameObject uiTableInstance = itemListTableObj;

		if (uiTableInstance != null)
		{
			scrollViewObj.layer = Layer_ForeGround;
			yield return null;
		}

		yield return new WaitForEndOfFrame();

        scrollBarObj.GetComponent<UnityEngine.UI.Scrollbar>().value = 0f;
	}

	/// <summary>
	/// アイテム表示ダイアログの表示
	/// </summary>
	/// <param name="lRewardList">L reward list.</param>
	public void InitScrollViewDialog(List<L_REWARD> lRewardList)
	{
		// The overloads pick the InitView variant by the element type of the list.
		InitView(lRewardList);
	}

	/// <summary>
	/// ボーナスカード初期化用
	/// </summary>
	/// <param name="lBonusRewardList">L bonus reward list.</param>
	public void InitScrollViewDialog(List<L_BONUS_REWARD> lBonusRewardList)
	{
		Debug.Log ("InitScrollViewDialog:" + lBonusRewardList);
		InitView(lBonusRewardList);
	}

	#endregion



	#region event

	/// <summary>
	/// OKボタンにイベント登録
	/// </summary>
	/// <param name="obj">Object.</param>
	public void SetOkButtonEvent(GameObject obj)
	{
		// Each call adds another listener, so registering twice makes one click run CloseDialog
		// twice; obj needs a Button component.
		obj.GetComponent<Button>().onClick.AddListener(delegate (){ OnClickCenterButton(); });
	}

	/// <summary>
	/// OKボタン
	/// </summary>
	public void OnClickCenterButton()
	{
		CloseDialog();
	}

	/// <summary>
	/// ダイアログ削除
	/// </summary>
	public void CloseDialog()
	{
		if (gameObject != null)
		{
			// Destroy takes effect later in the frame, so the lines below still run; sBonus is
			// cleared only for dialogs filled from bonus rewards.
			UnityEngine.Object.Destroy(gameObject);
			if(mikucoin == true)
			{
				mikucoin = false;
				Singleton<MC_GameMaster>.getInstance.sBonus = null;
			}
		}
	}
	#endregion

}
