/*
 * Sends a card mix request with a target card id and a card id list to the mix endpoint, then
 * applies the reply. It sets the card record, id lists, deck status and user status, and stores
 * the SUCCESS value before notifying the caller.
 */
using UnityEngine;
using System.Collections.Generic;

public class MixUserCardAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;
	
	public MixUserCardAPI ( int nMixCardId, List<int> listCardId, OnSuccess onSuccess )
	{
		this.nUserId = int.Parse ( MC_Config.getInstance.sUserId );
		this.sUuid = MC_Config.getInstance.sUuId;

		this.onConnected = onSuccess;
		this.sTransactionId = MC_ApiMng.getInstance.createTransactionID ( this.nUserId, this.sUuid );
		this.wwwUnit.addParam ( "USER_ID", this.nUserId );
		this.wwwUnit.addParam ( "UUID", this.sUuid );
		this.wwwUnit.addParam ( "TRANSACTIONID", this.sTransactionId );
		this.wwwUnit.addParam ( "MIX_CARD_ID", nMixCardId );
		this.wwwUnit.addParam ( "CARD_ID_LIST", listCardId );
		this.wwwUnit.sUrl = MC_Config.getInstance.sApiUrl + "/mix" + this.phpName;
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
		MC_GameData.getInstance.setParam<L_CARD>( (Dictionary<string, object>)this.dicJson [ "L_CARD" ] );
		// The L_CARD record set just above stays in game data only, while ID_LIST and
		// U_DECK_STATUS are also saved locally; no book entries are touched here, unlike
		// LimitBreakUserCardAPI.
		MC_GameData.getInstance.setParams<ID_LIST>( (Dictionary<string, object>)this.dicJson [ "ID_LIST" ] );
		MC_LocalData.getInstance.saveData<ID_LIST> ( MC_GameData.getInstance.listIdList );
		MC_GameData.getInstance.setParams<U_DECK_STATUS>( (Dictionary<string, object>)this.dicJson [ "U_DECK_STATUS" ] );
		MC_LocalData.getInstance.saveData<U_DECK_STATUS> ( MC_GameData.getInstance.listU_DeckStatus );
		
		MC_User.SetU_Status( this.dicJson );

		// SUCCESS is parsed from its string form; text that is not an integer throws before
		// onConnected runs.
		MC_GameMaster.getInstance.nUserCardSuccess = int.Parse ( this.dicJson [ "SUCCESS" ].ToString() );

		// ーーー ーーー ーーー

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
