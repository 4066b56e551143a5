/*
 * Marks or unmarks a friend as a favorite and refreshes the friend list. The friend ID and
 * favorite value are posted to the friend path with the user ID, UUID and transaction ID.
 * onCompleted applies L_FRIEND to game data and then sets the game master's lFriend from game
 * data's friend list, without saving to the device, before calling the callback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AP-009-004:LFRIEND更新API([POST] /friend/set_user_friend_favorite).
/// </summary>
public class SetUserFriendFavoriteAPI : MC_ApiBase
{
    private int nUserId;
    private int nFriendId;
    private int nFavorite;
    private string sUuid = string.Empty;

    // APIをリクエストし結果を受けとる.
    public SetUserFriendFavoriteAPI(int nFriendId, int nFavorite, OnSuccess onSuccess)
    {
        this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
        this.nFriendId = nFriendId;
        this.nFavorite = nFavorite;
        this.onConnected = onSuccess;

        // Post文字列の構築.
        this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);
        wwwUnit.addParam("FRIEND_ID", this.nFriendId);
        wwwUnit.addParam("FAVORITE", this.nFavorite);
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/friend/" + phpName;
    }

    /// <summary>
    /// The game master field is set only after setParams, so it picks up game data's friend list as
    /// it stands once this reply has been applied.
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
        // ゲームマスタに格納.
        Singleton<MC_GameMaster>.getInstance.lFriend = Singleton<MC_GameData>.getInstance.listL_Friend;

        // 成功したら.
        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
            // APIによるイベントを発火してデータ更新完了を知らせる.
            onConnected(true);
        else
            onConnected(false);

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
