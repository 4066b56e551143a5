/*
 * Serves UI text by text ID from a dictionary seeded with built-in Japanese defaults, which init
 * then overlays with M_TEXT rows from local data. Get returns the stored text with "{n}"
 * placeholders filled. For an unknown ID it queries master data for that single ID, caches any
 * rows found and retries, returning null if the ID is still absent. init replaces the whole
 * dictionary, dropping texts cached by earlier Get calls.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Common text.
/// </summary>
public class MC_CommonText : Singleton<MC_CommonText> {
	
	//再接続メッセージ用
	public const string OkText = "OK";
	public const string CancelText = "キャンセル";
	public const string YesText = "はい";
	public const string NoText = "いいえ";
	public const string CloseText = "閉じる";
	public const string ReconnectText = "再接続";
	public const string Error = "エラー";
	public const string ConnectionErrorMessage = "通信接続エラーです。\n再接続を試みますか？";
	public const string AuthenticationErrorMessage = "認証エラーです！";
	public const string ConnectionUnstableErrorMessage = "通信が不安定ですので\n通信環境の良い場所で\n再接続を行ってください！";
	public const string ConnectConditionAnnounceMessage = "※通信状況の良いところでプレイしてください。※";
	public const string ConnectConditionWarningMessage = "※3G回線では、しばらく時間が掛かることがあります。通信状況の良いところでプレイしてください。データが破損する可能性がございます。※";
	public const string DataUpdateMessage = "データ更新中";
	public const string DownloadUpdateDataMessage = "更新データのダウンロード中";
	public const string WWWDownloadErrorMessage = "WWWダウンロードにエラーがありました:{0}";
	public const string CheckListMessage = "リストチェック中...{0}";
	public const string DownloadListMessage = "リストをダウンロード中！";
	public const string InsertDataToSQLiteMessage = "SQLiteにデータを挿入中！";
	public const string ProgressMessage = "進捗 {0}％ (現状)";
	public const string DownloadProgressMessage = "DL中！ {0}/{1} {2}%";
	public const string EndOfDownloadMessage = "終了";
	
	// 強制アップデートメッセージ用
	public const string AppVersionUpRequest_Dialog_Title = "アプリのバージョンを更新してください";
	public const string AppVersionUpRequest_Dialog_Message = "アプリのストアへ遷移します。";
	
	// 引継ぎメッセージ用
	public const string Message_TransferConfirm = "引継ぎコード または パスワードが間違っているか、有効期限が切れています。";
	public const string Message_TransferExitConfirm = "引継ぎを開始しました。\nアプリを終了します。\nアプリを起動し直すと引継ぎ完了となります。";
	
	//Maintenance用
	public const string Maintenance_Start_DialogMessage = "申し訳ありませんが、\n只今メンテナンス中です。";
	public const string Maintenance_Continue_DialogMessage = "申し訳ありませんが、\n只今メンテナンス中です。";
	public const string Maintenance_End_DialogMessage	= "メンテナンスが終了しました。\nご迷惑をおかけしました。";
	
	// クエスト名を表示
	public const string NormalQuest	= "ノーマル";
	public const string EventQuest = "イベント";
	
	
	/**
	 * Text dictionary
	 */
	public Dictionary<string, string> textDic = new Dictionary<string, string>();
	
	/// <summary>
	/// マスターデータから文字列を取得する
	/// </summary>
	public void init()
	{
		// Starts from fresh defaults, so texts cached by earlier lookups are dropped.
		textDic = initTextDictionary ();
		List<M_TEXT> mTextList	= Singleton<MC_LocalData>.getInstance.loadData<M_TEXT>();

		// With no master rows, only the built-in defaults remain.
		if (mTextList == null || mTextList.Count == 0){
			return;
		}
		setTextDic (mTextList);
	}
	
	/// <summary>
	/// Gets the text
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="textID">Text ID.</param>
	/// <param name="args">Arguments.</param>
	public string Get(string textID, params string[] args)
	{
		string message = null;
		// With the default text, Get("Message_DownloadProgress", "3", "10", "30") yields "DL中！
		// 3/10 30%".
		if (textDic.ContainsKey (textID)) {
			message = replaceArgs(textDic [textID], args);
		} else {
			//in case language is switched while the app is on and some texts have not been updated
			getMasterTextData(textID);
			// Null when the ID is neither cached nor in master data; such a miss costs a local
			// query on every call.
			if (textDic.ContainsKey (textID)) {
				message = replaceArgs(textDic [textID], args);
			}
		}
		return message;
	}
	
	/// <summary>
	/// テキストリストを作成
	/// </summary>
	/// <returns>The text dictionary.</returns>
	public Dictionary<string, string> initTextDictionary()
	{
		Dictionary<string, string> textDic = new Dictionary<string, string> ();
		// The OK entry uses its own text "OK" as the key, unlike the other entries.
		textDic.Add(OkText, OkText);
		textDic.Add("Cancel" , CancelText);
		textDic.Add("Yes" , YesText);
		textDic.Add("No" , NoText);
		textDic.Add("Close" , CloseText);
		textDic.Add("Reconnect" , ReconnectText);
		textDic.Add("Error" , Error);
		
		textDic.Add("Message_ConnectionError" , ConnectionErrorMessage);
		textDic.Add("Message_AuthenticationError" , AuthenticationErrorMessage);
		textDic.Add("Message_ConnectionUnstableError" , ConnectionUnstableErrorMessage);
		textDic.Add("Message_ConnectConditionAnnounce" , ConnectConditionAnnounceMessage);
		textDic.Add("Message_ConnectConditionWarning" , ConnectConditionWarningMessage);
		textDic.Add("Message_DataUpdate" , DataUpdateMessage);
		textDic.Add("Message_DownloadUpdateData" , DownloadUpdateDataMessage);
		textDic.Add("Message_WWWDownloadError" , WWWDownloadErrorMessage);
		textDic.Add("Message_CheckList" , CheckListMessage);
		textDic.Add("Message_DownloadList" , DownloadListMessage);
		textDic.Add("Message_InsertDataToSQLite" , InsertDataToSQLiteMessage);
		textDic.Add("Message_Progress" , ProgressMessage);
		textDic.Add("Message_DownloadProgress" , DownloadProgressMessage);
		textDic.Add("Message_EndOfDownload" , EndOfDownloadMessage);
		
		textDic.Add("AppVersionUpRequest_Dialog_Title" , AppVersionUpRequest_Dialog_Title);
		textDic.Add("AppVersionUpRequest_Dialog_Message" , AppVersionUpRequest_Dialog_Message);
		
		textDic.Add("Message_TransferConfirm" , Message_TransferConfirm);
		textDic.Add("Message_TransferExitConfirm" , Message_TransferExitConfirm);
		
		textDic.Add("Maintenance_Start_DialogMessage" , Maintenance_Start_DialogMessage);
		textDic.Add("Maintenance_Continue_DialogMessage" , Maintenance_Continue_DialogMessage);
		textDic.Add("Maintenance_End_DialogMessage"	, Maintenance_End_DialogMessage);
		
		textDic.Add("NormalQuest"	, NormalQuest);
		textDic.Add("EventQuest"	, EventQuest);
		return textDic;
	}
	
	/// <summary>
	/// localテキストにマスターテキストを設定する
	/// </summary>
	/// <param name="textID">Text ID.</param>
	public void getMasterTextData(string textID)
	{
		// Queries only rows whose TEXT_ID matches, then merges them into the dictionary.
		Dictionary<string, object>	mDic = new Dictionary<string, object>();
		mDic.Add("TEXT_ID", textID);
		List<M_TEXT> mTextList	= Singleton<MC_LocalData>.getInstance.loadData<M_TEXT>(mDic);

		if (mTextList == null || mTextList.Count == 0){
			return;
		}
		setTextDic (mTextList);
	}

	/// <summary>
	/// テキストリストをローカルデータから作成
	/// </summary>
	/// <param name="mTextList">M text list.</param>
	public void setTextDic(List<M_TEXT> mTextList)
	{
		// Existing entries are overwritten, so master text replaces defaults and, for duplicate
		// IDs in one list, the last row wins.
		foreach (M_TEXT text in mTextList) {
			if(textDic.ContainsKey( text.TEXT_ID))
                textDic [text.TEXT_ID] = text.MESSAGE;
			else 
				textDic.Add (text.TEXT_ID, text.MESSAGE);
		}
	}

	/// <summary>
	/// 文字列を置き換える
	/// </summary>
	/// <returns>The arguments.</returns>
	/// <param name="message">Message.</param>
	/// <param name="args">Arguments.</param>
	public string replaceArgs(string message, string[] args)
	{
		// Null or empty messages, and null or empty args, are returned unchanged; otherwise each
		// "{i}" is replaced in order, and a null argument removes its placeholder. Replacement
		// runs one pass per argument, so an argument containing "{1}" is itself replaced by a
		// later argument.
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
