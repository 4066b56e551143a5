/*
 * Sends API requests through the E_API_STATE steps and turns server result codes into error
 * windows. createApi adds an entry and request moves it to ENTRY. Each update call then sends
 * every ENTRY entry it reaches over Net_wwwMng, shows the connecting icon, stores a local
 * transaction record and marks the entry CONNECT. A COMPLETE entry is removed on a later update,
 * which hides the icon and empties the stored transactions. isClientError and isServerError return
 * false on success; otherwise they show a window whose buttons call back into the MC_ApiBase, and
 * they hide the icon.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// API接続管理
/// </summary>
public class MC_ApiMng : Singleton<MC_ApiMng>
{
	public enum E_STATE
	{
		NOMAL	= 0,	// 通常終了
		ERROR	= 1,	// エラー
		CANCEL	= 2,	// アプリを終了させる
	};
	/// <summary>API通信結果</summary>
	public enum E_API_STATE
	{
		/// <summary>
		/// Values run NONE 0, ENTRY 1, CONNECT 2, COMPLETE 3, ERROR 4; MC_ApiAssetMng.request
		/// treats any value above 0 as already requested.
		/// </summary>
		NONE		= 0,
		ENTRY,			// 通信開始前
		CONNECT,		// 通信中
		COMPLETE,		// 接続成功
		ERROR,			// 接続失敗
	};

	/// <summary>サーバーエラー種別</summary>
	/// <note>サーバーのRESULT.CODEをenumにしている</note>
	public enum E_SERVER_ERROR
	{
		NORMAL				= 200,				// ＯＫ
		LOGIC				= 300,				// 複雑なエラー。APIによって中身は異なる。通信キャンセルのみ
		PARAMETER			= 400,				// パラメータチェックエラー。通信キャンセルのみ
		AUTHENTICATION		= 401,				// 認証エラー。通信キャンセルのみ
		SERVER				= 500,				// サーバエラー。Retryボタンで再リクエスト送信
		SERVERBUSY			= 600,				// サーバビジー。Retryボタンで再リクエスト送信
		MAINTENANCE			= 900,				// メンテナンス。通信キャンセル
		/// <summary>
		/// Takes 901, the value after MAINTENANCE; isServerError handles both codes alike, except
		/// that only 900 stores the maintenance period.
		/// </summary>
		EMERGENCY_MAINTENANCE,					// 緊急メンテナンス。通信キャンセル
		APP_VERSION_UP		= 1000,				// クライアントに造成が必要なエラー。アップストアに飛ばす。
		CHEAT_ERROR			= 2000,				// マスターチェック
	};

	/// <summary>
	/// Key of the entry last sent; reConnect resets only this entry, and a COMPLETE removal empties
	/// it.
	/// </summary>
	private string sConectKey;
	private Dictionary<string, MC_ApiBase>			dicApi;

	/// <summary>なし</summary>
	public MC_ApiMng()
	{}

	/// <summary>トランザクションＩＤを生成する</summary>
	/// <param name="sTransactionId">トランザクションＩＤ</param>
	/// <param name="sApiName">API名</param>
	private void _saveLocalTransaction(string sTransactionId, string sApiName)
	{
		APITRANSACTION cData			= new APITRANSACTION();
		cData.TRANSACTIONID				= sTransactionId;
		cData.API						= sApiName;
		cData.DODATE					= createDate();

		Singleton<MC_LocalData>.getInstance.saveData(cData);
	}
	/// <summary>ローカルデータからAPITRANSACTIONを消します</summary>
	private void _deleteLocalTransaction()
	{
		Singleton<MC_LocalData>.getInstance.emptyData<APITRANSACTION>();
	}


	/// <summary>初期化</summary>
	public void init()
	{
		dicApi							= new Dictionary<string, MC_ApiBase>();
	}
	/// <summary>解放</summary>
	public void remove()
	{}
	/// <summary>常時処理</summary>
	public void update()
	{
		int nCount						= 0;
		foreach (KeyValuePair<string, MC_ApiBase> unit in dicApi)
		{
			// 複数接続
			if (MC_Def.MULTIPLE_API_CONNECT_NUM <= nCount)
			{
				break;
			}

			// Null entries are skipped without counting toward MULTIPLE_API_CONNECT_NUM, while
			// entries in every other state count.
			if (null == unit.Value)
			{
				continue;
			}

			switch (unit.Value.eApiState)
			{
				case MC_ApiMng.E_API_STATE.NONE:
					// ここは来ない
					break;
				case MC_ApiMng.E_API_STATE.ENTRY:
					sConectKey				= unit.Key;
					Singleton<MC_IconConnect>.getInstance.draw();
					// Unlike the asset manager, ENTRY always goes to the network, with no check
					// for a loaded bundle or a local file.
					Net_wwwMng.getInstance.request(unit.Key, unit.Value.wwwUnit);
					unit.Value.eApiState	= MC_ApiMng.E_API_STATE.CONNECT;

					// ローカルにトランザクション保存
					_saveLocalTransaction(unit.Value.sTransactionId, unit.Value.keyName);
					break;
				case MC_ApiMng.E_API_STATE.CONNECT:
					// 通信待ち中
					break;
				case MC_ApiMng.E_API_STATE.COMPLETE:
					// The return below is required because removing an entry invalidates the
					// foreach enumerator; only one COMPLETE entry is removed per update.
					dicApi.Remove(unit.Key);
					sConectKey				= string.Empty;
					Singleton<MC_IconConnect>.getInstance.hide(false);

					// ローカルのトランザクションを削除
					_deleteLocalTransaction();
					return;	// ここは絶対にreturn
				case MC_ApiMng.E_API_STATE.ERROR:
					break;
			}
			nCount++;
		}
	}

	/// <summary>通信セット</summary>
	/// <param name="sKey">キー</param>
	/// <param name="apiBase">API</param>
	public void createApi(string sKey, MC_ApiBase apiBase)
	{
		// Entries are refused until init has built the dictionary; Dictionary.Add throws
		// ArgumentException for a key already present, so a key must be removed before it is added
		// again.
		if (null == dicApi)
		{
			return;
		}

		dicApi.Add(sKey, apiBase);
	}
	/// <summary>通信開始</summary>
	/// <param name="sKey">キー</param>
	public void request(string sKey)
	{
		// sKey must already have been added by createApi; ENTRY is set whatever the current state,
		// so a repeated request sends even a CONNECT entry again on the next update.
		if (null == sKey || null == dicApi)
		{
			return;
		}

		// STAR:通信実行状態にしておく
		dicApi[sKey].eApiState			= MC_ApiMng.E_API_STATE.ENTRY;
		// END
		dicApi[sKey].wwwUnit.setBinary();
	}
	/// <summary>リコネクト</summary>
	public void reConnect()
	{
		// Only the entry at sConectKey goes back to ENTRY, whatever state it is in; after a
		// COMPLETE removal has emptied the key, nothing happens.
		if (false == string.IsNullOrEmpty(sConectKey))
		{
			dicApi[sConectKey].eApiState = MC_ApiMng.E_API_STATE.ENTRY;
		}
	}
	/// <summary>クライアントエラー時の処理</summary>
	public bool isClientError(MC_ApiBase apiBase, WWW www)
	{
		if (null != www)
		{
			if (true == string.IsNullOrEmpty(www.error))
			{
				return false;
			}
			Debug.Log(apiBase.wwwUnit.sUrl + " : " + www.error);
		}

		// The error window replaces the current one (CHANGE mode), and its one callback is
		// onTitle; a null www is handled as an error too.
		Singleton<MC_WindowMng>.getInstance.addLoadPrefab
			( MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Error", 
			"Graphics/Common/Prefab/", null, null,
			new MC_WindowMng.OnButtonClick( apiBase.onTitle ),
			null, null );
		Singleton<MC_IconConnect>.getInstance.hide(true);
		return true;
	}
	/// <summary>全種別の通信キャンセル</summary>
	public void cancelConnect_all()
	{
		foreach (string key in dicApi.Keys)
		{
			dicApi[key].wwwUnit		= null;
		}
		dicApi.Clear();
		sConectKey					= string.Empty;
	}
	/// <summary>サーバーエラー時の処理</summary>
	/// <param name="cResult">RESULT</param>
	public bool isServerError(MC_ApiBase apiBase, RESULT cResult)
	{
		// Fixed id passed with the code to MC_Master.getErrorCode to choose the message text.
		int nApiId						= 10;
		int nCode						= cResult.CODE;

		// 正常
		if (200 == nCode)
		{
			return false;
		}

		// サーバーエラー汎用パラメータ
		Dictionary<string, string> cParam	= new Dictionary<string, string>();
		// Codes outside E_SERVER_ERROR, and CHEAT_ERROR, open no window but still hide the icon
		// and return true; for example, 404 matches no case.
		switch ((E_SERVER_ERROR)nCode)
		{
			case E_SERVER_ERROR.PARAMETER:
			case E_SERVER_ERROR.AUTHENTICATION:
			case E_SERVER_ERROR.LOGIC:
				cParam.Add(MC_WindowMng.KEY_TITLE, "Error!!");	// タイトル
				cParam.Add(MC_WindowMng.KEY_MESSAGE, "" + MC_Master.getErrorCode( nApiId, nCode));	// 説明
				cParam.Add(MC_WindowMng.KEY_C_BTN, "ＯＫ");	// センターボタン
				Singleton<MC_WindowMng>.getInstance.addCommonPrefab( 
					MC_WindowMng.E_ADD_MODE.ADD, "Win_Error", cParam, MC_WindowMng.E_BTN_TYPE.ONE, 0.0f,
					 null, null, new MC_WindowMng.OnButtonClick(apiBase.onTitle), null );
				break;

			case E_SERVER_ERROR.SERVER:
			case E_SERVER_ERROR.SERVERBUSY:
				cParam.Add(MC_WindowMng.KEY_TITLE, "Error!!");	// タイトル
				cParam.Add(MC_WindowMng.KEY_MESSAGE, "" + MC_Master.getErrorCode( nApiId, nCode));	// 説明
				cParam.Add(MC_WindowMng.KEY_R_BTN, "Retry");	// ボタン右
				cParam.Add(MC_WindowMng.KEY_L_BTN, "Title");	// ボタン左
				Singleton<MC_WindowMng>.getInstance.addCommonPrefab( 
					MC_WindowMng.E_ADD_MODE.ADD, "Win_Error", cParam, MC_WindowMng.E_BTN_TYPE.TWO, 0.0f,
					 new MC_WindowMng.OnButtonClick(apiBase.onRetry), new MC_WindowMng.OnButtonClick(apiBase.onTitle), null, null );
				break;

			case E_SERVER_ERROR.MAINTENANCE:
			case E_SERVER_ERROR.EMERGENCY_MAINTENANCE:
				// The maintenance window is skipped while the active scene is named Title.
				if ("Title" != SceneManager.GetActiveScene().name)
				{
					cParam.Add(MC_WindowMng.KEY_TITLE, "maintenance");	// タイトル
					cParam.Add(MC_WindowMng.KEY_MESSAGE, "" + MC_Master.getErrorCode( nApiId, nCode));	// 説明
					cParam.Add(MC_WindowMng.KEY_C_BTN, "Title");	// センターボタン
					Singleton<MC_WindowMng>.getInstance.addCommonPrefab( 
						MC_WindowMng.E_ADD_MODE.ADD, "Win_Error", cParam, MC_WindowMng.E_BTN_TYPE.ONE, 0.0f,
						 null, null, new MC_WindowMng.OnButtonClick(apiBase.onTitle), null );
				}

				// メンテナンス時間設定
				if ((int)E_SERVER_ERROR.MAINTENANCE == nCode && null != cResult && cResult.MESSAGE != null)
				{
					// MESSAGE is read as two comma-separated parts; "a , b" stores "a" and "b",
					// while one part or three parts store nothing.
					string[] separateStr		= cResult.MESSAGE.Split(',');
					if (2 == separateStr.Length)
					{
						PlayerPrefs.SetString("StartDate", separateStr[0].Trim());
						PlayerPrefs.SetString("EndDate", separateStr[1].Trim());
						PlayerPrefs.Save();
					}
				}

				// Set for both maintenance codes, including when the Title scene skipped the
				// window.
				Singleton<MC_GameMaster>.getInstance.sMaintenanceWord	= cResult.MAINTENANCE_WORD;
				break;

			case E_SERVER_ERROR.APP_VERSION_UP:
				cParam.Add(MC_WindowMng.KEY_TITLE, "Error!!");	// タイトル
				cParam.Add(MC_WindowMng.KEY_MESSAGE, "最新バージョンにアップデートしてください");	// 説明
				cParam.Add(MC_WindowMng.KEY_C_BTN, "Storeへ");	// センターボタン
				// The single button calls onStore instead of returning to the title.
				Singleton<MC_WindowMng>.getInstance.addCommonPrefab( 
					MC_WindowMng.E_ADD_MODE.ADD, "Win_Error", cParam, MC_WindowMng.E_BTN_TYPE.ONE, 0.0f,
					 null, null, new MC_WindowMng.OnButtonClick(apiBase.onStore), null );
				break;

			case E_SERVER_ERROR.CHEAT_ERROR:
				break;
		}
		// Every code other than 200 reaches here, passing true to hide, whereas a normal COMPLETE
		// passes false.
		Singleton<MC_IconConnect>.getInstance.hide(true);
		return true;
	}

	// <!-------------------------------------------->
	/// <summary>トランザクションＩＤを生成する</summary>
	/// <param name="nUserId">ユーザーＩＤ</param>
	/// <param name="sUuid">UUID</param>
	/// <returns>生成されたトランザクションＩＤ</returns>
	/// <note>書式は {UUID yyyyMMddHHmmss ミリ秒}とする</note>
	public string createTransactionID(int nUserId, string sUuid)
	{
		DateTime cDate					= System.DateTime.Now;
		// nUserId plays no part in the result; the same UUID within the same millisecond gives the
		// same ID.
		return sUuid + cDate.ToString("yyyyMMddHHmmss") + cDate.Millisecond;
	}
	/// <summary>オンラインヒストリー用の日付を作成します</summary>
	/// <returns>日付文字列</returns>
	public string createDate()
	{
		// 戻り値を返却
		return System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
	}
}
