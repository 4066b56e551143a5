/*
 * Fetches the user's friend list and refreshes the user status from the same response. The
 * constructor sends the user ID, UUID and a new transaction ID to the "/friend/" path. onCompleted
 * first passes the whole response to MC_User.SetU_Status. It then stores L_FRIEND in MC_GameData,
 * saves that list locally and reports through the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetUserFriendAPI : MC_ApiBase {

	private int nUserId;
	private string sUuid = string.Empty;

	public GetUserFriendAPI (OnSuccess onSuccess)
	{
		
		// IDの代入
		nUserId = int.Parse (Singleton<MC_Config>.getInstance.sUserId);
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
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/friend/" + phpName;
	}

	//成功時の処理
	public override void onCompleted (WWW www) {

		//フィールドにエラーがないか判定
		if (isError (www)) {
			// An error response skips the status update as well as the friend list.
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}


		// U_STATUSのデータを格納
		MC_User.SetU_Status (dicJson);
		//データの格納
		Singleton<MC_GameData>.getInstance.setParams <L_FRIEND> ((Dictionary<string, object>)dicJson ["L_FRIEND"]);

		//サーバーからデータを受け取り保存する
		Singleton<MC_LocalData>.getInstance.saveData <L_FRIEND> (Singleton<MC_GameData>.getInstance.listL_Friend);

		if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE) {
			onConnected (true);
		} else {
			onConnected (false);
		}

		eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
