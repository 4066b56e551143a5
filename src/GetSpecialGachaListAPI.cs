/*
 * Sends a special-gacha request for a given gacha ID and count, then stores its outcome. The
 * constructor adds SPECIAL_GACHA_ID and GACHA_COUNT to the user ID, UUID and transaction ID.
 * onCompleted stores L_SPECIAL_GACHA in MC_GameData and saves it locally. It then copies six
 * result values from the top of the response into MC_Config, where later readers find them, and
 * finally calls the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetSpecialGachaListAPI : MC_ApiBase {

    private int nUserId;
    private int nSpecialGachaId;
    private int nGachaCount;
    private string sUuid = string.Empty;

    public GetSpecialGachaListAPI(int nSpecialGachaId, int nGachaCount, OnSuccess onSuccess)
    {

        // IDの代入
        nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        sUuid = Singleton<MC_Config>.getInstance.sUuId;
        // Kept in fields only so they can be sent as parameters below.
        this.nSpecialGachaId = nSpecialGachaId;
        this.nGachaCount = nGachaCount;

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
        wwwUnit.addParam("SPECIAL_GACHA_ID", this.nSpecialGachaId);
        wwwUnit.addParam("GACHA_COUNT", this.nGachaCount);

        // Unlike several endpoints here, this path ends with a slash before phpName.
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/gacha/" + phpName;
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
        Singleton<MC_GameData>.getInstance.setParams<L_SPECIAL_GACHA>((Dictionary<string, object>)dicJson["L_SPECIAL_GACHA"]);

        //サーバーからデータを受け取り保存する
        Singleton<MC_LocalData>.getInstance.saveData<L_SPECIAL_GACHA>(Singleton<MC_GameData>.getInstance.listL_SpecialGacha);

        // ガチャの情報
        Singleton<MC_Config>.getInstance.SPECIAL_GACHA_ID = (string)dicJson["SPECIAL_GACHA_ID"];
        Singleton<MC_Config>.getInstance.GACHA_TIMES_TYPE = (string)dicJson["GACHA_TIMES_TYPE"];
        // The value is unboxed as exactly a long and then narrowed to int; any other boxed type
        // throws InvalidCastException. The string casts around it likewise need string values,
        // though a JSON null passes them as null.
        Singleton<MC_Config>.getInstance.SPECIAL_COUNT = (int)((long)dicJson["COUNT"]);
        Singleton<MC_Config>.getInstance.SPECIAL_GACHA_RESULT_MESSAGE = (string)dicJson["SPECIAL_GACHA_RESULT_MESSAGE"];
        Singleton<MC_Config>.getInstance.ROULETTE_SHEET_MAX = (string)dicJson["ROULETTE_SHEET_MAX"];
        Singleton<MC_Config>.getInstance.ROULETTE_FLAG = (string)dicJson["ROULETTE_FLAG"];
        

        // Reached only after all six config values are written, so the callback can read them.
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
