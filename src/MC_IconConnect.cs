/*
	MC_IconConnect.cs
	通信時アイコン管理クラス
*/

using UnityEngine;

// --------------------------------------------------
// クラス定義
// --------------------------------------------------
public class MC_IconConnect : Singleton<MC_IconConnect> {
	enum E_PHASE {
		HIDE,
		DRAW_START,
		DRAW,
		DRAW_END,
		MAX,
	};		// 状態
	float _CHARA_SCALE_MAX	= 0.5f;		// キャラクタ表示アニメーションの拡大率
	float _CHARA_SCALE_TIME	= 0.12f;	// キャラクタ表示アニメーションの速度（秒）
	
	GameObject	goConnect;					// 通信アイコン
	GameObject	goCharacter;				// キャラクタ
	E_PHASE		ePhase;						// 状態管理
	/// <summary>
	/// Count of outstanding display requests: draw() adds one, and hide() takes one away but never
	/// goes below zero. The icon stays up while the count is above zero.
	/// </summary>
	int			nDrawCount;					// 表示中のリクエスト数
	float		fScaleStartTime;			// 拡大/縮小の開始時の時間

	//コンストラクタ
	public MC_IconConnect() {
	}
	//初期化処理
	public void init() {
		// If no object named "Connecting" exists, init returns before setting any field.
		if( !GameObject.Find("Connecting") ) {
			return;
		}
		nDrawCount = 0;
		fScaleStartTime = 0.0f;

		goConnect = GameObject.Find("Connecting");
		goCharacter = GameObject.Find("Connecting/Melopie_Jump");
		goConnect.SetActive(false);
	}
	//削除処理
	public void remove() {
	}
	//更新
	public void update() {
		switch( ePhase ){
		case E_PHASE.HIDE:
			if(nDrawCount == 0)
			{
				return;
			}
			// The icon is shown once the count first becomes nonzero. The character starts at zero
			// scale, and the start time is recorded for the grow step.
			goConnect.SetActive(true);
			goCharacter.transform.localScale = Vector3.zero;
			fScaleStartTime = Time.time;
			ePhase = E_PHASE.DRAW_START;
			break;
			
		case E_PHASE.DRAW_START:
			//0％から_CHARA_SCALE_MAXまで_CHARA_SCALE_TIME秒かけて拡大する
			float fBuffScaleStart = _CHARA_SCALE_MAX * ((Time.time - fScaleStartTime ) / _CHARA_SCALE_TIME);
			// The scale grows linearly. For example, 0.06 s after the start it is 0.5 * (0.06 /
			// 0.12) = 0.25. Once 0.12 s have passed it is clamped to 0.5 and the phase moves to
			// DRAW.
			if( _CHARA_SCALE_MAX <= fBuffScaleStart ) {
				fBuffScaleStart = _CHARA_SCALE_MAX;
				ePhase = E_PHASE.DRAW;
			}
			goCharacter.transform.localScale = new Vector3(fBuffScaleStart, fBuffScaleStart, 1.0f);
			break;
		
		case E_PHASE.DRAW:
			//通信終了だったら縮小へ移行
			if( nDrawCount > 0 ) {
				return;
			}
			fScaleStartTime = Time.time;
			ePhase = E_PHASE.DRAW_END;
			break;
			
		case E_PHASE.DRAW_END:
			//_CHARA_SCALE_MAXから0％まで_CHARA_SCALE_TIME秒かけて縮小する
			float fBuffScaleEnd = _CHARA_SCALE_MAX * ((_CHARA_SCALE_TIME - (Time.time - fScaleStartTime )) / _CHARA_SCALE_TIME);
			// The scale shrinks linearly from 0.5 over 0.12 s. For example, 0.03 s in gives 0.5 *
			// (0.09 / 0.12) = 0.375. This phase does not read nDrawCount, so a draw() during the
			// shrink lets it finish, and HIDE shows the icon again on the next update.
			goCharacter.transform.localScale = new Vector3(fBuffScaleEnd, fBuffScaleEnd, 1.0f);
			if( fBuffScaleEnd <= 0.0f ) {
				fBuffScaleEnd = 0.0f;
				ePhase = E_PHASE.HIDE;
				goConnect.SetActive(false);
			}
			break;
		}
	}
	
	//表示
	public void draw() {
		nDrawCount++;
	}
	//非表示
	public void hide(bool bForcing = false) {
		// A normal hide releases one request. A forced hide drops every pending request, so DRAW
		// starts the shrink on the next update however many draw() calls are outstanding.
		if( false == bForcing ) {
			if(nDrawCount > 0)
			{
				nDrawCount--;
			}
		} else {
			nDrawCount = 0;
		}
	}
	//表示状態かどうかの確認
	public bool isDraw() {
		// Stays true through the whole DRAW_END shrink, because the root is only deactivated when
		// the scale reaches zero.
		return goConnect.activeInHierarchy;
	}
	//ステートの取得
	public int getState() {
		return (int)ePhase;
	}
	
}
