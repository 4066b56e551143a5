using System.Collections.Generic;
using System.IO;
using Xunit;

// MC_LocalData keeps each table in its own file, encrypted with EncryptDecrypt256.
public class LocalDataTests
{
	[Fact]
	public void SavedTableLoadsBackAndIsEncryptedOnDisk()
	{
		TestData.Init();
		MC_LocalData local = MC_LocalData.getInstance;
		// A null entry in the list is left out, not written as a line that cannot be read.
		List<U_DECK> decks = new List<U_DECK> {
			new U_DECK { DECK_ID = 1, DECK_ORDER = 1, ID_CARD_ID = 11 },
			null,
			new U_DECK { DECK_ID = 2, DECK_ORDER = 3, ID_CARD_ID = 12 },
		};
		local.saveData<U_DECK>( decks );
		Assert.Equal( 2, local.loadData<U_DECK>().Count );

		List<U_DECK> back = local.loadData<U_DECK>( new Dictionary<string, object> { { "DECK_ID", 2 } } );
		Assert.Single( back );
		Assert.Equal( 12, back[0].ID_CARD_ID );
		Assert.Equal( 3, back[0].DECK_ORDER );

		foreach( string f in Directory.GetFiles( MC_Def.LOCAL_SAVECACHE_DIR ) ) {
			Assert.DoesNotContain( "ID_CARD_ID", File.ReadAllText( f ) );
		}
	}

	[Fact]
	public void CipherRoundTripsText()
	{
		EncryptDecrypt256 ed = new EncryptDecrypt256();
		string s = "{\"RESULT\":{\"CODE\":200},\"USER_NAME\":\"\\u30df\"}";
		string c = ed.EncryptRJ256( s );
		Assert.NotEqual( s, c );
		Assert.Equal( s, ed.DecryptRJ256( c ) );
	}
}
