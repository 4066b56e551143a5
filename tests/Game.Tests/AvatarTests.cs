/*
 * These tests drive the game client through GameRun script commands ("call", "tap", "wait",
 * "show") and check two things: the text dumps of the screen, and the server's stored tables for
 * the newest user. Most tests start a new player at home through Journey, can give costumes
 * through Build, and open the costume menu from the footer. Expected values such as costs, gold,
 * material counts and recycle yields are worked out from master rows before the action and
 * compared afterwards. Only the last test skips the client run and calls MC_PlayerPrefs directly.
 */
extern alias StandInServer;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using StandInServer::GameServer;
using Xunit;

// Avatar and costume jobs, each from a new player at the costume menu.
public class AvatarTests
{
	const string Window = "Common/Common_Canvas/Window";
	/// <summary>
	/// The trailing slash lets child paths be appended directly, as in Canvas +
	/// "Footer/CardCostumeIcon".
	/// </summary>
	const string Canvas = "Home/UI_Canvas/";

	/// <summary>
	/// The master tables are read from the server's live state on each access.
	/// </summary>
	static Master M => Server.Host.State.Master;

	/// <summary>The footer's costume button; the new player first gets the costumes named.</summary>
	static GameRun AtCostumeMenu( params int[] costumes )
	{
		// The callback gets the new user's server state and adds one avatar item per id given;
		// with no ids the player keeps only what a new player has.
		GameRun run = Journey.AtHome( u => { foreach( int id in costumes ) Build.AvatarItem( Server.Host.State, u, id ); } );
		// The footer's costume icon opens a popup, and its CostumeIcon (found under PopUp(Clone))
		// opens the costume menu; the waits give each screen time to appear.
		run.Run( "call Footer.cbFooterButton " + Canvas + "Footer/CardCostumeIcon", "wait 1", "call Footer.cbFooterButton " + Canvas + "PopUp(Clone)/CostumeIcon", "wait 3" );
		return run;
	}

	/// <summary>
	/// Every numeric field in the JSON rows is read through this helper.
	/// </summary>
	static int I( JsonNode n ) => Call.Num( n );
	/// <summary>
	/// First throws when the user owns no such item, so a missing costume fails the test right
	/// there.
	/// </summary>
	static JsonObject Item( UserState u, int avatarItemId ) => u.T( "L_USER_AVATAR_ITEM" ).First( i => I( i["AVATAR_ITEM_ID"] ) == avatarItemId );
	/// <summary>
	/// Single also checks that exactly one avatar is active, failing on zero or several.
	/// </summary>
	static JsonObject Active( UserState u ) => u.T( "L_USER_AVATAR" ).Single( a => I( a["IS_ACTIVE"] ) == 1 );
	static int Cost( int avatarItemId ) => I( M.Row( "M_AVATAR_ITEM", "AVATAR_ITEM_ID", avatarItemId )["ITEM_COST"] );
	static int Materials( UserState u, int materialId ) => I( u.T( "L_USER_AVATAR_MATERIAL" ).FirstOrDefault( m => I( m["MATERIAL_ID"] ) == materialId )?["MATERIAL_CNT"] );

	/// <summary>The list tile (ItemIconNNN) that shows the costume's icon.</summary>
	static string Tile( GameRun run, string list, int avatarItemId ) =>
		list + "/Contents/ItemListTable02/" + Regex.Match( run.Run( "show " + list + "/Contents/ItemListTable02" ), "(ItemIcon\\d+) [^\\n]*\\[" + avatarItemId + "_Icon\\]" ).Groups[1].Value;

