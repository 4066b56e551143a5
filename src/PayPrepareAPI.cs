/*
 * Requests payment preparation for one product and stores the payment records the server returns.
 * The request carries the user, UUID, a new transaction ID and the product ID. The response's
 * L_PAYMENT block is loaded into the shared game data and then saved locally before the callback
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class PayPrepareAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;
	private string nProductId = string.Empty;

	public PayPrepareAPI( string nProductId, OnSuccess onSuccess )
	{
		nUserId = int.Parse( Singleton<MC_Config>.getInstance.sUserId );
		sUuid = Singleton<MC_Config>.getInstance.sUuId;
		this.nProductId = nProductId;

		onConnected = onSuccess;

		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID( nUserId, sUuid );

		wwwUnit.addParam( "USER_ID", nUserId );
		wwwUnit.addParam( "UUID", sUuid );
		wwwUnit.addParam( "TRANSACTIONID", sTransactionId );
		wwwUnit.addParam( "PRODUCT_ID", this.nProductId );
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/payment/" + phpName;
	}

	public override void onCompleted( WWW www )
	{
		if ( isError( www, true ) )
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		Singleton<MC_GameData>.getInstance.setParams<L_PAYMENT>((Dictionary<string, object>)dicJson[ "L_PAYMENT" ]);
		// Saving reads the list that the previous call just filled, so these two calls must stay
		// in this order.
		Singleton<MC_LocalData>.getInstance.saveData<L_PAYMENT>(Singleton<MC_GameData>.getInstance.listL_Payment);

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
