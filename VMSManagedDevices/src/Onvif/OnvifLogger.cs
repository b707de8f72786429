/*
 * Sets up NLog for the ONVIF code. It writes a file log that is archived by size, and it also
 * feeds an in-memory OnvifTarget that keeps logs per device; callers start, read and remove those
 * logs by device id. The static constructor first points Logger.Default at an NLog logger and then
 * builds the configuration. Levels and the memory size come from the registry and fall back to
 * defaults on any error. The public methods do nothing, or return null, while no memory target is
 * stored.
 */
using NLog;
using NLog.Config;
using NLog.LayoutRenderers;
using NLog.Targets;
using NLog.Targets.Wrappers;
using System;
using System.Threading.Tasks;
using VMSManagedDevices.Serialization.Data;

namespace VMSManagedDevices.Onvif
{
    public static class OnvifLogger
	{
		static OnvifLogger()
		{
			Logger.Default = Logging.NLogLogger.CreateLogger("Default");

			ConfigureLogger();
		}

		public static LogResponse GetLog(int deviceId, LogRequest logRequest)
		{
			if (_onvifTarget == null)
			{
				return null;
			}

			// The request's TimeStamp is passed to the memory target, and the time stamp it hands
			// back is returned with the entries. When GetLog returns false, the caller gets null
			// rather than an empty response.
			if (_onvifTarget.GetLog(deviceId, logRequest.TimeStamp, out var logEntries, out long timeStamp))
			{
				return new LogResponse
				{
					TimeStamp = timeStamp,
					Entries = logEntries
				};
			}

			return null;
		}

		public static void Initialize()
		{
			// This setting has no effect on configuration, because the static constructor has
			// already run ConfigureLogger before this body executes; calling Initialize only makes
			// sure that constructor has run.
			_initialized = true;
		}

		public static void RemoveLog(int deviceId, TimeSpan timeOut)
		{
			if (_onvifTarget == null)
			{
				return;
			}

			// A zero timeout removes the device's log at once. Any other timeout removes it on a
			// pool thread after the delay, so the log can still be read during that time.
			if (timeOut == TimeSpan.Zero)
			{
				RemoveLog(deviceId);
			}
			else
			{
				Task.Run(async () =>
				{
					await Task.Delay(timeOut);

					RemoveLog(deviceId);
				});
			}
		}

		public static void StartLog(int deviceId)
		{
			_onvifTarget?.StartLog(deviceId);
		}

		private static void ConfigureLogger()
		{
			// Only the first call configures logging, and the flag is set before any other work is
			// done.
			if (_initialized)
			{
				return;
			}

			_initialized = true;

			// The stack renderer is registered before the layout string that uses ${stack} is
			// parsed by the targets below.
			LayoutRenderer.Register<Logging.StackLayoutRenderer>("stack");
			Target.Register<OnvifTarget>("Onvif");

			var loggingConfiguration = new LoggingConfiguration();
			loggingConfiguration.LoggingRules.Clear();

			// Each line holds tab-separated time, process, thread, level and stack, then the
			// DeviceId, Host and Channel context values, the nested context and the message. When
			// an exception is logged, its text with inner exceptions up to 10 levels deep follows,
			// along with up to 16 frames of the logging call's stack, on tab-indented lines.
			string layout = "${longdate}\t${processid}\t${threadid}\t${level:uppercase=true}\t${stack}\t" +
				"${mdlc:item=DeviceId} ${mdlc:item=Host} ${mdlc:item=Channel}\t" +
				"${ndlc:bottomFrames=-1:topFrames=-1:separator=|}\t${message}" +
				"${onexception:$\r\n\t${exception:format=ToString,Data:maxInnerExceptionLevel=10:separator=\r\n\t:exceptionDataSeparator=\r\n\t}" +
				"${stacktrace:format=DetailedFlat:topFrames=16:skipFrames=0:separator=\r\n\t}}";

			// Archives the file at 16 MiB (16777216 bytes) into numbered files and keeps at most
			// 10 archives.
			var fileTarget = new FileTarget("logfile")
			{
				FileName = $"{Ralsavel.Diagnostics.Trace.LogDirectory}/OnvifLogs/Onvif.log",
				Layout = layout,
				MaxArchiveFiles = 10,
				EnableFileDelete = true,
				ArchiveAboveSize = 16777216,
				ArchiveSuffixFormat = ".{#}",
				OptimizeBufferReuse = true
			};

			// Grow lets the queue expand instead of discarding or blocking when log writes outpace
			// the file.
			var asyncTargetWrapper = new AsyncTargetWrapper(fileTarget)
			{
				Name = "logfileAtw",
				OverflowAction = AsyncTargetWrapperOverflowAction.Grow
			};

			loggingConfiguration.AddTarget(asyncTargetWrapper);

			// The file log defaults to Error; a registry value that cannot be read, or that is not
			// a known level name, leaves this default in place.
			LogLevel fileLogLevel = LogLevel.Error;
			try
			{
				fileLogLevel = LogLevel.FromString(ReadRegistryValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\CYTETIX\\RalsaVel\\Server\\ManagedDevices\\Onvif",
				"LogLevel", fileLogLevel.ToString()));
			}
			catch
			{
				;
			}

