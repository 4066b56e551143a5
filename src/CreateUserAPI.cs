/*
 * Registers or confirms a user. The constructor posts the app version and a fixed platform type,
 * and onCompleted copies each user table in the JSON reply into MC_GameData and writes the same
 * table to MC_LocalData. Every table goes through the same pair of calls, set in memory first and
 * then saved from the in-memory list, so storage receives exactly what setParam or setParams
 * produced. The callback fires only after all tables are stored. On error the method returns
 * before touching any data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class CreateUserAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;

	public CreateUserAPI(string sAppVersion, OnSuccess onSuccess)
	{
		// ユーザ登録/確認 API
		onConnected = onSuccess;

		// nUserId and sUuid are never assigned in this class, so the transaction ID, USER_ID and
		// UUID are built from the fields' initial values rather than read from MC_Config.
		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
		wwwUnit.addParam("USER_ID", nUserId);
		wwwUnit.addParam("UUID", sUuid);
		wwwUnit.addParam("TRANSACTIONID", sTransactionId);
		wwwUnit.addParam("APP_VERSION", sAppVersion);
		wwwUnit.addParam("PLATFORM_TYPE", 2);
		
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/user" + phpName;
	}

	public override void onCompleted(WWW www)
	{
		if (isError(www, true) == true)
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		// ユーザ管理クラスにParamを取得
		MC_User.SetU_Status(dicJson);

		//----------------------------------------
		//
		//	データ(JSON)から必要な物を取り出しParamに格納
		//
		//----------------------------------------

		// クエスト情報
		Singleton<MC_GameData>.getInstance.setParam<U_QUEST>((Dictionary<string, object>)dicJson["U_QUEST"]);
		// U_QUEST is the only table loaded with setParam rather than setParams, and its single
		// object cU_Quest is what gets saved.
		Singleton<MC_LocalData>.getInstance.saveData<U_QUEST>(Singleton<MC_GameData>.getInstance.cU_Quest);

		// クエスト詳細情報
		Singleton<MC_GameData>.getInstance.setParams<U_QUEST_DETAIL>((Dictionary<string, object>)dicJson["U_QUEST_DETAIL"]);
		// Each key is read and cast directly, so a reply lacking one of these tables throws. The
		// callback then never runs and eApiState is not set to COMPLETE.
		Singleton<MC_LocalData>.getInstance.saveData<U_QUEST_DETAIL>(Singleton<MC_GameData>.getInstance.listU_QuestDetail);

		// ユーザアバター情報
		Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR>((Dictionary<string, object>)dicJson["L_USER_AVATAR"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR>(Singleton<MC_GameData>.getInstance.listL_UserAvatar);

		// ユーザアバター図鑑情報
		Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_BOOK>((Dictionary<string, object>)dicJson["L_USER_AVATAR_BOOK"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_BOOK>(Singleton<MC_GameData>.getInstance.listL_UserAvatarBook);

		// ユーザアバターアイテム情報
		Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_ITEM>((Dictionary<string, object>)dicJson["L_USER_AVATAR_ITEM"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_ITEM>(Singleton<MC_GameData>.getInstance.listL_UserAvatarItem);

		// カード図鑑情報
		Singleton<MC_GameData>.getInstance.setParams<L_BOOK>((Dictionary<string, object>)dicJson["L_BOOK"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_BOOK>(Singleton<MC_GameData>.getInstance.listL_Book);

		// カード所持情報
		Singleton<MC_GameData>.getInstance.setParams<L_CARD>((Dictionary<string, object>)dicJson["L_CARD"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_CARD>(Singleton<MC_GameData>.getInstance.listL_Card);

		// 編成デッキ情報
		Singleton<MC_GameData>.getInstance.setParams<U_DECK>((Dictionary<string, object>)dicJson["U_DECK"]);
		Singleton<MC_LocalData>.getInstance.saveData<U_DECK>(Singleton<MC_GameData>.getInstance.listU_Deck);

		// 編成デッキステータス情報
		Singleton<MC_GameData>.getInstance.setParams<U_DECK_STATUS>((Dictionary<string, object>)dicJson["U_DECK_STATUS"]);
		Singleton<MC_LocalData>.getInstance.saveData<U_DECK_STATUS>(Singleton<MC_GameData>.getInstance.listU_DeckStatus);
		

		//----------------------------------------
		//
		//	終了	 
		//
		//----------------------------------------
		if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
		{
			// 正常通信
			onConnected.Invoke(true);
		}
		else
		{
			// 切断
			onConnected.Invoke(false);
		}

		eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
