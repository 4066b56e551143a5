extern alias StandInServer;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using StandInServer::GameServer;
using UnityEngine;
using Xunit;

// Decks and cards, the gacha, then the deck, mix and sort rules they rest on.
public class CardsTests
{
	const string List = "Home/UI_Canvas/CardList/CardList/Mask/CardListScroll View/CardTable/";
	const string Deck = "Home/UI_Canvas/DeckEdit/DeckContents/DeckView/DeckScrollView/Content/Deck";
	const string Cost = "Home/UI_Canvas/DeckEdit/DeckContents/DeckStatus/DeckCost";
	const string Info = "Home/UI_Canvas/DeckEdit/DeckContents/DeckStatus/DeckInfoTop";
	const string Banner = "Home/UI_Canvas/GachaMenu/Scroll View/Content/";
	const string Window = "Common/Common_Canvas/Window";

	static int I( JsonNode n ) => Build.I( n );
	static Master M => Server.Host.State.Master;
	static void Give( UserState u, params int[] cards ) { foreach( int id in cards ) Build.Card( Server.Host.State, u, id ); }
	static JsonObject Owned( UserState u, int cardId ) => u.T( "L_CARD" ).First( c => I( c["CARD_ID"] ) == cardId );

	/// <summary>The master card ids of a deck by order.</summary>
	static SortedDictionary<int, int> DeckOf( UserState u, int deck ) => new SortedDictionary<int, int>( u.T( "U_DECK" )
		.Where( d => I( d["DECK_ID"] ) == deck ).ToDictionary( d => I( d["DECK_ORDER"] ), d => I( u.T( "L_CARD" ).First( c => I( c["ID"] ) == I( d["ID_CARD_ID"] ) )["CARD_ID"] ) ) );

	static string CostText( UserState u, int deck ) => $"\"{DeckOf( u, deck ).Values.Sum( id => I( M.Row( "M_CARD", "CARD_ID", id )["COST"] ) )}/{I( u.Status["CARD_COST_MAX"] )}\"";

	/// <summary>The card ids the card list shows, in order.</summary>
	static int[] Shown( GameRun run ) => Regex.Matches( run.Run( "show " + List.TrimEnd( '/' ) ), @"CardSprite\(Clone\) .*\[(\d+)\]" ).Select( m => int.Parse( m.Groups[1].Value ) ).ToArray();

	static GameRun AtCardMenu( Action<UserState> give = null )
	{
		GameRun run = Journey.AtHome( give );
		run.Run( "call Footer.cbFooterButton Home/UI_Canvas/Footer/CardCostumeIcon", "wait 1", "call Footer.cbFooterButton Home/UI_Canvas/PopUp(Clone)/CardIcon", "wait 3" );
		return run;
	}

	static GameRun AtGacha( Action<UserState> give = null )
	{
		GameRun run = Journey.AtHome( give );
		run.Run( "call Footer.cbFooterButton Home/UI_Canvas/Footer/GachaIcon", "wait 5" );
		return run;
	}

	/// <summary>Skips the draw's animation, taps each new card the result enlarges and closes the
	/// special sheet, until the result's OK button shows; returns the screens seen.</summary>
	static string GachaResult( GameRun run )
	{
		string seen = run.Run( "wait 5", "call MC_GachaAnimEvent.AnimationSkipButtonOnClick", "wait 5" );
		for( int i = 0; i < 30; i++ ) {
			string screen = run.Run( "show Home/UI_Canvas" );
			seen += screen;
			if( screen.Contains( "OkButton" ) ) return seen;
			Match enlarged = Regex.Matches( screen, @"(CardThumbnail\d+) \{MC_Card\} \[\d+\] \(button\)\n" ).LastOrDefault();
			run.Run( screen.Contains( "SpecialGachaDialog" ) ? "call SpecialGachaDialog.CloseDialog" : enlarged != null ? "tap Home/UI_Canvas/GachaResult/GachaResultBackGround/" + enlarged.Groups[1].Value : "wait 1", "wait 2" );
		}
		throw new Xunit.Sdk.XunitException( "the gacha result did not finish\n" + seen );
	}

