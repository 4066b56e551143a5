/*
 * Sends the details of a purchase to the payment endpoint and passes the outcome to the caller.
 * The constructor packs the user, UUID, a new transaction ID and the product, payment, receipt and
 * pay strings into the request. onCompleted calls the stored callback with true only when the
 * request unit ended in DONE, and updates no game data.
 */
using UnityEngine;

public class PayCompleteAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;
	private string sProductId = string.Empty;
	private string nPaymentId = string.Empty;
	private string sReceiptId = string.Empty;
	private string nPay = string.Empty;

	public PayCompleteAPI( string sProductId, string nPaymentId, string sReceiptId, string nPay, OnSuccess onSuccess )
	{
		// int.Parse throws if the configured user ID is not a whole number, so construction fails
		// before any parameter is added.
		nUserId = int.Parse( Singleton<MC_Config>.getInstance.sUserId );
		sUuid = Singleton<MC_Config>.getInstance.sUuId;
		this.sProductId = sProductId;
		this.nPaymentId = nPaymentId;
		this.sReceiptId = sReceiptId;
		this.nPay = nPay;

		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID( nUserId, sUuid );

		wwwUnit.addParam( "USER_ID", nUserId );
		wwwUnit.addParam( "UUID", sUuid );
		wwwUnit.addParam( "TRANSACTIONID", sTransactionId );
		wwwUnit.addParam( "PRODUCT_ID", this.sProductId );
		wwwUnit.addParam( "PAYMENT_ID", this.nPaymentId );
		wwwUnit.addParam( "RECEIPT_ID", this.sReceiptId );
		wwwUnit.addParam( "PAY", this.nPay );
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/payment/" + phpName;
	}

	public override void onCompleted( WWW www )
	{
		// On error the callback is skipped and only eApiState reports the failure.
		if ( isError( www, true ) )
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		if( wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE )
		{
			onConnected( true );
		}
		else
		{
			onConnected( false );
		}

		eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
