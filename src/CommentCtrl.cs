/*
 * Asks the player for a comment in two steps: the first No swaps the question text in place and
 * the next No closes, while Yes records the agreement and closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;

public class CommentCtrl : SceneCtrl
{
    public Text ShowText;

    /// <summary>
    /// Any assignment writes the key, and the getter only tests whether it exists, so the stored
    /// value is never read.
    /// </summary>
    public static bool AlreadyComment
    {
        get { return PlayerPrefs.HasKey("AlreadyComment1.0"); }
        set { PlayerPrefs.SetInt("AlreadyComment1.0", 0); }
    }

    /// <summary>
    /// Static, so after the text has been swapped once, No closes the panel.
    /// </summary>
    public static bool Bo_Show = true;

    public void Yes()
    {
        AlreadyComment = true;
        Bo_Show = false;
        SceneManager.instance.CloseScene(SceneManager.SceneName.Comment);
    }

    public void No()
    {
        if (Bo_Show)
        {
            StartCoroutine(IEChangeText());
        }
        else
        {
            SceneManager.instance.CloseScene(SceneManager.SceneName.Comment);
        }
    }

    /// <summary>
    /// Clicks stay blocked for the whole swap. The 0.15s wait outlasts the 0.1s fade-out so the
    /// text changes while hidden, and ReCheck reapplies the language to the new text.
    /// </summary>
    IEnumerator IEChangeText()
    {
        Bo_Show = false;
        SceneManager.instance.ForbidClick(true);
        CG.DOFade(0, 0.1f).SetUpdate(true).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.15f);
        ShowText.text = "是否愿意让我们变得更好？";
        ShowText.GetComponent<LanguageCtrl>().ReCheck();
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.2f);
        SceneManager.instance.ForbidClick(false);
    }
}
