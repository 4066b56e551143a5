extern alias StandInServer;
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using StandInServer::GameServer;
using Xunit;

// Home (H) and settings, profile and transfer (P) jobs, each from a new player at My Page.
public class HomeTests
{
	const string Window = "Common/Common_Canvas/Window";

	/// <summary>Opens the option menu and presses one of its buttons.</summary>
	static string Menu( GameRun run, string button ) =>
		run.Run( "call Footer.cbFooterButton Home/UI_Canvas/Header/MenuBtn", "wait 1",
			"call MC_WinOptionMenu.onMenuButtonClick " + Window + "/Win_OptionMenu/MenuDialog/" + button, "wait 4" );

	static string Prefs( GameRun run ) => File.ReadAllText( Path.Combine( run.DataDir, "PlayerPrefs.json" ) );

	/// <summary>Publishes a transfer ID with the password and returns the ID shown.</summary>
	internal static string PublishTransfer( GameRun run, string password )
	{
		Menu( run, "TransferBtn" );
		run.Run( "call TransferMenu.OnIDButton", "wait 3", "type Home/UI_Canvas/TransferPublishId(Clone)/TransferPublishBox/InputField " + password,
			"call TransferPublishId.OnClickPublishButton", "wait 3" );
		return Regex.Match( run.Run( "show Home/UI_Canvas/TransferPublishIdConfirm(Clone)/TransferPublishIdConfirmBox/Code" ), "Text \"(\\d{9})\"" ).Groups[1].Value;
	}

	// A quest left by closing the app is offered again at the next Home visit: Yes goes back
	// into it, No drops its local data and Home opens.
	[Fact]
	public void InterruptedQuestCanBeResumedOrDropped()
	{
		GameRun run = Journey.AtHome();
		Journey.ToDeck( run );
		run.Run( "call DeckSelect.OnClickQuestStart", "wait 10" );
		Assert.Contains( "Quest {Quest}", run.Run( "show Quest" ) );
		string temp = GameRun.LocalFile( run.DataDir, "L_TEMP_STATUS" );
		Assert.True( File.Exists( temp ) );

		GameRun again = new GameRun( Server.Host, run.DataDir );
		again.Run( "wait 6", "call Title.cbTouchStart", "wait 30" );
		Assert.Contains( "Win_Resume_Quest", again.Run( "show " + Window ) );
		Assert.Contains( "Quest {Quest}", again.Run( "call MC_WinCommon.onRightButtonClick", "wait 10", "show Quest" ) );

		GameRun third = new GameRun( Server.Host, run.DataDir );
		third.Run( "wait 6", "call Title.cbTouchStart", "wait 30", "call MC_WinCommon.onLeftButtonClick", "wait 20" );
		Assert.False( File.Exists( temp ) );
		Assert.Contains( "MyPage {MyPage}", third.Run( "show Home/UI_Canvas" ) );
	}

	// The first Home visit of the day stamps the login and beginner bonuses, whose rewards
	// go to the present box; the next visit that day shows neither.
	[Fact]
	public void LoginAndBeginnerBonusesStampOncePerDay()
	{
		GameRun run = Journey.AtTitleTutorialDone();
		UserState user = Journey.NewestUser;
		run.Run( "call Title.cbTouchStart", "wait 30", "call MC_WinCommon.onCenterButtonClick", "wait 5", "call Title.cbTouchStart", "wait 30" );
		string login = run.Run( "show " + Window );
		Assert.Contains( "Win_LoginBonus", login );
		Assert.Contains( "Login bonus for month " + DateTime.Now.AddHours( -4 ).Month, login );
		string rookie = run.Run( "call LoginBonusDialog.CloseDialog", "wait 3", "show " + Window );
		Assert.Contains( "Beginner bonus, day 1.", rookie );
		Assert.Contains( user.T( "L_PRESENT" ), p => (string)p["PRESENT_MESSAGE"] == "Login bonus" );
		Assert.Contains( user.T( "L_PRESENT" ), p => (string)p["PRESENT_MESSAGE"] == "Beginner bonus" );
		Assert.Contains( "lbonusTime", Prefs( run ) );
		int presents = user.T( "L_PRESENT" ).Count;

		// The news window that follows loads the announcements page.
		Assert.Contains( "[WebView] LoadURL " + Server.Host.BaseUrl + "web//announce/index.php", run.Run( "call LoginBonusDialog.CloseDialog", "wait 3" ) );
		run.Run( "call WebViewDialog.CloseDialog", "wait 3" );
		Menu( run, "TitleBtn" );
		run.Run( "call MC_WinCommon.onRightButtonClick", "wait 5", "call Title.cbTouchStart", "wait 30" );
		Assert.DoesNotContain( "Bonus", run.Run( "show " + Window ) );
		Assert.Equal( presents, user.T( "L_PRESENT" ).Count );
	}

