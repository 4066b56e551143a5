/*
 * Costume box screen built on AvatarItemList; sSceneName picks the title text for the book or
 * rank-up mode. Start finds the parent Home and the shared Footer, skins the navigation bar from
 * the "uiparts" bundle and calls Init. Init sets the page size, has the base class build the item
 * tables, and runs InitLoad once they exist. The SetUiSprite override fills each cell from a user
 * item: status badge, lock, a cost or rank label, and in rank-up mode it blocks items already at
 * max rank. isLoad makes these coroutines fill one cell at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アバター管理BOXクラス
/// </summary>
public class AvatarBox : AvatarItemList
{
	private Home cHome;   //自分が所属するHomeクラス参照用メンバ変数
	
	private Footer cFooter;

	/// <summary>
	/// Makes a second back tap do nothing once the page change has started.
	/// </summary>
	private bool isBackButton = false;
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
		// The Footer keeps only one onEndTap delegate; SetEndTap can put this screen's handler
		// back later.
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

		// Any other scene name leaves the title text unchanged.
		switch(sSceneName)
		{
			case SceneNames.AvatarBook:
				navigateBar.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("Costume_Book");
				break;
			case SceneNames.AvatarRankUp:
				navigateBar.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("Costume_Enhance");
				break;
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

	/// <summary>
	/// Re-registers this screen's handler, which another screen may have replaced on the shared
	/// Footer since Start.
	/// </summary>
	public void SetEndTap()
	{
		cFooter.onEndTap = OnEndTap;	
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

	
	public override IEnumerator SetUiSprite(GameObject Obj,L_USER_AVATAR_ITEM vAvatarItem, UnityEngine.Sprite image,bool isCostSort)
	{
		// Waits while another cell is being filled, then takes the lock.
		while(isLoad)
		{
			yield return 0;
		}
		
		isLoad = true;
		AssetBundle _asset = AssetBundleMng.getInstance.getAssetBundle("uiparts");
		Sprite _sp = null;	
		

		// Status
		if(vAvatarItem.STATUS == (int)M_DEFINE.AVATAR_ITEM_STATUS.EQUIP)
		{
			_sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_StatusIcon_Equipment"));
			Obj.transform.FindChild("SetOn").gameObject.SetActive(true);
			Obj.transform.FindChild("SetOn").GetComponent<UnityEngine.UI.Image>().sprite = _sp;
			Obj.transform.FindChild("New").gameObject.SetActive(false);

			Obj.transform.FindChild("Character").gameObject.SetActive(true);
			// The character icon is chosen from the item's type and ID.
			Obj.GetComponent<MC_AvatarIcon>().SetCharacterIcon(vAvatarItem.AVATAR_ITEM_TYPE ,vAvatarItem.ID  );
		}
		else if(vAvatarItem.IS_NEW == (int)M_DEFINE.AVATAR_NEW_STATUS.NEW)
		{
			_sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_StatusIcon_New"));
			Obj.transform.FindChild("New").gameObject.SetActive(true);
			Obj.transform.FindChild("New").GetComponent<UnityEngine.UI.Image>().sprite = _sp;
			Obj.transform.FindChild("SetOn").gameObject.SetActive(false);
			Obj.transform.FindChild("Character").gameObject.SetActive(false);
		}
		else
		{
			Obj.transform.FindChild("New").gameObject.SetActive(false);
			Obj.transform.FindChild("SetOn").gameObject.SetActive(false);
			Obj.transform.FindChild("Character").gameObject.SetActive(false);
		}
		
		// お気に入り
		if(vAvatarItem.FAVORITE == (int)M_DEFINE.AVATAR_ITEM_FAVORITE.FAVORITE)
		{
			_sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Recycle_Icon_Lock"));
			Obj.transform.FindChild("Lock").gameObject.SetActive(true);
			Obj.transform.FindChild("Lock").GetComponent<UnityEngine.UI.Image>().sprite = _sp;
		}
		else
		{
			Obj.transform.FindChild("Lock").gameObject.SetActive(false);
		}

		// ランク
		if(isCostSort)
		{
			Obj.transform.FindChild("CostRankText").GetComponent<UnityEngine.UI.Text>().text = vAvatarItem.ITEM_COST.ToString();
		}
		else
		{
			Obj.transform.FindChild("CostRankText").GetComponent<UnityEngine.UI.Text>().text = "★" + vAvatarItem.RANK.ToString();
		
		}

		// 強化画面では最大ランクのアバターを選択不可にする
		if(GetComponent<AvatarItemList>().sSceneName == SceneNames.AvatarRankUp)
		{
			if(vAvatarItem.RANK == vAvatarItem.MAX_RANK)
			{
				Obj.GetComponent<UnityEngine.UI.Button>().interactable = false;
			}
			else
			{
				Obj.GetComponent<UnityEngine.UI.Button>().interactable = true;
			}
		}


		// Releases the lock so the next waiting cell can fill.
		isLoad = false;
	}
}
