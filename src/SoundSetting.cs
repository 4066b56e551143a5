/*
 * Runs the sound settings page, which shows BGM and SE volume sliders plus a stamina slider and
 * keeps them in step with the stored settings. Start registers and hides the styled parts, and
 * Update steps through the PageBase phases. On DRAW, InitializeScene skins every panel from the
 * "uiparts" bundle, caches the slider and label objects, then reads the first L_CONFIG record (or
 * defaults of 1) and the stamina value from PlayerPrefs. Later slider callbacks refresh the
 * labels, push the volume to AudioMng and save L_CONFIG again, while the stamina slider writes to
 * PlayerPrefs. OnDestroy flushes PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;


public class SoundSetting : PageBase {

    private const string StaminaSettingTitleText    = "StaminaPushSetting_StaminaPushTitle";
    
    private const string PanelBackgroundSpriteName  = "Card_Deck_Formation_BackGround_info";
    private const string SliderThumbSpriteName      = "SoundSetting_Arrow";
    private const string GraduationSpriteName       = "PerformanceSetting_Graduation";

    public const string StaminaSliderName           = "StaminaSlider";
    /// <summary>
    /// PlayerPrefs key shared by InitializeScene, which reads it with a default of 0, and
    /// OnSliderValueChange, which writes it.
    /// </summary>
    public const string StaminaSettingKey           = "StaminaPushSetting";

    /// <summary>
    /// UIアセットパス
    /// </summary>
    private const string UIAssetPath = "uiparts";
    private const string UIAssetPath02 = "uiparts02";

    // ==================================
    // 変数
    // ==================================
    private bool isBackButton;

    /// <summary>
    /// True while a SamplePlay coroutine is waiting, so at most one sample sound is pending at a
    /// time.
    /// </summary>
    private bool IsSampleSEPlay;

    /// <summary>
    /// Stays false until the end of InitializeScene. ChangeSEVolume checks it, so SE changes made
    /// before that point play no sample.
    /// </summary>
    private bool IsInit;

    private Slider staminaSlider;


	/// <summary>
	/// These slider and value-label objects are found in InitializeScene and cached here. The
	/// slider callbacks and the set*SlideBarValue methods read them, so those methods must not run
	/// before the DRAW phase has initialized the page.
	/// </summary>
	GameObject       bgmVolumeSlider;
	GameObject       seVolumeSlider;


	/// <summary>
	/// Volumes in the slider's value units. Both default to 1 when no L_CONFIG record exists.
	/// </summary>
	public float     CurrentBGMVolume;
	public float     CurrentSEVolume;


    GameObject       bgmVolumeValue;
    GameObject       seVolumeValue;

    #region MonoBehaviour-Functions
    // ================================================================================
    // MonoBehaviour Functions  :: 
    // ================================================================================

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
        // Writes pending PlayerPrefs changes to storage when the page is destroyed, including the
        // stamina value set by OnSliderValueChange.
        PlayerPrefs.Save();
    }

    // Update is called once per frame
    void Update () {

        switch (ePhase) {
        case E_PHASE.ACT_IN :
			{
				updateActIn();
			}
            break;
        case E_PHASE.DRAW :
            {
                // Switching to NONE first makes this branch run once per entry into DRAW, and the
                // page becomes opaque only after it is filled.
                ePhase = E_PHASE.NONE;

    		    // ゲーム描画
    		    InitializeScene();
                gameObject.GetComponent<CanvasGroup>().alpha = 1;
            }
            break;
        case E_PHASE.ACT_OUT :
			{
				// 終了
				updateActOut();
			}
            break;
        case E_PHASE.HIDE :
            {
                // Once the part animations are complete, this branch runs once. It returns to
                // MY_PAGE only if the exit came from the back button.
                if (isPartsAnimComplete()) {
                    ePhase = E_PHASE.NONE;

                    if (true == isBackButton) {
			            Home home = GetComponentInParent<Home>();
                        home.changePage(Home.E_PAGE.MY_PAGE);
                    }
                }
            }
            break;
		}
	}
    #endregion



	// ==================================
	// BGMスライドバーの値を設定
	// ==================================
	private void setBGMSlideBarValue()
	{
		// Pushes the cached volume into the slider and shows it as a whole percentage. For
		// example, 0.456 gives 45.6, which is shown as "46".
		bgmVolumeSlider.GetComponent<Slider>().value = CurrentBGMVolume;
		bgmVolumeValue.GetComponent<Text>().text = Mathf.RoundToInt(CurrentBGMVolume * 100).ToString();
	}

	// ==================================
	// SEスライドバーの値を設定
	// ==================================
	private void setSESlideBarValue()
	{
		// Same as the BGM version, but for the SE slider and label.
		seVolumeSlider.GetComponent<Slider>().value = CurrentSEVolume;
		seVolumeValue.GetComponent<Text>().text = Mathf.RoundToInt(CurrentSEVolume * 100).ToString();
	}

	// ==================================
	// BGMスライダー
	// ==================================
	public void setCurrentBGMValue()
	{
		// Reads the slider, refreshes the label, then lets ChangeBGMVolume apply and store the
		// value. Each slider change therefore costs one audio update and one save.
		CurrentBGMVolume = bgmVolumeSlider.GetComponent<Slider>().value;
		bgmVolumeValue.GetComponent<Text>().text = Mathf.RoundToInt(CurrentBGMVolume * 100).ToString();
		ChangeBGMVolume(CurrentBGMVolume);
	}

	// ==================================
	// SEスライダー
	// ==================================
	public void setCurrentSEValue()
	{
		// SE counterpart of setCurrentBGMValue. Through ChangeSEVolume it may also start a sample
		// sound.
		CurrentSEVolume = seVolumeSlider.GetComponent<Slider>().value;
		seVolumeValue.GetComponent<Text>().text = Mathf.RoundToInt(CurrentSEVolume * 100).ToString();
		ChangeSEVolume(CurrentSEVolume);
	}

    private IEnumerator SamplePlay()
    {
        // Returns at once if a sample is already waiting. For example, several SE changes within
        // half a second yield a single sample sound, played at the end of the first wait.
        if (IsSampleSEPlay) { yield break; }
        IsSampleSEPlay = true;
        // The sample plays 0.5 seconds after the first change of a burst. The flag is cleared only
        // after the sound has been started, which lets the next change schedule a new sample.
        yield return new WaitForSeconds(0.5f);
        Singleton<MC_Sound>.getInstance.loadPlaySE("jump_small_yuki");
        IsSampleSEPlay = false;

    }
    #region Public-Function

    /// <summary>
    /// 画面の初期化
    /// </summary>
	public void InitializeScene()
	{
        // 各値を初期化
        this.isBackButton               = false;

        AssetBundle uiParts             = null;
        Sprite spr                      = null;

        // The bundle is fetched once here and reused for every sprite below.
        uiParts = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);

        GameObject navigationBar = this.gameObject.transform.FindChild("NavigationBar").gameObject;
        // Sprite
        spr = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));  
        // NULLでない場合(アセット登録されている)
        if (null != spr) {
            navigationBar.GetComponent<Image>().sprite = spr;
        }

        GameObject backBtn              = navigationBar.transform.FindChild("BackButton").gameObject;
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



        GameObject bgmPanel  = gameObject.transform.FindChild ("BGMPanel").gameObject;
        GameObject sePanel   = gameObject.transform.FindChild ("SEPanel").gameObject;
        // The stamina panel gets the same background sprite as the BGM and SE panels.
        GameObject staminaPanel = gameObject.transform.FindChild ("StaminaPanel").gameObject;


        spr = uiParts.LoadAsset<Sprite>( string.Format("{0}.png", PanelBackgroundSpriteName) );
        bgmPanel.gameObject.GetComponent<Image>().sprite = spr;
        sePanel.gameObject.GetComponent<Image>().sprite = spr;

        spr = null;
        spr = uiParts.LoadAsset<Sprite>( string.Format("{0}.png", PanelBackgroundSpriteName) );
        staminaPanel.GetComponent<Image>().sprite       = spr;

        // Caching these children lets the slider callbacks update them without searching the
        // hierarchy again.
        bgmVolumeSlider               = bgmPanel.transform.FindChild( "Slider" ).gameObject;
        seVolumeSlider                = sePanel.transform.FindChild( "Slider" ).gameObject;

        bgmVolumeValue                = bgmPanel.transform.FindChild( "Value" ).gameObject;
        seVolumeValue                 = sePanel.transform.FindChild( "Value" ).gameObject;

        spr = null;
        spr = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "SoundSetting_Gauge_Back"));
        bgmVolumeSlider.transform.FindChild("Background").gameObject.GetComponent<Image>().sprite       = spr;
        seVolumeSlider.transform.FindChild("Background").gameObject.GetComponent<Image>().sprite        = spr;


        spr = null;
        spr = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "SoundSetting_Gauge"));
        bgmVolumeSlider.transform.FindChild("Fill Area").gameObject.transform.FindChild("Fill").gameObject.GetComponent<Image>().sprite       = spr;
        seVolumeSlider.transform.FindChild("Fill Area").gameObject.transform.FindChild("Fill").gameObject.GetComponent<Image>().sprite        = spr;

        spr = null;
        spr = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", SliderThumbSpriteName));

        bgmVolumeSlider.transform.FindChild("Handle Slide Area").gameObject.transform.FindChild("Handle").gameObject.GetComponent<Image>().sprite       = spr;
        seVolumeSlider.transform.FindChild("Handle Slide Area").gameObject.transform.FindChild("Handle").gameObject.GetComponent<Image>().sprite        = spr;


        spr = null;
        spr = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", SliderThumbSpriteName));
        // The stamina handle is reached through Slider, Handle Slide Area and Handle. Its
        // grandparent is later taken as the stamina Slider.
        GameObject staminaSliderHandle = staminaPanel.transform.FindChild("Slider")
                                                        .gameObject.transform.FindChild("Handle Slide Area")
                                                        .gameObject.transform.FindChild("Handle").gameObject;
        staminaSliderHandle.GetComponent<Image>().sprite       = spr;

        spr = null;
        spr = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "SoundSetting_Graduation"));
        bgmPanel.transform.FindChild("Graduation").gameObject.GetComponent<Image>().sprite = spr;
        sePanel.transform.FindChild("Graduation").gameObject.GetComponent<Image>().sprite  = spr;
        spr = null;


        bgmPanel.transform.FindChild("Title").gameObject.GetComponent<Text>().text          = Singleton<MC_CommonText>.getInstance.Get("BGM");             // BGM
        sePanel.transform.FindChild("Title").gameObject.GetComponent<Text>().text           = Singleton<MC_CommonText>.getInstance.Get("SE");              // SE
        staminaPanel.transform.FindChild("Title").gameObject.GetComponent<Text>().text      = Singleton<MC_CommonText>.getInstance.Get(StaminaSettingTitleText);    // StaminaSetting

        List<L_CONFIG> lConfigList = Singleton<MC_LocalData>.getInstance.loadData<L_CONFIG>(null, MC_LocalData.E_CONDITION.AND);
        // Only the first L_CONFIG record is used. A null or empty result falls back to a volume of
        // 1 for both channels.
        if (lConfigList != null && lConfigList.Count > 0) {
            CurrentBGMVolume                        = lConfigList [0].BGM_VOLUMED;
            CurrentSEVolume                         = lConfigList [0].SE_VOLUME;
        } else {
            CurrentBGMVolume                        = 1f;
            CurrentSEVolume                         = 1f;
        }

		// BGM/SEスライドバーの値を初期化
		setBGMSlideBarValue();
		// The sliders are set here while IsInit is still false, so no sample sound can come from
		// ChangeSEVolume during initialization.
		setSESlideBarValue();

        // Slider (stamina)
        this.staminaSlider = staminaSliderHandle.transform.parent.transform.parent.GetComponent<Slider>();
        // staminaSlider is taken from the handle's grandparent. The stored stamina value is 0 when
        // the key has never been written, and SetStaminaSliderValue applies it.
        float staminaValue = PlayerPrefs.GetFloat(StaminaSettingKey, 0);
        SetStaminaSliderValue(staminaValue);
        
        // Set last, so only changes made after the page is fully built can start SamplePlay.
        IsInit = true;
	}

	public void ChangeSEVolume(float value)
	{
		// Applies the SE volume to AudioMng first, then persists it. The first stored L_CONFIG
		// record is updated, or a new one is used when none exists. That record is passed to
		// MC_GameData.copyParam, and MC_GameData's cL_Config is then saved.
		Singleton<AudioMng>.getInstance.setVolumeSe (value);
        L_CONFIG param = new L_CONFIG ();
        List<L_CONFIG> lConfigList = Singleton<MC_LocalData>.getInstance.loadData<L_CONFIG>(null, MC_LocalData.E_CONDITION.AND);
        if (null != lConfigList && lConfigList.Count > 0) {
            param = lConfigList [0];
        }
		param.SE_VOLUME = value;
		Singleton<MC_GameData>.getInstance.copyParam(param);
		Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.cL_Config);
        // A sample plays only after initialization and only for a positive volume, so setting SE
        // to 0 stays silent.
        if (IsInit && value > 0) { StartCoroutine(SamplePlay()); }

	}

	public void ChangeBGMVolume(float value)
	{
		// Same load, modify, copy and save sequence as ChangeSEVolume, but it sets BGM_VOLUMED and
		// plays no sample.
		Singleton<AudioMng>.getInstance.setVolumeBgm (value);
		L_CONFIG param = new L_CONFIG ();
		List<L_CONFIG> lConfigList = Singleton<MC_LocalData>.getInstance.loadData<L_CONFIG>(null, MC_LocalData.E_CONDITION.AND);
		if (null != lConfigList && lConfigList.Count > 0) {
			param = lConfigList [0];
		}
		param.BGM_VOLUMED = value;
		Singleton<MC_GameData>.getInstance.copyParam(param);
		Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.cL_Config);
	}

	public void SetStaminaSliderValue(float value)
	{
        // Before InitializeScene has found the stamina slider, the value is ignored.
        if (staminaSlider != null) {
            staminaSlider.value                 = value;
        }
	}

	public void OnSliderValueChange(GameObject _go)
	{
		// Reads the value from the slider object passed in, mirrors it onto the cached stamina
		// slider and stores it under StaminaSettingKey. OnDestroy flushes it with
		// PlayerPrefs.Save.
		float value = _go.GetComponent<Slider>().value;
		SetStaminaSliderValue(value);
		PlayerPrefs.SetFloat(StaminaSettingKey, value);
	}


    /// <summary>
    /// 戻るボタンが押されたときに呼ばれます.
    /// </summary>
    public void OnBackButtonClick()
    {
        // The flag is set before ACT_OUT so that the HIDE phase returns to MY_PAGE.
        this.isBackButton = true;
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty); 
        ePhase = E_PHASE.ACT_OUT;
    }


    #endregion

}
