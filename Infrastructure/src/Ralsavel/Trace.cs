using System;
using System.Globalization;
using System.IO;

namespace Ralsavel.Diagnostics
{
    /// <summary>
    /// The product's trace: lines go to the .NET trace listeners, stamped with the time; log files
    /// of the product live under <see cref="LogDirectory"/>.
    /// </summary>
    public static class Trace
    {
        public static string LogDirectory => Path.Combine(ProgramData.GetDirectory(), "Logs");

        public static void Write(string format, params object[] args)
        {
            var text = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            System.Diagnostics.Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {text}");
        }

        public static void Write(Exception exception)
        {
            Write("{0}", exception);
        }
    }
}
