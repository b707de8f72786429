/*
 * Writes leveled log entries to one file per day. Each public Log method puts a level tag and a
 * newline in front of the message. WriteLog then drops the entry unless the configured level
 * allows that type, and builds the path from the configured directory and today's date. SaveToLog
 * appends the text to that path. A failed append is itself reported as an error through the same
 * path, and a per-thread flag stops that report from recursing.
 */
using System;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using System.IO;

namespace DraroDex.Plugins.Logic.Common.Common.Logs
{
    public static class WriteLogFile
    {
        /// <summary>
        /// Per-thread guard that is true while a failed append is being reported, so a second
        /// failure on the same thread returns instead of recursing. ThreadStatic gives each thread
        /// its own copy, so one thread's report never suppresses another thread's.
        /// </summary>
        [ThreadStatic]
        private static bool _isLoggingSaveError;

        /// <summary>
        /// save record to log file
        /// </summary>
        /// <param name="read">log data</param>
        public static void SaveToLog(string read, string filename)
        {
            try
            {
                // FileMode.Append creates the file if it is missing and writes at its end.
                // Disposing the writer flushes the line before the stream closes.
                using (var f = new FileStream(filename, FileMode.Append))
                {
                    using (var w = new StreamWriter(f))
                    {
                        w.WriteLine(read);
                    }
                }
            }
            catch (Exception ex)
            {
                // The report goes back through WriteLog to SaveToLog, usually for the same file.
                // If that append also fails, this check ends the chain.
                if (_isLoggingSaveError)
                {
                    return;
                }
                _isLoggingSaveError = true;
                try
                {
                    LogError(ex.Message);
                }
                finally
                {
                    // Reset in finally so that the next, unrelated failure on this thread is
                    // reported again, even if LogError throws.
                    _isLoggingSaveError = false;
                }
            }
        }

        /// <summary>
        /// Write log
        /// </summary>
        /// <param name="logText">Log text</param>
        /// <param name="logType">Log type</param>
        private static void WriteLog(string logText, Constants.LogType logType)
        {
            // Entries are dropped by default, so a configured level outside 1 to 4 matches no case
            // and writes nothing.
            var isAvailableWriteLog = false;

            // Get log type config
            var logTypeLevel = Utilities.GetLogTypeLevelConfig();

            // Higher levels are stricter: 1 writes every type, 2 writes errors, info and warnings,
            // 3 writes errors and warnings, and 4 writes only errors. Example: at level 3 a
            // warning is written but an info entry is not.
            switch (logTypeLevel)
            {
                case 1:
                    isAvailableWriteLog = true;
                    break;
                case 2:
                    if (logType.Equals(Constants.LogType.ErrorLog)
                        || logType.Equals(Constants.LogType.Info)
                        || logType.Equals(Constants.LogType.Warning))
                    {
                        isAvailableWriteLog = true;
                    }
                    break;
                case 3:
                    if (logType.Equals(Constants.LogType.ErrorLog)
                        || logType.Equals(Constants.LogType.Warning))
                    {
                        isAvailableWriteLog = true;
                    }
                    break;
                case 4:
                    if (logType.Equals(Constants.LogType.ErrorLog))
                    {
                        isAvailableWriteLog = true;
                    }
                    break;
            }

            if (!isAvailableWriteLog)
            {
                return;
            }

            // The path is the configured directory, a backslash, logs_, today's local date as
            // MM-dd-yyyy, and .log. So all entries from one day share a file, and a new file
            // begins when the date changes.
            var fileName = string.Format("{0}\\{1}{2}{3}", Utilities.GetLogFileDirectory(), "logs_", DateTime.Today.ToString("MM-dd-yyyy"), ".log");
            SaveToLog(logText, fileName);
        }

        /// <summary>
        /// Write debug log
        /// </summary>
        /// <param name="logMessage">Log message</param>
        public static void LogDebug(string logMessage)
        {
            // The tag and a newline go before the message, so each entry in the file begins with
            // its level on a line of its own.
            var logText = string.Format("DEBUG:{0}{1}", Environment.NewLine, logMessage);
            WriteLog(logText, Constants.LogType.Debug);
        }

        /// <summary>
        /// Write information log
        /// </summary>
        /// <param name="logMessage">Log message</param>
        public static void LogInfo(string logMessage)
        {
            var logText = string.Format("INFO:{0}{1}", Environment.NewLine, logMessage);
            WriteLog(logText, Constants.LogType.Info);
        }

        /// <summary>
        /// Write warning log
        /// </summary>
        /// <param name="logMessage">Log message</param>
        public static void LogWarning(string logMessage)
        {
            var logText = string.Format("WARNING:{0}{1}", Environment.NewLine, logMessage);
            WriteLog(logText, Constants.LogType.Warning);
        }

        /// <summary>
        /// Write error log
        /// </summary>
        /// <param name="logMessage">Log message</param>
        public static void LogError(string logMessage)
        {
            var logText = string.Format("ERROR:{0}{1}", Environment.NewLine, logMessage);
            WriteLog(logText, Constants.LogType.ErrorLog);
        }


    }
}
