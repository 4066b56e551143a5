/*
 * Registers the user's tutorial records with the server. The constructor sends the list as
 * U_TUTORIAL with the usual identity fields. onCompleted applies nothing from the reply and only
 * turns the outcome into a callback and an eApiState value.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeUserTutorialAPI : MC_ApiBase
{
  private int nUserId;
  private string sUuid = string.Empty;

  /// <summary>
  /// User_Tutorial登録用通信用API
  /// </summary>
  /// <param name="listU_Tutorial">ユーザーチュートリアルリスト</param>
  /// <param name="onSuccess">通信成功コールバック</param>
  public ChangeUserTutorialAPI(List<U_TUTORIAL> listU_Tutorial, OnSuccess onSuccess)
  {
    nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
    sUuid = Singleton<MC_Config>.getInstance.sUuId;

    onConnected = onSuccess;
    sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);

    wwwUnit.addParam("USER_ID", nUserId);
    wwwUnit.addParam("UUID", sUuid);
    wwwUnit.addParam("TRANSACTIONID", sTransactionId);
    wwwUnit.addParam("U_TUTORIAL", listU_Tutorial);

    wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/tutorial" + phpName;
  }

  /// <summary>
  /// 通信完了時処理
  /// </summary>
  /// <param name="www">通信プロセス</param>
  public override void onCompleted(WWW www)
  {
    // 通信にエラーがあった場合にはリトライ
    if (isError(www, true))
    {
      // On this path onConnected is not called, so only eApiState shows the failure.
      eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
    }

    // 成功時の後処理があれば実行
    if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
    {
      // The reply body is not read; the flag given to the callback depends only on whether wwwUnit
      // reached DONE.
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
