using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace Garvanex.Infrastructure.Utililities
{
    public static class Misc
    {
        private const string CurrentVersionKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        /// <summary>
        /// The Windows version as Windows keeps it in the registry (the version the process is told
        /// may be an older one). Throws where it cannot be read.
        /// </summary>
        public static Version GetWindowsVersion()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(CurrentVersionKey))
            {
                if (key == null)
                {
                    throw new InvalidOperationException("The Windows version cannot be read.");
                }

                var build = int.TryParse(key.GetValue("CurrentBuildNumber") as string, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) ? number : 0;

                // Windows 10 and later keep the major and minor numbers apart; older ones only
                // the "major.minor" text.
                if (key.GetValue("CurrentMajorVersionNumber") is int major)
                {
                    var minor = key.GetValue("CurrentMinorVersionNumber") is int value ? value : 0;

                    return new Version(major, minor, build);
                }

                if (Version.TryParse(key.GetValue("CurrentVersion") as string, out var version))
                {
                    return new Version(version.Major, version.Minor, build);
                }

                throw new InvalidOperationException("The Windows version cannot be read.");
            }
        }
    }

    public static class ReflectionHelpers
    {
        public static string GetDirectoryName(Assembly assembly)
        {
            return Path.GetDirectoryName(assembly.Location);
        }
    }
}
