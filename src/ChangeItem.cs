/*
 * Drives one avatar item tile. On Start it loads overlay sprites from the "uiparts" asset bundle
 * into named child Images and hides every one of them. A long tap is dropped when the parent
 * screen already reports a tap. Otherwise it marks that screen as tapped and runs a coroutine that
 * opens a single detail view, clears the item's new flag in the model and hides the New overlay.
 * The parent screen is found with GameObject.Find(ParentSceneName), and the tap getter and setter
 * pick a screen component by that same name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class ChangeItem : MonoBehaviour {

	//Inspectorウィンドウで編集できるようにするため、privateにはしない
	public Avatar mAvatar;
	public int ItemId;
	public string ParentSceneName;
	GameObject AvatarDetail;
	GameObject AvatarEnhanceDetail;

	/// <summary>
	/// Overwrites any Inspector value of mAvatar with the Avatar on this object, then loads the
	/// overlays.
	/// </summary>
	void Start () {
		mAvatar = GetComponent<Avatar> ();

		InitLoad();
	}

	/// <summary>
	/// アバター制作に関して画像を読み込む
	/// </summary>
	void InitLoad() {
		// Each of the seven children (Lock, select, curtain, Wear, Character, Outline, New) must
		// exist and carry an Image, or the chained FindChild and GetComponent calls throw. Every
		// sprite name gets a ".png" suffix, and each overlay is left hidden.
		AssetBundleMng getAssetBundle = Singleton<AssetBundleMng>.getInstance;
		AssetBundle UIPartsAssetBundle = getAssetBundle.getAssetBundle ("uiparts"); 
		 Sprite s = null;

		s = UIPartsAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Recycle_Icon_Lock"));
		transform.gameObject.transform.FindChild("Lock").GetComponent<Image>().sprite = s;
		transform.gameObject.transform.FindChild ("Lock").gameObject.SetActive (false);

		s = UIPartsAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_ChangeOfClothes_Select"));
		transform.gameObject.transform.FindChild("select").GetComponent<Image>().sprite = s;
		transform.gameObject.transform.FindChild ("select").gameObject.SetActive (false);

		s = UIPartsAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Card_Card_Box_Secret"));
		transform.gameObject.transform.FindChild("curtain").GetComponent<Image>().sprite = s;
		transform.gameObject.transform.FindChild ("curtain").gameObject.SetActive (false);

		s = UIPartsAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_StatusIcon_Equipment"));
		transform.gameObject.transform.FindChild("Wear").GetComponent<Image>().sprite = s;	
		transform.gameObject.transform.FindChild ("Wear").gameObject.SetActive (false);

		s = UIPartsAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Icon_Miku"));
		transform.gameObject.transform.FindChild("Character").GetComponent<Image>().sprite = s;
		transform.gameObject.transform.FindChild ("Character").gameObject.SetActive (false);

		s = UIPartsAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_CardShadow_M"));
		transform.gameObject.transform.FindChild("Outline").GetComponent<Image>().sprite = s;	
		transform.gameObject.transform.FindChild ("Outline").gameObject.SetActive (false);

		s = UIPartsAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_StatusIcon_New")); 
		transform.gameObject.transform.FindChild("New").GetComponent<Image>().sprite = s;	
		transform.gameObject.transform.FindChild ("New").gameObject.SetActive (false);

	}

	/// <summary>
	/// アバター詳細画面を表示する
	/// </summary>
	public IEnumerator SetMoveToDetail() {

		// isPress is set before the duplicate check, so it is set even when a detail view is
		// already open.
		GameObject Tab = GameObject.Find("tabViewScreen");
		if (Tab != null) {
			Tab.GetComponent<AvatarChangeScreen>().isPress = true;
		}

		// Only one detail view at a time: the rename to "AvatarDetail" further down is what lets
		// this Find see it on later calls.
		GameObject Obj = GameObject.Find ("AvatarDetail");
		if (Obj != null) {
			yield break;
		}

		AvatarDetail = (GameObject)Instantiate (Resources.Load ("Graphics/Avatar/Prefab/AvatarDetail"));
		AvatarDetail.GetComponent<AvatarDetail>().ItemId=ItemId;
		AvatarDetail.GetComponent<AvatarDetail> ().Type = ParentSceneName;

		// Parenting waits for the end of the frame. localScale is reset after SetParent because
		// SetParent keeps world scale by default, which can leave a different local scale under
		// the canvas.
		yield return new WaitForEndOfFrame();

		AvatarDetail.transform.SetParent (GameObject.Find ("UI_Canvas").transform);
		AvatarDetail.transform.localScale = Vector3.one;
		AvatarDetail.name = "AvatarDetail";

		MC_AvatarItem avatarItemModel = new MC_AvatarItem();
		// Only "AvatarBook" uses the book-specific flag update; every other ParentSceneName goes
		// to UpdateIsNewOff.
		if (ParentSceneName == "AvatarBook") {
			avatarItemModel.UpdateBookIsNewOff(ItemId);
		} else {
			avatarItemModel.UpdateIsNewOff(ItemId);
		}

		SetOffNewIcon ();
	}

	/// <summary>
	/// 詳細画面をなくす
	/// </summary>	
	public void EndDetails(bool isFinalize) {

		// isFinalize is not read; SetEnd always receives false, and only when AvatarEnhanceDetail
		// is set.
		if (AvatarEnhanceDetail != null) {
			AvatarEnhanceDetail.GetComponent<AvatarEnhanceDetail> ().SetEnd (false);
		}

	}

	/// <summary>
	/// Must be assigned before SetCostumeChange or the "CostumeChange" branch of SetOffNewIcon
	/// runs, since both call GetComponent on it.
	/// </summary>
	public GameObject avatarParentScene;
	/// <summary>
	/// アバターチェンジのClickイベント
	/// </summary>	
	public void SetCostumeChange() {

		// Dispatches on this GameObject's name; any name other than ChangeItem01 to ChangeItem05
		// does nothing.
		if (name == "ChangeItem01") {
			avatarParentScene.GetComponent<AvatarChange>().SetChange01();
		} else if (name == "ChangeItem02") {
			avatarParentScene.GetComponent<AvatarChange>().SetChange02();
		} else if (name == "ChangeItem03") {
			avatarParentScene.GetComponent<AvatarChange>().SetChange03();
		} else if (name == "ChangeItem04") {
			avatarParentScene.GetComponent<AvatarChange>().SetChange04();
		} else if (name == "ChangeItem05") {
			avatarParentScene.GetComponent<AvatarChange>().SetChange05();
		}


	}

	void StopItemTableCroutine() {

	}
		
	/// <summary>
	/// 長押しした時
	/// </summary>
	public void LongTap() {
		// Order matters: the shared tap flag is checked, then set to true before the coroutine
		// starts, so a second long tap during the same one is ignored. This class never sets it
		// back to false.
		if (CheckTap())
			return;

		SetTapStatus (true);
		StartCoroutine (SetMoveToDetail ());
	}

	/// <summary>
	/// Newアイコンを非表示にする
	/// </summary>
	void SetOffNewIcon () {

		transform.gameObject.transform.FindChild ("New").gameObject.SetActive (false);

		// Only "CostumeChange" forwards ItemId to AvatarChange.SetOffNew; the other listed names
		// and any unmatched name only hide the icon.
		if (ParentSceneName == "CostumeBox") {
		} else if (ParentSceneName == "CostumeEnhance") {
		} else if (ParentSceneName == "CostumeBook") {
		} else if (ParentSceneName == "CostumeRecycle") {
		} else if (ParentSceneName == "CostumeChange") {
			avatarParentScene.GetComponent<AvatarChange>().SetOffNew(ItemId);
		}

		}

	/// <summary>
	/// クリック音
	/// </summary>
	void PlaySoundData(){

		// Plays the OK sound whenever SoundToClick is true; ButtonClickSoundType is not consulted.
		if (SoundToClick) {
			Singleton<MC_Sound>.getInstance.loadPlaySE (ClickSoundAssetPath.OK);
		}
	}
		


	/// <summary>
	/// タップ状態
	/// </summary>
	bool CheckTap() {

		bool TapFlg = false;
		// Returns false for any unmatched name. For a matched name, GameObject.Find must find the
		// screen, or the GetComponent call throws. "AvatarEnhance" reads the AvatarBox component,
		// as "AvatarBox" does.
		GameObject MainScreen = GameObject.Find (ParentSceneName);

		if (ParentSceneName == "AvatarBox") {
			TapFlg = MainScreen.GetComponent<AvatarBox>().GetIsTap();
		} else if (ParentSceneName == "AvatarEnhance") {
			TapFlg = MainScreen.GetComponent<AvatarBox>().GetIsTap();
		} else if (ParentSceneName == "AvatarBook") {
			TapFlg = MainScreen.GetComponent<AvatarBook> ().GetIsTap ();
		} else if (ParentSceneName == "AvatarRecycle") {
			TapFlg = MainScreen.GetComponent<AvatarRecycle>().GetIsTap();
		} else if (ParentSceneName == "AvatarChange") {
			TapFlg = MainScreen.GetComponent<AvatarChange>().GetIsTap();
		}

		return TapFlg;
	}

	void SetTapStatus(bool tapStatus) {

		// Uses the same name-to-component mapping as CheckTap, so both methods must be changed
		// together.
		GameObject MainScreen = GameObject.Find (ParentSceneName);

		if (ParentSceneName == "AvatarBox") {
			MainScreen.GetComponent<AvatarBox>().SetIsTap(tapStatus);
		} else if (ParentSceneName == "AvatarEnhance") {
			MainScreen.GetComponent<AvatarBox>().SetIsTap(tapStatus);
		} else if (ParentSceneName == "AvatarBook") {
			MainScreen.GetComponent<AvatarBook>().SetIsTap(tapStatus);
		} else if (ParentSceneName == "AvatarRecycle") {
			MainScreen.GetComponent<AvatarRecycle>().SetIsTap(tapStatus);
		} else if (ParentSceneName == "AvatarChange") {
			MainScreen.GetComponent<AvatarChange>().SetIsTap(tapStatus);
		}

	}

	void setLoadIngLable( bool isSetting ){

	}

	/// <summary>
	/// Sound asset paths; only OK is used in this class.
	/// </summary>
	private struct ClickSoundAssetPath
	{
		public const string OK      = "Sound/ClickSound_OK";
		public const string Cancel  = "Sound/ClickSound_Cancel";
	}

	//Inspectorウィンドウで編集できるようにするため、privateにはしない
	public bool SoundToClick = true;
	/// <summary>
	/// Not read anywhere in this class.
	/// </summary>
	public ClickSoundType ButtonClickSoundType = ClickSoundType.OK;

}
