/*
 * Reads and writes the player's avatar data through the MC_LocalData singleton. That data covers
 * owned item rows (L_USER_AVATAR_ITEM), master items, avatars (L_USER_AVATAR), materials, book
 * entries and the character-to-target-set table. Every lookup builds a column-to-value dictionary,
 * joins its entries with AND and passes it to loadData, and every write passes a whole list to
 * saveData. ChangeAvatarItems is the core: it reads the active avatar, maps its character to
 * target sets with GetCharactarIdToTargetSetIds, and returns on and off status records without
 * saving them, recording the worn row ID per item type in costumeItemids as it goes. The status
 * and type values are public int fields, so values set on the component replace the initializers
 * the methods compare against.
 */
using UnityEngine;
using System.Collections.Generic;

public class MC_AvatarItem : MonoBehaviour {

		/* アバターアイテムステータス：未取得 */
		public int AVATAR_ITEM_LOSE;
		/* アバターアイテムステータス：所持 */
		public int AVATAR_ITEM_HAVE = 1;
		/* アバターアイテムステータス：装着中 */
		public int AVATAR_ITEM_ON = 2;
		/// <summary>
		/// Sold state; GetAvatarItemsData with isExist drops rows in this state and in
		/// AVATAR_ITEM_LOSE (0).
		/// </summary>
		public int AVATAR_ITEM_SOLD = 3;
		public int AVATAR_ITEM_FAVORITE_ON = 1;
		public int AVATAR_ITEM_FAVORITE_OFF;
		/* アバターアイテムタイプ：ヘア */
		public int AVATAR_ITEM_TYPE_HEAD = 1;
		/* アバターアイテムタイプ：衣装 */
		public int AVATAR_ITEM_TYPE_CLOTHE = 2;
		/// <summary>
		/// Left and right slots; with HEAD and CLOTHE these four values index costumeItemids, while
		/// GetUserAvatars picks its column from the literals 1 to 4 rather than from these fields.
		/// </summary>
		public int AVATAR_ITEM_TYPE_LEFT = 3;
		public int AVATAR_ITEM_TYPE_RIGHT = 4;
		/// <summary>
		/// Holds the worn L_USER_AVATAR_ITEM row ID per item type, indexed by AVATAR_ITEM_TYPE, so
		/// with the default types 1 to 4 slot 0 is never written. ChangeAvatarItems sets a slot to
		/// 0 when it takes a piece off and to the new row ID when it puts one on. A type below 0 or
		/// above 4 throws IndexOutOfRangeException.
		/// </summary>
		public int[] costumeItemids = new int[5];

		/// <summary>
		/// プレイヤーのアバターアイテム情報を取得
		/// </summary>
		/// <param name="user_id">プレイヤー固有ID</param>
		/// <returns>L_USER_AVATAR_ITEM 対応行</returns>
		public List<L_USER_AVATAR_ITEM> GetUserAvatarItems(int user_id)
		{
				List<L_USER_AVATAR_ITEM> liResult = new List<L_USER_AVATAR_ITEM>();
				// 指定したユーザーの持っているアイテム情報を取得
				Dictionary<string, object> condition = new Dictionary<string, object>();
				condition.Add("USER_ID", user_id);
				// STATUS is compared against the string "2", the same number as AVATAR_ITEM_ON's
				// default, not against the int field.
				condition.Add("STATUS", "2");
				liResult = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(condition, MC_LocalData.E_CONDITION.AND);
				if (liResult != null && liResult.Count > 0) {
					return liResult;
				} 
				return liResult;
    	}

		/// <summary>
		/// アバター用アイテムマスタデータを取得
		/// アバター用アイテム
		/// </summary>
		/// <returns>List<M_AVATAR_ITEM></returns>
		public List<M_AVATAR_ITEM> GetMasterAvatarItems(int[] item_ids)
		{
				List<M_AVATAR_ITEM> liResult = new List<M_AVATAR_ITEM>();
				List<M_AVATAR_ITEM> liTemp = new List<M_AVATAR_ITEM>();
				// One query per ID, appended in the order of item_ids, so a repeated ID yields its
				// master rows again and an unknown ID adds nothing.
				for(int i=0;i<item_ids.Length;i++){

					Dictionary<string, object> condition = new Dictionary<string, object>();
					condition.Add("AVATAR_ITEM_ID", item_ids[i]);
					liTemp = Singleton<MC_LocalData>.getInstance.loadData<M_AVATAR_ITEM>(condition, MC_LocalData.E_CONDITION.AND);

					foreach (M_AVATAR_ITEM data in liTemp) {
						liResult.Add (data);
					}
				}
				return liResult;
    	}

