/*
 * Creates an avatar for a character ID. The constructor reads the user ID and UUID from MC_Config
 * and posts them with the character, and onCompleted stores the returned avatar, avatar item and
 * avatar book tables in MC_GameData, saving each to MC_LocalData. It then records ERR_CODE in
 * MC_Config and reports through the callback. Unlike the other user APIs here, it does not pass
 * the reply to MC_User.SetU_Status.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class CreateUserAvatarAPI : MC_ApiBase
{
	private int nUserId;
	private int nCharacterId;
	private string sUuid = string.Empty;

	/// <summary>
	/// アバター登録API.
	/// </summary>
	/// <param name="nCharacterId">Character.</param>
	/// <param name="onSuccess">OnSuccss.</param>
	public CreateUserAvatarAPI(int nCharacterId, OnSuccess onSuccess)
	{
		nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid = Singleton<MC_Config>.getInstance.sUuId;
		this.nCharacterId = nCharacterId;

		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
		wwwUnit.addParam("USER_ID", nUserId);
		wwwUnit.addParam("UUID", sUuid);
		wwwUnit.addParam("TRANSACTIONID", sTransactionId);
		wwwUnit.addParam("CHARACTER_ID", this.nCharacterId);
		
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/avatar/" + phpName;
	}

	public override void onCompleted(WWW www)
	{
		if (isError(www, true) == true)
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}


		//----------------------------------------
		//
		//	データ(JSON)から必要な物を取り出しParamに格納
		//
		//----------------------------------------

		// ユーザアバター情報
		Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR>((Dictionary<string, object>)dicJson["L_USER_AVATAR"]);
		// setParams must run before saveData, because saveData is handed the in-memory list that
		// setParams has just filled.
		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR>(Singleton<MC_GameData>.getInstance.listL_UserAvatar);

		// ユーザアバターアイテム情報
		Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_ITEM>((Dictionary<string, object>)dicJson["L_USER_AVATAR_ITEM"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_ITEM>(Singleton<MC_GameData>.getInstance.listL_UserAvatarItem);

		// ユーザアバター図鑑情報
		Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_BOOK>((Dictionary<string, object>)dicJson["L_USER_AVATAR_BOOK"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_BOOK>(Singleton<MC_GameData>.getInstance.listL_UserAvatarBook);


		// ERR_CODE is read only after the three tables are saved. The cast needs a boxed long, so
		// a missing key or another numeric type throws after storage but before the callback.
		Singleton<MC_Config>.getInstance.ERR_CODE = (int)(long)dicJson["ERR_CODE"];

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
