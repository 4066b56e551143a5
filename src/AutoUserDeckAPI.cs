/*
 * Asks the server to rebuild the given deck automatically for the current user, then applies the
 * returned deck contents and deck status to MC_GameData. The constructor fills wwwUnit with the
 * user id, UUID, transaction id and deck id. onCompleted runs after the reply, skips every update
 * on error, and otherwise reports through the callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoUserDeckAPI : MC_ApiBase
{
  private int nUserId;
  private int nDeckId;
  private string sUuid = string.Empty;

  /// <summary>
  /// 山札オート更新用通信用API
  /// </summary>
  /// <param name="nDeckId">デッキID</param>
  /// <param name="onSuccess">通信成功コールバック</param>
  public AutoUserDeckAPI(int nDeckId, OnSuccess onSuccess)
  {
    nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
    sUuid = Singleton<MC_Config>.getInstance.sUuId;
    this.nDeckId = nDeckId;

    onConnected = onSuccess;
    sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);

    wwwUnit.addParam("USER_ID", nUserId);
    wwwUnit.addParam("UUID", sUuid);
    wwwUnit.addParam("TRANSACTIONID", sTransactionId);
    wwwUnit.addParam("DECK_ID", this.nDeckId);

    wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/deck/" + phpName;
  }

  /// <summary>
  /// 山札オート更新完了時処理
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

    // ユーザーデッキ情報更新
    Singleton<MC_GameData>.getInstance.setParams<U_DECK>((Dictionary<string, object>)dicJson["U_DECK"]);

    // ユーザーデッキステータス更新
    Singleton<MC_GameData>.getInstance.setParams<U_DECK_STATUS>((Dictionary<string, object>)dicJson["U_DECK_STATUS"]);

    // 成功時の後処理があれば実行
    if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
    {
      onConnected(true);
    }
    else
    {
      onConnected(false);
    }

    // This is set after the callback returns, so code inside the callback still sees the earlier
    // state, and an exception thrown there leaves COMPLETE unset.
    eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    return;
  }
}
