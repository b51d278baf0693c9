/*
 * Simulates up to three computer opponents racing the player and keeps the on-screen ranking in
 * order. Awake builds three Battle timers and four BattlePlayer entries tied to the first four
 * PlayerArray and RankImg slots. OnEnable then clears the finish flags, rerolls the timers and
 * lays out two or four racers depending on BattleID. While GameCtrl.bo_start is set, Update gives
 * each active opponent one point on its ChampionshipCtrl score whenever its random wait runs out,
 * and calls Finish once its finish timer goes negative. Finish raises the static flags that show
 * the FinishObj markers, and tells GameCtrl when to start and stop reading the finish time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;
//敌手
public class BattleData : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static Bo_ setters reach FinishObj through it, so they need Awake to have
    /// run first.
    /// </summary>
    public static BattleData instance;
    ////////////////////////////////////////////////
    public static bool Bo_Finish
    {
        get { return bo_finish; }
        set
        {
            // Each flag mirrors itself onto one FinishObj marker: index 0 is the player and 1 to 3
            // are the opponents, so FinishObj needs four entries.
            bo_finish = value;
            instance.FinishObj[0].SetActive(value);
        }
    }
    public static bool Bo_OP1Finish
    {
        get { return bo_op1finish; }
        set
        {
            bo_op1finish = value;
            instance.FinishObj[1].SetActive(value);
        }
    }
    public static bool Bo_OP2Finish
    {
        get { return bo_op2finish; }
        set
        {
            bo_op2finish = value;
            instance.FinishObj[2].SetActive(value);
        }
    }
    public static bool Bo_OP3Finish
    {
        get { return bo_op3finish; }
        set
        {
            bo_op3finish = value;
            instance.FinishObj[3].SetActive(value);
        }
    }
    ////////////////////////////////////////////////
    int LastRacerIndex = 1;
    /// <summary>
    /// Racer transforms in order player, opponent 1, 2, 3; Awake reads indexes 0 to 3, and Check
    /// hides or shows 2 and 3.
    /// </summary>
    public Transform[] PlayerArray;
    public Image[] RankImg;
    /// <summary>
    /// Indexed by rank after sorting, so RankSp[0] is the leader's sprite.
    /// </summary>
    public Sprite[] RankSp;
    /// <summary>
    /// Backing fields for the Bo_ properties; writing them directly skips the FinishObj update.
    /// </summary>
    public static bool bo_finish;
    public static bool bo_op1finish;
    public static bool bo_op2finish;
    public static bool bo_op3finish;
    public GameObject[] FinishObj;

    /// <summary>
    /// Counts the raised flags, from 0 to 4; Finish reads it both before and after raising a flag.
    /// </summary>
    public static int FinishCount
    {
        get
        {
            int i = 0;
            if (Bo_Finish) i++;
            if (Bo_OP1Finish) i++;
            if (Bo_OP2Finish) i++;
            if (Bo_OP3Finish) i++;
            return i;
        }
    }

    /// <summary>
    /// X positions per rank slot, filled by Check; entry i is where the racer ranked i is placed.
    /// </summary>
    List<int> GroupX = new List<int>();
    /// <summary>
    /// Racers taking part, reordered by CheckGroup into rank order, so a racer's position here
    /// changes after each sort.
    /// </summary>
    List<BattlePlayer> PlayerList = new List<BattlePlayer>();
    /// <summary>
    /// One timer set per opponent, matching ids 1 to 3 in Finish.
    /// </summary>
    public static Battle Battle1;
    public static Battle Battle2;
    public static Battle Battle3;
    public static BattlePlayer Player0;
    public static BattlePlayer Player1;
    public static BattlePlayer Player2;
    public static BattlePlayer Player3;

    public class Battle
    {
        /// <summary>
        /// Each read draws a new wait in seconds, with both ends included: level 1 waits 2 to 15,
        /// level 2 waits 2 to 8 and level 3 waits 2 to 5, so higher levels score more often; any
        /// other level uses the level 1 range.
        /// </summary>
        public float ScoreCD
        {
            get
            {
                switch (Lv)
                {
                    case 1:
                        return Random.Range(2f, 15f);
                    case 2:
                        return Random.Range(2f, 8f);
                    case 3:
                        return Random.Range(2f, 5f);
                    default:
                        return Random.Range(2f, 15f);
                }
            }
        }
        /// <summary>
        /// Seconds left until the next point; Update counts it down and refills it from ScoreCD.
        /// </summary>
        public float CD;
        public int Lv;
        /// <summary>
        /// Seconds left before a level 1 or 2 opponent finishes; Update does not read it for level
        /// 3.
        /// </summary>
        public float FinishTime;
        public void Init()
        {
            if (ChampionshipCtrl.WinCount >= 3)
            {
                this.Lv = 3;
                this.FinishTime = -1;//每次跑都會跑Lv最高級
            }
            else
            {
                // The integer overload excludes the upper bound, so this gives level 1 or 2, and
                // the next line gives 60 to 89 seconds.
                this.Lv = Random.Range(1, 3);
                this.FinishTime = Random.Range(60, 90);
            }
            // The first wait follows the level just chosen.
            this.CD = this.ScoreCD;
        }
    }
    public class BattlePlayer
    {
        ChampionshipCtrl.PlayerData Type;
        public Transform PlayerTran;
        public int Rank;
        public Image RankImg;
        public int RankScore;
        /// <summary>
        /// Reads the live total from ChampionshipCtrl for the score slot chosen in Set, or 0 for
        /// any other value.
        /// </summary>
        public int Score
        {
            get
            {
                switch (Type)
                {
                    case ChampionshipCtrl.PlayerData.Score:
                        return ChampionshipCtrl.Score;
                    case ChampionshipCtrl.PlayerData.Op1Score:
                        return ChampionshipCtrl.Op1Score;
                    case ChampionshipCtrl.PlayerData.Op2Score:
                        return ChampionshipCtrl.Op2Score;
                    case ChampionshipCtrl.PlayerData.Op3Score:
                        return ChampionshipCtrl.Op3Score;
                    default:
                        return 0;
                }
            }
        }
        public void Set(ChampionshipCtrl.PlayerData _pd, Transform _tran, Image _img)
        {
            Type = _pd;
            PlayerTran = _tran;
            RankImg = _img;
        }
    }
    /// <summary>
    /// Unity runs Awake before OnEnable, so the objects built here exist when OnEnable resets them.
    /// </summary>
    void Awake()
    {
        instance = this;
        Battle1 = new Battle();
        Battle2 = new Battle();
        Battle3 = new Battle();
        Player0 = new BattlePlayer();
        Player1 = new BattlePlayer();
        Player2 = new BattlePlayer();
        Player3 = new BattlePlayer();
        // PlayerArray and RankImg need at least four entries each.
        Player0.Set(ChampionshipCtrl.PlayerData.Score, PlayerArray[0], RankImg[0]);
        Player1.Set(ChampionshipCtrl.PlayerData.Op1Score, PlayerArray[1], RankImg[1]);
        Player2.Set(ChampionshipCtrl.PlayerData.Op2Score, PlayerArray[2], RankImg[2]);
        Player3.Set(ChampionshipCtrl.PlayerData.Op3Score, PlayerArray[3], RankImg[3]);
    }
    /// <summary>
    /// Each enable starts a fresh battle: flags are cleared, opponent levels and timers are
    /// rerolled, and racers snap into their slots.
    /// </summary>
    void OnEnable()
    {
        Init();
        Check();
    }
    private void Update()
    {
        // Opponent 1 runs in both layouts; opponents 2 and 3 run only when Check chose four
        // racers.
        if (GameCtrl.bo_start)
        {
            if (!Bo_OP1Finish)
            {
                if (Battle1.Lv < 3)
                {
                    // The check comes before the decrement, so Finish fires on the first frame
                    // after the timer drops below zero; for example, 60 seconds left finishes just
                    // over 60 seconds later.
                    if (Battle1.FinishTime >= 0)
                    {
                        Battle1.FinishTime -= Time.deltaTime;
                        // This gives at most one point per frame, and any negative leftover in CD
                        // is dropped when the new wait is drawn.
                        if (Battle1.CD > 0) Battle1.CD -= Time.deltaTime;
                        else
                        {
                            ChampionshipCtrl.Op1Score++;
                            Battle1.CD = Battle1.ScoreCD;
                        }
                    }
                    else
                    {
                        Finish(1);
                    }
                }
                else
                {
                    // Level 3 keeps scoring and never reaches Finish from here, because this
                    // branch does not read FinishTime.
                    if (Battle1.CD > 0) Battle1.CD -= Time.deltaTime;
                    else
                    {
                        ChampionshipCtrl.Op1Score++;
                        Battle1.CD = Battle1.ScoreCD;
                    }
                }
            }
            // Only the four-racer layout drives opponents 2 and 3.
            if (LastRacerIndex == 3)
            {
                if (!Bo_OP2Finish)
                {
                    if (Battle2.Lv < 3)
                    {
                        if (Battle2.FinishTime >= 0)
                        {
                            Battle2.FinishTime -= Time.deltaTime;
                            if (Battle2.CD > 0) Battle2.CD -= Time.deltaTime;
                            else
                            {
                                ChampionshipCtrl.Op2Score++;
                                Battle2.CD = Battle2.ScoreCD;
                            }
                        }
                        else
                        {
                            Finish(2);
                        }
                    }
                    else
                    {
                        if (Battle2.CD > 0) Battle2.CD -= Time.deltaTime;
                        else
                        {
                            ChampionshipCtrl.Op2Score++;
                            Battle2.CD = Battle2.ScoreCD;
                        }
                    }
                }
                if (!Bo_OP3Finish)
                {
                    if (Battle3.Lv < 3)
                    {
                        if (Battle3.FinishTime >= 0)
                        {
                            Battle3.FinishTime -= Time.deltaTime;
                            if (Battle3.CD > 0) Battle3.CD -= Time.deltaTime;
                            else
                            {
                                ChampionshipCtrl.Op3Score++;
                                Battle3.CD = Battle3.ScoreCD;
                            }
                        }
                        else
                        {
                            Finish(3);
                        }

                    }
                    else
                    {
                        if (Battle3.CD > 0) Battle3.CD -= Time.deltaTime;
                        else
                        {
                            ChampionshipCtrl.Op3Score++;
                            Battle3.CD = Battle3.ScoreCD;
                        }
                    }
                }

            }
        }
    }
    void Init()
    {
        // These setters also hide every FinishObj marker.
        Bo_Finish = false;
        Bo_OP1Finish = false;
        Bo_OP2Finish = false;
        Bo_OP3Finish = false;
        // Each opponent rerolls its level, finish timer and first wait; when
        // ChampionshipCtrl.WinCount is 3 or more, all three start at level 3.
        Battle1.Init();
        Battle2.Init();
        Battle3.Init();
    }
    public static void Finish(int id)
    {
        // This is checked before any flag is raised, so only the first racer to finish starts the
        // finish-time reading.
        if(FinishCount == 0){
            GameCtrl.instance.StartReadFinishTime();
        }
        switch (id)
        {
            case 0:
                LORMEMEX.Event("End_the_game");
                Bo_Finish = true;
                GameCtrl.instance.ForbidenClick.SetActive(true);
                break;
            case 1:
                Bo_OP1Finish = true;
                // When an opponent finishes, the other two get a fresh timer of 10 to 29 seconds
                // that replaces whatever they had left. In the two-racer layout, opponents 2 and 3
                // are not updated, so these values go unused there.
                Battle2.FinishTime = UnityEngine.Random.Range(10, 30);
                Battle3.FinishTime = UnityEngine.Random.Range(10, 30);
                break;
            case 2:
                Bo_OP2Finish = true;
                Battle3.FinishTime = UnityEngine.Random.Range(10, 30);
                Battle1.FinishTime = UnityEngine.Random.Range(10, 30);
                break;
            case 3:
                Bo_OP3Finish = true;
                Battle1.FinishTime = UnityEngine.Random.Range(10, 30);
                Battle2.FinishTime = UnityEngine.Random.Range(10, 30);
                break;
        }
        // An odd BattleID has two racers and an even one has four, so this stops the reading once
        // everyone in the layout has finished; with two racers, the player and opponent 1 together
        // make FinishCount 2.
        if ((ChampionshipCtrl.BattleID % 2 == 1 && FinishCount == 2) || (ChampionshipCtrl.BattleID % 2 == 0 && FinishCount == 4))
        {
            GameCtrl.instance.FinishReadFinishTime();
        }
    }
    /// <summary>
    /// 初始化每次戰鬥
    /// </summary>
    void Check()
    {
        // Rebuilds the racer list in id order, so the first CheckGroup call breaks ties by id.
        GroupX.Clear();
        PlayerList.Clear();
        PlayerList.Add(Player0);
        PlayerList.Add(Player1);
        // Odd BattleID gives two racers, even gives four.
        if (ChampionshipCtrl.BattleID % 2 == 1)//亂數2P
        {
            LastRacerIndex = 1;
            // Two slots: the leader at 150 and second place at -150.
            GroupX.AddRange(new int[] { 150, -150 });
            PlayerArray[2].gameObject.SetActive(false);
            PlayerArray[3].gameObject.SetActive(false);
        }
        else
        {
            PlayerList.Add(Player2);
            PlayerList.Add(Player3);
            LastRacerIndex = 3;
            // Four slots from 270 down to -270, spaced 180 apart, with the leader first.
            GroupX.AddRange(new int[] { 270, 90, -90, -270 });
            PlayerArray[2].gameObject.SetActive(true);
            PlayerArray[3].gameObject.SetActive(true);
        }
        // Snaps racers into place without tweening at the start of the battle.
        CheckGroup(false);
    }
    /// <summary>
    /// Ranks the active racers by score and moves each one to the slot for its rank; the default
    /// tweens the move, while false snaps it.
    /// </summary>
    public void CheckGroup(bool _move = true)
    {
        // Loop bound is inclusive, so LastRacerIndex must stay at PlayerList.Count minus 1.
        for (int i = 0; i <= LastRacerIndex; i++)
        {
            // Ten times the score minus the list position keeps different scores apart, since at
            // most 3 is subtracted, and makes every key distinct. After the first sort, the
            // position is the previous rank, so a tie keeps the earlier leader ahead: scores 4 and
            // 4 at positions 0 and 1 give 40 and 39.
            PlayerList[i].RankScore = PlayerList[i].Score * 10 - i;//相當於同分下id小的優先
        }
        // Sorts in descending order, so index 0 becomes the leader; distinct keys make the order
        // deterministic.
        PlayerList.Sort((BattlePlayer x, BattlePlayer y) => { return y.RankScore.CompareTo(x.RankScore); });
        for (int i = 0; i <= LastRacerIndex; i++)
        {
            // Stops any running tween on the transform so an older move cannot pull it away from
            // the new slot.
            PlayerList[i].PlayerTran.DOKill();
            if (!_move) DateSetting.SetLocalPositionX(PlayerList[i].PlayerTran, GroupX[i]);
            else PlayerList[i].PlayerTran.DOLocalMoveX(GroupX[i], 0.5f);
            // Transforms are moved to the front in rank order, so the last-ranked ends up first
            // among them and the leader last, which draws the leader over the others when they
            // share a parent.
            PlayerList[i].PlayerTran.SetAsFirstSibling();
            // RankImg belongs to the racer, so its badge follows the racer's new rank.
            PlayerList[i].RankImg.sprite = RankSp[i];
        }
    }
}
