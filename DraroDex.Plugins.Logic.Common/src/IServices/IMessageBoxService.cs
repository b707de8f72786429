/*
 * Declares the message dialog contract. The overloads differ in what they accept: a key-value
 * error pair, one to three message strings, or a list of Messages. They also differ in what they
 * return: a nullable bool, a MessageConfirmAction, a Task or nothing. Every method defaults the
 * layout to OKLayout, and several take an optional Window owner.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using DraroDex.Plugins.Logic.Common.Models.Class;

namespace DraroDex.Plugins.Logic.Common.IServices;

public interface IMessageBoxService
{
    /// <summary>
    /// The error content arrives as one KeyValuePair, and objName is passed with it instead of a
    /// title string.
    /// </summary>
    public bool? Show(KeyValuePair<string, string> errDic, string objName, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout);
    /// <summary>
    /// Two separate flags are in play here: warning defaults to true and isWarning to false.
    /// </summary>
    public bool? Show(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string message2 = null, bool warning = true, string message3 = null, bool isWarning = false);
    public bool? ShowBasicDialog(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string message2 = null, bool warning = true, string message3 = null, bool isWarning = false);
    /// <summary>
    /// Returns a plain Task, so awaiting callers get no result value from this variant.
    /// </summary>
    public Task ShowDialogAsync(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string message2 = null, bool warning = true, string message3 = null, bool isWarning = false);
    /// <summary>
    /// Same parameters as ShowDialogAsync plus an optional currentWindowOwner, which defaults to
    /// null.
    /// </summary>
    public Task ShowDialogAsyncV2(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string message2 = null, bool warning = true, string message3 = null, bool isWarning = false, Window currentWindowOwner = null);
    public Task ShowMessageBoxAsync(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string message2 = null, bool warning = true, string message3 = null, bool isWarning = false, Window currentWindowOwner = null);
    public bool? ShowDialog(KeyValuePair<string, string> errDic, string objName, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, Window currentWindowOwner = null);
    public bool? ShowDialog(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string message2 = null, bool warning = true, string message3 = null, bool isWarning = false, Window currentWindowOwner = null);
    /// <summary>
    /// Returns a MessageConfirmAction instead of bool? and takes no title, unlike the string
    /// overloads above.
    /// </summary>
    public Constants.MessageConfirmAction ShowDialog(string message1, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string btnYesContent = null, Window currentWindowOwner = null);
    /// <summary>
    /// Takes a list of Messages in place of individual message strings and returns the same
    /// MessageConfirmAction type.
    /// </summary>
    public Constants.MessageConfirmAction ShowDialog(List<Messages> messages, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string btnYesContent = null, Window currentWindowOwner = null);
    /// <summary>
    /// Returns nothing, so the caller gets no answer back. watchlistType defaults to Face and sits
    /// next to the isWatchlistPermissionMessage flag.
    /// </summary>
    public void ShowMesV2(string message1, string message2 = null, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, bool warning = true, bool isWatchlistPermissionMessage = false, Constants.SystemType watchlistType = Constants.SystemType.Face);
    public bool? ShowMesBoxUI2(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string message2 = null, bool warning = true, bool isWarning = false);
    /// <summary>
    /// Unlike ShowDialogAsync, this returns Task&lt;bool?&gt;, so awaiting callers receive a
    /// nullable result.
    /// </summary>
    public Task<bool?> ShowDialogInternalAsync(string message1, string strTitle, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, string message2 = null, bool warning = true, string message3 = null, bool isWarning = false);
}
