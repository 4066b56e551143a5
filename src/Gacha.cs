/*
 * Runs the gacha draw sequence. Start finds the animation scene and skip button, disables skipping
 * and the footer buttons, takes the card list from MC_GameData and starts the coroutine. The
 * coroutine lowers the BGM, hands the cards to MC_GachaAnimEvent and enables skipping. It then
 * polls that component each frame until it signals the result scene, and again until the animation
 * is done. Finally it destroys the animation object and instantiates the result prefab under
 * UI_Canvas, while Update only runs the PageBase phase transitions.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Gacha : PageBase
{
    Footer cFooter;

    /// <summary>
    /// 結果のオブジェクト
    /// </summary>
    public GameObject GachaResultObj;

    /// <summary>
    /// ガチャのアニメーション
    /// </summary>
    public GameObject GachaAnimation;

    /// <summary>
    /// ガチャのシーンを収めているGameObject
    /// </summary>
    public GameObject GachaAnimationSceneObj;

    /// <summary>
    /// ガチャのスキップボタン
    /// </summary>
    public GameObject GahchaAnimationSkipButtonObj;
    /// <summary>
    /// Prefabのパス
    /// </summary>
    private const string prefabGachaResult = "Graphics/Gacha/Prefab/GachaResult";

    /// <summary>
    /// ガチャのカード情報
    /// </summary>
    private List<L_CARD> lCardDataStrage; 

    /// <summary>
    /// データがすべてロードされたかどうか
    /// </summary>
    public bool isDownloaded;

    public int downloadCount;

    public int requestCount;

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start()
	{
        this.downloadCount = 0;
        this.isDownloaded = false;

        this.GachaAnimation = GameObject.Find("Gacha");
        this.GachaAnimationSceneObj = this.GachaAnimation.transform.FindChild("Scene").gameObject;
        // A skip button assigned in the inspector is kept; otherwise the button is looked up by
        // name.
        if( this.GahchaAnimationSkipButtonObj == null )
        {
            this.GahchaAnimationSkipButtonObj = GameObject.Find("SkipButton");
        }
        this.GahchaAnimationSkipButtonObj.GetComponent<Button>().interactable = false;

        // ガチャカード情報の取得
        this.lCardDataStrage = Singleton<MC_GameData>.getInstance.listL_Card;

        // カードセットするかわりにアニメーションを呼ぶ
        this.cFooter = GameObject.Find("Footer").GetComponent<Footer>();
        // The footer buttons are disabled here and are not re-enabled anywhere in this class.
        this.cFooter.setButtonEnable(false);

        // アニメーションの開始
        StartCoroutine(this.startGachaAnimation());
	}

	void OnDestroy()
	{
	}
	
	// Update is called once per frame
	void Update()
	{

		switch (ePhase)
		{
		case E_PHASE.ACT_IN:
			this.updateActIn();
			break;

		case E_PHASE.DRAW:
			break;
			
		case E_PHASE.ACT_OUT:
			this.updateActOut();
			break;

		case E_PHASE.HIDE:
			if (this.isPartsAnimComplete())
			{
				ePhase = E_PHASE.NONE;
			}
			break;

		default : 
			break;

		}
	}

    /// <summary>
    /// ガチャアニメーション開始する。
    /// </summary>
    private IEnumerator startGachaAnimation()
    {
        Singleton<MC_IconConnect>.getInstance.draw();

        List<L_CONFIG> _listL_Config = Singleton<MC_LocalData>.getInstance.loadData<L_CONFIG>(null, MC_LocalData.E_CONDITION.AND);
        if( _listL_Config != null && _listL_Config.Count > 0 )
        {
            // The first config row's BGM volume is halved during the draw; for example, 0.8
            // becomes 0.4.
            Singleton<AudioMng>.getInstance.setVolumeBgm( _listL_Config[0].BGM_VOLUMED * 0.5f );
        }

        // ガチャシーンのスクリプトを有効化
        GameObject gachaAnimation = GameObject.Find("Gacha");
        GameObject gachaAnimationSceneObj = gachaAnimation.transform.FindChild("Scene").gameObject;
        gachaAnimationSceneObj.GetComponent<MC_GachaAnimEvent>().ManupilateAnimation(this.lCardDataStrage);
        // isDownloaded is set as soon as the cards are handed over, so the later wait on it passes
        // on its first check.
        this.isDownloaded = true;
        this.GahchaAnimationSkipButtonObj.GetComponent<Button>().interactable = true;

        // 結果を表示するフラグが立つまでストップ。
        while(!gachaAnimationSceneObj.GetComponent<MC_GachaAnimEvent>().ShowResultSceneTrigger)
        {
            // yield return 0 resumes the coroutine on the next frame.
            yield return 0;
        }

        // まだ結果を受け取っていないようであればまだ処理を止める。
        while (!this.isDownloaded)
        {
            yield return 0;
        }
        // Hides the connecting icon shown at the start of the coroutine, once the result scene is
        // due.
        Singleton<MC_IconConnect>.getInstance.hide();

        // 演出終了したら処理に戻る
        while (!gachaAnimationSceneObj.GetComponent<MC_GachaAnimEvent>().AnimationIsDone)
        {
            // まだアニメーションが終わっていないようであれば中断する。
            yield return 0;
        }

        // ガチャアニメーションの削除
        GameObject.Destroy(gachaAnimation);
        // 結果画面の表示
        GameObject _uicanvas = GameObject.Find("UI_Canvas");
        GameObject gachaResultObj = (GameObject)Instantiate(Resources.Load(Gacha.prefabGachaResult));
        // Assigning transform.parent keeps the world transform, so local scale is reset to one
        // afterwards.
        gachaResultObj.transform.parent = _uicanvas.transform;
        gachaResultObj.transform.localScale = Vector3.one;
        gachaResultObj.name = "GachaResult";

        yield return 0;
    }
}
