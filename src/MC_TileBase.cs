using UnityEngine;

/// <summary>
/// タイルベースクラス
/// </summary>
public class MC_TileBase
{
	/// <summary>
	/// Never set in this class; derived tiles must assign it.
	/// </summary>
	protected		int				nId;		/// < タイルID

	public	MC_Map.E_TYPE			eTile;		/// タイルの種類
	public	int						nTileIdx;	/// マップレイアウト配列番号
	public	MC_Map.E_TILE_ITEM		eTileItem;	/// タイル上アイテム
	public	Vector3					vecPos;		/// 座標
	public	GameObject				goTile;		/// 本体
	protected	GameObject			goGimmick;	/// ギミック
	protected	GameObject			goAnim;		/// アニメオブジェクト
	protected	GameObject			goEffect;	/// エフェクトオブジェクト
	protected	Quest				cQuest;	/// クエスト本体

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MC_TileBase( )
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected void	init()
	{
	}

	/// <summary>
	/// タイルの設定
	/// </summary>
	public virtual void	setup( MC_Map.E_TYPE eType, int nIdx, GameObject goTile, GameObject goGimmick, Vector3 vecPos, Quest cQuest )
	{
		this.eTile		= eType;
		this.nTileIdx	= nIdx;
		this.goTile		= goTile;
		this.goGimmick	= goGimmick;
		this.vecPos		= vecPos;
		this.cQuest		= cQuest;
	}

	/// <summary>
	/// 後始末
	/// </summary>
	public virtual void	remove()
	{
	}

	/// <summary>
	/// ギミック再生
	/// </summary>
	public virtual void	playGimmick()
	{
	}
}
