/*
 * Refreshes the user's status from the server. The constructor sends the user ID, UUID and a new
 * transaction ID to the "/user/" path. onCompleted hands the whole response to MC_User.SetU_Status
 * and then reports the transfer result through the callback. Nothing is stored through MC_GameData
 * or MC_LocalData by this method itself.
 */
using UnityEngine;

/// <summary>
/// ユーザー情報を取得するクラス
/// </summary>
public class GetUserInfoAPI : MC_ApiBase {

    private int nUserId;
    private string sUuid = string.Empty;


    public GetUserInfoAPI(OnSuccess onSuccess)
    {
        // IDの代入
        nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        sUuid = Singleton<MC_Config>.getInstance.sUuId;

        onConnected = onSuccess;

        /////////////////////////
        // sTransactionIdの生成
        /////////////////////////
        sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);

        /////////////////////////
        // Urlの作成
        /////////////////////////
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);

        // 完全なURLを作成
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/user/" + phpName;
    }

    //成功時の処理
    public override void onCompleted(WWW www)
    {
        //フィールドにエラーがないか判定
        if (isError(www)) {
            // An error response leaves the status unchanged and does not invoke the callback.
            eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
        }

        // U_STATUSのデータを格納
        MC_User.SetU_Status(dicJson);

        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE) 
        {
            onConnected(true);
        } 
        else
        {
            onConnected(false);
        }

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