	// The news button opens the announcement window, which loads its page, over My Page and hides
	// the avatar until it closes.
	[Fact]
	public void NewsWindowHidesTheAvatarWhileOpen()
	{
		GameRun run = Journey.AtHome();
		Assert.Contains( "Character(Clone)", run.Run( "show 3D_Canvas" ) );
		string news = run.Run( "call MyPage.onClick Home/UI_Canvas/MyPage/Button/NewsBtn(DS)", "wait 1", "show " + Window );
		Assert.Contains( "[WebView] LoadURL " + Server.Host.BaseUrl + "web//announce/index.php", news );
		Assert.Contains( "Win_WebView", news );
		Assert.DoesNotContain( "Character(Clone)", run.Run( "show 3D_Canvas" ) );
		run.Run( "call WebViewDialog.CloseDialog", "wait 3" );
		Assert.DoesNotContain( "Win_WebView", run.Run( "show " + Window ) );
		Assert.Contains( "Character(Clone)", run.Run( "show 3D_Canvas" ) );
	}

	// Stamina below the maximum shows on the header with the time left to the next point,
	// counted from the server's last recovery.
	const string MyRoomToggle = Window + "/Win_CharaMenu/Setting/Avatar_01/ToggleAvatar";

	/// <summary>Opens the avatar menu and flips the first avatar's toggle.</summary>
	static string ToggleMyRoomAvatar( GameRun run ) =>
		run.Run( "call Footer.cbFooterButton Home/UI_Canvas/Footer/AvatarBtn", "wait 2", "tap " + MyRoomToggle,
			"call MC_WinCharaMenu.onCenterButtonClick " + MyRoomToggle, "call MC_WinCharaMenu.onCloseButtonClick", "wait 2", "show 3D_Canvas/3DWorld" );

	// The avatar menu's toggle shows the avatar in My Room and hides it again.
	[Fact]
	public void AvatarMenuShowsAndHidesMyRoomAvatar()
	{
		GameRun run = Journey.AtHome();
		Assert.Contains( "Avatar_01 {MC_Avatar}", ToggleMyRoomAvatar( run ) );
		Assert.DoesNotContain( "Avatar_01 {MC_Avatar}", ToggleMyRoomAvatar( run ) );
	}

	// A tap on the My Room avatar stops its animation, the next starts it again.
	[Fact]
	public void TapOnMyRoomAvatarPausesAndResumesIt()
	{
		GameRun run = Journey.AtHome();
		ToggleMyRoomAvatar( run );
		string avatar = "3D_Canvas/3DWorld/Avatar_01";
		Assert.Contains( "Avatar {MC_AvatarReset} (paused)", run.Run( "tap " + avatar + "/Avatar_01", "wait 1", "show " + avatar ) );
		Assert.DoesNotContain( "(paused)", run.Run( "tap " + avatar + "/Avatar_01", "wait 1", "show " + avatar ) );
	}

