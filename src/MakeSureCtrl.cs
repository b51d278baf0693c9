/*
 * Runs a yes/no popup whose actions are static callbacks stored by Set before it is shown. Yes
 * runs Sure and No runs Cancel; each clears only the callback it ran, then plays the click and
 * closes.
 */
using UnityEngine;  

public class MakeSureCtrl : SceneCtrl  
{

    public static System.Action Sure;
    public static System.Action Cancel;
    
    /// <summary>
    /// Either argument may be left null, and that button then only closes the popup.
    /// </summary>
    public static void Set(System.Action _sure = null, System.Action _cancel = null)
    {
        Sure = _sure;
        Cancel = _cancel;
    }

    public void Yes()  
    {
        if (Sure != null)
            Sure();
        // Only Sure is cleared here; Cancel keeps its value until the next Set.
        Sure = null;
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.MakeSure);  
    }

    public void No()  
    {
        if (Cancel != null)
            Cancel();
        Cancel = null;
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.MakeSure);  
    }
}  
