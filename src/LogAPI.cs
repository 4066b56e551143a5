/*
 * Posts an API name and a message to the log endpoint; the reply is only checked by isError and
 * then reported to the callback, with no game data changed.
 */
using UnityEngine;

public class LogAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;
	
	public LogAPI ( string sApi, string sMessage, OnSuccess onSuccess )
	{
		this.nUserId = int.Parse ( MC_Config.getInstance.sUserId );
		this.sUuid = MC_Config.getInstance.sUuId;

		this.onConnected = onSuccess;
		this.sTransactionId = MC_ApiMng.getInstance.createTransactionID ( this.nUserId, this.sUuid );
		this.wwwUnit.addParam ( "USER_ID", this.nUserId );
		this.wwwUnit.addParam ( "UUID", this.sUuid );
		this.wwwUnit.addParam ( "TRANSACTIONID", this.sTransactionId );
		this.wwwUnit.addParam ( "API", sApi );
		this.wwwUnit.addParam ( "MESSAGE", sMessage );
		// Example: the URL is the API base plus "/log/LogAPI.php".
		this.wwwUnit.sUrl = MC_Config.getInstance.sApiUrl + "/log" + this.phpName;
	}

	public override void onCompleted ( WWW www )
	{
		if ( this.isError ( www ) )
		{
			this.eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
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
