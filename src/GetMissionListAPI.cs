/*
 * Downloads the mission and reward lists and merges the missions with the locally cached ones
 * before saving. The server's L_MISSION rows come first. Cached rows with IDs the server did not
 * send are added back only in narrow cases. The merged set is then filtered by received flag,
 * clear date, receive deadline and try window, and the survivors replace both the in-memory list
 * and the local cache. The server's NOW_DATE is stored in MC_GameMaster before the merge, because
 * the merge reads it back from there. Rewards are stored and saved without filtering, and the
 * callback fires last.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetMissionListAPI : MC_ApiBase {

    private int nUserId;
    private String sUuid = string.Empty;

    public GetMissionListAPI (OnSuccess onSuccess)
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

        // 完全なURLを作成
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/mission" + phpName;
    }

    //成功時の処理
    public override void onCompleted(WWW www)
    {
        //フィールドにエラーがないか判定
        if (isError (www)) {
            eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
        }

        //　日付を保存
        Singleton<MC_GameMaster>.getInstance.sMissionNowDate = dicJson ["NOW_DATE"].ToString ();

        ///////////////////////////
        // ミッションデータの更新
        ///////////////////////////
        Singleton<MC_GameData>.getInstance.setParams<L_MISSION> ((Dictionary<string, object>)dicJson ["L_MISSION"]);

        List<L_MISSION> listTemp = new List<L_MISSION>();

        // Keyed by MISSION_ID. Server rows are added first, so when a cached row shares an ID the
        // server row wins and the cached row is ignored.
        Dictionary<int,L_MISSION> dicTemp = new Dictionary<int,L_MISSION>();
        // 新しいデータを先に入れる
        foreach(var m in Singleton<MC_GameData>.getInstance.listL_Mission)
        {
            // If the server sends the same MISSION_ID twice, only the first row is kept.
            if (!dicTemp.ContainsKey(m.MISSION_ID))
            {
                dicTemp.Add(m.MISSION_ID,m);
            }
        }

        // 存在するデータ全取得
        var localMission = Singleton<MC_LocalData>.getInstance.loadData<L_MISSION> (null);

        // 存在していたデータならば
        if(localMission != null && localMission.Count > 0)
        {
            foreach(var m in localMission)
            {
                // 存在しないID群なら
                if(!dicTemp.ContainsKey(m.MISSION_ID))
                {
                    // A cached row missing from the server data survives in two cases only. The
                    // first is a type 2 entry cleared on the server's current day. The second is
                    // any other entry already received (IS_RECEIVED == 1).
                    if(m.IS_EVENT == 2)
                    {
                        // The part before the first space is compared as text. Two stamps with the
                        // same date part and different times therefore count as the same day, and
                        // both need the same date format to match.
                        string[] sNowDate = Singleton<MC_GameMaster>.getInstance.sMissionNowDate.Split(' ');
                        // A cached type 2 entry with no clear date is not kept.
                        if(string.IsNullOrEmpty(m.CLEARED_DATE))
                        {
                            continue;
                        }
                        string[] sClearDate = m.CLEARED_DATE.Split(' ');

                        if(sNowDate[0] != sClearDate[0])
                        {
                            continue;
                        }

                        dicTemp.Add(m.MISSION_ID,m);
                    }
                    else
                    {
                        if(m.IS_RECEIVED == 1)
                        {
                            dicTemp.Add(m.MISSION_ID,m);
                        }
                    }
                }
            }
        }

        // Every merged mission is either kept by jumping to SET_TOP or dropped by continue.
        // Received missions are always kept. A cleared mission is kept when it has no receive
        // deadline, or when that deadline has not passed. Everything else is judged by its try
        // window.
        foreach(var m in dicTemp)
        {
            // 受け取り済みのものはそのまま残す
            if (m.Value.IS_RECEIVED == 1)
            {
                goto SET_TOP;
            }

            ///////////////////////////////
            // 無期限か期限内のものは表示
            ///////////////////////////////
            if (string.IsNullOrEmpty(m.Value.RECEIVE_END_DATE) && !string.IsNullOrEmpty(m.Value.CLEARED_DATE))
            {
                goto SET_TOP;
            }
            if (!string.IsNullOrEmpty(m.Value.RECEIVE_END_DATE) && !string.IsNullOrEmpty(m.Value.CLEARED_DATE))
            {
                // DateTime.CompareTo returns -1 only when the deadline is earlier than now, so a
                // deadline equal to the current moment still counts as open. DateTime.Now is the
                // device's local clock, not the server's NOW_DATE.
                if (DateTime.Parse(m.Value.RECEIVE_END_DATE).CompareTo(DateTime.Now) != -1)
                {
                    goto SET_TOP;
                }
            }

            ///////////////////////////////
            // 期間内のものは表示
            ///////////////////////////////
            if (string.IsNullOrEmpty(m.Value.TRY_END_DATE))
            {
                // With no try end date, a mission is kept unless its start date lies in the
                // future. A cleared mission whose receive deadline has passed also lands here.
                if (!string.IsNullOrEmpty(m.Value.TRY_START_DATE))
                {
                    if (DateTime.Parse(m.Value.TRY_START_DATE).CompareTo(DateTime.Now) == 1)
                    {
                        // 時間内ではない
                        // 次の表示へ
                        continue;
                    }
                }
            }
            else
            {
                // With a try end date, only an uncleared mission can be kept, and only while the
                // end date has not passed and any start date has been reached. For example, a
                // cleared mission whose receive deadline has passed reaches the continue below and
                // is dropped.
                if(!string.IsNullOrEmpty(m.Value.TRY_END_DATE) && string.IsNullOrEmpty(m.Value.CLEARED_DATE))
                {
                    if (DateTime.Parse(m.Value.TRY_END_DATE).CompareTo(DateTime.Now) != -1)
                    {
                        // 開始時間ありで開始時間前か
                        if (!string.IsNullOrEmpty(m.Value.TRY_START_DATE))
                        {
                            if (DateTime.Parse(m.Value.TRY_START_DATE).CompareTo(DateTime.Now) == 1)
                            {
                                continue;
                            }
                        }
                        goto SET_TOP;
                    }
                }
                continue;
            }
            
            // Reached both by the goto jumps and by falling out of the no-end-date branch.
            SET_TOP :
            listTemp.Add(m.Value);
        }

        // The filtered list replaces the list setParams filled, and that filtered list is what
        // gets saved. Missions dropped here are therefore removed from the local cache as well.
        Singleton<MC_GameData>.getInstance.listL_Mission = listTemp;

        // ミッションをローカルに押し込み
        Singleton<MC_LocalData>.getInstance.saveData <L_MISSION> (Singleton<MC_GameData>.getInstance.listL_Mission);
        
        // 絞り込んだリストはもう使わない
        listTemp = null;
        dicTemp = null;
        localMission = null;
        ///////////////////////////
        // 報酬リストの更新
        ///////////////////////////
        Singleton<MC_GameData>.getInstance.setParams<L_REWARD> ((Dictionary<string, object>)dicJson ["L_REWARD"]);
        // Rewards are saved exactly as setParams stored them, with no merge against the cache.
        Singleton<MC_LocalData>.getInstance.saveData <L_REWARD> (Singleton<MC_GameData>.getInstance.listL_Reward);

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
