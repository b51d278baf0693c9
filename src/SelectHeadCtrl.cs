/*
 * Runs the avatar picker. Setting ChooseHeadID stores the id and moves the choose marker onto that
 * head in the static HeadArray. Complete commits the choice to ChampionshipCtrl.HeadID. Any close
 * resets the selection to the saved head in OnDisable, so closing without Complete drops the
 * choice.
 */
using UnityEngine;  
using DG.Tweening;
using TJ.DevKit;

public class SelectHeadCtrl : SceneCtrl  
{
    public static SelectHeadCtrl instance;
    public Transform choose;

    public static int _chooseheadid;
    /// <summary>
    /// The entries must be filled before any selection is set; they are reached by index 0 to 11.
    /// </summary>
    public static Transform[] HeadArray = new Transform[12];
    public static int ChooseHeadID
    {
        get
        {
            return _chooseheadid;
        }
        set
        {
            _chooseheadid = value;
            // Needs instance and HeadArray[value] to be set; a value outside 0..11 throws.
            instance.choose.position = HeadArray[value].position;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Start runs after Awake, so instance is already assigned here.
        ChooseHeadID = ChampionshipCtrl.HeadID;
    }

    void OnDisable()
    {
        // Resets after Complete as well, where it matches the value just saved.
        ChooseHeadID = ChampionshipCtrl.HeadID;
    }

	public void Close()  
    {
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.SelectHead);  
    }

    public void Complete()
    {
        ChampionshipCtrl.HeadID = ChooseHeadID;
        AudioManager.Play(6);
        SceneManager.instance.CloseScene(SceneManager.SceneName.SelectHead);
    }

}  
