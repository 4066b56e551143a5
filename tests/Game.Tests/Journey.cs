extern alias StandInServer;
using System;
using System.Linq;
using System.Text.Json.Nodes;
using StandInServer::GameServer;

// Shared steps of the job tests.
public static class Journey
{
	/// <summary>The newest user of the server stand-in (the one the last fresh run created).</summary>
	public static UserState NewestUser => Server.Host.State.Users.Values.OrderBy( u => u.UserId ).Last();

	/// <summary>
	/// A new player made by the server with the tutorial done, at Home's My Page: the first Home
	/// visit asks for a data refresh and goes back to the title, the second opens Home and its
	/// dialogs, which are closed. <paramref name="give"/> may add to the new user's server state
	/// before Home downloads it.
	/// </summary>
	public static GameRun AtHome( Action<UserState> give = null )
	{
		GameRun run = AtTitleTutorialDone();
		give?.Invoke( NewestUser );
		run.Run( "call Title.cbTouchStart", "wait 30", "call MC_WinCommon.onCenterButtonClick", "wait 5", "call Title.cbTouchStart", "wait 30" );
		CloseDialogs( run );
		return run;
	}

	/// <summary>From Home, the first story area's quest with the server's helper friend, to the deck page.</summary>
	public static void ToDeck( GameRun run, string quest = "Quest1" )
	{
		run.Run( "call Footer.cbFooterButton Home/UI_Canvas/Footer/QuestIcon", "wait 5", "tap Home/UI_Canvas/QuestAreaSelect/ScrollView/ScrollContent/Area_1", "wait 5",
			"tap Home/UI_Canvas/QuestStageSelect/ScrollView/ScrollContent/Stage1/Group1234/" + quest, "wait 5",
			"tap Home/UI_Canvas/FriendList/ScrollView/ScrollContent/Friend_" + Server.Host.State.Friend.UserId, "wait 5" );
	}

	/// <summary>A new player made by the server with the tutorial done, at the title screen.</summary>
	public static GameRun AtTitleTutorialDone()
	{
		JsonObject status = (JsonObject)Server.Host.State.Master.Obj( "S_NEW_USER" )["U_STATUS"];
		status["IS_TUTORIAL_DONE"] = 1;
		try {
			GameRun run = new GameRun( Server.Host );
			run.Run( "wait 3" );
			return run;
		} finally {
			status["IS_TUTORIAL_DONE"] = 0;
		}
	}

	/// <summary>Closes the login bonus, beginner bonus and news windows that Home opens.</summary>
	public static void CloseDialogs( GameRun run )
	{
		for( int i = 0; i < 6; i++ ) {
			string window = run.Run( "show Common/Common_Canvas/Window" );
			if( window.Contains( "Win_LoginBonus" ) || window.Contains( "Win_RookieBonus" ) ) {
				run.Run( "call LoginBonusDialog.CloseDialog", "wait 3" );
			} else if( window.Contains( "Win_WebView" ) ) {
				run.Run( "call WebViewDialog.CloseDialog", "wait 3" );
			} else {
				return;
			}
		}
	}
}
