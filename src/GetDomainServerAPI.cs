using UnityEngine;

/// <summary>
/// First request at start: asks the domain server for the API, asset bundle and web addresses.
/// </summary>
public class GetDomainServerAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;

	public GetDomainServerAPI(string sAppVersion, OnSuccess onSuccess)
	{
		nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid = Singleton<MC_Config>.getInstance.sUuId;
		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
		wwwUnit.addParam("USER_ID", nUserId);
		wwwUnit.addParam("UUID", sUuid);
		wwwUnit.addParam("TRANSACTIONID", sTransactionId);
		wwwUnit.addParam("APP_VERSION", sAppVersion);
		wwwUnit.addParam("PLATFORM_TYPE", 2);

		// sApiUrl is not known yet, so the fixed address is used; the setting GAME_BASE_URL replaces it.
		wwwUnit.sUrl = (System.Environment.GetEnvironmentVariable("GAME_BASE_URL") ?? MC_Def.BASE_URL).TrimEnd('/') + phpName;
	}

	public override void onCompleted(WWW www)
	{
		if (isError(www, true) == true)
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		// 接続先の設定
		Singleton<MC_Config>.getInstance.setApiUrl((string)dicJson["API_URL"]);
		Singleton<MC_Config>.getInstance.setAssetBundleUrl((string)dicJson["ASSET_BUNDLE_URL"]);
		Singleton<MC_Config>.getInstance.setWebUrl((string)dicJson["WEB_URL"]);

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
