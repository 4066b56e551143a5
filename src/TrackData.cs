/*
 * Plain value records: track details, and a track paired with a GameObject.
 */
using UnityEngine;

public struct TrackData
{
	public int MusicID { get; set; }
	public string Title { get; set; }
	public string Title_Pub { get; set; }
	public string Lv { get; set; }
	public string Path { get; set; }
	public string Name { get; set; }
}

public struct TrackQueue
{
	public GameObject Obj { get; set; }
	public TrackData Data { get; set; }
}
