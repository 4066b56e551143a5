/*
 * The constructor sends the user id, UUID, a transaction id and the given app version. On a good
 * reply onCompleted first hands the whole reply to MC_User.SetU_Status. It then parses five
 * sections in turn, each into MC_GameData and from there to local storage, before calling back and
 * setting COMPLETE. An error only sets ERROR.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fetches what the home scene needs besides the user tables: avatars, avatar items, friends and
/// the event schedule.
/// </summary>
public class GetMainSceneDataAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;

	public GetMainSceneDataAPI(string sAppVersion, OnSuccess onSuccess)
	{
		// int.Parse throws when the configured user id is not a whole number.
		nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid = Singleton<MC_Config>.getInstance.sUuId;
		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
		wwwUnit.addParam("USER_ID", nUserId);
		wwwUnit.addParam("UUID", sUuid);
		wwwUnit.addParam("TRANSACTIONID", sTransactionId);
		wwwUnit.addParam("APP_VERSION", sAppVersion);

		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/user" + phpName;
	}

	public override void onCompleted(WWW www)
	{
		if (isError(www, true) == true)
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		MC_User.SetU_Status(dicJson);

		// ユーザアバター情報
		Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR>((Dictionary<string, object>)dicJson["L_USER_AVATAR"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR>(Singleton<MC_GameData>.getInstance.listL_UserAvatar);

		// ユーザアバターアイテム情報
		Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_ITEM>((Dictionary<string, object>)dicJson["L_USER_AVATAR_ITEM"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_ITEM>(Singleton<MC_GameData>.getInstance.listL_UserAvatarItem);

		// フレンド情報
		Singleton<MC_GameData>.getInstance.setParams<L_FRIEND>((Dictionary<string, object>)dicJson["L_FRIEND"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_FRIEND>(Singleton<MC_GameData>.getInstance.listL_Friend);

		// イベント情報
		Singleton<MC_GameData>.getInstance.setParams<M_EVENT>((Dictionary<string, object>)dicJson["M_EVENT"]);
		Singleton<MC_LocalData>.getInstance.saveData<M_EVENT>(Singleton<MC_GameData>.getInstance.listM_Event);

		// イベントクエスト情報
		Singleton<MC_GameData>.getInstance.setParams<M_EVENT_QUEST>((Dictionary<string, object>)dicJson["M_EVENT_QUEST"]);
		Singleton<MC_LocalData>.getInstance.saveData<M_EVENT_QUEST>(Singleton<MC_GameData>.getInstance.listM_EventQuest);

		// The callback runs before COMPLETE is set below.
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
