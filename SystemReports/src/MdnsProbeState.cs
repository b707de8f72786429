namespace SystemReports
{
    /// <summary>
    /// Outcome of a NetworkAdvertiser's watchdog probe; stored as an int, so None (0) is the state
    /// before the first probe is sent.
    /// </summary>
    public enum MdnsProbeState
    {
        None = 0,
        Pending = 1,
        Received = 2
    }
}
