/*
 * Sends the user's avatar list to change the avatar character, then refreshes avatar data, deck
 * status and user status from the reply. The constructor sends the list as U_AVATAR with the usual
 * identity fields and builds the URL. onCompleted applies L_USER_AVATAR and U_DECK_STATUS to
 * MC_GameData and passes the whole dicJson to MC_User.SetU_Status before calling back.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeCharacterAPI : MC_ApiBase
{
  private int nUserId;
  private string sUuid = string.Empty;

  /// <summary>
  /// アバターキャラクター変更用API
  /// </summary>
  /// <param name="listU_Avatar">ユーザーアバターリスト</param>
  /// <param name="onSuccess">通信成功コールバック</param>
  public ChangeCharacterAPI(List<U_AVATAR> listU_Avatar, OnSuccess onSuccess)
  {
    nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
    sUuid = Singleton<MC_Config>.getInstance.sUuId;

    onConnected = onSuccess;
    sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);

    wwwUnit.addParam("USER_ID", nUserId);
    wwwUnit.addParam("UUID", sUuid);
    wwwUnit.addParam("TRANSACTIONID", sTransactionId);
    wwwUnit.addParam("U_AVATAR", listU_Avatar);

    wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/avatar" + phpName;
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
      eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
    }

    // ユーザーアバター情報保存
    Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR>((Dictionary<string, object>)dicJson["L_USER_AVATAR"]);

    // ユーザーステータス保存
    Singleton<MC_GameData>.getInstance.setParams<U_DECK_STATUS>((Dictionary<string, object>)dicJson["U_DECK_STATUS"]);
    // This receives the entire reply dictionary, not a single entry.
    MC_User.SetU_Status(dicJson);

    // 成功時の後処理があれば実行
    if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
    {
      onConnected(true);
    }
    else
    {
      // False is passed when the reply was processed but wwwUnit did not reach DONE; the game data
      // has already been updated by then.
      onConnected(false);
    }

    eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    return;
  }
}
