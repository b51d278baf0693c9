/*
 * Runs a Klondike-style solitaire table. Start builds the 52 card objects once into InitialStack,
 * and every later deal gathers them back there, rewrites their faces and deals them to seven
 * BaseStack columns (28 cards) and RefreshStack (24). A deal is either a random draw, which is
 * recorded into CardsDeck as it goes, or the replay of a stored deck string; a stored deck also
 * carries a move string that IEPassAnim can play back. Game state (steps, score, time, undo
 * entries in HandleList, the dealing and started flags) is static and shared with other
 * controllers, but its setters write into this instance's Text fields, so Awake must set instance
 * before any of them run. Undo and most buttons are ignored while bo_Dealing is set or CacheStack
 * holds cards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using DG.Tweening.Plugins.Options;

/// <summary>
/// Scene controller for the game table. Its single live object is published through the static
/// instance field.
/// </summary>
public class GameCtrl : SceneCtrl
{
	public static GameCtrl instance;
    public static List<Cards> ListChangeCards = new List<Cards>();
    /// <summary>
    /// Stock recycles done this game. GameInit zeroes it, and Tip compares it against 2 in Vegas
    /// mode.
    /// </summary>
    public static int RefreshCardsCount=0;
    /// <summary>
    /// World-space offset between the dragged card and the pointer. Update adds it to the pointer
    /// position every frame while a card is dragged.
    /// </summary>
    public static Vector3 Offset;
    /// <summary>
    /// Pause after the stock is filled and before DealFinish is raised.
    /// </summary>
    private float DealTime = 0.2f;
    public Cards CardsPref; //Cards预制体
    public CardsTip CardTipPref;
    /// <summary>
    /// InitialStack holds every card between deals. RefreshStack is the stock, and MoveCard's 'BC'
    /// code moves cards from it to RefreshStack2. A non-empty CacheStack blocks undo and most
    /// buttons.
    /// </summary>
    public Stack InitialStack,RefreshStack,RefreshStack2,CacheStack;
    /// <summary>
    /// RecoveryStack holds the four foundation piles, each built up to 13 cards, and BaseStack the
    /// seven columns.
    /// </summary>
    public Stack[] RecoveryStack, BaseStack;
    /// <summary>
    /// One hint: the card to move and the stack it fits on.
    /// </summary>
    private class TipContent
    {
        public Cards TipCard;
        public Stack TipStack;
        public void Set(Cards _c, Stack _s)
        {
            TipCard = _c;
            TipStack = _s;
        }
    }
    /// <summary>
    /// TipList2 is rebuilt on every Tip call. TipList1 keeps the list currently being cycled, so
    /// repeated presses on an unchanged table step through its entries instead of restarting at the
    /// first.
    /// </summary>
    private List<TipContent> TipList1 = new List<TipContent>(),TipList2=new List<TipContent>();

    public GameObject Btn_RecoveryCards;
    public GameObject giftPanel;

    /// <summary>
    /// True while the current time, as ConvertDateTimeInt counts it, is at most 1800 past the
    /// EnterGameTime value saved on first launch.
    /// </summary>
    public static bool NewPlayer30
    {
        get
        {
            return MyFunction.ConvertDateTimeInt(DateTime.Now) - PlayerPrefs.GetInt("EnterGameTime") <= 1800;
        }
    }

    /// <summary>
    /// Cards drawn per stock click. A championship battle or a daily challenge imposes its own
    /// value; otherwise the saved ThreeCard setting is used, with 1 as the default. The code
    /// compares it with 1 and 3.
    /// </summary>
    public static int Draw
    {
        get
        {
            if (ChampionshipCtrl.Bo_Battle)
            {
                return ChampionshipCtrl.Draw;
            }
            else if (DailyChallengeCtrl.Bo_Daily)
            {
                return DailyChallengeCtrl.Draw;
            }
            return PlayerPrefs.GetInt("ThreeCard",1);
        }
    }

    public Text TextStep;
    public static int step = 0;
    public static int GameCancelCount=0;
    public static int GameTipCount = 0;
    public static int GameMagicCount = 0;
	public Text TextScore;
	public static int score;

    public static int vegasscore = 0;
    public Text TextTime;
	public static float gametime;
    public static float tipcd;

    public static float MoveSpeed=12;
    public static bool bo_move = false;
    public static bool bo_start=false;
    public static bool Bo_ShowPass = false;
	public Transform[] ChangeStack;
	public Transform[] Anchor;
    public static Transform TargetCard;
    /// <summary>
    /// Undo history, read from the end by CancelMove. A single character means a card was turned up
    /// in that stack. 'BC' is undone by RefreshStack2.CancelRecoveryCards. 'CB' followed by a
    /// number returns that many waste cards. Any other entry holds two stack codes and a decimal
    /// count.
    /// </summary>
    public static List<string> HandleList=new List<string>();
    /// <summary>
    /// Set while IESuccess plays. It stops the clock and lets a click skip straight to the Success
    /// scene.
    /// </summary>
    private bool Bo_SuccessAnim=false;
    public GameObject[] HideObj, ShowObj;
    public GameObject BtnFinish, ForbidenClick, FinishTimeObj;
    public Transform[] MoveTran;
    public Text FinishTimeText;
    /// <summary>
    /// Seconds left on the battle finish countdown shown in FinishTimeText.
    /// </summary>
    public static int FinishTime;
    public GameObject[] PropBtnNum;
    public Transform TypeTip, FunctionBoard, RankBtn;
    private bool bo_showboard = false;
    /// <summary>
    /// Setting the step count also zeroes TipCD, so every move or undo restarts the idle timer that
    /// triggers an automatic hint.
    /// </summary>
    public static int Step
    {
        get
        {
            return step;
        }
        set
        {
            step = value;
            TipCD = 0;
            instance.TextStep.text = value.ToString();
        }
    }
    public Text TypeText, DateText;
    public Image TypeImg;
    public Sprite[] TypeSp;
    public CanvasGroup PassBtnsCG;
    public GameObject[] RedTip;
    /// <summary>
    /// Events for other objects. DealFinish is raised at the end of every deal. CheckMove is raised
    /// before DealCards gathers cards and on each undo. ChangeCardsEvent is raised by ChangeCards.
    /// </summary>
    public static Action DealFinish, CheckMove, ChangeCardsEvent;
    public Transform TypeTran;
    public CanvasGroup DailyTipCG,TipBtnCG;

    /// <summary>
    /// Index into the stored deck arrays for the current live or daily deal. IEPassAnim and
    /// Bo_HasAnswer read the same index.
    /// </summary>
    private int CardsGroupID;
    /// <summary>
    /// Position within TipList1 of the next hint to show.
    /// </summary>
    private int TipCount;
    /// <summary>
    /// Seconds between replayed solution moves, set by the speed buttons.
    /// </summary>
    private float AnimSpeed;
    private bool Bo_AnimPause;

    /// <summary>
    /// The score is stored in every mode but only written to the label outside Vegas mode, where
    /// VegasScore owns the label.
    /// </summary>
    public static int Score
    {
        get
        {
            return score;
        }
        set
        {
            score = value;
            if (!SetCtrl.VegasMode)
            {         
                instance.TextScore.text = value.ToString();
            }
        }
    }

    public static int VegasScore
    {
        get
        {
            return vegasscore;
        }
        // Only acts in Vegas mode. With a running total, each change made during play adds its
        // difference to the saved total: going from -52 to -47 adds 5. The label then shows the
        // total, for example "$" followed by the total. Without a running total the label shows
        // this game's value.
        set
        {
            if (SetCtrl.VegasMode)
            {
                if (SetCtrl.VegasTotal)
                {
                    // Before a deal starts bo_start is false, so GameInit's -52 never reaches the
                    // total through this path; GameInit deducts it directly.
                    if (bo_start)
                    {
                        VegasTotalScore += (value - vegasscore);
                    }
                    instance.TextScore.text = "$" + VegasTotalScore;
                }
                else
                {
                    instance.TextScore.text = "$" + value;
                }
                vegasscore = value;
            }
        }
    }

    public static int VegasTotalScore
    {
        get
        {
            return PlayerPrefs.GetInt("VegasTotalScore", 0);
        }
        set
        {
            PlayerPrefs.SetInt("VegasTotalScore", value);
        }
    }

    public static float GameTime
    {
        get
        {
            return gametime;
        }
        set
        {
            gametime = value;
            // Shows minutes and seconds with two digits each: 125.7 gives "02:05".
            instance.TextTime.text = ((int)value / 60).ToString("00") + ":" + ((int)value % 60).ToString("00");
        }
    }

    public static float TipCD
    {
        get
        {
            return tipcd;
        }
        set
        {          
            // Values above 7 are not stored. They fire an automatic, silent hint, and Tip normally
            // sets the timer back to 0.
            if (value > 7)
            {
                instance.Tip(false);
            }
            else
            {
                tipcd = value;
            }
        }
    }

    /// <summary>
    /// Publishes this object for the static members, whose setters write into its Text fields.
    /// </summary>
    void Awake()
	{
		instance=this;
	}

    /// <summary>
    /// Moves the four ChangeStack transforms between the two anchors and sets their x positions for
    /// right- or left-handed play. RefreshStack2 then re-lays its cards for the new place.
    /// </summary>
    public void CheckLeftHand()
    {
        if (!SetCtrl.LeftHand)
        {
            ChangeStack[0].SetParent(Anchor[0]);
            ChangeStack[0].SetLocalPositionX(336);
            ChangeStack[1].SetParent(Anchor[1]);
            ChangeStack[1].SetLocalPositionX(266);
            ChangeStack[2].SetParent(Anchor[1]);
            ChangeStack[2].SetLocalPositionX(160);
            ChangeStack[3].SetParent(Anchor[1]);
            ChangeStack[3].SetLocalPositionX(266);
        }
        else
        {
            ChangeStack[0].SetParent(Anchor[1]);
            ChangeStack[0].SetLocalPositionX(-84);
            ChangeStack[1].SetParent(Anchor[0]);
            ChangeStack[1].SetLocalPositionX(386);
            ChangeStack[2].SetParent(Anchor[0]);
            ChangeStack[2].SetLocalPositionX(497);
            ChangeStack[3].SetParent(Anchor[0]);
            ChangeStack[3].SetLocalPositionX(386);
        }

        RefreshStack2.CheckCardPos();
    }

    /// <summary>
    /// The clock label shows only in time mode, but Update keeps counting GameTime either way.
    /// </summary>
    public void CheckTimeMode()
    {
        if (SetCtrl.TimeMode)
        {
            TextTime.gameObject.SetActive(true);
        }
        else
        {
            TextTime.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Saved index of the easy deck in use. Bo_EasyGroup compares it with the last entry of
    /// DataManager.EasyCardsGroup.
    /// </summary>
    public static int EasyGroupID
    {
        get
        {
            return PlayerPrefs.GetInt("EasyGroupID", 0);
        }
        set
        {
            PlayerPrefs.SetInt("EasyGroupID", value);
        }
    }

    public static bool bo_easygroup = true;
    /// <summary>
    /// Easy decks are never used in Vegas mode, or once EasyGroupID points at the last entry of
    /// DataManager.EasyCardsGroup. Otherwise the bo_easygroup flag decides.
    /// </summary>
    public static bool Bo_EasyGroup
    {
        get
        {
            if (SetCtrl.VegasMode)
            {
                return false;
            }
            else if(EasyGroupID == DataManager.EasyCardsGroup.Length - 1)
            {
                return false;
            }
            return bo_easygroup;
        }
        set
        {
            bo_easygroup = value;
        }
    }

    /// <summary>
    /// Suits 1 to 4 times points 1 to 13 gives the 52 card objects. Every later deal reuses these
    /// objects, either rewriting their faces or drawing them at random.
    /// </summary>
    void Start()
	{
        CheckLeftHand();

        CheckTimeMode();

        for (int _i = 0; _i < 4; _i++)
        {
            for (int _j = 1; _j < 14; _j++)
            {
                Cards _card = Instantiate(CardsPref, InitialStack.transform.position, Quaternion.identity);
                _card.Set((Cards.SuitType)(_i + 1), _j);
                InitialStack.AddCards(_card);
            }
        }

        ThemeCtrl.CheckTheme();

        GameInit();

        // With no FirstGame key this is treated as a first launch. The start time is saved for
        // NewPlayer30, the Explain scene opens, and a fixed deck string is replayed through
        // IEReDeal, so this first game deals the same layout every time.
        if (!PlayerPrefs.HasKey("FirstGame"))
        {
            PlayerPrefs.SetInt("EnterGameTime", MyFunction.ConvertDateTimeInt(DateTime.Now));
            SceneManager.instance.OpenScene(SceneManager.SceneName.Explain);
            CommentCtrl.Bo_Show = false;
            CardsDeck = "K2K334243231511183J343416212Q461J48414T4K49363K182J2912272Q3T1137494T37364Q19223Q2522142J1T2715453448133";
            TypeInit(1);
            StartCoroutine(IEReDeal());
        }
        else
        {
            CommentCtrl.Bo_Show = !CommentCtrl.AlreadyComment;
            // GameTypeID, saved by TypeInit, picks the kind of deal: 0 deals randomly and anything
            // else uses a stored live deck. Vegas mode always reads 0.
            if (GameTypeID == 0)
            {
                StartCoroutine(IEDeal());
            }
            else
            {
                StartCoroutine(IEDealLive());
            }
        }
    }

    void OnEnable()
    {
        // Refreshes the daily-reward dot each time the table becomes active.
        RedTip[3].SetActive(ShopCtrl.Bo_GetDailyReward);
    }

    public override void OpenScene()
    {
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (bo_move && bo_start)
        {
            // While dragging, the card follows the pointer in world space, kept at the grab
            // offset.
            TargetCard.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + Offset;
        }

        if (bo_start && !Bo_SuccessAnim)
        {
            // The clock and the idle-hint timer run only between the end of a deal and the win
            // animation. The hint timer also pauses while dragging, outside the Game scene, or
            // when ShowTip is off.
            GameTime += Time.deltaTime;
            if (SetCtrl.ShowTip && !bo_move && SceneManager.CurrentScene == SceneManager.SceneName.Game)
            {
                TipCD += Time.deltaTime;
            }
        }

        if (Input.GetMouseButtonDown(0) && Bo_SuccessAnim)
        {
            // A click during IESuccess cuts it short. Stopping it by name works because
            // SuccessAnim started the coroutine with its name string.
            Bo_SuccessAnim = false;
            StopCoroutine("IESuccess");
            SceneManager.instance.OpenScene(SceneManager.SceneName.Success);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TJApp.Quit();
        }
    }

    public void SuccessAnim()
    {
        // Hides the collect-all button and blocks clicks before the win animation starts.
        Btn_RecoveryCards.SetActive(false);
        SceneManager.instance.ForbidClick(true);
        StartCoroutine("IESuccess");
    }

    IEnumerator IESuccess()
    {
        // Range on ints excludes the upper bound, so this picks style 0, 1 or 2.
        int AnimID = UnityEngine.Random.Range(0, 3);
        Bo_SuccessAnim = true;

        yield return new WaitForSeconds(1);

        Bo_ShowBoard = true;

        // Every style reads indexes 0 to 12 of each RecoveryStack, so all four piles must be full.
        // Style 0 sends one card every 0.1 s, top card first, from pile 3 down to pile 0, with a
        // 0.3 s pause between piles.
        if (AnimID == 0)
        {
            for (int i = 3; i >= 0; i--)
            {
                for (int j = 12; j >= 0; j--)
                {
                    RecoveryStack[i].CardsList[j].SuccessAnim(AnimID);
                    yield return new WaitForSeconds(0.1f);
                }
                yield return new WaitForSeconds(0.3f);
            }
        }
        else if (AnimID == 1)
        {
            // Style 1 starts all 13 cards of a pile at once, with piles 0.1 s apart, then allows
            // 2.5 s for them to finish.
            for (int i = 3; i >= 0; i--)
            {
                for (int j = 0; j < 13; j++)
                {
                    RecoveryStack[i].CardsList[j].SuccessAnim(AnimID);
                }
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(2.5f);
        }
        else if (AnimID == 2)
        {
            // Style 2 sends one card every 0.05 s with no pause between piles, then waits 1.5 s.
            for (int i = 3; i >= 0; i--)
            {
                for (int j = 12; j >= 0; j--)
                {
                    RecoveryStack[i].CardsList[j].SuccessAnim(AnimID);
                    yield return new WaitForSeconds(0.05f);
                }
            }
            yield return new WaitForSeconds(1.5f);
        }

        yield return new WaitForSeconds(2);

        // The flag is cleared before the scene switch, so the click-to-skip check in Update no
        // longer fires.
        Bo_SuccessAnim = false;
        SceneManager.instance.OpenScene(SceneManager.SceneName.Success);
    }

    public bool Bo_ShowBoard
    {
        get
        {
            return bo_showboard;
        }
        set
        {
            // In a championship battle only the flag changes. Otherwise TypeTip, FunctionBoard and
            // RankBtn slide in or out over 0.2 s.
            bo_showboard = value;

            if (!ChampionshipCtrl.Bo_Battle)
            {
                // Killing running tweens first lets a quick second toggle take over from a
                // half-finished slide, instead of two tweens driving the same transform.
                TypeTip.DOKill();
                FunctionBoard.DOKill();
                RankBtn.DOKill();

                if (value)
                {
                    TypeTip.DOLocalMoveX(-266, 0.2f);
                    FunctionBoard.DOLocalMoveY(0, 0.2f);
                    RankBtn.DOLocalMoveX(288, 0.2f);
                }
                else
                {
                    TypeTip.DOLocalMoveX(-600, 0.2f).SetEase(Ease.Linear);
                    FunctionBoard.DOLocalMoveY(-250, 0.2f).SetEase(Ease.Linear);
                    RankBtn.DOLocalMoveX(650, 0.2f).SetEase(Ease.Linear);
                }
            }
        }
    }

    public void CheckPropBtn()
    {
        // Leaves exactly one of badges 0 and 1 on, chosen by whether magic props remain, and one
        // of badges 2 and 3, chosen by whether change-card uses remain.
        PropBtnNum[0].SetActive(false);
        PropBtnNum[1].SetActive(false);
        PropBtnNum[2].SetActive(false);
        PropBtnNum[3].SetActive(false);

        if (ChampionshipCtrl.PropNum > 0)
        {
            PropBtnNum[0].SetActive(true);
        }
        else
        {
            PropBtnNum[1].SetActive(true);
        }

        if (GameManager.ChangeCardsNum > 0)
        {
            PropBtnNum[2].SetActive(true);
        }
        else
        {
            PropBtnNum[3].SetActive(true);
        }
    }

    public void StartReadFinishTime()
    {
        // A 75-second countdown shows as "01:15". The first tick comes after one second and
        // repeats every second after that.
        FinishTime = 75;
        FinishTimeText.text = (FinishTime / 60).ToString("00") + ":" + (FinishTime % 60).ToString("00");
        FinishTimeObj.SetActive(true);
        InvokeRepeating("ReadFinishTime", 1, 1);
    }

    public void FinishReadFinishTime()
    {
        // Stops the repeating tick and closes Shop, ChooseTip and FinishTip before BattleFinish
        // opens.
        CancelInvoke("ReadFinishTime");
        SceneManager.instance.CloseScene(SceneManager.SceneName.Shop);
        SceneManager.instance.CloseScene(SceneManager.SceneName.ChooseTip);
        SceneManager.instance.CloseScene(SceneManager.SceneName.FinishTip);
        SceneManager.instance.OpenScene(SceneManager.SceneName.BattleFinish);
    }

    private void ReadFinishTime()
    {
        // Each tick removes one second, so 75 ticks reach 0 and finish the battle automatically.
        FinishTime--;
        FinishTimeText.text = (FinishTime / 60).ToString("00") + ":" + (FinishTime % 60).ToString("00");
        if (FinishTime == 0)
        {
            FinishReadFinishTime();
        }
    }

    public void CheckUI()
    {
        // Battle layout shows ShowObj, hides HideObj and moves MoveTran to the lower positions.
        // The normal layout does the reverse.
        BtnFinish.SetActive(false);
        for (int _i = 0; _i < HideObj.Length; _i++)
        {
            HideObj[_i].SetActive(!ChampionshipCtrl.Bo_Battle);
        }
        for (int _i = 0; _i < ShowObj.Length; _i++)
        {
            // Turning each object off before setting its final state means an object that was
            // already on is disabled and enabled again in battle, so its OnEnable runs once more.
            ShowObj[_i].SetActive(false);
            ShowObj[_i].SetActive(ChampionshipCtrl.Bo_Battle);
        }
        if (!ChampionshipCtrl.Bo_Battle)
        {
            MoveTran[0].SetLocalPositionY(337);
            MoveTran[1].SetLocalPositionY(-48.8f);
            MoveTran[2].SetLocalPositionY(-48.8f);
            MoveTran[3].SetLocalPositionY(-48.8f);
            MoveTran[4].SetLocalPositionY(-48.8f);
        }
        else
        {
            CheckPropBtn();
            MoveTran[0].SetLocalPositionY(150f);
            MoveTran[1].SetLocalPositionY(-236);
            MoveTran[2].SetLocalPositionY(-236);
            MoveTran[3].SetLocalPositionY(-236);
            MoveTran[4].SetLocalPositionY(-236);
        }
    }

    /// <summary>
    /// Deck of the current game as 52 two-character entries (104 characters): a point character (1
    /// to 9, T, J, Q or K) followed by a suit digit. The first 28 entries fill the base stacks in
    /// deal order and the last 24 fill the stock, which lets IEReDeal replay the same deal.
    /// </summary>
    public static string CardsDeck;

    IEnumerator IEDeal()
    {
        // An easy deck is labelled as a random game but is replayed from its stored string.
        if (Bo_EasyGroup)
        {
            TypeInit(0);
            CardsDeck = DataManager.GetEasyCardsGroup();
            StartCoroutine(IEReDeal());
        }
        else
        {
            AudioManager.Play(1);

            TypeInit(0);

            bo_Dealing = true;

            // Cleared so the loop below can record each card as it is drawn.
            CardsDeck = string.Empty;
            //BaseStack
            int _n1 = -1, _n2 = 0;
            // The indexes walk a triangle. Cards 0 to 6 go to stacks 0 to 6. At card 7, _n1 passes
            // 6, so _n2 becomes 1 and cards 7 to 12 go to stacks 1 to 6, and so on. Stack k ends
            // up with k+1 cards, 28 in total.
            for (int i = 0; i < 28; i++)
            {
                _n1++;
                if (_n1 > 6)
                {
                    _n2++;
                    _n1 = _n2;
                }

                Cards _c = InitialStack.GetRandomCard();
                _c.transform.SetSiblingIndex(51 - i);
                Stack _s = BaseStack[_n1];
                _s.AddCards(_c);

                // Entries are recorded in the order IEReDeal reads them: a queen of suit 3 appends
                // "Q3", and an ace of suit 2 appends "12".
                CardsDeck += PointToStr(_c.Point) + (int)_c.Suit;

                yield return new WaitForSeconds(0.03f);
            }

            //刷新牌
            for (int i = 0; i < 24; i++)
            {
                // The remaining 24 cards go to the stock, one per frame, because yielding a plain
                // number waits one frame.
                Cards _c = InitialStack.GetRandomCard();
                RefreshStack.AddCards(_c);
                CardsDeck += PointToStr(_c.Point) + (int)_c.Suit;
                yield return 1;
            }

            yield return new WaitForSeconds(DealTime);
            // Listeners hear that the deal is finished 0.2 s before input unlocks.
            DealFinish();

            yield return new WaitForSeconds(0.2f);


            // Only now do buttons and the clock start. bo_Dealing blocks the buttons, and bo_start
            // gates the clock and dragging.
            bo_Dealing = false;
            bo_start = true;
        }
    }

    /// <summary>
    /// Replays CardsDeck by rewriting the faces of the 52 cards in InitialStack's list order, then
    /// dealing them in that same order. InitialStack must hold all 52 cards, as it does after Start
    /// or DealCards.
    /// </summary>
    IEnumerator IEReDeal()
    {
        // In solution-playback mode the side boards are hidden before the replay starts.
        if (Bo_ShowPass)
        {
            Bo_ShowBoard = false;
        }
        AudioManager.Play(1);

        bo_Dealing = true;

        for (int _i = 0; _i < 52; _i++)
        {
            // Each entry is parsed as point then suit: "T4" gives point 10 and suit 4, and "73"
            // gives point 7 and suit 3.
            string _str = CardsDeck.Substring(_i * 2, 2);
            Cards.SuitType _suit = (Cards.SuitType)int.Parse(_str.Remove(0, 1));
            int _point = 0;
            switch (_str.Remove(1))
            {
                case "T":
                    _point = 10;
                    break;
                case "J":
                    _point = 11;
                    break;
                case "Q":
                    _point = 12;
                    break;
                case "K":
                    _point = 13;
                    break;
                default:
                    _point = int.Parse(_str.Remove(1));
                    break;
            }
            InitialStack.CardsList[_i].Set(_suit, _point);
        }

        //BaseStack
        int n1 = -1, n2 = 0;
        // Same triangular layout as IEDeal, so stack k receives k+1 cards.
        for (int i = 0; i < 28; i++)
        {
            n1++;
            if (n1 > 6)
            {
                n2++;
                n1 = n2;
            }

            // GetFirstCard takes cards in list order, so the i-th entry of CardsDeck lands exactly
            // where IEDeal dealt its i-th card.
            Cards c = InitialStack.GetFirstCard();
            c.transform.SetSiblingIndex(51 - i);
            Stack s = BaseStack[n1];
            s.AddCards(c);

            yield return new WaitForSeconds(0.03f);
        }

        //刷新牌
        for (int i = 0; i < 24; i++)
        {
            Cards c = InitialStack.GetFirstCard();

            RefreshStack.AddCards(c);

            yield return 1;
        }

        yield return new WaitForSeconds(DealTime);
        DealFinish();

        yield return new WaitForSeconds(0.2f);

        bo_Dealing = false;
        bo_start = true;
        // In solution-playback mode the stored solution starts once the table is live. It is
        // started by name.
        if (Bo_ShowPass)
        {
            StartCoroutine("IEPassAnim");
        }
    }

    /// <summary>
    /// An _id of -1 means a live game on a random stored deck. Any other value is the deck index of
    /// a daily challenge.
    /// </summary>
    IEnumerator IEDealLive(int _id = -1)
    {
        // The easy-deck shortcut applies only to random live games in one-card draw.
        if (_id == -1 && Bo_EasyGroup && Draw == 1)
        {
            TypeInit(1);
            CardsDeck = DataManager.GetEasyCardsGroup();
            StartCoroutine(IEReDeal());
            yield break;
        }

        AudioManager.Play(1);

        bo_Dealing = true;

        if (_id == -1)
        {
            TypeInit(1);
            // Integer Range excludes the upper bound, so the index is 400 to 2999.
            CardsGroupID = UnityEngine.Random.Range(400, 3000);
        }
        else
        {
            TypeInit(2);
            CardsGroupID = _id;
        }

        // Separate deck arrays are kept for one-card and three-card draw, so the same index gives
        // a different deal in each mode.
        if (Draw == 1)
        {
            CardsDeck = DataManager.CardsGroup1Array[CardsGroupID].deck;
        }
        else
        {
            CardsDeck = DataManager.CardsGroup3Array[CardsGroupID].deck;
        }

        for (int _i = 0; _i < 52; _i++)
        {
            string _str = CardsDeck.Substring(_i * 2, 2);
            Cards.SuitType _suit = (Cards.SuitType)int.Parse(_str.Remove(0, 1));
            int _point = 0;
            switch (_str.Remove(1))
            {
                case "T":
                    _point = 10;
                    break;
                case "J":
                    _point = 11;
                    break;
                case "Q":
                    _point = 12;
                    break;
                case "K":
                    _point = 13;
                    break;
                default:
                    _point = int.Parse(_str.Remove(1));
                    break;
            }
            InitialStack.CardsList[_i].Set(_suit, _point);
        }

        //BaseStack
        int n1 = -1, n2 = 0;
        for (int i = 0; i < 28; i++)
        {
            n1++;
            if (n1 > 6)
            {
                n2++;
                n1 = n2;
            }

            Cards c = InitialStack.GetFirstCard();
            c.transform.SetSiblingIndex(51 - i);
            Stack s = BaseStack[n1];
            s.AddCards(c);

            yield return new WaitForSeconds(0.03f);
        }

        //刷新牌
        for (int i = 0; i < 24; i++)
        {
            Cards c = InitialStack.GetFirstCard();

            RefreshStack.AddCards(c);

            yield return 1;
        }

        yield return new WaitForSeconds(DealTime);
        DealFinish();

        yield return new WaitForSeconds(0.2f);

        bo_Dealing = false;
        bo_start = true;
    }

    /// <summary>
    /// True when the current deal is stored deal CardsGroupID of this draw mode, the only deals
    /// IEPassAnim has a solution for; random and easy deals have none.
    /// </summary>
    public bool Bo_HasAnswer
    {
        get { return CardsDeck == (Draw == 1 ? DataManager.CardsGroup1Array : DataManager.CardsGroup3Array)[CardsGroupID].deck; }
    }

    IEnumerator IEPassAnim()
    {
        // Plays the stored solution for CardsGroupID in the current draw mode as 3-character moves
        // passed to MoveCard. A 30-character string gives 10 moves.
        string str="";
        if (Draw == 1)
        {
            str = DataManager.CardsGroup1Array[CardsGroupID].solution;
        }
        else
        {
            str = DataManager.CardsGroup3Array[CardsGroupID].solution;
        }

        // Playback starts at the slow speed and unpaused, with its buttons fading in over 0.5 s.
        LowSpeed();
        PassBtnsCG.alpha = 0;
        PassBtnsCG.gameObject.SetActive(true);
        PassBtnsCG.DOFade(1, 0.5f);

        yield return new WaitForSeconds(0.5f);

        int i = 0, n = str.Length / 3;
        while (i < n)
        {
            // While paused the loop still waits AnimSpeed on each pass, so playback resumes within
            // one interval after a speed button is pressed.
            if (!Bo_AnimPause)
            {
                string s = str.Substring(i * 3, 3);
                MoveCard(s);
                i++;
            }
            yield return new WaitForSeconds(AnimSpeed);
        }

        yield return new WaitForSeconds(1);

        SceneManager.instance.OpenScene(SceneManager.SceneName.ExitAnimTip);
    }

    private void MoveCard(string str)
    {
        // A move has three characters: source stack code, target stack code and a count. For
        // example, "253" moves from BaseStack[2] to BaseStack[5] with count 3.
        Stack s1 = GetStack(str.Substring(0, 1)), s2 = GetStack(str.Substring(1, 1));
        int count = 0;

        // The count is one base-16 digit: 1 to 9, then A to F for 10 to 15.
        switch (str.Substring(2, 1))
        {
            case "1":
                count = 1;
                break;
            case "2":
                count = 2;
                break;
            case "3":
                count = 3;
                break;
            case "4":
                count = 4;
                break;
            case "5":
                count = 5;
                break;
            case "6":
                count = 6;
                break;
            case "7":
                count = 7;
                break;
            case "8":
                count = 8;
                break;
            case "9":
                count = 9;
                break;
            case "A":
                count = 10;
                break;
            case "B":
                count = 11;
                break;
            case "C":
                count = 12;
                break;
            case "D":
                count = 13;
                break;
            case "E":
                count = 14;
                break;
            case "F":
                count = 15;
                break;
        }

        // A move into the stock is a recycle. It is handled by RefreshStack.RecoveryCards, and the
        // count is not used.
        if (s2 == RefreshStack)
        {
            RefreshStack.RecoveryCards();
        }
        else
        {
            // A stock draw of several cards, as in three-card draw, moves the stock's top card
            // count times, one card at a time.
            if (str.StartsWith("BC") && count > 1)
            {
                for (int _i = 0; _i < count; _i++)
                {
                    s1.CardsList[s1.CardsList.Count - 1].MoveStackTo(s2, false);
                }
            }
            else
            {
                // Otherwise MoveStackTo is called on the card that sits count places from the top
                // of the source: count 3 picks the third card from the top.
                s1.CardsList[s1.CardsList.Count - count].MoveStackTo(s2, false);
            }
        }
    }

    private void CancelMove(string str)
    {
        // A one-character entry undoes a turn-up in that stack.
        if (str.Length == 1)
        {
            GetStack(str).CloseLastCard();
            HandleList.RemoveAt(HandleList.Count - 1);
            // The recursion then undoes the entry below, so a turn-up and the move that exposed
            // the card are reverted together. An earlier entry must exist for this to work.
            CancelMove(HandleList[HandleList.Count - 1]);
        }
        else if (str == "BC")
        {
            // A stock draw is undone with a step decrement, which offsets the increment
            // CancelHandle made, so the step count stays the same.
            Step--;
            RefreshStack2.CancelRecoveryCards();
            HandleList.RemoveAt(HandleList.Count - 1);
        }
        else
        {
            Stack s1 = GetStack(str.Substring(0, 1)), s2 = GetStack(str.Substring(1, 1));
            // Unlike MoveCard, the count here is the decimal text of everything after the two
            // stack codes, so it can have more than one digit.
            int count = int.Parse(str.Substring(2));
            Cards c = s1.CardsList[s1.CardsList.Count - count];

            c.MoveStackTo(s2,false);
            c.MoveCount -= 1;
            HandleList.RemoveAt(HandleList.Count - 1);
        }
    }

    /// <summary>
    /// Inverse of the point parsing in IEReDeal: 1 to 9 stay digits, and 10, 11 and 12 become T, J
    /// and Q. Any larger value gives K.
    /// </summary>
    private string PointToStr(int point)
    {
        if (point < 10)
        {
            return point.ToString();
        }
        else if (point == 10)
        {
            return "T";
        }
        else if (point == 11)
        {
            return "J";
        }
        else if (point == 12)
        {
            return "Q";
        }
        return "K";
    }

    private Stack GetStack(string str)
    {
        switch (str)
        {
            case "7":
            case "8":
            case "9":
                // Codes '7', '8' and '9' become foundations 0, 1 and 2 by subtracting 7. 'A' is
                // foundation 3, 'B' the stock and 'C' RefreshStack2.
                return RecoveryStack[int.Parse(str) - 7];

            case "A":
                return RecoveryStack[3];

            case "B":
                return RefreshStack;

            case "C":
                return RefreshStack2;

            default:
                // Any other code is parsed as a base stack index, '0' to '6'.
                return BaseStack[int.Parse(str)];
        }
    }

    public Stack FindClosetStack(Cards _card)
    {
        // Picks the drop target nearest to a released card within 2.2 world units. Base stacks are
        // measured from their last card position, foundations from the stack itself, and
        // RefreshStack2 counts only when the card came from it. Strict comparisons keep the
        // earlier candidate on a tie. With nothing in range, the card's LastStack is returned.
        Stack _target = null;

        float _dis = 100;
        for (int i = 0; i < 7; i++)
        {
            float _d = (_card.transform.position - BaseStack[i].GetLastCardPos()).magnitude;
            if (_d < 2.2f)
            {
                if (_d < _dis)
                {
                    _dis = _d;
                    _target = BaseStack[i];
                }
            }
        }

        for (int i = 0; i < 4; i++)
        {
            float _d = (_card.transform.position - RecoveryStack[i].transform.position).magnitude;
            if (_d < 2.2f)
            {
                if (_d < _dis)
                {
                    _dis = _d;
                    _target = RecoveryStack[i];
                }
            }
        }

        if (_card.LastStack.Type == Stack.StackType.Refresh2)
        {
            float _d = (_card.transform.position - RefreshStack2.transform.position).magnitude;
            if (_d < 2.2f)
            {
                if (_d < _dis)
                {
                    _dis = _d;
                    _target = RefreshStack2;
                }
            }
        }
       
        if (_target != null) { return _target; }
        return _card.LastStack;
    }

    private void GameInit()
    {
        // bo_start is cleared first, which stops the clock and keeps the Vegas deduction below out
        // of the VegasScore setter.
        bo_start = false;
        Bo_ShowBoard = true;
        Btn_RecoveryCards.SetActive(false);
        FinishTimeObj.SetActive(false);

        // Undo history and the per-game counters are emptied. Step = 0 also zeroes the hint timer.
        HandleList.Clear();
        Step = 0;
        GameTipCount = 0;
        GameCancelCount = 0;
        GameMagicCount = 0;

        // Each Vegas game costs 52. With a running total, the 52 is taken straight off the saved
        // total, and the per-game score starts at -52.
        if (SetCtrl.VegasMode)
        {
            if (SetCtrl.VegasTotal)
            {
                VegasTotalScore = VegasTotalScore - 52;
            }
            VegasScore = -52;
        }
        else
        {
            Score = 0;
        }

        GameTime = 0;
        GameAddSet.instance.isBanner = false;

        RefreshCardsCount = 0;

        StatisticsCtrl.ReFresh(false, 0, 0, 0);


        // Daily challenge 2 dims the hint button, and Tip returns at once for that challenge.
        if (DailyChallengeCtrl.Bo_Daily&&DailyChallengeCtrl.ChallengeID==2)
        {
            TipBtnCG.alpha = 0.5f;
        }
        else
        {
            TipBtnCG.alpha = 1;
        }

        CheckTip();
    }

    public void CheckTip()
    {
        System.DateTime dt = DateTime.Now;
        // Dot 0 shows when any of the four championship cooldowns is 0. Dot 2 shows with at least
        // 200 Gold and an unowned theme. Dot 3 follows the daily shop reward.
        if (ChampionshipCtrl.Challenge1CD == 0 || ChampionshipCtrl.Challenge2CD == 0 || ChampionshipCtrl.Challenge3CD == 0 || ChampionshipCtrl.Challenge4CD == 0)
        {
            RedTip[0].SetActive(true);
        }
        else
        {
            RedTip[0].SetActive(false);
        }

        if (PlayerPrefs.GetInt("Medal" + DailyChallengeCtrl.DateKey(dt.Year, dt.Month, dt.Day), 0) < 3)
        {
            RedTip[1].SetActive(false);
        }
        else
        {
            RedTip[1].SetActive(false);
        }

        if (ChampionshipCtrl.Gold >= 200 && ThemeCtrl.OwnThemeCount < ThemeCtrl.ThemeCount)
        {
            RedTip[2].SetActive(true);
        }
        else
        {
            RedTip[2].SetActive(false);
        }

        RedTip[3].SetActive(ShopCtrl.Bo_GetDailyReward);
    }

    public static int GameTypeID
    {
        // Saved kind of game: 0 for random, 1 for live. Vegas mode always reads 0. TypeInit writes
        // it only for ids 0 and 1, so a daily challenge leaves the previous value.
        get
        {
            if (SetCtrl.VegasMode)
            {
                return 0;
            }
            return PlayerPrefs.GetInt("GameTypeID", 1);
        }
        set
        {
            PlayerPrefs.SetInt("GameTypeID", value);
        }
    }

    public static string CurrentLvName = string.Empty;

    private void TypeInit(int id)
    {
        // Reports the level start or failure for a new deal. Outside battles it also sets the type
        // label and plays its slide-and-flash animation. The id is 0 for random, 1 for live and 2
        // for daily, matching the indexes of TypeSp. A level still recorded in CurrentLvName is
        // reported as failed and cleared before the new one starts.
        if (!string.IsNullOrEmpty(CurrentLvName))
        {
            LORMEMEX.FailLevel(CurrentLvName);
            CurrentLvName = string.Empty;
        }
        // In battles only the level start, chosen by BattleID, is reported; the label and
        // animation are left untouched.
        if (ChampionshipCtrl.Bo_Battle)
        {
            switch (ChampionshipCtrl.BattleID)
            {
                case 1:
                    LORMEMEX.StartLevel("Level_1cards_two_player");
                    break;
                case 2:
                    LORMEMEX.StartLevel("Level_1cards_four_player");
                    break;
                case 3:
                    LORMEMEX.StartLevel("Level_3cards_two_player");
                    break;
                case 4:
                    LORMEMEX.StartLevel("Level_3cards_four_player");
                    break;
            }
            return;
        }
        // Vegas mode shows its own label and starts no level, but still plays the animation for
        // the given id.
        if (SetCtrl.VegasMode)
        {
            TypeText.text = "维加斯计分";
        }
        else
        {
            switch (id)
            {
                case 0:
                    TypeText.text = "随机牌局";
                    GameTypeID = 0;
                    LORMEMEX.StartLevel("Level_New_game");
                    break;
                case 1:
                    TypeText.text = "活局牌局";
                    GameTypeID = 1;
                    LORMEMEX.StartLevel("Level_Activity_game");
                    break;
                case 2:
                    TypeText.text = "每日挑战";
                    DateText.text = string.Format("{0}-{1}-{2}", DailyChallengeCtrl.ChallengeYear, DailyChallengeCtrl.ChallengeMonth,DailyChallengeCtrl.ChallengeDay);
                    // Two yoyo loops fade the daily tip in over 1 s and back out over 1 s.
                    DailyTipCG.DOFade(1, 1).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutCubic);
                    GameManager.instance.CancelInvoke("DailyTip");
                    LORMEMEX.StartLevel("Level_Daily_challenge" + DailyChallengeCtrl.ChallengeID);
                    break;
            }
            
        }
        TypeText.GetComponent<LanguageCtrl>().ReCheck();

        // Running slides are killed first, so the slide always restarts at -450 and takes 1 s to
        // reach -318.
        TypeTran.DOKill();
        TypeTran.SetLocalPositionX(-450);
        TypeImg.sprite = TypeSp[id];
        TypeImg.SetNativeSize();
        // A white copy of the icon, parented to it, grows to 1.5 times its size and fades out over
        // 0.5 s once the slide ends, then is destroyed.
        Image InsTypeImg = Instantiate(TypeImg, TypeImg.transform.position, Quaternion.identity);
        InsTypeImg.color = Color.white;
        InsTypeImg.transform.SetParent(TypeImg.transform);
        InsTypeImg.transform.localScale = Vector3.one;
        TypeTran.DOLocalMoveX(-318, 1).OnComplete(delegate {
            InsTypeImg.transform.DOScale(Vector3.one*1.5f, 0.5f);
            InsTypeImg.DOFade(0, 0.5f).OnComplete(delegate {
                Destroy(InsTypeImg.gameObject);
            });
        });
    }

    public void DealCards(int mode = 0, int id = -1)
    {
        // Mode 0 deals randomly, mode 1 uses a stored deck (id -1 for a live game, otherwise a
        // daily index), and mode 2 replays CardsDeck. Mode 2 keeps the daily flag; the other modes
        // set it from whether id is -1.
        if (mode != 2)
        {
            if (id == -1)
            {
                DailyChallengeCtrl.Bo_Daily = false;
            }
            else
            {
                DailyChallengeCtrl.Bo_Daily = true;
            }
        }        

        GameInit();
        // bo_Dealing is set before gathering, so no button acts on half-emptied stacks. The deal
        // coroutine clears it.
        bo_Dealing = true;

        CheckMove();

        // Every base, foundation, stock and waste card goes back to InitialStack, top card first,
        // so that IEReDeal can rewrite all 52 cards.
        for (int i = 0; i < 7; i++)
        {
            while (BaseStack[i].CardsList.Count > 0)
            {
                BaseStack[i].CardsList[BaseStack[i].CardsList.Count - 1].MoveStackTo(InitialStack, false);
            }
        }

        for (int i = 0; i < 4; i++)
        {
            while (RecoveryStack[i].CardsList.Count > 0)
            {
                RecoveryStack[i].CardsList[RecoveryStack[i].CardsList.Count - 1].MoveStackTo(InitialStack, false);
            }
        }

        if (RefreshStack.CardsList.Count > 0)
        {
            while (RefreshStack.CardsList.Count > 0)
            {
                RefreshStack.CardsList[RefreshStack.CardsList.Count - 1].MoveStackTo(InitialStack, false);
            }
        }

        if (RefreshStack2.CardsList.Count > 0)
        {
            while (RefreshStack2.CardsList.Count > 0)
            {
                RefreshStack2.CardsList[RefreshStack2.CardsList.Count - 1].MoveStackTo(InitialStack, false);
            }
        }

        // The new deal starts 0.1 s later through DelayDo.
        StartCoroutine(MyFunction.DelayDo(delegate
        {
            if (mode == 1)
            {
                StartCoroutine(IEDealLive(id));
            }
            else if (mode == 2)
            {
                StartCoroutine(IEReDeal());
            }
            else
            {
                StartCoroutine(IEDeal());
            }
        }, 0.1f));
    }

    public Cards FindCard(int _point,int _suit)
    {
        // Returns the first card with this point, searching base stacks 0 to 6, then the waste,
        // then the stock. A suit of 0 matches any suit. Foundations are not searched, and null is
        // returned when nothing matches.
        for (int _i = 0; _i < 7; _i++)
        {
            if (BaseStack[_i].CardsList.Count > 0)
            {
                foreach (var _c in BaseStack[_i].CardsList)
                {
                    if (_c.Point == _point)
                    {
                        if (_suit == 0 || ((int)_c.Suit) == _suit)
                        {
                            return _c;
                        }
                    }
                }
            }
        }

        if (RefreshStack2.CardsList.Count > 0)
        {
            foreach (var _c in RefreshStack2.CardsList)
            {
                if (_c.Point == _point)
                {
                    if (_suit == 0 || ((int)_c.Suit) == _suit)
                    {
                        return _c;
                    }
                }
            }
        }

        if (RefreshStack.CardsList.Count > 0)
        {
            foreach (var _c in RefreshStack.CardsList)
            {
                if (_c.Point == _point)
                {
                    if (_suit == 0 || ((int)_c.Suit) == _suit)
                    {
                        return _c;
                    }
                }
            }
        }
        return null;
    }

    public void DailyChallenge()
    {
        // Like the other menu buttons, this is ignored while dealing or while CacheStack holds
        // cards.
        if (bo_Dealing || instance.CacheStack.CardsList.Count > 0)
        {
            return;
        }

        LORMEMEX.Event("Card_Daily_challenge");

        SceneManager.instance.OpenScene(SceneManager.SceneName.DailyChallenge);
    }

    public void OpenSet()
    {
        if (bo_Dealing || CacheStack.CardsList.Count > 0)
        {
            return;
        }

        LORMEMEX.Event("home_set");

        SceneManager.instance.OpenScene(SceneManager.SceneName.Set);
    }
    public void OpenTheme()
    {
        if (bo_Dealing || CacheStack.CardsList.Count > 0)
        {
            return;
        }

        LORMEMEX.Event("home_theme");

        SceneManager.instance.OpenScene(SceneManager.SceneName.Theme);
    }

    public void OpenShop()
    {
        if (bo_Dealing || CacheStack.CardsList.Count > 0)
        {
            return;
        }
        // With a daily reward waiting, the shop opens on page 3.
        if (ShopCtrl.Bo_GetDailyReward)
        {
            ShopCtrl.TargetPage = 3;
        }
        SceneManager.instance.OpenScene(SceneManager.SceneName.Shop);

        LORMEMEX.Event("home_shop");
        ShopCtrl.ShopSource = "shop";
    }

    public void OpenMenu()
    {
        if (bo_Dealing || CacheStack.CardsList.Count > 0)
        {
            return;
        }

        LORMEMEX.Event("home_game");

        SceneManager.instance.OpenScene(SceneManager.SceneName.Menu);
    }

    public void CancelHandle()
    {
        // Undoes the last HandleList entry. An undo counts as a step, which also restarts the hint
        // timer, and CheckMove is raised before any card moves back.
        if (bo_Dealing || CacheStack.CardsList.Count > 0)
        {
            return;
        }

        if (HandleList.Count > 0)
        {
            if (!ChampionshipCtrl.Bo_Battle)
            {
                LORMEMEX.Event("home_Revoke");
            }
            else
            {
                LORMEMEX.Event("revoke");
            }
            GameCancelCount++;
            string _str = HandleList[HandleList.Count - 1];
            Step++;
            CheckMove();
            AudioManager.Play(3);
            // "CB" followed by a number N is undone as N calls to CancelMove("CB1"). Each call
            // moves the top card of RefreshStack2 back to RefreshStack and also removes the last
            // HandleList entry.
            if (_str.StartsWith("CB"))
            {
                for (int _i = 0; _i < int.Parse(_str.Substring(2)); _i++)
                {
                    CancelMove("CB1");
                }
            }
            else
            {
                CancelMove(_str);
            }
        }
    }

    public void OpenRankBoard()
    {
        if (bo_Dealing || CacheStack.CardsList.Count > 0)
        {
            return;
        }

        LORMEMEX.Event("home_rank");

        SceneManager.instance.OpenScene(SceneManager.SceneName.SelectRank);
    }

    public void ChangeCards()
	{
        // Refused during solution playback, or when nothing listens for the change.
        if (Bo_ShowPass || ChangeCardsEvent == null)
        {
            return;
        }
        // Also refused during a deal or while InitialStack still holds cards.
        if (bo_Dealing || InitialStack.CardsList.Count > 0)
        {
            return;
        }

        // With no uses left, the shop opens on page 2 instead.
        if (GameManager.ChangeCardsNum <= 0)
        {
            ShopCtrl.TargetPage = 2;
            SceneManager.instance.OpenScene(SceneManager.SceneName.Shop);
            ShopCtrl.ShopSource = "shopchange";
            return;
        }
        GameManager.ChangeCardsNum--;
        // DelayTime is zeroed before listeners run. Undo history is then cleared, so undo cannot
        // reach back past the change.
        Cards.DelayTime = 0;
        ChangeCardsEvent();
        HandleList.Clear();
        LORMEMEX.Event("Home_change");
	}

    public void ShowGiftPanel()
    {
        giftPanel.SetActive(true);
    }

    private bool TipListEqual(List<TipContent> a, List<TipContent> a2)
    {
        // Two hint lists are equal only when both are non-empty, the same length and hold the same
        // card and stack objects at every index.
        if (a.Count==0||a2.Count==0)
        {
            return false;
        }
        int _n = a.Count;
        if (a2.Count!=_n)
        {
            return false;
        }

        for (int _i = 0; _i < _n; _i++)
        {
            if (a[_i].TipCard != a2[_i].TipCard || a[_i].TipStack != a2[_i].TipStack)
            {
                return false;
            }
        }

        return true;
    }

    private bool TipList2Contain(Cards c)
    {
        // Checks whether a card already has any hint, by object identity.
        if (TipList2.Count==0)
        {
            return false;
        }

        foreach (var _t in TipList2)
        {
            if (_t.TipCard==c)
            {
                return true;
            }
        }

        return false;
    }

    public void ShowTip()
    {
        // Every third pressed hint also shows an ad.
        Tip(true);
        tipNum++;
        if (tipNum % 3 ==0)
        {
            StartCoroutine(ShowNormal());
        }
    }

    private IEnumerator ShowNormal()
    {
        // The wait uses real time, so it ignores the game's time scale. The counter is reset after
        // the ad.
        yield return new WaitForSecondsRealtime(0.4f);
        TJAds.ShowNormal(new TJAds.Param());
        tipNum = 0;
    }

    private int tipNum;

    public Text ShowTipNum;
    private CanvasGroup ShowTipCG;

    public void Tip(bool _sound = true)
    {
        // Hints are disabled for daily challenge 2 and during solution playback. These returns
        // leave the idle timer unchanged.
        if (DailyChallengeCtrl.Bo_Daily && DailyChallengeCtrl.ChallengeID==2)
        {
            return;
        }

        if (Bo_ShowPass)
        {
            return;
        }
        // Resetting here restarts the idle timer, even when the deal check below stops the hint.
        TipCD = 0;

        if (bo_Dealing || InitialStack.CardsList.Count > 0)
        {
            return;
        }

        // Only pressed hints (_sound true) are counted and reported; automatic hints from TipCD
        // are silent.
        if (_sound)
        {
            GameTipCount++;
            LORMEMEX.Event("home_prompt");
        }

        TipList2.Clear();

        //寻找移动
        for (int _i = 0; _i < 7; _i++)
        {
            if (BaseStack[_i].CardsList.Count == 0)
            {
                continue;
            }
            // A stack is skipped as a source when IfClear() holds and its bottom card is a King.
            if (BaseStack[_i].IfClear() && BaseStack[_i].CardsList[0].Point == 13)
            {
                continue;
            }
            // The stack's first open card is tried on all seven base stacks. A King is listed only
            // once, even if it fits several stacks.
            Cards _c = BaseStack[_i].GetFirstOpenCard();
            for (int j = 0; j < 7; j++)
            {
                if (_c.CheckFit(BaseStack[j]))
                {
                    if (_c.Point >= 13 && TipList2Contain(_c))
                    {
                        continue;
                    }
                    TipContent _t = new TipContent();
                    _t.Set(_c, BaseStack[j]);
                    TipList2.Add(_t);
                }
            }
        }

        //寻找回收（正向）
        for (int i = 0; i < 7; i++)
        {
            if (BaseStack[i].CardsList.Count == 0)
            {
                continue;
            }
            // Only the last card of each base stack is tried on the foundations. An ace is listed
            // once, however many foundations it fits.
            Cards _c = BaseStack[i].GetLastCard();
            for (int j = 0; j < 4; j++)
            {
                if (_c.CheckFit(RecoveryStack[j]))
                {
                    if (_c.Point <= 1 && TipList2Contain(_c))
                    {
                        continue;
                    }
                    TipContent _t = new TipContent();
                    _t.Set(_c, RecoveryStack[j]);
                    TipList2.Add(_t);
                }
            }
        }
        if (RefreshStack2.CardsList.Count > 0)
        {
            // The top waste card is tried on the foundations, then on the base stacks, with the
            // same once-only rule for aces and Kings.
            Cards _c = RefreshStack2.GetLastCard();
            for (int j = 0; j < 4; j++)
            {
                if (_c.CheckFit(RecoveryStack[j]))
                {
                    if (_c.Point <= 1 && TipList2Contain(_c))
                    {
                        continue;
                    }
                    TipContent _t = new TipContent();
                    _t.Set(_c, RecoveryStack[j]);
                    TipList2.Add(_t);
                }
            }
            for (int j = 0; j < 7; j++)
            {
                if (_c.CheckFit(BaseStack[j]))
                {
                    if (_c.Point >= 13 && TipList2Contain(_c))
                    {
                        continue;
                    }
                    TipContent _t = new TipContent();
                    _t.Set(_c, BaseStack[j]);
                    TipList2.Add(_t);
                }
            }
        }

        if (TipList2.Count == 0)
        {
            // With no ordinary move, the cycling state is dropped.
            TipCount = 0;
            TipList1.Clear();
            if (SetCtrl.VegasMode)
            {
                // In Vegas mode, the game is treated as blocked once the stock is empty and no
                // recycle is left: none in one-card draw, two in three-card draw.
                if (RefreshStack.CardsList.Count == 0 && (Draw == 1 || RefreshCardsCount >= 2))
                {
                    // Looks for a foundation card, from a pile of 3 to 12 cards, that fits a base
                    // stack and that the first open card of some base stack is NextTo. Moving it
                    // back down is hinted. If no such card exists, the game-over prompt opens.
                    for (int i = 0; i < 4; i++)
                    {
                        if (RecoveryStack[i].CardsList.Count <= 2 || RecoveryStack[i].CardsList.Count == 13)
                        {
                            continue;
                        }
                        Cards _c = RecoveryStack[i].GetLastCard();
                        for (int j = 0; j < 7; j++)
                        {
                            if (_c.CheckFit(BaseStack[j]))
                            {
                                for (int k = 0; k < 7; k++)
                                {
                                    if (BaseStack[k].CardsList.Count > 0 && BaseStack[k].GetFirstOpenCard().NextTo(_c))
                                    {
                                        ShowTip(_c, BaseStack[j],_sound);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    SceneManager.instance.OpenScene(SceneManager.SceneName.GameOverTip);
                    return;
                }
            }

            // RefreshStack2.TipSign() runs before Stack.Bo_AllTip is read. When that flag is set,
            // the same foundation search chooses between a hint and game over; otherwise the hint
            // points at the stock.
            RefreshStack2.TipSign();

            if (Stack.Bo_AllTip)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (RecoveryStack[i].CardsList.Count <= 2 || RecoveryStack[i].CardsList.Count == 13)
                    {
                        continue;
                    }
                    Cards _c = RecoveryStack[i].GetLastCard();
                    for (int j = 0; j < 7; j++)
                    {
                        if (_c.CheckFit(BaseStack[j]))
                        {
                            for (int k = 0; k < 7; k++)
                            {
                                if (BaseStack[k].CardsList.Count > 0 && BaseStack[k].GetFirstOpenCard().NextTo(_c))
                                {
                                    ShowTip(_c, BaseStack[j], _sound);
                                    return;
                                }
                            }
                        }
                    }
                }
                SceneManager.instance.OpenScene(SceneManager.SceneName.GameOverTip);
            }
            else
            {
                ShowTip(null, null, _sound);
            }
        }
        else
        {
            // A changed list restarts cycling at its first entry, working from a copy so the next
            // Tip can rebuild TipList2.
            if (TipList1.Count == 0 || !TipListEqual(TipList1, TipList2))
            {
                TipCount = 0;
                TipList1.Clear();
                for (int i = 0; i < TipList2.Count; i++)
                {
                    TipList1.Add(TipList2[i]);
                }
                ShowTip(TipList1[TipCount].TipCard, TipList1[TipCount].TipStack, _sound);
            }
            else
            {
                // TipCount wraps back to the start: with 3 hints, presses show 1/3, 2/3 and 3/3,
                // then TipCount is 3, 3+1 > 3 resets it to 0, and 1/3 shows again.
                if (TipCount + 1 > TipList1.Count)
                {
                    TipCount = 0;
                }
                ShowTip(TipList1[TipCount].TipCard, TipList1[TipCount].TipStack, _sound);
            }
        }
    }

    private void ShowTip(Cards _card, Stack _stack, bool _sound = true)
    {
        if (_sound)
        {
            AudioManager.Play(2);
        }

        // The "position/total" label appears at full opacity and fades out over 1.5 s.
        if (TipList1.Count > 0)
        {
            if (ShowTipCG == null)
            {
                ShowTipCG = ShowTipNum.GetComponent<CanvasGroup>();
            }
            ShowTipCG.DOKill();
            ShowTipNum.text = string.Format("{0}/{1}", TipCount+1, TipList1.Count);
            ShowTipCG.alpha = 1;
            ShowTipCG.DOFade(0, 1.5f).SetEase(Ease.InQuint);
        }


        // TipCount advances after the label is written, so the label shows the hint's 1-based
        // position.
        TipCount++;
        // A null card means the hint is the stock. Nothing shows when both stock and waste are
        // empty. With an empty stock the tip shines at the stock; otherwise it moves to the next
        // waste position.
        if (_card == null)
        {
            if (RefreshStack.CardsList.Count == 0&&RefreshStack2.CardsList.Count==0)
            {
                return;
            }
            CardsTip _t = Instantiate(CardTipPref, RefreshStack.transform.position, Quaternion.identity);
            if (RefreshStack.CardsList.Count==0)
            {
                _t.Shine();
                return;
            }
            _t.MoveRefresh2(RefreshStack2.Refresh2AddPos());
            return;
        }
        if (_card.TargetPos != Vector3.zero)
        {
            _card.CheckMove();
        }
        //寻找被点卡的时候被遮挡的卡牌
        CardsTip _t2 = Instantiate(CardTipPref, _card.transform.position, Quaternion.identity);
        Stack _os = _card.CurrentStack;

        _t2.Set(_card.CardImg.sprite, CacheStack.transform, false);

        // Each card above the hinted one also gets a ghost, which is given the first ghost's
        // transform. The first ghost then moves to the target stack's AddCardPos.
        if (_os.CardsList.IndexOf(_card) < _os.CardsList.Count-1)
        {
            for (int i = _os.CardsList.IndexOf(_card)+1; i < _os.CardsList.Count; i++)
            {
                CardsTip _t3 = Instantiate(CardTipPref, _os.CardsList[i].transform.position, Quaternion.identity);
                _t3.Set(_os.CardsList[i].CardImg.sprite, _t2.transform, true);
            }
        }

        _t2.Move(_stack.AddCardPos);
    }

    public void Home()
    {
        if (bo_Dealing || CacheStack.CardsList.Count > 0)
        {
            return;
        }

        SceneManager.instance.OpenScene(SceneManager.SceneName.ChooseTip);
    }

    public void QuitBattle()
    {
        // Leaving a battle stops the clock, sets a 1800 championship cooldown, zeroes WinCount,
        // unblocks clicks and stops the finish countdown.
        LORMEMEX.Event("Quit_the_game");
        bo_start = false;

        ChampionshipCtrl.SetCD(1800);
        ChampionshipCtrl.WinCount=0;
        ForbidenClick.SetActive(false);
        CancelInvoke("ReadFinishTime");

        SceneManager.instance.CloseScene(SceneManager.SceneName.ChooseTip);
        SceneManager.instance.OpenScene(SceneManager.SceneName.Championship);

    }

    public void Finish()
    {
        if (bo_Dealing)
        {
            return;
        }

        // While BattleData has finishes left, the battle ends through BattleData.Finish(0);
        // otherwise the FinishTip scene opens.
        if (BattleData.FinishCount > 0)
        {
            BattleData.Finish(0);
        }
        else
        {
            SceneManager.instance.OpenScene(SceneManager.SceneName.FinishTip);
        }
    }

    public void BGClick()
    {
        if (bo_Dealing)
        {
            return;
        }

        Bo_ShowBoard = !Bo_ShowBoard;
    }

    //自动回收卡牌
    private void RecoveryCard(bool Magic=false)
    {
        // Collects one card onto a foundation, counting as a step. An empty foundation takes any
        // ace found by FindCard. Otherwise the foundation with the lowest top point is chosen,
        // with ties going to the first, and it takes the next point of the same suit. For example,
        // tops of 5, 3, 7 and 3 pick foundation 1, which needs the 4 of that suit. MinPoint starts
        // at 20, above any point.
        Step++;

        MinPoint = 20;
        for (int _i = 0; _i < 4; _i++)
        {
            if (RecoveryStack[_i].CardsList.Count == 0)
            {
                PropNeedCard = FindCard(1, 0);
                TargetStack = RecoveryStack[_i];
                StartCoroutine(IEPropAnim(Magic));
                return;
            }
            else if (RecoveryStack[_i].GetLastCard().Point < MinPoint)
            {
                PropTargetCard = RecoveryStack[_i].GetLastCard();
                MinPoint = PropTargetCard.Point;
                TargetStack = RecoveryStack[_i];
            }
        }
        // Once every foundation tops out at a King, there is nothing left to collect.
        if (MinPoint >= 13)
        {
            return;
        }
        PropNeedCard = FindCard(MinPoint + 1, (int)PropTargetCard.Suit);
        StartCoroutine(IEPropAnim(Magic));
    }

    private Cards PropTargetCard,PropNeedCard;
    private int MinPoint;
    private Stack TargetStack;

    public Transform MagicTran;

    private IEnumerator IEPropAnim(bool magic)
    {
        // Pays what the card still holds and sets it to 0, as a collect does.
        Score += PropNeedCard.Score;
        PropNeedCard.Score = 0;
        // The magic version blocks clicks, puts the effect beside the card and turns it off and on
        // again so it restarts, then waits 0.5 s. It then lifts the card out of its stack, moves
        // it to TargetStack, clears undo history and unblocks clicks 0.2 s later. The plain
        // version does the same steps at once.
        if (magic)
        {
            SceneManager.instance.ForbidClick(true);
            MagicTran.gameObject.SetActive(false);
            MagicTran.position = PropNeedCard.transform.position + new Vector3(-0.88f, -0.51f, 0);
            MagicTran.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            PropNeedCard.CurrentStack.GetCard(PropNeedCard);
            PropNeedCard.MoveStackTo(TargetStack,false);

            HandleList.Clear();


            yield return new WaitForSeconds(0.2f);
            SceneManager.instance.ForbidClick(false);
            MagicTran.gameObject.SetActive(false);
        }
        else
        {
            PropNeedCard.CurrentStack.GetCard(PropNeedCard);
            PropNeedCard.MoveStackTo(TargetStack,false);
            HandleList.Clear();
        }
    }

    IEnumerator IERecoveryAllCards()
    {
        // Collects one card every 0.12 s until bo_start turns false or the win animation starts.
        // Neither flag is changed here, and bo_Dealing stays set to keep the buttons locked.
        bo_Dealing = true;
        while (bo_start && !Bo_SuccessAnim)
        {
            RecoveryCard();
            yield return new WaitForSeconds(0.12f);
        }
    }

    public void UseProp()
    {
        if (bo_Dealing || CacheStack.CardsList.Count > 0)
        {
            return;
        }

        // With no magic left, the shop opens on page 2 instead.
        if (ChampionshipCtrl.PropNum <= 0)
        {
            ShopCtrl.ShopSource = "shopmagic";
            ShopCtrl.TargetPage = 2;
            SceneManager.instance.OpenScene(SceneManager.SceneName.Shop);
            return;
        }
        GameMagicCount++;
        if (ChampionshipCtrl.Bo_Battle)
        {
            LORMEMEX.Event("use_magic");
        }
        else
        {
            LORMEMEX.Event("Home_magic");
        }

        ChampionshipCtrl.PropNum--;
        RecoveryCard(true);

        // The prop badges are refreshed only when the last magic is spent.
        if (ChampionshipCtrl.PropNum == 0)
        {
            CheckPropBtn();
        }
    }

    public void RecoveryAllCards()
    {
        if (bo_Dealing || CacheStack.CardsList.Count > 0)
        {
            return;
        }

        // The collect-all button is hidden while the collect runs.
        Btn_RecoveryCards.SetActive(false);
        StartCoroutine(IERecoveryAllCards());
    }

    public void CheckRecoveryBtn()
    {
        if (Bo_ShowPass)
        {
            return;
        }

        // Never shown in battles or during a deal. In Vegas mode or three-card draw, the stock and
        // waste together may hold at most one card: one waste card still shows the button, two
        // hide it. In one-card draw outside Vegas, the stock is ignored.
        if (ChampionshipCtrl.Bo_Battle ||bo_Dealing || ((SetCtrl.VegasMode ||Draw==3) && RefreshStack.CardsList.Count + RefreshStack2.CardsList.Count > 1))
        {
            Btn_RecoveryCards.SetActive(false);
            return;
        }

        // Every base stack must also pass IfClear().
        for (int _i = 0; _i < 7; _i++)
        {
            if (!BaseStack[_i].IfClear())
            {
                Btn_RecoveryCards.SetActive(false);
                return;
            }
        }
        Btn_RecoveryCards.SetActive(true);
    }

    public GameObject[] Btn_EffectObj;

    public void ExitAnim()
    {
        // Btn_EffectObj highlights the active playback control: 0 exit, 1 pause, 2 slow, 3 medium,
        // 4 fast. Exiting pauses playback and opens the ExitAnimTip prompt.
        foreach (var _o in Btn_EffectObj)
        {
            _o.SetActive(false);
        }
        Btn_EffectObj[0].SetActive(true);
        Bo_AnimPause = true;
        SceneManager.instance.OpenScene(SceneManager.SceneName.ExitAnimTip);
    }

    public void Pause()
    {
        foreach (var _o in Btn_EffectObj)
        {
            _o.SetActive(false);
        }
        Btn_EffectObj[1].SetActive(true);
        // Pausing keeps the IEPassAnim loop waiting without playing moves.
        Bo_AnimPause = true;
    }

    public void LowSpeed()
    {
        foreach (var _o in Btn_EffectObj)
        {
            _o.SetActive(false);
        }
        Btn_EffectObj[2].SetActive(true);
        // Each speed button sets the seconds between replayed moves and unpauses: 1.2 s slow, 0.6
        // s medium, 0.3 s fast.
        AnimSpeed = 1.2f;
        Bo_AnimPause = false;
    }

    public void MidSpeed()
    {
        foreach (var _o in Btn_EffectObj)
        {
            _o.SetActive(false);
        }
        Btn_EffectObj[3].SetActive(true);
        AnimSpeed = 0.6f;
        Bo_AnimPause = false;
    }

    public void HigSpeed()
    {
        foreach (var _o in Btn_EffectObj)
        {
            _o.SetActive(false);
        }
        Btn_EffectObj[4].SetActive(true);
        AnimSpeed = 0.3f;
        Bo_AnimPause = false;
    }
    /// <summary>
    /// True during a deal and during collect-all. Undo and most buttons return early while it is
    /// set.
    /// </summary>
    public static bool bo_Dealing = false;
}
