using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The hint's ghost card: a copy of a card's face that slides to where the card can go, then fades
/// out and destroys itself. Ghosts of the cards above ride on the first one as its children.
/// </summary>
public class CardsTip : MonoBehaviour
{
    Image Img;
    CanvasGroup CG;

    void Awake()
    {
        Img = GetComponent<Image>();
        CG = GetComponent<CanvasGroup>();
    }
    /// <summary>
    /// Shows sp under parent; a follower (true) only rides along with its parent ghost.
    /// </summary>
    public void Set(Sprite sp, Transform parent, bool follower)
    {
        Img.sprite = sp;
        transform.SetParent(parent);
        transform.localScale = Vector3.one;
    }
    /// <summary>
    /// Slides to the world position pos.
    /// </summary>
    public void Move(Vector3 pos)
    {
        transform.DOMove(pos, 0.5f).SetEase(Ease.OutQuad).OnComplete(FadeOut);
    }
    /// <summary>
    /// A draw: the stock's top card slides to local position pos on the waste.
    /// </summary>
    public void MoveRefresh2(Vector3 pos)
    {
        Set(GameCtrl.instance.RefreshStack.GetLastCard().CardImg.sprite, GameCtrl.instance.RefreshStack2.transform, false);
        transform.DOLocalMove(pos, 0.5f).SetEase(Ease.OutQuad).OnComplete(FadeOut);
    }
    /// <summary>
    /// A recycle: a card back blinks on the empty stock.
    /// </summary>
    public void Shine()
    {
        Set(SpriteManager.Load(string.Format("CardsImg/back/{0}.png", ThemeCtrl.BackThemeID)), GameCtrl.instance.RefreshStack.transform, false);
        CG.alpha = 0;
        CG.DOFade(1, 0.3f).SetLoops(4, LoopType.Yoyo).OnComplete(() => Destroy(gameObject));
    }
    void FadeOut()
    {
        CG.DOFade(0, 0.3f).SetDelay(0.2f).OnComplete(() => Destroy(gameObject));
    }
}
