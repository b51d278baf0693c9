/*
 * Drives one cell of a daily-challenge calendar grid, with its role set by its sibling index. The
 * first seven cells label the weekdays starting from Sunday. Later cells listen to
 * DailyChallengeCtrl.CheckCalendar, take a day number when they fall inside the given range, and
 * register themselves in CalendarBtnArray. Setting Day redraws the cell with its number or the
 * medal stored for that date, and Click passes the day on only for fully visible cells.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class CalendarDate : MonoBehaviour
{
    public Image Icon;
    public Image Circle;
    private int ID;
    CanvasGroup CG;
    int Day
    {
        get { return _day; }
        // The setter redraws at once, so CheckBtn always sees the new day.
        set { _day = value; CheckBtn(); }
    }
    int _day;
    public Text ShowText;
    void Awake()
    {
        CG = GetComponent<CanvasGroup>();
        ID = transform.GetSiblingIndex();
        if (ID < 7) switch (ID)
            {
                case 0: ShowText.text = "星期日"; break;
                case 1: ShowText.text = "星期一"; break;
                case 2: ShowText.text = "星期二"; break;
                case 3: ShowText.text = "星期三"; break;
                case 4: ShowText.text = "星期四"; break;
                case 5: ShowText.text = "星期五"; break;
                case 6: ShowText.text = "星期六"; break;
            }
        else DailyChallengeCtrl.CheckCalendar += CheckCalendar;
    }
    void CheckCalendar(int start, int finish)
    {
        // Indexes from start up to finish, exclusive, become days; for example, start 10 makes ID
        // 10 day 1 and ID 12 day 3.
        if (ID < start || ID >= finish)
        {
            CG.alpha = 0;
        }
        else
        {
            Day = ID - start + 1;
            DailyChallengeCtrl.CalendarBtnArray[Day - 1] = this;
        }
    }
    public void CheckBtn()
    {
        ShowText.text = Day.ToString();
        // In the last-month view, days after today's day of the month are dimmed to 0.3.
        if (DailyChallengeCtrl.Bo_LastMonth) CG.alpha = (Day <= DateTime.Now.Day ? 1 : 0.3f);
        else CG.alpha = 1;
        // The key joins year, two-digit month and two-digit day. A value of 0 means no medal; value
        // n uses SpMedalIcon[n - 1], and 3 also gets the effect material.
        int medal = PlayerPrefs.GetInt("Medal" + DailyChallengeCtrl.DateKey(DailyChallengeCtrl.CalendarYear, DailyChallengeCtrl.CalendarMonth, Day));
        if (medal > 0)
        {
            Icon.enabled = true;
            Icon.sprite = DailyChallengeCtrl.instance.SpMedalIcon[medal - 1];
            Icon.SetNativeSize();
            if (medal == 3) Icon.material = DailyChallengeCtrl.instance.MedalEFMaterial;
            else Icon.material = null;
            ShowText.text = string.Empty;
        }
        else
        {
            Icon.enabled = false;
        }
    }
    public void Click()
    {
        // Dimmed and hidden cells ignore clicks.
        if (CG.alpha != 1) return;
        DailyChallengeCtrl.ChooseDay = Day;
    }
}
