/*
 * Runs a two-page prop tutorial that works only until the FirstGame key exists. The first Sure
 * press swaps in the second page's text, sprite and position. The second press closes the popup,
 * stores the key and, 0.1 s later, opens Tip and adds three props.
 */
using UnityEngine;  
using TJ.DevKit; 
using DG.Tweening;
using UnityEngine.UI;  

public class PropTipCtrl : SceneCtrl  
{
    public Text ShowText;
    public Image PropImg;
    public Sprite PropSp;



    /// <summary>
    /// 0 means the first page is showing; any other value means the second.
    /// </summary>
    int TipID = 0;
    public void Sure()
    {
        if (!PlayerPrefs.HasKey("FirstGame"))
        {
            if (TipID == 0)
            {
                TipID++;
                ShowText.text = "切牌道具：\n所有未翻出来的牌随机切换。";
                ShowText.GetComponent<LanguageCtrl>().ReCheck();
                PropImg.sprite = PropSp;
                // The image is resized to the new sprite's native size and then moved to x = 1.8.
                PropImg.SetNativeSize();
                PropImg.transform.localPosition = new Vector3(1.8f, 0, 0);
            }
            else
            {

                SceneManager.instance.CloseScene(SceneManager.SceneName.PropTip);
                // The HasKey check reads only whether the key exists, not its value.
                PlayerPrefs.SetInt("FirstGame", 0);

                // Run on GameManager with a 0.1 s delay, after this popup has been closed.
                GameManager.instance.StartCoroutine(MyFunction.DelayDo(() =>
                {
                    SceneManager.instance.OpenScene(SceneManager.SceneName.Tip);
                    TipCtrl.instance.Set("恭喜获得魔法棒x{0}", 3);
                    ChampionshipCtrl.PropNum += 3;
                }, 0.1f));
            }
        }
    }

}  