	// A new hair goes on and the outfit's cost follows; a gown that takes the cost over the
	// limit is refused by the screen and nothing changes.
	[Fact]
	public void ChangeCostumeWearsTheNewHairAndRefusesOverCost()
	{
		GameRun run = AtCostumeMenu( 1007, 1006 );
		UserState user = Journey.NewestUser;
		// Expected cost after swapping the worn hair 1001 for 1007: for example AVATAR_COSTS 10,
		// Cost(1001) 2 and Cost(1007) 5 give 13, shown later as "Cost 13/max".
		int cost = I( Active( user )["AVATAR_COSTS"] ) - Cost( 1001 ) + Cost( 1007 ), max = I( user.Status["AVATAR_COST_MAX"] );
		// Tab 01 lists hair; SetChange01 picks the entry and SetExec commits the outfit to the
		// server.
		run.Run( "call AvatarMenu.OnAvatarChangeButtonClick", "wait 5", "call AvatarChange.TabChange01", "wait 3", "call AvatarChange.SetChange01", "wait 3", "call AvatarChange.SetExec", "wait 5" );
		Assert.Contains( "Dress up is complete.", run.Run( "show " + Window ) );
		run.Run( "call MC_WinCommon.onCenterButtonClick", "wait 5" );
		// HAIR_ID holds the user item row's ID, not the master AVATAR_ITEM_ID, so the row for 1007
		// is looked up first.
		Assert.Equal( I( Item( user, 1007 )["ID"] ), I( Active( user )["HAIR_ID"] ) );
		Assert.Equal( cost, I( Active( user )["AVATAR_COSTS"] ) );
		Assert.Equal( 1, I( Item( user, 1001 )["STATUS"] ) );
		Assert.Contains( "Text \"Cost " + cost + "/" + max + "\"", run.Run( "show " + Canvas + "AvatarChange/Cost" ) );

		// The clothe worn before the refused change, for comparison after it.
		int clothe = I( Active( user )["CLOTHE_ID"] );
		run.Run( "call AvatarChange.TabChange02", "wait 3", "call AvatarChange.SetChange01", "wait 3" );
		// Before the commit the Cost label already previews the outfit with 1006 in place of 1002,
		// a total this test expects to exceed max.
		Assert.Contains( "Text \"Cost " + (cost - Cost( 1002 ) + Cost( 1006 )) + "/" + max + "\"", run.Run( "show " + Canvas + "AvatarChange/Cost" ) );
		run.Run( "call AvatarChange.SetExec", "wait 5" );
		Assert.Contains( "The costume cost is over the limit.", run.Run( "show " + Window ) );
		Assert.Equal( clothe, I( Active( user )["CLOTHE_ID"] ) );
	}

	// The dress-up screen sorted by cost keeps that order when it is opened again (its own
	// saved sort).
	[Fact]
	public void ChangeKeepsItsSortWhenOpenedAgain()
	{
		GameRun run = AtCostumeMenu( 1006 );
		run.Run( "call AvatarMenu.OnAvatarChangeButtonClick", "wait 5", "call AvatarChange.TabChange02", "wait 3",
			"call AvatarChange.OnOptionButtonClick", "wait 2", "call AvatarBoxSortMenu.SetCost", "call AvatarBoxSortMenu.SetButtonAssend", "call AvatarBoxSortMenu.SetOKButton", "wait 3",
			"call AvatarChange.OnBackButtonClick", "wait 3", "call AvatarMenu.OnAvatarChangeButtonClick", "wait 5", "call AvatarChange.TabChange02", "wait 3" );
		// The ids are taken from the "[id_Icon]" markers in the order the dump lists them.
		int[] shown = Regex.Matches( run.Run( "show " + Canvas + "AvatarChange/ItemList" ), "\\[(\\d+)_Icon\\]" ).Select( m => int.Parse( m.Groups[1].Value ) ).ToArray();
		// OrderBy is stable, so this only requires costs that never decrease along the list; ties
		// may stay in any shown order.
		Assert.Equal( shown.OrderBy( Cost ).ToArray(), shown );
		Assert.Equal( 1006, shown.Last() );
	}

