using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Common setting.
/// </summary>
public class MC_CommonSetting : Singleton<MC_CommonSetting> {

	/**
	 * Property key constant
	 */
	private const string AppStoreRedirectURL = "{0}update/?platform={1}";
	/// <summary>
	/// {0} is filled through Get's args by replaceArgs, e.g. Get("PolicyURL", base) yields base +
	/// "policy/index.php".
	/// </summary>
	private const string PolicyURL = "{0}policy/index.php";
	//Heal
	private const string STM_HEAL_MINUTE = "1";
	/// <summary>
	/// The setting dic.
	/// </summary>
	private Dictionary<string, string> settingDic = new Dictionary<string, string>();

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void init()
	{
		// Defaults are rebuilt first, then master rows overwrite matching keys. If the master
		// table is empty, only the defaults remain.
		settingDic = initSettingDictionary ();
		List<M_SETTING> mSettingList = Singleton<MC_LocalData>.getInstance.loadData<M_SETTING>();

		if (mSettingList == null || mSettingList.Count == 0){
			return;
		}
		setSettingDic (mSettingList);
	}
	
	/// <summary>
	/// Get the specified property.
	/// </summary>
	/// <param name="settingKey">Key.</param>
	/// <param name="args">Arguments.</param>
	public string Get(string settingKey, params string[] args)
	{
		string message = null;
		if (settingDic.ContainsKey (settingKey))
		{
			message = replaceArgs(settingDic[settingKey], args);
		} else {
			//in case language is switched while the app is on and some texts have not been updated
			getMasterSettingData (settingKey);
			if (settingDic.ContainsKey (settingKey)) {
				message = replaceArgs (settingDic [settingKey], args);
			}
		}
		return message;
	}

	/// <summary>
	/// Inits the setting dictionary.
	/// </summary>
	/// <returns>The setting dictionary.</returns>
	public Dictionary<string, string> initSettingDictionary()
	{
		Dictionary<string, string> settingDic = new Dictionary<string, string> ();
		settingDic.Add ("AppStoreRedirectURL" , AppStoreRedirectURL);
		settingDic.Add ("PolicyURL" , PolicyURL);
		settingDic.Add ("STM_HEAL_MINUTE" , STM_HEAL_MINUTE);
		return settingDic;
	}

	/// <summary>
	/// Gets the master setting data.
	/// </summary>
	/// <param name="settingKey">Key.</param>
	public void getMasterSettingData(string settingKey)
	{
		Dictionary<string, object> wheres = new Dictionary<string, object>();
		// The filter dictionary is empty, so every setting row is loaded, not just settingKey.
		List<M_SETTING> mSettingList = Singleton<MC_LocalData>.getInstance.loadData<M_SETTING>(wheres);

		if (mSettingList == null || mSettingList.Count == 0){
			return;
		}


		setSettingDic (mSettingList);
	}

	/// <summary>
	/// Sets the setting dic.
	/// </summary>
	/// <param name="mSettingList">M setting list.</param>
	public void setSettingDic(List<M_SETTING> mSettingList)
	{
		foreach (M_SETTING setting in mSettingList) {
			// The indexer overwrites existing keys; Add would throw on a duplicate.
			if (settingDic.ContainsKey (setting.SETTING_KEY)) {
				settingDic [setting.SETTING_KEY] = setting.SETTING_VALUE;
			} else {
				settingDic.Add (setting.SETTING_KEY, setting.SETTING_VALUE);
			}
		}
	}

	/// <summary>
	/// Replaces the arguments.
	/// </summary>
	/// <returns>The arguments.</returns>
	/// <param name="message">Message.</param>
	/// <param name="args">Arguments.</param>
	public string replaceArgs(string message, string[] args)
	{
		// Placeholders are replaced by position as "{i}". A null argument erases its placeholder.
		// Text with no args is returned unchanged.
		if (!string.IsNullOrEmpty(message) && args != null && args.Length > 0) {
			for (int i = 0; i < args.Length; i++) {
				if(args[i] == null){
					message = message.Replace("{" + i.ToString() + "}", string.Empty);
				}else{
					message = message.Replace ("{" + i.ToString () + "}", args [i]);
				}
			}
		}
		return message;
	}
}
