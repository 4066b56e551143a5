/*
 * Requests one page of the user's present list and caches it. The constructor adds the caller's
 * page number to the usual user ID, UUID and transaction ID parameters. onCompleted stores
 * L_PRESENT in MC_GameData, saves it locally and records the server's PAGE_NUM in MC_GameMaster.
 * PAGE_NUM is converted with ToString and int.Parse, so it is accepted either as a JSON number or
 * as numeric text. The callback runs afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetPresentListAPI : MC_ApiBase
{
    private int nUserId;
    private string sUuid = string.Empty;

    public GetPresentListAPI(int nPageNum, OnSuccess onSuccess)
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
        // The requested page goes out as PAGE_NUM. The page echoed in the response is what gets
        // stored.
        wwwUnit.addParam("PAGE_NUM", nPageNum);

        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/present" + phpName;
    }

    //成功時の処理
    public override void onCompleted(WWW www)
    {

        //フィールドにエラーがないか判定
        if (isError(www))
        {
            // An error response leaves the stored page number and present list untouched and skips
            // the callback.
            eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
        }

        //データの格納
        Singleton<MC_GameData>.getInstance.setParams<L_PRESENT>((Dictionary<string, object>)dicJson["L_PRESENT"]);

        //サーバーからデータを受け取り保存する
        Singleton<MC_LocalData>.getInstance.saveData<L_PRESENT>(Singleton<MC_GameData>.getInstance.listL_Present);

        // プレゼントの現在のページを取得しておく
        Singleton<MC_GameMaster>.getInstance.nPresentListPageNum = int.Parse(dicJson["PAGE_NUM"].ToString());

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
