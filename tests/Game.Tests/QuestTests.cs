extern alias StandInServer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using StandInServer::GameServer;
using Xunit;

// Quests from the footer through the map and battles to the result, then the map
// and damage rules they rest on.
public class QuestTests
{
	const string Window = "Common/Common_Canvas/Window";
	const string Field = "Quest/UI_Canvas/Quest_UI/TouchArea/FieldTouch";
	const string Card = "Quest/UI_Canvas/Battle_UI/PlayerArea/Under/Deck_Base/BattleDeckArea/BattleCardUnit_UGUI";
	const string Result = "QuestResult/UI_Canvas/";

	static int I( JsonNode n ) => Build.I( n );
	static Master M => Server.Host.State.Master;
	static JsonObject Quest( UserState u ) => (JsonObject)u.Data["QUEST"];
	static JsonObject Detail( UserState u, int quest ) => u.T( "U_QUEST_DETAIL" ).First( d => I( d["AREA_ID"] ) == 1 && I( d["STAGE_ID"] ) == 1 && I( d["QUEST_ID"] ) == quest );
	static IEnumerable<JsonObject> DeckCards( UserState u ) => u.T( "U_DECK" ).Where( d => I( d["DECK_ID"] ) == I( u.Status["MAIN_DECK_ID"] ) )
		.Select( d => u.T( "L_CARD" ).First( c => I( c["ID"] ) == I( d["ID_CARD_ID"] ) ) );
	static JsonObject HelperCard => Server.Host.State.Friend.T( "L_CARD" ).First( c => I( c["ID"] ) == I( Server.Host.State.Friend.T( "U_DECK" ).First( d => I( d["DECK_ORDER"] ) == 1 )["ID_CARD_ID"] ) );

	/// <summary>A table the game keeps in its data folder (MC_LocalData: encrypted, a header line, a row a line).</summary>
	static List<Dictionary<string, string>> Local( GameRun run, string table )
	{
		string path = GameRun.LocalFile( run.DataDir, table );
		string[] lines = new EncryptDecrypt256().DecryptRJ256( File.ReadAllText( path ) ).TrimEnd( '\0' ).Split( '\n' );
		string[] head = lines[0].Split( '\t' );
		return lines.Skip( 1 ).Select( l => head.Zip( l.Split( '\t' ) ).ToDictionary( p => p.First, p => p.Second ) ).ToList();
	}

	/// <summary>Footer, area, quest and helper: the deck page of the quest.</summary>
	/// <summary>Closes the tips the game shows (battle navigation) as they come.</summary>
	static void CloseTips( GameRun run )
	{
		for( int i = 0; i < 8; i++ ) {
			run.Run( run.Run( "show Common/Common_Canvas" ).Contains( "TipsFilter" ) ? "tap Common/Common_Canvas/Tips/TipsFilter" : "wait 1", "wait 1" );
		}
	}

