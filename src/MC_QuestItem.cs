/*
 * Tracks collectible quest items placed on map tiles, handing out integer ids and keeping each
 * item's prefab instance, positions, database index and state. addItem and addItem_ep instantiate
 * a prefab from an asset bundle, register it under a new or reused id and place it at its tile's
 * world position. listEntry and listItem are always appended together, so an id's index in
 * listEntry is also its item's index in listItem, and every lookup by id relies on this.
 * playGetAnim switches an item to GET, after which update flies it off along a curve and destroys
 * its object, but the entry stays in the lists.
 */
using UnityEngine;
using System.Collections.Generic;

//==========================================================================
//
//	クエストアイテム制御クラス
//
//==========================================================================
public class MC_QuestItem
{
	//	【公開典】
	public enum E_STATE {
		/// <summary>
		/// WAIT leaves an item untouched by update, and GET runs its pick-up flight.
		/// </summary>
		WAIT,
		GET,
	}
	/// <summary>
	/// The numeric values index ITEM_FILE_NAME.
	/// </summary>
	public enum E_QUESTITEM : int
	{
		NONE,
		COIN,			//! コイン
		TREASURE,		//! お宝
		NOTE,			//! ノート
		EVENT_POINT,	//! イベントポイント
	}

	//	【関数】
	public MC_QuestItem()
	{
		listItem = new List<ItemInfo>();
		listEntry = new List<int>();
		listEnpty = new List<int>();
	}
	~MC_QuestItem()
	{
		listItem = null;
		listEntry = null;
		listEnpty = null;
	}
	private int _createId()
	{
		//	【エントリー】****
		int nId;
	//	エントリーできる場所がない。
		if (listEnpty.Count == 0) {
			// With no freed ids, ids count up from 1, so three adds give 1, 2 and 3.
			nId = listEntry.Count + 1;
		} else {
			// Reuses the oldest freed id first.
			nId = listEnpty[0];
			listEnpty.RemoveAt(0);
		}
		listEntry.Add (nId);

		return nId;
	}
	//--------------------------------------------------------------------------
	//	[ ID削除 ]
	private void _removeId( int nId )
	{
		// Puts the id into the free pool so that _createId hands it out again.
		listEntry.Remove( nId );
		listEnpty.Add( nId );
	}
	//--------------------------------------------------------------------------
	//	[ アイテム情報取得 ]
	private E_QUESTITEM _getItemId_forTile( MC_Map.E_TYPE eTile )
	{
		switch( eTile ) {
			case MC_Map.E_TYPE.COIN:		return E_QUESTITEM.COIN;
			case MC_Map.E_TYPE.TREASURE:	return E_QUESTITEM.TREASURE;
			case MC_Map.E_TYPE.NOTE:		return E_QUESTITEM.NOTE;
			case MC_Map.E_TYPE.EVENT_POINT:	return E_QUESTITEM.EVENT_POINT;
			default:						break;
		}
		// Any other tile type maps to NONE.
		return E_QUESTITEM.NONE;
	}

	//--------------------------------------------------------------------------
	//	[ アイテム生成 ]
	public int addItem( Vector3 vecPos, GameObject goParent, MC_Map.E_TYPE eTile, int nDBIdx )
	{
		ItemInfo itemParam = new ItemInfo();
		//	【初期化】
		itemParam.nId = _createId();
		itemParam.eItem = _getItemId_forTile( eTile );
		itemParam.eState = E_STATE.WAIT;
		itemParam.vecTilePos = vecPos;
		itemParam.nDbIdx = nDBIdx;
		// The prefab name is chosen by item type, and the prefab is loaded from the quest bundle.
		itemParam.goItem = (GameObject)GameObject.Instantiate( Singleton<AssetBundleMng>.getInstance.getAssetBundle("quest").LoadAsset( ITEM_FILE_NAME[(int)itemParam.eItem] ) );
		itemParam.goItem.transform.parent = goParent.transform;
		listItem.Add( itemParam );

		// setPos finds the item through listEntry, so listItem.Add has to come before this call.
		setPos( itemParam.nId );
		return itemParam.nId;
	}

	//--------------------------------------------------------------------------
	//	[ アイテム生成 イベントポイント用 ]
	public int addItem_ep( string sAssetPath, string sAssetName, Vector3 vecPos, GameObject goParent, MC_Map.E_TYPE eTile, int nDBIdx )
	{
		ItemInfo itemParam = new ItemInfo();
		//	【初期化】
		itemParam.nId = _createId();
		itemParam.eItem = _getItemId_forTile( eTile );
		itemParam.eState = E_STATE.WAIT;
		itemParam.vecTilePos = vecPos;
		itemParam.nDbIdx = nDBIdx;
		// Same as addItem, except the bundle and asset are chosen by the caller.
		itemParam.goItem = (GameObject)GameObject.Instantiate( Singleton<AssetBundleMng>.getInstance.getAssetBundle(sAssetPath).LoadAsset(sAssetName) );
		itemParam.goItem.transform.parent = goParent.transform;
		listItem.Add( itemParam );

		setPos( itemParam.nId );
		return itemParam.nId;
	}
	
