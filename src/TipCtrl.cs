/*
 * Shows a one-button message dialog, filled in through the static instance.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TipCtrl : SceneCtrl
{
	#region 单例模式
	public static TipCtrl instance;
	#endregion
	public Text ShowTip;
	public Text TitleText;
	#region Unity回调
	void Awake()
	{
		instance = this;
	}

	#endregion
	#region 方法
	public void Set(string _s, int _n = 0)
	{
		ShowTip.text = _s;
		ShowTip.GetComponent<LanguageCtrl>().ReCheck();
		// Formatting with _n runs after ReCheck; a value of 0 skips it and leaves the text as set.
		if(_n != 0)
		{
			ShowTip.text = string.Format(ShowTip.text, _n);
		}
	}
	#endregion
	#region UI监听
	public void Sure()
	{
		AudioManager.Play(6, false);
		SceneManager.instance.CloseScene(SceneManager.SceneName.Tip);

    }

	#endregion
}
