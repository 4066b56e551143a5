/*
 * Handles taps on a single avatar item cell that is shared by several parent screens, branching on
 * the ParentSceneName string. ShortTap and LongTap first ask the parent screen's tap flag whether
 * a tap is in progress, play the button sound and set the flag. Depending on the screen they then
 * open a detail view, open the enhance detail, select the item for recycling or apply a costume
 * change slot. Opening the detail view also clears the item's "new" marker both in local data and
 * on the parent screen.
 */
using UnityEngine;
using System;
using System.Collections;

public class AvatarBoxItem : MonoBehaviour
{
	public int ItemId;
	public string ParentSceneName;
	private GameObject AvatarDetail;
	private GameObject AvatarEnhanceDetail;
	private GameObject avatarRecycleScene;
	/// <summary>
	/// Parent screen component holder, used for setting tap state, clearing new flags and recycle
	/// or change actions. CheckTap instead looks the parent up by name.
	/// </summary>
	public GameObject avatarParentScene;
	public bool SoundToClick = true;
	public ClickSoundType ButtonClickSoundType = ClickSoundType.OK;
	private Vector3 pos = Vector3.zero;
	/// <summary>
	/// Offset applied to the enhance list and the new enhance detail, moving them 3000 units along
	/// x.
	/// </summary>
	private Vector3 hidePos = new Vector3(3000f, 0f, 0f);

	private struct ClickSoundAssetPath
	{
		public const string OK = "Sound/ClickSound_OK";

		public const string Cancel = "Sound/ClickSound_Cancel";
	}

	private void Start()
	{
	}

	public IEnumerator SetMoveToDetail()
	{
		// An existing object named AvatarDetail means a detail view is already open, so no second
		// one is made; the rename further down is what makes this lookup find it.
		GameObject Obj = GameObject.Find("AvatarDetail");
		if (Obj != null)
		{
			yield break;
		}
		if (this.ParentSceneName == "AvatarChange")
		{
			base.GetComponent<Avatar>().avatarView(false);
		}
		this.AvatarDetail = UnityEngine.Object.Instantiate<GameObject>((GameObject)Resources.Load("Graphics/Avatar/Prefab/AvatarDetail"));
		// ItemId and Type are set before waiting for the end of the frame; parenting to the canvas
		// and renaming happen only after that wait.
		this.AvatarDetail.GetComponent<AvatarDetail>().ItemId = this.ItemId;
		this.AvatarDetail.GetComponent<AvatarDetail>().Type = this.ParentSceneName;
		yield return new WaitForEndOfFrame();
		this.AvatarDetail.transform.SetParent(GameObject.Find("UI_Canvas").transform);
		this.AvatarDetail.transform.localScale = Vector3.one;
		this.AvatarDetail.name = "AvatarDetail";
		// Clears the new flag through the MC_AvatarItem on the parent of Contents, using the book
		// variant only on the AvatarBook screen.
		MC_AvatarItem mc_AvatarItem = GameObject.Find("Contents").transform.parent.GetComponent<MC_AvatarItem>();
		if (this.ParentSceneName == "AvatarBook")
		{
			mc_AvatarItem.UpdateBookIsNewOff(this.ItemId);
		}
		else
		{
			mc_AvatarItem.UpdateIsNewOff(this.ItemId);
		}
		this.SetOffNewIcon();
		yield break;
	}

	public void SetMoveToRankUp()
	{
		this.AvatarEnhanceDetail = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Graphics/Avatar/Prefab/AvatarEnhanceDetail"));
		this.AvatarEnhanceDetail.transform.SetParent(GameObject.Find("UI_Canvas").transform);
		this.AvatarEnhanceDetail.transform.localPosition = this.hidePos;
		this.AvatarEnhanceDetail.transform.localScale = Vector3.one;
		this.AvatarEnhanceDetail.name = "AvatarEnhanceDetail";
		AvatarEnhanceDetail avatarEnhanceDetail = this.AvatarEnhanceDetail.GetComponent<AvatarEnhanceDetail>();
		// Adds the component if the prefab lacks one, so Init below always has a target.
		if (avatarEnhanceDetail == null)
		{
			avatarEnhanceDetail = this.AvatarEnhanceDetail.AddComponent<AvatarEnhanceDetail>();
		}
		avatarEnhanceDetail.ItemId = this.ItemId;
		avatarEnhanceDetail.Type = "AvatarEnhance";
		avatarEnhanceDetail.Init();
	}

	public void SetMoveToRecycle()
	{
		this.avatarRecycleScene = GameObject.Find("AvatarRecycle");
		this.avatarParentScene.GetComponent<AvatarRecycle>().RecycleSelect(base.gameObject);
	}

	/// <summary>
	/// Only the normal detail receives isFinalize; the enhance detail is always ended with false.
	/// </summary>
	public void EndDetails(bool isFinalize)
	{
		if (this.AvatarDetail != null)
		{
			this.AvatarDetail.GetComponent<AvatarDetail>().SetEnd(isFinalize);
		}
		if (this.AvatarEnhanceDetail != null)
		{
			this.AvatarEnhanceDetail.GetComponent<AvatarEnhanceDetail>().SetEnd(false);
		}
	}

	public void SetCostumeChange()
	{
		// Slot objects ChangeItem01 to ChangeItem05 map to SetChange01 to SetChange05; any other
		// name does nothing.
		string name = base.gameObject.name;
		if (name != null)
		{
			if (!(name == "ChangeItem01"))
			{
				if (!(name == "ChangeItem02"))
				{
					if (!(name == "ChangeItem03"))
					{
						if (!(name == "ChangeItem04"))
						{
							if (name == "ChangeItem05")
							{
								this.avatarParentScene.GetComponent<AvatarChange>().SetChange05();
							}
						}
						else
						{
							this.avatarParentScene.GetComponent<AvatarChange>().SetChange04();
						}
					}
					else
					{
						this.avatarParentScene.GetComponent<AvatarChange>().SetChange03();
					}
				}
				else
				{
					this.avatarParentScene.GetComponent<AvatarChange>().SetChange02();
				}
			}
			else
			{
				this.avatarParentScene.GetComponent<AvatarChange>().SetChange01();
			}
		}
	}

