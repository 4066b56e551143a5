/*
 * Fetches the M_USER_MANAGEMENT master table and caches it in memory and locally. The constructor
 * sends the user ID, UUID and a freshly made transaction ID to the setting endpoint. onCompleted
 * copies the response table into MC_GameData and saves that list through MC_LocalData. It then
 * passes true or false to the callback according to whether the transfer state is DONE.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetUserManagementAPI : MC_ApiBase {

	private int nUserId;
	private string sUuid = string.Empty;

	public GetUserManagementAPI (OnSuccess onSuccess){
		// IDの代入
		nUserId = int.Parse(Singleton<MC_Config> .getInstance .sUserId);
		sUuid = Singleton<MC_Config> .getInstance .sUuId;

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
		// The key here is "TRANSACTIONID", as in every other request.
		wwwUnit.addParam ("TRANSACTIONID", sTransactionId);

		// 完全なURLを作成
		wwwUnit.sUrl = Singleton<MC_Config> .getInstance .sApiUrl + "/setting" + phpName;
	}

	//成功時の処理
	public override void onCompleted (WWW www) {
		//フィールドにエラーがないか判定
		if (isError (www)) {
			// ERROR is set and nothing else happens, so the cached table and the callback are left
			// alone.
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		//データの格納
		Singleton<MC_GameData>.getInstance.setParams <M_USER_MANAGEMENT> ((Dictionary<string, object>)dicJson ["M_USER_MANAGEMENT"]);

		//サーバーからデータを受け取り保存する
		Singleton<MC_LocalData>.getInstance.saveData <M_USER_MANAGEMENT> (Singleton<MC_GameData>.getInstance.listM_UserManagement);

		if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE) {
			onConnected (true);
		} else {
			onConnected (false);
		}

		eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}

}