	// The story area, its quest with its stamina, the helper, the deck with its totals and
	// the helper's card, then Go: the server spends the stamina and the stage opens with the deck's HP.
	[Fact]
	public void QuestIsChosenWithHelperAndDeckAndStarts()
	{
		GameRun run = Journey.AtHome();
		UserState u = Journey.NewestUser, friend = Server.Host.State.Friend;
		int stm = I( u.Status["STM"] ), use = I( M.T( "M_QUEST" ).First( q => I( q["AREA_ID"] ) == 1 && I( q["QUEST_ID"] ) == 1 )["STM_USE"] );
		Assert.Contains( "Area_1 [", run.Run( "call Footer.cbFooterButton Home/UI_Canvas/Footer/QuestIcon", "wait 5", "show Home/UI_Canvas/QuestAreaSelect" ) );
		string stages = run.Run( "tap Home/UI_Canvas/QuestAreaSelect/ScrollView/ScrollContent/Area_1", "wait 5", "show Home/UI_Canvas/QuestStageSelect" );
		Assert.Contains( "Quest1 [", stages );
		Assert.Matches( $"Stamina\n *Text \"Stamina: {use}\"", stages );
		string helpers = run.Run( "tap Home/UI_Canvas/QuestStageSelect/ScrollView/ScrollContent/Stage1/Group1234/Quest1", "wait 5", "show Home/UI_Canvas/FriendList" );
		Assert.Contains( $"Friend_{friend.UserId} {{FriendListComponent}}", helpers );
		Assert.Contains( $"Name \"{friend.Status["USER_NAME"]}\"", helpers );

		string deck = run.Run( $"tap Home/UI_Canvas/FriendList/ScrollView/ScrollContent/Friend_{friend.UserId}", "wait 5", "show Home/UI_Canvas/DeckSelect/DeckContents" );
		Assert.Contains( $"ValueAttTotal \"{DeckCards( u ).Sum( c => I( c["ATT"] ) )}(+0)\"", deck );
		Assert.Contains( $"ValueHPTotal \"{DeckCards( u ).Sum( c => I( c["HP"] ) )}(+0)\"", deck );
		Assert.Contains( $"FriendCard {{MC_Card}} {{LongPress}} [{HelperCard["CARD_ID"]}]", deck );
		// The deck's debug limit view opens and closes.
		Assert.Contains( "DebugDialog", run.Run( "call MC_Deck.OpenDebugDeckView", "show Home/UI_Canvas/DeckSelect" ) );
		Assert.DoesNotContain( "DebugDialog", run.Run( "call MC_Deck.CloseDebugDeckView", "show Home/UI_Canvas/DeckSelect" ) );
		// Its avatar condition of several costumes masks Go with none of them worn, and not with one worn.
		MethodInfo set = run.Type( "UnityEngine.PlayerPrefs" ).GetMethod( "SetString", new[] { typeof( string ), typeof( string ) } );
		JsonObject avatar = u.T( "L_USER_AVATAR" ).Single( a => I( a["IS_ACTIVE"] ) == 1 );
		int hair = I( u.T( "L_USER_AVATAR_ITEM" ).First( i => I( i["ID"] ) == I( avatar["HAIR_ID"] ) )["AVATAR_ITEM_ID"] );
		set.Invoke( null, new object[] { "eventLimitId", "18" } );
		set.Invoke( null, new object[] { "eventLimitValue", "99998,99999" } );
		Assert.Contains( "GotoQuestButton [Costume_ChangeOfClothes_Button] (button, off)", run.Run( "call MC_Deck.DebugDeckView", "show Home/UI_Canvas/DeckSelect" ) );
		set.Invoke( null, new object[] { "eventLimitValue", hair + ",99999" } );
		string passed = run.Run( "call MC_Deck.DebugDeckView", "show Home/UI_Canvas/DeckSelect" );
		Assert.Contains( "GotoQuestButton [Costume_ChangeOfClothes_Button] (button)", passed );
		Assert.DoesNotContain( "Mask [Costume_Change_Text_Background]", passed );

		int hp = DeckCards( u ).Sum( c => I( c["HP"] ) ) + I( HelperCard["HP"] );
		Assert.Contains( $"HP \"{hp} / {hp}\"", run.Run( "call DeckSelect.OnClickQuestStart", "wait 15", "show Quest/UI_Canvas/Quest_UI/Under/HP_Base" ) );
		Assert.Equal( stm - use, I( u.Status["STM"] ) );
		Assert.Equal( (1, friend.UserId), (I( Quest( u )["STARTED"] ), I( Quest( u )["FRIEND_ID"] )) );
		Assert.Equal( 1, I( Detail( u, 1 )["CHALLENGE_COUNT"] ) );
	}

