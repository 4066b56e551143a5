using UnityEngine;

/// <summary>
/// Shakes an object around its origin: shake() jitters the local position by up to half the
/// width each way, fading out over the set time, and puts it back at the origin at the end.
/// The origin follows setPos_origin, which also moves the object while it is not shaking.
/// </summary>
public class MC_ShakeObject : MonoBehaviour
{
	private float	fAnimTime		= 0.5f;		// 揺れ時間
	private float	fShakingWidth	= 0.0f;		// 揺れ幅
	private float	fShakeTime;
	private bool	bShake;
	private Vector3	vecOrigin;

	void Awake()
	{
		vecOrigin = transform.localPosition;
	}

	void Update()
	{
		if (!bShake) {
			return;
		}
		fShakeTime += Time.deltaTime;
		if (fAnimTime <= fShakeTime) {
			bShake = false;
			transform.localPosition = vecOrigin;
			return;
		}
		float fWidth = fShakingWidth * 0.5f * (1.0f - fShakeTime / fAnimTime);
		transform.localPosition = vecOrigin + new Vector3(Random.Range(-fWidth, fWidth), Random.Range(-fWidth, fWidth), 0.0f);
	}

	public void setup(float fAnimTime, float fShakingWidth)
	{
		this.fAnimTime = fAnimTime;
		this.fShakingWidth = fShakingWidth;
	}

	public void setPos_origin(Vector3 vecPos)
	{
		vecOrigin = vecPos;
		if (!bShake) {
			transform.localPosition = vecPos;
		}
	}

	public void shake()
	{
		fShakeTime = 0.0f;
		bShake = true;
	}

	/// <summary>
	/// An inactive object gets no Update and so cannot shake: its shake ends here.
	/// </summary>
	public bool isShake()
	{
		if (bShake && !gameObject.activeInHierarchy) {
			bShake = false;
			transform.localPosition = vecOrigin;
		}
		return bShake;
	}
}
