/*
 * Keeps the championship panel's player and opponent data and runs the panel's buttons. Static
 * properties hold each value in PlayerPrefs (battle score, wins, head, name, cooldowns, props,
 * gold) or in plain static fields (current score and the three opponents). Each setter whose value
 * is displayed raises EventCheckPlayerData with a PlayerData key so listeners can redraw it.
 * Setting BattleID rerolls the opponents and picks Draw, and EnterBattle sets it before checking
 * that challenge's cooldown and opening either the battle or the cooldown tip. Score setters
 * report to BattleData, and an opponent reaching exactly 52 makes BattleData finish.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;

public class ChampionshipCtrl : SceneCtrl
{
    public ParticleSystem MedalEffect;

    /// <summary>
    /// While true, Close leaves this mode, refreshes GameCtrl's UI and redeals the current game
    /// before the panel closes.
    /// </summary>
    public static bool Bo_Battle;
    /// <summary>
    /// Set by BattleID to 1 for ids up to 2 and to 3 otherwise; EnterBattle's logged events tag ids
    /// 1–2 as "1cards" and 3–4 as "3cards".
    /// </summary>
    public static int Draw;


    public static int _battleid;
    /// <summary>
    /// Assigning any id, even the current one, rerolls all three opponents. Random.Range with ints
    /// excludes the upper bound, so head ids fall in 0–11, and each opponent setter raises its own
    /// change event.
    /// </summary>
    public static int BattleID
    {
        get { return _battleid; }
        set
        {
            _battleid = value;
            Op1HeadID = UnityEngine.Random.Range(0, 12);
            Op1Name = DataManager.GetRandomName();

            Op2HeadID = UnityEngine.Random.Range(0, 12);
            Op2Name = DataManager.GetRandomName();

            Op3HeadID = UnityEngine.Random.Range(0, 12);
            Op3Name = DataManager.GetRandomName();

            if (value <= 2)
            {
                Draw = 1;
            }
            else
            {
                Draw = 3;
            }
        }
    }

    /// <summary>
    /// Keys sent through EventCheckPlayerData to say which value changed; a PropNum change raises
    /// both PropNum and GamePropNum.
    /// </summary>
    public enum PlayerData
    {
        Head,
        Name,
        Score,
        Op1Head,
        Op1Name,
        Op1Score,
        Op2Head,
        Op2Name,
        Op2Score,
        Op3Head,
        Op3Name,
        Op3Score,
        BattleScore,
        Challenge1CD,
        Challenge2CD,
        Challenge3CD,
        Challenge4CD,
        PropNum,
        Gold,
        GamePropNum,
        GameChangeCardsNum
    }

    public static Action<ChampionshipCtrl.PlayerData> EventCheckPlayerData;
    /// <summary>
    /// The event is raised only when a listener is attached, so setters also work when nothing is
    /// subscribed.
    /// </summary>
    public static void CheckPlayerData(PlayerData _pd)
    {
        if (EventCheckPlayerData != null)
        {
            EventCheckPlayerData(_pd);
        }
    }

    /// <summary>
    /// Stored in PlayerPrefs, so unlike Score it survives a restart.
    /// </summary>
    public static int BattleScore
    {
        get { return PlayerPrefs.GetInt("BattleScore", 0); }
        set
        {
            PlayerPrefs.SetInt("BattleScore", value);
            CheckPlayerData(PlayerData.BattleScore);
        }
    }

    public static int WinCount // 胜利场数
    {
        get { return PlayerPrefs.GetInt("WinCount", 0); }
        set
        {
            PlayerPrefs.SetInt("WinCount", value);
        }
    }



    public static int HeadID // 头像ID
    {
        get { return PlayerPrefs.GetInt("HeadID", 0); }
        set
        {
            PlayerPrefs.SetInt("HeadID", value);
            CheckPlayerData(PlayerData.Head);
        }
    }

    public static string Name
    {
        get { return PlayerPrefs.GetString("Name", string.Empty); }
        set
        {
            PlayerPrefs.SetString("Name", value);
            CheckPlayerData(PlayerData.Name);
        }
    }

    public static int _score;
    /// <summary>
    /// Held only in memory. The group check runs when the new value is positive or the old value
    /// was 1, so 1 → 0 still triggers it while 0 → -1 does not; the change event fires in every
    /// case.
    /// </summary>
    public static int Score // 分数
    {
        get { return _score; }
        set
        {
            if (value <= 0 && _score != 1)
            {
                _score = value;
            }
            else
            {
                _score = value;
                BattleData.instance.CheckGroup(true);
            }
            CheckPlayerData(PlayerData.Score);
        }
    }

    public static int _op1headid;
    public static int Op1HeadID // 头像ID
    {
        get { return _op1headid; }
        set
        {
            _op1headid = value;
            CheckPlayerData(PlayerData.Op1Head);
        }
    }

    public static string _op1name;
    public static string Op1Name
    {
        get { return _op1name; }
        set
        {
            _op1name = value;
            CheckPlayerData(PlayerData.Op1Name);
        }
    }

    public static int _op1score;
    /// <summary>
    /// Exactly 52 calls BattleData.Finish with this opponent's number 1 instead of the group check;
    /// other positive values run the group check, and zero or less runs neither.
    /// </summary>
    public static int Op1Score // 分数
    {
        get { return _op1score; }
        set
        {
            _op1score = value;

            if (value == 52)
            {
                BattleData.Finish(1);
            }
            else
            {
                if (value > 0)
                {
                    BattleData.instance.CheckGroup(true);
                }
            }
            CheckPlayerData(PlayerData.Op1Score);
        }
    }

    public static int _op2headid;
    public static int Op2HeadID // 头像ID
    {
        get { return _op2headid; }
        set
        {
            _op2headid = value;
            CheckPlayerData(PlayerData.Op2Head);
        }
    }

    public static string _op2name;
    public static string Op2Name
    {
        get { return _op2name; }
        set
        {
            _op2name = value;
            CheckPlayerData(PlayerData.Op2Name);
        }
    }

    public static int _op2score;
    /// <summary>
    /// Same rule as Op1Score, reporting opponent 2 to BattleData.Finish.
    /// </summary>
    public static int Op2Score // 分数
    {
        get { return _op2score; }
        set
        {
            _op2score = value;

            if (value == 52)
            {
                BattleData.Finish(2);
            }
            else
            {
                if (value > 0)
                {
                    BattleData.instance.CheckGroup(true);
                }
            }
            CheckPlayerData(PlayerData.Op2Score);
        }
    }



    public static int _op3headid;
    public static int Op3HeadID // 头像ID
    {
        get { return _op3headid; }
        set
        {
            _op3headid = value;
            CheckPlayerData(PlayerData.Op3Head);
        }
    }

    public static string _op3name;
    public static string Op3Name
    {
        get { return _op3name; }
        set
        {
            _op3name = value;
            CheckPlayerData(PlayerData.Op3Name);
        }
    }

    public static int _op3score;
    /// <summary>
    /// Same rule as Op1Score, reporting opponent 3 to BattleData.Finish.
    /// </summary>
    public static int Op3Score // 分数
    {
        get { return _op3score; }
        set
        {
            _op3score = value;

            if (value == 52)
            {
                BattleData.Finish(3);
            }
            else
            {
                if (value > 0)
                {
                    BattleData.instance.CheckGroup(true);
                }
            }
            CheckPlayerData(PlayerData.Op3Score);
        }
    }




    /// <summary>
    /// Stores an end time, now plus the assigned value in MyFunction.ConvertDateTimeInt's units,
    /// and reads back the time left, clamped at 0. Example: set to 300 at time T stores T+300; a
    /// read at T+100 gives 200 and at T+400 gives 0. Challenge2CD to Challenge4CD work the same way
    /// under their own keys.
    /// </summary>
    public static int Challenge1CD
    {
        get { return Mathf.Max(0, PlayerPrefs.GetInt("Challenge1CD", 0) - MyFunction.ConvertDateTimeInt(System.DateTime.Now)); }
        set
        {
            PlayerPrefs.SetInt("Challenge1CD", MyFunction.ConvertDateTimeInt(System.DateTime.Now) + value);
            CheckPlayerData(PlayerData.Challenge1CD);
        }
    }


    public static int Challenge2CD
    {
        get { return Mathf.Max(0, PlayerPrefs.GetInt("Challenge2CD", 0) - MyFunction.ConvertDateTimeInt(System.DateTime.Now)); }
        set
        {
            PlayerPrefs.SetInt("Challenge2CD", MyFunction.ConvertDateTimeInt(System.DateTime.Now) + value);
            CheckPlayerData(PlayerData.Challenge2CD);
        }
    }


    public static int Challenge3CD
    {
        get { return Mathf.Max(0, PlayerPrefs.GetInt("Challenge3CD", 0) - MyFunction.ConvertDateTimeInt(System.DateTime.Now)); }
        set
        {
            PlayerPrefs.SetInt("Challenge3CD", MyFunction.ConvertDateTimeInt(System.DateTime.Now) + value);
            CheckPlayerData(PlayerData.Challenge3CD);
        }
    }


    public static int Challenge4CD
    {
        get { return Mathf.Max(0, PlayerPrefs.GetInt("Challenge4CD", 0) - MyFunction.ConvertDateTimeInt(System.DateTime.Now)); }
        set
        {
            PlayerPrefs.SetInt("Challenge4CD", MyFunction.ConvertDateTimeInt(System.DateTime.Now) + value);
            CheckPlayerData(PlayerData.Challenge4CD);
        }
    }


    /// <summary>
    /// The getter still returns the old count when compared, so only an increase calls
    /// GameCtrl.instance.CheckPropBtn; both prop events fire on every assignment.
    /// </summary>
    public static int PropNum
    {
        get { return PlayerPrefs.GetInt("PropNum", 0); }
        set
        {
            if (value > PropNum)
            {
                PlayerPrefs.SetInt("PropNum", value);
                GameCtrl.instance.CheckPropBtn();
            }
            else
            {
                PlayerPrefs.SetInt("PropNum", value);
            }

            CheckPlayerData(PlayerData.PropNum);
            CheckPlayerData(PlayerData.GamePropNum);
        }
    }


    /// <summary>
    /// At 200 or more, asks GameCtrl to recheck its tips unless the third red tip object is already
    /// active.
    /// </summary>
    public static int Gold
    {
        get { return PlayerPrefs.GetInt("Gold", 0); }
        set
        {
            PlayerPrefs.SetInt("Gold", value);
            CheckPlayerData(PlayerData.Gold);
            if (value >= 200)
            {
                if (!GameCtrl.instance.RedTip[2].activeSelf)
                {
                    GameCtrl.instance.CheckTip();
                }
            }
        }
    }


    public static ChampionshipCtrl instance = null;
    private void Awake()
    {
        instance = this;
    }


    /// <summary>
    /// Fades in, then hides the game screen behind it; CloseScene restores its alpha.
    /// </summary>
    public override void OpenScene()
    {
        AudioManager.Play(0);

        // Stops a fade still running from an earlier open so the new one starts from 0;
        // SetUpdate(true) lets the tween run even when Time.timeScale is 0.
        CG.DOKill(false);
        CG.alpha = 0;
        gameObject.SetActive(true);
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
        {
            SceneManager.instance.Scenes[(int)SceneManager.SceneName.Game].CG.alpha = 0;
        });
    }

    /// <summary>
    /// No fade here; the panel disappears at once.
    /// </summary>
    public override void CloseScene()
    {
        SceneManager.instance.Scenes[(int)SceneManager.SceneName.Game].CG.alpha = 1;
        gameObject.SetActive(false);
    }

    public InputField InputF;

    public GameObject BoardSet;
    public GameObject BoardChallenge;


    /// <summary>
    /// A name that was typed or rolled but not yet saved; FinishEditor commits it to Name.
    /// </summary>
    string PendingName;

    public GameObject FreeBtn;

    /// <summary>
    /// A player with no saved name gets the setup board with a random suggestion already in the
    /// field; otherwise the challenge board shows.
    /// </summary>
    void OnEnable()
    {
        BoardSet.SetActive(false);
        BoardChallenge.SetActive(false);
        if (string.IsNullOrEmpty(Name))
        {
            PendingName = DataManager.GetRandomName();
            InputF.text = PendingName;
            BoardSet.SetActive(true);
        }
        else
        {
            BoardChallenge.SetActive(true);
        }
        CheckFreeBtn();
    }

    /// <summary>
    /// Counts only while GameCtrl.bo_start is true; each change goes through Score's setter and its
    /// group check.
    /// </summary>
    public static void AddScore(Cards _card)
    {
        if (!GameCtrl.bo_start)
        {
            return;
        }
        Score++;
    }

    public static void ReduceScore(Cards _card)
    {
        if (!GameCtrl.bo_start)
        {
            return;
        }
        Score--;
    }

    /// <summary>
    /// Starts the cooldown of the challenge chosen by the current BattleID; ids outside 1–4 change
    /// nothing.
    /// </summary>
    public static void SetCD(int cd)
    {
        switch (BattleID)
        {
            case 1:
                Challenge1CD = cd;
                break;
            case 2:
                Challenge2CD = cd;
                break;
            case 3:
                Challenge3CD = cd;
                break;
            case 4:
                Challenge4CD = cd;
                break;
        }
    }

    /// <summary>
    /// Shows the free button until the stored counter reaches 10; a missing key reads as 0, so the
    /// button shows by default.
    /// </summary>
    public void CheckFreeBtn()
    {
        if (PlayerPrefs.GetInt("Count_GAME_item") < 10)
        {
            FreeBtn.SetActive(true);
        }
        else
        {
            FreeBtn.SetActive(false);
        }

    }

    public void Close()
    {
        if (Bo_Battle)
        {
            Bo_Battle = false;
            GameCtrl.instance.CheckUI();
            GameCtrl.instance.DealCards(GameCtrl.GameTypeID, -1);
        }

        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.Championship);
    }

    public void EditorHead()
    {
        SceneManager.instance.OpenScene(SceneManager.SceneName.SelectHead);
    }

    public void EditorName(string _name)
    {
        PendingName = _name;
    }

    /// <summary>
    /// An empty pending name is ignored and the setup board stays open; otherwise saving Name
    /// raises its event and the challenge board replaces the setup board.
    /// </summary>
    public void FinishEditor()
    {
        if (string.IsNullOrEmpty(PendingName))
        {
            return;
        }
        Name = PendingName;
        BoardSet.SetActive(false);
        BoardChallenge.SetActive(true);
    }

    /// <summary>
    /// BattleID is set first because its setter rerolls the opponents and sets Draw before the
    /// battle opens. The cooldown is read with the same formula as the ChallengeNCD getters, under
    /// a key built from id (3 gives "Challenge3CD"): zero time left opens Battle, and anything else
    /// opens BattleCDTip.
    /// </summary>
    public void EnterBattle(int id)
    {
        BattleID = id;
        switch (id)
        {
            case 1:
                LORMEMEX.Event("1cards_two_player");
                break;
            case 2:
                LORMEMEX.Event("1cards_four_player");
                break;
            case 3:
                LORMEMEX.Event("3cards_two_player");
                break;
            case 4:
                LORMEMEX.Event("3cards_four_player");
                break;
        }

        if (Mathf.Max(0, PlayerPrefs.GetInt("Challenge" + id + "CD", 0) - MyFunction.ConvertDateTimeInt(System.DateTime.Now)) == 0)
        {
            SceneManager.instance.OpenScene(SceneManager.SceneName.Battle);
        }
        else
        {
            SceneManager.instance.OpenScene(SceneManager.SceneName.BattleCDTip);
        }
    }

    /// <summary>
    /// Shop and GoldShop both open the shop on page 1 and differ only in the event they log.
    /// </summary>
    public void Shop()
    {
        LORMEMEX.Event("shop");
        ShopCtrl.TargetPage = 1;
        SceneManager.instance.OpenScene(SceneManager.SceneName.Shop);
    }

    public void OpenExplain()
    {
        SceneManager.instance.OpenScene(SceneManager.SceneName.Explain);
    }

    public void OpenRank()
    {

    }


    public void GoldShop()
    {
        LORMEMEX.Event("gold_shop");
        ShopCtrl.TargetPage = 1;
        SceneManager.instance.OpenScene(SceneManager.SceneName.Shop);
    }

    public Transform RollTran;
    /// <summary>
    /// Restarts the pop from 0.6 to 0.7 scale and fills the field with a new random name, which
    /// stays pending until FinishEditor saves it.
    /// </summary>
    public void Roll()
    {
        RollTran.DOKill(false);
        RollTran.localScale = Vector3.one * 0.6f;
        RollTran.DOScale(Vector3.one * 0.7f, 0.5f).SetEase(Ease.OutBack);
        PendingName = DataManager.GetRandomName();
        InputF.text = PendingName;
    }


}
