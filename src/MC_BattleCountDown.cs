/*
 * Wraps the countdown animation shown in battle; setup instantiates the prefab, binds its first
 * Animator, moves it onto the TELOP sorting layer and leaves it hidden, and it must run before any
 * other call. draw shows and starts the animation, pause and play freeze or resume every Animator
 * in the hierarchy through its speed, setAnim fires a named trigger such as the CardSet constants,
 * and getAnimTime reports the Bubble animation's progress. bPlay is set only by play and cleared
 * only by hide, so isPlay stays true while paused.
 */
using UnityEngine;

#region MC_BattleCountDown
//===============================================================
/// <summary>バトルCountDownフェイズ描画</summary>
//===============================================================
public class MC_BattleCountDown
{
	//--- Public定数 ---
	public const string SELECT_SECOND_CARD		= "CardSet02";
	public const string SELECT_LAST_CARD		= "CardSet03";
	public const string SKIP_SECOUND_CARD		= "CardSetHalfway";

	//--- Private変数 ---
	private Quest cQuest;								//! クエストマネージャー
	private GameObject goCountDown;
	private Animator animCountDown;
	private bool bPlay;

	//===============================================================
	/// <summary> コンストラクタ </summary>
	//===============================================================
	public MC_BattleCountDown()
	{
	}
	//===============================================================
	/// <summary> 初期化 </summary>
	//===============================================================
	public void setup()
	{
		cQuest = GameObject.Find("Quest").GetComponent<Quest>();

		//プリフェーブオブジェクト
     	var myBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("battle_prefabs");

		goCountDown = (GameObject)Object.Instantiate( myBundle.LoadAsset("Countdown_Animation" ) );

		//Animatorのバインド
		MC_Master.actAllGameObject( goCountDown, ( GameObject go ) =>
		{
			// Keeps the first Animator found; once one is set, the callback returns false for
			// every object it visits after that, so the bound Animator is the first in traversal
			// order.
			if ( go.GetComponent<Animator>() ){ animCountDown = go.GetComponent<Animator>(); }

			//Animatorが見つかった場合は子のオブジェクトは処理しない
			if ( null != animCountDown ){ return false; }
			return true;

			}, true );

		//オブジェクトのレイヤー変更
		MC_Master.actAllGameObject( goCountDown, ( GameObject go ) =>
		{
			// Every object gets layer 9, particle and sprite renderers move to the TELOP sorting
			// layer, and any Renderer gets Quest's default sprite material assigned as a shared
			// material.
			go.layer = 9;
			if ( null != go.GetComponent<ParticleSystem>() ){ go.GetComponent<ParticleSystem>().gameObject.GetComponent<Renderer>().sortingLayerName = "TELOP"; }
			if ( null != go.GetComponent<SpriteRenderer>() ){ go.GetComponent<SpriteRenderer>().sortingLayerName = "TELOP"; }
			if ( go.GetComponent<Renderer>() ){ go.GetComponent<Renderer>().sharedMaterial = cQuest.mtlSpriteDefault; }
		}, true );

		//終了用のAnim
		goCountDown.transform.FindChild("Position_Size/Object/Number/Bubble").gameObject.AddComponent<MC_QuestAnimEvent>();

		goCountDown.transform.localScale = new Vector3( 0.457746f, 0.457746f, 0.457746f );

		goCountDown.transform.SetParent( GameObject.Find("Battle_UI").transform );
		goCountDown.SetActive( false );

		//このクラス管理の表示状態
		bPlay = false;

	}
	//===============================================================
	/// <summary> 表示 </summary>
	//===============================================================
	public void draw()
	{
		// Does nothing while the countdown is already shown, so repeated calls don't re-run play;
		// activation comes before play because play returns early on an inactive object.
		if ( goCountDown.activeInHierarchy ){ return; }
		goCountDown.SetActive( true );

		play();
	}
	//===============================================================
	/// <summary> 非表示 </summary>
	//===============================================================
	public void hide()
	{
		goCountDown.SetActive( false );
		bPlay = false;
	}
	//===============================================================
	/// <summary> アニメーション名を指定してその動きに遷移する </summary>
	//===============================================================
	public void setAnim( string sAnim )
	{
		// Passes the name straight to Animator.SetTrigger on the bound Animator, as with the
		// CardSet constants above.
		animCountDown.SetTrigger( sAnim );
	}
	//===============================================================
	/// <summary> アニメーションポーズ</summary>
	//===============================================================
	public void pause()
	{
		// pause and play both skip an inactive countdown; pause leaves bPlay untouched, so isPlay
		// still reports true while the animation is frozen.
		if ( !goCountDown.activeInHierarchy ){ return; }

		MC_Master.actAllGameObject( goCountDown, ( GameObject go ) =>
		{
			if (go.GetComponent<Animator>()){ go.GetComponent<Animator>().speed = 0f; }
			return true;
		}, true );
	}
	//===============================================================
	/// <summary> アニメーション再生</summary>
	//===============================================================
	public void play()
	{
		if ( !goCountDown.activeInHierarchy ){ return; }

		MC_Master.actAllGameObject( goCountDown, ( GameObject go ) =>
		{
			if ( go.GetComponent<Animator>() ){ go.GetComponent<Animator>().speed = 1f; }
			return true;
		}, true );

		//このクラス管理の表示状態
		bPlay = true;
	}
	//===============================================================
	/// <summary> アクティブかどうか</summary>
	//===============================================================
	public bool isPlay()
	{
		return bPlay;
	}
	//===============================================================
	/// <summary> アニメーションの再生位置を取得</summary>
	//===============================================================
	public float getAnimTime()
	{
		//正規化された時間であるため、終了時は1.0f以上
		return goCountDown.transform.FindChild("Position_Size/Object/Number/Bubble").GetComponent<Animator>().GetCurrentAnimatorStateInfo( 0 ).normalizedTime;
	}
}

#endregion //MC_BattleCountDown
