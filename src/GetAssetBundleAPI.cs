using UnityEngine;
using System.IO;

/// <summary>
/// Downloads one asset bundle (plain GET of sAssetBundleUrl + path), registers it in AssetBundleMng
/// under its name and keeps a local copy; MC_ApiAssetMng reads that copy instead while its
/// version is current.
/// </summary>
public class GetAssetBundleAPI : MC_ApiBase
{
	public GetAssetBundleAPI(M_ASSET_BUNDLE_LIST_2 cData, OnAssetSuccess onSuccess)
		: this(cData.ASSET_BUNDLE_PATH, cData.ASSET_BUNDLE_NAME, cData.HASH, cData.CRC, cData.VERSION, onSuccess)
	{
	}

	public GetAssetBundleAPI(M_ASSET_BUNDLE_LIST_2 cData, OnAssetSuccess_inKeyword onSuccess, object objKeyword)
		: this(cData.ASSET_BUNDLE_PATH, cData.ASSET_BUNDLE_NAME, cData.HASH, cData.CRC, cData.VERSION, null)
	{
		onAssetConnected_inKeyword = onSuccess;
		this.objKeyword = objKeyword;
	}

	public GetAssetBundleAPI(string sPath, string sName, string sHash, string sCrc, int nVersion, OnAssetSuccess onSuccess)
	{
		onAssetConnected = onSuccess;
		sKey = sName;
		sTransactionId = Singleton<MC_ApiAssetMng>.getInstance.createTransactionID(int.Parse(Singleton<MC_Config>.getInstance.sUserId), Singleton<MC_Config>.getInstance.sUuId);

		wwwUnit.eConnectType = Net_wwwMng.E_CONNECT_TYPE.ASSET;
		wwwUnit.sPath = sPath;
		wwwUnit.sHash = sHash;
		wwwUnit.sCrc = sCrc;
		wwwUnit.nVersion = nVersion;
		// ローカル読み込み(AssetBundleMng.load)の完了
		wwwUnit.onDone_asset = (AssetBundleCreateRequest asset) => { _onCompletedLocal(asset); };

		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sAssetBundleUrl + sPath;
	}

	// ダウンロード完了
	public override void onCompleted(WWW www)
	{
		if (Singleton<MC_ApiAssetMng>.getInstance.isClientError(this, www))
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		AssetBundle assetBundle = www.assetBundle;
		if (assetBundle != null)
		{
			Singleton<AssetBundleMng>.getInstance.add(sKey, assetBundle);

			// Kept on disk with its version, so MC_ApiAssetMng loads it from there next time.
			string sLocalPath = MC_Def.LOCAL_ASSETBUNDLE_DIR + wwwUnit.sPath + ".pack";
			Directory.CreateDirectory(Path.GetDirectoryName(sLocalPath));
			Singleton<AssetBundleMng>.getInstance.save(sLocalPath, www.bytes);
			Singleton<MC_PlayerPrefs>.getInstance.setData(wwwUnit.sPath, wwwUnit.nVersion.ToString());
		}

		_invoke(assetBundle);
	}

	// ローカル読み込み完了
	private void _onCompletedLocal(AssetBundleCreateRequest asset)
	{
		// MC_ApiAssetMng dropped the stored version before loading, so a failed load goes back to
		// ENTRY and is downloaded.
		if (Singleton<MC_ApiAssetMng>.getInstance.isClientError_asset(this, asset))
		{
			eApiState = MC_ApiMng.E_API_STATE.ENTRY;
			return;
		}

		Singleton<AssetBundleMng>.getInstance.add(sKey, asset.assetBundle);
		Singleton<MC_PlayerPrefs>.getInstance.setData(wwwUnit.sPath, wwwUnit.nVersion.ToString());

		_invoke(asset.assetBundle);
	}

	private void _invoke(AssetBundle assetBundle)
	{
		if (onAssetConnected != null)
		{
			onAssetConnected(sKey, assetBundle);
		}
		else
		{
			onAssetConnected_inKeyword(sKey, assetBundle, objKeyword);
		}

		eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
