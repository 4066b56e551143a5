/*
 * Asks the server to confirm a user transfer with a customer id and password, sent to the /setting
 * endpoint together with the current user id, UUID and a transaction id. On a good reply it stores
 * the returned U_TRANSFER record and keeps the account's level and name on MC_GameMaster before
 * calling back.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfirmUserTransferAPI : MC_ApiBase {

	int nUserId;
	string sUuid = string.Empty;

	/// <summary>
	/// ユーザー移行確認
	/// </summary>
	/// <param name="sCustomerId">Customer identifier.移行用ユーザーキー</param>
	/// <param name="sPassword">Password.移行用パスワード</param>
	/// <param name="onSuccess">On success.</param>
	public ConfirmUserTransferAPI (
		string sCustomerId,
		string sPassword,
		OnSuccess onSuccess
		)
	{
		nUserId = int.Parse ( Singleton<MC_Config>.getInstance.sUserId );
		sUuid = Singleton<MC_Config>.getInstance.sUuId;

		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID ( nUserId,sUuid );

		wwwUnit.addParam( "USER_ID",nUserId );
		wwwUnit.addParam( "UUID", sUuid );
		wwwUnit.addParam( "TRANSACTIONID",sTransactionId );
		wwwUnit.addParam( "CUSTOMER_ID",sCustomerId );
		wwwUnit.addParam( "PASSWORD",sPassword );
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl+"/setting"+phpName;
	}

	/**
	 * APIアクセス完了
	 **/
	public override void	onCompleted ( WWW www )
	{
		if ( isError ( www ) )
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		/**
		 * データベースに保存
		 **/
		Singleton<MC_GameData>.getInstance.setParam<U_TRANSFER>((Dictionary<string,object>)dicJson["U_TRANSFER"]);
		Singleton<MC_LocalData>.getInstance.saveData<U_TRANSFER>(Singleton<MC_GameData>.getInstance.cU_Transfer);

		//取得情報
		Singleton<MC_GameMaster>.getInstance.nUserTransferLv = int.Parse(dicJson["LV"].ToString());
		Singleton<MC_GameMaster>.getInstance.sUserTransferUserName = (string)dicJson["USER_NAME"];

		if(wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
		{
			onConnected(true);
		}
		else
		{
			onConnected(false);
		}
		//finish
		eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
