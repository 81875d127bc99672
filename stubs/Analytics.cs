// Stand-ins for the Tenjin and Mixpanel SDKs: analytics are not rebuilt; each call logs what it would send.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Tenjin
{
    readonly string apiKey;
    Tenjin(string apiKey) { this.apiKey = apiKey; }
    public static Tenjin getInstance(string apiKey) => new Tenjin(apiKey);
    public void Connect() => Debug.Log("Tenjin: connect (" + apiKey + ")");
    public void SendEvent(string eventName) => Debug.Log("Tenjin: event " + eventName);
}

namespace mixpanel
{
    public class Value
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public object this[string key] { get => values[key]; set => values[key] = value; }
        public override string ToString() => "{" + string.Join(", ", values.Select(p => p.Key + ": " + p.Value)) + "}";
    }

    public static class Mixpanel
    {
        public class People
        {
            public void Increment(string property, double by) => Debug.Log("Mixpanel: people " + property + " += " + by);
        }
        public static readonly People people = new People();
        public static void Track(string eventName, Value properties) => Debug.Log("Mixpanel: track " + eventName + " " + properties);
    }
}
