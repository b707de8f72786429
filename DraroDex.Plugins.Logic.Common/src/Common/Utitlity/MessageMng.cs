/*
 * Maps the error codes ERR0001 to ERR0005 to their resource strings, read once when the dictionary
 * is initialized.
 */
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Common.Utitlity
{
    public static class MessageMng
    {
        public static Dictionary<string, string> MessageDic = new Dictionary<string, string>()
        {
            {"ERR0001",Properties.Resources.ERR0001},
            {"ERR0002",Properties.Resources.ERR0002},
            {"ERR0003",Properties.Resources.ERR0003},
            {"ERR0004",Properties.Resources.ERR0004},
            {"ERR0005",Properties.Resources.ERR0005}
        };
    }
}
