/*
 * Collection-book screen built on AvatarItemList. Start finds the parent Home and the shared
 * Footer, skins the navigation bar from the "uiparts" bundle and calls Init. Init sets the page
 * size, asks the base class to build the item tables, runs InitLoad after they exist, and sets the
 * page-frame sprites. The SetUiSprite override fills each cell: owned entries show their own icon
 * and can be clicked, while unowned ones keep a placeholder with the button disabled. A footer tap
 * or the back button destroys the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 図鑑画面スクリプト
/// </summary>
public class AvatarBook : AvatarItemList
{
	private Home cHome;   //自分が所属するHomeクラス参照用メンバ変数

	private Footer cFooter;

	/// <summary>
	/// Makes a second back tap do nothing once the page change has started.
	/// </summary>
	private bool isBackButton = false;
	/// <summary>
	/// Held while a SetUiSprite coroutine fills a cell; the others wait on it.
	/// </summary>
	bool isLoad = false;
	
	/// <summary>
	/// Set on destruction so the handler left on the shared Footer does nothing afterwards.
	/// </summary>
	bool isDestroy = false;

	
	void Start()
	{
		isDestroy = false;
		cHome = this.GetComponentInParent<Home>();


		cFooter = GameObject.Find("Footer").GetComponent<Footer>();
		// onEndTap holds a single delegate, so this replaces any handler another screen
		// registered.
		cFooter.onEndTap = OnEndTap;

		GameObject navigateBar = gameObject.transform.FindChild("NavigationBar").gameObject;
		AssetBundle _asset = AssetBundleMng.getInstance.getAssetBundle("uiparts");

		// タイトルバー
		Sprite sprite = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
		if(sprite != null)
		{
			navigateBar.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
		}

		// バックボタン
		GameObject backButton = navigateBar.transform.FindChild("BackButton").gameObject;
		sprite = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));
		if(sprite != null)
		{
			backButton.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
		}


		// オプションボタン
		GameObject optionButton = navigateBar.transform.FindChild("OptionButton").gameObject;
		sprite = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button"));
		if(sprite != null)
		{
			optionButton.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
		}
		Init();
	}

	void OnDestroy()
	{
		isDestroy = true;
	}

	public void Init()
	{
		// The page size must be set before the base class builds the tables.
		PAGE_MAX = 15;
		// InitLoad starts only from the callback, after CreateItemTables has finished.
		StartCoroutine(CreateItemTables(ITEMLIST_POSITION_CENTER,delegate
		{
			StartCoroutine(InitLoad());
		}));

		isBackButton = false;

		InitLoadView();

	}

	void InitLoadView()
	{
		isLoad = false;

		AssetBundle _asset = AssetBundleMng.getInstance.getAssetBundle("uiparts");
		Sprite _sp = null;

		_sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Arrow"));
		gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("NextButton").GetComponent<UnityEngine.UI.Image>().sprite = _sp;
		gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("PrevButton").GetComponent<UnityEngine.UI.Image>().sprite = _sp;
		
		// Prev is hidden at the start because the first page is shown.
		gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("PrevButton").gameObject.SetActive(false);
	
		// リストフレーム
		_sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_IconList_Background"));
		gameObject.transform.FindChild("CostumeListPageBG").GetComponent<UnityEngine.UI.Image>().sprite = _sp;
		gameObject.transform.FindChild("CostumeListPageBG").gameObject.SetActive(true);

		// ページ数表示フレーム
		_sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Number_Background"));
		gameObject.transform.FindChild("Costume_Number_Background").GetComponent<UnityEngine.UI.Image>().sprite = _sp;
	}

	public void Destroy()
	{
	}
	private void OnEndTap(string menuname)
	{
		if(isDestroy)
		{
			return;
		}
		Destroy(gameObject);
		return;
	}

	public void OnBackButtonClick()
	{
		if(!isBackButton)
		{
			isBackButton = true;
			// The flag is set before the page change so that repeated clicks skip this block.
			cHome.changePage(Home.E_PAGE.AVATAR_MENU);
			Destroy(gameObject);
		}
	}

	public void ViewOptionButton()
	{
		
	}

	public IEnumerator SetUiSprite(GameObject Obj,string assetPath,string assetName )
	{
		// Yields a frame at a time while another coroutine holds isLoad.
		while(isLoad)
		{
			yield return 0;
		}
		isLoad = true;
		AssetBundle _asset = AssetBundleMng.getInstance.getAssetBundle(assetPath);
		Sprite _sp = null;	

		_sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", assetName));
		Obj.GetComponent<UnityEngine.UI.Image>().sprite = _sp;

		isLoad = false;
	}

	public override IEnumerator SetUiSprite(GameObject Obj,M_AVATAR_ITEM mItem,L_USER_AVATAR_BOOK uBook )
	{
		while(isLoad)
		{
			yield return 0;
		}
		isLoad = true;
	
		// These defaults give the placeholder sprite when the entry is not owned.
		string assetPath = "uiparts";
		string assetName = "Card_Card_Box_Secret";

		// 所持
		if(uBook != null)
		{
			// The bundle name is lowercased. For AVATAR_ITEM_ID 1203 the icon is "1203_Max_Icon"
			// when IS_MAX_RANK is 1, otherwise "1203_Icon".
			assetPath 	= uBook.ICON_ASSET_PATH.ToLower();
			if(uBook.IS_MAX_RANK == 1)
			{
					assetName 	= uBook.AVATAR_ITEM_ID.ToString() + "_Max_Icon";
			}
			else
			{
					assetName 	= uBook.AVATAR_ITEM_ID.ToString() + "_Icon";
			}
		}
	
		AssetBundle _asset 	= AssetBundleMng.getInstance.getAssetBundle(assetPath);
		Sprite _sp = null;

		// If the bundle or sprite is missing, the image keeps whatever sprite and color it already
		// had.
		if(_asset != null)
		{
			_sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", assetName));
		}

		if(_sp != null)
		{
			Obj.GetComponent<UnityEngine.UI.Image>().sprite = _sp;
			Obj.GetComponent<UnityEngine.UI.Image>().color = new Color(255,255,255,255);
		}

		if(uBook == null)
		{
			Obj.GetComponent<UnityEngine.UI.Button>().enabled = false;
		}
		else
		{
			Obj.GetComponent<UnityEngine.UI.Button>().enabled = true;
		}

		// Long press is enabled only for cells that use an owned icon name rather than the
		// placeholder.
		if(assetName == "Card_Card_Box_Secret")
		{
			Obj.GetComponent<LongPress>().enabled = false;
		}
		else
		{
			Obj.GetComponent<LongPress>().enabled = true;
		}

		// ナンバー付与
		Obj.transform.FindChild("Text").gameObject.SetActive(true);
		// The number comes from the master BOOK_ID, so unowned entries show it too.
		Obj.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = "No."+mItem.BOOK_ID.ToString();



	
		// The New badge is shown only for owned entries whose IS_NEW is 1.
		if(uBook != null && uBook.IS_NEW == 1)
		{
			_asset = AssetBundleMng.getInstance.getAssetBundle("uiparts");
			_sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_StatusIcon_New"));
			Obj.transform.FindChild("New").gameObject.SetActive(true);
			Obj.transform.FindChild("New").GetComponent<UnityEngine.UI.Image>().sprite = _sp;
		}
		else
		{
			Obj.transform.FindChild("New").gameObject.SetActive(false);
		}

		// The Lock, SetOn and Character badges are always hidden on this screen.
		Obj.transform.FindChild("Lock").gameObject.SetActive(false);

		// ユニットに登録済みの場合の表示
		Obj.transform.FindChild("SetOn").gameObject.SetActive(false);
		Obj.transform.FindChild("Character").gameObject.SetActive(false);

		isLoad = false;
	}
}
