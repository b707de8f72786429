/*
 * Configures NLog for the service with two sinks: a size-rotated log file written through an
 * asynchronous wrapper, and an in-memory target that collects entries per resource id, driven by
 * StartLog, RemoveLog and RemoveLogAsync. The static constructor registers the custom renderer and
 * target, then builds the first configuration from the property defaults. LoadSettingsFromRegistry
 * only updates the properties, so new levels and sizes take effect once RefreshConfiguration
 * rebuilds the configuration.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Managed.Common.Logging;
using Managed.Common.Utils;
using Microsoft.Win32;
using NLog;
using NLog.Config;
using NLog.LayoutRenderers;
using NLog.Targets;
using NLog.Targets.Wrappers;
using Registry = Managed.Common.Utils.Registry;

namespace SystemReports
{
    public static class Logging
    {
        public static string LogPath { get; set; } = Path.Combine(Ralsavel.ProgramData.GetDirectory(), @"Services\SystemReports", "SystemReports.log");
        public static LogLevel LogLevel { get; set; } = LogLevel.Error;

        public static LogLevel MemoryLogLevel { get; set; } = LogLevel.Info;

        public static double MemoryLogSizeMBPerService { get; set; } = 1;

        static Logging()
        {
            // Registration comes before ConfigureLogger so that the ${stack} layout token and the
            // resource target type resolve when the configuration is built.
            LayoutRenderer.Register<StackLayoutRenderer>("stack");
            Target.Register<ResourceTarget>("resource");

            ConfigureLogger();
        }

        public static void LoadSettingsFromRegistry()
        {
            // Each setting starts from the same default as its property and keeps it if the
            // registry read or parse throws, so one bad value does not block the others.
            LogLevel logLevel = LogLevel.Error;
            try
            {
                logLevel = LogLevel.FromString(Registry.GetRegistryValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\CYTETIX\RalsaVel\Server\Services\SystemReports", "LogLevel", RegistryView.Default, logLevel.ToString()));
            }
            catch
            {
            }

            LogLevel memLogLevel = LogLevel.Info;
            try
            {
                memLogLevel = LogLevel.FromString(Registry.GetRegistryValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\CYTETIX\RalsaVel\Server\Services\SystemReports", "MemoryLogLevel", RegistryView.Default, memLogLevel.ToString()));
            }
            catch
            {
            }

            double sizePerService = 1;
            try
            {
                sizePerService = double.Parse(Registry.GetRegistryValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\CYTETIX\RalsaVel\Server\Services\SystemReports", "MemoryLogSizeMBPerService", RegistryView.Default, sizePerService.ToString(CultureInfo.InvariantCulture)));
                // Clamped to 0..1024 MB, and the upper bound keeps the byte count within int range
                // when ConfigureLogger casts it: 1024 * 1024 * 1024 = 1073741824.
                if (sizePerService > 1024)
                    sizePerService = 1024;
                if (sizePerService < 0)
                    sizePerService = 0;
            }
            catch
            {
            }
            
            LogLevel = logLevel;
            MemoryLogLevel = memLogLevel;
            MemoryLogSizeMBPerService = sizePerService;
        }

        private static void ConfigureLogger()
        {
            LoggingConfiguration config = new LoggingConfiguration();

            // Tab-separated fields: time, process, thread, level, stack, resource id, nested
            // scopes joined by |, then message. An exception adds its data and up to 10 inner
            // levels, then up to 16 stack frames, each on a tab-indented line.
            string layout = "${longdate}\t${processid}\t${threadid}\t${level:uppercase=true}\t${stack}\t${scopeproperty:item=ResourceId}\t${scopenested:bottomFrames=-1:topFrames=-1:separator=|}\t${message}" +
                            "${onexception:$\r\n\t${exception:format=ToString,Data:maxInnerExceptionLevel=10:separator=\r\n\t:exceptionDataSeparator=\r\n\t}" +
                            "${stacktrace:format=DetailedFlat:topFrames=16:skipFrames=0:separator=\r\n\t}}";

            // The file is closed between writes and rolled over above 16 MiB into numbered
            // archives, with at most 10 archives kept.
            FileTarget fileTarget = new FileTarget("logfile")
            {
                FileName = "${var:LogPath}",
                Layout = layout,
                MaxArchiveFiles = 10,
                EnableFileDelete = true,
                ArchiveAboveSize = 16 * 1024 * 1024,
                ArchiveSuffixFormat = ".{#}",
                KeepFileOpen = false
            };

            // Writes are queued off the caller's thread, and Grow lets the queue expand rather
            // than drop entries when logging outpaces the disk.
            AsyncTargetWrapper asyncFileTarget = new AsyncTargetWrapper(fileTarget)
            {
                Name = "logfileAtw",              
                OverflowAction = AsyncTargetWrapperOverflowAction.Grow
            };

            config.AddTarget(asyncFileTarget);

            LoggingRule fileLogRule = new LoggingRule("*", LogLevel, asyncFileTarget);
            config.LoggingRules.Add(fileLogRule);


            // The existing memory target is reused on every rebuild so that its per-resource
            // buffers survive reconfiguration, and only the first call creates one.
            var memoryTarget = (_resourceTarget == null) ?
                            new ResourceTarget("resource")
                            {
                                Layout = layout,
                                IncludeScopeProperties = true,
                                MaxSize = (int)(MemoryLogSizeMBPerService * 1024 * 1024)
                            } : _resourceTarget;

            // Reapplied for a reused target, whose size would otherwise stay at its first value;
            // for example, 0.5 MB becomes 524288 bytes.
            memoryTarget.MaxSize = (int)(MemoryLogSizeMBPerService * 1024 * 1024);
            config.AddTarget(memoryTarget);

            LoggingRule memLogRule = new LoggingRule("*", MemoryLogLevel, memoryTarget);
            config.LoggingRules.Add(memLogRule);

            _resourceTarget = memoryTarget;

            config.Variables["LogPath"] = LogPath;

            LogManager.Configuration = config;
        }

        public static void RefreshConfiguration()
        {
            ConfigureLogger();
        }

        /// <summary>
        /// removes collected log for specified resource, emulation of persistance by using delay
        /// do not wait for future
        /// </summary>
        public static async Task RemoveLogAsync(int resourceId, TimeSpan timeOut)
        {
            await Task.Delay(timeOut);
            _resourceTarget?.RemoveLog(resourceId);
        }

        public static void RemoveLog(int resourceId)
        {
            _resourceTarget?.RemoveLog(resourceId);
        }

        public static void StartLog(int resourceId)
        {
            _resourceTarget?.StartLog(resourceId);
        }

        static ResourceTarget _resourceTarget;
    }
}
