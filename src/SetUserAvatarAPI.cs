/*
 * Sends the user's avatar list to the server and stores the returned user avatar data. The list is
 * kept in a field and posted as the U_AVATAR parameter with the user ID, UUID and transaction ID.
 * After a reply passes the error check, L_USER_AVATAR is loaded into game data and saved on the
 * device before the callback runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AP-016-004:USER_AVATAR更新API([POST] /avatar/set_user_avatar).
/// </summary>
public class SetUserAvatarAPI : MC_ApiBase
{
    private int nUserId;
    private string sUuid = string.Empty;
    /// <summary>
    /// The empty list set here is replaced by the constructor's argument, so after construction the
    /// field refers to the caller's list, or to null if null was passed.
    /// </summary>
    private List<U_AVATAR> listU_Avatar = new List<U_AVATAR>();

    public SetUserAvatarAPI(List<U_AVATAR> listU_Avatar, OnSuccess onSuccess)
    {
        this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
        this.listU_Avatar = listU_Avatar;
        this.onConnected = onSuccess;

        // Post文字列の構築.
        this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);
        wwwUnit.addParam("U_AVATAR", this.listU_Avatar);
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/avatar/" + phpName;
    }

    public override void onCompleted(WWW www)
    {
        // 成否判定.
        if (isError(www, true) == true)
        {
            eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
        }

        // ゲームデータ更新.
        Singleton<MC_GameData>.getInstance.setParam<L_USER_AVATAR>((Dictionary<string, object>)dicJson["L_USER_AVATAR"]);
        // 端末保存.
        Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR>(Singleton<MC_GameData>.getInstance.listL_UserAvatar);

        // 成功したら.
        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
            // APIによるイベントを発火してデータ更新完了を知らせる.
            onConnected(true);
        else
            onConnected(false);

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
