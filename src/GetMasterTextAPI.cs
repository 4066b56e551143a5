/*
 * Fetches the M_TEXT master table for the configured user and caches it both in memory and
 * locally. The constructor builds the whole request up front: it reads the user ID and UUID from
 * MC_Config, gets a transaction ID from MC_ApiMng, sends all three as parameters and points the
 * URL at the text endpoint. When the response arrives, onCompleted stores the M_TEXT table in
 * MC_GameData, saves that list through MC_LocalData and then reports to the caller's callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetMasterTextAPI : MC_ApiBase {

    private int nUserId;
    private string sUuid = string.Empty;

    public GetMasterTextAPI (OnSuccess onSuccess) {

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

        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/text" + phpName;
    }

    //成功時の処理
    public override void onCompleted(WWW www) {

        //フィールドにエラーがないか判定
        if (isError(www)) {
            eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
        }

        //データの格納
		Singleton<MC_GameData>.getInstance.setParams <M_TEXT> ((Dictionary<string, object>)dicJson ["M_TEXT"]);

        //サーバーからデータを受け取り保存する
		Singleton<MC_LocalData>.getInstance.saveData <M_TEXT> (Singleton<MC_GameData>.getInstance.listM_Text);
	
	    // The callback gets true only when the transfer state is DONE. The API state becomes
	    // COMPLETE whichever value is passed.
	    if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE) {
	        onConnected(true);
	    } else {
	        onConnected(false);
	    }

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
