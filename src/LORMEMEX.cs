/*
 * Static helpers that pass one string to TJGsa analytics as the id of a new TJGsa.Param: a plain
 * event, or a level start, finish or failure.
 */
using DG.Tweening;
using mygame;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization.Formatters.Binary;
using TJSDK;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class LORMEMEX : MonoBehaviour
{
    public static void Event(string _s)
    {
        TJGsa.Event(new TJGsa.Param() { id = _s });
    }

    public static void FailLevel(string _s)
    {
        TJGsa.LevelFail(new TJGsa.Param() { id = _s });
    }

    public static void FinishLevel(string _s)
    {
        TJGsa.LevelFinish(new TJGsa.Param() { id = _s });
    }

    public static void StartLevel(string _s)
    {
        TJGsa.LevelStart(new TJGsa.Param() { id = _s });
    }


}