	[Fact]
	public void StaminaBarCountsDownToTheNextPoint()
	{
		GameRun run = Journey.AtHome( u => { u.Status["STM"] = 7; u.Status["STM_HEAL_DATE"] = Build.Epoch( DateTime.Now ) - 100; } );
		Menu( run, "TitleBtn" );
		run.Run( "call MC_WinCommon.onRightButtonClick", "wait 5", "call Title.cbTouchStart", "wait 30" );
		Journey.CloseDialogs( run );
		string bar = run.Run( "wait 1", "show Home/UI_Canvas/Header/StaminaBar" );
		Assert.Contains( "Value \"7/20\"", bar );
		Match left = Regex.Match( bar, "RecoveryTime \"(\\d\\d):(\\d\\d)\"" );
		Assert.True( left.Success, bar );
		int seconds = int.Parse( left.Groups[1].Value ) * 60 + int.Parse( left.Groups[2].Value );
		int step = 60 * int.Parse( (string)Server.Host.State.Master.ClientSetting( "STM_HEAL_MINUTE" ) );
		Assert.InRange( seconds, step - 100 - 10, step - 100 );
	}

	// The footer (with the avatar menu) and the My Page shortcuts open their pages.
	[Fact]
	public void FooterAndShortcutsOpenTheirPages()
	{
		GameRun run = Journey.AtHome();
		run.Run( "call Footer.cbFooterButton Home/UI_Canvas/Footer/QuestIcon", "wait 4" );
		Assert.Contains( "QuestAreaSelect {QuestAreaSelect}", run.Run( "show Home/UI_Canvas" ) );
		Assert.Matches( "\\bon \\[", run.Run( "show Home/UI_Canvas/Footer/QuestIcon" ) );
		run.Run( "call Footer.cbFooterButton Home/UI_Canvas/Footer/CardCostumeIcon", "wait 1",
			"call Footer.cbFooterButton Home/UI_Canvas/PopUp(Clone)/CardIcon", "wait 4" );
		Assert.Contains( "{CardMenu}", run.Run( "show Home/UI_Canvas" ) );
		Assert.Contains( "Win_CharaMenu", run.Run( "call Footer.cbFooterButton Home/UI_Canvas/Footer/AvatarBtn", "wait 1", "show " + Window ) );
		run.Run( "call MC_WinCharaMenu.onCloseButtonClick", "wait 1" );
		foreach( (string button, string page) in new[] { ("PresentBtn(DS)", "{PresentBox}"), ("ExchangeBtn(DS)", "{Exchange}"), ("MissionBtn(DS)", "{MissionList}"), ("ItemBtn(DS)", "{ItemList}") } ) {
			run.Run( "call Footer.cbFooterButton Home/UI_Canvas/Footer/HomeIcon", "wait 4", "call MyPage.onClick Home/UI_Canvas/MyPage/Button/" + button, "wait 4" );
			Assert.Contains( page, run.Run( "show Home/UI_Canvas" ) );
		}
	}

	// The option menu's help, policy, inquiry and credit buttons open their web pages.
	[Fact]
	public void OptionMenuLinksOpenWebPages()
	{
		GameRun run = Journey.AtHome();
		string id = MC_User.ConvertDispUserID( Journey.NewestUser.UserId );
		string web = Server.Host.BaseUrl + "web//";
		string opened = Menu( run, "HelpBtn" ) + Menu( run, "PolicyBtn" ) + Menu( run, "InquiryBtn" ) + Menu( run, "CreditBtn" );
		foreach( string page in new[] { "help/index.php", "policy/index.php", "inquiry/index.php?uid=" + id, "credit/index.php" } ) {
			Assert.Contains( "Application.OpenURL: " + web + page, opened );
		}
		Assert.Contains( "Win_OptionMenu", run.Run( "show " + Window ) );
	}