	// The second character becomes the active avatar.
	[Fact]
	public void ChangeCharacterActivatesTheChosenAvatar()
	{
		// The second avatar (AVATAR_ID 2) starts inactive with items 1008 and 1005, so switching
		// to it has an outfit to wear.
		GameRun run = Journey.AtHome( u => Build.Avatar( Server.Host.State, u, new JsonObject { ["AVATAR_ID"] = 2, ["IS_ACTIVE"] = 0, ["ITEMS"] = new JsonArray( 1008, 1005 ) } ) );
		// The same route AtCostumeMenu takes, kept separate because this player gets an avatar
		// rather than items.
		run.Run( "call Footer.cbFooterButton " + Canvas + "Footer/CardCostumeIcon", "wait 1", "call Footer.cbFooterButton " + Canvas + "PopUp(Clone)/CostumeIcon", "wait 3" );
		run.Run( "call AvatarMenu.OnCharacterChangeButtonClick", "wait 5", "call AvatarCharacterChange.OnButton02RinIconClick", "wait 3",
			"call AvatarCharacterChange.OnCommitAvatarButtonClick", "wait 5" );
		Assert.Contains( "Character change is complete.", run.Run( "show " + Window ) );
		// The newly active avatar must belong to character 2, the one picked with the second icon.
		Assert.Equal( 2, I( Active( Journey.NewestUser )["CHARACTER_ID"] ) );
		Assert.Single( Journey.NewestUser.T( "L_USER_AVATAR" ), a => I( a["IS_ACTIVE"] ) == 1 );
	}

	// The worn dress goes up a rank for its gold and ribbons; the next rank needs more ribbons
	// than are left, so the button stays off.
	[Fact]
	public void RankUpSpendsGoldAndMaterialsAndStopsWhenMaterialsAreShort()
	{
		GameRun run = AtCostumeMenu();
		UserState user = Journey.NewestUser;
		// The master materials needed to take item 1002 from rank 1 to rank 2.
		JsonObject[] rows = M.T( "M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM" ).Where( r => I( r["AVATAR_ITEM_ID"] ) == 1002 && I( r["RANK"] ) == 1 ).ToArray();
		// Rows with RANK_UP_TYPE 0 are counted as gold; for example, one row of 500 lowers the
		// expected gold by 500.
		int gold = I( user.Status["GOLD"] ) - rows.Where( r => I( r["RANK_UP_TYPE"] ) == 0 ).Sum( r => I( r["MATERIAL_NUM"] ) );
		// Rows with RANK_UP_TYPE 1 are counted against material 1, the ribbons.
		int ribbons = Materials( user, 1 ) - rows.Where( r => I( r["RANK_UP_TYPE"] ) == 1 ).Sum( r => I( r["MATERIAL_NUM"] ) );
		run.Run( "call AvatarMenu.OnRankUpButtonClick", "wait 5" );
		// Tile finds 1002's tile in the enhance list; tapping it opens the detail that holds the
		// rank-up button.
		run.Run( "tap " + Tile( run, Canvas + "AvatarEnhance", 1002 ), "wait 5", "call AvatarEnhanceDetail.OnRankUpButton", "wait 5" );
		Assert.Contains( "The costume ranked up.", run.Run( "show " + Window ) );
		// The detail is read after the result dialog closes, so it shows the new rank and the
		// materials left.
		string detail = run.Run( "call MC_WinCommon.onCenterButtonClick", "wait 5", "show " + Canvas + "AvatarEnhanceDetail" );
		Assert.Equal( 2, I( Item( user, 1002 )["RANK"] ) );
		Assert.Equal( gold, I( user.Status["GOLD"] ) );
		Assert.Equal( ribbons, Materials( user, 1 ) );
		Assert.Contains( "02CurrentRankText \"2\"", detail );
		Assert.Contains( "03MaterialYouOwnedText \"" + ribbons + "\"", detail );
		// The dump marks buttons as "(button, off)" when they cannot be pressed.
		Assert.Contains( "ButtonExecRankUp (button, off)", detail );
	}

