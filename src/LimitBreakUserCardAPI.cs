/*
 * Sends a limit-break request with a target card id and a list of card ids to the mix endpoint,
 * then applies the reply. The reply sets the card, marks matching book entries and refreshes id
 * lists and deck data. It also sets user status and stores the server's SUCCESS value on
 * MC_GameMaster before the caller's callback runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class LimitBreakUserCardAPI : MC_ApiBase
{
	private int nUserId;
	private string sUuid = string.Empty;
	
	public LimitBreakUserCardAPI ( int nMixCardId, List<int> listCardId, OnSuccess onSuccess )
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
		// The folder is shared with MixUserCardAPI; only the php name, taken from the class name,
		// differs.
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

		// 指定のパラメターをセット
		MC_GameData.getInstance.setParam<L_CARD>( (Dictionary<string, object>)this.dicJson [ "L_CARD" ] );

		// 図鑑上げとく
		List<L_BOOK> listBook = MC_LocalData.getInstance.loadData<L_BOOK> ( null, MC_LocalData.E_CONDITION.AND );
		// Every locally stored book entry whose CARD_ID matches a card in listL_Card gets OWN_TYPE
		// 1, and the whole book list is saved back; each card is compared with each entry.
		for ( int i = 0; i < MC_GameData.getInstance.listL_Card.Count; i++ )
		{
			for ( int j = 0; j < listBook.Count; j++ )
			{
				if ( MC_GameData.getInstance.listL_Card [ i ].CARD_ID == listBook [ j ].CARD_ID )
				{
					listBook [ j ].OWN_TYPE = 1; // 虹上げ
				}
			}
		}
		MC_LocalData.getInstance.saveData<L_BOOK> ( listBook );

		
		MC_GameData.getInstance.setParams<ID_LIST>( (Dictionary<string, object>)this.dicJson [ "ID_LIST" ] );
		MC_LocalData.getInstance.saveData<ID_LIST> ( MC_GameData.getInstance.listIdList );
		// U_DECK is only set in game data here, while ID_LIST and U_DECK_STATUS are also saved
		// locally.
		MC_GameData.getInstance.setParams<U_DECK>( (Dictionary<string, object>)this.dicJson [ "U_DECK" ] );
		MC_GameData.getInstance.setParams<U_DECK_STATUS>( (Dictionary<string, object>)this.dicJson [ "U_DECK_STATUS" ] );
		MC_LocalData.getInstance.saveData<U_DECK_STATUS> ( MC_GameData.getInstance.listU_DeckStatus );

		MC_User.SetU_Status( this.dicJson );

		// SUCCESS is read through its string form, so a number or numeric string both parse; other
		// text makes int.Parse throw before the callback.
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