	// The menu's title button asks first; Yes fades back to the title with the same user.
	[Fact]
	public void BackToTitleAsksFirst()
	{
		GameRun run = Journey.AtHome();
		Menu( run, "TitleBtn" );
		run.Run( "call MC_WinCommon.onLeftButtonClick", "wait 2" );
		Assert.Contains( "MyPage {MyPage}", run.Run( "show Home/UI_Canvas" ) );
		Menu( run, "TitleBtn" );
		string title = run.Run( "call MC_WinCommon.onRightButtonClick", "wait 5", "show" );
		Assert.Contains( "UserID \"ID : " + MC_User.ConvertDispUserID( Journey.NewestUser.UserId ) + "\"", title );
		Assert.DoesNotContain( "Home {Home}", title );
	}

	// The slide banner goes where its master row says (the present box); the board
	// button opens the community in the browser, as no community app is installed; the news ticker
	// shows the server's news and goes where the news says.
	[Fact]
	public void BannerAndBoardButtonGoWhereTheySay()
	{
		GameRun run = Journey.AtHome();
		Assert.Contains( "Home_Banner_01", run.Run( "show Home/UI_Canvas/MyPage/Banner" ) );
		run.Run( "call BannerParameterComponent.OnEventBannerClick", "wait 4" );
		Assert.Contains( "{PresentBox}", run.Run( "show Home/UI_Canvas" ) );
		run.Run( "call Footer.cbFooterButton Home/UI_Canvas/Footer/HomeIcon", "wait 4" );
		Assert.Contains( "Application.OpenURL: https://web.lobi.co/category/0", run.Run( "call MyPage.onClick Home/UI_Canvas/MyPage/Button/BoardBtn(DS)" ) );
		// The ticker shows the server's first short news, an event's: a tap opens the event areas.
		Assert.Contains( $"goNewsText \"{Server.Host.State.Master.T( "S_SHORT_NEWS" )[0]["DESCRIPTION"]}\"", run.Run( "show Home/goNews" ) );
		Assert.Contains( "Event_1 [", run.Run( "call News.OnShortNews", "wait 5", "show Home/UI_Canvas/QuestAreaSelect" ) );
	}

	// A chosen track is saved when the page closes and shown as playing the next time.
	[Fact]
	public void ChosenMyRoomTrackIsKept()
	{
		GameRun run = Journey.AtHome();
		Menu( run, "BGMSettingBtn" );
		string page = run.Run( "show Home/UI_Canvas/BgmSetting(Clone)" );
		string track = Regex.Match( page, "BGMSelectBtn\\(Clone\\) \\{BGMSelectComponent\\}[^\"]*TitleLabel \"([^\"]+)\"" ).Groups[1].Value;
		Assert.NotEqual( "", track );
		run.Run( "call BGMSetting.SelectBGM 1", "tap Home/UI_Canvas/BgmSetting(Clone)/NavigationBar/BackButton", "wait 4" );
		Assert.Contains( "\"BGM_TITLE\"", Prefs( run ) );
		Menu( run, "BGMSettingBtn" );
		Assert.Contains( "Text \"" + track + " LV.0\"", run.Run( "show Home/UI_Canvas/BgmSetting(Clone)/NowPlayingPanel/NowPlaying" ) );
	}

	// Volumes and the stamina push choice are saved; the next start's title plays at those volumes.
	[Fact]
	public void VolumesAreSavedAndUsedAtTheNextTitle()
	{
		GameRun run = Journey.AtHome();
		Menu( run, "SettingBtn" );
		string page = "Home/UI_Canvas/Setting(Clone)/";
		run.Run( "type " + page + "BGMPanel/Slider 0.4", "call SoundSetting.setCurrentBGMValue", "type " + page + "SEPanel/Slider 0.25", "call SoundSetting.setCurrentSEValue",
			"type " + page + "StaminaPanel/Slider 1", "call SoundSetting.OnSliderValueChange " + page + "StaminaPanel/Slider" );
		Assert.Contains( "Value \"40\"", run.Run( "show " + page + "BGMPanel" ) );
		run.Run( "tap " + page + "NavigationBar/BackButton", "wait 3" );
		Assert.Matches( "\"StaminaPushSetting\": 1", Prefs( run ) );

		string title = new GameRun( Server.Host, run.DataDir ).Run( "wait 8" );
		Assert.Contains( "[Sound] miku_voice_001 at volume 0.25", title );
		Assert.Contains( "[Sound] Ghost_Rule_Master1 at volume 0.4", title );
	}

