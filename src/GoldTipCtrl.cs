using UnityEngine;  
using TJ.DevKit; 
using System;


public class GoldTipCtrl : SceneCtrl  
{

    public static bool ThemeTip = false;

    void OnDisable()
    {
        ThemeTip = false;
    }

    public void Close()  
    {
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.GoldTip);  
    }  

    public void ToShop()  
    {

        // A non-empty source tag is rewritten to its coin-shop variant; checks run in order, so
        // championship battle wins over daily challenge.
        if (!String.IsNullOrEmpty(ShopCtrl.T0C1S))
        {
            if(ShopCtrl.T0C1S == "Championship_itemshop")
                ShopCtrl.T0C1S = "Championship_coinshop";
            else if (ChampionshipCtrl.Bo_Battle)
                ShopCtrl.T0C1S = "Championshipgame_coinshop";
            else if (DailyChallengeCtrl.Bo_Daily)
                ShopCtrl.T0C1S = "Daily_challenge_coinshop";
            else if (GameCtrl.GameTypeID == 0)
                ShopCtrl.T0C1S = "New_game_coinshop";
            else
                ShopCtrl.T0C1S = "Activity_game_coinshop";
        }
        else if (ThemeTip)
            ShopCtrl.T0C1S = "Theme_shop";

        SceneManager.instance.CloseScene(SceneManager.SceneName.GoldTip);

        // Runs on GameManager because this object is deactivated by the close and could not run
        // its own coroutine.
        GameManager.instance.StartCoroutine(MyFunction.DelayDo(() =>
        {
            // Page 1 is the page the shop opens on.
            ShopCtrl.TargetPage = 1; SceneManager.instance.OpenScene(SceneManager.SceneName.Shop);
        }, 0.1f));
    }
}  