		/// <summary>
		/// プレイヤーのアバターアイテム情報を取得
		/// </summary>
		/// <param name="itemId">アバターアイテムID</param>
		/// <returns>L_USER_AVATAR_ITEM 対応行</returns>
		public L_USER_AVATAR_ITEM GetUserAvatarItem(int itemId)
		{
				// 指定したユーザーの持っているアイテム情報を取得
				Dictionary<string, object> condition = new Dictionary<string, object>();
				// Matches on the row ID, not the master AVATAR_ITEM_ID, and with no USER_ID
				// condition.
				condition.Add("ID", itemId);
				List<L_USER_AVATAR_ITEM> liResult = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(condition, MC_LocalData.E_CONDITION.AND);
				// Returned when nothing matches, so callers get a fresh non-null row with default
				// field values instead of null.
				L_USER_AVATAR_ITEM userAvatarItem = new L_USER_AVATAR_ITEM();
				if (liResult != null && liResult.Count > 0) {		
					// Return 1s item
					return liResult[0];
				} 
				return userAvatarItem;
    	}

		/// <summary>
		/// アバターアイテム情報を取得
		/// アバター用アイテム
		/// </summary>
		/// <returns>int アバターアイテムコスト</returns>
		public int GetAvatarItemCosts(int[] item_ids)
		{
				int total_costs = 0;
				// Sums ITEM_COST over owned rows whose row ID is in item_ids, e.g. IDs {5, 7} with
				// costs 100 and 200 give 300; an empty array gives 0 and a repeated ID is counted
				// twice.
				for(int i=0;i<item_ids.Length;i++){

					List<L_USER_AVATAR_ITEM> liTemp = new List<L_USER_AVATAR_ITEM>();

					Dictionary<string, object> condition = new Dictionary<string, object>();
					condition.Add("ID", item_ids[i]);
					liTemp = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(condition, MC_LocalData.E_CONDITION.AND);

					foreach (L_USER_AVATAR_ITEM data in liTemp) {
						total_costs += data.ITEM_COST;
					}
				}

				return total_costs;
    	}

