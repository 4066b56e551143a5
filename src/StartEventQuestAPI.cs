/*
 * Starts an event quest and records whether play is under way. The event, quest, sub-quest, first
 * user, raid boss and playing values are posted straight from the constructor's arguments without
 * being kept in fields. onCompleted refreshes user status from the reply, stores its IS_PLAYING in
 * the game master, then calls the callback and marks the API complete.
 */
using UnityEngine;

/// <summary>
/// AP-006-001:イベントクエスト開始API([POST] /quest/start_event_quest).
/// </summary>
public class StartEventQuestAPI : MC_ApiBase
{
    private int nUserId;
    private string sUuid = string.Empty;

    public StartEventQuestAPI(int nEventId, int nEventQuestId, int nEventQuestSubId,
                              int nFirstUserId, int nUserRaidBossId, int nIsPlaying, OnSuccess onSuccess)
    {
        this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
        this.onConnected = onSuccess;

        // Post文字列の構築.
        this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);
        wwwUnit.addParam("EVENT_ID", nEventId);
        wwwUnit.addParam("EVENT_QUEST_ID", nEventQuestId);
        wwwUnit.addParam("EVENT_QUEST_SUB_ID", nEventQuestSubId);
        wwwUnit.addParam("FIRST_USER_ID", nFirstUserId);
        wwwUnit.addParam("USER_RAID_BOSS_ID", nUserRaidBossId);
        wwwUnit.addParam("IS_PLAYING", nIsPlaying);
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/quest" + phpName;
    }

    /// <summary>
    /// IS_PLAYING is read from its text with int.Parse, so a number or a numeric string both work,
    /// while a non-numeric value throws FormatException before the callback runs.
    /// </summary>
    public override void onCompleted(WWW www)
    {
        // 成否判定.
        if (isError(www, true) == true)
        {
            eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
        }

        // ステータスセット.
        MC_User.SetU_Status(dicJson);

        // クエスト開始でパスに到達したIS_PLAYINGをゲームマスタに格納.
        Singleton<MC_GameMaster>.getInstance.nEventQuestIsPlaying = int.Parse(dicJson["IS_PLAYING"].ToString());
        
        // 成功したら.
        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
            // APIによるイベントを発火してデータ更新完了を知らせる.
            onConnected(true);
        else
            onConnected(false);

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
