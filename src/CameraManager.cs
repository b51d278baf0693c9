using UnityEngine;

/// <summary>
/// Screen size against the 720x1280 design: the UI canvas grows along the longer side, so a rate
/// is the canvas size over the design size on that axis (1 on a 9:16 screen).
/// </summary>
public static class CameraManager
{
    public static float ScreenRateX = 1;
    public static float ScreenRateY = 1;

    public static void CheckScreen()
    {
        float aspect = (float)Screen.width / Screen.height / (720f / 1280f);
        ScreenRateX = Mathf.Max(1, aspect);
        ScreenRateY = Mathf.Max(1, 1 / aspect);
    }
}
