/*
 * Runs the popup that sends the player to the gold shop. ToShop picks a source label for the shop,
 * closes this popup and opens Shop on page 1 after 0.1 s. ThemeTip is cleared whenever the popup
 * is disabled, so a true value lasts for one showing only.
 */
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

        // An existing source is replaced by the first matching label in this order. With no
        // source, the label becomes Theme_shop only when ThemeTip is set; otherwise it stays
        // empty.
        if (!String.IsNullOrEmpty(ShopCtrl.ShopSource))
        {
            if(ShopCtrl.ShopSource == "Championship_itemshop")
                ShopCtrl.ShopSource = "Championship_coinshop";
            else if (ChampionshipCtrl.Bo_Battle)
                ShopCtrl.ShopSource = "Championshipgame_coinshop";
            else if (DailyChallengeCtrl.Bo_Daily)
                ShopCtrl.ShopSource = "Daily_challenge_coinshop";
            else if (GameCtrl.GameTypeID == 0)
                ShopCtrl.ShopSource = "New_game_coinshop";
            else
                ShopCtrl.ShopSource = "Activity_game_coinshop";
        }
        else if (ThemeTip)
            ShopCtrl.ShopSource = "Theme_shop";

        SceneManager.instance.CloseScene(SceneManager.SceneName.GoldTip);

        // Run on GameManager, so the delayed open still happens if this popup's object is
        // deactivated by the close.
        GameManager.instance.StartCoroutine(MyFunction.DelayDo(() =>
        {
            // The target page is set before the Shop opens.
            ShopCtrl.TargetPage = 1; SceneManager.instance.OpenScene(SceneManager.SceneName.Shop);
        }, 0.1f));
    }
}  