	// A card put into an empty slot (the list's first: highest level, then book number) and one
	// taken out; the deck is read back and its cost shown.
	[Fact]
	public void EditDeckPutsAndTakesOutCards()
	{
		GameRun run = AtCardMenu();
		UserState u = Journey.NewestUser;
		run.Run( "call CardMenu.OnEditDeckButtonClick", "wait 5", "tap " + Deck + "1/Card4", "wait 3", "tap " + List + "CardSprite(Clone)#1", "wait 3" );
		Assert.Equal( new[] { 101, 102, 103, 104 }, DeckOf( u, 1 ).Values );
		Assert.Contains( "Card4 {MC_Card} {LongPress} [104]", run.Run( "show " + Deck + "1" ) );
		Assert.Contains( CostText( u, 1 ), run.Run( "show " + Cost ) );

		run.Run( "tap " + Deck + "1/Card2", "wait 3", "tap " + List + "RemoveDeckButton", "wait 3" );
		Assert.Equal( new[] { 1, 3, 4 }, DeckOf( u, 1 ).Keys );
		Assert.Contains( CostText( u, 1 ), run.Run( "show " + Cost ) );
	}

	// The multi-select keeps the deck's cards, adds the tapped one and drops the one tapped
	// again; an empty deck cannot be the main deck until the automatic build fills it.
	[Fact]
	public void MultiSelectAutoBuildAndMainDeck()
	{
		GameRun run = AtCardMenu();
		UserState u = Journey.NewestUser;
		run.Run( "call CardMenu.OnEditDeckButtonClick", "wait 5", "call DeckEdit.OnMultiSelectButtonClick", "wait 3" );
		Assert.Equal( new[] { 104, 103, 102, 101 }, Shown( run ) );
		run.Run( "tap " + List + "CardSprite(Clone)#1", "tap " + List + "CardSprite(Clone)#3", "call MC_CardList.OnDeckMultiSelectOkButtonClick", "wait 3" );
		Assert.Equal( new[] { 101, 103, 104 }, DeckOf( u, 1 ).Values );

		run.Run( "call UnityEngine.UI.Extensions.HorizontalScrollSnap.NextScreen", "wait 1", "call DeckEdit.OnChangeMainDeckClick", "wait 2" );
		Assert.Contains( "This deck has no leader card.", run.Run( "show " + Window ) );
		run.Run( "call MC_WinCommon.onRightButtonClick", "wait 1", "call DeckEdit.OnAutoFormationButtonClick", "wait 3", "call DeckEdit.OnChangeMainDeckClick", "wait 3" );
		int[] strongest = u.T( "L_CARD" ).OrderByDescending( c => I( c["ATT"] ) + I( c["DEF"] ) + I( c["HP"] ) ).Select( c => I( c["CARD_ID"] ) ).ToArray();
		Assert.Equal( strongest, DeckOf( u, 2 ).Values );
		Assert.Equal( 2, I( u.Status["MAIN_DECK_ID"] ) );
		Assert.Contains( $"Card1 {{MC_Card}} {{LongPress}} [{strongest[0]}]", run.Run( "show " + Deck + "2" ) );
		// the left arrow goes back one deck
		Assert.Contains( "DeckNo \"Deck 1\"", run.Run( "call UnityEngine.UI.Extensions.HorizontalScrollSnap.PreviousScreen", "wait 1", "show " + Info ) );
	}

