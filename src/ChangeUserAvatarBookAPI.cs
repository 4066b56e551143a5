/*
 * Uploads the user's avatar book entries and keeps the returned book data in memory and on the
 * device. The constructor stores the list and sends it as U_AVATAR_BOOK with the user id, UUID and
 * transaction id. onCompleted applies L_USER_AVATAR_BOOK to MC_GameData and saves MC_GameData's
 * book list through MC_LocalData. It then invokes the callback according to the DONE check.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeUserAvatarBookAPI : MC_ApiBase
{

  private int nUserId;
  private string sUuid = string.Empty;
  private List<U_AVATAR_BOOK> listU_AvatarBook = new List<U_AVATAR_BOOK>();

  public ChangeUserAvatarBookAPI(List<U_AVATAR_BOOK> listU_AvatarBook, OnSuccess onSuccess)
  {
    nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
    sUuid = Singleton<MC_Config>.getInstance.sUuId;
    this.listU_AvatarBook = listU_AvatarBook;

    onConnected = onSuccess;
    sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);

    wwwUnit.addParam("USER_ID", nUserId);
    wwwUnit.addParam("UUID", sUuid);
    wwwUnit.addParam("TRANSACTIONID", sTransactionId);
    wwwUnit.addParam("U_AVATAR_BOOK", this.listU_AvatarBook);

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
      // On error the reply is not applied, nothing is saved locally and the callback is not
      // called.
      eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
    }

    // ユーザーアバター情報
    Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_BOOK>((Dictionary<string, object>)dicJson["L_USER_AVATAR_BOOK"]);

    // ユーザーアバター情報
    Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_BOOK>(Singleton<MC_GameData>.getInstance.listL_UserAvatarBook);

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
