/*
 * Sets or clears the favorite flag on one card. The constructor posts the user ID, UUID,
 * transaction ID, the card's ID and the favorite value. After the error check, onCompleted copies
 * the reply's FAVORITE value into the game master instead of updating a game data table, then
 * calls the callback.
 */
using UnityEngine;

/// <summary>
/// AP-10:カードお気に入り登録API( [POST] /card/set_user_card_favorite).
/// </summary>
public class SetUserCardFavoriteAPI : MC_ApiBase
{
    private int nUserId;
    private int nId;
    private int nFavorite;
    private string sUuid = string.Empty;

    // APIをリクエストし結果を受けとる.
    public SetUserCardFavoriteAPI(int nId, int nFavorite, OnSuccess onSuccess)
    {
        this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
        this.nId = nId;
        this.nFavorite = nFavorite;
        this.onConnected = onSuccess;

        // Post文字列の構築.
        this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);
        wwwUnit.addParam("ID", this.nId);
        wwwUnit.addParam("FAVORITE", this.nFavorite);
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/card/" + phpName;
    }

    /// <summary>
    /// FAVORITE is unboxed as long and then narrowed, so the reply must hold a boxed long; in an
    /// unchecked context a value above int.MaxValue wraps when narrowed.
    /// </summary>
    public override void onCompleted(WWW www)
    {
        // 成否判定.
        if (isError(www, true) == true)
        {
            eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
        }

        // APIパスに到達した時点のFAVORITEをゲームマスタにセットする.
        Singleton<MC_GameMaster>.getInstance.nFavorite = (int)(long)dicJson["FAVORITE"];
        
        // 成功したら.
        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
            // APIによるイベントを発火してデータ更新完了を知らせる.
            onConnected(true);
        else
            onConnected(false);

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