	// Deck rules: a card over the cost room left is not placed; the main deck's leader cannot
	// leave for an empty slot and has no take-out button.
	[Fact]
	public void DeckCostAndLeaderRules()
	{
		GameRun run = AtCardMenu( u => Give( u, 106, 105 ) );
		UserState u = Journey.NewestUser;
		run.Run( "call CardMenu.OnEditDeckButtonClick", "wait 5", "tap " + Deck + "1/Card4", "wait 3", "tap " + List + "CardSprite(Clone)#6", "wait 3" );
		Assert.Contains( "The main deck's leader cannot leave the deck.", run.Run( "show " + Window ) );
		Assert.Equal( new[] { 101, 102, 103 }, DeckOf( u, 1 ).Values );

		run.Run( "call MC_WinCommon.onRightButtonClick", "tap " + Deck + "1/Card4", "wait 3", "tap " + List + "CardSprite(Clone)#1", "wait 3" );
		Assert.Contains( CostText( u, 1 ), run.Run( "show " + Cost ) );
		int room = I( u.Status["CARD_COST_MAX"] ) - DeckOf( u, 1 ).Values.Sum( id => I( Owned( u, id )["COST"] ) );
		Assert.True( I( Owned( u, 105 )["COST"] ) > room );
		run.Run( "tap " + Deck + "1/Card5", "wait 3", "tap " + List + "CardSprite(Clone)#2", "wait 3" );
		Assert.Equal( new[] { 101, 102, 103, 106 }, DeckOf( u, 1 ).Values );
		Assert.Contains( "RemoveDeckButton", run.Run( "tap " + Deck + "1/Card2", "wait 3", "show " + List.TrimEnd( '/' ) ) );
		run.Run( "tap " + List + "RemoveDeckButton", "wait 3" );
		Assert.DoesNotContain( "RemoveDeckButton", run.Run( "tap " + Deck + "1/Card1", "wait 3", "show " + List.TrimEnd( '/' ) ) );
	}

	// A second tap on deck edit while the menu leaves opens no second editor.
	[Fact]
	public void DeckEditOpensOnceOnADoubleTap()
	{
		GameRun run = AtCardMenu();
		string screen = run.Run( "call CardMenu.OnEditDeckButtonClick", "wait 0.1", "call CardMenu.OnEditDeckButtonClick", "wait 5", "show Home/UI_Canvas" );
		Assert.Single( Regex.Matches( screen, @"^\s*DeckEdit \{", RegexOptions.Multiline ) );
	}

	/// <summary>Mixes the card-list's base card with its first material card and confirms; returns
	/// what the result screen printed in its first five seconds.</summary>
	static string Mix( GameRun run, int baseCard ) =>
		run.Run( "call CardMenu.OnMixCardButtonClick", "wait 3", "tap " + List + "CardSprite(Clone)#" + baseCard, "wait 2", "tap Home/UI_Canvas/CardMix/MaterialCards/Cards/CardSprite1", "wait 2",
			"tap " + List + "CardSprite(Clone)#1", "call MC_CardList.OnCardSelectOkButtonClick", "wait 2", "call CardMix.OnCardMixFooterOkButtonClick", "wait 1", "call MC_WinCommon.onRightButtonClick", "wait 1", "show Home/UI_Canvas", "wait 4" );

	// The base card gains the material's exp and the level it reaches; the material is used up
	// and the gold paid. No material earned a bonus: a plain success, with its voice.
	[Fact]
	public void StrengthenCard()
	{
		GameRun run = AtCardMenu();
		UserState u = Journey.NewestUser;
		JsonObject card = Owned( u, 101 ), material = Owned( u, 104 );
		int exp = I( card["EXP"] ) + I( material["MIX_GET_EXP"] ), gold = I( u.Status["GOLD"] ) - I( card["MIX_GET_GOLD"] );
		string result = Mix( run, 4 );
		Assert.Contains( "[Sound] miku_voice_005 ", result );
		Assert.DoesNotContain( "miku_voice_004", result );
		Assert.Equal( exp, I( card["EXP"] ) );
		Assert.InRange( exp, I( card["LV_BEGIN_EXP"] ), I( card["LV_END_EXP"] ) - 1 );
		Assert.True( I( card["LV"] ) > 1 );
		Assert.DoesNotContain( material, u.T( "L_CARD" ) );
		Assert.Equal( gold, I( u.Status["GOLD"] ) );
		string screen = run.Run( "show Home/UI_Canvas" );
		Assert.Contains( $"AfterValue \"{I( card["LV"] )}\"", screen );
		Assert.Contains( $"\"{gold.ToString( "N0", CultureInfo.InvariantCulture )}\"", screen );
	}

