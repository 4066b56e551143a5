using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ページ管理基底クラス
/// ページ切り替え時の野演出実装
/// ページ切り替え時の演出はパーツを管理して実行する
/// パーツはMC_DrawStyleを継承して作成します
/// </summary>
public class PageBase : MonoBehaviour
{

	protected enum E_PHASE
	{
		NONE, // 空白

		CONNECTING, // 通信確認中.
		WAIT, // ボタンを押して処理を始める前.
		ACT_IN, // 画面切り替え時のアニメーション.
		DRAW, // 要素表示中.
		ACT_OUT, // 画面切り替え時のアニメーション.
		HIDE, // 要素消灯中.
	};

	protected E_PHASE ePhase;
	protected List<GameObject> listUiParts;//演出するパーツ

	protected GameObject goHome; // ホーム.

	/// <summary>
	/// Name
	/// </summary>
	public string keyName
	{
		get { return this.GetType().Name; }
	}

	/// <summary>
	/// 生成時に呼ばれる
	/// パーツ登録用のリストを生成
	/// </summary>
	private void Awake()
	{
		// The list is created in Awake so pages can register parts before Start. The null checks
		// elsewhere only cover calls made before Awake.
		listUiParts = new List<GameObject>();

		// The GameObject is renamed to the concrete subclass's type name, so each page type gets a
		// distinct name.
		name = keyName;

		// ホームを探して格納.
		goHome = GameObject.Find("Home");

		this.ePhase = E_PHASE.NONE;
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	private void Start()
	{

	}

	/// <summary>
	/// 削除
	/// </summary>
	private void OnDestroy()
	{
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
    {
	}

	/// <summary>
	/// パーツの登録
	/// </summary>
	protected void addParts(GameObject goParts)
    {
		if (listUiParts == null)
		{
			return;
		}

        listUiParts.Add(goParts);
	}

	/// <summary>
	/// パーツの演出が終わっているか
	/// 終わっていたらtrue　演出中ならfalse
	/// </summary>
	protected bool isPartsAnimComplete()
    {
		if (listUiParts == null)
        {
            return false;
        }

        // Every registered part must carry MC_DrawStyle, or GetComponent returns null and this
        // throws. An empty list counts as complete.
        foreach (GameObject parts in listUiParts)
        {
			if (parts.GetComponent<MC_DrawStyle>().isDrawAnim())
            {
                return false;
            }
        }
        return true;
	}

	/// <summary>
	/// パーツの演出開始
	/// </summary>
	protected void updateActIn()
	{
		if (listUiParts == null)
		{
			return;
		}
		//パーツを表示させる
        for (int i = 0; i < listUiParts.Count; i++)
        {
			listUiParts[i].GetComponent<MC_DrawStyle>().startActIn();
		}
		ePhase = E_PHASE.DRAW;
	}

	/// <summary>
	/// パーツの消去開始
	/// </summary>
	protected void updateActOut()
	{
		if (listUiParts == null)
		{
			return;
		}
        // Parts leave in reverse registration order, mirroring the entry order.
        for (int i = listUiParts.Count-1; 0 <= i; i--)
		{
			listUiParts[i].GetComponent<MC_DrawStyle>().startActOut();
		}
		ePhase = E_PHASE.HIDE;
	}

	/// <summary>
	/// 要素表示
	/// </summary>
	public void drawParts()
	{
		// Entry only starts from NONE, so a repeated request while a page is animating or shown is
		// ignored.
		if (ePhase != E_PHASE.NONE)
		{
			return;
		}
		ePhase = E_PHASE.ACT_IN;
	}

	/// <summary>
	/// 要素消去
	/// </summary>
	public void hideParts()
	{
		// Exit only starts from DRAW, the state that updateActIn and drawNatural set.
		if (ePhase != E_PHASE.DRAW)
		{
			return;
		}
		ePhase = E_PHASE.ACT_OUT;
	}

    /// <summary>
	/// 表示
	/// </summary>
    public void drawNatural()
    {
		// This shows parts instantly without the entry animation and skips the ACT_IN phase.
		if (listUiParts == null)
		{
			return;
		}
		//パーツを表示させる
		for (int i = 0; i < listUiParts.Count; i++)
		{
			listUiParts[i].GetComponent<MC_DrawStyle>().draw();
		}
		ePhase = E_PHASE.DRAW;
	}


	/// <summary>
	/// 演出が終わっているか
	/// </summary>
	public bool isEndComplete()
	{
		if (ePhase == E_PHASE.NONE)
		{
			return (true);
		}
		return (false);
	}

	/// <summary>
	/// ページが表示中かどうか　表示中はtrue以外の時はfalse
	/// </summary>
	public bool isDraw()
    {
		if (ePhase == E_PHASE.DRAW)
		{
			return (true);
		}
		return (false);
	}
}
