/*
 * Shows an avatar or card icon on a UI Image whose sprite comes from an asset bundle, and adds
 * small marker images to icon objects. Awake either hides the Image behind a spinning loading
 * child or marks the icon drawn at once. A setup overload finds the bundle info and then takes one
 * of three paths: a sprite already cached in GX_Sprite, a bundle already loaded, or a download
 * request whose success callback is _loadImage. Every path that succeeds ends in DRAW and destroys
 * the spinner, which stops Update and unlocks setGrayout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MC_AvatarIcon : MonoBehaviour
{
	/// <summary>
	/// Load progress: NONE until a setup call, LOAD while a download is pending, DRAW once a sprite
	/// is shown or when no spinner is used.
	/// </summary>
	private enum E_STATE
	{
		NONE,
		LOAD,
		DRAW,
	}

	private E_STATE ePhase;
	/// <summary>
	/// Spinner angle in degrees, lowered by 5 each frame in Update.
	/// </summary>
	private float fRotate;
	private bool bGray;
	public string sName;
	public string sPath;
	/// <summary>
	/// Lowercased bundle name; sSpName + sName is the key for the GX_Sprite cache.
	/// </summary>
	public string sSpName;
	private Sprite spLoadIcon;
	private GameObject goLoadIcon;
	/// <summary>
	/// Read in Awake, so it must be set before Awake runs, for example on the prefab.
	/// </summary>
	public bool bLoading = true;

	void Awake()
	{
		ePhase = E_STATE.NONE;
		fRotate = 0f;
		if (bLoading)
		{
			// The Image stays hidden until _loadImage or showLoadedSprite enables it, so only the
			// spinner shows.
			GetComponent<Image>().enabled = false;
			goLoadIcon = GX_ugUtility.createImage("Loading", gameObject, Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Common", "Card_Loading_LoadCircle.png"));
			goLoadIcon.GetComponent<Image>().SetNativeSize();
		}
		else
		{
			ePhase = E_STATE.DRAW;
		}
	}

	void Start()
	{
	}

	void OnDestroy()
	{
	}

	private void Update()
	{
		// Stops once drawing starts or the spinner is gone.
		if (ePhase == E_STATE.DRAW || goLoadIcon == null)
		{
			return;
		}
		fRotate -= 5f;
		// Keeps the angle positive: from 0 the first frame gives -5 and then 365, and 5 later
		// drops to 0 and becomes 360.
		if (fRotate <= 0f)
		{
			fRotate = 360f - fRotate;
		}
		goLoadIcon.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f, 0f, fRotate);
	}

	/// <summary>
	/// Success callback for the bundle request and the direct path for loaded bundles; it loads
	/// "{sName}.png" from the bundle and does not read sKey.
	/// </summary>
	void _loadImage(string sKey, AssetBundle assetBundle)
	{
		Sprite sprite = null;
		// The `this` test relies on Unity's overloaded equality, so a callback that arrives after
		// this component is destroyed does nothing.
		if (null == assetBundle || null == this)
		{
			return;
		}
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", sName));
		Image image = GetComponent<Image>();
		image.enabled = true;
		if (null != sprite)
		{
			image.sprite = sprite;
			image.color = new Color(image.color.r, image.color.g, image.color.b, 255f);
		}
		else
		{
			// A missing asset still ends in DRAW, showing the common unknown-card sprite.
			sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Common", "Card_Unknown.png");
			image.sprite = sprite;
		}
		if (goLoadIcon != null)
		{
			Destroy(goLoadIcon);
			goLoadIcon = null;
		}
		ePhase = E_STATE.DRAW;
		// Resets this object's own rotation, which is separate from the spinner's rotation.
		GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f, 0f, 0f);
	}

	/// <summary>
	/// sPath must be a key of dicM_AssetBundleList2; the field sPath is then overwritten with the
	/// bundle's ASSET_BUNDLE_PATH.
	/// </summary>
	public void setup(string sPath, string sName)
	{
		M_ASSET_BUNDLE_LIST_2 bundleInfo = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[sPath];
		this.sName = sName;
		this.sPath = bundleInfo.ASSET_BUNDLE_PATH;
		sSpName = bundleInfo.ASSET_BUNDLE_NAME.ToLower();
		if (Singleton<GX_Sprite>.getInstance.isLoadSprite(sSpName + this.sName))
		{
			showLoadedSprite();
			return;
		}
		if (!Singleton<AssetBundleMng>.getInstance.isAssetBundle(sPath))
		{
			GetAssetBundleAPI api = new GetAssetBundleAPI(bundleInfo, new MC_ApiBase.OnAssetSuccess(_loadImage));
			// The request is registered under a name built from sName, so two icons with the same
			// sName share one name.
			Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + sName, api);
			Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + sName);
		}
		else
		{
			_loadImage(sPath, Singleton<AssetBundleMng>.getInstance.getAssetBundle(sPath));
		}
		// This runs after the direct _loadImage call too, so a finished DRAW is kept and only a
		// load still pending is marked LOAD.
		if (ePhase != E_STATE.DRAW)
		{
			ePhase = E_STATE.LOAD;
		}
	}

	/// <summary>
	/// Chooses the record by scene, then follows the same cache, loaded and download steps as the
	/// other overload.
	/// </summary>
	public void setup(string sKey, string sName, SceneNames sSceneName)
	{
		string assetKey;
		M_ASSET_BUNDLE_LIST_2 bundleInfo;
		if (sSceneName == SceneNames.AvatarBook)
		{
			// An unknown key returns early and changes no state, so a loading icon keeps spinning.
			if (!Singleton<MC_GameData>.getInstance.dicL_UserAvatarBook.ContainsKey(sKey))
			{
				return;
			}
			L_USER_AVATAR_BOOK book = Singleton<MC_GameData>.getInstance.dicL_UserAvatarBook[sKey];
			bundleInfo = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[book.ICON_ASSET_PATH.ToLower()];
			this.sName = sName;
			sPath = bundleInfo.ASSET_BUNDLE_PATH;
			sSpName = bundleInfo.ASSET_BUNDLE_NAME.ToLower();
			assetKey = book.ICON_ASSET_PATH.ToLower();
		}
		else if (sSceneName == SceneNames.Gacha)
		{
			// For Gacha the roles swap: sName is the bundle key and sKey becomes the sprite name.
			bundleInfo = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[sName];
			this.sName = sKey;
			sPath = bundleInfo.ASSET_BUNDLE_PATH;
			sSpName = bundleInfo.ASSET_BUNDLE_NAME.ToLower();
			assetKey = sName;
		}
		else
		{
			if (!Singleton<MC_GameData>.getInstance.dicL_UserAvatarItem.ContainsKey(sKey))
			{
				return;
			}
			L_USER_AVATAR_ITEM item = Singleton<MC_GameData>.getInstance.dicL_UserAvatarItem[sKey];
			bundleInfo = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[item.ICON_ASSET_PATH.ToLower()];
			this.sName = sName;
			sPath = bundleInfo.ASSET_BUNDLE_PATH;
			sSpName = bundleInfo.ASSET_BUNDLE_NAME.ToLower();
			assetKey = item.ICON_ASSET_PATH.ToLower();
		}
		if (Singleton<GX_Sprite>.getInstance.isLoadSprite(sSpName + this.sName))
		{
			showLoadedSprite();
			return;
		}
		if (!Singleton<AssetBundleMng>.getInstance.isAssetBundle(sSpName))
		{
			GetAssetBundleAPI api = new GetAssetBundleAPI(bundleInfo, new MC_ApiBase.OnAssetSuccess(_loadImage));
			// Here the request name is built from the bundle name, not the sprite name.
			Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + sSpName, api);
			Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + sSpName);
		}
		else
		{
			_loadImage(assetKey, Singleton<AssetBundleMng>.getInstance.getAssetBundle(assetKey));
		}
		if (ePhase != E_STATE.DRAW)
		{
			ePhase = E_STATE.LOAD;
		}
	}

	/// <summary>
	/// Shows a sprite that is already cached under sSpName + sName. A failed lookup is only logged,
	/// and the Image still gets the lookup's result.
	/// </summary>
	void showLoadedSprite()
	{
		if (null == Singleton<GX_Sprite>.getInstance.getSprite(sSpName + sName, sName))
		{
			Debug.Log(sSpName + sName);
		}
		Image image = GetComponent<Image>();
		image.enabled = true;
		image.sprite = Singleton<GX_Sprite>.getInstance.getSprite(sSpName + sName, sName);
		image.color = new Color(image.color.r, image.color.g, image.color.b, 255f);
		ePhase = E_STATE.DRAW;
		if (goLoadIcon != null)
		{
			Destroy(goLoadIcon);
			goLoadIcon = null;
		}
	}

	/// <summary>
	/// Calls made while a loading icon has not reached DRAW are ignored and do not update bGray, so
	/// isGrayout reports the last applied value.
	/// </summary>
	public void setGrayout(bool bGray)
	{
		if (bLoading && ePhase != E_STATE.DRAW)
		{
			return;
		}
		this.bGray = bGray;
		Image image = GetComponent<Image>();
		if (this.bGray)
		{
			// Halves the RGB and keeps the current alpha. Clearing the gray sets white, not the
			// previous color.
			image.color = new Color(0.5f, 0.5f, 0.5f, image.color.a);
		}
		else
		{
			image.color = new Color(1f, 1f, 1f, image.color.a);
		}
	}

	public bool isGrayout()
	{
		return bGray;
	}

	/// <summary>
	/// The select mark and the used mark are separate children with the same placement, so both can
	/// exist at once.
	/// </summary>
	public void SetSelectUsedInDeckMark(GameObject target, Sprite deckMark, bool isSelect, bool isGrayOut)
	{
		if (isSelect)
		{
			setIcon(target, "SelectUsedInDeck", deckMark);
		}
		else
		{
			unsetIcon(target, "SelectUsedInDeck");
		}
		if (isGrayOut)
		{
			setGrayout(target);
		}
	}

	public void SetUsedInDeckMark(GameObject target, Sprite deckMark, bool isUsed)
	{
		if (isUsed)
		{
			setIcon(target, "UsedInDeck", deckMark);
		}
		else
		{
			unsetIcon(target, "UsedInDeck");
		}
	}

	public void SetNewMark(GameObject target, Sprite newMark, bool isNew)
	{
		if (isNew)
		{
			setIcon(target, "New", newMark);
		}
		else
		{
			unsetIcon(target, "New");
		}
	}

	public void SetFavoriteMark(GameObject target, Sprite favoriteMark, bool isFavorite)
	{
		if (isFavorite)
		{
			setIcon(target, "Favorite", favoriteMark);
		}
		else
		{
			unsetIcon(target, "Favorite");
		}
	}

	public void UnsetNewCard(UserCard cardData)
	{
		UnsetNewCard(cardData.Id);
	}

	public void UnsetNewCard(int id)
	{
		// Passing null conditions loads every L_CARD record. Only the first record with a matching
		// ID is cleared, and the whole list is saved back even if none matches.
		List<L_CARD> cards = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>(null, MC_LocalData.E_CONDITION.AND);
		for (int i = 0; i < cards.Count; i++)
		{
			if (cards[i].ID == id)
			{
				cards[i].IS_NEW = 0;
				break;
			}
		}
		Singleton<MC_LocalData>.getInstance.saveData<L_CARD>(cards);
	}

	public void SetCheckedMark(GameObject target, Sprite[] checkMark, int index, bool isChecked)
	{
		// An index at or past the array length is logged and ignored. A negative index is not
		// checked here.
		if (index >= checkMark.Length)
		{
			Debug.Log("選択マーク： インデックス過多");
			return;
		}
		if (isChecked)
		{
			setIcon(target, "Checked", checkMark[index]);
		}
		else
		{
			unsetIcon(target, "Checked");
		}
	}

	/// <summary>
	/// Builds the mark directly instead of calling setIcon. Destroy takes effect only after the
	/// current frame, so setIcon would still find the old "Checked" child and add nothing.
	/// </summary>
	public void resetCheckedMark(GameObject target, Sprite[] checkMark, int index)
	{
		unsetIcon(target, "Checked");
		GameObject mark = new GameObject("Checked");
		mark.AddComponent<RectTransform>();
		mark.layer = target.layer;
		mark.transform.parent = target.transform;
		mark.transform.localScale = Vector3.one;
		mark.transform.localPosition = Vector3.zero;
		mark.GetComponent<RectTransform>().sizeDelta = target.GetComponent<RectTransform>().sizeDelta;
		Image image = mark.AddComponent<Image>();
		image.sprite = checkMark[index];
	}

	/// <summary>
	/// Adds a child named `name` only if none exists. When the child is already there, nothing
	/// changes, even its sprite, and the method returns null; otherwise it returns the new sprite.
	/// </summary>
	Sprite setIcon(GameObject target, string name, Sprite sprite)
	{
		Image image = null;
		GameObject icon = null;
		if (target.transform.FindChild(name) == null)
		{
			icon = new GameObject(name);
			icon.AddComponent<RectTransform>();
		}
		if (icon != null)
		{
			icon.layer = target.layer;
			icon.transform.parent = target.transform;
			icon.transform.localScale = Vector3.one;
			// Positions and sizes are in the parent's local UI units. A name not listed keeps the
			// default position and size.
			switch (name)
			{
			case "Checked":
				icon.transform.localPosition = Vector3.zero;
				icon.GetComponent<RectTransform>().sizeDelta = target.GetComponent<RectTransform>().sizeDelta;
				break;
			case "Favorite":
				icon.transform.localPosition = new Vector3(-30f, 48f, 0f);
				icon.GetComponent<RectTransform>().sizeDelta = new Vector2(48f, 48f);
				break;
			case "New":
				icon.transform.localPosition = new Vector3(24f, 59.5f, 0f);
				icon.GetComponent<RectTransform>().sizeDelta = new Vector2(60f, 25f);
				break;
			case "UsedInDeck":
				icon.transform.localPosition = new Vector3(24f, 59.5f, 0f);
				icon.GetComponent<RectTransform>().sizeDelta = new Vector2(60f, 25f);
				break;
			case "SelectUsedInDeck":
				icon.transform.localPosition = new Vector3(24f, 59.5f, 0f);
				icon.GetComponent<RectTransform>().sizeDelta = new Vector2(60f, 25f);
				break;
			}
			image = icon.GetComponent<Image>();
			if (image == null)
			{
				image = icon.AddComponent<Image>();
			}
			image.sprite = sprite;
		}
		if (image != null)
		{
			return image.sprite;
		}
		return null;
	}

	void unsetIcon(GameObject target, string name)
	{
		// Only the first child with this name is removed.
		if (target.transform.FindChild(name) != null)
		{
			GameObject icon = target.transform.FindChild(name).gameObject;
			if (icon != null)
			{
				Destroy(icon);
			}
		}
	}

	/// <summary>
	/// itemType 1 to 4 picks the user-avatar column that is matched with itemId. Any other type
	/// adds no condition, so every avatar record matches.
	/// </summary>
	public void SetCharacterIcon(int itemType, int itemId)
	{
		GameObject character = transform.FindChild("Character").gameObject;
		AssetBundle bundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
		Sprite sprite = null;
		List<L_USER_AVATAR> avatars = new List<L_USER_AVATAR>();
		Dictionary<string, object> conditions = new Dictionary<string, object>();
		switch (itemType)
		{
		case 1:
			conditions.Add("HAIR_ID", itemId);
			break;
		case 2:
			conditions.Add("CLOTHE_ID", itemId);
			break;
		case 3:
			conditions.Add("LEFT_ID", itemId);
			break;
		case 4:
			conditions.Add("RIGHT_ID", itemId);
			break;
		}
		avatars = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>(conditions, MC_LocalData.E_CONDITION.AND);
		if (avatars != null && avatars.Count > 0)
		{
			// Only the first matching record is used. An AVATAR_ID outside these cases leaves the
			// sprite null, which clears the Character image.
			switch (avatars[0].AVATAR_ID)
			{
			case 10001:
				sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "icon_miku"));
				break;
			case 10002:
				sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "icon_rin"));
				break;
			case 10003:
				sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "icon_len"));
				break;
			case 10004:
				sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "icon_luka"));
				break;
			case 10005:
				sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "icon_kaito"));
				break;
			case 10006:
				sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "icon_meiko"));
				break;
			}
		}
		character.GetComponent<Image>().sprite = sprite;
	}
}
