/*
 * Sends a paged download request for one data table, or for every table when the id is "ALL", and
 * merges each reply into the shared game data. The constructor reads the user id, UUID and API
 * base URL from MC_Config and fills the request parameters. onCompleted reads the reply's table id
 * and page counters. For each matching table it either replaces the in-memory rows (page 0) or
 * appends the page to them. It then either queues the next page as a single L_SYNC_TABLE entry or,
 * on the final page, saves the table to MC_LocalData and empties the sync list. Last, it copies
 * the counters into MC_GameMaster and calls the stored callback.
 */
using UnityEngine; 
using System;
using System.Collections.Generic;
using MiniJSON;


/// <summary>
/// Each instance stands for one request: the constructor prepares the request and its URL, and
/// onCompleted is the override that processes the reply to that same request.
/// </summary>
public class GetMasterTableAPI : MC_ApiBase
{
	/// <summary>
	/// User id parsed from the config string in the constructor; sent as USER_ID and passed, with
	/// the UUID, to build the transaction id.
	/// </summary>
	private int nUserId;
    /// <summary>
    /// UUID copied from the config in the constructor; sent as UUID and used with the user id to
    /// build the transaction id.
    /// </summary>
    private string sUuid = string.Empty;

	/// <summary>
	/// table_id names one table or "ALL"; nDownloadCnt is the page index to ask for, 0 by default
	/// for a first page. A queued L_SYNC_TABLE entry made by onCompleted carries the next index as
	/// DOWNLOAD_CNT.
	/// </summary>
	public GetMasterTableAPI(string table_id, OnSuccess onSuccess, int nDownloadCnt = 0)
	{
        // A null id becomes "ALL", so leaving it out asks for every table; an empty string is not
        // caught here and is sent unchanged.
        if (table_id == null)
        {
            table_id = "ALL";
        }

		// int.Parse throws FormatException if the configured user id is not a whole number and
		// ArgumentNullException if it is null, so the config must hold a numeric id before this
		// API is constructed.
		nUserId	= int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid	= Singleton<MC_Config>.getInstance.sUuId;
		// The callback is only stored here; onCompleted calls it once a reply has passed the error
		// check and every matching table has been processed.
		onConnected = onSuccess;

		// The transaction id is built by the API manager from the user id and UUID, and it is sent
		// as TRANSACTIONID alongside them.
		sTransactionId	= Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);

		wwwUnit.addParam("USER_ID",			nUserId);
		wwwUnit.addParam("UUID", 			sUuid);
		wwwUnit.addParam("TRANSACTIONID", 	sTransactionId);
		// CATEGORY is always sent with a null value; the table choice is carried by TABLEID.
		wwwUnit.addParam("CATEGORY", null);
		wwwUnit.addParam("TABLEID", table_id);
		wwwUnit.addParam("PLATFORM", 		2);
		// Page index to fetch. The reply echoes a DOWNLOAD_CNT, and onCompleted uses that value to
		// decide whether to replace the stored rows or append to them.
		wwwUnit.addParam("DOWNLOAD_CNT", 	nDownloadCnt);

