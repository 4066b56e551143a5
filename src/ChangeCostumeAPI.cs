/*
 * Sends both the avatar list and the avatar item list to change the avatar's costume, then applies
 * the returned avatar, item and deck status data. The constructor adds the two lists as U_AVATAR
 * and U_AVATAR_ITEM alongside the user id, UUID and transaction id. onCompleted stores three reply
 * sections in MC_GameData, saves the deck status locally and records an over-cost flag in
 * MC_GameMaster. It then reports through the callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeCostumeAPI : MC_ApiBase
{
  private int nUserId;
  private string sUuid = string.Empty;

  /// <summary>
  /// アバター着せ替え用API
  /// </summary>
  /// <param name="listU_Avatar">ユーザーアバターリスト</param>
  /// <param name="listU_AvatarItem">ユーザーアバターアイテムリスト</param>
  /// <param name="onSuccess">通信成功コールバック</param>
  public ChangeCostumeAPI(List<U_AVATAR> listU_Avatar, List<U_AVATAR_ITEM> listU_AvatarItem, OnSuccess onSuccess)
  {
    nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
    sUuid = Singleton<MC_Config>.getInstance.sUuId;

    onConnected = onSuccess;
    // The transaction id is derived from the same user id and UUID that are sent, so it must be
    // created after both are read.
    sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);

    wwwUnit.addParam("USER_ID", nUserId);
    wwwUnit.addParam("UUID", sUuid);
    wwwUnit.addParam("TRANSACTIONID", sTransactionId);
    wwwUnit.addParam("U_AVATAR", listU_Avatar);
    wwwUnit.addParam("U_AVATAR_ITEM", listU_AvatarItem);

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

    // アバターアイテム情報保存
    Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_ITEM>((Dictionary<string, object>)dicJson["L_USER_AVATAR_ITEM"]);

    // ユーザーステータス
    Singleton<MC_GameData>.getInstance.setParams<U_DECK_STATUS>((Dictionary<string, object>)dicJson["U_DECK_STATUS"]);
    // This runs after setParams, so the locally saved deck status is the one just taken from the
    // reply.
    Singleton<MC_LocalData>.getInstance.saveData<U_DECK_STATUS>(Singleton<MC_GameData>.getInstance.listU_DeckStatus);

    // 総コスト値更新フラグ
    Singleton<MC_GameMaster>.getInstance.nIsOverCost = int.Parse(dicJson["IS_OVER_COST"].ToString());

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
