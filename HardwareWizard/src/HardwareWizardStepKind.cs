namespace Garvanex.Wizards.Wizards.HardwareWizard
{
    /// <summary>
    /// The pages of the hardware wizard; each step names the page it shows.
    /// </summary>
    public enum HardwareWizardStepKind
    {
        View,

        Manage,

        Test,

        TestProgress
    }
}
