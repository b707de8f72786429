/*
 * Static front for message boxes and dialogs: each method forwards its arguments unchanged to the
 * one IMessageBoxService stored by Init and returns that service's result. Init must run before
 * any Show call, and a later Init replaces the service for every caller.
 */
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.Models.Class;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace DraroDex.Plugins.Logic.Common.Common.Utitlity
{
    public static class MessageBoxHub
    {
        /// <summary>
        /// Shared by all callers in the process; it holds whatever service the latest Init passed.
        /// </summary>
        private static IMessageBoxService _MessageBoxService;
        public static void Init(IMessageBoxService messageBoxService)
        {
            _MessageBoxService = messageBoxService;
        }

        /// <summary>
        /// Shows an error given as a key/value pair along with an object name.
        /// </summary>
        public static bool? Show(KeyValuePair<string, string> errDic, string objName, 
         Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout)
        {
            return _MessageBoxService.Show(errDic, objName, layoutType);
        }
        /// <summary>
        /// The defaults used across these overloads are OK layout, warning true, isWarning false
        /// and no second or third message.
        /// </summary>
        public static bool? Show(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string message2 = null, bool warning = true, string message3 = null, bool isWarning = false)
        {
            return _MessageBoxService.Show(message1, strTitle, layoutType, message2, warning, message3, isWarning);
        }

        /// <summary>
        /// Same arguments as Show, forwarded to the service's basic dialog.
        /// </summary>
        public static bool? ShowBasicDialog(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string message2 = null, bool warning = true, string message3 = null, bool isWarning = false)
        {
            return _MessageBoxService.ShowBasicDialog(message1, strTitle, layoutType, message2, warning, message3, isWarning);
        }

        /// <summary>
        /// Returns the service's task directly without awaiting it, so exceptions surface when the
        /// caller awaits.
        /// </summary>
        public static Task ShowDialogAsync(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string message2 = null, bool warning = true, string message3 = null, bool isWarning = false)
        {
            return _MessageBoxService.ShowDialogAsync(message1, strTitle, layoutType, message2, warning, message3, isWarning);
        }

        /// <summary>
        /// Like ShowDialogAsync, but also passes an optional owner window.
        /// </summary>
        public static Task ShowDialogAsyncV2(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string message2 = null, bool warning = true, string message3 = null, bool isWarning = false, Window currentWindowOwner = null)
        {
            return _MessageBoxService.ShowDialogAsyncV2(message1, strTitle, layoutType, message2, warning, message3, isWarning, currentWindowOwner);
        }
        /// <summary>
        /// Same arguments as ShowDialogAsyncV2, forwarded to the service's message box method.
        /// </summary>
        public static Task ShowMessageBoxAsync(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string message2 = null, bool warning = true, string message3 = null, bool isWarning = false, Window currentWindowOwner = null)
        {
            return _MessageBoxService.ShowMessageBoxAsync(message1, strTitle, layoutType, message2, warning, message3, isWarning, currentWindowOwner);
        }
        /// <summary>
        /// Error pair variant that also accepts an owner window.
        /// </summary>
        public static bool? ShowDialog(KeyValuePair<string, string> errDic, string objName, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, Window currentWindowOwner = null)
        {
            return _MessageBoxService.ShowDialog(errDic, objName, layoutType, currentWindowOwner);
        }

        /// <summary>
        /// Title-based overload; returns the service's nullable result.
        /// </summary>
        public static bool? ShowDialog(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string message2 = null, bool warning = true, string message3 = null, bool isWarning = false, Window currentWindowOwner = null)
        {
            return _MessageBoxService.ShowDialog(message1, strTitle, layoutType, message2, warning, message3, isWarning, currentWindowOwner);
        }

        /// <summary>
        /// Takes no title and returns a confirm action, with optional custom text for the yes
        /// button.
        /// </summary>
        public static Constants.MessageConfirmAction ShowDialog(string message1, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout,
            string btnYesContent = null, Window currentWindowOwner = null)
        {
            return _MessageBoxService.ShowDialog(message1, layoutType, btnYesContent, currentWindowOwner);
        }

        /// <summary>
        /// Same as the single-message overload but passes a list of messages.
        /// </summary>
        public static Constants.MessageConfirmAction ShowDialog(List<Messages> messages, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout,
            string btnYesContent = null, Window currentWindowOwner = null)
        {
            return _MessageBoxService.ShowDialog(messages, layoutType, btnYesContent, currentWindowOwner);
        }

        /// <summary>
        /// Returns nothing; the watchlist flag and type, Face by default, are passed through for
        /// permission messages.
        /// </summary>
        public static void ShowMesV2(string message1, string message2 = null, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, bool warning = true,
            bool isWatchlistPermissionMessage = false, Constants.SystemType watchlistType = Constants.SystemType.Face)
        {
            _MessageBoxService.ShowMesV2(message1, message2, layoutType, warning, isWatchlistPermissionMessage, watchlistType);
        }

        /// <summary>
        /// Takes no third message, unlike the other title-based overloads.
        /// </summary>
        public static bool? ShowMesBoxUI2(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string message2 = null,
                bool warning = true, bool isWarning = false)
        {
            return _MessageBoxService.ShowMesBoxUI2(message1, strTitle, layoutType, message2, warning, isWarning);
        }

        /// <summary>
        /// Forwards to the service's internal async dialog method, not ShowDialogAsync, and yields
        /// the nullable result.
        /// </summary>
        public static Task<bool?> ShowAsync(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, 
        string message2 = null, bool warning = true, string message3 = null, 
        bool isWarning = false)
        {
            return _MessageBoxService.ShowDialogInternalAsync(message1, strTitle, layoutType, message2, warning, message3, isWarning);
        }
    }
}
