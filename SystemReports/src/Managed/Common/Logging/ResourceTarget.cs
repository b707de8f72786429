using System;
using System.Collections.Generic;
using NLog;
using NLog.Targets;

namespace Managed.Common.Logging
{
    /// <summary>
    /// Keeps the log of each resource in memory: entries whose "ResourceId" scope property names a
    /// resource started with StartLog are kept, oldest dropped first once MaxSize bytes are held.
    /// </summary>
    [Target("resource")]
    public class ResourceTarget : TargetWithContext
    {
        /// <summary>
        /// The property value must convert to int, or the entry is skipped.
        /// </summary>
        const string ResourceIdProperty = "ResourceId";

        public ResourceTarget()
        {
        }

        public ResourceTarget(string name) : this()
        {
            Name = name;
        }

        /// <summary>
        /// Bytes kept per resource.
        /// </summary>
        public int MaxSize { get; set; }

        public void StartLog(int resourceId)
        {
            lock (_logs)
            {
                if (!_logs.ContainsKey(resourceId))
                    _logs.Add(resourceId, new ResourceLog());
            }
        }

        public void RemoveLog(int resourceId)
        {
            lock (_logs)
                _logs.Remove(resourceId);
        }

        protected override void Write(LogEventInfo logEvent)
        {
            // Entries without a ResourceId, or with a null one, are ignored.
            if (!GetScopeContextProperties(logEvent).TryGetValue(ResourceIdProperty, out object value) || value == null)
                return;

            int resourceId;
            try
            {
                resourceId = Convert.ToInt32(value);
            }
            catch (Exception)
            {
                // A value Convert.ToInt32 rejects or cannot fit in an int drops the entry instead
                // of failing the logger.
                return;
            }

            // Rendered outside the lock so layout work does not block other writers.
            string text = RenderLogEvent(Layout, logEvent);
            lock (_logs)
            {
                if (!_logs.TryGetValue(resourceId, out ResourceLog log))
                    return;

                log.Entries.Enqueue(text);
                // Size counts UTF-16 bytes: a 100-character entry adds 200.
                log.Size += text.Length * sizeof(char);
                // An entry larger than MaxSize empties the queue, itself included; a MaxSize of 0
                // keeps nothing.
                while (log.Size > MaxSize && log.Entries.Count != 0)
                    log.Size -= log.Entries.Dequeue().Length * sizeof(char);
            }
        }

        class ResourceLog
        {
            public readonly Queue<string> Entries = new Queue<string>();
            public long Size;
        }

        readonly Dictionary<int, ResourceLog> _logs = new Dictionary<int, ResourceLog>();
    }
}
