using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the Game screen's background Image and shows the chosen background, following
/// ThemeCtrl.CheckTheme as the cards do.
/// </summary>
public class ThemeBG : MonoBehaviour
{
    void OnEnable()
    {
        ThemeCtrl.CheckTheme += CheckTheme;
        CheckTheme();
    }

    void OnDisable()
    {
        ThemeCtrl.CheckTheme -= CheckTheme;
    }

    private void CheckTheme()
    {
        GetComponent<Image>().sprite = SpriteManager.Load(string.Format("Theme/bg/{0}.png", ThemeCtrl.BGThemeID));
    }
}
