/*
 * Sizes its RectTransform to a 720 by 1280 base scaled by CameraManager.ScreenRateX and
 * ScreenRateY.
 */
using UnityEngine;

public class Block : MonoBehaviour {
    void Start()
    {
        GetComponent<RectTransform>().sizeDelta = new Vector2(720 * CameraManager.ScreenRateX, 1280 * CameraManager.ScreenRateY);
    }
}
