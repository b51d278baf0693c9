/*
 * Runs the main menu. Each open refreshes the live-game button, the daily and championship badges
 * and the remove-ads button, then fades the canvas in while the board slides up from -660 to 0
 * over 0.2 s. Closing slides the board back down, and the object is deactivated when that slide
 * ends. The game buttons log an event, start a deal or open another screen, and close the menu.
 */
using UnityEngine;  
using DG.Tweening;  
using System;
using UnityEngine.UI;
using TJ.DevKit;

public class MenuCtrl : SceneCtrl  
{
    public Button BtnNewLiveGame;
    public Image BtnNewLiveImg;
    public Sprite NewLiveForbidden;

    public GameObject DailyTip;
    public GameObject ChampionTip;

    public GameObject removeAdGo;

    public Transform Board;

    /// <summary>
    /// Recomputes button and badge state from shared statics on every open, so changes made while
    /// the menu was hidden show up.
    /// </summary>
    void Init()
    {
        if (SetCtrl.VegasMode)
        {
            BtnNewLiveGame.enabled = false;
            // The forbidden sprite overrides the normal one; setting the override to null restores
            // it.
            BtnNewLiveImg.overrideSprite = NewLiveForbidden;
        }
        else
        {
            BtnNewLiveGame.enabled = true;
            BtnNewLiveImg.overrideSprite = null;
        }

        
        DateTime t = DateTime.Now;
        // The key joins year, two-digit month and two-digit day, so each date has its own key.
        if (PlayerPrefs.GetInt("Medal" + DailyChallengeCtrl.DateKey(t.Year, t.Month, t.Day), 0) < 3 )
        {
            DailyTip.SetActive(true);
        }
        else
        {
            DailyTip.SetActive(false);
        }
        // The championship badge shows when any one of the four cooldowns is zero.
        if (ChampionshipCtrl.Challenge1CD == 0 || ChampionshipCtrl.Challenge2CD == 0 || ChampionshipCtrl.Challenge3CD == 0 ||ChampionshipCtrl.Challenge4CD == 0)
        {
            ChampionTip.SetActive(true);
        }
        else
        {
            ChampionTip.SetActive(false);
        }

        GameCtrl.instance.CheckTip();
        
    }

    public override void OpenScene()  
    {  
        AudioManager.Play(0);

        // Init runs before the menu becomes visible, so no stale badge shows during the fade.
        Init();

        // Killing running tweens first keeps an unfinished close fade from overriding the reset
        // alpha.
        CG.DOKill();
        CG.alpha = 0;  
        this.gameObject.SetActive(true);  
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);


        Board.DOKill();
        // The board is snapped to -660 before it slides, so every open starts from the same place.
        Board.SetLocalPositionY(-660);

        Board.DOLocalMoveY(0, 0.2f).SetUpdate(true).SetEase(Ease.Linear);

        if(GameAddSet.haveAds() && !SetCtrl.NoAdv)
            removeAdGo.SetActive(true);
        else
            removeAdGo.SetActive(false);  
    }

    public override void CloseScene()  
    {  
        // This fade's completion is empty; deactivation waits on the board tween, which also lasts
        // 0.1 s.
        CG.DOFade(0, 0.1f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(delegate
        {  
        });

        Board.DOLocalMoveY(-660,0.1f).SetUpdate(true).SetEase(Ease.Linear)
        .OnComplete(delegate {
            this.gameObject.SetActive(false); 
        });
    }

    public void Close()  
    {
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.Menu);  
    }

    public void NewGame() 
    {
        LORMEMEX.Event("Card_New_game");
        GameCtrl.Bo_EasyGroup = true;
        GameCtrl.instance.DealCards(0);
        SceneManager.instance.CloseScene(SceneManager.SceneName.Menu);
        GameAddSet.instance.isBanner = false;

        // A new game shows an ad unless ads are turned off.
        if (!SetCtrl.NoAdv)
        {
            TJAds.ShowNormal(new TJAds.Param());
        }
    }

    public void NewLiveGame()
    {
        LORMEMEX.Event("Card_Activity_game");
        GameCtrl.Bo_EasyGroup = true;
        GameCtrl.instance.DealCards(1);
        SceneManager.instance.CloseScene(SceneManager.SceneName.Menu);
        GameAddSet.instance.isBanner = false;
    }

    public void DailyChallenge()
    {
        LORMEMEX.Event("Card_Daily_challenge");
        SceneManager.instance.CloseScene(SceneManager.SceneName.Menu);
        SceneManager.instance.OpenScene(SceneManager.SceneName.DailyChallenge);        
    }

    public void EnterChampionship()
    {
        LORMEMEX.Event("Card_Championship");
        SceneManager.instance.CloseScene(SceneManager.SceneName.Menu);
        SceneManager.instance.OpenScene(SceneManager.SceneName.Championship);
        
    }

    public void Restart()
    {
        LORMEMEX.Event("Card_Replay_game");
        GameCtrl.instance.DealCards(2);
        SceneManager.instance.CloseScene(SceneManager.SceneName.Menu);

        // Restart also skips the ad while GameCtrl.NewPlayer30 is set.
        if (!GameCtrl.NewPlayer30 && !SetCtrl.NoAdv)
        {
            TJAds.ShowNormal(new TJAds.Param());
        }
    }
}  
