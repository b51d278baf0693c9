/*
 * A confirm prompt: Yes asks GameCtrl to quit the battle, No closes the prompt, and closing fades
 * out over 0.1s before deactivating.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChooseTipCtrl : SceneCtrl
{
    public override void CloseScene()
    {
        CG.DOFade(0, 0.1f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void Yes()
    {
        AudioManager.Play(6);
        GameCtrl.instance.QuitBattle();
    }

    public void No()
    {
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.ChooseTip);
    }
}
