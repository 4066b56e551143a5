/*
 * Runs a settings page with two quality sliders, one for home and one for quests, whose values
 * persist in PlayerPrefs. Awake caches each panel and its slider, and Start hides and registers
 * the MC_DrawStyle parts. Update drives act-in, a one-time build, act-out and hide phases. The
 * build skins the navigation bar and panels and restores the sliders. Destroying the page saves
 * both values and sets the target frame rate from the home slider.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PerformanceSetting : PageBase
{
	public const string HomePerformanceKey = "HomePerformanceValue";
	public const string QuestPerformanceKey = "QuestPerformanceValue";
	
	private const string UIAssetPath = "uiparts";
	private const string UIAsset2Path = "uiparts02";
	
	private const string HomeQualityTitleText = "PerformanceSetting_HomeQualityTitle";
	private const string QuestQualityTitleText = "PerformanceSetting_QuestQualityTitle";
	
	private const string PanelBackgroundSpriteName = "Card_Deck_Formation_BackGround_info";
	private const string SliderThumbSpriteName = "SoundSetting_Arrow";
	private const string GraduationSpriteName = "PerformanceSetting_Graduation";

	/// <summary>
	/// Both names are identical because each slider is looked up under its own panel.
	/// </summary>
	public const string HomeSliderName = "Slider";
	public const string QuestSliderName = "Slider";
	
	private bool						isBackButton = false;
	private GameObject					questPanelObj = null;
	private Slider								questSlider = null;
	private GameObject					homePanelObj = null;
	private Slider								homeSlider = null;

	void Awake()
	{
		GameObject obj = null;
		
		// Each panel and slider is found once; later steps skip any panel or slider left null.
		this.homePanelObj = this.gameObject.transform.FindChild("HomePanel").gameObject;
		if (null != this.homePanelObj)
		{
			obj = this.homePanelObj.transform.FindChild (HomeSliderName).gameObject;
			if (null != obj)
			{
				this.homeSlider = obj.GetComponent<Slider> ();
			}
		}
		
		this.questPanelObj = this.gameObject.transform.FindChild("QuestPanel").gameObject;
		if (null != this.questPanelObj)
		{
			obj = this.questPanelObj.transform.FindChild (QuestSliderName).gameObject;
			if (null != obj)
			{
				this.questSlider = obj.GetComponent<Slider>();
			}
		}
	}
	
	// Use this for initialization
	void Start()
	{
		if(null == this.listUiParts)
		{
			this.listUiParts = new List<UnityEngine.GameObject>();
		}
		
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
		// Values are written only here, so changes reach PlayerPrefs when the page is destroyed,
		// not while the slider moves.
		PlayerPrefs.SetFloat(HomePerformanceKey, this.homeSlider.value);
		PlayerPrefs.SetFloat(QuestPerformanceKey, this.questSlider.value);
		PlayerPrefs.Save ();

		// タイトルへ戻れた時にfpsの設定を更新する。
		int fpsValue = 0;
		// Exact comparisons: home value 1 gives FPS_LV2, 0 gives FPS_LV1, and anything else,
		// including the default 2, gives FPS_LV3. The quest value does not affect the frame rate
		// here.
		if (this.homeSlider.value == 1.0f)
		{
			fpsValue = MC_Def.FPS_LV2;
		}
		else if (this.homeSlider.value == 0.0f)
		{
			fpsValue = MC_Def.FPS_LV1;
		}
		else // LEVEL 3
		{
			fpsValue = MC_Def.FPS_LV3;
		}
		Application.targetFrameRate = fpsValue;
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
			// Cleared before building so InitializeScene, which adds a back-button listener each
			// call, runs only once.
			this.ePhase = E_PHASE.NONE;
			
			this.InitializeScene();
			
			this.gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;
			break;
		case E_PHASE.ACT_OUT:
			this.updateActOut();
			break;
		case E_PHASE.HIDE:
			// Navigates only after the parts finish animating, and only when the hide came from
			// the back button.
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
	
	public void onClick(GameObject go)
	{
	}
	
	public void InitializeScene()
	{
		// Reset so a freshly built page does not navigate on its first hide.
		this.isBackButton = false;
		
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
		
		// Init only starts the panel-skinning coroutine; the slider values below are set at once
		// and do not wait for it.
		Init();
		
		if (PlayerPrefs.HasKey(HomePerformanceKey))
		{
			SetHomeSliderValue(PlayerPrefs.GetFloat(HomePerformanceKey));
		}
		else
		{
			// With no saved value both sliders start at 2, which OnDestroy maps to FPS_LV3.
			SetHomeSliderValue(2.0f);
		}
		
		if (PlayerPrefs.HasKey(QuestPerformanceKey))
		{
			SetQuestSliderValue(PlayerPrefs.GetFloat(QuestPerformanceKey));
		}
		else
		{
			SetQuestSliderValue(2.0f);
		}
	}
	
	public void OnSliderValueChange(GameObject _go)
	{
	}
	
	public void Init()
	{
		StartCoroutine (initLoad ());
	}
	
	private IEnumerator initLoad()
	{
		// Panels are skinned one after the other, home first.
		yield return StartCoroutine(setupPanel(this.homePanelObj, this.homeSlider, Singleton<MC_CommonText>.getInstance.Get(HomeQualityTitleText)));
		yield return StartCoroutine(setupPanel(this.questPanelObj, this.questSlider, Singleton<MC_CommonText>.getInstance.Get(QuestQualityTitleText)));
		
		yield break;
	}
	
	private IEnumerator setupPanel(GameObject panel, Slider slider, string title)
	{
		GameObject obj = null;
		Image ui2dSprite = null;
		AssetBundle _assetBundle = null;

		if (null != panel)
		{
			obj = panel.transform.FindChild("Text").gameObject;
			if (null != obj)
			{
				Text label = obj.GetComponent<Text>();
				if (null != label)
				{
					label.text = title;
				}
			}

			// Panel background and slider thumb come from the first UI bundle; the graduation
			// image comes from the second, and only when the panel has a slider.
			_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
			ui2dSprite = panel.GetComponent<Image>();
			if (null != ui2dSprite)
			{
				ui2dSprite.sprite = _assetBundle.LoadAsset(string.Format("{0}.png", PanelBackgroundSpriteName)) as Sprite;
			}

			if (null != slider)
			{
				obj = slider.gameObject.transform.FindChild("Handle Slide Area").gameObject.transform.FindChild("Handle").gameObject;
				if (null != obj)
				{
					ui2dSprite = obj.GetComponent<Image>();
					if (null != ui2dSprite)
					{
						ui2dSprite.sprite = _assetBundle.LoadAsset(string.Format("{0}.png", SliderThumbSpriteName)) as Sprite;
					}
				}
				
				
				_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAsset2Path);
				obj = panel.gameObject.transform.FindChild("Graduation").gameObject;
				if (null != obj)
				{
					ui2dSprite = obj.GetComponent<Image>();
					if (null != ui2dSprite)
					{
						ui2dSprite.sprite = _assetBundle.LoadAsset(string.Format("{0}.png", GraduationSpriteName)) as Sprite;
					}
				}
			}
		}
		
		yield return null;
	}
	
	public void SetHomeSliderValue(float value)
	{
		// A missing slider leaves the value unset.
		if (null != this.homeSlider)
		{
			this.homeSlider.value = value;
		}
	}
	
	
	public void SetQuestSliderValue(float value)
	{
		if (null != this.questSlider)
		{
			this.questSlider.value = value;
		}
	}
	
	public void OnBackButtonClick()
	{
		this.isBackButton = true;
		
		// SE再生
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
		
		// Moves Update into act-out; the flag makes the later hide phase return to MY_PAGE.
		this.ePhase = E_PHASE.ACT_OUT;
	}
}