        // The URL is the configured API base with phpName concatenated directly, with no separator
        // added between them.
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + phpName;
	}

	/// <summary>
	/// Runs when the request finishes. The order is: error check, read counters, merge and sync
	/// each matching table, publish counters to MC_GameMaster, call the callback, and mark the API
	/// complete.
	/// </summary>
	public override void onCompleted(WWW www)
	{
		// On error the state becomes ERROR and the method returns before any table is touched and
		// without calling onConnected, so the stored callback does not fire from here for a failed
		// request.
		if (isError(www, true)) {
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}
		
		// Result Successから読み出し
		string sTableID = (string)dicJson["TABLEID"];
		// Converting through ToString before int.Parse accepts either a JSON number or a numeric
		// string. A missing key throws before any table is changed.
		int nDownloadCnt = int.Parse(dicJson["DOWNLOAD_CNT"].ToString());
		// DOWNLOAD_MAX_CNT is the index of the last page. Paging continues while the current index
		// differs from it, and -1 means no further page. Example: with max 2, pages 0 and 1 queue
		// the next page and page 2 saves; with max -1, page 0 saves at once.
		int nDownloadMaxCnt = int.Parse(dicJson["DOWNLOAD_MAX_CNT"].ToString());

		// The loop walks every entry in the reply, including TABLEID, DOWNLOAD_CNT and
		// DOWNLOAD_MAX_CNT. Those keys match no case label and fall through the switch untouched,
		// as does any table key without a case.
		foreach (KeyValuePair<string, object> param in dicJson) {
			// With a named id, only that key is handled. With "ALL", every table key in the reply
			// is processed using the same page counters, and each case overwrites or clears
			// listL_SyncTable, so after the loop the sync list reflects only the last matching key
			// handled.
			if (param.Key != sTableID && sTableID != "ALL") {
				continue;
			}
			// The switch is on the entry key, which equals the table id from the reply unless
			// "ALL" was requested. Every case repeats the same three steps: merge the page, queue
			// the next page or finish, and save.
			switch (param.Key) {
				// L_BOOK rows are merged by page; on the final page, IS_NEW flags from the
				// previously saved copy are carried over by CARD_ID before saving.
				case "L_BOOK":
                    // Page 0 replaces the in-memory list with the reply's rows, so a fresh
                    // download drops rows left over from any earlier run.
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<L_BOOK>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        // The snapshot is taken before setParams because setParams replaces
                        // listL_Book with just the new page; copying afterwards would lose the
                        // earlier pages.
                        List<L_BOOK> list_l_book = new List<L_BOOK>(Singleton<MC_GameData>.getInstance.listL_Book);
                        // After this call, listL_Book holds only the rows of the current page, and
                        // the next line appends exactly those rows to the snapshot.
                        Singleton<MC_GameData>.getInstance.setParams<L_BOOK>((Dictionary<string, object>)param.Value);
                        list_l_book.AddRange(Singleton<MC_GameData>.getInstance.listL_Book);
                        // Assigning the combined list back leaves game data holding all pages so
                        // far, earlier pages first. Example: 100 rows held plus a page of 50 gives
                        // 150. Rows are appended without checking CARD_ID, so a row repeated
                        // across pages appears twice.
                        Singleton<MC_GameData>.getInstance.listL_Book = list_l_book;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						// Entry for the next page. Example: sTableID "L_BOOK" and nDownloadCnt 0
						// give TRANSACTIONID "L_BOOK1", API "L_BOOK" and DOWNLOAD_CNT 1; when
						// "ALL" was requested, the prefix and API are "ALL" instead.
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						// Clear empties the existing list object before a new one-entry list
						// replaces it, so any other holder of the old reference also sees it
						// empty. After this step the sync list has exactly one pending entry.
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable  = list_sync_table;
					}
					else
					{
                        // Reached on the last page or when the max is -1. If nothing was saved
                        // before, loadData's result is null or empty, the merge is skipped, and
                        // every row keeps the IS_NEW value from the server.
                        List<L_BOOK> list_local = Singleton<MC_LocalData>.getInstance.loadData<L_BOOK>();
                        if(list_local!=null && list_local.Count > 0)
                        {
                            for(int i=0;i < Singleton<MC_GameData>.getInstance.listL_Book.Count;i++)
                            {
                                // Rows are matched by CARD_ID, and the first saved row with that
                                // id wins. Find is a linear search, so the loop costs rows times
                                // saved rows. The lambda reads i during the synchronous Find call,
                                // so each lookup uses the current row.
                                L_BOOK local_data = list_local.Find((data) => data.CARD_ID == Singleton<MC_GameData>.getInstance.listL_Book[i].CARD_ID);
                                if(local_data!=null)
                                {
                                    // Example: a server row with CARD_ID 5 takes the saved row 5's
                                    // IS_NEW value, while a server row whose CARD_ID is absent
                                    // from the saved list keeps the value it arrived with.
                                    Singleton<MC_GameData>.getInstance.listL_Book[i].IS_NEW = local_data.IS_NEW;
                                }
                            }
                        }

                        // Saving comes after the IS_NEW merge so the stored copy keeps the
                        // carried-over flags. Clearing the sync list afterwards leaves no page
                        // pending.
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listL_Book);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}

					break;
				// L_CARD follows the same flow as L_BOOK, including the CARD_ID-keyed IS_NEW
				// carry-over on the final page.
				case "L_CARD":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<L_CARD>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        // Copy taken before setParams overwrites listL_Card with the current page;
                        // both steps must stay in this order for the append to keep earlier pages.
                        List<L_CARD> list_l_card = new List<L_CARD>(Singleton<MC_GameData>.getInstance.listL_Card);
                        Singleton<MC_GameData>.getInstance.setParams<L_CARD>((Dictionary<string, object>)param.Value);
                        list_l_card.AddRange(Singleton<MC_GameData>.getInstance.listL_Card);
                        Singleton<MC_GameData>.getInstance.listL_Card = list_l_card;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
						Singleton<MC_GameData>.getInstance.listL_SyncTable  = list_sync_table;
					}
					else
					{
                        List<L_CARD> list_local = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>();
                        if(list_local!=null && list_local.Count > 0)
                        {
                            for(int i=0;i < Singleton<MC_GameData>.getInstance.listL_Card.Count;i++)
                            {
                                // The carry-over touches only IS_NEW; every other field of a
                                // matched row comes from the server download.
                                L_CARD local_data = list_local.Find((data) => data.CARD_ID == Singleton<MC_GameData>.getInstance.listL_Card[i].CARD_ID);
                                if(local_data!=null)
                                {
                                    Singleton<MC_GameData>.getInstance.listL_Card[i].IS_NEW = local_data.IS_NEW;
                                }
                            }
                        }

                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listL_Card);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}

					break;
				// L_GACHA_RATE pages merge like the other tables, but there is no local merge: the
				// final page is saved exactly as downloaded.
				case "L_GACHA_RATE":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<L_GACHA_RATE>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<L_GACHA_RATE> list_l_gacha_rate = new List<L_GACHA_RATE>(Singleton<MC_GameData>.getInstance.listL_GachaRate);
                        Singleton<MC_GameData>.getInstance.setParams<L_GACHA_RATE>((Dictionary<string, object>)param.Value);
                        list_l_gacha_rate.AddRange(Singleton<MC_GameData>.getInstance.listL_GachaRate);
                        Singleton<MC_GameData>.getInstance.listL_GachaRate = list_l_gacha_rate;
                    }
                    
					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        // Saved without reading the previous local copy, so the stored rates are
                        // replaced wholesale by the downloaded ones.
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listL_GachaRate);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}

					break;
				// L_MISSION pages merge like the other tables. The final page does not copy
				// IS_NEW; instead it reconciles with saved missions and filters by dates before
				// saving.
				case "L_MISSION":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<L_MISSION>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<L_MISSION> list_l_mission = new List<L_MISSION>(Singleton<MC_GameData>.getInstance.listL_Mission);
                        Singleton<MC_GameData>.getInstance.setParams<L_MISSION>((Dictionary<string, object>)param.Value);
                        list_l_mission.AddRange(Singleton<MC_GameData>.getInstance.listL_Mission);
                        Singleton<MC_GameData>.getInstance.listL_Mission = list_l_mission;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        // Collects the missions that survive the date filter below; it becomes the
                        // new in-memory and saved mission list.
                        List<L_MISSION> listL_Mission_Fixed = new List<L_MISSION>();

                        // Keyed by MISSION_ID so each id appears once. The first server row with
                        // an id is kept and later duplicates from other pages are dropped.
                        Dictionary<int, L_MISSION> all_mission = new Dictionary<int, L_MISSION>();
                        foreach (L_MISSION mission in Singleton<MC_GameData>.getInstance.listL_Mission)
                        {
                            if (!all_mission.ContainsKey(mission.MISSION_ID))
                            {
                                all_mission.Add(mission.MISSION_ID, mission);
                            }
                        }

                        // ローカルと比較する
                        List<L_MISSION> list_local = Singleton<MC_LocalData>.getInstance.loadData<L_MISSION>();
                        if(list_local != null && list_local.Count > 0)
                        {
                            // A saved mission is added back only when the server list lacks its id
                            // and IS_RECEIVED is 1. A received mission the server no longer sends
                            // therefore survives, while an unreceived saved one missing from the
                            // server disappears.
                            foreach(L_MISSION data in list_local)
                            {
                                if (!all_mission.ContainsKey(data.MISSION_ID))
                                {
                                    if(1 == data.IS_RECEIVED)
                                    {
                                        all_mission.Add(data.MISSION_ID,data);
                                    }
                                }
                            }
                        }

                        // チャレンジ表示期間切れ以外
                        foreach(KeyValuePair<int, L_MISSION> data in all_mission)
                        {
                            // Received missions are always kept, whatever their dates.
                            if (1 == data.Value.IS_RECEIVED)
                            {
                                listL_Mission_Fixed.Add(data.Value);
                                continue;
                            }

                            // Kept when it has neither a receive deadline nor a cleared date. The
                            // later branches call DateTime.Parse, which throws FormatException on
                            // an unparsable date and ends onCompleted before the save and the
                            // callback.
                            if(string.IsNullOrEmpty(data.Value.RECEIVE_END_DATE) && string.IsNullOrEmpty(data.Value.CLEARED_DATE))
                            {
                                listL_Mission_Fixed.Add(data.Value);
                            }
                            else if (!string.IsNullOrEmpty(data.Value.RECEIVE_END_DATE) && !string.IsNullOrEmpty(data.Value.CLEARED_DATE) && 0 <= DateTime.Parse(data.Value.RECEIVE_END_DATE).CompareTo(DateTime.Now))
                            {
                                // Cleared missions whose receive deadline has not passed are kept;
                                // a CompareTo result of 0 means a deadline equal to the current
                                // local time still counts.
                                listL_Mission_Fixed.Add(data.Value);
                            }
                            else if(string.IsNullOrEmpty(data.Value.TRY_END_DATE))
                            {
                                // Reached whenever TRY_END_DATE is empty and neither branch above
                                // matched: kept if it has no start date or the start has been
                                // reached. Example: IS_RECEIVED 0, cleared, RECEIVE_END_DATE
                                // yesterday, both try dates empty; the first two tests fail and
                                // this branch keeps it.
                                if(string.IsNullOrEmpty(data.Value.TRY_START_DATE) || 0 >= DateTime.Parse(data.Value.TRY_START_DATE).CompareTo(DateTime.Now))
                                {
                                    listL_Mission_Fixed.Add(data.Value);
                                }
                            }
                            else if (string.IsNullOrEmpty(data.Value.CLEARED_DATE) && 0 <= DateTime.Parse(data.Value.TRY_END_DATE).CompareTo(DateTime.Now))
                            {
                                // Reached only when TRY_END_DATE is set: kept if not cleared, the
                                // try end has not passed, and the start is empty or reached. Any
                                // other mix, such as cleared with an expired receive end and a set
                                // try end, is dropped.
                                if(string.IsNullOrEmpty(data.Value.TRY_START_DATE) || 0 >= DateTime.Parse(data.Value.TRY_START_DATE).CompareTo(DateTime.Now))
                                {
                                    listL_Mission_Fixed.Add(data.Value);
                                }
                            }
                        }

                        // The filtered list replaces the downloaded one before saving, so the
                        // saved copy matches memory. Its order is the dictionary's enumeration
                        // order over server rows and then re-added saved rows.
                        Singleton<MC_GameData>.getInstance.listL_Mission = listL_Mission_Fixed;
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listL_Mission);

                        // These assignments only drop local references; the result list itself is
                        // still referenced by game data.
                        listL_Mission_Fixed = null;
                        all_mission = null;
                        list_local = null;
                        // Clearing the sync list marks the mission download as finished, as in the
                        // other final-page branches.
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// L_USER_AVATAR uses the same carry-over of IS_NEW as L_BOOK, but rows are matched
				// on ID rather than CARD_ID.
				case "L_USER_AVATAR":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        // Snapshot of the rows gathered so far; setParams on the next line
                        // overwrites listL_UserAvatar with the current page only.
                        List<L_USER_AVATAR> list_l_user_avatar = new List<L_USER_AVATAR>(Singleton<MC_GameData>.getInstance.listL_UserAvatar);
                        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR>((Dictionary<string, object>)param.Value);
                        list_l_user_avatar.AddRange(Singleton<MC_GameData>.getInstance.listL_UserAvatar);
                        Singleton<MC_GameData>.getInstance.listL_UserAvatar = list_l_user_avatar;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        List<L_USER_AVATAR> list_local = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>();
                        if(list_local!=null && list_local.Count > 0)
                        {
                            for(int i=0;i < Singleton<MC_GameData>.getInstance.listL_UserAvatar.Count;i++)
                            {
                                // Matching on ID takes the first saved row with that id; rows
                                // without a saved match keep the server's IS_NEW.
                                L_USER_AVATAR local_data = list_local.Find((data) => data.ID == Singleton<MC_GameData>.getInstance.listL_UserAvatar[i].ID);
                                if(local_data!=null)
                                {
                                    Singleton<MC_GameData>.getInstance.listL_UserAvatar[i].IS_NEW = local_data.IS_NEW;
                                }
                            }
                        }

                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listL_UserAvatar);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// L_USER_AVATAR_BOOK: page merge as above, with IS_NEW carried over by ID on the
				// final page before the save.
				case "L_USER_AVATAR_BOOK":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_BOOK>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<L_USER_AVATAR_BOOK> list_l_user_avatar_book = new List<L_USER_AVATAR_BOOK>(Singleton<MC_GameData>.getInstance.listL_UserAvatarBook);
                        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_BOOK>((Dictionary<string, object>)param.Value);
                        list_l_user_avatar_book.AddRange(Singleton<MC_GameData>.getInstance.listL_UserAvatarBook);
                        Singleton<MC_GameData>.getInstance.listL_UserAvatarBook = list_l_user_avatar_book;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        List<L_USER_AVATAR_BOOK> list_local = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_BOOK>();
                        if(list_local!=null && list_local.Count > 0)
                        {
                            for(int i=0;i < Singleton<MC_GameData>.getInstance.listL_UserAvatarBook.Count;i++)
                            {
                                // Each lookup scans the whole saved list, so the cost grows with
                                // server rows times saved rows.
                                L_USER_AVATAR_BOOK local_data = list_local.Find((data) => data.ID == Singleton<MC_GameData>.getInstance.listL_UserAvatarBook[i].ID);
                                if(local_data!=null)
                                {
                                    Singleton<MC_GameData>.getInstance.listL_UserAvatarBook[i].IS_NEW = local_data.IS_NEW;
                                }
                            }
                        }

                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listL_UserAvatarBook);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// L_USER_AVATAR_ITEM: same page merge and ID-keyed IS_NEW carry-over as the other
				// user avatar tables.
				case "L_USER_AVATAR_ITEM":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_ITEM>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<L_USER_AVATAR_ITEM> list_l_user_avatar_item = new List<L_USER_AVATAR_ITEM>(Singleton<MC_GameData>.getInstance.listL_UserAvatarItem);
                        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_ITEM>((Dictionary<string, object>)param.Value);
                        list_l_user_avatar_item.AddRange(Singleton<MC_GameData>.getInstance.listL_UserAvatarItem);
                        Singleton<MC_GameData>.getInstance.listL_UserAvatarItem = list_l_user_avatar_item;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        // Runs on the last page only, so the carry-over covers rows from every
                        // page gathered in memory.
                        List<L_USER_AVATAR_ITEM> list_local = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>();
                        if(list_local!=null && list_local.Count > 0)
                        {
                            for(int i=0;i < Singleton<MC_GameData>.getInstance.listL_UserAvatarItem.Count;i++)
                            {
                                L_USER_AVATAR_ITEM local_data = list_local.Find((data) => data.ID == Singleton<MC_GameData>.getInstance.listL_UserAvatarItem[i].ID);
                                if(local_data!=null)
                                {
                                    Singleton<MC_GameData>.getInstance.listL_UserAvatarItem[i].IS_NEW = local_data.IS_NEW;
                                }
                            }
                        }

                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listL_UserAvatarItem);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// L_USER_AVATAR_MATERIAL: same flow, also matched on ID for the IS_NEW carry-over.
				case "L_USER_AVATAR_MATERIAL":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_MATERIAL>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<L_USER_AVATAR_MATERIAL> list_l_user_avatar_material = new List<L_USER_AVATAR_MATERIAL>(Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial);
                        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_MATERIAL>((Dictionary<string, object>)param.Value);
                        list_l_user_avatar_material.AddRange(Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial);
                        Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial = list_l_user_avatar_material;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        List<L_USER_AVATAR_MATERIAL> list_local = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_MATERIAL>();
                        if(list_local!=null && list_local.Count > 0)
                        {
                            for(int i=0;i < Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial.Count;i++)
                            {
                                L_USER_AVATAR_MATERIAL local_data = list_local.Find((data) => data.ID == Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial[i].ID);
                                if(local_data!=null)
                                {
                                    Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial[i].IS_NEW = local_data.IS_NEW;
                                }
                            }
                        }

                        // Saved after the carry-over, so flags restored from the old copy are
                        // written back.
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_AREA pages merge like the others and are saved as downloaded, with no local
				// comparison.
				case "M_AREA":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_AREA>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_AREA> list_m_area = new List<M_AREA>(Singleton<MC_GameData>.getInstance.listM_Area);
                        Singleton<MC_GameData>.getInstance.setParams<M_AREA>((Dictionary<string, object>)param.Value);
                        list_m_area.AddRange(Singleton<MC_GameData>.getInstance.listM_Area);
                        Singleton<MC_GameData>.getInstance.listM_Area = list_m_area;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        // The explicit type argument makes this the same saveData call as in the
                        // other cases, with the type written out.
                        Singleton<MC_LocalData>.getInstance.saveData<M_AREA>(Singleton<MC_GameData>.getInstance.listM_Area);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
			    // M_ATTRIBUTE: page merge, then a plain save on the final page.
			    case "M_ATTRIBUTE":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_ATTRIBUTE>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_ATTRIBUTE> list_m_attribute = new List<M_ATTRIBUTE>(Singleton<MC_GameData>.getInstance.listM_Attribute);
                        Singleton<MC_GameData>.getInstance.setParams<M_ATTRIBUTE>((Dictionary<string, object>)param.Value);
                        list_m_attribute.AddRange(Singleton<MC_GameData>.getInstance.listM_Attribute);
                        Singleton<MC_GameData>.getInstance.listM_Attribute = list_m_attribute;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						// Example: page 0 of "M_ATTRIBUTE" queues TRANSACTIONID "M_ATTRIBUTE1"
						// with DOWNLOAD_CNT 1, which is sent as the page index of the next
						// request.
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_Attribute);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_AVATAR_ITEM: page merge, then a plain save on the final page.
				case "M_AVATAR_ITEM":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_AVATAR_ITEM>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_AVATAR_ITEM> list_m_avatar_item = new List<M_AVATAR_ITEM>(Singleton<MC_GameData>.getInstance.listM_AvatarItem);
                        Singleton<MC_GameData>.getInstance.setParams<M_AVATAR_ITEM>((Dictionary<string, object>)param.Value);
                        list_m_avatar_item.AddRange(Singleton<MC_GameData>.getInstance.listM_AvatarItem);
                        Singleton<MC_GameData>.getInstance.listM_AvatarItem = list_m_avatar_item;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_AvatarItem);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM: page merge, then a plain save on the final
				// page.
				case "M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM> list_m_avatar_item_rank_up_material_item = new List<M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM>(Singleton<MC_GameData>.getInstance.listM_AvatarItemRankUpMaterialItem);
                        Singleton<MC_GameData>.getInstance.setParams<M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM>((Dictionary<string, object>)param.Value);
                        list_m_avatar_item_rank_up_material_item.AddRange(Singleton<MC_GameData>.getInstance.listM_AvatarItemRankUpMaterialItem);
                        Singleton<MC_GameData>.getInstance.listM_AvatarItemRankUpMaterialItem = list_m_avatar_item_rank_up_material_item;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_AvatarItemRankUpMaterialItem);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_BATTLE_SOUND: page merge, then a plain save on the final page.
				case "M_BATTLE_SOUND":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_BATTLE_SOUND>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_BATTLE_SOUND> list_m_battle_sound = new List<M_BATTLE_SOUND>(Singleton<MC_GameData>.getInstance.listM_BattleSound);
                        Singleton<MC_GameData>.getInstance.setParams<M_BATTLE_SOUND>((Dictionary<string, object>)param.Value);
                        list_m_battle_sound.AddRange(Singleton<MC_GameData>.getInstance.listM_BattleSound);
                        Singleton<MC_GameData>.getInstance.listM_BattleSound = list_m_battle_sound;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_BattleSound);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_CARD is held as a dictionary keyed by CARD_ID rather than a list, so later
				// pages are merged by key instead of being appended.
				case "M_CARD":
                    if (nDownloadCnt == 0)
                    {
                        // Page 0 rebuilds the card dictionary from the reply, keyed by each row's
                        // CARD_ID.
                        Singleton<MC_GameData>.getInstance.setParamDic<M_CARD>((Dictionary<string, object>)param.Value, "CARD_ID");
				    }
                    else
                    {
                        // A later page is first converted into its own dictionary using the same
                        // CARD_ID key, and then handed to mergeParamDic to be combined with the
                        // cards already held.
                        Dictionary<string, M_CARD> dic_m_card = MC_Master.convartClassDic_fromDics<M_CARD>((Dictionary<string, object>)param.Value, "CARD_ID");
                        Singleton<MC_GameData>.getInstance.mergeParamDic(dic_m_card);
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
						Singleton<MC_GameData>.getInstance.listL_SyncTable  = list_sync_table;
					}
					else
					{
                        // The final page saves the whole merged card dictionary rather than a
                        // list.
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.dicM_Card);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_CHARACTER: page merge, then a plain save. Example: on page 3 with max 5, the
				// queued entry is TRANSACTIONID "M_CHARACTER4" with DOWNLOAD_CNT 4.
				case "M_CHARACTER":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_CHARACTER>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_CHARACTER> list_m_character = new List<M_CHARACTER>(Singleton<MC_GameData>.getInstance.listM_Character);
                        Singleton<MC_GameData>.getInstance.setParams<M_CHARACTER>((Dictionary<string, object>)param.Value);
                        list_m_character.AddRange(Singleton<MC_GameData>.getInstance.listM_Character);
                        Singleton<MC_GameData>.getInstance.listM_Character = list_m_character;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_Character);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_EFFECT: page merge, then a plain save on the final page.
				case "M_EFFECT":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_EFFECT>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_EFFECT> list_m_effect = new List<M_EFFECT>(Singleton<MC_GameData>.getInstance.listM_Effect);
                        Singleton<MC_GameData>.getInstance.setParams<M_EFFECT>((Dictionary<string, object>)param.Value);
                        list_m_effect.AddRange(Singleton<MC_GameData>.getInstance.listM_Effect);
                        Singleton<MC_GameData>.getInstance.listM_Effect = list_m_effect;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_Effect);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_EVENT: page merge, then a plain save on the final page.
				case "M_EVENT":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_EVENT>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_EVENT> list_m_event = new List<M_EVENT>(Singleton<MC_GameData>.getInstance.listM_Event);
                        Singleton<MC_GameData>.getInstance.setParams<M_EVENT>((Dictionary<string, object>)param.Value);
                        list_m_event.AddRange(Singleton<MC_GameData>.getInstance.listM_Event);
                        Singleton<MC_GameData>.getInstance.listM_Event = list_m_event;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_Event);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_EVENT_QUEST: page merge, then a plain save on the final page.
				case "M_EVENT_QUEST":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_EVENT_QUEST>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_EVENT_QUEST> list_m_event_quest = new List<M_EVENT_QUEST>(Singleton<MC_GameData>.getInstance.listM_EventQuest);
                        Singleton<MC_GameData>.getInstance.setParams<M_EVENT_QUEST>((Dictionary<string, object>)param.Value);
                        list_m_event_quest.AddRange(Singleton<MC_GameData>.getInstance.listM_EventQuest);
                        Singleton<MC_GameData>.getInstance.listM_EventQuest = list_m_event_quest;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_EventQuest);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_HOME_BANNER: page merge, then a plain save on the final page.
				case "M_HOME_BANNER":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_HOME_BANNER>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_HOME_BANNER> list_m_home_banner = new List<M_HOME_BANNER>(Singleton<MC_GameData>.getInstance.listM_HomeBanner);
                        Singleton<MC_GameData>.getInstance.setParams<M_HOME_BANNER>((Dictionary<string, object>)param.Value);
                        list_m_home_banner.AddRange(Singleton<MC_GameData>.getInstance.listM_HomeBanner);
                        Singleton<MC_GameData>.getInstance.listM_HomeBanner = list_m_home_banner;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_HomeBanner);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_INFORMATION: page merge, then a plain save on the final page.
				case "M_INFORMATION":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_INFORMATION>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_INFORMATION> list_m_information = new List<M_INFORMATION>(Singleton<MC_GameData>.getInstance.listM_Information);
                        Singleton<MC_GameData>.getInstance.setParams<M_INFORMATION>((Dictionary<string, object>)param.Value);
                        list_m_information.AddRange(Singleton<MC_GameData>.getInstance.listM_Information);
                        Singleton<MC_GameData>.getInstance.listM_Information = list_m_information;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_Information);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_MUSIC: page merge, then a plain save on the final page.
				case "M_MUSIC":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_MUSIC>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_MUSIC> list_m_music = new List<M_MUSIC>(Singleton<MC_GameData>.getInstance.listM_Music);
                        Singleton<MC_GameData>.getInstance.setParams<M_MUSIC>((Dictionary<string, object>)param.Value);
                        list_m_music.AddRange(Singleton<MC_GameData>.getInstance.listM_Music);
                        Singleton<MC_GameData>.getInstance.listM_Music = list_m_music;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_Music);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_QUEST: page merge, then a plain save on the final page.
				case "M_QUEST":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_QUEST>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_QUEST> list_m_quest = new List<M_QUEST>(Singleton<MC_GameData>.getInstance.listM_Quest);
                        Singleton<MC_GameData>.getInstance.setParams<M_QUEST>((Dictionary<string, object>)param.Value);
                        list_m_quest.AddRange(Singleton<MC_GameData>.getInstance.listM_Quest);
                        Singleton<MC_GameData>.getInstance.listM_Quest = list_m_quest;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_Quest);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_SETTING: page merge, then a plain save on the final page.
				case "M_SETTING":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_SETTING>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_SETTING> list_m_setting = new List<M_SETTING>(Singleton<MC_GameData>.getInstance.listM_Setting);
                        Singleton<MC_GameData>.getInstance.setParams<M_SETTING>((Dictionary<string, object>)param.Value);
                        list_m_setting.AddRange(Singleton<MC_GameData>.getInstance.listM_Setting);
                        Singleton<MC_GameData>.getInstance.listM_Setting = list_m_setting;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_Setting);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_SOUND: page merge, then a plain save on the final page.
				case "M_SOUND":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_SOUND>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_SOUND> list_m_sound = new List<M_SOUND>(Singleton<MC_GameData>.getInstance.listM_Sound);
                        Singleton<MC_GameData>.getInstance.setParams<M_SOUND>((Dictionary<string, object>)param.Value);
                        list_m_sound.AddRange(Singleton<MC_GameData>.getInstance.listM_Sound);
                        Singleton<MC_GameData>.getInstance.listM_Sound = list_m_sound;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_Sound);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_STAGE: page merge, then a plain save on the final page.
				case "M_STAGE":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_STAGE>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_STAGE> list_m_stage = new List<M_STAGE>(Singleton<MC_GameData>.getInstance.listM_Stage);
                        Singleton<MC_GameData>.getInstance.setParams<M_STAGE>((Dictionary<string, object>)param.Value);
                        list_m_stage.AddRange(Singleton<MC_GameData>.getInstance.listM_Stage);
                        Singleton<MC_GameData>.getInstance.listM_Stage = list_m_stage;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_Stage);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_TARGET: page merge, then a plain save on the final page.
				case "M_TARGET":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_TARGET>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_TARGET> list_m_target = new List<M_TARGET>(Singleton<MC_GameData>.getInstance.listM_Target);
                        Singleton<MC_GameData>.getInstance.setParams<M_TARGET>((Dictionary<string, object>)param.Value);
                        list_m_target.AddRange(Singleton<MC_GameData>.getInstance.listM_Target);
                        Singleton<MC_GameData>.getInstance.listM_Target = list_m_target;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_Target);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_TARGET_CHARACTER: page merge, then a plain save on the final page.
				case "M_TARGET_CHARACTER":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_TARGET_CHARACTER>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_TARGET_CHARACTER> list_m_target_character = new List<M_TARGET_CHARACTER>(Singleton<MC_GameData>.getInstance.listM_TargetCharacter);
                        Singleton<MC_GameData>.getInstance.setParams<M_TARGET_CHARACTER>((Dictionary<string, object>)param.Value);
                        list_m_target_character.AddRange(Singleton<MC_GameData>.getInstance.listM_TargetCharacter);
                        Singleton<MC_GameData>.getInstance.listM_TargetCharacter = list_m_target_character;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_TargetCharacter);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_TARGET_SET: page merge, then a plain save on the final page.
				case "M_TARGET_SET":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_TARGET_SET>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_TARGET_SET> list_m_target_set = new List<M_TARGET_SET>(Singleton<MC_GameData>.getInstance.listM_TargetSet);
                        Singleton<MC_GameData>.getInstance.setParams<M_TARGET_SET>((Dictionary<string, object>)param.Value);
                        list_m_target_set.AddRange(Singleton<MC_GameData>.getInstance.listM_TargetSet);
                        Singleton<MC_GameData>.getInstance.listM_TargetSet = list_m_target_set;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_TargetSet);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_TEXT: page merge, then a plain save on the final page.
				case "M_TEXT":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_TEXT>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_TEXT> list_m_text = new List<M_TEXT>(Singleton<MC_GameData>.getInstance.listM_Text);
                        Singleton<MC_GameData>.getInstance.setParams<M_TEXT>((Dictionary<string, object>)param.Value);
                        list_m_text.AddRange(Singleton<MC_GameData>.getInstance.listM_Text);
                        Singleton<MC_GameData>.getInstance.listM_Text = list_m_text;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_Text);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
				// M_TUTORIAL_NAVI_LIST: page merge, then a plain save on the final page.
				case "M_TUTORIAL_NAVI_LIST":
                    if (nDownloadCnt == 0)
                    {
                        Singleton<MC_GameData>.getInstance.setParams<M_TUTORIAL_NAVI_LIST>((Dictionary<string, object>)param.Value);
                    }
                    else
                    {
                        List<M_TUTORIAL_NAVI_LIST> list_m_tutorial_navi_list = new List<M_TUTORIAL_NAVI_LIST>(Singleton<MC_GameData>.getInstance.listM_TutorialNaviList);
                        Singleton<MC_GameData>.getInstance.setParams<M_TUTORIAL_NAVI_LIST>((Dictionary<string, object>)param.Value);
                        list_m_tutorial_navi_list.AddRange(Singleton<MC_GameData>.getInstance.listM_TutorialNaviList);
                        Singleton<MC_GameData>.getInstance.listM_TutorialNaviList = list_m_tutorial_navi_list;
                    }

					// Sync処理 
					if (nDownloadCnt != nDownloadMaxCnt && nDownloadMaxCnt != -1)
					{
						L_SYNC_TABLE sync_table = new L_SYNC_TABLE()
						{
							TRANSACTIONID 	= sTableID.ToString() + (nDownloadCnt + 1).ToString(),
							API 			= sTableID.ToString(),
							DOWNLOAD_CNT 	= nDownloadCnt + 1
						};

						List<L_SYNC_TABLE> list_sync_table = new List<L_SYNC_TABLE>();

						list_sync_table.Add(sync_table);
						Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear();
						Singleton<MC_GameData>.getInstance.listL_SyncTable = list_sync_table;
					}
					else
					{
                        Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.listM_TutorialNaviList);
                        Singleton<MC_GameData>.getInstance.listL_SyncTable.Clear ();
					}
					break;
			}
		}

        // The counters are parsed again from the reply and give the same values as the locals
        // above. They are stored on MC_GameMaster after every table has been processed, so readers
        // of these fields see the counts for the reply just handled.
        Singleton<MC_GameMaster>.getInstance.nMasterTableDownloadCnt    = int.Parse(dicJson["DOWNLOAD_CNT"].ToString());
        Singleton<MC_GameMaster>.getInstance.nMasterTableDownloadMaxCnt = int.Parse(dicJson["DOWNLOAD_MAX_CNT"].ToString());
        // When "ALL" was requested, the stored table id is "ALL", matching the prefix used in any
        // queued sync entry.
        Singleton<MC_GameMaster>.getInstance.sMasterTableTableId        = (string)dicJson["TABLEID"];

        // Success is decided by the transfer state, not by the table processing, so false can be
        // reported even after tables were merged and saved.
        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
        {
            onConnected(true);
        }
        else
        {
            // The callback receives false when the transfer state is not DONE; no table changes
            // made above are undone.
            onConnected(false);
        }
		// COMPLETE is set only after the callback returns, so code running inside the callback
		// still sees the earlier API state.
		eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
