/*
 * Holds the game-wide loop: it keeps this object alive across scene loads, creates and initializes
 * the MC_GameMain singleton, and forwards every frame's Update to it. Scene switching starts only
 * after Unity's asset cache reports ready, and then opens the scene set in eBootScene. In debug
 * builds, errors and exceptions are written into an on-screen log panel and game time is stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;
using System;

// ゲーム全体のスクリプト
public class Main : MonoBehaviour
{
    public MC_GameMain.E_SCENE      eBootScene              = MC_GameMain.E_SCENE.BOOT;             // 起動時のシーンを指定

    // メインに利用するインスタンス
    private MC_GameMain             gameMain                    = null;
    private GameObject              goLog                       = null;

    // Use this for initialization
    void Awake()
    {
        // ゲームを終了するまで破棄しない
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start()
    {
        // ゲーム管理の生成
        gameMain = Singleton<MC_GameMain> .getInstance;
        // gameMain is set here, before the first Update call that uses it.
        gameMain.init();

        //デバッグ用ログ
        goLog = GameObject.Find("Common_Canvas/Log");
        // The log panel starts hidden and is shown only by HandleLog.
        goLog.SetActive(false);

        // キャッシュ処理が準備できてから開始する
        StartCoroutine (_waitCachingReady ());
    }

    // 破棄
    void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // ゲーム全体の更新
        gameMain.update();
    }

    void OnEnable()
    {
        // ログを表示できる様にする
        if(Debug.isDebugBuild)
        {
            // The handler is added on enable and removed on disable, so it is never registered
            // twice.
            UnityEngine.Application.logMessageReceived += HandleLog;// デバッグビルドの時のみ
        }
    }

    void OnDisable()
    {
        // ログを表示できる様にする
        if(Debug.isDebugBuild)
        {
            UnityEngine.Application.logMessageReceived -= HandleLog;// デバッグビルドの時のみ
        }
    }

    // ログが吐かれた時のハンドル(デバッグビルドの時のみ)
    void HandleLog(string sCondition, string sStackTrace, LogType type)
    {
        if (!Debug.isDebugBuild)
        {
            return;
        }

        // エラーと例外の時のみ
        if (type == LogType.Error || type == LogType.Exception)
        {
            // ログ表示用のオブジェクトを生成し記載
            goLog.SetActive(true);
            // The panel text shows the log type, message and stack trace, each block separated by
            // blank lines.
            GameObject.Find("Log/Text").GetComponent<Text>().text = string.Format("=== {0} ==========\n\n{1}\n\n{2}", type.ToString(), sCondition, sStackTrace);
            // A time scale of 0 freezes anything driven by scaled time, keeping the game stopped
            // on the error screen.
            Time.timeScale = 0;
        }
    }

    // キャッシュ処理の準備が終わるまで待機
    private IEnumerator _waitCachingReady()
    {
        // 準備が終わるまで待機
        while (!Caching.ready) {
            yield return null;
        }

        // シーンを切り替える
        gameMain.changeScene(eBootScene);
        // The scene change happens once, on the first frame where the cache is ready.
        yield break;
    }
}
