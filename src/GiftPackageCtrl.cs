/*
 * Redeems gift codes typed into the input field. A code must contain one of three known prefixes
 * plus a number from 1 to 5000, and each prefix can be redeemed once, tracked by a GameManager
 * gift key. Success and already-redeemed messages show in infiText for two seconds, while bad
 * codes flash an error in promptText for one second. Disabling the panel clears the input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftPackageCtrl : MonoBehaviour
{
    public Text promptText;//输入提示
    public InputField inputField;//输入框
    public Text infiText;//显示领取成功还是已领取

    private void Awake()
    {
        promptText.text = "请在下方输入兑换码";
    }
    private void OnEnable()
    {
        // Resetting on every enable clears an error left behind if the panel closed during
        // PromitText's one-second wait, since deactivating the object stops its coroutines.
        promptText.text = "请在下方输入兑换码";
    }
    private void OnDisable()
    {
        inputField.text = string.Empty;//重置
    }
    /// <summary>
    /// 检查密码
    /// </summary>
    public void CheckPassword()
    {
        string str = inputField.text;
        // Prefixes are found anywhere in the text, and Replace removes every occurrence, so the
        // digits left can come from both sides of the prefix; for example, the first prefix
        // followed by 123 leaves "123".
        if (str.Contains("AHXDZJL") || str.Contains("RHvschainA") || str.Contains("RHvschainB"))
        {
            string type; string str1;
            if (str.Contains("AHXDZJL"))
            {
                type = "1";
                str1 = str.Replace("AHXDZJL", string.Empty);
            }
            else if (str.Contains("RHvschainA"))
            {
                type = "2";
                str1 = str.Replace("RHvschainA", string.Empty);
            }
            else if (str.Contains("RHvschainB"))
            {
                type = "3";
                str1 = str.Replace("RHvschainB", string.Empty);
            }
            else
            {
                type = string.Empty;
                str1 = string.Empty;
            }
            int num = 0;
            try
            {
                // An empty remainder, non-digit characters or a value beyond int range all throw
                // here, and every such case shows the error prompt.
                num = int.Parse(str1);
            }
            catch (System.Exception e)
            {
                StartCoroutine(PromitText("兑换码错误！"));
                Debug.Log("兑换码数字错误" + e);
                return;
            }
            // Only the range is checked, so any number from 1 to 5000 redeems the same reward, and
            // only once per prefix.
            if (num >= 1 && num <= 5000)
            {
                switch (type)
                {
                    case "1":
                        // type is a string, so type + 1 concatenates to "11", the same key
                        // SetGiftPackage writes with 1 + "1"; the once-only check depends on these
                        // two staying equal.
                        if (!GameManager.IsGiftPackage(type + 1))
                        {
                            ChampionshipCtrl.Gold += 500;
                            ChampionshipCtrl.PropNum += 10;
                            GameManager.SetGiftPackage(1 + "1", "true");
                            StartCoroutine(ShowInfo("恭喜，领取成功"));
                        }
                        else
                        {
                            StartCoroutine(ShowInfo("你已经兑换过了"));
                        }
                        break;
                    case "2":
                        if (!GameManager.IsGiftPackage(type + 1))
                        {
                            ChampionshipCtrl.Gold += 500;
                            ChampionshipCtrl.PropNum += 10;
                            GameManager.SetGiftPackage(2 + "1", "true");
                            StartCoroutine(ShowInfo("恭喜，领取成功"));
                        }
                        else
                        {
                            StartCoroutine(ShowInfo("你已经兑换过了"));
                        }
                        break;
                    case "3":
                        if (!GameManager.IsGiftPackage(type + 1))
                        {
                            ChampionshipCtrl.PropNum += 10;
                            // Writing 0 grants theme 7, the same ownership value used when all
                            // themes are unlocked.
                            PlayerPrefs.SetInt("OwnTheme7", 0);
                            GameManager.SetGiftPackage(3 + "1", "true");
                            StartCoroutine(ShowInfo("恭喜,领取成功"));
                        }
                        else
                        {
                            StartCoroutine(ShowInfo("你已经兑换过了"));
                        }
                        break;
                    // Not reachable from the prefix checks above, because type is always "1", "2"
                    // or "3" at this point.
                    default:
                        StartCoroutine(PromitText("兑换码错误！"));
                        break;
                }
            }
            else
            {
                StartCoroutine(PromitText("兑换码错误！"));
                return;
            }

        }
        else
        {
            StartCoroutine(PromitText("兑换码错误！"));
            return;
        }
    }
    IEnumerator PromitText(string str)
    {
        promptText.text = str;
        yield return new WaitForSeconds(1f);
        promptText.text = "请在下方输入兑换码";
    }
    IEnumerator ShowInfo(string str)
    {
        infiText.text = str;
        yield return new WaitForSeconds(2f);
        infiText.text = "请在下方输入兑换码";
    }
    /// <summary>
    /// 关闭面板
    /// </summary>
    public void CLosePanel()
    {
        gameObject.SetActive(false);
    }
}
