/*
 * Requests the rank-up material list for one avatar item at a given rank and applies the reply.
 * The constructor reads the user ID and UUID from the config, gets a transaction ID for that pair,
 * and posts all three with the item ID, avatar item ID and rank. On a reply that passes the error
 * check, onCompleted stores and saves the returned material table, copies ERRCODE into the game
 * master, and then reports to the callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class RequireRankUpMaterialListAPI : MC_ApiBase
{
    private int nUserId;
    private int nItemId;
    private int nAvatarItemId;
    private int nRank;
    private string sUuid = string.Empty;

    public RequireRankUpMaterialListAPI(int nItemId, int nAvatarItemId, int nRank, OnSuccess onSuccess)
    {
        // int.Parse throws if the configured user ID is null or is not a whole number, so the
        // config must hold it before this object is built.
        this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
        this.nItemId = nItemId;
        this.nAvatarItemId = nAvatarItemId;
        this.nRank = nRank;
        this.onConnected = onSuccess;

        this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);
        wwwUnit.addParam("U_ITEM_ID", this.nItemId);
        wwwUnit.addParam("M_AVATAR_ITEM_ID", this.nAvatarItemId);
        wwwUnit.addParam("RANK", this.nRank);
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/avatar/" + phpName;
    }

    /// <summary>
    /// ERRCODE is unboxed as long before it is narrowed to int, so it must arrive as a boxed long;
    /// a boxed int or double throws InvalidCastException here.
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
        Singleton<MC_GameData>.getInstance.setParams<M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM>((Dictionary<string, object>)dicJson["M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM"]);
        // 端末保存.
        Singleton<MC_LocalData>.getInstance.saveData<M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM>(Singleton<MC_GameData>.getInstance.listM_AvatarItemRankUpMaterialItem);

        // アイテムランクアップ実行でパスに到達したエラーコードを格納.
        Singleton<MC_GameMaster>.getInstance.nAvatarItemErrCode = (int)(long)dicJson["ERRCODE"];
        
        // 成功したら.
        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
            // APIによるイベントを発火してデータ更新完了を知らせる.
            onConnected(true);
        else
            onConnected(false);

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
