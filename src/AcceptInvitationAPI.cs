/*
 * Sends an invitation code for the current user and records the status, rewards and verdict that
 * the server returns. The constructor reads the user id and UUID from MC_Config, derives a
 * transaction id from them, packs the four request fields into wwwUnit and sets the URL. Later,
 * onCompleted reads the parsed reply from dicJson, writes it into MC_GameData, MC_LocalData and
 * MC_GameMaster, and then reports through the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class AcceptInvitationAPI : MC_ApiBase
{
  private int nUserId;
  private string sUuid = string.Empty;

  /// <summary>
  /// 紹介コード入力チェック通信用API
  /// </summary>
  /// <param name="nInviteCode">紹介コード</param>
  /// <param name="onSuccess">通信成功コールバック</param>
  public AcceptInvitationAPI(int nInviteCode, OnSuccess onSuccess)
  {
    // int.Parse turns a configured id of "123" into 123 but throws on anything that is not a plain
    // integer, so the request cannot be built without a numeric user id.
    nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
    sUuid = Singleton<MC_Config>.getInstance.sUuId;

    onConnected = onSuccess;
    sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId, sUuid);

    wwwUnit.addParam("USER_ID", nUserId);
    wwwUnit.addParam("UUID", sUuid);
    wwwUnit.addParam("TRANSACTIONID", sTransactionId);
    wwwUnit.addParam("INVITE_CODE", nInviteCode);

    wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/invite" + phpName;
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

    // ステータスの保存
    MC_User.SetU_Status(dicJson);

    // 報酬情報を保存
    Singleton<MC_GameData>.getInstance.setParams<L_REWARD>((Dictionary<string, object>)dicJson["L_REWARD"]);
    // This runs after setParams, so the locally saved rewards are the ones just taken from the
    // reply.
    Singleton<MC_LocalData>.getInstance.saveData<L_REWARD>(Singleton<MC_GameData>.getInstance.listL_Reward);

    // 紹介コード入力結果
    Singleton<MC_GameMaster>.getInstance.nInvitationIsSuccess = int.Parse(dicJson["IS_SUCCESS"].ToString());

    // 紹介コード入力結果メッセージ
    Singleton<MC_GameMaster>.getInstance.sInvitationMessage = (string)dicJson["MESSAGE"];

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
