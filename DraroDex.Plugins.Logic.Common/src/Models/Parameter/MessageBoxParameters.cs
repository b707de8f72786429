/*
 * Bundles message box input: a title, up to three message lines, a layout from
 * Constants.MessageLayoutType and two separate warning flags.
 */
using System;
using System.Windows;
using Object = System.Object;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.Models.Parameter
{
    public class MessageBoxParameters
    {
        public string Message1 { get; set; }

        public string Title { get; set; }

        public Constants.MessageLayoutType LayoutType { get; set; } = MessageLayoutType.OKLayout;      
         
        public string Message2 { get; set; } = null;
        
        public bool Warning { get; set; } = true;
        
        public string Message3 { get; set; } = null;
        
        public bool IsWarning { get; set; } = false;

        /// <summary>
        /// The only constructor assigns all seven properties. Its optional defaults, OKLayout,
        /// Warning true, IsWarning false and null second and third messages, therefore replace the
        /// matching property initializers.
        /// </summary>
        public MessageBoxParameters(string message1, string title, MessageLayoutType layoutType = MessageLayoutType.OKLayout, string message2 = null, bool warning = true, string message3 = null, bool isWarning = false)
        {
            Message1 = message1;
            Title = title;
            LayoutType = layoutType;
            Message2 = message2;
            Warning = warning;
            Message3 = message3;
            IsWarning = isWarning;
        }
    }
}
