/*
 * Builds and drives the three rotating rhythm circles of a battle and turns the angle at which
 * each one is stopped into a timing grade and bonus values. init must run first, because update,
 * drawBattleCircle and stopRot all call through cQuest. setup creates the circles through
 * addCreate and reads tuning values from MC_CommonSetting. drawBattleCircle then rolls each
 * circle's symbol, size and speed and starts it rotating, update advances the angle every frame
 * during the battle phase, and stopRot grades the stop angle into nJustLv. The getSkillBonus,
 * getAtkBonus and getAtkBoost methods read that nJustLv together with nPerfectCount and
 * fSetCardTime, so they reflect the current round only after stopRot has run for that circle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


//===============================================================
/// <summary>
/// バトル中の回転サークル管理.
/// </summary>
public class MC_BattleCircle
{
	//--- Const ---
	/// <summary>
	/// アセットバンドル内のプレハブ名.
	/// </summary>
	private const string ASSETBUNDLE_NAME = "BattleCircle";

	/// <summary>
	/// アセットバンドルへのパス.
	/// </summary>
	private const string ASSETBUNDLE_PASH = "Graphics/Battle/Prefab/";

	/// <summary>
	/// プレハブでのアセットの名前.
	/// </summary>
	private const string ASSET_NAME_BASE	 	= "Battle_Circle_0";
	private const string SP_NAME_SYMBOL			= "Battle_CircleSymbol_Root_";

	private const string OBJ_NAME_BASE			= "Base";
	private const string OBJ_NAME_ANIM			= "AnimEffect";
	private const string OBJ_NAME_TRAIL			= "Trail";
	private const string OBJ_NAME_SYMBOLPOS		= "SymbolPos";
	private const string OBJ_NAME_SYMBOL		= "Symbol";

	private const int BPM_POPPIPPO = 150;		//ポッピッポ

	//--- Private変数 ---
	private Quest cQuest;						//! クエストマネージャー

	/// <summary>
	/// One entry per circle, in creation order; the index passed to getSymbolData, stopRot,
	/// getWorldPos and the bonus methods is a position in this list, which matches nCircleIdx
	/// because setup adds circles 0, 1 and 2 in that order.
	/// </summary>
	private List<Circle> listCircle;			//円の情報

	/// <summary>
	/// Ids currently in use; _createId appends here, and _removeId moves an id from here to
	/// listEnpty so that it is handed out again before any new id is made.
	/// </summary>
	private List<int> listEntry;				//エントリー
	private List<int> listEnpty;				//Idのストック

	private int nBpm;
	private int nDelaySamplingRate;
	private int nOneBeatSecond;					//BPMよりOnebeatの秒数

	//ボーナス
	private int[] nBonusSymbolRatio;			// ボーナスのカード構成(多分いらない)
	private int[] nSymbolVolumeRatio;			// ボーナスの出現確率から、ランダム判定で使うもの

	/// <summary>
	/// Per-judge-level steps computed in setup: the skill and attack pitches spread the configured
	/// min..max range over levels 0 to CIRCLE_JUDGE_LV_MAX - 1, and statusBonusPitch spreads 0..100
	/// percent the same way.
	/// </summary>
	private float  circleBonusPitch;			//スキルパワー増加値
	private float  fAtkBonusPitch;				//アタック増加値
	private float  statusBonusPitch;			//ステータス増加値

	/// <summary>
	/// Counts GREAT stops since the last drawBattleCircle; once it reaches CIRCLE_NUM, stopRot
	/// plays the perfect telop and the bonus methods add the perfect percentage.
	/// </summary>
	private int nPerfectCount;					//パーフェクトの数

	//リズムカードのランダム要素
	private float	fSetCardTime;							//カード配置までかかった時間
	/// <summary>
	/// Per-frame rotation range in degrees, set in setup; drawBattleCircle draws each circle's
	/// SPEED from it.
	/// </summary>
	private float	fRotSpeedMin;							//最低回転スピード
	private float	fRotSpeedMax;							//最高回転スピード

	private int		nBaseSkillPointBonusMin;					// スキルポイントが最低でもいくつもらえるか
	private int		nBaseSkillPointBonusMax;					// スキルポイントが最高でもいくつもらえるか

	private int		nBaseAtkPointBonusMin;					// 攻撃力が最低でもいくつもらえるか
	private int		nBaseAtkPointBonusMax;					// 攻撃力が最高でもいくつもらえるか

	//--- Private変数 ---
	//定数
	private float				JUST_BEAT_MAX		= 8f;	///ジャストビート最大数
	/// <summary>
	/// Circle n is placed at BASE_POS_CIRCLE + OFFSET_POS_CIRCLE * n, so circles 0, 1 and 2 sit at
	/// x = -200, 0 and 200, all at y = 70.
	/// </summary>
	private Vector3				BASE_POS_CIRCLE		= new Vector3( -200f, 70f, 0f );				//基準となる座標
	private Vector3				OFFSET_POS_CIRCLE	= new Vector3( 200f, 0f, 0f );				//円ごとのずらし幅
	/// <summary>
	/// Grading table ordered by falling angle threshold: stopRot takes the first row whose fDir is
	/// at or below the folded stop angle, and the row index becomes nJustLv. Because the last
	/// threshold is 0, every angle from 0 upward matches some row, and a stop within 20 degrees of
	/// zero lands on the GREAT row.
	/// </summary>
	private JUST_BEAT[]			JUST_BEAT_INFO		= new JUST_BEAT[]
	{
		new JUST_BEAT( 0, 150f,	E_JUST_BEAT.MISS ),
		new JUST_BEAT( 1, 120f,	E_JUST_BEAT.MISS ),
		new JUST_BEAT( 2, 90f,	E_JUST_BEAT.MISS ),
		new JUST_BEAT( 3, 60f,	E_JUST_BEAT.OK ),
		new JUST_BEAT( 4, 45f,	E_JUST_BEAT.OK ),
		new JUST_BEAT( 5, 30f,	E_JUST_BEAT.NICE ),
		new JUST_BEAT( 6, 20f,	E_JUST_BEAT.NICE ),
		new JUST_BEAT( 7, 0f,	E_JUST_BEAT.GREAT ),
	};
	/// <summary>
	/// Indexed by E_JUST_BEAT: column 0 names the gauge effect prefab, and column 1 is the suffix
	/// appended to the symbol name for the symbol effect, so Heart with NICE gives Heart_M. The
	/// MISS row stays empty because stopRot loads effects only for grades above MISS.
	/// </summary>
	private string[][]		JUST_BEAT_EFFECT	= new string[][]
	{
		new string[]{ string.Empty, string.Empty },
		new string[]{ "TrailGauge_OK", "_S" },
		new string[]{ "TrailGauge_NICE", "_M" },
		new string[]{ "TrailGauge_PERFECT", "_L" },
	};
	/// <summary>
	/// Indexed by the symbol's SYMBOL value; symbol 0 (Star) is the only one that adds the volume
	/// bonus in getSkillBonus.
	/// </summary>
	private string[] JUST_BEAT_SYMBOL		= new string[]
	{
		"Star",
		"Note",
		"Heart"
	};
	/// <summary>
	/// Indexed by the symbol's VOLUME value, the same index that selects the entry of
	/// MC_QuestDef.CIRCLE_SYMBOL_BONUS.
	/// </summary>
	private string[] SP_NAME_SYMBOL_VOLUME	= new string[]
	{
		"_N",
		"_S",
		"_SS",
	};
	
	//--- Public定数 ---
	public enum E_BONUS_TYPE
	{
		NORMAL = 0,
		ATK,
		HEAL
		,
	}

	//===============================================================
	/// <summary>コンストラクタ</summary>
	//===============================================================
	public MC_BattleCircle()
	{
		listCircle = new List<Circle>();

		listEntry = new List<int>();
		listEnpty = new List<int>();
	}
	//===============================================================
	/// <summary> デストラクタ </summary>
	//===============================================================
	~MC_BattleCircle()
	{
		listCircle = null;

		listEntry = null;
		listEnpty = null;
	}
	//===============================================================
	/// <summary>IDを生成する</summary>
	//===============================================================
	private int _createId()
	{
		// With no stocked ids, the new id is listEntry.Count + 1, so ids start at 1; otherwise the
		// oldest stocked id is reused first. For example, with 1, 2 and 3 in use, removing 2
		// stocks it, and the next call returns 2 again.
		int nNewId;

		// 空きIDなし
		if (listEnpty.Count == 0)
		{
			// 新しいIDを設定
			nNewId = listEntry.Count + 1;
		}
		else
		{
			nNewId = listEnpty[0];
			listEnpty.RemoveAt(0);
		}

		// エントリー追加
		listEntry.Add( nNewId );

		return nNewId;
	}
	//===============================================================
	/// <summary>削除した物をエンプティリストに移動させる</summary>
	//===============================================================
	private void _removeId( int nId )
	{
		// Stocked ids are handed out again by _createId in the order they were removed.
		listEntry.Remove( nId );
		listEnpty.Add( nId );
	}
	//===============================================================
	/// <summary>初期化</summary>
	//===============================================================
	public void init()
	{
		// Relies on a scene object named Quest that carries a Quest component.
		cQuest = GameObject.Find( "Quest" ).GetComponent<Quest>();
	}
	//===============================================================
	/// <summary>セットアップ</summary>
	//===============================================================
	public void setup( List<L_TEMP_BATTLE_SYMBOL> cLBattleSymbol )
	{
		// Always creates three circles; when fewer than three symbols are given, the rest are
		// created with null and receive a default symbol in addCreate.
		for ( int i = 0; i < 3; ++i )
		{
			if ( i < cLBattleSymbol.Count )
			{
				addCreate( i, cLBattleSymbol[i] );
			}
			else
			{
				addCreate( i, null );
			}
		}

		//シンボルボーナス確率のセットアップ
		int.TryParse( Singleton< MC_CommonSetting >.getInstance.Get( "BATTLE_BONUS_VLOUME_VALUE_MINOR"), out MC_QuestDef.CIRCLE_SYMBOL_BONUS[0] );
		int.TryParse( Singleton< MC_CommonSetting >.getInstance.Get( "BATTLE_BONUS_VLOUME_VALUE_MIDDLE"), out MC_QuestDef.CIRCLE_SYMBOL_BONUS[1] );
		int.TryParse( Singleton< MC_CommonSetting >.getInstance.Get( "BATTLE_BONUS_VLOUME_VALUE_LARGE"), out MC_QuestDef.CIRCLE_SYMBOL_BONUS[2] );

		//円の回転スピードのセットアップ
		fRotSpeedMin		= ( 360 / Application.targetFrameRate ) * 0.75f;
		fRotSpeedMax		= ( 360 / Application.targetFrameRate ) * 1.5f;

		//スキルポイント増加値のセットアップ
		int.TryParse( Singleton< MC_CommonSetting >.getInstance.Get("BATTLE_BASE_SKILL_POINT_BONUS_MIN"), out nBaseSkillPointBonusMin );
		int.TryParse( Singleton< MC_CommonSetting >.getInstance.Get("BATTLE_BASE_SKILL_POINT_BONUS_MAX"), out nBaseSkillPointBonusMax );
		// Example: a min of 10, a max of 45 and a judge-level max of 8 give a pitch of 35 / 7 = 5
		// per level.
		circleBonusPitch = (float)( nBaseSkillPointBonusMax - nBaseSkillPointBonusMin ) / (float)(MC_QuestDef.CIRCLE_JUDGE_LV_MAX - 1 );

		//攻撃力増加値のセットアップ
		int.TryParse( Singleton< MC_CommonSetting >.getInstance.Get("BATTLE_BASE_ATK_POINT_BONUS_MIN"), out nBaseAtkPointBonusMin );
		int.TryParse( Singleton< MC_CommonSetting >.getInstance.Get("BATTLE_BASE_ATK_POINT_BONUS_MAX"), out nBaseAtkPointBonusMax );
		fAtkBonusPitch = (float)( nBaseAtkPointBonusMax - nBaseAtkPointBonusMin ) / (float)(MC_QuestDef.CIRCLE_JUDGE_LV_MAX - 1 );

		//ステータス増加値のセットアップ
		statusBonusPitch = 100.0f / ( MC_QuestDef.CIRCLE_JUDGE_LV_MAX - 1 );
	}
	//===============================================================
	/// <summary>追加処理</summary>
	//===============================================================
	public void addCreate( int nCircleNum, L_TEMP_BATTLE_SYMBOL cLBattleSymbol )
	{
		Object cPrefab;

		//新規リストの作成
		Circle entry = new Circle();

		//--- プリフェーブオブジェクト ---
		var myBundle = Singleton< AssetBundleMng >.getInstance.getAssetBundle( "quest" );
		cPrefab = myBundle.LoadAsset( ASSETBUNDLE_NAME );
		entry.nId		= _createId();
		entry.eState	= E_STATE.STOP;
		entry.nCircleIdx		= nCircleNum;
		entry.fCircleAngle		= 0f;
		entry.goCircle			= (GameObject)Object.Instantiate( cPrefab );
		// The base sprite is chosen by circle number, so circle 0 shows Battle_Circle_01.png and
		// circle 2 shows Battle_Circle_03.png.
		entry.goCircle.transform.FindChild( OBJ_NAME_BASE ).GetComponent<Image>().sprite = Singleton< GX_Sprite >.getInstance.getSprite( "MC_SP_Quest", ASSET_NAME_BASE + ( nCircleNum + 1 ) + ".png" );
		entry.goTrail			= entry.goCircle.transform.FindChild( OBJ_NAME_TRAIL ).gameObject;
		entry.goHitEffect		= entry.goCircle.transform.FindChild( OBJ_NAME_ANIM ).gameObject;
		entry.goHitEffect.SetActive( false );
		// Parenting happens before localPosition and localScale are set below, so those values are
		// relative to CircleArea.
		entry.goCircle.transform.SetParent( GameObject.Find("Battle_UI/PlayerArea/CircleArea").transform );
		entry.goSymbol			= entry.goCircle.transform.FindChild( OBJ_NAME_SYMBOL ).gameObject;

		//リズムのシンボルの割り当て
		entry.cLBattleSymbol					= cLBattleSymbol;
		// A null symbol is replaced by a fresh one tagged with this circle's id, so later code can
		// read cLBattleSymbol without null checks.
		if ( entry.cLBattleSymbol == null )
		{
			entry.cLBattleSymbol			= new L_TEMP_BATTLE_SYMBOL();
			entry.cLBattleSymbol.CIRCLE_ID	= entry.nId;
		}

		//--- プレハブ情報の設定 ---
		entry.goCircle.transform.localPosition = BASE_POS_CIRCLE + ( OFFSET_POS_CIRCLE * entry.nCircleIdx );
		entry.goCircle.transform.localScale = Vector3.one;
		MC_Master.actAllGameObject( entry.goCircle, ( GameObject go ) =>
		{
			if ( go.GetComponent<Renderer>() ){ go.GetComponent<Renderer>().sortingLayerName		= "FG"; }
		}, true );
		// Circles start hidden and in STOP; drawBattleCircle shows them and starts rotation.
		entry.goCircle.SetActive( false );
		entry.goHitEffect.SetActive( false );

		//リストに追加
		listCircle.Add( entry );

		//--- アセットバンドルの削除 ---
		SingletonMono< ResourceMng >.getInstance.unload( ASSETBUNDLE_NAME );
	}
	//===============================================================
	/// <summary>更新処理</summary>
	//===============================================================
	public void update()
	{
		//バトルタイム中以外は処理しない(カード選択中とか)
		if ( !cQuest.isBattlePhase() ){ return; }

		// Only ROT circles move; STOP circles keep their last angle, which stopRot grades and from
		// which the next rotation continues.
		foreach ( var entry in listCircle )
		{
			switch ( entry.eState )
			{
			case E_STATE.ROT:
				{
					//円を回転
					entry.fCircleAngle -= entry.cLBattleSymbol.SPEED;
					// The angle falls by SPEED each frame and wraps back into 0..360, so 3 - 6 =
					// -3 becomes 357; this holds while SPEED stays below 360.
					if ( entry.fCircleAngle < 0 ){ entry.fCircleAngle += 360; }
					entry.goTrail.transform.localRotation = Quaternion.Euler( 0f, 0f, entry.fCircleAngle );

					//シンボルの位置を軌跡に合わせる
					entry.goSymbol.transform.position = entry.goTrail.transform.FindChild( OBJ_NAME_SYMBOLPOS ).position;

					//エフェクトを角度で制御
					if ( !entry.goHitEffect.activeInHierarchy && entry.fCircleAngle < 20f) {
						entry.goHitEffect.SetActive(true);
                    }

                    // This check runs after the switch-on above in the same frame, so an effect
                    // switched on between 10 and 20 degrees is switched off at once. It stays
                    // visible from 10 degrees downward until its animation reaches normalizedTime
                    // 1 or the wrapped angle falls into the 10–90 range.
                    if (1.0f <= entry.goHitEffect.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime ||
                        10f < entry.fCircleAngle && entry.fCircleAngle < 90f)
                    {
                        entry.goHitEffect.SetActive(false);
                    }
				}
				break;
			}
		}
	}
	//===============================================================
	/// <summary>ジャストビートシンボルを取得</summary>
	//===============================================================
	public L_TEMP_BATTLE_SYMBOL getSymbolData( int nIdx )
	{
		// Returns the circle's own symbol object, so changes the caller makes to it show up in
		// later drawing and grading.
		return listCircle[nIdx].cLBattleSymbol;
	}
	//===============================================================
	/// <summary>ジャストビートを描画</summary>
	//===============================================================
	public void drawBattleCircle()
	{
		// Each round re-rolls symbol, volume and speed for every circle and then resets the
		// perfect count and quick time; the angle is not reset, so rotation resumes from where
		// each circle last stopped.
		foreach ( var entry in listCircle )
		{
			//ランダム抽選部分----------------------------------------------
			//シンボルを選出
			entry.cLBattleSymbol.SYMBOL	= cQuest.getBonusSymbol();
			//ボリュームを選出
			entry.cLBattleSymbol.VOLUME	= cQuest.getBonusVolume();
			//回転率を設定
			entry.cLBattleSymbol.SPEED	= Random.Range( fRotSpeedMin, fRotSpeedMax );
			//---------------------------------------------------------------

			//シンボルの位置を軌跡に合わせる
			entry.goSymbol.transform.position = entry.goTrail.transform.FindChild( OBJ_NAME_SYMBOLPOS ).position;

			//Imageを差し替え
			entry.goSymbol.GetComponent<Image>().sprite = Singleton< GX_Sprite >.getInstance.getSprite( "MC_SP_Quest", SP_NAME_SYMBOL + JUST_BEAT_SYMBOL[ entry.cLBattleSymbol.SYMBOL ] + SP_NAME_SYMBOL_VOLUME[ entry.cLBattleSymbol.VOLUME ] + ".png" );
			// The sprite name joins root, symbol and volume, so SYMBOL 1 and VOLUME 2 give
			// Battle_CircleSymbol_Root_Note_SS.png; getBonusSymbol and getBonusVolume must return
			// 0 to 2 to stay inside both arrays.
			entry.goSymbol.GetComponent<Image>().SetNativeSize();

			//回転開始
			entry.eState = E_STATE.ROT;
			entry.goCircle.SetActive( true );
		}

		//カウントをクリア
		nPerfectCount	= 0;
		// 1.0f is kept until setQuickTime supplies the card-setting time; the bonus methods
		// compare it with CIRCLE_QUICK_TIME.
		fSetCardTime	= 1.0f;
	}
	//===============================================================
	/// <summary>ジャストビートを隠す</summary>
	//===============================================================
	public void hideBattleCircle()
	{
		// Only hides the circles; eState is untouched, so rotating circles keep advancing in
		// update while hidden.
		foreach ( var entry in listCircle )
		{
			entry.goCircle.SetActive( false );
		}
	}
	//===============================================================
	/// <summary>ジャストビートを止める</summary>
	//===============================================================
	public void stopBattleCircle()
	{
		foreach ( var entry in listCircle )
		{
			// Stops rotation without grading, sound or hiding; stopRot is the path that grades a
			// single circle.
			if ( entry.eState == E_STATE.STOP ){ continue; }
			entry.eState = E_STATE.STOP;
		}
	}
	//===============================================================
	/// <summary>座標を取得</summary>
	//===============================================================
	public Vector3 getWorldPos( int nAttackPoint )
	{
		// The argument is a circle index into listCircle, and the result is a world-space
		// position.
		return listCircle[nAttackPoint].goCircle.transform.position;
	}
	//==============================================================
	/// <summary> QuickTime時間を決定</summary>
	//==============================================================
	public void setQuickTime(float fTime)
	{
		fSetCardTime = fTime;
	}
	//==============================================================
	/// <summary>回転の停止処理</summary>
	//==============================================================
	public void stopRot(int nIdx)
	{
		Circle pCircle			= listCircle[nIdx];
		var myBundle = Singleton< AssetBundleMng >.getInstance.getAssetBundle( "battle_prefabs" );
		pCircle.eState			= E_STATE.STOP;
		float fAngle			= pCircle.fCircleAngle;

		//180°以上の場合は方向に合わせる
		if ( 180f < pCircle.fCircleAngle ) { fAngle = 360f - fAngle; }
		//計算してレベルを参照
		for( int i = 0;  i < JUST_BEAT_MAX; ++i )
		{
			// Example: a stop at 350 degrees folds to 10, and the first row at or below 10 is
			// index 7 (0 degrees, GREAT). A stop at 100 matches index 2 (90 degrees, MISS). A stop
			// at exactly 180 is not folded and matches index 0.
			if ( JUST_BEAT_INFO[i].fDir <= fAngle )
			{
				pCircle.nJustLv = i;
				break;
			}
		}
		//レベルに応じたSEを鳴らす
		cQuest.playBattleSE((MC_QuestDef.E_BATTLE_SE)(MC_QuestDef.E_BATTLE_SE.S_HIT0 + JUST_BEAT_INFO[pCircle.nJustLv].nLv));

		// MISS is 0, so only OK, NICE and GREAT spawn effects and can count toward a perfect
		// round; the hit SE above plays for every grade, offset from S_HIT0 by the row's nLv.
		if ( 0 <  (int)JUST_BEAT_INFO[pCircle.nJustLv].eJust )
		{
			//ジャスト演出を作る
			Object goJust = myBundle.LoadAsset( JUST_BEAT_EFFECT[ (int)JUST_BEAT_INFO[ pCircle.nJustLv ].eJust ][0] );
			GameObject go = (GameObject)Object.Instantiate( goJust );
			go.transform.localScale = new Vector3( 0.457746f, 0.457746f, 0.457746f );
			go.transform.SetParent( pCircle.goCircle.transform );
			go.transform.localPosition = new Vector3( 0, 150f, 0 );
			MC_Master.actAllGameObject( go, ( GameObject obj) =>
			{
				if ( obj.GetComponent<Renderer>() ){ obj.GetComponent<Renderer>().sortingLayerName = "FG"; }
			}, true );

			// Both effects are parented to the circle and removed on a timer: the gauge effect
			// after 2 seconds and the symbol effect below after 1.
			Object.Destroy( go, 2.0f );

			//シンボル演出を作る
			goJust = myBundle.LoadAsset( JUST_BEAT_SYMBOL[ pCircle.cLBattleSymbol.SYMBOL ] + JUST_BEAT_EFFECT[ (int)JUST_BEAT_INFO[ pCircle.nJustLv ].eJust ][1] );
			go = (GameObject)Object.Instantiate( goJust );
			go.transform.localScale = new Vector3( 0.457746f, 0.457746f, 0.457746f );
			go.transform.SetParent( pCircle.goCircle.transform );
			go.transform.localPosition = Vector3.zero;
			MC_Master.actAllGameObject( go, ( GameObject obj) =>
			{
				if ( obj.GetComponent<Renderer>() ){ obj.GetComponent<Renderer>().sortingLayerName = "FG"; }
			
			}, true );
			Object.Destroy( go, 1.0f );

			//GREATだったらパーフェクトカウント
			if ( JUST_BEAT_INFO[ pCircle.nJustLv ].eJust == E_JUST_BEAT.GREAT )
			{
				// Fires on the GREAT that brings the count to CIRCLE_NUM; drawBattleCircle resets
				// the count at the start of each round.
				if (MC_QuestDef.CIRCLE_NUM <= ++nPerfectCount)
				{
					//パーフェクト演出
					cQuest.cTelop.play( MC_Telop.E_TELOP.BATTLE_PARFECT );
					cQuest.playBattleSE( MC_QuestDef.E_BATTLE_SE.S_PERFECT );
				}
			}
		}

		listCircle[nIdx] = pCircle;
	}
	//===============================================================
	/// <summary>シンボルによるボーナス値を取得する</summary>
	//===============================================================
	public int getSkillBonus( int nIdx )
	{
		int nRetValue		= 0;
		Circle pCircle		= listCircle[nIdx];
		// The base value is the configured minimum plus the level pitch times nJustLv, rounded up,
		// and fPlus collects percentages on top. For example, a base of 45 with a 20 percent total
		// gives 45 + 9 = 54, truncated to int.
		float fBuff			= nBaseSkillPointBonusMin + Mathf.CeilToInt( circleBonusPitch * pCircle.nJustLv );
		float fPlus			= 0f;

		//バフ判断
		if (pCircle.cLBattleSymbol.SYMBOL == 0 ) { fPlus += MC_QuestDef.CIRCLE_SYMBOL_BONUS[ pCircle.cLBattleSymbol.VOLUME ]; };
		// Only symbol 0 (Star) adds the volume-dependent bonus; a card time below
		// CIRCLE_QUICK_TIME adds the quick bonus, and a perfect round adds the perfect percentage,
		// which is read from settings on each call.
		if( fSetCardTime < MC_QuestDef.CIRCLE_QUICK_TIME ) { fPlus += MC_QuestDef.CIRCLE_QUICK_BONUS; }
		if (MC_QuestDef.CIRCLE_NUM <= nPerfectCount)
		{
			int nBuff;
			int.TryParse( Singleton< MC_CommonSetting >.getInstance.Get("BATTLE_PERFECT_BONUS_VALUE"), out nBuff );
			fPlus += nBuff;
		}
		
		//計算
		nRetValue = (int)( fBuff + fBuff * fPlus / 100f );

		//機能デバッガが有効化するとボーナス値が増加する
		if ( cQuest.bDebugMode[2] ){ nRetValue += 200; }
		return nRetValue;
	}
	//===============================================================
	/// <summary>シンボルによるボーナス値を取得する</summary>
	//===============================================================
	public int getAtkBonus( int nIdx, int nBaseValue )
	{
		int nRetValue		= 0;
		Circle pCircle		= listCircle[nIdx];
		// Here the volume bonus sets the base as a percentage of nBaseValue, the symbol kind is
		// not checked, and the judge level adds statusBonusPitch percent per level. For example,
		// nBaseValue 200 with a volume bonus of 10 gives 20; with a pitch near 14.29 at level 3,
		// ceil(42.86) = 43, so the result is (int)(20 + 8.6) = 28.
		float fBuff			= Mathf.CeilToInt( nBaseValue * ( MC_QuestDef.CIRCLE_SYMBOL_BONUS[ pCircle.cLBattleSymbol.VOLUME ] / 100f ) );
		float fPlus			= Mathf.CeilToInt( statusBonusPitch * pCircle.nJustLv );

		//バフ判断
		if( fSetCardTime < MC_QuestDef.CIRCLE_QUICK_TIME ) { fPlus += MC_QuestDef.CIRCLE_QUICK_BONUS; }
		if (MC_QuestDef.CIRCLE_NUM <= nPerfectCount)
		{
			int nBuff;
			int.TryParse( Singleton< MC_CommonSetting >.getInstance.Get("BATTLE_PERFECT_BONUS_VALUE"), out nBuff );
			fPlus += nBuff;
		}

		//計算
		nRetValue = (int)( fBuff + fBuff * fPlus / 100f );
		return nRetValue;
	}
	//===============================================================
	/// <summary>シンボルによるボーナス値を取得する</summary>
	//===============================================================
	public int getAtkBoost( int nIdx, int nAtk )
	{
		Circle pCircle		= listCircle[nIdx];
		// fParam is a percentage of nAtk: the minimum plus ceil(pitch * level). For example,
		// fParam 12 on nAtk 250 gives ceil(30) = 30; the return value is the amount added, not the
		// new attack.
		float fParam 		= nBaseAtkPointBonusMin + Mathf.CeilToInt( fAtkBonusPitch * pCircle.nJustLv );
		int nAdd			= Mathf.CeilToInt( nAtk * fParam / 100.0f );
		return nAdd;
	}

	//==============================================================
	/// <summary>
	/// バフの最大値下限値を確認するためのテスト.
	/// </summary>
	//==============================================================
	public int testSkillBonus()
	{
		int nRetValue		= 0;
		// Evaluates every judge level against circle 0 with the largest volume bonus, but each
		// pass overwrites nRetValue, so only the value for level CIRCLE_JUDGE_LV_MAX - 1 is
		// returned.
		Circle pCircle		= listCircle[0];

		for( int i = 0; i < MC_QuestDef.CIRCLE_JUDGE_LV_MAX; ++i )
		{

			float fBuff			= nBaseSkillPointBonusMin + Mathf.CeilToInt( circleBonusPitch * i );
			float fPlus			= 0f;

			//バフ値の計算(Quick、シンボル)
			if (pCircle.cLBattleSymbol.SYMBOL == 0 ) { fPlus += MC_QuestDef.CIRCLE_SYMBOL_BONUS[ 2 ]; };
			if( fSetCardTime < MC_QuestDef.CIRCLE_QUICK_TIME ) { fPlus += MC_QuestDef.CIRCLE_QUICK_BONUS; }
			//パーフェクト
			if (MC_QuestDef.CIRCLE_NUM <= nPerfectCount)
			{
				int nBuff;
				int.TryParse( Singleton< MC_CommonSetting >.getInstance.Get("BATTLE_PERFECT_BONUS_VALUE"), out nBuff );
				fPlus += nBuff;
			}
			
			//計算
			nRetValue = (int)( fBuff + fBuff * fPlus / 100f );
		}

		//機能デバッガが有効化するとボーナス値が増加する
		if ( cQuest.bDebugMode[2] ){ nRetValue += 200; }
		return nRetValue;
	}

	//--- クラス ---
	class Circle
	{
		public int nId;
		public E_STATE eState;
		public int nCircleIdx;
		/// <summary>
		/// Degrees in 0..360, falling while rotating; angles near 0 or 360 grade as GREAT.
		/// </summary>
		public float fCircleAngle;
		public GameObject goCircle;
		public GameObject goTrail;
		public GameObject goSymbol;
		public GameObject goHitEffect;
		public L_TEMP_BATTLE_SYMBOL cLBattleSymbol;
		/// <summary>
		/// Row index into JUST_BEAT_INFO set by stopRot; it is 0, the MISS row, until the circle is
		/// first stopped, and it keeps its value across rounds until the next stopRot.
		/// </summary>
		public int nJustLv;
	}
	/// <summary>
	/// nLv offsets the hit SE from S_HIT0, fDir is the lowest folded angle that still matches the
	/// row, and eJust selects the effect row.
	/// </summary>
	class JUST_BEAT
	{
		public int nLv;
		public float fDir;
		public E_JUST_BEAT eJust;
		public JUST_BEAT( int nLv, float fDir, E_JUST_BEAT eJust )
		{
			this.nLv	= nLv;
			this.fDir	= fDir;
			this.eJust	= eJust;
		}
	}
	//--- 列挙型 ---
	//---状態---
	enum E_STATE
	{
		ROT = 0,
		STOP,
	}
	enum E_JUST_BEAT
	{
		MISS = 0,
		OK,
		NICE,
		GREAT,
		MAX,
	}
}
