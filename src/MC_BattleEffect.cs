/*
 * Plays multi-stage battle effects described by M_EFFECT rows and reports when each has finished.
 * create looks up every row whose EFFECT_NAME matches a key, instantiates hidden prefab copies for
 * the start, move and end stages, and queues an EffectInfo for them. update is called each frame
 * and drives each queued entry through INIT, MOVE, ACTION and END: it shows and times the objects,
 * shakes an optional object and fires the OnCharaAction callback. isAnimComplete turns true once
 * update has removed every entry, so callers can wait on it between actions.
 */
using System.Collections.Generic;
using UnityEngine;

public class MC_BattleEffect
{
	/// <summary>
	/// Seconds that shown effect objects live before Unity destroys them. It is also how long an
	/// entry waits in END before removal, so end objects are due for destruction before
	/// isAnimComplete can turn true.
	/// </summary>
	private const float DESTROY_TIME = 1f;

	/// <summary>
	/// Stages an entry passes through in update; the START to ACTION values also match
	/// M_EFFECT.EFFECT_ORDER in create, which uses them to pick the stage a prefab row belongs to.
	/// update moves INIT to MOVE (or straight to ACTION when there is no start object), then MOVE
	/// to ACTION, then ACTION to END.
	/// </summary>
	public enum E_STATE
	{
		INIT = 0,
		START = 1,
		MOVE = 2,
		END = 3,
		ACTION = 4,
		MAX = 5,
	}

	/// <summary>
	/// Callback run once per entry in the ACTION stage, receiving the values given to create
	/// unchanged.
	/// </summary>
	public delegate void OnCharaAction(int nCharaIdx, MC_QuestDef.E_CHARA_TYPE eTarget, int nTargetIdx, L_TEMP_SKILL cLSkill, bool bCounter);

	/// <summary>
	/// Per-call state shared between create and update; listPos, listPosEd, listEffectMove and
	/// listEffectEnd are all indexed by target, from 0 to nTargetCount-1.
	/// </summary>
	private class EffectInfo
	{
		public int nTargetCount = 0;
		public E_STATE eState = E_STATE.INIT;
		/// <summary>
		/// Reused timestamp: set in INIT, then reset when the flight ends (or kept from INIT when
		/// there is no flight), so END measures its wait from when the end objects appeared.
		/// </summary>
		public float fEndTime = 0.0f;
		public GameObject goEffectStart = null;
		public List<GameObject> listEffectMove = null;
		public List<GameObject> listEffectEnd = null;
		public bool bPlaySE = false;
		public string sEffectStartSE;
		public string sEffectMoveSE;
		public string sEffectEndSE;
		public Vector3 vecPosSt;
		public List<Vector3> listPos;
		public List<Vector3> listPosEd = null;
		public GameObject goShake;
		public OnCharaAction onAction;
		public int nCharaIdx;
		public MC_QuestDef.E_CHARA_TYPE eTarget;
		public int nTargetIdx;
		public L_TEMP_SKILL cLSkill;
		public bool bCounter;
	}
	private List<EffectInfo> listEffect;

	private List<M_EFFECT> list_mEffect;

	private Quest cQuest = null;	// ƒGƒtƒFƒNƒg‚Ì•\¦ƒŒƒCƒ„[‚ğİ’è‚·‚é

	//=============================================================================
	// ƒRƒ“ƒXƒgƒ‰ƒNƒ^/ƒfƒXƒgƒ‰ƒNƒ^
	//=============================================================================
	public MC_BattleEffect()
	{
		listEffect = new List<EffectInfo>();
		// Every effect row is loaded once here; create filters this list by key on each call.
		list_mEffect = Singleton<MC_LocalData>.getInstance.loadData<M_EFFECT>();
		// A GameObject named Quest must exist when this is constructed; its material and shaders
		// are applied to effect renderers in create.
		cQuest = GameObject.Find("Quest").GetComponent<Quest>();
	}

	//-----------------------------------------------------------------------------
	// ƒfƒXƒgƒ‰ƒNƒ^
	//-----------------------------------------------------------------------------
	~MC_BattleEffect()
	{
		// Runs at garbage collection; it only empties the lists and destroys no scene objects.
		listEffect.Clear();
		listEffect = null;

		list_mEffect.Clear();
		list_mEffect = null;
	}

