/*
 * Runs the shop screen. Here the player spends gold or watches rewarded ads for magic wands and
 * shuffle items, claims timed daily gold rewards and buys paid packages. Ad and purchase calls
 * each take a parameter object with callbacks keyed by event type, and rewards are granted only
 * inside the grant callback. Gold, wands and shuffle counts live in static fields of
 * ChampionshipCtrl and GameManager. Daily rewards live in PlayerPrefs keys "DailyReward" plus a
 * minute id, with 1 meaning ready to claim and 2 meaning claimed. OnEnable rebuilds the ad
 * chances, reward buttons, package visibility and selected tab each time the screen opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.SocialPlatforms;

public class ShopCtrl : SceneCtrl
{
    //商店

    public static ShopCtrl instance = null;
    public static string ShopSource;
    public Text[] ShowChanceText;
    public GameObject Arrow;
    public GameObject watchAdGo;
    public GameObject DailyRewardRed;
    public static int _shop1chance;
    /// <summary>
    /// True when any of the six daily rewards is in state 1, ready to claim; this drives the red
    /// dot.
    /// </summary>
    public static bool Bo_GetDailyReward
    { get { return PlayerPrefs.GetInt("DailyReward1", 0) == 1 || PlayerPrefs.GetInt("DailyReward5", 0) == 1 || PlayerPrefs.GetInt("DailyReward10", 0) == 1 || PlayerPrefs.GetInt("DailyReward20", 0) == 1 || PlayerPrefs.GetInt("DailyReward40", 0) == 1 || PlayerPrefs.GetInt("DailyReward60", 0) == 1; } }

    /// <summary>
    /// Copied from GameManager.ADTimes in OnEnable; the remaining chances are this value minus the
    /// count stored under Count_GAME_item.
    /// </summary>
    int MaxShop1Chance;
    /// <summary>
    /// Time of the latest shop opening, converted to an int by MyFunction.ConvertDateTimeInt.
    /// </summary>
    public static int EnterTime;
    /// <summary>
    /// The setter also hides the arrow when the value reaches zero and rewrites the label as "X"
    /// plus the count; only OnEnable shows the arrow again.
    /// </summary>
    public static int Shop1Chance { get { return _shop1chance; } set { if (value == 0) instance.Arrow.SetActive(false); _shop1chance = value; instance.ShowChanceText[0].text = "X" + value.ToString(); } }
    public Image[] DailyRewardImg;
    public Text[] DailyRewardText;
    public Sprite[] DailyRewardSp;
    public GameObject[] PropAd;
    public GameObject[] PropGo;
    public GameObject Package3Obj;
    public GameObject Package2Obj;
    public GameObject Package1Obj;
    public GameObject[] goldGos;


    /// <summary>
    /// When true, Close opens the GameOverTip scene after closing the shop.
    /// </summary>
    public static bool bo_openGameOver;
    public override void OpenScene()
    {
        AudioManager.Play(0, false);
        CG.DOKill();
        CG.alpha = 0;
        gameObject.SetActive(true);
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(delegate()
        {
            // Hides SceneManager.LastScene rather than the game screen, and CloseScene shows that
            // same scene again.
            SceneManager.instance.Scenes[(int)SceneManager.LastScene].CG.alpha = 0;
        });
    }

    public override void CloseScene()
    {
        SceneManager.instance.Scenes[(int)SceneManager.LastScene].CG.alpha = 1;
        gameObject.SetActive(false);

        // Clears GameAddSet's banner flag whenever the shop closes.
        GameAddSet.instance.isBanner = false;
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 关闭自己
    /// </summary>
    public void Close()
    {
        AudioManager.Play(6, false);
        SceneManager.instance.CloseScene(SceneManager.SceneName.Shop);
        if (bo_openGameOver)
            SceneManager.instance.OpenScene(SceneManager.SceneName.GameOverTip);
        // Refreshes the championship free button when that controller exists, because gold or
        // items may have changed in the shop.
        if(ChampionshipCtrl.instance!=null)
            ChampionshipCtrl.instance.CheckFreeBtn();
    }
    public void WatchAdv()
    {
        // In test mode each press adds a wand straight away, before the chance check.
        if (GameManager.instance.Test)
            ChampionshipCtrl.PropNum++;

        // With no chances left, no ad is requested.
        if (Shop1Chance == 0)
            return;
        TJAds.Param parma = new TJAds.Param();

        // Only this callback changes state. It uses one chance, lowers ADTimes and saves it, then
        // gives 20 gold. For example, with ADTimes 5 and a stored count of 0, the shop shows 5
        // chances; one watched ad leaves 4, and reopening the shop also computes 4. The other two
        // callbacks are empty, so a skipped or missing ad costs nothing.
        parma.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
        {
            Shop1Chance--;
            GameManager.ADTimes--;
            PlayerPrefs.SetInt("ADTimes", GameManager.ADTimes);
            ChampionshipCtrl.Gold += 20;
            SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
            TipCtrl.instance.Set("恭喜获得{0}金币", 20);
        });
        parma.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
        {
        });
        parma.cbi.Add(VELMENEX.DevKit.EventType.没有广告, () =>
        {
        });
        TJAds.ShowReward(parma);
    }
    /// <summary>
    /// 购买魔法棒
    /// </summary>
    public void Buy2()
    {
        // When ads are available the wand comes free for a rewarded ad; otherwise it costs 50
        // gold. OnEnable shows the matching price version of this slot.
        if (GameAddSet.haveAds())
        {
            TJAds.Param parma = new TJAds.Param();
            parma.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
            {
                ChampionshipCtrl.PropNum += 1;
                SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
                TipCtrl.instance.Set("恭喜获得魔法棒x1", 0);
                LORMEMEX.Event("magic1");
                LORMEMEX.Event("ADdaoju");
            });
            parma.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
            {
            });
            parma.cbi.Add(VELMENEX.DevKit.EventType.没有广告, () =>
            {
            });
            TJAds.ShowReward(parma);
        }
        else
        {
            // When gold is short nothing is charged, and the gold tip opens instead.
            if (ChampionshipCtrl.Gold < 50)
            {
                ReportGoldShortage(50);
                SceneManager.instance.OpenScene(SceneManager.SceneName.GoldTip);
                return;
            }
            ChampionshipCtrl.Gold -= 50;
            ChampionshipCtrl.PropNum += 1;
            SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
            TipCtrl.instance.Set("恭喜获得魔法棒x1", 0);
            LORMEMEX.Event("magic1");
        }

    }
    /// <summary>
    /// 购买魔法棒
    /// </summary>
    public void Buy3()
    {
        // Five wands for 250 gold, the same 50 each as a single wand; Buy4 gives ten for 450.
        if (ChampionshipCtrl.Gold < 250)
        {
            ReportGoldShortage(250);
            SceneManager.instance.OpenScene(SceneManager.SceneName.GoldTip);
            return;
        }
        ChampionshipCtrl.Gold -= 250;
        ChampionshipCtrl.PropNum += 5;
        SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
        TipCtrl.instance.Set("恭喜获得魔法棒x5", 0);
        LORMEMEX.Event("magic5");
    }
    /// <summary>
    /// 购买魔法棒
    /// </summary>
    public void Buy4()
    {
        if (ChampionshipCtrl.Gold < 450)
        {
            ReportGoldShortage(450);
            SceneManager.instance.OpenScene(SceneManager.SceneName.GoldTip);
            return;
        }
        ChampionshipCtrl.Gold -= 450;
        ChampionshipCtrl.PropNum += 10;
        SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
        TipCtrl.instance.Set("恭喜获得魔法棒x10", 0);
        LORMEMEX.Event("magic10");
    }
    /// <summary>
    /// 洗牌
    /// </summary>
    public void BuyChangeCards1()
    {
        // Same choice as Buy2: a rewarded ad when ads are available, otherwise 50 gold for one
        // shuffle item.
        if (GameAddSet.haveAds())
        {
            TJAds.Param parma = new TJAds.Param();
            parma.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
            {
                GameManager.ChangeCardsNum += 1;
                SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
                TipCtrl.instance.Set("恭喜获得洗牌道具x{0}", 1);
                LORMEMEX.Event("change1");
                LORMEMEX.Event("ADdaoju");
            });
            parma.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
            {
            });
            parma.cbi.Add(VELMENEX.DevKit.EventType.没有广告, () =>
            {
            });
            TJAds.ShowReward(parma);
        }
        else
        {
            if (ChampionshipCtrl.Gold < 50)
            {
                ReportGoldShortage(50);
                SceneManager.instance.OpenScene(SceneManager.SceneName.GoldTip);
                return;
            }
            ChampionshipCtrl.Gold -= 50;
            GameManager.ChangeCardsNum += 1;
            SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
            TipCtrl.instance.Set("恭喜获得洗牌道具x{0}", 1);
            LORMEMEX.Event("change1");
        }

    }
    /// <summary>
    /// Five shuffle items for 250 gold, following the same check-charge-grant order as the wand
    /// bundles.
    /// </summary>
    public void BuyChangeCards5()
    {
        if (ChampionshipCtrl.Gold < 250)
        {
            ReportGoldShortage(250);
            SceneManager.instance.OpenScene(SceneManager.SceneName.GoldTip);
            return;
        }
        ChampionshipCtrl.Gold -= 250;
        GameManager.ChangeCardsNum += 5;
        SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
        TipCtrl.instance.Set("恭喜获得洗牌道具x{0}", 5);
        LORMEMEX.Event("change5");
    }
    public void BuyChangeCards10()
    {
        if (ChampionshipCtrl.Gold < 450)
        {
            ReportGoldShortage(450);
            SceneManager.instance.OpenScene(SceneManager.SceneName.GoldTip);
            return;
        }
        ChampionshipCtrl.Gold -= 450;
        GameManager.ChangeCardsNum += 10;
        SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
        TipCtrl.instance.Set("恭喜获得洗牌道具x{0}", 10);
        LORMEMEX.Event("change10");
    }
    public void GetTimeReward(int id)
    {
        // Maps the minute id to gold: 1 to 5, 5 to 10, 10 to 15, 20 to 30, 40 to 50 and 60 to 60;
        // any other id gives 0.
        int _reward = 0;
        switch (id)
        {
            case 1:
                _reward = 5;
                break;
            case 5:
                _reward = 10;
                break;
            case 10:
                _reward = 15;
                break;
            case 20:
                _reward = 30;
                break;
            case 40:
                _reward = 50;
                break;
            case 60:
                _reward = 60;
                break;
        }
        // Only state 1 pays out; a reward in state 0 or 2 falls straight through to the red-dot
        // check.
        if (PlayerPrefs.GetInt("DailyReward" + id, 0) == 1)
        {
            // Rewards below 40 minutes pay at once. The 40- and 60-minute rewards need a rewarded
            // ad first, and they are marked 2 only in its grant callback.
            if (id < 40)
            {
                ChampionshipCtrl.Gold += _reward;
                SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
                TipCtrl.instance.Set("恭喜获得{0}金币", _reward);
                // Marking the reward 2 before CheckDailyReward makes its button redraw as claimed.
                PlayerPrefs.SetInt("DailyReward" + id, 2);
                CheckDailyReward();
                LORMEMEX.Event(id + "_minute");
            }
            else
            {
                TJAds.Param parma = new TJAds.Param();
                parma.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
                {
                    ChampionshipCtrl.Gold += _reward;
                    SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
                    TipCtrl.instance.Set("恭喜获得{0}金币", _reward);
                    PlayerPrefs.SetInt("DailyReward" + id, 2);
                    CheckDailyReward();
                    LORMEMEX.Event(id + "_minute");
                    // Checked here as well, because the claim is recorded only when this callback
                    // runs.
                    if (!Bo_GetDailyReward)
                        DailyRewardRed.SetActive(false);
                });
                parma.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
                {
                });
                parma.cbi.Add(VELMENEX.DevKit.EventType.没有广告, () =>
                {
                });
                TJAds.ShowReward(parma);
            }
        }
        if (!Bo_GetDailyReward)
            DailyRewardRed.SetActive(false);
    }
    /// <summary>
    /// 特惠礼包
    /// </summary>
    public void Package1()
    {
        // A paid pack priced at 6 that grants 200 gold, 5 wands and 5 shuffle items in its grant
        // callback; the empty second callback leaves a failed purchase without effect.
        TJIap.Param parma = new TJIap.Param();
        parma.product.name = "特惠礼包";
        parma.product.price = 6f;
        parma.product.description = "6元特惠礼包";
        parma.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
        {
            ChampionshipCtrl.Gold += 200;
            ChampionshipCtrl.PropNum += 5;
            GameManager.ChangeCardsNum += 5;
            SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
            TipCtrl.instance.Set("恭喜获得200金币\n5个魔法棒\n5个洗牌道具", 0);
            LORMEMEX.Event("Special_package");
        });
        parma.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
        {
        });
        TJIap.Purchase(parma);
        
    }
    /// <summary>
    /// 道具礼包
    /// </summary>
    public void Package2()
    {
        TJIap.Param parma = new TJIap.Param();
        parma.product.name = "道具礼包";
        parma.product.price = 12f;
        parma.product.description = "12元道具礼包";
        parma.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
        {
            // On one specific channel this pack also removes ads and banners before granting 12
            // wands and 12 shuffle items.
            if (TJApp.channel == "huawei")
            {
                SetCtrl.NoAdv = true;
                TJAds.RemoveBanner();
                TJAds.freeAd = false;
            }
            ChampionshipCtrl.PropNum += 12;
            GameManager.ChangeCardsNum += 12;
            SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
            TipCtrl.instance.Set("12个魔法棒\n12个洗牌道具", 0);
            LORMEMEX.Event("Item_Package");
        });
        parma.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
        {
        });
        TJIap.Purchase(parma);
       
    }
    /// <summary>
    /// 去除广告礼包
    /// </summary>
    public void Package3()
    {
        TJIap.Param parma = new TJIap.Param();
        parma.product.name = "去除广告礼包";
        parma.product.price = 12f;
        parma.product.description = "12元去除广告礼包";
        parma.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
        {
            if (TJApp.channel == "huawei")
            {
                SetCtrl.NoAdv = true;
                TJAds.RemoveBanner();
                TJAds.freeAd = false;
            }
            // Ad removal is set for every channel here; CheckPackage then refreshes the package
            // and watch-ad visibility while the shop is open.
            SetCtrl.NoAdv = true;
            ChampionshipCtrl.Gold += 1000;
            SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
            TipCtrl.instance.Set("恭喜获得1000金币\n您已去除广告", 0);
            CheckPackage();
            LORMEMEX.Event("NoAdspackage");
        });
        parma.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
        {
            
        });
        TJIap.Purchase(parma);
    }
    void OnEnable()
    {
        MaxShop1Chance = GameManager.ADTimes;
        EnterTime = MyFunction.ConvertDateTimeInt(DateTime.Now);
        // Remaining chances equal ADTimes minus the stored Count_GAME_item count; for example, 5
        // and 2 give 3.
        Shop1Chance = MaxShop1Chance - PlayerPrefs.GetInt("Count_GAME_item");
        ShowChanceText[0].text = "X" + Shop1Chance.ToString();
        // The arrow shows only while chances remain.
        Arrow.SetActive(Shop1Chance != 0);
        // Page selection waits a frame so the toggles are ready before the target page is turned on.
        StartCoroutine(IE_OneFrame());
        CheckDailyReward();
        CheckPackage();
        LORMEMEX.Event("shopshow");
        if (!Bo_GetDailyReward)
            DailyRewardRed.SetActive(false);
        else
            DailyRewardRed.SetActive(true);
        // With ads available, the first two prop slots show their ad version; otherwise they show
        // the gold-price version. This matches Buy2 and BuyChangeCards1, which pick the ad over
        // gold the same way.
        if (GameAddSet.haveAds())
        {
            for (int i = 0; i < 2; i++)
            {
                PropAd[i].SetActive(true);
                PropGo[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < 2; i++)
            {
                PropAd[i].SetActive(false);
                PropGo[i].SetActive(true);
            }
        }
    }
    /// <summary>
    /// 等待一帧后选中目标页
    /// </summary>
    public IEnumerator IE_OneFrame()
    {
        yield return new WaitForEndOfFrame();
        // TargetPage keeps the tab last chosen, 0 before any choice, so the shop reopens on that
        // tab.
        BtnsImg[TargetPage].GetComponent<Toggle>().isOn = true;
    }
    void OnDisable()
    {
        // Clears the source label and asks the game to recheck hints whenever the shop hides;
        // GameCtrl.instance must exist at that point.
        ShopSource = string.Empty;
        GameCtrl.instance.CheckTip();
    }
    public void CheckDailyReward()
    {
        // Index i maps to the same minute ids as GetTimeReward (1, 5, 10, 20, 40 and 60), and each
        // sprite index equals the stored state 0, 1 or 2.
        for (int i = 0; i < 6; i++)
        {
            int _id = 0;
            switch (i)
            {
                case 0:
                    _id = 1;
                    break;
                case 1:
                    _id = 5;
                    break;
                case 2:
                    _id = 10;
                    break;
                case 3:
                    _id = 20;
                    break;
                case 4:
                    _id = 40;
                    break;
                case 5:
                    _id = 60;
                    break;
            }
            if (PlayerPrefs.GetInt("DailyReward" + _id, 0) == 0)
            {
                DailyRewardImg[i].sprite = DailyRewardSp[0];
                DailyRewardText[i].text = "领取";
            }
            else if (PlayerPrefs.GetInt("DailyReward" + _id, 0) == 1)
            {
                DailyRewardImg[i].sprite = DailyRewardSp[1];
                DailyRewardText[i].text = "领取";
            }
            else if (PlayerPrefs.GetInt("DailyReward" + _id, 0) == 2)
            {
                DailyRewardImg[i].sprite = DailyRewardSp[2];
                DailyRewardText[i].text = "已领取";
            }
            DailyRewardText[i].GetComponent<LanguageCtrl>().ReCheck();
        }
    }
    private void CheckPackage()
    {
        // One channel hides every package and gold item and returns early. A second channel hides
        // the same set but carries on, so package 3 and the watch-ad button come back whenever ads
        // are available.
        if (TJApp.channel=="oppo")
        {
            Package3Obj.SetActive(false);
            Package2Obj.SetActive(false);
            Package1Obj.SetActive(false);
            for (int i = 0; i < goldGos.Length; i++)
            {
                goldGos[i].SetActive(false);
            }
            return;
        }
        if(TJApp.channel=="mailiang")
        {
            Package3Obj.SetActive(false);
            Package2Obj.SetActive(false);
            Package1Obj.SetActive(false);
            for (int i = 0; i < goldGos.Length; i++)
            {
                goldGos[i].SetActive(false);
            }
        }
        // On every channel that reaches this point, package 3 and the watch-ad button follow ad
        // availability.
        Package3Obj.SetActive(GameAddSet.haveAds());
        watchAdGo.SetActive(GameAddSet.haveAds());
    }
    public Image[] BtnsImg;
    public GameObject[] TogglePages;
    //ToggleGroup
    public static int TargetPage;
    /// <summary>
    /// Each tab handler stores its page in TargetPage, hides that tab's button image while the tab
    /// is on and shows its page. TargetPage is set on both on and off calls, so it holds whichever
    /// handler ran last, and being static it survives closing.
    /// </summary>
    public void TogglePackage(bool ison)
    {
        TargetPage = 0;
        BtnsImg[0].enabled = !ison;
        TogglePages[0].SetActive(ison);
    }
    public void ToggleGold(bool ison)
    {
        TargetPage = 1;
        BtnsImg[1].enabled = !ison;
        TogglePages[1].SetActive(ison);
    }
    public void ToggleProp(bool ison)
    {
        TargetPage = 2;
        BtnsImg[2].enabled = !ison;
        TogglePages[2].SetActive(ison);
        LORMEMEX.Event("daojushow");
    }
    public void ToggleReward(bool ison)
    {
        TargetPage = 3;
        BtnsImg[3].enabled = !ison;
        TogglePages[3].SetActive(ison);
    }
    private void ReportGoldShortage(int needGold)
    {
        if (ChampionshipCtrl.Gold >= needGold)
            return;
       
    }
}
