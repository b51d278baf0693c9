using UnityEngine;  
using DG.Tweening;  
using UnityEngine.UI;
using TJ.DevKit;

/// <summary>
/// Runs the rank-selection screen. It opens with a fade while the board slides in from x = 1200 to
/// 0 over 0.2 s, and it closes with a 0.1 s fade and then deactivates. The three rank handlers have
/// empty bodies, so their buttons do nothing.
/// </summary>
public class SelectRankCtrl : SceneCtrl  
{

    public Transform Board;

    public override void OpenScene()
    {
        AudioManager.Play(0);

        CG.DOKill();
        CG.alpha = 0;
        this.gameObject.SetActive(true);
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);


        Board.DOKill();
        // Snapped to the right before every slide-in, so each open starts at the same place.
        Board.SetLocalPositionX(1200);

        Board.DOLocalMoveX(0, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
    }

    public override void CloseScene()
    {
        // The board is not moved back; it is snapped again on the next open.
        CG.DOFade(0, 0.1f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(delegate
        {
            this.gameObject.SetActive(false);
        });
    }

    public void Close()
    {
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.SelectRank);        
    }

    public void OpenDailyRank()
    {
    }

    public void OpenOneCardRank()
    {
    }

    public void OpenThreeCardsRank()
    {
    }

}  
