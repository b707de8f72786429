/*
 * Declares a P/Invoke entry for LoadLibraryExW in kernel32, together with one flag value for it.
 */
using System;
using System.Runtime.InteropServices;

namespace DraroDex.Plugins.Logic.Common
{
    public class NativeMethods
    {
        public const uint LOAD_WITH_ALTERED_SEARCH_PATH = 8;

        /// <summary>
        /// With SetLastError on, the Win32 error behind a zero handle can be read through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryExW", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, uint dwFlags);
    }
}