		/// <summary>
		/// アバター装着化データを取得
		/// USER_AVATAR_ITEM(アバター用アイテム)から
		/// USER_AVATARの更新用リストに追加
		/// </summary>
		/// <param name="userId">プレイヤー固有ID</param>
		/// <param name="itemIds">アバターアイテムID</param>
		/// <param name="OffTypes">　External Items</param>
		/// <returns>アバター：装着化リスト</returns>
		public List<U_AVATAR_ITEM> ChangeAvatarItems(int userId, int[] itemIds, int[] OffTypes)
		{
				// プレイヤーのアバターをロード
				Dictionary<string, object> condition = new Dictionary<string, object>();
				// Only the user's avatar with IS_ACTIVE 1 is read; list[0] below requires at least
				// one such row, and with several the first returned is used.
				condition.Add("USER_ID", userId);
				condition.Add("IS_ACTIVE", 1);
				List<L_USER_AVATAR> list = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>(condition, MC_LocalData.E_CONDITION.AND);

				List<int> avatarIds = new List<int> ();
				avatarIds.Add (list [0].CHARACTER_ID);
				// Target sets come from the active avatar's character; a new item is only accepted
				// later if its TARGET_SET_ID is one of these.
				int[] targetIds = GetCharactarIdToTargetSetIds (avatarIds);

				List<int> avatar_ids = new List<int> ();

				// Hair and clothe are always queried, left and right only when their ID is not 0;
				// these are L_USER_AVATAR_ITEM row IDs, matched below on the ID column.
				avatar_ids.Add (list [0].HAIR_ID);
				avatar_ids.Add (list [0].CLOTHE_ID);

				if (list [0].LEFT_ID != 0) {
					avatar_ids.Add (list [0].LEFT_ID);
				}
				if (list [0].RIGHT_ID != 0) {
					avatar_ids.Add (list [0].RIGHT_ID);
				}

				// Get user items
				List<L_USER_AVATAR_ITEM> updOn = new List<L_USER_AVATAR_ITEM>();

				// Get new items Need comparing
				List<L_USER_AVATAR_ITEM> liOn = new List<L_USER_AVATAR_ITEM>();


				// updOn ends up holding the rows currently worn by the active avatar, in hair,
				// clothe, left, right order.
				List<L_USER_AVATAR_ITEM> listDataUs = new List<L_USER_AVATAR_ITEM>();
				for (int i = 0; i < avatar_ids.Count; i++) {
						Dictionary<string, object> getuser = new Dictionary<string, object>();

						getuser.Add ("USER_ID", userId);
						getuser.Add ("ID", avatar_ids [i]);
						listDataUs = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM> (getuser, MC_LocalData.E_CONDITION.AND);

						foreach (L_USER_AVATAR_ITEM update in listDataUs) {
								updOn.Add (update);
						}
				}


				List<U_AVATAR_ITEM> liU = new List<U_AVATAR_ITEM>();

				List<int> getTypes = new List<int>();

				// Each new item is looked up once per target set, so an item whose TARGET_SET_ID
				// is not in targetIds never reaches liOn and is neither put on nor allowed to take
				// anything off.
				if (itemIds.Length > 0) {
						for (int i = 0; i < itemIds.Length; i++) {
								for (int j = 0; j < targetIds.Length; j++) {
										Dictionary<string, object> getuseritems = new Dictionary<string, object> ();
										getuseritems.Add ("USER_ID", userId);
										getuseritems.Add ("TARGET_SET_ID", targetIds [j]);
										getuseritems.Add ("ID", itemIds [i]);
										listDataUs = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM> (getuseritems, MC_LocalData.E_CONDITION.AND);

										foreach (L_USER_AVATAR_ITEM getIds in listDataUs) {
												liOn.Add (getIds);
										}
								}
						}

						if (liOn != null && liOn.Count > 0) {
								foreach (L_USER_AVATAR_ITEM typesget in liOn) {
										getTypes.Add (typesget.AVATAR_ITEM_TYPE);
								}

								// Records are only produced when at least one worn row was found;
								// if updOn is empty, liU stays empty even for valid new items.
								if (updOn != null && updOn.Count > 0) {
										//insert off
										foreach(L_USER_AVATAR_ITEM pton in liOn){
											// an counts worn pieces, not new pieces; any worn piece
											// whose type appears in OffTypes is cleared. an restarts
											// at 0 for every new piece.
											int an = 0;
												// A worn piece is taken off when it shares the new
												// piece's type or its type is listed in OffTypes,
												// unless it is the same row as the new piece. For
												// example, worn hair 10 and clothe 20 with new hair
												// 30 and empty OffTypes yield an off record for 10,
												// nothing for 20, then an on record for 30. With two
												// new pieces a worn piece is checked once per new
												// piece, so the same off record can appear twice.
												foreach (L_USER_AVATAR_ITEM ppon in updOn) {
												int external = 0;
						
														if (OffTypes.Length > an) {
																external = OffTypes [an];
														}
														else
														{
																external = 0;
									
														}
														//Same type insert off
														if (pton.AVATAR_ITEM_TYPE == ppon.AVATAR_ITEM_TYPE || System.Array.IndexOf (OffTypes, ppon.AVATAR_ITEM_TYPE) >= 0) {
																// Check if same item after try it again
																if (pton.ID != ppon.ID) {
																		// Set offItem is off mode
																		U_AVATAR_ITEM pppton = new U_AVATAR_ITEM ();
																		pppton.ID = ppon.ID;
																		pppton.USER_ID = ppon.USER_ID;
																		pppton.AVATAR_ITEM_ID = ppon.AVATAR_ITEM_ID;
																		pppton.TARGET_SET_ID = ppon.TARGET_SET_ID;
																		// Off records copy every column and change only
																		// STATUS, to AVATAR_ITEM_HAVE.
																		pppton.STATUS = AVATAR_ITEM_HAVE;
																		pppton.RANK = ppon.RANK;
																		pppton.FAVORITE = ppon.FAVORITE;
																		pppton.ITEM_COST = ppon.ITEM_COST;
																		pppton.ENABLE = ppon.ENABLE;
																		pppton.INS_DATE = ppon.INS_DATE;
																		pppton.UPD_DATE = ppon.UPD_DATE;
																		liU.Add (pppton);

																		// Cleared before the new piece is recorded below, so
																		// when the types match the slot ends with the new
																		// ID.
																		costumeItemids[ppon.AVATAR_ITEM_TYPE] = 0;

																}
														}
														an++;
												}
							
												//Update items
												U_AVATAR_ITEM pponut = new U_AVATAR_ITEM ();
												// Each new piece is added with STATUS AVATAR_ITEM_ON
												// after its off records, also when it is already the
												// worn row.
												pponut.ID = pton.ID;
												pponut.USER_ID = pton.USER_ID;
												pponut.AVATAR_ITEM_ID = pton.AVATAR_ITEM_ID;
												pponut.TARGET_SET_ID = pton.TARGET_SET_ID;
												pponut.RANK = pton.RANK;
												pponut.FAVORITE = pton.FAVORITE;
												pponut.ITEM_COST = pton.ITEM_COST;
												pponut.ENABLE = pton.ENABLE;
												pponut.INS_DATE = pton.INS_DATE;
												pponut.UPD_DATE = pton.UPD_DATE;
												pponut.STATUS = AVATAR_ITEM_ON;
												liU.Add (pponut);

												// Written after this piece's off records, so with
												// two new pieces of the same type the slot ends with
												// the later one.
												costumeItemids[pton.AVATAR_ITEM_TYPE] = pton.ID;
										}
								}
						}
				} else {
						// Check if exist update data
						if (updOn != null && updOn.Count > 0 && OffTypes.Length > 0) {
								foreach (L_USER_AVATAR_ITEM ppApi in updOn) {
										foreach (int ppOffType in OffTypes) {
												if (ppOffType == ppApi.AVATAR_ITEM_TYPE) {
														U_AVATAR_ITEM utoffupd = new U_AVATAR_ITEM ();
														utoffupd.ID = ppApi.ID;
														utoffupd.USER_ID = ppApi.USER_ID;
														utoffupd.AVATAR_ITEM_ID = ppApi.AVATAR_ITEM_ID;
														utoffupd.TARGET_SET_ID = ppApi.TARGET_SET_ID;
														utoffupd.STATUS = AVATAR_ITEM_HAVE;
														utoffupd.RANK = ppApi.RANK;
														utoffupd.FAVORITE = ppApi.FAVORITE;
														utoffupd.ITEM_COST = ppApi.ITEM_COST;
														utoffupd.ENABLE = ppApi.ENABLE;
														utoffupd.INS_DATE = ppApi.INS_DATE;
														utoffupd.UPD_DATE = ppApi.UPD_DATE;
														liU.Add (utoffupd);

														costumeItemids[ppApi.AVATAR_ITEM_TYPE] = 0;
												}
										}
								}
						}
				}

				// Nothing is saved here; the caller gets U_AVATAR_ITEM status records, with each
				// new piece's off records before its on record.
				return liU;
    	}

