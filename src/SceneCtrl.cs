using UnityEngine;  
using DG.Tweening;  
using UnityEngine.UI;
using TJ.DevKit;

/// <summary>
/// Base class of every screen and popup. It caches the CanvasGroup on first use and accepts
/// raycasts only at full opacity. By default it opens with a 0.2 s fade from 0 to 1 that ignores
/// time scale, and it closes by deactivating at once.
/// </summary>
public class SceneCtrl : MonoBehaviour, ICanvasRaycastFilter
{
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // During a fade the alpha is below 1, so clicks are rejected until the screen is fully
        // shown.
        return CG.alpha == 1;
    }

    [HideInInspector]
    public CanvasGroup cg;
    public CanvasGroup CG
    {
        get
        {
            // Looked up once on first access, unless a value was already assigned to cg.
            if (null == cg)
                cg = GetComponent<CanvasGroup>();
            return cg;
        }
    }

    public virtual void OpenScene()
    {
        AudioManager.Play(0);
        // Killing earlier tweens keeps an unfinished fade-out from overriding this open.
        CG.DOKill();  
        CG.alpha = 0;  
        this.gameObject.SetActive(true);  
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);  
    }

    public virtual void CloseScene()
    {
        this.gameObject.SetActive(false);  
    }
}  
