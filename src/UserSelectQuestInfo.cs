/*
 * Static state holding the player's current quest choice, shared by every page that reads it and
 * kept until overwritten.
 */
using UnityEngine;

public static class UserSelectQuestInfo
{
	public static QuestAreaSelect.E_QUEST_TYPES QuestType;

	/// <summary>
	/// The ids below start at -1 until a selection assigns them.
	/// </summary>
	public static int SelectAreaId = -1;

	public static int SelectStageId = -1;

	public static int SelectQuestId = -1;

	public static int SelectFriendId = -1;

	public static int SelectDeckId = -1;

	public static int FirstUserId = -1;

	public static int UserRaidBossId = -1;

	public static UserCard SelectFriendCardData;

	public static string SelectMusicAssetPath = string.Empty;

	public static string SelectMusicAssetFileName = string.Empty;

	public static bool IsRaid;

	public static AudioClip AreaMusicClip;

	public static CharacterType[] AreaCharacterTypes;
}