	// A mix card of the base card's character earns the character bonus: a (small) great
	// success, with its effect and the great-success voice.
	[Fact]
	public void MixCardOfTheCharacterIsAGreatSuccess()
	{
		GameRun run = AtCardMenu( u => Give( u, 201 ) );
		string result = Mix( run, 5 );
		Assert.DoesNotContain( Journey.NewestUser.T( "L_CARD" ), c => I( c["CARD_ID"] ) == 201 );
		Assert.Contains( " Effect_Enhance_S(Clone)\n", result );
		Assert.Contains( "[Sound] miku_voice_004 ", result );
	}

	// A base card at its level limit takes the material once the max-level warning is accepted.
	[Fact]
	public void MixIntoAMaxLevelCardAfterItsWarning()
	{
		GameRun run = AtCardMenu( u => { JsonObject c = Owned( u, 101 ); c["LV"] = I( c["LV_MAX"] ); } );
		Mix( run, 1 );
		Assert.DoesNotContain( Journey.NewestUser.T( "L_CARD" ), c => I( c["CARD_ID"] ) == 104 );
	}

	// A second copy of the card breaks its limit once and raises its level limit.
	[Fact]
	public void LimitBreakCard()
	{
		GameRun run = AtCardMenu( u => Give( u, 104 ) );
		UserState u = Journey.NewestUser;
		run.Run( "call CardMenu.OnLimitBreakCardButtonClick", "wait 3", "tap " + List + "CardSprite(Clone)#1", "wait 2", "tap Home/UI_Canvas/CardLimitBreak/MaterialCards/Cards/CardSprite1", "wait 2",
			"tap " + List + "CardSprite(Clone)#1", "call MC_CardList.OnCardSelectOkButtonClick", "wait 2", "call CardLimitBreak.OnCardLimitBreakFooterOkButtonClick", "wait 1", "call MC_WinCommon.onRightButtonClick", "wait 5" );
		JsonObject card = u.T( "L_CARD" ).Single( c => I( c["CARD_ID"] ) == 104 );
		Assert.Equal( 1, I( card["LIMIT_BREAK_COUNT"] ) );
		Assert.True( I( card["LV_MAX"] ) > I( M.Row( "M_CARD", "CARD_ID", 104 )["LV_MAX"] ) );
		string screen = run.Run( "show Home/UI_Canvas" );
		Assert.Contains( "LimitBreakValue \"1\"", screen );
		Assert.Contains( $"MaxLevelValue \"{I( card["LV_MAX"] )}\"", screen );
	}

	// Selling with nothing selected is refused; the two spare cards sold are gone and their
	// price added to the gold.
	[Fact]
	public void SellCards()
	{
		GameRun run = AtCardMenu( u => Give( u, 104, 104 ) );
		UserState u = Journey.NewestUser;
		run.Run( "call CardMenu.OnSellCardButtonClick", "wait 3", "call MC_CardList.OnCardSellButtonClick", "wait 1" );
		Assert.Contains( "No card is selected.", run.Run( "show " + Window ) );
		List<JsonObject> spare = u.T( "L_CARD" ).Where( c => I( c["CARD_ID"] ) == 104 ).OrderByDescending( c => I( c["ID"] ) ).Take( 2 ).ToList();
		int price = spare.Sum( c => I( c["SELL_PRICE"] ) ), gold = I( u.Status["GOLD"] ) + price;
		run.Run( "call MC_WinCommon.onCenterButtonClick", "wait 1", "tap " + List + "CardSprite(Clone)#1", "tap " + List + "CardSprite(Clone)#2",
			"call MC_CardList.OnCardSellButtonClick", "wait 1", "call MC_CardSell.SellCard", "wait 4" );
		Assert.Equal( gold, I( u.Status["GOLD"] ) );
		Assert.Empty( spare.Intersect( u.T( "L_CARD" ) ) );
		Assert.Contains( $"Sold for {price} gold.", run.Run( "show " + Window ) );
	}

