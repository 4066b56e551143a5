/*
 * Runs a gacha draw, sending the gacha ID, given limit and the yell points and coins the client
 * holds. On reply it refreshes the user status and appends the drawn cards to the stored card
 * list. It then marks the matching card book entries as owned, and stores the ID list, special
 * gacha and bonus reward tables. Finally it records the error code and special gacha message in
 * MC_Config before the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class ExecGachaAPI : MC_ApiBase
{
	private int nUserId;
	private int nGachaId;
	private int nGivenLimit;
	private int nYellPoint;
	private int nMikucoin;
	private string sUuid = string.Empty;

	public ExecGachaAPI(int nGachaId, int nGivenLimit, int nYellPoint, int nMikucoin, OnSuccess onSuccess)
	{
		nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid = Singleton<MC_Config>.getInstance.sUuId;
		this.nGachaId = nGachaId;
		this.nGivenLimit = nGivenLimit;
		this.nYellPoint = nYellPoint;
		this.nMikucoin = nMikucoin;

		// ガチャ実行 API
		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
		wwwUnit.addParam("USER_ID", nUserId);
		wwwUnit.addParam("UUID", sUuid);
		wwwUnit.addParam("TRANSACTIONID", sTransactionId);
		wwwUnit.addParam("GACHA_ID", this.nGachaId);
		wwwUnit.addParam("GIVEN_LIMIT", this.nGivenLimit);
		wwwUnit.addParam("OWNED_POINT", this.nYellPoint);
		wwwUnit.addParam("OWNED_STONE", this.nMikucoin);
		
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/gacha/" + phpName;
	}

	public override void onCompleted(WWW www)
	{
		if (isError(www, true) == true)
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		// ユーザ管理クラスにParamを取得
		MC_User.SetU_Status(dicJson);

		// カード所持情報
		List<L_CARD> listLCard = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>(null, MC_LocalData.E_CONDITION.AND);
		Singleton<MC_GameData>.getInstance.setParams<L_CARD>((Dictionary<string, object>)dicJson["L_CARD"]);
		// The reply's cards are saved first, and the combined list then overwrites them in
		// storage. Example: stored A and B plus drawn C save as [C], then as [A, B, C]. Memory
		// still holds only [C].
		Singleton<MC_LocalData>.getInstance.saveData<L_CARD>(Singleton<MC_GameData>.getInstance.listL_Card);
		for (int i = 0; i < Singleton<MC_GameData>.getInstance.listL_Card.Count; i++)
		{
			listLCard.Add(Singleton<MC_GameData>.getInstance.listL_Card[i]);
		}
		// This append does not check IDs, so a card already in storage with the same ID would
		// appear twice.
		Singleton<MC_LocalData>.getInstance.saveData<L_CARD>(listLCard);

		// カード図鑑情報
		List<L_BOOK> listLBook = Singleton<MC_LocalData>.getInstance.loadData<L_BOOK>(null, MC_LocalData.E_CONDITION.AND);
		// Only the drawn cards are checked. Every stored book entry whose CARD_ID matches one of
		// them gets OWN_TYPE 1, and the book list is then saved back.
		for (int i = 0; i < Singleton<MC_GameData>.getInstance.listL_Card.Count; i++)
		{
			for (int j = 0; j < listLBook.Count; j++)
			{
				if (Singleton<MC_GameData>.getInstance.listL_Card[i].CARD_ID == listLBook[j].CARD_ID)
				{
					listLBook[j].OWN_TYPE = 1;
				}
			}
		}
		Singleton<MC_LocalData>.getInstance.saveData<L_BOOK>(listLBook);

		// IDリスト
		Singleton<MC_GameData>.getInstance.setParams<ID_LIST>((Dictionary<string, object>)dicJson["ID_LIST"]);
		// These keys are cast directly, so a missing table throws before the error code and
		// callback are handled.
		Singleton<MC_LocalData>.getInstance.saveData<ID_LIST>(Singleton<MC_GameData>.getInstance.listIdList);

		// 天井ガチャ情報
		Singleton<MC_GameData>.getInstance.setParams<L_SPECIAL_GACHA>((Dictionary<string, object>)dicJson["L_SPECIAL_GACHA"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_SPECIAL_GACHA>(Singleton<MC_GameData>.getInstance.listL_SpecialGacha);

		// ドカンボーナス情報
		Singleton<MC_GameData>.getInstance.setParams<L_BONUS_REWARD>((Dictionary<string, object>)dicJson["L_BONUS_REWARD"]);
		Singleton<MC_LocalData>.getInstance.saveData<L_BONUS_REWARD>(Singleton<MC_GameData>.getInstance.listL_BonusReward);

		// エラーコード
		Singleton<MC_Config>.getInstance.ERR_CODE = (int)(long)dicJson["ERR_CODE"];

		// 天井ガチャ限定メッセージ
		Singleton<MC_Config>.getInstance.SPECIAL_GACHA_RESULT_MESSAGE = (string)dicJson["SPECIAL_GACHA_RESULT_MESSAGE"];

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

		eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
