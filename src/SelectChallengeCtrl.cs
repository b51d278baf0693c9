/*
 * Runs the daily-challenge picker for the chosen date. Each enable resets the three buttons and
 * boards, gives the first unfinished challenge the special material and marks finished challenges
 * as done. Challenge copies the calendar date and id into DailyChallengeCtrl statics, sets the
 * draw count, deals, and closes this popup and the daily screen.
 */
using UnityEngine;  
using DG.Tweening;
using UnityEngine.UI;
using TJ.DevKit;
public class SelectChallengeCtrl : SceneCtrl  
{
    public Sprite[] BtnSp;
    public Text[] BtnText;
    public Image[] BtnImg;

    public Image[] ChallengeBoardImg;
    public Material SpecialEF;
    void OnEnable()
    {
        CheckBtn();
    }

    void CheckBtn()
    {
        // Everything is reset first, so values from an earlier showing never carry over.
        foreach (Image t in ChallengeBoardImg)
        {
            t.material = null;
        }
        for (int i = 0; i < 3; i++)
        {
            BtnText[i].text = "挑战";
            BtnImg[i].sprite = BtnSp[0];
        }

        // Only one board is highlighted. With Medal1 set and Medal2 unset it is board 1, and board
        // 2 is highlighted whenever the first two are done, even if the third is done too.
        if (!DailyChallengeCtrl.Medal1)
        {
            ChallengeBoardImg[0].material = SpecialEF;
        }
        else if (!DailyChallengeCtrl.Medal2)
        {
            ChallengeBoardImg[1].material = SpecialEF;
        }
        else
        {
            ChallengeBoardImg[2].material = SpecialEF;
        }

        if (DailyChallengeCtrl.Medal1)
        {
            BtnText[0].text = "完成";
            BtnImg[0].sprite = BtnSp[1];
        }
        if (DailyChallengeCtrl.Medal2)
        {
            BtnText[1].text = "完成";
            BtnImg[1].sprite = BtnSp[1];
        }
        if (DailyChallengeCtrl.Medal3)
        {
            BtnText[2].text = "完成";
            BtnImg[2].sprite = BtnSp[1];
        }
        for (int i = 0; i < 3; i++)
        {
            // Runs after all button texts are set.
            BtnText[i].GetComponent<LanguageCtrl>().ReCheck();
        }
    }

	public void Close()  
    {
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.SelectChallenge);  
    }

    public void Challenge(int _id)
    {
        // A completed challenge can not be replayed.
        if (new[] { DailyChallengeCtrl.Medal1, DailyChallengeCtrl.Medal2, DailyChallengeCtrl.Medal3 }[_id - 1])
        {
            return;
        }
        LORMEMEX.Event("Daily_challenge"+_id);
        DailyChallengeCtrl.ChallengeYear = DailyChallengeCtrl.CalendarYear;
        DailyChallengeCtrl.ChallengeMonth = DailyChallengeCtrl.CalendarMonth;
        DailyChallengeCtrl.ChallengeDay = DailyChallengeCtrl.ChooseDay;
        DailyChallengeCtrl.ChallengeID = _id;

        
        // Challenge 3 uses draw 3; challenges 1 and 2 use draw 1.
        if (_id == 3)
        {
            DailyChallengeCtrl.Draw = 3;
        }
        else
        {
            DailyChallengeCtrl.Draw = 1;
        }
        
        // The deal is made only after the date, id and draw have been stored.
        GameCtrl.instance.DealCards(1,DailyChallengeCtrl.DealID);
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.SelectChallenge);   
        SceneManager.instance.CloseScene(SceneManager.SceneName.DailyChallenge);    
    }
}  
