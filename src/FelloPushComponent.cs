/*
 * Keeps this object alive across scene loads and, once Start has fetched the FelloPush component
 * on the same object, schedules or cancels local notifications by tag; the public methods rely on
 * Start having already run.
 */
using UnityEngine;
using System;

public class FelloPushComponent : MonoBehaviour 
{
	private FelloPush felloPush;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		felloPush = gameObject.GetComponent<FelloPush>();

		// Overlay権限を付与
		felloPush.RequestOverlayPermission(true);
	}
	void Update()
	{
	}

	// ローカルプッシュ設定
	public void setLocalPushNotification(string msg, DateTime pushDate, string tag)
	{
		// A null message or tag does nothing; otherwise the tag is cancelled before the new
		// notification is scheduled under it.
		if(msg != null && tag != null)
		{
			// push削除
			cancelLocalPushNotification(tag);
			// 再設定
			felloPush.ScheduleLocalNotification(msg, pushDate, tag);
		}
	}
	// ローカルプッシュ解除
	public void cancelLocalPushNotification(string tag)
	{
		if(tag != null)
		{
			felloPush.CancelLocalNotification(tag);
		}
	}
}
