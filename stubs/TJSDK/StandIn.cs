// Stand-in for the ad, billing and analytics SDK: what it was asked to do, and the switches only a test uses.
using System.Collections.Generic;

namespace TJSDK
{
    public static class StandIn
    {
        public static List<string> Log = new List<string>();
        public static List<string> Toasts = new List<string>();
        internal static bool payNext;
        internal static List<string> unconsumed = new List<string>();

        public static void PayNextPurchase()
        {
            payNext = true;
        }

        public static void AddUnconsumed(string productId)
        {
            unconsumed.Add(productId);
        }

        public static void Reset()
        {
            Log.Clear();
            Toasts.Clear();
            payNext = false;
            unconsumed.Clear();
            TJAds.banner = null;
        }
    }
}

// The scripts import mygame; a namespace exists in an assembly only through a type in it.
namespace mygame
{
    internal static class Marker
    {
    }
}
