namespace SystemReports
{
    /// <summary>
    /// The mDNS advertising of the server's services, as the host process calls it directly or
    /// through Proxy_IMulticastDnsManager.
    /// </summary>
    public interface IMulticastDnsManager
    {
        void Terminate();
        void UpdateConfiguration(MulticastDnsConfiguration configuration);
    }
}