	// The upper way at the fork leads onto the enemy; a card's and an enemy's detail;
	// three cards hit the enemies; the avatar's skill ends the battle; the result shows what the
	// server granted; the helper's yell; the quest again from the result; the quest speed chosen
	// stays saved.
	[Fact]
	public void ForkBattleGoalResultAndRetry()
	{
		Environment.SetEnvironmentVariable( "GAME_DEBUG_BUILD", "1" );
		try {
			GameRun run = Journey.AtHome();
			UserState u = Journey.NewestUser;
			Journey.ToDeck( run );
			run.Run( "call DeckSelect.OnClickQuestStart", "wait 15", "tap Quest/UI_Canvas/Quest_UI/Upper/SpeedUp_Btn", "wait 1", $"swipe {Field} 0 200", "wait 5" );
			CloseTips( run );
			Dictionary<string, string> at = Local( run, "L_TEMP_STATUS" )[0];
			Assert.Equal( ("2", "0"), (at["POINT_X"], at["POINT_Y"]) );
			run.Run( "wait 10" );

			JsonObject first = DeckCards( u ).First();
			string detail = run.Run( $"hold {Card}0/CardUnit 2", "wait 1", "show " + Window );
			Assert.Contains( $"Text \"{first["CARD_NAME"]}\"", detail );
			Assert.Contains( $"ATK {first["ATT"]} ", detail );
			string enemy = run.Run( "call MC_WinCommon.onCenterButtonClick", "wait 1", "hold Quest/UI_Canvas/Battle_UI/Enemy/BattleEnemy_1 2", "wait 1", "show " + Window );
			Assert.Contains( $"Text \"{Quest( u )["L_TEMP_ENEMY_DETAIL"]["1"]["ENEMY_NAME"]}\"", enemy );
			run.Run( "call MC_WinCommon.onCenterButtonClick", "wait 1" );

			string hp = run.Run( $"tap {Card}0/CardUnit", $"tap {Card}1/CardUnit", $"tap {Card}2/CardUnit", "wait 8", "show Quest/UI_Canvas/Battle_UI/PlayerArea/Under/Deck_Base/HP_Base/HP" );
			List<Dictionary<string, string>> enemies = Local( run, "L_TEMP_ENEMY_DETAIL" );
			Assert.True( enemies.Sum( e => int.Parse( e["HP"] ) ) < enemies.Sum( e => int.Parse( e["HP_MAX"] ) ) );
			Assert.Contains( $"HP \"{Local( run, "L_TEMP_STATUS" )[0]["HP"]}/", hp );

			// The avatar's skill (its item's battle skill, usable USE_COUNT times) finishes the enemies.
			string skill = run.Run( "tap Quest/UI_Canvas/Battle_UI/PlayerArea/Under/Deck_Base/Skill_Button", "wait 2", "show " + Window );
			JsonObject star = M.T( "M_SKILL" ).First( k => I( k["SCENE"] ) == 0 );
			Assert.Matches( $"SkillName \"{star["SKILL_NAME"]}\"\n *SkillCount \"{star["USE_COUNT"]}\"", skill );
			run.Run( $"tap {Window}/Win_MagicalSkill/BG/Skill_0", "wait 40" );
			JsonObject granted = (JsonObject)Quest( u )["GRANTED"];
			string result = run.Run( "show " + Result + "QuestResult" );
			Assert.Matches( $"EXP\n *Value \"{granted["EXP"]}\"", result );
			Assert.Matches( $"GP\n *Value \"{granted["GP"]}\"", result );
			Assert.Equal( ((JsonObject)granted["ITEMS"]).Count, Regex.Matches( result, @" item_\d+\n" ).Count );
			Assert.Equal( I( granted["EXP"] ), I( u.Status["EXP"] ) );
			Assert.Equal( 1, I( Detail( u, 1 )["CLEAR_COUNT"] ) );
			Assert.NotNull( u.T( "U_QUEST_DETAIL" ).FirstOrDefault( d => I( d["QUEST_ID"] ) == 2 ) );

			int yell = M.SettingInt( "HELPER_YELL_FRIEND" );
			Assert.Contains( $"You got {yell} yell points.", run.Run( $"tap {Result}OkButton", "wait 5", "show " + Result + "FriendRequest" ) );
			run.Run( $"tap {Result}QuestButton", "wait 3", "call MC_WinCommon.onRightButtonClick", "wait 15" );
			Assert.Contains( "Quest {Quest}", run.Run( "show Quest" ) );
			Assert.Equal( 2, I( Detail( u, 1 )["CHALLENGE_COUNT"] ) );
			run.Run( "quit" );
			Assert.Equal( 1.5, (double)JsonNode.Parse( File.ReadAllText( Path.Combine( run.DataDir, "PlayerPrefs.json" ) ) )["floats"]["QuestSpeedUpFlag"] );
		} finally {
			Environment.SetEnvironmentVariable( "GAME_DEBUG_BUILD", null );
		}
	}

