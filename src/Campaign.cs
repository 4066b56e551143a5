/*
 * Builds and runs a page that lists campaign banners in a scroll view. Start registers each child
 * that has MC_DrawStyle as a page part and hides it. Update then steps through the phases: act-in,
 * a one-time build in the draw phase, act-out, and hide. After a back press, the hide phase
 * switches the parent Home to MY_PAGE. The build skins the navigation bar, then loads
 * M_INFORMATION records. It keeps those whose date window covers local now, sorts them, and clones
 * one banner per record under the scroll content.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Campaign : PageBase
{
	private const string Const_0_InformationBaseObj = "0_InformationBaseObj";
	private const string Const_InfoScrollView = "ScrollView";
	private const string Const_InfoListTable = "ScrollContent";

	private const string CampaignItemPrefabPath = "Graphics/Home/Prefab/CampaignNode";

	/// <summary>
	/// 遷移先定義
	/// </summary>
	public enum InfoBannerMoveType
	{
		/// <summary>
		/// Values start at 1, so the following members are 2 and 3.
		/// </summary>
		browser = 1,
		lobi,
		browserWithParam
	}
	
	private const string UIAssetPath = "uiparts";
	
	private bool isBackButton = false;
	
	private GameObject infoScrollViewObj;
	private GameObject infoListTableObj;
	
	void Awake()
	{
		// Caches the scroll view and its content child; InitView parents every banner to the
		// content object.
		infoScrollViewObj = this.gameObject.transform.FindChild(Const_InfoScrollView).gameObject;
		
		if(null == infoScrollViewObj)
		{
			//失敗
		}
		
		infoListTableObj = infoScrollViewObj.transform.FindChild(Const_InfoListTable).gameObject;
		
		if(null == infoListTableObj)
		{
			//失敗
		}
	}
	
	// Use this for initialization
	void Start()
	{
		if(null == this.listUiParts)
		{
			this.listUiParts = new List<UnityEngine.GameObject>();
		}
		
		// Only objects with an MC_DrawStyle component become parts via addParts, and each is
		// deactivated so it starts hidden.
		MC_Master.actAllGameObject( this.gameObject, 
			( obj ) => 
			{
	            if (!obj.GetComponent<MC_DrawStyle>())
	            {
	                return;
	            }
	            
				this.addParts(obj);
				
				obj.SetActive(false);
			}, true);
		
		this.ePhase = E_PHASE.ACT_IN;
	}
	
	void OnDestroy()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		switch( this.ePhase )
		{
		case E_PHASE.ACT_IN:
			this.updateActIn();
			break;
		case E_PHASE.DRAW:
			// The phase is cleared before building so InitializeScene runs once; otherwise every
			// frame would add another back-button listener and clone the whole banner list again.
			this.ePhase = E_PHASE.NONE;
			
			this.InitializeScene();
			
			this.gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;
			break;
		case E_PHASE.ACT_OUT:
			this.updateActOut();
			break;
		case E_PHASE.HIDE:
			// Waits for the parts to finish animating, and only a hide caused by the back button
			// returns to MY_PAGE.
			if( this.isPartsAnimComplete() == true )
			{
				this.ePhase = E_PHASE.NONE;
				if(isBackButton)
				{
					Home home = GetComponentInParent<Home>();
					
					home.changePage(Home.E_PAGE.MY_PAGE);
				}
			}
			break;
		}
	}
	
	private void setInfoBannerParameter(GameObject cloneObj, M_INFORMATION mInformation)
	{
		// Copies the record onto the banner's parameter component so the banner object carries its
		// own data; a clone without that component gets nothing.
		InfoBannerParameterComponent infoBannerParameterComponent = cloneObj.GetComponent<InfoBannerParameterComponent>();
		
		if(null == infoBannerParameterComponent)
		{
			return;
		}
		
		infoBannerParameterComponent.informationId = mInformation.INFORMATION_ID;
        infoBannerParameterComponent.informationType = mInformation.INFORMATION_TYPE;
		infoBannerParameterComponent.moveType = mInformation.MOVE_TYPE;
		infoBannerParameterComponent.moveValue = mInformation.MOVE_VALUE;
		infoBannerParameterComponent.orderNum = mInformation.ORDER_NUM;
		infoBannerParameterComponent.assetPath = mInformation.ASSET_PATH;
		infoBannerParameterComponent.assetName = mInformation.ASSET_NAME;
		infoBannerParameterComponent.startDate = mInformation.START_DATE;
		infoBannerParameterComponent.endDate = mInformation.END_DATE;
	}
	
	private IEnumerator waitResetPosition(bool isReset)
	{
		// 最低でもオブジェクトの処理を1フレーム動かす必要がある
		yield return new WaitForEndOfFrame();
	}
	
	/// <summary>
	/// Callback function on pressed 'Back' button.
	/// </summary>
	public void OnBackButtonClick()
	{
		// Remembered so the later hide phase knows to change page; the phase switch moves Update
		// into act-out.
		this.isBackButton = true;
		
		// SE再生
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
		
		ePhase = E_PHASE.ACT_OUT;
	}
	
	/// <summary>
	/// InitializeScene.
	/// </summary>
	public void InitializeScene()
	{
		AssetBundle assetBundle;
		Sprite sprite;
		
		// ナビゲーションバー
		GameObject navigationBarObj = this.gameObject.transform.FindChild("NavigationBar").gameObject;
		assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
		
		// 背景を設定
		sprite = assetBundle.LoadAsset (string.Format ("{0}.png", "_UI_Title_Background")) as Sprite;
		if (null != sprite)
		{
			navigationBarObj.GetComponent<Image>().sprite = sprite;
		}
		
		// Back button
		GameObject backButtonObj = navigationBarObj.transform.FindChild("BackButton").gameObject;
		assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
		
		sprite = assetBundle.LoadAsset (string.Format ("{0}.png", "_UI_Title_Button_Back")) as Sprite;
		if (null != sprite)
		{
			backButtonObj.GetComponent<Image> ().sprite = sprite;
		}
		
		UnityEngine.Events.UnityAction call = () => {  OnBackButtonClick();  };
		backButtonObj.GetComponent<Button> ().onClick.AddListener (call);
		
		StartCoroutine(InitView());
	}
	
	/// <summary>
	/// Inits the view.
	/// </summary>
	public IEnumerator InitView()
	{
		// キャンペーン情報取得
		List<M_INFORMATION> mInformationOriginalList = Singleton<MC_LocalData>.getInstance.loadData<M_INFORMATION>(null, MC_LocalData.E_CONDITION.AND);

        List<M_INFORMATION> mInformationList = new List<M_INFORMATION>();
        DateTime nowDate = DateTime.Now;
        //表示判定
        foreach (M_INFORMATION mInformationOriginal in mInformationOriginalList)
        {
            //表示開始日時
            DateTime startDate;
            // Missing or unparseable dates widen the window: a bad start counts as the earliest
            // time and a bad end as never expiring. Both bounds are inclusive and compared with
            // local time.
            if (!DateTime.TryParse(mInformationOriginal.START_DATE, out startDate))
            {
                startDate = DateTime.MinValue;
            }

            //表示終了日時
            DateTime endDate;
            if (!DateTime.TryParse(mInformationOriginal.END_DATE, out endDate))
            {
                endDate = DateTime.MaxValue;
            }

            if (startDate <= nowDate && nowDate <= endDate)
            {
                mInformationList.Add(mInformationOriginal);
            }
        }

		// 表示順番でソート
		if(null != mInformationList && 0 < mInformationList.Count)
		{
			// Orders by ORDER_NUM ascending, and on equal ORDER_NUM by INFORMATION_ID descending;
			// e.g. (order 1, id 5), (order 1, id 9), (order 0, id 3) sorts to ids 3, 9, 5.
			mInformationList.Sort
			(
				delegate(M_INFORMATION a, M_INFORMATION b) 
				{
                    if (a.ORDER_NUM < b.ORDER_NUM)
                    {
                        return -1;
                    }
                    else if (a.ORDER_NUM == b.ORDER_NUM)
                    {
                        if (a.INFORMATION_ID > b.INFORMATION_ID)
                        {
                            return -1;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        return 1;
                    }
                }
			);
		}
        
		// One banner per visible record in sorted order, and each banner's sprite setup finishes
		// before the next clone; names use a four-digit index, so index 7 with id 12 gives
		// 0007_12_InformationBannerObj.
		for(int index = 0; index < mInformationList.Count; index ++)
		{
			M_INFORMATION mInformation = mInformationList[index];
			
			// クローン作成
			GameObject cloneObj = Instantiate(UnityEngine.Resources.Load(CampaignItemPrefabPath)) as GameObject;
			
			// バナー追加
			cloneObj.transform.SetParent(infoListTableObj.transform);
			
			// スケーリング修正
			cloneObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
			// オブジェクト名修正
			cloneObj.name = index.ToString ("D" + 4) + "_" + mInformation.INFORMATION_ID + "_InformationBannerObj";
			
			// ゲームオブジェクトにパラメータを設定
			setInfoBannerParameter(cloneObj, mInformation);
			
			// バナー内容修正
			yield return this.StartCoroutine(InitInfoBannerView(cloneObj, mInformation));
		}

		// Only waits until the end of the frame so the new banners get at least one frame of
		// processing.
		StartCoroutine(waitResetPosition(true));
	}
	
	/// <summary>
	/// Inits the info banner view.
	/// </summary>
	public IEnumerator InitInfoBannerView(GameObject cloneBannerObj, M_INFORMATION mInformation)
	{
		Image cloneBannerSprite = cloneBannerObj.GetComponent<Image>();
		
		if(null == cloneBannerSprite)
		{
			yield break;
		}
		
		if(null != mInformation.ASSET_PATH
		  && null != mInformation.ASSET_NAME)
		{
			// Cleared first, so if the bundle has no matching sprite the banner shows none rather
			// than the prefab's default.
			cloneBannerSprite.sprite = null;
			
			AssetBundle _assetBundle = null;
			Sprite _sprite = null;
			
			// The bundle name is lowercased for lookup, while the asset name is used as given with
			// a .png suffix.
			_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(mInformation.ASSET_PATH.ToLower());
			_sprite = _assetBundle.LoadAsset (string.Format ("{0}.png", mInformation.ASSET_NAME)) as Sprite;
			if (null != _sprite)
			{
				cloneBannerSprite.sprite = _sprite;
			}
		}
		
		yield break;
	}
}