	public void LongTap(GameObject go)
	{
		// Item id 0 ignores long taps, while ShortTap has no such check.
		if (this.ItemId == 0)
		{
			return;
		}
		if (this.CheckTap())
		{
			return;
		}
		Home componentInParent = base.GetComponentInParent<Home>();
		componentInParent.GetComponent<Home>().playSe_Button(true);
		this.SetTapStatus(true);
		base.StartCoroutine(this.SetMoveToDetail());
	}

	public void ShortTap(GameObject go)
	{
		if (this.CheckTap())
		{
			return;
		}
		Home componentInParent = base.GetComponentInParent<Home>();
		componentInParent.GetComponent<Home>().playSe_Button(true);
		this.SetTapStatus(true);
		// Box and book open the detail view and keep the tap flag set. Enhance and recycle clear
		// it right away. Change leaves it set.
		if (this.ParentSceneName == "AvatarBox")
		{
			base.StartCoroutine(this.SetMoveToDetail());
		}
		else if (this.ParentSceneName == "AvatarEnhance")
		{
			GameObject.Find("AvatarEnhance").transform.localPosition = this.hidePos;
			GameObject.Find("AvatarEnhance").GetComponent<AvatarItemList>().isActive = false;
			this.setLoadIngLable(true);
			this.SetMoveToRankUp();
			this.SetTapStatus(false);
		}
		else if (this.ParentSceneName == "AvatarBook")
		{
			base.StartCoroutine(this.SetMoveToDetail());
		}
		else if (this.ParentSceneName == "AvatarRecycle")
		{
			this.SetMoveToRecycle();
			this.SetTapStatus(false);
		}
		else if (this.ParentSceneName == "AvatarChange")
		{
			this.SetCostumeChange();
		}
	}

	private void SetOffNewIcon()
	{
		base.gameObject.transform.FindChild("New").gameObject.SetActive(false);
		if (this.ParentSceneName == "AvatarBox")
		{
			this.avatarParentScene.GetComponent<AvatarBox>().SetOffNew(this.ItemId);
		}
		else if (this.ParentSceneName == "AvatarEnhance")
		{
			this.avatarParentScene.GetComponent<AvatarBox>().SetOffNew(this.ItemId);
		}
		else if (this.ParentSceneName == "AvatarBook")
		{
			this.avatarParentScene.GetComponent<AvatarBook>().UpdateBookIsNewOff(this.ItemId);
		}
		else if (this.ParentSceneName == "AvatarRecycle")
		{
			this.avatarParentScene.GetComponent<AvatarRecycle>().SetOffNew(this.ItemId);
		}
		else if (this.ParentSceneName == "AvatarChange")
		{
			this.avatarParentScene.GetComponent<AvatarChange>().SetOffNew(this.ItemId);
		}
	}

	private void PlaySoundData()
	{
		if (this.SoundToClick)
		{
			// Always plays the OK sound path regardless of ButtonClickSoundType.
			Singleton<MC_Sound>.getInstance.loadPlaySE("Sound/ClickSound_OK");
		}
	}

	private bool CheckTap()
	{
		bool result = false;
		// Needs an active object named exactly after ParentSceneName. For any unlisted screen name
		// the result stays false, which lets the tap through.
		GameObject gameObject = GameObject.Find(this.ParentSceneName);
		if (this.ParentSceneName == "AvatarBox")
		{
			result = gameObject.GetComponent<AvatarBox>().GetIsTap();
		}
		else if (this.ParentSceneName == "AvatarEnhance")
		{
			// The enhance screen reads its tap flag from an AvatarBox component, as the box screen
			// does; SetTapStatus and SetOffNewIcon do the same.
			result = gameObject.GetComponent<AvatarBox>().GetIsTap();
		}
		else if (this.ParentSceneName == "AvatarBook")
		{
			result = gameObject.GetComponent<AvatarBook>().GetIsTap();
		}
		else if (this.ParentSceneName == "AvatarRecycle")
		{
			result = gameObject.GetComponent<AvatarRecycle>().GetIsTap();
		}
		else if (this.ParentSceneName == "AvatarChange")
		{
			result = gameObject.GetComponent<AvatarChange>().GetIsTap();
		}
		return result;
	}

	private void SetTapStatus(bool tapStatus)
	{
		if (this.ParentSceneName == "AvatarBox")
		{
			this.avatarParentScene.GetComponent<AvatarBox>().SetIsTap(tapStatus);
		}
		else if (this.ParentSceneName == "AvatarEnhance")
		{
			this.avatarParentScene.GetComponent<AvatarBox>().SetIsTap(tapStatus);
		}
		else if (this.ParentSceneName == "AvatarBook")
		{
			this.avatarParentScene.GetComponent<AvatarBook>().SetIsTap(tapStatus);
		}
		else if (this.ParentSceneName == "AvatarRecycle")
		{
			this.avatarParentScene.GetComponent<AvatarRecycle>().SetIsTap(tapStatus);
		}
		else if (this.ParentSceneName == "AvatarChange")
		{
			this.avatarParentScene.GetComponent<AvatarChange>().SetIsTap(tapStatus);
		}
	}

	private void setLoadIngLable(bool isSetting)
	{
	}
}