	//=============================================================================
	// ŠÖ”
	//=============================================================================
	//-----------------------------------------------------------------------------
	// XVˆ—
	//-----------------------------------------------------------------------------
	public void update()
	{
		if ((null == listEffect) || (0 == listEffect.Count))
		{
			return;
		}

		EffectInfo effectInfo;
		// The list is indexed rather than enumerated because END removes the current entry;
		// returning right after that removal keeps the loop from skipping or overrunning, and the
		// remaining entries wait until the next frame.
		for (int i = 0; i < listEffect.Count; i++)
		{
			effectInfo = listEffect[i];

			switch (effectInfo.eState)
			{
			case E_STATE.INIT:
				{
					effectInfo.fEndTime = Time.time;

					// ƒGƒtƒFƒNƒg‚ªŒ‹‡‚µ‚Ä‚¢‚é•ª‚É—v‚Ù‚Ç’x‚¢
					// ŒÄ‚Ño‚µŒ³‚ÅforÕ‚Å‚Íˆø‚«Œp‚ª‚È‚¢‚Ì‚Å‚±‚±‚Å¶¬‚·‚é
					if (effectInfo.goEffectStart)
					{
						effectInfo.goEffectStart.SetActive(true);
						MonoBehaviour.Destroy(effectInfo.goEffectStart, DESTROY_TIME);

						if (effectInfo.bPlaySE)
						{
							Singleton<MC_Sound>.getInstance.loadPlaySE(effectInfo.sEffectStartSE);
						}

						for (int j = 0; j < effectInfo.nTargetCount; j++)
						{
							effectInfo.listEffectMove[j].SetActive(true);
							// Move objects also get a one-second destroy, but MOVE destroys each
							// one itself once its 0.3-second flight ends.
							MonoBehaviour.Destroy(effectInfo.listEffectMove[j], DESTROY_TIME);
						}

						if (effectInfo.bPlaySE)
						{
							Singleton<MC_Sound>.getInstance.loadPlaySE(effectInfo.sEffectMoveSE);
						}

						effectInfo.eState = E_STATE.MOVE;
					}
					else
					{
						for (int j = 0; j < effectInfo.nTargetCount; j++)
						{
							// A key with no END row leaves listEffectEnd null, and missing
							// elements are skipped.
							if ((null != effectInfo.listEffectEnd)
							&& (effectInfo.listEffectEnd[j]))
							{
								effectInfo.listEffectEnd[j].SetActive(true);

								if (effectInfo.bPlaySE)
								{
									Singleton<MC_Sound>.getInstance.loadPlaySE(effectInfo.sEffectEndSE);
								}

								MonoBehaviour.Destroy(effectInfo.listEffectEnd[j], DESTROY_TIME);
							}
						}
						effectInfo.eState = E_STATE.ACTION;
					}
				}
				break;

			case E_STATE.MOVE:
				{
					// Flight progress over 0.3 seconds; for example 0.15 s after INIT gives 0.5.
					// It can pass 1 on the last frame.
					float time = (Time.time - effectInfo.fEndTime) / 0.3f;
					
					// Each target's point comes from getBezPoint with start, middle and end
					// values: the middle x is the start x and the middle y is that target's end y.
					// z is kept from listPos, which create seeded with the start position.
					for (int j = 0; j < effectInfo.nTargetCount; j++)
					{
						// “š‹OŒvZ‚µ‚Äˆê’è‚ÌŠÔ‚ğŠ|‚¯‚é‚±‚Æ‚ÅˆÚ“®‚·‚é
						effectInfo.listPos[j] = MC_Master.setVector(
							MC_Math.getBezPoint(effectInfo.vecPosSt.x, effectInfo.vecPosSt.x, effectInfo.listPosEd[j].x, time),
							MC_Math.getBezPoint(effectInfo.vecPosSt.y, effectInfo.listPosEd[j].y, effectInfo.listPosEd[j].y, time),
							effectInfo.listPos[j].z
							);
	
						//  à•W‚ğİ’è‚·‚é
						effectInfo.listEffectMove[j].transform.position = effectInfo.listPos[j];
						
						// On arrival each move object is destroyed at once, and the matching end
						// object, placed at that target's end position in create, is shown with
						// its sound and a one-second lifetime.
						if (1.0f <= time)
						{
							// ”j‰óƒGƒtƒFƒNƒg‚É‚È‚éƒGƒtƒFƒNƒg‚Ìˆ—
							effectInfo.listEffectMove[j].SetActive(false);
							MonoBehaviour.Destroy(effectInfo.listEffectMove[j]);

							if (null == effectInfo.listEffectEnd)
							{
								continue;
							}

							// ”j‰óƒGƒtƒFƒNƒg‚ğíŒ
							effectInfo.listEffectEnd[j].SetActive(true);

							if (effectInfo.bPlaySE)
							{
								Singleton<MC_Sound>.getInstance.loadPlaySE(effectInfo.sEffectEndSE);
							}

							MonoBehaviour.Destroy(effectInfo.listEffectEnd[j], DESTROY_TIME);
						}
					}

					// Restarting the clock here makes END wait DESTROY_TIME from when the end
					// objects appeared.
					if (1.0f <= time)
					{
						// ”j‰óƒGƒtƒFƒNƒg‚ª‚ ‚é‚Æ”j‰óƒGƒtƒFƒNƒg‚ğíŒ‚³‚¹‚½‚ç‚·‚®‚ÉíŒ‚³‚¹‚Ä‚µ‚Ü‚¤‚Ì‚ÅAƒGƒtƒFƒNƒg‚ª‚È‚¢ê‡‚Ì‚İ
						// ‚â‚Á‚Ã‚¯‚Ü‚È‚¢‚Ì‚ÅA‚±‚±‚Åd‚È‚ç‚È‚¢‚æ‚¤‚É‚·‚é

						effectInfo.fEndTime = Time.time;

						effectInfo.eState = E_STATE.ACTION;
					}
				}
				break;
				
			case E_STATE.ACTION:
				{
					// The shake component was prepared in create; it is started here, in the same
					// frame as the callback.
					if (effectInfo.goShake)
					{
						effectInfo.goShake.GetComponent<MC_ShakeObject>().shake();
					}

					// ƒEƒFƒCƒg•ªŒãˆÚ“®‚·‚é
					if (null != effectInfo.onAction)
					{
						effectInfo.onAction(effectInfo.nCharaIdx, effectInfo.eTarget, effectInfo.nTargetIdx, effectInfo.cLSkill, effectInfo.bCounter);
					}

					effectInfo.eState = E_STATE.END;
				}
				break;

			case E_STATE.END:
				{
					// ‚»‚Ì‚Ü‚Ü‚¾‚ÆŒø‰ÊƒGƒtƒFƒNƒg‚ª‚à‚Á‚½‚¢‚È‚¢‚Ì‚Å‚â‚Á‚Ã‚¯‚Ä‚¢‚é
					if (DESTROY_TIME <= (Time.time - effectInfo.fEndTime))
					{
						listEffect.Remove(effectInfo);
						return;
					}
				}
				break;
			}
		}
	}
	
