using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Fires onLongPress once when the object is held for MC_Def.LONG_TAP_TIME. Disabling the
/// component (enabled = false) turns it off.
/// </summary>
public class LongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	public UnityEvent onLongPress = new UnityEvent();

	private bool bPress;
	private bool bFired;
	private float fPressTime;

	void Update()
	{
		if (!bPress || bFired) {
			return;
		}
		if (MC_Def.LONG_TAP_TIME <= Time.time - fPressTime) {
			bFired = true;
			onLongPress.Invoke();
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		bPress = enabled;
		bFired = false;
		fPressTime = Time.time;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		bPress = false;
	}

	// Sliding off the object cancels the press.
	public void OnPointerExit(PointerEventData eventData)
	{
		bPress = false;
	}
}
