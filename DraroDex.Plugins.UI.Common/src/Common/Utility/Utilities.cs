   /*
    * Gathers WPF helpers used across the plugin UI: modal windows and message boxes with an owner
    * picked from the open windows, exception text built for WriteLogFile.LogError, monitor modes
    * and DPI scale, visual tree searches, time conversion using the offset in
    * AIPluginViewModel.OSInfo, and bitmap saving. The dialog helpers call each other:
    * ShowMessageBoxAsync awaits ShowDialogAsync, ShowMessageBox calls ShowDialog, and
    * DisplayInputExceedMessage goes through ShowMessageBoxAsync, so ShowDialog or ShowDialogAsync
    * sets the final owner and start location. The only shared state is the static isShowing flag
    * read and written by ShowDialogAsyncV2. Most members touch Application.Current and WPF
    * elements, so they expect the UI thread unless they marshal through the Dispatcher themselves.
    */
   using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Runtime.InteropServices;
using DraroDex.Plugins.UI.Common.Views;
using System.Windows.Media.Imaging;
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Reflection;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using System.Threading.Tasks;
using System.Windows.Interop;
using Path = System.IO.Path;

namespace DraroDex.Plugins.UI.Common.Common.Utility
{
    public static class Utilities
    {
        /// <summary>
        /// ShowDialogAsyncV2 sets this to true inside its dispatcher callback just before showing
        /// its dialog, and clears it in its finally block. While it is true, another call of that
        /// method returns without showing anything.
        /// </summary>
        private static bool isShowing = false;
        #region Declare data for custom screen
        /// <summary>
        /// Managed copy of the Win32 DEVMODE structure that EnumDisplaySettings fills. Field order,
        /// field types and the two 32-character inline strings define the marshalled layout.
        /// GetAllScreen passes Marshal.SizeOf of this struct in dmSize, so adding, removing or
        /// reordering fields changes what the API receives.
        /// </summary>
        public struct Devmode
        {
            private const int CCHDEVICENAME = 32;
            private const int CCHFORMNAME = 32;

            /// <summary>
            /// ByValTStr with SizeConst 32 marshals the name as an inline fixed-width character
            /// buffer rather than a pointer, which matches the native layout.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = CCHDEVICENAME)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            public short dmSize;
            public short dmDriverExtra;
            public int dmFields;
            public int dmPositionX;
            public int dmPositionY;
            /// <summary>
            /// Sits in the display orientation slot. ScreenOrientation is an int-based enum, so it
            /// keeps the 4-byte width of the native field.
            /// </summary>
            public System.Windows.Forms.ScreenOrientation dmDisplayOrientation;
            public int dmDisplayFixedOutput;
            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = CCHFORMNAME)]
            public string dmFormName;

