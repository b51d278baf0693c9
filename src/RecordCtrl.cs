/*
 * Keeps a top-seven score table for each draw mode in PlayerPrefs and shows it. For example, draw
 * 1 at rank 0 uses the keys Record10 and RecordTime10. CheckRecord inserts a new score, ShowRecord
 * fills the text rows, and the two toggles switch between draw 1 and draw 3. ShowID keeps the last
 * tab, so a reopen shows the same table. Opening hides the Set screen once the fade completes, and
 * closing restores it.
 */
using UnityEngine;  
using DG.Tweening;  
using UnityEngine.UI;
using System;
using TJ.DevKit;

public class RecordCtrl : SceneCtrl  
{
    public Text[] RecordText;
    public Text[] DateText;

    public Image[] BtnsImg;
   

	public override void OpenScene()  
    {  
        AudioManager.Play(0);

        CG.DOKill();  
        CG.alpha = 0;  
        this.gameObject.SetActive(true);  
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(delegate
        {
            // Hides the Set screen after this one fully shows, so it does not show through.
            SceneManager.instance.Scenes[(int)SceneManager.SceneName.Set].CG.alpha = 0;
        });  

        
    }  
  
    public override void CloseScene()  
    {
        // Restores the Set screen before hiding this one.
        SceneManager.instance.Scenes[(int)SceneManager.SceneName.Set].CG.alpha = 1;
        this.gameObject.SetActive(false); 
    }

    int ShowID = 1;

    void OnEnable()
    {
        ShowRecord(ShowID);
    }

    /// <summary>
    /// Scores of zero or less are ignored. The score goes in at the first rank whose stored score
    /// it matches or beats; an empty rank reads as 0. Example: with 90, 80 and 70 stored, 85 fails
    /// at rank 0 and wins at rank 1. Ranks 1 to 5 move down one, the old rank 6 is lost, and rank 1
    /// becomes 85.
    /// </summary>
    public static void CheckRecord(int score)
    {
        if (score <= 0)
            return;

        for (int i = 0; i < 7; i++)
        {
            if (score >= PlayerPrefs.GetInt("Record" + GameCtrl.Draw + i,0))
            {
                // Copies run from the bottom up (6←5 first, then down to i+1←i), so each entry
                // moves before it is overwritten; for i = 6 nothing is copied.
                for (int j = 1; j < 7-i; j++)
                {
                    PlayerPrefs.SetInt("Record"+GameCtrl.Draw+(7 - j), PlayerPrefs.GetInt("Record" + GameCtrl.Draw + (6 - j), 0));
                    PlayerPrefs.SetString("RecordTime" + GameCtrl.Draw + (7 - j), PlayerPrefs.GetString("RecordTime" + GameCtrl.Draw + (6 - j), ""));
                }
                PlayerPrefs.SetInt("Record"+GameCtrl.Draw+i, score);
                // The date is stored with the score, so both share the same rank.
                PlayerPrefs.SetString("RecordTime" + GameCtrl.Draw+i, DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
                break;
            }
            
        }
    }
    void ShowRecord(int draw)
    {
        // Stores the tab so OnEnable can show it again.
        ShowID = draw;
        for (int i = 0; i < 7; i++)
        {
            RecordText[i].text = PlayerPrefs.GetInt("Record" + draw + i, 0).ToString();
            DateText[i].text = PlayerPrefs.GetString("RecordTime" + draw + i, "");

            // A stored 0 shows as "---" and an empty date as "--:--".
            if (RecordText[i].text == "0")
            {
                RecordText[i].text = "---";
            }
            if (string.IsNullOrEmpty(DateText[i].text))
            {
                DateText[i].text = "--:--";
            }
        }
    }
    public void OneCard(bool ison)
    {
        // A toggle hides its own button image while it is on; turning it off only shows the image
        // again.
        BtnsImg[0].enabled = !ison;
        if (ison)
        {
            LORMEMEX.Event("one_cards2");
            ShowRecord(1);
        }
    }

    public void ThreeCard(bool ison)
    {
        BtnsImg[1].enabled = !ison;
        if (ison)
        {
            LORMEMEX.Event("three_cards2");
            ShowRecord(3);
        }
    }

    public void Close()  
    {
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.Record);  
    }
}  
