/*
 * Uploads avatar item changes and refreshes both the avatar item data and the avatar book data
 * from the reply. The constructor stores the list and sends it as U_AVATAR_ITEM with the identity
 * fields. onCompleted applies L_USER_AVATAR_ITEM and L_USER_AVATAR_BOOK to MC_GameData and, after
 * each one, assigns MC_GameData's list to the matching MC_GameMaster field, so both singletons are
 * in step when the callback runs. Nothing is saved through MC_LocalData here.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeUserAvatarItemAPI : MC_ApiBase
{

  private int nUserId;
  private string sUuid = string.Empty;
  private List<U_AVATAR_ITEM> listU_AvatarItem = new List<U_AVATAR_ITEM>();


  public ChangeUserAvatarItemAPI(List<U_AVATAR_ITEM> listU_AvatarItem, OnSuccess onSuccess)
  {
    nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
    sUuid = Singleton<MC_Config>.getInstance.sUuId;
    this.listU_AvatarItem = listU_AvatarItem;

    onConnected = onSuccess;
    sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);

    wwwUnit.addParam("USER_ID", nUserId);
    wwwUnit.addParam("UUID", sUuid);
    wwwUnit.addParam("TRANSACTIONID", sTransactionId);
    wwwUnit.addParam("U_AVATAR_ITEM", this.listU_AvatarItem);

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

    // アバターアイテム情報保存
    Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_ITEM>((Dictionary<string, object>)dicJson["L_USER_AVATAR_ITEM"]);
    //リスト詰め替え
    Singleton<MC_GameMaster>.getInstance.listL_UserAvatarItem = Singleton<MC_GameData>.getInstance.listL_UserAvatarItem;

    // アバターブック情報保存
    Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_BOOK>((Dictionary<string, object>)dicJson["L_USER_AVATAR_BOOK"]);
    //リスト詰め替え
    Singleton<MC_GameMaster>.getInstance.listL_UserAvatarBook = Singleton<MC_GameData>.getInstance.listL_UserAvatarBook;
    
    // 成功時の後処理があれば実行
    if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
    {
      // By this point MC_GameMaster already holds the updated item and book lists, so the callback
      // can read either singleton.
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
