using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;

/// <summary>
/// The game's tables from Resources: the stored winnable deals per draw mode (made by tools/DealGen,
/// gzip text, a line per deal: deck, tab, solution), the easy decks and the opponents' names.
/// </summary>
public static class DataManager
{
    public class CardsGroup
    {
        public string deck;
        public string solution;
    }

    public static CardsGroup[] CardsGroup1Array, CardsGroup3Array;
    public static string[] EasyCardsGroup;
    private static string[] Names;

    public static void Init()
    {
        CardsGroup1Array = LoadGroups("CardsGroup1");
        CardsGroup3Array = LoadGroups("CardsGroup3");
        EasyCardsGroup = Lines(Resources.Load<TextAsset>("EasyCardsGroup").text);
        Names = Lines(Resources.Load<TextAsset>("Names").text);
    }

    private static string[] Lines(string text)
    {
        return text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
    }

    private static CardsGroup[] LoadGroups(string path)
    {
        using (GZipStream _gz = new GZipStream(new MemoryStream(Resources.Load<TextAsset>(path).bytes), CompressionMode.Decompress))
        using (StreamReader _reader = new StreamReader(_gz))
        {
            string[] _lines = Lines(_reader.ReadToEnd());
            CardsGroup[] _groups = new CardsGroup[_lines.Length];
            for (int _i = 0; _i < _lines.Length; _i++)
            {
                string[] _parts = _lines[_i].Split('\t');
                _groups[_i] = new CardsGroup { deck = _parts[0], solution = _parts[1] };
            }
            return _groups;
        }
    }

    /// <summary>
    /// The easy deck for the current EasyGroupID, which then moves on to the next one; once it
    /// reaches the last index GameCtrl.Bo_EasyGroup turns false and random deals take over.
    /// </summary>
    public static string GetEasyCardsGroup()
    {
        string _deck = EasyCardsGroup[GameCtrl.EasyGroupID];
        GameCtrl.EasyGroupID++;
        return _deck;
    }

    public static string GetRandomName()
    {
        return Names[UnityEngine.Random.Range(0, Names.Length)];
    }
}
