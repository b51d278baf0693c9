/*
 * Yes and No both play sound 6 and close the FinishTip scene; only Yes also calls
 * BattleData.Finish(0).
 */
using UnityEngine;

public class FinishTipCtrl : SceneCtrl {

    public void Yes()
    {
        AudioManager.Play(6, false);
		BattleData.Finish(0);
        SceneManager.instance.CloseScene(SceneManager.SceneName.FinishTip);
    }

    public void No()
    {
        AudioManager.Play(6, false);
        SceneManager.instance.CloseScene(SceneManager.SceneName.FinishTip);
    }
}
