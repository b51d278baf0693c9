using UnityEngine;

/// <summary>
/// One of the 12 head buttons: sibling index i is head i, registered at SelectHeadCtrl.HeadArray[i].
/// </summary>
public class HeadItem : MonoBehaviour
{
    private int ID;

    void Awake()
    {
        ID = transform.GetSiblingIndex();
        SelectHeadCtrl.HeadArray[ID] = transform;
    }
    public void Click()
    {
        SelectHeadCtrl.ChooseHeadID = ID;
    }
}
