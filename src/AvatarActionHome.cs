/*
 * Drives an avatar's body Animator by setting one bool parameter per motion, named by the string
 * constants below. A motion list (home, costume, quest or friend) is chosen, then playAnimator
 * raises a random entry and records its name in isPlayingAnimator. Coroutines poll that bool each
 * frame and move on once it reads false again. setAnimatorController waits for the running motion
 * to end before it swaps the list and re-enables the animator. AnimatorCheck repeats random
 * playback, with a pause between motions, until stopAnimator sets isStop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarActionHome : MonoBehaviour {

	const string STAND_ANIMATION_CLIP = "AvatarStand";

	//モーション間の待ち時間
	const float ANIMATION_WAIT_SECONDS = 10f;
	const string MOVE_SCENE_animator = "Jump";

	/// <summary>
	/// Set by stopAnimator to end AnimatorCheck's loop; playAnimator, MovingAvatar and
	/// startAnimator clear it again.
	/// </summary>
	bool isStop = false;
	public Animator BodyMotion;
	public Animator FaceMotion;
	/// <summary>
	/// Motion list that playAnimator draws from first; setClips is used only while this is null.
	/// </summary>
	string[] animatorClips;

	/// <summary>
	/// List chosen by InitMyAnimation; playAnimator falls back to it when animatorClips is null.
	/// </summary>
	string[] setClips;

	//ランダム再生が終わったらオフにするアニメーター
	string isPlayingAnimator = string.Empty;

	/// <summary>
	/// Tells AnimatorCheck whether to pick a random motion on each pass; playAnimator stores its
	/// isRandom argument here unless a change flag was passed, which forces false.
	/// </summary>
	bool randomFlg = false;

	//現在のアニメーターのもとになっているruntimeアニメーター
	string currentRuntimeAnimator = string.Empty;

	const string AnimationSetting = "ANIMATION_SETTING";
	const int DefaultAnimationSetting = 1;

	struct HomeAnimation
	{
		public const string Stand                 = "Stand";                 // 立ち
		public const string Jump                  = "Jump";                  // ジャンプ　MOVE_SCENE_animatorと一緒。ここは変更してもそのほかはずれません
		public const string Confusion             = "Confusion";             // 四方見
		public const string WalkLong              = "WalkLong";              // てくてく
		public const string WaveHand              = "WaveHand";              // 手を振る
		public const string GoodHumor             = "GoodHumor";             // ごきげん（クルクル）
		public const string Panic                 = "Panic";                 // おろおろ
		public const string Thinking              = "Thinking";              // 考え込み
		public const string Snooze                = "Snooze";                // 居眠り
		public const string Applause              = "Applause";              // 拍手
		public const string Skip                  = "Skip";                  // スキップ
		public const string Sing                  = "Sing";                  // 歌う
		public const string Onedari               = "Onedari";               // おねだり
	}

	struct ChangeCostumeAnimation
	{
		public const string Stand                 = "Stand";                 // 立ち
		public const string CostumeChange         = "CostumeChange";         // 着替え
		public const string CostumeChange2        = "CostumeChange2";        // 着替え
		public const string Excitement            = "Excitement";            // きらきら
	}

	struct QuestAnimation
	{
		public const string Stand                 = "Stand";                 // 立ち
		public const string JumpLarge             = "JumpLarge";             // ジャンプ大
		public const string JumpShort             = "JumpShort";             // ジャンプ小
		public const string Damage                = "Damage";                // ダメージ
		public const string QuestStart            = "QuestStart";            // クエストスタート
		public const string QuestGoal             = "QuestGoal";             // にっこり
		public const string Skate                 = "Skate";                 // スケートーボード
		public const string Reverse               = "Reverse";               // さかさま
		public const string FriendEncounter       = "FriendEncounter";       // あべこべ
		public const string Recovery              = "Recovery";              // 復帰(繰り返し)
	}

	// ホーム
	string[] homeMotions = new string[]{
		HomeAnimation.Jump,
		HomeAnimation.Confusion,
		HomeAnimation.WalkLong,
		HomeAnimation.WaveHand,
		HomeAnimation.GoodHumor,
		HomeAnimation.Panic,
		HomeAnimation.Snooze,
		HomeAnimation.Applause,
		HomeAnimation.Skip,
		HomeAnimation.Onedari,
	};

	string[] costumeMotions = new string[]{
		ChangeCostumeAnimation.CostumeChange,
		ChangeCostumeAnimation.CostumeChange2,
		};
	string[] ccMotions = new string[]{
		ChangeCostumeAnimation.Excitement,
	};
	string[] questMotions = new string[]{
		QuestAnimation.JumpLarge,
		QuestAnimation.JumpShort,
		QuestAnimation.Damage,
		QuestAnimation.QuestStart,
		QuestAnimation.QuestGoal,
		QuestAnimation.Skate,
		QuestAnimation.Reverse,
		QuestAnimation.Recovery
		};

	string[] friendMotions = new string[]{
		QuestAnimation.FriendEncounter,
	};

	//アニメーターの再生テーブル
	Dictionary<string, RuntimeAnimatorController> ctrlDic = new Dictionary<string, RuntimeAnimatorController>();

	void Start () {
		// Caches the Animator on this GameObject; InitMyAnimation repeats the lookup if it runs
		// before Start.
		BodyMotion = gameObject.GetComponent<Animator>();
	}

	/// <summary>
	/// アニメーションの初期化
	/// 
	/// </summary>
	public void InitMyAnimation()
	{
		int setting = 0;

		if(PlayerPrefs.GetInt(AnimationSetting,DefaultAnimationSetting) == 0)
		{
			setting = 0;
		}
		if(BodyMotion == null)
		{
			BodyMotion = gameObject.GetComponent<Animator>();
		}
		// The controller name is compared below, so the motion list is re-applied only when the
		// current controller is not named "avatar".
		currentRuntimeAnimator = BodyMotion.runtimeAnimatorController.name;

		string runtimeController = "avatar";
		setClips = null;
		// Every case names the same "avatar" controller; the cases differ only in which list is
		// handed to setAnimatorController.
		switch(setting)
		{
			case 0:
				runtimeController = "avatar";
				setClips = homeMotions;
				break;
			case 1:
				runtimeController = "avatar";
				setClips = costumeMotions;
				break;
			case 2:
				runtimeController = "avatar";
				setClips = ccMotions;
				break;
			default:
				runtimeController = "avatar";
				setClips = null;
				break;
		}

		// アニメーションがすでに同じなら処理を行わない
		if(runtimeController != string.Empty && currentRuntimeAnimator != runtimeController)
		{
				// The coroutine waits for the running motion's bool to clear before it swaps the
				// list and restarts the animator.
				StartCoroutine(setAnimatorController(setClips));
		}
	}


	/// <summary>
	/// おでかけアニメーションの初期化
	/// </summary>
	public void InitQuestAnimation()
	{
		// Assigned at once so playAnimator draws from the quest list even before the coroutine
		// reassigns it after the current motion ends.
		animatorClips = questMotions;
		StartCoroutine(setAnimatorController(questMotions));
	}

	public void InitFriendAnimation()
	{
		animatorClips = friendMotions;
		StartCoroutine(setAnimatorController(friendMotions));
	}


	/// <summary>
	/// isPlayingAnimatorの再生が終わるまで待って、
	/// ランダムなアニメーションを再生する
	/// </summary>
	public IEnumerator AnimatorCheck()
	{
		// With no motion recorded, this plays once (a random motion only if randomFlg is set) and
		// returns; otherwise it loops until stopped.
		if(isPlayingAnimator != string.Empty)
		{
			while(!isStop)
			{
				// Polls every frame until the recorded motion's bool reads false, then pauses
				// ANIMATION_WAIT_SECONDS (10 s) before the next motion.
				while(getBool(isPlayingAnimator))
				{
					yield return null;
				}
				yield return new WaitForSeconds(ANIMATION_WAIT_SECONDS);
				// Checked again because stopAnimator may have run during the 10 second wait.
				if(isStop)
				{
					yield break;
				}

				playAnimator(randomFlg);
			}
		}
		else
		{
			playAnimator(randomFlg);
		}
	}

	/// <summary>
	/// アニメーションを停止する
	/// </summary>
	public void stopAnimator()
	{
		// Disabling the Animator freezes the pose; isStop ends AnimatorCheck's loop after its
		// current wait.
		toggleActive(false);
		isStop = true;
	}

	public void startAnimator()
	{
		// Reset clears the recorded motion's bool (or every bool in the list) before the Animator
		// is re-enabled.
		Reset();
		toggleActive(true);
		isStop = false;
	}

	/// <summary>
	/// Records the jump in isPlayingAnimator and waits until it finishes before calling back.
	/// </summary>
	public IEnumerator playAnimatorMoveScene(System.Action callback)
	{
		// Recorded before the bool is raised so that the poll below watches the jump parameter;
		// the callback runs only once that bool reads false.
		isPlayingAnimator = MOVE_SCENE_animator;
		playClip(MOVE_SCENE_animator);
		while(getBool(isPlayingAnimator))
		{
			yield return null;
		}
		callback();
	}

	public bool playAnimator(bool isRandom)
	{
		return playAnimator(isRandom,false);
	}
	public bool playAnimator(bool isRandom,bool isChange)
	{
		return playAnimator(isRandom,isChange,false);
	}

	public bool playAnimator(bool isRandom,bool isChange,bool isCharacterChange)
	{
		isStop = false;
		toggleActive(true);
		// While a motion's bool is still set, no new motion starts, but randomFlg is still updated
		// and true is returned.
		if(!getBool(isPlayingAnimator))
		{
			if(isRandom)
			{
				if(animatorClips != null)
				{
					// The int overload of Random.Range excludes its upper bound, so for 8 quest
					// motions rand is 0 to 7.
					int rand = UnityEngine.Random.Range(0,animatorClips.Length);
					isPlayingAnimator = animatorClips[rand];
					playClip(isPlayingAnimator);
				}
				else if(setClips != null)
				{
					int rand = UnityEngine.Random.Range(0,setClips.Length);
					isPlayingAnimator = setClips[rand];
					playClip(isPlayingAnimator);
				}
			}
			else
			{
				// A non-random call only clears the motion bools through Reset.
				Reset();
			}
		}
		// Either change flag makes later AnimatorCheck passes take the non-random path.
		if(isChange || isCharacterChange)
		{
			randomFlg = false;
		}
		else
		{
			randomFlg = isRandom;
		}
		return true;
	}

	//移動アニメーション
	public IEnumerator MovingAvatar(System.Action callback)
	{
		isStop = false;
		toggleActive(true);
		// Waits one frame after enabling the Animator before raising the walk bool.
		yield return null;

		playClip(HomeAnimation.WalkLong);
		isPlayingAnimator = HomeAnimation.WalkLong;
		// The callback runs straight after the walk starts, without waiting for it to finish;
		// randomFlg makes AnimatorCheck pick random motions afterwards.
		randomFlg = true;
		callback();
	}


	public void OnTapAvatar()
	{
		// Taps are ignored while the recorded motion's bool is still set.
		if(isPlayingAnimator != string.Empty && getBool(isPlayingAnimator))
		{
			return;
		}
		playAnimator(true);
	}

	/// <summary>
	/// アニメーターをリセットする
	/// </summary>
	public void Reset()
	{
		// With no motion recorded, every bool in animatorClips is cleared; otherwise only the
		// recorded one. isPlayingAnimator itself keeps its value.
		if(string.IsNullOrEmpty(isPlayingAnimator))
		{
			if(animatorClips != null)
			{
				for(int i = 0;i < animatorClips.Length;i++)
				{
					if(BodyMotion){
						BodyMotion.SetBool(animatorClips[i],false);
					}
				}
			}
		}
		else
		{
			if(BodyMotion)
			{
				BodyMotion.SetBool(isPlayingAnimator,false);
			}
		}
	}

	public void PlayClip(string clipName){

		playClip(clipName);
	}

	public AnimatorStateInfo GetCurrentAnimatorStateInfo(int currentIndex){
		// A default AnimatorStateInfo is returned when no Animator is assigned.
		AnimatorStateInfo info = new AnimatorStateInfo();
		if(BodyMotion){
			info = BodyMotion.GetCurrentAnimatorStateInfo(currentIndex);
		}
		return info;
	}


	IEnumerator setAnimatorController(string[] setClips)
	{
		// ホーム遷移時に、 まだキャラがいない場合は、ここで初期化を行わない
		if(BodyMotion == null)
		{
			// Without an Animator the coroutine ends and the motion list stays unchanged.
			yield break;
		}
		while(getBool(isPlayingAnimator))
		{
			yield return null;
		}

		if(BodyMotion)
		{
			animatorClips = setClips;
		}
		startAnimator();

		yield return null;
	}

	void playClip(string clipName)
	{
		if(BodyMotion)
		{
			BodyMotion.SetBool(clipName,true);
		}
	}

	bool getBool(string clipName)
	{
		// Returns true only when the body Animator's bool named clipName is set; a null or empty
		// name, or a missing Animator, gives false.
		bool body = false;
		bool face = false;
		if(!string.IsNullOrEmpty(clipName))
		{
			if(BodyMotion)
			{
				body = BodyMotion.GetBool(clipName);
			}
		}
		if(!body && !face)
		{
			return false;
		}
		return true;
	}

	void toggleActive(bool isActive)
	{
		if(BodyMotion)
		{
			BodyMotion.enabled = isActive;
		}
	}
}
