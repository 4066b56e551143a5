/*
 * Sends the user's tutorial progress list as U_TUTORIAL with the user ID, UUID and transaction ID.
 * onCompleted stores nothing from the reply: after the error check it only reports to the callback
 * and marks the API complete.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AP-017-002:USER_TUTORIAL更新API([POST] /tutorial/set_user_tutorial).
/// </summary>
public class SetUserTutorialAPI : MC_ApiBase
{
    private int nUserId;
    private string sUuid = string.Empty;

    /// <summary>
    /// Unlike the avatar update calls, the list goes straight to addParam and is not kept in a
    /// field of this object.
    /// </summary>
    public SetUserTutorialAPI(List<U_TUTORIAL> listU_Tutorial, OnSuccess onSuccess)
    {
        this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
        this.onConnected = onSuccess;

        // Post文字列の構築.
        this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);
        wwwUnit.addParam("U_TUTORIAL", listU_Tutorial);
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/tutorial" + phpName;
    }

    public override void onCompleted(WWW www)
    {
        // 成否判定.
        if (isError(www, true) == true)
        {
            eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
        }

        // 成功したら.
        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
            // APIによるイベントを発火してデータ更新完了を知らせる.
            onConnected(true);
        else
            onConnected(false);

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
