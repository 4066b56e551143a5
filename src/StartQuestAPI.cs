/*
 * Sends a start-quest request. The constructor fills the shared request unit with the user id, the
 * UUID, a transaction id built from both, and the area, stage, quest and playing values, then
 * targets the quest endpoint. onCompleted updates user status and the game master's playing and
 * raid flags, then fires the callback.
 */
using UnityEngine;
using MiniJSON;

public class StartQuestAPI: MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;
	
	public StartQuestAPI(	int nAreaId,
							int nStageId,
							int nQuestId,
	                        int nIsPlaying,
							MC_ApiBase.OnSuccess onSuccess)
	{
		//api共通
		nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		sUuid = Singleton<MC_Config>.getInstance.sUuId;
		onConnected = onSuccess;
		
		// The transaction id is built after nUserId and sUuid are read, because it is derived from
		// them.
		sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(nUserId,sUuid);
		
		wwwUnit.addParam("USER_ID",nUserId);
		wwwUnit.addParam("UUID",sUuid);
		wwwUnit.addParam("TRANSACTIONID",sTransactionId);
		
		wwwUnit.addParam("AREA_ID",nAreaId);
		wwwUnit.addParam("STAGE_ID",nStageId);
		wwwUnit.addParam("QUEST_ID",nQuestId);
		wwwUnit.addParam("IS_PLAYING",nIsPlaying);

		
		wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/quest" + phpName;
	}

	public override void onCompleted(WWW www)
	{
		// On error the callback is never invoked; only the state becomes ERROR.
		if(isError(www, true))
		{
			eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}

		MC_User.SetU_Status(dicJson);


		Singleton<MC_GameMaster>.getInstance.nQuestIsPlaying = int.Parse(dicJson["IS_PLAYING"].ToString());
		Singleton<MC_GameMaster>.getInstance.nQuestIsRaid = int.Parse(dicJson["IS_RAID"].ToString());
		
		
		// The callback gets true only when the request unit reports DONE.
		if( wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE )
		{
			onConnected(true);
		}
		else
		{
			onConnected(false);
		}

		
		eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}	
}
