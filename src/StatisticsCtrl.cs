/*
 * Keeps solitaire statistics in PlayerPrefs and shows them. Each stat key is a name plus a bucket
 * suffix: 0 for the overview, and the GameCtrl.Draw value for the mode just played; the three tabs
 * read buckets 0, 1 and 3. ReFresh writes a finished game into bucket 0 and into the current Draw
 * bucket. Check stores the chosen bucket in the static ShowID, which every read-only property
 * uses, and then fills ShowText.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StatisticsCtrl : SceneCtrl
{
	#region 属性
	/// <summary>
	/// 当前显示的ID
	/// </summary>
	public static int ShowID = 0;
	/// <summary>
	/// Lifetime win counter, kept apart from the buckets. A write marks a card back as owned, using
	/// the same OwnBack keys as ThemeCtrl.BackThemeID. For example, setting 10 gives 10 / 5 + 1 =
	/// 3, so OwnBack3 is created and logged once. Values 0 to 4 unlock nothing.
	/// </summary>
	public static int TotalWinCount
	{
		get{
			return PlayerPrefs.GetInt("TotalWinCount", 0);
		}
		set{
			PlayerPrefs.SetInt("TotalWinCount", value);
			//每赢5局，解锁一个新的背景
			if(value / 5 > 0 && !PlayerPrefs.HasKey("OwnBack" + (value / 5 + 1)))
			{
				PlayerPrefs.SetInt("OwnBack" + (value / 5 + 1), 0);
				LORMEMEX.Event("back_style" + (value / 5 + 1));
			}
		}
	}
	/// <summary>
	/// 赢的局数
	/// </summary>
	/// <value>The win games.</value>
	public static int WinGames
	{
		get{
			return PlayerPrefs.GetInt("WinGames" + ShowID, 0);
		}
	}

	/// <summary>
	/// 胜率
	/// </summary>
	/// <value>The win percent.</value>
	public static int WinPercent
	{
		get{
			if(TotalGames == 0)
				return 0;
			// Integer percent, truncated: 7 wins over 9 games gives 700 / 9 = 77.
			return WinGames * 100 / TotalGames;
		}
	}
	/// <summary>
	/// 游戏的总局数
	/// </summary>
	/// <value>The total games.</value>
	public static int TotalGames
	{
		get{
			return PlayerPrefs.GetInt("TotalGames" + ShowID, 0);
		}
	}
	/// <summary>
	/// 最小用时
	/// </summary>
	/// <value>The minimum time.</value>
	public static int MinTime
	{
		get{
			// 1000000 means no record yet: Check prints "--" for it, and ReFresh's smaller-than
			// test lets any real value replace it.
			return PlayerPrefs.GetInt("MinTime" + ShowID, 1000000);
		}
	}
	/// <summary>
	/// 最小步数
	/// </summary>
	/// <value>The minimum step.</value>
	public static int MinStep
	{
		get{
			return PlayerPrefs.GetInt("MinStep" + ShowID, 1000000);
		}
	}

	/// <summary>
	/// 最大分数
	/// </summary>
	/// <value>The maximum score.</value>
	public static int MaxScore
	{
		get{
			return PlayerPrefs.GetInt("MaxScore" + ShowID, 0);
		}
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
			// The Set screen is hidden only after the fade finishes, so nothing flashes through while
			// this screen fades in.
			SceneManager.instance.Scenes[(int)SceneManager.SceneName.Set].CG.alpha = 0;
		});
	}
	public override void CloseScene()
	{
		SceneManager.instance.Scenes[(int)SceneManager.SceneName.Set].CG.alpha = 1;
		gameObject.SetActive(false);
	}
	#endregion
	#region Unity回调方法
	void OnEnable()
	{
		Check(ShowID);
	}
	#endregion
	/// <summary>
	/// 记录此局数据
	/// </summary>
	public static void ReFresh(bool _success, int _time, int _step, int _score)
	{
		// Championship battles leave the statistics untouched.
		if(ChampionshipCtrl.Bo_Battle)
			return;
		#region 记录游戏局数
		// A loss adds to the overview total (0) and to the current draw bucket but records no
		// time, moves or score. A win does not add to TotalGames.
		if(!_success)
		{
			PlayerPrefs.SetInt("TotalGames0", PlayerPrefs.GetInt("TotalGames0", 0) + 1);
			PlayerPrefs.SetInt("TotalGames" + GameCtrl.Draw, PlayerPrefs.GetInt("TotalGames" + GameCtrl.Draw, 0) + 1);
			return;
		}
		else
		{
			TotalWinCount++;
			PlayerPrefs.SetInt("WinGames0", PlayerPrefs.GetInt("WinGames0", 0) + 1);
			PlayerPrefs.SetInt("WinGames" + GameCtrl.Draw, PlayerPrefs.GetInt("WinGames" + GameCtrl.Draw, 0) + 1);
		}
		#endregion

		// Best time and best move count keep the minimum and best score keeps the maximum, each in
		// bucket 0 and in the current Draw bucket.
		if(_time < PlayerPrefs.GetInt("MinTime0", 1000000))
			PlayerPrefs.SetInt("MinTime0", _time);
		if(_time < PlayerPrefs.GetInt("MinTime" + GameCtrl.Draw, 1000000))
			PlayerPrefs.SetInt("MinTime" + GameCtrl.Draw, _time);

		if(_step < PlayerPrefs.GetInt("MinStep0", 1000000))
			PlayerPrefs.SetInt("MinStep0", _step);
		if(_step < PlayerPrefs.GetInt("MinStep" + GameCtrl.Draw, 1000000))
			PlayerPrefs.SetInt("MinStep" + GameCtrl.Draw, _step);

		if(_score > PlayerPrefs.GetInt("MaxScore0", 0))
			PlayerPrefs.SetInt("MaxScore0", _score);
		if(_score > PlayerPrefs.GetInt("MaxScore" + GameCtrl.Draw, 0))
			PlayerPrefs.SetInt("MaxScore" + GameCtrl.Draw, _score);
	}

	#region 方法
	void Check(int id)
	{
		// ShowID must be set first, because every property read below uses the bucket it names.
		ShowID = id;
		ShowText[0].text = WinGames.ToString();
		ShowText[1].text = WinPercent.ToString() + "%";
		ShowText[2].text = TotalGames.ToString();
		if(MinTime == 1000000)
			ShowText[3].text = "--";
		else
			ShowText[3].text = (MinTime / 60).ToString("00") + ":" + (MinTime % 60).ToString("00");
		if(MinStep == 1000000)
			ShowText[4].text = "--";
		else
			ShowText[4].text = MinStep.ToString();
		ShowText[5].text = MaxScore.ToString();
	}
	void ClearData(int id)
	{
		PlayerPrefs.DeleteKey("TotalGames" + id);
		PlayerPrefs.DeleteKey("WinGames" + id);
		PlayerPrefs.DeleteKey("MinTime" + id);
		PlayerPrefs.DeleteKey("MinStep" + id);
		PlayerPrefs.DeleteKey("MaxScore" + id);
	}
	#endregion
	#region UI监听
	public void Close()
	{
		AudioManager.Play(6, false);
		SceneManager.instance.CloseScene(SceneManager.SceneName.Statistics);
	}
	public void Total(bool ison)
	{
		// A tab's own image is hidden while that tab is selected.
		BtnsImg[0].enabled = !ison;
		if(ison)
		{
			LORMEMEX.Event("Overview");
			Check(0);
		}
	}
	public void OneCard(bool ison)
	{
		BtnsImg[1].enabled = !ison;
		if(ison)
		{
			LORMEMEX.Event("one_cards");
			Check(1);
		}
	}
	public void ThreeCard(bool ison)
	{
		BtnsImg[2].enabled = !ison;
		if(ison)
		{
			LORMEMEX.Event("three_cards");
			Check(3);
		}
	}
	public void ReSet()
	{
		LORMEMEX.Event("Reset");
		// Clears the three buckets the tabs show before the table is redrawn for ShowID.
		ClearData(0);
		ClearData(1);
		ClearData(3);
		ReFresh(false, 0, 0, 0);
		Check(ShowID);
	}
	#endregion
	#region 字段
	public Text[] ShowText;
	public Image[] BtnsImg;
	#endregion
}
