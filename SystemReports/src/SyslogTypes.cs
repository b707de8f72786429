namespace SystemReports
{
    /// <summary>
    /// Rfc3164 is 0, the default value of a field of this type.
    /// </summary>
    public enum SyslogFormatType
    {
        Rfc3164,
        Rfc5424
    }

    public enum SyslogProtocolType
    {
        /// <summary>
        /// UDP is the only protocol defined.
        /// </summary>
        Udp
    }

    /// <summary>
    /// Facility codes of RFC 5424 section 6.2.1; the priority is facility * 8 + severity.
    /// </summary>
    public enum SyslogFacility
    {
        Kernel = 0,
        User = 1,
        Mail = 2,
        Daemon = 3,
        Auth = 4,
        Syslog = 5,
        Lpr = 6,
        News = 7,
        Uucp = 8,
        Cron = 9,
        AuthPriv = 10,
        Ftp = 11,
        Ntp = 12,
        Audit = 13,
        Alert = 14,
        Clock = 15,
        /// <summary>
        /// Local0 to Local7 (16 to 23) are the facilities reserved for local use.
        /// </summary>
        Local0 = 16,
        Local1 = 17,
        Local2 = 18,
        Local3 = 19,
        Local4 = 20,
        Local5 = 21,
        Local6 = 22,
        Local7 = 23
    }

    /// <summary>
    /// Severity codes of RFC 5424 section 6.2.1.
    /// </summary>
    public enum SyslogSeverity
    {
        /// <summary>
        /// Lower values are more severe: Emergency is 0, Debug is 7.
        /// </summary>
        Emergency = 0,
        Alert = 1,
        Critical = 2,
        Error = 3,
        Warning = 4,
        Notice = 5,
        Informational = 6,
        Debug = 7
    }
}
