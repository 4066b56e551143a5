/*
 * Sells a list of cards and applies the server's reply. The card IDs go out as one CARD_ID_LIST
 * parameter beside the user ID, UUID and transaction ID. onCompleted stores and saves the returned
 * ID_LIST, refreshes user status from the whole reply, keeps the reply's STATUS in the game master
 * and then calls the callback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AP-014:カード売却API([POST] /card/sell_card).
/// </summary>
public class SellCardAPI : MC_ApiBase
{
    private int nUserId;
    private string sUuid = string.Empty;
    
    /// <summary>
    /// APIをリクエストし結果を受け取る.
    /// </summary>
    /// <param name="listCardId">IDのリスト</param>
    /// <param name="onSuccess">成功時のイベント</param>
    public SellCardAPI(List<int> listCardId, OnSuccess onSuccess)
    {
        this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
        this.onConnected = onSuccess;

        // Post文字列の構築.
        this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);
        wwwUnit.addParam("CARD_ID_LIST", listCardId);
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/card" + phpName;
    }
    
    /// <summary>
    /// STATUS is read through ToString and int.Parse, so it works whether the reply holds it as a
    /// number or as a numeric string, but it throws FormatException if the text is not a whole
    /// number.
    /// </summary>
    public override void onCompleted(WWW www)
    {
        // 成否判定.
        if (isError(www, true) == true)
        {
            eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
        }

        // ゲームデータ更新.
        Singleton<MC_GameData>.getInstance.setParams<ID_LIST>((Dictionary<string, object>)dicJson["ID_LIST"]);
        // 端末保存.
        Singleton<MC_LocalData>.getInstance.saveData<ID_LIST>(Singleton<MC_GameData>.getInstance.listIdList);

        // ステータスセット.
        MC_User.SetU_Status(dicJson);
        // カード売却でパスに到達したSTATUSを格納.
        Singleton<MC_GameMaster>.getInstance.nCardStatus = int.Parse(dicJson["STATUS"].ToString());

        // 成功したら.
        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
            // APIによるイベントを発火してデータ更新完了を知らせる.
            onConnected(true);
        else
            onConnected(false);

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
