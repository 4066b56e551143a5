/*
 * Updates the user's avatar book on the server. The constructor keeps the given L_USER_AVATAR_BOOK
 * list and posts it under the same name, together with the user ID, UUID and a transaction ID
 * built from them. On a reply that passes the error check, onCompleted loads the returned
 * L_USER_AVATAR_BOOK into game data, saves that list on the device, and calls the callback with
 * whether the transfer reached DONE.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AP-016-003:USER_AVATAR_BOOK更新API(/avatar/set_user_avatar_book).
/// </summary>
public class SetUserAvatarBookAPI : MC_ApiBase
{
    private int nUserId;
    private string sUuid = string.Empty;
    private List<L_USER_AVATAR_BOOK> listU_AvatarBook = new List<L_USER_AVATAR_BOOK>();

    public SetUserAvatarBookAPI(List<L_USER_AVATAR_BOOK> listU_AvatarBook, OnSuccess onSuccess)
    {
        this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
        this.listU_AvatarBook = listU_AvatarBook;
        this.onConnected = onSuccess;

        // Post文字列の構築.
        this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);
        wwwUnit.addParam("L_USER_AVATAR_BOOK", this.listU_AvatarBook);
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/avatar/" + phpName;
    }

    /// <summary>
    /// The callback runs before eApiState becomes COMPLETE, so code inside the callback still sees
    /// the earlier state.
    /// </summary>
    public override void onCompleted(WWW www)
    {
        // 成否判定.
        if (isError(www, true) == true)
        {
            eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
        }

        // ゲームデータ更新.
        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_BOOK>((Dictionary<string, object>)dicJson["L_USER_AVATAR_BOOK"]);
        // 端末保存.
        Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_BOOK>(Singleton<MC_GameData>.getInstance.listL_UserAvatarBook);

        // 成功したら.
        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
            // APIによるイベントを発火してデータ更新完了を知らせる.
            onConnected(true);
        else
            onConnected(false);

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
