/*
 * Sends a purchase to the payment endpoint with the product, payment and receipt ids, the iOS
 * receipt and the Android signed data and signature. On reply it stores the returned payment
 * record and, when present, bonus rewards. The constructor copies each argument into a field
 * before adding it as a parameter. onCompleted applies the reply only after isError passes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PayBuyingAPI : MC_ApiBase
{
	private int nUserId;
	private string sProductId = string.Empty;
	/// <summary>
	/// A string, sent unchanged as PAYMENT_ID.
	/// </summary>
	private string nPaymentId = string.Empty;
	private string sReceiptId = string.Empty;
	private string sIosReceipt = string.Empty;
	private string sAndroidSignedData = string.Empty;
	private string sAndroidSignature = string.Empty;
	private string sUuid = string.Empty;
	
	public PayBuyingAPI ( string sProductId, string nPaymentId, string sReceiptId, string sIosReceipt, string sAndroidSignedData, string sAndroidSignature, OnSuccess onSuccess )
	{
		this.nUserId = int.Parse ( MC_Config.getInstance.sUserId );
		this.sUuid = MC_Config.getInstance.sUuId;
		this.sProductId = sProductId;
		this.nPaymentId = nPaymentId;
		this.sReceiptId = sReceiptId;
		this.sIosReceipt = sIosReceipt;
		this.sAndroidSignedData = sAndroidSignedData;
		this.sAndroidSignature = sAndroidSignature;

		this.onConnected = onSuccess;
		this.sTransactionId = MC_ApiMng.getInstance.createTransactionID ( this.nUserId, this.sUuid );
		this.wwwUnit.addParam ( "USER_ID", this.nUserId );
		this.wwwUnit.addParam ( "UUID", this.sUuid );
		this.wwwUnit.addParam ( "TRANSACTIONID", this.sTransactionId );
		this.wwwUnit.addParam ( "PRODUCT_ID", this.sProductId );
		this.wwwUnit.addParam ( "PAYMENT_ID", this.nPaymentId );
		this.wwwUnit.addParam ( "RECEIPT_ID", this.sReceiptId );
		this.wwwUnit.addParam ( "IOS_RECEIPT", this.sIosReceipt );
		this.wwwUnit.addParam ( "ANDROID_SIGNED_DATA", this.sAndroidSignedData );
		this.wwwUnit.addParam ( "ANDROID_SIGNATURE", this.sAndroidSignature );
		// Example: the URL is the API base plus "/payment/" followed by "/PayBuyingAPI.php".
		this.wwwUnit.sUrl = MC_Config.getInstance.sApiUrl + "/payment/" + this.phpName;
	}

	public override void onCompleted ( WWW www )
	{
		if ( this.isError ( www ) )
		{
			this.eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}
		
		// ーーー   書き換え   ーーー

		// 指定のパラメターをセットしてローカルにセーブ
		MC_GameData.getInstance.setParam<L_PAYMENT>( (Dictionary<string, object>)this.dicJson [ "L_PAYMENT" ] );
		// L_PAYMENT is a single record, set through setParam and saved from cL_Payment.
		MC_LocalData.getInstance.saveData<L_PAYMENT> ( MC_GameData.getInstance.cL_Payment );

		// Bonus rewards are optional in the reply; when present they are set, saved locally and
		// also kept on MC_GameMaster.sBonus.
		if ( this.dicJson.ContainsKey( "L_BONUS_REWARD" ) ) // お掃除魔法
		{
			MC_GameData.getInstance.setParams<L_BONUS_REWARD>( (Dictionary<string, object>)this.dicJson [ "L_BONUS_REWARD" ] );
			MC_LocalData.getInstance.saveData<L_BONUS_REWARD> ( MC_GameData.getInstance.listL_BonusReward );
			MC_GameMaster.getInstance.sBonus = MC_GameData.getInstance.listL_BonusReward;
		}
		
		if ( this.wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE )
		{
			this.onConnected ( true );
		}
		else
		{
			this.onConnected ( false );
		}
		
		this.eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