	// With the stamina push set, a quest start asks the push service for a notice at the
	// time the spent stamina is regained.
	[Fact]
	public void StaminaPushIsScheduledWhenAQuestStarts()
	{
		GameRun run = Journey.AtHome();
		UserState user = Journey.NewestUser;
		string slider = "Home/UI_Canvas/Setting(Clone)/StaminaPanel/Slider";
		Menu( run, "SettingBtn" );
		run.Run( "type " + slider + " 1", "call SoundSetting.OnSliderValueChange " + slider, "tap Home/UI_Canvas/Setting(Clone)/NavigationBar/BackButton", "wait 3" );
		Journey.ToDeck( run );
		string start = run.Run( "call DeckSelect.OnClickQuestStart", "wait 10" );
		Match push = Regex.Match( start, @"\[FelloPush\] ScheduleLocalNotification (\S+ \S+) StaminaMax Your stamina is full\.\n" );
		Assert.True( push.Success, start );
		int heal = int.Parse( (string)Server.Host.State.Master.ClientSetting( "STM_HEAL_MINUTE" ) );
		int minutes = ( (int)user.Status["STM_MAX"] - (int)user.Status["STM"] ) * heal;
		TimeSpan off = DateTime.ParseExact( push.Groups[1].Value, "yyyy/MM/dd HH:mm:ss", null ) - DateTime.UtcNow.AddMinutes( minutes );
		Assert.True( minutes > 0 && Math.Abs( off.TotalMinutes ) < 1, push.Value );
	}

	// The performance level chosen for Home (high at first) is saved and shown again.
	[Fact]
	public void PerformanceLevelIsSaved()
	{
		GameRun run = Journey.AtHome();
		Assert.Contains( "slider=2", Menu( run, "PerformanceSettingBtn" ) + run.Run( "show Home/UI_Canvas/PerformanceSetting(Clone)/HomePanel" ) );
		run.Run( "type Home/UI_Canvas/PerformanceSetting(Clone)/HomePanel/Slider 0", "tap Home/UI_Canvas/PerformanceSetting(Clone)/NavigationBar/BackButton", "wait 4" );
		Assert.Matches( "\"HomePerformanceValue\": 0\\b", Prefs( run ) );
		Menu( run, "PerformanceSettingBtn" );
		Assert.Contains( "slider=0", run.Run( "show Home/UI_Canvas/PerformanceSetting(Clone)/HomePanel" ) );
	}

