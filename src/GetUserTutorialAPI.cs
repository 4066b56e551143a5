/*
 * Fetches the user's tutorial records from the tutorial endpoint and, once isError passes, stores
 * them in MC_GameData keyed by TUTORIAL_ID and saves them locally before reporting to the caller.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetUserTutorialAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;
	
	public GetUserTutorialAPI ( OnSuccess onSuccess )
	{
		this.nUserId = int.Parse ( MC_Config.getInstance.sUserId );
		this.sUuid = MC_Config.getInstance.sUuId;

		this.onConnected = onSuccess;
		this.sTransactionId = MC_ApiMng.getInstance.createTransactionID ( this.nUserId, this.sUuid );
		this.wwwUnit.addParam ( "USER_ID", this.nUserId );
		this.wwwUnit.addParam ( "UUID", this.sUuid );
		this.wwwUnit.addParam ( "TRANSACTIONID", this.sTransactionId );
		// Example: the URL is the API base plus "/tutorial/GetUserTutorialAPI.php".
		this.wwwUnit.sUrl = MC_Config.getInstance.sApiUrl + "/tutorial" + this.phpName;
	}

	public override void onCompleted ( WWW www )
	{
		if ( this.isError ( www ) )
		{
			this.eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}
		
		// A dictionary is built here, keyed by each record's TUTORIAL_ID, and that dictionary is
		// what gets saved.
		MC_GameData.getInstance.setParamDic<U_TUTORIAL> ( (Dictionary<string, object>)this.dicJson [ "U_TUTORIAL" ], "TUTORIAL_ID" );
		
		MC_LocalData.getInstance.saveData<U_TUTORIAL> ( MC_GameData.getInstance.dicU_Tutorial );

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