	// The box sorted by cost, lowest first, without one character's cards (Icon3: type 3); the
	// choice is kept in PlayerPrefs and applies again after a restart.
	[Fact]
	public void BoxSortAndFilterAreKept()
	{
		GameRun run = AtCardMenu( u => Give( u, 105 ) );
		UserState u = Journey.NewestUser;
		const string sort = "Home/UI_Canvas/CardList/CardSortWindow/Window/";
		run.Run( "call CardMenu.OnCardBoxButtonClick", "wait 3", "call MC_CardSort.ShowCardSortWindow", "wait 1", "call MC_CardSort.OnSortTypeButtonClick " + sort + "SortTypeGroup/SortTypeButton5",
			"call MC_CardSort.OnAscOrderButtonClick", "call MC_CardSort.OnCardTypeButtonClick " + sort + "CardTypeGroup/Icon3", "call MC_CardSort.OnOkButtonClick", "wait 3" );
		int[] expected = u.T( "L_CARD" ).Where( c => I( c["TYPE"] ) != 3 ).OrderBy( c => I( c["COST"] ) ).ThenBy( c => I( c["BOOK_ID"] ) ).ThenBy( c => I( c["ID"] ) ).Select( c => I( c["CARD_ID"] ) ).ToArray();
		Assert.Equal( expected, Shown( run ) );
		// The book then keeps its own sort: every master card, the box's filter left out.
		string book = run.Run( "call CardList.onClickBackButton", "wait 3", "call CardMenu.OnCardBookButtonClick", "wait 4", "show " + List.TrimEnd( '/' ) );
		Assert.Equal( M.T( "M_CARD" ).Count, Regex.Matches( book, "Text \"No\\." ).Count );

		GameRun again = new GameRun( Server.Host, run.DataDir );
		again.Run( "wait 3", "call Title.cbTouchStart", "wait 30" );
		Journey.CloseDialogs( again );
		again.Run( "call Footer.cbFooterButton Home/UI_Canvas/Footer/CardCostumeIcon", "wait 1", "call Footer.cbFooterButton Home/UI_Canvas/PopUp(Clone)/CardIcon", "wait 3", "call CardMenu.OnCardBoxButtonClick", "wait 3" );
		Assert.Equal( expected, Shown( again ) );
	}

	// The list's sort button opens and closes its sort window; a tap on the box right after one on
	// the book gets the box's sort types on the reused list.
	[Fact]
	public void SortButtonShowsTheBoxSortTypesAfterTheBook()
	{
		GameRun run = AtCardMenu();
		string window = run.Run( "call CardMenu.OnCardBookButtonClick", "call CardMenu.OnCardBoxButtonClick", "wait 3", "call MC_CardList.OnSortButtonClick", "wait 1", "show Home/UI_Canvas/CardList/CardSortWindow" );
		Assert.Contains( "Text \"Materials\"", window );
		Assert.DoesNotContain( "Text \"Card No.\"", window );
		Assert.DoesNotContain( "CardSortWindow", run.Run( "call MC_CardList.OnSortButtonClick", "wait 1", "show Home/UI_Canvas/CardList" ) );
	}

	// The book lists every master card by book number, owned ones by their picture and the
	// others by the secret mark.
	[Fact]
	public void BookShowsOwnedCards()
	{
		GameRun run = AtCardMenu();
		UserState u = Journey.NewestUser;
		string screen = run.Run( "call CardMenu.OnCardBookButtonClick", "wait 4", "show " + List.TrimEnd( '/' ) );
		string[] shown = Regex.Matches( screen, @"\[([^\]]+)\]\n(?:.*\n)*?\s*Text ""No\.(\d+)""" ).Select( m => m.Groups[2].Value + ":" + m.Groups[1].Value ).ToArray();
		Assert.Equal( M.T( "M_CARD" ).OrderBy( c => I( c["BOOK_ID"] ) ).Select( c => I( c["BOOK_ID"] ) + ":" + ( u.T( "L_CARD" ).Any( x => I( x["CARD_ID"] ) == I( c["CARD_ID"] ) ) ? I( c["CARD_ID"] ).ToString() : "Card_Card_Box_Secret" ) ), shown );
	}