	// Two spare costumes become materials and GP; a worn one cannot be picked.
	[Fact]
	public void RecycleTurnsSpareCostumesIntoMaterials()
	{
		GameRun run = AtCostumeMenu( 1007, 1006 );
		UserState user = Journey.NewestUser;
		// Counts before recycling, since gains are checked as differences.
		int ribbons = Materials( user, 1 ), gold = I( user.Status["GOLD"] );
		const string Screen = Canvas + "AvatarRecycle";
		run.Run( "call AvatarMenu.OnRecycleButtonClick", "wait 5" );
		run.Run( "tap " + Tile( run, Screen, 1001 ) );
		// Tapping the worn costume 1001 leaves the selection count at 0 of the limit of 10.
		Assert.Contains( "\"0/10\"", run.Run( "show " + Screen + "/RecycleCountDisplay" ) );
		run.Run( "tap " + Tile( run, Screen, 1007 ), "tap " + Tile( run, Screen, 1006 ) );
		Assert.Contains( "\"2/10\"", run.Run( "show " + Screen + "/RecycleCountDisplay" ) );
		// OnRecycleViewButton shows the confirmation and OnRecycleButton sends the request; the
		// result dialog is dumped afterwards.
		string result = run.Run( "call AvatarRecycle.OnRecycleViewButton", "wait 2", "call AvatarRecycle.OnRecycleButton", "wait 5", "show " + Screen + "/RecycleResultDialogCluster" );
		// 1007 has no recycle rule of its own (the default one, AVATAR_ITEM_ID 0, applies), 1006 has; both are rank 1.
		JsonObject[] rules = M.T( "S_RECYCLE" ).Where( r => I( r["AVATAR_ITEM_ID"] ) is 0 or 1006 ).ToArray();
		// Sums one material's yield over both rules, the default one for 1007 and the one for
		// 1006.
		int Gained( int material ) => rules.Where( r => I( r["MATERIAL_ID"] ) == material ).Sum( r => I( r["MATERIAL_NUM"] ) );
		int gp = rules.Sum( r => I( r["GOLD"] ) );
		Assert.Contains( "Label4Value \"" + gp + "GP\"", result );
		Assert.Contains( "Label3Amount \"" + Gained( 2 ) + " pcs\"", result );
		run.Run( "call AvatarRecycle.doReload", "wait 5" );
		Assert.DoesNotContain( user.T( "L_USER_AVATAR_ITEM" ), i => I( i["AVATAR_ITEM_ID"] ) is 1006 or 1007 );
		Assert.Equal( ribbons + Gained( 1 ), Materials( user, 1 ) );
		// No starting count is subtracted, so the new player is expected to own none of material 2
		// beforehand.
		Assert.Equal( Gained( 2 ), Materials( user, 2 ) );
		Assert.Equal( gold + gp, I( user.Status["GOLD"] ) );
		// The owned count on screen must match the costume rows left on the server after the
		// reload.
		Assert.Contains( "Text \"Owned: " + user.T( "L_USER_AVATAR_ITEM" ).Count + "/", run.Run( "show " + Screen + "/Costume_Number_Background" ) );
	}

	// A costume locked elsewhere after it was picked is refused by the server; the screen says
	// why and shows the list again.
	[Fact]
	public void RecycleRefusedByTheServerSaysWhy()
	{
		GameRun run = AtCostumeMenu( 1007 );
		const string Screen = Canvas + "AvatarRecycle";
		run.Run( "call AvatarMenu.OnRecycleButtonClick", "wait 5" );
		run.Run( "tap " + Tile( run, Screen, 1007 ) );
		// The lock is set only in the server's state after the tap, so the client still treats
		// 1007 as selectable and only the server can refuse it.
		Item( Journey.NewestUser, 1007 )["FAVORITE"] = 1;
		run.Run( "call AvatarRecycle.OnRecycleViewButton", "wait 2", "call AvatarRecycle.OnRecycleButton", "wait 5" );
		Assert.Contains( "A locked costume cannot be used.", run.Run( "show " + Window ) );
		// After the refusal the list is shown again with 1007 still in it.
		Assert.Contains( "[1007_Icon]", run.Run( "show " + Screen + "/Contents/ItemListTable02" ) );
	}

