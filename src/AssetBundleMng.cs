/*
 * Tracks loaded Unity asset bundles by key, each tagged with a load type that decides whether an
 * ordinary unload may release it. load reads a bundle from a local file asynchronously and reports
 * the outcome through the request unit it is given; the caller then registers the bundle with add.
 * unload and unload_all release bundles and drop their entries, sparing SYS and COMMON entries
 * unless forced. init must run before any other call, because every lookup goes through the
 * dictionary it creates.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset bundle mng.
/// </summary>
public class AssetBundleMng : Singleton<AssetBundleMng> 
{
    /// <summary>
    /// Order matters: the unload methods test less-than GAME, so SYS (0) and COMMON (1) are
    /// protected and only GAME (2) is released by default.
    /// </summary>
    public enum E_LOAD_TYPE
    {
        SYS = 0,
        COMMON,
        GAME,
    };
    
    //
    // --- CLASS ---.
    //
	private class AssetInfo
	{
        public AssetBundle asset;
        public E_LOAD_TYPE eLoadType;
	};
    
    //
    // --- VARIABLE ---.
    //
    private Dictionary<string, AssetInfo> dicAsset;
    
    //
    // --- TIMEOUT ---.
    //
    public bool bTimeout;
    private float fTimeout;
	private bool  bDisposed;

    public delegate void FinishDelegate(AssetBundleCreateRequest asset);

	private IEnumerator _checkTimeout(AssetBundleCreateRequest asset) {
        float _fStartTime = Time.time;
        while (bDisposed == false && asset.isDone == false)
        {
            if (bTimeout && 0 < fTimeout && fTimeout < Time.time - _fStartTime)
            {
                bDisposed = true;
                break;
            }
            yield return null;
        }
    }

    // MARK : -.
    
    public void init()
    {
        dicAsset    = new Dictionary<string, AssetInfo>();
        fTimeout    = 1.0f;
        bTimeout    = false;
        bDisposed   = false;
    }

    public void remove()
    {
        dicAsset = null;
    }

    /// <summary>
    /// For a key already present only the bundle is replaced and the first load type is kept, so
    /// re-adding a SYS bundle with the default GAME type leaves it protected.
    /// </summary>
    public void add( string sKey, AssetBundle assetBundle, E_LOAD_TYPE eType = E_LOAD_TYPE.GAME ) 
    {
        if ( false == dicAsset.ContainsKey(sKey) ) {
            AssetInfo _assetInfo = new AssetInfo();
            _assetInfo.eLoadType = eType;
            _assetInfo.asset = assetBundle;
            dicAsset.Add(sKey, _assetInfo );
        } 
        else {
            dicAsset[sKey].asset = assetBundle;
        }
    }

    // MARK : -.
    
    public void save( string sPath, byte[] data )
    {
        File.WriteAllBytes(sPath, data);
    }

    /// <summary>
    /// A missing file skips loading and leaves the request null, which counts as failure; the
    /// callback runs in both outcomes and gets null in that case. On success the units in
    /// listUnitSame are marked DONE too, while on failure only this unit is marked FAIL.
    /// </summary>
    public IEnumerator load( string sPath, Net_wwwUnit wwwUnit )
    {
        Debug.Log("AssetBundle Load : " + sPath);

        AssetBundleCreateRequest _asset = null;
        if ( File.Exists(sPath) )
        {
			_asset = AssetBundle.LoadFromFileAsync(sPath);
            // Yielding the request suspends the coroutine until the asynchronous load completes,
            // so assetBundle is read only after that.
            yield return _asset;
        }
        
        if ( null != _asset && null != _asset.assetBundle )
        {
			wwwUnit.state = Net_wwwMng.E_WWW_STATE.DONE;
            if ( null != wwwUnit.listUnitSame )
            {
                for ( int i = 0; i < wwwUnit.listUnitSame.Count; ++i )
                {
                    wwwUnit.listUnitSame[i].eState = Net_wwwMng.E_WWW_STATE.DONE;
                }
            }
        }
        else {
            wwwUnit.state = Net_wwwMng.E_WWW_STATE.FAIL;
        }
        
        if (null != wwwUnit.onDone_asset)
        {
            wwwUnit.onDone_asset( _asset );
        }
    }

    public void delete( string sPath )
    {
        if (File.Exists( sPath ) ) {
            File.Delete( sPath );
        }
    }

    // MARK : -.
    
    public void unload( string sKey, bool unloadAllLoadedObjects = false, bool bForcing = false ) 
    {
        // Unknown keys are ignored. Without bForcing, a SYS or COMMON entry returns here and stays
        // tracked, while a GAME entry is unloaded and removed; unloadAllLoadedObjects true also
        // destroys objects already loaded from the bundle.
        if (!dicAsset.ContainsKey(sKey)) {
            return;
        }
        if (null != dicAsset[sKey]) {
            if (false == bForcing) {
                if (E_LOAD_TYPE.GAME > dicAsset[sKey].eLoadType) {
                    return;
                }
            }
            dicAsset[sKey].asset.Unload(unloadAllLoadedObjects);
            dicAsset[sKey].asset = null;
            dicAsset[sKey] = null;
        }

        dicAsset.Remove(sKey);
    }

    public void unload_all( bool bAll = false, bool unloadAllLoadedObjects = true ) 
    {
        // Keys are copied first so the loops can overwrite and remove entries while walking them.
        // Example: with one SYS and one GAME bundle and bAll false, only the GAME bundle is
        // unloaded and dropped.
        List<string> listKey = new List<string>(dicAsset.Keys);
        for ( int i = 0; i < listKey.Count; ++i )
        {
            if ( null == dicAsset[listKey[i]] ) { continue; }
            if ( false == bAll ) {
                if ( E_LOAD_TYPE.GAME > dicAsset[listKey[i]].eLoadType ) { continue; }
            }
            dicAsset[listKey[i]].asset.Unload(unloadAllLoadedObjects);
            dicAsset[listKey[i]].asset = null;
            dicAsset[listKey[i]] = null;
        }
        // Entries that were unloaded are dropped; protected entries that were skipped stay
        // tracked with their bundles loaded.
        for ( int i = 0; i < listKey.Count; ++i )
        {
            if ( null == dicAsset[listKey[i]] ) { dicAsset.Remove(listKey[i]); }
        }
    }

    public AssetBundle getAssetBundle( string sKey ) {
        if (!dicAsset.ContainsKey(sKey)) {
            return null;
        }
        return dicAsset[sKey].asset;
    }
    
    public bool isAssetBundle( string sKey ) {
        if (!dicAsset.ContainsKey(sKey) || dicAsset.ContainsKey(sKey) && dicAsset[sKey] == null ) {
            return false;
        }
        return true;
    }
    
    public void logLoadAssetBundle() {
        if (null == dicAsset) {
            Debug.Log("Not Instance AssetBundleMng!");
            return;
        }
        foreach ( string key in dicAsset.Keys ) {
            Debug.Log(key);
        }
    }
}