	// On the second quest a tap at the first fork takes the lower way (the coin), two
	// upward swipes lead over the damage floor onto the recovery tile, where the next fork waits
	// with the HP those tiles leave; the lower way there meets the boss. The game is left there and
	// a new start offers the quest again, which resumes on that tile with that HP.
	[Fact]
	public void MapTilesAndResumedQuest()
	{
		GameRun run = Journey.AtHome( u => Build.QuestDetail( u, 1, 1, 2 ) );
		UserState u = Journey.NewestUser;
		Journey.ToDeck( run, "Quest2" );
		string hp = run.Run( "call DeckSelect.OnClickQuestStart", "wait 15", $"tap {Field}", "wait 5", $"swipe {Field} 0 200", "wait 5", $"swipe {Field} 0 200", "wait 5",
			"show Quest/UI_Canvas/Quest_UI/Under/HP_Base/HP" );
		JsonObject sq = M.T( "S_QUEST" ).First( q => I( q["AREA_ID"] ) == 1 && I( q["QUEST_ID"] ) == 2 );
		int total = DeckCards( u ).Sum( c => I( c["HP"] ) ) + I( HelperCard["HP"] );
		int left = total - (int)(total * (float)Call.Dbl( sq["SMALL_DAMAGE_RATE"] ));
		int healed = Math.Min( total, left + I( M.T( "S_RECOVERY" )[0]["RECOVERY_VALUE"] ) );
		Assert.Contains( $"HP \"{healed} / {total}\"", hp );
		Assert.Equal( 1, Local( run, "L_TEMP_COIN" ).Count( c => c["IS_GET"] == "1" ) );

		run.Run( $"swipe {Field} 0 -200", "wait 5" );
		Dictionary<string, string> saved = Local( run, "L_TEMP_STATUS" )[0];
		Assert.Equal( ("6", "1", "1"), (saved["POINT_X"], saved["POINT_Y"], saved["QUEST_START_FLAG"]) );

		GameRun again = new GameRun( Server.Host, run.DataDir );
		again.Run( "wait 5", "call Title.cbTouchStart", "wait 30" );
		Assert.Contains( "Win_Resume_Quest", again.Run( "show " + Window ) );
		string resumedScreen = again.Run( "call MC_WinCommon.onRightButtonClick", "wait 3", "show Quest/UI_Canvas" );
		Assert.Contains( "Battle_UI", resumedScreen );
		Assert.Contains( $"HP \"{saved["HP"]}/{total}\"", resumedScreen );
		Dictionary<string, string> resumed = Local( again, "L_TEMP_STATUS" )[0];
		Assert.Equal( (saved["POINT_X"], saved["POINT_Y"]), (resumed["POINT_X"], resumed["POINT_Y"]) );
	}

	// A one-row map with a hidden passage, its text ending in a newline, loads and is
	// walked through its enemy to the goal.
	[Fact]
	public void HiddenPassageMapWithTrailingNewlineIsCleared()
	{
		JsonObject sq = M.T( "S_QUEST" ).First( q => I( q["AREA_ID"] ) == 1 && I( q["QUEST_ID"] ) == 1 );
		string map = Call.Text( sq["MAP_DATA"] );
		sq["MAP_DATA"] = "S,HP,E1,F1,T1,N1,@\n";
		try {
			GameRun run = Journey.AtHome();
			UserState u = Journey.NewestUser;
			Journey.ToDeck( run );
			run.Run( "call DeckSelect.OnClickQuestStart", "wait 15" );
			CloseTips( run );
			run.Run( "tap Quest/UI_Canvas/Battle_UI/PlayerArea/Upper/Auto_Btn", "wait 40" );
			Assert.Equal( 1, I( Detail( u, 1 )["CLEAR_COUNT"] ) );
		} finally {
			sq["MAP_DATA"] = map;
		}
	}

