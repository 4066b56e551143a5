/*
 * Sends a single deck change described as a before slot and an after slot. The constructor stores
 * the deck ID, slot order and user card ID for each side and posts all six next to the user ID,
 * UUID and transaction ID. onCompleted applies the returned U_DECK and U_DECK_STATUS to game data
 * without saving either on the device, then calls the callback and marks the API complete.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AP-010-002:USER_DECK_STATUS更新API( [POST] /deck/set_user_deck ).
/// </summary>
public class SetUserDeckAPI : MC_ApiBase
{
    private int nUserId;
    private int nMainDeckId;
    private int nBeforeDeckId;
    private int nBeforeDeckOrder;
    private int nBeforeCardId;
    private int nAfterDeckId;
    private int nAfterDeckOrder;
    private int nAfterCardId;
    private string sUuid = string.Empty;

    // APIをリクエストし結果を受けとる.
    public SetUserDeckAPI(int nBeforeDeckId, int nBeforeDeckOrder, int nBeforeCardId,
                          int nAfterDeckId, int nAfterDeckOrder, int nAfterCardId, OnSuccess onSuccess)
    {
        this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
        this.nBeforeDeckId = nBeforeDeckId;
        this.nBeforeDeckOrder = nBeforeDeckOrder;
        this.nBeforeCardId = nBeforeCardId;
        this.nAfterDeckId = nAfterDeckId;
        this.nAfterDeckOrder = nAfterDeckOrder;
        this.nAfterCardId = nAfterCardId;
        this.onConnected = onSuccess;

        // Post文字列の構築.
        this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);
        // The before values go out as BEFORE_DECK_ID, BEFORE_DECK_ORDER and BEFORE_U_CARD_ID, and
        // the after values go out under the matching AFTER_ names. For example, the constructor
        // arguments (1, 3, 50, 2, 1, 70) send deck 1, order 3, card 50 as before and deck 2, order
        // 1, card 70 as after.
        wwwUnit.addParam("BEFORE_DECK_ID", this.nBeforeDeckId);
        wwwUnit.addParam("BEFORE_DECK_ORDER", this.nBeforeDeckOrder);
        wwwUnit.addParam("BEFORE_U_CARD_ID", this.nBeforeCardId);
        wwwUnit.addParam("AFTER_DECK_ID", this.nAfterDeckId);
        wwwUnit.addParam("AFTER_DECK_ORDER", this.nAfterDeckOrder);
        wwwUnit.addParam("AFTER_U_CARD_ID", this.nAfterCardId);
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/deck/" + phpName;
    }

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

        // 成功したら.
        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
            // APIによるイベントを発火してデータ更新完了を知らせる.
            onConnected(true);
        else
            onConnected(false);

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
