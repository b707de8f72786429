namespace Garvanex.Properties
{
    /// <summary>
    /// The strings and images of Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static System.Resources.ResourceManager _resourceManager;

        internal static System.Resources.ResourceManager ResourceManager => _resourceManager ?? (_resourceManager = new System.Resources.ResourceManager("Garvanex.Properties.Resources", typeof(Resources).Assembly));

        internal static System.Globalization.CultureInfo Culture { get; set; }

        internal static string DialogUtils_Warning => ResourceManager.GetString("DialogUtils_Warning", Culture);

        internal static string Dialog_Caption_Confirmation => ResourceManager.GetString("Dialog_Caption_Confirmation", Culture);

        internal static string Dialog_Caption_Error => ResourceManager.GetString("Dialog_Caption_Error", Culture);

        internal static string Dialog_Caption_Warning => ResourceManager.GetString("Dialog_Caption_Warning", Culture);
    }
}
