// Stand-in for the ad, billing and analytics SDK: the callback events and the per-call callback list.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VELMENEX
{
    public enum EventType
    {
        发放奖励,
        不发奖励,
        没有广告,
        曝光,
        结束
    }

    public class CallbackInfo
    {
        private readonly Dictionary<EventType, List<Action<string>>> callbacks = new Dictionary<EventType, List<Action<string>>>();

        public void Add(EventType e, Action callback)
        {
            For(e).Add(message => callback());
        }

        // A typed callback gets the message deserialized from JSON; it runs only when there is a message.
        public void Add<T>(EventType e, Action<T> callback)
        {
            For(e).Add(message =>
            {
                if (message != null)
                {
                    callback(JsonConvert.DeserializeObject<T>(message));
                }
            });
        }

        public void Run(EventType e)
        {
            Run(e, null);
        }

        public void Run(EventType e, string message)
        {
            foreach (var callback in For(e).ToArray())
            {
                callback(message);
            }
        }

        private List<Action<string>> For(EventType e)
        {
            if (!callbacks.TryGetValue(e, out var list))
            {
                callbacks[e] = list = new List<Action<string>>();
            }
            return list;
        }
    }
}

// The scripts also name the events as VELMENEX.DevKit.EventType.X and TJ.DevKit.EventType.X:
// these hold the same VELMENEX.EventType values under those names.
namespace VELMENEX.DevKit
{
    public abstract class EventType
    {
        public const VELMENEX.EventType 发放奖励 = VELMENEX.EventType.发放奖励;
        public const VELMENEX.EventType 不发奖励 = VELMENEX.EventType.不发奖励;
        public const VELMENEX.EventType 没有广告 = VELMENEX.EventType.没有广告;
        public const VELMENEX.EventType 曝光 = VELMENEX.EventType.曝光;
        public const VELMENEX.EventType 结束 = VELMENEX.EventType.结束;
    }
}

namespace TJ.DevKit
{
    public abstract class EventType : VELMENEX.DevKit.EventType
    {
    }
}