	// A long press shows the card's detail; the favourite button marks it on the server.
	[Fact]
	public void CardDetailAndFavourite()
	{
		GameRun run = AtCardMenu();
		JsonObject card = Owned( Journey.NewestUser, 104 );
		string screen = run.Run( "call CardMenu.OnCardBoxButtonClick", "wait 3", "hold " + List + "CardSprite(Clone)#1 1.5", "wait 2", "show Home/UI_Canvas/CardDetail" );
		Assert.Contains( $"Text \"{card["CARD_NAME"]}\"", screen );
		Assert.Contains( $"CardDetail_Att \"{I( card["ATT"] )}\"", screen );
		run.Run( "call CardDetail.OnFavoriteButtonClick", "wait 2" );
		Assert.Equal( 1, I( card["FAVORITE"] ) );
		Assert.Contains( "\"Unfavourite\"", run.Run( "show Home/UI_Canvas/CardDetail/NavigationBar" ) );
	}

	// One coin expands the card box by the server's step.
	[Fact]
	public void ExpandCardBox()
	{
		GameRun run = AtCardMenu();
		UserState u = Journey.NewestUser;
		int max = I( u.Status["CARD_MAX"] ) + M.SettingInt( "CARD_BOX_EXPAND" ), coins = I( u.Status["FREE_STONE"] ) - 1;
		run.Run( "call CardMenu.OnCardBoxExpandButtonClick", "wait 4", "call CardBoxExpand.OKButtonPressed", "wait 3" );
		Assert.Equal( max, I( u.Status["CARD_MAX"] ) );
		Assert.Equal( coins, I( u.Status["FREE_STONE"] ) );
		Assert.Contains( $"The card box now holds {max}.", run.Run( "show " + Window ) );
		run.Run( "call MC_WinCommon.onCenterButtonClick", "wait 2" );
		Assert.Contains( $"The card box holds {max}.", run.Run( "show Home/UI_Canvas/CardBoxExpand" ) );
	}

	// With more cards than the box holds, the quest page warns first; the box button leads to
	// the expansion page.
	[Fact]
	public void CardsOverLimitLeadToBoxExpansion()
	{
		GameRun run = Journey.AtHome( u => Give( u, Enumerable.Repeat( 101, I( u.Status["CARD_MAX"] ) + 1 - u.T( "L_CARD" ).Count ).ToArray() ) );
		run.Run( "call Footer.cbFooterButton Home/UI_Canvas/Footer/QuestIcon", "wait 5" );
		string warning = run.Run( "show " + Window );
		Assert.Contains( "Win_ErrorCardCount", warning );
		Assert.Contains( "Title\n      Text \"Card count over\"", warning );
		Assert.Contains( "Text \"Card count is over the limit.\\nExpand the card box, or strengthen or sell cards to have fewer.\"", warning );
		Assert.Contains( "LeftButton\n        Text \"Expand box\"\n      RightButton\n        Text \"Sell\"\n      CenterButton\n        Text \"Strengthen\"", warning );
		run.Run( "call MC_WinCommon.onLeftButtonClick", "wait 4" );
		Assert.Contains( "CardBoxExpand {CardBoxExpand}", run.Run( "show Home/UI_Canvas" ) );
	}

