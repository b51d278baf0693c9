/*
 * Runs the daily-challenge calendar: it shows one month, tracks the chosen day and displays how
 * many of that day's three medals are earned. Medals are PlayerPrefs keys made from a prefix and
 * DateKey. Getters read the day viewed on the calendar (CalendarYear, CalendarMonth, ChooseDay),
 * while setters write the day being played (ChallengeYear, ChallengeMonth, ChallengeDay).
 * CheckCalendarData sets the month, passes its layout range to the CheckCalendar listener and then
 * sets ChooseDay, whose setter redraws the day buttons, moves the marker and calls CheckMedal.
 * DealID turns the challenge date into the id passed to GameCtrl.DealCards.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DailyChallengeCtrl : SceneCtrl
{
    public static DailyChallengeCtrl instance;

    public Material MedalEFMaterial;
    public Sprite[] SpMedalIcon;

    public GameObject MedalAnimObj;

    public static bool bo_getMedal = false;
    /// <summary>
    /// Index day - 1 holds that day's button; ChooseDay reads entries without a null check, so they
    /// must be filled before a day is chosen.
    /// </summary>
    public static CalendarDate[] CalendarBtnArray = new CalendarDate[31];

    public static bool Bo_Daily = false;

    /// <summary>
    /// Receives the month's begin and end slots from CheckCalendarData; it is invoked without a
    /// null check, so a listener must be attached before the calendar is built.
    /// </summary>
    public static Action<int, int> CheckCalendar;

    public static int ChallengeID;

    public static int Draw;

    /// <summary>
    /// True when the calendar shows the month stored as EnterGameYear and EnterGameMonth; Left
    /// stops there.
    /// </summary>
    public static bool Bo_FirstMonth
    {
        get
        {
            return CalendarYear == PlayerPrefs.GetInt("EnterGameYear") && CalendarMonth == PlayerPrefs.GetInt("EnterGameMonth");
        }
    }

    /// <summary>
    /// True when the calendar shows the current month; Right stops there, and the daily tip opens
    /// only then.
    /// </summary>
    public static bool Bo_LastMonth
    {
        get
        {
            return CalendarYear == System.DateTime.Now.Year && CalendarMonth == System.DateTime.Now.Month;
        }
    }



    public static int CalendarDay = 0;
    public static int ChooseDay
    {
        get { return CalendarDay; }
        set
        {
            int LastDay = CalendarDay;
            CalendarDay = value;
            // 0 means no day was chosen yet, and a day the shown month lacks has no button, so
            // there is no old button to redraw.
            if (LastDay != 0 && LastDay <= DateTime.DaysInMonth(CalendarYear, CalendarMonth))
            {
                CalendarBtnArray[LastDay - 1].CheckBtn();
            }
            CalendarBtnArray[value - 1].CheckBtn();

            // The marker is placed slightly left of and above the chosen button's world position.
            Vector3 temppos = CalendarBtnArray[value - 1].transform.position;
            temppos.x -= 0.015f;
            temppos.y += 0.005f;
            instance.Choose.position = temppos;
            instance.CheckMedal();
        }
    }

    /// <summary>
    /// Challenge 2 gets 800 minus the day of the year, and the others get the day of the year
    /// itself; day 32 gives 768 for challenge 2 and 32 otherwise. The challenge date fields must be
    /// set first, as DailyTipCtrl.Challenge does.
    /// </summary>
    public static int DealID
    {
        get
        {
            if (ChallengeID == 2)
            {
                return 800 - new DateTime(ChallengeYear, ChallengeMonth, ChallengeDay).DayOfYear;
            }
            else
            {
                return new System.DateTime(ChallengeYear, ChallengeMonth, ChallengeDay).DayOfYear;
            }
        }
    }

    public Transform Choose;

    public Text ShowDate;

    public static int CalendarYear;
    public static int CalendarMonth;

    public static int ChallengeYear;
    public static int ChallengeMonth;
    public static int ChallengeDay;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        CheckCalendarData(System.DateTime.Now);
    }

    public override void OpenScene()
    {
        AudioManager.Play(0);

        CG.DOKill(false);
        CG.alpha = 0;
        gameObject.SetActive(true);
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
        {
            SceneManager.instance.Scenes[(int)SceneManager.SceneName.Game].CG.alpha = 0;
        });
    }

    public override void CloseScene()
    {
        SceneManager.instance.Scenes[(int)SceneManager.SceneName.Game].CG.alpha = 1;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Reopening rebuilds the calendar on the last chosen day, then offers today's tip after 0.1s
    /// if today is the chosen day and has fewer than 3 medals.
    /// </summary>
    void OnEnable()
    {
        // On the first enable ChooseDay is still 0, so this is skipped and Start builds the
        // current month; by the time the delayed check runs, Start has set ChooseDay.
        if (ChooseDay != 0)
        {
            CheckCalendarData(new DateTime(CalendarYear, CalendarMonth, ChooseDay));
        }
        StartCoroutine(MyFunction.DelayDo(() =>
        {
            DateTime dt = System.DateTime.Now;
            if (!Bo_Daily && Bo_LastMonth && ChooseDay == dt.Day && PlayerPrefs.GetInt("Medal" + DateKey(dt.Year, dt.Month, dt.Day), 0) < 3)
            {
                SceneManager.instance.OpenScene(SceneManager.SceneName.DailyTip);
            }
        }, 0.1f));
    }

    /// <summary>
    /// Example: a 31-day month whose first day is a Wednesday (DayOfWeek 3) gives a begin of 10 and
    /// an end of 41. The range reaches the listener before ChooseDay is set, and the ChooseDay
    /// setter then updates the day buttons.
    /// </summary>
    void CheckCalendarData(DateTime _dt)
    {
        CalendarYear = _dt.Year;
        CalendarMonth = _dt.Month;
        DateTime firstdt = new DateTime(CalendarYear, CalendarMonth, 1);
        int monthbegin = (int)firstdt.DayOfWeek + 7;
        int monthend = monthbegin + DateTime.DaysInMonth(CalendarYear, CalendarMonth);
        ShowDate.text = string.Format("{0}.{1}", CalendarYear, CalendarMonth);
        CheckCalendar(monthbegin, monthend);
        ChooseDay = _dt.Day;
    }




    public static int MedalTotalCount
    {
        get { return PlayerPrefs.GetInt("MedalTotalCount", 0); }
        set
        {
            PlayerPrefs.SetInt("MedalTotalCount", value);
        }
    }

    /// <summary>
    /// The date part of the medal keys: year, two-digit month and two-digit day, so each date has
    /// its own key.
    /// </summary>
    public static string DateKey(int year, int month, int day)
    {
        // Month 1 day 11 ends in "0111" and month 11 day 1 ends in "1101".
        return year + month.ToString("00") + day.ToString("00");
    }

    /// <summary>
    /// Reads the viewed day but writes the challenge day, so the bar shows a new medal only when
    /// the two days match.
    /// </summary>
    public static int MedalCount
    {
        get { return PlayerPrefs.GetInt("Medal" + DateKey(CalendarYear, CalendarMonth, ChooseDay), 0); }
        set
        {
            PlayerPrefs.SetInt("Medal" + DateKey(ChallengeYear, ChallengeMonth, ChallengeDay), value);
        }
    }


    /// <summary>
    /// Only the presence of the key counts. As with MedalCount, reads use the viewed day and writes
    /// use the challenge day; Medal2 and Medal3 follow the same rule.
    /// </summary>
    public static bool Medal1
    {
        get { return PlayerPrefs.HasKey("Medal1" + DateKey(CalendarYear, CalendarMonth, ChooseDay)); }
        set
        {
            PlayerPrefs.SetInt("Medal1" + DateKey(ChallengeYear, ChallengeMonth, ChallengeDay), 1);
        }
    }

    public static bool Medal2
    {
        get { return PlayerPrefs.HasKey("Medal2" + DateKey(CalendarYear, CalendarMonth, ChooseDay)); }
        set
        {
            PlayerPrefs.SetInt("Medal2" + DateKey(ChallengeYear, ChallengeMonth, ChallengeDay), 1);
        }
    }

    public static bool Medal3
    {
        get { return PlayerPrefs.HasKey("Medal3" + DateKey(CalendarYear, CalendarMonth, ChooseDay)); }
        set
        {
            PlayerPrefs.SetInt("Medal3" + DateKey(ChallengeYear, ChallengeMonth, ChallengeDay), 1);
        }
    }

    public Image Progress;
    public Text UnLockNum;
    public Text BtnText;

    /// <summary>
    /// While bo_getMedal is set, the bar shows one medal fewer and the medal animation object is
    /// switched on; 2 medals fill 1/3 instead of 2/3. With 3 medals the button shows the finished
    /// label and UnLockNum keeps its old text, and ReCheck reapplies the language after the label
    /// changes.
    /// </summary>
    public void CheckMedal()
    {
        if (bo_getMedal)
        {
            Progress.fillAmount = (MedalCount - 1) / 3f;
            MedalAnimObj.SetActive(true);
        }
        else
        {
            Progress.fillAmount = MedalCount / 3f;
        }

        int leftcount = (3 - MedalCount);
        if (leftcount == 0)
        {
            BtnText.text = "完成";
        }
        else
        {
            UnLockNum.text = leftcount.ToString();
            BtnText.text = "开始";
        }
        BtnText.GetComponent<LanguageCtrl>().ReCheck();
    }

    /// <summary>
    /// Redeals the current game type only when in daily mode with no game started.
    /// </summary>
    public void Close()
    {
        if (Bo_Daily && !GameCtrl.bo_start)
        {
            GameCtrl.instance.DealCards(GameCtrl.GameTypeID, -1);
        }

        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.DailyChallenge);
    }

    /// <summary>
    /// Stepping back from month 1 wraps to month 12 of the previous year, and the calendar opens on
    /// day 1 of that month.
    /// </summary>
    public void Left()
    {
        if (Bo_FirstMonth)
        {
            SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
            TipCtrl.instance.Set("没有可查看的更早月份");
        }
        else
        {
            if (CalendarMonth == 1)
            {
                CheckCalendarData(new System.DateTime(CalendarYear - 1, 12, 1));
            }
            else
            {
                CheckCalendarData(new System.DateTime(CalendarYear, CalendarMonth - 1, 1));
            }
        }
    }

    /// <summary>
    /// Month 12 wraps to month 1 of the next year, which also opens on day 1.
    /// </summary>
    public void Right()
    {
        if (Bo_LastMonth)
        {
            SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
            TipCtrl.instance.Set("无法查看未来的月份");
        }
        else
        {
            if (CalendarMonth == 12)
            {
                CheckCalendarData(new System.DateTime(CalendarYear + 1, 1, 1));
            }
            else
            {
                CheckCalendarData(new System.DateTime(CalendarYear, CalendarMonth + 1, 1));
            }
        }
    }

    /// <summary>
    /// Does nothing once the viewed day has all 3 medals.
    /// </summary>
    public void StartChallenge()
    {
        if (MedalCount == 3)
        {
            return;
        }

        LORMEMEX.Event("start");
        SceneManager.instance.OpenScene(SceneManager.SceneName.SelectChallenge);
    }

    public void OpenExplain()
    {
        LORMEMEX.Event("Description");
        SceneManager.instance.OpenScene(SceneManager.SceneName.Explain);
    }
    public void OpenRank()
    {

    }
}