	//--------------------------------------------------------------------------
	//	[ 更新 ]
	public void update()
	{
		//	[ 要素がない。]
		if ( listItem == null ) return;
		if ( listItem.Count == 0 ) return;

		for( int i = 0; i < listItem.Count; ++i ) {
			ItemInfo itemParam = listItem[i];
			if (itemParam == null) continue;
			// goItem becomes null once the flight has finished, so finished items are skipped
			// here.
			if (itemParam.goItem == null) continue;

			switch( itemParam.eState ) {
			case E_STATE.WAIT:	//! 待機中
				break;
			case E_STATE.GET:
				float tmTime = Time.time;

			//	【アニメ 中】****
				if( GET_ANIM_WAIT_TIME <= tmTime - itemParam.fAnimTime ) {
					// For example, 1.0 second after playGetAnim gives (1.0 - 0.7) * 1.5 = 0.45, so
					// the flight lasts about 0.67 seconds after the wait.
					float tmCurveValue = (tmTime - itemParam.fAnimTime - GET_ANIM_WAIT_TIME) * 1.5f;
					Vector3 vecWorldPos = itemParam.vecWorldPos;

				if ( 1.0f <= tmCurveValue ) tmCurveValue = 1.0f;
				// Curves right and down from the raised start point, ending 12 units to the right
				// and 20 units down.
				vecWorldPos.x = MC_Math.getBezPoint(itemParam.vecWorldPos.x, itemParam.vecWorldPos.x + 7f, itemParam.vecWorldPos.x + 12f, tmCurveValue);
				vecWorldPos.y = MC_Math.getBezPoint(itemParam.vecWorldPos.y, itemParam.vecWorldPos.y - 1f, itemParam.vecWorldPos.y - 20f, tmCurveValue);
				itemParam.goItem.transform.localPosition = vecWorldPos;

					if( 1.0f <= tmCurveValue ) {
						// The entry stays in both lists with goItem null and state GET. Setting
						// itemParam to null only clears the local variable.
						UnityEngine.Object.Destroy(itemParam.goItem);
						itemParam.goItem = null;
						itemParam = null;
					}
				}
				break;
			}
		}
	}

	//--------------------------------------------------------------------------
	//	[ 座標設定 ]
	public void setPos( int nId )
	{
		// An id that was never handed out gives -1 here, and indexing listItem with -1 throws.
		int i = listEntry.IndexOf(nId);
		// The tile x and y are truncated to int before conversion.
		listItem[i].vecWorldPos = MC_Map.getWorldPos_fromTilePos((int)(listItem[i].vecTilePos.x), (int)(listItem[i].vecTilePos.y));
		Vector3 v = listItem[i].vecWorldPos; // ワールド座標代入
		v.z = listItem[i].vecWorldPos.z - 0.2f; // Zを少し手前に設定
		// Sets localPosition, which is relative to the parent given at add time. The stored
		// vecWorldPos keeps the unshifted z.
		listItem[i].goItem.transform.localPosition = v;
	}
	//--------------------------------------------------------------------------
	//	[ 座標取得 ]
	public Vector3 getTilePos( int nId )
	{
		int i = listEntry.IndexOf( nId );
		return listItem[i].vecTilePos;
	}
	//--------------------------------------------------------------------------
	//	[ 座標取得 ]
	public Vector3 getWorldPos( int nId )
	{
		int i = listEntry.IndexOf( nId );
		return listItem[i].vecWorldPos;
	}
	//--------------------------------------------------------------------------
	//	[ アイテム種類取得 ]
	public E_QUESTITEM getQuestItemType( int nId )
	{
		int i = listEntry.IndexOf( nId );
		return listItem[i].eItem;
	}
	//--------------------------------------------------------------------------
	//	[ DBインデックス取得 ]
	public int getDbIdx( int nId )
	{
		int i = listEntry.IndexOf( nId );
		return listItem[i].nDbIdx;
	}
	//--------------------------------------------------------------------------
	//	[ 消去アニメ ]
	public void playGetAnim( int nId )
	{
		int i = listEntry.IndexOf(nId);
		listItem[i].eState = E_STATE.GET;
				// The raised position with z -10 becomes the start point of the curve in update.
				listItem[i].vecWorldPos.y += 3;
				listItem[i].vecWorldPos.z = -10f;
				listItem[i].goItem.transform.localPosition = listItem[i].vecWorldPos;
				// Starts the wait timer, and calling this again raises the item another 3 units
				// and restarts the timer.
				listItem[i].fAnimTime = Time.time;
	}
	//--------------------------------------------------------------------------
	//	[ アクティブ設定 ]
	public void setActive( int nId, bool bActive )
	{
		int i = listEntry.IndexOf( nId );
	//	メモ：消し忘れアニメに邪魔される問題
		if (listItem[i].eState == E_STATE.GET) return;
		listItem[i].goItem.SetActive( bActive );
	}

	//	【非公開典】
	//	●アニメ時間
	private const float GET_ANIM_WAIT_TIME = 0.7f;
	//	●情報構造体
	private class ItemInfo
	{
		public int				nId;
		public int				nDbIdx;
		public E_STATE			eState;
		public E_QUESTITEM		eItem;
		public GameObject		goItem;
		public Vector3			vecTilePos;		//! タイル座標
		public Vector3			vecWorldPos;	//! ワールド座標
		public float			fAnimTime;
	}
	
	/// <summary>
	/// The order must match E_QUESTITEM, because the array is indexed by that enum's value.
	/// </summary>
	private string[] ITEM_FILE_NAME = {
		string.Empty,
		"Quest_Coin_Gold",
		"Treasure",
		"Quest_Note",
		"Quest_Coin_Silver"
	};

	//	【非公開変数】
	private List<ItemInfo> listItem;
	private List<int> listEntry;
	/// <summary>
	/// Pool of freed ids that _createId reuses in the order they were freed.
	/// </summary>
	private List<int> listEnpty;

}