	// A costume is locked from its detail, and the box sorted by cost keeps that order when it
	// is opened again (the sort is saved in PlayerPrefs).
	[Fact]
	public void BoxLocksACostumeAndKeepsItsSort()
	{
		GameRun run = AtCostumeMenu( 1006 );
		const string Box = Canvas + "AvatarBox";
		run.Run( "call AvatarMenu.OnBoxButtonClick", "wait 5" );
		// Tapping the tile opens the costume detail, whose lock button sets FAVORITE on the
		// server.
		run.Run( "tap " + Tile( run, Box, 1006 ), "wait 3", "call AvatarDetail.OnLockButtonClick", "wait 3" );
		Assert.Equal( 1, I( Item( Journey.NewestUser, 1006 )["FAVORITE"] ) );
		run.Run( "call AvatarDetail.OnBackButtonClick", "wait 3" );
		// The locked tile carries the Costume_Recycle_Icon_Lock sprite.
		Assert.Contains( "Lock [Costume_Recycle_Icon_Lock]", run.Run( "show " + Tile( run, Box, 1006 ) ) );

		// The box's own option menu sets ascending cost; leaving and reopening the box checks that
		// the saved setting is applied again.
		run.Run( "call AvatarBox.OnOptionButtonClick", "wait 2", "call AvatarBoxSortMenu.SetCost", "call AvatarBoxSortMenu.SetButtonAssend", "call AvatarBoxSortMenu.SetOKButton", "wait 3",
			"call AvatarBox.OnBackButtonClick", "wait 3", "call AvatarMenu.OnBoxButtonClick", "wait 5" );
		int[] shown = Regex.Matches( run.Run( "show " + Box + "/Contents/ItemListTable02" ), "\\[(\\d+)_Icon\\]" ).Select( m => int.Parse( m.Groups[1].Value ) ).ToArray();
		Assert.Equal( shown.OrderBy( Cost ).ToArray(), shown );
		// With a stable ascending order, 1006 coming last means no shown costume costs more.
		Assert.Equal( 1006, shown.Last() );
	}

	// The book lists every costume with the owned count; opening an owned one clears its new mark.
	[Fact]
	public void BookCountsOwnedCostumesAndClearsTheNewMark()
	{
		GameRun run = AtCostumeMenu();
		const string Book = Canvas + "AvatarBook";
		// The whole book screen is dumped once for the Collected label.
		string book = run.Run( "call AvatarMenu.OnBookButtonClick", "wait 5", "show " + Book );
		Assert.Contains( "New [", run.Run( "show " + Tile( run, Book, 1003 ) ) );
		// Collected counts the user's L_USER_AVATAR_BOOK rows against all master costumes.
		Assert.Contains( "Text \"Collected: " + Journey.NewestUser.T( "L_USER_AVATAR_BOOK" ).Count + "/" + M.T( "M_AVATAR_ITEM" ).Count + "\"", book );
		run.Run( "tap " + Tile( run, Book, 1003 ), "wait 3" );
		// The detail's navigation bar must show the master name of 1003, turned to a string by
		// Call.Text.
		Assert.Contains( "Text \"" + Call.Text( M.Row( "M_AVATAR_ITEM", "AVATAR_ITEM_ID", 1003 )["ITEM_NAME"] ) + "\"", run.Run( "show " + Canvas + "AvatarDetail/NavigationBar" ) );
		run.Run( "call AvatarDetail.OnBackButtonClick", "wait 3" );
		Assert.DoesNotContain( "New [", run.Run( "show " + Tile( run, Book, 1003 ) ) );
	}

