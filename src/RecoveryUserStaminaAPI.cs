/*
 * Sends a stone count to the user endpoint for stamina recovery. When the reply is good, it
 * refreshes the user status and stores ERR_CODE on MC_GameMaster. It then deletes the "lrecvTime"
 * PlayerPrefs key, and only after that does the callback run.
 */
using UnityEngine;
using System.Security.Cryptography;
using E_API_STATE = MC_ApiMng.E_API_STATE;

public class RecoveryUserStaminaAPI : MC_ApiBase {

	private int nUserId;
	private string sUuid = string.Empty;

	public RecoveryUserStaminaAPI( int nStoneCnt, OnSuccess onSuccess )
	{
		nUserId	= int.Parse( Singleton<MC_Config>.getInstance.sUserId );
		sUuid	= Singleton<MC_Config>.getInstance.sUuId;

		onConnected	= onSuccess;

		sTransactionId	= Singleton<MC_ApiMng>.getInstance.createTransactionID( nUserId, sUuid );

		wwwUnit.addParam( "USER_ID"			, nUserId );
		wwwUnit.addParam( "UUID"			, sUuid );
		wwwUnit.addParam( "TRANSACTIONID"	, sTransactionId );
		wwwUnit.addParam( "STONE_CNT"		, nStoneCnt );

		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/user" + phpName;
	}
		
	public override void onCompleted( WWW www )
	{
		if( true == isError( www, true ) ) {				// 異常

			// The error path returns before the status update and the PlayerPrefs deletion, so the
			// stored key survives a failed call.
			eApiState	= E_API_STATE.ERROR;
            return;
        }

        MC_User.SetU_Status( dicJson );

        // ERR_CODE must be present; it is parsed via ToString so a numeric or string value both
        // work.
        Singleton<MC_GameMaster>.getInstance.nUserStaminaErrCode = int.Parse( dicJson["ERR_CODE"].ToString() );

        // START BackgroundStaminaDataを削除.
        PlayerPrefs.DeleteKey("lrecvTime");
        // PlayerPrefs.Save writes the deletion to disk at once instead of leaving it until the
        // application quits.
        PlayerPrefs.Save();
        // END BackgroundStaminaDataを削除.


        if ( Net_wwwMng.E_WWW_STATE.DONE == wwwUnit.state ) {		// 通信完了
			onConnected( true );
		}
		else {
			onConnected( false );
		}

		eApiState	= E_API_STATE.COMPLETE;
	}
}
