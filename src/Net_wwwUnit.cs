/*
 * Wraps one Unity WWW request together with its body, timeout and result callbacks. The manager
 * sets state to WAIT and then calls request(), which starts a coroutine on the supplied
 * MonoBehaviour; the coroutine waits through _checkTimeout, then sets DONE, FAIL or DISPOSE and
 * invokes the matching delegate. Body data must be prepared first: setBinary turns the addParam
 * values into encrypted bytes, which take precedence over form fields added with addData or
 * addBinaryData. setSameUnit merges another unit's callbacks so one download can notify several
 * callers.
 */
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Net_wwwUnit
{
    public string sPath;
	public string sUrl;
    public string sHash;
    public string sCrc;

    public int nVersion;
    public bool bTimeout;
	public Net_wwwMng.E_CONNECT_TYPE eConnectType;

    private MonoBehaviour mono;

	private WWW www;
    private WWWForm form;

    /// <summary>
    /// Seconds before a request is abandoned; applies only when bTimeout is true and the value is
    /// above zero.
    /// </summary>
    private float fTimeout;

    private bool bDisposed;
	public Net_wwwMng.E_WWW_STATE eState; 

    private Dictionary<string, object>  dicParam;
    /// <summary>
    /// Set by setBinary; when non-null it is sent as the raw body and the form is ignored.
    /// </summary>
    private byte[] byteArray;

    public List<Net_wwwUnit> listUnitSame;
	public delegate void FinishDelegate(WWW www);
    public delegate void DisposedDelegate();

    public FinishDelegate onDone;
    public AssetBundleMng.FinishDelegate onDone_asset;
    public FinishDelegate onFail;
    public DisposedDelegate onDisposed;

    /// <summary>
    /// mono must stay alive while requests run, since the coroutines are started on it.
    /// </summary>
    public Net_wwwUnit(MonoBehaviour mono)
	{
        this.mono = mono;

		sUrl     = string.Empty;

        form     = new WWWForm();

        fTimeout = 1.0f;
        bTimeout = false;

        bDisposed = false;

        dicParam = new Dictionary<string, object>();

		// 初期状態はリクエスト状態
		eState   = Net_wwwMng.E_WWW_STATE.NONE;

		byteArray = null;

        eConnectType = Net_wwwMng.E_CONNECT_TYPE.PHP;
	}

	/// <summary>
	/// ステート
	/// </summary>
	public Net_wwwMng.E_WWW_STATE state
	{
		set
		{
			eState = value;
		}
		get
		{
			return eState;
		}
	}

    /// <summary>
    /// 破棄
    /// </summary>
    ~Net_wwwUnit()
    {
        // Removes each linked unit's callbacks from the combined delegates and clears the links.
        if( null != listUnitSame )
        {
            for( int i = 0; i < listUnitSame.Count; ++i )
            {
                if( null == listUnitSame[i] )
                    continue;

                onDone -= listUnitSame[i].onDone;
                onFail -= listUnitSame[i].onFail;
                onDisposed -= listUnitSame[i].onDisposed;

                listUnitSame[i].onDone = null;
                listUnitSame[i].onFail = null;
                listUnitSame[i].onDisposed = null;
                listUnitSame[i] = null;
            }

            listUnitSame.Clear();
            listUnitSame = null;
        }
        onDone = null;
        onFail = null;
        onDisposed = null;
    }

    /// <summary>
    /// 非同期で通信を行うコルーチン
    /// </summary>
	private IEnumerator _requestCoroutine()
	{
        // Body choice: encrypted bytes from setBinary first, else form fields if any were added,
        // else a plain GET.
        Debug.Log("ApiRequest : " + sUrl);

        //リクエスト
        if( null != byteArray )
            www = new WWW( sUrl, byteArray );
        else if( 0 < form.data.Length )
            www = new WWW( sUrl, form );
        else
            www = new WWW( sUrl );

        // 通信待ち
        yield return mono.StartCoroutine( _checkTimeout() );

        // 明示的に切られた
        if( true == bDisposed )
        {
            // The state changes even without a handler, so the manager can take the unit
            // out of its list.
            eState = Net_wwwMng.E_WWW_STATE.DISPOSE;
            if( null != onDisposed )
            {
                onDisposed();
            }
        }

        // エラー無しで通信が終わった場合
        else if( string.IsNullOrEmpty( www.error ) )
        {
			eState = Net_wwwMng.E_WWW_STATE.DONE;
			if( null != onDone )
			{
				onDone( www );
			}
        }
        // 通信エラー
        else
        {
			eState = Net_wwwMng.E_WWW_STATE.FAIL;
			if( null != onFail )
			{
				onFail( www );
			}
        }

        // しっかり破棄を行わないと、manifest.txtが残ってしまう
        www = null;
	}

    /// <summary>
    /// 非同期でアセットを取得するコルーチン
    /// </summary>
    private IEnumerator _requestAssetBundleCoroutine()
    {
        Debug.Log("ApiRequest(AssetBundle) : " + sUrl);

        //リクエスト
        www = new WWW( sUrl );

        // 通信待ち
        yield return mono.StartCoroutine( _checkTimeout() );

        // 明示的に切られた
        if( true == bDisposed )
        {
            eState = Net_wwwMng.E_WWW_STATE.DISPOSE;
            if( null != onDisposed )
            {
                onDisposed();
            }
        }

        // エラー無しで通信が終わった場合
        else if( string.IsNullOrEmpty( www.error ) )
        {
            eState = Net_wwwMng.E_WWW_STATE.DONE;
            if( null != onDone )
            {
                // Linked units are marked DONE before the shared callback runs, so each one
                // reports DONE alongside this unit.
                if( null != listUnitSame )
                {
                    for( int i = 0; i < listUnitSame.Count; i++ )
                    {
                        listUnitSame[i].eState = Net_wwwMng.E_WWW_STATE.DONE;
                    }
                }
                onDone( www );
            }
        }
        // 通信エラー
        else
        {
            eState = Net_wwwMng.E_WWW_STATE.FAIL;
            if( null != onFail )
            {
                onFail( www );
            }
        }

        // しっかり破棄を行わないと、manifest.txtが残ってしまう
        www = null;
    }

    /// <summary>
    /// タイムアウトの確認
    /// </summary>
    private IEnumerator _checkTimeout()
    {
        // Polls once per frame until the download finishes or the unit is disposed. Example:
        // bTimeout true, fTimeout 1.0, start at Time.time 5.0; at 6.1 the elapsed 1.1 exceeds 1.0,
        // so dispone() runs and the caller sees DISPOSE, not FAIL.
        float _fStartTime = Time.time;

        while (false == bDisposed && false == www.isDone)
        {
            if( true == bTimeout && 0.0f < fTimeout && fTimeout < ( Time.time - _fStartTime ) )
            {
                dispone();
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// ヘッダー情報の受け渡し
    /// </summary>
    public void addHeader(string sHeaderName, string sValue)
    {

    }

    /// <summary>
    /// ユーザーデータを渡せる
    /// </summary>
    public void addData(string sFieldName, string sValue)
    {
        form.AddField(sFieldName, sValue);
    }

    /// <summary>
    /// ユーザーデータを渡せる(バイナリデータ)
    /// </summary>
    public void addBinaryData(string sFieldName, byte[] contents)
    {
        form.AddBinaryData(sFieldName, contents);
    }

    /// <summary>
    /// ユーザーデータを渡せる(バイナリデータ)
    /// </summary>
    public void addBinaryData(string sFieldName, byte[] contents, string sFileName)
    {
        form.AddBinaryData(sFieldName, contents, sFileName);
    }

    /// <summary>
    /// ユーザーデータを渡せる(バイナリデータ)
    /// </summary>
    public void addBinaryData(string sFieldName, byte[] contents, string sFileName, string sMimeType)
    {
        form.AddBinaryData(sFieldName, contents, sFileName, sMimeType);
    }

    /// <summary>
    /// アクセス時のパラメータ
    /// </summary>
    public void addParam(string sKey, object objValue)
    {
        // なければ追加する
        if (false == dicParam.ContainsKey(sKey))
        {
            // A repeated key overwrites the stored value, so the last value set for a key is the
            // one sent.
            dicParam.Add(sKey, objValue);
        }else
        {
            // あれば入れ替える
            dicParam[sKey] = objValue;
        }

    }

    /// <summary>
    /// リクエスト
    /// </summary>
	public void request()
    {
        // 破棄用
        bDisposed = false;

        // Each call resets the dispose flag and starts a fresh coroutine; a type other than PHP or
        // ASSET starts nothing.
        if( Net_wwwMng.E_CONNECT_TYPE.PHP == eConnectType )
        {
            mono.StartCoroutine( _requestCoroutine() );
        }
        else if( Net_wwwMng.E_CONNECT_TYPE.ASSET == eConnectType )
        {
            mono.StartCoroutine( _requestAssetBundleCoroutine() );
        }
    }

    /// <summary>
    /// 明示的リクエストの破棄
    /// </summary>
    public void dispone()
    {
        // A second call, or a call before the request started, does nothing; otherwise the
        // download is stopped and the coroutine ends as DISPOSE.
        if (null == www || true == bDisposed)
        {
            return;
        }

        www.Dispose();
        bDisposed = true;
    }

    /// <summary>
    /// バイナリーデータにする
    /// </summary>
    public void setBinary()
    {
        // With no params byteArray stays unchanged, so request() falls back to the form or a GET.
        if( 0 == dicParam.Count )
            return;

		string sJsonData = MiniJSON.Json.Serialize( dicParam );

		// 暗号処理
		EncryptDecrypt256 crypt256 = new EncryptDecrypt256();
		sJsonData = crypt256.EncryptRJ256( sJsonData );

        // The encrypted text is wrapped as a JSON string literal before UTF-8 encoding; an empty
        // result is sent as a single space.
        string sSource64 = ((LitJson.JsonData)sJsonData).ToJson();

        // バイナリーに変換
        byteArray = System.Text.Encoding.UTF8.GetBytes( ( string.Empty == sSource64 ) ? " " : sSource64 );
    }

    /// <summary>
    /// 同じユニットを登録する
    /// 通信中すでにリクエストされているURLであった場合、完了時に親が持っているメソッドが呼ばれる
    /// </summary>
    public void setSameUnit( Net_wwwUnit wwwUnit )
    {
        // Delegates are combined by value, so wwwUnit's callbacks must be assigned before this
        // call; later changes on wwwUnit are not seen.
        if( null == listUnitSame )
            listUnitSame = new List<Net_wwwUnit>();

        listUnitSame.Add( wwwUnit );

        onDone += wwwUnit.onDone;
        if (wwwUnit.onDone_asset != null) {
            onDone_asset += wwwUnit.onDone_asset;
        }
        onFail += wwwUnit.onFail;
        onDisposed += wwwUnit.onDisposed;
    }

    public float getProgress()
    {
        if( null == www )
            return 0.0f;

        return www.progress * 100.0f;
    }
}