		/// <summary>
		/// アバター用アイテム情報を保存（更新）する
		/// </summary>
		/// <param name="datas">上書きする情報の入ったリスト</param>
		public void RegistAvatarItem(List<L_USER_AVATAR_ITEM> datas)
		{
			// Passes an empty book list, so only item rows are saved.
			RegistAvatarItem(datas, new List<L_USER_AVATAR_BOOK>());
		}

		public void RegistAvatarItem(List<L_USER_AVATAR_ITEM> datas, List<L_USER_AVATAR_BOOK> books) {
				// 更新対象のレコードが存在する場合は更新
				if (datas != null && datas.Count > 0)
				{
					// Each list is saved only when it is non-null and non-empty; otherwise its
					// save call is skipped.
					Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_ITEM>(datas);
				}

				if (books != null && books.Count > 0)
				{
					Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_BOOK>(books);
				}
    	}

		/// <summary>
		/// アバターテーブル情報を取得
		/// </summary>
		/// <param name="user_id">アバター所有者</param>
		/// <returns>アバターテーブル情報</returns>
		public List<L_USER_AVATAR> GetUserAvatars(int user_id, int avatarItemId, int itemType)
		{
				// プレイヤーのアバターを回想
				Dictionary<string, object> condition = new Dictionary<string, object>();

				condition.Add("USER_ID", user_id);

				// itemType 1 to 4 picks the HAIR, CLOTHE, LEFT or RIGHT column; any other value
				// adds no item condition, so all of the user's avatars are returned.
				if (itemType == 1) {
						condition.Add ("HAIR_ID", avatarItemId);
				}
				else if (itemType == 2) {
						condition.Add ("CLOTHE_ID", avatarItemId);
				}
				else if (itemType == 3) {
						condition.Add ("LEFT_ID", avatarItemId);
				}
				else if (itemType == 4) {
						condition.Add ("RIGHT_ID", avatarItemId);
				}

				List<L_USER_AVATAR> list = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>(condition, MC_LocalData.E_CONDITION.AND);

				return list;
    	}