	// At the second quest's boss (the lower way at both forks) one card a turn is too
	// little: the enemies use their skill and win; continuing costs a coin and refills HP, then the
	// battle is retired from the pause button and the quest ends at Home without a clear.
	[Fact]
	public void DefeatContinueAndBattleRetire()
	{
		GameRun run = Journey.AtHome( u => Build.QuestDetail( u, 1, 1, 2 ) );
		UserState u = Journey.NewestUser;
		int stones = I( u.Status["FREE_STONE"] ) + I( u.Status["PURCHASE_STONE"] ), total = DeckCards( u ).Sum( c => I( c["HP"] ) ) + I( HelperCard["HP"] );
		Journey.ToDeck( run, "Quest2" );
		run.Run( "call DeckSelect.OnClickQuestStart", "wait 15", $"tap {Field}", "wait 5", $"swipe {Field} 0 200", "wait 5", $"swipe {Field} 0 200", "wait 5", $"swipe {Field} 0 -200", "wait 5" );
		CloseTips( run );
		string lost = "";
		for( int turn = 0; turn < 12 && !lost.Contains( "Win_Continue" ); turn++ ) {
			lost += run.Run( $"tap {Card}{turn % 3}/CardUnit", "call MC_QuestAnimEvent.timeOver" );
			for( int s = 0; s < 10; s++ ) lost += run.Run( "wait 1", "show Quest/UI_Canvas/Quest_UI/FryMess", "show " + Window );
		}
		JsonObject boss = M.T( "S_ENEMY" ).First( e => I( e["ENEMY_TYPE"] ) == 1 );
		Assert.Contains( $"Fry_{M.T( "M_SKILL" ).First( k => I( k["SKILL_ID"] ) == I( boss["SKILL_ID"] ) )["SKILL_NAME"]}", lost );
		Assert.Contains( "Win_Continue", lost );
		string hp = run.Run( "call MC_WinCommon.onRightButtonClick", "wait 1", "call MC_WinCommon.onRightButtonClick", "wait 3", "show Quest/UI_Canvas/Battle_UI/PlayerArea/Under/Deck_Base/HP_Base/HP" );
		Assert.Contains( $"HP \"{total}/{total}\"", hp );
		Assert.Equal( (stones - 1, 1), (I( u.Status["FREE_STONE"] ) + I( u.Status["PURCHASE_STONE"] ), I( Quest( u )["CONTINUE_COUNT"] )) );

		string retire = run.Run( "wait 5", "tap Quest/UI_Canvas/Battle_UI/PlayerArea/Upper/Pause_Btn", "wait 1", "show " + Window );
		Assert.Contains( "Win_BattleRetire", retire );
		run.Run( "call MC_WinCommon.onRightButtonClick", "wait 1", "call MC_WinCommon.onRightButtonClick", "wait 20" );
		Assert.Contains( "Home {Home}", run.Run( "show Home" ) );
		Assert.False( File.Exists( GameRun.LocalFile( run.DataDir, "L_TEMP_STATUS" ) ) );
		Assert.Equal( 0, I( Detail( u, 2 )["CLEAR_COUNT"] ) );
	}

	// With too little stamina Go offers a recovery for a coin; taken, the server refills the
	// stamina and the quest starts. At the fork the quest is retired to Home without a clear.
	[Fact]
	public void StaminaRecoveredWithCoinThenQuestRetired()
	{
		GameRun run = Journey.AtHome( u => u.Status["STM"] = 0 );
		UserState u = Journey.NewestUser;
		int stones = I( u.Status["FREE_STONE"] ) + I( u.Status["PURCHASE_STONE"] );
		Journey.ToDeck( run );
		string offer = run.Run( "call DeckSelect.OnClickQuestStart", "wait 5", "show " + Window );
		Assert.Contains( "Win_Stm_Lack_Recovery", offer );
		Assert.Contains( $"Text \"Recover your stamina for 1 coin? (You have {stones} coins.)\"", offer );
		run.Run( "call MC_WinCommon.onRightButtonClick", "wait 15" );
		Assert.Contains( "Quest {Quest}", run.Run( "show Quest" ) );
		int use = I( Quest( u )["STM_USE"] );
		Assert.Equal( (stones - 1, I( u.Status["STM_MAX"] ) - use), (I( u.Status["FREE_STONE"] ) + I( u.Status["PURCHASE_STONE"] ), I( u.Status["STM"] )) );

		Assert.Contains( "Win_QuestRetire", run.Run( "tap Quest/UI_Canvas/Quest_UI/Upper/Pause_Btn", "wait 1", "show " + Window ) );
		run.Run( "call MC_WinCommon.onRightButtonClick", "wait 1", "call MC_WinCommon.onRightButtonClick", "wait 20" );
		Assert.Contains( "Home {Home}", run.Run( "show Home" ) );
		Assert.Equal( 0, I( Detail( u, 1 )["CLEAR_COUNT"] ) );
	}

