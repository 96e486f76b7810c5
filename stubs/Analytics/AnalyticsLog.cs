// Stand-in record of what the analytics SDKs (Amplitude, AppsFlyer) would send: every event with its properties, for tests.
using System;
using System.Collections.Generic;
using System.Linq;

public static class AnalyticsLog
{
    public class Entry
    {
        /// <summary>"Amplitude" or "AppsFlyer".</summary>
        public string Sdk;
        public string Name;
        public Dictionary<string, object> Properties;

        public override string ToString() => Sdk + ": " + Name;
    }

    public static readonly List<Entry> Events = new List<Entry>();

    public static void Clear() => Events.Clear();

    internal static void Add(string sdk, string name, IDictionary<string, object> properties)
    {
        Entry entry = new Entry { Sdk = sdk, Name = name, Properties = properties == null ? new Dictionary<string, object>() : new Dictionary<string, object>(properties) };
        Events.Add(entry);
        Console.WriteLine(string.Join(" ", new[] { "[Analytics]", sdk, name }.Concat(entry.Properties.Select(p => p.Key + "=" + p.Value))));
    }
}
