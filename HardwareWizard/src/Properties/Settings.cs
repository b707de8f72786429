using System.Configuration;

namespace Garvanex.Wizards.Properties
{
    /// <summary>
    /// The user settings of the wizard, kept across versions through Upgrade.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings DefaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => DefaultInstance;
    }
}
