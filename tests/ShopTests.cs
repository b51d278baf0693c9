/*
 * Drives the game through scripted clicks, waits and relaunches from the GameTest base, then
 * checks the shop, billing, themes, gift codes, language, quit, comment prompt, online-time
 * rewards, rating and ad rewards by reading static game state and PlayerPrefs. Most tests start
 * with Later, which seeds PlayerPrefs so the launch skips consent and tutorial, and then search
 * the text each Do command returns for the UI strings the scripts set. Billing goes through
 * TJSDK.StandIn, which grants nothing unless PayNextPurchase was called before the click, and its
 * Log records each purchase, consume and ad-reward answer. Relaunch checks that purchases and
 * unlocks survive through PlayerPrefs.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    // A later launch (consent and tutorial done) with this much gold, ads on or off.
    void Later(int gold = 0, bool ads = false)
    {
        // The prefs must be written before Launch because the game reads them at start; when ads
        // is true, TJ_TAGS is also set to "channel" before launching.
        PlayerPrefs.SetInt("FirstStart", 1);
        PlayerPrefs.SetInt("FirstGame", 0);
        PlayerPrefs.SetInt("Gold", gold);
        if (ads) Environment.SetEnvironmentVariable("TJ_TAGS", "channel");
        Launch();
    }

    /// <summary>
    /// Shortcuts to the static state, so one Assert.Equal can compare a whole tuple such as (Gold,
    /// Wands).
    /// </summary>
    static int Gold => ChampionshipCtrl.Gold;
    static int Wands => ChampionshipCtrl.PropNum;
    static int Shuffles => GameManager.ChangeCardsNum;
    static SceneManager.SceneName Top => SceneManager.CurrentScene;
    static GiftPackageCtrl Gift => GameCtrl.instance.giftPanel.GetComponent<GiftPackageCtrl>();

    static void AssertCardSprites(int front, int back)
    {
        // A face-down card must show the back sprite; a face-up card shows the front set's sprite
        // at index Suit*13-13+Point, so suit 2 with point 5 gives 26-13+5 = 18.
        foreach (var c in GameCtrl.instance.BaseStack.SelectMany(s => s.CardsList))
            Assert.Equal(c.Side == Cards.SideType.reverse ? "CardsImg/back/" + back : "CardsImg/" + front + "/" + ((int)c.Suit * 13 - 13 + c.Point), c.CardImg.sprite.name);
    }

    [Fact]
    public void ShopSellsWandsAndShufflesForGoldAndSendsAShortPlayerToGoldTip()
    {
        // 300 gold covers Buy3 at 250 and BuyChangeCards1 at 50, leaving 0, so the later Buy2 at
        // 50 cannot be paid.
        Later(300);
        Do("click Game OpenShop");
        Assert.Equal(SceneManager.SceneName.Shop, Top);
        Do("click Shop ToggleProp");
        Assert.True(ShopCtrl.instance.TogglePages[2].activeSelf);
        Assert.Contains("ShowTip: You got 5 magic wands!", Do("click Shop Buy3"));
        Assert.Equal((50, 5), (Gold, Wands));
        Do("click Tip Sure");
        Assert.Contains("ShowTip: You got 1 shuffle prop(s)!", Do("click Shop BuyChangeCards1"));
        Assert.Equal((0, 1), (Gold, Shuffles));
        Do("click Tip Sure");
        // With 0 gold, Buy2 opens GoldTip and the wand count stays at the 5 already bought.
        Do("click Shop Buy2");
        Assert.Equal(SceneManager.SceneName.GoldTip, Top);
        Assert.Equal((0, 5), (Gold, Wands));
        Do("click GoldTip ToShop");
        Assert.Equal(SceneManager.SceneName.Shop, Top);
        Assert.True(ShopCtrl.instance.TogglePages[1].activeSelf);
        // Switching back to the prop page before closing lets the reopen check confirm that the
        // page is remembered.
        Do("click Shop ToggleProp");
        Do("click Shop Close");
        Do("click Game OpenShop");
        Assert.True(ShopCtrl.instance.TogglePages[2].activeSelf, "the shop reopens on the page it was closed on");
    }

    [Fact]
    public void EveryShopItemRefusesOneGoldShortOfItsPriceAndSellsAtThePrice()
    {
        Later();
        Do("click Game OpenShop");
        // Each row gives an item, its price and the wands and shuffles it grants; for Buy4, 449
        // gold opens GoldTip and changes nothing, while 450 opens Tip, leaves 0 gold and adds 10
        // wands.
        foreach (var (item, price, wands, shuffles) in new[] { ("Buy2", 50, 1, 0), ("Buy3", 250, 5, 0), ("Buy4", 450, 10, 0),
            ("BuyChangeCards1", 50, 0, 1), ("BuyChangeCards5", 250, 0, 5), ("BuyChangeCards10", 450, 0, 10) })
        {
            // Counts are read before each row because wands and shuffles build up across the rows,
            // so gains are checked relative to them.
            int w = Wands, s = Shuffles;
            ChampionshipCtrl.Gold = price - 1;
            Do("click Shop " + item);
            Assert.Equal(SceneManager.SceneName.GoldTip, Top);
            Assert.Equal((price - 1, w, s), (Gold, Wands, Shuffles));
            Do("click GoldTip Close");
            ChampionshipCtrl.Gold = price;
            Do("click Shop " + item);
            Assert.Equal(SceneManager.SceneName.Tip, Top);
            Assert.Equal((0, w + wands, s + shuffles), (Gold, Wands, Shuffles));
            Do("click Tip Sure");
        }
    }

    [Fact]
    public void PurchasesGrantNothingUnpaidAndGrantWhenTheBillingAnswersPaid()
    {
        Later();
        Do("click Game OpenShop");
        Do("click Shop ToggleGold");
        // Without a prior PayNextPurchase the billing answers unpaid, so no gold is added and the
        // shop stays on top.
        Do("click BuyGold250");
        Assert.Equal(0, Gold);
        Assert.Equal(SceneManager.SceneName.Shop, Top);
        // PayNextPurchase covers only the next purchase; the MoveAdv click right after this paid
        // one is answered unpaid again and leaves NoAdv false.
        TJSDK.StandIn.PayNextPurchase();
        Assert.Contains("ShowTip: You got 250 gold!", Do("click BuyGold250"));
        Assert.Equal(250, Gold);
        Do("click Tip Sure");
        Do("click GameManager MoveAdv x");
        Assert.False(SetCtrl.NoAdv);
        TJSDK.StandIn.PayNextPurchase();
        Do("click GameManager MoveAdv x");
        Assert.True(SetCtrl.NoAdv);
        // Filtered to purchase lines, the log shows each product once unpaid and then once paid,
        // in click order, under the product names the game passes to billing.
        Assert.Equal(new[] { "purchase 250金币 -> 不发奖励", "purchase 250金币 -> 发放奖励", "purchase 去除广告 -> 不发奖励", "purchase 去除广告 -> 发放奖励" },
            TJSDK.StandIn.Log.Where(l => l.StartsWith("purchase")));
    }

    [Fact]
    public void EachProductGrantsItsContentsOnlyOnAPaidAnswer()
    {
        Later();
        Do("click Game OpenShop");
        // Each row names the page to open, the click and the expected gains in gold, wands and
        // shuffles; every product is clicked once unpaid and then once after PayNextPurchase.
        foreach (var (page, line, gold, wands, shuffles) in new[] { ("TogglePackage", "click Shop Package1", 200, 5, 5), ("TogglePackage", "click Shop Package2", 0, 12, 12),
            ("TogglePackage", "click Shop Package3", 1000, 0, 0), ("ToggleGold", "click BuyGold500", 500, 0, 0), ("ToggleGold", "click BuyGold1000", 1000, 0, 0) })
        {
            Do("click Shop " + page);
            int g = Gold, w = Wands, s = Shuffles;
            Do(line);
            Assert.Equal((g, w, s), (Gold, Wands, Shuffles));
            TJSDK.StandIn.PayNextPurchase();
            Do(line);
            Assert.Equal((g + gold, w + wands, s + shuffles), (Gold, Wands, Shuffles));
            // Not every product is asserted to open a Tip, so Sure is clicked only when one is on
            // top.
            if (Top == SceneManager.SceneName.Tip) Do("click Tip Sure");
        }
        // The paid purchases in the loop leave NoAdv set.
        Assert.True(SetCtrl.NoAdv);
        Do("click Shop Close");
        Do("click Game OpenTheme");
        // The unpaid answer writes no ownership key; the paid one writes OwnTheme2 through
        // OwnTheme12 (Range(2, 11) yields 2 to 12) plus OwnFront4 and OwnBack4.
        Do("click Theme UnLockAllTheme");
        Assert.False(PlayerPrefs.HasKey("OwnTheme12"));
        TJSDK.StandIn.PayNextPurchase();
        Do("click Theme UnLockAllTheme");
        Assert.True(Enumerable.Range(2, 11).All(i => PlayerPrefs.HasKey("OwnTheme" + i)));
        Assert.True(PlayerPrefs.HasKey("OwnFront4") && PlayerPrefs.HasKey("OwnBack4"));
        Do("click Tip Sure");
        Assert.Equal(SceneManager.SceneName.Theme, Top);
    }

    [Fact]
    public void AnUnconsumedPurchaseIsGrantedOnceAtStartAndConsumed()
    {
        // Both unconsumed purchases are queued before launch, so the start-up check grants them:
        // 500 gold plus 200 gold, 5 wands and 5 shuffles gives the expected 700.
        TJSDK.StandIn.AddUnconsumed("500金币");
        TJSDK.StandIn.AddUnconsumed("特惠礼包");
        Later();
        Assert.Equal((500 + 200, 5, 5), (Gold, Wands, Shuffles));
        Assert.Contains("consume 500金币", TJSDK.StandIn.Log);
        Assert.Contains("consume 特惠礼包", TJSDK.StandIn.Log);
        // Once consumed, the purchases are not granted again, so the totals stay at 700, 5 and 5
        // after relaunch.
        Relaunch();
        Assert.Equal((700, 5, 5), (Gold, Wands, Shuffles));
    }

    [Fact]
    public void ThemesChooseOwnedOnesAndBuyACardBackWithGoldAndTheCardsFollow()
    {
        // 350 gold pays for card back 2 at 100, leaving 250, and then BG4 at 200, leaving 50.
        Later(350);
        Do("click Game OpenTheme");
        Assert.Equal(SceneManager.SceneName.Theme, Top);
        // An owned theme is applied without a prompt and sets all four ids; Theme0 opens
        // DefineTheme instead of selecting anything.
        Do("click Theme1 Select");
        Assert.Equal((1, 1, 1, 1), (ThemeCtrl.CurrentThemeID, ThemeCtrl.FrontThemeID, ThemeCtrl.BackThemeID, ThemeCtrl.BGThemeID));
        Do("click Theme0 Select");
        Assert.Equal(SceneManager.SceneName.DefineTheme, Top);
        Do("click DefineTheme Back");
        Do("click Theme Close");
        Do("click Game OpenSet");
        // The argument 2 makes the theme screen open straight on page 2.
        Do("click Set OpenTheme 2");
        Assert.True(ThemeCtrl.instance.PageObj[2].activeSelf);
        Assert.Contains("ContentText: Buy it for 100 gold?", Do("click Back2 Select"));
        Do("click BuyThemeTip Sure");
        Assert.Equal((250, 2), (Gold, ThemeCtrl.BackThemeID));
        Assert.True(PlayerPrefs.HasKey("OwnBack2"));
        // Cards already on the table switch to the new back while keeping front set 1.
        AssertCardSprites(1, 2);
        Do("click Theme Close");
        Do("click Set Close");
        Do("click Game OpenTheme");
        Assert.True(ThemeCtrl.instance.PageObj[2].activeSelf, "the theme screen reopens on the page it was closed on");

        Do("click Theme ToggleBG");
        Do("click BG4 Select");
        Do("click BuyThemeTip Sure");
        Assert.Equal((50, "Theme/bg/4"), (Gold, SceneBuilder.Background.sprite.name));
        // Owned backgrounds switch without a charge, and the reselected BG4 is still shown after
        // relaunch with gold unchanged at 50.
        Do("click BG1 Select");
        Assert.Equal("Theme/bg/1", SceneBuilder.Background.sprite.name);
        Do("click BG4 Select");
        Relaunch();
        Assert.Equal((50, "Theme/bg/4"), (Gold, SceneBuilder.Background.sprite.name));
    }

    [Fact]
    public void ThemeIdSetsFaceAndBackToItsThirdRoundedUpAndBackgroundToItself()
    {
        // Ownership is tested by key presence, so a stored value of 0 still marks themes 2 to 12
        // as owned and selecting them costs nothing.
        for (int i = 2; i <= 12; i++)
            PlayerPrefs.SetInt("OwnTheme" + i, 0);
        Later();
        Do("click Game OpenTheme");
        // Face and back come from the id divided by 3 and rounded up: 3 gives 1, 4 gives 2, 7
        // gives 3 and 10 gives 4, while the background takes the id itself.
        foreach (var (id, face) in new[] { (1, 1), (3, 1), (4, 2), (6, 2), (7, 3), (10, 4), (12, 4) })
        {
            Do("click Theme" + id + " Select");
            Assert.Equal((id, face, face, id), (ThemeCtrl.CurrentThemeID, ThemeCtrl.FrontThemeID, ThemeCtrl.BackThemeID, ThemeCtrl.BGThemeID));
            AssertCardSprites(face, face);
        }
        Assert.Equal(0, Gold);
    }

    [Fact]
    public void BuyingAThemeTakesTwoHundredGoldAndRecordsItsOwnership()
    {
        // 250 gold less the 200 theme price leaves 50; after relaunch, reselecting Theme2 stays on
        // the Theme screen and charges nothing more.
        Later(250);
        Do("click Game OpenTheme");
        Assert.Contains("ContentText: Buy it for 200 gold?", Do("click Theme2 Select"));
        Do("click BuyThemeTip Sure");
        Assert.Equal((50, 2, 2), (Gold, ThemeCtrl.CurrentThemeID, ThemeCtrl.BGThemeID));
        Assert.True(PlayerPrefs.HasKey("OwnTheme2"));
        Relaunch();
        Do("click Game OpenTheme");
        Do("click Theme1 Select");
        Do("click Theme2 Select");
        Assert.Equal(SceneManager.SceneName.Theme, Top);
        Assert.Equal((50, 2), (Gold, ThemeCtrl.CurrentThemeID));
    }

    [Fact]
    public void ThemeItemsShortOfGoldOpenGoldTipAndBuyNothing()
    {
        Later();
        Do("click Game OpenTheme");
        // Each item is tried with one gold less than its price, which opens GoldTip and leaves
        // gold, ids and ownership keys untouched.
        foreach (var (page, item, price) in new[] { ("ToggleBG", "Theme2", 200), ("ToggleBG", "BG2", 200), ("ToggleFront", "Front2", 150), ("ToggleBack", "Back2", 100) })
        {
            Do("click Theme " + page);
            ChampionshipCtrl.Gold = price - 1;
            Do("click " + item + " Select");
            Assert.Equal(SceneManager.SceneName.GoldTip, Top);
            Do("click GoldTip Close");
            Assert.Equal(price - 1, Gold);
        }
        Assert.Equal((1, 1, 1, 1), (ThemeCtrl.CurrentThemeID, ThemeCtrl.FrontThemeID, ThemeCtrl.BackThemeID, ThemeCtrl.BGThemeID));
        Assert.False(PlayerPrefs.HasKey("OwnTheme2") || PlayerPrefs.HasKey("OwnFront2") || PlayerPrefs.HasKey("OwnBack2"));
    }

    [Fact]
    public void GiftPanelRefusesAWrongCodeWithTheErrorText()
    {
        Later();
        Assert.Contains("promptText: Enter your gift code below", Do("click Game ShowGiftPanel"));
        Do("type giftPanel GIFT2024");
        // CheckPassword is called directly after typing the code, and the checks below depend on
        // the engine time that passes after it.
        Gift.CheckPassword();
        // The error text shows 0.5 s after the check and is back to the prompt 1.5 s after it.
        EngineLoop.Run(0.5f);
        Assert.Equal("Wrong gift code!", Gift.promptText.text);
        Assert.Equal((0, 0), (Gold, Wands));
        EngineLoop.Run(1);
        Assert.Equal("Enter your gift code below", Gift.promptText.text);
        Do("click giftPanel CLosePanel");
        Assert.False(GameCtrl.instance.giftPanel.activeSelf);
        // Closing the panel clears the typed code.
        Assert.Equal("", Gift.inputField.text);
    }

    [Fact]
    public void GiftCodesWithAWrongPrefixNoNumberOrANumberOutsideOneTo5000AreRefused()
    {
        Later();
        Do("click Game ShowGiftPanel");
        // The rejected codes cover an empty entry, wrong prefix casing, a prefix with no number,
        // letters where digits belong, a fraction, 0, 5001, a negative number and a number too
        // large for an int.
        foreach (var code in new[] { "", "ahxdzjl12", "RHvschain12", "AHXDZJL", "RHvschainA", "RHvschainBabc", "AHXDZJL1.5", "AHXDZJL0",
            "RHvschainA5001", "RHvschainB-3", "AHXDZJL99999999999" })
        {
            Do("type giftPanel " + code);
            Gift.CheckPassword();
            EngineLoop.Run(0.1f);
            Assert.Equal("Wrong gift code!", Gift.promptText.text);
            // Waiting a second lets the prompt reset before the next code is typed.
            EngineLoop.Run(1);
        }
        Assert.Equal((0, 0), (Gold, Wands));
        Assert.False(PlayerPrefs.HasKey("GiftPackage11") || PlayerPrefs.HasKey("GiftPackage21") || PlayerPrefs.HasKey("GiftPackage31") || PlayerPrefs.HasKey("OwnTheme7"));
    }

    [Fact]
    public void TextsTheScriptsSetShowInTheSystemLanguageAndFollowAChange()
    {
        var culture = CultureInfo.CurrentUICulture;
        try
        {
            // The culture is changed only around the launch and restored in finally, so a launch
            // that throws cannot leave the change behind; the game reads it at start, which sets
            // LanguageID to 1.
            CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
            Later(300);
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
        Assert.Equal(1, LanguageManager.LanguageID);
        Assert.Contains("promptText: 请在下方输入兑换码", Do("click Game ShowGiftPanel"));
        // Changing LanguageID re-renders texts that are already on screen, so the open gift prompt
        // switches language without being reopened.
        LanguageManager.LanguageID = 2;
        Assert.Equal("Enter your gift code below", Gift.promptText.text);
        Do("click giftPanel CLosePanel");
        Do("click Game OpenShop");
        Assert.Contains("ShowTip: You got 5 magic wands!", Do("click Shop Buy3"));
        // The same holds for the tip opened under LanguageID 2, which switches back when the id
        // returns to 1.
        LanguageManager.LanguageID = 1;
        Assert.Equal("恭喜获得魔法棒x5", TipCtrl.instance.ShowTip.text);
    }

    [Fact]
    public void QuitAsksFirstAndEndsTheProgramOnYesAndOnTheBackKey()
    {
        Later();
        Do("click Game OpenSet");
        // No goes back to Set without asking to quit, and Yes requests it; a relaunch clears the
        // flag, and the escape key then requests a quit without the prompt.
        Do("click Set QuitGame");
        Assert.Equal(SceneManager.SceneName.Quit, Top);
        Do("click Quit No");
        Assert.Equal(SceneManager.SceneName.Set, Top);
        Assert.False(EngineLoop.QuitRequested);
        Do("click Set QuitGame");
        Do("click Quit Yes");
        Assert.True(EngineLoop.QuitRequested);
        Relaunch();
        Assert.False(EngineLoop.QuitRequested);
        Do("key escape");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void CommentPromptAfterSuccessOpenedDirectlyChangesTextOnFirstNoAndStoresYes()
    {
        Later();
        // Success is opened directly with no game played, and the one-second run lets it finish
        // opening before Close is clicked.
        SceneManager.instance.OpenScene(SceneManager.SceneName.Success);
        EngineLoop.Run(1);
        Do("click Success Close");
        Assert.Equal(SceneManager.SceneName.Comment, Top);
        // The first No keeps Comment on top with new text, and the second No returns to Game
        // without storing anything.
        Assert.Contains("ShowText: Would you help us make the game better?", Do("click Comment No"));
        Assert.Equal(SceneManager.SceneName.Comment, Top);
        Do("click Comment No");
        Assert.Equal(SceneManager.SceneName.Game, Top);
        Assert.False(CommentCtrl.AlreadyComment);
        Relaunch();
        SceneManager.instance.OpenScene(SceneManager.SceneName.Success);
        EngineLoop.Run(1);
        Do("click Success Close");
        Do("click Comment Yes");
        Assert.Equal(SceneManager.SceneName.Game, Top);
        // Yes stores the AlreadyComment1.0 key, so after the next launch Close on Success goes
        // straight to Game.
        Assert.True(PlayerPrefs.HasKey("AlreadyComment1.0"));
        Relaunch();
        SceneManager.instance.OpenScene(SceneManager.SceneName.Success);
        EngineLoop.Run(1);
        Do("click Success Close");
        Assert.Equal(SceneManager.SceneName.Game, Top);
    }

    [Fact]
    public void OnlineTimeUnlocksTheOneMinuteRewardWhichTheShopPaysOnce()
    {
        PlayerPrefs.SetInt("GameStayTime", 50);
        // With NewDay set to tomorrow, the stored 50 seconds carry into this launch, and the time
        // the launch takes brings the count to between 52 and 55.
        PlayerPrefs.SetInt("NewDay", MyFunction.ConvertDateTimeInt(DateTime.Today.AddDays(1)));
        Later();
        Assert.InRange(GameManager.GameStayTime, 52, 55);
        Do("click Game OpenShop");
        Do("click Shop ToggleReward");
        // The first slot counts down to one minute, so a stay of 53 shows "00:07"; the second
        // shows the same seconds under 04.
        Assert.Equal("00:" + (60 - GameManager.GameStayTime).ToString("00"), GameManager.instance.DailyRewardLeftTime[0].text);
        Assert.Equal("04:" + (60 - GameManager.GameStayTime).ToString("00"), GameManager.instance.DailyRewardLeftTime[1].text);
        Assert.Equal(0, PlayerPrefs.GetInt("DailyReward1"));
        // A locked reward pays nothing; waiting 8 s passes the minute mark, sets DailyReward1 to 1
        // and lights red tip 3.
        Do("click Shop GetTimeReward 1");
        Assert.Equal(0, Gold);
        Do("wait 8");
        Assert.Equal(1, PlayerPrefs.GetInt("DailyReward1"));
        Assert.True(GameCtrl.instance.RedTip[3].activeSelf);
        Do("click Shop Close");
        Assert.Contains("DailyRewardText: Claim", Do("click Game OpenShop"));
        Assert.Contains("ShowTip: You got 5 gold!", Do("click Shop GetTimeReward 1"));
        Do("click Tip Sure");
        Assert.Equal(5, Gold);
        // Claiming moves DailyReward1 from 1 to 2, and after that the button shows Claimed and
        // pays nothing.
        Assert.Equal(2, PlayerPrefs.GetInt("DailyReward1"));
        Assert.Contains("DailyRewardText: Claimed", Do("click Shop GetTimeReward 1"));
        Assert.Equal(5, Gold);
        int stay = GameManager.GameStayTime;
        Do("quit");
        Relaunch();
        // After quitting and relaunching, the stay time continues from its saved value, within 5
        // seconds.
        Assert.InRange(GameManager.GameStayTime, stay, stay + 5);
    }

    [Fact]
    public void RewardsUnlockAtTheirMinuteAndTheFortyAndSixtyMinuteOnesNeedAnAd()
    {
        Later();
        foreach (int minute in new[] { 5, 10, 20, 40, 60 })
        {
            // Starting 3 s before each minute mark, the reward is still locked after 1.5 s and
            // unlocked after 3.5 s; DailyReward1 stays 0 because the time jumps past it.
            GameManager.GameStayTime = minute * 60 - 3;
            EngineLoop.Run(1.5f);
            Assert.Equal(0, PlayerPrefs.GetInt("DailyReward" + minute));
            EngineLoop.Run(2);
            Assert.Equal(1, PlayerPrefs.GetInt("DailyReward" + minute));
        }
        Assert.Equal(0, PlayerPrefs.GetInt("DailyReward1"));
        Do("click Game OpenShop");
        foreach (var (minute, gold) in new[] { (5, 10), (10, 15), (20, 30) })
        {
            int g = Gold;
            Do("click Shop GetTimeReward " + minute);
            Do("click Tip Sure");
            // The 5, 10 and 20 minute rewards pay 10, 15 and 30 gold, which makes the 55 checked
            // below.
            Assert.Equal(g + gold, Gold);
        }
        // Without ads the 40-minute reward pays nothing and stays at 1; once TJ_TAGS is set, the
        // 40 and 60 minute rewards together add 110 gold, reaching 165, and both move to 2.
        Do("click Shop GetTimeReward 40");
        Assert.Equal((55, 1), (Gold, PlayerPrefs.GetInt("DailyReward40")));
        Environment.SetEnvironmentVariable("TJ_TAGS", "channel");
        Do("click Shop GetTimeReward 40");
        Do("click Tip Sure");
        Do("click Shop GetTimeReward 60");
        Assert.Equal((165, 2, 2), (Gold, PlayerPrefs.GetInt("DailyReward40"), PlayerPrefs.GetInt("DailyReward60")));
    }

    [Fact]
    public void RatingOnSuccessOpenedDirectlyOpensTheStoreAndPaysOnceAfterTenMinutes()
    {
        Later(0, true);
        SceneManager.instance.OpenScene(SceneManager.SceneName.Success);
        EngineLoop.Run(1);
        Assert.True(SceneBuilder.Root.GetComponentsInChildren<SuccessCtrl>()[0].rateGo.activeSelf);
        // Rating opens a market URL, pays 10 gold at once and sets RateState to 1; 595 s later
        // nothing more has been paid.
        Do("click rateBtn");
        Assert.Contains(EngineLoop.Log, l => l.StartsWith("OpenURL market://details?id="));
        Assert.Equal((10, 0, 1), (Gold, Wands, PlayerPrefs.GetInt("RateState")));
        Do("wait 595");
        Assert.Equal(10, Gold);
        // At 600 s the remaining 500 gold and 10 wands arrive and RateState becomes 2; after
        // relaunch nothing is paid again and the rating button stays hidden.
        Do("wait 5");
        Assert.Equal((510, 10, 2), (Gold, Wands, PlayerPrefs.GetInt("RateState")));
        Relaunch();
        Assert.Equal((510, 10), (Gold, Wands));
        SceneManager.instance.OpenScene(SceneManager.SceneName.Success);
        EngineLoop.Run(1);
        Assert.False(SceneBuilder.Root.GetComponentsInChildren<SuccessCtrl>()[0].rateGo.activeSelf);
    }

    [Fact]
    public void RatingRewardIsPaidOnceAtTheNextLaunchWhenTheGameClosedDuringTheWait()
    {
        Later(0, true);
        SceneManager.instance.OpenScene(SceneManager.SceneName.Success);
        EngineLoop.Run(1);
        Do("click rateBtn");
        // Relaunching before the ten minutes end pays the full 510 gold and 10 wands at the next
        // start, and the following relaunch pays nothing more.
        Relaunch();
        Assert.Equal((510, 10, 2), (Gold, Wands, PlayerPrefs.GetInt("RateState")));
        Relaunch();
        Assert.Equal((510, 10), (Gold, Wands));
    }

    [Fact]
    public void WithAdsOnAWatchedAdPaysInTheShopAndOnSuccessOpenedDirectly()
    {
        Later(0, true);
        Do("click Game OpenShop");
        Assert.Contains("ShowTip: You got 20 gold!", Do("click Shop WatchAdv"));
        // A watched ad pays 20 gold and lowers ADTimes, both in memory and in PlayerPrefs, to 9.
        Assert.Equal((20, 9, 9), (Gold, GameManager.ADTimes, PlayerPrefs.GetInt("ADTimes")));
        Do("click Tip Sure");
        Do("click Shop ToggleProp");
        Do("click Shop Buy2");
        Do("click Tip Sure");
        Do("click Shop BuyChangeCards1");
        Do("click Tip Sure");
        // With ads on, Buy2 and BuyChangeCards1 are granted through an ad rather than gold, so
        // gold stays at 20.
        Assert.Equal((20, 1, 1), (Gold, Wands, Shuffles));
        Do("click Shop Close");
        SceneManager.instance.OpenScene(SceneManager.SceneName.Success);
        EngineLoop.Run(1);
        // Opening Success adds 10 gold for the win and DoubleGold adds another 10; together with
        // the three shop ads and the free wand below, that makes five paid ad rewards.
        Assert.Equal(30, Gold);
        Assert.StartsWith("click not taken", Driver.Do("click Success FreeProp"));
        Do("click Success DoubleGold");
        Assert.Equal(40, Gold);
        Assert.DoesNotContain(SceneManager.SceneName.Success, SceneManager.SceneList);

        // A daily win offers a free wand instead, once.
        Do("wait 2");
        Do("click Game DailyChallenge");
        Do("click DailyTip Challenge");
        EngineLoop.Run(2);
        SceneManager.instance.OpenScene(SceneManager.SceneName.Success);
        EngineLoop.Run(1);
        Assert.StartsWith("click not taken", Driver.Do("click Success DoubleGold"));
        // With DoubleGold not offered, the first button is moved to x = -125.
        Assert.Equal(-125, SceneBuilder.Root.GetComponentsInChildren<SuccessCtrl>()[0].Btns[0].transform.localPosition.x);
        Do("click Success FreeProp");
        Assert.Equal(2, Wands);
        Do("click Tip Sure");
        Assert.StartsWith("click not taken", Driver.Do("click Success FreeProp"));
        Assert.Equal(2, Wands);
        Assert.Equal(5, TJSDK.StandIn.Log.Count(l => l == "ad reward -> 发放奖励"));
    }

    [Fact]
    public void BattleAdBoardIsSkippedOnTheSecondPressOrGivesAWandOrShuffleForAnAd()
    {
        Later(0, true);
        Do("click Game OpenMenu");
        Do("click Menu EnterChampionship");
        Do("click Championship FinishEditor");
        Do("click Championship EnterBattle 1");
        // Board 2 is shown on entry; the first skip press only shows tipText, and the second hides
        // the board.
        var battle = SceneManager.instance.Scenes[(int)SceneManager.SceneName.Battle].GetComponent<BattleCtrl>();
        Assert.True(battle.Board[2].activeSelf);
        Do("click Battle SkippingBtn");
        Assert.True(battle.Board[2].activeSelf && battle.tipText.activeSelf);
        Do("click Battle SkippingBtn");
        Assert.False(battle.Board[2].activeSelf);
        // After 7 s the game returns to Game with Bo_Battle set and no prop granted; on the next
        // launch GetRewardBtn grants exactly one wand or shuffle.
        Do("wait 7");
        Assert.Equal(SceneManager.SceneName.Game, Top);
        Assert.True(ChampionshipCtrl.Bo_Battle);
        Assert.Equal(0, Wands + Shuffles);
        Relaunch();
        Do("click Game OpenMenu");
        Do("click Menu EnterChampionship");
        Do("click Championship EnterBattle 2");
        Do("click Battle GetRewardBtn");
        Assert.Equal(1, Wands + Shuffles);
        Do("wait 7");
        Assert.True(ChampionshipCtrl.Bo_Battle);
        Assert.Equal(SceneManager.SceneName.Game, Top);
    }

    [Fact]
    public void WithoutAdsNoAdRewardIsGivenAndTheAdChancesRunOut()
    {
        Later(40);
        // Without ads DoubleGold is not offered, but the win still adds 10 gold, so the 40 become
        // 50 and Buy2 leaves 0 while ADTimes stays at 10.
        SceneManager.instance.OpenScene(SceneManager.SceneName.Success);
        EngineLoop.Run(1);
        Assert.StartsWith("click not taken", Driver.Do("click Success DoubleGold"));
        Do("click Success Close");
        Do("wait 2");
        Do("click Game OpenShop");
        Do("click Shop WatchAdv");
        Do("click Shop Buy2");
        Assert.Equal((0, 1, 10), (Gold, Wands, GameManager.ADTimes));
        Do("click Tip Sure");
        Environment.SetEnvironmentVariable("TJ_TAGS", "channel");
        // Once ads are on, ten watched ads pay 20 gold each, 200 in all, and use up Shop1Chance;
        // an eleventh pays nothing and leaves ADTimes at 0 with the shop still on top.
        for (int i = 0; i < 10; i++)
        {
            Do("click Shop WatchAdv");
            Do("click Tip Sure");
        }
        Assert.Equal((200, 0), (Gold, ShopCtrl.Shop1Chance));
        Do("click Shop WatchAdv");
        Assert.Equal((200, 0), (Gold, GameManager.ADTimes));
        Assert.Equal(SceneManager.SceneName.Shop, Top);
    }
}
