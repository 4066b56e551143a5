/*
 * Uploads the user's avatar list and keeps the avatar data that the server returns, both in memory
 * and in local storage. The constructor keeps the list in a field and sends it as U_AVATAR with
 * the identity fields. onCompleted applies L_USER_AVATAR to MC_GameData, saves that list through
 * MC_LocalData, and then reports whether wwwUnit reached DONE.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeUserAvatarAPI : MC_ApiBase
{

  private int nUserId;
  private string sUuid = string.Empty;
  /// <summary>
  /// The constructor always overwrites this field, so the initial empty list is discarded, and a
  /// null argument leaves the field null.
  /// </summary>
  private List<U_AVATAR> listU_Avatar = new List<U_AVATAR>();

  public ChangeUserAvatarAPI(List<U_AVATAR> listU_Avatar, OnSuccess onSuccess)
  {
    nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
    sUuid = Singleton<MC_Config>.getInstance.sUuId;
    this.listU_Avatar = listU_Avatar;

    onConnected = onSuccess;
    sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);

    wwwUnit.addParam("USER_ID", nUserId);
    wwwUnit.addParam("UUID", sUuid);
    wwwUnit.addParam("TRANSACTIONID", sTransactionId);
    wwwUnit.addParam("U_AVATAR", this.listU_Avatar);

    wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/avatar/" + phpName;
  }

  /// <summary>
  /// 完了時処理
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

    // ユーザーアバター情報
    Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR>((Dictionary<string, object>)dicJson["L_USER_AVATAR"]);

    // ユーザーアバター情報
    Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR>(Singleton<MC_GameData>.getInstance.listL_UserAvatar);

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
