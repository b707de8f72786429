using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using NLog.Targets;

namespace VMSManagedDevices.Onvif
{
    /// <summary>
    /// Keeps the ONVIF log of each device in memory: entries whose "DeviceId" scope property names
    /// a device started with StartLog are kept, each with a rising stamp, the oldest dropped first
    /// once MaxSize bytes are held.
    /// </summary>
    [Target("Onvif")]
    public class OnvifTarget : TargetWithContext
    {
        public const string DeviceIdProperty = "DeviceId";

        private readonly Dictionary<int, DeviceLog> _logs = new Dictionary<int, DeviceLog>();
        private long _lastTimeStamp;

        public OnvifTarget()
        {
        }

        public OnvifTarget(string name)
            : this()
        {
            Name = name;
        }

        /// <summary>
        /// Bytes kept per device.
        /// </summary>
        public int MaxSize { get; set; }

        public void StartLog(int deviceId)
        {
            lock (_logs)
            {
                if (!_logs.ContainsKey(deviceId))
                {
                    _logs.Add(deviceId, new DeviceLog());
                }
            }
        }

        public void RemoveLog(int deviceId)
        {
            lock (_logs)
            {
                _logs.Remove(deviceId);
            }
        }

        /// <summary>
        /// The entries of a started device log written after fromTimeStamp, and the stamp of the
        /// last one (fromTimeStamp when there is none newer). False when the log is not started.
        /// </summary>
        public bool GetLog(int deviceId, long fromTimeStamp, out List<string> entries, out long timeStamp)
        {
            lock (_logs)
            {
                if (!_logs.TryGetValue(deviceId, out var log))
                {
                    entries = null;
                    timeStamp = fromTimeStamp;
                    return false;
                }

                var newer = log.Entries.Where(x => x.TimeStamp > fromTimeStamp).ToList();
                entries = newer.Select(x => x.Text).ToList();
                timeStamp = newer.Count > 0 ? newer[newer.Count - 1].TimeStamp : fromTimeStamp;
                return true;
            }
        }

        protected override void Write(LogEventInfo logEvent)
        {
            if (!GetScopeContextProperties(logEvent).TryGetValue(DeviceIdProperty, out object value) || value == null)
            {
                return;
            }

            int deviceId;
            try
            {
                deviceId = Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return;
            }

            string text = RenderLogEvent(Layout, logEvent);
            lock (_logs)
            {
                if (!_logs.TryGetValue(deviceId, out var log))
                {
                    return;
                }

                log.Entries.Enqueue(new Entry(++_lastTimeStamp, text));
                log.Size += text.Length * sizeof(char);
                while (log.Size > MaxSize && log.Entries.Count != 0)
                {
                    log.Size -= log.Entries.Dequeue().Text.Length * sizeof(char);
                }
            }
        }

        private class DeviceLog
        {
            public readonly Queue<Entry> Entries = new Queue<Entry>();
            public long Size;
        }

        private class Entry
        {
            public Entry(long timeStamp, string text)
            {
                TimeStamp = timeStamp;
                Text = text;
            }

            public long TimeStamp { get; }

            public string Text { get; }
        }
    }
}
