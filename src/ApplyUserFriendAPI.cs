/*
 * Posts a friend id and a friend-request state for the current user, then stores the friend record
 * and status that the server returns. The constructor assembles the five request fields and a URL
 * under the friend path. onCompleted reads dicJson, updates MC_GameData and MC_Config, and calls
 * the stored callback with true only when wwwUnit reached DONE.
 */
using System.Collections.Generic;
using UnityEngine;

public class ApplyUserFriendAPI : MC_ApiBase
{
  private int nUserId;
  private int nFriendId;
  private int nStateId;
  private string sUuid = string.Empty;

  /// <summary>
  /// 友達申請状態通信用API
  /// </summary>
  /// <param name="nFriendId">友達ID</param>
  /// <param name="nStateId">友達申請状態</param>
  /// <param name="onSuccess">通信成功コールバック</param>
  public ApplyUserFriendAPI(int nFriendId, int nStateId, OnSuccess onSuccess)
  {
    nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
    sUuid = Singleton<MC_Config>.getInstance.sUuId;
    this.nFriendId = nFriendId;
    this.nStateId = nStateId;

    onConnected = onSuccess;
    sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);

    wwwUnit.addParam("USER_ID", nUserId);
    wwwUnit.addParam("UUID", sUuid);
    wwwUnit.addParam("TRANSACTIONID", sTransactionId);
    wwwUnit.addParam("FRIEND_ID", this.nFriendId);
    wwwUnit.addParam("STATE_ID", this.nStateId);

    wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/friend/" + phpName;
  }

  /// <summary>
  /// 友達申請状態完了時処理
  /// </summary>
  /// <param name="www">通信プロセス</param>
  public override void onCompleted(WWW www)
  {
    // 通信にエラーがあった場合にはリトライ
    if (isError(www, true))
    {
      // On this path the callback is not called; only eApiState records the error.
      eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
    }

    Singleton<MC_GameData>.getInstance.setParam<L_FRIEND>((Dictionary<string, object>)dicJson["L_FRIEND"]);
    // Unboxing succeeds only when the parsed number is boxed as a long; a boxed 3L becomes the int
    // 3.
    Singleton<MC_Config>.getInstance.STATUS = (int)(long)dicJson["STATUS"];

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
