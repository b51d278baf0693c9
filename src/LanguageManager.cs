/*
 * Loads a tab-separated language table from the "Language" resource into a jagged array, one row
 * per line, and picks the starting language from the system language. Setting LanguageID raises
 * ChangeLanguage so that subscribers can refresh their text. GetTextID maps a key in the second
 * column to its row index.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageManager : MonoBehaviour
{
    public static int langid;

    public static int LanguageID
    {
        get { return langid; }
        set { langid = value; if (ChangeLanguage != null) ChangeLanguage(); }
    }
    /// <summary>
    /// 语言表
    /// </summary>
    public static string[][] Array;
    public static System.Action ChangeLanguage;  //语言改变

    void Awake()
    {
        TextAsset textAsset = Resources.Load("Language") as TextAsset;
        string[] lines = textAsset.text.Split(new char[] { '\n' });
        Array = new string[lines.Length][];
        for (int i = 0; i < lines.Length; i++)
        {
            // The two-character sequence backslash-n in the file becomes a real line break before
            // the line is split into columns at tabs.
            Array[i] = lines[i].Replace("\\n", "\n").Split(new char[] { '\t' });
        }
        CheckLanguage();
    }
    /// <summary>
    /// 语言选择 
    /// </summary>
    private void CheckLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Chinese:
                // Every Chinese variant maps to 1, and every other system language, English
                // included, maps to 2.
                LanguageID = 1;
                break;
            case SystemLanguage.English:
                LanguageID = 2;
                break;
            default:
                LanguageID = 2;
                break;
        }
    }
    /// <summary>
    /// 获取对应的下标
    /// </summary>
    /// <param name="_str"></param>
    /// <returns></returns>
    public static int GetTextID(string _str)
    {
        // Returns the first row whose second column equals _str, or 0 when no row matches.
        for (int i = 0; i < Array.GetLength(0) - 1; i++)
        {
            if (_str == Array[i][1])
            {
                return i;
            }
        }
        return 0;
    }
    public static Text[] TextArray;

}
