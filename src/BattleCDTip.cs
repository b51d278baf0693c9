/*
 * Popup that lets the player end a championship challenge cooldown, either by watching ads or by
 * paying 100 gold. On enable it reads the ad-view counter stored under "Count_GAME_cham" to show
 * how many views remain. It also points ShowData at the cooldown for the current
 * ChampionshipCtrl.BattleID. Adv registers ad callbacks that advance the stored counter; on the
 * third view they call SetCD(0) and close the popup. Gold reaches the same end for 100 gold, or
 * opens GoldTip when the player has too little.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleCDTip : SceneCtrl
{
    public Text ShowChanceText;
    public GameObject go1;
    public GameObject go2;
    public GameObject go3;
    public GameObject watchAdGo;
    public GameObject goldGo;
    /// <summary>
    /// Backing store for AdvChance; it is static, so its value outlives this popup and every
    /// instance shares it.
    /// </summary>
    public static int _advchance;
    public PlayerData ShowData;
    public static int AdvChance
    {
        get
        {
            return _advchance;
        }
        set
        {
            _advchance = value;
        }
    }
    void OnEnable()
    {
        // Remaining views are 3 minus the views already counted, e.g. a stored 1 leaves 2; the
        // label clamps at 0, so a counter above 3 never shows a negative number.
        AdvChance = 3 - PlayerPrefs.GetInt("Count_GAME_cham");
        ShowChanceText.text = "x" + Mathf.Max(0, AdvChance);
        switch (ChampionshipCtrl.BattleID)
        {
            case 1:
                ShowData.Type = ChampionshipCtrl.PlayerData.Challenge1CD;
                break;
            case 2:
                ShowData.Type = ChampionshipCtrl.PlayerData.Challenge2CD;
                break;
            case 3:
                ShowData.Type = ChampionshipCtrl.PlayerData.Challenge3CD;
                break;
            case 4:
                ShowData.Type = ChampionshipCtrl.PlayerData.Challenge4CD;
                break;
        }
        // When no ad can be shown, or ads are turned off, the ad route is hidden and only the gold
        // option remains.
        if (GameAddSet.haveAds() == false||SetCtrl.NoAdv)
        {
            CheckAd();
        }
    }

    private void CheckAd()
    {
        go1.SetActive(false);
        go2.SetActive(false);
        go3.SetActive(false);
        watchAdGo.SetActive(false);
        // Vector3.one is (1, 1, 1), so this places the gold button at local position (1, -99, 1).
        goldGo.transform.localPosition = new Vector3(Vector3.one.x, Vector3.one.y - 100, Vector3.one.z);
    }

    public void Close()
    {
        AudioManager.Play(6, false);
        SceneManager.instance.CloseScene(SceneManager.SceneName.BattleCDTip);
    }

    public void Adv()
    {
        // Test mode skips the ad and calls SetCD(0) at once.
        if (GameManager.instance.Test)
        {
            ChampionshipCtrl.SetCD(0);
            SceneManager.instance.CloseScene(SceneManager.SceneName.BattleCDTip);
            return;
        }
        if (AdvChance <= 0)
        {
            return;
        }
        TJAds.Param p = new TJAds.Param();

        p.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
        {
            var count = PlayerPrefs.GetInt("Count_GAME_cham");
            count++;
            // On the third counted view (a stored 2 becomes 3), SetCD(0) runs and the stored
            // counter resets to 0, so the next cooldown starts with three fresh views. Otherwise
            // the new count is stored and the label shows 3 minus it.
            if (count == 3)
            {
                AudioManager.Play(6, false);
                SceneManager.instance.CloseScene(SceneManager.SceneName.BattleCDTip);
                ShowChanceText.text = "X" + (3 - count).ToString();
                ChampionshipCtrl.SetCD(0);
                PlayerPrefs.SetInt("Count_GAME_cham", 0);
            }
            else
            {
                ShowChanceText.text = "X" + (3 - count).ToString();
                PlayerPrefs.SetInt("Count_GAME_cham", count);
            }
        });
        p.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
        {
        });
        p.cbi.Add(VELMENEX.DevKit.EventType.没有广告, () =>
        {
        });
        TJAds.ShowReward(p);
    }

    public void Gold()
    {
        if (ChampionshipCtrl.Gold < 100)
        {
            ShopCtrl.ShopSource = "ChampionshipChallenge_coinshop";
            SceneManager.instance.OpenScene(SceneManager.SceneName.GoldTip);
        }
        else
        {
            ChampionshipCtrl.Gold -= 100;
            ChampionshipCtrl.SetCD(0);
            AudioManager.Play(6, false);
            SceneManager.instance.CloseScene(SceneManager.SceneName.BattleCDTip);
        }
    }
}
