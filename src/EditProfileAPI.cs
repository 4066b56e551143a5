/*
 * Posts a new profile comment with the user's ID and UUID. On reply it refreshes the user status,
 * stores the returned STATUS in MC_GameMaster, and reports the transfer result through the
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;


public class EditProfileAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;

	public EditProfileAPI(string sComment, OnSuccess onSuccess)
	{
		nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid = Singleton<MC_Config>.getInstance.sUuId;

		// プロフィール編集 API
		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
		wwwUnit.addParam("USER_ID", nUserId);
		wwwUnit.addParam("UUID", sUuid);
		wwwUnit.addParam("TRANSACTIONID", sTransactionId);
		wwwUnit.addParam("COMMENT", sComment);
		
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/profile" + phpName;
	}

	public override void onCompleted(WWW www)
	{
		if (isError(www, true) == true)
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		MC_User.SetU_Status(dicJson);

		// STATUS is converted through its string form, so the parse does not depend on how the
		// JSON number was boxed. It still throws if the key is missing or the text is not an
		// integer.
		Singleton<MC_GameMaster>.getInstance.nProfileStatus = int.Parse(dicJson["STATUS"].ToString());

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
