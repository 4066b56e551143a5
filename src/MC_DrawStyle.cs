using UnityEngine;

/// <summary>
/// Shows and hides one UI part with an "act": IN brings it in (fade, move or scale, after a delay,
/// over fTime seconds), OUT takes it out and then deactivates it. draw() and hide() do the same at
/// once. The state tells callers whether an act runs (ACT), the part is shown and settled (PLAY),
/// or it has gone out (FINISHED). Values set in setup() or the inspector; the defaults fade.
/// </summary>
public class MC_DrawStyle : MonoBehaviour
{
	public enum E_ACT_STATE
	{
		ACT,		// an act is running, its delay included
		PLAY,		// shown and settled: input is taken
		FINISHED,	// out (also before the first act)
	}
	public enum E_ACT_TYPE
	{
		NONE,
		STANDARD,	// shown by draw(), without an act
		IN,
		OUT,
	}
	public enum E_ANIM_TYPE
	{
		NONE,
		FADE,		// CanvasGroup alpha
		MOVE,		// from / to fMoveDistance beyond the base position
		SCALE,		// from / to zero scale
	}
	// The side the part is hidden at: IN comes from it, OUT goes to it.
	public enum E_ANIM_MOVE_DIR
	{
		UP,
		DOWN,
		LEFT,
		RIGHT,
	}
	public enum E_INTER_TYPE
	{
		LINEAR,
		BEZIERS,	// quadratic curve 0 -> fBezier -> 1 (MC_Math.getBezPoint)
	}

	[System.Serializable]
	public struct ActInfo
	{
		public E_ANIM_TYPE eAnim;
		public E_ANIM_MOVE_DIR eDir;
		public E_INTER_TYPE eInter;
		public float fDelay;
		public float fBezier;
	}

	public float fTime = 0.2f;
	public float fMoveDistance = 1136.0f;	// screen height of the 640x1136 layout
	public ActInfo cActIn = new ActInfo { eAnim = E_ANIM_TYPE.FADE };
	public ActInfo cActOut = new ActInfo { eAnim = E_ANIM_TYPE.FADE };

	// A part counts as out until it is brought in: MC_WindowMng starts a new window only if it is out.
	private E_ACT_STATE eState = E_ACT_STATE.FINISHED;
	private E_ACT_TYPE eActType = E_ACT_TYPE.OUT;
	private float fActTime;
	private bool bBase;
	private Vector3 vecBasePos;
	private Vector3 vecBaseScale;

	void Update()
	{
		if (eState != E_ACT_STATE.ACT)
		{
			return;
		}
		fActTime += Time.deltaTime;
		ActInfo act = (eActType == E_ACT_TYPE.IN) ? cActIn : cActOut;
		if (fActTime < act.fDelay)
		{
			return;
		}
		float fRate = (fTime <= 0.0f) ? 1.0f : Mathf.Clamp01((fActTime - act.fDelay) / fTime);
		if (1.0f <= fRate)
		{
			_endAct();
			return;
		}
		float fValue = (act.eInter == E_INTER_TYPE.BEZIERS) ? MC_Math.getBezPoint(0.0f, act.fBezier, 1.0f, fRate) : fRate;
		_apply(act, (eActType == E_ACT_TYPE.IN) ? fValue : 1.0f - fValue);
	}

	public void setup(float fTime,
		E_ANIM_TYPE eAnimIn, E_ANIM_MOVE_DIR eDirIn, E_INTER_TYPE eInterIn, float fDelayIn, float fBezierIn,
		E_ANIM_TYPE eAnimOut, E_ANIM_MOVE_DIR eDirOut, E_INTER_TYPE eInterOut, float fDelayOut, float fBezierOut)
	{
		this.fTime = fTime;
		cActIn = new ActInfo { eAnim = eAnimIn, eDir = eDirIn, eInter = eInterIn, fDelay = fDelayIn, fBezier = fBezierIn };
		cActOut = new ActInfo { eAnim = eAnimOut, eDir = eDirOut, eInter = eInterOut, fDelay = fDelayOut, fBezier = fBezierOut };
	}

	/// <summary>
	/// The position the part rests at when shown; otherwise the one it had at its first act.
	/// </summary>
	public void setBasePos(Vector3 vecPos)
	{
		_keepBase();
		vecBasePos = vecPos;
		transform.localPosition = vecPos;
	}

	public void startActIn()
	{
		_keepBase();
		eActType = E_ACT_TYPE.IN;
		eState = E_ACT_STATE.ACT;
		fActTime = 0.0f;
		gameObject.SetActive(true);
		_apply(cActIn, 0.0f);
	}

	public void startActOut()
	{
		_keepBase();
		eActType = E_ACT_TYPE.OUT;
		eState = E_ACT_STATE.ACT;
		fActTime = 0.0f;
	}

	public void draw()
	{
		_keepBase();
		gameObject.SetActive(true);
		_apply(cActIn, 1.0f);
		eActType = E_ACT_TYPE.STANDARD;
		eState = E_ACT_STATE.PLAY;
	}

	public void hide()
	{
		_keepBase();
		eActType = E_ACT_TYPE.OUT;
		_endAct();
	}

	public E_ACT_STATE getState()
	{
		_checkInactive();
		return eState;
	}

	public E_ACT_TYPE getActType()
	{
		return eActType;
	}

	/// <summary>
	/// True while an act runs.
	/// </summary>
	public bool isDrawAnim()
	{
		_checkInactive();
		return eState == E_ACT_STATE.ACT;
	}

	// An inactive part gets no Update, so its act cannot run: it ends at once.
	private void _checkInactive()
	{
		if (eState == E_ACT_STATE.ACT && !gameObject.activeInHierarchy)
		{
			_endAct();
		}
	}

	private void _endAct()
	{
		// The full pose is restored in both cases; an out part is hidden by deactivating it.
		_apply(cActIn, 1.0f);
		_apply(cActOut, 1.0f);
		if (eActType == E_ACT_TYPE.IN)
		{
			eState = E_ACT_STATE.PLAY;
		}
		else
		{
			eState = E_ACT_STATE.FINISHED;
			gameObject.SetActive(false);
		}
	}

	private void _keepBase()
	{
		if (bBase)
		{
			return;
		}
		bBase = true;
		vecBasePos = transform.localPosition;
		vecBaseScale = transform.localScale;
	}

	// fShow: 0 = fully out, 1 = at rest.
	private void _apply(ActInfo act, float fShow)
	{
		switch (act.eAnim)
		{
		case E_ANIM_TYPE.FADE:
			CanvasGroup group = GetComponent<CanvasGroup>();
			if (group == null)
			{
				group = gameObject.AddComponent<CanvasGroup>();
			}
			group.alpha = fShow;
			break;
		case E_ANIM_TYPE.MOVE:
			Vector3 vecDir = (act.eDir == E_ANIM_MOVE_DIR.UP) ? Vector3.up : (act.eDir == E_ANIM_MOVE_DIR.DOWN) ? Vector3.down
				: (act.eDir == E_ANIM_MOVE_DIR.LEFT) ? Vector3.left : Vector3.right;
			transform.localPosition = vecBasePos + vecDir * (fMoveDistance * (1.0f - fShow));
			break;
		case E_ANIM_TYPE.SCALE:
			transform.localScale = vecBaseScale * fShow;
			break;
		}
	}
}
