/// <summary>
/// Holds one music row in which CHARACTER is an int, not text, and defaults to -1 like MUSIC_ID;
/// the five strings default to empty, and copy overwrites all seven.
/// </summary>
public class M_MUSIC : DB_TableBase
{
	public M_MUSIC() {
		MUSIC_ID = -1;
		MUSIC_NAME = string.Empty;
		CHARACTER = -1;
		COMPOSER = string.Empty;
		SONGWRITER = string.Empty;
		URL = string.Empty;
		COMMENT = string.Empty;
	}
	public int MUSIC_ID {get;set;}
	public string MUSIC_NAME {get;set;}
	public int CHARACTER {get;set;}
	public string COMPOSER {get;set;}
	public string SONGWRITER {get;set;}
	public string URL {get;set;}
	public string COMMENT {get;set;}

	public override void copy(object objParam){
		M_MUSIC prm = (M_MUSIC)objParam;

		MUSIC_ID = prm.MUSIC_ID;
		MUSIC_NAME = prm.MUSIC_NAME;
		CHARACTER = prm.CHARACTER;
		COMPOSER = prm.COMPOSER;
		SONGWRITER = prm.SONGWRITER;
		URL = prm.URL;
		COMMENT = prm.COMMENT;
	}
}
