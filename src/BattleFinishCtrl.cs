/*
 * Result screen for the end of a championship battle. On enable it compares the player's score
 * with the three opponents' scores. It then updates the win streak and battle score or starts a
 * cooldown, sets the result label and medal images, and reports the level result and a finish
 * event to LORMEMEX by BattleID. bo_success carries the outcome to Sure, which returns to the
 * Championship scene and plays the medal effect only after a win.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BattleFinishCtrl : SceneCtrl
{
    public GameObject MedalObj;
    public Text ShowText;
    public Text AddScoreText;
    public Sprite Sp1;
    public Sprite Sp2;
    public Image Img1;
    public Image Img2;
    private int MaxScore;
    private bool bo_success;
    /// <summary>
    /// Fades the canvas group to transparent over 0.1 s and only then deactivates the object.
    /// SetUpdate(true) runs the fade on unscaled time, so it still finishes when Time.timeScale is
    /// 0.
    /// </summary>
    public override void CloseScene()
    {
        CG.DOFade(0, 0.1f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    void OnEnable()
    {
        GameCtrl.instance.ForbidenClick.SetActive(false);
        GameCtrl.bo_start = false;
        MaxScore = Mathf.Max(ChampionshipCtrl.Score, ChampionshipCtrl.Op1Score);
        MaxScore = Mathf.Max(MaxScore, ChampionshipCtrl.Op2Score);
        MaxScore = Mathf.Max(MaxScore, ChampionshipCtrl.Op3Score);
        // Ties count as a win, since the player only has to match the highest score; e.g. 40
        // against 40, 25 and 10 wins.
        if (MaxScore == ChampionshipCtrl.Score)
        {
            bo_success = true;
            AudioManager.Play(7, false);
            ChampionshipCtrl.WinCount++;
            ShowText.text = "获胜";
            ShowText.color = new Color32(211, 118, 63, 255);
            // Precedence makes this 30 - (BattleID % 2) * 20. Odd IDs, the two-player levels, add
            // 10, and even IDs, the four-player levels, add 30; e.g. ID 3 adds 10 and ID 4 adds
            // 30.
            ChampionshipCtrl.BattleScore += 30 - ChampionshipCtrl.BattleID % 2 * 20;
            AddScoreText.text = "+" + (30 - ChampionshipCtrl.BattleID % 2 * 20);
            MedalObj.SetActive(true);
            Img1.overrideSprite = Sp1;
            Img2.overrideSprite = Sp2;
            switch (ChampionshipCtrl.BattleID)
            {
                case 1:
                    LORMEMEX.FinishLevel("Level_1cards_two_player");
                    break;
                case 2:
                    LORMEMEX.FinishLevel("Level_1cards_four_player");
                    break;
                case 3:
                    LORMEMEX.FinishLevel("Level_3cards_two_player");
                    break;
                case 4:
                    LORMEMEX.FinishLevel("Level_3cards_four_player");
                    break;
            }
        }
        else
        {
            bo_success = false;
            AudioManager.Play(12, false);
            // A loss breaks the win streak and passes 1800 to SetCD, which PlayerData displays as
            // 30:00.
            ChampionshipCtrl.WinCount = 0;
            ShowText.text = "失败";
            MedalObj.SetActive(false);
            ShowText.color = new Color32(122, 122, 122, 255);
            ChampionshipCtrl.SetCD(1800);
            Img1.overrideSprite = null;
            Img2.overrideSprite = null;
            switch (ChampionshipCtrl.BattleID)
            {
                case 1:
                    LORMEMEX.FailLevel("Level_1cards_two_player");
                    break;
                case 2:
                    LORMEMEX.FailLevel("Level_1cards_four_player");
                    break;
                case 3:
                    LORMEMEX.FailLevel("Level_3cards_two_player");
                    break;
                case 4:
                    LORMEMEX.FailLevel("Level_3cards_four_player");
                    break;
            }
        }
        // Re-checks localisation after either branch has replaced the label text.
        ShowText.GetComponent<LanguageCtrl>().ReCheck();
        // Logged for both outcomes; a BattleID outside 1–4 logs nothing, here or above.
        switch (ChampionshipCtrl.BattleID)
        {
            case 1:
                LORMEMEX.Event("finish_1cards_two_player");
                break;
            case 2:
                LORMEMEX.Event("finish_1cards_four_player");
                break;
            case 3:
                LORMEMEX.Event("finish_3cards_two_player");
                break;
            case 4:
                LORMEMEX.Event("finish_3cards_four_player");
                break;
        }
    }

    public void Sure()
    {
        SceneManager.instance.CloseScene(SceneManager.SceneName.BattleFinish);
        SceneManager.instance.OpenScene(SceneManager.SceneName.Championship);
        if (bo_success)
        {
            AudioManager.Play(14, false);
            ChampionshipCtrl.instance.MedalEffect.Play();
        }
        else
        {
            AudioManager.Play(6, false);
        }
    }
}
