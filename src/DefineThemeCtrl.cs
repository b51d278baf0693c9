/*
 * A panel that fades in with its board placed at once and, on closing, fades out while sliding the
 * board down; Back swaps it for the Theme panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DefineThemeCtrl : SceneCtrl
{
    public static DefineThemeCtrl instance;
    public Transform[] choose;
    public Transform Board;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Fades in from alpha 0 while the board is set in place at once.
    /// </summary>
    public override void OpenScene()
    {
        AudioManager.Play(0);

        CG.DOKill(false);
        CG.alpha = 0f;
        gameObject.SetActive(true);
        CG.DOFade(1f, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
        // Kills any slide left over from a close so the board stays at 364.
        Board.DOKill(false);
        Board.SetLocalPositionY(364);
    }

    public override void CloseScene()
    {
        CG.DOFade(0, 0.1f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
        // The slide and the fade both last 0.1s; the panel deactivates only when the fade ends.
        Board.DOLocalMoveY(-700, 0.1f).SetUpdate(true).SetEase(Ease.Linear);
    }

    public void Back()
    {
        AudioManager.Play(6);
        // Deactivated at once rather than after CloseScene's fade.
        gameObject.SetActive(false);
        SceneManager.instance.OpenScene(SceneManager.SceneName.Theme);
        SceneManager.instance.CloseScene(SceneManager.SceneName.DefineTheme);
    }

    public void Close()
    {
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.DefineTheme);
    }
}
