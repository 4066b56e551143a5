/*
 * Performs an exchange by ID and folds the returned records into what is already stored. For each
 * of the card, card book, avatar book, avatar item and avatar material tables present and
 * non-empty in the reply, it loads the stored records and lets setParams fill memory with the
 * reply's records. It then merges the two sets by key, pushes the merged list back with
 * copyParams, and saves it. The deletion ID lists are stored as sent. The present flag, error code
 * and message are copied into MC_GameMaster for the caller to read after the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class ExecExchangeAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;

	public ExecExchangeAPI(int nExchangeId, OnSuccess onSuccess)
	{
		nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid = Singleton<MC_Config>.getInstance.sUuId;

		// 交換 API
		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
		wwwUnit.addParam("USER_ID", nUserId);
		wwwUnit.addParam("UUID", sUuid);
		wwwUnit.addParam("TRANSACTIONID", sTransactionId);
		wwwUnit.addParam("EXCHANGE_ID", nExchangeId);

		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/exchange" + phpName;
	}

	public override void onCompleted(WWW www)
	{
		// These shared results are reset before the error check, so a failed call leaves defaults
		// instead of values from an earlier exchange.
		Singleton<MC_GameMaster>.getInstance.nExchangeErrCode = 0;
		Singleton<MC_GameMaster>.getInstance.nExchangeIsGivePresent = 0;
		Singleton<MC_GameMaster>.getInstance.sExchangeErrMsg = string.Empty;

		if (isError(www, true) == true)
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		// ユーザ管理クラスにParamを取得
		MC_User.SetU_Status(dicJson);

		// One variable is reused for every table, only to test whether the reply's table has any
		// entries.
		Dictionary<string, object> dic;

		//----------------------------------------
		//
		//	データ(JSON)から必要な物を取り出しParamに格納
		//
		//----------------------------------------

		// カード所持情報
		if (dicJson.ContainsKey("L_CARD") == true)
		{
			// A table that is absent or empty skips its whole block, leaving both memory and
			// storage for that table as they were.
			dic = (Dictionary<string, object>)dicJson["L_CARD"];
			if (dic.Count > 0)
			{
				Dictionary<string, L_CARD> dicLocalCard = new Dictionary<string, L_CARD>();

				// The stored cards are loaded before setParams replaces the in-memory list with
				// the reply's cards, so both sets exist at the same time for the merge.
				List<L_CARD> listLocalCard = new List<L_CARD>(Singleton<MC_LocalData>.getInstance.loadData<L_CARD>(null, MC_LocalData.E_CONDITION.AND));
				Singleton<MC_GameData>.getInstance.setParams<L_CARD>((Dictionary<string, object>)dicJson["L_CARD"]);
				List<L_CARD> listLocalCard2 = new List<L_CARD>(Singleton<MC_GameData>.getInstance.listL_Card);

				// 同じレコードの上書きを防ぐためにIDをキーにしたディクショナリに格納しておく
				for (int i = 0; i < listLocalCard.Count; i++)
				{
					// Stored records go in first and later records with the same ID are skipped,
					// so a stored card wins over a reply card. Example: stored IDs 1 and 2 and
					// reply IDs 2 and 3 give three records, and record 2 keeps its stored values.
					if (dicLocalCard.ContainsKey(listLocalCard[i].ID.ToString())== false)
					{
						dicLocalCard.Add(listLocalCard[i].ID.ToString(), listLocalCard[i]);
					}
				}
				// Reply cards only add IDs not yet seen, so new cards are appended to the stored
				// set.
				for (int i = 0; i < listLocalCard2.Count; i++)
				{
					if (dicLocalCard.ContainsKey(listLocalCard2[i].ID.ToString()) == false)
					{
						dicLocalCard.Add(listLocalCard2[i].ID.ToString(), listLocalCard2[i]);
					}
				}

				listLocalCard = null;
				listLocalCard2 = null;

				// リストに再格納
				List<L_CARD> listTmpCard = new List<L_CARD>();
				foreach (L_CARD card in dicLocalCard.Values)
				{
					if (listTmpCard != null)
					{
						listTmpCard.Add(card);
					}
				}

				// copyParams puts the merged list into memory, and saving listL_Card afterwards
				// writes that same union to storage.
				Singleton<MC_GameData>.getInstance.copyParams<L_CARD>(listTmpCard);
				Singleton<MC_LocalData>.getInstance.saveData<L_CARD>(Singleton<MC_GameData>.getInstance.listL_Card);
			}
		}

		// カード図鑑情報
		if (dicJson.ContainsKey("L_BOOK") == true)
		{
			dic = (Dictionary<string, object>)dicJson["L_BOOK"];
			if (dic.Count > 0)
			{
				Dictionary<string, L_BOOK> dicLocalBook = new Dictionary<string, L_BOOK>();

				// Books follow the same load, set and merge steps as cards, but they are keyed by
				// CARD_ID, so there is at most one book entry per card type.
				List<L_BOOK> listLocalBook = new List<L_BOOK>(Singleton<MC_LocalData>.getInstance.loadData<L_BOOK>(null, MC_LocalData.E_CONDITION.AND));
				Singleton<MC_GameData>.getInstance.setParams<L_BOOK>((Dictionary<string, object>)dicJson["L_BOOK"]);
				List<L_BOOK> listLocalBook2 = new List<L_BOOK>(Singleton<MC_GameData>.getInstance.listL_Book);

				// 同じレコードの上書きを防ぐためにIDをキーにしたディクショナリに格納しておく
				for (int i = 0; i < listLocalBook.Count; i++)
				{
					// A stored book entry wins over a reply entry with the same CARD_ID.
					if (dicLocalBook.ContainsKey(listLocalBook[i].CARD_ID.ToString()) == false)
					{
						dicLocalBook.Add(listLocalBook[i].CARD_ID.ToString(), listLocalBook[i]);
					}
				}
				for (int i = 0; i < listLocalBook2.Count; i++)
				{
					if (dicLocalBook.ContainsKey(listLocalBook2[i].CARD_ID.ToString()) == false)
					{
						dicLocalBook.Add(listLocalBook2[i].CARD_ID.ToString(), listLocalBook2[i]);
					}
				}

				listLocalBook = null;
				listLocalBook2 = null;

				// リストに再格納
				List<L_BOOK> listTmpBook = new List<L_BOOK>();
				foreach (L_BOOK book in dicLocalBook.Values)
				{
					if (listTmpBook != null)
					{
						// A book is marked OWN_TYPE 1 when any card in listL_Card shares its
						// CARD_ID. After the card step, that list holds the merged cards if the
						// reply had any. Example: a book for card type 5 is marked as soon as one
						// held card has CARD_ID 5. Books without a match keep the OWN_TYPE they
						// already had.
						foreach (L_CARD card in Singleton<MC_GameData>.getInstance.listL_Card)
						{
							if (book.CARD_ID == card.CARD_ID)
							{
								book.OWN_TYPE = 1;
								break;
							}
						}
						listTmpBook.Add(book);
					}
				}

				Singleton<MC_GameData>.getInstance.copyParams<L_BOOK>(listTmpBook);
				Singleton<MC_LocalData>.getInstance.saveData<L_BOOK>(Singleton<MC_GameData>.getInstance.listL_Book);
			}
		}

		// ユーザアバター図鑑情報
		if (dicJson.ContainsKey("L_USER_AVATAR_BOOK") == true)
		{
			dic = (Dictionary<string, object>)dicJson["L_USER_AVATAR_BOOK"];
			if (dic.Count > 0)
			{
				Dictionary<string, L_USER_AVATAR_BOOK> dicLocalUserAvatatBook = new Dictionary<string, L_USER_AVATAR_BOOK>();

				// Avatar book entries are keyed by ID, and the stored entry wins on a duplicate,
				// as with cards.
				List<L_USER_AVATAR_BOOK> listLocalUserAvatarBook = new List<L_USER_AVATAR_BOOK>(Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_BOOK>(null, MC_LocalData.E_CONDITION.AND));
				Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_BOOK>((Dictionary<string, object>)dicJson["L_USER_AVATAR_BOOK"]);
				List<L_USER_AVATAR_BOOK> listLocalUserAvatarBook2 = new List<L_USER_AVATAR_BOOK>(Singleton<MC_GameData>.getInstance.listL_UserAvatarBook);

				// 同じレコードの上書きを防ぐためにIDをキーにしたディクショナリに格納しておく
				for (int i = 0; i < listLocalUserAvatarBook.Count; i++)
				{
					if (dicLocalUserAvatatBook.ContainsKey(listLocalUserAvatarBook[i].ID.ToString()) == false)
					{
						dicLocalUserAvatatBook.Add(listLocalUserAvatarBook[i].ID.ToString(), listLocalUserAvatarBook[i]);
					}
				}
				for (int i = 0; i < listLocalUserAvatarBook2.Count; i++)
				{
					if (dicLocalUserAvatatBook.ContainsKey(listLocalUserAvatarBook2[i].ID.ToString()) == false)
					{
						dicLocalUserAvatatBook.Add(listLocalUserAvatarBook2[i].ID.ToString(), listLocalUserAvatarBook2[i]);
					}
				}

				listLocalUserAvatarBook = null;
				listLocalUserAvatarBook2 = null;

				// リストに再格納
				List<L_USER_AVATAR_BOOK> listTmpUserAvatarBook = new List<L_USER_AVATAR_BOOK>();
				foreach (L_USER_AVATAR_BOOK userAvatarBook in dicLocalUserAvatatBook.Values)
				{
					if (listTmpUserAvatarBook != null)
					{
						listTmpUserAvatarBook.Add(userAvatarBook);
					}
				}

				Singleton<MC_GameData>.getInstance.copyParams<L_USER_AVATAR_BOOK>(listTmpUserAvatarBook);
				Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_BOOK>(Singleton<MC_GameData>.getInstance.listL_UserAvatarBook);
			}
		}

		// ユーザアバターアイテム情報
		if (dicJson.ContainsKey("L_USER_AVATAR_ITEM") == true)
		{
			dic = (Dictionary<string, object>)dicJson["L_USER_AVATAR_ITEM"];
			if (dic.Count > 0)
			{
				Dictionary<string, L_USER_AVATAR_ITEM> dicLocalUserAvatarItem = new Dictionary<string, L_USER_AVATAR_ITEM>();

				// Avatar items use the same merge: stored items first, then reply items with new
				// IDs.
				List<L_USER_AVATAR_ITEM> listLocaUserAvatarItem = new List<L_USER_AVATAR_ITEM>(Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(null, MC_LocalData.E_CONDITION.AND));
				Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_ITEM>((Dictionary<string, object>)dicJson["L_USER_AVATAR_ITEM"]);
				List<L_USER_AVATAR_ITEM> listLocalUserAvatarItem2 = new List<L_USER_AVATAR_ITEM>(Singleton<MC_GameData>.getInstance.listL_UserAvatarItem);

				// 同じレコードの上書きを防ぐためにIDをキーにしたディクショナリに格納しておく
				for (int i = 0; i < listLocaUserAvatarItem.Count; i++)
				{
					if (dicLocalUserAvatarItem.ContainsKey(listLocaUserAvatarItem[i].ID.ToString()) == false)
					{
						dicLocalUserAvatarItem.Add(listLocaUserAvatarItem[i].ID.ToString(), listLocaUserAvatarItem[i]);
					}
				}
				for (int i = 0; i < listLocalUserAvatarItem2.Count; i++)
				{
					if (dicLocalUserAvatarItem.ContainsKey(listLocalUserAvatarItem2[i].ID.ToString()) == false)
					{
						dicLocalUserAvatarItem.Add(listLocalUserAvatarItem2[i].ID.ToString(), listLocalUserAvatarItem2[i]);
					}
				}

				listLocaUserAvatarItem = null;
				listLocalUserAvatarItem2 = null;

				// リストに再格納
				List<L_USER_AVATAR_ITEM> listTmpUserAvatarItem = new List<L_USER_AVATAR_ITEM>();
				foreach (L_USER_AVATAR_ITEM userAvatarItem in dicLocalUserAvatarItem.Values)
				{
					if (listTmpUserAvatarItem != null)
					{
						listTmpUserAvatarItem.Add(userAvatarItem);
					}
				}

				Singleton<MC_GameData>.getInstance.copyParams<L_USER_AVATAR_ITEM>(listTmpUserAvatarItem);
				Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_ITEM>(Singleton<MC_GameData>.getInstance.listL_UserAvatarItem);
			}
		}

		// ユーザアバター素材情報
		if (dicJson.ContainsKey("L_USER_AVATAR_MATERIAL") == true)
		{
			dic = (Dictionary<string, object>)dicJson["L_USER_AVATAR_MATERIAL"];
			if (dic.Count > 0)
			{
				Dictionary<string, L_USER_AVATAR_MATERIAL> dicLocalUserAvatarMaterial = new Dictionary<string, L_USER_AVATAR_MATERIAL>();

				List<L_USER_AVATAR_MATERIAL> listLocalUserAvatarMaterial = new List<L_USER_AVATAR_MATERIAL>(Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_MATERIAL>(null, MC_LocalData.E_CONDITION.AND));
				Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_MATERIAL>((Dictionary<string, object>)dicJson["L_USER_AVATAR_MATERIAL"]);
				List<L_USER_AVATAR_MATERIAL> listLocalUserAvatarMaterial2 = new List<L_USER_AVATAR_MATERIAL>(Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial);

				// 同じレコードの上書きを防ぐためにIDをキーにしたディクショナリに格納しておく
				for (int i = 0; i < listLocalUserAvatarMaterial2.Count; i++)
				{
					if (dicLocalUserAvatarMaterial.ContainsKey(listLocalUserAvatarMaterial2[i].ID.ToString()) == false)
					{
						dicLocalUserAvatarMaterial.Add(listLocalUserAvatarMaterial2[i].ID.ToString(), listLocalUserAvatarMaterial2[i]);
					}
				}
				for (int i = 0; i < listLocalUserAvatarMaterial.Count; i++)
				{
					if (dicLocalUserAvatarMaterial.ContainsKey(listLocalUserAvatarMaterial[i].ID.ToString()) == false)
					{
						dicLocalUserAvatarMaterial.Add(listLocalUserAvatarMaterial[i].ID.ToString(), listLocalUserAvatarMaterial[i]);
					}
				}

				listLocalUserAvatarMaterial = null;
				listLocalUserAvatarMaterial2 = null;

				// リストに再格納
				List<L_USER_AVATAR_MATERIAL> listTmpUserAvatarMaterial = new List<L_USER_AVATAR_MATERIAL>();
				foreach (L_USER_AVATAR_MATERIAL userAvatarMaterial in dicLocalUserAvatarMaterial.Values)
				{
					if (listTmpUserAvatarMaterial != null)
					{
						listTmpUserAvatarMaterial.Add(userAvatarMaterial);
					}
				}

				Singleton<MC_GameData>.getInstance.copyParams<L_USER_AVATAR_MATERIAL>(listTmpUserAvatarMaterial);
				Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_MATERIAL>(Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial);
			}
		}

		// 削除用Idリスト（カード）
		if (dicJson.ContainsKey("DELETE_CARD_ID_LIST") == true && dicJson["DELETE_CARD_ID_LIST"] != null)
		{
			// The deletion lists are not merged with stored data; setParams and saveData receive
			// the reply's table directly. The null check keeps the cast from running on a JSON
			// null.
			Singleton<MC_GameData>.getInstance.setParams<DELETE_CARD_ID_LIST>((Dictionary<string, object>)dicJson["DELETE_CARD_ID_LIST"]);
			Singleton<MC_LocalData>.getInstance.saveData<DELETE_CARD_ID_LIST>(Singleton<MC_GameData>.getInstance.listDeleteCardIdList);
		}

		// 削除用Idリスト（アバターアイテム）
		if (dicJson.ContainsKey("DELETE_AVATAR_ITEM_ID_LIST") == true && dicJson["DELETE_AVATAR_ITEM_ID_LIST"] != null)
		{
			Singleton<MC_GameData>.getInstance.setParams<DELETE_AVATAR_ITEM_ID_LIST>((Dictionary<string, object>)dicJson["DELETE_AVATAR_ITEM_ID_LIST"]);
			Singleton<MC_LocalData>.getInstance.saveData<DELETE_AVATAR_ITEM_ID_LIST>(Singleton<MC_GameData>.getInstance.listDeleteAvatarItemIdList);
		}

		// 送料でのプレゼント付与
		if (dicJson.ContainsKey("IS_GIVE_PRESENT") == true && dicJson["IS_GIVE_PRESENT"] != null)
		{
			// Converted through its string form, so any boxed number parses; non-integer text
			// throws FormatException.
			Singleton<MC_GameMaster>.getInstance.nExchangeIsGivePresent = int.Parse(dicJson["IS_GIVE_PRESENT"].ToString());
		}

		// プレゼントボックスへの付与
		if (dicJson.ContainsKey("ERR_CODE") == true && dicJson["ERR_CODE"] != null)
		{
			// ERR_CODE is parsed from its string form here rather than unboxed as a long, so it
			// does not depend on the boxed numeric type.
			Singleton<MC_GameMaster>.getInstance.nExchangeErrCode = int.Parse(dicJson["ERR_CODE"].ToString());
		}
		if (dicJson.ContainsKey("ERR_MSG") == true && dicJson["ERR_MSG"] != null)
		{
			// A non-string value throws InvalidCastException.
			Singleton<MC_GameMaster>.getInstance.sExchangeErrMsg = (string)dicJson["ERR_MSG"];
		}


		//----------------------------------------
		//
		//	終了	 
		//
		//----------------------------------------
		if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
		{
			// 正常通信
			onConnected.Invoke(true);
		}
		else
		{
			// 切断
			onConnected.Invoke(false);
		}

		// COMPLETE is set only after the callback has run, so code waiting on eApiState sees the
		// MC_GameMaster fields already filled.
		eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
