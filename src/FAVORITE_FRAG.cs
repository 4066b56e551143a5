/// <summary>
/// FAVORITE flag of an avatar item.
/// </summary>
public enum FAVORITE_FRAG
{
	FAVORITE_ON = 1,
}
