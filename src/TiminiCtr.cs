/*
 * Sets up button listeners on a panel: the close button hides tjminiIcon, while tjminiButton and
 * weixinButton get empty handlers. On enable, ShowWeiXin waits one unscaled second, and an object
 * named "Success" also runs ChanckStateIcon, which waits three scaled seconds. Disabling hides
 * weixinImage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class TiminiCtr : MonoBehaviour
{
    public Image tjminiIcon;
    public Image weixinImage;
    public Button tjminiButton;
    public Button closeIcon;
    public Button weixinButton;
    // Use this for initialization
    void Awake()
    {
        tjminiIcon.gameObject.SetActive(false);
        tjminiButton.onClick.AddListener(delegate
        {
        });

        closeIcon.onClick.AddListener(delegate
        {
            tjminiIcon.gameObject.SetActive(false);
        });

        weixinButton.onClick.AddListener(delegate
        {
        });
    }

    void OnDestroy()
    {

    }

    private void OnEnable()
    {
        if (gameObject.name == "Success")
        {
            // Both coroutines are started by method name as strings, so renaming either one breaks
            // these calls without a compile error.
            StartCoroutine("ChanckStateIcon");
        }
        StartCoroutine("ShowWeiXin");
    }

    private void OnDisable()
    {
        weixinImage.gameObject.SetActive(false);
    }

    public IEnumerator ShowWeiXin()
    {
        yield return new WaitForSecondsRealtime(1);
    }
    public IEnumerator ChanckStateIcon()
    {
        yield return new WaitForSeconds(3);

    }

}
