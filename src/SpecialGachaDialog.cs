/*
 * Builds the special gacha reward dialog. It loads sprites from asset bundles into fixed child
 * objects, fills ItemGrid with one reward cell per list entry, and shows or hides each cell's
 * icon, stamp and get mark from its GET_STATUS. InitDialog then starts a coroutine chain that
 * plays a get, stamp or completion sequence with the OK button hidden. isAllowClose starts false,
 * so CloseDialog does nothing until InitDialog exits early or the sequence ends. CloseDialog
 * destroys any completion effect and the dialog itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SpecialGachaDialog : MonoBehaviour
{
	/// <summary>
	/// Asset bundle names: general UI parts, and parts used only by this dialog.
	/// </summary>
	private const string ButtonAssetPath = "uiparts";
	private const string SpecialGachaAssetPath = "uiparts02";
	private const string SpecialGachaItemPrefab = "Graphics/Gacha/Prefab/specialGachaItem";
	/// <summary>
	/// Asset names inside the bundles. Sprite loads add ".png" to them, the completion prefab adds
	/// ".prefab", and the sound names are passed as they are.
	/// </summary>
	private struct ResourceName

	{	
		public const string SingleGachaDialogBackground = "SpecialGacha_Single_Background";

		public const string Single9GachaDialogBackground = "SpecialGacha_Single_Background";

		public const string MultiGachaDialogBackground = "SpecialGacha_Single_Background";

		public const string MessageBackground = "LoginBonus_Bubble";

		public const string Jaxy = "LoginBonus_Jaxy";

		public const string GetMark = "SpecialGacha_Get";

		public const string Stamp = "GachaSheet_Get";

		public const string Complete = "SpecialGachaComplete";

		public const string CompleteFinished = "StarFesGacha_Complete";

		public const string OkButton = "Gacha_Button_Rare";

		public const string GachaSheetEmpty = "GachaSheet_Empty";

		public const string GetSound = "SpecialGacha_Get";

		public const string StampSound = "SpecialGacha_Stamp";

		public const string CompleteSound = "SpecialGacha_Complete";
	}

	public GameObject ItemGrid;
	private GameObject completeObj;
	/// <summary>
	/// Gate checked by CloseDialog. It is set true only on an early exit from InitDialog or at the
	/// end of playAnimation.
	/// </summary>
	private bool isAllowClose;

	/// <summary>
	/// Sheet values default to 0, which keeps both sheetFinishFlag checks false.
	/// </summary>
	public void InitDialog(GachaMenu.GachaTimesType type, List<L_SPECIAL_GACHA> specialGachaList, string message, int sheetCount = 0, int sheetMax = 0, int sheetFlag = 0)
	{
		AssetBundle ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);
		Sprite sprite = null;

		// Without a grid nothing is built, and the dialog may be closed at once.
		if (ItemGrid == null)
		{
			isAllowClose = true;
			return;
		}

		// 完成済みフラグ

		bool sheetFinishFlag = false;
		// Example: sheetMax 3, sheetCount 4 and sheetFlag 2 set the flag, so every unobtained
		// reward is drawn stamped.
		if (sheetMax >= 2 && sheetCount > sheetMax && sheetFlag >= 2)	// sheetが表示上でMaxを超えているが、すでに完了済みのとき
		{
			sheetFinishFlag = true;
		}

		if (specialGachaList == null)
		{
			isAllowClose = true;
			return;
		}

		isAllowClose = false;
		// 背景画像を設定
		Image dialogBackground = base.gameObject.transform.FindChild("DialogBackground").GetComponent<Image>();
		if (dialogBackground != null)
		{
			string spriteName = null;

			// Types other than Multi and Single leave spriteName null, which skips the load below
			// and keeps the background's current sprite.
			switch (type)
			{
				case GachaMenu.GachaTimesType.Multi:
					spriteName = ResourceName.SingleGachaDialogBackground;
					break;
				case GachaMenu.GachaTimesType.Single:
					if (specialGachaList.Count <= 3)
					{
						spriteName = ResourceName.SingleGachaDialogBackground;
					}
					else
					{
						spriteName = ResourceName.SingleGachaDialogBackground;
					}
					break;
				default:
					break;
			}

			if (!string.IsNullOrEmpty(spriteName))
			{
				ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(SpecialGachaAssetPath);
				sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", spriteName));
				dialogBackground.sprite = sprite;
			}
		}
	
		// メッセージ背景
		ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(SpecialGachaAssetPath);
		// GameObject.Find searches the whole scene by name, not just this dialog's children.
		Image msgBackground = GameObject.Find("MessageBackground").GetComponent<Image>();
		if (msgBackground != null)
		{
			sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.MessageBackground));
			msgBackground.sprite = sprite;
		}

		// ジャクシー
		Image jaxy = GameObject.Find("MessageContainer").transform.FindChild("Jaxy").GetComponent<Image>();
		if (jaxy != null)
		{
			sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.Jaxy));
			jaxy.sprite = sprite;
		}

		GameObject okButtonObj = GameObject.Find("ButtonContainer").transform.FindChild("OKButton").gameObject;
		if (okButtonObj != null)
		{
			Image sheetImage = okButtonObj.GetComponent<Image>();
			if (sheetImage != null)
			{
				// ボタン画像
				ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);
				sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.OkButton));
				sheetImage.sprite = sprite;
			}
		}

		// The finished text replaces the caller's message.
		if (sheetFinishFlag)
		{
			message = "ガチャ特典は全て入手済みだよ！";
		}
		setMessage(message);

		// 特典アイテムを画像取得してくる			
		GameObject itemPrefabObject = (GameObject)Resources.Load(SpecialGachaItemPrefab);
		if (itemPrefabObject != null)
		{
			GameObject getIconObj = null;
			// Counts entries with GET_STATUS 1 or 2. Entries with no icon path or name are never
			// counted.
			int sheetCount2 = 0;

			// With exactly three rewards, three empty cells are added before and three after,
			// making nine cells with the rewards in positions four to six of the grid's child
			// order.
			if (specialGachaList.Count == 3)
			{
				int regularSingleGachaTimes3 = 3;
				for (int i = 0; i < regularSingleGachaTimes3; i++)
				{
					GameObject gridObject2 = Instantiate(itemPrefabObject);
					gridObject2.transform.parent = ItemGrid.transform;
					gridObject2.transform.localScale = Vector3.one;

					Image iconImage2 = gridObject2.transform.FindChild("Icon").GetComponent<Image>();
					if (iconImage2 != null)
					{
						ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);
						sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.GachaSheetEmpty));
						iconImage2.sprite = sprite;
					}
					// Empty padding cells never show a stamp or get mark.
					gridObject2.transform.FindChild("Stamp").gameObject.SetActive(false);
					gridObject2.transform.FindChild("Get").gameObject.SetActive(false);
				}
				
				// 表示アイテムを格納
				for (int i = 0; i < specialGachaList.Count; i++)
				{
					GameObject gridObject = Instantiate(itemPrefabObject);
					gridObject.transform.parent = ItemGrid.transform;
					gridObject.transform.localScale = Vector3.one;

					// Entries lacking an icon path or name still get a cell, but it keeps the
					// prefab's icon and its status is ignored.
					if (string.IsNullOrEmpty(specialGachaList[i].REWARD_ICON_PATH) == false && string.IsNullOrEmpty(specialGachaList[i].REWARD_ICON_NAME) == false && gridObject != null)
					{
						Image iconImage = gridObject.transform.FindChild("Icon").GetComponent<Image>();
						if (iconImage != null)
						{
							// The icon path is lowercased before it is used as the bundle name.
							ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(specialGachaList[i].REWARD_ICON_PATH.ToLower());
							sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", specialGachaList[i].REWARD_ICON_NAME));
							iconImage.sprite = sprite;
						}

						// Status 0 is stamped only when the sheet is finished. Status 1 is stamped
						// now. Status 2 becomes the cell the get animation plays on; if several
						// entries have status 2, the last one wins. Other values leave the cell as
						// built.
						switch (specialGachaList[i].GET_STATUS)
						{
							// スタンプを非表示にする
							case 0:
							{
								setGetAnimationActive(gridObject, false);

								if (sheetFinishFlag)
								{
									setStamp(gridObject, true);
								}
								else
								{
									setStamp(gridObject, false);
								}
							}
							break;

							case 1:
							{
								sheetCount2++;
								setGetAnimationActive(gridObject, false);
								setStamp(gridObject, true);		// 1だったらスタンプ
							}
							break;

							case 2:
							{
								sheetCount2++;
								getIconObj = gridObject;
								setStamp(gridObject, false);
							}
							break;
						}
					}
				}

				for (int i = 0; i < regularSingleGachaTimes3; i++)
				{
					GameObject gridObject3 = Instantiate(itemPrefabObject);
					gridObject3.transform.parent = ItemGrid.transform;
					gridObject3.transform.localScale = Vector3.one;

					Image iconImage3 = gridObject3.transform.FindChild("Icon").GetComponent<Image>();
					if (iconImage3 != null)
					{
						ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);
						sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.GachaSheetEmpty));
						iconImage3.sprite = sprite;
					}
					gridObject3.transform.FindChild("Stamp").gameObject.SetActive(false);
					gridObject3.transform.FindChild("Get").gameObject.SetActive(false);
				}
			}
			else
			{
				// 表示アイテムを格納
				for (int i = 0; i < specialGachaList.Count; i++)
				{
					GameObject gridObject = Instantiate(itemPrefabObject);
					gridObject.transform.parent = ItemGrid.transform;
					gridObject.transform.localScale = Vector3.one;

					if (string.IsNullOrEmpty(specialGachaList[i].REWARD_ICON_PATH) == false && string.IsNullOrEmpty(specialGachaList[i].REWARD_ICON_NAME) == false && gridObject != null)
					{
						Image iconImage = gridObject.transform.FindChild("Icon").GetComponent<Image>();
						if (iconImage != null)
						{
							ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(specialGachaList[i].REWARD_ICON_PATH.ToLower());
							sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", specialGachaList[i].REWARD_ICON_NAME));
							iconImage.sprite = sprite;
						}

						switch (specialGachaList[i].GET_STATUS)
						{
							// スタンプを非表示にする
							case 0:
							{
								setGetAnimationActive(gridObject, false);

								if (sheetFinishFlag)
								{
									setStamp(gridObject, true);
								}
								else
								{
									setStamp(gridObject, false);
								}
							}
							break;

							case 1:
							{
								sheetCount2++;
								setGetAnimationActive(gridObject, false);
								setStamp(gridObject, true);		// 1だったらスタンプ
							}
							break;

							case 2:
							{
								sheetCount2++;
								getIconObj = gridObject;
								setStamp(gridObject, false);
							}
							break;
						}
					}
				}
			}

			// Example: sheetMax 3, sheetCount 3, sheetFlag 2 and every listed entry with status 1
			// or 2 set the flag, which switches the completion sprite to the finished variant.
			if (sheetMax >= 2 && sheetCount >= sheetMax && sheetCount2 == specialGachaList.Count && sheetFlag >= 2)
			{
				sheetFinishFlag = true;
			}

			// The third argument is true when every entry was counted. An empty list gives 0 == 0
			// and so also runs the completion sequence.
			StartCoroutine(playAnimation(getIconObj, okButtonObj, sheetCount2 == specialGachaList.Count, sheetFinishFlag));
		}
	}

	/// <summary>
	/// Hides the OK button and blocks closing until the chosen sequence ends. With no status-2 cell
	/// and no completion, it only restores the button.
	/// </summary>
	private IEnumerator playAnimation(GameObject getObj, GameObject okButtonObj, bool isComp, bool sheetFinishFlag)
	{
		okButtonObj.SetActive(false);

		if (isComp || sheetFinishFlag)
		{
			// シート演出
			yield return StartCoroutine(playCompleteAnimation(getObj, sheetFinishFlag));
		}
		else
		{
			if (getObj != null)
			{
				// ゲット演出
				yield return StartCoroutine(playGetAnimation(getObj));
			}
		}

		isAllowClose = true;
		okButtonObj.SetActive(true);
	}
	
	/// <summary>
	/// Returns the cell's "Stamp" child so callers can animate it. The stamp sprite is loaded only
	/// when the stamp is shown.
	/// </summary>
	private GameObject setStamp(GameObject obj, bool isEnable)
	{
		GameObject stampObj = obj.transform.FindChild("Stamp").gameObject;
		if (stampObj != null)
		{
			stampObj.SetActive(isEnable);

			if (isEnable)
			{
				Image stampSprite = stampObj.GetComponent<Image>();
				if (stampSprite != null)
				{
					AssetBundle ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);
					Sprite sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.Stamp));
					stampSprite.sprite = sprite;
				}
			}
		}
		
		return stampObj;
	}

	/// <summary>
	/// Shows the stamp, starts its Animator and sound, then waits each frame while the animator is
	/// in the "LoginStamp_Push" state.
	/// </summary>
	private IEnumerator playStampAnimation(GameObject obj)
	{
		GameObject stampObj = setStamp(obj, true);
		if (stampObj != null)
		{
			Animator anim = stampObj.GetComponent<Animator>();
			anim.SetInteger("LoginAchieved", 0);
			anim.enabled = true;
			
			Singleton<MC_Sound>.getInstance.loadPlaySE(ResourceName.StampSound);

			while (anim.GetCurrentAnimatorStateInfo(0).IsName("LoginStamp_Push"))
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Loads the get-mark sprite only when showing it. Hiding just deactivates the child.
	/// </summary>
	private void setGetAnimationActive(GameObject obj, bool isEnable)
	{
		GameObject getObj = obj.transform.FindChild("Get").gameObject;
		if (getObj != null)
		{
			getObj.SetActive(isEnable);

			if (isEnable)
			{
				Image getSprite = getObj.GetComponent<Image>();
				if (getSprite != null)
				{
					AssetBundle ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);
					Sprite sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.GetMark));
					getSprite.sprite = sprite;
				}
			}
		}
	}
	
	/// <summary>
	/// The message text is found by scene-wide name lookup through "MessageLayout".
	/// </summary>
	private void setMessage(string message)
	{
		Text text = GameObject.Find("MessageLayout").transform.FindChild("MessageText").GetComponent<Text>();
		if (text != null)
		{
			text.text = message;
		}
	}

	/// <summary>
	/// Creates the completion effect under "UI_Canvas" and keeps it in completeObj so that
	/// CloseDialog can destroy it. Every object in it is moved to layer 10, and each renderer that
	/// is not on a particle system gets one shared Sprites/Default material. The sound plays
	/// whenever the canvas exists, even if the prefab fails to load.
	/// </summary>
	private void setCompleteAnimation(bool sheetFinishFlag)
	{
		GameObject parentCanvas = GameObject.Find("UI_Canvas");
		if (parentCanvas != null)
		{
			GameObject completePrefabObj = null;

			AssetBundle ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(SpecialGachaAssetPath);
			completePrefabObj = ab.LoadAsset<GameObject>(string.Format("{0}.prefab", ResourceName.Complete));

			if (completePrefabObj != null)
			{
				completeObj = Instantiate(completePrefabObj) as GameObject;

				Material mtlSpriteDefault = new Material(Shader.Find("Sprites/Default"));

				MC_Master.actAllGameObject(completeObj, (GameObject go) =>
				{
					go.layer = 10;

					if (null == go.GetComponent<ParticleSystem>())
					{
						if (go.GetComponent<Renderer>())
						{
							go.GetComponent<Renderer>().sharedMaterial = mtlSpriteDefault;
						}
					}
					return;
				});

				completeObj.transform.SetParent(parentCanvas.transform);
				completeObj.transform.localScale = Vector3.one;
				completeObj.transform.localPosition = new Vector3(0, 0, 100);
				
				SpriteRenderer rendererComp = completeObj.gameObject.transform.Find("CompleteAnimation/Complete").GetComponent<SpriteRenderer>();
				if (sheetFinishFlag)
				{
					Sprite sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CompleteFinished));
					rendererComp.sprite = sprite;
				}
			}

			// コンプリートSE
			Singleton<MC_Sound>.getInstance.loadPlaySE(ResourceName.CompleteSound);
		}
	}
	
	/// <summary>
	/// Hides the get mark, sets its sprite, waits one second, shows it, fades it in through
	/// animateAlpha and only then plays the get sound.
	/// </summary>
	private IEnumerator playGetAnimation(GameObject obj)
	{
		GameObject getObj = obj.transform.FindChild("Get").gameObject;
		if (getObj != null)
		{
			getObj.SetActive(false);
			Image getSprite = getObj.GetComponent<Image>();
			if (getSprite != null)
			{
				AssetBundle _assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);
				Sprite _sprite = _assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.GetMark));
				getSprite.sprite = _sprite;

				yield return new WaitForSeconds(1.0f);
				getObj.SetActive(true);
				yield return StartCoroutine(animateAlpha(getSprite));
				
				// ゲットSE
				Singleton<MC_Sound>.getInstance.loadPlaySE(ResourceName.GetSound);
			}
		}
	}
	
	/// <summary>
	/// With a cell: get animation, a 3-second pause, get mark hidden, stamp animation, a 1-second
	/// pause, then the completion effect and a final 2 seconds. Without a cell, only the last two
	/// steps run.
	/// </summary>
	private IEnumerator playCompleteAnimation(GameObject obj, bool sheetFinishFlag)
	{
		if (obj != null)
		{
			yield return StartCoroutine(playGetAnimation(obj));

			yield return new WaitForSeconds(3.0f);
			setGetAnimationActive(obj, false);

			yield return StartCoroutine(playStampAnimation(obj));
			yield return new WaitForSeconds(1.0f);
		}

		setCompleteAnimation(sheetFinishFlag);
		yield return new WaitForSeconds(2.0f);
	}

	/// <summary>
	/// Raises alpha by 0.2 each frame until it reaches 1; from alpha 0 this takes five frames. An
	/// image already at alpha 1 or more returns without waiting.
	/// </summary>
	private IEnumerator animateAlpha(Image image)
	{
		image.color = new Color(image.color.r, image.color.g, image.color.b, image.color.a);
		
		while (image.color.a < 1.0f)
		{
			image.color = new Color(image.color.r, image.color.g, image.color.b, image.color.a + 0.2f);
			yield return null;
		}
	}
	
	public void OnClickCenterButton()
	{
		CloseDialog();
	}
	
	/// <summary>
	/// Does nothing while the animation sequence runs. Otherwise it removes the completion effect
	/// first, because that effect is parented to the canvas, not to this dialog.
	/// </summary>
	public void CloseDialog()
	{
		if (isAllowClose == false)
		{
			return;
		}

		// コンプリートオブジェクトを切る
		if (completeObj != null)
		{
			Destroy(completeObj);
			completeObj = null;
		}

		// ダイアログ削除
		if (base.gameObject != null)
		{
			Destroy(base.gameObject);
		}
	}
}
