using UnityEngine;

/// <summary>
/// Opens the store page where the player rates the game.
/// </summary>
public static class RateApp
{
    public static void RateGame()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
}
