/*
 * Places avatar characters on a 3D home scene and lets the player move, flip and animate them by
 * touch. Characters are kept by asset name in one dictionary. Each character gets a transparent
 * image child whose MC_MouseEvent_Avatar callbacks look the character up again by the passed
 * object's name. init must run before any other call, and update must run every frame for drags to
 * move anything. hide_all and drawReturn work as a pair: drawReturn re-shows only the characters
 * hide_all took out of WAIT.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MC_HomeAvatar {
	const int MAP_WIDTH	= 3;
	const int MAP_HEIGHT	= 3;
	/// <summary>
	/// Position given to a character when it is first added or added again.
	/// </summary>
	Vector3	INIT_POS	= new Vector3(0.0f, -2.5f, -2.5f);
	Vector3	INIT_SCALE	= new Vector3(0.5f, 0.5f, 0.1f);
	/// <summary>
	/// DIR_RIGHT is the same as INIT_SCALE; DIR_LEFT negates x, which mirrors the model to face the
	/// other way.
	/// </summary>
	Vector3	DIR_RIGHT	= new Vector3(0.5f, 0.5f, 0.1f);
	Vector3 DIR_LEFT	= new Vector3(-0.5f, 0.5f, 0.1f);
	/// <summary>
	/// The drag area runs from x -2.5 to 2.5 and from y -2.25 to -0.6, so START holds the upper y
	/// bound and END the lower one.
	/// </summary>
	Vector3	POS_MAP_START	= new Vector3(-2.5f, -0.6f, 0.0f);
	Vector3	POS_MAP_END	= new Vector3(2.5f, -2.25f, 0.0f);
	/// <summary>
	/// Two characters overlap when they are less than 0.95 apart in x and less than 0.25 apart in
	/// y.
	/// </summary>
	Vector3	SIZE_MASS	= new Vector3(0.95f, 0.25f, 0.0f);
	/// <summary>
	/// Animations that upward swipes step through in order, wrapping back to the first.
	/// </summary>
	MC_Avatar.E_ANIM[] ANIM_NAME = {
		MC_Avatar.E_ANIM.CONFUSION  ,
		MC_Avatar.E_ANIM.WAVEHAND   ,
		MC_Avatar.E_ANIM.SKIP       ,
		MC_Avatar.E_ANIM.SNOOZE     ,
		MC_Avatar.E_ANIM.GOODHUMOR  ,
		MC_Avatar.E_ANIM.ONEDARI    ,
		MC_Avatar.E_ANIM.SING       ,
		MC_Avatar.E_ANIM.APPLAUSE   ,
		MC_Avatar.E_ANIM.THINKING
	};

	/// <summary>
	/// RETURN_WAIT marks characters hidden by hide_all so that drawReturn knows which ones to show
	/// again. HIDE removes a character from the overlap checks.
	/// </summary>
	enum E_STATE {
		WAIT ,
		HIDE ,
		DRAG ,
		RETURN_WAIT ,
	}

	class	CharaInfo {
		public GameObject			goChara;
		public MC_MouseEvent_Avatar	cMouseEvent;
		public Vector3				vecDragPos;
		public Vector3				vecPos;
		public MC_MouseEvent_Avatar.E_DIR	eDir ;
		public E_STATE				eState ;
		public int					nAnimCount;
		public bool 						bPlay;	// false = pause
	}

	Dictionary<string, CharaInfo>	dicChara;

	float fWindowRatio ;

	//----------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------
	public void init() {
		dicChara = new Dictionary<string, CharaInfo>();
		// Example: a screen 568 pixels tall gives 0.5, which halves the pixel drag needed per
		// world unit in update.
		fWindowRatio = Screen.height / 1136.0f ;
	}
	//----------------------------------------------------------------------------------
	public void update() {
		foreach (string sKey in dicChara.Keys) {
			CharaInfo cCharaInfo = dicChara[sKey];
			switch (cCharaInfo.eState) {
				case E_STATE.WAIT :
					break;
				case E_STATE.DRAG :
					// The new position is the position at drag start plus the pointer offset
					// scaled down. At a ratio of 1, dragging 113.6 pixels moves the character one
					// unit.
					Vector3 vecPos = cCharaInfo.vecDragPos + cCharaInfo.cMouseEvent.getDragPos() / (113.6f * fWindowRatio);
					if (vecPos.x < POS_MAP_START.x) {
						vecPos.x = POS_MAP_START.x ;
					}
					if (POS_MAP_END.x < vecPos.x) {
						vecPos.x = POS_MAP_END.x ;
					}
					// The y clamps are reversed compared with x because END.y is below START.y.
					if (vecPos.y < POS_MAP_END.y) {
						vecPos.y = POS_MAP_END.y ;
					}
					if (POS_MAP_START.y < vecPos.y) {
						vecPos.y = POS_MAP_START.y ;
					}
					// A blocked move leaves update altogether, so characters later in the
					// dictionary are not processed this frame, and the dragged one stays at its
					// last accepted spot.
					if (!isFreePos(sKey, vecPos)) {
						return ;
					}

					cCharaInfo.vecPos = vecPos ;
					setPos(sKey);
					break;
			}
		}
	}
	//----------------------------------------------------------------------------------
	public void addChara(L_USER_AVATAR cL_Avatar) {
		if (cL_Avatar == null) {
			return;
		}
		// Adding an existing key only re-shows the character and resets its position. Its state,
		// facing, animation counter and play flag are kept.
		if (dicChara.ContainsKey(cL_Avatar.ASSET_NAME)) {
			dicChara[cL_Avatar.ASSET_NAME].goChara.SetActive(true);
			dicChara[cL_Avatar.ASSET_NAME].vecPos = INIT_POS;
			setPos(cL_Avatar.ASSET_NAME);
			return ;
		}
		CharaInfo cCharaInfo = new CharaInfo () ;
		cCharaInfo.goChara = GameObject.Instantiate(Resources.Load("Graphics/Common/Prefab/Character")) as GameObject;
		cCharaInfo.goChara.name = cL_Avatar.ASSET_NAME ;
		cCharaInfo.goChara.transform.SetParent(GameObject.Find("3D_Canvas/3DWorld").transform);
		cCharaInfo.goChara.transform.localScale = INIT_SCALE;
		cCharaInfo.goChara.GetComponent<MC_Avatar>().setup(cL_Avatar);

		// マウスイベント用オブジェクトの生成
		GameObject	waitObj = GX_ugUtility.createImage(cL_Avatar.ASSET_NAME, cCharaInfo.goChara) ;
		// Alpha 0 keeps the touch area invisible while still receiving input.
		waitObj.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);	// 下駄画像
		// A 2 by 4 hit area pivoted at its bottom edge, so it extends upward from the character's
		// feet.
		waitObj.GetComponent<RectTransform>().sizeDelta = new Vector2(         2.0f, 4.0f);
		waitObj.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.0f);
		waitObj.GetComponent<RectTransform>().localPosition = Vector3.zero;
		waitObj.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 180, 0);
		cCharaInfo.cMouseEvent = waitObj.AddComponent<MC_MouseEvent_Avatar>();
		cCharaInfo.cMouseEvent.onShortTap = onShortTap;
		cCharaInfo.cMouseEvent.onLongTap = onLongTap;
		cCharaInfo.cMouseEvent.onSwipe = onSwipe;
		cCharaInfo.cMouseEvent.setup(0.3f);
		cCharaInfo.vecPos = INIT_POS;
		cCharaInfo.eDir = MC_MouseEvent_Avatar.E_DIR.RIGHT;
		cCharaInfo.eState = E_STATE.WAIT;
		cCharaInfo.bPlay = true;
		// The key is unique at this point because duplicates returned earlier.
		dicChara.Add(cL_Avatar.ASSET_NAME, cCharaInfo);
		setPos(cL_Avatar.ASSET_NAME);
	}
	//----------------------------------------------------------------------------------
	public void hide(string sKey) {
		if (!dicChara.ContainsKey(sKey)) {
			return ;
		}
		dicChara[sKey].goChara.SetActive(false);
		// The HIDE state keeps this character out of isFreePos, so others may be dragged onto its
		// spot.
		dicChara[sKey].eState = E_STATE.HIDE;
	}
	//----------------------------------------------------------------------------------
	public void hide_all() {
		foreach (CharaInfo cCharaInfo in dicChara.Values) {
			cCharaInfo.goChara.SetActive(false);
			// Only idle characters are marked, so characters that are dragging or individually
			// hidden stay hidden after drawReturn.
			if (cCharaInfo.eState == E_STATE.WAIT) {
				cCharaInfo.eState = E_STATE.RETURN_WAIT ;
			}
		}
	}
	//----------------------------------------------------------------------------------
	public void drawReturn() {
		foreach (CharaInfo cCharaInfo in dicChara.Values) {
			if (cCharaInfo.eState == E_STATE.RETURN_WAIT) {
				cCharaInfo.goChara.SetActive(true);
				cCharaInfo.eState = E_STATE.WAIT ;
			}
		}
	}
	//----------------------------------------------------------------------------------
	public bool isEnable(string sKey) {
		if (!dicChara.ContainsKey(sKey) || !dicChara[sKey].goChara.activeInHierarchy) {
			return false;
		}
		return true;
	}
	//----------------------------------------------------------------------------------
	public void setPos(string sKey) {
		// z copies y so that depth follows height on the field. setPos expects the key to exist.
		dicChara[sKey].vecPos.z = dicChara[sKey].vecPos.y;
		dicChara[sKey].goChara.transform.localPosition = dicChara[sKey].vecPos;
	}
	//----------------------------------------------------------------------------------
	public bool isFreePos(string sKey, Vector3 vecPos) {
		// Returns false if the candidate spot overlaps any other non-hidden character. Characters
		// in RETURN_WAIT still block.
		foreach (string sMeetKey in dicChara.Keys) {
			CharaInfo cCharaInfo = dicChara[sMeetKey];
			if (sKey == sMeetKey || cCharaInfo.eState == E_STATE.HIDE) {
				continue;
			}
			if (Mathf.Abs(cCharaInfo.vecPos.x - vecPos.x) < SIZE_MASS.x 	&&
				Mathf.Abs(cCharaInfo.vecPos.y - vecPos.y) < SIZE_MASS.y  ) {
				return false ;
			}
		}
		return true;
	}
	//----------------------------------------------------------------------------------
	public void setDir(string sKey) {

		if (dicChara[sKey].eDir == MC_MouseEvent_Avatar.E_DIR.RIGHT) {
			dicChara[sKey].goChara.transform.localScale = DIR_RIGHT;
		}
		else
		if (dicChara[sKey].eDir == MC_MouseEvent_Avatar.E_DIR.LEFT) {
			dicChara[sKey].goChara.transform.localScale = DIR_LEFT;
		}
		else
		if (dicChara[sKey].eDir == MC_MouseEvent_Avatar.E_DIR.UP) {
            // アニメーション表示のため
            if (ANIM_NAME.Length <= dicChara[sKey].nAnimCount) {
                dicChara[sKey].nAnimCount = 0;
            }
            dicChara[sKey].goChara.GetComponent<MC_Avatar>().playAnim_fixed(ANIM_NAME[dicChara[sKey].nAnimCount] ,true, 0.0f);
            dicChara[sKey].nAnimCount++;
		}
		else
		if (dicChara[sKey].eDir == MC_MouseEvent_Avatar.E_DIR.DOWN) {
			// A downward swipe resets the cycle and plays the enum member whose value is 0, not
			// ANIM_NAME[0].
			dicChara[sKey].nAnimCount = 0 ;
			dicChara[sKey].goChara.GetComponent<MC_Avatar>().playAnim_fixed((MC_Avatar.E_ANIM)dicChara[sKey].nAnimCount ,true, 0.0f);
		}
	}
	//----------------------------------------------------------------------------------
	// ---- call back ----
	public void onShortTap(GameObject go) {
		Debug.Log("onShortTap : " + go.name);

		// Each short tap flips between play and pause; a new character starts in play, so the
		// first tap pauses it.
		CharaInfo cCharaInfo = dicChara[go.name];
		cCharaInfo.bPlay = !cCharaInfo.bPlay;
		if (cCharaInfo.bPlay) {
			cCharaInfo.goChara.GetComponent<MC_Avatar>().play();
		}
		else {
			cCharaInfo.goChara.GetComponent<MC_Avatar>().pause();
		}
	}
	//----------------------------------------------------------------------------------
	public void onLongTap(GameObject go, bool bTap) {
		Debug.Log("onLongTap : " + go.name + " : " + bTap);
		CharaInfo cCharaInfo = dicChara[go.name];
		// bTap true starts a drag from the current position; false ends it, and the position last
		// set by update is kept.
		if (bTap) {
			cCharaInfo.eState = E_STATE.DRAG;
			cCharaInfo.vecDragPos = cCharaInfo.vecPos;
		}
		else {
			cCharaInfo.eState = E_STATE.WAIT;
		}
	}
	//----------------------------------------------------------------------------------
	public void onSwipe(GameObject go, MC_MouseEvent_Avatar.E_DIR eDir) {
		Debug.Log("onSwipe : " + go.name + " : " + eDir);
		CharaInfo cCharaInfo = dicChara[go.name];
		cCharaInfo.eDir = eDir;
		// Left and right change the facing; up and down change the animation.
		setDir(go.name);
	}
}
