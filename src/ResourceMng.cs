/*
 * Caches Unity Resources loads under caller-chosen keys: single objects in dicResource, arrays in
 * dicResources. loadAsync records a null placeholder and a pending request; Update copies finished
 * requests' assets into dicResource, which is when isLoad turns true. Keys are looked up before
 * paths, so a key already cached returns its stored value whatever path is passed.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * アプリ内リソース管理
 * Resources.loadを自己管理する
 */


public class ResourceMng : SingletonMono<ResourceMng>
{
	private Dictionary<string, Object>  dicResource;  // リソース
    private Dictionary<string, Object[]> dicResources;  // リソース
    private Dictionary<string, ResourceRequest>            dicResRequest; // リソースリクエスト

    #region MonoBehaviour

    void Awake()
    {
        dicResource = new Dictionary<string, Object>();
        dicResources = new Dictionary<string, Object[]>();
        dicResRequest = new Dictionary<string, ResourceRequest>();
    }

    // Use this for initialization
	void Start () 
    {
	
	}

	void OnDestroy()
	{

	}
	
	// Update is called once per frame
	void Update () 
    {
        // クリアチェック
        if( null == dicResRequest || 0 == dicResRequest.Count )
            return;

        // Iterates a copy because finished requests are removed from dicResRequest inside the
        // loop.
        foreach( KeyValuePair<string, ResourceRequest> item in new List<KeyValuePair<string, ResourceRequest>>( dicResRequest ) )
        {
            ResourceRequest req = item.Value;

            if( true != req.isDone )
                continue;

            dicResource[item.Key] = req.asset;
            dicResRequest.Remove( item.Key );
        }
	}

    #endregion

    #region 外部

    /// <summary>
    /// リソースを追加する
    /// </summary>
    public void add(string sKey, Object objRes)
    {
        // 同じキーはダメ
        if( true == dicResource.ContainsKey( sKey ) )
            return;

        // The first object stored under a key wins; later adds with that key are ignored.
        dicResource.Add( sKey, objRes );
    }

    public void add(string sKey, Object[] objRes)
    {
        // 同じキーはダメ
        if( true == dicResources.ContainsKey( sKey ) )
            return;

        dicResources.Add(sKey, objRes);
    }

    /// <summary>
    /// Resourceから読み込む
    /// </summary>
    public Object load(string sKey, string sPath)
    {
        // A cached null also counts as a hit, so a path that failed to load is not retried under
        // the same key. Example: load("icon","a") then load("icon","b") returns the "a" asset.
        if( true == dicResource.ContainsKey( sKey ) )
            return dicResource[sKey];

        dicResource.Add( sKey, null );
        dicResource[sKey] = Resources.Load( sPath );

        return dicResource[sKey];
    }

    /// <summary>
    /// Resourceから読み込む
    /// </summary>
    public Object load<T>(string sKey, string sPath) where T : Object
    {
        // Shares dicResource with the non-generic load, so both see the same keys.
        if( true == dicResource.ContainsKey( sKey ) )
            return dicResource[sKey];

        dicResource.Add( sKey, null );
        dicResource[sKey] = Resources.Load<T>( sPath );

        return dicResource[sKey];
    }

    /// <summary>
    /// Resourceから読み込む
    /// </summary>
    public Object[] loadAll(string sKey, string sPath)
    {
        if (true == dicResources.ContainsKey(sKey))
            return dicResources[sKey];

        dicResources.Add(sKey, null);
        dicResources[sKey] = Resources.LoadAll(sPath);

        return dicResources[sKey];
    }

    /// <summary>
    /// Resourceから読み込む
    /// </summary>
    public Object[] loadAll<T>(string sKey, string sPath) where T : Object
    {
        // Arrays are cached apart from single objects, so the same key can exist in both
        // dictionaries.
        if( true == dicResources.ContainsKey(sKey) )
            return dicResources[sKey];

        dicResources.Add( sKey, null );
        dicResources[sKey] = Resources.LoadAll< T >( sPath );

        return dicResources[sKey];
    }

    /// <summary>
    /// Resourceから非同期で読み込む
    /// </summary>
    public void loadAsync(string sKey, string sPath)
    {
        // Returns at once if the key exists, including from a synchronous load; until Update sees
        // the request done, getResource returns null for this key.
        if( true == dicResource.ContainsKey( sKey ) )
            return;

        dicResource.Add( sKey, null );
        dicResRequest.Add( sKey, null );
        dicResRequest[sKey] = Resources.LoadAsync( sPath );
    }

    /// <summary>
    /// ロードされているかチェックする
    /// </summary>
    public bool isLoad(string sKey)
    {
        if( true != dicResource.ContainsKey( sKey ) )
            return false;
        // A key holding a null placeholder or a failed load reads as not loaded.
        if( null == dicResource[sKey] )
            return false;

        return true;
    }

    /// <summary>
    /// リソースを取得する
    /// </summary>
    public Object getResource(string sKey)
    {
        if( true != dicResource.ContainsKey(sKey) )
            return null;

        return dicResource[sKey];
    }
    public Object[] getResources(string sKey)
    {
        if (true != dicResources.ContainsKey(sKey))
            return null;

        return dicResources[sKey];
    }
    /// <summary>
    /// リソースを破棄する
    /// </summary>
    public void unload(string sKey)
    {
        if( true != dicResource.ContainsKey( sKey ) )
            return;

        // Only the cache entry is dropped; the asset itself is released by unload_unused once
        // nothing else references it.
        dicResource[sKey] = null;
        dicResource.Remove( sKey );
    }

    public void unloads(string sKey)
    {
        if (true != dicResources.ContainsKey(sKey))
            return;

        dicResources[sKey] = null;
        dicResources.Remove(sKey);
    }

    /// <summary>
    /// アンロード
    /// </summary>
    public void unload_unused()
    {
        Resources.UnloadUnusedAssets();
    }
    #endregion
}
