/*
 * Requests the deck setup for entering a quest and caches what comes back. The constructor sends
 * the user ID, UUID and transaction ID together with the friend, area, stage, quest, event flag
 * and raid-boss IDs given by the caller. onCompleted stores and saves L_DECK_STATUS and
 * L_DECK_SPECIAL_CARD. It records the friend's special card and the quest-limit flag in
 * MC_GameMaster, then handles the optional quest-limit check data. All of this happens before the
 * callback runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetUserDeckStatusAPI : MC_ApiBase {

    private int nUserId;
    private string sUuid = string.Empty;

	public GetUserDeckStatusAPI (int nFriendId, int nAreaId, int nStageId, int nQuestId, int nEventFlag,
		int nFirstUserId, int nUserRaidBossId,
		OnSuccess onSuccess)
    {
        // IDの代入
        nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        sUuid = Singleton<MC_Config>.getInstance.sUuId;

        onConnected = onSuccess;

        /////////////////////////
        // sTransactionIdの生成
        /////////////////////////
        sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID (nUserId, sUuid);

        /////////////////////////
        // Urlの作成
        /////////////////////////
        wwwUnit.addParam ("USER_ID", nUserId);
        wwwUnit.addParam ("UUID", sUuid);
        wwwUnit.addParam ("TRANSACTIONID", sTransactionId);
        // The caller's IDs and flags are sent exactly as given, with no range check here.
        wwwUnit.addParam ("FRIEND_ID", nFriendId);
        wwwUnit.addParam ("AREA_ID", nAreaId);
        wwwUnit.addParam ("STAGE_ID", nStageId);
        wwwUnit.addParam ("QUEST_ID", nQuestId);
        wwwUnit.addParam ("EVENT_FLAG", nEventFlag);                // ローカルではなくメモリに保持してあるクエストイベントフラグ
        wwwUnit.addParam ("FIRST_USER_ID", nFirstUserId);           // 強力ボスに救助で入る場合はFIRST_USER_IDの値を送信
        wwwUnit.addParam ("USER_RAID_BOSS_ID", nUserRaidBossId);    // 強力ボスに自協力で入る場合はUSER_RAID_BOSS_IDの値を送信

        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/deck" + phpName;
    }

    //成功時の処理
    public override void onCompleted(WWW www) {

        //フィールドにエラーがないか判定
        if (isError(www)) {
            eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
        }

        //デッキのデータの格納
        Singleton<MC_GameData>.getInstance.setParams<L_DECK_STATUS> ((Dictionary<string, object>)dicJson ["L_DECK_STATUS"]);

        //サーバーからデータを受け取り保存する
        Singleton<MC_LocalData>.getInstance.saveData<L_DECK_STATUS> (Singleton<MC_GameData>.getInstance.listL_DeckStatus);

        //デッキのデータの格納
        Singleton<MC_GameData>.getInstance.setParams<L_DECK_SPECIAL_CARD> ((Dictionary<string, object>)dicJson ["L_DECK_SPECIAL_CARD"]);

        //サーバーからデータを受け取り保存する
        Singleton<MC_LocalData>.getInstance.saveData<L_DECK_SPECIAL_CARD> (Singleton<MC_GameData>.getInstance.listL_DeckSpecialCard);

        // フレンド特技カードを取得しておく
        Singleton<MC_GameMaster>.getInstance.nUserDeckStatusFriendSpecialCard = int.Parse(dicJson["FRIEND_SPECIAL_CARD"].ToString());


        // クエスト制限フラグを取得しておく
        if(dicJson.ContainsKey("QUEST_LIMIT_FLAG"))
        {
            // ToString followed by int.Parse accepts the flag either as a JSON number or as
            // numeric text.
            Singleton<MC_GameMaster>.getInstance.nQuestLimitFlag = int.Parse(dicJson["QUEST_LIMIT_FLAG"].ToString());
        }
        else
        {
            // A missing key resets the flag to 0 rather than keeping the value from an earlier
            // call.
            Singleton<MC_GameMaster>.getInstance.nQuestLimitFlag = 0;
        }

        // クエスト制限のチェックデータを取得しておく
        if (dicJson.ContainsKey("QUEST_LIMIT_CHECK_DATA"))
        {
            Singleton<MC_GameData>.getInstance.setParams<QUEST_LIMIT_CHECK_DATA>((Dictionary<string, object>)dicJson["QUEST_LIMIT_CHECK_DATA"]);

            //サーバーからデータを受け取り保存する
            Singleton<MC_LocalData>.getInstance.saveData<QUEST_LIMIT_CHECK_DATA>(Singleton<MC_GameData>.getInstance.listQuest_Limit_Check_Data);

            // This shares the same List instance that MC_GameData holds, so changes through either
            // reference are seen by both.
            Singleton<MC_GameMaster>.getInstance.nQuestLimitCheckData = Singleton<MC_GameData>.getInstance.listQuest_Limit_Check_Data;

            // NULLが来たら再生成
            if(dicJson["QUEST_LIMIT_CHECK_DATA"] == null)
            {
                // An explicit JSON null is swapped for a new empty list, which makes a null value
                // and a missing key end in the same state.
                Singleton<MC_GameMaster>.getInstance.nQuestLimitCheckData = new List<QUEST_LIMIT_CHECK_DATA>();
            }
        }
        else
        {
            Singleton<MC_GameMaster>.getInstance.nQuestLimitCheckData = new List<QUEST_LIMIT_CHECK_DATA>();
        }

        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE) 
        {
            onConnected (true);
        } 
        else 
        {
            onConnected (false);
        }

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
