using System;
using System.Globalization;

namespace SystemReports
{
    public class SyslogConfiguration
    {
        public String SyslogServerAddress { get; set; }    // Адрес сервера Syslog
        public Int32 SyslogServerPort { get; set; }           // Порт сервера Syslog
        public SyslogFormatType SyslogFormat { get; set; }                  // Формат сообщений Syslog
        public SyslogProtocolType SyslogProtocol { get; set; }              // Протокол передачи сообщений Syslog
        public Int32 VmsServerProcessId { get; set; } // Идентификатор процесса для передачи в качестве поля в заголовке RFC сообщения Syslog
        public String VmsServerName { get; set; }            // Имя сервера для передачи в качестве поля в заголовке RFC сообщения Syslog
    }

    public abstract class SyslogClientBase
    {
        // Конструктор класса.
        protected SyslogClientBase(string syslogServerIp, int port, SyslogFormatType syslogFormat, string appName, int serverProcessId)
        {
            SyslogServerIp = syslogServerIp;
            SyslogServerPort = port;
            SyslogFormat = syslogFormat;
            AppName = appName;
            ServerProcessId = serverProcessId;
        }

        public bool SendSyslogMessage(DateTime timeStamp, string message, SyslogFacility facility, SyslogSeverity severity, string vmsServerHost, string messageId = "-", string structuredData = "-")
        {
            int priority = CalculatePriorityValue(facility, severity);
            string resultMessage;
            switch (SyslogFormat)
            {
                case SyslogFormatType.Rfc3164:
                    resultMessage = CreateRfc3164Message(timeStamp, message, ServerProcessId, priority, vmsServerHost);
                    break;
                case SyslogFormatType.Rfc5424:
                    resultMessage = CreateRfc5424Message(timeStamp, message, messageId, structuredData, ServerProcessId, priority, vmsServerHost);
                    break;
                default:
                    // An unknown format sends nothing and reports failure.
                    return false;
            }
            return SendMessage(resultMessage);
        }

        protected abstract bool SendMessage(String message);

        protected string SyslogServerIp { get; }           // Адрес сервера Syslog
        protected int SyslogServerPort { get; }                 // Порт сервера Syslog
        protected SyslogFormatType SyslogFormat { get; }      // Формат сообщений Syslog
        protected string AppName { get; }                 // Имя агента для передачи в заголовок сообщения Syslog для идентификации программы (приложения)
        protected int ServerProcessId { get; }            // Идентификатор процесса для передачи в заголовок сообщения Syslog

        private string CreateRfc3164Message(DateTime timeStamp, string message, int serverProcessId, int priority, string hostName)
        {
            // Время в формате Syslog RFC3164
            var timeStampTime = timeStamp.ToLocalTime();
            // RFC 3164 pads single-digit days with a space instead of a zero, so "Jan 5" becomes
            // "Jan  5".
            var strTime = timeStampTime.ToString("MMM d HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
            if (timeStampTime.Day < 10)
                strTime = strTime.Insert(4, " ");

            return string.Format("<{0}>{1} {2} {3}[{4}]: {5}", priority, strTime, hostName, AppName, serverProcessId, message);
        }

        private string CreateRfc5424Message(DateTime timeStamp, string message, string messageId, string structuredData, int serverProcessId, int priority, string hostName)
        {
            var version = "1";
            // The format string holds no Z specifier, so the time is written as is; only a UTC
            // timestamp gives a correct value.
            var strTime = timeStamp.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", DateTimeFormatInfo.InvariantInfo);
            // The version field is 1 for RFC 5424 messages; message id and structured data default
            // to "-", which means none.
            return string.Format("<{0}>{1} {2} {3} {4} {5} {6} {7} \uFEFF{8}", priority, version, strTime, hostName, AppName, serverProcessId, messageId, structuredData, message);
        }

        protected static int CalculatePriorityValue(SyslogFacility facility, SyslogSeverity severity)
        {
            // The syslog priority is facility times 8 plus severity; for example facility 4 with
            // severity 2 gives 34.
            return ((int)facility * 8) + (int)severity;
        }
    }
}