			loggingConfiguration.LoggingRules.Add(new LoggingRule("*", fileLogLevel, asyncTargetWrapper));

			LogLevel memoryLogLevel = LogLevel.Info;
			try
			{
				memoryLogLevel = LogLevel.FromString(ReadRegistryValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\CYTETIX\\RalsaVel\\Server\\ManagedDevices\\Onvif",
				"MemoryLogLevel", memoryLogLevel.ToString()));
			}
			catch
			{
				;
			}

			// The size per device, in MB, is clamped to the range 0 to 1024, so 2000 becomes 1024
			// and -5 becomes 0; a value that does not parse keeps 1.
			double memoryLogSizeMBPerDevice = 1;

			try
			{
				memoryLogSizeMBPerDevice = double.Parse(ReadRegistryValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\CYTETIX\\RalsaVel\\Server\\ManagedDevices\\Onvif",
				"MemoryLogSizeMBPerDevice", memoryLogSizeMBPerDevice.ToString()));

				if (memoryLogSizeMBPerDevice > 1024.0)
				{
					memoryLogSizeMBPerDevice = 1024;
				}

				if (memoryLogSizeMBPerDevice < 0.0)
				{
					memoryLogSizeMBPerDevice = 0;
				}
			}
			catch
			{
				;
			}

			// MaxSize is in bytes: the default 1 MB gives 1048576, and the 1024 MB cap gives
			// 1073741824, which still fits in an int.
			var onvifTarget = new OnvifTarget("onvif")
			{
				Layout = layout,
				IncludeMdlc = true,
				MaxSize = (int)(memoryLogSizeMBPerDevice * 1024 * 1024)
			};

			loggingConfiguration.AddTarget(onvifTarget);
			loggingConfiguration.LoggingRules.Add(new LoggingRule("*", memoryLogLevel, onvifTarget));
			_onvifTarget = onvifTarget;

			// Assigning the configuration applies these rules and replaces any NLog configuration
			// set earlier.
			LogManager.Configuration = loggingConfiguration;
		}

		private static void RemoveLog(int deviceId)
		{
			_onvifTarget?.RemoveLog(deviceId);
		}

		private static T ReadRegistryValue<T>(string keyName, string valueName, T defaultValue)
		{
			try
			{
				// Registry.GetValue returns defaultValue when the value is missing and null when
				// the key is missing. Both cases, like any cast or access failure, end as
				// defaultValue.
				var value = (T)Microsoft.Win32.Registry.GetValue(keyName, valueName, defaultValue);

				if (value == null)
				{
					return defaultValue;
				}

				return value;
			}
			catch
			{
				return defaultValue;
			}
		}

		private static bool _initialized;
		private static OnvifTarget _onvifTarget;
	}
}