	// Yell points pay a normal gacha's draws in a row; the drawn cards come from the gacha and
	// go to the box.
	[Fact]
	public void NormalGachaDrawsInARow()
	{
		GameRun run = AtGacha( u => u.Status["YELL_POINT"] = 300 );
		UserState u = Journey.NewestUser;
		int before = u.T( "L_CARD" ).Count, price = I( M.Row( "L_GACHA_LIST", "GACHA_ID", 1 )["SINGLE_PAY_VALUE"] ), times = 300 / price;
		run.Run( "tap " + Banner + "1/NormalGachaButton", "wait 2" );
		Assert.Contains( $"Draw {times} times", run.Run( "show " + Window ) );
		run.Run( "tap " + Window + "/Win_Gacha/3Button/NormalGachaTimesARow" );
		string screen = GachaResult( run );
		List<JsonObject> drawn = u.T( "L_CARD" ).Skip( before ).ToList();
		Assert.Equal( times, drawn.Count );
		Assert.Equal( 300 - times * price, I( u.Status["YELL_POINT"] ) );
		Assert.All( drawn, c => Assert.Contains( M.T( "S_GACHA_CARD" ), g => I( g["GACHA_ID"] ) == 1 && I( g["CARD_ID"] ) == I( c["CARD_ID"] ) ) );
		for( int i = 0; i < times; i++ ) Assert.Contains( $"CardThumbnail{i} {{MC_Card}} [{I( drawn[i]["CARD_ID"] )}]", screen );
	}

	// Coins pay a rare gacha's eleven draws; a special gacha stamps its multi sheet and sends
	// the slot's reward to the present box.
	[Fact]
	public void RareGachaElevenDrawsStampTheSheet()
	{
		GameRun run = AtGacha( u => u.Status["FREE_STONE"] = 60 );
		UserState u = Journey.NewestUser;
		int before = u.T( "L_CARD" ).Count, presents = u.T( "L_PRESENT" ).Count;
		run.Run( "tap " + Banner + "3/10TimeRareGachaButton", "wait 2", "tap " + Window + "/Win_Gacha/2Button/RareGachaElevenTimes" );
		string seen = GachaResult( run );
		Assert.Equal( 11, u.T( "L_CARD" ).Count - before );
		Assert.Equal( 60 - I( M.Row( "L_GACHA_LIST", "GACHA_ID", 3 )["N_TIMES_PAY_VALUE"] ), I( u.Status["FREE_STONE"] ) );
		JsonObject slot = M.T( "S_SPECIAL_GACHA" ).First( s => I( s["GACHA_TIMES_TYPE"] ) == 2 && I( s["SLOT"] ) == 1 );
		Assert.Equal( presents + 1, u.T( "L_PRESENT" ).Count );
		Assert.Equal( I( slot["ITEM_COUNT"] ), I( u.T( "L_PRESENT" ).Last()["ITEM_COUNT"] ) );
		Assert.Matches( $@"Icon \[{slot["REWARD_ICON_NAME"]}\]\s+Get \[SpecialGacha_Get\]", seen );
	}

	// The special gacha's tabs show its multi sheet, then its single sheet, as the server holds them.
	[Fact]
	public void SpecialGachaSheetTabs()
	{
		GameRun run = AtGacha();
		string Icons( string screen ) => string.Join( ",", Regex.Matches( screen, @"Icon \[(\w+)\]" ).Select( m => m.Groups[1].Value ).Where( n => n != "GachaSheet_Empty" ) );
		string Sheet( int times ) => string.Join( ",", M.T( "S_SPECIAL_GACHA" ).Where( s => I( s["GACHA_TIMES_TYPE"] ) == times ).OrderBy( s => I( s["SLOT"] ) ).Select( s => Call.Text( s["REWARD_ICON_NAME"] ) ) );
		Assert.Equal( Sheet( 2 ), Icons( run.Run( "show " + Banner + "3/SpecialGachaSheet" ) ) );
		Assert.Equal( Sheet( 1 ), Icons( run.Run( "tap " + Banner + "3/SpecialGachaSheet/01TimeChangeButton", "wait 2", "show " + Banner + "3/SpecialGachaSheet" ) ) );
	}

