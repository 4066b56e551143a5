/*
 * Opens a community category on Android, preferring the installed community app and falling back
 * to the browser. officialCommunityHandler reads the category id from common settings, turns null
 * into an empty string, and passes it to the Android opener.
 */
using UnityEngine;

public class CommunityBridge  {

	/// <summary>
	/// コミュニティのURL
	/// </summary>
	static string communityUrl = "https://web.lobi.co/category/";

	/// <summary>
	/// OpenOfficialCommunity_android
	/// </summary>
	private void OpenOfficialCommunity_android(string categoryId){
		using (AndroidJavaClass UnityPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {	
			using (AndroidJavaObject currentActivity=UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){
				using (AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager")){
					// A null launch intent, or any exception while asking for it, means the app is
					// unavailable, so the browser opens the web address with the category id
					// appended.
					AndroidJavaObject intent = null;
					try{
						string package_name = "com.kayac.nakamap";
						intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", package_name);
					}catch(System.Exception){}

					if(intent == null){
						//ロビアプリのリンクが開かなかった場合
						Application.OpenURL(CommunityBridge.communityUrl + categoryId);
					}else{
						//ロビアプリのリンクが開いた場合
						string hashtaguri = "lobi://public_groups_tree?category=";
						// The launch intent only checks presence; it is disposed and a separate
						// VIEW intent carries the app URI plus the category id.
						intent.Dispose();
						using (AndroidJavaObject t_objIntent = new AndroidJavaObject("android.content.Intent"))
						
						using(AndroidJavaClass jc = new AndroidJavaClass("android.net.Uri")){
							t_objIntent.Call<AndroidJavaObject>("setAction","android.intent.action.VIEW");
							t_objIntent.Call<AndroidJavaObject>("setData",jc.CallStatic<AndroidJavaObject>("parse",hashtaguri + categoryId));
							currentActivity.Call("startActivity", t_objIntent);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// officialCommunityHandler.
	/// </summary>
	public void officialCommunityHandler(){

		string _categoryId = Singleton<MC_CommonSetting>.getInstance.Get("LOBI_APP_CATEGORY_ID");
		if (_categoryId == null)
		{
			_categoryId = string.Empty;
		}

		// 公式コミュニティURL(ブラウザT字ボタン移行用)
		string communityUrl = CommunityBridge.communityUrl + _categoryId;

		this.OpenOfficialCommunity_android (_categoryId);
	}

}
