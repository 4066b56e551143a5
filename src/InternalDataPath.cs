/*
 * Returns the app's internal storage path on Android. It passes Unity's current activity to the
 * static Java plugin method GetInternalStoragePath and returns the string it gives back. The using
 * blocks release each Java wrapper once the call returns.
 */
using UnityEngine;
using MiniJSON;

public class InternalDataPath{
	public static string getInternalDataPath(){

#pragma warning disable CS0219

		string path = string.Empty;
		using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using (AndroidJavaClass _Storage = new AndroidJavaClass("jp.co.elbenor.internaldatapathplugin.Storage"))
				{
					// "_Storage"に対応するJavaクラスにある"GetInternalStoragePath"メソッドを呼び出す
					// 引数は "currentActivity"
					path = _Storage.CallStatic<string>("GetInternalStoragePath",currentActivity);
				}
			}
		}

#pragma warning restore CS0219

		return path;
	}
}
