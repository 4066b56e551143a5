extern alias StandInServer;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using StandInServer::GameServer;
using Xunit;

// The debug scenes, started with the start's scene option. The sound, local data and reset
// scenes run on the data of an install that reached Home (its master tables and PlayerPrefs);
// its server said M_SOUND is version 1.4, the version the local data screen copies.
public class DebugTests
{
	static readonly Lazy<string> installed = new Lazy<string>( () => {
		JsonObject root = Server.Host.State.Master.Root;
		root["M_MASTER_MANAGEMENT"] = new JsonArray( new JsonObject { ["TABLE_ID"] = "M_SOUND", ["VERSION"] = 1.4 } );
		try {
			GameRun run = Journey.AtHome();
			run.Run( "quit" );
			return run.DataDir;
		} finally {
			root.Remove( "M_MASTER_MANAGEMENT" );
		}
	} );

	static GameRun Start( string scene, string dataDir = null, bool debugBuild = false )
	{
		Environment.SetEnvironmentVariable( "GAME_DEBUG_BUILD", debugBuild ? "1" : null );
		GameRun run = new GameRun( Server.Host, dataDir, scene );
		run.Run( "wait 3" );
		return run;
	}


	// The menu has a button per scene; a pick opens it, Exit comes back, a scene with no class opens empty.
	[Fact]
	public void MenuOpensThePickedSceneAndComesBack()
	{
		GameRun run = Start( "DEBUG_MENU" );
		string menu = run.Run( "show" );
		for( int i = 0; i < MC_GameMain.sSceneName.Length; i++ ) {
			Assert.Contains( $"Debug_Text{i} \"{MC_GameMain.sSceneName[i]}\"", menu );
		}
		run.Run( "tap Debug_Text" + (int)MC_GameMain.E_SCENE.DEBUG_LOCAL_DATA, "wait 3" );
		Assert.Contains( "Remove [] (button)", run.Run( "show DebugLocalData(Clone)" ) );
		run.Run( "tap exit", "wait 3", "tap Debug_Text" + (int)MC_GameMain.E_SCENE.DEBUG_AVATAR, "wait 3" );
		Assert.EndsWith( "\nDebugAvatar(Clone) {DebugAvatar}", run.Run( "show DebugAvatar(Clone)" ).Replace( "\r", "" ).TrimEnd() );
	}

