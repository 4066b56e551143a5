/*
 * Replaces the cards of one deck in a single request. The deck ID and the card ID list are posted
 * with the user ID, UUID and transaction ID. onCompleted applies the returned U_DECK and
 * U_DECK_STATUS to game data without saving them locally, writes the reply's STATUS into the
 * config, and then calls the callback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AP-010-004:U_DECK複数更新API([POST] /deck/set_user_deck_multi).
/// </summary>
public class SetUserDeckMultiAPI : MC_ApiBase
{
    private int nUserId;
    private int nDeckId;
    private string sUuid = string.Empty;
    private List<int> nCardIdList = new List<int>();

    // APIをリクエストし結果を受けとる.
    public SetUserDeckMultiAPI(int nDeckId, List<int> nCardIdList, OnSuccess onSuccess)
    {
        this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
        this.nDeckId = nDeckId;
        this.nCardIdList = nCardIdList;
        this.onConnected = onSuccess;

        // Post文字列の構築.
        this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);
        wwwUnit.addParam("DECK_ID", this.nDeckId);
        wwwUnit.addParam("CARD_ID_LIST", this.nCardIdList);
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/deck/" + phpName;
    }

    /// <summary>
    /// STATUS is written to MC_Config rather than to the game master that SellCardAPI uses. It is
    /// unboxed as long, so a reply value of another numeric type throws InvalidCastException.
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
        Singleton<MC_GameData>.getInstance.setParams<U_DECK>((Dictionary<string, object>)dicJson["U_DECK"]);
        // ゲームデータ更新.
        Singleton<MC_GameData>.getInstance.setParams<U_DECK_STATUS>((Dictionary<string, object>)dicJson["U_DECK_STATUS"]);

        // APIパスに到達した時点のSTATUSをコンフィグにセットする.
        Singleton<MC_Config>.getInstance.STATUS = (int)(long)dicJson["STATUS"];

        // 成功したら.
        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
            // APIによるイベントを発火してデータ更新完了を知らせる.
            onConnected(true);
        else
            onConnected(false);

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
