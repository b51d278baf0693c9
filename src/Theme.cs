/*
 * Drives one option button on a theme screen, keyed by its ThemeCtrl.Type and an ID derived from
 * its sibling index. Awake loads the preview sprite for that type and ID. OnEnable reads ownership
 * from PlayerPrefs and, after a short delay, marks the button if it holds the current selection,
 * while Start does the same for whole themes. Select applies a free or owned option, opens the
 * customize scene for theme 0, or starts a purchase with UnLock as the callback. Marking moves one
 * shared marker transform per type under the chosen button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Theme : MonoBehaviour
{
    public ThemeCtrl.Type Type;

    /// <summary>
    /// Hidden whenever Bo_UnLock is set true, and shown when it is set false.
    /// </summary>
    public GameObject PriceObj;
    private bool bo_unlock = false;
    /// <summary>
    /// The getter returns the cached flag; setting it also toggles PriceObj.
    /// </summary>
    bool Bo_UnLock
    {
        get
        {
            return bo_unlock;
        }
        set
        {
            // Owning a theme or a background also records an "OwnTheme" key and a one-time analytics
            // event, only the first time.
            if (value && (Type == ThemeCtrl.Type.bg || Type == ThemeCtrl.Type.theme) && !PlayerPrefs.HasKey("OwnTheme" + ID))
            {
                LORMEMEX.Event("theme"+ID);
                PlayerPrefs.SetInt("OwnTheme" + ID, 0);
            }

            PriceObj.SetActive(!value);
            bo_unlock = value;
        }
    }

    public Image BgImg;

    private int ID;
    private void Awake()
    {


        // Theme IDs keep sibling indices 0 and 1, and higher indices drop by one, so indices 1 and
        // 2 both give 1 and index 3 gives 2. The other types use sibling index + 1, starting at 1.
        if (Type == ThemeCtrl.Type.theme)
        {
            ID = transform.GetSiblingIndex();
            if (ID > 1)
                ID--;
        }
        else
        {
            ID = transform.GetSiblingIndex() + 1;
        }
        switch (Type)
        {
            case ThemeCtrl.Type.theme:
                BgImg.sprite = SpriteManager.Load(string.Format("Theme/theme/{0}.png", ID));
                break;
            case ThemeCtrl.Type.front:
                // Card-front options preview card 13 of their set.
                BgImg.sprite = SpriteManager.Load(string.Format("CardsImg/{0}/{1}.png", ID,13));
                break;
            case ThemeCtrl.Type.back:
                BgImg.sprite = SpriteManager.Load(string.Format("CardsImg/back/{0}.png", ID));
                break;
            case ThemeCtrl.Type.bg:
                BgImg.sprite = SpriteManager.Load(string.Format("Theme/bg/{0}.png", ID));
                break;
        }
    }
    private void OnEnable()
    {
        // Options with ID 1 or below never read PlayerPrefs here, so their flag and price tag are
        // left as they were; Select treats them as free.
        if (Type != ThemeCtrl.Type.theme)
        {
            if (ID > 1)
            {
                if (Type == ThemeCtrl.Type.front)
                    Bo_UnLock = PlayerPrefs.HasKey("OwnFront" + ID);
                else if (Type == ThemeCtrl.Type.back)
                    Bo_UnLock = PlayerPrefs.HasKey("OwnBack" + ID);
                else if (Type == ThemeCtrl.Type.bg)
                    Bo_UnLock = PlayerPrefs.HasKey("OwnTheme" + ID);
            }
        }
        else
        {
            if (ID > 1)
            {
                Bo_UnLock = PlayerPrefs.HasKey("OwnTheme" + ID);
            }
        }
        // Front, back and background options check their selection through MyFunction.DelayDo with
        // 0.02; whole themes are marked from Start instead.
        StartCoroutine(MyFunction.DelayDo(() =>
        {
            switch (Type)
            {
                case ThemeCtrl.Type.front:
                    if (ID == ThemeCtrl.FrontThemeID)
                        BeChosen();
                    break;
                case ThemeCtrl.Type.back:
                    if (ID == ThemeCtrl.BackThemeID)
                        BeChosen();
                    break;
                case ThemeCtrl.Type.bg:
                    if (ID == ThemeCtrl.BGThemeID)
                        BeChosen();
                    break;
            }
        },0.02f));
    }

    private void Start()
    {
        if (Type == ThemeCtrl.Type.theme && ID == ThemeCtrl.CurrentThemeID)
            BeChosen();
    }

    /// <summary>
    /// One marker per type (ThemeCtrl.instance.choose for themes, chooseArray[0], [1] and [2] for
    /// front, back and background) is reparented under this button at sibling index 1. Marking one
    /// option therefore moves the marker away from the option marked before.
    /// </summary>
    private void BeChosen()
    {
        Transform choose = transform;
        switch (Type)
        {
            case ThemeCtrl.Type.theme:
                choose = ThemeCtrl.instance.choose;
                break;
            case ThemeCtrl.Type.front:
                choose = ThemeCtrl.instance.chooseArray[0];
                break;
            case ThemeCtrl.Type.back:
                choose = ThemeCtrl.instance.chooseArray[1];
                break;
            case ThemeCtrl.Type.bg:
                choose = ThemeCtrl.instance.chooseArray[2];
                break;
        }
        
        choose.parent = transform;
        choose.SetSiblingIndex(1);
        if (Type == ThemeCtrl.Type.theme)
            choose.localPosition = new Vector3(0, -56, 0);
        else
            choose.localPosition = new Vector3(0, -202, 0);
    }
        
    /// <summary>
    /// Prices are 200 for a theme, 150 for a front, 100 for a back and 200 for a background. With
    /// enough gold the buy dialog opens with UnLock as its callback; otherwise GoldTipCtrl.ThemeTip
    /// is set and the gold prompt opens. Nothing is selected until UnLock runs.
    /// </summary>
    public void Select()
    {
        switch (Type)
        {
            case ThemeCtrl.Type.theme:
                // Theme 0 is the customize entry: it becomes the current theme, then the Theme
                // scene is hidden and closed and DefineTheme opens.
                if (ID == 0)
                {
                    LORMEMEX.Event("customize");
                    ThemeCtrl.CurrentThemeID = ID;
                    BeChosen();
                    SceneManager.instance.Scenes[(int)SceneManager.SceneName.Theme].gameObject.SetActive(false);
                    SceneManager.instance.CloseScene(SceneManager.SceneName.Theme);
                    SceneManager.instance.OpenScene(SceneManager.SceneName.DefineTheme);
                }
                else if (Bo_UnLock || ID <= 1)
                {
                    ThemeCtrl.CurrentThemeID = ID;
                    BeChosen();
                    ThemeCtrl.CheckTheme();
                }
                else
                {
                    BuyThemeTipCtrl.CallBack = UnLock;
                    BuyThemeTipCtrl.Price = 200;
                    // Unowned themes need 200 gold to open the buy dialog; else the gold prompt
                    // opens.
                    if (ChampionshipCtrl.Gold >= 200)
                    {
                        SceneManager.instance.OpenScene(SceneManager.SceneName.BuyThemeTip);
                    }
                    else
                    { 
                        GoldTipCtrl.ThemeTip = true;
                        SceneManager.instance.OpenScene(SceneManager.SceneName.GoldTip);
                    }
                }
                break;
            case ThemeCtrl.Type.front:
                // Front, back and background options with ID 0 or 1 are free. Others must be
                // owned, or the purchase flow starts and Select returns without changing the
                // selection.
                if (ID > 1 && !Bo_UnLock)
                {
                    BuyThemeTipCtrl.CallBack = UnLock;
                    BuyThemeTipCtrl.Price = 150;
                    if (ChampionshipCtrl.Gold >= 150)
                    {
                        SceneManager.instance.OpenScene(SceneManager.SceneName.BuyThemeTip);
                    }
                    else
                    {
                        GoldTipCtrl.ThemeTip = true;
                        SceneManager.instance.OpenScene(SceneManager.SceneName.GoldTip);
                    }
                    return;
                }
                ThemeCtrl.FrontThemeID = ID;
                BeChosen();
                ThemeCtrl.CheckTheme();
                break;
            case ThemeCtrl.Type.back:
                if (ID > 1 && !Bo_UnLock)
                {
                    BuyThemeTipCtrl.CallBack = UnLock;
                    BuyThemeTipCtrl.Price = 100;
                    if (ChampionshipCtrl.Gold >= 100)
                    {
                        SceneManager.instance.OpenScene(SceneManager.SceneName.BuyThemeTip);
                    }
                    else
                    {
                        GoldTipCtrl.ThemeTip = true;
                        SceneManager.instance.OpenScene(SceneManager.SceneName.GoldTip);
                    }
                    return;
                }
                ThemeCtrl.BackThemeID = ID;
                BeChosen();
                ThemeCtrl.CheckTheme();
                break;
            case ThemeCtrl.Type.bg:
                if (ID > 1 && !Bo_UnLock)
                {
                    BuyThemeTipCtrl.CallBack = UnLock;
                    BuyThemeTipCtrl.Price = 200;
                    if (ChampionshipCtrl.Gold >= 200)
                    {
                        SceneManager.instance.OpenScene(SceneManager.SceneName.BuyThemeTip);
                    }
                    else
                    {
                        GoldTipCtrl.ThemeTip = true;
                        SceneManager.instance.OpenScene(SceneManager.SceneName.GoldTip);
                    }
                    return;
                }
                ThemeCtrl.BGThemeID = ID;
                BeChosen();
                ThemeCtrl.CheckTheme();
                break;
        }

    }

    /// <summary>
    /// Marks the option owned, which writes the ownership key only for themes and backgrounds, and
    /// makes it the current choice of its type. It then moves the marker and applies the result
    /// through ThemeCtrl.CheckTheme.
    /// </summary>
    private void UnLock()
    {
        Bo_UnLock = true;
        switch (Type)
        {
            case ThemeCtrl.Type.theme:
                ThemeCtrl.CurrentThemeID = ID;
                break;
            case ThemeCtrl.Type.front:
                ThemeCtrl.FrontThemeID = ID;
                break;
            case ThemeCtrl.Type.back:
                ThemeCtrl.BackThemeID = ID;
                break;
            case ThemeCtrl.Type.bg:
                ThemeCtrl.BGThemeID = ID;
                break;
        }
        BeChosen();
        ThemeCtrl.CheckTheme();
    }
}
