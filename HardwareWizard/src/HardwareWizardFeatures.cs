/*
 * Feature switch for the wizard; Av1EncodingEnabled always returns false.
 */
namespace Garvanex.Wizards.Wizards.HardwareWizard
{
    internal static class HardwareWizardFeatures
    {
        internal static bool Av1EncodingEnabled
        {
            get
            {
                return false;
            }
        }
    }
}
