/*
 * Animates item icons dropping inside the enemy area of the battle UI. init creates the item list
 * and setup finds the Battle_UI/Enemy parent, and both must run before addDropItem, which spawns
 * an icon with a random landing point, arc and spin. update is called each frame and moves each
 * DROP item along its arc over 0.8 seconds, then leaves it resting in WAIT until
 * deleteDropItem_all destroys every icon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MC_BattleItem
{
	private const float MOVE_TIME = 0.8f;		// “®‚­ŠÔ

	private enum E_STATE
	{
		WAIT = 0,		// ‰Ò‚¿
		DROP = 1,		// —‚Æ‚·
	}

	private class DropItem
	{
		public GameObject goItem;
		public Vector3 vecPos;
		public float fRotate;
		public Vector3 vecPoint;		// “š‹O•`‚­‚Ì‚ÉŠÔ‚Ì“_
		public Vector3 vecPosSt;
		public Vector3 vecPosEd;
		public float fMoveStartTime;	// “®‚«‚ªŠJn‚µ‚½ŠÔ
		public E_STATE eState;
	}

	private GameObject goEnemy = null;

	private List<DropItem> listDrop = null;		// —‚Æ‚·ƒAƒCƒeƒ€

	//=============================================================================
	// ƒRƒ“ƒXƒgƒ‰ƒNƒ^/ƒfƒXƒgƒ‰ƒNƒ^
	//=============================================================================
	public MC_BattleItem(
		)
	{

	}

	//-----------------------------------------------------------------------------
	// ‰Šú‰»
	//-----------------------------------------------------------------------------
	public void init()
	{
		listDrop = new List<DropItem>();
	}

	//-----------------------------------------------------------------------------
	// Ú‘±
	//-----------------------------------------------------------------------------
	public void setup()
	{
		goEnemy = GameObject.Find("Battle_UI/Enemy");
	}

	//-----------------------------------------------------------------------------
	// XVˆ—
	//-----------------------------------------------------------------------------
	public void update()
	{
		if ((null == listDrop) || (0 == listDrop.Count))
		{
			return;
		}

		float fTime;
		foreach (var dropItem in listDrop)
		{
			switch (dropItem.eState)
			{
			case E_STATE.DROP:
				// ƒpƒ‰ƒ[ƒ^‚ğwè‚µ‚ÄŒ»İ‚ÌˆÚ“®—Ê‚ğŒvZ‚·‚é
				fTime = (Time.time - dropItem.fMoveStartTime) / MOVE_TIME;

				dropItem.vecPos.x = MC_Math.getBezPoint(dropItem.vecPosSt.x, dropItem.vecPoint.x, dropItem.vecPosEd.x, fTime);
				dropItem.vecPos.y = MC_Math.getBezPoint(dropItem.vecPosSt.y, dropItem.vecPoint.y, dropItem.vecPosEd.y, fTime);

				// At progress 1 the icon snaps to its end point and is no longer moved; Mathf.Lerp
				// clamps its factor, so the final angle is exactly fRotate.
				if (fTime >= 1.0f)
				{
					dropItem.eState = E_STATE.WAIT;

					dropItem.vecPos = dropItem.vecPosEd;
				}
	
				dropItem.goItem.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(0, dropItem.fRotate, fTime));
				dropItem.goItem.transform.localPosition = dropItem.vecPos;
				break;
			}
		}
	}

	//-----------------------------------------------------------------------------
	// ƒhƒƒbƒvƒAƒCƒeƒ€ì¬
	//-----------------------------------------------------------------------------
	public void addDropItem(L_TEMP_ENEMY_DROP cLEnemyDrop, Vector3 vecPos)
	{
		DropItem dropItem = new DropItem();

		dropItem.vecPos = vecPos;

		// ‰æ‘œì¬
		Sprite spImage = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest", cLEnemyDrop.ICON_ASSET_NAME + ".png");

		dropItem.goItem = GX_ugUtility.createImage("DropItem", goEnemy, spImage);

		dropItem.eState = E_STATE.DROP;
	
		dropItem.vecPosSt = dropItem.vecPos = dropItem.vecPosEd = dropItem.vecPoint = vecPos;
		// Random horizontal offset centred near 0. With rand 30, end x is start x + 30 and end y
		// is fixed at 290 in the Enemy object's local space. The middle point sits at end x and
		// start y + 50 + 120 = start y + 170, so larger offsets arc higher.
		float rand = MC_BattleMaster.getRandom(0, 100) - 50;
		dropItem.vecPosEd.x += rand;
		dropItem.vecPosEd.y = 290.0f;
		dropItem.vecPoint.x = dropItem.vecPosEd.x;
		dropItem.vecPoint.y = dropItem.vecPosSt.y + (50.0f + Mathf.Abs(rand * 4));
		dropItem.fMoveStartTime = Time.time;

		// ‰ñ“]‚ğİ’è
		float rotate = ((int)rand % 2) == 0 ? 360 : 720;
		dropItem.fRotate = (rand >= 0) ? -rotate : rotate;// •ûŒü‚ğ‚»‚ë‚¦‚éB•Š‚Ì‚Ù‚¤‚ª‰E‰ñ“]
		dropItem.fRotate += MC_BattleMaster.getRandom(0, 90) - 45;

		dropItem.goItem.transform.localPosition = dropItem.vecPos;

		listDrop.Add(dropItem);
	}

	//-----------------------------------------------------------------------------
	// ‘S—ƒAƒCƒeƒ€íœ
	//-----------------------------------------------------------------------------
	public void deleteDropItem_all()
	{
		// Destroys every icon, whether still falling or resting, and empties the list; init must
		// have run first.
		for (int i = 0; i < listDrop.Count; i++)
		{
			GameObject.Destroy(listDrop[i].goItem);
			listDrop[i].goItem = null;
		}
		listDrop.Clear();
	}
}
