using System;

namespace VMSManagedDevices.Onvif.Clients
{
    [Flags]
    internal enum AuthentificationOptions
    {
        None = 0,

        /// <summary>
        /// HTTP digest authentication.
        /// </summary>
        HttpDigest = 1,

        /// <summary>
        /// A WS-Security UsernameToken (password digest) in each request's header.
        /// </summary>
        Wss = 2
    }

    internal enum MediaServiceMode
    {
        Auto,
        Version1,
        Version2
    }

    internal enum ImagingServiceMode
    {
        Auto,
        Version1,
        Version2
    }

    internal enum PtzServiceMode
    {
        Auto,
        Version1,
        Version2
    }

    /// <summary>
    /// How an OnvifClient talks to a device: authentication and which version of each service.
    /// A version 1 service is the one GetCapabilities names, a version 2 service one that
    /// GetServices lists.
    /// </summary>
    internal class OnvifClientOptions
    {
        public AuthentificationOptions AuthentificationOptions { get; set; }

        public MediaServiceMode MediaService { get; set; }

        public ImagingServiceMode ImagingService { get; set; }

        public PtzServiceMode PtzService { get; set; }

        public bool PreferVersion1Services { get; set; }

        public static OnvifClientOptions CreateDefaultClientOptions()
        {
            return new OnvifClientOptions
            {
                AuthentificationOptions = AuthentificationOptions.HttpDigest,
                MediaService = MediaServiceMode.Auto,
                ImagingService = ImagingServiceMode.Auto,
                PtzService = PtzServiceMode.Auto,
                PreferVersion1Services = false
            };
        }
    }

    /// <summary>
    /// What every client of one device shares: the authentication in use and the device's clock
    /// offset, which WS-Security timestamps are moved by.
    /// </summary>
    internal class ClientConfig
    {
        private volatile int _authentificationOptions;

        public ClientConfig(AuthentificationOptions authentificationOptions, TimeSpan timeOffset)
        {
            _authentificationOptions = (int)authentificationOptions;
            TimeOffset = timeOffset;
        }

        public AuthentificationOptions AuthentificationOptions => (AuthentificationOptions)_authentificationOptions;

        /// <summary>
        /// Device clock minus local clock.
        /// </summary>
        public TimeSpan TimeOffset { get; set; }

        public void UpdateAuthenticationOptionsFlags(AuthentificationOptions flags, bool value)
        {
            _authentificationOptions = value
                ? _authentificationOptions | (int)flags
                : _authentificationOptions & ~(int)flags;
        }
    }
}
