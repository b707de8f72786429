using System.IO;
using Ralsavel;

namespace Garvanex.Wizards.Wizards.HardwareWizard
{
    /// <summary>
    /// Hardware wizard initialization options.
    /// </summary>
    public class HardwareWizardOptions
    {
        public HardwareWizardOptions()
        {
            // Default config lives in the ProgramData directory as HardwareDecoderConfig.json.
            ConfigFilename = Path.Combine(ProgramData.GetDirectory(), @"HardwareDecoderConfig.json");
            CloseMonitorBeforeTest = true;
            HardwareProvider = new RealHardwareWizardProvider();
        }

        /// <summary>
        /// Hardware wizard configuration filename. 
        /// </summary>
        public string ConfigFilename { get; set; }

        /// <summary>
        /// client monitor closing flag
        /// </summary>
        public bool CloseMonitorBeforeTest { get; set; }

        /// <summary>
        /// Hardware Provider
        /// </summary>
        public IHardwareWizardProvider HardwareProvider
        {
            get;
            set;
        }
    }
}
