namespace Garvanex.Wizards.Properties
{
    /// <summary>
    /// The strings and images of Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static System.Resources.ResourceManager _resourceManager;

        internal static System.Resources.ResourceManager ResourceManager => _resourceManager ?? (_resourceManager = new System.Resources.ResourceManager("Garvanex.Wizards.Properties.Resources", typeof(Resources).Assembly));

        internal static System.Globalization.CultureInfo Culture { get; set; }

        internal static string HardwareWizardViewModel_BeforeStartTestWarning => ResourceManager.GetString("HardwareWizardViewModel_BeforeStartTestWarning", Culture);

        internal static string HardwareWizardViewModel_Caption => ResourceManager.GetString("HardwareWizardViewModel_Caption", Culture);

        internal static string HardwareWizardViewModel_CloseClientManuallyWarning => ResourceManager.GetString("HardwareWizardViewModel_CloseClientManuallyWarning", Culture);

        internal static string HardwareWizardViewModel_CloseClientWarning => ResourceManager.GetString("HardwareWizardViewModel_CloseClientWarning", Culture);

        internal static string HardwareWizardViewModel_Exit_Info => ResourceManager.GetString("HardwareWizardViewModel_Exit_Info", Culture);

        internal static string HardwareWizardViewModel_Exit_Question => ResourceManager.GetString("HardwareWizardViewModel_Exit_Question", Culture);

        internal static string HardwareWizardViewModel_InterruptTest_Info => ResourceManager.GetString("HardwareWizardViewModel_InterruptTest_Info", Culture);

        internal static string HardwareWizardViewModel_InterruptTest_Question => ResourceManager.GetString("HardwareWizardViewModel_InterruptTest_Question", Culture);

        internal static string HardwareWizardViewModel_Test_Testing_Format => ResourceManager.GetString("HardwareWizardViewModel_Test_Testing_Format", Culture);

        internal static string Program_RunWizard_Unsupported_OS_version_description => ResourceManager.GetString("Program_RunWizard_Unsupported_OS_version_description", Culture);

        internal static string Program_RunWizard_Unsupported_OS_version_text => ResourceManager.GetString("Program_RunWizard_Unsupported_OS_version_text", Culture);

        internal static string Table_Decode_Column => ResourceManager.GetString("Table_Decode_Column", Culture);

        internal static string Table_Encode_Column => ResourceManager.GetString("Table_Encode_Column", Culture);

        internal static string Table_GPU_Column => ResourceManager.GetString("Table_GPU_Column", Culture);

        internal static string Table_H264_Column => ResourceManager.GetString("Table_H264_Column", Culture);

        internal static string Table_H265_Column => ResourceManager.GetString("Table_H265_Column", Culture);

        internal static string Table_Status_Column => ResourceManager.GetString("Table_Status_Column", Culture);

        internal static string Table_Test_Column => ResourceManager.GetString("Table_Test_Column", Culture);

        internal static System.Drawing.Icon hardware_wizard_256x256 => (System.Drawing.Icon)ResourceManager.GetObject("hardware_wizard_256x256", Culture);
    }
}
