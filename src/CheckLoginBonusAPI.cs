/*
 * Fetches the current user's login bonus state, sending only the identity fields. On a good reply,
 * onCompleted stores and locally saves the login bonus list and the item info list. It then copies
 * the login month, login count and background name into MC_GameMaster. Finally it reports through
 * the callback and sets eApiState to COMPLETE.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckLoginBonusAPI : MC_ApiBase
{
  private int nUserId;
  private string sUuid = string.Empty;

  /// <summary>
  /// チェックイン確認用API
  /// </summary>
  /// <param name="onSuccess">通信成功コールバック</param>
  public CheckLoginBonusAPI(OnSuccess onSuccess)
  {
    nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
    sUuid = Singleton<MC_Config>.getInstance.sUuId;

    onConnected = onSuccess;
    sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);

    wwwUnit.addParam("USER_ID", nUserId);
    wwwUnit.addParam("UUID", sUuid);
    wwwUnit.addParam("TRANSACTIONID", sTransactionId);

    wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/login" + phpName;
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

    // ログインボーナス情報保存
    Singleton<MC_GameData>.getInstance.setParams<L_LOGIN_BONUS>((Dictionary<string, object>)dicJson["L_LOGIN_BONUS"]);
    // This is saved right after setParams, so the local copy reflects this reply; the same pair of
    // steps follows for item info.
    Singleton<MC_LocalData>.getInstance.saveData<L_LOGIN_BONUS>(Singleton<MC_GameData>.getInstance.listL_LoginBonus);

    // アイテム情報
    Singleton<MC_GameData>.getInstance.setParams<L_ITEM_INFO>((Dictionary<string, object>)dicJson["L_ITEM_INFO"]);
    Singleton<MC_LocalData>.getInstance.saveData<L_ITEM_INFO>(Singleton<MC_GameData>.getInstance.listL_ItemInfo);

    // ログイン月
    Singleton<MC_GameMaster>.getInstance.nLoginBonusLoginMonth = int.Parse(dicJson["LOGIN_MONTH"].ToString());

    // ログイン回数
    Singleton<MC_GameMaster>.getInstance.nLoginBonusLoginCount = int.Parse(dicJson["LOGIN_COUNT"].ToString());

    // 背景
    Singleton<MC_GameMaster>.getInstance.sLoginBonusBackground = (string)dicJson["BACKGROUND"];
    
    // 成功時の後処理があれば実行
    if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
    {
      onConnected(true);
    }
    else
    {
      onConnected(false);
    }

    // COMPLETE is set only after every field above has been parsed and the callback has returned;
    // a failed cast or parse earlier throws before this line is reached.
    eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    return;
  }
}
