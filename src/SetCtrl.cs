/*
 * Holds the game's persistent settings as static properties backed by PlayerPrefs integer keys,
 * and drives the settings screen's open, close and navigation buttons. Most boolean settings store
 * 1 for on and 0 for off. Several setters push the change straight to another component (the game
 * controller, the audio manager or the ad buttons), so it takes effect at once. Some getters force
 * a setting off while a daily challenge or championship battle runs, whatever is stored. The
 * screen fades in over the game screen and hides that screen when the fade ends, and CloseScene
 * shows it again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SocialPlatforms;

public class SetCtrl : SceneCtrl
{
    public GameObject removeAdGo;
    public GameObject BtnShowTip;
    public Transform Board;
    /// <summary>
    /// Names each setting, one entry per static property below and in the same order.
    /// </summary>
    public enum SetData
    {
        NoAdv,
        ThreeCard,
        VegasMode,
        VegasTotal,
        TimeMode,
        LeftHand,
        Music,
        LanaguageID,
        ShowTip,
        Push
    };
    // Set 类
    public static bool NoAdv
    {
        // A missing key reads as 0, so ads stay on until this flag is set.
        get { return PlayerPrefs.GetInt("NoAdv", 0) == 1; }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("NoAdv", 1);
                // Turning the flag on also removes any banner at once; turning it off only stores
                // 0 and shows no banner again.
                TJAds.RemoveBanner(new TJAds.Param());
            }
            else
                PlayerPrefs.SetInt("NoAdv", 0);
            // Runs on both branches so the ad buttons follow the new flag; GameManager.instance
            // must exist when this is set.
            GameManager.instance.CheckAdvBtns();
        }
    }
    public static bool ThreeCard
    {
        // Stored as 3 for on and 1 for off, with 1 as the default; only a stored 3 reads as true,
        // so any other value means off.
        get { return PlayerPrefs.GetInt("ThreeCard", 1) == 3; }
        set
        {
            if (value)
                PlayerPrefs.SetInt("ThreeCard", 3);
            else
                PlayerPrefs.SetInt("ThreeCard", 1);
        }
    }
    /// <summary>
    /// 全场豪赌模式
    /// </summary>
    public static bool VegasMode
    {
        get 
        {
            // A daily challenge or a championship battle forces this off whatever is stored, so a
            // value written during one of them has no effect until it ends.
            if (DailyChallengeCtrl.Bo_Daily || ChampionshipCtrl.Bo_Battle)
                return false;
            return PlayerPrefs.GetInt("VegasMode", 0) == 1; 
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt("VegasMode", 1);
            else
                PlayerPrefs.SetInt("VegasMode", 0);
        }
    }
    /// <summary>
    /// 一把定输赢
    /// </summary>
    public static bool VegasTotal
    {
        get { return PlayerPrefs.GetInt("VegasTotal", 0) == 1; }
        set
        {
            if (value)
                PlayerPrefs.SetInt("VegasTotal", 1);
            else
                PlayerPrefs.SetInt("VegasTotal", 0);
        }
    }
    /// <summary>
    /// 计时模式
    /// </summary>
    public static bool TimeMode
    {
        get { return PlayerPrefs.GetInt("TimeMode", 0) == 1; }
        set
        {
            if (value)
                PlayerPrefs.SetInt("TimeMode", 1);
            else
                PlayerPrefs.SetInt("TimeMode", 0);
            // Tells the running game to apply the timing change at once; GameCtrl.instance must
            // exist when this is set.
            GameCtrl.instance.CheckTimeMode();
        }
    }
    /// <summary>
    /// 左手模式
    /// </summary>
    public static bool LeftHand
    {
        get { return PlayerPrefs.GetInt("LeftHand", 0) == 1; }
        set
        {
            if (value)
                PlayerPrefs.SetInt("LeftHand", 1);
            else
                PlayerPrefs.SetInt("LeftHand", 0);
            GameCtrl.instance.CheckLeftHand();
        }
    }
    /// <summary>
    /// 背景音乐
    /// </summary>
    public static bool Music
    {
        // Defaults to 1, so music is on before the player ever changes it.
        get { return PlayerPrefs.GetInt("Music", 1) == 1; }
        set
        {
            if (value)
                PlayerPrefs.SetInt("Music", 1);
            else
                PlayerPrefs.SetInt("Music", 0);
            // Passes the same value to the audio manager so playback follows the stored flag
            // straight away.
            AudioManager.Switch = value;
        }
    }
    /// <summary>
    /// LanaguageID
    /// </summary>
    public static int LanaguageID
    {
        // Stores the raw integer with no range check; a missing key gives 0.
        get { return PlayerPrefs.GetInt("LanaguageID", 0); }
        set
        {
            PlayerPrefs.SetInt("LanaguageID", value);
        }
    }
    /// <summary>
    /// ShowTip
    /// </summary>
    public static bool ShowTip
    {
        get
        {
            // Hints are forced off in a championship battle and in daily challenge 2, whatever the
            // stored value.
            if (ChampionshipCtrl.Bo_Battle)
                return false;
            if (DailyChallengeCtrl.Bo_Daily && DailyChallengeCtrl.ChallengeID == 2)
                return false;
            return PlayerPrefs.GetInt("ShowTip", 1) == 1;
        }
        set
        {
            // Resets the game's hint cooldown to zero on every write, whether hints are turned on
            // or off.
            GameCtrl.TipCD = 0f;
            if (value)
                PlayerPrefs.SetInt("ShowTip", 1);
            else
                PlayerPrefs.SetInt("ShowTip", 0);
        }
    }
    /// <summary>
    /// Push启动
    /// </summary>
    public static bool Push
    {
        get
        {
            return PlayerPrefs.GetInt("Push", 0) == 1;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt("Push", 1);
            else
                PlayerPrefs.SetInt("Push", 0);
        }
    }

    private void OnEnable()
    {
        // The hint toggle is hidden in daily challenge 2, where ShowTip reads false anyway.
        if (DailyChallengeCtrl.Bo_Daily && DailyChallengeCtrl.ChallengeID == 2)
            BtnShowTip.SetActive(false);
        else
            BtnShowTip.SetActive(true);
        // The remove-ads entry shows only when ads are enabled in config and not yet removed, and
        // stays hidden on one specific channel even then.
        if (TJCfg.adOpen && !NoAdv)
        {
            removeAdGo.SetActive(true);
            if (TJApp.channel == "oppo" )
            {
                removeAdGo.SetActive(false);
            }
        }
        else
            removeAdGo.SetActive(false);
    }

    public override void OpenScene()
    {
        AudioManager.Play(0, false);
        // Stops any fade still running on the canvas group, so a quick reopen starts cleanly from
        // alpha 0.
        CG.DOKill();
        CG.alpha = 0;
        gameObject.SetActive(true);
        // SetUpdate(true) runs the fade on unscaled time so it still plays while the game is
        // paused. The game screen is hidden only after the fade ends, so nothing shows through
        // during the fade.
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(delegate()
        {
            SceneManager.instance.Scenes[(int)SceneManager.SceneName.Game].CG.alpha = 0;
        });
    }

    public override void CloseScene()
    {
        // Shows the game screen again before hiding this screen, undoing the alpha set in OpenScene.
        SceneManager.instance.Scenes[(int)SceneManager.SceneName.Game].CG.alpha = 1;
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 关闭自己
    /// </summary>
    public void Close()
    {
        AudioManager.Play(6, false);
        SceneManager.instance.CloseScene(SceneManager.SceneName.Set);
    }
    /// <summary>
    /// 显示胜率统计界面
    /// </summary>
    public void OpenStatistics()
    {
        LORMEMEX.Event("Statistics");
        SceneManager.instance.OpenScene(SceneManager.SceneName.Statistics);
    }
    /// <summary>
    /// 退出游戏
    /// </summary>
    public void QuitGame()
    {
        LORMEMEX.Event("button_quit");
        SceneManager.instance.OpenScene(SceneManager.SceneName.Quit);
    }
    public void OpenRecord()
    {
        LORMEMEX.Event("record");
        SceneManager.instance.OpenScene(SceneManager.SceneName.Record);
    }
    public void OpenExplain()
    {
        LORMEMEX.Event("button_introduction");
        SceneManager.instance.OpenScene(SceneManager.SceneName.Explain);
    }
    public void Restore()
    {
    }

    /// <summary>
    /// TargetPage is set before the theme screen opens so that screen can pick the page. Ids 0, 1
    /// and 2 each log their own analytics event; any other id opens the screen but logs nothing.
    /// </summary>
    public void OpenTheme(int id)
    {
        ThemeCtrl.TargetPage = id;
        SceneManager.instance.OpenScene(SceneManager.SceneName.Theme);
        switch (id)
        {
            case 0:
                LORMEMEX.Event("shezhi_theme");
                break;
            case 1:
                LORMEMEX.Event("shezhi_Cards_style");
                break;
            case 2:
                LORMEMEX.Event("home_back_style");
                break;
        }
    }
    public void OpenRankBoard()
    {
        LORMEMEX.Event("home_rank");
        SceneManager.instance.OpenScene(SceneManager.SceneName.SelectRank);
    }
    /// <summary>
    /// 服务协议
    /// </summary>
    public void yhxy()
    {
        VELMENEX.APP.Api.UserAgreement();
    }
    /// <summary>
    /// 隐私协议
    /// </summary>
    public void yszc()
    {
        VELMENEX.APP.Api.PrivacyPolicy();
    }

}
