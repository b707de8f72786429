using System;
using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;

namespace Garvanex.Infrastructure.Localization
{
    /// <summary>
    /// The strings an OEM build replaces (Oem.resx); each string entry becomes a [Key] tag of the
    /// UI strings.
    /// </summary>
    public static class Oem
    {
        public static ResourceManager ResourceManager { get; } = new ResourceManager("Garvanex.Infrastructure.Localization.Oem", typeof(Oem).Assembly);
    }

    /// <summary>
    /// Keeps the native (Win32) UI language of the thread in line with its .NET UI culture.
    /// </summary>
    public static class NativeLocaleHelper
    {
        public static void UpdateLocale()
        {
            // Only Windows has a native thread UI language.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }

            var culture = Thread.CurrentThread.CurrentUICulture;
            if (culture.LCID != CultureInfo.InvariantCulture.LCID)
            {
                SetThreadUILanguage((ushort)culture.LCID);
            }
        }

        [DllImport("kernel32.dll")]
        private static extern ushort SetThreadUILanguage(ushort langId);
    }
}
