using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads card, theme, background and head sprites by path ("CardsImg/0/1.png") from Resources, once each.
/// </summary>
public static class SpriteManager
{
    static Dictionary<string, Sprite> Cache = new Dictionary<string, Sprite>();

    public static Sprite Load(string path)
    {
        Sprite sp;
        if (!Cache.TryGetValue(path, out sp) || sp == null)
        {
            sp = Resources.Load<Sprite>(System.IO.Path.ChangeExtension(path, null));
            Cache[path] = sp;
        }
        return sp;
    }
}
