/*
 * Runs a horizontally scrolling banner carousel with a matching row of page dots. Start runs
 * initBanner, which builds one banner and one dot per home-banner record that is active now,
 * orders them, and sets isInit. LateUpdate then snaps the content to its resting x and keeps the
 * auto-rotation coroutine startRotate scheduled while nothing is touched. The touch handlers
 * (OnTouchBanner, OnDragBanner, OffTouchBanner) drag the content and decide in WaitBackAnim how
 * many banners to advance. Every advance goes through moveBanner and CenterOn, which update
 * showingBannerIndex, reorder the banner children and refresh the dots.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class SlideBanner : MonoBehaviour{
	#region Properties
	private List<GameObject> bannerObjList = new List<GameObject> ();
	private List<Button> bannerButtonList = new List<Button>();
	private List<GameObject> dotObjList = new List<GameObject>();

	private GameObject bannersObj;
	private GameObject dotsAreaObj;

	private GameObject bannerScrollBar;
	private GameObject	scrollContent;

	/// <summary>
	/// Width in local units of one banner step; every snap target and animation speed is a multiple
	/// of it.
	/// </summary>
	private float _fMoveDistance = 260.0f;
	/// <summary>
	/// Seconds an animation takes to cover one _fMoveDistance; per-frame step is _fMoveDistance *
	/// deltaTime / _fMoveTime.
	/// </summary>
	private float _fMoveTime		= 0.2f;

	/// <summary>
	/// Quick-swipe thresholds checked in WaitBackAnim: accumulated drag distance must exceed
	/// fSwipeLimitDistance and accumulated time must stay under fSwipeLimitTime.
	/// </summary>
	private float fSwipeLimitDistance = 0.15f;
	private float fSwipeLimitTime		 = 0.3f;

	private int showingBannerIndex;

	private bool isScrolling;

	private int bannerCount;

	/// <summary>
	/// Resting x of the content: 0 for an odd banner count, half a step (130) for an even one; set
	/// by initBanner.
	/// </summary>
	private float contentCorrectPos;
	private bool isGetCorrectPos;

	private bool isInit;

	/// <summary>
	/// True from the moment LateUpdate schedules startRotate until CenterOn finishes or a drag
	/// begins; prevents LateUpdate from restarting the timer every frame.
	/// </summary>
	private bool isWaitRotate;

	private Vector3 v3StartPos = Vector3.zero;
	private Vector3 v3EndPos = Vector3.zero;

	private Vector3 _v3BeforePos;
	private Vector3 _v3AfterPos;

	private float fSwipeDistance;
	private float fSwipeTime;
	private int fSwipeDir;
	/// <summary>
	/// Set while a finger or mouse is down and until WaitBackAnim finishes its settle animation;
	/// blocks auto-rotation.
	/// </summary>
	private bool isTouchFlag;

	private const string Path_MyRoom_Prefabs_Hierarchy = "Graphics/Home/Prefab/";
	private const string Const_Base_EventBannerObj = "BannerNode";
	private const string	Const_Base_DotObj					 = "Base_DotObj";
	private const string	Const_Banners							 = "Banner";
	private const string	Const_DotsArea						 = "DotsArea";
	private const string	Const_EventBanner					 = "EventBanner";
	private const string	Const_Dot									 = "Dot";
	private const string  Const_EnableDot					 = "EnableDot";
	private const string  Const_DisableDot					 = "DisableDot";

	/// <summary>
	/// Coroutine name used with StartCoroutine/StopCoroutine; stopping by string only affects
	/// coroutines started by that string, which is how startRotate is always started here.
	/// </summary>
	private const string Method_startRotate = "startRotate";

	#endregion  Properties
	#region UnityMethods
	void Awake(){
		
	}

	void Start(){
		StartCoroutine( initBanner () );
	}

	void OnDestroy() {
		StopCoroutine ( Method_startRotate );
	}

	void Update () {

	}

	private void LateUpdate()
	{
		// Nothing happens until initBanner has finished building the banners.
		if ( !isInit ) return;
		if ( !isGetCorrectPos )
		{
			// One-time snap to the resting x on the first frame after init.
			scrollContent.GetComponent<RectTransform> ().localPosition = new Vector3 ( contentCorrectPos, 0, 0);
			isGetCorrectPos = true;
		}
		else
		{
			if ( !isTouchFlag && !isWaitRotate)
			{
				isWaitRotate = true;
				// Restarting by name ensures only one rotation timer runs at once.
				StopCoroutine ( Method_startRotate );
				StartCoroutine ( Method_startRotate );
			}
		}
	}

	/// <summary>
	/// Has no yield that waits, so it runs to completion inside the StartCoroutine call in Start;
	/// any early yield break leaves isInit false and LateUpdate idle.
	/// </summary>
	IEnumerator initBanner()
	{
		AssetBundle _assetBundle = null;
		Sprite	_sprite = null;

		scrollContent = transform.FindChild ( "ScrollContent" ).gameObject;

		showingBannerIndex = 0;

		dotsAreaObj	= transform.parent.transform.FindChild ( Const_DotsArea ).gameObject;
		if ( dotsAreaObj == null ) yield break;

		bannersObj	= transform.FindChild ( "ScrollContent" ).gameObject;
		if ( bannersObj == null ) yield break;

		//ドットオブジェクトのbaseオブジェクトを生成
		GameObject baseDotPrefab = Resources.Load( Path_MyRoom_Prefabs_Hierarchy + Const_Base_DotObj ) as GameObject;
		if ( baseDotPrefab == null )
			yield break;

		// Template dot: clones inherit its sprites and hidden state, then the template is
		// destroyed after all clones are made.
		GameObject baseDotObj = GameObject.Instantiate( baseDotPrefab );
		baseDotObj.transform.localScale = Vector3.one;

		baseDotObj.transform.SetParent ( dotsAreaObj.transform );

		Image enableSprite = baseDotObj.transform.FindChild (Const_EnableDot).gameObject.GetComponent<Image> ();
		Image disableSprite = baseDotObj.transform.FindChild (Const_DisableDot).gameObject.GetComponent<Image> ();

		_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle ( "uiparts" );

		_sprite = null;
		_sprite = _assetBundle.LoadAsset <Sprite> ( string.Format ( "{0}.png", "_UI_PageDot_Disable" ) );
		if ( _sprite != null )
		{
			disableSprite.sprite = _sprite;
		}

		_sprite = null;
		_sprite = _assetBundle.LoadAsset <Sprite> ( string.Format ( "{0}.png", "_UI_PageDot_Enable" ) );
		if ( _sprite != null )
		{
			enableSprite.sprite = _sprite;
		}

		// Dots start hidden on both images; SetDotView turns on the right one later.
		enableSprite.enabled = false;
		disableSprite.enabled = false;

		//バナーオブジェクトのbaseオブジェクトを生成
		GameObject baseBannerPrefab = Resources.Load( Path_MyRoom_Prefabs_Hierarchy + Const_Base_EventBannerObj ) as GameObject;
		if ( baseBannerPrefab == null || bannersObj == null)
			yield break;

		GameObject baseBannerObj = GameObject.Instantiate( baseBannerPrefab );
		baseBannerObj.transform.localScale = Vector3.one;

		baseBannerObj.transform.SetParent ( bannersObj.transform );
		baseBannerObj.transform.localScale = Vector3.one;

		List<M_HOME_BANNER> mHomeBannerOriginalList;
		mHomeBannerOriginalList = Singleton<MC_LocalData>.getInstance.loadData<M_HOME_BANNER>( null, MC_LocalData.E_CONDITION.AND );

		DateTime nowDate = DateTime.Now;
		List<M_HOME_BANNER> mHomeBannerList = new List<M_HOME_BANNER>();

		foreach(M_HOME_BANNER mHomeBannerOriginal in mHomeBannerOriginalList)
		{
			// start_dateが不正の場合は必ず入るように
			DateTime startDate;
			if( DateTime.TryParse(mHomeBannerOriginal.START_DATE, out startDate) == false){
				startDate = DateTime.MinValue;
			}
			// end_dateが不正の場合は終了日時を設定しない
			DateTime endDate;
			if(DateTime.TryParse(mHomeBannerOriginal.END_DATE, out endDate) == false){
				endDate = DateTime.MaxValue;
			}
			// Both bounds are inclusive, so a record ending exactly now is still shown.
			if(startDate <= nowDate && nowDate <= endDate){
				mHomeBannerList.Add(mHomeBannerOriginal);
			}
		}

		if (mHomeBannerList != null && mHomeBannerList.Count > 0) {
			// Ascending ORDER_NUM; ties put the higher BANNER_ID first.
			mHomeBannerList.Sort (delegate(M_HOME_BANNER a, M_HOME_BANNER b) {
				if ( a.ORDER_NUM < b.ORDER_NUM ) return -1;
				else if ( a.ORDER_NUM == b.ORDER_NUM )
				{
					if ( a.BANNER_ID > b.BANNER_ID ) return -1;
					else return 1;
				}
				else return 1;
			});

			// Rotates the sorted list so the first banner lands in the middle slot; for 5 banners
			// [0,1,2,3,4] becomes [3,4,0,1,2], for 4 banners [0,1,2,3] becomes [3,0,1,2].
			if ( mHomeBannerList.Count >= 3 )
			{
				int _nCorrectNum = (int)Mathf.Floor ( mHomeBannerList.Count / 2.0f );
				List<M_HOME_BANNER> _listSortedM_HomeBanner = new List<M_HOME_BANNER>();

				for ( int i = _nCorrectNum + 1; i < mHomeBannerList.Count; i++ )
				{
					_listSortedM_HomeBanner.Add ( mHomeBannerList[i] );
				}

				if ( mHomeBannerList.Count % 2 == 0 )
				{
					for ( int i = 1; i <= mHomeBannerList.Count - _nCorrectNum + 1; i++ )
					{
						_listSortedM_HomeBanner.Add ( mHomeBannerList[i-1] );
					}
				}
				else
				{
					for ( int i = 1; i <= mHomeBannerList.Count - _nCorrectNum; i++ )
					{
						_listSortedM_HomeBanner.Add ( mHomeBannerList[i-1] );
					}
				}

				mHomeBannerList = new List<M_HOME_BANNER> ( _listSortedM_HomeBanner );
			}

			for(int i = 0; i < mHomeBannerList.Count; i++){
				//ドット生成
				GameObject cloneDotObj = GameObject.Instantiate( baseDotObj );
				// Names are zero-padded to four digits, e.g. Dot_0003, so they sort in creation
				// order.
				cloneDotObj.name = "Dot_" + i.ToString("D4");
				cloneDotObj.transform.localScale = Vector3.one;

				// Dots go under DotsArea/ScrollView/ScrollContent, not directly under DotsArea
				// where the template sits.
				cloneDotObj.transform.SetParent ( dotsAreaObj.transform.FindChild("ScrollView").FindChild("ScrollContent").transform );
				cloneDotObj.transform.localScale = Vector3.one;

				dotObjList.Add ( cloneDotObj );

				M_HOME_BANNER mHomeBanner = mHomeBannerList[i];
				//バナー更新
				bannerCount++;

				GameObject cloneBannerObj = GameObject.Instantiate( baseBannerObj );
				cloneBannerObj.name = "EventBanner_" + i.ToString("D4");
				cloneBannerObj.transform.localScale = Vector3.one;

				cloneBannerObj.transform.SetParent ( bannersObj.transform );
				cloneBannerObj.transform.localScale = Vector3.one;
			
				bannerObjList.Add ( cloneBannerObj );
				bannerButtonList.Add ( cloneBannerObj.GetComponent<Button>() );

				BannerParameterComponent param = cloneBannerObj.GetComponent<BannerParameterComponent>();
				// A banner prefab without BannerParameterComponent ends initialisation here,
				// before isInit is set.
				if ( param == null ) yield break;
				param.bannerId = mHomeBanner.BANNER_ID;
				param.moveType = mHomeBanner.MOVE_TYPE;
				param.moveValue = mHomeBanner.MOVE_VALUE;
				param.displaySeconds = mHomeBanner.DISPLAY_SECONDS;
				param.orderNum = mHomeBanner.ORDER_NUM;
				param.assetPath = mHomeBanner.ASSET_PATH;
				param.assetName = mHomeBanner.ASSET_NAME;
				param.startDate = mHomeBanner.START_DATE;
				param.endDate = mHomeBanner.END_DATE;

				if(mHomeBanner.ASSET_PATH!=null && mHomeBanner.ASSET_NAME!=null && cloneBannerObj!=null){
					Image _image = cloneBannerObj.GetComponent<Image>();
					if(_image!=null){
						_image.sprite = null;
						_assetBundle = null;
						_sprite = null;

						// The asset path is lowercased to form the asset bundle name; the sprite
						// is looked up as ASSET_NAME plus ".png".
						_assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle ( mHomeBanner.ASSET_PATH.ToLower() );
						_sprite = _assetBundle.LoadAsset <Sprite> ( string.Format ( "{0}.png", mHomeBanner.ASSET_NAME ) );

						if ( _sprite != null )
						{
							_image.sprite = _sprite;
						}
					}
				}
			}

			// ベースのオブジェクトを削除
			GameObject.Destroy( baseDotObj );
			GameObject.Destroy( baseBannerObj );


			// With an even count no banner sits at x 0, so the content rests half a step over;
			// e.g. 4 banners give 260 / 2 = 130.
			if ( mHomeBannerList.Count % 2 == 0 )
			{
				contentCorrectPos = _fMoveDistance / 2;
			}
			else
			{
				contentCorrectPos = 0.0f;
			}

			SetDotView ( dotObjList, showingBannerIndex );
		}

		// Reached also when no banners are active, in which case the lists stay empty.
		isInit = true;
	}

	IEnumerator startRotate()
	{
		// Waits the current banner's DISPLAY_SECONDS (3 when zero) and then advances one banner
		// with moveBanner(-1).
		if ( isTouchFlag ) yield break;

		int nowBannerIndex = showingBannerIndex;

		// These early exits leave isWaitRotate set, so LateUpdate does not schedule another
		// rotation.
		if ( bannerObjList.Count <= nowBannerIndex ) yield break;

		GameObject nowBannerObj = bannerObjList [ nowBannerIndex ];
		if ( nowBannerObj == null ) yield break;

		BannerParameterComponent nowBannerParam = nowBannerObj.GetComponent<BannerParameterComponent> ();
		if ( nowBannerParam != null )
		{
			int waitTime = 3;
			if ( nowBannerParam.displaySeconds != 0 ) waitTime = nowBannerParam.displaySeconds;
			yield return new WaitForSeconds ( waitTime );

			// isWaitRotate stays true here; CenterOn clears it when the slide ends, which lets
			// LateUpdate start the next timer.
			StartCoroutine ( moveBanner ( -1 ) );
		}
	}
		

	public void OnChangeBannerScrollBar()
	{
		if ( !isScrolling )
		{
			isScrolling = true;
		}
	}

	public void OnTouchBanner()
	{
		isTouchFlag = true;

		// Starting pointer position for the drag deltas computed in OnDragBanner.
		v3StartPos = Input.mousePosition;

		fSwipeTime = 0.0f;
		fSwipeDistance = 0.0f;
		fSwipeDir = 0;
	}

	public void OnDragBanner()
	{
		// Any drag cancels a pending rotation and clears isWaitRotate so a fresh timer can start
		// after release.
		StopCoroutine ( Method_startRotate );
		isWaitRotate = false;

		v3EndPos = Input.mousePosition;
		// Delta since the previous drag event, since v3StartPos is advanced to the current
		// position at the end of each call.
		float fMovX = v3EndPos.x - v3StartPos.x;

		Vector3 _contentPos = scrollContent.GetComponent<RectTransform> ().localPosition;
		scrollContent.GetComponent<RectTransform> ().localPosition = new Vector3 ( _contentPos.x + fMovX, _contentPos.y, _contentPos.z );

		int nNowSwipeDir = 1;
		if ( fMovX < 0 ) nNowSwipeDir = -1;

		// Swipe distance and time accumulate only while the direction holds and each step moves at
		// least 1 unit; a reversal or a tiny step restarts both. For steps of -5 and -6 the
		// distance reaches 11.
		if ( fSwipeDir != nNowSwipeDir )
		{
			fSwipeTime = 0.0f;
			fSwipeDistance = 0.0f;
			fSwipeDir = nNowSwipeDir;
		}
		else if ( fMovX * nNowSwipeDir < 1.0f )
		{
			fSwipeTime = 0.0f;
			fSwipeDistance = 0.0f;
			fSwipeDir = nNowSwipeDir;
		}
		else
		{
			fSwipeDistance += fMovX * nNowSwipeDir;
			fSwipeTime += Time.deltaTime;
		}

		v3StartPos = v3EndPos;
		v3EndPos = Vector3.zero;
	}




	/// <summary>
	/// Turns the release position into a direction and step counts for WaitBackAnim; e.g. content
	/// at -400 with rest 0 gives dir -1, offset 400, 400 / 260 = 1.54, so a rounded count of 2 and
	/// a floored count of 1.
	/// </summary>
	public void OffTouchBanner()
	{
		// 移動計算
		// スワイプ方向の計算
		Vector3 _contentPos = scrollContent.GetComponent<RectTransform> ().localPosition;

		int _nDir = 1;
		if ( _contentPos.x < contentCorrectPos )
		{ _nDir = -1; }

		// 現状のバナー位置から本来位置への移動距離を計算
		float _fMovX = ( _contentPos.x - contentCorrectPos ) * _nDir;
		// x方向に何件分移動しているかを計算
		int _nMovCnt = (int)Mathf.Round ( _fMovX / _fMoveDistance );
		int _nMovFloorCnt = (int)Mathf.Floor ( _fMovX / _fMoveDistance );

		StartCoroutine ( WaitBackAnim ( _nDir, _fMovX, _nMovCnt, _nMovFloorCnt ) );
	}

	/// <summary>
	/// Settles the content after release in one of three ways: a quick swipe under half a step
	/// advances one banner; a drag of at least half a step advances the rounded number of banners;
	/// anything shorter slides back to rest. Clears the touch state at the end so auto-rotation
	/// resumes.
	/// </summary>
	IEnumerator WaitBackAnim( int dir, float fMovDis, int nMovCnt, int nMovFloorCnt )
	{
		// 移動処理
		// スワイプ処理
		if ( fSwipeLimitDistance < fSwipeDistance && fSwipeLimitTime > fSwipeTime 
			&& fMovDis < _fMoveDistance / 2.0f )
		{
			if ( dir == -1 )
			{
				// Animate out to one full step past rest in the swipe direction, clamping so the
				// last frame lands exactly on the target.
				while ( dir * _fMoveDistance + contentCorrectPos < scrollContent.GetComponent<RectTransform> ().localPosition.x )
				{
					float fNowMov = scrollContent.GetComponent<RectTransform> ().localPosition.x + ( dir * ( _fMoveDistance * ( Time.deltaTime / _fMoveTime ) ) );
					if ( fNowMov < dir * _fMoveDistance + contentCorrectPos ) fNowMov = dir * _fMoveDistance + contentCorrectPos;
					scrollContent.GetComponent<RectTransform> ().localPosition = new Vector3 ( fNowMov , _v3AfterPos.y, _v3AfterPos.z );

					yield return null;
				}
			}
			else
			{
				while ( dir * _fMoveDistance + contentCorrectPos > scrollContent.GetComponent<RectTransform> ().localPosition.x )
				{
					float fNowMov = scrollContent.GetComponent<RectTransform> ().localPosition.x + ( dir * ( _fMoveDistance * ( Time.deltaTime / _fMoveTime ) ) );
					if ( fNowMov > dir * _fMoveDistance + contentCorrectPos ) fNowMov = dir * _fMoveDistance + contentCorrectPos;
					scrollContent.GetComponent<RectTransform> ().localPosition = new Vector3 ( fNowMov , _v3AfterPos.y, _v3AfterPos.z );

					yield return null;
				}
			}

			RectTransform _contentRectTransform = scrollContent.GetComponent<RectTransform> ();

			// moveBanner and the CenterOn it starts run synchronously up to their first yield, so
			// the children are reordered and the content offset before the two lines below reset
			// it to rest.
			StartCoroutine ( moveBanner ( dir ) );
			_contentRectTransform.anchoredPosition = Vector2.zero;
			_contentRectTransform.localPosition = new Vector3(contentCorrectPos,0,0);

		}
		else if( nMovCnt > 0 )
		{
			// Counts above one each call moveBanner once more at once; e.g. a rounded count of 2
			// makes one extra call here plus the final call below.
			for( int _i = nMovCnt; _i > 1; _i-- )
			{
				// スクロールの戻し方によってスクロールするバナーの数を指定
				StartCoroutine ( moveBanner ( dir ) );
			}

			// バナーの位置戻し
			if ( dir == -1 )
			{
				// Equal rounded and floored counts mean the offset is past a whole step by less
				// than half, e.g. 300 gives 1 and 1, so the content moves back toward one step;
				// otherwise, e.g. 200 gives 1 and 0, it moves on toward that step.
				if ( nMovCnt == nMovFloorCnt )
				{
					while ( dir * _fMoveDistance + contentCorrectPos > scrollContent.GetComponent<RectTransform> ().localPosition.x )
					{
						float fNowMov = scrollContent.GetComponent<RectTransform> ().localPosition.x - ( dir * ( _fMoveDistance * ( Time.deltaTime / _fMoveTime ) ) );
						if ( fNowMov > dir * _fMoveDistance + contentCorrectPos ) fNowMov = dir * _fMoveDistance + contentCorrectPos;
						scrollContent.GetComponent<RectTransform> ().localPosition = new Vector3 ( fNowMov, _v3AfterPos.y, _v3AfterPos.z );

						yield return null;
					}
				}
				else
				{
					while ( dir * _fMoveDistance + contentCorrectPos < scrollContent.GetComponent<RectTransform> ().localPosition.x )
					{
						float fNowMov = scrollContent.GetComponent<RectTransform> ().localPosition.x + ( dir * ( _fMoveDistance * ( Time.deltaTime / _fMoveTime ) ) );
						if ( fNowMov < dir * _fMoveDistance + contentCorrectPos ) fNowMov = dir * _fMoveDistance + contentCorrectPos;
						scrollContent.GetComponent<RectTransform> ().localPosition = new Vector3 ( fNowMov , _v3AfterPos.y, _v3AfterPos.z );

						yield return null;
					}
				}
			}
			else
			{
				if ( nMovCnt == nMovFloorCnt )
				{
					// 一回 マイナス方向にスクロールしてから プラス方向にスクロールして元に戻る
					while ( dir * _fMoveDistance + contentCorrectPos < scrollContent.GetComponent<RectTransform> ().localPosition.x )
					{
						float fNowMov = scrollContent.GetComponent<RectTransform> ().localPosition.x - ( dir * ( _fMoveDistance * ( Time.deltaTime / _fMoveTime ) ) );
						if ( fNowMov < dir * _fMoveDistance + contentCorrectPos ) fNowMov = dir * _fMoveDistance + contentCorrectPos;
						scrollContent.GetComponent<RectTransform> ().localPosition = new Vector3 ( fNowMov, _v3AfterPos.y, _v3AfterPos.z );

						yield return null;
					}
				}
				else
				{
					while ( dir * _fMoveDistance + contentCorrectPos > scrollContent.GetComponent<RectTransform> ().localPosition.x )
					{
						float fNowMov = scrollContent.GetComponent<RectTransform> ().localPosition.x + ( dir * ( _fMoveDistance * ( Time.deltaTime / _fMoveTime ) ) );
						if ( fNowMov > dir * _fMoveDistance + contentCorrectPos ) fNowMov = dir * _fMoveDistance + contentCorrectPos;
						scrollContent.GetComponent<RectTransform> ().localPosition = new Vector3 ( fNowMov , _v3AfterPos.y, _v3AfterPos.z );

						yield return null;
					}
				}
			}

			RectTransform _contentRectTransform = scrollContent.GetComponent<RectTransform> ();
			StartCoroutine ( moveBanner ( dir ) );
			_contentRectTransform.anchoredPosition = Vector2.zero;
			_contentRectTransform.localPosition = new Vector3(contentCorrectPos,0,0);
		}
		else
		{
			if ( dir == -1 )
			{
				// Not enough movement to change banner: slide back to rest at the same speed.
				while ( contentCorrectPos > scrollContent.GetComponent<RectTransform> ().localPosition.x )
				{
					float fNowMov = scrollContent.GetComponent<RectTransform> ().localPosition.x - ( dir * ( _fMoveDistance * ( Time.deltaTime / _fMoveTime ) ) );
					if ( fNowMov > contentCorrectPos ) fNowMov = contentCorrectPos;
					scrollContent.GetComponent<RectTransform> ().localPosition = new Vector3 ( fNowMov,  _v3AfterPos.y, _v3AfterPos.z );

					yield return null;
				}
			}
			else
			{
				while ( contentCorrectPos < scrollContent.GetComponent<RectTransform> ().localPosition.x )
				{
					float fNowMov = scrollContent.GetComponent<RectTransform> ().localPosition.x - ( dir * ( _fMoveDistance * ( Time.deltaTime / _fMoveTime ) ) );
					if ( fNowMov < contentCorrectPos ) fNowMov = contentCorrectPos;
					scrollContent.GetComponent<RectTransform> ().localPosition = new Vector3 ( fNowMov,  _v3AfterPos.y, _v3AfterPos.z );

					yield return null;
				}
			}

			scrollContent.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
			scrollContent.GetComponent<RectTransform> ().localPosition = new Vector3(contentCorrectPos,0,0);
		}

		v3StartPos = Vector3.zero;
		v3EndPos = Vector3.zero;

		// One frame passes before the touch state is cleared and LateUpdate may reschedule
		// rotation.
		yield return null;

		fSwipeTime = 0.0f;
		fSwipeDistance = 0.0f;
		fSwipeDir = 0;

		isTouchFlag = false;
		isWaitRotate = false;

		StopCoroutine ( Method_startRotate );
	}




	IEnumerator moveBanner( int dir)
	{
		// dir -1 moves to the next index and +1 to the previous, wrapping over the dot count; with
		// 5 dots, index 4 and dir -1 gives 5, which wraps to 0.
		showingBannerIndex = showingBannerIndex - ( dir );

		if ( showingBannerIndex < 0 ) showingBannerIndex = dotObjList.Count-1;
		else if ( showingBannerIndex >= dotObjList.Count ) showingBannerIndex = 0;

		int iTargetBannerIndex = showingBannerIndex;
		// Second wrap against bannerCount, which matches the dot count when every banner was
		// built.
		if ( iTargetBannerIndex < 0 ) { iTargetBannerIndex = bannerCount - 1; }
		if ( iTargetBannerIndex > bannerCount - 1 ){ iTargetBannerIndex = 0; }

		if ( bannerObjList.Count <= iTargetBannerIndex )
		{
			isWaitRotate = false;
			yield break;
		}

		GameObject targetBannerObj = bannerObjList[ iTargetBannerIndex ];

		if ( targetBannerObj != null )
		{
			_v3BeforePos = new Vector3 ( scrollContent.GetComponent<RectTransform> ().localPosition.x, scrollContent.GetComponent<RectTransform> ().localPosition.y, scrollContent.GetComponent<RectTransform> ().localPosition.z );
			// _v3AfterPos y and z are reused by every later position write in the animations.
			_v3AfterPos = new Vector3( _v3BeforePos.x + ( dir * _fMoveDistance ), _v3BeforePos.y, _v3BeforePos.z );

			StartCoroutine ( CenterOn ( dir ) );
		}
		else
		{
			isWaitRotate = false;
			yield break;
		}
	}

	/// <summary>
	/// Moves the carousel one banner in dir (-1 next, +1 previous). The banner leaving one end is
	/// put at the other end and the content is offset by one width to match, so the slide back to
	/// the resting position shows the move; when the content has already been dragged there it
	/// ends at once. Then the dots follow and auto-rotation may start again.
	/// </summary>
	IEnumerator CenterOn( int dir )
	{
		Transform _banners = bannersObj.transform;
		// Rotating the children left by count-1 is rotating them right by one.
		int _nShift = ( dir < 0 ) ? 1 : _banners.childCount - 1;
		for ( int i = 0; i < _nShift; i++ ) _banners.GetChild ( 0 ).SetAsLastSibling ();

		RectTransform _content = scrollContent.GetComponent<RectTransform> ();
		// Offsetting by one step in the opposite direction cancels the visual jump of the
		// reordering; e.g. dir -1 from rest 0 places the content at 260, which then slides back to
		// 0.
		_content.localPosition = new Vector3 ( _content.localPosition.x - dir * _fMoveDistance, _v3AfterPos.y, _v3AfterPos.z );
		while ( _content.localPosition.x != contentCorrectPos )
		{
			float fStep = _fMoveDistance * ( Time.deltaTime / _fMoveTime );
			// Clamping the target into [x - step, x + step] moves at most one step per frame and
			// lands exactly on contentCorrectPos, so the equality test ends the loop; at 60 fps a
			// step is about 21.7, roughly 12 frames.
			float fNowMov = Mathf.Clamp ( contentCorrectPos, _content.localPosition.x - fStep, _content.localPosition.x + fStep );
			_content.localPosition = new Vector3 ( fNowMov, _v3AfterPos.y, _v3AfterPos.z );
			yield return null;
		}

		SetDotView ( dotObjList, showingBannerIndex );
		isWaitRotate = false;
	}


	/// <summary>
	/// Turns every dot to its disabled image, then shows the enabled image only on enableIndex; an
	/// out-of-range index leaves all dots disabled, and a null entry stops the method before any
	/// highlight.
	/// </summary>
	public void SetDotView( List<GameObject> dotObjList, int enableIndex )
	{
		Image e, d;

		foreach( GameObject bannerDotObject in dotObjList )
		{
			if ( bannerDotObject == null ) return;

			e = bannerDotObject.transform.FindChild( Const_EnableDot ).gameObject.GetComponent<Image>();
			d = bannerDotObject.transform.FindChild( Const_DisableDot ).gameObject.GetComponent<Image>();

			e.enabled = false;
			d.enabled = true;
		}

		if ( dotObjList.Count <= enableIndex ) return;

		e = dotObjList[ enableIndex ].transform.FindChild( Const_EnableDot ).gameObject.GetComponent<Image>();
		d = dotObjList[ enableIndex ].transform.FindChild( Const_DisableDot ).gameObject.GetComponent<Image>();

		e.enabled = true;
		d.enabled = false;
	}

	#endregion UnityMethods
}
