/*
 * Updates the user's avatar materials on the server. The given L_USER_AVATAR_MATERIAL list is kept
 * in a field and posted under that name with the user ID, UUID and transaction ID. After the error
 * check, onCompleted loads the returned L_USER_AVATAR_MATERIAL into game data, saves the material
 * list on the device, then calls the callback and marks the API complete.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AP-016-005:USER_AVATAR_MATERIAL更新API([POST] /avatar/set_user_avatar_material).
/// </summary>
public class SetUserAvatarMaterialAPI : MC_ApiBase
{
    private int nUserId;
    private string sUuid = string.Empty;
    private List<L_USER_AVATAR_MATERIAL> listU_AvatarMaterial = new List<L_USER_AVATAR_MATERIAL>();

    public SetUserAvatarMaterialAPI(List<L_USER_AVATAR_MATERIAL> listU_AvatarMaterial, OnSuccess onSuccess)
    {
        this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
        this.listU_AvatarMaterial = listU_AvatarMaterial;
        this.onConnected = onSuccess;

        // Post文字列の構築.
        this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);
        wwwUnit.addParam("USER_ID", nUserId);
        wwwUnit.addParam("UUID", sUuid);
        wwwUnit.addParam("TRANSACTIONID", sTransactionId);
        wwwUnit.addParam("L_USER_AVATAR_MATERIAL", this.listU_AvatarMaterial);
        wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/avatar/" + phpName;
    }

    /// <summary>
    /// If isError reports a failure, the state becomes ERROR and nothing is stored or saved.
    /// Otherwise the reply is applied and saved even when wwwUnit.state is not DONE, and in that
    /// case the callback gets false.
    /// </summary>
    public override void onCompleted(WWW www)
    {
        // 成否判定.
        if (isError(www, true) == true)
        {
            eApiState = MC_ApiMng.E_API_STATE.ERROR;
            return;
        }

        // ゲームデータ更新.
        Singleton<MC_GameData>.getInstance.setParams<L_USER_AVATAR_MATERIAL>((Dictionary<string, object>)dicJson["L_USER_AVATAR_MATERIAL"]);
        // 端末保存.
        Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_MATERIAL>(Singleton<MC_GameData>.getInstance.listL_UserAvatarMaterial);

        // 成功したら.
        if (wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
            // APIによるイベントを発火してデータ更新完了を知らせる.
            onConnected(true);
        else
            onConnected(false);

        eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
    }
}
