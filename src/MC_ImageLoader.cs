using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts a sprite from an asset bundle on this object's Image, fetching the bundle first when it is
/// not loaded (as MC_AvatarIcon.setup does). Loaded sprites are kept in GX_Sprite under the bundle
/// name plus the sprite name.
/// </summary>
public class MC_ImageLoader : MonoBehaviour
{
	private GX_Sprite.E_LOAD_TYPE eLoadType;
	private string sName;		// sprite name in the bundle, without ".png"
	private string sSpName;		// asset bundle name

	/// <summary>
	/// nLoadType is how long GX_Sprite keeps the sprite (GX_Sprite.E_LOAD_TYPE), sPath the bundle's
	/// key in the asset bundle list and sName the sprite. An unknown bundle leaves the Image as it is.
	/// </summary>
	public void setup_assetBundle(int nLoadType, string sPath, string sName)
	{
		M_ASSET_BUNDLE_LIST_2 bundleInfo;
		if (!Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2.TryGetValue(sPath, out bundleInfo)) {
			return;
		}
		this.eLoadType = (GX_Sprite.E_LOAD_TYPE)nLoadType;
		this.sName = sName;
		this.sSpName = bundleInfo.ASSET_BUNDLE_NAME.ToLower();

		if (Singleton<GX_Sprite>.getInstance.isLoadSprite(sSpName + sName)) {
			GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite(sSpName + sName, sName);
		} else if (!Singleton<AssetBundleMng>.getInstance.isAssetBundle(sPath)) {
			GetAssetBundleAPI api = new GetAssetBundleAPI(bundleInfo, _loadImage);
			Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + sSpName + sName, api);
			Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + sSpName + sName);
		} else {
			_loadImage(sPath, Singleton<AssetBundleMng>.getInstance.getAssetBundle(sPath));
		}
	}

	private void _loadImage(string sKey, AssetBundle assetBundle)
	{
		// The bundle can arrive after this object is gone.
		if ((null == assetBundle) || (null == this)) {
			return;
		}
		Sprite sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", sName));
		if (null != sprite) {
			Singleton<GX_Sprite>.getInstance.add(sSpName + sName, sprite, eLoadType);
		}
		GetComponent<Image>().sprite = sprite;
	}
}
