// Stand-in for the ad, billing and analytics SDK: purchases and the query for unconsumed ones.
using System.Collections.Generic;
using Newtonsoft.Json;
using TJSDK;
using VELMENEX;

public static class TJIap
{
    public class Param : VELMENEX.IAP.Param
    {
    }

    // Unpaid unless a test called StandIn.PayNextPurchase.
    public static void Purchase(Param p)
    {
        var e = StandIn.payNext ? EventType.发放奖励 : EventType.不发奖励;
        StandIn.payNext = false;
        StandIn.Log.Add("purchase " + p.product.name + " -> " + e);
        p.cbi.Run(e);
    }
}

namespace VELMENEX.IAP
{
    public class Product
    {
        public string name;
        public float price;
        public string description;
    }

    public class Param
    {
        public Product product = new Product();
        [JsonIgnore]
        public CallbackInfo cbi = new CallbackInfo();
    }

    public static class Api
    {
        public static void QueryAll(Param p)
        {
            var list = new List<Param>();
            foreach (var name in StandIn.unconsumed)
            {
                list.Add(new Param { product = { name = name } });
            }
            p.cbi.Run(EventType.结束, JsonConvert.SerializeObject(list));
        }

        public static void Consume(Param item)
        {
            StandIn.unconsumed.Remove(item.product.name);
            StandIn.Log.Add("consume " + item.product.name);
        }
    }
}
