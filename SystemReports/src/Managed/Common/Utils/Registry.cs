using System;
using Microsoft.Win32;

namespace Managed.Common.Utils
{
    public static class Registry
    {
        /// <summary>
        /// Reads a value from the Windows registry; keyName starts with the hive
        /// ("HKEY_LOCAL_MACHINE\..."). A missing key or value, or a system without a registry,
        /// gives defaultValue.
        /// </summary>
        public static string GetRegistryValue(string keyName, string valueName, RegistryView view, string defaultValue)
        {
            if (!OperatingSystem.IsWindows())
                return defaultValue;

            // Only the text before the first backslash is the hive, matched case-insensitively; a
            // bare hive name gives an empty subkey name.
            int separator = keyName.IndexOf('\\');
            string hiveName = separator < 0 ? keyName : keyName.Substring(0, separator);
            string subKeyName = separator < 0 ? string.Empty : keyName.Substring(separator + 1);

            RegistryHive hive;
            switch (hiveName.ToUpperInvariant())
            {
                case "HKEY_LOCAL_MACHINE": hive = RegistryHive.LocalMachine; break;
                case "HKEY_CURRENT_USER": hive = RegistryHive.CurrentUser; break;
                case "HKEY_CLASSES_ROOT": hive = RegistryHive.ClassesRoot; break;
                case "HKEY_USERS": hive = RegistryHive.Users; break;
                case "HKEY_CURRENT_CONFIG": hive = RegistryHive.CurrentConfig; break;
                // An unknown hive throws instead of returning the default; the callers in Logging
                // catch it.
                default: throw new ArgumentException($"Unknown registry hive '{hiveName}'", nameof(keyName));
            }

            // The view selects the 32- or 64-bit registry on 64-bit Windows; Default follows the
            // process.
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, view))
            using (RegistryKey key = baseKey.OpenSubKey(subKeyName))
            {
                // Any stored type is turned into text, so a DWORD 5 gives "5".
                return key?.GetValue(valueName)?.ToString() ?? defaultValue;
            }
        }
    }
}
