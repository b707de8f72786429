using Ralsavel.Diagnostics;
using NLog;

namespace VMSManagedDevices.Onvif
{
    /// <summary>
    /// Holds the shared logger, which is a no-op logger until OnvifLogger's static constructor
    /// replaces it.
    /// </summary>
    public static class Logger
	{
		public static Logging.ILogger Default;

		static Logger()
		{
			Default = new global::Logging.NullLogger();
		}
	}
}
