/*
 * Runs a quit-confirmation popup: Yes logs an event and quits the application, and No logs an
 * event, plays the click and closes.
 */
using UnityEngine;  
using TJ.DevKit;

public class QuitCtrl : SceneCtrl  
{

	public void Yes()  
    {
        LORMEMEX.Event("yes");
        Application.Quit();
    }

    public void No()  
    {
        LORMEMEX.Event("no");
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.Quit);  
    }  
}  
