/*
 * Plays solitaire through the game's own controller, scenes and player prefs, using the shared
 * Launch, Do, Driver and EngineLoop helpers, and reads back piles, steps, score and undo entries.
 * Card names are a rank then a suit, such as "TD". The helpers turn them into the two-character
 * codes the game reads from GameCtrl.CardsDeck, show piles as text, and rebuild a deal's deck
 * string in the order the deal uses it. Deal writes a deck and redeals, so a test can set up any
 * board after one launch. Direct calls into the controller are followed by EngineLoop.Run so that
 * timed work finishes before piles are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// A card name indexes Ranks and Suits, so "TD" is rank index 9 and suit index 3. FirstDeck
    /// holds two characters per card, 104 for 52 cards, and is the deck a first launch must deal.
    /// </summary>
    const string Ranks = "A23456789TJQK", Suits = "SHCD", FirstDeck = "K2K334243231511183J343416212Q461J48414T4K49363K182J2912272Q3T1137494T37364Q19223Q2522142J1T2715453448133";

    // A deal with no move anywhere: tops 2s and black kings over hidden aces and queens.
    static readonly string[] Dead = { "KS", "AS 2H", "AH AC 2S", "AD QH QD 2C", "QS QC 2D", "KH", "KC" };

    static GameCtrl G => GameCtrl.instance;

    /// <summary>
    /// Index of the last easy deck: the count of non-empty lines in the resource file, minus one.
    /// </summary>
    static int LastEasy => System.IO.File.ReadAllLines(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "EasyCardsGroup.txt")).Count(l => l.Length > 0) - 1;

    /// <summary>
    /// Takes the rank's character at the same index from a string that differs from Ranks only in
    /// writing the ace as 1, then adds the 1-based suit number, so "AS" becomes "11" and "TD"
    /// becomes "T4".
    /// </summary>
    static string Code(string name) => "123456789TJQK"[Ranks.IndexOf(name[0])].ToString() + (Suits.IndexOf(name[1]) + 1);

    /// <summary>
    /// Searches columns, foundations, stock and waste for the id; First throws if no pile has it.
    /// </summary>
    static Stack Pile(string id) => G.BaseStack.Concat(G.RecoveryStack).Concat(new[] { G.RefreshStack, G.RefreshStack2 }).First(s => s.StrID == id);

    // A pile as the screen shows it, bottom card first, ## for a face-down card.
    static string P(string id) => string.Join(" ", Pile(id).CardsList.Select(c => c.Side == Cards.SideType.reverse ? "##" : Name(c)));

    /// <summary>
    /// Snapshots the whole table: stock B, waste C, foundations 7, 8, 9 and A, then columns 0 to 6.
    /// Two snapshots are equal only if every card and every face-down mark matches.
    /// </summary>
    static string Board() => string.Join("|", "BC789A0123456".Select(c => P(c.ToString())));

    /// <summary>
    /// FindCard takes 1-based rank and suit, so "2H" asks for rank 2, suit 2.
    /// </summary>
    static Cards Card(string name) => G.FindCard(Ranks.IndexOf(name[0]) + 1, Suits.IndexOf(name[1]) + 1);

    /// <summary>
    /// Every card on the columns, stock and waste, and none on a foundation.
    /// </summary>
    static IEnumerable<Cards> Loose => G.BaseStack.Append(G.RefreshStack).Append(G.RefreshStack2).SelectMany(s => s.CardsList);

    static string Sorted(IEnumerable<Cards> cards) => string.Join(" ", cards.Select(Name).OrderBy(n => n, StringComparer.Ordinal));

    /// <summary>
    /// Loose cards that the game's CheckFit accepts on the pile, in ordinal name order.
    /// </summary>
    static string Fits(string pile) => Sorted(Loose.Where(c => c.CheckFit(Pile(pile))));

    /// <summary>
    /// Loose cards that NextTo allows directly under the named card, in the same order.
    /// </summary>
    static string Below(string name) => Sorted(Loose.Where(c => c.NextTo(Card(name))));

    static string Top(string pile) => pile + " " + (Pile(pile).CardsList.Count - 1);

    /// <summary>
    /// Yields the column of each of the 28 tableau cards in deal order. The deal goes row by row,
    /// each row starting one column further right: 0 to 6, then 1 to 6, down to a lone 6. Column i
    /// ends with i + 1 cards.
    /// </summary>
    static IEnumerable<int> DealColumns()
    {
        int n1 = -1, n2 = 0;
        for (int i = 0; i < 28; i++)
        {
            // After column 6, n1 reaches 7 and restarts at the incremented n2, the first column of
            // the next row.
            if (++n1 > 6) n1 = ++n2;
            yield return n1;
        }
    }

    // The board of a fresh deal written back as a deck string, in the order the deal takes it.
    static string Layout()
    {
        var row = new int[7];
        // row[c] counts the cards already taken from column c, so each column is read bottom card
        // first. The stock's 24 cards follow in list order.
        var cards = DealColumns().Select(c => G.BaseStack[c].CardsList[row[c]++]).Concat(G.RefreshStack.CardsList);
        return string.Concat(cards.Select(c => Code(Name(c))));
    }

    /// <summary>
    /// Checks the shape of any fresh deal. Column i holds i + 1 cards and only its top one is face
    /// up. The stock holds 24 face-down cards, and waste and foundations are empty. All 52 names
    /// are distinct, the board rebuilds the deck string exactly, and no step is counted.
    /// </summary>
    static void AssertFreshDeal()
    {
        for (int i = 0; i < 7; i++)
        {
            var list = G.BaseStack[i].CardsList;
            Assert.Equal(i + 1, list.Count);
            Assert.All(list.Take(i), c => Assert.Equal(Cards.SideType.reverse, c.Side));
            Assert.Equal(Cards.SideType.obverse, list[i].Side);
        }
        Assert.Equal(24, G.RefreshStack.CardsList.Count);
        Assert.All(G.RefreshStack.CardsList, c => Assert.Equal(Cards.SideType.reverse, c.Side));
        Assert.Equal("", P("C") + P("7") + P("8") + P("9") + P("A"));
        Assert.Equal(52, G.BaseStack.SelectMany(s => s.CardsList).Concat(G.RefreshStack.CardsList).Select(Name).Distinct().Count());
        Assert.Equal(GameCtrl.CardsDeck, Layout());
        Assert.Equal(0, GameCtrl.Step);
    }

    // Deals through the game's replay path: columns bottom card first (missing bottom cards are
    // filled with unused ones), stock cards in the order they are drawn.
    static void Deal(string[] columns, string stock = "")
    {
        var split = columns.Select(c => c.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList()).ToArray();
        var top = stock.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Unused cards in suit order S, H, C, D, each from ace to king. They fill the columns
        // first, and the rest lie in the stock under the given stock cards.
        var rest = new Queue<string>(Suits.SelectMany(s => Ranks.Select(r => r + "" + s)).Except(split.SelectMany(c => c).Concat(top)));
        // Fillers go under the given cards, so a column keeps its stated top. With columns "AD",
        // "9H" and "8S" the first unused cards are AS, 2S and 3S, giving "AS 9H" and "3S 2S 8S".
        for (int i = 0; i < 7; i++)
            while (split[i].Count < i + 1) split[i].Insert(0, rest.Dequeue());
        var row = new int[7];
        // The stock is reversed because the deck's last card is drawn first. Stock "AH 2H" ends
        // the deck with 2H then AH, so the first draw shows AH.
        var deck = DealColumns().Select(c => split[c][row[c]++]).Concat(rest).Concat(top.Reverse());
        GameCtrl.CardsDeck = string.Concat(deck.Select(Code));
        G.DealCards(2);
        EngineLoop.Run(2);
    }

    /// <summary>
    /// Marks first start and first game as done so the launch goes straight to a game. The given
    /// prefs are written before Launch so start-up reads them.
    /// </summary>
    void LaterLaunch(params (string key, int value)[] prefs)
    {
        PlayerPrefs.SetInt("FirstStart", 1);
        PlayerPrefs.SetInt("FirstGame", 0);
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        Launch();
    }

    /// <summary>
    /// Calls the stock's draw directly and runs 0.3 s per draw so each card lands before the next.
    /// </summary>
    static void Draw(int times)
    {
        for (int i = 0; i < times; i++)
        {
            G.RefreshStack.RefreshCards();
            EngineLoop.Run(0.3f);
        }
    }

    /// <summary>
    /// Hint ghosts are the active objects carrying a CardsTip component.
    /// </summary>
    static List<CardsTip> Ghosts() => EngineLoop.AllObjects.Where(o => o != null && o.activeInHierarchy).Select(o => o.GetComponent<CardsTip>()).Where(t => t != null).ToList();

    // Asks for a hint and returns the card the ghost shows and the pile it slid onto.
    static string Hint()
    {
        G.ShowTip();
        EngineLoop.Run(0.55f);
        // The moving ghost is the one parented to the cache stack; Single fails if there are none
        // or several.
        var ghost = Ghosts().Single(g => g.transform.parent == G.CacheStack.transform);
        // Finds the card by its sprite among columns, foundations and waste.
        var card = G.BaseStack.Concat(G.RecoveryStack).Append(G.RefreshStack2).SelectMany(s => s.CardsList).First(c => c.CardImg.sprite == ghost.GetComponent<Image>().sprite);
        // The target is the column or foundation whose next-card position lies within 0.01 of
        // where the ghost stopped.
        var pile = G.BaseStack.Concat(G.RecoveryStack).First(s => (s.AddCardPos - ghost.transform.position).magnitude < 0.01f);
        EngineLoop.Run(0.5f);
        // Gives, for example, "8S>1 1/2": the card, the target pile, then the hint counter.
        return Name(card) + ">" + pile.StrID + " " + G.ShowTipNum.text;
    }

    [Fact]
    public void FirstLaunchAsksConsentShowsHelpDealsTheFixedDeckAndGivesThreeWands()
    {
        // A first launch shows the consent dialog over help page 1 of 12 and has already dealt the
        // fixed first deck.
        Launch();
        string screen = Driver.Screen();
        Assert.Contains("FirstStart dialog (hasRead off)", screen);
        Assert.Contains("PageText: 1/12", screen);
        Assert.Equal(SceneManager.SceneName.Explain, SceneManager.CurrentScene);
        Assert.Equal(FirstDeck, GameCtrl.CardsDeck);
        AssertFreshDeal();
        // The dialog covers the help page, so the page's close button does not take the click.
        Assert.StartsWith("click not taken", Driver.Do("click Explain Close"));

        Do("click FirstStart FirstStartGame");
        // Starting without ticking the agreement only raises a toast.
        Assert.Equal(new[] { "需要先同意用户协议和隐私政策" }, TJSDK.StandIn.Toasts);
        Do("click hasRead");
        Assert.DoesNotContain("FirstStart dialog", Do("click FirstStart FirstStartGame"));
        Assert.Equal(1, PlayerPrefs.GetInt("FirstStart", 0));

        Do("click Explain Close");
        Assert.Equal(SceneManager.SceneName.PropTip, SceneManager.CurrentScene);
        // The first Sure leaves the wand count at 0. The second moves on to the Tip scene and
        // grants 3 wands.
        Do("click PropTip Sure");
        Assert.Equal(0, ChampionshipCtrl.PropNum);
        Do("click PropTip Sure");
        Assert.Equal(SceneManager.SceneName.Tip, SceneManager.CurrentScene);
        Assert.Equal(3, ChampionshipCtrl.PropNum);
        Assert.True(PlayerPrefs.HasKey("FirstGame"));
        Do("click Tip Sure");
        // In the first deck, column 1 holds AS over KC. One tap sends the ace to foundation 7 and
        // turns the king.
        Do("tap 1");
        Assert.Equal("AS", P("7"));
        Assert.Equal("KC", P("1"));

        // With FirstStart saved, a relaunch goes straight to a game with a new deck and keeps the
        // wands.
        Relaunch();
        Assert.Equal(SceneManager.SceneName.Game, SceneManager.CurrentScene);
        Assert.NotEqual(FirstDeck, GameCtrl.CardsDeck);
        Assert.Equal(3, ChampionshipCtrl.PropNum);
    }

    [Fact]
    public void LaterLaunchDealsTheSavedGameTypeAndResetsDailyCountersOnANewDay()
    {
        // NewDay 1 lies before today's date number, so the launch zeroes Count_GAME_double and
        // DailyReward5 and moves NewDay past today. Game type 0 at the last easy index deals a
        // deck outside CardsGroup1Array.
        LaterLaunch(("GameTypeID", 0), ("EasyGroupID", LastEasy), ("NewDay", 1), ("Count_GAME_double", 5), ("DailyReward5", 1));
        Assert.Equal(SceneManager.SceneName.Game, SceneManager.CurrentScene);
        Assert.DoesNotContain("FirstStart dialog", Driver.Screen());
        AssertFreshDeal();
        Assert.DoesNotContain(DataManager.CardsGroup1Array, g => g.deck == GameCtrl.CardsDeck);
        Assert.Equal(0, PlayerPrefs.GetInt("Count_GAME_double"));
        Assert.Equal(0, PlayerPrefs.GetInt("DailyReward5"));
        Assert.True(PlayerPrefs.GetInt("NewDay") > MyFunction.ConvertDateTimeInt(DateTime.Now));

        // NewDay now lies ahead, so the counter survives the relaunch. Game type 1 deals a stored
        // deal from index 400 on.
        PlayerPrefs.SetInt("Count_GAME_double", 5);
        PlayerPrefs.SetInt("GameTypeID", 1);
        Relaunch();
        AssertFreshDeal();
        Assert.Contains(DataManager.CardsGroup1Array.Skip(400), g => g.deck == GameCtrl.CardsDeck);
        Assert.Equal(5, PlayerPrefs.GetInt("Count_GAME_double"));
    }

    [Fact]
    public void NewGameDealsTheEasyDecksFirstThenRandomOnes()
    {
        // With no prefs, the game starts on easy deck 0, and each New Game moves to the next easy
        // deck with game type 0.
        LaterLaunch();
        Assert.Equal(DataManager.EasyCardsGroup[0], GameCtrl.CardsDeck);
        Do("click Game OpenMenu");
        Do("click Menu NewGame");
        EngineLoop.Run(1);
        AssertFreshDeal();
        Assert.Equal(DataManager.EasyCardsGroup[1], GameCtrl.CardsDeck);
        Assert.Equal(0, GameCtrl.GameTypeID);

        // Once the saved index is the last easy deck, New Game deals a deck outside the easy list.
        PlayerPrefs.SetInt("EasyGroupID", LastEasy);
        Do("click Game OpenMenu");
        Do("click Menu NewGame");
        EngineLoop.Run(1);
        AssertFreshDeal();
        Assert.DoesNotContain(GameCtrl.CardsDeck, DataManager.EasyCardsGroup);
        Assert.Equal(SceneManager.SceneName.Game, SceneManager.CurrentScene);
    }

    [Fact]
    public void WinnableGameDealsAStoredDealOfTheDrawMode()
    {
        LaterLaunch(("EasyGroupID", LastEasy), ("GameTypeID", 0));
        Do("click Game OpenMenu");
        // A winnable game sets game type 1 and picks a one-card deal from index 400 on. With
        // ThreeCard 3 it picks a three-card deal instead.
        Do("click Menu NewLiveGame");
        EngineLoop.Run(1);
        AssertFreshDeal();
        Assert.Contains(DataManager.CardsGroup1Array.Skip(400), g => g.deck == GameCtrl.CardsDeck);
        Assert.Equal(1, GameCtrl.GameTypeID);

        PlayerPrefs.SetInt("ThreeCard", 3);
        Do("click Game OpenMenu");
        Do("click Menu NewLiveGame");
        EngineLoop.Run(1);
        AssertFreshDeal();
        Assert.Contains(DataManager.CardsGroup3Array.Skip(400), g => g.deck == GameCtrl.CardsDeck);
    }

    [Fact]
    public void ReplayDealsTheSameCardsInTheSamePlaces()
    {
        LaterLaunch(("EasyGroupID", LastEasy), ("GameTypeID", 0));
        // Restart redeals the same layout and board, face-down marks included, and empties the
        // undo list. The game-over ReStart also redeals the same layout.
        string deal = Layout(), board = Board();
        Do("click B RefreshCards");
        Do("click B RefreshCards");
        Do("click Game OpenMenu");
        Do("click Menu Restart");
        EngineLoop.Run(1);
        AssertFreshDeal();
        Assert.Equal(deal, Layout());
        Assert.Equal(board, Board());
        Assert.Empty(GameCtrl.HandleList);

        Do("click B RefreshCards");
        SceneManager.instance.OpenScene(SceneManager.SceneName.GameOverTip);
        EngineLoop.Run(0.5f);
        Do("click GameOverTip ReStart");
        EngineLoop.Run(1);
        Assert.Equal(deal, Layout());
        Assert.Equal(SceneManager.SceneName.Game, SceneManager.CurrentScene);
    }

    [Fact]
    public void MovingCardsFollowsTheRulesTurnsHiddenCardsAndCountsStepsAndScore()
    {
        LaterLaunch();
        // Worked score: the ace home pays 15, and three column moves pay 5 each, making 30 after
        // four steps. Turning hidden cards adds nothing.
        Deal(new[] { "AD", "9H", "8S", "TC", "KH", "TD", "9D" });
        Do("tap 0");
        Assert.Equal("AD", P("7"));
        Assert.Equal("", P("0"));
        Assert.Equal((1, 15), (GameCtrl.Step, GameCtrl.Score));

        Do("drag 2 2 1");
        Assert.EndsWith("## 9H 8S", P("1"));
        Assert.Matches("^## [^#]", P("2"));
        // 9H on TD is red on red, so the drag is refused and neither step nor score moves.
        Do("drag 1 1 5");
        Assert.EndsWith("## 9H 8S", P("1"));
        Assert.Equal((2, 20), (GameCtrl.Step, GameCtrl.Score));

        Do("drag 1 1 3");
        Assert.EndsWith("## TC 9H 8S", P("3"));
        Assert.Matches("^[^#]+$", P("1"));
        // The king goes to the emptied column 0, which turns the next card of column 4.
        Do("drag 4 4 0");
        Assert.Equal("KH", P("0"));
        Assert.Matches("^## ## ## [^#]+$", P("4"));
        Assert.Equal((4, 30), (GameCtrl.Step, GameCtrl.Score));
        Assert.Contains("score 30  steps 4", Driver.Screen());

        // A tap on column 3 moves its top 8S onto the 9D of column 6.
        Do("tap 3");
        Assert.EndsWith("## TC 9H", P("3"));
        Assert.EndsWith("## 9D 8S", P("6"));
        Assert.Equal(5, GameCtrl.Step);

        // A run dropped on a foundation goes back; its lead card alone still goes up.
        Deal(new[] { "AS", "2S", "3S", "4S", "5S", "4D", "5C" });
        // The taps send AS to 4S to foundation 7, then 4D goes onto 5S in column 4.
        foreach (var c in "0123") Do("tap " + c);
        Do("drag 5 5 4");
        var before = (Board(), GameCtrl.Step, GameCtrl.Score);
        Do("drag 4 4 7");
        Assert.Equal(before, (Board(), GameCtrl.Step, GameCtrl.Score));
        Do("drag 4 5 6");
        Do("tap 4");
        Assert.Equal("AS 2S 3S 4S 5S", P("7"));
    }

    [Fact]
    public void StockDrawsOneOrThreeAndTakesTheWasteBackWhenEmpty()
    {
        LaterLaunch(("EasyGroupID", LastEasy), ("GameTypeID", 0));
        // Index 23 is the top of the stock and is drawn first.
        var stock = G.RefreshStack.CardsList.Select(Name).ToList();
        Do("click B RefreshCards");
        Assert.Equal(stock[23], P("C"));
        Assert.Equal(23, G.RefreshStack.CardsList.Count);
        Draw(23);
        Assert.Equal("", P("B"));
        // The waste lists bottom first, so after 24 draws it is the stock reversed. Each draw
        // counts one step.
        Assert.Equal(string.Join(" ", Enumerable.Reverse(stock)), P("C"));
        Assert.Equal(24, GameCtrl.Step);
        // A click on the empty stock turns the waste back over in the original order, all face
        // down.
        Do("click B RefreshCards");
        Assert.Equal(stock, G.RefreshStack.CardsList.Select(Name));
        Assert.Matches("^(## ){23}##$", P("B"));
        Assert.Equal("", P("C"));

        PlayerPrefs.SetInt("ThreeCard", 3);
        Do("click Game OpenMenu");
        Do("click Menu Restart");
        EngineLoop.Run(1);
        Do("click B RefreshCards");
        // Drawing three shows stock cards 23, 22 and 21, with 21 on top. Eight draws take all 24
        // cards, so seven more empty the stock after 8 steps.
        Assert.Equal(string.Join(" ", stock.Skip(21).Reverse()), P("C"));
        Draw(7);
        Assert.Equal("", P("B"));
        Assert.Equal(8, GameCtrl.Step);
        Do("click B RefreshCards");
        Assert.Equal(stock, G.RefreshStack.CardsList.Select(Name));
    }

    [Fact]
    public void UndoTakesBackMovesTurnsAndDrawsOneByOne()
    {
        LaterLaunch();
        // Worked undo: AS home pays 15, 8H is drawn, and 8H onto 9C pays 5, for 20. Each undo
        // takes back one action in reverse order and counts a step. Three actions and three undos
        // make 6 steps, and the score returns to 0. An undo with an empty list changes nothing.
        Deal(new[] { "KS", "QH", "JC", "TD", "3S", "9C", "AS" }, "8H");
        string board = Board();
        Do("tap 6");
        Do("click B RefreshCards");
        Do("tap C");
        Assert.EndsWith("9C 8H", P("5"));
        Assert.Equal((3, 20), (GameCtrl.Step, GameCtrl.Score));

        Do("click Game CancelHandle");
        Assert.Equal("8H", P("C"));
        Assert.Equal(15, GameCtrl.Score);
        Do("click Game CancelHandle");
        Assert.Equal("", P("C"));
        Assert.Equal("AS", P("7"));
        Do("click Game CancelHandle");
        Assert.Equal(board, Board());
        Assert.Equal((6, 0), (GameCtrl.Step, GameCtrl.Score));
        Assert.Empty(GameCtrl.HandleList);
        Do("click Game CancelHandle");
        Assert.Equal(6, GameCtrl.Step);
    }

    [Fact]
    public void HintShowsTheMoveAsAGhostCyclesAndComesByItselfWhenIdle()
    {
        LaterLaunch();
        // The deal allows two moves: 8S onto 9H, and AD to foundation 7. ShowTip clicks and Hint
        // calls share one counter that wraps after the last move, and each request raises
        // GameTipCount.
        Deal(new[] { "KS", "9H", "8S", "AD", "5D", "QC", "3C" });
        Assert.Contains("hint 1/2", Do("click Game ShowTip"));
        Assert.Contains("hint 2/2", Do("click Game ShowTip"));
        Assert.Equal("8S>1 1/2", Hint());
        Assert.Equal("AD>7 2/2", Hint());
        Assert.Equal(4, GameCtrl.GameTipCount);
        // After about 6.5 idle seconds the hint returns by itself at 1/2, without raising
        // GameTipCount or counting a step.
        EngineLoop.Run(5.5f);
        Assert.Empty(Ghosts());
        EngineLoop.Run(1);
        Assert.Single(Ghosts());
        Assert.Equal("1/2", G.ShowTipNum.text);
        Assert.Equal(4, GameCtrl.GameTipCount);
        Assert.Equal(0, GameCtrl.Step);
    }

    [Fact]
    public void AutoCollectWinsAndTheSuccessScreenRecordsTheGame()
    {
        LaterLaunch(("Gold", 40));
        // Columns are given bottom first, so each tap sends a top card home. Twenty-two taps on
        // columns 6 to 2 and one on column 1 move 23 cards, and only that last tap brings up the
        // auto-collect button. The score is 23 * 15 = 345.
        Deal(new[] { "7H", "7C 6C", "7D 6D 5D", "4D 3D 2D AD", "5C 4C 3C 2C AC", "6H 5H 4H 3H 2H AH", "7S 6S 5S 4S 3S 2S AS" });
        foreach (var (column, taps) in new[] { ("6", 6), ("5", 5), ("4", 5), ("3", 4), ("2", 2) })
            for (int i = 0; i < taps; i++)
                Assert.DoesNotContain("[Btn_RecoveryCards]", Do("tap " + column));
        Assert.Contains("[Btn_RecoveryCards]", Do("tap 1"));
        Assert.Equal(23 * 15, GameCtrl.Score);

        Do("click Btn_RecoveryCards");
        // Auto-collect moves the other 29 cards, each a step worth 15, giving 52 steps and 52 * 15
        // = 780.
        EngineLoop.Run(14);
        Assert.Equal(SceneManager.SceneName.Success, SceneManager.CurrentScene);
        Assert.All(G.RecoveryStack, s => Assert.Equal(13, s.CardsList.Count));
        Assert.Equal("", string.Concat("BC0123456".Select(c => P(c.ToString()))));
        int steps = 23 + 29, score = 52 * 15, time = (int)GameCtrl.GameTime;
        Assert.Equal((steps, score), (GameCtrl.Step, GameCtrl.Score));
        string screen = Driver.Screen();
        Assert.Contains($"ShowText0: {steps}\n", screen);
        // Time shows minutes and seconds with two digits each, so 75 seconds reads 01:15.
        Assert.Contains($"ShowText1: {time / 60:00}:{time % 60:00}\n", screen);
        Assert.Contains($"ShowText2: {score}\n", screen);
        Assert.Contains($"ShowText4: {score}\n", screen);
        // The win pays 10 gold and counts the win. It saves best steps, time and score under the
        // keys ending in 1, and the score and date in record slot 10.
        Assert.Equal(50, ChampionshipCtrl.Gold);
        Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("WinGames0"), PlayerPrefs.GetInt("WinGames1"), PlayerPrefs.GetInt("TotalWinCount")));
        Assert.Equal((steps, time, score), (PlayerPrefs.GetInt("MinStep1"), PlayerPrefs.GetInt("MinTime1"), PlayerPrefs.GetInt("MaxScore1")));
        Assert.Equal(score, PlayerPrefs.GetInt("Record10"));
        Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), PlayerPrefs.GetString("RecordTime10"));
    }

    [Fact]
    public void CheckFitAndNextToAlternateColoursOneLowerAceOnEmptyFoundationKingOnEmptyColumn()
    {
        LaterLaunch();
        // AH goes from column 0 to foundation 7, leaving column 0 empty.
        Deal(new[] { "AH", "9H", "9S", "KS", "QD", "5C", "3D" });
        Do("tap 0");
        // 9H takes black eights, 9S red eights, and KS red queens. The empty column takes any
        // king, and foundation 7, holding AH, takes only 2H. An empty foundation takes any ace
        // still loose, and stock and waste take nothing.
        Assert.Equal("8C 8S", Fits("1"));
        Assert.Equal("8D 8H", Fits("2"));
        Assert.Equal("QD QH", Fits("3"));
        Assert.Equal("KC KD KH KS", Fits("0"));
        Assert.Equal("2H", Fits("7"));
        Assert.Equal("AC AD AS", Fits("8"));
        Assert.Equal("", Fits("B") + Fits("C"));
        Assert.Equal("8C 8S", Below("9H"));
        Assert.Equal("8D 8H", Below("9S"));
        // Only black aces go under 2D; AH sits on its foundation and is not loose.
        Assert.Equal("AC AS", Below("2D"));
        Assert.Equal("QD QH", Below("KS"));
    }

    [Fact]
    public void ScorePaysFiveOnAColumnFifteenOnAFoundationAndUndoRefundsTheMove()
    {
        LaterLaunch();
        // Worked score: AH from the waste to foundation 7 pays 15, and 2H onto 3C pays 5, for 20.
        // The undo returns the score to 15. The same 2H going up from the column adds 10, for 30
        // after seven steps: two draws, four moves and one undo.
        Deal(new[] { "AS", "3C", "9H", "TC", "TS", "KD", "KH" }, "AH 2H");
        Do("click B RefreshCards");
        Do("tap C");
        Assert.Equal((15, "AH"), (GameCtrl.Score, P("7")));
        Do("click B RefreshCards");
        Do("drag C 0 1");
        Assert.Equal((20, "3C 2H"), (GameCtrl.Score, P("1").Substring(P("1").Length - 5)));
        Do("click Game CancelHandle");
        Assert.Equal((15, "2H"), (GameCtrl.Score, P("C")));
        Do("drag C 0 1");
        Do("tap 1");
        Assert.Equal((30, "AH 2H"), (GameCtrl.Score, P("7")));
        Assert.Contains("score 30  steps 7", Driver.Screen());
        // Undoing the trip home takes back 10, not 15.
        Do("click Game CancelHandle");
        Assert.Equal((20, "AH"), (GameCtrl.Score, P("7")));

        // Picking a card up again pays nothing new: a card is worth 15 in all, however it moves.
        Do("tap 1");
        Do("drag 7 1 1");
        Do("tap 1");
        Assert.Equal((30, "AH 2H"), (GameCtrl.Score, P("7")));

        // So is a card the magic wand sent home.
        PlayerPrefs.SetInt("PropNum", 1);
        Deal(new[] { "AS", "2H", "KS", "QD", "5C", "9C", "3D" });
        // The wand puts AS on foundation 7. Dragging it onto 2H and tapping it back up leaves the
        // score at 15.
        Do("click Game UseProp");
        Do("drag 7 0 1");
        Do("tap 1");
        Assert.Equal((15, "AS"), (GameCtrl.Score, P("7")));
    }

    [Fact]
    public void UndoEntriesRecordMovesTurnsDrawsAndRecyclesAndCancelMoveRestoresThem()
    {
        LaterLaunch(("ThreeCard", 3));
        // Each move leaves one entry, and each card it turns leaves another.
        Deal(new[] { "KS", "9H", "8S", "TC", "KH", "QC", "2D" });
        string board = Board();
        Do("drag 2 2 1");
        Do("drag 1 1 3");
        Assert.Equal(new[] { "121", "2", "312", "1" }, GameCtrl.HandleList);
        Do("click B RefreshCards");
        // A three-card draw leaves one entry per card. After seven more draws (21 entries) and a
        // recycle, ending with "BC", the list holds 29. Steps are 10: two moves and eight draws.
        Assert.Equal(new[] { "CB1", "CB2", "CB3" }, GameCtrl.HandleList.Skip(4));
        Draw(7);
        Do("click B RefreshCards");
        Assert.Equal(29, GameCtrl.HandleList.Count);
        Assert.Equal("BC", GameCtrl.HandleList.Last());
        Assert.Equal(1, GameCtrl.RefreshCardsCount);
        Assert.Equal(10, GameCtrl.Step);
        string stock = P("B");

        // Undoing the recycle puts all 24 cards back on the waste and zeroes the recycle count,
        // but leaves steps at 10. Every later undo counts a step.
        Do("click Game CancelHandle");
        Assert.Equal(("", 24, 0), (P("B"), G.RefreshStack2.CardsList.Count, GameCtrl.RefreshCardsCount));
        Assert.Equal(10, GameCtrl.Step);
        // One undo takes back a whole draw of three, removing three entries.
        Do("click Game CancelHandle");
        Assert.Equal(3, G.RefreshStack.CardsList.Count);
        Assert.Equal(25, GameCtrl.HandleList.Count);
        while (GameCtrl.HandleList.Count > 4)
            Do("click Game CancelHandle");
        Assert.Equal(stock, P("B"));
        Do("click Game CancelHandle");
        Assert.Equal(new[] { "121", "2" }, GameCtrl.HandleList);
        Assert.Matches("^## 9H 8S$", P("1"));
        // A move and its turned card go back in one undo. Ten counted undos (one, seven, one and
        // one) raise steps from 10 to 20.
        Do("click Game CancelHandle");
        Assert.Equal(board, Board());
        Assert.Equal(20, GameCtrl.Step);
    }

    [Fact]
    public void VegasStartsAtMinus52PaysFivePerCardAndLimitsRecycles()
    {
        // Vegas starts at -52, pays 5 per card sent home, and takes the 5 back on undo.
        LaterLaunch(("VegasMode", 1));
        Assert.Equal("$-52", G.TextScore.text);
        Assert.Equal(0, GameCtrl.GameTypeID);
        string[] board = { "AS", "2S", "QH", "KS", "QD", "5C", "3D" };
        Deal(board);
        Do("tap 0");
        Assert.Equal("$-47", G.TextScore.text);
        Do("tap 1");
        Assert.Equal("$-42", G.TextScore.text);
        Do("click Game CancelHandle");
        Assert.Equal("$-47", G.TextScore.text);

        // Without VegasTotal, each new deal resets the score to -52.
        Deal(Dead);
        Assert.Equal("$-52", G.TextScore.text);
        // In one-card mode the stock cannot be recycled. After 24 draws the click leaves all 24
        // cards on the waste, and the next hint ends the game.
        Draw(24);
        Do("click B RefreshCards");
        Assert.Equal((0, 24), (G.RefreshStack.CardsList.Count, G.RefreshStack2.CardsList.Count));

        G.ShowTip();
        EngineLoop.Run(0.5f);
        Assert.Equal(SceneManager.SceneName.GameOverTip, SceneManager.CurrentScene);
        Do("click GameOverTip Close");

        PlayerPrefs.SetInt("ThreeCard", 3);
        Deal(Dead);
        // In three-card mode the first two recycles refill 24 cards and the third does not. Only
        // then does a hint end the game.
        for (int round = 0; round < 3; round++)
        {
            Draw(8);
            Do("click B RefreshCards");
            Assert.Equal(round < 2 ? 24 : 0, G.RefreshStack.CardsList.Count);
            G.ShowTip();
            EngineLoop.Run(0.5f);
            Assert.Equal(round < 2 ? SceneManager.SceneName.Game : SceneManager.SceneName.GameOverTip, SceneManager.CurrentScene);
        }
        Do("click GameOverTip Close");

        // With VegasTotal on, the score carries across deals. 100 - 52 shows $48, and a card home
        // makes $53 and saves it as the total. The next deal shows 53 - 52 = $1.
        PlayerPrefs.SetInt("VegasTotal", 1);
        PlayerPrefs.SetInt("VegasTotalScore", 100);
        Deal(board);
        Assert.Equal("$48", G.TextScore.text);
        Do("tap 0");
        Assert.Equal(("$53", 53), (G.TextScore.text, GameCtrl.VegasTotalScore));
        Deal(board);
        Assert.Equal("$1", G.TextScore.text);
    }

    [Fact]
    public void TipFindsEveryMoveOnceCyclesThemThenPointsToTheStockAndEndsTheGame()
    {
        LaterLaunch();
        // After AD, AH and AC go to foundations 7, 8 and 9 and 2H is drawn, five moves exist. Each
        // is shown once, 1/5 to 5/5, before the list wraps.
        Deal(new[] { "AD", "AC AH", "KS", "2C", "QH", "9C", "3S" }, "2H");
        Do("tap 0");
        Do("tap 1");
        Do("tap 1");
        Do("click B RefreshCards");
        Assert.Equal("KS>0 1/5", Hint());
        Assert.Equal("QH>2 2/5", Hint());
        Assert.Equal("2C>9 3/5", Hint());
        Assert.Equal("2H>8 4/5", Hint());
        Assert.Equal("2H>6 5/5", Hint());
        Assert.Equal("KS>0 1/5", Hint());

        // On the dead deal with the stock drawn out, the hint's ghost sits on the stock, so
        // recycling is the only move.
        Deal(Dead);
        Draw(24);
        G.ShowTip();
        Assert.Contains(Ghosts(), g => g.transform.parent == G.RefreshStack.transform);
        Do("click B RefreshCards");
        // On the second pass the hint's ghost sits on the waste while the game goes on. After the
        // 23rd draw and its hint, the game is over.
        for (int i = 0; i < 23; i++)
        {
            Assert.Equal(SceneManager.SceneName.Game, SceneManager.CurrentScene);
            Draw(1);
            G.ShowTip();
            EngineLoop.Run(0.1f);
            if (i < 22) Assert.Contains(Ghosts(), g => g.transform.parent == G.RefreshStack2.transform);
        }
        Assert.Equal(SceneManager.SceneName.GameOverTip, SceneManager.CurrentScene);
    }
}
