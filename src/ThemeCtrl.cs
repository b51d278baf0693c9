/*
 * Runs the theme screen and holds the saved theme choices in PlayerPrefs. Setting CurrentThemeID
 * derives the card-front, card-back and background IDs. The front and back setters record
 * ownership under OwnFront and OwnBack keys. The screen shows one of three pages through toggles,
 * and the static TargetPage remembers the last one. UnLockAllTheme buys every theme by in-app
 * purchase, writes the ownership keys and redraws whichever theme screen is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TJ.DevKit;
using VELMENEX;
using EventType = TJ.DevKit.EventType;

public class ThemeCtrl : SceneCtrl
{
	#region 类型
	public enum Type
	{
		theme,front,back,bg
	}
	#endregion
	#region 静态属性
	public static ThemeCtrl instance;
	public static int ThemeCount = 12;
	public static int FrontCount = 4;
	public static int BackCount = 13;
	public static Action CheckTheme;
	public static int OwnThemeCount
	{
		get{
			// Counts the free theme plus one for each OwnTheme1..ThemeCount key present. After the
			// full unlock writes keys 2 to 12, with no OwnTheme1 key, this gives 12 and
			// ShowUnlockBtn becomes false.
			int r  = 1; //1 是免费解锁的
			for (int i = 1; i <= ThemeCount; i++) {
				if(PlayerPrefs.HasKey("OwnTheme" + i))
				{
					r ++;
				}
			}
			return r;
		}
	}
	public static bool ShowUnlockBtn
	{
		get{
			if(OwnThemeCount == ThemeCount)
				return false;
            return true;
		}
	}

    public static int CurrentThemeID
    {
        get{
            return PlayerPrefs.GetInt("CurrentThemeID", 1);
        }
        set{
			if(value > 0)
			{
				// Three themes share one card front and back. For example, theme 7 gives
				// Mathf.Ceil(7 / 3.0) = 3 for both, and the background takes 7 itself. A zero or
				// negative value is only stored.
				FrontThemeID = (int)Mathf.Ceil(value / 3.0f);
				BackThemeID = (int)Mathf.Ceil(value / 3.0f);
				BGThemeID = value;
			}
            PlayerPrefs.SetInt("CurrentThemeID", value);
        }
    }
    /// <summary>
    /// 前景
    /// </summary>
    /// <value>The front theme I.</value>
    public static int FrontThemeID
    {
        get{
            return PlayerPrefs.GetInt("FrontThemeID", 1);
        }
        set{
            PlayerPrefs.SetInt("FrontThemeID", value);

			// The first time an ID is set, its ownership key is created and logged; later writes
			// only store the ID.
			if(!PlayerPrefs.HasKey("OwnFront" + value))
			{
				PlayerPrefs.SetInt("OwnFront" + value, 0);
				LORMEMEX.Event("Cards_style" + value);
			}
        }
    }
    /// <summary>
    /// 背景
    /// </summary>
    /// <value>The back theme I.</value>
    public static int BackThemeID
    {
        get{
            return PlayerPrefs.GetInt("BackThemeID", 1);
        }
        set{
            PlayerPrefs.SetInt("BackThemeID", value);

			if(!PlayerPrefs.HasKey("OwnBack" + value))
			{
				PlayerPrefs.SetInt("OwnBack" + value, 0);
				LORMEMEX.Event("back_style" + value);
			}
        }
    }
    /// <summary>
    /// 颜色
    /// </summary>
    /// <value>The color theme I.</value>
    public static int BGThemeID
    {
        get{
            return PlayerPrefs.GetInt("BGThemeID", 1);
        }
        set{
            PlayerPrefs.SetInt("BGThemeID", value);
        }
    }

	#endregion
	#region 字段
	/// <summary>
	/// Page index: 0 background, 1 card fronts, 2 card backs. Because it is static, it survives
	/// closing, so reopening restores the last page.
	/// </summary>
	public static int TargetPage;
	public Transform[] chooseArray;
	public Transform choose;
	public Toggle[] ToggleArray;
	public GameObject[] PageObj;
	#endregion
	#region Unity

	void Awake()
	{
		instance = this;
	}
	void OnEnable()
	{
        StartCoroutine(IE_OneFrame());
	}
	void OnDisable()
	{
		GameCtrl.instance.CheckTip();
	}
	IEnumerator IE_OneFrame()
	{
		// Waits for the end of the frame before switching the toggle on; its callback then
		// activates the remembered page.
		yield return new WaitForEndOfFrame();
		ToggleArray[TargetPage].isOn = true;
	}
	#endregion
	#region 父场景打开，关闭方法
	public override void OpenScene()
	{
		AudioManager.Play(0, false);
		CG.DOKill(false);
		CG.alpha = 0;
		gameObject.SetActive(true);
		CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(delegate {
			// The previous screen is hidden only after the fade ends; CloseScene gives it full
			// alpha back.
			SceneManager.instance.Scenes[(int)SceneManager.LastScene].CG.alpha = 0;
		});

	}
	public override void CloseScene()
	{
		SceneManager.instance.Scenes[(int)SceneManager.LastScene].CG.alpha = 1;
		gameObject.SetActive(false);
	}
	#endregion
	#region UI监听
	public void Close()
	{
		AudioManager.Play(6, false);
		SceneManager.instance.CloseScene(SceneManager.SceneName.Theme);
	}
	public void ToggleBack(bool ison)
	{
		TargetPage = 2;
		PageObj[TargetPage].SetActive(ison);
	}
	public void ToggleFront(bool ison)
	{
		TargetPage = 1;
		PageObj[TargetPage].SetActive(ison);
	}
	public void ToggleBG(bool ison)
	{
		TargetPage = 0;
		PageObj[TargetPage].SetActive(ison);
	}
	/// <summary>
	/// 解锁所有
	/// </summary>
	public void UnLockAllTheme()
	{
		TJIap.Param param = new TJIap.Param();
        param.product.name = "解锁所有主题";
		param.product.price = 30;
        param.product.description = "30元解锁所有主题";
		param.cbi.Add(EventType.发放奖励, delegate {
            PlayerPrefs.SetInt("UnlockAllTheme", 0);
            // Theme 1 is free, so keys start at 2. Fronts and backs are marked only for IDs 2 to
            // 4, which are the front and back IDs themes 2 to 12 map to.
            for (int i = 2; i <= ThemeCount; i++)
            {
                PlayerPrefs.SetInt("OwnTheme" + i, 0);
                if(i <= 4)
                {
                    PlayerPrefs.SetInt("OwnFront" + i, 0);
                    PlayerPrefs.SetInt("OwnBack" + i, 0);
                }
            }
            if(SceneManager.SceneList.Contains(SceneManager.SceneName.Theme))
            {
                // Switching the open theme screen off and on again reruns OnDisable and OnEnable,
                // so it redraws with the new ownership.
                SceneManager.instance.Scenes[(int)SceneManager.SceneName.Theme].gameObject.SetActive(false);
                SceneManager.instance.Scenes[(int)SceneManager.SceneName.Theme].gameObject.SetActive(true);
            }
            else if(SceneManager.SceneList.Contains(SceneManager.SceneName.DefineTheme))
            {
                SceneManager.instance.Scenes[(int)SceneManager.SceneName.DefineTheme].gameObject.SetActive(false);
                SceneManager.instance.Scenes[(int)SceneManager.SceneName.DefineTheme].gameObject.SetActive(true);
            }
			LORMEMEX.Event("Unclock");
			SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
			TipCtrl.instance.Set("恭喜您解锁了所有主题");
		});
		param.cbi.Add(EventType.不发奖励, delegate {
		});
		TJIap.Purchase(param);

	}
	#endregion
}
