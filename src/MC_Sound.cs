/*
 * Loads and plays sound clips through asset bundles. init must run first, because it creates both
 * dictionaries. setup fills dicSound from the locally stored M_SOUND rows keyed by ASSET_NAME, so
 * the single-name overloads can look up each clip's ASSET_PATH. Each request finds the bundle
 * entry by lower-cased asset name, registers a GetAssetBundleAPI under a name built from the
 * bundle name and requests it. The matching private callback then loads the clip into AudioMng,
 * counts it in dicSoundKey and, for BGM and SE, plays it; clips AudioMng already holds are played
 * or skipped without a new request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//====================================================================================================
public class MC_Sound : Singleton<MC_Sound>
{
    Dictionary<string, M_SOUND> dicSound;
    /// <summary>
    /// Per-clip counter, raised each time a callback stores the clip. loadAudioClip and
    /// loadAudioClip_notUnload skip a request when AudioMng already has the clip and its count is
    /// above 0; releaseAsset clears the counter.
    /// </summary>
    Dictionary<string, int> dicSoundKey;

    /// <summary>
    /// Fade time handed to playBGM once an asynchronously loaded BGM arrives. A later loadPlayBGM
    /// call made before that callback overwrites it.
    /// </summary>
    float fFadeTimeBGM;

    //======================================================================

    public void init() {
        dicSound = new Dictionary<string, M_SOUND>();
        dicSoundKey = new Dictionary<string, int>();
    }

    public void releaseAsset() {
        Singleton<AudioMng>.getInstance.unloadAudioClip();
        dicSoundKey.Clear();
    }

    public void setup() {
        List<M_SOUND> lisSound = Singleton<MC_LocalData>.getInstance.loadData<M_SOUND>(null);

        fFadeTimeBGM = 0;

        dicSound.Clear();

        for (int i = 0; i < lisSound.Count; ++i) {
            // Add throws on a duplicate ASSET_NAME, so asset names in M_SOUND must be unique.
            dicSound.Add(lisSound[i].ASSET_NAME, lisSound[i]);
        }
    }

    //----------------------------------------------------------------------
    private void _loadAssetAudioClip_notUnload(string sKey, AssetBundle assetBundle, object objKeyword) {
        string sName = (string)objKeyword;

        if(null == assetBundle) {
            // A null bundle only logs and returns, so nothing is counted or stored.
            Debug.Log(sKey+" : _loadAssetAudioClip_notUnload Error : "+objKeyword);
            return;
        }

        if(dicSoundKey.ContainsKey(sName)) {
            dicSoundKey[sName]++;
        } else {
            dicSoundKey.Add(sName, 1);
        }
        // The clip is loaded from the bundle AssetBundleMng holds under sKey, not from the
        // assetBundle argument. It is stored in AudioMng under the same name used as the counter
        // key.
        Singleton<AudioMng>.getInstance.setAudioClip(sName, Singleton<AssetBundleMng>.getInstance.getAssetBundle(sKey).LoadAsset<AudioClip>(sName), AudioMng.E_LOAD_TYPE.GAME);
    }

    //----------------------------------------------------------------------
    private void _loadAssetAudioClip(string sKey, AssetBundle assetBundle, object objKeyword) {
        if(null == assetBundle) {
            Debug.Log(sKey+" : _loadAssetAudioClip Error : "+objKeyword);
            return;
        }
        _loadAssetAudioClip_notUnload(sKey, assetBundle, objKeyword);
        // The bundle is unloaded right after its clip is stored; the _notUnload callback does not
        // unload it.
        Singleton<AssetBundleMng>.getInstance.unload(sKey, false);
    }

    //----------------------------------------------------------------------
    private void _playAssetBgm(string sKey, AssetBundle assetBundle, object objKeyword) {
        string sName = (string)objKeyword;

        if(null == assetBundle) {
            Debug.Log(sKey+" : _playAssetBgm Error : "+objKeyword);
            return;
        }

        if(dicSoundKey.ContainsKey(sName)) {
            dicSoundKey[sName]++;
        } else {
            dicSoundKey.Add(sName, 1);
        }
        Singleton<AudioMng>.getInstance.setAudioClip(sName, Singleton<AssetBundleMng>.getInstance.getAssetBundle(sKey).LoadAsset<AudioClip>(sName), AudioMng.E_LOAD_TYPE.GAME);

        // The current BGM is stopped at once, then the new one starts with the fade time saved by
        // loadPlayBGM.
        Singleton<AudioMng>.getInstance.stopBGM(0);
        Singleton<AudioMng>.getInstance.playBGM(sName, fFadeTimeBGM);
    }

    //----------------------------------------------------------------------
    private void _playAssetSe(string sKey, AssetBundle assetBundle, object objKeyword) {
        string sName = (string)objKeyword;

        if(null == assetBundle) {
            Debug.Log(sKey+" : _playAssetSe Error : "+objKeyword);
            return;
        }

        if(dicSoundKey.ContainsKey(sName)) {
            dicSoundKey[sName]++;
        } else {
            dicSoundKey.Add(sName, 1);
        }
        Singleton<AudioMng>.getInstance.setAudioClip(sName, Singleton<AssetBundleMng>.getInstance.getAssetBundle(sKey).LoadAsset<AudioClip>(sName), AudioMng.E_LOAD_TYPE.GAME);
        Singleton<AudioMng>.getInstance.playSE(sName);
    }


    //======================================================================
    public void loadAudioClip(string sAudioName, string sAssetName) {
        if(Singleton<AudioMng>.getInstance.isLoadAudioClip(sAudioName)) {
            // dicSoundKey must hold an entry for any clip AudioMng reports as loaded, or this
            // indexer throws.
            if(0 < dicSoundKey[sAudioName]) {
                return;
            }
        }
        M_ASSET_BUNDLE_LIST_2 mAssetBundleList;
        GetAssetBundleAPI api;

        // The bundle list is keyed by lower-case asset name, and an unknown name throws
        // KeyNotFoundException.
        mAssetBundleList = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[sAssetName.ToLower()];
        api = new GetAssetBundleAPI(mAssetBundleList, new MC_ApiBase.OnAssetSuccess_inKeyword(_loadAssetAudioClip), sAudioName);
        // The API is created and then requested under the same name, so both calls must build that
        // name identically.
        Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_"+mAssetBundleList.ASSET_BUNDLE_NAME, api);
        Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_"+mAssetBundleList.ASSET_BUNDLE_NAME);
    }

    //----------------------------------------------------------------------
    public void loadAudioClip_notUnload(string sSeName) {
        if(!dicSound.ContainsKey(sSeName)) {
            return;
        }
        loadAudioClip_notUnload(sSeName, dicSound[sSeName].ASSET_PATH);
    }

    //----------------------------------------------------------------------
    public void loadAudioClip_notUnload(string sAudioName, string sAssetName) {
        // Null or empty names return without any request.
        if(string.IsNullOrEmpty(sAudioName) || string.IsNullOrEmpty(sAssetName)) {
            return;
        }
        if(Singleton<AudioMng>.getInstance.isLoadAudioClip(sAudioName)) {
            if(0 < dicSoundKey[sAudioName]) {
                return;
            }
        }
        M_ASSET_BUNDLE_LIST_2 mAssetBundleList;
        GetAssetBundleAPI api;

        mAssetBundleList = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[sAssetName.ToLower()];
        api = new GetAssetBundleAPI(mAssetBundleList, new MC_ApiBase.OnAssetSuccess_inKeyword(_loadAssetAudioClip_notUnload), sAudioName);
        Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_"+mAssetBundleList.ASSET_BUNDLE_NAME, api);
        Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_"+mAssetBundleList.ASSET_BUNDLE_NAME);
    }

    //----------------------------------------------------------------------
    public void loadPlayBGM(string sBgmName, float fFadeTimeBGM = 0) {
        // Unlike loadPlaySE, this overload does not check dicSound, so an unknown name throws.
        loadPlayBGM(sBgmName, dicSound[sBgmName].ASSET_PATH, fFadeTimeBGM);
    }

    //----------------------------------------------------------------------
    public void loadPlayBGM(string sBgmName, string sAssetName, float fFadeTimeBGM = 0) { 
        // Saved before the branch, because the asynchronous path reads it later in _playAssetBgm.
        this.fFadeTimeBGM = fFadeTimeBGM;

        // An already loaded clip is played at once, without checking dicSoundKey.
        if(Singleton<AudioMng>.getInstance.isLoadAudioClip(sBgmName)) {
            Singleton<AudioMng>.getInstance.stopBGM(0);
            Singleton<AudioMng>.getInstance.playBGM(sBgmName, this.fFadeTimeBGM);
            return;
        }
            
        M_ASSET_BUNDLE_LIST_2 mAssetBundleList;
        GetAssetBundleAPI api;

        mAssetBundleList = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[sAssetName.ToLower()];
        api = new GetAssetBundleAPI(mAssetBundleList, new MC_ApiBase.OnAssetSuccess_inKeyword(_playAssetBgm), sBgmName);
        Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_"+mAssetBundleList.ASSET_BUNDLE_NAME, api);
        Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_"+mAssetBundleList.ASSET_BUNDLE_NAME);
    }

    //----------------------------------------------------------------------
    public void loadPlaySE(string sSeName) {
        if(!dicSound.ContainsKey(sSeName)) {
            return;
        }
        loadPlaySE(sSeName, dicSound[sSeName].ASSET_PATH);
    }

    //----------------------------------------------------------------------
    public void loadPlaySE(string sSeName, string sAssetName) { 
        // A loaded clip plays immediately. Otherwise _playAssetSe plays it once the bundle
        // arrives, so the sound starts later than the call.
        if(Singleton<AudioMng>.getInstance.isLoadAudioClip(sSeName)) {
            Singleton<AudioMng>.getInstance.playSE(sSeName);
            return;
        }

        M_ASSET_BUNDLE_LIST_2 mAssetBundleList;
        GetAssetBundleAPI api;

        mAssetBundleList = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[sAssetName.ToLower()];
        api = new GetAssetBundleAPI(mAssetBundleList, new MC_ApiBase.OnAssetSuccess_inKeyword(_playAssetSe), sSeName);
        Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_"+mAssetBundleList.ASSET_BUNDLE_NAME, api);
        Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_"+mAssetBundleList.ASSET_BUNDLE_NAME);
    }

    //----------------------------------------------------------------------
    public void  stopSE() {
        Singleton<AudioMng>.getInstance.stopSE();
    }

    //======================================================================
    public Dictionary<string, M_SOUND> getSoundList() {
        // Returns the same dictionary that setup fills, so changes made by the caller affect the
        // lookups here.
        return dicSound;
    }
}
