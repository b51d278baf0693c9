/*
 * Holds the GameAddSet singleton and some cross-scene flags, and pays a delayed rate-the-app
 * reward. On Start it asks the store for purchases that have not been consumed, grants each
 * product's gold, props, ad removal or theme ownership, and then consumes it. The rate reward is
 * tracked in PlayerPrefs "RateState": 1 while waiting and 2 once paid, so a wait cut short by
 * quitting is paid in the next Awake. haveAds decides whether ads show from the ad SDK's tags and
 * config.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameAddSet : MonoBehaviour
{
    public static int tjmini;//tj微信是否领取0为未领取，1为已领取
    public bool isBanner;//记录是否展示过横幅
    public static int failNum;
    public static GameAddSet instance = null;
    public bool isInit;
    private void Awake()
    {
        // Set in Awake so other scripts' Start methods and callbacks, such as the banner exposure
        // callback, can reach it; a later instance overwrites it.
        instance = this;
        // State 1 means WaitRate began but did not finish its wait, so the reward is paid here,
        // and moving to state 2 stops it from being paid again.
        if (PlayerPrefs.GetInt("RateState") == 1)
        {
            ChampionshipCtrl.Gold += 500;
            ChampionshipCtrl.PropNum += 10;
            PlayerPrefs.SetInt("RateState", 2);
        }
    }
    public void WaitRateStart()
    {
        // Started by string name, so only StopCoroutine with the same string can stop it.
        StartCoroutine("WaitRate");

    }
    IEnumerator WaitRate()
    {
        PlayerPrefs.SetInt("RateState", 1);
        // A realtime wait ignores Time.timeScale, so pausing the game does not stretch the ten
        // minutes.
        yield return new WaitForSecondsRealtime(600);
        ChampionshipCtrl.Gold += 500;
        ChampionshipCtrl.PropNum += 10;
        PlayerPrefs.SetInt("RateState", 2);
    }
    private void Start()
    {
        CheckLoseOrder();
    }
    //检查丢单顺便领取金币
    private void CheckLoseOrder()
    {
        var p = new TJIap.Param();
        // Each returned purchase is matched by its exact product name; a name that matches none of
        // the branches is still passed to Consume.
        p.cbi.Add<List<VELMENEX.IAP.Param>>(VELMENEX.DevKit.EventType.结束, (list) =>
        {
            foreach (var item in list)
            {
                // This return leaves the whole callback, so items after this one in the list are
                // neither granted nor consumed in this pass.
                if (item.product == null)
                {
                    Debug.Log("item.product == null");
                    return;
                }
                if (item.product.name == null)
                {
                    Debug.Log("item.product.name == null");
                    return;
                }
                if (item.product.name.Equals("500金币"))
                {
                    LORMEMEX.Event("gold_500");
                    ChampionshipCtrl.Gold += 500;
                }
                if (item.product.name.Equals("250金币"))
                {
                    LORMEMEX.Event("gold_250");
                    ChampionshipCtrl.Gold += 250;
                }
                if (item.product.name.Equals("1000金币"))
                {
                    // On the "huawei" channel this product also turns ads off and removes the
                    // banner.
                    if (TJApp.channel == "huawei")
                    {
                        SetCtrl.NoAdv = true;
                        TJAds.RemoveBanner();
                        TJAds.freeAd = false;
                    }
                    LORMEMEX.Event("gold_1000");
                    ChampionshipCtrl.Gold += 1000;
                    SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);

                }
                if (item.product.name.Equals("特惠礼包"))
                {
                    ChampionshipCtrl.Gold += 200;
                    ChampionshipCtrl.PropNum += 5;
                    GameManager.ChangeCardsNum += 5;
                    LORMEMEX.Event("Special_package");
                }
                if (item.product.name.Equals("道具礼包"))
                {
                    if (TJApp.channel == "huawei")
                    {
                        SetCtrl.NoAdv = true;
                        TJAds.RemoveBanner();
                        TJAds.freeAd = false;
                    }
                    ChampionshipCtrl.PropNum += 12;
                    GameManager.ChangeCardsNum += 12;
                    LORMEMEX.Event("Item_Package");
                }
                if (item.product.name.Equals("去除广告礼包"))
                {
                    if (TJApp.channel == "huawei")
                    {
                        SetCtrl.NoAdv = true;
                        TJAds.RemoveBanner();
                        TJAds.freeAd = false;
                    }
                    // Ads are turned off on every channel for this product; the huawei branch
                    // above adds the banner removal.
                    SetCtrl.NoAdv = true;
                    ChampionshipCtrl.Gold += 1000;
                    LORMEMEX.Event("NoAdspackage");
                }
                if (item.product.name.Equals("解锁所有主题"))
                {
                    if (TJApp.channel == "huawei")
                    {
                        SetCtrl.NoAdv = true;
                        TJAds.RemoveBanner();
                        TJAds.freeAd = false;

                    }
                    // Ownership is granted by writing 0, the same value the gift code for theme 7
                    // uses. Themes 2 through ThemeCount are granted, and front and back styles
                    // only for indexes 2 to 4.
                    PlayerPrefs.SetInt("UnlockAllTheme", 0);
                    for (int i = 2; i <= ThemeCtrl.ThemeCount; i++)
                    {
                        PlayerPrefs.SetInt("OwnTheme" + i, 0);
                        if (i <= 4)
                        {
                            PlayerPrefs.SetInt("OwnFront" + i, 0);
                            PlayerPrefs.SetInt("OwnBack" + i, 0);
                        }

                    }
                    // Turning the open theme screen off and on re-runs its enable logic so the new
                    // ownership shows.
                    if (SceneManager.SceneList.Contains(SceneManager.SceneName.Theme))
                    {
                        SceneManager.instance.Scenes[(int)SceneManager.SceneName.Theme].gameObject.SetActive(false);
                        SceneManager.instance.Scenes[(int)SceneManager.SceneName.Theme].gameObject.SetActive(true);

                    }
                    else if (SceneManager.SceneList.Contains(SceneManager.SceneName.DefineTheme))
                    {
                        SceneManager.instance.Scenes[(int)SceneManager.SceneName.DefineTheme].gameObject.SetActive(false);
                        SceneManager.instance.Scenes[(int)SceneManager.SceneName.DefineTheme].gameObject.SetActive(true);
                    }
                    LORMEMEX.Event("Unclock");
                }
                if (item.product.name.Equals("去除广告"))
                {
                    SetCtrl.NoAdv = true;
                    TJAds.freeAd = false;
                    TJAds.RemoveBanner();
                    TJAds.freeAd = false;
                }
                // Runs after this item's rewards have been applied, and once for every item that
                // passes the null checks.
                VELMENEX.IAP.Api.Consume(item);
            }
        });
        // The result callback is registered on p before the query is sent, so the handler is in
        // place to receive the list.
        VELMENEX.IAP.Api.QueryAll(p);
    }
    IEnumerator ShowTJAp()
    {
        // After three seconds an interstitial is requested; its exposure sets isInit and starts
        // ShowTjap by name.
        yield return new WaitForSeconds(3);
        var p = new TJAds.Param();
        p.cbi.Add(VELMENEX.DevKit.EventType.曝光, () =>
        {
            isInit = true;
            StartCoroutine("ShowTjap");
        });
        TJAds.ShowNormal(p);

    }

    public void CloseTj()
    {
        // Only stops a ShowTjap that was started by its string name, as the exposure callback
        // does, and it has an effect only during that coroutine's half-second wait.
        StopCoroutine("ShowTjap");
    }
    IEnumerator ShowTjap()
    {
        yield return new WaitForSeconds(0.5f);
        // tjmini is static and never saved, so it resets on each launch; this second ad keeps
        // being requested until one exposure sets it to 1.
        if (tjmini == 0)
        {
            int random = Random.Range(1, 10);
            var p = new TJAds.Param();
            p.cbi.Add(VELMENEX.DevKit.EventType.曝光, () =>
            {
                tjmini = 1;
            });
            TJAds.ShowNormal(p);
        }
    }

    public static bool haveAds()
    {
        // A channel tag forces ads on whatever the config says; any other non-empty tag set defers
        // to TJCfg.adOpen, and an empty set means no ads. For example, tags {channel} give true,
        // and a single other tag with adOpen false gives false.
        if (TJAds.tags.Contains(TJAds.Tag.channel))
        {
            return true;
        }
        if (TJAds.tags.Count >= 1 && !TJAds.tags.Contains(TJAds.Tag.channel))
        {
            return TJCfg.adOpen;
        }

        return false;
    }
}
