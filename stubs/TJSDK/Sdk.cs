// Stand-in for the ad, billing and analytics SDK: app, settings, ads, analytics and documents.
using System;
using System.Collections.Generic;
using TJSDK;
using UnityEngine;
using VELMENEX;

public static class TJApp
{
    public static string channel
    {
        get { return Environment.GetEnvironmentVariable("TJ_CHANNEL") ?? ""; }
    }

    public static void ShowToast(string text)
    {
        StandIn.Toasts.Add(text);
    }

    public static void Quit()
    {
        Application.Quit();
    }
}

public static class TJCfg
{
    public static bool adOpen
    {
        get
        {
            var v = Environment.GetEnvironmentVariable("TJ_AD_OPEN");
            return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}

public static class TJAds
{
    // channel: the store channel's own ads; other: any other ad source, gated by TJCfg.adOpen.
    public enum Tag
    {
        channel,
        other
    }

    public enum Place
    {
        _首屏,
        横屏底部
    }

    public class Param
    {
        public Place place;
        public CallbackInfo cbi = new CallbackInfo();
    }

    public static bool freeAd;
    internal static string banner;

    public static List<Tag> tags
    {
        get
        {
            var list = new List<Tag>();
            foreach (var name in (Environment.GetEnvironmentVariable("TJ_TAGS") ?? "").Split(','))
            {
                if (name.Trim() != "")
                {
                    list.Add((Tag)Enum.Parse(typeof(Tag), name.Trim()));
                }
            }
            return list;
        }
    }

    public static void ShowBanner(Param p)
    {
        banner = p.place.ToString();
        StandIn.Log.Add("ad banner " + banner);
        p.cbi.Run(EventType.曝光);
    }

    public static void RemoveBanner(Param p = null)
    {
        if (banner != null)
        {
            StandIn.Log.Add("ad banner removed " + banner);
            banner = null;
        }
    }

    public static void ShowNormal(Param p)
    {
        StandIn.Log.Add("ad normal");
        p.cbi.Run(EventType.曝光);
    }

    // The stand-in ad is always watched to the end, so it rewards wherever ads are on.
    public static void ShowReward(Param p)
    {
        var t = tags;
        var e = t.Contains(Tag.channel) || (t.Count > 0 && TJCfg.adOpen) ? EventType.发放奖励 : EventType.没有广告;
        StandIn.Log.Add("ad reward -> " + e);
        p.cbi.Run(e);
    }
}

public static class TJGsa
{
    public class Param
    {
        public string id;
    }

    public static void Event(Param p)
    {
        StandIn.Log.Add("event " + p.id);
    }

    public static void LevelStart(Param p)
    {
        StandIn.Log.Add("level start " + p.id);
    }

    public static void LevelFinish(Param p)
    {
        StandIn.Log.Add("level finish " + p.id);
    }

    public static void LevelFail(Param p)
    {
        StandIn.Log.Add("level fail " + p.id);
    }
}

namespace VELMENEX.APP
{
    public static class Api
    {
        public static void UserAgreement()
        {
            StandIn.Log.Add("document UserAgreement");
        }

        public static void PrivacyPolicy()
        {
            StandIn.Log.Add("document PrivacyPolicy");
        }
    }
}
