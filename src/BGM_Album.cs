using System.Collections.Generic;

/// <summary>
/// アルバム内の情報を格納するStruct
/// </summary>
public struct BGM_Album
{
	/// <summary>
	/// 受付確認用
	/// </summary>
	public AreaType AlbumAreaType { get; set; }
	
	/// <summary>
	/// エリアID
	/// </summary>
	public int AreaID { get; set; }
	
	/// <summary>
	/// アルバムタイトル（エリア名）
	/// </summary>
	public string AlbumTitle { get; set; }
	
	/// <summary>
	/// コンテンツパス
	/// </summary>
	public string AlbumArt_Path { get; set; }
	
	/// <summary>
	/// コンテンツファイル名
	/// </summary>
	public string AlbumArt_File { get; set; }
	
	/// <summary>
	/// トラック情報のリスト
	/// </summary>
	public List<TrackData> TrackList;
}
