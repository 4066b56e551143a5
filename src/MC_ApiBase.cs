/*
 * Base for the request classes: it owns the Net_wwwUnit and routes its done, fail and dispose
 * events into the virtual onCompleted. Subclasses set params and URL in their constructors and
 * call isError, which checks the transport, decrypts and parses the reply, and checks the server
 * RESULT. The window handlers report failure, close windows, and either reconnect or go to the
 * title scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class MC_ApiBase
{
	public delegate void OnSuccess ( bool bError );
	public delegate void OnAssetSuccess ( string sKey, AssetBundle assetBundle );
	public delegate void OnAssetSuccess_inKeyword ( string sKey, AssetBundle assetBundle, object objKeyword );
	public MC_ApiMng.E_API_STATE eApiState;
	public Net_wwwUnit wwwUnit;
	public OnSuccess onConnected;
	public OnAssetSuccess onAssetConnected;
	public OnAssetSuccess_inKeyword onAssetConnected_inKeyword;
	public string sTransactionId;
	/// <summary>
	/// Filled by _deserialize inside isError; subclasses read it only after isError returns false.
	/// </summary>
	protected Dictionary<string, object> dicJson;
	public string sKey; // AssetBundle
	public object objKeyword; // AssetBundle

	public MC_ApiBase ()
	{
		this.eApiState = MC_ApiMng.E_API_STATE.NONE;
		this.wwwUnit = new Net_wwwUnit( SingletonMono<Net_wwwMng>.getInstance );
		this.onAssetConnected = null;
		this.onAssetConnected_inKeyword = null;
		
		// All three outcomes reach onCompleted, so a disposal arrives there with www null.
		this.wwwUnit.onDone = ( WWW www ) => { this.onCompleted( www ); };
		this.wwwUnit.onFail = ( WWW www ) => { this.onCompleted( www ); };
		this.wwwUnit.onDisposed = () => { this.onCompleted( null ); };
	}

	/// <summary>
	/// API名
	/// </summary>
	/// <value>The name of the key.</value>
	public string keyName
	{
		get { return this.GetType().Name; }
	}

	/// <summary>
	/// Phpのファイル名
	/// </summary>
	/// <value>The name of the php.</value>
	public string phpName
	{
		// Example: for LogAPI this is "/LogAPI.php", so renaming a subclass changes its request
		// URL.
		get { return "/" + this.keyName + ".php"; }
	}

	~MC_ApiBase ()
	{
		this.wwwUnit = null;
	}

	private void _deserialize ( string sJson )
	{
		Debug.Log(sJson.Length);
		
		EncryptDecrypt256 ed256 = new EncryptDecrypt256();
		// The reply is decrypted before MiniJSON parses it, and the result is cast to a
		// dictionary, so the decrypted text must be a JSON object.
		string sJsonDec = ed256.DecryptRJ256( sJson );
		
		this.dicJson =(Dictionary<string, object>)MiniJSON.Json.Deserialize ( sJsonDec );
	}

	/// <summary>
	/// Raises the completed event.
	/// </summary>
	/// <param name="www">Www.</param>
	/// WWWデータ取得時のイベント（通信に成功したらイベント発火されるから、その結果はここでキャッチ）
	public virtual void onCompleted ( WWW www )
	{
	}

	/// <summary>
	/// Raises the retry event.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="eBtnType">基本的に使わない引数</param>
	public virtual void onRetry ( GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType )
	{
		// The caller hears false before the retry window closes and the manager reconnects.
		this.onConnected ( false );
		MC_WindowMng.getInstance.closeWindow ( go.GetComponent<MC_WinBase> ().getPrevWindowId () );
		MC_ApiMng.getInstance.reConnect ();
	}
	
	public virtual void onRetry_asset ( GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType )
	{
		// Only one asset callback runs, with a null bundle: the plain one if set, otherwise the
		// one that also passes objKeyword.
		if ( this.onAssetConnected != null )
		{
			this.onAssetConnected ( this.sKey, null );
		}
		else
		{
			this.onAssetConnected_inKeyword ( this.sKey, null, this.objKeyword );
		}
		MC_WindowMng.getInstance.closeWindow ( go.GetComponent<MC_WinBase> ().getPrevWindowId () );
		MC_ApiAssetMng.getInstance.reConnect ();
	}
	
	// API終わったらタイトルに戻る
	public virtual void onTitle ( GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType )
	{
		this.onConnected ( false );
		// The state is marked COMPLETE before every connection is cancelled and the title scene
		// loads; onTitle_asset does the same without the fade.
		this.eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
		MC_ApiMng.getInstance.cancelConnect_all();
		MC_WindowMng.getInstance.closeWindow ( 0 );
		MC_Loading.getInstance.drawFade();
		MC_GameMain.getInstance.changeScene ( MC_GameMain.E_SCENE.TITLE );
	}
	
	public virtual void onTitle_asset ( GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType )
	{
		if ( this.onAssetConnected != null )
		{
			this.onAssetConnected ( this.sKey, null );
		}
		else
		{
			this.onAssetConnected_inKeyword ( this.sKey, null, this.objKeyword );
		}
		this.eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
		MC_ApiAssetMng.getInstance.cancelConnect_all();
		MC_WindowMng.getInstance.closeWindow ( 0 );
		MC_GameMain.getInstance.changeScene ( MC_GameMain.E_SCENE.TITLE );
	}
	
	// ストアへ移る時はウィンドウを閉じる
	public virtual void onStore ( GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType )
	{
		// The window closes but eApiState is left as it is.
		this.onConnected ( false );
		MC_WindowMng.getInstance.closeWindow ( go.GetComponent<MC_WinBase> ().getPrevWindowId () );
	}

	protected bool isError ( WWW www, bool bResult = true )
	{
		if ( MC_ApiMng.getInstance.isClientError ( this, www ) )
		{
			this.eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return true;
		}
		
		this._deserialize ( www.text );

		// With bResult false only the transport is checked; a reply without RESULT also counts as
		// success.
		if ( !bResult )
		{
			return false;
		}

		if ( !this.dicJson.ContainsKey( "RESULT" ) )
		{
			return false;
		}
		// RESULT goes into game data first because isServerError is given MC_GameData.cResult.
		MC_GameData.getInstance.setParam<RESULT>( (Dictionary<string, object>)this.dicJson [ "RESULT" ] );
		if ( MC_ApiMng.getInstance.isServerError ( this, MC_GameData.getInstance.cResult ) )
		{
			Debug.Log("ERROR CODE : " + ((Dictionary<string, object>)this.dicJson [ "RESULT" ])["CODE"]);
			this.eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return true;
		}

		return false;
	}
}
