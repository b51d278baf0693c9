/*
 * Shows a paged help panel with one picture and one text per page. On enable, it picks a game,
 * daily-challenge or championship page set from the open scenes and resets to page 1. The
 * CurrentPage setter is the only place that redraws the label, image, text and arrows, so ArrowL
 * and ArrowR just step it. Close also opens the prop tip scene while the "FirstGame" key is
 * missing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ExplainCtrl : SceneCtrl
{
    public GameObject[] Arrow;
    public Text PageText;
    public Text ExplainText;
    public Image ExplainImg;
    /// <summary>
    /// Taken from the chosen text array's length; the chosen sprite array is indexed by the same
    /// page, so it needs at least as many entries.
    /// </summary>
    private int TotalPage;

    public Sprite[] GameExplain;
    public Sprite[] DailyExplain;
    public Sprite[] ChampionExplain;

    Sprite[] ExplainSP;
    string[] ExplainStr;

    #region 说明文字

    string[] GameExplainText = new string[]
    { 
        "概述：在该纸牌游戏中，目标是在左上角的收牌区上构建四组按从小到大顺序排列的牌组，每组只能包含一个花色。",
        "收牌区：在游戏中，A牌是最小的牌，K牌是最大的牌。收牌区上的四组牌必须以A开头，以K结束。",
        "玩牌区：玩牌区有七列牌，你可以将牌从一列移至另一列。各列中的牌必须按照从大到小的顺序排列，且必须红黑交替才可放置。",
        "连续牌组：你可以在各列之间移动连续牌组。只需要点击该连续牌组中最下方的一张牌，并将其全部拖至另一列即可。",
        "空列：如果你有一列空列，你可以K或者任何以K开头的连续牌组放在该处。",
        "移动纸牌：你可以通过点击或拖动一张牌进行移动。",
        "发牌区：点击右上角的牌组可以发牌。当牌组发完后你可以再次点击其方框进行重新发牌。",
        "盖着的牌：在游戏中应尽量翻开盖着的牌。您所需要的重要的牌可能盖在其它牌的下面。",
        "标准模式中，将一张牌从发牌区移至收牌区可得15分，移至收牌区可得10分，将一张牌从发牌区移至玩牌区或者在玩牌区的两列间首次移动可得5分。",
        "奖励分：开启时间模式，在每局游戏结束时您将获得奖励分为700000除以游戏总用时秒数（取整数）。",
        "维加斯计分模式下每局的初始计分为$-52，每收集1张牌至收牌区可得$5。在翻一张牌模式下可以进行1轮翻牌，翻三张牌模式下可以进行3轮翻牌。",
        "维加斯累计：维加斯累计模式下，您将从上一局游戏结束时的得分开始计算一局新的游戏。"
    };

    string[] DailyExplainText = new string[]
    {
         "每日都有新的特殊牌局等你来挑战。",
         "每解开一个牌局可以获得皇冠奖励。",
         "积攒皇冠可以解锁每日的奖章。",
         "为闪闪发亮的金色奖章努力吧！"
    };

    string[] ChampionExplainText = new string[]
    {
         "与其他玩家实时对战。你和你的对手会面对相同的牌组（相同的牌，相同的排序）。",
         "从A开始，将牌移动到你的收牌区。通过移动现有的牌来解锁其他牌，卡牌将按降序和交替的颜色排列。",
         "每移动一张牌到你的收牌区会得1分。"
    };
    #endregion


    /// <summary>
    /// Pages are 1-based: on page 3 of 12 the label reads "3/12" and entry [2] of both arrays is
    /// shown. A value outside 1..TotalPage throws on the array lookup.
    /// </summary>
    private int CurrentPage
    {
        set
        {
            currentpage = value;
            PageText.text = value + "/" + TotalPage;
            ExplainImg.sprite = ExplainSP[value - 1];
            ExplainText.text = ExplainStr[value - 1];
            // Runs after the text is assigned, so the language check sees the new page's string.
            ExplainText.GetComponent<LanguageCtrl>().ReCheck();
            CheckArrow();
        }
        get { return currentpage; }
    }

    int currentpage;

    void OnEnable()
    {
         
        // Best-fit sizing is on for every language ID except 1.
        ExplainText.resizeTextForBestFit = LanguageManager.LanguageID!=1;
        // The checks run in order, so if Set and DailyChallenge are both open, the game pages win.
        if (SceneManager.SceneList.Contains(SceneManager.SceneName.Set))
        {
            TotalPage = GameExplainText.Length;
            ExplainSP = GameExplain;
            ExplainStr = GameExplainText;
        }
        else if (SceneManager.SceneList.Contains(SceneManager.SceneName.DailyChallenge))
        {
            TotalPage = DailyExplainText.Length;
            ExplainSP = DailyExplain;
            ExplainStr = DailyExplainText;
        }
        else if (SceneManager.SceneList.Contains(SceneManager.SceneName.Championship))
        {
            TotalPage = ChampionExplainText.Length;
            ExplainSP = ChampionExplain;
            ExplainStr = ChampionExplainText;
        }
        else
        {
            TotalPage = GameExplainText.Length;
            ExplainSP = GameExplain;
            ExplainStr = GameExplainText;
        }
        // Each enable restarts at page 1 and redraws through the setter.
        CurrentPage = 1;
    }

    void CheckArrow()
    {
        // Arrow[0] steps back and Arrow[1] steps forward. With only one page this first branch
        // wins, so the forward arrow stays visible, and ArrowR's guard makes pressing it do
        // nothing.
        if(CurrentPage==1)
        {
            Arrow[0].SetActive(false);
            Arrow[1].SetActive(true);
        }
        else if(CurrentPage==TotalPage)
        {
            Arrow[0].SetActive(true);
            Arrow[1].SetActive(false);
        }
        else
        {
            Arrow[0].SetActive(true);
            Arrow[1].SetActive(true);
        }
    }

    public void Close()
    {
        SceneManager.instance.CloseScene(SceneManager.SceneName.Explain);

        //引导获得道具
        if (!PlayerPrefs.HasKey("FirstGame"))
        {
            GameManager.instance.StartCoroutine( MyFunction.DelayDo(()=> 
            {
                SceneManager.instance.OpenScene(SceneManager.SceneName.PropTip);
            }, 0.1f));
        }

    }

    public void ArrowL()
    {
        // Keeps the page from dropping below 1.
        if (CurrentPage == 1)
            return;
        CurrentPage--;


    }

    public void ArrowR()
    {
        // Keeps the page from going past TotalPage.
        if (CurrentPage == TotalPage)
            return;
        CurrentPage++;
    }
}
