using UnityEngine;

/// <summary>
/// Serializable so Unity can store these sort settings.
/// </summary>
[System.Serializable]
public class AvatarBoxSort
{
    /// <summary>
    /// 0 means no sort column.
    /// </summary>
    public  int     SortColumn         = 0; // ソート対象のカラム		0=無し 1=キャラ 2=時限 3=クエ要現身

	/// <summary>
	/// One flag per character, with 1 meaning shown. The default of seven entries sets every flag
	/// to 1.
	/// </summary>
	public int[]	SortCharacter = new[]{1,1,1,1,1,1,1};	//キャラ	1=true
	public int		SortSetting = 1;	//ナンバー順 0=リスト順

	public int[]	SortItme = new[]{1,1,1};	//アイテム
	public bool 	isFirst = true;

    public AvatarBoxSort()
    {
    }
}
