/*
 * Carries version and update-check data for the server and the plugin. It holds current and latest
 * version strings, flags for newer versions, admin and internet status, and the URLs used to check
 * for and download updates. It only stores values, and every flag starts false.
 */
namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class PluginVersionItem
    {
        public string LastUpdated { get; set; }
        public string DraroDexServer { get; set; }
        public string DraroDexPlugin { get; set; }
        public bool HasNewerServerAIVersion { get; set; } = false;
        public string DraroDexServerLatest { get; set; }
        public bool HasNewerPluginVersion { get; set; } = false;
        public string DraroDexVIPluginLatest { get; set; } //VI
        public string DraroDexGenetecPluginLatest { get; set; } //GSC
        public string DraroDexVI8PluginLatest { get; set; }
        public bool IsAdmin { get; set; } = false;
        public bool IsConnectedToInternet { get; set; } = false;
        public bool IsVI8 { get; set; }
        public string URLCheckLastestVersion { get; set; }
        public string URLDownloadDraroDexPlugin { get; set; }
    }
}
