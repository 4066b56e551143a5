/// <summary>
/// IS_NEW flag of an avatar item.
/// </summary>
public enum NEW_FRAG
{
	NEW_ON = 1,
}
