/*
 * Drives the game-over popup. On enable it shows the answer button only when the current deal has
 * an answer. It also counts failures in a shared static so that every second failure shows an ad
 * after a short delay. Each button handler plays the click sound and closes this popup through the
 * scene manager, then redeals, opens the menu or uses a prop. Closing fades the canvas group out
 * and deactivates the object when the fade ends.
 */
using UnityEngine;  
using System.Collections;  
using TJ.DevKit;
using DG.Tweening;

public class GameOverTipCtrl : SceneCtrl  
{  
    public GameObject Btn_ShowObj;
    void OnEnable()
    {
        Btn_ShowObj.SetActive(GameCtrl.instance.Bo_HasAnswer);
        // The counter is static, so it survives across showings: the first enable makes it 1, the
        // second makes it 2, which starts the ad and resets it to 0.
        GameAddSet.failNum++;
        if (GameAddSet.failNum % 2 == 0)
        {
            StartCoroutine(ShowNormal());
            GameAddSet.failNum = 0;
        }
    }

    IEnumerator ShowNormal()
    {
        // A realtime wait, so the delay still passes when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.4f);
        TJAds.ShowNormal(new TJAds.Param());
    }

    public override void CloseScene()
    {
        CG.DOFade(0, 0.1f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(delegate
        {
            gameObject.SetActive(false);
        });
    }

    public void Close()
    {
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.GameOverTip);
    }

    public void UseProp()
    {
        AudioManager.Play(6);
        LORMEMEX.Event("magic_fail");
        LORMEMEX.Event("home_magic");
        // The shop flag records whether the prop count was zero when leaving this popup; it is set
        // before GameCtrl.UseProp runs.
        if (ChampionshipCtrl.PropNum == 0)
        {
            ShopCtrl.bo_openGameOver = true;
        }
        else
            ShopCtrl.bo_openGameOver = false;

        SceneManager.instance.CloseScene(SceneManager.SceneName.GameOverTip);
        GameCtrl.instance.UseProp();
    }

    public void NewGame()
    {
        ShopCtrl.bo_openGameOver = false;
        LORMEMEX.Event("Replay_other");
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.GameOverTip);
        SceneManager.instance.OpenScene(SceneManager.SceneName.Menu);
    }

    public void ReStart()
    {
        ShopCtrl.bo_openGameOver = false;
        LORMEMEX.Event("Replay");
        AudioManager.Play(6);
        GameCtrl.instance.DealCards(2);
        SceneManager.instance.CloseScene(SceneManager.SceneName.GameOverTip);
    }

    public void ShowAnswer()
    {
        // Without an answer this does nothing, which matches the button being hidden in OnEnable.
        if (!GameCtrl.instance.Bo_HasAnswer)
            return;
        LORMEMEX.Event("Hao_To_Play");
        ShopCtrl.bo_openGameOver = false;
        // Set before the redeal, so the flag is already in place when DealCards(2) runs.
        GameCtrl.Bo_ShowPass = true;
        AudioManager.Play(6);
        GameCtrl.instance.DealCards(2);
        SceneManager.instance.CloseScene(SceneManager.SceneName.GameOverTip);
    }
}  