	// The material box shows the owned count on the material's button and its detail.
	[Fact]
	public void MaterialBoxShowsOwnedMaterials()
	{
		GameRun run = AtCostumeMenu();
		// The button for material 1 in the material box; its text and tap both use this path.
		const string Button = Canvas + "AvatarMaterialBox/MaterialThumnailTable/MaterialButton40Scissors";
		Assert.Contains( "MaterialQuantityText \"" + Materials( Journey.NewestUser, 1 ) + "\"", run.Run( "call AvatarMenu.OnMaterialButtonClick", "wait 5", "show " + Button ) );
		// The detail opens as the top-level MaterialDetailWindow, not under the canvas.
		Assert.Contains( "MaterialNameText \"" + Call.Text( M.Row( "M_MATERIAL", "MATERIAL_ID", 1 )["MATERIAL_NAME"] ) + "\"",
			run.Run( "call AvatarMaterialBox.OnClickMaterialButton " + Button, "wait 2", "show MaterialDetailWindow" ) );
	}

	// One coin expands the box up to its limit; a further expansion is refused.
	[Fact]
	public void ExpandRaisesTheCostumeLimitUntilItIsFull()
	{
		GameRun run = AtCostumeMenu();
		UserState user = Journey.NewestUser;
		// The box size expected after one expansion by the master step, and the coin count before
		// it.
		int limit = I( user.Status["COSTUME_MAX"] ) + M.SettingInt( "COSTUME_BOX_EXPAND" ), coins = I( user.Status["FREE_STONE"] );
		// The precondition that the first expansion fits under COSTUME_MAX_LIMIT, so only the
		// second may be refused.
		Assert.True( limit <= M.SettingInt( "COSTUME_MAX_LIMIT" ) );
		run.Run( "call AvatarMenu.OnAvatarBoxExpandButtonClick", "wait 5", "call AvatarBoxExpand.OKButtonPressed", "wait 5" );
		Assert.Contains( "The costume box now holds " + limit + ".", run.Run( "show " + Window ) );
		Assert.Equal( limit, I( user.Status["COSTUME_MAX"] ) );
		Assert.Equal( coins - 1, I( user.Status["FREE_STONE"] ) );
		// After the success dialog closes, the same OK button asks for a second expansion.
		run.Run( "call MC_WinCommon.onCenterButtonClick", "wait 3", "call AvatarBoxExpand.OKButtonPressed", "wait 5" );
		Assert.Contains( "The costume box cannot hold more than " + limit + ".", run.Run( "show " + Window ) );
		// The refused expansion must leave the coins at the count after the first.
		Assert.Equal( coins - 1, I( user.Status["FREE_STONE"] ) );
	}

	// The sort settings of the costume lists go to PlayerPrefs through MC_PlayerPrefs' BinaryFormatter.
	[Fact]
	public void SortSettingsReadBackFromTheirSavedForm()
	{
		// SortItme is left unset, so its default value goes through the round trip too.
		AvatarBoxSort sort = new AvatarBoxSort { SortColumn = 2, SortSetting = 0, SortCharacter = new[] { 1, 0, 0, 1, 0, 0, 0 }, isFirst = false };
		MC_PlayerPrefs prefs = Singleton<MC_PlayerPrefs>.getInstance;
		// Serialize and then Deserialize on the same instance must give back an equal sort.
		AvatarBoxSort back = prefs.Deserialize<AvatarBoxSort>( prefs.Serialize( sort ) );
		Assert.Equal( (2, 0, false), (back.SortColumn, back.SortSetting, back.isFirst) );
		Assert.Equal( sort.SortCharacter, back.SortCharacter );
		Assert.Equal( sort.SortItme, back.SortItme );
	}
}
