/*
 * Wraps log text in one common layout, a separator line and then the current local time, and hands
 * it to WriteLogFile at error, info or debug level. WriteLogFile then checks the configured log
 * level to decide whether the entry reaches the file.
 */
using System;
using System.Text;

namespace DraroDex.Plugins.Logic.Common.Common.Logs
{
    public static class Logger
    {
        /// <summary>
        /// Builds the separator, the timestamp, the exception message, a line break, the stack
        /// trace and then the given method name, and logs the whole block as one error entry.
        /// </summary>
        public static void WriteException(Exception exMessage,string method) 
        {
            StringBuilder message = new StringBuilder();
            message.AppendLine("====================================================================");
            message.AppendLine(string.Format("{0}", DateTime.Now));
            message.Append(exMessage.Message);
            message.AppendLine("");
            message.Append(exMessage.StackTrace);
            message.Append(string.Format("Method name: [{0}]", method));
            WriteLogFile.LogError(message.ToString());
        }

        public static void WriteInfo(string exMessage)
        {
            StringBuilder message = new StringBuilder();
            message.AppendLine("====================================================================");
            message.AppendLine(string.Format("{0}", DateTime.Now));
            message.Append(exMessage);

            WriteLogFile.LogInfo(message.ToString());
        }
        /// <summary>
        /// Debug text is written only when the configured level is 1, as WriteLogFile.WriteLog
        /// decides.
        /// </summary>
        public static void WriteDebug(string exMessage)
        {
            StringBuilder message = new StringBuilder();
            message.AppendLine("====================================================================");
            message.AppendLine(string.Format("{0}", DateTime.Now));
            message.Append(exMessage);

            WriteLogFile.LogDebug(message.ToString());
        }
    }
}
