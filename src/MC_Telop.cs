/*
 * Loads cut-in animation prefabs from asset bundles and keeps them hidden in a dictionary keyed by
 * prefab name. It shows, pauses or hides them on request and tracks the last one played. Calls go
 * init, then setup, then load for each needed E_TELOP. play, stop, pouse and isPlay index the
 * dictionary directly and throw KeyNotFoundException for a telop that was never loaded. update
 * hides an active telop once its animator finishes and clears ePlayTelop. A transparent touch
 * guard, shown by drawTouth, replays the current telop and hides itself when tapped.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// クエストシーン構成要素：テロップ
/// </summary>
public class MC_Telop
{
	/// <summary>
	/// Used as the name of the guard image object and as the prefab loaded from the battle_prefabs
	/// bundle to sit inside it.
	/// </summary>
	const string TOUCH_FILE_NAME = "touchmessage";
	private Dictionary<string,Telop>	dicTelop;
	private GameObject					goTouch;

	/// <summary>
	/// Set by play and reset to NONE by update when any telop finishes; stop does not reset it.
	/// </summary>
	public E_TELOP ePlayTelop;
	private Quest cQuest;

	/// <summary>
	/// テロップデータ
	/// </summary>
	private class Telop
	{
		/// <summary>
		/// Each loaded telop records its instance, the first Animator found in it (which may stay
		/// null) and the bundle name it came from, which setParent compares with quest.
		/// </summary>
		public GameObject	goTelop;
		public Animator	anim;
		public string	sPath;
	}

	/// <summary>
	/// 再生タイミング
	/// </summary>
	public enum E_TELOP
	{
		/// <summary>
		/// Values index TELOP_INFO, so their order must match that table entry for entry. MAX has
		/// no entry, and indexing with it throws IndexOutOfRangeException.
		/// </summary>
		NONE,

		QUEST_START,						/// < クエスト開始
		QUEST_CREAR,						/// < クエストクリア
		QUEST_GAMEOVER,						/// < クエスト失敗
		QUEST_FRIEND_ENCOUNTER,				/// < フレンド遭遇
		QUEST_MUSIC_LV_UP,					/// < Music Lv up
		BATTLE_START,						/// < バトル開始
		BATTLE_START_BOSS,					/// < バトルStart
		BATTLE_DECK_LIGHT,					/// < くぼみライト
		BATTLE_SET_CARD,					/// < スキルセット完了
		BATTLE_ATTACK,						/// < バトル攻撃開始
		BATTLE_COUNT_DOWN,					/// < ゲーム残り時間少
		BATTLE_MAGICAL_SKILL,				/// < 魔法スキル
		BATTLE_FRIEND_SKILL,				/// < フレンドスキル
		BATTLE_CARD_CUTIN,					/// < カットインスキル
		BATTLE_PARFECT,						/// < パーフェクト
		BATTLE_WIN,							/// < バトル勝利
		BATTLE_LOSE,						/// < バトル敗北

		MAX,
	};

	/// <summary>
	/// テロップ情報
	/// </summary>
	private class TelopInfo
	{
		public string sFilePath;
		public string sFileName;
		public bool bAnimEvent;

		public TelopInfo( string sFilePath, string sFileName, bool bAnimEvent )
		{
			this.sFilePath = sFilePath;
			this.sFileName = sFileName;
			this.bAnimEvent = bAnimEvent;
		}
	}

	/// <summary>
	/// Entry i describes E_TELOP value i: the bundle name, the prefab name (also the dictionary
	/// key) and whether MC_QuestAnimEvent is added to the animated object. Only deck_light and the
	/// lose cut-in set that flag.
	/// </summary>
	private TelopInfo[]	TELOP_INFO = new TelopInfo[]
	{
		new TelopInfo( string.Empty,			string.Empty,					false ),

		new TelopInfo( "quest",					"start",						false ),
		new TelopInfo( "quest",					"clear",						false ),
		new TelopInfo( "quest",					"gameover",						false ),
		new TelopInfo( "quest",					"friend",						false ),
		new TelopInfo( "quest",					"music_levelup",				false ),
		new TelopInfo( "battle_prefabs",		"cutin_battlestart",			false ),
		new TelopInfo( "battle_prefabs",		"cutin_bossbattlestart",		false ),
		new TelopInfo( "battle_prefabs",		"deck_light",					true ),
		new TelopInfo( "battle_prefabs",		"cutin_carddeck",				false ),
		new TelopInfo( "battle_prefabs",		"cutinstartattack",				false ),
		new TelopInfo( "battle_prefabs",		"countdown_animation",			false ),
		new TelopInfo( "battle_prefabs",		"cutin_magicalskill",			false ),
		new TelopInfo( "battle_prefabs",		"cutin_friendskill",			false ),
		new TelopInfo( "battle_prefabs",		"skillcutin",					false ),
		new TelopInfo( "battle_prefabs",		"PERFECT",						false ),
		new TelopInfo( "battle_prefabs",		"cutin_winLose_win",			false ),
		new TelopInfo( "battle_prefabs",		"cutin_winLose_lose",			true ),
	};

	public MC_Telop( )
	{
	}

	/// <summary>
	/// Tap handler of the touch guard: it replays ePlayTelop, which does nothing when that is NONE,
	/// then hides the guard.
	/// </summary>
	void _onClick( GameObject go )
	{
		play( ePlayTelop );
		hideTouth();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void	init()
	{
		dicTelop		= new Dictionary<string, Telop>();
		ePlayTelop			= E_TELOP.NONE;
		cQuest = GameObject.Find("Quest").GetComponent<Quest>();
	}


	/// <summary>
	/// リリース
	/// </summary>
	public void	release()
	{
		// Destroys every instance and drops its Animator reference before clearing the dictionary;
		// afterwards each telop must be loaded again before play.
		foreach( var t in dicTelop )
		{
			if( t.Value.goTelop ) {
				GameObject.Destroy( t.Value.goTelop );
				t.Value.goTelop = null;
			}
			t.Value.anim = null;
		}
		dicTelop.Clear();
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void update()
	{
		foreach( KeyValuePair<string, Telop> t in dicTelop )
		{
			// Only active telops are checked, and each one needs a non-null anim here. A
			// normalizedTime of 1 or more means the current state on layer 0 has played through
			// once.
			if( t.Value.goTelop.activeInHierarchy )
			{
				if( 1.0f <= t.Value.anim.GetCurrentAnimatorStateInfo(0).normalizedTime ) 
				{
					t.Value.goTelop.SetActive(false);
					// Any finished telop clears ePlayTelop, even if it was not the one played
					// last.
					ePlayTelop = E_TELOP.NONE;
				}
			}
		}
	}

	/// <summary>
	/// タッチガード
	/// </summary>
	public void setup( GameObject goParent )
	{
		// The guard is an image tinted to alpha 0 and anchored from 0,0 to 1,1, with a tap handler
		// attached through addButton_None.
		goTouch = GX_ugUtility.createImage( TOUCH_FILE_NAME, null, Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Common","_Blank_Black") );
		goTouch.GetComponent<RectTransform>().localPosition = Vector3.zero;
		goTouch.GetComponent<RectTransform>().anchorMin		= Vector2.zero;
		goTouch.GetComponent<RectTransform>().anchorMax		= Vector2.one;
		goTouch.GetComponent<Image>().color = new Color( 0f,0f,0f,0f );
		GX_ugUtility.addButton_None( goTouch, _onClick );
	
		GameObject go	= GameObject.Instantiate( Singleton<AssetBundleMng>.getInstance.getAssetBundle("battle_prefabs").LoadAsset( TOUCH_FILE_NAME ) ) as GameObject;
	
		// The touchmessage prefab is shown at half scale on the TELOP sorting layer, parented to
		// the guard, which starts hidden until drawTouth.
		go.transform.localScale = new Vector3( 0.5f, 0.5f, 1f );
		go.GetComponent<SpriteRenderer>().sortingLayerName = "TELOP";

		go.transform.SetParent( goTouch.transform );
		goTouch.SetActive(false);
	}

	/// <summary>
	/// 親の再設定
	/// </summary>
	public void setParent( GameObject goParent )
	{
		foreach( var t in dicTelop )
		{
			// SetParent keeps each instance's world transform, so its local scale is recomputed.
			// Quest-bundle telops are then forced to local scale one, while battle ones keep the
			// recomputed value.
			t.Value.goTelop.transform.SetParent( goParent.transform );
			if ( "quest" == t.Value.sPath ) {
				t.Value.goTelop.transform.localScale = Vector3.one;
			}
		}
		goTouch.transform.SetParent( goParent.transform );
		// A zero sizeDelta makes the guard exactly its anchor span, which covers the whole new
		// parent.
		goTouch.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
	}

	/// <summary>
	/// ロード
	/// </summary>
	public void	load( E_TELOP eTelop )
	{
		if ( E_TELOP.NONE == eTelop ) { return; }

		string path   = TELOP_INFO[(int)eTelop].sFileName;
		string folder = TELOP_INFO[(int)eTelop].sFilePath;
		
		Telop	_telop			= new Telop();
		_telop.sPath			= folder;
		// The prefab is looked up in the bundle named by sFilePath and scaled down uniformly
		// before its materials are set.
		_telop.goTelop			= GameObject.Instantiate( Singleton<AssetBundleMng>.getInstance.getAssetBundle( folder ).LoadAsset( path ) ) as GameObject;
		_telop.goTelop.transform.localScale = new Vector3( 0.457746f, 0.457746f, 0.457746f );
		// The callback moves particle and sprite renderers to the TELOP sorting layer and keeps
		// the first Animator it meets, turning off its root motion. Telops flagged with bAnimEvent
		// get MC_QuestAnimEvent on that same object.
		cQuest.setMaterial_Shader( _telop.goTelop, (int)E_MATERIAL.DEFAULT_TEXT, delegate ( GameObject go ) {
			if ( null != go.GetComponent<ParticleSystem>()) {
				go.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "TELOP";
			}
			if ( null != go.GetComponent<SpriteRenderer>()) {
				go.GetComponent<SpriteRenderer>().sortingLayerName = "TELOP";
			}
			if ( null == _telop.anim) {
				if ( go.GetComponent<Animator>() ) {
					_telop.anim = go.GetComponent<Animator>();
				}
				if ( null != _telop.anim) {
					_telop.anim.applyRootMotion = false;
					if ( TELOP_INFO[ (int)eTelop ].bAnimEvent ) {
						go.AddComponent<MC_QuestAnimEvent>();
					}
				}
			}
			return true;
		});
		_telop.goTelop.SetActive(false);
		// Loading the same telop twice throws, because Dictionary.Add rejects a duplicate key. The
		// instance stays hidden until play.
		dicTelop.Add( path, _telop );
		SingletonMono<ResourceMng>.getInstance.unload(path);
	}

	/// <summary>
	/// 削除
	/// </summary>
	public void	delete( E_TELOP eTelop )
	{
		string path   = TELOP_INFO[(int)eTelop].sFileName;

		if ( E_TELOP.NONE == eTelop ) { return; }

		// Removing an absent key leaves the dictionary unchanged. After removal, play for this
		// telop throws until it is loaded again.
		dicTelop.Remove( path );
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void	play( E_TELOP eTelop)
	{
		string path   = TELOP_INFO[(int)eTelop].sFileName;

		if ( E_TELOP.NONE == eTelop ) { return; }

		// Setting speed to 1 resumes a telop halted by pouse; a telop without an Animator is
		// simply shown.
		ePlayTelop		= eTelop;
		
		dicTelop[path].goTelop.SetActive(true);
		if ( null != dicTelop[path].anim ) {
			dicTelop[path].anim.speed = 1;
		}
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void	play( E_TELOP eTelop, string sSpPath,  Sprite sp)
	{
		string path   = TELOP_INFO[(int)eTelop].sFileName;

		if ( E_TELOP.NONE == eTelop ) { return; }

		ePlayTelop		= eTelop;
		
		dicTelop[path].goTelop.SetActive(true);
		// This overload also swaps the sprite on the child at sSpPath, which must exist and carry
		// a SpriteRenderer.
		dicTelop[path].goTelop.transform.FindChild( sSpPath ).GetComponent<SpriteRenderer>().sprite = sp;;
		if ( null != dicTelop[path].anim ) {
			dicTelop[path].anim.speed = 1;
		}
	}

	/// <summary>
	/// 停止
	/// </summary>
	public void	stop( E_TELOP eTelop)
	{
		string path   = TELOP_INFO[(int)eTelop].sFileName;

		if ( E_TELOP.NONE == eTelop ) { return; }

		dicTelop[path].goTelop.SetActive(false);
	}

	/// <summary>
	/// 一時停止
	/// </summary>
	public void	pouse( E_TELOP eTelop)
	{
		string path   = TELOP_INFO[(int)eTelop].sFileName;

		if ( E_TELOP.NONE == eTelop ) { return; }

		// Pausing freezes the animator, so update never sees normalizedTime reach 1 and the telop
		// stays visible until play or stop. It throws for a telop without an Animator.
		dicTelop[path].anim.speed = 0;
	}

	/// <summary>
	/// テロップ中？
	/// </summary>
	public bool	isPlay( E_TELOP eTelop)
	{
		string path   = TELOP_INFO[(int)eTelop].sFileName;

		if ( E_TELOP.NONE == eTelop ) { return false; }

		// activeInHierarchy is also false when a parent is inactive, so a telop under a hidden
		// parent reports as not playing.
		return dicTelop[path].goTelop.activeInHierarchy;
	}

	/// <summary>
	/// 表示中のテロップがないかチェック
	/// </summary>
	public bool isAnimComplete()
	{
		// Returns true when no loaded telop is active, including when none are loaded at all.
		foreach( var t in dicTelop )
		{
			if( t.Value.goTelop.activeInHierarchy ) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 再生完了したかチェック
	/// </summary>
	public bool	isAnimComplete( E_TELOP eTelop )
	{
		string path   = TELOP_INFO[(int)eTelop].sFileName;

		// NONE and unloaded telops count as complete. Otherwise completion is read from layer 0's
		// normalizedTime, whether or not the telop is visible.
		if ( (E_TELOP.NONE == eTelop) || ( !dicTelop.ContainsKey( path )) ) { return true; }

		return 1.0f <= dicTelop[path].anim.GetCurrentAnimatorStateInfo(0).normalizedTime;
	}

	/// <summary>
	/// 再生中のテロップIDを取得
	/// </summary>
	public E_TELOP	getTelopID()
	{
		return ePlayTelop;
	}

	/// <summary>
	/// 座標を設定
	/// </summary>
	public void	setPos( E_TELOP eTelop, Vector3 vecPos )
	{
		string path = TELOP_INFO[(int)eTelop].sFileName;

		// Unlike play, an unloaded telop is silently ignored here instead of throwing.
		if ( ( eTelop == E_TELOP.NONE ) || ( !dicTelop.ContainsKey( path ) ) ) { return; }

		dicTelop[path].goTelop.transform.localPosition = vecPos;
	}

	/// <summary>
	/// すべての入力を吸収
	/// </summary>
	public void drawTouth()
	{
		// Shows the guard, which takes taps through its button until hideTouth runs or a tap on it
		// hides it.
		goTouch.SetActive( true );
	}

	/// <summary>
	/// 入力の吸収を解除
	/// </summary>
	public void hideTouth()
	{
		goTouch.SetActive(false);
	}

};
