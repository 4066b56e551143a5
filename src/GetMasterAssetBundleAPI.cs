/*
 * Sends the user id, UUID, a transaction id, the platform and the download count. On a good reply
 * onCompleted builds the bundle dictionary in MC_GameData, saves it, calls back with the transfer
 * result and sets COMPLETE. An error only sets ERROR and skips the callback.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fetches the whole asset bundle list in one reply and keeps it in memory and in local storage.
/// </summary>
public class GetMasterAssetBundleAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;

	/// <summary>
	/// nPlatformType: 0 both, 1 iOS, 2 Android.
	/// </summary>
	public GetMasterAssetBundleAPI(int nPlatformType, int nDownloadCnt, OnSuccess onSuccess)
	{
		nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid = Singleton<MC_Config>.getInstance.sUuId;
		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
		wwwUnit.addParam("USER_ID", nUserId);
		wwwUnit.addParam("UUID", sUuid);
		wwwUnit.addParam("TRANSACTIONID", sTransactionId);
		wwwUnit.addParam("PLATFORM", nPlatformType);
		wwwUnit.addParam("DOWNLOAD_CNT", nDownloadCnt);

		// The base URL and phpName are joined directly, with no folder between them of the kind
		// the gacha and payment requests use.
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + phpName;
	}

	public override void onCompleted(WWW www)
	{
		if (isError(www, true) == true)
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		// アセットバンドル一覧 (ASSET_BUNDLE_NAMEをキーに保持)
		Singleton<MC_GameData>.getInstance.setParamDic<M_ASSET_BUNDLE_LIST_2>((Dictionary<string, object>)dicJson["M_ASSET_BUNDLE_LIST_2"], "ASSET_BUNDLE_NAME");
		// What is saved here is the dictionary built by the call above, not a list.
		Singleton<MC_LocalData>.getInstance.saveData<M_ASSET_BUNDLE_LIST_2>(Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2);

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
