/*
 * Makes the startup call, which reports the app version and the platform type and reads back
 * update flags. The URL is the base API URL plus phpName, with no category path. While the active
 * scene is named Title, onCompleted lets maintenance and emergency-maintenance errors pass, so the
 * flags can still be read there; any other error sets ERROR and returns. It then copies
 * EXIST_NEW_VERSION and IS_INIT_DATA into the game master when they are present and calls the
 * callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// AP-001:起動API.
/// </summary>
public class StartAppAPI : MC_ApiBase
{
    private int nUserId;
    private string sUuid = string.Empty;

    // APIをリクエストし結果を受けとる.
    public StartAppAPI(OnSuccess onSuccess)
    {
        this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
        this.onConnected = onSuccess;

        // Post文字列の構築.
        this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);
        wwwUnit.addParam("APP_VERSION", Singleton<MC_Config>.getInstance.sVersion);
        wwwUnit.addParam("PLATFORM_TYPE", 2);
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + phpName;
    }

    public override void onCompleted(WWW www)
    {
        // 成否判定.
        if (isError(www, true) == true)
        {
            // The code comes from the cResult held in game data, and its CODE is cast to the
            // server error enum before the comparison.
            MC_ApiMng.E_SERVER_ERROR eCode = (MC_ApiMng.E_SERVER_ERROR)Singleton<MC_GameData>.getInstance.cResult.CODE;

            // タイトルシーン中にメンテナンスが発生している場合.
            if (SceneManager.GetActiveScene().name == "Title" &&
                (eCode == MC_ApiMng.E_SERVER_ERROR.MAINTENANCE || eCode == MC_ApiMng.E_SERVER_ERROR.EMERGENCY_MAINTENANCE))
            {
                // エラー表示せず処理続行.
            }
            else
            {
                // それ以外のエラーはエラー状態にする.
                eApiState = MC_ApiMng.E_API_STATE.ERROR;
                return;
            }
        }
        
        // 1.アップデートチェック.
        if (dicJson.ContainsKey("EXIST_NEW_VERSION"))
            Singleton<MC_GameMaster>.getInstance.nAppExistNewVersion = int.Parse(dicJson["EXIST_NEW_VERSION"].ToString());

        // 2.データ更新チェック.
        if (dicJson.ContainsKey("IS_INIT_DATA"))
            Singleton<MC_GameMaster>.getInstance.nAppIsInitData = int.Parse(dicJson["IS_INIT_DATA"].ToString());

        // 成功したら.
        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
            // APIによるイベントを発火してデータ更新完了を知らせる.
            onConnected(true);
        else
            onConnected(false);

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
