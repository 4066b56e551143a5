/*
 * Updates the user's avatar items and refreshes both the item data and the book data from the
 * reply. The given U_AVATAR_ITEM list is posted to the avatar path with the user ID, UUID and
 * transaction ID. onCompleted applies and saves L_USER_AVATAR_ITEM first and L_USER_AVATAR_BOOK
 * second, then calls the callback and marks the API complete.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AP-016-002:USER_AVATAR_ITEM更新API([POST] /avatar/set_user_avatar_item).
/// </summary>
public class SetUserAvatarItemAPI : MC_ApiBase
{
    private int nUserId;
    private string sUuid = string.Empty;
    private List<U_AVATAR_ITEM> listU_AvatarItem = new List<U_AVATAR_ITEM>();

    public SetUserAvatarItemAPI(List<U_AVATAR_ITEM> listU_AvatarItem, OnSuccess onSuccess)
    {
        this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
        this.listU_AvatarItem = listU_AvatarItem;
        this.onConnected = onSuccess;

        // Post文字列の構築.
        this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);
        wwwUnit.addParam("U_AVATAR_ITEM", this.listU_AvatarItem);
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/avatar/" + phpName;
    }

    /// <summary>
    /// Both reply keys are read without a presence check, so the reply must carry
    /// L_USER_AVATAR_BOOK as well as L_USER_AVATAR_ITEM; an entry that is not a string-keyed
    /// dictionary fails the cast and throws before the callback is called.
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
        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_ITEM>((Dictionary<string, object>)dicJson["L_USER_AVATAR_ITEM"]);
        // 端末保存.
        Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_ITEM>(Singleton<MC_GameData>.getInstance.listL_UserAvatarItem);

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
