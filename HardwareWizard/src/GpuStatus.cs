namespace Garvanex.Wizards.Wizards.HardwareWizard
{
    /// <summary>
    /// State of one GPU in the table: its stored test result, or where its current test stands.
    /// </summary>
    public enum GpuStatus
    {
        Unknown,

        Unsupported,

        Failed,

        Passed,

        TestQueued,

        Testing,

        Cancelled
    }
}
