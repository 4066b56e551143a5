/*
 * Uploads avatar material stacking changes and keeps the returned material data in memory and in
 * local storage. The constructor stores the list and sends it as U_AVATAR_MATERIAL with the user
 * id, UUID and transaction id under the avatar path. onCompleted applies L_USER_AVATAR_MATERIAL to
 * MC_GameData and saves that list through MC_LocalData. It then calls back with true only when
 * wwwUnit is DONE, and marks the request COMPLETE.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeUserAvatarMaterialAPI : MC_ApiBase
{

  private int nUserId;
  private string sUuid = string.Empty;
  private List<U_AVATAR_MATERIAL> listU_AvatarMaterial = new List<U_AVATAR_MATERIAL>();


  public ChangeUserAvatarMaterialAPI(List<U_AVATAR_MATERIAL> listU_AvatarMaterial, OnSuccess onSuccess)
  {
    nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
    sUuid = Singleton<MC_Config>.getInstance.sUuId;
    this.listU_AvatarMaterial = listU_AvatarMaterial;

    onConnected = onSuccess;
    sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);

    wwwUnit.addParam("USER_ID", nUserId);
    wwwUnit.addParam("UUID", sUuid);
    wwwUnit.addParam("TRANSACTIONID", sTransactionId);
    wwwUnit.addParam("U_AVATAR_MATERIAL", this.listU_AvatarMaterial);

    // The URL is the configured API base, the avatar path and phpName joined directly, with no
    // other separator added.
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

    // 素材重ね情報保存
    Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_MATERIAL>((Dictionary<string, object>)dicJson["L_USER_AVATAR_MATERIAL"]);

    // 素材重ねローカル情報保存
    Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_MATERIAL>(Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial);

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
