// Plain stand-in for the Mixpanel analytics plug-in (events and a people profile kept here and logged to mixpanel.log), for running the game here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace mixpanel
{
    public class Value
    {
        internal readonly object raw;

        private Value(object raw)
        {
            this.raw = raw;
        }

        /// <summary>
        /// This stub converts only strings and ints into a Value. The real Mixpanel plug-in also
        /// accepts types such as float, double and bool, so calls that pass those would not compile
        /// against this stub.
        /// </summary>
        public static implicit operator Value(string value)
        {
            return new Value(value);
        }

        public static implicit operator Value(int value)
        {
            return new Value(value);
        }
    }

    public class Mixpanel
    {
        public static readonly People people = new People();
        private static readonly Dictionary<string, float> timedEvents = new Dictionary<string, float>();

        public static string DistinctId { get; private set; }
        public static Dictionary<string, object> Profile { get; } = new Dictionary<string, object>();
        public static List<(string Name, Dictionary<string, object> Properties)> Events { get; } = new List<(string, Dictionary<string, object>)>();

        static Mixpanel()
        {
            Host.OnReset += () =>
            {
                DistinctId = null;
                Profile.Clear();
                Events.Clear();
                timedEvents.Clear();
            };
        }

        public static void Identify(string uniqueId)
        {
            DistinctId = uniqueId;
            Log("identify", null, uniqueId);
        }

        public static void StartTimedEvent(string eventName)
        {
            timedEvents[eventName] = Time.time;
            Log("start_timed_event", eventName, Time.time);
        }

        public static void Track(string eventName)
        {
            var properties = new Dictionary<string, object>();
            if (DistinctId != null)
            {
                properties["distinct_id"] = DistinctId;
            }
            if (timedEvents.TryGetValue(eventName, out float start))
            {
                properties["$duration"] = (double)(Time.time - start);
                timedEvents.Remove(eventName);
            }
            Events.Add((eventName, properties));
            Log("track", eventName, properties);
        }

        private static void Log(string operation, string name, object value)
        {
            var line = new Dictionary<string, object> { ["op"] = operation, ["distinct_id"] = DistinctId };
            if (name != null)
            {
                line["name"] = name;
            }
            line["value"] = value;
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "mixpanel.log"), JsonSerializer.Serialize(line) + Environment.NewLine);
        }

        public class People
        {
            public string Name
            {
                set { Set("$name", value); }
            }

            public void Set(string property, Value to)
            {
                Profile[property] = to.raw;
                Log("$set", property, to.raw);
            }

            public void SetOnce(string property, Value to)
            {
                if (Profile.TryAdd(property, to.raw))
                {
                    Log("$set_once", property, to.raw);
                }
            }

            public void Increment(string property, Value by)
            {
                Profile.TryGetValue(property, out object current);
                if ((current == null || current is int) && by.raw is int step)
                {
                    Profile[property] = (current == null ? 0 : (int)current) + step;
                }
                else
                {
                    Profile[property] = Convert.ToDouble(current ?? 0) + Convert.ToDouble(by.raw);
                }
                Log("$add", property, by.raw);
            }

            public void TrackCharge(double amount)
            {
                if (!(Profile.TryGetValue("$transactions", out object list) && list is List<object> transactions))
                {
                    transactions = new List<object>();
                    Profile["$transactions"] = transactions;
                }
                var charge = new Dictionary<string, object> { ["$amount"] = amount, ["$time"] = DateTime.UtcNow.ToString("s") };
                transactions.Add(charge);
                Log("$append", "$transactions", charge);
            }
        }
    }
}