		/// <summary>
		/// No USER_ID condition is added, so rows of any user that match the master ID and rank
		/// come back.
		/// </summary>
		public List<L_USER_AVATAR_ITEM> GetAvatarItemByAvatarItemIdRank(int avatarItemId, int rank, bool isCheck)
		{

				List<L_USER_AVATAR_ITEM> list = new List<L_USER_AVATAR_ITEM>();

				// 一致するアバターアイテムを回想
				Dictionary<string, object> condition = new Dictionary<string, object>();
				condition.Add("AVATAR_ITEM_ID", avatarItemId);
				condition.Add("RANK", rank);
				// When isCheck is set, favourites and worn pieces are left out, keeping only rows
				// with FAVORITE 0 and a STATUS other than 2.
				if (isCheck) {
						condition.Add ("FAVORITE", 0);
				}

				list = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(condition, MC_LocalData.E_CONDITION.AND);
				if (isCheck && list != null) {
						list.RemoveAll (x => x.STATUS == AVATAR_ITEM_ON);
				}

				return list;
		}

		/// <summary>
		/// プレイヤーのアバター用素材情報を取得
		/// </summary>
		/// <param name="materialIds">素材ID</param>
		/// <returns>L_USER_AVATAR_MATERIAL 対応行</returns>
		public List<L_USER_AVATAR_MATERIAL> GetUserAvatarMaterials(int[] materialIds)
		{
			List<L_USER_AVATAR_MATERIAL> liResult = new List<L_USER_AVATAR_MATERIAL>();
			List<L_USER_AVATAR_MATERIAL> liTemp = new List<L_USER_AVATAR_MATERIAL>();
			// Queries by MATERIAL_ID only, with no user condition, appending matches in the order
			// of materialIds.
			for(int i=0;i<materialIds.Length;i++){

				// 指定したユーザーの持っているアイテム情報を取得
				Dictionary<string, object> condition = new Dictionary<string, object>();
				condition.Add("MATERIAL_ID", materialIds[i]);
				liTemp = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_MATERIAL>(condition, MC_LocalData.E_CONDITION.AND);
			
			
				foreach (L_USER_AVATAR_MATERIAL data in liTemp) {
					liResult.Add (data);
				}
			}

			if (liResult != null && liResult.Count > 0) {
					return liResult;
			} 

			return liResult;
    	}

		/// <summary>
		/// プレイヤーのアクティブなアバター情報を取得
		/// </summary>
		/// <param name="user_id">プレイヤー固有ID</param>
		/// <returns>L_USER_AVATAR 対応行</returns>
		public L_USER_AVATAR GetUserActiveAvatar(int user_id)
		{
				L_USER_AVATAR activeAvatar = null;
				// A status of 1 filters on IS_ACTIVE 1, and an id of 0 leaves ID unfiltered.
				activeAvatar = GetUserAvatar (user_id, 1, 0);
				return activeAvatar;
    	}
			
