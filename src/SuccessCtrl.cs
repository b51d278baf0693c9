/*
 * Runs the win screen. OpenScene fades the screen in and pops the board up from 60% scale.
 * OnEnable then handles the won game: outside Vegas mode it adds the time bonus, records
 * statistics and checks records. It also updates daily-challenge medals or logs the level, fills
 * the result texts, pays 10 gold and picks which extra button to show. Close leads to a new deal
 * or back to the daily challenge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TJ.DevKit;
using VELMENEX;
using EventType = TJ.DevKit.EventType;

public class SuccessCtrl : SceneCtrl
{
	#region 父类方法
	public override void OpenScene()
	{
		AudioManager.Play(0, false);
		CG.DOKill(false);
		CG.alpha = 0;
		gameObject.SetActive(true);
		CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
		BoardTran.localScale = Vector3.one * .6f;
		BoardTran.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);

	}

	#region UnityCallBack
	void Awake()
	{
		// Rating hides the prompt and stores "false" under isgame; WaitRateStart is called only
		// while RateState is 0 or missing.
		rateBtn.onClick.AddListener(() => {
			RateApp.RateGame();
			rateGo.SetActive(false);
			PlayerPrefs.SetString("isgame","false");
			if (PlayerPrefs.GetInt("RateState")==0)
				GameAddSet.instance.WaitRateStart();
		});
		rateCloseBtn.onClick.AddListener(() => {
			rateGo.SetActive(false); 
		});
	}
	void OnEnable()
	{
		AudioManager.Play(7, false);
		GameCtrl.bo_start = false;
        GameCtrl.Bo_EasyGroup = false;
        if(!SetCtrl.VegasMode)
		{
			// The bonus goes into Score before ReFresh, CheckRecord and CheckData read it, so both
			// the stored and the shown score include it. For example, 350 seconds adds 700000 /
			// 350 = 2000.
			if(SetCtrl.TimeMode)
				GameCtrl.Score += 700000 / (int)GameCtrl.GameTime;
			//记录游戏数据
			StatisticsCtrl.ReFresh(true, (int)GameCtrl.GameTime, GameCtrl.Step, GameCtrl.Score);
			//检查是否创建纪录
			RecordCtrl.CheckRecord(GameCtrl.Score);

		}
        #region 统计Level
        if(DailyChallengeCtrl.Bo_Daily)
		{
			switch(DailyChallengeCtrl.ChallengeID)
			{
			case 1: DailyChallengeCtrl.Medal1 = true; break;
			case 2: DailyChallengeCtrl.Medal2 = true; break;
			case 3: DailyChallengeCtrl.Medal3 = true; break;
			}
			LORMEMEX.FinishLevel("Level_Daily_challenge" + DailyChallengeCtrl.ChallengeID);
			LORMEMEX.Event("finish_Daily_challenge" + DailyChallengeCtrl.ChallengeID);
			// This challenge day's medal count becomes the stored count plus one; reaching exactly
			// 3 adds one to the all-time medal total.
			DailyChallengeCtrl.MedalCount = PlayerPrefs.GetInt("Medal" + DailyChallengeCtrl.DateKey(DailyChallengeCtrl.ChallengeYear, DailyChallengeCtrl.ChallengeMonth, DailyChallengeCtrl.ChallengeDay), 0) + 1;
			if(DailyChallengeCtrl.MedalCount == 3)
				DailyChallengeCtrl.MedalTotalCount++;
		}
		else if (!SetCtrl.VegasMode)
		{
			if(GameCtrl.GameTypeID == 0)
				LORMEMEX.FinishLevel("Level_New_game");
			else
				LORMEMEX.FinishLevel("Level_Activity_game");
		}
        #endregion
		CheckData();

		//游戏完成奖励10金币
		ChampionshipCtrl.Gold += 10;//Gold Reward
		GoldNumText.text = "10";
		//显示免费广告道具
		if(DailyChallengeCtrl.Bo_Daily)
		{
			Btns[1].SetActive(false);
			// GetInt reads 0 for a missing key, so the extra button shows until its counter
			// reaches 10. While it shows, Btns[0] moves to x -125; otherwise Btns[0] is centred at
			// 0.
			if(PlayerPrefs.GetInt("Count_GAME_Daily") < 10)
			{
				Btns[2].SetActive(true);
				DateSetting.SetLocalPositionX(Btns[0].transform, -125);
			}
			else
			{
				Btns[2].SetActive(false);
				DateSetting.SetLocalPositionX(Btns[0].transform, 0);
			}
		}
		else
		{
			Btns[2].SetActive(false);
			// Same layout rule, but an ad must also be available.
			if(PlayerPrefs.GetInt("Count_GAME_double") <10 && GameAddSet.haveAds())
			{
				Btns[1].SetActive(true);
				DateSetting.SetLocalPositionX(Btns[0].transform, -125);
			}
			else
			{
				Btns[1].SetActive(false);
				DateSetting.SetLocalPositionX(Btns[0].transform, 0);
			}
		}
		// After 0.5 seconds, pulses the gold icon to 1.2; the second yoyo loop brings it back to
		// 1.
		GoldTran.DOScale(Vector3.one * 1.2f, 0.13f).SetDelay(0.5f).ChangeStartValue(Vector3.one).SetLoops(2, LoopType.Yoyo);

		if (GameAddSet.haveAds())
		{
			if(GameManager.IsGame())
				rateGo.SetActive(true);
		} else Btns[1].SetActive(GameAddSet.haveAds());
		StartCoroutine(ShowNormal());
	}
	private IEnumerator ShowNormal()
	{
		// A realtime wait, so it still elapses when the time scale is 0.
		yield return new WaitForSecondsRealtime(0.4f);
		if(!SetCtrl.NoAdv)
			TJAds.ShowNormal(new TJAds.Param());
	}
	#endregion
	#endregion

	private void CheckData()
	{
		ShowText[0].text = GameCtrl.Step.ToString();
		ShowText[1].text = ((int)GameCtrl.GameTime / 60).ToString("00") + ":" + ((int)GameCtrl.GameTime % 60).ToString("00");
		if(SetCtrl.VegasMode)
			ShowText[2].text = GameCtrl.VegasScore.ToString();
		else
			ShowText[2].text = GameCtrl.Score.ToString();
		ShowText[3].text = "--";
		// Outside Vegas mode this is read after ReFresh, so it already includes this game's score.
		ShowText[4].text = PlayerPrefs.GetInt("MaxScore" + GameCtrl.Draw, 0).ToString();
	}

	#region UI监听
	public void Close()
	{
		AudioManager.Play(6, false);
		LORMEMEX.Event("OK");
		SceneManager.instance.CloseScene(SceneManager.SceneName.Success);
		if(CommentCtrl.Bo_Show)
			SceneManager.instance.OpenScene(SceneManager.SceneName.Comment);
		if(!DailyChallengeCtrl.Bo_Daily)
		{
			// A normal game goes straight into a new deal of the same type. A daily challenge
			// returns to its screen with bo_getMedal set.
			GameCtrl.instance.DealCards(GameCtrl.GameTypeID, -1);
		}
		else
		{
			DailyChallengeCtrl.bo_getMedal = true;
			SceneManager.instance.OpenScene(SceneManager.SceneName.DailyChallenge);
		}
	}
	/// <summary>
	/// 双倍奖励
	/// </summary>
	public void DoubleGold()
	{
		TJAds.Param param = new TJAds.Param();
		// A paid reward adds 10 more gold, making 20 with the base payout, and then closes through
		// Close. The other outcomes leave the screen open.
		param.cbi.Add(EventType.发放奖励, delegate {
			//播广告加金币
			GameManager.ADTimes --;
			//Gold
			ChampionshipCtrl.Gold += 10;
			Close();
		});
		param.cbi.Add(EventType.不发奖励, delegate {
		});
		param.cbi.Add(EventType.没有广告, delegate {
		});
		TJAds.ShowReward(param);
	}
	public void FreeProp()
	{
		LORMEMEX.Event("finish_Daily_AD" + DailyChallengeCtrl.ChallengeID);
		TJAds.Param param = new TJAds.Param();
		// Hides the prop button and recentres Btns[0], following the same layout rule as OnEnable.
		param.cbi.Add(EventType.发放奖励, delegate {
			DateSetting.SetLocalPositionX(Btns[0].transform, 0);
			Btns[2].SetActive(false);
			ChampionshipCtrl.PropNum++;
			SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
			TipCtrl.instance.Set("恭喜获得魔法棒x1");

		});
		param.cbi.Add(EventType.不发奖励, delegate {
		});
		param.cbi.Add(EventType.没有广告, delegate {
		});
		TJAds.ShowReward(param);
	}
	#endregion

	#region 字段
	public Text[] ShowText;
	public Transform GoldTran;
	public Transform BoardTran;
	public GameObject rateGo;public Button rateBtn,rateCloseBtn;
	public GameObject[] Btns;
	public Text GoldNumText;
	#endregion
}
