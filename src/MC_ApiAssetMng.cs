/*
 * Queues asset-bundle downloads by key and moves each one through the E_API_STATE steps from a
 * per-frame update call. createApi registers an entry in NONE, and request moves it to ENTRY. On a
 * later update, an ENTRY entry either passes an already loaded bundle to its callback, or starts a
 * load from a local pack file or the network and becomes CONNECT. update leaves CONNECT and ERROR
 * entries alone, and it removes a COMPLETE entry, hiding the download balloon once none remain.
 * Client errors open at most one Retry/Title window at a time, tracked by nErrorWindowId;
 * reConnect clears that id and sends failed entries back to ENTRY.
 */
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Assetダウンロード用API管理
/// </summary>
public class MC_ApiAssetMng : Singleton<MC_ApiAssetMng>
{
	/// <summary>
	/// Key of the entry last moved to CONNECT; getProgressValue acts on it, and COMPLETE resets it
	/// to empty.
	/// </summary>
	private string sConectKey;
	/// <summary>
	/// Pending downloads by caller key; an entry stays here from createApi until update removes it
	/// as COMPLETE or cancelConnect_all empties the dictionary.
	/// </summary>
	private Dictionary<string, MC_ApiBase>			dicApi;
	/// <summary>
	/// Id returned for the window opened in isClientError; 0 means none is open, and any other
	/// value makes both error checks return true without opening another.
	/// </summary>
	private int										nErrorWindowId;

