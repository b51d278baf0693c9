/*
 * A daily tip popup: on enable it picks the first of today's challenges whose medal key is absent
 * and shows its text. Challenge then points DailyChallengeCtrl at today and deals that challenge.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DailyTipCtrl : SceneCtrl
{
    public Text Content;

    public void Close()
    {
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.DailyTip);
    }

    int ChallengeID = 0;

    /// <summary>
    /// Checks Medal1 and then Medal2 for today's date; if both exist it offers challenge 3 without
    /// checking Medal3.
    /// </summary>
    void OnEnable()
    {
        DateTime dt = DateTime.Now;
        if (!PlayerPrefs.HasKey("Medal1" + DailyChallengeCtrl.DateKey(dt.Year, dt.Month, dt.Day)))
        {
            ChallengeID = 1;
            Content.text = "完成今日挑战牌局，赢取属于你的皇冠和魔法棒！";
        }
        else
            if (!PlayerPrefs.HasKey("Medal2" + DailyChallengeCtrl.DateKey(dt.Year, dt.Month, dt.Day)))
        {
            ChallengeID = 2;
            Content.text = "完成每日挑战2（无提示），赢取属于你的皇冠和魔法棒！";
        }
        else
        {
            ChallengeID = 3;
            Content.text = "完成每日挑战2（翻三张牌），赢取属于你的皇冠和魔法棒！";
        }
        Content.GetComponent<LanguageCtrl>().ReCheck();
    }

    /// <summary>
    /// The date and ChallengeID are set before DealID is read, since DealID is built from them.
    /// Challenge 3 draws 3 and the others draw 1; the game is dealt with type 1 and DealID before
    /// the selection, calendar and tip panels close.
    /// </summary>
    public void Challenge()
    {
        LORMEMEX.Event("home_Daily");
        LORMEMEX.Event("finish_Daily_open" + ChallengeID);
        DailyChallengeCtrl.ChallengeYear = System.DateTime.Now.Year;
        DailyChallengeCtrl.ChallengeMonth = System.DateTime.Now.Month;
        DailyChallengeCtrl.ChallengeDay = System.DateTime.Now.Day;
        DailyChallengeCtrl.ChallengeID = ChallengeID;
        if (ChallengeID == 3)
        {
            DailyChallengeCtrl.Draw = 3;
        }
        else
        {
            DailyChallengeCtrl.Draw = 1;
        }
        GameCtrl.instance.DealCards(1, DailyChallengeCtrl.DealID);
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.SelectChallenge);
        SceneManager.instance.CloseScene(SceneManager.SceneName.DailyChallenge);
        SceneManager.instance.CloseScene(SceneManager.SceneName.DailyTip);
    }

}
