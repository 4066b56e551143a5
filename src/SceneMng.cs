/*
 * Switches scenes and records the previous name. A name containing "/" is treated as a Resources
 * prefab path: changeScene first loads the Empty scene, then instantiates the prefab into it,
 * while addScene instantiates it into the current scene. Any other name is loaded as a Unity
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;  

public class SceneMng : Singleton<SceneMng> {
	
	// 空のScene
	private const string	EMPTY_SCENE = "Empty";
	
	private string						sCurrentScene;  // 現在のシーン
	private string						sPrevScene;     // 前のシーン
	
	private MonoBehaviour				mono;           // コールバック用
	
	// シーンの状態
	private enum E_SCENE_STATE
	{
		WAIT,
		LOADING,
		COMPLETE,
	};
	
	/// <summary>
	/// Prefabから読み込む
	/// </summary>
	private void _loadPrefabScene(string sPath)
	{
		Object obj = Resources.Load( sPath );
		Object.Instantiate( obj );
	}
	

	// Use this for initialization
	public void init() 
	{

	}
	
	// 削除
	public void remove()
	{
	}
	
	/// <summary>
	/// シーンを変更
	/// </summary>
	public IEnumerator changeScene(string sSceneName)
	{
		// Must be run as a coroutine; names are recorded before loading, so getPrevSceneName gives
		// the prior changeScene argument.
		sPrevScene       = sCurrentScene;
		sCurrentScene    = sSceneName;
		if( 0 <= sSceneName.IndexOf("/") )
		{
			yield return SceneManager.LoadSceneAsync(EMPTY_SCENE, LoadSceneMode.Single);
			_loadPrefabScene( sSceneName );
		}
		else
		{
			SceneManager.LoadScene(sSceneName);
		}

        // Runs after either branch, on every scene change.
        Singleton<AssetBundleMng>.getInstance.unload_all(true, false);
        Resources.UnloadUnusedAssets();

    }
	
	/// <summary>
	/// シーンを追加
	/// 追加したシーンは破棄する必要がある
	/// GameObject clone = Instantiate( pGameObject ) as GameObject;
	/// Destroy( clone );
	/// </summary>
	public void addScene(string sSceneName)
	{
		if( 0 <= sSceneName.IndexOf("/") )
		{
			_loadPrefabScene( sSceneName );
		}
		else
		{
			SceneManager.LoadScene(sSceneName, LoadSceneMode.Additive);
		}
	}

    /// <summary>
    /// For a prefab scene this returns "Empty", not the name passed to changeScene.
    /// </summary>
    public string getActiveSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }

    public string getPrevSceneName()
    {
        return sPrevScene;
    }
}