	// For an event quest: the event list, its quest, helper and deck with the
	// event's special card marked; the battle fought on auto; the clear counts the event quest and
	// adds the event points picked up.
	[Fact]
	public void EventQuestOnAutoBattleAddsEventPoints()
	{
		GameRun run = Journey.AtHome();
		UserState u = Journey.NewestUser;
		JsonObject eq = M.T( "M_EVENT_QUEST" )[0];
		run.Run( "call Footer.cbFooterButton Home/UI_Canvas/Footer/QuestIcon", "wait 5", "tap Home/UI_Canvas/QuestAreaSelect/NavigationBar/OptionButton", "wait 5" );
		string stages = run.Run( $"tap Home/UI_Canvas/QuestAreaSelect/ScrollView/ScrollContent/Event_{eq["EVENT_ID"]}", "wait 5", "show Home/UI_Canvas/QuestStageSelect" );
		Assert.Contains( $"LevelLabel\n", stages );
		Assert.Matches( $"Text \"{eq["NAME"]}\"\n *Stamina\n *Text \"Stamina: {eq["STM_USE"]}\"", stages );
		string deck = run.Run( "tap Home/UI_Canvas/QuestStageSelect/ScrollView/ScrollContent/Stage1/EventBox", "wait 5",
			$"tap Home/UI_Canvas/FriendList/ScrollView/ScrollContent/Friend_{Server.Host.State.Friend.UserId}", "wait 5", "show Home/UI_Canvas/DeckSelect/DeckContents/DeckView/DeckScrollView/Content/Deck1" );
		// The event's special cards are marked in the deck.
		int special = I( M.T( "S_SPECIAL_CARD" ).Single()["CARD_ID"] ), order = DeckCards( u ).ToList().FindIndex( c => I( c["CARD_ID"] ) == special ) + 1;
		Assert.Matches( $"Card{order} .*\\[{special}\\].*\n *Icon_Special", deck );
		run.Run( "call DeckSelect.OnClickQuestStart", "wait 15" );
		Assert.Equal( 1, I( u.T( "U_EVENT_DETAIL" ).Single()["CHALLENGE_COUNT"] ) );
		CloseTips( run );
		run.Run( "tap Quest/UI_Canvas/Battle_UI/PlayerArea/Upper/Auto_Btn", "wait 40" );

		JsonObject granted = (JsonObject)Quest( u )["GRANTED"];
		Assert.Matches( $"EXP\n *Value \"{granted["EXP"]}\"", run.Run( "show " + Result + "QuestResult" ) );
		Assert.Equal( 1, I( u.T( "U_EVENT_DETAIL" ).Single()["CLEAR_COUNT"] ) );
		int points = M.T( "S_EVENT_POINT" ).Sum( p => I( p["EVENT_POINT_VALUE"] ) );
		Assert.Equal( (points, points), (I( granted["EP"] ), I( u.T( "L_EVENT_POINT" ).Single()["TOTAL"] )) );
	}

	// An extra event's quest, played before, shows the Special mark.
	[Fact]
	public void ExtraEventQuestShowsTheSpecialMark()
	{
		JsonObject ev = M.T( "M_EVENT" )[0], eq = M.T( "M_EVENT_QUEST" )[0];
		int type = I( ev["EVENT_TYPE"] );
		ev["EVENT_TYPE"] = (int)QuestStageSelect.E_EVENT_QUEST_TYPE.ExtraQuest;
		try {
			GameRun run = Journey.AtHome( u => u.T( "U_EVENT_DETAIL" ).Add( new JsonObject { ["EVENT_ID"] = I( eq["EVENT_ID"] ), ["EVENT_QUEST_ID"] = I( eq["EVENT_QUEST_ID"] ),
				["EVENT_QUEST_SUB_ID"] = I( eq["EVENT_QUEST_SUB_ID"] ), ["IS_RAID"] = 0, ["CHALLENGE_COUNT"] = 1, ["CLEAR_COUNT"] = 0 } ) );
			run.Run( "call Footer.cbFooterButton Home/UI_Canvas/Footer/QuestIcon", "wait 5", "tap Home/UI_Canvas/QuestAreaSelect/NavigationBar/OptionButton", "wait 5" );
			string stages = run.Run( $"tap Home/UI_Canvas/QuestAreaSelect/ScrollView/ScrollContent/Event_{eq["EVENT_ID"]}", "wait 5", "show Home/UI_Canvas/QuestStageSelect" );
			Assert.Matches( "QuestStatus\n *Special ", stages );
		} finally {
			ev["EVENT_TYPE"] = type;
		}
	}

