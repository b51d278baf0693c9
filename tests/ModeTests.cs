/*
 * Exercises the game's modes end to end: the wand and shuffle props, the stored-answer replay,
 * settings, statistics and records, help pages, the daily challenge calendar and championship
 * battles with their cooldowns. Each test calls Later to seed PlayerPrefs as a returning player
 * and boot, then acts through Do, which sends a Driver command and fails on any error, and lets
 * time pass with EngineLoop.Run. Results are read back from controllers' static fields, from scene
 * components fetched with Ctrl and from PlayerPrefs. Deck and AllCards turn the board into strings
 * and card lists, so deals can be matched against DataManager's tables and checked for all 52
 * cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Scene = SceneManager.SceneName;

public class ModeTests : GameTest
{
    /// <summary>
    /// A property, so each read fetches GameCtrl.instance anew; after Relaunch it gives the
    /// controller of the new boot.
    /// </summary>
    static GameCtrl G => GameCtrl.instance;

    /// <summary>
    /// Indexes Scenes by the enum's integer value, so it relies on Scenes being listed in SceneName
    /// order; the component is taken from that scene's object.
    /// </summary>
    static T Ctrl<T>(Scene n) where T : Component
    {
        return SceneManager.instance.Scenes[(int)n].GetComponent<T>();
    }

    /// <summary>
    /// True for any scene in SceneList, not only the one on top (CurrentScene), so a tip opened
    /// over another scene leaves both counted as open.
    /// </summary>
    static bool Open(Scene n)
    {
        return SceneManager.SceneList.Contains(n);
    }

    /// <summary>
    /// Cooldown deadlines are stored as this absolute value plus seconds; the tests set, for
    /// example, Now + 1800 for a cooldown half an hour from now.
    /// </summary>
    static int Now => MyFunction.ConvertDateTimeInt(DateTime.Now);

    // A later launch (consent and tutorial done), with PlayerPrefs set by the test first.
    void Later(Action prefs = null)
    {
        // These keys are written before the test's own callback runs, so the callback can override
        // any of them before Launch boots the game.
        PlayerPrefs.SetInt("FirstStart", 1);
        PlayerPrefs.SetInt("FirstGame", 0);
        PlayerPrefs.SetInt("AlreadyComment1.0", 0);
        prefs?.Invoke();
        Launch();
    }

    // The dealt cards in deal order, in the deck format of the deal tables.
    static string Deck()
    {
        // Two characters per card: the rank indexes the string by Point, so an ace gives 1 and a
        // ten T, then the suit's number follows; the ace of suit 2 reads 12.
        Func<Cards, string> code = c => "0123456789TJQK"[c.Point] + ((int)c.Suit).ToString();
        var s = "";
        // Walks the 28 tableau cards row by row in deal order: i 0 to 6 take row 0 of columns 0 to
        // 6; at i 7 n1 passes 6 and restarts at the new row 1, so row 1 covers columns 1 to 6, and
        // so on down to row 6 in column 6 alone (7 + 6 + ... + 1 = 28).
        for (int i = 0, n1 = -1, n2 = 0; i < 28; i++)
        {
            if (++n1 > 6) n1 = ++n2;
            s += code(G.BaseStack[n1].CardsList[n2]);
        }
        // The stock follows in list order, giving 104 characters for the 52 cards of a fresh deal.
        return s + string.Concat(G.RefreshStack.CardsList.Select(code));
    }

    static List<Cards> AllCards()
    {
        // Covers the seven tableau piles, the foundations and the four other piles, so a distinct
        // count of 52 shows that no card was lost or held twice.
        return G.BaseStack.Concat(G.RecoveryStack).Concat(new[] { G.RefreshStack, G.RefreshStack2, G.CacheStack, G.InitialStack }).SelectMany(s => s.CardsList).ToList();
    }

    static void WaitFor(Scene n, int seconds)
    {
        // Steps one second at a time and stops as soon as the scene opens, so seconds is only an
        // upper bound; one more second then runs before the test goes on.
        for (int i = 0; i < seconds && !Open(n); i++)
            EngineLoop.Run(1);
        Assert.True(Open(n), n + " did not open");
        EngineLoop.Run(1);
    }

    static void AssertFullFoundations()
    {
        foreach (var s in G.RecoveryStack)
        {
            // Each foundation must hold ranks 1 to 13 in order, all of a single suit.
            Assert.Equal(Enumerable.Range(1, 13), s.CardsList.Select(c => c.Point));
            Assert.Single(s.CardsList.Select(c => c.Suit).Distinct());
        }
        Assert.Equal(52, AllCards().Distinct().Count());
    }

    // Uses wands until the king lands or n are used.
    static void UseWands(int n)
    {
        // Stops early once the foundations hold all 52 cards, so no click goes to a finished
        // board; each pass is one wand, so n also caps the props spent.
        for (int i = 0; i < n && G.RecoveryStack.Sum(s => s.CardsList.Count) < 52; i++)
            Do("click Game UseProp");
    }

    // The Finish button shows once the stock has been gone through.
    static void ShowFinish()
    {
        // Turns the stock straight through RefreshStack, not through a Driver click, as often as
        // it takes for BtnFinish to become active.
        while (!GameCtrl.instance.BtnFinish.activeSelf)
            GameCtrl.instance.RefreshStack.RefreshCards();
    }

    [Fact]
    public void MagicWandSendsTheLowestNeededCardHomeAndOpensTheShopWhenNoneLeft()
    {
        // One wand in store, so the second use below finds none.
        Later(() => PlayerPrefs.SetInt("PropNum", 1));
        Do("click Game UseProp");
        var home = G.RecoveryStack.SelectMany(s => s.CardsList).ToList();
        Assert.Single(home);
        // The first wand moves exactly one card home, and it is an ace, the only rank an empty
        // foundation takes; it costs the one prop and counts as one step.
        Assert.Equal(1, home[0].Point);
        Assert.Equal(0, ChampionshipCtrl.PropNum);
        Assert.Equal(1, GameCtrl.Step);
        Assert.Equal(52, AllCards().Distinct().Count());

        // With no wand left, the use opens the shop on its prop page (TogglePages[2]), and the
        // board keeps its single card at home.
        Do("click Game UseProp");
        Assert.Equal(Scene.Shop, SceneManager.CurrentScene);
        Assert.True(Ctrl<ShopCtrl>(Scene.Shop).TogglePages[2].activeSelf, "the shop opens on the prop page");
        Assert.Single(G.RecoveryStack.SelectMany(s => s.CardsList));
    }

    [Fact]
    public void ShufflePropRedealsHiddenAndWasteCardsAmongThemselves()
    {
        Later(() => PlayerPrefs.SetInt("ChangeCardsNum", 1));
        // Two stock turns leave two cards on RefreshStack2, so the waste takes part in the
        // shuffle.
        Do("click B RefreshCards");
        Do("click B RefreshCards");
        // The cards the shuffle may reorder: face-down tableau cards, the stock and the waste; the
        // face-up tableau cards, gathered by open, must keep their places.
        Func<List<Cards>> mixed = () => G.BaseStack.SelectMany(s => s.CardsList.Where(c => c.Side == Cards.SideType.reverse))
            .Concat(G.RefreshStack.CardsList).Concat(G.RefreshStack2.CardsList).ToList();
        Func<string> open = () => string.Join(" ", G.BaseStack.Select(s => string.Concat(s.CardsList.Where(c => c.Side == Cards.SideType.obverse).Select(Name))));
        var before = mixed().Select(Name).ToList();
        string faceUp = open();
        Assert.Equal(2, G.RefreshStack2.CardsList.Count);

        Do("click Game ChangeCards");
        // Three seconds let the redeal finish, which the later bo_Dealing check confirms.
        EngineLoop.Run(3);
        var after = mixed().Select(Name).ToList();
        // The same cards as before, in another order.
        Assert.Equal(before.OrderBy(x => x), after.OrderBy(x => x));
        Assert.NotEqual(before, after);
        Assert.Equal(faceUp, open());
        Assert.Equal(52, AllCards().Select(Name).Distinct().Count());
        // Waste cards end face up after the redeal, and the shuffle count drops to 0, so the next
        // click opens the shop.
        Assert.All(G.RefreshStack2.CardsList, c => Assert.Equal(Cards.SideType.obverse, c.Side));
        Assert.Equal(0, GameManager.ChangeCardsNum);
        Assert.False(GameCtrl.bo_Dealing);

        Do("click Game ChangeCards");
        Assert.Equal(Scene.Shop, SceneManager.CurrentScene);
        Assert.True(Ctrl<ShopCtrl>(Scene.Shop).TogglePages[2].activeSelf, "the shop opens on the prop page");
    }

    [Fact]
    public void ShowAnswerReplaysTheStoredSolutionToAFullBoardInBothDrawModes()
    {
        Later();
        SceneManager.instance.OpenScene(Scene.GameOverTip);
        EngineLoop.Run(1);
        Assert.False(Ctrl<GameOverTipCtrl>(Scene.GameOverTip).Btn_ShowObj.activeSelf, "an easy deal has no stored answer");
        // Called through Driver.Do rather than Do, because here the click is expected to be
        // refused, and Do would fail on the returned error.
        Assert.StartsWith("click not taken", Driver.Do("click GameOverTip ShowAnswer"));
        Assert.False(GameCtrl.Bo_ShowPass);
        // Sets the easy-deal position to the last index of EasyCardsGroup; the relaunches below
        // then expect a deal whose index in the draw table lies in 400 to 2999.
        PlayerPrefs.SetInt("EasyGroupID", DataManager.EasyCardsGroup.Length - 1);
        foreach (int draw in new[] { 1, 3 })
        {
            PlayerPrefs.SetInt("ThreeCard", draw);
            // The draw mode is stored first and the game relaunched, so the new boot deals from
            // the matching table (CardsGroup1Array or CardsGroup3Array).
            Relaunch();
            var table = draw == 1 ? DataManager.CardsGroup1Array : DataManager.CardsGroup3Array;
            string deck = Deck();
            // FindIndex gives -1 when the deck matches no row of the table, which also fails this
            // range.
            Assert.InRange(Array.FindIndex(table, g => g.deck == deck), 400, 2999);

            SceneManager.instance.OpenScene(Scene.GameOverTip);
            EngineLoop.Run(1);
            Do("click GameOverTip ShowAnswer");
            EngineLoop.Run(3);
            // Pausing three seconds into the replay must freeze it: the screen after three more
            // seconds matches the snapshot.
            Do("click Game Pause");
            string paused = Driver.Screen();
            EngineLoop.Run(3);
            Assert.Equal(paused, Driver.Screen());
            // After HigSpeed the replay has up to 120 seconds to reach ExitAnimTip with every card
            // home.
            Do("click Game HigSpeed");
            WaitFor(Scene.ExitAnimTip, 120);
            AssertFullFoundations();

            // In draw one, NewGame must deal another deck from the same range; in draw three,
            // Restart must deal the same deck again. Either way the replay state is cleared.
            Do(draw == 1 ? "click ExitAnimTip NewGame" : "click ExitAnimTip Restart");
            EngineLoop.Run(2);
            Assert.False(GameCtrl.Bo_ShowPass);
            Assert.False(G.PassBtnsCG.gameObject.activeSelf);
            if (draw == 1)
                Assert.InRange(Array.FindIndex(table, g => g.deck == Deck()), 400, 2999);
            else
                Assert.Equal(deck, Deck());
        }
    }

    [Fact]
    public void SettingsStoreEachFlagAndConfirmedRuleChangesDealAnew()
    {
        Later(() => PlayerPrefs.SetInt("PropNum", 1));
        Do("click Game OpenSet");
        // A rule change asks for confirmation; No closes MakeSure and leaves draw one in force.
        Do("click ThreeCard Click");
        Assert.Equal(Scene.MakeSure, SceneManager.CurrentScene);
        Do("click MakeSure No");
        Assert.False(Open(Scene.MakeSure));
        Assert.False(SetCtrl.ThreeCard);
        Do("click ThreeCard Click");
        Do("click MakeSure Yes");
        EngineLoop.Run(2);
        // The flag is stored as the draw count, 3, not as a bool, and only Game stays open, with a
        // deck from the three-card table.
        Assert.Equal(3, PlayerPrefs.GetInt("ThreeCard"));
        Assert.Equal(new[] { Scene.Game }, SceneManager.SceneList);
        Assert.Contains(DataManager.CardsGroup3Array, g => g.deck == Deck());

        Do("click Game OpenSet");
        Do("click VegasMode Click");
        Do("click MakeSure Yes");
        EngineLoop.Run(2);
        Assert.True(SetCtrl.VegasMode);
        // Vegas mode is expected to start the score at $-52 on a fresh deal with 24 cards in
        // stock; one wand then adds 5, giving $-47.
        Assert.Equal("$-52", G.TextScore.text);
        Assert.Equal(24, G.RefreshStack.CardsList.Count);
        Do("click Game UseProp");
        Assert.Equal("$-47", G.TextScore.text);

        Do("click Game OpenSet");
        foreach (var row in new[] { "TimeMode", "LeftHand", "Music", "ShowTip" })
            Do("click " + row + " Click");
        // Each is toggled once from its stored value, so TimeMode and LeftHand end at 1 and Music
        // and ShowTip at 0; -1 would mean a key that was never written.
        Assert.Equal(new[] { 1, 1, 0, 0 }, new[] { "TimeMode", "LeftHand", "Music", "ShowTip" }.Select(k => PlayerPrefs.GetInt(k, -1)));
        Assert.True(G.TextTime.gameObject.activeSelf);
        Assert.False(AudioManager.Switch);
        // Left-hand mode moves ChangeStack[0] under Anchor[1].
        Assert.Same(G.Anchor[1], G.ChangeStack[0].parent);
        Assert.True(Ctrl<SetCtrl>(Scene.Set).GetComponentsInChildren<SetData>().Single(d => d.DataType == SetCtrl.SetData.TimeMode).Tick.activeSelf);
    }

    [Fact]
    public void StatisticsShowEachDrawModeAndTheOverview()
    {
        Later(() =>
        {
            // Bucket 0 is the overview, 1 is draw one and 3 is draw three; the launch itself
            // counts a draw-one game, so the totals shown rise from 5 and 3 to 6 and 4.
            foreach (var (k, v) in new[] { ("WinGames0", 3), ("TotalGames0", 5), ("MinTime0", 125), ("MinStep0", 88), ("MaxScore0", 900),
                ("WinGames1", 2), ("TotalGames1", 3), ("MinTime1", 125), ("MinStep1", 88), ("MaxScore1", 700), ("WinGames3", 1), ("TotalGames3", 2), ("MaxScore3", 900) })
                PlayerPrefs.SetInt(k, v);
        });
        Do("click Game OpenSet");
        Do("click Set OpenStatistics");
        var stats = Ctrl<StatisticsCtrl>(Scene.Statistics);
        Func<string[]> shown = () => stats.ShowText.Select(t => t.text).ToArray();
        // Wins, win rate, games, best time, fewest steps, best score: 3 of 6 and 2 of 4 both give
        // 50%, 125 seconds shows as 02:05, and the draw-three bucket has no time or steps, so it
        // shows --.
        Assert.Equal(new[] { "3", "50%", "6", "02:05", "88", "900" }, shown());
        Do("click Statistics OneCard");
        Assert.Equal(new[] { "2", "50%", "4", "02:05", "88", "700" }, shown());
        Do("click Statistics ThreeCard");
        Assert.Equal(new[] { "1", "50%", "2", "--", "--", "900" }, shown());
        Do("click Statistics Total");
        Assert.Equal("6", shown()[2]);
    }

    [Fact]
    public void RecordsShowTheTopScoresWithDatesPerDrawMode()
    {
        Later(() =>
        {
            // Keys join Record, the draw count and a slot from 0 to 6, with RecordTime built the
            // same way for the date; Record10 is the best draw-one score.
            PlayerPrefs.SetInt("Record10", 500);
            PlayerPrefs.SetString("RecordTime10", "2026-01-02 10:00");
            PlayerPrefs.SetInt("Record11", 300);
            PlayerPrefs.SetString("RecordTime11", "2026-01-01 09:00");
            PlayerPrefs.SetInt("Record30", 800);
            PlayerPrefs.SetString("RecordTime30", "2026-02-03 11:00");
        });
        Do("click Game OpenSet");
        Do("click Set OpenRecord");
        var record = Ctrl<RecordCtrl>(Scene.Record);
        Func<string> shown = () => string.Join(",", record.RecordText.Select(t => t.text)) + "|" + string.Join(",", record.DateText.Select(t => t.text));
        // Seven slots per draw mode; an empty one shows --- with --:-- for its date.
        Assert.Equal("500,300,---,---,---,---,---|2026-01-02 10:00,2026-01-01 09:00,--:--,--:--,--:--,--:--,--:--", shown());
        Do("click Record ThreeCard");
        Assert.Equal("800,---,---,---,---,---,---|2026-02-03 11:00,--:--,--:--,--:--,--:--,--:--,--:--", shown());
        Do("click Record OneCard");
        Assert.StartsWith("500,300,---", shown());
    }

    [Fact]
    public void HelpPagesFollowTheScreenTheyAreOpenedFrom()
    {
        // A stored name lets the championship open without asking for one, so its help button can
        // be reached below.
        Later(() => PlayerPrefs.SetString("Name", "Ann"));
        var help = Ctrl<ExplainCtrl>(Scene.Explain);
        Do("click Game OpenSet");
        Do("click Set OpenExplain");
        Assert.Equal("1/12", help.PageText.text);
        Do("click Explain ArrowL");
        // ArrowL on page 1 stays on page 1.
        Assert.Equal("1/12", help.PageText.text);
        string first = help.ExplainText.text;
        Do("click Explain ArrowR");
        Assert.Equal("2/12", help.PageText.text);
        Assert.NotEqual(first, help.ExplainText.text);
        for (int i = 0; i < 11; i++)
            Do("click Explain ArrowR");
        Assert.Equal("12/12", help.PageText.text);
        // On the last page the right arrow (Arrow[1]) is hidden.
        Assert.False(help.Arrow[1].activeSelf);
        Do("click Explain Close");
        Do("click Set Close");

        // The same Explain scene (help, fetched once above) holds 12 pages from settings, 4 from
        // the daily challenge and 3 from the championship.
        Do("click Game DailyChallenge");
        // DailyTip may or may not show on entering, so it is closed only when open.
        if (Open(Scene.DailyTip)) Do("click DailyTip Close");
        Do("click DailyChallenge OpenExplain");
        Assert.Equal("1/4", help.PageText.text);
        Do("click Explain Close");
        Do("click DailyChallenge Close");

        Do("click Game OpenMenu");
        Do("click Menu EnterChampionship");
        Do("click Championship OpenExplain");
        Assert.Equal("1/3", help.PageText.text);
        Do("click Explain ArrowR");
        Do("click Explain ArrowR");
        Assert.Equal("3/3", help.PageText.text);
    }

    [Fact]
    public void DailyChallengeDealsTodaysDealAndAWinSetsTheMedalOnTheCalendar()
    {
        var today = DateTime.Now;
        // The latest month of 31 days whose 31st cell lies outside the next, shorter month.
        var m = new DateTime(today.Year, today.Month, 1).AddMonths(-1);
        // A month qualifies when it has 31 days, the next month has fewer (day 31 of the next
        // month exists only if 30 days after its first is still day 31), and it starts on Thursday
        // or later. The next month's first then falls on DayOfWeek - 4, so the 31st's cell,
        // DayOfWeek + 37, reads there as day 35, past any month; a month starting earlier would
        // land on day 28.
        while (DateTime.DaysInMonth(m.Year, m.Month) < 31 || m.AddMonths(1).AddDays(30).Day == 31 || (int)m.DayOfWeek < 4)
            m = m.AddMonths(-1);
        // Sixty wands are enough to finish a deal, TimeMode is on, and the first month entered is
        // set to m, so the calendar can be browsed back to it.
        Later(() => { PlayerPrefs.SetInt("PropNum", 60); PlayerPrefs.SetInt("TimeMode", 1); PlayerPrefs.SetInt("EnterGameYear", m.Year); PlayerPrefs.SetInt("EnterGameMonth", m.Month); });
        Do("click Game DailyChallenge");
        Assert.Equal(Scene.DailyTip, SceneManager.CurrentScene);
        Do("click DailyTip Close");
        // The calendar opens on the current month, shown as year.month without a leading zero.
        Assert.Equal(today.Year + "." + today.Month, DailyChallengeCtrl.instance.ShowDate.text);
        Do("click DailyChallenge StartChallenge");
        Do("click SelectChallenge Challenge 1");
        EngineLoop.Run(2);
        Assert.Equal(new[] { Scene.Game }, SceneManager.SceneList);
        Assert.True(DailyChallengeCtrl.Bo_Daily);
        // Challenge 1 of today deals row DayOfYear of the draw-one table.
        Assert.Equal(DataManager.CardsGroup1Array[today.DayOfYear].deck, Deck());

        UseWands(52);
        int score = GameCtrl.Score;
        WaitFor(Scene.Success, 15);
        AssertFullFoundations();
        // The win adds 700000 divided by the whole seconds of play; for example, 350 seconds adds
        // 2000.
        Assert.Equal(score + 700000 / (int)GameCtrl.GameTime, GameCtrl.Score);
        string day = today.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
        Assert.Equal(1, PlayerPrefs.GetInt("Medal" + day, 0));
        // Medal plus the date holds how many of the day's challenges are won; Medal1 plus the date
        // marks challenge 1.
        Assert.True(PlayerPrefs.HasKey("Medal1" + day));

        Do("click Success Close");
        Assert.True(Open(Scene.DailyChallenge));
        var cell = DailyChallengeCtrl.CalendarBtnArray[today.Day - 1];
        Assert.True(cell.Icon.enabled);
        Assert.Same(DailyChallengeCtrl.instance.SpMedalIcon[0], cell.Icon.sprite);
        // Cells are indexed by day - 1; a day with one medal shows SpMedalIcon[0] and no day
        // number.
        Assert.Equal("", cell.ShowText.text);

        // The 31st chosen, then the next month: no 31 shows there, its cell is ignored, day 1 deals.
        if (Open(Scene.DailyTip)) Do("click DailyTip Close");
        while (DailyChallengeCtrl.CalendarYear != m.Year || DailyChallengeCtrl.CalendarMonth != m.Month)
            Do("click DailyChallenge Left");
        // Day d sits in cell DayOfWeek + 6 + d, so the 31st is DayOfWeek + 37; for example, a
        // month starting on Friday (5) puts it in Date42, which in the next month lies past the
        // last day, so choosing it there leaves day 1.
        int cell31 = (int)m.DayOfWeek + 7 + 30;
        Do("click Date" + cell31 + " Click");
        Do("click DailyChallenge Right");
        Assert.DoesNotContain(Ctrl<DailyChallengeCtrl>(Scene.DailyChallenge).GetComponentsInChildren<CalendarDate>(), c => c.GetComponent<CanvasGroup>().alpha > 0 && c.ShowText.text == "31");
        Do("click Date" + cell31 + " Click");
        Assert.Equal(1, DailyChallengeCtrl.ChooseDay);
        Do("click DailyChallenge StartChallenge");
        Do("click SelectChallenge Challenge 1");
        EngineLoop.Run(2);
        // Day 1 of the next month deals the row for that date's DayOfYear.
        Assert.Equal(DataManager.CardsGroup1Array[m.AddMonths(1).DayOfYear].deck, Deck());

        // The tip that comes after 3 minutes offers the first challenge not won today.
        foreach (int next in new[] { 2, 3 })
        {
            Relaunch();
            // Each launch shows DailyTip after 180 seconds; its Challenge button picks the first
            // of today's challenges not yet won, and opening Success marks the one just dealt as
            // won, so the rounds give 2 then 3.
            Do("wait 180");
            Do("click DailyTip Challenge");
            Assert.Equal(next, DailyChallengeCtrl.ChallengeID);
            EngineLoop.Run(2);
            SceneManager.instance.OpenScene(Scene.Success);
            EngineLoop.Run(1);
        }
    }

    [Fact]
    public void ChampionshipFromNameAndHeadThroughABattleWonToAQuitBattle()
    {
        Later(() => PlayerPrefs.SetInt("PropNum", 60));
        Do("click Game OpenMenu");
        Do("click Menu EnterChampionship");
        var champ = Ctrl<ChampionshipCtrl>(Scene.Championship);
        Assert.True(champ.BoardSet.activeSelf);
        // A blank name is refused: the name board stays, and Name stays empty.
        Do("type InputF ");
        Do("click Championship FinishEditor");
        Assert.True(champ.BoardSet.activeSelf);
        Assert.Equal("", ChampionshipCtrl.Name);
        // Roll fills the field with some non-empty name.
        Do("click Championship Roll");
        Assert.NotEqual("", champ.InputF.text);
        Do("type InputF Ann");
        Do("click Championship FinishEditor");
        Assert.Equal("Ann", ChampionshipCtrl.Name);
        Assert.True(champ.BoardChallenge.activeSelf);
        Do("click Championship EditorHead");
        Do("click Head5 Click");
        Do("click SelectHead Complete");
        // A head picked on SelectHead is kept after Complete, and the championship comes back on
        // top.
        Assert.Equal(5, ChampionshipCtrl.HeadID);
        Assert.Equal(Scene.Championship, SceneManager.CurrentScene);

        Do("click Championship EnterBattle 1");
        Assert.Equal(Scene.Battle, SceneManager.CurrentScene);
        // The Battle scene stays up for at least five seconds and by ten has given way to Game
        // alone, in battle mode.
        EngineLoop.Run(5);
        Assert.Equal(Scene.Battle, SceneManager.CurrentScene);
        EngineLoop.Run(5);
        Assert.Equal(new[] { Scene.Game }, SceneManager.SceneList);
        Assert.True(ChampionshipCtrl.Bo_Battle);
        Assert.True(G.ShowObj[0].activeSelf);
        Assert.Equal(52, AllCards().Distinct().Count());
        Assert.Equal(24, G.RefreshStack.CardsList.Count);

        UseWands(51);
        // The battle score counts the cards home, one point each.
        Assert.Equal(51, ChampionshipCtrl.Score);
        Assert.True(ChampionshipCtrl.Op1Score > 0, "the opponent scores over time");
        var data = BattleData.instance;
        // RankSp[0] on the player's RankImg[0] means the player ranks first.
        Assert.Same(data.RankSp[0], data.RankImg[0].sprite);
        ShowFinish();
        Do("click Game Finish");
        Do("click FinishTip Yes");
        Assert.True(BattleData.Bo_Finish);
        Assert.True(G.FinishTimeObj.activeSelf);
        // The won battle gives WinCount 1, 10 battle points and no cooldown for challenge 1.
        WaitFor(Scene.BattleFinish, 80);
        Assert.Equal(1, ChampionshipCtrl.WinCount);
        Assert.Equal(10, ChampionshipCtrl.BattleScore);
        Assert.Equal(0, ChampionshipCtrl.Challenge1CD);
        Do("click BattleFinish Sure");
        Assert.Equal(Scene.Championship, SceneManager.CurrentScene);

        Do("click Championship EnterBattle 2");
        EngineLoop.Run(10);
        // Battle 2 shows a fourth player row (PlayerArray[3]).
        Assert.True(data.PlayerArray[3].gameObject.activeSelf);
        Do("click Game Home");
        Assert.Equal(Scene.ChooseTip, SceneManager.CurrentScene);
        Do("click ChooseTip Yes");
        Assert.Equal(Scene.Championship, SceneManager.CurrentScene);
        Assert.False(GameCtrl.bo_start);
        Assert.Equal(0, ChampionshipCtrl.WinCount);
        // Leaving by Home and ChooseTip Yes abandons the battle: the win count drops to 0, and
        // challenge 2 gets a cooldown of about 1800 seconds, a little less once a few seconds have
        // passed.
        Assert.InRange(ChampionshipCtrl.Challenge2CD, 1790, 1800);
        Do("click Championship Close");
        EngineLoop.Run(2);
        Assert.False(ChampionshipCtrl.Bo_Battle);
        // Closing the championship ends battle mode and hides ShowObj[0].
        Assert.False(G.ShowObj[0].activeSelf);

        Do("click Game OpenMenu");
        Do("click Menu EnterChampionship");
        Do("click Championship EnterBattle 1");
        EngineLoop.Run(10);
        Do("quit");
        Relaunch();
        // Quitting the app mid-battle counts as leaving it: the next launch finds challenge 1 on
        // cooldown.
        Assert.InRange(ChampionshipCtrl.Challenge1CD, 1790, 1800);
    }

    [Fact]
    public void BattleCooldownIsClearedByAHundredGoldOrThreeWatchedAds()
    {
        Environment.SetEnvironmentVariable("TJ_TAGS", "channel");
        Later(() =>
        {
            PlayerPrefs.SetString("Name", "Ann");
            PlayerPrefs.SetInt("Gold", 150);
            // Cooldowns of 30 minutes on challenges 1 and 3 at launch.
            PlayerPrefs.SetInt("Challenge1CD", Now + 1800);
            PlayerPrefs.SetInt("Challenge3CD", Now + 1800);
        });
        Do("click Game OpenMenu");
        Do("click Menu EnterChampionship");
        Do("click Championship EnterBattle 1");
        Assert.Equal(Scene.BattleCDTip, SceneManager.CurrentScene);
        Do("click BattleCDTip Gold");
        Assert.Equal(50, ChampionshipCtrl.Gold);
        // Paying takes 100 gold, 150 down to 50, clears the cooldown at once and returns to the
        // championship.
        Assert.Equal(0, ChampionshipCtrl.Challenge1CD);
        Assert.Equal(Scene.Championship, SceneManager.CurrentScene);

        Do("click Championship EnterBattle 3");
        Assert.Equal(Scene.BattleCDTip, SceneManager.CurrentScene);
        Do("click BattleCDTip Adv");
        Do("click BattleCDTip Adv");
        Assert.True(ChampionshipCtrl.Challenge3CD > 0);
        Do("click BattleCDTip Adv");
        Assert.Equal(3, TJSDK.StandIn.Log.Count(l => l.StartsWith("ad reward")));
        // Three rewarded ads clear a cooldown; after two it still runs. The ad counter in
        // Count_GAME_cham is back at 0 once the cooldown is cleared.
        Assert.Equal(0, ChampionshipCtrl.Challenge3CD);
        Assert.Equal(0, PlayerPrefs.GetInt("Count_GAME_cham"));
        Assert.Equal(Scene.Championship, SceneManager.CurrentScene);
    }

    [Fact]
    public void StatisticsKeepBestValuesPerDrawModeAndRecordsKeepTheTopSeven()
    {
        Later();
        // A fresh launch already counts one draw-one game.
        Assert.Equal(1, PlayerPrefs.GetInt("TotalGames1"));
        StatisticsCtrl.ReFresh(true, 100, 80, 500);
        StatisticsCtrl.ReFresh(true, 150, 70, 400);
        // ReFresh takes win, time, steps and score. The expected buckets keep the least time and
        // steps and the highest score of the wins, show TotalGames at 2 in buckets 0 and 1 after
        // two wins and a loss, and are left untouched by the battle call.
        StatisticsCtrl.ReFresh(false, 0, 0, 0);
        PlayerPrefs.SetInt("ThreeCard", 3);
        StatisticsCtrl.ReFresh(true, 200, 90, 600);
        ChampionshipCtrl.Bo_Battle = true;
        StatisticsCtrl.ReFresh(true, 1, 1, 9999);
        ChampionshipCtrl.Bo_Battle = false;
        Func<int, string> bucket = id => string.Join(",", new[] { "WinGames", "TotalGames", "MinTime", "MinStep", "MaxScore" }.Select(k => PlayerPrefs.GetInt(k + id, -1)));
        Assert.Equal("3,2,100,70,600", bucket(0));
        Assert.Equal("2,2,100,70,500", bucket(1));
        // No draw-three game was ever counted, so its TotalGames is absent (-1).
        Assert.Equal("1,-1,200,90,600", bucket(3));
        Assert.Equal(3, StatisticsCtrl.TotalWinCount);
        StatisticsCtrl.ShowID = 1;
        Assert.Equal(100, StatisticsCtrl.WinPercent);
        PlayerPrefs.SetInt("TotalGames1", 3);
        // The win rate is a whole percent, rounded down: 2 of 3 gives 66; with no TotalGames in
        // the bucket it gives 0.
        Assert.Equal(66, StatisticsCtrl.WinPercent);
        StatisticsCtrl.ShowID = 3;
        Assert.Equal(0, StatisticsCtrl.WinPercent);
        StatisticsCtrl.ReFresh(true, 300, 99, 1);
        StatisticsCtrl.ReFresh(true, 300, 99, 1);
        // Two more wins bring the win count from 3 to 5, and the fifth unlocks card back 2.
        Assert.True(PlayerPrefs.HasKey("OwnBack2"), "every fifth win unlocks a card back");

        Do("click Game OpenSet");
        Do("click Set OpenStatistics");
        Do("click Statistics ThreeCard");
        Do("click Statistics ReSet");
        // ReSet on the draw-three page empties both buckets checked here; draw three then shows
        // one game, since ThreeCard is still 3.
        Assert.Equal("-1,1,-1,-1,-1", bucket(3));
        Assert.Equal(new[] { "0", "0%", "1", "--", "--", "0" }, Ctrl<StatisticsCtrl>(Scene.Statistics).ShowText.Select(t => t.text));
        Assert.Equal("-1,-1,-1,-1,-1", bucket(1));

        PlayerPrefs.SetInt("ThreeCard", 1);
        RecordCtrl.CheckRecord(0);
        // A score of 0 is not recorded.
        Assert.False(PlayerPrefs.HasKey("Record10"));
        foreach (int s in new[] { 300, 500, 300, 100, 700, 200, 400, 600, 50 })
            RecordCtrl.CheckRecord(s);
        // Nine scores fill the seven slots in descending order: both 300s are kept, and 100 and 50
        // drop out.
        Assert.Equal(new[] { 700, 600, 500, 400, 300, 300, 200 }, Enumerable.Range(0, 7).Select(i => PlayerPrefs.GetInt("Record1" + i)));
        Assert.All(Enumerable.Range(0, 7), i => Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d$", PlayerPrefs.GetString("RecordTime1" + i)));
        PlayerPrefs.SetString("RecordTime14", "old");
        RecordCtrl.CheckRecord(450);
        Assert.Equal(new[] { 700, 600, 500, 450, 400, 300, 300 }, Enumerable.Range(0, 7).Select(i => PlayerPrefs.GetInt("Record1" + i)));
        // 450 enters slot 3 and every lower entry moves down one slot with its date, so the time
        // marked old moves from slot 4 to slot 5.
        Assert.Equal("old", PlayerPrefs.GetString("RecordTime15"));
        PlayerPrefs.SetInt("ThreeCard", 3);
        RecordCtrl.CheckRecord(900);
        Assert.Equal(900, PlayerPrefs.GetInt("Record30"));
        // Draw-three records are kept apart from draw-one records.
        Assert.Equal(700, PlayerPrefs.GetInt("Record10"));
    }

    [Fact]
    public void DailyDealIdsMedalsAndCalendarBrowsingLimits()
    {
        var now = DateTime.Now;
        var first = new DateTime(now.Year, now.Month, 1).AddMonths(-2);
        Later(() => { PlayerPrefs.SetInt("EnterGameYear", first.Year); PlayerPrefs.SetInt("EnterGameMonth", first.Month); });
        Do("click Game DailyChallenge");
        if (Open(Scene.DailyTip)) Do("click DailyTip Close");
        Do("click DailyChallenge Right");
        // Browsing right from the current month is refused with a Tip, and the month stays.
        Assert.Equal(Scene.Tip, SceneManager.CurrentScene);
        Assert.Equal(now.Month, DailyChallengeCtrl.CalendarMonth);
        Do("click Tip Sure");
        Do("click DailyChallenge Left");
        Do("click DailyChallenge Left");
        Assert.Equal((first.Year, first.Month), (DailyChallengeCtrl.CalendarYear, DailyChallengeCtrl.CalendarMonth));
        Do("click DailyChallenge Left");
        // Browsing left past the month the game was first entered (EnterGameYear and
        // EnterGameMonth) is refused as well.
        Assert.Equal(Scene.Tip, SceneManager.CurrentScene);
        Assert.Equal(first.Month, DailyChallengeCtrl.CalendarMonth);
        Do("click Tip Sure");
        Do("click DailyChallenge Right");
        Assert.Equal(first.AddMonths(1).Month, DailyChallengeCtrl.CalendarMonth);
        Do("click DailyChallenge Left");

        int begin = (int)first.DayOfWeek + 7;
        // begin + d - 1 is the cell of day d, so this picks the 2nd.
        Do("click Date" + (begin + 1) + " Click");
        Assert.Equal(2, DailyChallengeCtrl.ChooseDay);
        string key = first.ToString("yyyyMM", System.Globalization.CultureInfo.InvariantCulture) + "02";
        // Day of year of the 2nd, the base of each challenge's deal id.
        int doy = first.DayOfYear + 1;
        var medals = new List<int>();
        foreach (int id in new[] { 3, 2, 1 })
        {
            if (!Open(Scene.DailyChallenge)) Do("click Game DailyChallenge");
            if (Open(Scene.DailyTip)) Do("click DailyTip Close");
            Do("click DailyChallenge StartChallenge");
            Do("click SelectChallenge Challenge " + id);
            EngineLoop.Run(2);
            // Challenge 2 deals row 800 minus that number and the others the number itself; for
            // example, a 2nd with day of year 33 gives 767 for challenge 2. Only challenge 3 draws
            // three, and only challenge 2 turns ShowTip off.
            Assert.Equal(id == 2 ? 800 - doy : doy, DailyChallengeCtrl.DealID);
            Assert.Equal(id == 3 ? 3 : 1, GameCtrl.Draw);
            Assert.Equal((id == 3 ? DataManager.CardsGroup3Array : DataManager.CardsGroup1Array)[DailyChallengeCtrl.DealID].deck, Deck());
            Assert.Equal(id != 2, SetCtrl.ShowTip);
            SceneManager.instance.OpenScene(Scene.Success);
            EngineLoop.Run(1);
            Assert.True(PlayerPrefs.HasKey("Medal" + id + key));
            // Opening Success marks the challenge won and raises the day's medal count: 1, then 2,
            // then 3.
            medals.Add(PlayerPrefs.GetInt("Medal" + key));
            Do("click Success Close");
            var cell = DailyChallengeCtrl.CalendarBtnArray[1];
            Assert.Same(DailyChallengeCtrl.instance.SpMedalIcon[medals.Count - 1], cell.Icon.sprite);
            // The cell shows the sprite for the current count, and the third medal adds
            // MedalEFMaterial.
            Assert.Equal(medals.Count == 3 ? DailyChallengeCtrl.instance.MedalEFMaterial : null, cell.Icon.material);
            if (id == 3)
            {
                if (Open(Scene.DailyTip)) Do("click DailyTip Close");
                Do("click DailyChallenge StartChallenge");
                Do("click SelectChallenge Challenge 3");
                // A challenge already won cannot be played again: SelectChallenge stays open.
                Assert.Equal(Scene.SelectChallenge, SceneManager.CurrentScene);
                Do("click SelectChallenge Close");
            }
        }
        Assert.Equal(new[] { 1, 2, 3 }, medals);
        // With all three medals won on one day, MedalTotalCount is expected to be 1.
        Assert.Equal(1, DailyChallengeCtrl.MedalTotalCount);
        if (Open(Scene.DailyTip)) Do("click DailyTip Close");
        Do("click DailyChallenge StartChallenge");
        // With all three won, StartChallenge no longer opens SelectChallenge.
        Assert.False(Open(Scene.SelectChallenge));

        if (now.Day < DateTime.DaysInMonth(now.Year, now.Month))
        {
            Do("click DailyChallenge Right");
            Do("click DailyChallenge Right");
            int b = (int)new DateTime(now.Year, now.Month, 1).DayOfWeek + 7;
            // Only when tomorrow is in this month: the test expects ChooseDay 1 after a click on
            // tomorrow's cell (b + now.Day), and today's day after a click on today's cell.
            Do("click Date" + (b + now.Day) + " Click");
            Assert.Equal(1, DailyChallengeCtrl.ChooseDay);
            Do("click Date" + (b + now.Day - 1) + " Click");
            Assert.Equal(now.Day, DailyChallengeCtrl.ChooseDay);
        }

        // A medal won on 2 November shows there and not on 12 January of the same year.
        int y = now.Year - 1;
        // The first month entered is January of last year, so the calendar can be browsed back
        // through it.
        PlayerPrefs.SetInt("EnterGameYear", y);
        PlayerPrefs.SetInt("EnterGameMonth", 1);
        Relaunch();
        Action<int> show = month =>
        {
            if (!Open(Scene.DailyChallenge)) Do("click Game DailyChallenge");
            while (DailyChallengeCtrl.CalendarYear != y || DailyChallengeCtrl.CalendarMonth != month)
            {
                if (Open(Scene.DailyTip)) Do("click DailyTip Close");
                Do("click DailyChallenge Left");
            }
        };
        show(11);
        // DayOfWeek + 8 is the cell of the 2nd.
        Do("click Date" + ((int)new DateTime(y, 11, 1).DayOfWeek + 8) + " Click");
        Do("click DailyChallenge StartChallenge");
        Do("click SelectChallenge Challenge 1");
        EngineLoop.Run(2);
        SceneManager.instance.OpenScene(Scene.Success);
        EngineLoop.Run(1);
        Do("click Success Close");
        Assert.True(DailyChallengeCtrl.CalendarBtnArray[1].Icon.enabled);
        show(1);
        Assert.False(DailyChallengeCtrl.CalendarBtnArray[11].Icon.enabled);
        // Medal keys use a two-digit month and day; unpadded, y + 11 + 2 and y + 1 + 12 would both
        // give y112, and the medal would show on the 12th too.
        Assert.Equal("12", DailyChallengeCtrl.CalendarBtnArray[11].ShowText.text);
    }

    [Fact]
    public void BattleRankingAndFinishOrderDecideTheResult()
    {
        Later(() => PlayerPrefs.SetString("Name", "Ann"));
        Action freeze = () =>
        {
            foreach (var b in new[] { BattleData.Battle1, BattleData.Battle2, BattleData.Battle3 })
                b.CD = b.FinishTime = 1e6f;
            ChampionshipCtrl.Op1Score = ChampionshipCtrl.Op2Score = ChampionshipCtrl.Op3Score = 0;
        };
        Do("click Game OpenMenu");
        Do("click Menu EnterChampionship");
        Do("click Championship EnterBattle 2");
        EngineLoop.Run(10);
        freeze();
        var data = BattleData.instance;
        // One digit per row, player first: the index of the rank sprite shown, where 0 means first
        // place.
        Func<string> ranks = () => string.Join("", Enumerable.Range(0, 4).Select(i => Array.IndexOf(data.RankSp, data.RankImg[i].sprite)));
        ChampionshipCtrl.Op2Score = 3;
        Assert.Equal("1203", ranks());
        ChampionshipCtrl.Op1Score = 3;
        // With opponents 1 and 2 tied on 3, the player on 0 is third; equalling them on 3 keeps
        // the player third, while 4 puts the player first.
        Assert.Equal("2103", ranks());
        ChampionshipCtrl.Score = 3;
        Assert.Equal("2103", ranks());
        ChampionshipCtrl.Score = 4;
        Assert.Equal("0213", ranks());
        EngineLoop.Run(1);
        // One second later the player's row sits at x 270, to within one decimal.
        Assert.Equal(270, data.PlayerArray[0].localPosition.x, 1);

        BattleData.Finish(2);
        // An opponent finishing starts the player's 75-second countdown; 2.5 seconds later it
        // reads 73.
        Assert.Equal(75, GameCtrl.FinishTime);
        Assert.True(G.FinishTimeObj.activeSelf);
        EngineLoop.Run(2.5f);
        Assert.Equal(73, GameCtrl.FinishTime);
        ShowFinish();
        Do("click Game Finish");
        Assert.False(Open(Scene.FinishTip));
        Assert.True(BattleData.Bo_Finish);
        // Here Finish ends at once without FinishTip, and ForbidenClick covers the board.
        Assert.True(G.ForbidenClick.activeSelf);
        BattleData.Finish(1);
        Assert.False(Open(Scene.BattleFinish));
        BattleData.Finish(3);
        EngineLoop.Run(1);
        // Results wait until the last opponent finishes; then the player, ahead on points, wins
        // and gains 30 battle points, and the board is freed.
        Assert.True(Open(Scene.BattleFinish));
        Assert.Equal(1, ChampionshipCtrl.WinCount);
        Assert.Equal(30, ChampionshipCtrl.BattleScore);
        Assert.False(G.ForbidenClick.activeSelf);
        Do("click BattleFinish Sure");

        Do("click Championship EnterBattle 3");
        EngineLoop.Run(10);
        freeze();
        Assert.Equal(3, GameCtrl.Draw);
        // Battle 3 draws three and has no third row (PlayerArray[2]).
        Assert.False(data.PlayerArray[2].gameObject.activeSelf);
        ChampionshipCtrl.Op1Score = 2;
        BattleData.Finish(1);
        Assert.False(Open(Scene.BattleFinish));
        ShowFinish();
        Do("click Game Finish");
        Assert.True(Open(Scene.BattleFinish));
        Assert.Equal(0, ChampionshipCtrl.WinCount);
        Assert.Equal(30, ChampionshipCtrl.BattleScore);
        // With opponent 1 on 2 points and the player on 0, finishing gives a loss: no win, the
        // battle score unchanged and a cooldown of about 1800 seconds.
        Assert.InRange(ChampionshipCtrl.Challenge3CD, 1790, 1800);
    }

    [Fact]
    public void CooldownsCountDownAndBlockTheBattleUntilPaidFor()
    {
        Later(() =>
        {
            PlayerPrefs.SetString("Name", "Ann");
            PlayerPrefs.SetInt("Gold", 99);
            PlayerPrefs.SetInt("Challenge2CD", Now + 100);
            PlayerPrefs.SetInt("Challenge4CD", Now - 50);
        });
        Assert.InRange(ChampionshipCtrl.Challenge2CD, 98, 100);
        // Read back as seconds left: a deadline 100 seconds ahead gives 98 to 100, a past deadline
        // gives 0, and setting 300 stores Now + 300.
        Assert.Equal(0, ChampionshipCtrl.Challenge4CD);
        ChampionshipCtrl.Challenge1CD = 300;
        Assert.InRange(PlayerPrefs.GetInt("Challenge1CD") - Now, 299, 300);

        var tip = Ctrl<BattleCDTip>(Scene.BattleCDTip);
        Do("click Game OpenMenu");
        Do("click Menu EnterChampionship");
        Do("click Championship EnterBattle 2");
        Assert.Equal(Scene.BattleCDTip, SceneManager.CurrentScene);
        // About 100 seconds left shows as 01:3x or 01:4x.
        Assert.Matches(@"^01:[34]\d$", tip.ShowData.GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(tip.watchAdGo.activeSelf, "no ad button without ads");
        Do("click BattleCDTip Gold");
        Assert.Equal(Scene.GoldTip, SceneManager.CurrentScene);
        // 99 gold is short of the 100 needed: GoldTip opens, and both gold and cooldown are
        // unchanged.
        Assert.Equal(99, ChampionshipCtrl.Gold);
        Assert.True(ChampionshipCtrl.Challenge2CD > 0);

        Environment.SetEnvironmentVariable("TJ_TAGS", "channel");
        Relaunch();
        // Relaunch builds new scene objects, so the tip is fetched again.
        tip = Ctrl<BattleCDTip>(Scene.BattleCDTip);
        Do("click Game OpenMenu");
        Do("click Menu EnterChampionship");
        Do("click Championship EnterBattle 2");
        Assert.True(tip.watchAdGo.activeSelf);
        Do("click BattleCDTip Adv");
        Do("click BattleCDTip Adv");
        Do("click BattleCDTip Close");
        Assert.True(ChampionshipCtrl.Challenge2CD > 0);
        // Two ads and Close leave the cooldown running but keep the count at 2, so the reopened
        // tip asks for one more (x1); the third ad clears the cooldown and closes the tip.
        Assert.Equal(2, PlayerPrefs.GetInt("Count_GAME_cham"));
        Do("click Championship EnterBattle 2");
        Assert.Equal("x1", tip.ShowChanceText.text);
        Do("click BattleCDTip Adv");
        Assert.Equal(0, ChampionshipCtrl.Challenge2CD);
        Assert.False(Open(Scene.BattleCDTip));

        Do("click Championship EnterBattle 4");
        // A deadline already past lets battle 4 start at once.
        Assert.Equal(Scene.Battle, SceneManager.CurrentScene);
    }
}
