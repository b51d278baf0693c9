using UnityEngine;

/// <summary>
/// Plays the game's sounds by id (clip "Audio/&lt;id&gt;"), silent while the Music setting is off.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager instance;
    /// <summary>
    /// Sound on or off; SetCtrl.Music keeps it in step with the stored "Music" flag.
    /// </summary>
    public static bool Switch = true;
    AudioSource Source;

    void Awake()
    {
        instance = this;
        Source = gameObject.AddComponent<AudioSource>();
        Switch = SetCtrl.Music;
    }
    /// <summary>
    /// With cut (the default) the clip restarts the shared source, cutting off what it played;
    /// without it the clip plays over any sound already playing.
    /// </summary>
    public static void Play(int id, bool cut = true)
    {
        if (!Switch || instance == null) return;
        AudioClip clip = Resources.Load<AudioClip>("Audio/" + id);
        if (cut)
        {
            instance.Source.Stop();
            instance.Source.clip = clip;
            instance.Source.Play();
        }
        else
            instance.Source.PlayOneShot(clip);
    }
}
