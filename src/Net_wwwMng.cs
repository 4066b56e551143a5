/*
 * Queues requests under string keys and drives them from Update: request() stores a unit in WAIT,
 * the next frame starts it and marks it CONNECT, and the unit's own coroutine later moves it to
 * DONE, DISPOSE or FAIL, after which Update drops it from the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Net_wwwMng : SingletonMono<Net_wwwMng>
{
	
	// クライアントエラー
	public enum E_CLIENT_ERROR
	{
		CANCEL,                 // キャンセル
		TIMEOUT,                // タイムアウト
		CONNECT_ERROR,          // HTTP通信エラー
	};
	
    public enum E_CONNECT_TYPE
    {
        PHP,
        ASSET
    }

    public enum E_WWW_STATE
	{
		NONE = 0,
		WAIT,	
        CONNECT,
		DONE,
        DISPOSE,
		FAIL,		
	}
	
	Dictionary<string, Net_wwwUnit> dicWWW;     // wwwリスト
	
	#region MonoBehaviour

	/// <summary>
	/// スタート前に呼び出される
	/// </summary>
	void Awake()
	{
		dicWWW     = new Dictionary<string, Net_wwwUnit>();
	}

	/// <summary>
	/// スタート時に呼び出される
	/// </summary>
	void Start () {
	
	}
	
	/// <summary>
	/// 破棄時に呼ばれる
	/// </summary>
	void OnDestroy()
	{
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update () 
	{
        if( null == dicWWW || 0 == dicWWW.Count )
            return;

        // Only ten entries are handled per frame, and entries still connecting count toward that
        // limit.
        int i = 0;

        foreach( KeyValuePair<string, Net_wwwUnit> item in dicWWW )
        {
            // 1フレーム内で通信制限
            if( 10 <= i )
                break;

			switch( item.Value.state )
			{
                case E_WWW_STATE.WAIT:    // リクエスト
				{
                    // すぐに通信を行う
                    item.Value.request();
                    item.Value.state = E_WWW_STATE.CONNECT;
				}
				break;
				case E_WWW_STATE.CONNECT: // 通信中
				{				
				}
				break;
                case E_WWW_STATE.DONE:  // 通信完了
                case E_WWW_STATE.DISPOSE:  // キャンセル
				case E_WWW_STATE.FAIL:    // 通信失敗
				{
                    // リクエストリストから外す
                    dicWWW.Remove( item.Key );
                    // Returning right after Remove keeps the loop from continuing over a modified
                    // dictionary, so at most one finished unit is dropped per frame.
                    return;
				}
			}

            i++;
        }
	}
	#endregion
	
	#region 外部
	
	/// <summary>
	/// 立ち上げ
	/// </summary>
	public void init()
	{
		
	}
	
	/// <summary>
	/// 後片付け
	/// </summary>
	public void remove()
	{
	}
	
	/// <summary>
	/// リクエスト
	/// </summary>
	public void request(string sKey, Net_wwwUnit unit)
	{
        // リストに追加して一旦待ち
		dicWWW.Add( sKey, unit );
        // A key already queued makes the Add above throw; setting WAIT is what lets the next
        // Update start the unit.
        unit.state = E_WWW_STATE.WAIT;
	}
	
	#endregion
}
