/*
 * Looks up a friend by ID and caches the result. The constructor posts the user ID, UUID,
 * transaction ID and friend ID to the friend path. After the error check passes, onCompleted
 * writes the returned L_FRIEND data into game data, saves the friend list on the device and then
 * calls the callback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AP-009-002:USER_FRIEND検索API([POST] friend/search_user_friend).
/// </summary>
public class SearchUserFriendAPI : MC_ApiBase
{
    private int nUserId;
    private int nFriendId;
    private string sUuid = string.Empty;

    // APIをリクエストし結果を受けとる.
    public SearchUserFriendAPI(int nFriendId, OnSuccess onSuccess)
    {
        this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
        this.nFriendId = nFriendId;
        this.onConnected = onSuccess;

        // Post文字列の構築.
        this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);
        wwwUnit.addParam("FRIEND_ID", this.nFriendId);
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/friend/" + phpName;
    }

    /// <summary>
    /// On an error reply the method sets the ERROR state and returns before it touches game data,
    /// so the callback is not called from here for that request.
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
        Singleton<MC_GameData>.getInstance.setParams<L_FRIEND>((Dictionary<string, object>)dicJson["L_FRIEND"]);
        // 端末保存.
        Singleton<MC_LocalData>.getInstance.saveData<L_FRIEND>(Singleton<MC_GameData>.getInstance.listL_Friend);

        // 成功したら.
        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
            // APIによるイベントを発火してデータ更新完了を知らせる.
            onConnected(true);
        else
            onConnected(false);

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