			public L_USER_AVATAR GetUserAvatar(int user_id, int status, int id)
			{
					L_USER_AVATAR userAvatarItem = null;
				// 指定したユーザーの持っているアイテム情報を取得
				Dictionary<string, object> condition = new Dictionary<string, object>();
				condition.Add("USER_ID", user_id);

				// A status or id of 0 means that column is not filtered.
				if (status != 0) {
				condition.Add("IS_ACTIVE", status);
				}

				if (id != 0) {
				condition.Add("ID", id);
				}

				List<L_USER_AVATAR> liResult = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>(condition, MC_LocalData.E_CONDITION.AND);

					if (liResult != null && liResult.Count > 0) {
						// If several rows match, the loop keeps the last one; with none, null is
						// returned.
						foreach (L_USER_AVATAR data in liResult) {
							userAvatarItem = data;
						}
					} 

					return userAvatarItem;
    	}

		/// <summary>
		/// キャラTagetSetIDを逆引き
		/// キャラIDからTargetSetIDを取得
		/// </summary>
		/// <returns>int キャラアイテムTargetSetID</returns>
		public int[] GetCharactarIdToTargetSetIds(List<int> characterIds)
		{
				List<int> get_ids = new List<int>();
				for(int i=0;i<characterIds.Count;i++){
					// 指定したIDと一致するアバターアイテムを回想
					Dictionary<string, object> condition = new Dictionary<string, object>();
					// Every matching row adds its TARGET_SET_ID, in input order with duplicates
					// kept; a character with no row adds nothing.
					condition.Add("CHARACTER_ID", characterIds[i]);
							List<M_TARGET_CHARACTER> list = Singleton<MC_LocalData>.getInstance.loadData<M_TARGET_CHARACTER>(condition, MC_LocalData.E_CONDITION.AND);
							if (list.Count > 0) {
									foreach (M_TARGET_CHARACTER data in list) {
											get_ids.Add (data.TARGET_SET_ID);
									}
							}
				}

				return get_ids.ToArray();
    	}

		/// <summary>
		/// キャラTagetIdを逆引き
		/// TargetSetIDからキャラIDを取得
		/// </summary>
		/// <returns>int キャラアイテムキャラID</returns>
		public int[] GetTargetSetIdToCharacterIds(int[] targetSetIds)
		{
				List<int> get_ids = new List<int>();
				foreach(int targetSetId in targetSetIds){
					// 指定したIDと一致するアバターアイテムを回想
					Dictionary<string, object> condition = new Dictionary<string, object>();
					condition.Add("TARGET_SET_ID", targetSetId);
							List<M_TARGET_CHARACTER> list = Singleton<MC_LocalData>.getInstance.loadData<M_TARGET_CHARACTER>(condition, MC_LocalData.E_CONDITION.AND);
							if (list.Count > 0) {
									foreach (M_TARGET_CHARACTER data in list) {
											// Rows with CHARACTER_ID 0 are skipped, and the value
											// collected is TARGET_ID, not CHARACTER_ID.
											if(data.CHARACTER_ID != 0){
												get_ids.Add (data.TARGET_ID);
											}
									}
							}
				}

				return get_ids.ToArray();
    	}

		/// <summary>
		/// プレイヤーのアバターアイテム情報を取得
		/// </summary>
		/// <param name="user_id">プレイヤー固有ID</param>
		/// <param name="item_ids">アイテムID</param>
		/// <returns>L_USER_AVATAR_ITEM 対応行</returns>
		public List<L_USER_AVATAR_ITEM> GetAvatarItemsData(int user_id, int[] item_ids, bool isExist)
		{
			List<L_USER_AVATAR_ITEM> liResult = new List<L_USER_AVATAR_ITEM>();
			List<L_USER_AVATAR_ITEM> liTemp = new List<L_USER_AVATAR_ITEM>();
			// Each ID is queried together with user_id, so rows of other users are left out and
			// missing IDs add nothing.
			for(int i=0;i<item_ids.Length;i++){

				// 指定したユーザーの持っているアイテム情報を取得
				Dictionary<string, object> condition = new Dictionary<string, object>();
				condition.Add("ID", item_ids[i]);
				condition.Add("USER_ID", user_id);
				liTemp = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(condition, MC_LocalData.E_CONDITION.AND);
			
				if (liTemp != null && liTemp.Count > 0) {
						if (isExist) {
								// ステータスが含まれているかチェック
								foreach (L_USER_AVATAR_ITEM data in liTemp) {
										// With isExist, rows in the LOSE or SOLD state are
										// dropped, so HAVE and ON rows remain.
										if(data.STATUS != AVATAR_ITEM_LOSE && data.STATUS != AVATAR_ITEM_SOLD){
												liResult.Add (data);
										}
								}
						} else {
								liResult.AddRange (liTemp);
						}
				}
			}

			return liResult;
    	}

