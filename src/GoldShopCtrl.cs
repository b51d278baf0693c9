/*
 * Sells three gold packs through in-app purchase. Each Buy method fills a purchase parameter with
 * a name, price and description and registers two callbacks. The first logs an event, adds the
 * pack's gold to the shared ChampionshipCtrl.Gold and opens the Tip popup with a message; the
 * second is empty. On disable the shared shop source is cleared unless the Shop screen is still
 * listed as open, in which case only the shared enter time is zeroed.
 */
using UnityEngine;  
using TJ.DevKit; 
using System;



public class GoldShopCtrl : SceneCtrl   
{       
    /// <summary>
    /// Shadows the static ShopCtrl.EnterTime; set on enable and never read.
    /// </summary>
    int EnterTime;
    void OnEnable()
    {
        EnterTime = MyFunction.ConvertDateTimeInt(DateTime.Now);
    }
    void OnDisable()
    {
        // Keeps the source label while the Shop screen is still open beneath this one.
        if(!SceneManager.SceneList.Contains(SceneManager.SceneName.Shop))
            ShopCtrl.ShopSource = "";
        else
            ShopCtrl.EnterTime = 0;
    }

    public void Close()  
    {
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.GoldShop);  
    }

    public void BuyGold250()
    {
        TJIap.Param param = new TJIap.Param();
        param.product.name = "250金币";
        param.product.price = 3;
        param.product.description = "3元250金币";
        // The gold is added inside the callback, so it changes only when TJIap raises this event
        // type, not when Purchase is called.
        param.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
        {
            LORMEMEX.Event("gold_250");
            ChampionshipCtrl.Gold += 250;
           
            // The Tip popup is opened before its text is set.
            SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
            TipCtrl.instance.Set("恭喜获得250金币");
        });
        // This event type gets an empty handler, so that outcome leaves gold and screens
        // unchanged.
        param.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
        {
        });
        TJIap.Purchase(param);
    }

    public void BuyGold500()
    {
        TJIap.Param param = new TJIap.Param();
        param.product.name = "500金币";
        param.product.price = 6;
        param.product.description = "6元500金币";

        param.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () => {
            LORMEMEX.Event("gold_500");
            ChampionshipCtrl.Gold += 500;

            SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
            TipCtrl.instance.Set("恭喜获得500金币");
        });
        param.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
        {
        });
        TJIap.Purchase(param);
    }

    public void BuyGold1000()
    {
        TJIap.Param param = new TJIap.Param();
        param.product.name = "1000金币";
        param.product.price = 8;
        param.product.description = "8元1000金币";
        param.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
        {
            LORMEMEX.Event("gold_1000");
            ChampionshipCtrl.Gold += 1000;

            SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
            TipCtrl.instance.Set("恭喜获得1000金币");
        });
        param.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
        {
        });
        TJIap.Purchase(param);
    }
}  
