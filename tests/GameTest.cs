// Test helper: each test starts the game as a new process would, with a fresh PlayerPrefs file,
// the scripts' static fields back at their first values, the SDK stand-in cleared, and the scene
// built and booted by the start's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    static List<(FieldInfo field, object value)> statics;
    readonly string prefs = Path.Combine(Path.GetTempPath(), "solitaire-test-" + Guid.NewGuid().ToString("n") + ".json");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("SOLITAIRE_PREFS", prefs);
        foreach (var name in new[] { "TJ_CHANNEL", "TJ_TAGS", "TJ_AD_OPEN" })
            Environment.SetEnvironmentVariable(name, null);
        TJSDK.StandIn.Reset();
    }

    // Starts the game; a test may first fill PlayerPrefs or turn SDK settings on, as a later launch
    // or another device would have them.
    protected void Launch()
    {
        EngineLoop.Reset();
        DG.Tweening.DOTween.KillAll();
        ResetStatics();
        Driver.Boot();
    }

    // A later launch: same PlayerPrefs file, new process. The last one ended as the test left it:
    // after quit with Unity's teardown, else as if killed.
    protected void Relaunch()
    {
        EngineLoop.Reset();
        DG.Tweening.DOTween.KillAll();
        ResetStatics();
        Driver.Boot();
    }

    // A card as the tests write it: rank then suit, e.g. "TH".
    protected static string Name(Cards c) => "A23456789TJQK"[c.Point - 1] + "SHCD"[(int)c.Suit - 1].ToString();

    protected static string Do(string line)
    {
        string error = Driver.Do(line);
        Assert.Null(error);
        return Driver.Screen();
    }

    static void ResetStatics()
    {
        var assemblies = new[] { typeof(GameCtrl).Assembly, typeof(DG.Tweening.DOTween).Assembly, typeof(TJSDK.StandIn).Assembly, typeof(Driver).Assembly };
        if (statics == null)
        {
            statics = new List<(FieldInfo, object)>();
            foreach (var type in assemblies.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters && t != typeof(TJSDK.StandIn)))
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral)
                        statics.Add((f, Copy(f.GetValue(null))));
            }
        }
        foreach (var (f, v) in statics)
        {
            if (!f.IsInitOnly)
                f.SetValue(null, Copy(v));
            else if (f.GetValue(null) is IList list && !(list is Array))
            {
                list.Clear();
                foreach (var item in (IList)v) list.Add(item);
            }
        }
    }

    static object Copy(object v)
    {
        switch (v)
        {
            case Array a: return a.Clone();
            case Hashtable h: return h.Clone();
            case IList l: return Activator.CreateInstance(v.GetType(), l);
            case IDictionary d: return Activator.CreateInstance(v.GetType(), d);
            default: return v;
        }
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        File.Delete(prefs);
    }
}