	// A new player's tutorial quest: its signboard, its battle, the result, then the name
	// asked for; the server keeps the name and ends the tutorial, so Home opens on the quest areas.
	[Fact]
	public void TutorialQuestEndsWithTheName()
	{
		GameRun run = new GameRun( Server.Host );
		run.Run( "wait 5", "call Title.cbTouchStart", "wait 2", "call UserPolicyDialog.CheckAgreePolicyButton", "call UserPolicyDialog.OnAcceptButton", "wait 3",
			"call OpeningControl.onOpeningAnimationEnded", "wait 20" );
		UserState u = Journey.NewestUser;
		JsonObject sign = M.T( "S_SIGNBOARD" )[0];
		Assert.Contains( $"Text \"{sign["MESSAGE"]}\"", run.Run( "wait 5", "show " + Window ) );
		run.Run( "call MC_WinCommon.onCenterButtonClick", "wait 10" );
		CloseTips( run );
		run.Run( "tap Quest/UI_Canvas/Battle_UI/PlayerArea/Upper/Auto_Btn", "wait 40" );
		Assert.Matches( $"EXP\n *Value \"{Quest( u )["GRANTED"]["EXP"]}\"", run.Run( "show " + Result + "QuestResult" ) );

		string name = "Mika" + u.UserId % 1000;
		run.Run( $"tap {Result}OkButton", "wait 5", $"type {Window}/Win_NameInput/InputField {name}", "call MC_WinNameInput.CheckUserName", "call MC_WinNameInput.onCenterButtonClick", "wait 3" );
		Assert.Contains( $"Player name : {name}", run.Run( "show " + Window ) );
		run.Run( "call MC_WinCommon.onCenterButtonClick", "wait 5" );
		CloseTips( run );
		Assert.Contains( "QuestAreaSelect {QuestAreaSelect}", run.Run( "wait 30", "show Home/UI_Canvas" ) );
		Assert.Equal( (name, 1), (u.Status["USER_NAME"].ToString(), I( u.Status["IS_TUTORIAL_DONE"] )) );
		Assert.Equal( 1, I( u.T( "U_QUEST_DETAIL" ).First( d => I( d["QUEST_ID"] ) == 0 )["CLEAR_COUNT"] ) );
	}

	// A build of version 0.0.60 opens the quest debug menu on a long press of pause; with its
	// seventh cheat (enemies let the player pass) the upper way at the fork walks through the enemy
	// to the goal, so the clear grants no enemy's EXP.
	[Fact]
	public void DebugMenuLetsThePlayerPassTheEnemy()
	{
		// The build is also the version that this server names as current, so it is not asked to update.
		string current = M.Setting( "APP_VERSION" );
		Environment.SetEnvironmentVariable( "GAME_APP_VERSION", "0.0.60" );
		M.Obj( "S_SETTING" )["APP_VERSION"] = "0.0.60";
		try {
			GameRun run = Journey.AtHome();
			UserState u = Journey.NewestUser;
			Journey.ToDeck( run );
			Assert.Contains( "Win_QuestDebug", run.Run( "call DeckSelect.OnClickQuestStart", "wait 15", "hold Quest/UI_Canvas/Quest_UI/Upper/Pause_Btn 2", "wait 2", "show " + Window ) );
			run.Run( $"tap {Window}/Win_QuestDebug/BG/Debug_scroll/Debug_grid/Toggle_6", "wait 1", "call MC_WinQuestDebug.onCloseButtonClick", "wait 2", $"swipe {Field} 0 200", "wait 20" );
			Assert.Equal( (1, 0), (I( Detail( u, 1 )["CLEAR_COUNT"] ), I( Quest( u )["GRANTED"]["EXP"] )) );
		} finally {
			Environment.SetEnvironmentVariable( "GAME_APP_VERSION", null );
			M.Obj( "S_SETTING" )["APP_VERSION"] = current;
		}
	}

