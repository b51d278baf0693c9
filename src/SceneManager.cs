/*
 * Manages UI panels as a stack of scenes. SceneList holds the open scenes in the order they were
 * opened, its last entry is CurrentScene, and each enum value indexes the matching SceneCtrl in
 * Scenes. OpenScene pushes a panel, puts it in front, blocks input briefly and later re-checks
 * whether to show a banner ad; CloseScene and CloseAll remove entries and close their panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneManager : MonoBehaviour
{
    /// <summary>
    /// 场景
    /// </summary>
    public enum SceneName
    {
        Game,       //游戏界面
        Menu,       //菜单界面
        Success,    //成功界面
        Set,        //设置界面
        MakeSure,   //确认弹出框
        DailyChallenge,   //每日挑战
        SelectChallenge,//选择挑战场景
        Statistics,   //统计数据场景
        Championship,   //冠军赛场景
        SelectHead,//选择头像场景
        Battle,  //对战场景
        BattleFinish,//对战完成场景
        BattleCDTip,  //上次对战CD提示
        Shop,  //商店
        Theme,//选主题
        DefineTheme,
        Tip,        //提示界面
        Quit,       //Quit界面
        ChooseTip,  //选牌界面
        FinishTip,    //回合通关界面
        GameOverTip,    //游戏失败界面
        Record,        //今日记录界面
        Explain,        //说明界面
        Comment,        //评论界面
        BuyThemeTip,
        GoldShop,
        SelectRank,//段位选择界面
        GoldTip,
        DailyTip,
        ExitAnimTip,
        PropTip,
        m4399Panel,
        none
    }

    public static List<SceneName> SceneList = new List<SceneName>();

    /// <summary>
    /// 当前展示场景
    /// </summary>
    public static SceneName CurrentScene
    {
        get
        {
            if (SceneList.Count == 0)
                return SceneName.none;

            return SceneList[SceneList.Count - 1];
        }
    }

    /// <summary>
    /// 上级展示场景
    /// </summary>
    public static SceneName LastScene
    {
        get
        {
            if (SceneList.Count <= 1)
                return SceneName.none;

            return SceneList[SceneList.Count - 2];
        }
    }

    /// <summary>
    /// 默认上次打开的场景
    /// </summary>
    public static SceneName LastChangeScene;
    public static SceneName NextScene;
    public static SceneManager instance;

    public Transform MainCanvas;

    /// <summary>
    /// Must follow the order of SceneName, because panels are looked up by casting the enum value
    /// to int.
    /// </summary>
    public SceneCtrl[] Scenes;

    public GameObject NoClick;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 跳到某场景
    /// </summary>
    /// <param name="scenename"></param>
    public void ChangeTo(SceneName scenename)
    {
        LastChangeScene = CurrentScene;
        CloseAll();
        OpenScene(scenename);
    }
    /// <summary>
    /// 打开场景
    /// </summary>
    /// <param name="scenename"></param>
    public void OpenScene(SceneName scenename)
    {
        if (scenename != SceneName.Game)
        {
            // Any scene other than Game removes the banner at once; ShowBanner decides later
            // whether it comes back.
            TJAds.RemoveBanner(new TJAds.Param());
        }
        // Reopening Shop while it is already on top only refreshes it and does not push a second
        // entry.
        if (scenename == SceneName.Shop && CurrentScene == SceneName.Shop)
        {
            ShopCtrl.instance.StartCoroutine(ShopCtrl.instance.IE_OneFrame());
            return;
        }
        SceneList.Add(scenename);
        //设置位于最前端
        Scenes[(int)scenename].transform.SetPositionZ(-SceneList.Count * 2 + 2);
        //设置位于最前端
        Scenes[(int)scenename].transform.SetSiblingIndex(MainCanvas.childCount - 2);

        StartCoroutine(CantClick(0.2f));
        Scenes[(int)scenename].OpenScene();
        StartCoroutine(ShowBanner(scenename));
    }

    private IEnumerator CantClick(float t)
    {
        ForbidClick(true);
        yield return new WaitForSeconds(t);
        ForbidClick(false);
    }

    public void ForbidClick(bool isforbid)
    {
        NoClick.SetActive(isforbid);
    }

    public void CloseScene(SceneName scenename)
    {
        if (!SceneList.Contains(scenename))
            return;

        Scenes[(int)scenename].CloseScene();
        // List.Remove drops only the first matching entry.
        SceneList.Remove(scenename);
        StartCoroutine(ShowBanner(scenename));
    }

    public void CloseAll()
    {
        // All open panels are closed before the list is emptied, so the next OpenScene starts
        // again at z 0.
        foreach (SceneName scenename in SceneList)
        {
            Scenes[(int)scenename].CloseScene();
        }
        SceneList.Clear();
    }
    IEnumerator ShowBanner(SceneName scenename)
    {
        // After the one-second wait, the banner appears only over the Game scene, outside
        // championship battles, with ads not removed, FirstStart nonzero and no banner already
        // shown. The exposure callback records that a banner has been shown.
        yield return new WaitForSeconds(1);

        if (CurrentScene == SceneName.Game &&
            !ChampionshipCtrl.Bo_Battle && !SetCtrl.NoAdv &&
            PlayerPrefs.GetInt("FirstStart", 0) != 0 &&
            !GameAddSet.instance.isBanner)
        {
            TJAds.Param param = new TJAds.Param();
            param.place = TJAds.Place.横屏底部;
            param.cbi.Add(VELMENEX.DevKit.EventType.曝光, () =>
            {
                GameAddSet.instance.isBanner = true;
            });
            TJAds.ShowBanner(param);
            Debug.Log("展示横幅");
        }
    }
}
