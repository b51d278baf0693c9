/*
 * Pressing fades EffectImg in over 0.15 s and, with bo_size, pops the object to 1.2 scale.
 * Releasing fades the image out over 0.5 s, deactivates it, and eases the scale back over 0.2 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIEffect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool bo_size;
    public bool bo_passAnim;
    public Image EffectImg;

    public void OnPointerDown(PointerEventData eventData)
    {
        // 每次点击都重置动画
        EffectImg.DOKill();
        EffectImg.gameObject.SetActive(true);
        EffectImg.DOFade(1, 0.15f);
        if (bo_size)
        {
            transform.DOKill();
            transform.localScale = Vector3.one*1.2f;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Killing first stops a pending fade-in so the fade-out runs from the current alpha.
        EffectImg.DOKill();
        EffectImg.DOFade(0, 0.5f).OnComplete(() => EffectImg.gameObject.SetActive(false));
        if (bo_size)
        {
            transform.DOScale(Vector3.one, 0.2f);
        }
    }
}
