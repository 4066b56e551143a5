/// <summary>
/// Avatar characters (L_USER_AVATAR.CHARACTER_ID), in the order of AvatarBoxSort.SortCharacter.
/// </summary>
public enum CHARACTER
{
	JOE = 1,
	JACK,
	WILLY,
	BERT,
	SAM,
	MAX,
	AMEDIO,
}
