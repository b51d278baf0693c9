/*
 * Pre-match screen for a championship battle. On enable it either shows the ad offer board,
 * Board[2], or goes straight to the intro. Odd BattleID values use Board[0] with two players
 * sliding in, and even values use Board[1] with four. Each intro path ends in the IEReadTime
 * countdown, which calls EnterGame after seven seconds to reset scores, close the Battle and
 * Championship scenes and deal cards. From the ad board, pressing skip twice or any of
 * GetRewardBtn's three ad outcomes starts the same intro.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class BattleCtrl : SceneCtrl
{
    public GameObject[] Board;
    public Sprite[] ReadTimeSp;
    public Image ReadTimeImg;
    public GameObject tipText;
    /// <summary>
    /// Skip presses since this screen was last enabled; OnEnable resets it to 0.
    /// </summary>
    private int count;
    public Transform[] A1Player;
    public Transform[] A2Player;
    void OnEnable()
    {
        tipText.SetActive(false);
        count = 0;
        if (GameAddSet.haveAds())
        {
            Board[2].SetActive(true);
            LORMEMEX.Event("JinDJshow");
        }
        else
        {
            // Bo_Battle stays false through the intro and countdown and becomes true only in Init.
            ChampionshipCtrl.Bo_Battle = false;
            if (ChampionshipCtrl.BattleID % 2 == 1)
            {
                Board[0].SetActive(true);
                Anim1();
            }
            else
            {
                Board[1].SetActive(true);
                Anim2();
            }
            StartCoroutine(IEReadTime());
        }
    }

    /// <summary>
    /// Hides all three boards so the next enable starts with only the board it chooses active.
    /// </summary>
    void OnDisable()
    {
        Board[0].SetActive(false);
        Board[1].SetActive(false);
        Board[2].SetActive(false);
    }

    private void Anim1()
    {
        // Each player is first snapped off-screen to ±600, so its tween always starts from the
        // same point. Here two players slide to ±175, the second 0.3 s later, overshooting
        // slightly with OutBack.
        DateSetting.SetLocalPositionX(A1Player[0], -600);
        A1Player[0].DOLocalMoveX(-175, 0.5f).SetEase(Ease.OutBack);
        DateSetting.SetLocalPositionX(A1Player[1], 600);
        A1Player[1].DOLocalMoveX(175, 0.5f).SetEase(Ease.OutBack).SetDelay(0.3f);
    }

    private void Anim2()
    {
        // With four players, the first comes in from the left to 0 and the other three from the
        // right to -180, 0 and 180. They are staggered by 0.3, 0.4 and 0.5 s, so the last lands at
        // 1.0 s.
        DateSetting.SetLocalPositionX(A2Player[0], -600);
        A2Player[0].DOLocalMoveX(0, 0.5f);
        DateSetting.SetLocalPositionX(A2Player[1], 600);
        A2Player[1].DOLocalMoveX(-180, 0.5f).SetDelay(0.3f);
        DateSetting.SetLocalPositionX(A2Player[2], 600);
        A2Player[2].DOLocalMoveX(0, 0.5f).SetDelay(0.4f);
        DateSetting.SetLocalPositionX(A2Player[3], 600);
        A2Player[3].DOLocalMoveX(180, 0.5f).SetDelay(0.5f);
    }

    IEnumerator IEReadTime()
    {
        // The 3 s wait outlasts both intro animations, whose longest ends at 1.0 s. Then four
        // ReadTimeSp sprites, so the array needs at least four entries, appear one second apart.
        // Each pops from 1.5× to normal size in 0.2 s, and the last plays sound 11 instead of 10.
        yield return new WaitForSeconds(3);
        ReadTimeImg.gameObject.SetActive(true);
        ReadTimeImg.sprite = ReadTimeSp[0];
        ReadTimeImg.SetNativeSize();
        ReadTimeImg.transform.DOScale(Vector3.one, 0.2f).ChangeStartValue(Vector3.one * 1.5f);
        AudioManager.Play(10, false);
        yield return new WaitForSeconds(1);
        ReadTimeImg.sprite = ReadTimeSp[1];
        ReadTimeImg.SetNativeSize();
        ReadTimeImg.transform.DOScale(Vector3.one, 0.2f).ChangeStartValue(Vector3.one * 1.5f);
        AudioManager.Play(10, false);
        yield return new WaitForSeconds(1);
        ReadTimeImg.sprite = ReadTimeSp[2];
        ReadTimeImg.SetNativeSize();
        ReadTimeImg.transform.DOScale(Vector3.one, 0.2f).ChangeStartValue(Vector3.one * 1.5f);
        AudioManager.Play(10, false);
        yield return new WaitForSeconds(1);
        ReadTimeImg.sprite = ReadTimeSp[3];
        ReadTimeImg.SetNativeSize();
        ReadTimeImg.transform.DOScale(Vector3.one, 0.2f).ChangeStartValue(Vector3.one * 1.5f);
        AudioManager.Play(11, false);
        yield return new WaitForSeconds(1);
        ReadTimeImg.gameObject.SetActive(false);
        // Reached 7 s after the coroutine starts.
        EnterGame();
    }

    void Init()
    {
        // Runs before the scenes close and the cards are dealt, so Bo_Battle is already true when
        // CheckUI runs and all four scores start at 0.
        ChampionshipCtrl.Bo_Battle = true;
        GameCtrl.instance.CheckUI();
        ChampionshipCtrl.Score = 0;
        ChampionshipCtrl.Op1Score = 0;
        ChampionshipCtrl.Op2Score = 0;
        ChampionshipCtrl.Op3Score = 0;
    }

    void EnterGame()
    {
        Init();
        SceneManager.instance.CloseScene(SceneManager.SceneName.Battle);
        SceneManager.instance.CloseScene(SceneManager.SceneName.Championship);
        GameCtrl.instance.DealCards(0, -1);
        TJAds.RemoveBanner();
    }


    public void SkippingBtn()
    {
        count++;
        // The first press only plays the tip animation and the second starts the intro: press 1
        // gives count 1 and the tip, press 2 gives count 2 and the intro.
        if (count == 2)
        {
            ChampionshipCtrl.Bo_Battle = false;
            Board[2].SetActive(false);
            if (ChampionshipCtrl.BattleID % 2 == 1)
            {
                Board[0].SetActive(true);
                Anim1();
            }
            else
            {
                Board[1].SetActive(true);
                Anim2();
            }
            StartCoroutine(IEReadTime());
        }
        else
        {
            tipText.SetActive(true);
            tipText.GetComponent<Animation>().Play();
        }
    }

    public void GetRewardBtn()
    {
        LORMEMEX.Event("ADJinDJ");
        TJAds.Param p = new TJAds.Param();
        p.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
        {
            // Random.Range with int arguments excludes the upper bound, so m is 0 or 1 with equal
            // odds: 0 adds one PropNum, 1 adds one ChangeCardsNum.
            int m = Random.Range(0, 2);
            if (m == 0)
            {
                ChampionshipCtrl.PropNum++;
                TJApp.ShowToast("恭喜获得魔法棒x1");
            }
            else
            {
                GameManager.ChangeCardsNum++;
                TJApp.ShowToast("恭喜获得洗牌道具x1");
            }
            ChampionshipCtrl.Bo_Battle = false;
            Board[2].SetActive(false);
            if (ChampionshipCtrl.BattleID % 2 == 1)
            {
                Board[0].SetActive(true);
                Anim1();
            }
            else
            {
                Board[1].SetActive(true);
                Anim2();
            }
            StartCoroutine(IEReadTime());
        });
        // With no reward, or with no ad available, the battle still goes ahead through the same
        // intro.
        p.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
        {
            ChampionshipCtrl.Bo_Battle = false;
            Board[2].SetActive(false);
            if (ChampionshipCtrl.BattleID % 2 == 1)
            {
                Board[0].SetActive(true);
                Anim1();
            }
            else
            {
                Board[1].SetActive(true);
                Anim2();
            }
            StartCoroutine(IEReadTime());
        });
        p.cbi.Add(VELMENEX.DevKit.EventType.没有广告, () =>
        {
            ChampionshipCtrl.Bo_Battle = false;
            Board[2].SetActive(false);
            if (ChampionshipCtrl.BattleID % 2 == 1)
            {
                Board[0].SetActive(true);
                Anim1();
            }
            else
            {
                Board[1].SetActive(true);
                Anim2();
            }
            StartCoroutine(IEReadTime());
        });
        TJAds.ShowReward(p);
    }
}