	// The details button opens the gacha card list page of the web server.
	[Fact]
	public void GachaDetailsPageOpens()
	{
		GameRun run = AtGacha();
		Assert.Matches( "Application.OpenURL: " + Regex.Escape( Server.Host.BaseUrl ) + "web/+gacha/index.php", run.Run( "tap " + Banner + "GachaDetailButton" ) );
	}

	// Too few coins for ten draws offers the coin shop instead; nothing is drawn.
	[Fact]
	public void CoinsShortLeadToShop()
	{
		GameRun run = AtGacha();
		UserState u = Journey.NewestUser;
		int cards = u.T( "L_CARD" ).Count;
		run.Run( "tap " + Banner + "2/10TimeRareGachaButton", "wait 2" );
		Assert.Contains( "Not enough coins.", run.Run( "show " + Window ) );
		run.Run( "tap " + Window + "/Win_Gacha/2Button/wannaBuySomeStones", "wait 5" );
		Assert.Contains( "MikucoinShop {MikucoinShop}", run.Run( "show Home/UI_Canvas" ) );
		Assert.Equal( cards, u.T( "L_CARD" ).Count );
	}

	static UserCard Card( int id, int cardId, int type, int category, int lv, int mixExp = 0, int favorite = 0 ) =>
		new UserCard( new L_CARD { ID = id, CARD_ID = cardId, BOOK_ID = cardId, TYPE = type, CARD_CATEGORY = category, LV = lv, MIX_GET_EXP = mixExp, FAVORITE = favorite } );

	// Mix exp: a mix card of the base card's character gives BONUS_MIX_CHARACTER times its exp,
	// rounded down; other materials give their exp as it is.
	[Fact]
	public void MixExpBonusRule()
	{
		TestData.Init();
		MC_LocalData.getInstance.saveData( new List<M_SETTING> { new M_SETTING { SETTING_KEY = "BONUS_MIX_CHARACTER", SETTING_VALUE = "1.5" } } );
		MC_CardList list = new GameObject( "MixRule" ).AddComponent<MC_CardList>();
		UserCard target = Card( 1, 101, 1, 0, 1 );
		Assert.Equal( 151 + 101 + 101, list.CalcMixExp( target, new[] { Card( 2, 201, 1, 2, 1, 101 ), Card( 3, 202, 2, 2, 1, 101 ), Card( 4, 102, 1, 0, 1, 101 ) } ) );
	}

	// Sort and filter: ties go to the book number, then the id, in the same direction; favourites
	// lead an ascending favourite sort; the character filter keeps the listed types, All keeps every card.
	[Fact]
	public void SortAndFilterRules()
	{
		MC_CardSort sort = new GameObject( "SortRule" ).AddComponent<MC_CardSort>();
		MC_CardList list = sort.gameObject.AddComponent<MC_CardList>();
		List<UserCard> cards = new List<UserCard> { Card( 1, 103, 3, 0, 5 ), Card( 2, 101, 1, 0, 5, 0, 1 ), Card( 3, 101, 1, 0, 9 ), Card( 4, 102, 2, 0, 1 ) };
		int[] Ids( IEnumerable<UserCard> l ) => l.Select( c => c.Id ).ToArray();
		Assert.Equal( new[] { 3, 1, 2, 4 }, Ids( sort.SortCardList( cards, MC_CardSort.CardSortType.Level, MC_CardSort.SortOrder.Desc ) ) );
		Assert.Equal( new[] { 4, 2, 1, 3 }, Ids( sort.SortCardList( cards, MC_CardSort.CardSortType.Level, MC_CardSort.SortOrder.Asc ) ) );
		Assert.Equal( 2, sort.SortCardList( cards, MC_CardSort.CardSortType.Favorite, MC_CardSort.SortOrder.Asc )[0].Id );
		Assert.Equal( new[] { 2, 3, 4 }, Ids( list.ApplyCardTypeFilter( cards, new[] { CharacterType.Rin, CharacterType.Miku } ) ).OrderBy( i => i ) );
		Assert.Equal( 4, list.ApplyCardTypeFilter( cards, new[] { CharacterType.All } ).Count );
	}
}