	// The profile shows the player's data; a comment with a banned word is refused, a good
	// one is saved on the server and shown on the profile.
	[Fact]
	public void ProfileCommentIsCheckedSavedAndShown()
	{
		GameRun run = Journey.AtHome( u => u.Status["COMMENT"] = "Hello" );
		UserState user = Journey.NewestUser;
		Menu( run, "ProfileBtn" );
		Assert.Contains( "Text \"Hello\"", run.Run( "show Home/UI_Canvas/Profile(Clone)/ProfileBox/CommentBox" ) );
		Assert.Contains( "Text \"Lv." + (int)user.Status["LV"] + "\"", run.Run( "show Home/UI_Canvas/Profile(Clone)/ProfileBox/LvBox" ) );
		string edit = "Home/UI_Canvas/ProfileEditMessage(Clone)/EditBox/InputField ";
		Assert.Contains( "Text \"The comment contains a word that cannot be used.\"", run.Run( "call ProfileSetting.OnProfileEditButtonClick", "wait 3",
			"type " + edit + "what the damn song", "call ProfileEdit.OnSubmitBtn", "wait 2", "show " + Window ) );
		run.Run( "call MC_WinCommon.onCenterButtonClick", "wait 3" );
		Assert.Equal( "Hello", (string)user.Status["COMMENT"] );
		Assert.Contains( "Text \"Your profile has been saved.\"", run.Run( "call ProfileSetting.OnProfileEditButtonClick", "wait 3",
			"type " + edit + "Singing every day", "call ProfileEdit.OnSubmitBtn", "wait 2", "show " + Window ) );
		run.Run( "call MC_WinCommon.onCenterButtonClick", "wait 3" );
		Assert.Equal( "Singing every day", (string)user.Status["COMMENT"] );
		Assert.Contains( "Text \"Singing every day\"", run.Run( "show Home/UI_Canvas/Profile(Clone)/ProfileBox/CommentBox" ) );
	}

	// A comment over the length limit is refused, and closing the notice leaves the edit page
	// open with the comment to correct.
	[Fact]
	public void OverlongCommentStaysOnTheEditPage()
	{
		GameRun run = Journey.AtHome();
		string comment = new string( 'a', 49 );
		Menu( run, "ProfileBtn" );
		Assert.Contains( "Text \"The comment is too long.\"", run.Run( "call ProfileSetting.OnProfileEditButtonClick", "wait 3",
			"type Home/UI_Canvas/ProfileEditMessage(Clone)/EditBox/InputField " + comment, "call ProfileEdit.OnSubmitBtn", "wait 2", "show " + Window ) );
		Assert.Contains( "\"" + comment + "\"", run.Run( "call MC_WinCommon.onCenterButtonClick", "wait 3", "show Home/UI_Canvas/ProfileEditMessage(Clone)/EditBox" ) );
	}

	// An empty name cannot be sent; a new name is saved and shown on the profile.
	[Fact]
	public void UserNameChangeRefusesEmptyAndSavesNewName()
	{
		GameRun run = Journey.AtHome();
		UserState user = Journey.NewestUser;
		string box = "Home/UI_Canvas/ProfileEditName(Clone)/EditBox/";
		Menu( run, "ProfileBtn" );
		run.Run( "call ProfileSetting.OnUserNameEditButtonClick", "wait 3", "type " + box + "InputField", "call UserNameChange.CheckUserName" );
		Assert.Contains( "SubmitBtn [_UI_Dialog_Button_Yes] (button, off)", run.Run( "call UserNameChange.OnSubmitBtn", "wait 2", "show " + box ) );
		Assert.DoesNotContain( "Win_", run.Run( "show " + Window ) );
		run.Run( "type " + box + "InputField Rin", "call UserNameChange.CheckUserName", "call UserNameChange.OnSubmitBtn", "wait 2" );
		Assert.Contains( "Player name : Rin", run.Run( "show " + Window ) );
		Assert.Equal( "Rin", (string)user.Status["USER_NAME"] );
		Assert.Contains( "Text \"Rin\"", run.Run( "call MC_WinCommon.onCenterButtonClick", "wait 3", "show Home/UI_Canvas/Profile(Clone)/ProfileBox/NameBox" ) );
	}

