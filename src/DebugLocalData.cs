/*
 * Debug scene with buttons that exercise MC_LocalData and MC_GameData. Save reads the
 * M_MASTER_MANAGEMENT rows matching fixed conditions and passes them to copyParams. Load prints
 * every property of each row in MC_GameData.listM_MasterManagement, and Empty and Remove call
 * emptyData and removeData for APITRANSACTION. Update drives SETUP, FADE_IN, PLAY and FADE_OUT;
 * SETUP builds the buttons and starts the fade-in, and clicks count only in PLAY. Exit fades out
 * and then changes to the debug menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// デバッグメニューシーンDebugLocalData
/// </summary>
public class DebugLocalData : SceneBase
{
	/// <summary>
	/// フェーズ
	/// </summary>
	private enum E_PHASE
	{
		SETUP = 0,
		FADE_IN,
		PLAY,
		FADE_OUT,
		MAX
	}

	/// <summary>
	/// Starts as SETUP, value 0, both by default and through Awake.
	/// </summary>
	private E_PHASE ePhase;
	/// <summary>
	/// Button objects created in SETUP; _onClick tells them apart by GameObject name, not by these
	/// fields.
	/// </summary>
	private GameObject goSaveBtn;
	private GameObject goLoadBtn;
	private GameObject goEmptyBtn;
	private GameObject goRemoveBtn;

	/// <summary>
	/// 起こったときに呼ばれる関数.
	/// </summary>
	void Awake()
	{
		this.setup();

		this.ePhase = E_PHASE.SETUP;
	}

	/// <summary>
	/// The start.
	/// </summary>
	void Start ()
	{
	}

	/// <summary>
	/// The on destroy.
	/// </summary>
	void OnDestroy()
	{
	}

	/// <summary>
	/// The update.
	/// </summary>
	void Update()
	{
		switch( this.ePhase )
		{
		case E_PHASE.SETUP:
			this._updateSetup();
			break;
		case E_PHASE.FADE_IN:
			this._updateFadeIn();
			break;
		case E_PHASE.PLAY:
			this._updatePlay();
			break;
		case E_PHASE.FADE_OUT:
			this._updateFadeOut();
			break;
		}
	}


	/// <summary>
	/// The update setup.
	/// </summary>
	void _updateSetup()
	{
		GameObject go;

		// Each button sits 200 units below the last: Save at 500, Load at 300, Empty at 100 and
		// Remove at -100; Exit is placed separately at -500.
		float fPosY = 500.0f;

		Font fontNormal = Resources.Load<Font>( "Font/FOT-SeuratProN-B" );

		// セーブボタン
		this.goSaveBtn = GX_ugUtility.createButton_none("Save", GameObject.Find("UI_Canvas"), Singleton<GX_Sprite>.getInstance.getSprite( "MC_SP_Common", "_UI_Dialog_S_Button_No" ), this._onClick );
		this.goSaveBtn.GetComponent<RectTransform>().localPosition = new Vector3( 0, fPosY, 0);
		this.goSaveBtn.GetComponent<RectTransform>().sizeDelta = new Vector2( 400, 100 );
		// The label is a child of the button, sized to its text.
		go = GX_ugUtility.createText("text", this.goSaveBtn, fontNormal, "Save", 64, UnityEngine.Color.black, FontStyle.Normal, 0.5f, TextAnchor.MiddleCenter, null, true);
		GX_ugUtility.addContentSizeFitter(go, ContentSizeFitter.FitMode.PreferredSize, ContentSizeFitter.FitMode.PreferredSize);
		fPosY -= 200;

		// ロードボタン
		this.goLoadBtn = GX_ugUtility.createButton_none("Load", GameObject.Find("UI_Canvas"), Singleton<GX_Sprite>.getInstance.getSprite( "MC_SP_Common", "_UI_Dialog_S_Button_No" ), this._onClick );
		this.goLoadBtn.GetComponent<RectTransform>().localPosition = new Vector3( 0, fPosY, 0);
		this.goLoadBtn.GetComponent<RectTransform>().sizeDelta = new Vector2( 400, 100 );
		go = GX_ugUtility.createText("text", this.goLoadBtn, fontNormal, "Load", 64, UnityEngine.Color.black, FontStyle.Normal, 0.5f, TextAnchor.MiddleCenter, null, true);
		GX_ugUtility.addContentSizeFitter(go, ContentSizeFitter.FitMode.PreferredSize, ContentSizeFitter.FitMode.PreferredSize);
		fPosY -= 200;

		// 空にするボタン
		this.goEmptyBtn = GX_ugUtility.createButton_none("Empty", GameObject.Find("UI_Canvas"), Singleton<GX_Sprite>.getInstance.getSprite( "MC_SP_Common", "_UI_Dialog_S_Button_No" ), this._onClick );
		this.goEmptyBtn.GetComponent<RectTransform>().localPosition = new Vector3( 0, fPosY, 0);
		this.goEmptyBtn.GetComponent<RectTransform>().sizeDelta = new Vector2( 400, 100 );
		go = GX_ugUtility.createText("text", this.goEmptyBtn, fontNormal, "Empty", 64, UnityEngine.Color.black, FontStyle.Normal, 0.5f, TextAnchor.MiddleCenter, null, true);
		GX_ugUtility.addContentSizeFitter(go, ContentSizeFitter.FitMode.PreferredSize, ContentSizeFitter.FitMode.PreferredSize);
		fPosY -= 200;

		// 削除ボタン
		this.goRemoveBtn = GX_ugUtility.createButton_none("Remove", GameObject.Find("UI_Canvas"), Singleton<GX_Sprite>.getInstance.getSprite( "MC_SP_Common", "_UI_Dialog_S_Button_No" ), this._onClick );
		this.goRemoveBtn.GetComponent<RectTransform>().localPosition = new Vector3( 0, fPosY, 0);
		this.goRemoveBtn.GetComponent<RectTransform>().sizeDelta = new Vector2( 400, 100 );
		go = GX_ugUtility.createText("text", this.goRemoveBtn, fontNormal, "Remove", 64, UnityEngine.Color.black, FontStyle.Normal, 0.5f, TextAnchor.MiddleCenter, null, true);
		GX_ugUtility.addContentSizeFitter(go, ContentSizeFitter.FitMode.PreferredSize, ContentSizeFitter.FitMode.PreferredSize);
		fPosY -= 200;

		// 終了ボタン
		go = GX_ugUtility.createText("exit", GameObject.Find("UI_Canvas"), fontNormal, "Exit", 64, UnityEngine.Color.white, FontStyle.Normal, 0.5f, TextAnchor.MiddleCenter, null, true);
		GX_ugUtility.addContentSizeFitter(go, ContentSizeFitter.FitMode.PreferredSize, ContentSizeFitter.FitMode.PreferredSize);
		GX_ugUtility.addButton_None( go, _onClick );
		go.GetComponent<RectTransform>().localPosition = new Vector3( 0, -500, 0 );
		// The fade starts here so FADE_IN has something to wait on.
		Singleton<MC_Loading>.getInstance.startFadeIn();

		this.ePhase = E_PHASE.FADE_IN;
	}

	/// <summary>
	/// フェードイン更新処理
	/// </summary>
	void _updateFadeIn()
	{
		// PLAY begins only when MC_Loading reports no fade running.
		if( ! Singleton<MC_Loading>.getInstance.isFade() )
		{
			this.ePhase = E_PHASE.PLAY;
		}
	}

	/// <summary>
	/// 遊び更新処理
	/// </summary>
	void _updatePlay()
	{
	}

	/// <summary>
	/// フェードアウト更新処理
	/// </summary>
	void _updateFadeOut()
	{
		if( ! Singleton<MC_Loading>.getInstance.isFade() )
		{
            // Once the fade-out ends, switches to the debug menu scene.
            Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.DEBUG_MENU);
        }
    }

    /// <summary>
    /// クリック
    /// </summary>
    /// <param name="go">Go.</param>
    void _onClick(GameObject go)
    {
        // Clicks during setup and fades are ignored.
        if (ePhase != E_PHASE.PLAY)
        {
            return;
        }

		switch( go.name )
		{
		case "Save":
			{
				var dic = new System.Collections.Generic.Dictionary<string, object>();
				// Rows must match both conditions (AND): VERSION 1.4 and TABLE_ID "M_SOUND".
				dic.Add("VERSION", 1.4f);
				dic.Add("TABLE_ID", "M_SOUND");

				var list = Singleton<MC_LocalData>.getInstance.loadData<M_MASTER_MANAGEMENT>( dic, MC_LocalData.E_CONDITION.AND );

				// copyParams gets the filtered rows read above.
				Singleton<MC_GameData>.getInstance.copyParams<M_MASTER_MANAGEMENT>( list );
			}
			break;

		case "Load":
			{
				// Reflection over the public properties logs one "Name : value" line per property
				// and row; GetProperties returns them in no guaranteed order.
				PropertyInfo[] fields = typeof(M_MASTER_MANAGEMENT).GetProperties();
				foreach( M_MASTER_MANAGEMENT data in Singleton<MC_GameData>.getInstance.listM_MasterManagement )
				{
					for( int i = 0; i < fields.Length; i++ )
					{
						Debug.Log( fields[i].Name + " : " + fields[i].GetValue( data, null ) );
					}
				}
			}
			break;

		case "Empty":
			// Empty and Remove act on APITRANSACTION, not on the table Save reads.
			Singleton<MC_LocalData>.getInstance.emptyData<APITRANSACTION>();
			break;

		case "Remove":
			Singleton<MC_LocalData>.getInstance.removeData<APITRANSACTION>();
			break;

		case "exit":
			// The phase change makes later clicks ignored while the fade-out runs.
			Singleton<MC_Loading>.getInstance.startFadeOut();
			this.ePhase	= E_PHASE.FADE_OUT;
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// The On get domain server API.
	/// </summary>
	/// <param name="bConnect">If set to <c>true</c> b connect.</param>
	void _onGetDomainServerAPI( bool bConnect )
	{
		// A failure only logs an error; success logs the result code.
		if( ! bConnect )
		{
			Debug.Log( "_onGetDomainServerAPI Error" );
			return;
		}

		Debug.Log( "_onGetDomainServerAPI Success" + Singleton<MC_GameData>.getInstance.cResult.CODE );
	}
}
