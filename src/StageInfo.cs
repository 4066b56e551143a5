using UnityEngine;

//--------------------------------
// ステージ情報.
//--------------------------------
public class StageInfo
{
	/// <summary>
	/// A stage groups its quests. The quest array is not created here, so it stays null until
	/// assigned.
	/// </summary>
	public int StageId; // ステージID

	public QuestInfo[] QuestInfoDatas; // 個別クエスト情報の配列.
} // クラス終わり.


//--------------------------------
// 個別クエスト情報.
//--------------------------------
public class QuestInfo
{
	public int QuestId; // クエストID

	public bool IsNew; // new表示するかどうか.
	public bool IsClear; // クリアしたかどうか

	public int UseStamina; // 使用スタミナ

	/// <summary>
	/// Appear counts are what the quest offers and Get counts are what the player collected. The
	/// shown code never checks that a Get count stays within its Appear count.
	/// </summary>
	public int AppearNoteCount; // 出現ノート数
	public int AppearTreasureCount; // 出現宝箱数

	public int GetNoteCount; // 獲得ノート数
	public int GetTreasureCount; // 獲得宝箱数.
} // クラス終わり.

/// <summary>
/// Event records mirror QuestInfo's stamina and note/treasure fields and add mission ids, a title
/// and special/raid flags.
/// </summary>
public class EventInfo
{
	public int EventId;	// イベントID
	public int EventMissionId; // イベントミッションID
	public int EventMissionSubId; // イベントミッションサブID
	public bool IsNew;	// new表示するかどうか.
	public bool IsClear;	// クリアしたかどうか
	public bool IsSpecial; // スペシャルならTrue
	public bool IsRaid; // レイドならTrue
	public int UseStamina;	// 使用スタミナ
	public string Title;	// タイトル
	public int AppearNoteCount;	// 出現ノート数
	public int AppearTreasureCount;	// 出現宝箱数
	public int GetNoteCount;	// 獲得ノート数
	public int GetTreasureCount;// 獲得宝箱数
}//クラス終わり
