/*
 * Fetches the M_TUTORIAL_NAVI_LIST master table and caches it in memory and locally. The
 * constructor sends the user ID, UUID and a fresh transaction ID to the tutorial endpoint.
 * onCompleted copies the response table into MC_GameData, saves that list through MC_LocalData and
 * reports back through the callback given at construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetMasterTutorialNaviListAPI : MC_ApiBase {

    private int nUserId;
    private string sUuid = string.Empty;

    public GetMasterTutorialNaviListAPI (OnSuccess onSuccess) {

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

        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/tutorial" + phpName;
    }

    //成功時の処理
    public override void onCompleted(WWW www) {

        //フィールドにエラーがないか判定
        if (isError(www)) {
            // On an error response the method returns before any data is stored, so the callback
            // is not invoked and the API state alone signals the failure.
            eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
        }

        //データの格納
		Singleton<MC_GameData>.getInstance.setParams <M_TUTORIAL_NAVI_LIST> ((Dictionary<string, object>)dicJson ["M_TUTORIAL_NAVI_LIST"]);

        //サーバーからデータを受け取り保存する
		Singleton<MC_LocalData>.getInstance.saveData <M_TUTORIAL_NAVI_LIST> (Singleton<MC_GameData>.getInstance.listM_TutorialNaviList);

	    if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE) {
	        onConnected(true);
	    } else {
	        onConnected(false);
	    }

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
