/*
 * Reads the Android app's versionName. It walks from Unity's current activity to the application
 * context, the package manager and the PackageInfo for this app's own package name.
 */
using UnityEngine;
using MiniJSON;

public class VersionInfo{
	public static string GetVersionName(){
		string versionName = string.Empty;


		using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			var activity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
			var context = activity.Call<AndroidJavaObject>("getApplicationContext");
			var packageManager = context.Call<AndroidJavaObject>("getPackageManager");
			// The GET_ACTIVITIES flag is passed to getPackageInfo, but only versionName is read
			// from the result.
			var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", context.Call<string>("getPackageName"), packageManager.GetStatic<int>("GET_ACTIVITIES"));
			versionName = packageInfo.Get<string>("versionName");
		}
		
		return versionName;		
	}
}
