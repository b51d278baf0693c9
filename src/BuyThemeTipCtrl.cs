/*
 * Confirmation popup for spending gold. A caller sets the static Price and CallBack before opening
 * it, and Sure deducts Price and invokes CallBack only when the gold covers it, otherwise leaving
 * the popup open.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyThemeTipCtrl : SceneCtrl
{
    public static System.Action CallBack;
    public static int Price;
    public Text ContentText;
    public Text PriceText;
    void OnEnable()
    {
        PriceText.text = Price.ToString();
        ContentText.text = string.Format("是否使用{0}金币购买", Price);
        ContentText.GetComponent<LanguageCtrl>().ReCheck();
    }

    public void Close()
    {
        SceneManager.instance.CloseScene(SceneManager.SceneName.BuyThemeTip);
    }

    public void Sure()
    {
        if (ChampionshipCtrl.Gold >= Price)
        {
            ChampionshipCtrl.Gold -= Price;
            // CallBack must be set whenever gold suffices; the gold is already deducted when it
            // runs.
            CallBack();
            SceneManager.instance.CloseScene(SceneManager.SceneName.BuyThemeTip);
        }
        else
        {
        }
    }
}
