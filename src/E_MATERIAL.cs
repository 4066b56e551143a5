/// <summary>
/// Layers given to loaded objects: telop text draws on the foreground UI layer.
/// </summary>
public enum E_MATERIAL
{
	DEFAULT_TEXT = (int)MC_Def.E_DEFAULT_LAYER.FG_UI,
}
