/*
 * Fetches the user's avatar book table (L_USER_AVATAR_BOOK) and caches it. It builds the same
 * parameters and "/avatar/" path as the other avatar requests in this set. onCompleted stores the
 * table in MC_GameData, saves that list locally and reports through the callback. An error
 * response leaves everything unchanged and sets the ERROR state instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetUserAvatarBookAPI : MC_ApiBase {

    private int nUserId;
    private String sUuid = string.Empty;

    public GetUserAvatarBookAPI (OnSuccess onSuccess)
    {
        // IDの代入
        nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        sUuid = Singleton<MC_Config>.getInstance.sUuId;

        onConnected = onSuccess;

        /////////////////////////
        // sTransactionIdの生成
        /////////////////////////
        sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID (nUserId, sUuid);

        /////////////////////////
        // Urlの作成
        /////////////////////////
        wwwUnit.addParam ("USER_ID", nUserId);
        wwwUnit.addParam ("UUID", sUuid);
        wwwUnit.addParam ("TRANSACTIONID", sTransactionId);

        // 完全なURLを作成
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/avatar/" + phpName;
    }

    //成功時の処理
    public override void onCompleted(WWW www)
    {
        //フィールドにエラーがないか判定
        if (isError(www))
        {
            eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
        }

        //データの格納
        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_BOOK>((Dictionary<string, object>)dicJson["L_USER_AVATAR_BOOK"]);

        //サーバーからデータを受け取り保存する
        Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_BOOK>(Singleton<MC_GameData>.getInstance.listL_UserAvatarBook);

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
