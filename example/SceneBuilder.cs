// The start: builds the game's scene in code, as Unity's scene file would (objects, Inspector
// fields, prefabs, bindings), on a 720x1280 layout under a canvas scaled 0.01.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the whole scene by hand before any script wakes. It creates the managers and a main
/// canvas with one screen object per SceneManager.SceneName value except the last. It adds the card
/// table and piles, the widgets each screen's script reads, and the FirstStart dialog on a canvas
/// of its own. Build wires scripts' fields and button listeners directly while the root stays
/// inactive. FillBlanks then gives each serialized reference still empty a blank object named after
/// the field, and only after that is the root activated. Buttons that scripts may disable or hide
/// are recorded so Driver can refuse clicks on them.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// The root of everything built here; it stays inactive until Build ends.
    /// </summary>
    public static GameObject Root;
    public static Transform MainCanvas;
    /// <summary>
    /// Read by Driver to block input outside the dialog and to print its hasRead state.
    /// </summary>
    public static GameObject FirstStartDialog;
    /// <summary>
    /// The game's background image, whose sprite name Driver prints.
    /// </summary>
    public static Image Background;
    /// <summary>
    /// Built first; the removeAdGo listeners and the daily reward rows use it.
    /// </summary>
    static GameManager Manager;
    // Buttons the scripts can disable or hide, by "object.method" they are bound to.
    public static readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();

    // Lengths of the Inspector arrays the scripts index, "Class.field" first, then "field".
    static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
    {
        { "MoveTran", 5 }, { "TypeSp", 3 },
        { "RedTip", 4 }, { "Btn_EffectObj", 5 }, { "HideObj", 2 },
        { "AdvBtns", 2 }, { "RankSp", 4 }, { "FinishObj", 4 },
        { "BattleCtrl.Board", 3 }, { "ReadTimeSp", 4 }, { "A1Player", 2 }, { "A2Player", 4 },
        { "SpMedalIcon", 3 }, { "DefineThemeCtrl.choose", 3 }, { "Arrow", 2 }, { "GameExplain", 12 },
        { "DailyExplain", 4 }, { "ChampionExplain", 3 }, { "RecordText", 7 }, { "DateText", 7 },
        { "BtnSp", 2 }, { "BtnText", 3 }, { "BtnImg", 3 }, { "ChallengeBoardImg", 3 },
        { "DailyRewardImg", 6 }, { "DailyRewardSp", 3 }, { "StatisticsCtrl.ShowText", 6 }, { "SuccessCtrl.ShowText", 5 },
        { "chooseArray", 3 },
    };

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, params Type[] components)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, x and y become the local position in the 720x1280 layout,
        // before any canvas scale applies.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        foreach (var t in components)
        {
            go.AddComponent(t);
            // Every Text made through here gets a LanguageCtrl beside it, including Texts made by
            // Ui, PlayerData and Blank.
            if (t == typeof(Text))
                go.AddComponent<LanguageCtrl>();
        }
        return go;
    }

    static T Ui<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
    {
        return Obj(name, parent, x, y, typeof(T)).GetComponent<T>();
    }

    static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction click)
    {
        // Each button gets an Image beside it and the given listener on onClick.
        var b = Ui<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        b.onClick.AddListener(click);
        return b;
    }

    // Toggles of one page group: turning one on first turns the others off, as a ToggleGroup does.
    static Toggle[] ToggleGroup(Transform parent, string[] names, Action<bool>[] listeners, Component[] owners = null)
    {
        var toggles = new Toggle[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // With owners the toggles go onto those existing objects, so a tab's image and toggle
            // share one object and one name. Without owners each gets a new Image object in a row
            // at y 480 with x = i*150-225, so three toggles sit at -225, -75 and 75.
            var go = owners != null ? owners[i].gameObject : Obj(names[i], parent, i * 150 - 225, 480, typeof(Image));
            toggles[i] = go.AddComponent<Toggle>();
        }
        for (int i = 0; i < names.Length; i++)
        {
            // me copies the index for the closure; the shared loop variable would already be past
            // the end when a listener runs.
            int me = i;
            // This listener is added before the page's own. Turning a toggle on therefore first
            // switches the others off, each calling its own listener with false, and only then
            // passes true to this toggle's listener.
            toggles[i].onValueChanged.AddListener(on =>
            {
                if (!on) return;
                for (int j = 0; j < toggles.Length; j++)
                    if (j != me) toggles[j].isOn = false;
            });
            toggles[i].onValueChanged.AddListener(listeners[i].Invoke);
        }
        return toggles;
    }

    public static void Build()
    {
        Root = new GameObject("Scene");
        // No script under the root gets Awake or OnEnable while it is inactive, so every field is
        // wired and filled before any script runs.
        Root.SetActive(false);
        var root = Root.transform;

        Manager = Obj("GameManager", root, 0, 0, typeof(GameManager)).GetComponent<GameManager>();
        var sceneManager = Obj("SceneManager", root, 0, 0, typeof(SceneManager)).GetComponent<SceneManager>();
        Obj("LanguageManager", root, 0, 0, typeof(LanguageManager));
        Obj("AudioManager", root, 0, 0, typeof(AudioManager));

        var canvas = Obj("Canvas", root);
        // The 0.01 scale turns the 720x1280 layout into 7.2 by 12.8 world units.
        canvas.transform.localScale = Vector3.one * 0.01f;
        MainCanvas = canvas.transform;
        var prefabs = Obj("Prefabs", root);
        // Prefab templates sit under an inactive object, so they never run or show.
        prefabs.SetActive(false);

        var names = (SceneManager.SceneName[])Enum.GetValues(typeof(SceneManager.SceneName));
        // One screen per SceneName value except the last. Each uses the class named after the
        // value plus "Ctrl", else the bare name, else plain SceneCtrl. Only the first, index 0,
        // starts active, and BuildGame casts it to GameCtrl.
        var scenes = new SceneCtrl[names.Length - 1];
        for (int i = 0; i < scenes.Length; i++)
        {
            string n = names[i].ToString();
            Type t = Type.GetType(n + "Ctrl, Assembly-CSharp") ?? Type.GetType(n + ", Assembly-CSharp") ?? typeof(SceneCtrl);
            var go = Obj(n, MainCanvas, 0, 0, typeof(CanvasGroup), t);
            go.SetActive(i == 0);
            scenes[i] = (SceneCtrl)go.GetComponent(t);
        }
        sceneManager.MainCanvas = MainCanvas;
        sceneManager.Scenes = scenes;
        // The full-canvas blocker Driver checks first; it is hidden at start.
        sceneManager.NoClick = Obj("NoClick", MainCanvas, 0, 0, typeof(Image));
        sceneManager.NoClick.SetActive(false);

        BuildGame((GameCtrl)scenes[0], prefabs.transform);
        BuildScreens(scenes);
        Obj("GameAddSet", root, 0, 0, typeof(GameAddSet));

        var top = Obj("TopCanvas", root);
        top.transform.localScale = Vector3.one * 0.01f;
        // The dialog lives on a second canvas with the same scale as the main one.
        FirstStartDialog = Obj("FirstStart", top.transform, 0, 0, typeof(Image), typeof(FirstStart));
        var first = FirstStartDialog.GetComponent<FirstStart>();
        first.hasRead = Ui<Toggle>("hasRead", FirstStartDialog.transform);
        Button("Agree", FirstStartDialog.transform, first.FirstStartGame);

        // Blanks come after all the wiring above, so only fields it left empty get them.
        FillBlanks(root);
        Root.SetActive(true);
    }

    static void BuildGame(GameCtrl game, Transform prefabs)
    {
        var t = game.transform;
        Background = Obj("Background", t, 0, 0, typeof(Image), typeof(ThemeBG)).GetComponent<Image>();
        // The card prefab sits under the inactive Prefabs object, and its highlight image starts
        // hidden.
        var card = Obj("Cards", prefabs, 0, 0, typeof(Cards));
        var cards = card.GetComponent<Cards>();
        cards.CardImg = Ui<Image>("CardImg", card.transform);
        cards.LightImg = Ui<Image>("LightImg", card.transform);
        cards.LightImg.gameObject.SetActive(false);
        game.CardsPref = cards;
        game.CardTipPref = Obj("CardsTip", prefabs, 0, 0, typeof(CanvasGroup), typeof(Image), typeof(CardsTip)).GetComponent<CardsTip>();

        Stack Pile(string id, Stack.StackType type, Transform parent, float x, float y)
        {
            var s = Obj(id, parent, x, y, typeof(Stack)).GetComponent<Stack>();
            // StrID is the name Driver's commands and Screen use for the pile.
            s.StrID = id;
            s.Type = type;
            return s;
        }
        game.Anchor = new[] { Obj("Anchor0", t, -36, 430).transform, Obj("Anchor1", t, 60, 430).transform };
        // On the top row, y 430: stock B at x 300, the Initial pile with an Image just right of it
        // at 326, and C at 220.
        game.RefreshStack = Pile("B", Stack.StackType.Refresh, t, 300, 430);
        Button("StockButton", game.RefreshStack.transform, game.RefreshStack.RefreshCards);
        game.InitialStack = Pile("Initial", Stack.StackType.Initial, t, 326, 430);
        game.InitialStack.gameObject.AddComponent<Image>();
        game.RefreshStack2 = Pile("C", Stack.StackType.Refresh2, t, 220, 430);
        game.ChangeStack = new[] { game.RefreshStack.transform, game.InitialStack.transform, game.RefreshStack2.transform, Obj("StockFrame", t).transform };
        game.CacheStack = Pile("Cache", Stack.StackType.Cache, t, 0, 0);
        // The recovery piles take StrIDs 7, 8, 9 and A at x = -300+100*i, that is -300, -200, -100
        // and 0 on y 430. The seven base piles are named 0 to 6, at x -300 to 300 on y 280.
        string[] foundations = { "7", "8", "9", "A" };
        game.RecoveryStack = new Stack[4];
        for (int i = 0; i < 4; i++)
            game.RecoveryStack[i] = Pile(foundations[i], Stack.StackType.Recovery, t, -300 + 100 * i, 430);
        game.BaseStack = new Stack[7];
        for (int i = 0; i < 7; i++)
            game.BaseStack[i] = Pile(i.ToString(), Stack.StackType.Base, t, -300 + 100 * i, 280);
        // Moved after every pile among the game's children, so cards being carried draw over the
        // piles.
        game.CacheStack.transform.SetAsLastSibling();

        var gift = Obj("giftPanel", t, 0, 0, typeof(Image), typeof(GiftPackageCtrl));
        var giftCtrl = gift.GetComponent<GiftPackageCtrl>();
        giftCtrl.inputField = Ui<InputField>("inputField", gift.transform);
        gift.SetActive(false);
        game.giftPanel = gift;

        var battle = Obj("BattleData", t, 0, 520, typeof(BattleData));
        var data = battle.GetComponent<BattleData>();
        // Row i lists the head, name and score kinds for player i: the player first, then
        // opponents 1 to 3.
        var kinds = new[]
        {
            new[] { ChampionshipCtrl.PlayerData.Head, ChampionshipCtrl.PlayerData.Name, ChampionshipCtrl.PlayerData.Score },
            new[] { ChampionshipCtrl.PlayerData.Op1Head, ChampionshipCtrl.PlayerData.Op1Name, ChampionshipCtrl.PlayerData.Op1Score },
            new[] { ChampionshipCtrl.PlayerData.Op2Head, ChampionshipCtrl.PlayerData.Op2Name, ChampionshipCtrl.PlayerData.Op2Score },
            new[] { ChampionshipCtrl.PlayerData.Op3Head, ChampionshipCtrl.PlayerData.Op3Name, ChampionshipCtrl.PlayerData.Op3Score },
        };
        data.PlayerArray = new Transform[4];
        data.RankImg = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            var p = Obj("Player" + i, battle.transform, 0, 0).transform;
            data.PlayerArray[i] = p;
            data.RankImg[i] = Ui<Image>("Rank" + i, p);
            foreach (var kind in kinds[i])
                PlayerData(kind.ToString(), p, kind);
        }
        // ShowObj[0] is the battle panel Driver prints as "battle"; it starts hidden.
        game.ShowObj = new[] { battle, Obj("BtnProps", t) };
        battle.SetActive(false);
        var finish = Obj("BtnFinish", t);
        finish.SetActive(false);
        // Finish sits inside the hidden BtnFinish. Its entry in Buttons makes Driver refuse "click
        // Game Finish" until a script shows it.
        Buttons["Game.Finish"] = Button("Finish", finish.transform, game.Finish);
        game.BtnFinish = finish;
        Buttons["Game.RecoveryAllCards"] = Button("Btn_RecoveryCards", t, game.RecoveryAllCards);
        game.Btn_RecoveryCards = Buttons["Game.RecoveryAllCards"].gameObject;
        game.ShowTipNum = Ui<Text>("ShowTipNum", t);
        // Alpha 0 keeps the hint off Driver's screen until the game raises it.
        game.ShowTipNum.gameObject.AddComponent<CanvasGroup>().alpha = 0;
        game.PassBtnsCG = Ui<CanvasGroup>("PassBtns", t);
        game.PassBtnsCG.gameObject.SetActive(false);
        game.MagicTran = Obj("Magic", t).transform;
        game.MagicTran.gameObject.SetActive(false);
        game.PropBtnNum = new GameObject[4];
        for (int i = 0; i < 4; i++)
            game.PropBtnNum[i] = Obj("PropBtnNum" + i, t);
        // PropBtnNum[0] and [2] hold the counters, each linked to its partner PropBtnNum[1] or [3]
        // as DataObj.
        PlayerData("PropCount", game.PropBtnNum[0].transform, ChampionshipCtrl.PlayerData.GamePropNum).DataObj = game.PropBtnNum[1];
        PlayerData("ChangeCardsCount", game.PropBtnNum[2].transform, ChampionshipCtrl.PlayerData.GameChangeCardsNum).DataObj = game.PropBtnNum[3];
    }

    static PlayerData PlayerData(string name, Transform parent, ChampionshipCtrl.PlayerData type)
    {
        // Kinds whose name ends in Head get an Image; all others get a Text.
        bool head = type.ToString().EndsWith("Head");
        var go = Obj(name, parent, 0, 0, head ? typeof(Image) : typeof(Text));
        var pd = go.AddComponent<PlayerData>();
        pd.Type = type;
        return pd;
    }

    static void BuildScreens(SceneCtrl[] scenes)
    {
        // S fetches component T from screen n, so T must match the class Build chose for that
        // screen.
        T S<T>(SceneManager.SceneName n) where T : Component => scenes[(int)n].GetComponent<T>();

        var set = S<SetCtrl>(SceneManager.SceneName.Set);
        SetData showTip = null;
        // Seven setting rows, each with Tick and Hide children. showTip ends on the last row,
        // ShowTip, which becomes BtnShowTip.
        foreach (var d in new[] { SetCtrl.SetData.ThreeCard, SetCtrl.SetData.VegasMode, SetCtrl.SetData.VegasTotal,
            SetCtrl.SetData.TimeMode, SetCtrl.SetData.LeftHand, SetCtrl.SetData.Music, SetCtrl.SetData.ShowTip })
        {
            var row = Obj(d.ToString(), set.transform, 0, 0, typeof(SetData)).GetComponent<SetData>();
            row.DataType = d;
            row.Tick = Obj("Tick", row.transform);
            row.Hide = Obj("Hide", row.transform);
            showTip = row;
        }
        set.BtnShowTip = showTip.gameObject;

        var champ = S<ChampionshipCtrl>(SceneManager.SceneName.Championship);
        champ.BoardSet = Obj("BoardSet", champ.transform);
        champ.InputF = Ui<InputField>("InputF", champ.BoardSet.transform);
        // Driver's type command on InputF reaches EditorName through this onEndEdit listener.
        champ.InputF.onEndEdit.AddListener(champ.EditorName);
        champ.BoardChallenge = Obj("BoardChallenge", champ.transform);
        foreach (var k in new[] { ChampionshipCtrl.PlayerData.Head, ChampionshipCtrl.PlayerData.Name, ChampionshipCtrl.PlayerData.BattleScore,
            ChampionshipCtrl.PlayerData.Gold, ChampionshipCtrl.PlayerData.PropNum, ChampionshipCtrl.PlayerData.Challenge1CD,
            ChampionshipCtrl.PlayerData.Challenge2CD, ChampionshipCtrl.PlayerData.Challenge3CD, ChampionshipCtrl.PlayerData.Challenge4CD })
            PlayerData(k.ToString(), champ.BoardChallenge.transform, k);
        champ.MedalEffect = Ui<ParticleSystem>("MedalEffect", champ.transform);

        var cd = S<BattleCDTip>(SceneManager.SceneName.BattleCDTip);
        cd.ShowData = PlayerData("ShowData", cd.transform, ChampionshipCtrl.PlayerData.Challenge1CD);

        var head = S<SelectHeadCtrl>(SceneManager.SceneName.SelectHead);
        // Twelve heads in a four-column grid with x = i%4*150-225 and y = 300-i/4*150, so Head5
        // sits at (-75, 150).
        for (int i = 0; i < 12; i++)
            Obj("Head" + i, head.transform, i % 4 * 150 - 225, 300 - i / 4 * 150, typeof(Image), typeof(HeadItem));
        head.choose = Obj("choose", head.transform).transform;

        var battle = S<BattleCtrl>(SceneManager.SceneName.Battle);
        battle.tipText = Obj("tipText", battle.transform, 0, 0, typeof(Text), typeof(Animation));
        battle.ReadTimeImg = Ui<Image>("ReadTimeImg", battle.transform);
        battle.ReadTimeImg.gameObject.SetActive(false);

        var shop = S<ShopCtrl>(SceneManager.SceneName.Shop);
        // Every shop page starts hidden: page 0 holds the packages, 1 the gold buttons, 2 the prop
        // buttons and 3 the daily rewards.
        shop.TogglePages = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            shop.TogglePages[i] = Obj("Page" + i, shop.transform);
            shop.TogglePages[i].SetActive(false);
        }
        shop.PropAd = new[] { Obj("PropAd0", shop.TogglePages[2].transform), Obj("PropAd1", shop.TogglePages[2].transform) };
        shop.PropGo = new[] { Obj("PropGo0", shop.TogglePages[2].transform), Obj("PropGo1", shop.TogglePages[2].transform) };
        shop.Package1Obj = Obj("Package1Obj", shop.TogglePages[0].transform);
        shop.Package2Obj = Obj("Package2Obj", shop.TogglePages[0].transform);
        shop.Package3Obj = Obj("Package3Obj", shop.TogglePages[0].transform);
        shop.DailyRewardText = new Text[6];
        var gm = Manager;
        gm.DailyRewardLeftTime = new Text[6];
        for (int i = 0; i < 6; i++)
        {
            // The six reward rows are named Reward1, Reward5, Reward10, Reward20, Reward40 and
            // Reward60. The shop and GameManager each hold one Text per row, in the same order.
            var r = Obj("Reward" + new[] { 1, 5, 10, 20, 40, 60 }[i], shop.TogglePages[3].transform);
            shop.DailyRewardText[i] = Ui<Text>("DailyRewardText", r.transform);
            gm.DailyRewardLeftTime[i] = Ui<Text>("LeftTime", r.transform);
        }
        foreach (var k in new[] { ChampionshipCtrl.PlayerData.Gold, ChampionshipCtrl.PlayerData.PropNum })
            PlayerData(k.ToString(), shop.transform, k);
        var goldShop = S<GoldShopCtrl>(SceneManager.SceneName.GoldShop);
        // The gold buttons sit on the shop's page 1 but call GoldShopCtrl's methods.
        shop.goldGos = new[]
        {
            Button("BuyGold250", shop.TogglePages[1].transform, goldShop.BuyGold250).gameObject,
            Button("BuyGold500", shop.TogglePages[1].transform, goldShop.BuyGold500).gameObject,
            Button("BuyGold1000", shop.TogglePages[1].transform, goldShop.BuyGold1000).gameObject,
        };
        var menu = S<MenuCtrl>(SceneManager.SceneName.Menu);
        menu.BtnNewLiveGame = Button("BtnNewLiveGame", menu.transform, menu.NewLiveGame);
        // Registered so Driver refuses the click while the menu script disables or hides it.
        Buttons["Menu.NewLiveGame"] = menu.BtnNewLiveGame;
        // Both removeAdGo buttons call the same GameManager method with an empty string.
        menu.removeAdGo = Button("removeAdGo", menu.transform, () => Manager.MoveAdv("")).gameObject;
        set.removeAdGo = Button("removeAdGo", set.transform, () => Manager.MoveAdv("")).gameObject;
        shop.BtnsImg = new Image[4];
        string[] shopPages = { "TogglePackage", "ToggleGold", "ToggleProp", "ToggleReward" };
        for (int i = 0; i < 4; i++)
            shop.BtnsImg[i] = Ui<Image>(shopPages[i], shop.transform);
        // The four tab images also carry the toggles, so "click Shop ToggleProp" finds the toggle
        // by that name. Statistics and Record below reuse their images the same way.
        ToggleGroup(shop.transform, shopPages, new Action<bool>[] { shop.TogglePackage, shop.ToggleGold, shop.ToggleProp, shop.ToggleReward }, shop.BtnsImg);

        var theme = S<ThemeCtrl>(SceneManager.SceneName.Theme);
        theme.PageObj = new GameObject[3];
        var themes = Obj("Themes", theme.transform);
        // Theme0 and a Separator come before Theme1 to ThemeCount, all of type theme.
        Obj("Theme0", themes.transform, 0, 0, typeof(Image), typeof(Theme)).GetComponent<Theme>().Type = ThemeCtrl.Type.theme;
        Obj("Separator", themes.transform);
        for (int i = 1; i <= ThemeCtrl.ThemeCount; i++)
            Obj("Theme" + i, themes.transform, 0, 0, typeof(Image), typeof(Theme)).GetComponent<Theme>().Type = ThemeCtrl.Type.theme;
        // The BG, Front and Back pages hold ThemeCount, FrontCount and FrontCount items numbered
        // from 1, and each page starts hidden.
        var pages = new[] { ("BG", ThemeCtrl.Type.bg, ThemeCtrl.ThemeCount), ("Front", ThemeCtrl.Type.front, ThemeCtrl.FrontCount), ("Back", ThemeCtrl.Type.back, ThemeCtrl.FrontCount) };
        for (int p = 0; p < 3; p++)
        {
            theme.PageObj[p] = Obj(pages[p].Item1 + "Page", theme.transform);
            theme.PageObj[p].SetActive(false);
            for (int i = 1; i <= pages[p].Item3; i++)
                Obj(pages[p].Item1 + i, theme.PageObj[p].transform, 0, 0, typeof(Image), typeof(Theme)).GetComponent<Theme>().Type = pages[p].Item2;
        }
        // These tabs get new objects in the default row, not existing images.
        theme.ToggleArray = ToggleGroup(theme.transform, new[] { "ToggleBG", "ToggleFront", "ToggleBack" },
            new Action<bool>[] { theme.ToggleBG, theme.ToggleFront, theme.ToggleBack });
        theme.choose = Obj("choose", theme.transform).transform;

        var stats = S<StatisticsCtrl>(SceneManager.SceneName.Statistics);
        string[] statNames = { "Total", "OneCard", "ThreeCard" };
        stats.BtnsImg = statNames.Select(n => Ui<Image>(n, stats.transform)).ToArray();
        ToggleGroup(stats.transform, statNames, new Action<bool>[] { stats.Total, stats.OneCard, stats.ThreeCard }, stats.BtnsImg);
        var record = S<RecordCtrl>(SceneManager.SceneName.Record);
        string[] recordNames = { "OneCard", "ThreeCard" };
        record.BtnsImg = recordNames.Select(n => Ui<Image>(n, record.transform)).ToArray();
        ToggleGroup(record.transform, recordNames, new Action<bool>[] { record.OneCard, record.ThreeCard }, record.BtnsImg);

        var daily = S<DailyChallengeCtrl>(SceneManager.SceneName.DailyChallenge);
        var calendar = Obj("Calendar", daily.transform);
        for (int i = 0; i < 49; i++)
        {
            // A 7x7 calendar with x = i%7*90-270 and y = 200-i/7*80, so Date8 sits at (-180, 120),
            // second row, second column.
            var cell = Obj("Date" + i, calendar.transform, i % 7 * 90 - 270, 200 - i / 7 * 80, typeof(CanvasGroup), typeof(Image));
            var c = cell.AddComponent<CalendarDate>();
            c.ShowText = Ui<Text>("ShowText", cell.transform);
        }

        var success = S<SuccessCtrl>(SceneManager.SceneName.Success);
        success.rateGo = Obj("rateGo", success.transform);
        success.rateGo.SetActive(false);
        // The rate buttons are made with Ui, so here they get no Image and no listener.
        success.rateBtn = Ui<Button>("rateBtn", success.rateGo.transform);
        success.rateCloseBtn = Ui<Button>("rateCloseBtn", success.rateGo.transform);
        Buttons["Success.DoubleGold"] = Button("DoubleGold", success.transform, success.DoubleGold);
        Buttons["Success.FreeProp"] = Button("FreeProp", success.transform, success.FreeProp);
        // Btns[0] is a plain object; [1] and [2] are the registered DoubleGold and FreeProp
        // buttons.
        success.Btns = new[] { Obj("Btns0", success.transform), Buttons["Success.DoubleGold"].gameObject, Buttons["Success.FreeProp"].gameObject };

        var over = S<GameOverTipCtrl>(SceneManager.SceneName.GameOverTip);
        Buttons["GameOverTip.ShowAnswer"] = Button("ShowAnswer", over.transform, over.ShowAnswer);
        // ShowAnswer doubles as Btn_ShowObj, so hiding that object makes Driver refuse the click.
        over.Btn_ShowObj = Buttons["GameOverTip.ShowAnswer"].gameObject;
    }

    // Every Inspector field the scene leaves empty gets a blank object named after the field.
    static void FillBlanks(Transform t)
    {
        foreach (var c in t.GetComponents<Component>().ToArray())
        {
            // Walks the class and its base classes while they belong to Assembly-CSharp;
            // DeclaredOnly reads each level's own fields once.
            for (var type = c.GetType(); type != null && type.Assembly.GetName().Name == "Assembly-CSharp"; type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only the fields Unity's Inspector serializes count: public or
                    // [SerializeField], and not [HideInInspector].
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)))
                        continue;
                    if (f.FieldType.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        var old = (Array)f.GetValue(c);
                        // A non-empty array is kept as built.
                        if (old != null && old.Length > 0) continue;
                        int n;
                        // The length comes from "Class.field", then "field", else 1.
                        // BattleCtrl.Board gets three blanks, Board0 to Board2, while a Board
                        // field on another class falls back to 1.
                        if (!Lengths.TryGetValue(type.Name + "." + f.Name, out n) && !Lengths.TryGetValue(f.Name, out n)) n = 1;
                        var arr = Array.CreateInstance(f.FieldType.GetElementType(), n);
                        for (int i = 0; i < n; i++)
                            arr.SetValue(Blank(f.FieldType.GetElementType(), f.Name + i, c.transform), i);
                        f.SetValue(c, arr);
                    }
                    else if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && (UnityEngine.Object)f.GetValue(c) == null)
                        f.SetValue(c, Blank(f.FieldType, f.Name, c.transform));
                }
            }
        }
        // childCount is read on each pass, so blank children created above are filled as well.
        for (int i = 0; i < t.childCount; i++)
            FillBlanks(t.GetChild(i));
    }

    static object Blank(Type type, string name, Transform parent)
    {
        if (type == typeof(GameObject))
            return Obj(name, parent);
        if (type == typeof(Transform) || type == typeof(RectTransform))
            return Obj(name, parent).transform;
        if (typeof(Component).IsAssignableFrom(type))
        {
            // Game script types aren't created here: such fields and array elements stay null.
            if (type.Assembly.GetName().Name == "Assembly-CSharp")
                return null;
            var go = Obj(name, parent, 0, 0, type);
            // Buttons and Toggles get an Image beside them, as Button() gives.
            if (type == typeof(Button) || type == typeof(Toggle))
                go.AddComponent<Image>();
            return go.GetComponent(type);
        }
        if (type == typeof(Sprite))
            return new Sprite(name);
        // Any other object type is built with its parameterless constructor and given the field's
        // name.
        var o = (UnityEngine.Object)Activator.CreateInstance(type);
        o.name = name;
        return o;
    }
}
