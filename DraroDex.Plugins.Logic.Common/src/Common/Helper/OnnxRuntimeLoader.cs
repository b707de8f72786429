/*
 * Prepares the process to load the native ONNX Runtime from a plugin folder through kernel32
 * calls. ConfigureCustomDllSearchPath switches the process to the default search directories plus
 * user-added ones, and adds the plugin's ExternalTools\Cod\Libs and Libs folders.
 * LoadVCRuntimeDlls loads three Visual C++ runtime DLLs from ExternalTools\Cod\Libs by full path,
 * and LoadOnnxRuntime loads Libs\onnxruntime.dll. Calling them in that order means the runtime
 * libraries and search folders are already in place when onnxruntime.dll's own imports are
 * resolved. Each of these methods logs and returns false on failure instead of throwing; FreeAll
 * releases the handles that were recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    internal static class OnnxRuntimeLoader
    {
        /// <summary>
        /// Changes the DLL search order for the whole process, so it affects every later
        /// LoadLibrary call, not just the ones made here.
        /// </summary>
        [DllImport("KERNEL32.DLL", SetLastError = true)]
        private static extern bool SetDefaultDllDirectories(uint dwDirectoryFlags);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetDllDirectory(string lpPathName);

        [DllImport("KERNEL32.DLL", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr AddDllDirectory(string NewDirectory);

        [DllImport("KERNEL32.DLL", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("KERNEL32.DLL", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool FreeLibrary(IntPtr hModule);

        private const uint LOAD_LIBRARY_SEARCH_DEFAULT_DIRS = 0x00001000;
        private const uint LOAD_LIBRARY_SEARCH_USER_DIRS = 0x00000400;

        /// <summary>
        /// Cookies returned by AddDllDirectory; FreeAll does not remove these directories.
        /// </summary>
        private static IntPtr _dllDirHandle = IntPtr.Zero;
        private static IntPtr _dllMainDirHandle = IntPtr.Zero;
        /// <summary>
        /// Every handle from a successful LoadLibrary call is recorded so that FreeAll can release
        /// it.
        /// </summary>
        private static List<IntPtr> _loadedRuntimeHandles = new List<IntPtr>();
        private static IntPtr _loadedOnnxRuntimeHandle = IntPtr.Zero;

        /// <summary>
        /// 必要な Windows DLL フォルダを設定（onnxruntime 配置先）
        /// </summary>
        public static bool ConfigureCustomDllSearchPath(string pluginFolder)
        {
            try
            {
                // Without LOAD_LIBRARY_SEARCH_USER_DIRS, the folders added below would not be
                // searched.
                if (!SetDefaultDllDirectories(LOAD_LIBRARY_SEARCH_DEFAULT_DIRS | LOAD_LIBRARY_SEARCH_USER_DIRS))
                    throw new Exception("SetDefaultDllDirectories failed. Error: " + Marshal.GetLastWin32Error());

                // Path.Combine with a single argument returns that argument unchanged, so this is
                // just pluginFolder joined with ExternalTools\Cod\Libs.
                string externalToolsLibPath = Path.Combine(pluginFolder, Path.Combine("ExternalTools\\Cod\\Libs"));
                _dllDirHandle = AddDllDirectory(externalToolsLibPath);
                if (_dllDirHandle == IntPtr.Zero)
                    throw new Exception("AddDllDirectory failed. Error: " + Marshal.GetLastWin32Error());
                
                string main_libPath = Path.Combine(pluginFolder, Path.Combine("Libs"));
                _dllMainDirHandle = AddDllDirectory(main_libPath);
                // If this second add fails, the first folder stays registered and the method still
                // returns false.
                if (_dllMainDirHandle == IntPtr.Zero)
                    throw new Exception("AddDllDirectory failed. Error: " + Marshal.GetLastWin32Error());

                return true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        /// <summary>
        /// vcruntime DLL を明示ロード
        /// </summary>
        public static bool LoadVCRuntimeDlls(string pluginFolder)
        {
            try
            {
                // Despite the variable name, this path is under the plugin folder, not the Windows
                // system directory.
                string system32 = Path.Combine(pluginFolder, "ExternalTools\\Cod\\Libs");

                string[] dlls = new[]
                {
                    "vcruntime140.dll",
                    "vcruntime140_1.dll",
                    "msvcp140.dll"
                };

                // Loading stops at the first failure; handles already loaded stay in the list, so
                // FreeAll still releases them.
                foreach (var dllName in dlls)
                {
                    string fullPath = Path.Combine(system32, dllName);
                    IntPtr handle = LoadLibrary(fullPath);

                    if (handle == IntPtr.Zero)
                    {
                        int err = Marshal.GetLastWin32Error();
                        throw new Exception($"Failed to load {dllName} from {fullPath}, error {err}");
                    }

                    // LoadLibrary counts references, so calling this method twice records each
                    // handle twice, and FreeAll frees it twice to match.
                    _loadedRuntimeHandles.Add(handle); // 解放できるように記録しておく
                }

                return true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        /// <summary>
        /// onnxruntime.dll を明示ロード
        /// </summary>
        public static bool LoadOnnxRuntime(string pluginFolder)
        {
            try
            {
                // The DLL itself is loaded by full path; the search folders only matter for the
                // libraries it depends on.
                string onnxPath = Path.Combine(pluginFolder, "Libs\\onnxruntime.dll");
                IntPtr onnxHandle = LoadLibrary(onnxPath);

                if (onnxHandle == IntPtr.Zero)
                {
                    int err = Marshal.GetLastWin32Error();
                    throw new Exception($"Failed to load onnxruntime.dll from {onnxPath}, error {err}");
                }

                _loadedOnnxRuntimeHandle = onnxHandle;
                return true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        /// <summary>
        /// ロード済みの全ライブラリを解放
        /// </summary>
        public static void FreeAll()
        {
            // The ONNX Runtime handle is freed before the runtime libraries it depends on.
            if (_loadedOnnxRuntimeHandle != IntPtr.Zero)
            {
                FreeLibrary(_loadedOnnxRuntimeHandle);
                _loadedOnnxRuntimeHandle = IntPtr.Zero;
            }

            // FreeLibrary's result is not checked; the list is cleared either way.
            foreach (var handle in _loadedRuntimeHandles)
            {
                FreeLibrary(handle);
            }

            _loadedRuntimeHandles.Clear();
        }
    }
}