	// The volumes set on the sliders are those the BGM and the SE play at.
	[Fact]
	public void SoundPlaysBgmAndSeAtTheVolumesSet()
	{
		GameRun run = Start( "DEBUG_SOUND", installed.Value );
		run.Run( "type master_volume 0.5", "type bgm_volume 0.6", "type se_volume 0.4", "tap se_name" );
		string screen = run.Run( "show" );
		string bgm = Regex.Match( screen, "bgm_name \"(.*?)\"" ).Groups[1].Value, se = Regex.Match( screen, "se_name \"(.*?)\"" ).Groups[1].Value;
		string played = run.Run( "tap Button_bgm", "tap Button_se", "wait 1" );
		Assert.Contains( $"[Sound] {bgm} at volume {(0.5f * 0.6f).ToString( "0.###", CultureInfo.InvariantCulture )}", played );
		Assert.Contains( $"[Sound] {se} at volume {(0.5f * 0.4f).ToString( "0.###", CultureInfo.InvariantCulture )}", played );
		Assert.Contains( "play \"Stop\"", run.Run( "show Button_bgm" ) );
	}

	// Save copies the stored M_SOUND row of version 1.4, Load lists it, Empty and Remove clear the pending API table.
	[Fact]
	public void LocalDataListsTheCopiedRowAndRemovesTheTransactionTable()
	{
		string dir = installed.Value;
		GameRun run = Start( "DEBUG_LOCAL_DATA", dir, true );
		try {
			string listed = run.Run( "tap Save", "tap Load" );
			int count = Server.Host.State.Master.T( "M_SOUND" ).Count;
			Assert.Contains( "TABLE_ID : M_SOUND\nVERSION : 1.4\nCNT : " + count, listed.Replace( "\r", "" ) );
			run.Run( "tap Empty" );
			Assert.True( File.Exists( GameRun.LocalFile( dir, "APITRANSACTION" ) ) );
			run.Run( "tap Remove" );
			Assert.False( File.Exists( GameRun.LocalFile( dir, "APITRANSACTION" ) ) );
		} finally {
			Environment.SetEnvironmentVariable( "GAME_DEBUG_BUILD", null );
		}
	}

	// The card screen downloads the bundle list and M_CARD, steps to the second card and loads its three bundles.
	[Fact]
	public void CardSceneLoadsTheBundlesOfThePickedCard()
	{
		GameRun run = Start( "DEBUG_CARD", null, true );
		try {
			List<JsonObject> cards = Server.Host.State.Master.T( "M_CARD" );
			run.Run( "wait 5" );
			Assert.Contains( $"anim_name \"{cards[0]["CARD_ID"]}\"", run.Run( "show DebugCard(Clone)" ) );
			run.Run( "tap anim_name" );
			Assert.Contains( $"anim_name \"{cards[1]["CARD_ID"]}\"", run.Run( "show anim_name" ) );
			string loaded = run.Run( "tap anim_play", "wait 2" );
			foreach( string tail in new[] { "_cutin", "_m", "_s" } ) {
				string name = ((string)cards[1]["ASSET_PATH"] + tail).ToLower();
				JsonObject bundle = Server.Host.State.Master.T( "M_ASSET_BUNDLE_LIST_2" ).First( b => (string)b["ASSET_BUNDLE_NAME"] == name );
				Assert.Contains( "/assets//" + bundle["ASSET_BUNDLE_PATH"], loaded );
			}
		} finally {
			Environment.SetEnvironmentVariable( "GAME_DEBUG_BUILD", null );
		}
	}

	// ResetData is a first scene of its own; its button deletes every PlayerPrefs key.
	[Fact]
	public void ResetDataDeletesThePlayerPrefs()
	{
		string dir = installed.Value;
		string prefs = Path.Combine( dir, "PlayerPrefs.json" );
		Assert.NotEmpty( JsonNode.Parse( File.ReadAllText( prefs ) )["ints"].AsObject() );
		GameRun run = Start( "ResetData", dir );
		run.Run( "call ResetData.onClickPlayerPrefasReset", "quit" );
		JsonNode left = JsonNode.Parse( File.ReadAllText( prefs ) );
		Assert.All( new[] { "ints", "floats", "strings" }, k => Assert.Empty( left[k].AsObject() ) );
	}

	// The rule Save rests on: a stored row matches a condition only when every condition column matches, a float by value.
	[Fact]
	public void LocalDataConditionsMatchEveryColumn()
	{
		TestData.Init();
		MC_LocalData.getInstance.saveData( new List<M_MASTER_MANAGEMENT> {
			new M_MASTER_MANAGEMENT { TABLE_ID = "M_SOUND", VERSION = 1.4f, CNT = 3 },
			new M_MASTER_MANAGEMENT { TABLE_ID = "M_SOUND", VERSION = 1.5f, CNT = 4 },
			new M_MASTER_MANAGEMENT { TABLE_ID = "M_CARD", VERSION = 1.4f, CNT = 5 },
		} );
		Dictionary<string, object> both = new Dictionary<string, object> { { "VERSION", 1.4f }, { "TABLE_ID", "M_SOUND" } };
		Assert.Equal( new[] { 3 }, MC_LocalData.getInstance.loadData<M_MASTER_MANAGEMENT>( both, MC_LocalData.E_CONDITION.AND ).Select( r => r.CNT ) );
		Assert.Equal( new[] { 3, 4, 5 }, MC_LocalData.getInstance.loadData<M_MASTER_MANAGEMENT>( both, MC_LocalData.E_CONDITION.OR ).Select( r => r.CNT ) );
	}
}
