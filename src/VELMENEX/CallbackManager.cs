/*
 * Keeps a static table from generated GUID strings to CallbackInfo objects. Set stores a
 * CallbackInfo under a fresh key. ExternCallback runs on the one persistent CallbackManager object
 * created before the first scene loads; it splits "guid|state|message", looks the key up with Get
 * and runs it with the parsed EventType.
 */
using UnityEngine;
using System;
using System.Collections;

namespace VELMENEX
{
    public class Guid
    {
        public static string New()
        {
            // Format "n" gives 32 hex digits without hyphens.
            return System.Guid.NewGuid().ToString("n");
        }
    }

    public class CallbackManager : MonoBehaviour
    {
        private static CallbackManager ins;

        static Hashtable callbacks = new Hashtable();

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Init()
        {
            if (ins == null)
            {
                ins = (new GameObject("CallbackManager")).AddComponent<CallbackManager>();
                DontDestroyOnLoad(ins);
            }
        }

        void ExternCallback(string msg)
        {
            // A split limit of 3 keeps any '|' inside the message. Fewer than three parts throws
            // on the index, and a state that names no EventType member makes Enum.Parse throw.
            string[] arr = msg.Split(new[] { '|' }, 3);
            string guid = arr[0];
            string state = arr[1];
            string msg2 = arr[2];
            Debug.Log("ExternCallback = " + guid + " - " + state + " - " + msg2);
            if (String.IsNullOrEmpty(msg2))
            {
                Get(guid).Run((EventType)Enum.Parse(typeof(EventType), state));
            }
            else
            {
                Get(guid).Run((EventType)Enum.Parse(typeof(EventType), state), msg2);
            }
        }

        public static string Set(CallbackInfo cbi)
        {
            var guid = Guid.New();
            callbacks[guid] = cbi;
            return guid;
        }

        public static CallbackInfo Get(string guid)
        {
            // An unknown key yields a new, empty CallbackInfo instead of null.
            CallbackInfo cbi = callbacks[guid] as CallbackInfo;
            if (cbi == null)
            {
                cbi = new CallbackInfo();
            }
            return cbi;
        }
    }
}