	// Map rule: columns are staggered half a row, so from an odd column right-up stays on the row and
	// right-down goes one row down, from an even column right-up goes one row up and right-down stays;
	// a jump of two columns crosses one row either way.
	[Fact]
	public void MapStepsFollowTheStaggeredColumns()
	{
		(float, float) Step( int x, int y, MC_QuestDef.E_MOVE_DIR dir, int n = 1 ) { UnityEngine.Vector3 v = MC_Map.getNextTilePos( x, y, dir, n ); return (v.x, v.y); }
		Assert.Equal( (2f, 0f), Step( 1, 0, MC_QuestDef.E_MOVE_DIR.R_UP ) );
		Assert.Equal( (2f, 1f), Step( 1, 0, MC_QuestDef.E_MOVE_DIR.R_DOWN ) );
		Assert.Equal( (3f, 0f), Step( 2, 1, MC_QuestDef.E_MOVE_DIR.R_UP ) );
		Assert.Equal( (3f, 0f), Step( 2, 0, MC_QuestDef.E_MOVE_DIR.R_DOWN ) );
		Assert.Equal( (4f, 1f), Step( 2, 2, MC_QuestDef.E_MOVE_DIR.R_UP, 2 ) );
		Assert.Equal( (5f, 3f), Step( 3, 2, MC_QuestDef.E_MOVE_DIR.R_DOWN, 2 ) );
		Assert.Equal( (1f, 1f), Step( 2, 1, MC_QuestDef.E_MOVE_DIR.L_DOWN ) );
	}

	// Damage rule: a fixed damage is scaled by damage over defence (at most 1, none without defence)
	// and halved for a combo, rounded up; attack and defence buffs and debuffs add their value,
	// never below 0.
	[Fact]
	public void DamageFollowsDefenceAndBuffsMoveAttack()
	{
		Assert.Equal( 100, MC_BattleMaster.mathDamageValue_fixing( 100, 80, false ) );
		Assert.Equal( 25, MC_BattleMaster.mathDamageValue_fixing( 50, 100, false ) );
		Assert.Equal( 13, MC_BattleMaster.mathDamageValue_fixing( 50, 100, true ) );
		Assert.Equal( 80, MC_BattleMaster.mathDamageValue_fixing( 80, 0, false ) );
		List<L_TEMP_CAST_STATUS> Cast( MC_QuestDef.E_CAST_STATUS s, float v ) => new List<L_TEMP_CAST_STATUS> { new L_TEMP_CAST_STATUS { CAST_STATUS = (int)s, CAST_VALUE_MIN = v, CAST_VALUE_MAX = v } };
		Assert.Equal( 70, MC_BattleMaster.getAttack( 50, Cast( MC_QuestDef.E_CAST_STATUS.BUF_ATK, 20 ) ) );
		Assert.Equal( 0, MC_BattleMaster.getAttack( 50, Cast( MC_QuestDef.E_CAST_STATUS.DEB_ATK, 80 ) ) );
		Assert.Equal( 35, MC_BattleMaster.getDefense( 40, Cast( MC_QuestDef.E_CAST_STATUS.DEB_DEF, 5 ) ) );
		Assert.Equal( 40, MC_BattleMaster.getDefense( 40, Cast( MC_QuestDef.E_CAST_STATUS.BUF_ATK, 5 ) ) );
	}

	// Chance rule: checks made one after another draw anew, so even odds give both outcomes.
	[Fact]
	public void ChanceChecksInARowDrawAnew()
	{
		bool[] rolls = Enumerable.Range( 0, 20 ).Select( _ => MC_BattleMaster.checkprobability( 0.5f ) ).ToArray();
		Assert.Contains( true, rolls );
		Assert.Contains( false, rolls );
	}
}
