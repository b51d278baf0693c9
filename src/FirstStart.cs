/*
 * Shows a first-launch consent panel that stays until the user ticks the agreement toggle and
 * confirms; it then hides itself and saves a PlayerPrefs flag, so Start hides it at once on later
 * launches. The two link methods open the agreement and privacy texts through the platform API.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FirstStart : MonoBehaviour
{
    public Toggle hasRead;
    private void Start()
    {
        // Any nonzero stored value counts as already agreed, and a missing key reads as 0, so the
        // panel shows.
        if (PlayerPrefs.GetInt("FirstStart", 0) != 0)
        {
            gameObject.SetActive(false);
        }
    }
    //同意用户协议和隐私政策
    public void FirstStartGame()
    {
        if (hasRead.isOn)
        {
            gameObject.SetActive(false);
            PlayerPrefs.SetInt("FirstStart", 1);
        }
        else
        {
            TJApp.ShowToast("需要先同意用户协议和隐私政策");
        }
    }
    /// <summary>
    /// 用户协议
    /// </summary>
    public void yhxy()
    {
        VELMENEX.APP.Api.UserAgreement();
    }
    /// <summary>
    /// 隐私政策
    /// </summary>
    public void yszc()
    {
        VELMENEX.APP.Api.PrivacyPolicy();
    }
    IEnumerator ShowBanner()
    {
        yield return new WaitForSeconds(0f);
        var p = new TJAds.Param();
        p.place = TJAds.Place._首屏;
        // On exposure the shared GameAddSet instance records that a banner has been shown.
        p.cbi.Add(VELMENEX.DevKit.EventType.曝光, () =>
        {
            GameAddSet.instance.isBanner = true;
        });
        TJAds.ShowBanner(p);
        Debug.Log("展示横幅");
    }
}
