/*
 * Static helpers shared across a WPF plugin: registry and XML-backed settings, image conversion
 * between base64 text, GDI bitmaps and WPF bitmap sources, conversion between UTC, local and
 * server time, visual-tree and dialog placement helpers, CSV import preparation, and a
 * check-and-install step for the Visual C++ runtime. Registry calls share the static config source
 * and key: the first value read switches the source to the current-user hive, and a value missing
 * there is copied from the machine hive. The XML settings file is parsed again on every getter
 * call, starting from built-in defaults and forcing each value into its allowed range. The
 * server-time conversions use the shared server OS info, whose TimeZone text is an offset in
 * minutes, and return their input unchanged while that info is null. LoadLibs registers a resolver
 * for a Libs folder and preloads listed libraries, so types from those libraries resolve through
 * it only after it has run.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using TextModeration;
using DraroDex.Plugins.Logic.Common.Common;
using DraroDex.Plugins.Logic.Common.Common.Helper;
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;
using System.Windows.Interop;
using System.Windows.Controls;
using System.ComponentModel.Design;
using Application = System.Windows.Application;
using Point = System.Windows.Point;

namespace DraroDex.Plugins.Logic.Common
{
    /// <summary>
    /// Every member is static, so the properties below are process-wide state seen by all callers,
    /// such as the current tag texts, the watchlist tab index and the analysis tab; they hold only
    /// what callers assign.
    /// </summary>
    public static class Utilities
    {
        #region "Properties"

        /// <summary>
        /// Subkey path that the registry helpers read and write under the hive chosen by
        /// GetRegistryLocation. SetConfigMode replaces it when a registry mode is selected, and the
        /// registry getters pass it back to SetConfigMode unchanged, so it keeps whatever value was
        /// set last.
        /// </summary>
        public static string PluginRegistryKey { get; set; } = @"Software\garsaVik\DraroDex Plugin\";

        /// <summary>
        /// Starts as XMLConfig, which GetRegistryLocation maps to LocalMachine. The first
        /// VIGetRegistryValue call, or a VISetRegistryValue call with no key name, switches it to
        /// UserRegistry for the rest of the process.
        /// </summary>
        private static Constants.ConfigSource defaultConfigSource = Constants.ConfigSource.XMLConfig;

        public static bool IsResetColor { get; set; }

        public static Constants.PluginWorkspaceType PluginWorkspaceType { get; set; }

        public static bool IsFirstTimeOpenApp { get; set; } = false;

        public static string WatchListName { get; set; } = string.Empty;

        public static string CurrentTagUpper { get; set; } = string.Empty;

        public static string CurrentTagLower { get; set; } = string.Empty;

        public static string CurrentTag { get; set; } = string.Empty;

        public static string CurrentTagBag { get; set; } = string.Empty;

        public static string CurrentTagShoes { get; set; } = string.Empty;

        public static int CurrentWatchlistTabIndex { get; set; } = 0;

        public static string OCRDisplayNameOld = string.Empty;

        /// <summary>
        /// File name used inside the system temp folder by the two temp-image writers when the
        /// caller passes no name of its own.
        /// </summary>
        private static readonly string _BitmapTempFile = "tmp.bmp";

        public static bool IsShowMapInfo { get; set; } = false;

        public static bool HasInternalServerError = false;

        /// <summary>
        /// Same default that GetCurrentSelectedTabAnalysis falls back to when no registry value is
        /// stored.
        /// </summary>
        public static Constants.SelectedTabAnalysisControl CurrentSelectedTab { get; set; } = Constants.SelectedTabAnalysisControl.SeletedMap;

        /// <summary>
        /// Set only by InstallVcRedistIfMissing after an installer run reports success; nothing
        /// here clears it.
        /// </summary>
        public static bool IsVCRedistInstalledInCurrentSession { get; set; } = false;
        #endregion

        #region "Method"

        #region Load other dlls
        /// <summary>
        /// Forces loading of dependencies from the Libs directory.
        /// </summary>
        public static void LoadLibs()
        {
            // Add hook for future DLL loading
            AppDomain.CurrentDomain.AssemblyResolve += ResolveFromLibs;

            // Everything after the hook is wrapped, so a failure in the path lookup or in the
            // runtime loader is logged and does not stop start-up; the resolver stays registered
            // either way.
            try
            {
                // The location of this assembly, not of the host process, anchors the lookup, so
                // the Libs folder must sit beside this plugin's own file.
                var dllPath = Assembly.GetExecutingAssembly().Location;
                var dllDirectory = Path.GetDirectoryName(dllPath);
                var libsDir = Path.Combine(dllDirectory, "Libs");

                // Onnx Runtime
                OnnxRuntimeLoader.LoadOnnxRuntime(dllDirectory);

                // With no Libs folder nothing is preloaded; ResolveFromLibs still falls back to
                // the plugin's own folder.
                if (Directory.Exists(libsDir))
                {
                    var filesToLoad = new[] {
                        "Microsoft.ML.OnnxRuntime.dll",
                        "System.Buffers.dll",
                        "System.Runtime.CompilerServices.Unsafe.dll",
                        "Microsoft.Bcl.Memory.dll",
                        "MessagePack.dll",
                        "MessagePack.Annotations.dll",
                        "Microsoft.Bcl.AsyncInterfaces.dll",
                        "System.Memory.dll",
                    };

                    // Each name is handled on its own: a missing or failing file is logged and the
                    // loop moves on, so one bad file does not block the rest.
                    foreach (var dllFile in filesToLoad)
                    {
                        var fullPath = Path.Combine(libsDir, dllFile);
                        if (File.Exists(fullPath))
                        {
                            try
                            {
                                // Force load early so dependents find it
                                Assembly.LoadFrom(fullPath);
                            }
                            catch (Exception ex)
                            {
                                WriteLogException("Failed to load " + dllFile + ": " + ex.Message, "LoadLibs");
                            }
                        }
                        else
                        {
                            WriteLogException("File not found: " + fullPath, "LoadLibs");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLogException(ex.ToString(), "ForceLoadLibs");
            }
        }

        /// <summary>
        /// Resolves missing assemblies by searching in the Libs folder.
        /// </summary>
        private static Assembly ResolveFromLibs(object sender, ResolveEventArgs args)
        {
            // Any exception, such as a malformed assembly name, is logged and turned into null, so
            // the runtime reports its own load failure instead of the handler throwing.
            try
            {
                // Only the simple name is kept. Version, culture and public key token in the
                // request are ignored, so whichever file carries the name is loaded; a full name
                // of System.Memory with version and token becomes just 'System.Memory.dll'.
                var requestedName = new AssemblyName(args.Name).Name + ".dll";

                var currentDll = Assembly.GetExecutingAssembly().Location;
                var currentDir = Path.GetDirectoryName(currentDll);
                var libsDir = Path.Combine(currentDir, "Libs");

                // Libs is searched first, so a copy there wins over one beside the plugin
                // assembly.
                if (Directory.Exists(libsDir))
                {
                    var localLibPath = Path.Combine(libsDir, requestedName);
                    if (File.Exists(localLibPath))
                    {
                        return Assembly.LoadFrom(localLibPath);
                    }
                }

                // The second place searched is the folder that holds this assembly itself.
                var dllInCurrentDir = Path.Combine(currentDir, requestedName);
                if (File.Exists(dllInCurrentDir))
                {
                    return Assembly.LoadFrom(dllInCurrentDir);
                }
                // Null tells the runtime that this handler cannot supply the assembly, so other
                // handlers or the normal load failure take over.
                return null;
            }
            catch (Exception ex)
            {
                WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Sets the source used by every later registry call. Only the two registry modes replace
        /// PluginRegistryKey with strParam1; other modes keep the current key.
        /// </summary>
        public static void SetConfigMode(Constants.ConfigSource cMode, String strParam1, String strParam2)
        {
            defaultConfigSource = cMode;
            switch (defaultConfigSource)
            {
                case Constants.ConfigSource.Registry:
                case Constants.ConfigSource.UserRegistry:
                    PluginRegistryKey = strParam1;
                    break;
            }
        }

        /// <summary>
        /// UserRegistry maps to CurrentUser; every other source, including XMLConfig and Registry,
        /// maps to LocalMachine.
        /// </summary>
        private static Microsoft.Win32.RegistryHive GetRegistryLocation()
        {
            return defaultConfigSource switch
            {
                Constants.ConfigSource.UserRegistry => Microsoft.Win32.RegistryHive.CurrentUser,
                _ => Microsoft.Win32.RegistryHive.LocalMachine,
            };
        }

        /// <summary>
        /// Writes one value under PluginRegistryKey and reports whether it wrote. registryKeyName
        /// is only tested for emptiness: an empty name switches the mode to UserRegistry first,
        /// while a non-empty name, as CopyRegistryKeyToCurrentUser passes, keeps the mode already
        /// set. A null value writes nothing and gives false, and errors are logged and also give
        /// false.
        /// </summary>
        public static bool VISetRegistryValue(string valueName, object value, string registryKeyName = "")
        {
            Microsoft.Win32.RegistryKey rk;
            var ret = false;

            try
            {
                if (string.IsNullOrEmpty(registryKeyName))
                {
                    SetConfigMode(Constants.ConfigSource.UserRegistry, PluginRegistryKey, null);
                }
                // The Registry32 view gives the same location whether the process is 32-bit or
                // 64-bit.
                rk = Microsoft.Win32.RegistryKey.OpenBaseKey(GetRegistryLocation(), Microsoft.Win32.RegistryView.Registry32);
                // CreateSubKey opens the key for writing and creates it, with any missing parents,
                // when it is absent.
                rk = rk.CreateSubKey(PluginRegistryKey);

                if (value != null)
                {
                    rk.SetValue(valueName, value);
                    ret = true;
                }
            }
            catch (Exception ex)
            {

                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return ret;
        }

        /// <summary>
        /// Returns the trimmed string form of a value, or an empty string when the value is found
        /// nowhere or reading fails. It always reads the current-user hive. A value missing there
        /// is looked up in the machine hive and copied into the user hive, so later reads find it
        /// directly.
        /// </summary>
        public static string VIGetRegistryValue(string valueName)
        {
            var sRet = String.Empty;
            Microsoft.Win32.RegistryKey rk;
            object objRet = null;

            try
            {
                // Forces UserRegistry for this call and every later registry call, so
                // GetRegistryLocation yields CurrentUser below.
                SetConfigMode(Constants.ConfigSource.UserRegistry, PluginRegistryKey, null);
                rk = Microsoft.Win32.RegistryKey.OpenBaseKey(GetRegistryLocation(), Microsoft.Win32.RegistryView.Registry32);
                rk = rk.OpenSubKey(PluginRegistryKey);
                // A missing key and a missing value take the same path, the fallback to the
                // machine-hive copy.
                if (rk == null || rk.GetValue(valueName) == null)
                {
                    // This holds right after the SetConfigMode call above, so the fallback copy
                    // runs whenever the value is missing.
                    if (defaultConfigSource == Constants.ConfigSource.UserRegistry)
                    {
                        // lookup the value in the registry
                        CopyRegistryKeyToCurrentUser(PluginRegistryKey, valueName, ref objRet, false);
                    }
                }
                else
                {
                    objRet = rk.GetValue(valueName);
                }

                // Non-string values such as DWORDs come back through ToString; a DWORD 10 reads as
                // '10'.
                if (objRet != null) sRet = objRet.ToString().Trim();
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message,
                 MethodBase.GetCurrentMethod().Name);
            }
            return sRet;
        }

        /// <summary>
        /// Reads valueName from the machine hive's 32-bit view, writes it back through the
        /// mode-dependent setters, and returns the value read through the ref parameter. 'UseXML'
        /// is never copied and leaves value as the caller passed it. When the machine key is
        /// missing nothing is written and value is unchanged; on an error value is reset to null.
        /// </summary>
        private static void CopyRegistryKeyToCurrentUser(string registryKeyName, string valueName, ref object value, bool isBinary)
        {
            if (valueName == "UseXML") return;
            try
            {
                var rk = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                rk = rk.OpenSubKey(registryKeyName);
                if (rk != null)
                {
                    value = rk.GetValue(valueName);
                    // A non-empty registryKeyName is passed so that VISetRegistryValue does not
                    // reset the mode. A null value read from the machine hive is skipped there
                    // without writing.
                    if (!isBinary) VISetRegistryValue(valueName, value, registryKeyName);
                    else VISetRegistryBinValue(registryKeyName, valueName, (byte[])value);
                }
            }
            catch (Exception ex)
            {
                value = null;
                // log but don't bubble errors..
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Unlike VISetRegistryValue, this writes under the given registryKeyName in whichever hive
        /// the current mode selects, and it never changes the mode. A null array writes nothing and
        /// gives false.
        /// </summary>
        public static bool VISetRegistryBinValue(string registryKeyName, string valueName, byte[] value)
        {
            Microsoft.Win32.RegistryKey rk;
            var ret = false;

            try
            {
                rk = Microsoft.Win32.RegistryKey.OpenBaseKey(GetRegistryLocation(), Microsoft.Win32.RegistryView.Registry32);
                rk = rk.CreateSubKey(registryKeyName);

                if (value != null)
                {
                    // A byte array is stored as a binary registry value.
                    rk.SetValue(valueName, (value));
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return ret;
        }

        /// <summary>
        /// The method remove the Last <c>"_"</c> in Camera name
        /// </summary>
        /// <param name="input">camera name</param>
        /// <returns>camera name</returns>
        public static string RemoveTheLastUnderscore(string input)
        {
            // Collapses underscore runs rather than cutting only the last underscore. A single '_'
            // is dropped, and a run of n > 1 becomes n/2 underscores (integer division). For
            // example, 'cam__01_a' gives 'cam_01a': the pair becomes one '_' and the lone '_'
            // before 'a' disappears. A null input throws in the foreach.
            string result = "";
            char lastChar = '\0';
            int count = 0;
            foreach (char c in input)
            {
                // Underscores are not written yet; they are counted until the next other
                // character, or the end of the input, decides how many survive.
                if (c == '_')
                {
                    count++;
                }
                else
                {
                    // A count of 1 fails this test, so a lone underscore is never written; a count
                    // of 3 gives 1 and a count of 4 gives 2.
                    if (count > 1)
                    {
                        string underscores = "";
                        for (int i = 0; i < count / 2; i++)
                        {
                            underscores += "_";
                        }
                        result += underscores;
                    }

                    result += c;
                    count = 0;
                }
            }
            // Handles a run at the very end, which the loop never flushes; 'a____' ends as 'a__'.
            if (count > 1)
            {
                string underscores = "";
                for (int i = 0; i < count / 2; i++)
                {
                    underscores += "_";
                }
                result += underscores;
            }
            return result;
        }

        /// <summary>
        /// Check for input string is base64 string
        /// </summary>
        /// <param name="base64String">input string</param>
        /// <returns>true or false</returns>
        public static bool ValidBase64String(string base64String)
        {
            // Clean and Transform
            if ((string.IsNullOrEmpty(base64String) || base64String.Length % 4 != 0
               || base64String.Contains(" ") || base64String.Contains("\t") || base64String.Contains("\r") ||
               base64String.Contains("\n")))
                return false;
            // Only input that passed the length and whitespace checks reaches the decoder. 'QUJD'
            // (4 characters) goes on to decode, while 'QUJ' fails the length test without an
            // exception.
            try
            {
                // Decoding is done only to validate, and the bytes are discarded. Invalid
                // characters or padding throw FormatException, which is logged and reported as
                // false.
                Convert.FromBase64String(base64String);
                return true;
            }
            catch (Exception ex)
            {
                Common.Logs.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
            return false;
        }

        /// <summary>
        /// Compares the calendar fields down to Second, so values that differ only in milliseconds
        /// or ticks are equal. DateTimeKind is ignored, so a UTC value and a local value with the
        /// same fields also count as equal.
        /// </summary>
        public static bool EqualsUpToSeconds(DateTime dt1, DateTime dt2)
        {
            return dt1.Year == dt2.Year &&
                   dt1.Month == dt2.Month &&
                   dt1.Day == dt2.Day &&
                   dt1.Hour == dt2.Hour &&
                   dt1.Minute == dt2.Minute &&
                   dt1.Second == dt2.Second;
        }

        /// <summary>
        /// Get not special char from camera name
        /// </summary>
        /// <param name="cameraName">Camera name</param>
        /// <returns>
        /// camera name with not special char
        /// </returns>
        public static string GetCameraName(string cameraName)
        {
            // Strips spaces, backslash, slash, colon, asterisk, question mark, double quote, angle
            // brackets and pipe; 'Lobby Cam:1' becomes 'LobbyCam1'. The Contains pre-check only
            // skips the replace chain when nothing needs removing. A null name throws.
            if (cameraName.Contains(" ") || cameraName.Contains("\\") || cameraName.Contains("/") || cameraName.Contains(":") ||
                cameraName.Contains("*") || cameraName.Contains("?") || cameraName.Contains("\"") || cameraName.Contains("<") ||
                cameraName.Contains(">") || cameraName.Contains("|"))
                cameraName = cameraName.Replace(" ", "").Replace("\\", "").Replace("/", "").Replace(":", "").Replace("*", "").Replace("?", "")
                    .Replace("\"", "").Replace("<", "").Replace(">", "").Replace("|", "");
            return cameraName;
        }

        /// <summary>
        /// Convert string data to double
        /// </summary>
        /// <param name="obj">String data convert</param>
        /// <returns>
        /// The double value
        /// </returns>
        public static double ConvertToDouble(String obj)
        {
            double number = 0;
            try
            {
                // TryParse uses the current culture and sets number to 0 on failure, so null,
                // empty or 'abc' all give 0 without reaching the catch.
                double.TryParse(obj, out number);
            }
            catch (Exception ex)
            {
                Common.Logs.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
            return number;
        }

        /// <summary>
        /// Convert string data to integer
        /// </summary>
        /// <param name="obj">String data convert</param>
        /// <returns>
        /// The integer value
        /// </returns>
        public static int ConvertToInt(String obj)
        {
            var number = 0;
            try
            {
                // Text that is not a whole number, such as '12.5', or a number beyond the Int32
                // range gives 0.
                int.TryParse(obj, out number);
            }
            catch (Exception ex)
            {
                Common.Logs.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
            return number;
        }

        /// <summary>
        /// Get Default Date Format local
        /// </summary>
        /// <returns>Format string</returns>
        public static string GetDefaultDateFormat()
        {
            // Joins the short date pattern and the long time pattern, e.g. 'M/d/yyyy h:mm:ss tt'
            // under en-US. Intern returns the pooled instance, so repeated calls share one string.
            var dateInfo = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
            var format = String.Intern(dateInfo.ShortDatePattern + " " + dateInfo.LongTimePattern);
            return format;
        }

        /// <summary>
        /// Write exception plug-in to file
        /// </summary>
        /// <param name="exMessage">Exception message</param>
        /// <param name="method">Method name</param>
        public static void WriteLogException(string exMessage, string method)
        {
            // Entry layout is a separator line, a timestamp line, then the message with the method
            // tag appended directly after it, without a line break. Every overload hands the text
            // to WriteLogFile.LogError.
            var msg = new StringBuilder();
            msg.AppendLine("====================================================================");
            msg.AppendLine($"{DateTime.Now}");
            msg.Append(exMessage);
            msg.Append($"Method name: [{method}]");
            WriteLogFile.LogError(msg.ToString());
        }

        /// <summary>
        /// Write log exception to file
        /// </summary>
        /// <param name="exMessage">Exception message</param>
        /// <param name="method">Method name</param>
        /// <param name="filePath"></param>
        /// <param name="line"></param>
        public static void WriteLogException(string exMessage, string method, string filePath, string line)
        {
            // Same layout as the two-argument overload, with the file path, method and line tags
            // added in that order after the message, each followed by a space.
            var msg = new StringBuilder();
            msg.AppendLine("====================================================================");
            msg.AppendLine($"{DateTime.Now}");
            msg.Append(exMessage);
            msg.Append($"File path  : [{filePath}] ");
            msg.Append($"Method name: [{method}] ");
            msg.Append($"Line error : [{line}] ");
            WriteLogFile.LogError(msg.ToString());
        }

        /// <summary>
        /// Write log exception to file
        /// </summary>
        /// <param name="exMessage">Exception message</param>
        /// <param name="method">Method name</param>
        /// <param name="line"></param>
        public static void WriteLogException(string exMessage, string method, string line)
        {
            // Variant without the file path; the method and line tags follow the message on the
            // same line.
            var msg = new StringBuilder();
            msg.AppendLine("====================================================================");
            msg.AppendLine($"{DateTime.Now}");
            msg.Append(exMessage);
            msg.Append($"Method name: [{method}] ");
            msg.Append($"Line error : [{line}] ");
            WriteLogFile.LogError(msg.ToString());
        }

        /// <summary>
        /// Returns value types and strings as they are and passes other objects to CopyObject. Any
        /// failure, such as a type without a public parameterless constructor, is logged and gives
        /// null rather than a partial copy.
        /// </summary>
        public static object DeepCopy(object obj)
        {
            try
            {
                if (obj == null)
                    return null;

                var type = obj.GetType();
                if (type.IsValueType || type == typeof(string))
                {
                    return obj;
                }

                var objResult = CopyObject(obj);

                return objResult;
            }
            catch (Exception ex)
            {
                WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Creates a new instance through the public parameterless constructor and copies each
        /// writable public property. Properties that are not lists are assigned by reference, so
        /// nested objects are shared with the source. Only properties implementing IList get new
        /// elements, each passed through DeepCopy.
        /// </summary>
        public static object CopyObject(object obj)
        {
            var objResult = Activator.CreateInstance(obj.GetType());
            var properties = obj.GetType().GetProperties();

            foreach (var property in properties)
            {
                // Read-only properties are skipped, including read-only list properties, so their
                // contents are not copied.
                if (!property.CanWrite) continue;
                // GetInterface finds IList by name, case-sensitively; List<T> and arrays both
                // implement it.
                if (property.PropertyType.GetInterface("IList", false) == null)
                {
                    property.SetValue(objResult, property.GetValue(obj));
                }
                else
                {
                    // Items go into the list created by the new instance's constructor. If that
                    // list or the source list is null, the property is left as constructed.
                    var copyList = (IList)property.GetValue(objResult);
                    var sourceList = (IList)property.GetValue(obj);

                    if (copyList != null && sourceList != null)
                    {
                        foreach (var sourceItem in sourceList)
                        {
                            // Each element is copied recursively, so a list of objects gets new
                            // objects while a list of strings reuses the same strings.
                            copyList.Add(DeepCopy(sourceItem));
                        }
                    }
                }
            }
            return objResult;
        }

        /// <summary>
        /// Convert the first letter of a string to upper case
        /// </summary>
        /// <param name="input">The input string.</param>
        /// <returns>The string with its first letter converted to upper case</returns>
        public static string FirstCharToUpper(string input)
        {
            // Uppercases the first character with the current culture and leaves the rest as is:
            // 'camera' gives 'Camera' and 'eCam' gives 'ECam'. Null and empty inputs throw instead
            // of returning.
            switch (input)
            {
                case null: throw new ArgumentNullException(nameof(input));
                case "": throw new ArgumentException($"{nameof(input)} cannot be empty", nameof(input));
                default: return input[0].ToString().ToUpper() + input.Substring(1);
            }
        }

        /// <summary>
        /// Method check system type support
        /// </summary>
        /// <param name="input">systemType string</param>
        /// <returns>
        /// Return system type enum
        /// </returns>
        public static Constants.SystemType ConvertStringToSystemTypeEnum(string input)
        {
            // Matches enum names case-insensitively by lowering both sides; no match returns None.
            // A null input throws at ToLower.
            var value = input.ToLower();

            foreach (Constants.SystemType suit in Enum.GetValues(typeof(Constants.SystemType)))
            {
                if (suit.ToString().ToLower() == value)
                {
                    return suit;
                }
            }

            return Constants.SystemType.None;
        }

        //Support textbox combox
        public static Screen GetScreenFrom(Window window)
        {
            // Uses the window's Win32 handle, which is zero until the window's source has been
            // initialized.
            var wih = new WindowInteropHelper(window);
            var screen = Screen.FromHandle(wih.Handle);

            return screen;
        }
        /// <summary>
        /// Returns the element's top-left corner with its ActualWidth and ActualHeight. With
        /// relativeToScreen, the device pixels from PointToScreen are divided by the element's DPI
        /// scale, so 1500 at scale 1.5 gives 1000. Otherwise the result is the device-pixel offset
        /// from the main window's origin, without that division.
        /// </summary>
        public static Rect GetAbsolutePlacement(FrameworkElement element, bool relativeToScreen = false)
        {
            var dpiScale = VisualTreeHelper.GetDpi(element);

            // This returns the Screen Resolutions - This also accounts for the Left Taskbar position by returning X !=0, and Y != 0. 
            var pointRelativeToScreen = element.PointToScreen(new Point(0, 0));
            if (relativeToScreen)
            {
                return new Rect(pointRelativeToScreen.X / dpiScale.DpiScaleX,
                    pointRelativeToScreen.Y / dpiScale.DpiScaleY, element.ActualWidth, element.ActualHeight);
            }

            // This will be the Applications relative position 
            var mw = Application.Current.MainWindow;
            // The main window's own top-left on screen is the zero point subtracted from the
            // element's point.
            var zeroRelativeToMainwindow = mw.PointToScreen(new Point(0, 0));

            var pointRelativeToMainWindow = new Point(pointRelativeToScreen.X - zeroRelativeToMainwindow.X,
                pointRelativeToScreen.Y - zeroRelativeToMainwindow.Y);
            return new Rect(pointRelativeToMainWindow.X, pointRelativeToMainWindow.Y, element.ActualWidth,
                element.ActualHeight);
        }

        /// <summary>
        /// Take time range selected
        /// </summary>
        /// <param name="timeRange"></param>
        public static DateTime GetStartDateByTimeRange(string timeRange)
        {
            // Compares against localized resource strings, so the caller must pass the display
            // text of the current culture. Any other text, like the 24-hour text, gives one day
            // back. The month option subtracts a fixed 31 days.
            var timeGetData = DateTime.Now.AddDays(-1);
            if (timeRange == Resources.Past24Hours)
            {
                timeGetData = DateTime.Now.AddDays(-1);
            }
            else if (timeRange == Resources.PastWeek)
            {
                timeGetData = DateTime.Now.AddDays(-7);
            }
            else if (timeRange == Resources.PastMonth)
            {
                timeGetData = DateTime.Now.AddDays(-31);
            }
            return timeGetData;
        }

        /// <summary>
        /// Only exactly 0, 1 and 2 map to a level; any other value, such as 1.5 or 3, falls back to
        /// 'middle'.
        /// </summary>
        public static string Get3StepSimilarityText(double similarity)
        {
            var result = "middle";
            switch (similarity)
            {
                case 0:
                    result = "low";
                    break;
                case 1:
                    result = "middle";
                    break;
                case 2:
                    result = "high";
                    break;
            }
            return result;
        }

        public static string GetYesNoText(bool isChecked)
        {
            return isChecked ? "yes" : "no";
        }
        /// <summary>
        /// Invalid base64 throws FormatException and undecodable bytes throw from Image.FromStream;
        /// neither is caught here. The caller owns the returned Bitmap and disposes it.
        /// </summary>
        public static Bitmap Base64StringToBitmap(string base64String)
        {
            var data = Convert.FromBase64String(base64String);
            using (var memStream = new MemoryStream(data))
            {
                // The stream is disposed when this returns, so the decoded image is copied into a
                // Bitmap that does not need it.
                memStream.Position = 0;
                using (var decodedImg = System.Drawing.Image.FromStream(memStream))
                {
                    return new Bitmap(decodedImg);
                }
            }
        }

        /// <summary>
        /// Decodes the base64 image, saves it as BMP under the configured temp directory with the
        /// given file name, and returns the full path; an existing file is overwritten. Any failure
        /// is logged and gives an empty string.
        /// </summary>
        public static string WriteBase64ImgToFile(string imgBase64, string fileName)
        {
            try
            {
                // The temp directory comes from the settings file, and GetTemproraryFileDirectory
                // creates it if it is missing.
                var imageFileName = Path.Combine(GetTemproraryFileDirectory(), fileName);
                using (var image = new Bitmap((System.Drawing.Image)Base64StringToBitmap(imgBase64)))
                {
                    image.Save(imageFileName, ImageFormat.Bmp);
                    image.Dispose();
                    return imageFileName;
                }
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return string.Empty;
        }

        /// <summary>
        /// Get maximum of image export reg
        /// </summary>
        /// <returns></returns>
        public static int GetMaxImageExport()
        {
            // Returns the default 10 and, when no registry value exists yet, writes it so the user
            // hive then holds it. A stored value that is not a number makes int.Parse throw; this
            // is logged and 10 is returned without overwriting the stored value.
            var maxImage = 10;
            try
            {
                var maxImageConfig = VIGetRegistryValue("MaxImageExport");
                if (!String.IsNullOrEmpty(maxImageConfig))
                {
                    maxImage = int.Parse(maxImageConfig);
                }
                else
                {
                    VISetRegistryValue("MaxImageExport", maxImage);

                }
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return maxImage;
        }

        /// <summary>
        /// Get the selected tab in AnalysisPanelControl
        /// </summary>
        /// <returns>Constants.SelectedTabAnalysisControl</returns>
        public static Constants.SelectedTabAnalysisControl GetCurrentSelectedTabAnalysis()
        {
            // The stored integer is cast straight to the enum, so any number is accepted, even one
            // with no named member. A value that is not a number throws from int.Parse to the
            // caller, since nothing here catches it; a missing value gives SeletedMap.
            var tab = Constants.SelectedTabAnalysisControl.SeletedMap;
            var tabKeepConfig = VIGetRegistryValue("KeepAnalysisTabIndex");
            if (!string.IsNullOrEmpty(tabKeepConfig))
                tab = (Constants.SelectedTabAnalysisControl)int.Parse(tabKeepConfig);
            return tab;
        }

        /// <summary>
        /// Opens a save dialog with the item's time as the default name, in the form
        /// yyyyMMdd_HH_mm_ss.bmp, and writes imgSource in the format given by the chosen extension.
        /// Cancelling writes nothing. Any failure, including an ImageSource that is not a
        /// BitmapSource, is logged.
        /// </summary>
        public static void SaveImage(DateTime datetimeItem, ImageSource imgSource)
        {
            try
            {
                var dialog = new Microsoft.Win32.SaveFileDialog
                {
                    FileName = $@"{datetimeItem.ToString("yyyyMMdd_HH_mm_ss")}{".bmp"}",
                    DefaultExt = "bmp",
                    ValidateNames = true,
                    Filter = "Bitmap Image (.bmp)|*.bmp|Gif Image (.gif)|*.gif |JPEG Image (.jpeg)|*.jpeg |Png Image (.png)|*.png"
                };

                // ShowDialog returns true only when the user confirmed a file name.
                var result = dialog.ShowDialog();
                if (result == true)
                {
                    string filename = dialog.FileName;
                    // The extension picks the encoder, not the filter index. '.jpg' and '.jpeg'
                    // give JPEG, and any extension not listed, like '.png', falls to PNG.
                    BitmapEncoder encoder = Path.GetExtension(filename).ToLowerInvariant() switch
                    {
                        ".bmp" => new BmpBitmapEncoder(),
                        ".gif" => new GifBitmapEncoder(),
                        ".jpeg" or ".jpg" => new JpegBitmapEncoder(),
                        _ => new PngBitmapEncoder()
                    };
                    encoder.Frames.Add(BitmapFrame.Create((BitmapSource)imgSource));

                    // FileMode.Create overwrites an existing file with the same name.
                    using (var stream = new FileStream(filename, System.IO.FileMode.Create))
                    {
                        encoder.Save(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Always writes PNG to imageFileName and overwrites any existing file. Errors, including
        /// an image that is not a BitmapSource, are logged.
        /// </summary>
        public static void SaveImageThumbnail(DateTime datetimeItem, ImageSource imgSource, string imageFileName)
        {
            try
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create((BitmapSource)imgSource));

                using (var stream = new FileStream(imageFileName, System.IO.FileMode.Create))
                {
                    encoder.Save(stream);
                }
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Converts the local time to server time.
        /// </summary>
        /// <param name="dateConvert">The date convert.</param>
        /// <returns></returns>
        public static DateTime ConvertLocalTimeToServerTime(DateTime dateConvert)
        {
            // Without OS info from the server nothing is converted, and the local value is
            // returned unchanged.
            if (AIPluginViewModel.OSInfo == null)
            {
                return dateConvert;
            }
            // ToUniversalTime treats an Unspecified value as local time and returns a value of
            // Kind Utc unchanged.
            dateConvert = dateConvert.ToUniversalTime();
            return ConvertUTCTimeToServerTime(dateConvert);
        }

        /// <summary>
        /// Convert UTC time to server time
        /// </summary>
        /// <param name="dateConvert"></param>
        /// <returns></returns>
        public static DateTime ConvertUTCTimeToServerTime(DateTime dateConvert)
        {
            // Server time here is UTC plus the server's TimeZone offset in minutes, plus one hour
            // while the local machine is in daylight saving time at that instant. For example,
            // 10:00 UTC with TimeZone '420' and no local DST gives 17:00, and 18:00 with local
            // DST. A TimeZone that is not a number parses as 0, leaving only the DST hour.
            if (AIPluginViewModel.OSInfo == null) return dateConvert;
            // The DST test converts the input to local time first, so the input is read as UTC.
            // ConvertTimeFromUtc throws for a value of Kind Local.
            var isDstOnLocal = TimeZoneInfo.Local.IsDaylightSavingTime(TimeZoneInfo.ConvertTimeFromUtc(dateConvert, TimeZoneInfo.Local));
            if (isDstOnLocal)
            {
                dateConvert = dateConvert.AddHours(1);
            }
            int.TryParse(AIPluginViewModel.OSInfo.TimeZone, out var converTimeZone);
            dateConvert = dateConvert.AddMinutes(converTimeZone);
            return dateConvert;
        }

        /// <summary>
        /// Converts the server time to UTC time.
        /// </summary>
        /// <param name="dateConvert">The date convert.</param>
        /// <returns></returns>
        public static DateTime ConvertServerTimeToUTCTime(DateTime dateConvert)
        {
            // Reverse of ConvertUTCTimeToServerTime: subtracts one hour when local DST applies,
            // then subtracts the TimeZone minutes. For example, 17:00 with TimeZone '420' and no
            // local DST gives 10:00.
            if (AIPluginViewModel.OSInfo == null)
            {
                return dateConvert;
            }
            var localToUTCTime = dateConvert;
            // Only an input of Kind Utc is moved to local time for the DST test; Unspecified and
            // Local values are tested as they are.
            if (dateConvert.Kind == DateTimeKind.Utc)
            {
                localToUTCTime = TimeZoneInfo.ConvertTimeFromUtc(dateConvert, TimeZoneInfo.Local);
            }
            var isDstOnLocal = TimeZoneInfo.Local.IsDaylightSavingTime(localToUTCTime);
            if (isDstOnLocal)
            {
                dateConvert = dateConvert.AddHours(-1);
            }

            int.TryParse(AIPluginViewModel.OSInfo.TimeZone, out var convertTimeZone);
            return dateConvert.AddMinutes(-1 * convertTimeZone);
        }

        /// <summary>
        /// Convert UTC time to server time
        /// </summary>
        /// <param name="dateConvert"></param>
        /// <returns></returns>
        public static DateTime ConvertUTCTimeToServerTimeDSTLocal(DateTime dateConvert)
        {
            // Same arithmetic as ConvertUTCTimeToServerTime, but the DST test reads an Unspecified
            // or Local input as local time instead of converting it, so input of any Kind is
            // accepted. ExtractDatetimeFromGivenString passes parsed values of Kind Unspecified
            // through here.
            if (AIPluginViewModel.OSInfo == null) return dateConvert;

            //Convert datetime is GMT time
            var localToUTCTime = dateConvert;
            if (dateConvert.Kind == DateTimeKind.Utc)
            {
                localToUTCTime = TimeZoneInfo.ConvertTimeFromUtc(dateConvert, TimeZoneInfo.Local);
            }
            var isDstOnLocal = TimeZoneInfo.Local.IsDaylightSavingTime(localToUTCTime);
            if (isDstOnLocal) dateConvert = dateConvert.AddHours(1);
            int.TryParse(AIPluginViewModel.OSInfo.TimeZone, out var convertTimeZone);
            dateConvert = dateConvert.AddMinutes(convertTimeZone);
            return dateConvert;
        }

        /// <summary>
        /// Fixed value 50; nothing is read from settings or the registry.
        /// </summary>
        public static int GetSeparateFaceMatchingConfig()
        {
            const int maxSeparate = 50;
            return maxSeparate;
        }

        /// <summary>
        /// Fixed at 20; nothing is read from settings.
        /// </summary>
        public static int GetMaxDegreeOfParallelThread()
        {
            var maxThread = 20;
            return maxThread;
        }

        /// <summary>
        /// Get the maximum search result of the current user
        /// </summary>
        /// <returns>Maximum value</returns>
        public static int GetMaxResultSearchConfig()
        {
            //Search function
            var search = 1000;
            // The default 1000 applies when no user is signed in or the user has no limit set;
            // otherwise the user's value is cast to int.
            if (DraroDexFactory.CurrentUser != null && DraroDexFactory.CurrentUser.MaxSearchResult != null)
            {
                search = (int)DraroDexFactory.CurrentUser.MaxSearchResult;
            }

            return search;
        }

        /// <summary>
        /// Launches a new instance of an web browser with target URL.
        /// </summary>
        /// <param name="url">The target URL.</param>
        public static void LaunchWebBrowser(string url)
        {
            try
            {
                // With UseShellExecute, the URL goes to the shell, which opens the registered
                // default handler. A one-argument call binds to this overload rather than the one
                // below, because C# prefers a candidate that needs no default arguments.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Common.Logs.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Launches a new instance of Internet Explorer with target URL.
        /// </summary>
        /// <param name="url">The target URL.</param>
        /// <param name="useOSDefault">If true let the OS use the default browser setting to launch the url</param>
        public static void LaunchWebBrowser(string url, bool useOSDefault = false)
        {

            // use the default web browser registered to the OS
            if (useOSDefault)
            {
                // Shell launch path. It is outside the try, so a start failure propagates to the
                // caller.
                Process.Start(new ProcessStartInfo(url)
                {
                    UseShellExecute = true
                });
                return;
            }

            dynamic ie = null;

            try
            {
                const string appId = "InternetExplorer.Application";
                // The COM automation class registered under appId is created late-bound and driven
                // through dynamic. When that ProgID is not registered, GetTypeFromProgID returns
                // null and nothing opens.
                var ieType = Type.GetTypeFromProgID(appId);
                if (ieType != null)
                {
                    ie = Activator.CreateInstance(ieType);
                    if (ie != null)
                    {
                        // Properties are set on the live COM object before Navigate, so the window
                        // appears with a status bar and not in full screen.
                        ie.FullScreen = false;
                        ie.RegisterAsBrowser = true;
                        ie.Silent = false;
                        ie.StatusBar = true;
                        ie.Visible = true;
                        ie.Navigate(url);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod()?.Name);
            }
            finally
            {
                ie = null;
            }
        }

        /// <summary>
        /// Find the visual parent element recursively
        /// </summary>
        /// <typeparam name="T">The type of the parent element</typeparam>
        /// <param name="child">The child element from which to find the specified parent</param>
        /// <param name="parentName"> The name of the parent element</param>
        /// <returns></returns>
        // ReSharper disable once RedundantNameQualifier
        public static T FindVisualParent<T>(System.Windows.DependencyObject child, string parentName = null) where T : DependencyObject
        {
            // get parent object
            var parentObject = VisualTreeHelper.GetParent(child);
            // end of visual tree?
            if (parentObject == null)
            {
                return null;
            }

            // check if matching type and return result
            var parent = parentObject as T;

            // An empty parentName means the type alone decides.
            var hasParentName = false;

            if (!string.IsNullOrEmpty(parentName))
            {
                hasParentName = true;
            }

            // A parent is accepted only when it is a T and, if parentName is given, a
            // FrameworkElement whose Name matches exactly; otherwise the search climbs one more
            // level. For example, FindVisualParent<Grid>(cell, "Root") passes over unnamed Grids
            // until it reaches the Grid named Root.
            if (parent == null || hasParentName && ((parent as FrameworkElement)?.Name.Equals(parentName) != true))
            {
                // use recursion to proceed with next level
                return Utilities.FindVisualParent<T>(parentObject, parentName);
            }

            return parent;
        }
        
        /// <summary>
        /// Check window new type is open or not
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static bool IsWindowActivated<T>() where T : Window, new()
        {
            try
            {
                // True when any open window of the application is a T, whether it is active,
                // hidden or minimized. Reading Application.Current.Windows from a thread other
                // than the UI thread throws; that is logged and reported as false.
                if (Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w is T) is not null)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Common.Logs.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
            return false;
        }

        /// <summary>
        /// Find visual children with item control type
        /// </summary>
        /// <typeparam name="childItem"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            // Depth-first and pre-order: each child is tested before its own descendants, so the
            // first match in that order wins; obj itself is never tested.
            for (var i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child is childItem)
                {
                    return (childItem)child;
                }
                
                var childOfChild = FindVisualChild<childItem>(child);

                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds '&lt;resource name&gt; NN', with the 0-based nameIndex shown 1-based and padded
        /// to two digits, plus '_count' when numberCount is positive. nameIndex 0 with numberCount
        /// 0 gives '... 01', and nameIndex 9 with numberCount 2 gives '... 10_2'. Indexes from 99
        /// up give three digits.
        /// </summary>
        public static string GeneratePeopleWatchlistName(int nameIndex, int numberCount)
        {
            var peopleName = string.Format("{0} {1}", Resources.SuspiciousPeopleWatchlistName,
                (nameIndex + 1).ToString().PadLeft(2, '0'));
            if (numberCount > 0)
            {
                peopleName = string.Format("{0}_{1}", peopleName, numberCount);
            }
            return peopleName;
        }

        /// <summary>
        /// Crop Bitmap to BitmapImage
        /// </summary>
        public static string CropFaceImage(string imageBase64, string xCoordinate, string yCoordinate, string width, string height)
        {
            // The coordinates arrive as strings and are parsed with int.Parse. A bad number or bad
            // base64 is logged and gives null; otherwise the result is whatever
            // BaseViewModel.CropImage returns for that rectangle.
            try
            {
                var bitmapImg = Base64StringToBitmap(imageBase64);
                var x = int.Parse(xCoordinate);
                var y = int.Parse(yCoordinate);
                var w = int.Parse(width);
                var h = int.Parse(height);
                return BaseViewModel.CropImage(bitmapImg, x, y, w, h);
            }
            catch (Exception ex)
            {
                Common.Logs.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Gets the maximum search results.
        /// </summary>
        /// <returns></returns>
        public static int GetMaxSearhResult()
        {
            // Reads the settings file again on every call; the loader limits the value to 0..5000,
            // with 5000 as the default.
            var config = GetDraroDexPluginSetting();
            return config.MaxSearhResult;
        }

        /// <summary>
        /// Create the folder if the specified path doesn't exists 
        /// </summary>
        public static void CreateFolderIfMissing(string path)
        {
            // CreateDirectory also creates missing parent folders; a null or invalid path throws
            // to the caller.
            var exists = Directory.Exists(path);
            if (!exists)
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// Gets the log file directory.
        /// </summary>
        /// <returns></returns>
        public static string GetLogFileDirectory()
        {
            // Creates the folder as a side effect, so callers can write a log file right away.
            var config = GetDraroDexPluginSetting();
            CreateFolderIfMissing(config.LogFileDirectory);
            return config.LogFileDirectory;
        }

        /// <summary>
        /// Gets the type of the log.
        /// </summary>
        /// <returns></returns>
        public static int GetLogTypeLevelConfig()
        {
            // The loader has already range-checked this value, and it is 2 when absent or out of
            // range.
            var config = GetDraroDexPluginSetting();
            return config.LogTypeConfig;
        }

        /// <summary>
        /// Gets the temprorary file directory.
        /// </summary>
        /// <returns></returns>
        public static string GetTemproraryFileDirectory()
        {
            // Creates the folder if missing; the default is the Windows temp folder when the
            // settings file does not override it.
            var config = GetDraroDexPluginSetting();
            CreateFolderIfMissing(config.TemproraryFileDirectory);
            return config.TemproraryFileDirectory;
        }

        /// <summary>
        /// Gets the attributes configuration directory.
        /// </summary>
        /// <returns></returns>
        public static string GetAttributesConfigDirectory()
        {
            // Same as the temp directory getter, for the folder that holds the attribute settings
            // file.
            var config = GetDraroDexPluginSetting();
            CreateFolderIfMissing(config.AttributesConfigDirectory);
            return config.AttributesConfigDirectory;
        }

        /// <summary>
        /// Gets the enable uploadphoto.
        /// </summary>
        /// <returns></returns>
        public static bool GetEnableUploadphoto()
        {
            // Only the value 1 enables upload; 0 and any other number disable it. The loader
            // already turns out-of-range values into Disable.
            var config = GetDraroDexPluginSetting();
            if (config.EnableUploadphoto == 0)
            {
                return false; //Disable
            }
            else if (config.EnableUploadphoto == 1)
            {
                return true; //Enable
            }
            else return false;
        }

        /// <summary>
        /// Gets the drarodex plugin setting.
        /// </summary>
        /// <returns></returns>
        public static DraroDexPluginSetting GetDraroDexPluginSetting()
        {
            // Starts from built-in defaults and overrides them from the XML file, so a missing
            // file or a read error still gives usable settings. Directory values go through
            // environment-variable expansion, so '%TEMP%\x' becomes a path under the user's temp
            // folder. The file is read again on every call, so an edit takes effect on the next
            // read.
            var config = new DraroDexPluginSetting
            {
                LogFileDirectory = ExpandEnvironmentVariables(@"C:\Temp\Logs\AIPlugins"),
                AttributesConfigDirectory = ExpandEnvironmentVariables(@"C:\Temp\"),
                LogTypeConfig = 2,
                MaxSearhResult = 5000,
                TemproraryFileDirectory = ExpandEnvironmentVariables(@"C:\Windows\Temp"),
                PlaybackDisplay = 0,
                UsePlaybacktimeConfig = true,
                UserAttributesConfig = true,
                EnableUploadphoto = 0,
                NetworkCommunicationMode = (int)Constants.NetworkCommunicationMode.Auto
            };

            try
            {
                // Path.Combine with a single argument returns that argument unchanged; the file
                // name is added by string concatenation with its own backslash.
                var configFile = Path.Combine(DraroDexFactory.PluginSettingPath + @"\DraroDexPluginSetting.xml");

                // When the file is missing, the defaults above are the whole result.
                if (!File.Exists(configFile))
                {
                    return config;
                }

                // XmlResolver = null stops the parser from fetching any external DTD or entity
                // that the file references.
                var xml = new XmlDocument
                {
                    XmlResolver = null
                };
                xml.Load(configFile);

                if (xml.DocumentElement != null)
                {
                    // An absolute path, so only a document whose root element is
                    // DraroDexPluginSetting yields a node. Any other root leaves every default
                    // in place.
                    var nodes = xml.DocumentElement.SelectNodes($"/{nameof(DraroDexPluginSetting)}");
                    if (nodes != null)
                    {
                        if (0 < nodes.Count)
                        {
                            // Each required element is read with SelectSingleNode(...).InnerText.
                            // If one is missing, that call throws NullReferenceException and the
                            // catch below logs it. Settings read before it keep their file values
                            // and later ones keep their defaults. Only EnableUploadphoto and
                            // NetworkCommunicationMode are optional.
                            foreach (XmlNode node in nodes)
                            {
                                var logFileDirectory = node.SelectSingleNode("LogFileDirectory").InnerText;
                                if (!string.IsNullOrEmpty(logFileDirectory))
                                    config.LogFileDirectory = ExpandEnvironmentVariables(logFileDirectory);

                                var logtypeConfig = node.SelectSingleNode("LogTypeConfig").InnerText;
                                // An empty element resets the level to 2; text that is not a
                                // number leaves the current value, which here is also 2.
                                if (string.IsNullOrEmpty(logtypeConfig))
                                {
                                    config.LogTypeConfig = 2;
                                }
                                else
                                {
                                    if (int.TryParse(logtypeConfig, out var logType))
                                    {
                                        // OutSide is inclusive, so only values strictly outside
                                        // the Error..Debug enum range become 2.
                                        if (OutSide(logType, (int)Constants.LogLevelType.Error,
                                            (int)Constants.LogLevelType.Debug))
                                        {
                                            logType = 2;
                                        }
                                        config.LogTypeConfig = logType;
                                    }
                                }

                                var maxSearch = node.SelectSingleNode("MaxSearhResult").InnerText;
                                // An empty element gives 5000; text that is not a number keeps the
                                // current value, also 5000 here.
                                if (string.IsNullOrEmpty(maxSearch))
                                {
                                    config.MaxSearhResult = 5000;
                                }
                                else
                                {
                                    if (int.TryParse(maxSearch, out var result))
                                    {
                                        // Values outside 0..5000 become 5000: 9000 and -1 both
                                        // read as 5000, while 0 is kept.
                                        if (OutSide(result, 0, 5000))
                                        {
                                            result = 5000;
                                        }
                                        config.MaxSearhResult = result;
                                    }
                                }

                                var temproraryFileDirectory = node.SelectSingleNode("TemproraryFileDirectory").InnerText;
                                if (!string.IsNullOrEmpty(temproraryFileDirectory))
                                    config.TemproraryFileDirectory = ExpandEnvironmentVariables(temproraryFileDirectory);

                                var playback = node.SelectSingleNode("PlaybackDisplay").InnerText;
                                // Empty text, text that is not a number, and a number outside
                                // ThreeSec..TwoX all become TwoX. So here a bad value does not
                                // keep the default 0, as it does for the log level.
                                if (!string.IsNullOrEmpty(playback) && int.TryParse(playback, out var resultPlayback))
                                {
                                    if (OutSide(resultPlayback, (int)Constants.PlaybackDisPlay.ThreeSec,
                                        (int)Constants.PlaybackDisPlay.TwoX))
                                    {
                                        resultPlayback = (int)Constants.PlaybackDisPlay.TwoX;
                                    }
                                    config.PlaybackDisplay = resultPlayback;
                                }
                                else
                                {
                                    config.PlaybackDisplay = (int)Constants.PlaybackDisPlay.TwoX;
                                }

                                var usePlaybacktimeConfig = node.SelectSingleNode("UsePlaybacktimeConfig").InnerText;
                                // Only the text 'false', in any case, turns the flag off; 'no',
                                // '0' or anything else leaves the default true.
                                if (!string.IsNullOrEmpty(usePlaybacktimeConfig) && usePlaybacktimeConfig.ToLower().Equals("false"))
                                {
                                    config.UsePlaybacktimeConfig = false;
                                }

                                var userAttributesConfig = node.SelectSingleNode("UserAttributesConfig").InnerText;
                                if (!string.IsNullOrEmpty(userAttributesConfig) && userAttributesConfig.ToLower().Equals("false"))
                                {
                                    config.UserAttributesConfig = false;
                                }
                                if (node.SelectSingleNode("EnableUploadphoto") != null)
                                {
                                    var enableUploadphoto = node.SelectSingleNode("EnableUploadphoto").InnerText;
                                    if (!string.IsNullOrEmpty(enableUploadphoto) && int.TryParse(enableUploadphoto, out var resultEnableUploadphoto))
                                    {
                                        // A number outside Disable..Enable becomes Disable, as
                                        // does empty or non-numeric text in the else branch.
                                        if (OutSide(resultEnableUploadphoto, (int)Constants.UploadphotoViolation.Disable, (int)Constants.UploadphotoViolation.Enable)) resultEnableUploadphoto = (int)Constants.UploadphotoViolation.Disable;

                                        config.EnableUploadphoto = resultEnableUploadphoto;
                                    }
                                    else
                                    {
                                        config.EnableUploadphoto = (int)Constants.UploadphotoViolation.Disable;
                                    }
                                }

                                if (node.SelectSingleNode("NetworkCommunicationMode") != null)
                                {
                                    var networkCommunicationMode = node.SelectSingleNode("NetworkCommunicationMode").InnerText;
                                    if (!string.IsNullOrEmpty(networkCommunicationMode) && int.TryParse(networkCommunicationMode, out var resultNetworkCommunicationMode))
                                    {
                                        // Numbers outside Auto..LastUsed, and empty or non-numeric
                                        // text, become Auto.
                                        if (OutSide(resultNetworkCommunicationMode, (int)Constants.NetworkCommunicationMode.Auto,
                                            (int)Constants.NetworkCommunicationMode.LastUsed))
                                        {
                                            resultNetworkCommunicationMode = (int)Constants.NetworkCommunicationMode.Auto;
                                        }
                                        config.NetworkCommunicationMode = resultNetworkCommunicationMode;
                                    }
                                    else
                                    {
                                        config.NetworkCommunicationMode = (int)Constants.NetworkCommunicationMode.Auto;
                                    }
                                }

                                var attributesConfigDirectory = node.SelectSingleNode("AttributesConfigDirectory").InnerText;
                                if (!string.IsNullOrEmpty(attributesConfigDirectory))
                                    config.AttributesConfigDirectory = ExpandEnvironmentVariables(attributesConfigDirectory);
                            }
                        }
                    }
                }
            }            
            catch (Exception ex)
            {
                // Read errors, including a missing required element or malformed XML, are logged
                // at info level, and the partly filled settings are returned.
                Common.Logs.Logger.WriteInfo(ex.Message);
            }

            return config;
        }

        /// <summary>
        /// Gets the history search free text.
        /// </summary>
        public static List<UserSearchHistory> GetHistorySearchFreeText(string historyFilepath)
        {
            // Returns one entry per UserSearchHistory element, each holding its non-blank
            // ItemHistory texts in file order; a missing UserID reads as empty. A missing or
            // malformed file is logged and gives an empty list.
            var searchLists = new List<UserSearchHistory>();
            try
            {
                var feedItems = XDocument.Load(historyFilepath);

                var rootElement = feedItems.Root;
                if (rootElement != null)
                {
                    var userSearchHistories = rootElement.Elements("UserSearchHistory");
                    foreach (var detailElement in userSearchHistories)
                    {
                        var listUserOfSearchHistory = new UserSearchHistory
                        {
                            UserID = detailElement.Element("UserID")?.Value ?? string.Empty
                        };

                        var histories = detailElement.Element("Histories")?.Elements("ItemHistory");
                        if (histories != null)
                        {
                            foreach (var historyElement in histories)
                            {
                                if (string.IsNullOrWhiteSpace(historyElement.Value))
                                {
                                    continue;
                                }
                                listUserOfSearchHistory.Histories.Add(historyElement.Value);
                            }
                        }
                        searchLists.Add(listUserOfSearchHistory);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Logs.Logger.WriteInfo(ex.Message);
            }
            return searchLists;
        }

        /// <summary>
        /// Inclusive range test: OutSide(5, 0, 5) is false and OutSide(6, 0, 5) is true.
        /// </summary>
        public static bool OutSide(int currentValue, int min, int max)
        {
            return min > currentValue || currentValue > max;
        }

        /// <summary>
        /// Get maximum of video export reg
        /// </summary>
        /// <returns></returns>
        public static int GetMaxVideoClipExport()
        {
            // Same pattern as GetMaxImageExport with its own registry value. The default 10 is
            // written when the value is absent, and 10 is returned, with the stored text left as
            // is, when that text cannot be parsed.
            var maxVideoClip = 10;
            try
            {
                var maxVideoClipConfig = VIGetRegistryValue("MaxVideoClipExport");
                if (!String.IsNullOrEmpty(maxVideoClipConfig))
                {
                    maxVideoClip = int.Parse(maxVideoClipConfig);
                }
                else
                {
                    VISetRegistryValue("MaxVideoClipExport", maxVideoClip);
                }
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return maxVideoClip;
        }

        /// <summary>
        /// Gets the menu item right click.
        /// </summary>
        public static List<string> GetMenuItemRightClick(int limit = 0)
        {
            var results = new List<string>();
            try
            {
                // This list is read from the process current directory, not from PluginSettingPath
                // as GetDraroDexPluginSetting is.
                var configFile = Environment.CurrentDirectory + @"\DraroDexPluginSetting.xml";

                if (!File.Exists(configFile))
                {
                    return results;
                }

                var xml = new XmlDocument
                {
                    XmlResolver = null
                };
                xml.Load(configFile);

                if (xml.DocumentElement != null)
                {
                    var nodes = xml.DocumentElement.SelectNodes($"/{nameof(DraroDexPluginSetting)}");
                    if (nodes != null)
                    {
                        foreach (XmlNode node in nodes)
                        {
                            foreach (XmlNode childNode in node.ChildNodes)
                            {
                                // Every direct child whose name starts with RightClickCustomMenu,
                                // ignoring case, counts, so RightClickCustomMenu1 and
                                // rightclickcustommenuX both match. Values keep document order,
                                // and blank ones are skipped.
                                if (childNode.Name.StartsWith("RightClickCustomMenu", StringComparison.OrdinalIgnoreCase))
                                {
                                    var value = childNode.InnerText?.Trim();
                                    if (string.IsNullOrEmpty(value)) continue;
                                    results.Add(value);
                                    // A positive limit stops at that many values: limit 2 returns
                                    // the first two even if five are present. 0 or less means no
                                    // limit.
                                    if (limit > 0 && results.Count >= limit) return results;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Logs.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }

            return results;
        }

        /// <summary>
        /// Same numbering scheme as GeneratePeopleWatchlistName, with the vehicle resource prefix.
        /// </summary>
        public static string GenerateVehicleWatchlistName(int nameIndex, int numberCount)
        {
            var vehicleName = string.Format("{0} {1}", Resources.SuspiciousVehicleWatchlistName,
                (nameIndex + 1).ToString().PadLeft(2, '0'));
            if (numberCount > 0)
            {
                vehicleName = string.Format("{0}_{1}", vehicleName, numberCount);
            }

            return vehicleName;
        }

        /// <summary>
        /// Save image in detect face area
        /// </summary>
        public static Bitmap SaveDetectTempFile(ImageSource srcImage, ref string filename)
        {
            // Renders srcImage to PNG in memory, decodes that into a new GDI Bitmap that it
            // returns, and writes the same image as JPEG bytes to a file in the system temp
            // folder. filename is rewritten to the full path used, and an empty one becomes the
            // default temp name. The caller owns the returned Bitmap; failures are logged and give
            // null.
            try
            {
                using (var ms = new MemoryStream())
                {
                    var encoder = new PngBitmapEncoder();
                    // The cast requires a BitmapSource; a DrawingImage or any other ImageSource
                    // throws and ends in the catch.
                    encoder.Frames.Add(BitmapFrame.Create((BitmapSource)srcImage));

                    encoder.Save(ms);

                    var tempPath = string.Empty;
                    tempPath = System.IO.Path.GetTempPath();
                    // Path.Combine returns filename alone when it is already rooted, so an
                    // absolute name replaces the temp folder.
                    filename = string.IsNullOrEmpty(filename)
                      ? System.IO.Path.Combine(tempPath, _BitmapTempFile)
                      : System.IO.Path.Combine(tempPath, filename);

                    // Any existing file is removed first; FileMode.Create below would also
                    // truncate it.
                    if (!string.IsNullOrEmpty(filename) && File.Exists(filename))
                    {
                        File.Delete(filename);
                    }

                    Bitmap returnImg;
                    // Rewinds after encoding, because Save leaves the position at the end, where
                    // decoding would find no data.
                    ms.Position = 0;
                    using (var decodedImg = System.Drawing.Image.FromStream(ms))
                    {
                        // Copying into a new Bitmap detaches the result from the memory stream,
                        // which is disposed when the method returns.
                        returnImg = new Bitmap(decodedImg);
                    }
                    using (var file = new System.IO.FileStream(filename, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
                    using (var jpgStream = new MemoryStream())
                    {
                        // The file always receives JPEG data, whatever extension its name has,
                        // including the default .bmp name.
                        returnImg.Save(jpgStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                        var bytes = jpgStream.ToArray();
                        file.Write(bytes, 0, bytes.Length);
                    }
                    return returnImg;
                }
            }
            catch (Exception ex)
            {
                Common.Logs.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        #region Set resource language
        /// <summary>
        /// Method use set resource language plugin by language on play vms
        /// </summary>
        /// <param name="langIndex">The lang index.</param>
        public static void SetPluginLanguage(int langIndex)
        {
            if (DraroDexFactory.CurrentUser != null)
            {
                // Empty OCR display names are filled from resources before the culture changes
                // below, so they take the text of the culture active at call time.
                DraroDexFactory.CurrentUser.OCRFilterDisplayName = string.IsNullOrEmpty(DraroDexFactory.CurrentUser.OCRFilterDisplayName) ? Resources.OCRTitle : DraroDexFactory.CurrentUser.OCRFilterDisplayName;
                DraroDexFactory.CurrentUser.OCRCodeDisplayName = string.IsNullOrEmpty(DraroDexFactory.CurrentUser.OCRCodeDisplayName) ? Resources.OCRCodeTitle : DraroDexFactory.CurrentUser.OCRCodeDisplayName;
            }
            // The installed UI culture is the base. A known index whose value is not 'auto'
            // overrides it; an unknown index keeps the base.
            Resources.Culture = CultureInfo.InstalledUICulture;
            if (AppConstant.Language.TryGetValue(langIndex, out var lang))
            {
                if (lang != "auto")
                    Resources.Culture = new CultureInfo(lang);
            }
        }

        /// <summary>
        /// Gets the language key.
        /// </summary>
        /// <param name="lang">The language setting.</param>
        /// <returns>The language key</returns>
        public static int GetLanguageKey(string lang)
        {
            if (String.IsNullOrWhiteSpace(lang))
                return -1;

            lang = lang.Trim();
            foreach (var kvp in AppConstant.Language)
            {
                // Substring match ignoring case: returns the first key, in the dictionary's
                // enumeration order, whose value contains the text, so 'EN' matches a value such
                // as 'en-US'. Null or blank input gives -1, and so does no match.
                if (!(kvp.Value.IndexOf(lang, StringComparison.OrdinalIgnoreCase) < 0))
                    return kvp.Key;

            }
            return -1;
        }

        /// <summary>
        /// Takes all screens relative working area to MainWindow.
        /// </summary>
        /// <param name="allScreen">The current screen.</param>
        /// <returns></returns>
        public static CustomScreen GetCurrenScreen(ref List<CustomScreen> allScreen)
        {
            // allScreen is reset first, so the caller gets an empty list when GetAllScreen throws.
            // The result is the entry whose device name equals that of the main window's screen,
            // or null.
            allScreen = new List<CustomScreen>();
            try
            {
                allScreen = GetAllScreen();
                var screen = GetScreenByWindow(Application.Current.MainWindow);
                return allScreen.FirstOrDefault(x => x.DeviceName.Equals(screen.DeviceName));
            }
            catch (Exception ex)
            {
                Common.Logs.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }
        #endregion

        #region Read configuration XML
        /// <summary>
        /// Load screens resolution
        /// </summary>
        /// <returns></returns>
        public static List<CustomScreen> GetAllScreen()
        {
            var allScreens = new List<CustomScreen>();

            // For each monitor, the current display mode gives the physical pixel size and
            // Screen.Bounds gives the size Windows reports. Their ratio is stored as DpiScale, so
            // 3840 physical pixels over 1920 bounds gives 2.0.
            foreach (var screen in Screen.AllScreens)
            {
                var devmode = new Devmode();

                // dmSize must hold the structure size before the call, so the API knows which
                // DEVMODE layout it was given.
                devmode.dmSize = Convert.ToInt16(Marshal.SizeOf(devmode));

                // ENUM_CURRENT_SETTINGS asks for the mode in use now rather than a stored mode
                // from the registry.
                EnumDisplaySettings(screen.DeviceName, ENUM_CURRENT_SETTINGS, ref devmode);

                allScreens.Add(new CustomScreen()
                {
                    RealResolution = new System.Drawing.Rectangle(0, 0, devmode.dmPelsWidth, devmode.dmPelsHeight),
                    VirtualResolution = screen.Bounds,
                    DpiScale = new DpiScale(Convert.ToDouble(devmode.dmPelsWidth) / Convert.ToDouble(screen.Bounds.Width), Convert.ToDouble(devmode.dmPelsHeight) / Convert.ToDouble(screen.Bounds.Height)),
                    Primary = screen.Primary,
                    DeviceName = screen.DeviceName,
                    WorkingArea = screen.WorkingArea,
                });
            }

            return allScreens;
        }

        /// <summary>
        /// Gets the screen by window.
        /// </summary>
        /// <param name="window">The window.</param>
        /// <returns></returns>
        public static Screen GetScreenByWindow(Window window)
        {
            // Screen.FromRectangle picks the monitor that holds the largest part of the rectangle;
            // a window at Left 2000 with scale 1.25 is tested at x 2500.
            var dpiScale = VisualTreeHelper.GetDpi(window);
            var windowRectangle = new System.Drawing.Rectangle(Convert.ToInt32(window.Left * dpiScale.DpiScaleX), Convert.ToInt32(window.Top * dpiScale.DpiScaleY),
                Convert.ToInt32(window.Width * dpiScale.DpiScaleX), Convert.ToInt32(window.Height * dpiScale.DpiScaleY));
            // The window's WPF position and size are turned into device pixels by its DPI scale.
            var windowOnScreen = Screen.FromRectangle(windowRectangle);
            return windowOnScreen;
        }
        #endregion

        /// <summary>
        /// Make base64 string from bitmap
        /// </summary>
        /// <param name="bmp">The BMP.</param>
        /// <param name="imageFormat">The format</param>
        /// <returns>base64 string</returns>
        public static string ToBase64String(BitmapImage bmp, ImageFormat imageFormat)
        {
            // Returns an empty string, not null, when the format has no encoder below or encoding
            // produced no bytes.
            var imageBytes = Encode(bmp, imageFormat);
            var base64string = string.Empty;

            if (imageBytes != null && imageBytes.Length > 0)
            {
                base64string = System.Convert.ToBase64String(imageBytes);
            }

            return base64string;
        }

        /// <summary>
        /// Only PNG, GIF, BMP and JPEG are handled, matched by the ImageFormat GUID; any other
        /// format, such as TIFF, returns null without encoding.
        /// </summary>
        private static byte[] Encode(BitmapImage bitmapImage, ImageFormat format)
        {
            byte[] result = null;

            BitmapEncoder encoder = null;

            if (format.Guid.Equals(ImageFormat.Png.Guid))
            {
                encoder = new PngBitmapEncoder();
            }
            else if (format.Guid.Equals(ImageFormat.Gif.Guid))
            {
                encoder = new GifBitmapEncoder();
            }
            else if (format.Guid.Equals(ImageFormat.Bmp.Guid))
            {
                encoder = new BmpBitmapEncoder();
            }
            else if (format.Guid.Equals(ImageFormat.Jpeg.Guid))
            {
                encoder = new JpegBitmapEncoder();
            }

            if (encoder != null)
            {
                encoder.Frames.Add(BitmapFrame.Create(bitmapImage));
                using (var stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    stream.Seek(0, System.IO.SeekOrigin.Begin);
                    result = stream.ToArray();
                }
            }

            return result;
        }

        /// <summary>
        /// Save image in detect face area
        /// </summary>
        /// <param name="srcImage">The source image</param>
        /// <returns>The Bitmap image</returns>
        public static Bitmap SaveFileDetectFaceTemp(ImageSource srcImage, ref string filename)
        {
            // Same steps as SaveDetectTempFile: a PNG round trip, a Bitmap copy that is returned,
            // and JPEG bytes written to the temp path in filename. The only difference is that the
            // full exception text is logged through WriteLogException.
            try
            {
                using (var ms = new MemoryStream())
                {
                    var encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create((BitmapSource)srcImage));

                    encoder.Save(ms);

                    var tempPath = string.Empty;
                    tempPath = System.IO.Path.GetTempPath();
                    filename = string.IsNullOrEmpty(filename)
                      ? System.IO.Path.Combine(tempPath, _BitmapTempFile)
                      : System.IO.Path.Combine(tempPath, filename);

                    if (!string.IsNullOrEmpty(filename) && File.Exists(filename))
                    {
                        File.Delete(filename);
                    }

                    Bitmap returnImg;
                    ms.Position = 0;
                    using (var decodedImg = System.Drawing.Image.FromStream(ms))
                    {
                        returnImg = new Bitmap(decodedImg);
                    }
                    using (var file = new System.IO.FileStream(filename, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
                    using (var jpgStream = new MemoryStream())
                    {
                        returnImg.Save(jpgStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                        var bytes = jpgStream.ToArray();
                        file.Write(bytes, 0, bytes.Length);
                    }
                    return returnImg;
                }
            }
            catch (Exception ex)
            {
                WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Lazy iterator: the tree is walked while the caller enumerates, depth-first, with each
        /// match yielded before its descendants, and nested matches are yielded too. A null root
        /// gives an empty sequence, and dependencyObject itself is never yielded.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject dependencyObject) where T : DependencyObject
        {
            if (dependencyObject == null)
            {
                yield break;
            }

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
            {
                var child = VisualTreeHelper.GetChild(dependencyObject, i);
                if (child != null && child is T)
                {
                    yield return (T)child;
                }

                // Results are passed up through one nested iterator per tree level, so each
                // element deep in the tree goes through every level above it.
                foreach (var childOfChild in Utilities.FindVisualChildren<T>(child))
                {
                    yield return childOfChild;
                }
            }
        }

        /// <summary>
        /// The country code, matched case-insensitively, picks an embedded text resource. Each line
        /// becomes one trimmed state with the same value and display text, and the list is sorted
        /// by display text. An unknown code or a missing resource gives an empty list; a null code
        /// throws at ToLower.
        /// </summary>
        public static List<DataItem> GetStates(string countryCode)
        {
            var lstState = new List<DataItem>();

            var _assembly = Assembly.GetExecutingAssembly();
            var resourceName = string.Empty;

            switch (countryCode.ToLower())
            {
                case "us":
                    resourceName = "DraroDex.Plugins.Logic.Common.Common.Data.States.us.txt";
                    break;
                case "au":
                    resourceName = "DraroDex.Plugins.Logic.Common.Common.Data.States.au.txt";
                    break;
                case "th":
                    resourceName = "DraroDex.Plugins.Logic.Common.Common.Data.States.th.txt";
                    break;
                case "de":
                    resourceName = "DraroDex.Plugins.Logic.Common.Common.Data.States.de.txt";
                    break;
                case "eg":
                    resourceName = "DraroDex.Plugins.Logic.Common.Common.Data.States.eg.txt";
                    break;
                case "kz":
                    resourceName = "DraroDex.Plugins.Logic.Common.Common.Data.States.kz.txt";
                    break;
                case "ae":
                    resourceName = "DraroDex.Plugins.Logic.Common.Common.Data.States.ae.txt";
                    break;

            }

            if (!string.IsNullOrEmpty(resourceName))
            {
                using (var stream = _assembly.GetManifestResourceStream(resourceName))
                {
                    if (stream != null)
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            var result = reader.ReadToEnd();

                            // Lines are split on Environment.NewLine and empty entries are
                            // dropped.
                            var stateList = result.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (var item in stateList)
                                lstState.Add(new DataItem() { ValueText = item.Trim(), DisplayText = item.Trim() });

                        }
                    }

                }
            }

            // OrderBy uses the default string comparer, which sorts by the current culture.
            var lstStateSorted = lstState.OrderBy(x => x.DisplayText).ToList();

            return lstStateSorted;
        }

        /// <summary>
        /// Same numbering scheme as the people watchlist name with the LPR prefix; index 4 with
        /// count 0 gives '... 05'.
        /// </summary>
        public static string GenerateLPRWatchListName(int nameIndex, int numberCount)
        {
            var lprName = string.Format("{0} {1}", Resources.SuspiciousLPRWatchlistName, (nameIndex + 1).ToString().PadLeft(2, '0'));
            if (numberCount > 0)
                lprName = string.Format("{0}_{1}", lprName, numberCount);

            return lprName;
        }

        /// <summary>
        /// Convert csv to byte array
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <returns>Base64 string</returns>
        public static string ConvertCSVtoBase64(string filePath)
        {
            // Encodes the file's raw bytes whatever their content. A read failure is logged and
            // gives null.
            try
            {
                var fileBinary = File.ReadAllBytes(filePath);
                var base64 = Convert.ToBase64String(fileBinary);
                return base64;
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Validate csv file to read license plate data
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <param name="isValidData">IsValid data</param>
        /// <returns>valid file path</returns>
        public static string ReadCSVImportLPR(string filePath, ref bool isValidData)
        {
            // Validates the import file and writes a reduced copy to the temp folder, returning
            // its path, or null after a message shown on the UI thread. Checks run in this order:
            // the file exists, it has more than the header line, and the header has 9 names, all
            // from the expected set. The copy keeps the license plate, first name and last name,
            // with two empty columns after the plate.
            try
            {
                var fileinvalid = Resources.DataImportInvalid + Environment.NewLine;
                var columnsCount = 9; //Check columns count

                //Check columns header
                var lstHeaderColumns = new string[]
                {
                    "License Plate",
                    "Country/State",
                    "Year",
                    "Make",
                    "Model",
                    "Color",
                    "First Name",
                    "Last Name",
                    "Threat Level"
                };

                // A missing file returns null without any message.
                if (File.Exists(filePath))
                {
                    var numberLines = System.IO.File.ReadAllLines(filePath);
                    // A file that is empty or holds only the header counts as having no data.
                    if (numberLines.Length <= 1)
                    {
                        // The dialog is sent to the UI thread, so this import can run on any
                        // thread.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            MessageBoxHub.ShowBasicDialog(Resources.NoDataImportMessage,
                                Resources.LicensePlateTitle, Constants.MessageLayoutType.OKLayout);
                        }));
                        return null;
                    }
                }
                else
                {
                    return null;
                }

                //Validate LPR Import CSV file
                using (var reader = new StreamReader(filePath))
                {
                    // The header is split on plain commas without quote handling, unlike the data
                    // rows read later by TextFieldParser. ReadLine would return null on an empty
                    // file, but the line-count check above has already returned in that case.
                    var headerValues = reader.ReadLine().Split(',');

                    // Except tests membership only, so the header columns may appear in any order,
                    // while any name outside the list fails the check.
                    if (headerValues.Length != 9 || headerValues.Except(lstHeaderColumns).Any())
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() => { ShowMessageCheckValidLPRData(Resources.DataInputFileInvalid); }));
                        return null;
                    }
                }

                //Copy columns to new csv, ignore empty column
                var targetFilePath = string.Format(@"{0}\{1}{2}{3}", Path.GetTempPath(), "license_plate_", DateTime.Today.ToString("MM-dd-yyyy"), ".csv");
                // The output row for indexes 0..8 copies 0, writes empty fields for 1 and 2, and
                // copies 6 and 7; 'P1,S,Y,Mk,Md,C,F,L,T' becomes 'P1,,,F,L'.
                var columnsToCopy = new List<int>() { 0, 6, 7 };
                var columnWithEmpty = new List<int> { 1, 2 };
                // The target name carries only the day, so a second import on the same day
                // overwrites the first file.
                CopyColumnsToCsv(filePath, targetFilePath, columnsToCopy, columnWithEmpty, columnsCount);
                return targetFilePath;
            }
            catch (IOException)
            {
                // An IOException, such as the file being open in another program, gets its own
                // message; other errors are only logged.
                Application.Current.Dispatcher.Invoke(new Action(() => { ShowMessageCheckValidLPRData(Resources.FileIsUsedByAnotherProcess); }));
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Convert vehicle speed with unit
        /// </summary>
        /// <param name="value">Speed</param>
        /// <param name="speedUnitLocal">Speed unit</param>
        /// <param name="speedUnitServer">Speed unit local</param>
        /// <returns>local speed</returns>
        public static double ConvertVehicleSpeed(string value, string speedUnitLocal, string speedUnitServer)
        {
            // Converts a speed given in speedUnitLocal into speedUnitServer; the factor is chosen
            // by the local unit first and the server unit second. '100' with km/h and mph gives
            // 62.137, and '10' with m/s and km/h gives 36. Unparsable text reads as 0, and a blank
            // unit or an unknown pair returns 0.
            double.TryParse(value, out var speed);
            var vehicleSpeed = 0.0;
            try
            {
                if (string.IsNullOrWhiteSpace(speedUnitLocal) || string.IsNullOrWhiteSpace(speedUnitServer))
                    return vehicleSpeed;
                switch (speedUnitLocal)
                {
                    case "km/h":
                        switch (speedUnitServer)
                        {
                            case "km/h":
                                vehicleSpeed = speed;
                                break;
                            case "mph":
                                // Conversions from km/h and from mph are rounded to five decimals.
                                vehicleSpeed = Math.Round(speed * 0.62137, 5);
                                break;
                            case "m/s":
                                vehicleSpeed = Math.Round(speed * 0.27778, 5);
                                break;
                        }
                        break;
                    case "mph":
                        switch (speedUnitServer)
                        {
                            case "km/h":
                                vehicleSpeed = Math.Round(speed * 1.60934, 5);
                                break;
                            case "mph":
                                vehicleSpeed = speed;
                                break;
                            case "m/s":
                                vehicleSpeed = Math.Round(speed * 0.44704, 5);
                                break;
                        }
                        break;
                    case "m/s":
                        switch (speedUnitServer)
                        {
                            case "km/h":
                                // Conversions from m/s are rounded to whole numbers: 12.5 m/s to
                                // mph is 27.96175, which becomes 28.
                                vehicleSpeed = Math.Round(speed * 3.6, 0);
                                break;
                            case "mph":
                                vehicleSpeed = Math.Round(speed * 2.23694, 0);
                                break;
                            case "m/s":
                                // The same-unit m/s case returns the parsed value directly and
                                // unrounded, as the other same-unit cases do.
                                return speed;
                        }
                        break;
                }

                return vehicleSpeed;
            }
            catch (Exception ex)
            {

                WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                return vehicleSpeed;
            }
        }

        /// <summary>
        /// Copies a range of columns from one CSV file to another, skipping any empty columns.
        /// </summary>
        /// <param name="sourceFilePath">The path to the source CSV file.</param>
        /// <param name="targetFilePath">The path to the target CSV file.</param>
        /// <param name="columnsToCopy">The list of columns to be copied.</param>
        /// <param name="columnCount">The count of columns expected.</param>
        private static void CopyColumnsToCsv(string sourceFilePath, string targetFilePath, List<int> columnsToCopy, List<int> columnsToCopyWithEmpty, int columnCount)
        {
            // The target is created or emptied first, so it exists even if parsing fails later.
            // Rows are read with TextFieldParser, the first row is skipped, and each later row
            // writes the fields at columnsToCopy plus an empty field at each
            // columnsToCopyWithEmpty index, in index order, using CRLF line ends.
            File.Create(targetFilePath).Dispose();
            var firstLine = true;

            using (var parser = new TextFieldParser(sourceFilePath))
            {
                // TextFieldParser splits on commas and honors quoted fields, so a quoted value
                // that contains a comma stays one field.
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(",");
                using (var writer = new StreamWriter(targetFilePath))
                {
                    writer.NewLine = "\r\n";
                    var hasEmptyLine = false;
                    while (!parser.EndOfData)
                    {
                        var currentLine = parser.ReadFields();
                        var currentLineData = new List<string>();
                        // The first row read is dropped as the header, whatever it holds; the
                        // callers have already checked it.
                        if (firstLine) //Ignore header line
                        {
                            firstLine = false;
                            continue;
                        }

                        // Every kept row must have at least columnCount fields; a shorter row
                        // throws IndexOutOfRangeException out of this method, and the callers log
                        // it.
                        for (int i = 0; i < columnCount; i++)
                        {
                            //Ignore empty line
                            if (string.IsNullOrWhiteSpace(currentLine[0].Trim()))
                            {
                                // A row whose first field is blank is dropped whole and noted.
                                // After the loop one dialog reports it, however many such rows
                                // there were.
                                hasEmptyLine = true;
                                continue;
                            }

                            if (columnsToCopy.Contains(i))
                            {
                                currentLineData.Add(currentLine[i]);
                            }

                            // give empty for file.
                            else if (columnsToCopyWithEmpty.Contains(i))
                            {
                                currentLineData.Add("");
                            }
                        }

                        // A row that produced no fields, such as a dropped blank row, writes no
                        // line.
                        if (currentLineData.Count > 0)
                            writer.WriteLine(string.Join(",", currentLineData));
                    }

                    // The dialog is sent to the UI thread so that the import itself may run
                    // elsewhere.
                    if (hasEmptyLine)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            MessageBoxHub.ShowBasicDialog(Resources.CSVImportFileWithEmptyLineMessage, Resources.LicensePlateTitle, Constants.MessageLayoutType.OKLayout, null);
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Shows the message under the license plate title; an empty message shows nothing.
        /// </summary>
        private static void ShowMessageCheckValidLPRData(string strMessage, string strMessage2 = "")
        {
            if (!string.IsNullOrEmpty(strMessage))
            {
                MessageBoxHub.ShowBasicDialog(strMessage,
                    Resources.LicensePlateTitle, Constants.MessageLayoutType.OKLayout, strMessage2);
            }
        }

        /// <summary>
        /// Get LPR Version text
        /// </summary>
        /// <param name="colorName">color name</param>
        /// <returns>hex color LPR</returns>
        public static string GetLPRColorText(string colorName)
        {
            // Case-sensitive lookup from lowercase color names to fixed hex codes. Text that
            // already starts with '#' is passed through; anything else, including null, gives an
            // empty string.
            var hex = string.Empty;
            switch (colorName)
            {
                case "black":
                    hex = "#000000";
                    break;
                case "gray":
                    hex = "#808080";
                    break;
                case "white":
                    hex = "#FEFEFE";
                    break;
                case "beige":
                    hex = "#C7A167";
                    break;
                case "brown":
                    hex = "#81481F";
                    break;
                case "orange":
                    hex = "#EA5428";
                    break;
                case "golden":
                    hex = "#E18C0B";
                    break;
                case "yellow":
                    hex = "#FEFE54";
                    break;
                case "green":
                    hex = "#377E22";
                    break;
                case "blue":
                    hex = "#0000F4";
                    break;
                case "violet":
                    hex = "#8719CA";
                    break;
                case "red":
                    hex = "#D00404";
                    break;
                default:
                    if (!string.IsNullOrEmpty(colorName) && colorName.StartsWith("#"))
                        hex = colorName;
                    break;
            }
            return hex;
        }

        /// <summary>
        /// Get color name by value
        /// </summary>
        /// <param name="vehicleColor">vehicle color name</param>
        public static string GetVehicleColorName(string vehicleColor)
        {
            // Maps a lowercase name to its localized display text. Unknown names give an empty
            // string, including 'gold', 'pink' and 'purple', which GetColorByName accepts.
            switch (vehicleColor)
            {
                case "black":
                    return Resources.Black;
                case "gray":
                    return Resources.Gray;
                case "white":
                    return Resources.White;
                case "beige":
                    return Resources.Beige;
                case "brown":
                    return Resources.Brown;
                case "orange":
                    return Resources.Orange;
                case "golden":
                    return Resources.Golden;
                case "yellow":
                    return Resources.Yellow;
                case "green":
                    return Resources.Green;
                case "blue":
                    return Resources.Blue;
                case "violet":
                    return Resources.Violet;
                case "red":
                    return Resources.Red;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Takes vehicle type name.
        /// </summary>
        /// <param name="vehicleText">The vehicle text.</param>
        /// <returns></returns>
        public static string GetVehicleTypeName(string vehicleText)
        {
            // Exact lowercase match; an unknown type gives an empty string rather than the input.
            switch (vehicleText)
            {
                case "sedan":
                    return Resources.VehicleSedanName;
                case "car":
                    return Resources.VehicleCarName;
                case "van":
                    return Resources.VanVehicleName;
                case "mini-van":
                    return Resources.MiniVan;
                case "suv":
                    return Resources.VehicleSUVName;
                case "truck":
                    return Resources.VehicleTruckName;
                case "bus":
                    return Resources.VehicleBusName;
                case "pickup":
                    return Resources.VehiclePickUpTruckName;
                case "motorcycle":
                    return Resources.MotorcycleVehicleName;
                case "two-wheels":
                    return Resources.TwoWheelsVehicleName;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Get region specific word by other language
        /// </summary>
        /// <param name="key">Key to string</param>
        /// <returns>The text of key</returns>
        public static string GetTranslationWord(string key)
        {
            // Unknown keys fall back to title case in the current culture, so 'parked' becomes
            // 'Parked'; a null key throws there.
            switch (key)
            {
                case "yes":
                    return Resources.YesContent;
                case "no":
                    return Resources.NoContent;
                case "color":
                    return Resources.Color;
                case "monochrome":
                    return Resources.Monochrome;
                case "top-middle":
                    return Resources.TopMiddle;
                case "upper-right-corner":
                    return Resources.UpperRightCorner;
                case "middle-right":
                    return Resources.MiddleRight;
                case "lower-right-corner":
                    return Resources.LowerRightCorner;
                case "bottom-middle":
                    return Resources.BottomMiddle;
                case "lower-left-corner":
                    return Resources.LowerLeftCorner;
                case "middle-left":
                    return Resources.MiddleLeft;
                case "upper-left-corner":
                    return Resources.UpperLeftCorner;
                case "towards":
                    return Resources.LPRTowardsIn;
                case "away":
                    return Resources.LPRAwayOut;
                case "stopped":
                    return Resources.LPRStopped;
                default:
                    return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(key);
            }
        }

        /// <summary>
        /// Shows DialogHelper (Custom Window) relative to an related window.
        /// </summary>
        /// <param name="window">The DialogHelper.</param>
        /// <returns></returns>
        public static bool? ShowDialog(Window window)
        {
            // Make the DialogHelper on the same screen as the MainWindow
            // Please make sure both DialogHelper and MainWindow (who calls this method) are active

            if (window == null)
            {
                return false;
            }

            // Find the current window in order to this window's owner
            // If it cound not find any, set this owner to MainWindow
            var activeWindow = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
            // The owner is the active window, or else the main window unless that is the dialog
            // itself. With no owner found, the dialog opens unowned.
            if (activeWindow != null)
            {
                window.Owner = activeWindow;
            }
            else if (Application.Current.MainWindow != null && Application.Current.MainWindow != window)
            {
                window.Owner = Application.Current.MainWindow;
            }
            window.ShowInTaskbar = false;
            // Centering runs at SourceInitialized, once the window has a handle and so a screen,
            // and before it is shown.
            window.SourceInitialized += (s, e) =>
            {
                var windowHandle = (new WindowInteropHelper(window)).Handle;
                var currentScreen = Screen.FromHandle(windowHandle);

                var screenPhysicalPresentationSource = PresentationSource.FromVisual(window);
                if (screenPhysicalPresentationSource?.CompositionTarget != null)
                {
                    // TransformToDevice M11 and M22 are the device pixels per WPF unit and turn
                    // the working area into WPF units. A working area 2560 px wide at factor 2.0
                    // is 1280 units, so a 400-unit dialog gets Left = area left + 440.
                    var deviceDpiX =
                        screenPhysicalPresentationSource.CompositionTarget.TransformToDevice.M11;
                    var deviceDpiY =
                        screenPhysicalPresentationSource.CompositionTarget.TransformToDevice.M22;

                    // Getting the workarea of the screen, so the taskbar (app bar in W10) will be on account
                    var currentScreenWidth = currentScreen.WorkingArea.Width / deviceDpiX;
                    var currentScreenHeight = currentScreen.WorkingArea.Height / deviceDpiY;

                    var currentScreenLeft = currentScreen.WorkingArea.Left / deviceDpiX;
                    var currentScreenTop = currentScreen.WorkingArea.Top / deviceDpiY;

                    window.Left = currentScreenLeft + (currentScreenWidth - window.ActualWidth) / 2;
                    window.Top = currentScreenTop + (currentScreenHeight - window.ActualHeight) / 2;
                }
            };

            // Blocks until the dialog closes and returns its DialogResult.
            var result = window.ShowDialog();

            return result;
        }

        public static async Task ShowDialogAsync(Window window)
        {
            if (window is null)
            {
                return;
            }

            // Runs on the dispatcher, so it can be called from any thread, and the awaited
            // operation finishes when the dialog closes. The dialog result is discarded, and WPF's
            // own screen centering replaces the manual centering that ShowDialog does.
            await Application.Current.Dispatcher.InvokeAsync(
                delegate
                {
                    var activeWindow = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
                    if (activeWindow is not null)
                    {
                        window.Owner = activeWindow;
                    }
                    else
                    {
                        window.Owner = Application.Current.MainWindow;
                    }

                    window.ShowInTaskbar = false;
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                    window.ShowDialog();
                });
        }

        /// <summary>
        /// Gets the network communication mode.
        /// </summary>
        /// <returns></returns>
        public static int GetNetworkCommunicationMode()
        {
            // The loader has already turned the value into Auto..LastUsed, and it is Auto when
            // absent.
            var config = GetDraroDexPluginSetting();
            return config.NetworkCommunicationMode;
        }

        /// <summary>
        /// Gets the allow free text search current user.
        /// </summary>
        /// <param name="currentUser">The current user.</param>
        /// <returns></returns>
        public static void GetAllowFreeTextSearchCurrentUser(ref User currentUser)
        {
            var userName = currentUser?.UserName;
            // The result is stored on the user and computed only once: when AllowFreeTextSearch is
            // already set, nothing is read. Otherwise the user is allowed only if the agreement
            // file lists the exact user name, case-sensitively. A null user passes the first line
            // but throws on this one.
            if (currentUser.AllowFreeTextSearch == null)
            {
                var isAllowed = false;
                var usersAgreeSearchFreeText = GetUsersAgreeSearchFreeText();
                var usersAgree = new List<UserAgree>();
                if (usersAgreeSearchFreeText != null && usersAgreeSearchFreeText.UserAgreeItems != null)
                    usersAgree = usersAgreeSearchFreeText.UserAgreeItems;
                if (usersAgree != null && usersAgree.Any())
                    isAllowed = usersAgree.Any(x => x.UserName.Equals(userName));

                currentUser.AllowFreeTextSearch = isAllowed;
            }
        }

        /// <summary>
        /// Get progressing message
        /// </summary>
        /// <param name="id">Id message</param>
        /// <returns>Message</returns>
        public static iAGMessage GetProgressingMessage(Guid id)
        {
            // Linear scan of the shared message list for the first entry with this id; no match
            // gives null.
            iAGMessage message = null;
            if (DraroDexFactory.DraroDexMessage != null && DraroDexFactory.DraroDexMessage.Count > 0)
            {
                foreach (var mess in DraroDexFactory.DraroDexMessage)
                {
                    if (mess != null && mess.MessageId == id)
                    {
                        message = mess;
                        break;
                    }
                }
            }
            return message;
        }

        /// <summary>
        /// Update progressing message
        /// </summary>
        /// <param name="id">Id message</param>
        /// <param name="response">Update response</param>
        /// <param name="logs"></param>
        public static void UpdateProgressingMessage(Guid id, object response, ConcurrentDictionary<string, StringBuilder> logs)
        {
            // Sets the response and logs on the first matching message only, and an unknown id
            // changes nothing. The wait methods below poll Response for this change.
            if (DraroDexFactory.DraroDexMessage != null && DraroDexFactory.DraroDexMessage.Count > 0)
            {
                foreach (var mess in DraroDexFactory.DraroDexMessage)
                {
                    if (mess != null && mess.MessageId == id)
                    {
                        mess.Response = response;
                        mess.LogGetThumbnailForMultiThread = logs;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Wait for receive result from progressing message
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="secondWait">Second wait</param>
        public static void WaitForReceiveRespone(iAGMessage message, int secondWait = 1800)
        {
            // Blocks the calling thread and polls every 100 ms until Response is set or secondWait
            // * 10 polls have passed. With secondWait 2 it returns after 21 sleeps, about 2.1 s,
            // and the default 1800 waits about 30 minutes. The caller detects a timeout only by
            // finding Response still null.
            var i = 0;
            while (message.Response == null)
            {
                Thread.Sleep(100);
                if (i == secondWait * 10)
                {
                    return;
                }
                i++;
            }
        }

        public static async Task<bool> WaitForReceiveResponeAsync(iAGMessage message, int timeoutMs, CancellationToken token = default)
        {
            // The deadline is wall-clock time. The loop checks every 100 ms without blocking a
            // thread and returns whether a response arrived before the deadline.
            var timeout = DateTime.Now.AddMilliseconds(timeoutMs);
            while (message.Response == null && DateTime.Now < timeout)
            {
                // Cancellation is checked before each delay and inside it, and surfaces as
                // OperationCanceledException.
                token.ThrowIfCancellationRequested();
                await Task.Delay(100, token);
            }
            return message.Response != null;
        }

        /// <summary>
        /// Return hex color
        /// </summary>
        /// <param name="colorName">color name string</param>
        /// <returns>hex color</returns>
        public static string GetColorByName(string colorName)
        {
            var hex = string.Empty;
            // Enum.TryParse here is case-sensitive, so 'Red' gives an empty string while 'red'
            // gives '#D00404'.
            if (Enum.TryParse(colorName, out Constants.ColorValue colorNameTry))
            {
                switch (colorNameTry)
                {
                    case Constants.ColorValue.black:
                        hex = "#000000";
                        break;
                    case Constants.ColorValue.gray:
                        hex = "#808080";
                        break;
                    case Constants.ColorValue.white:
                        hex = "#FEFEFE";
                        break;
                    case Constants.ColorValue.brown:
                        hex = "#81481F";
                        break;
                    case Constants.ColorValue.orange:
                        hex = "#EA5428";
                        break;
                    // gold and golden share one code; GetColorNameByValue maps it back to one or
                    // the other depending on isLPR.
                    case Constants.ColorValue.gold:
                    case Constants.ColorValue.golden:
                        hex = "#E18C0B";
                        break;
                    case Constants.ColorValue.yellow:
                        hex = "#FEFE54";
                        break;
                    case Constants.ColorValue.green:
                        hex = "#377E22";
                        break;
                    case Constants.ColorValue.blue:
                        hex = "#0000F4";
                        break;
                    case Constants.ColorValue.purple:
                        hex = "#9400D3";
                        break;
                    case Constants.ColorValue.pink:
                        hex = "#FF69B4";
                        break;
                    case Constants.ColorValue.red:
                        hex = "#D00404";
                        break;
                    case Constants.ColorValue.violet:
                        hex = "#8719CA";
                        break;
                    case Constants.ColorValue.beige:
                        hex = "#C7A167";
                        break;
                    case Constants.ColorValue.navy:
                        // navy returns the name of the framework color, not a '#' code.
                        hex = System.Drawing.Color.Navy.Name;
                        break;
                    default:
                        if (!string.IsNullOrEmpty(colorName) && colorName.StartsWith("#"))
                            hex = colorName;
                        break;
                }
            }
            return hex;
        }

        /// <summary>
        /// Get success body info
        /// </summary>
        /// <returns></returns>
        public static List<ItemDetails> GetSuccessStatusBodyInfo()
        {
            // A one-item list with code '00000' and message 'OK', tagged with the AI server id.
            return new List<ItemDetails>()
            {
                new ItemDetails()
                {
                    Code = "00000",
                    Message = "OK",
                    SrvId = AppConstant.AIServerID
                }
            };
        }

        /// <summary>
        /// Get AttributeSettingItem property IsChecked
        /// </summary>
        /// <param name="attributes"></param>
        /// <param name="attribute"></param>
        /// <param name="objType"></param>
        private static bool GetAttributeCheckedValue(List<string> attributes, string attribute, int objType)
        {
            // Without a list from the user, every attribute counts as checked; otherwise
            // membership decides, case-sensitively.
            if (attributes != null)
            {
                return attributes.Contains(attribute);
            }
            return true;
        }

        /// <summary>
        /// Read AttributeSetting.xml to take data config
        /// </summary>
        /// <returns>List attributes is saved</returns>
        public static List<AttributeSettingItem> ReadAttbWithXMLFile()
        {
            // Loads the saved attribute list, or builds 23 checked defaults when the file does not
            // exist. A file that cannot be read or parsed is logged and gives an empty list, not
            // the defaults.
            var fileName = GetAttributesConfigDirectory() + @"\DraroDexAttributeSetting.xml";
            var listAttritube = new List<AttributeSettingItem>();
            try
            {
                if (File.Exists(fileName))
                {
                    var mySerializer = new XmlSerializer(typeof(List<AttributeSettingItem>));
                    using (var stream = File.OpenRead(fileName))
                    {
                        listAttritube = (List<AttributeSettingItem>)mySerializer.Deserialize(stream);
                        // Add the "hat" attribute when an older settings file lacks it
                        if (!listAttritube.Any(x => x.Name.Contains("hat")))
                        {
                            // The new hat item goes right after the first item whose name contains
                            // 'hair' and copies its checked state; with no such item, a checked
                            // hat is appended. Matching is by substring, so any name containing
                            // 'hat' counts as present.
                            var attribute = listAttritube.Where(x => x.Name.Contains("hair")).FirstOrDefault();
                            var index = listAttritube.IndexOf(attribute);
                            if (attribute != null)
                            {
                                listAttritube.Insert(index + 1, new AttributeSettingItem()
                                {
                                    Display = Resources.Hat,
                                    IsChecked = attribute.IsChecked,
                                    Name = @"hat",
                                    Type = (int)Constants.AttributeType.People
                                });
                            }
                            else
                            {
                                listAttritube.Add(new AttributeSettingItem { Display = Resources.Hat, IsChecked = true, Name = "hat", Type = (int)Constants.AttributeType.People });
                            }
                        }
                        stream.Close();
                    }
                }
                else
                {
                    // Defaults in display order: 2 face, 12 people, 3 vehicle and 6 LPR items, the
                    // same set and order that LoadAttributeSettings builds.
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.Age, IsChecked = true, Name = "age", Type = (int)Constants.AttributeType.Face });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.Gender, IsChecked = true, Name = "gender", Type = (int)Constants.AttributeType.Face });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.Gender, IsChecked = true, Name = "gender", Type = (int)Constants.AttributeType.People });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.Age, IsChecked = true, Name = "age", Type = (int)Constants.AttributeType.People });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.Hair, IsChecked = true, Name = "hair", Type = (int)Constants.AttributeType.People });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.Hat, IsChecked = true, Name = "hat", Type = (int)Constants.AttributeType.People });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.Top, IsChecked = true, Name = "top", Type = (int)Constants.AttributeType.People });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.Bottom, IsChecked = true, Name = "bottom", Type = (int)Constants.AttributeType.People });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.SunGlasses, IsChecked = true, Name = "sunglasses", Type = (int)Constants.AttributeType.People });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.Beard, IsChecked = true, Name = "beard", Type = (int)Constants.AttributeType.People });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.Mask, IsChecked = true, Name = "mask", Type = (int)Constants.AttributeType.People });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.Bag, IsChecked = true, Name = "bag", Type = (int)Constants.AttributeType.People });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.Shoes, IsChecked = true, Name = "shoes", Type = (int)Constants.AttributeType.People });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.MovingDirectionText, IsChecked = true, Name = "movingdirection", Type = (int)Constants.AttributeType.People });
                    //Doesn't support move in for Vehicle
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.VehicleType, IsChecked = true, Name = "type", Type = (int)Constants.AttributeType.Vehicle });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.LPRVehicleColorTitle, IsChecked = true, Name = "color", Type = (int)Constants.AttributeType.Vehicle });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.MovingDirectionText, IsChecked = true, Name = "movingdirection", Type = (int)Constants.AttributeType.Vehicle });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.CountryState, IsChecked = true, Name = "countrystates", Type = (int)Constants.AttributeType.LPR });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.MovingDirectionText, IsChecked = true, Name = "movingdirection", Type = (int)Constants.AttributeType.LPR });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.VehicleType, IsChecked = true, Name = "type", Type = (int)Constants.AttributeType.LPR });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.LPRVehicleColorTitle, IsChecked = true, Name = "color", Type = (int)Constants.AttributeType.LPR });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.VehicleBrandModelLabel, IsChecked = true, Name = "brandmodel", Type = (int)Constants.AttributeType.LPR });
                    listAttritube.Add(new AttributeSettingItem { Display = Resources.OwnerLabel, IsChecked = true, Name = "owner", Type = (int)Constants.AttributeType.LPR });
                }

            }
            catch (Exception ex)
            {
                Common.Logs.Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return listAttritube;
        }

        /// <summary>
        /// Load data for plugin MEP
        /// </summary>
        public static List<AttributeSettingItem> LoadAttributeSettings()
        {
            // Builds the same 23 items as the defaults in ReadAttbWithXMLFile, with each IsChecked
            // taken from the current user's available-attribute list of that type. With no
            // signed-in user the list stays empty.
            var lsAttributeSettingDB = new List<AttributeSettingItem>();
            try
            {
                if (DraroDexFactory.CurrentUser != null)
                {
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.Age,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailableFaceAttributes, "age", (int)Constants.AttributeType.Face),
                        Name = "age",
                        Type = (int)Constants.AttributeType.Face
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.Gender,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailableFaceAttributes, "gender", (int)Constants.AttributeType.Face),
                        Name = "gender",
                        Type = (int)Constants.AttributeType.Face
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.Gender,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailablePeopleAttributes, "gender", (int)Constants.AttributeType.People),
                        Name = "gender",
                        Type = (int)Constants.AttributeType.People
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.Age,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailablePeopleAttributes, "age", (int)Constants.AttributeType.People),
                        Name = "age",
                        Type = (int)Constants.AttributeType.People
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.Hair,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailablePeopleAttributes, "hair", (int)Constants.AttributeType.People),
                        Name = "hair",
                        Type = (int)Constants.AttributeType.People
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.Hat,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailablePeopleAttributes, "hat", (int)Constants.AttributeType.People),
                        Name = "hat",
                        Type = (int)Constants.AttributeType.People
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.Top,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailablePeopleAttributes, "top", (int)Constants.AttributeType.People),
                        Name = "top",
                        Type = (int)Constants.AttributeType.People
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.Bottom,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailablePeopleAttributes, "bottom", (int)Constants.AttributeType.People),
                        Name = "bottom",
                        Type = (int)Constants.AttributeType.People
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.SunGlasses,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailablePeopleAttributes, "sunglasses", (int)Constants.AttributeType.People),
                        Name = "sunglasses",
                        Type = (int)Constants.AttributeType.People
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.Beard,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailablePeopleAttributes, "beard", (int)Constants.AttributeType.People),
                        Name = "beard",
                        Type = (int)Constants.AttributeType.People
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.Mask,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailablePeopleAttributes, "mask", (int)Constants.AttributeType.People),
                        Name = "mask",
                        Type = (int)Constants.AttributeType.People
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.Bag,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailablePeopleAttributes, "bag", (int)Constants.AttributeType.People),
                        Name = "bag",
                        Type = (int)Constants.AttributeType.People
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.Shoes,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailablePeopleAttributes, "shoes", (int)Constants.AttributeType.People),
                        Name = "shoes",
                        Type = (int)Constants.AttributeType.People
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.MovingDirectionText,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailablePeopleAttributes, "movingdirection", (int)Constants.AttributeType.People),
                        Name = "movingdirection",
                        Type = (int)Constants.AttributeType.People
                    });
                    //Doesn't support move in for Vehicle
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.VehicleType,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailableVehicleAttributes, "type", (int)Constants.AttributeType.Vehicle),
                        Name = "type",
                        Type = (int)Constants.AttributeType.Vehicle
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.LPRVehicleColorTitle,//It's change from vehiclecolor to color
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailableVehicleAttributes, "color", (int)Constants.AttributeType.Vehicle),
                        Name = "color",
                        Type = (int)Constants.AttributeType.Vehicle
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.MovingDirectionText,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailableVehicleAttributes, "movingdirection", (int)Constants.AttributeType.Vehicle),
                        Name = "movingdirection",
                        Type = (int)Constants.AttributeType.Vehicle
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.CountryState,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailableLPRAttributes, "countrystates", (int)Constants.AttributeType.LPR),
                        Name = "countrystates",
                        Type = (int)Constants.AttributeType.LPR
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.MovingDirectionText,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailableLPRAttributes, "movingdirection", (int)Constants.AttributeType.LPR),
                        Name = "movingdirection",
                        Type = (int)Constants.AttributeType.LPR
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.VehicleType,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailableLPRAttributes, "type", (int)Constants.AttributeType.LPR),
                        Name = "type",
                        Type = (int)Constants.AttributeType.LPR
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.LPRVehicleColorTitle,//It's change from vehiclecolor to color
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailableLPRAttributes, "color", (int)Constants.AttributeType.LPR),
                        Name = "color",
                        Type = (int)Constants.AttributeType.LPR
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.VehicleBrandModelLabel,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailableLPRAttributes, "brandmodel", (int)Constants.AttributeType.LPR),
                        Name = "brandmodel",
                        Type = (int)Constants.AttributeType.LPR
                    });
                    lsAttributeSettingDB.Add(new AttributeSettingItem
                    {
                        Display = Resources.OwnerLabel,
                        IsChecked = GetAttributeCheckedValue(DraroDexFactory.CurrentUser.AvailableLPRAttributes, "owner", (int)Constants.AttributeType.LPR),
                        Name = "owner",
                        Type = (int)Constants.AttributeType.LPR
                    });
                }
            }
            catch (Exception ex)
            {
                Common.Logs.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
            return lsAttributeSettingDB;
        }

        /// <summary>
        /// Migration of attribute setting
        /// </summary>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public static List<string> MigrateAttributeSetting(List<string> attributes)
        {
            // Renames four old attribute names and keeps all others, with order and duplicates
            // kept; ['vehiclecolor', 'age'] becomes ['color', 'age']. A null list throws.
            var newAttributeSettings = new List<string>();
            foreach (var item in attributes)
            {
                switch (item)
                {
                    case "vehiclecolor":
                        newAttributeSettings.Add("color");
                        break;
                    case "vehicletype":
                        newAttributeSettings.Add("type");
                        break;
                    case "countrystate":
                        newAttributeSettings.Add("countrystates");
                        break;
                    case "direction":
                        newAttributeSettings.Add("movingdirection");
                        break;
                    default:
                        newAttributeSettings.Add(item);
                        break;
                }
            }
            return newAttributeSettings;
        }

        /// <summary>
        /// Migration of attribute setting
        /// </summary>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public static List<AttributeSettingItem> MigrateAttributeSetting(List<AttributeSettingItem> attributes)
        {
            // Renamed items are new objects with the new name and a localized display text,
            // keeping IsChecked and Type; all other items are the same instances, not copies.
            var newAttributeSettings = new List<AttributeSettingItem>();
            foreach (var item in attributes)
            {
                switch (item.Name)
                {
                    case "vehiclecolor":
                        newAttributeSettings.Add(new AttributeSettingItem()
                        {
                            Name = "color",
                            Display = Resources.VehicleColorTitle,
                            IsChecked = item.IsChecked,
                            Type = item.Type
                        });
                        break;
                    case "vehicletype":
                        newAttributeSettings.Add(new AttributeSettingItem()
                        {
                            Name = "type",
                            Display = Resources.VehicleType,
                            IsChecked = item.IsChecked,
                            Type = item.Type
                        });
                        break;
                    case "countrystate":
                        newAttributeSettings.Add(new AttributeSettingItem()
                        {
                            Name = "countrystates",
                            Display = Resources.CountryState,
                            IsChecked = item.IsChecked,
                            Type = item.Type
                        });
                        break;
                    case "direction":
                        newAttributeSettings.Add(new AttributeSettingItem()
                        {
                            Name = "movingdirection",
                            Display = Resources.MovingDirectionText,
                            IsChecked = item.IsChecked,
                            Type = item.Type
                        });
                        break;
                    default:
                        newAttributeSettings.Add(item);
                        break;
                }
            }
            return newAttributeSettings;
        }

        /// <summary>
        /// Get resource for attribute name
        /// </summary>
        /// <param name="attributeName">Attribute name</param>
        /// <returns>Data resource</returns>
        public static string GetResourceByAttributeName(string attributeName)
        {
            // Unknown names, including old names such as 'vehiclecolor', are returned unchanged.
            var attributeText = attributeName;
            switch (attributeName)
            {
                case "age":
                    attributeText = Resources.Age;
                    break;
                case "gender":
                    attributeText = Resources.Gender;
                    break;
                case "hair":
                    attributeText = Resources.Hair;
                    break;
                case "hat":
                    attributeText = Resources.Hat;
                    break;
                case "top":
                    attributeText = Resources.Top;
                    break;
                case "bottom":
                    attributeText = Resources.Bottom;
                    break;
                case "sunglasses":
                    attributeText = Resources.SunGlasses;
                    break;
                case "beard":
                    attributeText = Resources.Beard;
                    break;
                case "mask":
                    attributeText = Resources.Mask;
                    break;
                case "bag":
                    attributeText = Resources.Bag;
                    break;
                case "shoes":
                    attributeText = Resources.Shoes;
                    break;
                case "movingdirection":
                    attributeText = Resources.MovingDirectionText;
                    break;
                case "type":
                    attributeText = Resources.VehicleType;
                    break;
                case "color":
                    attributeText = Resources.LPRVehicleColorTitle;
                    break;
                case "countrystates":
                    attributeText = Resources.CountryState;
                    break;
                case "brandmodel":
                    attributeText = Resources.VehicleBrandModelLabel;
                    break;
                case "owner":
                    attributeText = Resources.OwnerLabel;
                    break;
                default:
                    attributeText = attributeName;
                    break;
            }
            return attributeText;
        }

        /// <summary>
        /// Save AttributeSetting data to XML 
        /// </summary>
        /// <param name="attributeSetting">Data is update</param>
        /// <param name="saveResult">Check save success</param>
        public static void SaveAttributeSettingToXMLFile(AttributeSetting attributeSetting, ref bool saveResult)
        {
            try
            {
                // saveResult is cleared first, so every early exit and every failure reports
                // false.
                saveResult = false;
                // Items are saved in the order LPR, vehicle, people, face, and the file holds them
                // in that order.
                var attributeSettingItems = attributeSetting.LPRAttributeSettings.Concat(attributeSetting.VehicleAttributeSettings).Concat(attributeSetting.PeopleAttributeSettings).Concat(attributeSetting.FaceAttributeSettings).ToList();
                // The Yes/No confirmation is shown on every call, even when no group changed; the
                // answer matters only when deletion is needed.
                var result = MessageBoxHub.ShowMesBoxUI2(Properties.Resources.AttributeSettingConfirmMessage.Replace(@"&amp;#10;", Environment.NewLine) ?? "", string.Empty, Constants.MessageLayoutType.YesNoLayout).GetValueOrDefault();

                var isConfirmDelete = false;
                // A group counts as changed when there are no old settings, or when an old item of
                // that type has a same-named new item with a different IsChecked. movingdirection
                // is ignored for people and vehicles and owner for LPR, so toggling only those
                // never triggers deletion.
                var isPeopleChangeData = AIPluginViewModel.OldAttributeSettings == null || AIPluginViewModel.OldAttributeSettings != null && AIPluginViewModel.OldAttributeSettings.Any(x => ((int)Constants.AttributeType.People).Equals(x.Type) && attributeSetting.PeopleAttributeSettings.Any(n => n.Name.Equals(x.Name) && !n.IsChecked.Equals(x.IsChecked) && !"movingdirection".Equals(x.Name)));//is people change data
                var isVehicleChangeData = AIPluginViewModel.OldAttributeSettings == null || AIPluginViewModel.OldAttributeSettings != null && AIPluginViewModel.OldAttributeSettings.Any(x => ((int)Constants.AttributeType.Vehicle).Equals(x.Type) && attributeSetting.VehicleAttributeSettings.Any(n => n.Name.Equals(x.Name) && !"movingdirection".Equals(x.Name) && !n.IsChecked.Equals(x.IsChecked)));//is vehicle change
                var isLPRChangeData = AIPluginViewModel.OldAttributeSettings == null || AIPluginViewModel.OldAttributeSettings != null && AIPluginViewModel.OldAttributeSettings.Any(x => ((int)Constants.AttributeType.LPR).Equals(x.Type) && attributeSetting.LPRAttributeSettings.Any(n => n.Name.Equals(x.Name) && !"owner".Equals(x.Name) && !n.IsChecked.Equals(x.IsChecked)));//is LPR change
                var deleteSuccess = 0;
                var deleteFailure = 0;

                // Watchlist deletion runs only for changed groups and only after a Yes. It runs
                // synchronously on the UI thread, so the counts and isConfirmDelete are final
                // before the checks below.
                if (isPeopleChangeData || isVehicleChangeData || isLPRChangeData)
                {
                    if (result)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            isConfirmDelete = true;
                            //Delete watchlist when People, Vehicle and LPR changed
                            if (isPeopleChangeData)
                            {
                                AIPluginViewModel.DeletePeopleWatchlist(ref deleteSuccess, ref deleteFailure);
                            }
                            if (isVehicleChangeData)
                            {
                                AIPluginViewModel.DeleteVehicleWatchlist(ref deleteSuccess, ref deleteFailure);
                            }
                            if (isLPRChangeData)
                            {
                                AIPluginViewModel.DeleteLPRWatchlist(ref deleteSuccess, ref deleteFailure);
                            }
                        }));
                    }
                }

                var mess = string.Empty;
                if (deleteSuccess > 0)
                {
                    mess += string.Format(Resources.DeleteItemsSuccessMessage, deleteSuccess) + Environment.NewLine;
                }
                if (deleteFailure > 0)
                {
                    mess += string.Format(Resources.DeleteItemsFailureMessage, deleteFailure);
                }
                //Change attribute that related to Reopen Event Monitor
                if (!(isPeopleChangeData || isVehicleChangeData || isLPRChangeData) || ((isPeopleChangeData
                    || isVehicleChangeData
                    || isLPRChangeData) && isConfirmDelete))
                {
                    //At End, Update AttributeSettings
                    AIPluginViewModel.AttributeSettings = attributeSettingItems;
                    // When items were deleted, the counts are shown with the note about reopening
                    // the monitor; otherwise a plain reopen message is shown.
                    if (!string.IsNullOrEmpty(mess))
                    {
                        MessageBoxHub.Show(mess, string.Empty, Constants.MessageLayoutType.OKLayout, Resources.ReopenEventMonitorMessage);
                    }
                    else
                    {
                        MessageBoxHub.Show(Resources.ReopenDraroDexMessage, string.Empty, Constants.MessageLayoutType.OKLayout);
                    }
                    // Saving happens when no group changed, or when a group changed and deletion
                    // was confirmed; declining leaves the file, the user's lists and saveResult
                    // unchanged. Each available list keeps only the checked names of its type, so
                    // checked people items hat and bag give ['hat', 'bag'].
                    DraroDexFactory.CurrentUser.AvailableFaceAttributes = attributeSetting.FaceAttributeSettings.Where(x => x.IsChecked && x.Type == (int)Constants.AttributeType.Face).Select(x => x.Name).ToList();
                    DraroDexFactory.CurrentUser.AvailablePeopleAttributes = attributeSetting.PeopleAttributeSettings.Where(x => x.IsChecked && x.Type == (int)Constants.AttributeType.People).Select(x => x.Name).ToList();
                    DraroDexFactory.CurrentUser.AvailableVehicleAttributes = attributeSetting.VehicleAttributeSettings.Where(x => x.IsChecked && x.Type == (int)Constants.AttributeType.Vehicle).Select(x => x.Name).ToList();
                    DraroDexFactory.CurrentUser.AvailableLPRAttributes = attributeSetting.LPRAttributeSettings.Where(x => x.IsChecked && x.Type == (int)Constants.AttributeType.LPR).Select(x => x.Name).ToList();

                    var configFile = GetAttributesConfigDirectory() + @"\DraroDexAttributeSetting.xml";
                    var writer = new XmlSerializer(attributeSettingItems.GetType());
                    if (File.Exists(configFile))
                    {
                        File.Delete(configFile);
                    }

                    using (var file = new FileStream(configFile, FileMode.Create))
                    {
                        writer.Serialize(file, attributeSettingItems);
                    }
                    saveResult = true;
                }
            }
            catch (Exception ex)
            {
                Common.Logs.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
                saveResult = false;
            }
        }

        /// <summary>
        /// Generate OCR Watlist Name
        /// </summary>
        /// <param name="nameIndex"></param>
        /// <param name="numberCount"></param>
        /// <returns></returns>
        public static string GenerateOCRWatchListName(int nameIndex, int numberCount)
        {
            // Same numbering scheme as the other watchlist names, with the OCR resource prefix.
            var ocrName = string.Format("{0} {1}", Resources.SuspiciousOCRWatchlistName, (nameIndex + 1).ToString().PadLeft(2, '0'));
            if (numberCount > 0)
                ocrName = string.Format("{0}_{1}", ocrName, numberCount);

            return ocrName;
        }

        /// <summary>
        /// Validate csv file to read license plate data
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <param name="isValidData">IsValid data</param>
        /// <returns>valid file path</returns>
        public static string ReadCSVImportOCR(string filePath, ref bool isValidData)
        {
            try
            {
                // Same flow as ReadCSVImportLPR for a one-column file: the existence and
                // line-count checks, a header of exactly one field whose text is not compared,
                // then a copy of column 0 with blank rows dropped. The copy uses the same
                // day-named license_plate_ temp file as the LPR import.
                var fileinvalid = Resources.DataImportInvalid + Environment.NewLine;
                var columnsCount = 1; //Check columns count

                //Check columns header
                var lstHeaderColumns = new string[]
                {
                    "License Plate"
                };

                if (File.Exists(filePath))
                {
                    var numberLines = System.IO.File.ReadAllLines(filePath);
                    if (numberLines.Length <= 1)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            MessageBoxHub.ShowBasicDialog(Resources.NoDataImportMessage,
                                Resources.OCRCodeTitle, Constants.MessageLayoutType.OKLayout);
                        }));
                        return null;
                    }
                }
                else
                {
                    return null;
                }

                //Validate OCR Import CSV file
                using (var reader = new StreamReader(filePath))
                {
                    var headerValues = reader.ReadLine().Split(',');

                    // Only the field count is checked, so any single header text passes.
                    if (headerValues.Length != 1)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() => { ShowMessageCheckValidOCRData(Resources.DataInputFileInvalid); }));
                        return null;
                    }
                }

                //Copy columns to new csv, ignore empty column
                var targetFilePath = string.Format(@"{0}\{1}{2}{3}", Path.GetTempPath(), "license_plate_", DateTime.Today.ToString("MM-dd-yyyy"), ".csv");
                var columnsToCopy = new List<int>() { 0 };
                var columnWithEmpty = new List<int>();
                CopyColumnsToCsv(filePath, targetFilePath, columnsToCopy, columnWithEmpty, columnsCount);
                return targetFilePath;
            }
            catch (IOException)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => { ShowMessageCheckValidOCRData(Resources.FileIsUsedByAnotherProcess); }));
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Same as ShowMessageCheckValidLPRData, but titled with the OCR code resource.
        /// </summary>
        private static void ShowMessageCheckValidOCRData(string strMessage, string strMessage2 = "")
        {
            if (!string.IsNullOrEmpty(strMessage))
            {
                MessageBoxHub.ShowBasicDialog(strMessage,
                    Resources.OCRCodeTitle, Constants.MessageLayoutType.OKLayout, strMessage2);
            }
        }

        /// <summary>
        /// Generate UI Name
        /// </summary>
        /// <param name="nameIndex"></param>
        /// <param name="numberCount"></param>
        /// <returns></returns>
        public static string GenerateContainerWatchListName(int nameIndex, int numberCount)
        {
            // Same numbering scheme with the container watchlist prefix.
            var ocrName = string.Format("{0} {1}", Resources.SuspiciousContainerWatchlistName, (nameIndex + 1).ToString().PadLeft(2, '0'));
            if (numberCount > 0)
                ocrName = string.Format("{0}_{1}", ocrName, numberCount);

            return ocrName;
        }

        /// <summary>
        /// Read Datetime from CSV and assign in <code>ocrCodes</code>
        /// </summary>
        /// <param name="path">File path</param>
        /// <param name="errList">Item error</param>
        /// <param name="ocrCodes">Read valid Data</param>
        public static void ReadCSVImportFile(string path, ref List<string> errList, ref List<string> ocrCodes)
        {
            // Fills errList and ocrCodes from a one-column CSV, treating row 0 as the header. Row
            // numbers in messages count data rows from 1, so a blank third data row reports 3. A
            // row with any other field count shows one dialog and stops, and the entries already
            // collected are kept.
            using (var parser = new TextFieldParser(@path))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(",");
                var count = 0;
                while (!parser.EndOfData)
                {
                    //Processing row
                    string[] fields = parser.ReadFields();

                    if (fields.Length != 1)
                    {
                        MessageBoxHub.ShowBasicDialog(Properties.Resources.DataInputFileInvalid, Properties.Resources.OCRWatchlist, Constants.MessageLayoutType.OKLayout, string.Empty);
                        return;
                    }

                    if (count > 0)
                    {
                        var text = string.Join("", fields);
                        var mess = string.Empty;

                        if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
                        {
                            mess = string.Format(Resources.BlankErrorMessageOCRImport, count, Resources.OCRCodeTitle);
                            errList.Add(mess);
                        }
                        else if (text.Length > 32)
                        {
                            // The 32-character limit counts the untrimmed text, so surrounding
                            // spaces count toward it, and a code that passes is stored as read.
                            mess = string.Format(Resources.MaxLengthErrorMessageOCRImport, count, Resources.OCRCodeTitle);
                            errList.Add(mess);
                        }
                        else
                        {
                            ocrCodes.Add(text);
                        }
                    }
                    count++;
                }
            }
        }

        /// <summary>
        /// Get color name of certain color
        /// </summary>
        /// <param name="color">color hex</param>
        /// <param name="isLPR"></param>
        public static string GetColorNameByValue(string color, bool isLPR = false)
        {
            // Matching ignores case through ToUpper, so '#fefefe' gives 'white'; unknown codes
            // give an empty string and null throws. The shared gold code returns 'golden' for LPR
            // and 'gold' otherwise.
            switch (color.ToUpper())
            {
                case "#000000":
                    return Constants.ColorValue.black.ToString();
                case "#808080":
                    return Constants.ColorValue.gray.ToString();
                case "#FEFEFE":
                    return Constants.ColorValue.white.ToString();
                case "#C7A167":
                    return Constants.ColorValue.beige.ToString();
                case "#81481F":
                    return Constants.ColorValue.brown.ToString();
                case "#EA5428":
                    return Constants.ColorValue.orange.ToString();
                case "#E18C0B":
                    return isLPR ? Constants.ColorValue.golden.ToString() : Constants.ColorValue.gold.ToString();
                case "#FEFE54":
                    return Constants.ColorValue.yellow.ToString();
                case "#377E22":
                    return Constants.ColorValue.green.ToString();
                case "#0000F4":
                    return Constants.ColorValue.blue.ToString();
                case "#8719CA":
                    return Constants.ColorValue.violet.ToString();
                case "#9400D3":
                    return Constants.ColorValue.purple.ToString();
                case "#FF69B4":
                    return Constants.ColorValue.pink.ToString();
                case "#D00404":
                    return Constants.ColorValue.red.ToString();
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Gets the max camera search configuration.
        /// </summary>
        /// <returns></returns>
        public static int GetMaxCameraSearchConfig()
        {
            // The settings loader never assigns MaximumCameraRegionSelected, so this returns
            // whatever value the settings type starts with.
            var config = GetDraroDexPluginSetting();
            return config.MaximumCameraRegionSelected;
        }

        /// <summary>
        /// Update operational alarm max
        /// </summary>
        /// <returns>Max alarm</returns>
        public static int GetMaxAlarmSelectToUpdate()
        {
            // Registry-backed with a default of 50, which is written when the value is absent; a
            // stored value that is not a number is logged and 50 is returned.
            var maxAlarmUpdate = 50;
            try
            {
                var maxAlarmUpdateConfig = VIGetRegistryValue("MaxAlarmSelectToUpdate");
                if (!String.IsNullOrEmpty(maxAlarmUpdateConfig))
                    maxAlarmUpdate = int.Parse(maxAlarmUpdateConfig);
                else
                    VISetRegistryValue("MaxAlarmSelectToUpdate", maxAlarmUpdate);
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return maxAlarmUpdate;
        }
        /// <summary>
        /// Converts to jpeg format for Analytics.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns></returns>
        public static string CropAnalyticImage(ImageSource source, int x, int y, int width, int height)
        {
            try
            {
                // The rectangle is in source pixels and must lie inside the image; otherwise
                // CroppedBitmap throws and null is returned.
                var croppedBitmap = new CroppedBitmap((BitmapSource)source, new Int32Rect(x, y, width, height));

                // Freezing makes the bitmaps read-only, so they can be used from threads other
                // than the one that created them.
                if (croppedBitmap.CanFreeze) { croppedBitmap.Freeze(); }

                using var memoryStream = new MemoryStream();
                var encoder = new PngBitmapEncoder();

                encoder.Frames.Add(BitmapFrame.Create(croppedBitmap));
                encoder.Save(memoryStream);

                // Decoding the PNG bytes into a BitmapImage at the crop's own width and height
                // gives the BitmapImage type that the encoder helper takes.
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.DecodePixelWidth = width;
                bitmap.DecodePixelHeight = height;
                memoryStream.Flush();
                // The stream must be rewound before EndInit reads it, since encoding left the
                // position at the end.
                memoryStream.Position = 0;
                bitmap.StreamSource = memoryStream;
                bitmap.EndInit();
                if (bitmap.CanFreeze) { bitmap.Freeze(); }

                //Return the stream converted to a Base64 String
                return BaseViewModel.ToBase64String(bitmap, System.Drawing.Imaging.ImageFormat.Jpeg);

            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        #region "Compare TimeSpan"
        /// <summary>
        /// Compares endTime to startTime, comparison ignore seconds and milliseconds
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns>
        /// Returns LessThan 0 when endTime is earlier than or the same than startTime
        /// Returns Greater than 0 when endTime is later startTime
        /// </returns>
        public static int CompareTimeSpan(TimeSpan startTime, TimeSpan endTime)
        {
            // Hours and Minutes drop days, seconds and anything smaller, so 08:30:59 and 08:30:00
            // compare equal and a span of 1 day 2 hours counts as 02:00. TimeSpan.Compare(start,
            // end) gives -1 when start is earlier, 0 when equal to the minute, and 1 when start is
            // later.
            var startTimeToMinute = new TimeSpan(startTime.Hours, startTime.Minutes, 0);
            var endTimeToMinute = new TimeSpan(endTime.Hours, endTime.Minutes, 0);

            return TimeSpan.Compare(startTimeToMinute, endTimeToMinute);
        }

        #endregion


        /// <summary>
        /// Gets the client request.
        /// </summary>
        /// <param name="server">The server connection.</param>
        /// <returns></returns>
        public static DefaultClientApi GetClientRequest(ServerConnectionModel server)
        {
            try
            {
                // Needs a server whose version is neither empty nor '-'; otherwise null. HTTP wins
                // when both protocols are checked, and with neither checked the result is null.
                if (server != null)
                {
                    if (server != null && !string.IsNullOrEmpty(server.Version) && server.Version != "-")
                    {
                        var ipAddress = server.IPAddress;
                        // Both ports are parsed with int.Parse even though only one is used, so
                        // non-numeric text in either is logged and gives null.
                        var httpPort = !string.IsNullOrEmpty(server.HttpPort) ? int.Parse(server.HttpPort) : 0;
                        var httpsPort = !string.IsNullOrEmpty(server.HttpsPort) ? int.Parse(server.HttpsPort) : 0;
                        var username = server.Username;
                        var password = server.Password;
                        var version = server.Version;
                        var httpCheck = server.HttpCheck;
                        var httpsCheck = server.HttpsCheck;

                        var httpProtocol = string.Empty;
                        var port = 0;
                        if (httpCheck)
                        {
                            port = httpPort;
                            httpProtocol = "http";

                        }
                        else if (httpsCheck)
                        {
                            port = httpsPort;
                            httpProtocol = "https";

                        }

                        // The client targets base path 'ai', and its TimeOut is set to 30000.
                        if (!string.IsNullOrEmpty(httpProtocol))
                            return new DefaultClientApi(httpProtocol, ipAddress, port, "ai", username, password, version) { TimeOut = 30000 };
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        public static Constants.ObjectType GetObjectType(object objectConvert)
        {
            // Null gives None, and so does any type not listed; a subclass of a listed type
            // matches that type's case.
            if (objectConvert == null) return Constants.ObjectType.None;

            var result = Constants.ObjectType.None;
            switch (objectConvert)
            {
                case System.Windows.Controls.Button:
                    result = Constants.ObjectType.Button;
                    break;
                case System.Windows.Controls.MenuItem:
                    result = Constants.ObjectType.MenuItem;
                    break;
                case Border:
                    result = Constants.ObjectType.Border;
                    break;
                case System.Windows.Controls.Image:
                    result = Constants.ObjectType.Image;
                    break;
                case Grid:
                    result = Constants.ObjectType.Grid;
                    break;
                default:
                    result = Constants.ObjectType.None;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Get gender resource from API with value null = not set value
        /// </summary>
        /// <param name="gender"></param>
        /// <returns></returns>
        public static string GetGenderResource(string gender)
        {
            // Exact lowercase match; anything else, null included, gives an empty string.
            return gender switch
            {
                "male" => Resources.Male,
                "female" => Resources.Female,
                _ => string.Empty,
            };
        }

        /// <summary>
        /// Expies the environment variables.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public static string ExpandEnvironmentVariables(string path)
        {
            return Environment.ExpandEnvironmentVariables(path);
        }

        /// <summary>
        /// Is newer version
        /// </summary>
        /// <param name="local">version local</param>
        /// <param name="server">version server</param>
        /// <param name="isEquals">is equal</param>
        /// <returns>
        /// true/false compare version
        /// </returns>
        public static bool IsNewerVersion(string local, string server, bool isEquals = false)
        {
            try
            {
                if (local == null || server == null)
                    return false;

                var localVersion = new Version(local);
                var serverVersion = new Version(server);
                var localNumberVersion = localVersion.Major * 1000000000L + localVersion.Minor * 1000000L + localVersion.Build * 1000L + localVersion.Revision;
                var serverNumberVersion = serverVersion.Major * 1000000000L + serverVersion.Minor * 1000000L + serverVersion.Build * 1000L + serverVersion.Revision;

                //return server <= local
                if (isEquals)
                    return serverNumberVersion >= localNumberVersion;

                return serverNumberVersion > localNumberVersion;
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        /// <summary>
        /// Deletes the temporary file.
        /// </summary>
        public static void DeleteTempFile()
        {
            try
            {
                // Removes three fixed file names from the system temp folder. A missing file is
                // skipped, and each failure is logged on its own by DeleteFile.
                var tempPath = System.IO.Path.GetTempPath();
                DeleteFile(System.IO.Path.Combine(tempPath, "detect_face.bmp"));
                DeleteFile(System.IO.Path.Combine(tempPath, "detect_face_select.bmp"));
                DeleteFile(System.IO.Path.Combine(tempPath, "detect_face_area.bmp"));
            }
            catch (Exception ex)
            {
                WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        private static void DeleteFile(string filename)
        {
            try
            {
                if (!string.IsNullOrEmpty(filename) && File.Exists(filename)) File.Delete(filename);
            }
            catch (Exception ex)
            {
                WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        #region Text formating

        /// <summary>
        /// Removes characters that are not shown on the UI
        /// </summary>
        /// <param name="textFomat"></param>
        /// <returns>The text without those characters</returns>
        public static string ArabicFomatString(string textFomat)
        {
            var arabicTextFomated = string.Empty;
            // The {0} placeholder of a resource format string is removed as a whole, and each of
            // * ' " < > @ is removed wherever it occurs.
            var removeCharInArabicText = "\\{0\\}|[*'\"<>@]";
            arabicTextFomated = Regex.Replace(textFomat, removeCharInArabicText, "", RegexOptions.IgnoreCase);
            return arabicTextFomated;
        }

        #endregion

        public static List<TimeHeader> GroupTimeBySameTime(List<TimeHeader> listTime)
        {
            var listTimeGroup = new List<TimeHeader>();
            // The first item is read unconditionally, so the list must not be empty. Items are
            // changed in place and returned in the same order in a new list; the first item is
            // left as it is.
            var preTime = listTime[0];
            listTimeGroup.Add(preTime);
            for (var i = 1; i <= listTime.Count - 1; i++)
            {
                // When an item has the same StringDate as the one before it, it loses its header,
                // shifts left by 10 with width 170, and takes Id previous + 2. A new date gets Id
                // previous + 1 and width 160. Starting from Id 5 with dates A, A, B, the Ids
                // become 5, 7, 8.
                if (listTime[i].StringDate.Equals(preTime.StringDate))
                {
                    listTime[i].Header = string.Empty;
                    listTime[i].ItemMargin = new Thickness(-10, 0, 0, 0);
                    listTime[i].ItemWidth = 170;
                    listTime[i].Id = preTime.Id + 2;
                }
                else
                {
                    listTime[i].Id = preTime.Id + 1;
                    listTime[i].ItemMargin = new Thickness(0);
                    listTime[i].ItemWidth = 160;
                }

                listTimeGroup.Add(listTime[i]);
                preTime = listTime[i];
            }

            return listTimeGroup;
        }


        /// <summary>
        /// Gets the users agree free text search.
        /// </summary>
        public static UsersAgreeSearchFreeText GetUsersAgreeSearchFreeText()
        {
            UsersAgreeSearchFreeText usersAgree = null;

            // The file lives in the configured temp directory. A missing file gives null, and an
            // invalid one throws from the serializer to the caller.
            var configFile = GetTemproraryFileDirectory() + @"\UsersAgreeSearchFreeText.xml";
            if (!File.Exists(configFile))
            {
                return usersAgree;
            }
            var mySerializer = new XmlSerializer(typeof(UsersAgreeSearchFreeText));
            using (var stream = File.OpenRead(configFile))
            {
                usersAgree = (UsersAgreeSearchFreeText)mySerializer.Deserialize(stream);
                stream.Close();
            }
            return usersAgree;
        }

        /// <summary>
        /// Saves the users agree search free text.
        /// </summary>
        /// <param name="userAgree">The user agree.</param>
        /// <returns></returns>
        public static bool SaveUsersAgreeSearchFreeText(UsersAgreeSearchFreeText userAgree)
        {
            // Deletes and rewrites the whole file. It returns true whenever no exception escapes,
            // and nothing here catches exceptions.
            var configFile = GetTemproraryFileDirectory() + @"\UsersAgreeSearchFreeText.xml";
            var writer = new XmlSerializer(userAgree.GetType());
            if (File.Exists(configFile))
            {
                File.Delete(configFile);
            }

            using (var file = new FileStream(configFile, FileMode.Create))
            {
                writer.Serialize(file, userAgree);
            }
            return true;
        }

        /// <summary>
        /// Method use make messenger
        /// </summary>
        /// <param name="intAddItemSuccess"></param>
        /// <param name="intAddItemFailure"></param>
        /// <param name="intUpdateItemSuccess"></param>
        /// <param name="intUpdateItemFailure"></param>
        /// <param name="intDeleteSuccess"></param>
        /// <param name="intDeleteFailure"></param>
        /// <returns></returns>
        public static string UpdateMes(int intAddItemSuccess = 0, int intAddItemFailure = 0,
            int intUpdateItemSuccess = 0, int intUpdateItemFailure = 0,
            int intDeleteSuccess = 0, int intDeleteFailure = 0)
        {
            // Appends a formatted line for each positive count in a fixed order: add success, add
            // failure, update success, update failure, delete success, delete failure. Every line
            // except the delete-failure line ends with a newline, so (2,0,0,0,0,1) gives the
            // add-success line, a newline, then the delete-failure line. All zeros give an empty
            // string.
            var strResultMessage = string.Empty;
            //Some people with ages already exist in watchlist and will be removed first before being added. (<count> Item success)
            if (intAddItemSuccess > 0)
            {
                strResultMessage += string.Format(Resources.AddItemsSuccessMessage, intAddItemSuccess) + Environment.NewLine;
            }
            //Some people with about to be added already exists in watchlist and will be ignored. (<count_3> Item ignore)
            if (intAddItemFailure > 0)
            {
                strResultMessage += string.Format(Resources.AddItemsFailureMessage, intAddItemFailure) + Environment.NewLine;
            }
            //<count_1> item updated +-same as above
            if (intUpdateItemSuccess > 0)
            {
                strResultMessage += string.Format(Resources.UpdateItemsSuccessMessage, intUpdateItemSuccess) + Environment.NewLine;
            }
            //Some items cannot be updated...
            if (intUpdateItemFailure > 0)
            {
                strResultMessage += string.Format(Resources.UpdateItemsFailureMessage, intUpdateItemFailure) + Environment.NewLine;
            }
            //<count_2> items deleted
            if (intDeleteSuccess > 0)
            {
                strResultMessage += string.Format(Resources.DeleteItemsSuccessMessage, intDeleteSuccess) + Environment.NewLine;
            }
            //Some items cannot be deleted...
            if (intDeleteFailure > 0)
            {
                strResultMessage += string.Format(Resources.DeleteItemsFailureMessage, intDeleteFailure);
            }
            return strResultMessage;
        }

        public static string GetDirectionTranslationWord(string key)
        {
            // Same position keys as GetTranslationWord, mapped to direction wording instead. Other
            // keys are title-cased, and null throws.
            switch (key)
            {
                case "upper-left-corner":
                    return Resources.LeftUpDirectionValue;
                case "middle-left":
                    return Resources.LeftDirectionValue;
                case "lower-left-corner":
                    return Resources.LeftDownDirectionValue;
                case "top-middle":
                    return Resources.UpDirectionValue;
                case "bottom-middle":
                    return Resources.DownDirectionValue;
                case "upper-right-corner":
                    return Resources.RightUpDirectionValue;
                case "middle-right":
                    return Resources.RightDirectionValue;
                case "lower-right-corner":
                    return Resources.RightDownDirectionValue;
                default:
                    return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(key);
            }
        }

        /// <summary>
        /// Check that the input does not consist only of wildcards (* or %).
        /// </summary>
        /// <param name="textInput">The input string to check.</param>
        /// <returns>True if the input is empty or is not made up of wildcards only; otherwise, false.</returns>
        public static bool IsValidWildcards(string textInput)
        {
            // '**' and '%' are rejected, while '*a' and the empty string are accepted.
            if (string.IsNullOrEmpty(textInput)) return true;
            // Matches a string made up entirely of one or more '*' or '%' characters.
            return !Regex.IsMatch(textInput, @"^[*%]+$");
        }

        /// <summary>
        /// Checks if the operating system is a 64-bit.
        /// </summary>
        /// <returns>True if the operating system is  64-bit, false otherwise.</returns>
        public static bool IsOperatingSystem64Bit()
        {
            // Reports the bitness of this process, so a 32-bit process on 64-bit Windows gets
            // false.
            return Environment.Is64BitProcess;
        }

        /// <summary>
        /// Gets the version of the Visual C++ Runtime DLL.
        /// </summary>
        /// <param name="dllPath">The path to the DLL file.</param>
        /// <returns>The version of the Visual C++ Runtime DLL as a string, or null if the file does not exist.</returns>
        private static string GetVCRuntimeVersion(string dllPath)
        {
            // FileVersion is the version resource string and can be null when the file has none.
            if (File.Exists(dllPath))
            {
                var fileInfo = FileVersionInfo.GetVersionInfo(dllPath);
                return fileInfo.FileVersion;
            }
            return null;
        }

        /// <summary>
        /// Checks if the specified version string is 14.44 or higher.
        /// </summary>
        /// <param name="versionStr">The version string to check.</param>
        /// <returns>True if the version is 14.44 or higher, false otherwise.</returns>
        private static bool IsVersionVC2022OrNewer(string versionStr)
        {
            if (string.IsNullOrEmpty(versionStr)) return false;
            var versionParts = versionStr.Split('.');
            if (versionParts.Length >= 2)
            {
                int major = Convert.ToInt32(versionParts[0]);
                int minor = Convert.ToInt32(versionParts[1]);
                // Check for version 14.44 VC2022 (or newer)
                if (major > 14) return true;
                if (major == 14 && minor >= 44) return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the Visual C++ 2022 x64 runtime is installed.
        /// </summary>
        /// <returns>True if the Visual C++ 2022 x64 runtime is installed, false otherwise.</returns>
        public static bool IsVC2022x64Installed()
        {
            // The copy of vcruntime140.dll in the system folder stands for the x64 runtime.
            var systemPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "vcruntime140.dll");
            var versionX64 = GetVCRuntimeVersion(systemPath);
            WriteLogFile.LogDebug($"Version x64: {versionX64}, {IsVersionVC2022OrNewer(versionX64)}");
            return IsVersionVC2022OrNewer(versionX64);
        }

        /// <summary>
        /// Checks if the Visual C++ 2022 x86 runtime is installed.
        /// </summary>
        /// <returns>True if the Visual C++ 2022 x86 runtime is installed, false otherwise.</returns>
        public static bool IsVC2022x86Installed()
        {
            var windowsDir = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            // SysWOW64 holds the 32-bit copy on 64-bit Windows. Where that file is absent, the
            // version is null and the check gives false.
            var syswow64Path = Path.Combine(windowsDir, @"SysWOW64", "vcruntime140.dll");
            var versionX86 = GetVCRuntimeVersion(syswow64Path);
            WriteLogFile.LogDebug($"Version x86: {versionX86}, {IsVersionVC2022OrNewer(versionX86)}");
            return IsVersionVC2022OrNewer(versionX86);
        }

        /// <summary>
        /// Install VC Redis if missing
        /// </summary>
        public static void InstallVcRedistIfMissing()
        {
            // Runs on the UI thread. Dispatcher.Invoke returns once the lambda reaches its first
            // await, and the prompt and installers continue there afterwards.
            System.Windows.Application.Current.Dispatcher.Invoke(async () =>
            {
                var checkVCRedis = CheckVCRedisMissing();
                if (checkVCRedis != VCRedistInstallMode.None)
                {
                    var needInstallX64 = checkVCRedis == VCRedistInstallMode.x64 || checkVCRedis == VCRedistInstallMode.Both;
                    // The x86 runtime is offered only when the factory flag allows it, so with the
                    // flag off, a missing x86 runtime alone prompts nothing.
                    var needInstallX86 = DraroDexFactory.ShouldInstallVCRedistX86 && (checkVCRedis == VCRedistInstallMode.x86 || checkVCRedis == VCRedistInstallMode.Both);

                    if (needInstallX64 || needInstallX86)
                    {
                        var isInstall = await MessageBoxHub.ShowAsync(Resources.UpdateVCRestributableMessage,
                        string.Empty, Constants.MessageLayoutType.OKLayout);
                        if (isInstall.Value)
                        {
                            // The session flag and the restart message follow only when every
                            // installer that was started succeeded.
                            if (RunVCRedistInstaller(checkVCRedis, needInstallX64, needInstallX86))
                            {
                                IsVCRedistInstalledInCurrentSession = true;
                                MessageBoxHub.ShowDialog(Resources.ApplicationRestartRequiredMessage);
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Check VC Redist missing
        /// </summary>
        /// <returns>mode VC Redist</returns>
        public static VCRedistInstallMode CheckVCRedisMissing()
        {
            // In a 64-bit process, both runtimes missing gives Both, only x64 missing gives x64,
            // and only x86 missing gives x86. A 32-bit process checks only x86. Everything present
            // gives None.
            var isX64 = IsVC2022x64Installed();
            var isX86 = IsVC2022x86Installed();

            if (IsOperatingSystem64Bit())
            {
                if (!isX64 && !isX86) return VCRedistInstallMode.Both;
                else if (!isX64 && isX86) return VCRedistInstallMode.x64;
                else if (isX64 && !isX86) return VCRedistInstallMode.x86;
            }
            else
            {
                if (!isX86) return VCRedistInstallMode.x86;
            }
            return VCRedistInstallMode.None;
        }

        // Run Visual C++ Redistributable
        public static bool RunVCRedistInstaller(VCRedistInstallMode checkVCRedis,
            bool needInstallX64 = true, bool needInstallX86 = true)
        {
            // Installers are looked up under ExternalTools\VCRedist beside this assembly and run
            // one after the other. &= still runs the second installer after the first fails, and
            // the result is true only if every selected run succeeded.
            var basePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var result = true;

            if (needInstallX64)
            {
                result &= StartInstallerProcess(Path.Combine(basePath, @"ExternalTools\VCRedist\VC_redist.x64.exe"));
            }
            if (needInstallX86)
            {
                result &= StartInstallerProcess(Path.Combine(basePath, @"ExternalTools\VCRedist\vc_redist.x86.exe"));
            }
            return result;
        }

        public static bool StartInstallerProcess(string filePath)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = filePath,
                Arguments = @"",
                Verb = "runas"
            };

            try
            {
                // Waits for the installer to exit. Exit code 0 or 3010 counts as success and any
                // other code as failure; a null process also counts as success, and a start error
                // is logged and gives false.
                var process = Process.Start(startInfo);
                process?.WaitForExit();
                if ((process != null && process.ExitCode != 0 && process.ExitCode != 3010))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        /// <summary>
        /// Convert UTC time to local time
        /// </summary>
        public static DateTime ConvertUTCTimeToLocalTime(DateTime dateConvert)
        {
            //Convert datetime is GMT time
            dateConvert = dateConvert.AddMinutes(TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes);
            // The standard offset is added first, then one more hour when the shifted value falls
            // in local DST. With a base offset of +60 minutes, 10:00 UTC gives 12:00 in summer and
            // 11:00 in winter.
            if (TimeZoneInfo.Local.IsDaylightSavingTime(dateConvert)) dateConvert = dateConvert.AddHours(1);
            return dateConvert;
        }

        /// <summary>
        /// Removes zero-width space characters from the specified string.
        /// </summary>
        /// <param name="input">The string from which to remove zero-width space characters.</param>
        /// <returns>A new string with all zero-width space characters removed.</returns>
        public static string RemoveZeroWidthSpaces(string input)
        {
            // a focused control may hold a single zero-width space
            if ("\u200B".Equals(input))
            {
                input = string.Empty;
            }

            // Null stays null and empty stays empty; otherwise every U+200B is removed, so 'A',
            // U+200B, 'B' gives 'AB'.
            if (string.IsNullOrEmpty(input))
                return input;

            return input.Replace("\u200B", "");
        }

        /// <summary>
        /// Checks if the specified system type is supported.
        /// </summary>
        /// <param name="systemType">The system type to check.</param>
        /// <returns>True if the system type is supported; otherwise, false.</returns>
        public static bool CheckUnsupportedSystemType(Constants.SystemType systemType)
        {
            // Returns true when the type is supported, meaning it is not in the factory's
            // unsupported list; with no list, every type counts as supported.
            if (DraroDexFactory.UnsupportedSystemType != null)
            {
                return !DraroDexFactory.UnsupportedSystemType.Contains(systemType);
            }
            return true;
        }

        /// <summary>
        /// Converts a Bitmap image to a byte array.
        /// </summary>
        /// <param name="bitmap">The Bitmap image to convert.</param>
        /// <returns>A byte array representing the Bitmap image.</returns>
        public static byte[] BitmapToByteArray(Bitmap bitmap)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Encodes in the bitmap's RawFormat, the format it was decoded from, so a bitmap
                // loaded from PNG gives PNG bytes.
                bitmap.Save(ms, bitmap.RawFormat);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Converts a Base64 encoded string to a byte array representing an image.
        /// </summary>
        /// <param name="base64String">The Base64 encoded string.</param>
        /// <returns>A byte array representing the image. Returns null if the conversion fails.</returns>
        public static byte[] Base64ToByteArray(string base64String)
        {
            try
            {
                // Decodes the base64 text, loads it as an image, and re-encodes a Bitmap in its
                // own format. An image that is not a Bitmap, such as a metafile, gives null, and
                // bad input is logged and gives null.
                var bytes = Convert.FromBase64String(base64String);
                using (var ms = new MemoryStream(bytes))
                {
                    // The stream stays open while the image is re-encoded, which GDI+ needs for
                    // images loaded from a stream.
                    ms.Position = 0;
                    if (System.Drawing.Image.FromStream(ms) is Bitmap returnImg)
                    {
                        return BitmapToByteArray(returnImg);
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Finds the first run shaped like yyyy-MM-dd HH:mm:ss anywhere in the text; the shape is
        /// not checked against the calendar.
        /// </summary>
        private static readonly Regex DateRegex = new Regex(@"\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}", RegexOptions.Compiled);
        /// <summary>
        ///  Extracts the date and time from the filename
        /// </summary>
        /// <param name="content">The string to search for the datetime.</param>
        /// <returns> Return Datetime or DateTime.MinValue when error</returns>
        public static DateTime ExtractDatetimeFromGivenString(string content)
        {
            if (string.IsNullOrEmpty(content))
                return DateTime.MinValue;
            var match = DateRegex.Match(content);
            if (match.Success)
            {
                // The exact parse rejects impossible values that the regex let through, such as
                // month 13, which return MinValue. The parsed time is read as UTC and shifted to
                // server time, and stays unchanged when there is no server OS info.
                if (DateTime.TryParseExact(match.Value, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var parsedDateTime))
                {
                    return ConvertUTCTimeToServerTimeDSTLocal(parsedDateTime);
                }
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Checks if any property in the model has a value, excluding the "Cameras" property.
        /// </summary>
        /// <typeparam name="T">The type of the model.</typeparam>
        /// <param name="model">The model instance.</param>
        /// <returns>True if any property has a value, excluding "Cameras"; otherwise, false.</returns>
        public static bool HasFilterSetExcludingCameras<T>(this T model) where T : class
        {
            // Extension method over the public instance properties of the compile-time type T, not
            // the runtime type. Strings count when not blank and collections when not empty, and
            // any other non-null value counts at once, so a value-type property such as an int 0
            // or a bool false makes the result true.
            if (model == null) return false;

            var properties = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public);

            foreach (var prop in properties)
            {
                if (prop.Name.Equals("Cameras", StringComparison.OrdinalIgnoreCase))
                    continue;

                var value = prop.GetValue(model);
                if (value == null) continue;

                // A property named Cameras in any case has already been skipped, and null values
                // never count.
                if (value is string str)
                {
                    if (!string.IsNullOrWhiteSpace(str))
                        return true;
                }
                else if (value is System.Collections.ICollection collection)
                {
                    if (collection.Count > 0)
                        return true;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if the current user has write permission to the specified folder.
        /// </summary>
        /// <param name="folderPath">The full path of the folder to check.</param>
        /// <returns>True if the user has write permission; otherwise, false.</returns>
        public static bool HasWritePermission(string folderPath)
        {
            // Tests by creating and then deleting a randomly named file, so the answer comes from
            // an actual write. A missing folder or any failure gives false.
            if (!Directory.Exists(folderPath))
            {
                return false;
            }

            string testFile = Path.Combine(folderPath, Path.GetRandomFileName());
            try
            {
                using (var fs = File.Create(testFile)) { }
                File.Delete(testFile);
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// JPEG by default, PNG when isDefaultImageType is false; the file is overwritten, and
        /// errors are logged.
        /// </summary>
        public static void SaveWholeImage(BitmapSource imgSource, string imageFileName, bool isDefaultImageType = true)
        {
            try
            {
                BitmapEncoder encoder;
                if (isDefaultImageType)
                    encoder = new JpegBitmapEncoder();
                else
                    encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(imgSource));
                using (var stream = new FileStream(imageFileName, System.IO.FileMode.Create))
                {
                    encoder.Save(stream);
                }
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }


        #region Search history

        /// <summary>
        /// Serializes writers of the history file within this process. Other processes are kept out
        /// only while the file is open, through FileShare.None.
        /// </summary>
        private static readonly object _fileLock = new object();
        /// <summary>
        /// Saves the history search free text.
        /// </summary>
        /// <param name="filePath">Path to the XML file.</param>
        /// <param name="userList">List of UserSearchHistory objects.</param>
        public static void SaveHistorySearchFreeText(string filePath, List<UserSearchHistory> userList)
        {
            lock (_fileLock)
            {
                try
                {
                    // Missing parent folders are created. A bare file name has no directory part
                    // and is written relative to the current directory.
                    var directory = Path.GetDirectoryName(filePath);
                    if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    // The whole document is rebuilt from userList and replaces the file, so users
                    // left out of the list disappear from it; blank history items are dropped, as
                    // the reader does.
                    var root = new XElement("SearchHistoryDatabase");

                    foreach (var user in userList)
                    {
                        var userElement = new XElement("UserSearchHistory",
                            new XElement("UserID", user.UserID)
                        );

                        var historiesElement = new XElement("Histories");

                        foreach (var item in user.Histories)
                        {
                            if (!string.IsNullOrWhiteSpace(item))
                            {
                                historiesElement.Add(new XElement("ItemHistory", item));
                            }
                        }

                        userElement.Add(historiesElement);
                        root.Add(userElement);
                    }

                    var doc = new XDocument(root);
                    // FileMode.Create truncates any previous content.
                    using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        doc.Save(fs);
                    }
                }
                catch (Exception ex) 
                {
                    Common.Logs.Logger.WriteInfo(ex.Message);
                }
            }
        }

        #endregion


        /// <summary>
        /// Convert BitmapSource to JPEG byte array (IMPORTANT FOR SEND API REQUEST)
        /// </summary>
        /// <param name="bitmapSource"></param>
        /// <returns></returns>
        public static byte[] JpgBitmapSourceToByteArray(BitmapSource bitmapSource)
        {
            // Null gives null, and encoding errors are logged and give null.
            if (bitmapSource == null) return null;
            try
            {
                var encoder = new JpegBitmapEncoder();
                encoder.QualityLevel = 90; //without QualityLevel, it only use default QualityLevel 85
                encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                using (var stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    return stream.ToArray();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Managed copy of the Win32 DEVMODE structure as filled for displays. EnumDisplaySettings
        /// writes into it by reference, so field order and sizes must match the native layout
        /// exactly.
        /// </summary>
        public struct Devmode
        {
            private const int CCHDEVICENAME = 32;
            private const int CCHFORMNAME = 32;

            /// <summary>
            /// ByValTStr with a size of 32 places the fixed character arrays inline in the
            /// structure, as the native layout has them.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHDEVICENAME)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            public short dmSize;
            public short dmDriverExtra;
            public int dmFields;
            public int dmPositionX;
            public int dmPositionY;
            /// <summary>
            /// An enum takes up the four bytes of the native display-orientation field.
            /// </summary>
            public ScreenOrientation dmDisplayOrientation;
            public int dmDisplayFixedOutput;
            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHFORMNAME)]
            public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;
            public int dmPanningWidth;
            public int dmPanningHeight;
        };

        /// <summary>
        /// Win32 value that makes EnumDisplaySettings return the display mode currently in use.
        /// </summary>
        private const int ENUM_CURRENT_SETTINGS = -1;

        /// <summary>
        /// P/Invoke into kernel32; SetLastError lets Marshal.GetLastWin32Error report the failure
        /// code.
        /// </summary>
        [DllImport("KERNEL32.DLL", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool SetProcessWorkingSetSize(IntPtr pProcess, int dwMinimumWorkingSetSize, int dwMaximumWorkingSetSize);

        /// <summary>
        /// Returns a pseudo-handle for the calling process that does not need closing.
        /// </summary>
        [DllImport("KERNEL32.DLL", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern nint GetCurrentProcess();

        /// <summary>
        /// Fills the Devmode passed by reference for the named display; GetAllScreen calls it once
        /// per monitor.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool EnumDisplaySettings(string lpszDeviceName, int iModeNum, ref Devmode lpDevMode);
    }
}
