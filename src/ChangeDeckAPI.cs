/*
 * Switches the user's battle deck to the given main deck id and stores the id that the server
 * confirms in MC_Config. The constructor sends the user id, UUID, transaction id and MAIN_DECK_ID
 * to the deck path. Unless isError reports a failure, onCompleted reads MAIN_DECK_ID back from
 * dicJson and then calls the stored callback.
 */
using UnityEngine;

public class ChangeDeckAPI : MC_ApiBase
{
  private int nUserId;
  private int nMainDeckId;
  private string sUuid = string.Empty;

  /// <summary>
  /// バトルデッキ変更用通信用API
  /// </summary>
  /// <param name="nMainDeckId">メインデッキID</param>
  /// <param name="onSuccess">通信成功コールバック</param>
  public ChangeDeckAPI(int nMainDeckId, OnSuccess onSuccess)
  {
    nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
    sUuid = Singleton<MC_Config>.getInstance.sUuId;
    this.nMainDeckId = nMainDeckId;

    onConnected = onSuccess;
    sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);

    wwwUnit.addParam("USER_ID", nUserId);
    wwwUnit.addParam("UUID", sUuid);
    wwwUnit.addParam("TRANSACTIONID", sTransactionId);
    wwwUnit.addParam("MAIN_DECK_ID", this.nMainDeckId);

    wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/deck/" + phpName;
  }

  /// <summary>
  /// バトルデッキ変更完了時処理
  /// </summary>
  /// <param name="www">通信プロセス</param>
  public override void onCompleted(WWW www)
  {
    // 通信にエラーがあった場合にはリトライ
    if (isError(www, true))
    {
      eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
    }

    // The stored id comes from the reply, not from the requested nMainDeckId, and the double cast
    // needs the number to be boxed as a long.
    Singleton<MC_Config>.getInstance.MAIN_DECK_ID = (int)(long)dicJson["MAIN_DECK_ID"];

    // 成功時の後処理があれば実行
    if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
    {
      onConnected(true);
    }
    else
    {
      onConnected(false);
    }

    eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    return;
  }
}
