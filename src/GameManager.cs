/*
 * Starts a play session. Awake rolls daily counters over when the calendar day changes, loads the
 * saved play time and refills the daily free-hint count; Start then opens the Game scene and
 * schedules timers. A tick that runs once per second adds to GameStayTime, drives the shop's
 * countdown labels and unlocks online-time rewards stored in PlayerPrefs, and a second tick
 * refreshes the battery and clock display. Awake must run CheckDate before Init, so that a day
 * reset clears the saved stay time before Init reads it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points at the most recently woken manager, which other code reaches
    /// through it.
    /// </summary>
    public static GameManager instance;
    //时间
    public string timeURL = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";        //取时间服务器
    public bool Test;
    public Text[] DailyRewardLeftTime;                       //领取奖励倒计时
    public static int ChangeCardsNum
    {
        get
        {
            return PlayerPrefs.GetInt("ChangeCardsNum", 0);
        }
        set
        {
            // Each write saves the count and then has ChampionshipCtrl re-check the
            // GameChangeCardsNum player data, so setting the value always has that side effect.
            PlayerPrefs.SetInt("ChangeCardsNum", value);
            ChampionshipCtrl.CheckPlayerData(ChampionshipCtrl.PlayerData.GameChangeCardsNum);
        }
    }

    //免费提示次数
    public static int ADTimes;

    public static bool IsGame()
    {
        // One specific channel value always reports false whatever is stored. Otherwise only the
        // exact string "true" counts, and Init writes "true" when the key is missing.
        if (TJApp.channel == "4399")
            return false;

        return PlayerPrefs.GetString("isgame").Equals("true");
    }

    //健康公告
    public CanvasGroup HealthCG;

    //广告按钮
    public GameObject[] AdvBtns;
    //游戏停留时间
    public static int GameStayTime;
    private float cd;
    public Image PhonePower;
    public Text Text_time;

    public static void SetGiftPackage(string str, string str2)
    {
        // The key is "GiftPackage" plus the suffix. IsGiftPackage is true only when the stored
        // string is exactly "true", so a missing key reads as false.
        PlayerPrefs.SetString("GiftPackage" + str, str2);
    }
    public static bool IsGiftPackage(string str)
    {
        return PlayerPrefs.GetString("GiftPackage" + str).Equals("true");
    }
    private void Awake()
    {

        Application.targetFrameRate = 60;
        instance = this;
        Input.multiTouchEnabled = false;
        // The day rollover runs first because NewDay zeroes the saved GameStayTime and Init reads
        // that value; swapping the two calls would carry yesterday's play time into today.
        CheckDate();
        DataManager.Init();

        Init();
    }
    void OnDisable()
    {
        // During play the stay time lives only in the static field and is saved here. Leaving the
        // Game scene during a championship battle stores a cooldown end for that battle of now
        // plus 1800 seconds.
        PlayerPrefs.SetInt("GameStayTime", GameStayTime);
        if (SceneManager.CurrentScene == SceneManager.SceneName.Game && ChampionshipCtrl.Bo_Battle)
        {
            PlayerPrefs.SetInt("Challenge" + ChampionshipCtrl.BattleID + "CD", MyFunction.ConvertDateTimeInt(DateTime.Now) + 1800);
        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        //记录开始游戏时间
        if (!PlayerPrefs.HasKey("EnterGameYear"))
        {
            // Records the first day the game was ever started; later launches keep the existing
            // values.
            PlayerPrefs.SetInt("EnterGameYear", DateTime.Now.Year);
            PlayerPrefs.SetInt("EnterGameMonth", DateTime.Now.Month);
            PlayerPrefs.SetInt("EnterGameDay", DateTime.Now.Day);
        }
        GameStayTime = PlayerPrefs.GetInt("GameStayTime", 0);

        // AddStayTime runs right away and then every second, so GameStayTime counts seconds of
        // play for the current day.
        InvokeRepeating("AddStayTime", 0f, 1f);
        CheckAdvBtns();

        if (!PlayerPrefs.HasKey("isgame"))
            PlayerPrefs.SetString("isgame", "true");

        if (!PlayerPrefs.HasKey("GiftPackage"))
            PlayerPrefs.SetString("GiftPackage", "false");

        // The whole date is compared, so the same day in another month refills ADTimes too.
        if (!DateTime.Now.ToString("yyyy-MM-dd").Equals(PlayerPrefs.GetString("Day", "0")))
        {
            // Refills the free-hint count to 10 once per calendar date; the stored "Day" string
            // marks the date of the last refill.
            PlayerPrefs.SetInt("ADTimes", 10);
            PlayerPrefs.SetString("Day", DateTime.Now.ToString("yyyy-MM-dd"));
        }

        ADTimes = PlayerPrefs.GetInt("ADTimes");




    }
    void AddStayTime()
    {
        GameStayTime++;

        //在商店展示倒计时
        if (SceneManager.SceneList.Contains(SceneManager.SceneName.Shop))
        {
            // Each label counts down to one threshold (60, 300, 600, 1200, 2400 and 3600 seconds)
            // and stops at zero. With GameStayTime at 125, the 600-second label shows 475 seconds
            // as "07:55".
            TimeSpan T_DailySpan = new TimeSpan(0, 0, 0, Mathf.Max(0, 60 - GameStayTime));
            DailyRewardLeftTime[0].text = T_DailySpan.Minutes.ToString("00") + ":" + T_DailySpan.Seconds.ToString("00");
            T_DailySpan = new TimeSpan(0, 0, 0, Mathf.Max(0, 300 - GameStayTime));
            DailyRewardLeftTime[1].text = T_DailySpan.Minutes.ToString("00") + ":" + T_DailySpan.Seconds.ToString("00");
            T_DailySpan = new TimeSpan(0, 0, 0, Mathf.Max(0, 600 - GameStayTime));
            DailyRewardLeftTime[2].text = T_DailySpan.Minutes.ToString("00") + ":" + T_DailySpan.Seconds.ToString("00");
            T_DailySpan = new TimeSpan(0, 0, 0, Mathf.Max(0, 1200 - GameStayTime));
            DailyRewardLeftTime[3].text = T_DailySpan.Minutes.ToString("00") + ":" + T_DailySpan.Seconds.ToString("00");
            T_DailySpan = new TimeSpan(0, 0, 0, Mathf.Max(0, 2400 - GameStayTime));
            DailyRewardLeftTime[4].text = T_DailySpan.Minutes.ToString("00") + ":" + T_DailySpan.Seconds.ToString("00");
            T_DailySpan = new TimeSpan(0, 0, 0, Mathf.Max(0, 3600 - GameStayTime));
            DailyRewardLeftTime[5].text = T_DailySpan.Minutes.ToString("00") + ":" + T_DailySpan.Seconds.ToString("00");
        }
        //每日领取奖励
        if (GameStayTime == 60 && PlayerPrefs.GetInt("DailyReward1", 0) == 0)
            PlayerPrefs.SetInt("DailyReward1", 1);
        else if (GameStayTime == 300 && PlayerPrefs.GetInt("DailyReward5", 0) == 0)
            PlayerPrefs.SetInt("DailyReward5", 1);
        else if (GameStayTime == 600 && PlayerPrefs.GetInt("DailyReward10", 0) == 0)
            PlayerPrefs.SetInt("DailyReward10", 1);
        else if (GameStayTime == 1200 && PlayerPrefs.GetInt("DailyReward20", 0) == 0)
            PlayerPrefs.SetInt("DailyReward20", 1);
        else if (GameStayTime == 2400 && PlayerPrefs.GetInt("DailyReward40", 0) == 0)
            PlayerPrefs.SetInt("DailyReward40", 1);
        else if (GameStayTime == 3600 && PlayerPrefs.GetInt("DailyReward60", 0) == 0)
            PlayerPrefs.SetInt("DailyReward60", 1);
        else return;
        // A reward flag is set only on the exact second its threshold is reached and only if it
        // was still 0. Every other tick has already returned, so the red tip and the shop refresh
        // happen once for each newly unlocked reward.
        GameCtrl.instance.RedTip[3].SetActive(true);
        if (SceneManager.SceneList.Contains(SceneManager.SceneName.Shop))
        {
            ShopCtrl.instance.CheckDailyReward();
        }


    }
    /// <summary>
    /// 广告按钮
    /// </summary>
    public void CheckAdvBtns()
    {
        // Each ad button is shown only while ads have not been removed, so call this again after
        // SetCtrl.NoAdv changes.
        foreach (GameObject go in AdvBtns)
        {
            go.SetActive(!SetCtrl.NoAdv);
        }
    }
    /// <summary>
    /// 去除广告
    /// </summary>
    /// <param name="s"></param>
    public void MoveAdv(string s)
    {
        // Starts the ad-removal purchase. Only the reward-granting callback changes state: it sets
        // SetCtrl.NoAdv, turns off TJAds.freeAd and removes the banner. The other callback does
        // nothing.
        TJIap.Param param = new TJIap.Param();
        param.product.name = "去除广告";
        param.product.price = 6;
        param.product.description = "6元去除广告";
        param.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
        {
            LORMEMEX.Event("NO_ads");
            //成功
            SetCtrl.NoAdv = true;
            TJAds.freeAd = false;
            TJAds.RemoveBanner();
            TJAds.freeAd = false;
        });
        param.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
        {
            //失败
        });
        TJIap.Purchase(param);
    }

    void Start()
    {
        CameraManager.CheckScreen();
        SceneManager.instance.OpenScene(SceneManager.SceneName.Game);
        // DailyTip fires once, 180 seconds after start, while ShowTime repeats every second
        // starting now.
        Invoke("DailyTip", 60 * 3);
        InvokeRepeating("ShowTime", 0, 1);
        StartCoroutine(MyFunction.DelayDo(() =>
        {
        }, 0.1f));
    }
    IEnumerator ShowHealthNotice()
    {
        // Shows the health notice for one second, fades it out over 0.5 seconds, hides it and then
        // opens the Game scene.
        HealthCG.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        HealthCG.DOFade(0, 0.5f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.5f);
        HealthCG.gameObject.SetActive(false);
        SceneManager.instance.OpenScene(SceneManager.SceneName.Game);
    }
    public static string GameModeName
    {
        get
        {
            // The checks run in priority order: championship battle, then daily challenge, then
            // GameTypeID 0. Any other state is reported as an activity game.
            if (ChampionshipCtrl.Bo_Battle)
                return "Card_Championship";
            else if (DailyChallengeCtrl.Bo_Daily)
                return "Card_Daily_challenge";
            else
            if (GameCtrl.GameTypeID == 0)
                return "Card_New_game";
            return "Card_Activity_game";
        }
    }
    void Update()
    {
        if (Test)
        {
            // Test mode only: two clicks within 0.2 seconds swap LanguageID between 1 and 2. The
            // first click arms cd, a second click while cd is still positive toggles the language
            // and disarms cd, and cd counts down by frame time.
            if (Input.GetMouseButtonDown(0))  //左键按下时
            {
                if (cd <= 0)
                {
                    cd = 0.2f;
                }
                else
                {
                    cd = 0;
                    if (LanguageManager.LanguageID == 1)
                    {
                        LanguageManager.LanguageID = 2;
                    }
                    else
                    {
                        LanguageManager.LanguageID = 1;
                    }
                }
            }
            if (cd > 0)
            {
                cd -= Time.deltaTime;
            }
        }
    }
    void NewDay()
    {

        // Clears the per-day counters and the online-time reward flags in PlayerPrefs. It leaves
        // the static GameStayTime alone, so the reset takes effect only when it runs before Init
        // loads that value.
        PlayerPrefs.SetInt("Count_GAME_item", 0);
        PlayerPrefs.SetInt("Count_GAME_cham", 0);
        PlayerPrefs.SetInt("Count_GAME_double", 0);
        PlayerPrefs.SetInt("Count_GAME_Daily", 0);
        //在线领取，清空原有的记录

        PlayerPrefs.SetInt("GameStayTime", 0);
        PlayerPrefs.SetInt("DailyReward1", 0);
        PlayerPrefs.SetInt("DailyReward5", 0);
        PlayerPrefs.SetInt("DailyReward10", 0);
        PlayerPrefs.SetInt("DailyReward20", 0);
        PlayerPrefs.SetInt("DailyReward40", 0);
        PlayerPrefs.SetInt("DailyReward60", 0);
    }
    private void DailyTip()
    {
        // The daily challenge is offered only when no deal is in progress, the cache stack is
        // empty, no pass screen is showing, no championship battle is running and today's medal
        // count is below 3. The tip opens only over the Game scene.
        if (!GameCtrl.bo_Dealing && GameCtrl.instance.CacheStack.CardsList.Count <= 0 && !GameCtrl.Bo_ShowPass
            && !ChampionshipCtrl.Bo_Battle && PlayerPrefs.GetInt("Medal" + DailyChallengeCtrl.DateKey(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day), 0) < 3)
        {
            if (SceneManager.CurrentScene == SceneManager.SceneName.Game)
            {
                SceneManager.instance.OpenScene(SceneManager.SceneName.DailyTip);
            }
        }
    }
    void ShowTime()
    {
        PhonePower.fillAmount = SystemInfo.batteryLevel;
        Text_time.text = DateTime.Now.ToString("HH:mm");
    }

    //检查自然游戏时间
    void CheckDate()
    {
        // Uses tomorrow's date, so _i is the timestamp of the next midnight. On the first launch
        // of a day it exceeds the stored "NewDay" value and triggers the reset; later launches on
        // the same day produce the same value and skip it.
        SplitTime(DateTime.Now.AddDays(1).ToString("yyyy-MM-dd hh:mm:ss"));
        int _i = MyFunction.ConvertDateTimeInt(new DateTime(year, month, day));
        if (_i > PlayerPrefs.GetInt("NewDay", 0))
        {
            NewDay();
            PlayerPrefs.SetInt("NewDay", _i);
        }
    }
    #region 计时
    IEnumerator GetTime()
    {
        // Runs the same rollover check as CheckDate, but it takes the date from the time server's
        // reply, falls back to the local clock when the request reports an error, and compares the
        // parsed day itself rather than the next day.
        WWW www = new WWW(timeURL);
        while (!www.isDone)
        {
            yield return www;
        }

        if (www.error == null)
        {
            SplitTime(www.text);
        }
        else
        {
            SplitTime(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
        }
        int _i = MyFunction.ConvertDateTimeInt(new DateTime(year, month, day));
        if (_i > PlayerPrefs.GetInt("NewDay", 0))
        {
            NewDay();
            PlayerPrefs.SetInt("NewDay", _i);
        }

    }

    void SplitTime(string dateTime)
    {
        // Turns '-', ' ' and ':' into one separator and reads the first six fields as year, month,
        // day, hour, minute and second. With fewer than six fields the indexing throws, and a
        // non-numeric field makes int.Parse throw.
        dateTime = dateTime.Replace("-", "|");
        dateTime = dateTime.Replace(" ", "|");
        dateTime = dateTime.Replace(":", "|");
        string[] time = dateTime.Split('|');
        year = int.Parse(time[0]);
        month = int.Parse(time[1]);
        day = int.Parse(time[2]);
        hour = int.Parse(time[3]);
        min = int.Parse(time[4]);
        sec = int.Parse(time[5]);
    }

    /// <summary>
    /// Filled by SplitTime and read right afterwards by CheckDate and GetTime.
    /// </summary>
    public int year;
    public int month;
    public int day;
    public int hour;
    public int min;
    public int sec;

    #endregion
}
