/*
 * Either closes, or stops GameCtrl's IEPassAnim coroutine, hides the pass buttons and deals again:
 * type 1 with Bo_EasyGroup set for NewGame, or type 2 for Restart.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ExitAnimTipCtrl : SceneCtrl
{
    public void Close()
    {
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.ExitAnimTip);
    }
    public void NewGame()
    {
        // The coroutine is stopped by name, and Bo_ShowPass is cleared before the deal.
        GameCtrl.instance.StopCoroutine("IEPassAnim");
        GameCtrl.instance.PassBtnsCG.gameObject.SetActive(false);
        GameCtrl.Bo_ShowPass = false;
        GameCtrl.Bo_EasyGroup = true;
        GameCtrl.instance.DealCards(1, -1);
        SceneManager.instance.CloseScene(SceneManager.SceneName.ExitAnimTip);
    }

    public void Restart()
    {
        GameCtrl.instance.StopCoroutine("IEPassAnim");
        GameCtrl.instance.PassBtnsCG.gameObject.SetActive(false);
        GameCtrl.Bo_ShowPass = false;
        GameCtrl.instance.DealCards(2, -1);
        SceneManager.instance.CloseScene(SceneManager.SceneName.ExitAnimTip);
    }
}
