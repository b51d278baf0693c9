using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Beside a Text: keeps the text the scripts set (the Chinese key of the Language table) and shows
/// it in the current language; a text missing from the table is left as set.
/// </summary>
public class LanguageCtrl : MonoBehaviour
{
    Text Txt;
    string key;
    string shown;

    void OnEnable()
    {
        LanguageManager.ChangeLanguage += ReCheck;
        ReCheck();
    }
    void OnDisable()
    {
        LanguageManager.ChangeLanguage -= ReCheck;
    }
    void LateUpdate()
    {
        // Texts set without a ReCheck are picked up here.
        if (Txt.text != shown) ReCheck();
    }
    public void ReCheck()
    {
        if (Txt == null) Txt = GetComponent<Text>();
        if (Txt.text != shown) key = Txt.text;
        int id = LanguageManager.Array == null ? 0 : LanguageManager.GetTextID(key);
        Txt.text = id > 0 ? LanguageManager.Array[id][LanguageManager.LanguageID] : key;
        shown = Txt.text;
    }
}