	//-----------------------------------------------------------------------------
	// ƒGƒtƒFƒNƒg¶¬
	//-----------------------------------------------------------------------------
	public void create(string sKey, Vector3 vecPosSt, Vector3 vecPosEd, int nCharaIdx, MC_QuestDef.E_CHARA_TYPE eTarget, int nTargetIdx, L_TEMP_SKILL cLSkill, bool bCounter, bool bPlaySE, OnCharaAction onAction, GameObject goShake = null)
	{
		// Single-target form: wraps the end point in a one-item list, so nTargetCount is 1.
		List<Vector3> listVec = new List<Vector3>();

		listVec.Add(vecPosEd);

		create(sKey, vecPosSt, listVec, nCharaIdx, eTarget, nTargetIdx, cLSkill, bCounter, bPlaySE, onAction, goShake);
	}

	//-----------------------------------------------------------------------------
	// ƒGƒtƒFƒNƒg¶¬
	//-----------------------------------------------------------------------------
	public void create(string sKey, Vector3 vecPosSt, List<Vector3> listPosEd, int nCharaIdx, MC_QuestDef.E_CHARA_TYPE eTarget, int nTargetIdx, L_TEMP_SKILL cLSkill, bool bCounter, bool bPlaySE, OnCharaAction onAction, GameObject goShake = null)
	{
		Object prefab;
		// Every effect object is parented under this scene object, which must exist.
		GameObject goParent = GameObject.Find("Battle_UI/PlayerArea/Effect");
		GameObject goEffect;
		List<M_EFFECT> listMEffect = new List<M_EFFECT>();
		// Collects every row for this key; several rows can share a name, each with its own
		// EFFECT_ORDER.
		for (int i = 0; i < list_mEffect.Count; i++)
		{
			if (sKey == list_mEffect[i].EFFECT_NAME)
			{
				listMEffect.Add(list_mEffect[i]);
			}
		}

		// ¶¬
		EffectInfo effectInfo = new EffectInfo();
		effectInfo.eState = E_STATE.INIT;				// Ÿ‚Ìó‘Ô
		effectInfo.nTargetCount = listPosEd.Count;		// ‘Î‰ƒGƒtƒFƒNƒg‚Ìİ’è
		effectInfo.vecPosSt = vecPosSt;					// ŠJnÀ•W‚Ìİ’è
		effectInfo.listPos = new List<Vector3>();		// I—¹À•W‚Ìİ’è
		effectInfo.listPosEd = new List<Vector3>();		// I—¹À•W‚Ìİ’è	// listPos‚É“ü‚ê‚È‚¢‚Æ‚¢‚¯‚È‚¢‚Ì•Ê‚Ìˆ—‚Å‚·‚é
		effectInfo.nCharaIdx = nCharaIdx;				// g‚Ì”Ô†‚Ìİ’è
		effectInfo.eTarget = eTarget;					// g‚ÌŒø‰ÊƒŒƒxƒ‹‚Ìİ’è
		effectInfo.nTargetIdx = nTargetIdx;				// Ú“®æ‚Ì”Ô†‚Ìİ’è
		effectInfo.cLSkill = cLSkill;					// g—p‚·‚éƒXƒLƒ‹‚Ìİ’è
		effectInfo.bCounter = bCounter;					// ”½åUŒ‚‚È‚çtrue‚Ìİ’è
		effectInfo.bPlaySE = bPlaySE;					// SE‚ğÄ¶‚·‚é‚©‚Ìİ’è
		effectInfo.onAction = onAction;					// ŒøWɂɂ·‚éİ’è
		// Every target starts at vecPosSt; update overwrites listPos during the flight.
		for (int i = 0; i < effectInfo.nTargetCount; i++)
		{
			effectInfo.listPos.Add(vecPosSt);
			effectInfo.listPosEd.Add(listPosEd[i]);	// listEndPos‚É“ü‚ê‚È‚¢‚Æ‚¢‚¯‚È‚¢‚Ì•Ê‚Ìˆ—‚Å‚·‚é
		}

		// GameObject¶¬
		for (int index = (int)E_STATE.START; index <= (int)E_STATE.ACTION; index++)
		{
			for (int order = 0; order < listMEffect.Count; order++)
			{
				if (string.IsNullOrEmpty(listMEffect[order].EFFECT) || (index != listMEffect[order].EFFECT_ORDER))
				{
					continue;
				}

				// The bundle is requested by the row's EFFECT_PATH in lower case, and the prefab
				// by its EFFECT name.
				prefab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(listMEffect[order].EFFECT_PATH.ToLower()).LoadAsset(listMEffect[order].EFFECT);

				goEffect = (GameObject)MonoBehaviour.Instantiate(prefab);
				goEffect.transform.SetParent(goParent.transform);
				// Objects start inactive; update activates them when their stage begins.
				goEffect.SetActive(false);

				// The callback runs for each GameObject that actAllGameObject visits from
				// goEffect. Renderers move to the FG sorting layer and objects to layer 9; sprites
				// take the Quest sprite material, mesh renderers its mesh shader, and particle
				// systems its particle shader. Reading Renderer.material gives a per-renderer
				// instance in Unity, so the shader swaps leave the shared asset alone.
				MC_Master.actAllGameObject(
					goEffect,
					(GameObject go) =>
					{
						if (go.GetComponent<Renderer>())
						{
							// UI, FG
							go.GetComponent<Renderer>().sortingLayerName = "FG";
						}

						if (go.GetComponent<ParticleSystem>())
						{
							go.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "FG";
						}

						go.layer = 9;
							
						if (null == go.GetComponent<ParticleSystem>())
						{
							if (go.GetComponent<SpriteRenderer>())
							{
								go.GetComponent<Renderer>().material = cQuest.mtlSpriteDefault;
							}
							else if (go.GetComponent<MeshRenderer>())
							{
								go.GetComponent<Renderer>().material.shader = cQuest.sdMeshRenderer;
							}
						}
						else
						{
							go.GetComponent<Renderer>().material.shader = cQuest.sdParticleSys;	// “§‰ß
						}
					},
					true
					);

				switch (index)
				{
				case (int)E_STATE.START:
					goEffect.transform.position = effectInfo.vecPosSt;	// à•W‚ğİ’è‚·‚é

						effectInfo.goEffectStart = goEffect;
					effectInfo.sEffectStartSE = listMEffect[order].SE;
					break;
					
				case (int)E_STATE.MOVE:
					// Each target gets its own instance; targets after the first use copies of
					// this object.
					effectInfo.listEffectMove = new List<GameObject>();
					for (int i = 0; i < effectInfo.nTargetCount; i++)
					{
						if (0 < i)
						{
							// Later targets clone the previous copy, which already carries the
							// layer and renderer settings, so clones need no second pass.
							goEffect = (GameObject)MonoBehaviour.Instantiate(goEffect);
							goEffect.transform.SetParent(goParent.transform);
						}
						goEffect.transform.position = effectInfo.vecPosSt;	// à•W‚ğİ’è‚·‚é

						effectInfo.listEffectMove.Add(goEffect);
					}
					effectInfo.sEffectMoveSE = listMEffect[order].SE;
					break;

				case (int)E_STATE.END:
					// As for MOVE: each target gets its own copy placed at its position.
					effectInfo.listEffectEnd = new List<GameObject>();
					for (int i = 0; i < effectInfo.nTargetCount; i++)
					{
						if (0 < i)
						{
							goEffect = (GameObject)MonoBehaviour.Instantiate(goEffect);
							goEffect.transform.SetParent(goParent.transform);
						}
						// Unlike move objects, each end copy sits at its own target's end
						// position.
						goEffect.transform.position = effectInfo.listPosEd[i];	// à•W‚ğİ’è‚·‚é

						effectInfo.listEffectEnd.Add(goEffect);
					}
					effectInfo.sEffectEndSE = listMEffect[order].SE;
					break;
				}
			}
		}

		// U“®‚³‚¹‚é‚Ì‚ÅƒXƒNƒŠƒvƒg‚Íæ‚ÉƒZƒbƒg‚·‚é
		if (goShake)
		{
			effectInfo.goShake = goShake;
			if (!effectInfo.goShake.GetComponent<MC_ShakeObject>())
			{
				effectInfo.goShake.AddComponent<MC_ShakeObject>();
			}

			// The origin is recorded only when no shake is running, so a shake already in progress
			// keeps the origin it recorded.
			if (!effectInfo.goShake.GetComponent<MC_ShakeObject>().isShake())
			{
				effectInfo.goShake.GetComponent<MC_ShakeObject>().setPos_origin(effectInfo.goShake.transform.localPosition);
			}

			// Configured now, but the shake itself is triggered only in update's ACTION stage.
			effectInfo.goShake.GetComponent<MC_ShakeObject>().setup(0.5f, 40f);
		}

		listEffect.Add(effectInfo);
	}

	//-----------------------------------------------------------------------------
	// I—¹”»’f
	//-----------------------------------------------------------------------------
	public bool isAnimComplete()
	{
		// True when every entry has reached END and waited out DESTROY_TIME, or when nothing was
		// created.
		return (0 == listEffect.Count) ? true : false;
	}
}