	/// <summary>なし</summary>
	public MC_ApiAssetMng()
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
		nErrorWindowId					= 0;
	}
	/// <summary>解放</summary>
	public void remove()
	{}
	/// <summary>常時処理</summary>
	public void update()
	{
		// Counts every entry looked at this call, whatever its state, so only the first
		// MULTIPLE_API_CONNECT_NUM entries of the enumeration are handled per update; with a limit
		// of 2, a third ENTRY entry is not reached while two others stay ahead of it.
		int nCount						= 0;
		foreach (KeyValuePair<string, MC_ApiBase> unit in dicApi)
		{
			// 複数接続
			if (MC_Def.MULTIPLE_API_CONNECT_NUM <= nCount)
			{
				break;
			}

			switch (unit.Value.eApiState)
			{
				case MC_ApiMng.E_API_STATE.NONE:
					// ここは来ない
					break;
				case MC_ApiMng.E_API_STATE.ENTRY:
					// 既にローカルから読み込めるデータがあるか
					if ( Singleton<AssetBundleMng>.getInstance.isAssetBundle(unit.Value.sKey) )
					{
						// 既に読み込み済み
						if (null != unit.Value.onAssetConnected)
						{
							// A bundle AssetBundleMng already holds goes straight to the callback;
							// onAssetConnected is used when set, otherwise the keyword variant
							// also receives objKeyword.
							unit.Value.onAssetConnected(unit.Value.sKey, Singleton<AssetBundleMng>.getInstance.getAssetBundle(unit.Value.sKey));
						}
						else
						{
							unit.Value.onAssetConnected_inKeyword(unit.Value.sKey, Singleton<AssetBundleMng>.getInstance.getAssetBundle(unit.Value.sKey), unit.Value.objKeyword);
						}
						// Marked COMPLETE and returned at once, so no load starts and the next
						// update does the removal and transaction cleanup.
						unit.Value.eApiState	= MC_ApiMng.E_API_STATE.COMPLETE;
						return;
					}
					else
					{
						// 初回Assetダウンロード
						sConectKey				= unit.Key;
						unit.Value.eApiState	= MC_ApiMng.E_API_STATE.CONNECT;

						string sLoad			= Singleton<MC_PlayerPrefs>.getInstance.getData(unit.Value.wwwUnit.sPath);
						// Non-digits are stripped from the stored value before parsing, so if the
						// digits left give 12 and nVersion is 10, then 10 <= 12 selects the local
						// file; a missing entry or a lower stored number goes to the network.
						if ((false == string.IsNullOrEmpty(sLoad)) && (unit.Value.wwwUnit.nVersion <= int.Parse(Regex.Replace(sLoad, @"[^0-9]", string.Empty))))
						{
							// ローカルにバージョンが新しいものがあったのでローカルから読み込む
							Singleton<MC_PlayerPrefs>.getInstance.delete(unit.Value.wwwUnit.sPath);

							string sLocalPath	= MC_Def.LOCAL_ASSETBUNDLE_DIR + unit.Value.wwwUnit.sPath + ".pack";
							// The local load runs as a coroutine on Net_wwwMng's MonoBehaviour,
							// reading LOCAL_ASSETBUNDLE_DIR + sPath + ".pack".
							Net_wwwMng.getInstance.StartCoroutine( AssetBundleMng.getInstance.load(sLocalPath, unit.Value.wwwUnit) );
						}
						else
						{
							Net_wwwMng.getInstance.request(unit.Key, unit.Value.wwwUnit);
						}

						// ローカルにトランザクション保存
						_saveLocalTransaction(unit.Value.sTransactionId, unit.Value.keyName);
					}
					break;
				case MC_ApiMng.E_API_STATE.CONNECT:
					// 通信待ち中
					break;
				case MC_ApiMng.E_API_STATE.COMPLETE:
					// Removing an entry invalidates the foreach enumerator, so the return below is
					// required, and only one COMPLETE entry is removed per update.
					dicApi.Remove(unit.Key);
					sConectKey				= string.Empty;

					// ローカルのトランザクションを削除
					_deleteLocalTransaction();

					// 全てのAssetダウンロードが終わった
					if (0 == dicApi.Count)
					{
						// ローカルデータ・ダウンロードバルーンの非表示
						Singleton<MC_Loading>.getInstance.hideDLBalloon();
					}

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
		// Only a fresh entry in NONE is accepted; one that has already been requested is ignored.
		if (MC_ApiMng.E_API_STATE.NONE != apiBase.eApiState)
		{
			return;
		}

		// 既に読み込んだデータの最新バージョンかデータの上書き
		if (true == dicApi.ContainsKey(sKey))
		{
			// For a key already queued, the queued entry keeps its state and callbacks and only
			// takes the new wwwUnit data through setSameUnit; apiBase itself is dropped.
			dicApi[sKey].wwwUnit.setSameUnit(apiBase.wwwUnit);
			return;
		}

		dicApi.Add(sKey, apiBase);
	}
	/// <summary>通信開始</summary>
	/// <param name="sKey">キー</param>
	public void request(string sKey)
	{
		if (false == dicApi.ContainsKey(sKey))
		{
			return;
		}
		// Nothing starts for an empty URL or for an entry already past NONE (ENTRY is 1 and
		// above), so repeating request does not restart a download.
		if (string.Empty == dicApi[sKey].wwwUnit.sUrl || 0 < (int)dicApi[sKey].eApiState)
		{
			return;
		}

		// STAR:通信実行状態にしておく
		dicApi[sKey].eApiState			= MC_ApiMng.E_API_STATE.ENTRY;
		// END
		dicApi[sKey].wwwUnit.setBinary();
	}
	/// <summary>指定したキー情報を含んでいるか</summary>
	/// <param name="sKey">キー</param>
	/// <returns>指定したキー情報を含んでいるか</returns>
	public bool isContainsKey(string sKey)
	{
		return dicApi.ContainsKey(sKey);
	}
	/// <summary>リコネクト</summary>
	public void reConnect()
	{
		// 通信リトライ動作: every download that failed goes back to ENTRY, not only the last one
		// that connected.
		foreach (MC_ApiBase api in dicApi.Values)
		{
			if (MC_ApiMng.E_API_STATE.ERROR == api.eApiState)
			{
				api.eApiState = MC_ApiMng.E_API_STATE.ENTRY;
			}
		}

		// Clearing the id lets the next failure open a new error window.
		nErrorWindowId			= 0;
	}
	/// <summary>全種別の通信キャンセル</summary>
	public void disponeAllConnect()
	{
		nErrorWindowId			= 0;	// ゲーム終了時はエラーウィンドウを出さない
		if (0 == dicApi.Count)
		{
			return;
		}

		// Each wwwUnit is disposed, but the entries stay in dicApi with their current states.
		foreach (KeyValuePair<string, MC_ApiBase> unit in dicApi)
		{
			unit.Value.wwwUnit.dispone();
		}
	}
	/// <summary>全種別の通信キャンセル</summary>
	public void cancelConnect_all()
	{
		foreach (string key in dicApi.Keys)
		{
			// Each wwwUnit is dropped before the dictionary is emptied, and resetting sConectKey
			// makes getProgressValue return 0.
			dicApi[key].wwwUnit		= null;
		}
		dicApi.Clear();
		sConectKey					= string.Empty;
	}
	/// <summary>クライアントエラー時の処理</summary>
	/// <param name="apiBase">API管理クラス</param>
	/// <param name="www">WWW</param>
	public bool isClientError(MC_ApiBase apiBase, WWW www)
	{
		if (0 != nErrorWindowId)
		{
			// 既に表示している
			return true;
		}

		// A null www counts as a failure and still opens the window; a www with no error text
		// counts as success.
		if (null != www)
		{
			if (true == string.IsNullOrEmpty(www.error))
			{
				return false;
			}
			Debug.Log(apiBase.wwwUnit.sUrl + " : " + www.error);
		}

		// クライアントエラー汎用パラメータ
		Dictionary<string, string> cParam			= new Dictionary<string, string>();
		cParam.Add(MC_WindowMng.KEY_TITLE, "Error!!");	// タイトル
		cParam.Add(MC_WindowMng.KEY_MESSAGE, "" + MC_Master.getErrorCode(20, 0));	// 説明
		cParam.Add(MC_WindowMng.KEY_R_BTN, "Retry");	// ボタン右
		cParam.Add(MC_WindowMng.KEY_L_BTN, "Title");	// ボタン左

		// The id is kept so later errors return true without stacking windows until reConnect or
		// disponeAllConnect resets it; Retry calls onRetry_asset and Title calls onTitle_asset.
		nErrorWindowId	= Singleton<MC_WindowMng>.getInstance.addCommonPrefab
			( MC_WindowMng.E_ADD_MODE.ADD, "Win_Error", cParam, MC_WindowMng.E_BTN_TYPE.TWO, 0.0f
			, new MC_WindowMng.OnButtonClick(apiBase.onRetry_asset)
			, new MC_WindowMng.OnButtonClick(apiBase.onTitle_asset)
			, null, null );
		Singleton<MC_IconConnect>.getInstance.hide(false);

		return true;
	}
	/// <summary>クライアントエラー時の処理</summary>
	/// <param name="apiBase">API管理クラス</param>
	/// <param name="asset">AssetBundleCreateRequest</param>
	public bool isClientError_asset(MC_ApiBase apiBase, AssetBundleCreateRequest asset)
	{
		if (0 != nErrorWindowId)
		{
			// 既に表示している
			return true;
		}

		// Unlike isClientError, this opens no window: a null request, or one without a loaded
		// bundle, returns true, the latter after logging its progress.
		if (null != asset)
		{
			if (null != asset.assetBundle)
			{
				return false;
			}
			Debug.Log(apiBase.wwwUnit.sUrl + " : " + asset.progress);
		}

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
		// Milliseconds are appended without padding, so 7 ms adds one digit and 700 ms adds three,
		// and the ID length varies.
		return sUuid + cDate.ToString("yyyyMMddHHmmss") + cDate.Millisecond;
	}
	/// <summary>オンラインヒストリー用の日付を作成します</summary>
	/// <returns>日付文字列</returns>
	public string createDate()
	{
		// 戻り値を返却
		return System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
	}


	/// <summary>通信中かどうか</summary>
	/// <returns>通信中かどうか</returns>
	public bool isConnect()
	{
		return (0 < dicApi.Count);
	}
	/// <summary>通信の進行度合い</summary>
	public float getProgressValue()
	{
		// Returns 0 when nothing is queued, when no download is marked as connecting, or when that
		// entry or its wwwUnit is gone; bundles served from memory never set sConectKey, so they
		// report 0.
		if ((false == isConnect()) || string.IsNullOrEmpty(sConectKey) || (false == dicApi.ContainsKey(sConectKey)) || (null == dicApi[sConectKey].wwwUnit))
		{
			return 0.0f;
		}

		return dicApi[sConectKey].wwwUnit.getProgress();
	}
}