	// A password outside the rule is refused; a good one publishes the user's ID with it,
	// valid for the server's period. The help button opens the transfer help page.
	[Fact]
	public void TransferIdIsPublishedWithAGoodPassword()
	{
		GameRun run = Journey.AtHome();
		UserState user = Journey.NewestUser;
		Menu( run, "TransferBtn" );
		Assert.Contains( "Application.OpenURL: " + Server.Host.BaseUrl + "web//help/", run.Run( "call TransferMenu.OnDetailButton" ) );
		run.Run( "call TransferMenu.OnIDButton", "wait 3", "type Home/UI_Canvas/TransferPublishId(Clone)/TransferPublishBox/InputField ab-1", "call TransferPublishId.OnClickPublishButton", "wait 1" );
		string refused = run.Run( "show " + Window );
		Assert.Contains( "Win_TransferPublish2", refused );
		Assert.Contains( "Text \"The password must be 6 to 12 letters or digits.\"", refused );
		Assert.False( user.Data.ContainsKey( "TRANSFER" ) );
		run.Run( "call MC_WinCommon.onCenterButtonClick", "wait 1", "type Home/UI_Canvas/TransferPublishId(Clone)/TransferPublishBox/InputField star77",
			"call TransferPublishId.OnClickPublishButton", "wait 3" );
		string code = Regex.Match( run.Run( "show Home/UI_Canvas/TransferPublishIdConfirm(Clone)/TransferPublishIdConfirmBox/Code" ), "Text \"(\\d{9})\"" ).Groups[1].Value;
		Assert.Equal( MC_User.ConvertDispUserID( user.UserId ).PadLeft( 9, '0' ), code );
		Assert.Equal( "star77", (string)user.Data["TRANSFER"]["PASSWORD"] );
		string until = DateTime.Now.AddDays( Server.Host.State.Master.SettingInt( "TRANSFER_VALID_DAYS" ) ).ToString( "yyyy-MM-dd" );
		Assert.Contains( "Text \"" + until, run.Run( "show Home/UI_Canvas/TransferPublishIdConfirm(Clone)/TransferPublishIdConfirmBox/CodeLimit" ) );
	}

	// A player at Home enters another account's ID and password and takes that account over.
	[Fact]
	public void TransferInsideHomeTakesTheAccount()
	{
		GameRun owner = Journey.AtHome();
		UserState account = Journey.NewestUser;
		string code = PublishTransfer( owner, "sun12345" );
		GameRun other = Journey.AtHome();
		Menu( other, "TransferBtn" );
		string box = "Home/UI_Canvas/TransferInputId(Clone)/TransferInputBox/";
		other.Run( "call TransferMenu.OnTransferButton", "wait 3", "type " + box + "InputFieldId " + code, "type " + box + "InputFieldPassword sun12345",
			"call TransferInputId.OnClickSendButton", "wait 3", "call TransferConfirm.OnClickStartButton", "wait 2" );
		Assert.Contains( "Text \"The transfer has started. The app will now close; start it again to finish the transfer.\"", other.Run( "show " + Window ) );
		Assert.Contains( "(the game quit)", other.Run( "call MC_WinCommon.onCenterButtonClick" ) );
		Assert.False( account.Data.ContainsKey( "TRANSFER" ) );
		Assert.Contains( "UserID \"ID : " + code + "\"", new GameRun( Server.Host, other.DataDir ).Run( "wait 6", "show" ) );
	}

	// The campaign page lists the information banners of the master data; a banner opens
	// its page at a whole address under the server's web URL.
	[Fact]
	public void CampaignPageListsInformation()
	{
		GameRun run = Journey.AtHome();
		Menu( run, "CampaignBtn" );
		string page = run.Run( "show Home/UI_Canvas/Campaign(Clone)" );
		foreach( JsonObject info in Server.Host.State.Master.T( "M_INFORMATION" ) ) {
			Assert.Contains( "_" + (int)info["INFORMATION_ID"] + "_InformationBannerObj {InfoBannerParameterComponent} [" + (string)info["ASSET_NAME"] + "]", page );
		}
		string banner = Server.Host.State.Master.T( "M_INFORMATION" )[0]["MOVE_VALUE"].ToString().Replace( "{0}", Server.Host.BaseUrl + "web/" );
		Assert.Contains( "Application.OpenURL: " + banner + "\n", run.Run( "call InfoBannerParameterComponent.OnClickInfoBanner" ) );
	}
}
