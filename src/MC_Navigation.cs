/*
	MC_Navigation.cs
	ナビゲーション管理クラス
*/
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class MC_Navigation : Singleton<MC_Navigation> {
	/// <summary>
	/// Dictionary key used in place of an empty trigger name or TRIGGER_TYPE.
	/// </summary>
	private const string DIC_KEY_ENPTY = "null";

	//状態
	enum E_PHASE {
		WAIT,
		/// <summary>
		/// LOAD: asset bundles have been requested, and update() waits until they finish before
		/// drawing.
		/// </summary>
		LOAD,
		DRAW,
	};
	private E_PHASE	ePhase	= E_PHASE.WAIT;
	
	/// <summary>
	/// Node in the tree built by setup: scene, then trigger, then NAVI_ORDER. Scene and trigger
	/// nodes have a null cMTutoList. An order node holds its row, and its own dicNavi keeps further
	/// rows that share the same scene, trigger and order.
	/// </summary>
	private class NaviInfo
	{
		public string sKey = null;
		public Dictionary< string, NaviInfo > dicNavi = null;
		public M_TUTORIAL_NAVI_LIST cMTutoList = null;
	}
	
	/// <summary>
	/// nNaviCount is the number of entries in dicNaviCurrent. nNaviCurrent is the 1-based window
	/// being shown and is 0 when no sequence is running.
	/// </summary>
	private int nNaviCount = 0;
	private int nNaviCurrent = 0;
	private string sNaviKeyCurrent = null;

	enum E_MODE {
		TUTORIAL,				// チュートリアル
		INFOMATION,				// お知らせ
	};
	private E_MODE eMode;

	/// <summary>
	/// Map for the running sequence. In TUTORIAL mode its keys are NAVI_ORDER strings; in
	/// INFOMATION mode they are "1", "2", and so on, in filter order.
	/// </summary>
	private Dictionary< string, NaviInfo > dicNaviCurrent = null;
	private Dictionary< string, NaviInfo > dicNaviScene_Master = null;

	//--------------------
	// ナビ用ウィンドウ描画処理
	//--------------------
	void _drawNavigation()
	{
		// ひとつ先がNAVI_ORDERであるかを判定
		int	nNaviCurrentTemp	= nNaviCurrent + 1;
		bool bShowNext = false;
		
		// For example, with 3 entries and current 2, 3 <= 3, so bShowNext becomes true if an entry
		// with NAVI_ORDER 2 has NAVI_TYPE 1. At current 3 the scan is skipped and false is passed.
		if( nNaviCurrentTemp <= nNaviCount )
		{	
			foreach( string sKey in dicNaviCurrent.Keys )
			{
				if( nNaviCurrent == dicNaviCurrent[sKey].cMTutoList.NAVI_ORDER &&
					1 == dicNaviCurrent[sKey].cMTutoList.NAVI_TYPE )
				{
					bShowNext = true;
				}
			}
		}
		
		// 今のナビウィンドウを開く
		int nCount = 0;
		// Selects the window to open. Tutorial mode matches NAVI_ORDER; information mode matches
		// the 1-based iteration position. sNaviKeyCurrent is set on each pass, so after the break
		// it holds the shown key, which _onNaviClose reads.
		foreach( string sKey in dicNaviCurrent.Keys )
		{
			nCount++;
			
			sNaviKeyCurrent = sKey; 
			// NAVI_TYPE 1 goes to MC_TipsMng with a next button; any other type goes to
			// MC_WindowMng. Both calls get the ID "TUTORIAL_ID_TUTORIAL_SCENE_NAVI_ORDER" and
			// _onNaviClose as the close callback.
			if( ( E_MODE.TUTORIAL == eMode && nNaviCurrent == dicNaviCurrent[sKey].cMTutoList.NAVI_ORDER ) ||
				( E_MODE.INFOMATION == eMode && nNaviCurrent == nCount ) ) 
			{
				// NAVI_ORDERと現在のカウントが同じか
				if( 1 == dicNaviCurrent[sKey].cMTutoList.NAVI_TYPE )
				{
					// タマゴ（下に小窓）
					Singleton<MC_TipsMng>.getInstance.addLoadNavigationPrefab(
						string.Concat(
							dicNaviCurrent[sKey].cMTutoList.TUTORIAL_ID,
							"_",
							dicNaviCurrent[sKey].cMTutoList.TUTORIAL_SCENE,
							"_",
							dicNaviCurrent[sKey].cMTutoList.NAVI_ORDER),
						dicNaviCurrent[sKey].cMTutoList.ASSET_NAME,
						dicNaviCurrent[sKey].cMTutoList.ASSET_PATH,
						dicNaviCurrent[sKey].cMTutoList.NAVI_NAME_PLATE,	// 吹き出しの名前
						dicNaviCurrent[sKey].cMTutoList.NAVI_MESSAGE,		// 吹き出しの本文
						MC_TipsMng.E_ADD_TYPE.NEXT,							// 表示タイプ
						bShowNext,											// 次がある
						_onNaviClose );										// 次へボタンを押した時の処理
				}
				else
				{
					// 枠なしナビ
					Singleton<MC_WindowMng>.getInstance.addNavigationPrefab(
						string.Concat(
							dicNaviCurrent[sKey].cMTutoList.TUTORIAL_ID,
							"_",
							dicNaviCurrent[sKey].cMTutoList.TUTORIAL_SCENE,
							"_",
							dicNaviCurrent[sKey].cMTutoList.NAVI_ORDER),
						dicNaviCurrent[sKey].cMTutoList.NAVI_TITLE,
						dicNaviCurrent[sKey].cMTutoList.ASSET_NAME,
						dicNaviCurrent[sKey].cMTutoList.ASSET_PATH,
						dicNaviCurrent[sKey].cMTutoList.NAVI_MESSAGE,
						TextAnchor.MiddleLeft,
						_onNaviClose );
				}
				// Only one window opens per call; its close callback opens the next.
				break;
			}
		}
	}

	// ナビウィンドウを閉じた後の動作
	void _onNaviClose( GameObject go )
	{
		// ナビを表示していないなら処理しない
		if( 0 == nNaviCurrent )
		{
			// After a sequence ends or releaseForced runs, nNaviCurrent is 0, so a later close
			// does nothing.
			return;
		}

		// The index advances first, but the record below still uses sNaviKeyCurrent, the window
		// just closed.
		nNaviCurrent++;

		// UserTutorialに追加
		if(!Singleton<MC_GameData>.getInstance.dicU_Tutorial.ContainsKey(dicNaviCurrent[sNaviKeyCurrent].cMTutoList.TUTORIAL_ID.ToString()))
		{
			U_TUTORIAL data = new U_TUTORIAL();

			// Non-digit characters are removed before parsing, so "ab12c3" becomes 123. int.Parse
			// throws if no digits remain or the number exceeds int.
			data.USER_ID		= int.Parse (Regex.Replace(Singleton<MC_Config>.getInstance.sUserId, "[^0-9]", string.Empty) );
			data.TUTORIAL_ID	= dicNaviCurrent[sNaviKeyCurrent].cMTutoList.TUTORIAL_ID;
			// The insert and update fields are filled from the row's display start and end dates.
			data.INS_DATE		= dicNaviCurrent[sNaviKeyCurrent].cMTutoList.DISPLAY_START_DATE;	// 日付の見捨て
			data.UPD_DATE		= dicNaviCurrent[sNaviKeyCurrent].cMTutoList.DISPLAY_END_DATE;		// 日付の見捨て
			data.ENABLE			= 1;																// チュートリアル完了
			
			// Keyed by the TUTORIAL_ID string, the same key drawNavigation and drawInfomation look
			// up.
			Singleton<MC_GameData>.getInstance.dicU_Tutorial.Add(data.TUTORIAL_ID.ToString(),data);
		}else{
			Singleton<MC_GameData>.getInstance.dicU_Tutorial[dicNaviCurrent[sNaviKeyCurrent].cMTutoList.TUTORIAL_ID.ToString()].ENABLE = 1;
		}

		// For example, with 3 windows, closing the third makes nNaviCurrent 4 > 3. The records are
		// then saved once and the sequence is cleared; otherwise the next window is drawn.
		if( nNaviCount < nNaviCurrent ) {
			Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.dicU_Tutorial);
		
			nNaviCount			= 0;
			nNaviCurrent		= 0;
			dicNaviCurrent		= null;
		} else {
			_drawNavigation();
		}
	}

	/// <summary>
	/// Only checks for null. update() learns when loading is done by polling
	/// MC_ApiAssetMng.isConnect instead.
	/// </summary>
	void _onGetAssetBundleAPI(string sKey, AssetBundle assetBundle) {
		if( null == assetBundle ) {
			return;
		}
	}
	//初期化処理
	public void init() {
		// Must run before setup, which uses dicNaviScene_Master.
		nNaviCount			= 0;
		nNaviCurrent		= 0;
		dicNaviCurrent		= null;
		dicNaviScene_Master = new Dictionary< string, NaviInfo >();
		ePhase = E_PHASE.WAIT;
	}
	//ナビ情報の登録
	public void setup( List<M_TUTORIAL_NAVI_LIST> listTutoList ) {
		// Each setup call rebuilds the whole tree from the given list.
		if( 0 < dicNaviScene_Master.Count ) {
			dicNaviScene_Master.Clear();
		}
		
		for( int i = 0; i < listTutoList.Count; i++ ) {
			string sOrderKey = string.IsNullOrEmpty( listTutoList[i].TRIGGER_TYPE ) ? DIC_KEY_ENPTY : listTutoList[i].TRIGGER_TYPE;
			NaviInfo cNaviInfoOrder = new NaviInfo();
			cNaviInfoOrder.dicNavi = new Dictionary<string, NaviInfo >();
			cNaviInfoOrder.sKey = listTutoList[i].NAVI_ORDER.ToString();
			cNaviInfoOrder.cMTutoList = listTutoList[i];
			
			// SCENEのセット
			if( !dicNaviScene_Master.ContainsKey( listTutoList[i].TUTORIAL_SCENE ) ) {
				// First row for a scene: creates its scene and trigger nodes around the order
				// node.
				NaviInfo cNaviInfoTrigger = new NaviInfo();
				cNaviInfoTrigger.dicNavi = new Dictionary<string, NaviInfo >();
				cNaviInfoTrigger.cMTutoList = null;
				cNaviInfoTrigger.sKey = sOrderKey;
				cNaviInfoTrigger.dicNavi.Add( listTutoList[i].NAVI_ORDER.ToString(), cNaviInfoOrder );
				
				NaviInfo cNaviInfoScene = new NaviInfo();
				cNaviInfoScene.dicNavi = new Dictionary< string, NaviInfo >();
				cNaviInfoScene.cMTutoList = null;
				cNaviInfoScene.sKey = listTutoList[i].TUTORIAL_SCENE;
				cNaviInfoScene.dicNavi.Add( sOrderKey, cNaviInfoTrigger );
				
				dicNaviScene_Master.Add( listTutoList[i].TUTORIAL_SCENE, cNaviInfoScene );
				continue;
			}

			NaviInfo cNaviInfoSceneExist;
			cNaviInfoSceneExist = dicNaviScene_Master[ listTutoList[i].TUTORIAL_SCENE ];
			
			// TRIGGER_TYPEのセット
			if( !cNaviInfoSceneExist.dicNavi.ContainsKey( sOrderKey ) ) {
				// Known scene but new trigger: adds a trigger node holding this order.
				NaviInfo cNaviInfoTrigger = new NaviInfo();
				cNaviInfoTrigger.dicNavi = new Dictionary<string, NaviInfo >();
				cNaviInfoTrigger.cMTutoList = null;
				cNaviInfoTrigger.sKey = sOrderKey;
				cNaviInfoTrigger.dicNavi.Add( listTutoList[i].NAVI_ORDER.ToString(), cNaviInfoOrder );
				
				cNaviInfoSceneExist.dicNavi.Add( sOrderKey, cNaviInfoTrigger );

				continue;
			}
			
			NaviInfo cNaviInfoOrderExist;
			cNaviInfoOrderExist = cNaviInfoSceneExist.dicNavi[ sOrderKey ];
			
			// NAVI_ORDERのセット
			if( !cNaviInfoOrderExist.dicNavi.ContainsKey( listTutoList[i].NAVI_ORDER.ToString() ) ){
				// New order under an existing trigger.
				cNaviInfoOrderExist.dicNavi.Add( listTutoList[i].NAVI_ORDER.ToString(), cNaviInfoOrder );
				
				continue;
			}
			
			// Repeated scene, trigger and order: the row goes into the existing order node's
			// dicNavi, keyed by its count before adding. For example, the second and third rows
			// for S, empty trigger, order 1 sit under S/"null"/"1" as "0" and "1"; drawInfomation
			// reads these.
			cNaviInfoOrderExist.dicNavi[ listTutoList[i].NAVI_ORDER.ToString() ].dicNavi.Add( cNaviInfoOrderExist.dicNavi[ listTutoList[i].NAVI_ORDER.ToString() ].dicNavi.Count.ToString(), cNaviInfoOrder );
		}
	}

	//更新
	public void update() {
		// WAIT does nothing.
		switch( ePhase ) {
		case E_PHASE.WAIT:
			break;
			
		case E_PHASE.LOAD:
			// AB読み込みの終了確認
			if( !Singleton<MC_ApiAssetMng>.getInstance.isConnect()
				&& !Singleton<MC_WindowMng>.getInstance.isDrawWindow() )
			{
				// ナビウィンドウの描画
				_drawNavigation();

				// アイコンの非表示
				Singleton<MC_IconConnect>.getInstance.hide(false);
				// Once no asset request is connecting and no window is shown, the first window is
				// drawn and one icon request is released, matching the draw() from drawNavigation
				// or drawInfomation.
				ePhase = E_PHASE.WAIT;
			}
			break;
		}
	}

	//チュートリアルの描画
	public bool drawNavigation( string sSceneName, string sTriggerName = "" ) {
		// A new sequence starts only when nNaviCurrent has reached nNaviCount, which includes the
		// idle 0/0 state.
		if( nNaviCurrent < nNaviCount ) {
			return false;
		}

		string sTriggerKey = string.Empty == sTriggerName ? DIC_KEY_ENPTY : sTriggerName;
		if( !dicNaviScene_Master.ContainsKey( sSceneName ) || !dicNaviScene_Master[ sSceneName ].dicNavi.ContainsKey( sTriggerKey ) ) {
			return false;
		}
	
		Dictionary< string, NaviInfo > dicNaviTarget				= dicNaviScene_Master[ sSceneName ].dicNavi[ string.Empty == sTriggerName ? DIC_KEY_ENPTY : sTriggerName ].dicNavi;
		if( 0 == dicNaviTarget.Count ) {
			return false;
		}
		
		//Dictionaryに入っているか?
		Dictionary<string, U_TUTORIAL> dicU_TUTORIAL = Singleton<MC_GameData>.getInstance.dicU_Tutorial;
		if(dicU_TUTORIAL != null)
		{
			// Completion is judged by the entry keyed "1" alone, so this path needs a row with
			// NAVI_ORDER 1; indexing a Dictionary with a missing key throws.
			if(dicU_TUTORIAL.ContainsKey( dicNaviTarget["1"].cMTutoList.TUTORIAL_ID.ToString()))
			{
				//すでにチュートリアルを終了しているか?
				if(dicU_TUTORIAL[ dicNaviTarget["1"].cMTutoList.TUTORIAL_ID.ToString() ].ENABLE == 1)
				{
					return false;
				}
			}
		}
		
		// ナビ情報を退避
		dicNaviCurrent	= dicNaviTarget;
		// The window count is fixed here, and the index starts at the first window.
		nNaviCount		= dicNaviCurrent.Count;
		nNaviCurrent	= 1;

		// アセットバンドルの読み込みへ
		List<string> lstImageAssetPath = new List<string>();

		// Collects distinct ASSET_PATHs so each bundle is requested once, even when several
		// windows share it.
		foreach( string key in dicNaviCurrent.Keys )
		{
			if( lstImageAssetPath.Contains( dicNaviCurrent[key].cMTutoList.ASSET_PATH ) )
			{
			} else {
				lstImageAssetPath.Add( dicNaviCurrent[key].cMTutoList.ASSET_PATH );
			}
			
		}

		for( int i = 0; i < lstImageAssetPath.Count; i++ ) {

			// The lowercased path must be a key in dicM_AssetBundleList2. The API is registered
			// and requested under "GetAssetBundleAPI_" plus the bundle name.
			M_ASSET_BUNDLE_LIST_2 asset = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[ lstImageAssetPath[i].ToLower() ];
			GetAssetBundleAPI api		= new GetAssetBundleAPI( asset, _onGetAssetBundleAPI );
			Singleton<MC_ApiAssetMng>.getInstance.createApi( "GetAssetBundleAPI_" + asset.ASSET_BUNDLE_NAME, api );
			Singleton<MC_ApiAssetMng>.getInstance.request( "GetAssetBundleAPI_" + asset.ASSET_BUNDLE_NAME );
		}

		ePhase = E_PHASE.LOAD;
		eMode = E_MODE.TUTORIAL;
		// Adds one icon request per started sequence; update() releases it after loading, or
		// releaseForced does.
		Singleton<MC_IconConnect>.getInstance.draw();
		return true;
	}
	
	
	//お知らせの描画
	public bool drawInfomation( string sSceneName, string sTriggerName = "", string sOrderName = "1" ) {
		if( nNaviCurrent < nNaviCount ) {
			return false;
		}

		// 表示する日付を今に設定
		int nTargetTime	= MC_Master.convertDateTime( System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") );

		string sTriggerKey = string.Empty == sTriggerName ? DIC_KEY_ENPTY : sTriggerName;
		if( !dicNaviScene_Master.ContainsKey( sSceneName ) ||
			!dicNaviScene_Master[ sSceneName ].dicNavi.ContainsKey( sTriggerKey ) ||
			!dicNaviScene_Master[ sSceneName ].dicNavi[ sTriggerKey ].dicNavi.ContainsKey( sOrderName ) ) {
			return false;
		}
		
		Dictionary< string, NaviInfo > dicNaviTargetBeforeBuff	= dicNaviScene_Master[ sSceneName ].dicNavi[ string.Empty == sTriggerName ? DIC_KEY_ENPTY : sTriggerName ].dicNavi[ sOrderName ].dicNavi;
		if( 0 == dicNaviTargetBeforeBuff.Count ) {
			return false;
		}
		
		// お知らせが終了しているなら出さない
		Dictionary<string, U_TUTORIAL> dicU_TUTORIAL = Singleton<MC_GameData>.getInstance.dicU_Tutorial;
		Dictionary< string, NaviInfo > dicNaviTarget	= new Dictionary<string, NaviInfo>();
		int nStart;
		int nEnd;
		
		// When the user tutorial map is null, nothing is added and the method returns false.
		if( dicU_TUTORIAL != null ) {
			foreach( string key in dicNaviTargetBeforeBuff.Keys ) {
				if( dicU_TUTORIAL.ContainsKey( dicNaviTargetBeforeBuff[key].cMTutoList.TUTORIAL_ID.ToString() ) ) {

					// 一度読んだらその後は見せない処理
					if( dicU_TUTORIAL[ dicNaviTargetBeforeBuff[key].cMTutoList.TUTORIAL_ID.ToString() ].ENABLE != 0 ) {
						continue;
					}
				}
				
				// 表示制限の判定処理
				nStart	= MC_Master.convertDateTime( dicNaviTargetBeforeBuff[key].cMTutoList.DISPLAY_START_DATE );
				nEnd	= MC_Master.convertDateTime( dicNaviTargetBeforeBuff[key].cMTutoList.DISPLAY_END_DATE );
				
				// The period is half-open: a row shows when start <= now < end.
				if(  nTargetTime < nStart ||  nEnd <= nTargetTime ) {
					continue;
				} else {
					// Rows are renumbered 1..n in iteration order, matching how _drawNavigation
					// picks by position in INFOMATION mode.
					dicNaviTarget.Add( (dicNaviTarget.Count + 1).ToString(), dicNaviTargetBeforeBuff[key] );
				}
				
			}
		}

		if( 0 == dicNaviTarget.Count ) {
		 	return false;
		}
		
		// ナビ情報を退避
		dicNaviCurrent	= dicNaviTarget;
		nNaviCount		= dicNaviCurrent.Count;
		nNaviCurrent	= 1;

		// アセットバンドルの読み込みへ
		List<string> lstImageAssetPath = new List<string>();
		
		foreach( string key in dicNaviCurrent.Keys )
		{
			if( lstImageAssetPath.Contains( dicNaviCurrent[key].cMTutoList.ASSET_PATH ) )
			{
			} else {
				lstImageAssetPath.Add( dicNaviCurrent[key].cMTutoList.ASSET_PATH );
			}
			
		}
		
		for( int i = 0; i < lstImageAssetPath.Count; i++ ) {
			
			M_ASSET_BUNDLE_LIST_2 asset = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[ lstImageAssetPath[i].ToLower() ];
			GetAssetBundleAPI api		= new GetAssetBundleAPI( asset, _onGetAssetBundleAPI );
			Singleton<MC_ApiAssetMng>.getInstance.createApi( "GetAssetBundleAPI_" + asset.ASSET_BUNDLE_NAME, api );
			Singleton<MC_ApiAssetMng>.getInstance.request( "GetAssetBundleAPI_" + asset.ASSET_BUNDLE_NAME );
		}
		
		ePhase = E_PHASE.LOAD;
		eMode = E_MODE.INFOMATION;
		Singleton<MC_IconConnect>.getInstance.draw();
		return true;
	}
	
	// 読み込み中かどうか
	public bool isLoading() {
		return E_PHASE.LOAD == ePhase;
	}
	
	// チュートリアルの強制終了処理
	public void releaseForced() {
		// Releases one icon request and clears the counters and map. A window closed afterward is
		// ignored by _onNaviClose, and a new sequence may start.
		ePhase		= E_PHASE.WAIT;
		
		// アイコンの非表示
		Singleton<MC_IconConnect>.getInstance.hide(false);
		
		// ロードしていたチュートリアルを全て終了扱いへ。
		nNaviCount			= 0;
		nNaviCurrent		= 0;
		dicNaviCurrent		= null;
	}
}
