using System;
using System.IO;

namespace Ralsavel
{
    /// <summary>
    /// The product's ProgramData folder: the machine-wide application data folder on Windows, the
    /// user's own application data folder elsewhere, so that the user may write it.
    /// </summary>
    public static class ProgramData
    {
        public static string GetDirectory()
        {
            var root = Environment.GetFolderPath(Environment.OSVersion.Platform == PlatformID.Win32NT
                ? Environment.SpecialFolder.CommonApplicationData
                : Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            var directory = Path.Combine(root, "Ralsavel");
            Directory.CreateDirectory(directory);
            return directory;
        }
    }
}