            public short dmLogPixels;
            public int dmBitsPerPel;
            /// <summary>
            /// Width and height of the current mode in physical pixels. GetAllScreen uses them for
            /// RealResolution and for the DPI ratio.
            /// </summary>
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
        }
        /// <summary>
        /// Imported from user32 without a CharSet, so the default ANSI marshalling applies to both
        /// the device name and the Devmode strings. It is called with ENUM_CURRENT_SETTINGS (-1) to
        /// read the mode the display uses now rather than an entry from its mode list.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool EnumDisplaySettings(string lpszDeviceName, int iModeNum, ref Devmode lpDevMode);
        /// <summary>
        /// ENUM_CURRENT_SETTINGS
        /// </summary>
        private const int ENUM_CURRENT_SETTINGS = -1;
        #endregion
        #region METHODS        
        /// <summary>
        /// Fire-and-forget variant for message boxes. Because it is async void, the caller resumes
        /// at the first await and never sees the dialog result or any exception; the catch logs
        /// exceptions instead. The guard passes only when windowDialog is not null and some
        /// MessageBoxView is present in Application.Current.Windows.
        /// </summary>
        public static async void ShowMessageBoxAsync(MessageBoxView windowDialog)
        {
            try
            {
                if (windowDialog != null && Application.Current.Windows.OfType<Window>().Where(w => w is MessageBoxView).FirstOrDefault() != null)
                {
                    // An open WatchlistSetupWindow or FaceRegistrationControl takes precedence as
                    // owner; otherwise the main window is used.
                    Window windowOwner = Application.Current.Windows.OfType<Window>().Where(w => w is WatchlistSetupWindow || w is FaceRegistrationControl).FirstOrDefault();
                    if (windowOwner != null)
                    {
                        windowDialog.Owner = windowOwner;
                    }
                    else
                    {
                        windowDialog.Owner = Application.Current.MainWindow;
                    }
                    windowDialog.Focus();
                    windowDialog.Activate();
                    windowDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    // ShowDialogAsync reassigns Owner to the active window or MainWindow and
                    // switches to CenterScreen, so the owner and CenterOwner set above are
                    // replaced before the dialog appears.
                    await ShowDialogAsync(windowDialog);
                }
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Synchronous counterpart that blocks until the dialog closes and returns its
        /// DialogResult. It returns false when windowDialog is null, when no MessageBoxView is in
        /// Application.Current.Windows, or when anything throws.
        /// </summary>
        public static bool ShowMessageBox(MessageBoxView windowDialog)
        {
            bool result;
            try
            {
                if (windowDialog != null && Application.Current.Windows.OfType<Window>().Where(w => w is MessageBoxView).FirstOrDefault() != null)
                {
                    Window windowOwner = Application.Current.Windows.OfType<Window>().Where(w => w is WatchlistSetupWindow || w is FaceRegistrationControl).FirstOrDefault();
                    if (windowOwner != null)
                    {
                        windowDialog.Owner = windowOwner;
                    }
                    else
                    {
                        windowDialog.Owner = Application.Current.MainWindow;
                    }
                    windowDialog.Focus();
                    windowDialog.Activate();
                    windowDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    // ShowDialog likewise replaces the owner and start location set above before
                    // showing the window.
                    ShowDialog(windowDialog);
                    // If DialogResult is still null here, .Value throws InvalidOperationException,
                    // and the catch below logs it and returns false.
                    result = windowDialog.DialogResult.Value;
                    return result;
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Shows window modally with the focused window as owner, falling back to
        /// Application.Current.MainWindow. It hides the window from the taskbar, centers it on
        /// screen and returns ShowDialog's result, or false for a null window. Exceptions are not
        /// caught here.
        /// </summary>
        public static bool? ShowDialog(Window window)
        {
            if (window == null)
            {
                return false;
            }

            // Despite its name, mainWindow holds whichever open window has focus. When no window
            // is active, for example while the app is in the background, the owner falls back to
            // MainWindow.
            var mainWindow = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
            if (mainWindow != null)
            {
                window.Owner = mainWindow;
            }
            else
            {
                window.Owner = Application.Current.MainWindow;
            }
            window.ShowInTaskbar = false;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            return window.ShowDialog();
        }

        /// <summary>
        /// Same owner and placement rules as ShowDialog, but run through Dispatcher.InvokeAsync so
        /// it can be called from any thread. ShowDialog blocks inside the queued delegate, so the
        /// returned task completes only after the dialog closes. The dialog result is discarded.
        /// </summary>
        public static async Task ShowDialogAsync(Window window)
        {
            if (window == null) return;

            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                var mainWindow = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
                if (mainWindow != null)
                {
                    window.Owner = mainWindow;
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
        /// Updates the maximum height and scroll behavior for the ListBox
        /// </summary>
        /// <param name="container">The container to which the view port should be updated</param>
        /// <param name="listBox">The ListBox to update the maximum height and scroll behavior for</param>
        /// <param name="bottomOffset">How much space will the container require at the bottom, default is 10</param>
        /// <param name="bottomElement">The bottom element to recalculate the offset, if bottomElement not exist will set bottomOffset to the offset</param>
        public static void UpdateWatchlistListViewport(Grid container, ListBox listBox, double bottomOffset = 10, FrameworkElement bottomElement = null)
        {
            // If either argument is missing, nothing changes and the ListBox keeps its previous
            // MaxHeight.
            if (container == null || listBox == null)
                return;

            // Get the position of the ListBox relative to the container
            Point listBoxRelativePosition = listBox.TranslatePoint(new Point(0, 0), container);

            // Calculate the useful height of the container
            double containerUsableHeight = container.ActualHeight - listBoxRelativePosition.Y - bottomOffset;

            // A visible bottomElement replaces the container's bottom edge as the limit. Example:
            // container ActualHeight 600, ListBox at Y 120 and bottomOffset 10 give 470; with a
            // visible bottomElement at Y 550 it becomes 550 - 120 - 10 = 420. A collapsed or
            // hidden bottomElement is ignored.
            if (bottomElement != null && bottomElement.IsVisible)
            {
                Point bottomElementPosition = bottomElement.TranslatePoint(new Point(0, 0), container);
                containerUsableHeight = bottomElementPosition.Y - listBoxRelativePosition.Y - bottomOffset;
            }

            // MaxHeight does not accept negative values, and the usable height goes negative when
            // the ListBox sits below the limit, for example a ListBox at Y 580 with the limit at
            // 550. The value is therefore clamped to zero.
            listBox.MaxHeight = containerUsableHeight > 0 ? containerUsableHeight : 0;

            // Enable scrolling if needed
            var scrollViewer = FindVisualChild<ScrollViewer>((DependencyObject)listBox);
            if (scrollViewer != null)
            {
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            }
        }


        /// <summary>
        /// Show Dialog Watchlist owner
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        public static bool? ShowDialogWatchlistOwner(this Window window)
        {
            if (window == null)
            {
                return false;
            }

            try
            {
                // Excludes window itself, so a WatchlistSetupWindow is never made its own owner.
                var mainWindow = Application.Current.Dispatcher.Invoke(() =>
                    Application.Current.Windows
                        .OfType<WatchlistSetupWindow>()
                        .FirstOrDefault(w => w != window));

                // Falls back to MainWindow unless MainWindow is the window being shown. When both
                // options fail, the dialog has no owner and is centered on screen instead.
                var ownerWindow = mainWindow ?? (Application.Current.MainWindow != window ? Application.Current.MainWindow : null);

                if (ownerWindow != null)
                {
                    window.Owner = ownerWindow;
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }

                window.ShowInTaskbar = false;
                return window.ShowDialog();
            }
            catch (Exception ex)
            {
                // Logs ex.ToString(), which includes the stack trace, whereas several other
                // helpers here log only ex.Message.
                WriteLogException(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }
        /// <summary>
        /// ShowDialogAsync
        /// </summary>
        /// <param name="windowDialog"></param>
        /// <returns></returns>
        public static async Task ShowDialogAsyncV2(MessageBoxView windowDialog, Window window = null)
        {
            if (windowDialog == null) return;

            try
            {
                // Schedule the UI-related operations on the main UI thread
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    if (isShowing) return; // Prevents additional runs if a message box is already shown

                    var windows = Application.Current.Windows.OfType<Window>().ToArray();

                    // Check if any MessageBoxView window is already shown or loaded to prevent duplicates
                    if (windows.OfType<MessageBoxView>().Any(w => w.IsLoaded || w.IsVisible))
                    {
                        return;
                    }

                    // Flag to indicate a message box is being shown
                    isShowing = true;

                    // Set the owner to the active window or the main window
                    var ownerWindow = window ?? windows.FirstOrDefault(x => x.IsActive) ?? Application.Current.MainWindow;
                    if (ownerWindow != null && ownerWindow != windowDialog)
                    {
                        windowDialog.Owner = ownerWindow;
                    }

                    // Center the dialog within the owner window
                    windowDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    // Show the message box as a blocking dialog on the UI thread
                    windowDialog.ShowDialog();
                });
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // Runs after the awaited delegate finishes, which is after the dialog closes or
                // after an exception. This is what clears the flag for the next call.
                isShowing = false;
            }
        }

        /// <summary>
        /// Write log exception
        /// </summary>
        /// <param name="exMessage"></param>
        /// <param name="method"></param>
        public static void WriteLogException(string exMessage, string method)
        {
            StringBuilder strMessage = new StringBuilder();
            strMessage.AppendLine("====================================================================");
            strMessage.AppendLine(string.Format("{0}", DateTime.Now));
            strMessage.Append(exMessage);
            strMessage.Append(string.Format("Method name: [{0}]", method));
            WriteLogFile.LogError(strMessage.ToString());
        }
        /// <summary>
        /// Write log exception
        /// </summary>
        /// <param name="exMessage"></param>
        /// <param name="method"></param>
        /// <param name="filePath"></param>
        /// <param name="line"></param>
        public static void WriteLogException(string exMessage, string method, string filePath, string line)
        {
            StringBuilder strMessage = new StringBuilder();
            strMessage.AppendLine("====================================================================");
            strMessage.AppendLine(string.Format("{0}", DateTime.Now));
            strMessage.Append(exMessage);
            strMessage.Append(string.Format("File path  : [{0}] ", filePath));
            strMessage.Append(string.Format("Method name: [{0}] ", method));
            strMessage.Append(string.Format("Line error : [{0}] ", line));
            WriteLogFile.LogError(strMessage.ToString());
        }
        /// <summary>
        /// Write log exception
        /// </summary>
        /// <param name="exMessage"></param>
        /// <param name="method"></param>
        /// <param name="line"></param>
        public static void WriteLogException(string exMessage, string method, string line)
        {
            StringBuilder strMessage = new StringBuilder();
            strMessage.AppendLine("====================================================================");
            strMessage.AppendLine(string.Format("{0}", DateTime.Now));
            strMessage.Append(exMessage);
            strMessage.Append(string.Format("Method name: [{0}] ", method));
            strMessage.Append(string.Format("Line error : [{0}] ", line));
            WriteLogFile.LogError(strMessage.ToString());
        }

        /// <summary>
        /// Shows an information message saying an input exceeded maxLength, under the group
        /// management title. The resource format receives itemName as argument 0 and maxLength as
        /// argument 1, so the resource text decides where each appears.
        /// </summary>
        public static void DisplayInputExceedMessage(int maxLength, string itemName)
        {
            string message = string.Format(Logic.Common.Properties.Resources.InputExceedMessage,
                                            itemName,
                                            maxLength.ToString());
            MessageBoxView messageBoxView = new MessageBoxView(message,
                                                                Logic.Common.Properties.Resources.ManageGroupTitle,
                                                                MessageLayoutType.Information);
            // Sets Owner to an open LPRGroupManageWindow when there is one; isChild is true when
            // none is open. ShowMessageBoxAsync later replaces this owner.
            Window parentWindow = (Application.Current.Windows.OfType<Window>().
                                Where(w => w is LPRGroupManageWindow).FirstOrDefault());
            bool isChild = (parentWindow == null);

            if (isChild == false)
            {
                messageBoxView.Owner = parentWindow;
            }

            // Not awaited. ShowMessageBoxAsync is async void, so this method returns before the
            // user dismisses the message.
            Utilities.ShowMessageBoxAsync(messageBoxView);

        }


        /// <summary>
        /// GetCurrenScreen
        /// </summary>
        /// <returns></returns>
        public static CustomScreen GetCurrenScreen(ref List<CustomScreen> allScreen)
        {
            allScreen = new List<CustomScreen>();
            try
            {
                allScreen = GetAllScreen();
                var currenScreen = GetScreenByWindow(Application.Current.MainWindow);
                return allScreen.FirstOrDefault(x => x.DeviceName.Equals(currenScreen.DeviceName));
            }
            catch (Exception ex)
            {
                DraroDex.Plugins.Logic.Common.Common.Logs.Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// GetAllScreen
        /// </summary>
        /// <returns>list CustomScreen</returns>
        public static List<CustomScreen> GetAllScreen()
        {
            var allScreen = new List<CustomScreen>();
            //Get Resolution Of All Screen
            foreach (System.Windows.Forms.Screen item in System.Windows.Forms.Screen.AllScreens)
            {
                Devmode dm = new Devmode();
                // dmSize must hold the marshalled size of Devmode so the API knows which structure
                // size it receives.
                dm.dmSize = (short)Convert.ToInt16(Marshal.SizeOf(dm));
                // The boolean result is not read. If the call fails, dmPelsWidth and dmPelsHeight
                // stay 0, which gives a 0x0 RealResolution and a DpiScale of 0.
                EnumDisplaySettings(item.DeviceName, ENUM_CURRENT_SETTINGS, ref dm);

                allScreen.Add(new CustomScreen
                {
                    RealResolution = new System.Drawing.Rectangle(0, 0, dm.dmPelsWidth, dm.dmPelsHeight),
                    VirtualResolution = item.Bounds,
                    WorkingArea = item.WorkingArea,
                    DpiScale = new System.Windows.DpiScale(
                        Convert.ToDouble(dm.dmPelsWidth) / Convert.ToDouble(item.Bounds.Width),
                        Convert.ToDouble(dm.dmPelsHeight) / Convert.ToDouble(item.Bounds.Height)),
                    Primary = item.Primary,
                    DeviceName = item.DeviceName
                });
            }
            return allScreen;
        }

        /// <summary>
        /// GetScreenByWindow
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        public static System.Windows.Forms.Screen GetScreenByWindow(Window window)
        {
            // The window's Left, Top, Width and Height are turned into device pixels by its DPI
            // scale and rounded to whole pixels. Screen.FromRectangle then picks the screen with
            // the largest overlap.
            var dpiScale = VisualTreeHelper.GetDpi(window);
            // Example: Left 100, Top 50, Width 800 and Height 600 at a scale of 1.5 give the
            // rectangle (150, 75, 1200, 900). A Width or Height left at NaN makes Convert.ToInt32
            // throw OverflowException.
            System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(Convert.ToInt32(window.Left * dpiScale.DpiScaleX), Convert.ToInt32(window.Top * dpiScale.DpiScaleY), Convert.ToInt32(window.Width * dpiScale.DpiScaleX), Convert.ToInt32(window.Height * dpiScale.DpiScaleY));
            return System.Windows.Forms.Screen.FromRectangle(rectangle);
        }


        /// <summary>
        /// Extension returning the element's position and size. With relativeToScreen, the
        /// PointToScreen result, which is in device pixels, is divided by the DPI scale to give
        /// device-independent units. Otherwise the position is the offset from the main window's
        /// client origin, still in device pixels. Both branches take width and height from
        /// ActualWidth and ActualHeight.
        /// </summary>
        public static Rect GetAbsolutePlacement(this FrameworkElement element, bool relativeToScreen = false)
        {
            try
            {
                var dpiScale = VisualTreeHelper.GetDpi(element);

                //Get the position of controls
                var absolutePos = element.PointToScreen(new Point(0, 0));

                if (relativeToScreen)
                {
                    // Example: an element at screen point (300, 210) with scale 1.5 maps to (200,
                    // 140).
                    return new Rect(absolutePos.X / dpiScale.DpiScaleX,
                                    absolutePos.Y / dpiScale.DpiScaleY,
                                    element.ActualWidth,
                                    element.ActualHeight);
                }

                //Get the position relative to window
                var relativePos = Application.Current.MainWindow.PointToScreen(new Point(0, 0));

                absolutePos = new Point(absolutePos.X - relativePos.X, absolutePos.Y - relativePos.Y);

                return new Rect(absolutePos.X,
                                absolutePos.Y,
                                element.ActualWidth,
                                element.ActualHeight);
            }
            catch (Exception ex)
            {
                // PointToScreen throws InvalidOperationException when the element is not connected
                // to a PresentationSource, for example before it is shown. That case ends here
                // with an empty Rect at 0,0.
                WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                return default(Rect);
            }
        }

        /// <summary>
        /// Delete temp file
        /// </summary>
        public static void DeleteTempFile()
        {
            try
            {
                string path = System.IO.Path.GetTempPath();
                DeleteFile(Path.Combine(path, "detect_face.bmp"));
                DeleteFile(Path.Combine(path, "detect_face_select.bmp"));
                DeleteFile(Path.Combine(path, "detect_face_area.bmp"));
            }
            catch (Exception ex)
            {
                WriteLogException(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Delete file
        /// </summary>
        /// <param name="filename">filename</param>
        private static void DeleteFile(string filename)
        {
            try
            {
                // Skips null, empty or non-existent paths. I/O and permission errors are logged
                // and swallowed.
                if (!string.IsNullOrEmpty(filename) && System.IO.File.Exists(filename))
                    System.IO.File.Delete(filename);
            }
            catch (Exception ex)
            {
                WriteLogException(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Check window loaded
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static bool IsWindowActivated<T>() where T : Window, new()
        {
            try
            {
                if (Application.Current.Windows.OfType<Window>().Where(w => w is T).FirstOrDefault() != null)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                DraroDex.Plugins.Logic.Common.Common.Logs.Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return false;
        }
        /// <summary>
        /// Convert base64 string to bitmap
        /// </summary>
        /// <param name="base64String"></param>
        /// <returns></returns>
        public static System.Drawing.Bitmap Base64StringToBitmap(string base64String)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(Convert.FromBase64String(base64String)))
            {
                // Set the memory stream position to 0
                ms.Position = 0;
                using (System.Drawing.Image image = System.Drawing.Image.FromStream(ms))
                {
                    return new System.Drawing.Bitmap(image);
                }
            }
        }

        /// <summary>
        /// Save image
        /// </summary>
        /// <param name="datetimeItem"></param>
        /// <param name="imgSource"></param>
        public static void SaveImage(DateTime datetimeItem, BitmapSource imgSource)
        {
            try
            {
                var dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.FileName = string.Format("{0}{1}", datetimeItem.ToString("yyyyMMdd_HH_mm_ss"), ".bmp");
                dlg.DefaultExt = "bmp";
                dlg.ValidateNames = true;

                dlg.Filter = "Bitmap Image (.bmp)|*.bmp|" +
                             "Gif Image (.gif)|*.gif |" +
                             "JPEG Image (.jpeg)|*.jpeg |" +
                             "Png Image (.png)|*.png";

                if (dlg.ShowDialog() == true)
                {
                    var filepath = dlg.FileName;

                    // Encodes the single frame with PngBitmapEncoder. FileMode.Create replaces any
                    // existing file at the chosen path.
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(imgSource));
                    using (var filestream = new System.IO.FileStream(filepath, System.IO.FileMode.Create))
                        encoder.Save(filestream);
                }
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Save Image Thumbnail
        /// </summary>
        /// <param name="datetimeItem"></param>
        /// <param name="imgSource"></param>
        /// <param name="imageFileName"></param>
        public static void SaveImageThumbnail(DateTime datetimeItem, BitmapSource imgSource, string imageFileName)
        {
            try
            {
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(imgSource));
            using (var filestream = new System.IO.FileStream(imageFileName, System.IO.FileMode.Create))
                encoder.Save(filestream);
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Compare Timespan function 
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static int CompareTimeSpan(TimeSpan startTime, TimeSpan endTime)
        {
            TimeSpan newStartTime = new TimeSpan(startTime.Hours, startTime.Minutes, 0);
            TimeSpan newEndTime = new TimeSpan(endTime.Hours, endTime.Minutes, 0);

            return TimeSpan.Compare(newStartTime, newEndTime);
        }
        /// <summary>
        /// Get Screen From
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        public static System.Windows.Forms.Screen GetScreenFrom(Window window)
        {
            WindowInteropHelper windowInteropHelper = new WindowInteropHelper(window);
            return System.Windows.Forms.Screen.FromHandle(windowInteropHelper.Handle);
        }

        /// <summary>
        /// Walks up the visual tree from child and returns the first ancestor of type T; child
        /// itself is not tested. When parentName is not empty, the ancestor must also be a
        /// FrameworkElement with that Name. Returns null at the root. Example: with parentName
        /// "Root", unnamed Grid ancestors are skipped until a Grid named Root is reached.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child, string parentName = null) where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            bool isCheckName = false;

            if (!string.IsNullOrEmpty(parentName))
            {
                isCheckName = true;
            }

            FrameworkElement frmParent = parent as FrameworkElement;

            if (parent != null && ((isCheckName && frmParent != null && frmParent.Name.Equals(parentName)) || !isCheckName))
            {
                return parent;
            }
            else
            {
                //use recursion to proceed with next level
                return FindVisualParent<T>(parentObject, parentName);
            }
        }

        /// <summary>
        /// Convert Server time to the UTC time
        /// </summary>
        /// <param name="dateConvert">dateConvert</param>
        /// <returns>the UTC time</returns>
        public static DateTime ConvertServerTimeToUTCTime(this DateTime dateConvert)
        {
            if (AIPluginViewModel.OSInfo == null)
            {
                return dateConvert;
            }
            //day light saving time
            var localTime = TimeZoneInfo.ConvertTimeFromUtc(dateConvert, TimeZoneInfo.Local);
            if (TimeZoneInfo.Local.IsDaylightSavingTime(localTime))
            {
                dateConvert = dateConvert.AddHours(-1);
            }
            //time zone
            int.TryParse(AIPluginViewModel.OSInfo.TimeZone, out int timeZone);
            return dateConvert.AddMinutes(-1 * timeZone);
        }

        /// <summary>
        /// Convert UTC time to the local time
        /// </summary>
        /// <param name="dateConvert">dateConvert</param>
        /// <returns>the local time</returns>
        public static DateTime ConvertUTCTimeToLocalTime(this DateTime dateConvert)
        {
            dateConvert = dateConvert.AddMinutes(TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes);

            if (TimeZoneInfo.Local.IsDaylightSavingTime(dateConvert)) dateConvert = dateConvert.AddHours(1);
            return dateConvert;
        }

        /// <summary>
        /// Convert local time to the server time
        /// </summary>
        /// <param name="dateConvert"></param>
        /// <returns>the server time</returns>
        public static DateTime ConvertLocalTimeToServerTime(DateTime dateConvert)
        {
            if (AIPluginViewModel.OSInfo == null)
            {
                return dateConvert;
            }

            dateConvert = dateConvert.ToUniversalTime();
            return ConvertUTCTimeToServerTime(dateConvert);
        }

        /// <summary>
        /// Convert UTC time to SeverTime
        /// </summary>
        /// <param name="dateConvert"></param>
        /// <returns></returns>
        public static DateTime ConvertUTCTimeToServerTime(this DateTime dateConvert)
        {
            if (AIPluginViewModel.OSInfo == null) return dateConvert;

            var localTime = TimeZoneInfo.ConvertTimeFromUtc(dateConvert, TimeZoneInfo.Local);

            if (TimeZoneInfo.Local.IsDaylightSavingTime(localTime))
            {
                dateConvert = dateConvert.AddHours(1);
            }

            int.TryParse(AIPluginViewModel.OSInfo.TimeZone, out int timeZone);
            dateConvert = dateConvert.AddMinutes(timeZone);

            return dateConvert;
        }


        /// <summary>
        /// Maps a control instance to an ObjectType by its runtime type. The cases are tested top
        /// to bottom, so a subclass matches its base's entry; a type derived from Button yields
        /// Button. Null and any other type yield Unknown.
        /// </summary>
        public static ObjectType GetObjectType(object objectConvert)
        {
            if (objectConvert == null) return ObjectType.Unknown;

            ObjectType result = ObjectType.Unknown;

            switch (objectConvert)
            {
                case Button _:
                    result = ObjectType.Button;
                    break;
                case MenuItem _:
                    result = ObjectType.MenuItem;
                    break;
                case Border _:
                    result = ObjectType.Border;
                    break;
                case System.Windows.Controls.Image _:
                    result = ObjectType.Image;
                    break;
                case Grid _:
                    result = ObjectType.Grid;
                    break;
                default:
                    result = ObjectType.Unknown;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Find visual child
        /// </summary>
        /// <typeparam name="childItem"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static childItem FindVisualChild<childItem>(this DependencyObject obj) where childItem : DependencyObject
        {
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child is childItem)
                {
                    return (childItem)child;
                }
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// LoadAnalysisInformation
        /// </summary>
        /// <param name="cameraInfo"></param>
        /// <param name="thumnailInfo"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public static AnalysisInformationControl LoadAnalysisInformation(
            AICameraInfo cameraInfo,
            ThumbnailResponse thumnailInfo,
            string sourceType,
            double analyisActualHeight)
        {
            var analysisInformation = new AnalysisInformationControl();
            analysisInformation.SetActualHeightBody(analyisActualHeight);
            analysisInformation.LoadAnalysisInforamation(cameraInfo, thumnailInfo, sourceType);
            return analysisInformation;
        }

        /// <summary>
        /// Get scroll viewer
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static List<ScrollViewer> GetScrollViewer(DependencyObject o)
        {
            List<ScrollViewer> resultScrollViewers = new List<ScrollViewer>();
            try
            {
                FindScrollViewersRecursive(o, resultScrollViewers);
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
            return resultScrollViewers;
        }

        /// <summary>
        /// Scroll viewer form popup
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static List<ScrollViewer> GetScrollViewerFromPopup(this DependencyObject parent)
        {
            List<ScrollViewer> resultScrollViewers = new List<ScrollViewer>();

            if (parent == null) return resultScrollViewers;

            if (parent is Popup popup && popup.Child != null)
                return GetScrollViewerFromPopup(popup.Child);

            int numberOfChildren = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i <= numberOfChildren - 1; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is ScrollViewer scrollViewer)
                    resultScrollViewers.Add(scrollViewer);
                else
                    resultScrollViewers.AddRange(GetScrollViewerFromPopup(child)); // recursively call the function on each child
            }
            return resultScrollViewers;
        }

        /// <summary>
        /// Adds obj if it is a ScrollViewer, then continues into its children in every case. The
        /// shared result list accumulates matches across the recursion.
        /// </summary>
        private static void FindScrollViewersRecursive(DependencyObject obj, List<ScrollViewer> result)
        {
            if (obj == null) return;
            if (obj is ScrollViewer scrollViewer)
            {
                result.Add(scrollViewer);
            }

            int childCount = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject childObj = VisualTreeHelper.GetChild(obj, i);
                FindScrollViewersRecursive(childObj, result);
            }
        }
        #endregion
    }
}
