/*
 * Changes the user's display name. The name is posted as USER_NAME with the user ID, UUID and
 * transaction ID. onCompleted refreshes user status from the reply, stores its ERR_CODE in the
 * game master and then calls the callback.
 */
using UnityEngine;

/// <summary>
/// AP-007-005:USERÃêÚ_NAMEXVAPI([POST] /user/set_user_name).
/// </summary>
public class SetUserNameAPI : MC_ApiBase
{
    private int nUserId;
    private string sUuid = string.Empty;

    /// <summary>
    /// APIをリクエストし結果を受け取る.
    /// </summary>
    /// <param name="sUserName">ユーザー名</param>
    /// <param name="onSuccess">成功時のイベント</param>
    public SetUserNameAPI(string sUserName, OnSuccess onSuccess)
    {
        this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
        this.onConnected = onSuccess;

        // Post文字列の構築.
        this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);
        wwwUnit.addParam("USER_NAME", sUserName);
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/user" + phpName;
    }

    /// <summary>
    /// This reply's key is ERR_CODE, with an underscore, while RequireRankUpMaterialListAPI reads
    /// ERRCODE. The value is parsed from its text, so either a number or a numeric string works if
    /// it holds a whole number.
    /// </summary>
    public override void onCompleted(WWW www)
    {
        // 成否判定.
        if (isError(www, true) == true)
        {
            eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
        }

        // ステータスセット.
        MC_User.SetU_Status(dicJson);

        // パスに到達したエラーコードを格納する.
        Singleton<MC_GameMaster>.getInstance.nUserNameErrCode = int.Parse(dicJson["ERR_CODE"].ToString());

        // 成功したら.
        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
            // APIによるイベントを発火してデータ更新完了を知らせる.
            onConnected(true);
        else
            onConnected(false);

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