		/// <summary>
		/// アバターアイテムのNEWをOffにする
		/// </summary>
		/// <param name="itemIds">アバターアイテムID</param>
		public void UpdateIsNewOff(int itemIds)
		{
			// Wraps the single ID so that both overloads share one pass.
			int[] arr = new int[] { itemIds }; 
			UpdateIsNewOff (arr); 

		}

		/// <summary>
		/// アバターアイテムのNEWをOffにする
		/// </summary>
		/// <param name="itemIds">アバターアイテムID</param>
		public void UpdateIsNewOff(int[] itemIds)
		{
			List<L_USER_AVATAR_ITEM> liResult = new List<L_USER_AVATAR_ITEM>();
			// A null condition loads the whole item table, so the matching below spans all users.
			liResult = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>((Dictionary<string, object>)null, MC_LocalData.E_CONDITION.AND);

			for(int i=0;i<itemIds.Length;i++){

				foreach (L_USER_AVATAR_ITEM data in liResult) {
						// Matches on the master AVATAR_ITEM_ID, so every owned copy of that item
						// loses its NEW flag, not just one row.
						if(itemIds[i] == data.AVATAR_ITEM_ID && data.IS_NEW == 1){
							data.IS_NEW = 0;
						}
				}
			}

			// The whole table is saved back, whether or not any flag changed.
			Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_ITEM>(liResult);
		
    	}

		/// <summary>
		/// 図鑑のアバターアイテムのNEWをOffにする
		/// </summary>
		/// <param name="itemIds">アバターアイテムID</param>
		public void UpdateBookIsNewOff(int itemIds)
		{
			int[] arr = new int[] { itemIds }; 
			UpdateBookIsNewOff (arr); 

		}

		/// <summary>
		/// 図鑑のアバターアイテムのNEWをOffにする
		/// </summary>
		/// <param name="itemIds">アバターアイテムID</param>
		public void UpdateBookIsNewOff(int[] itemIds)
		{
			List<L_USER_AVATAR_BOOK> liResult = new List<L_USER_AVATAR_BOOK>();
			// Does the same pass as UpdateIsNewOff over the book table: it loads all rows, clears
			// flags by AVATAR_ITEM_ID and saves all rows.
			liResult = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_BOOK>((Dictionary<string, object>)null, MC_LocalData.E_CONDITION.AND);

			for(int i=0;i<itemIds.Length;i++){

				foreach (L_USER_AVATAR_BOOK data in liResult) {
						if(itemIds[i] == data.AVATAR_ITEM_ID && data.IS_NEW == 1){
							data.IS_NEW = 0;
						}
				}
			}

			Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_BOOK>(liResult);
		
    	}

		/// <summary>
		/// プレイヤーのアバター情報NEWをOffにする
		/// </summary>
		/// <param name="avatarId">アバターID</param>
		public void AvatarUpdateIsNewOff(int avatarId)
		{
			List<L_USER_AVATAR> liResult = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>((Dictionary<string, object>)null, MC_LocalData.E_CONDITION.AND);

			for(int i=0;i<liResult.Count;i++){
				if(avatarId == liResult[i].AVATAR_ID && liResult[i].IS_NEW == 1){
					liResult[i].IS_NEW = 0;
					// Stops at the first match, so only one row is cleared even if several share
					// this AVATAR_ID; all rows are then saved.
					break;
				}
			}

			Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR>(liResult);
		
    	}

}
