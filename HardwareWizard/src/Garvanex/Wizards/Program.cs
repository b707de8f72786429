/*
 * Entry point of the hardware wizard. Main first hooks exception logging and handling, then
 * migrates user settings, configures the UI culture and localized strings, and finally runs the
 * wizard dialog on this STA thread. ConfigureUi builds the global string table from the
 * localization table and the OEM resource strings before any window exists. Most exception
 * handlers only log; the UI-thread handler also shows a dialog and may exit the application.
 * Settings are saved when the application exits.
 */
#region

using System;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Clt.Localization;
using Garvanex.Controls;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Localization;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Wizards.Properties;
using Garvanex.Wizards.Wizards.HardwareWizard;

#endregion

namespace Garvanex.Wizards
{
    public static class Program
    {
        public static void ConfigureUi()
        {
            // Both this call and the next must come before the first window is created, which is
            // why ConfigureUi runs before RunWizard.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var culture = CultureInfoConfiguration.GetUserPreferredCultureInfo();

            Ralsavel.Diagnostics.Trace.Write("Setting locale {0} ({1})", culture.LCID, culture.Name);

            // Set before the string tables are built, because GetString without a culture argument
            // below resolves against the current UI culture.
            Thread.CurrentThread.CurrentUICulture = culture;

            NativeLocaleHelper.UpdateLocale();

            var localization = Helpers.GetTable().ToDictionary(x => UiGlobals.Tag(x.Key), x => x.Value, StringComparer.OrdinalIgnoreCase);
            // Keys are enumerated from the invariant resource set and only string entries are
            // kept. Each value is then fetched for the current UI culture and keyed by its tag,
            // matching the case-insensitive localization table.
            var resource = Oem.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true).ToDictionary().Where(x => x.Value is string).ToDictionary(x => UiGlobals.Tag(x.Key), x => Oem.ResourceManager.GetString(x.Key), StringComparer.OrdinalIgnoreCase);

            localization.AddFrom(resource);

            UiGlobals.ExpandStrings(localization);

            UiGlobals.Strings = localization;

            UiGlobals.DefaultDialogIcon = Resources.hardware_wizard_256x256;
            UiGlobals.FormaterCollection = new Controls.FormatterCollection();

            Ralsavel.Diagnostics.Trace.Write("Application has configured ui");
        }

        private static void Application_ApplicationExit(object sender, EventArgs e)
        {
            Settings.Default.Save();
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Ralsavel.Diagnostics.Trace.Write(e.Exception);

            var dialogResult = DialogResult.Cancel;

            try
            {
                // If showing the exception dialog itself fails, a plain message box is tried, and
                // the finally block exits the application in every case.
                dialogResult = DialogUtils.ShowExceptionDialog(e.Exception, null);
            }
            catch
            {
                try
                {
                    MessageBox.Show("Fatal Windows Forms Error", "Fatal Windows Forms Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Hand);
                }
                finally
                {
                    Application.Exit();
                }
            }

            // Choosing Abort in the dialog exits; any other result lets the message loop continue.
            if (dialogResult == DialogResult.Abort)
            {
                Application.Exit();
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Ralsavel.Diagnostics.Trace.Write("CurrentDomain_UnhandledException");
            // Only logs; this event cannot keep the runtime from ending the process.
            Ralsavel.Diagnostics.Trace.Write((Exception)e.ExceptionObject);
        }

        private static void FirstChanceHandler(object sender, FirstChanceExceptionEventArgs e)
        {
            // Runs for every thrown exception, including ones caught later, so the trace also
            // records handled failures.
            Ralsavel.Diagnostics.Trace.Write(e.Exception);
        }

        private static void InitializeSettings()
        {
            try
            {
                // Upgrade migrates stored settings; if it throws, settings go back to defaults so
                // startup continues.
                Settings.Default.Upgrade();
            }
            catch (Exception)
            {
                Settings.Default.Reset();
            }

            Ralsavel.Diagnostics.Trace.Write("Application has initialized settings");
        }

        [STAThread]
        private static void Main()
        {
            // Handlers are registered first so failures during settings and UI setup are already
            // logged.
            AppDomain.CurrentDomain.FirstChanceException += FirstChanceHandler;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.ThreadException += Application_ThreadException;
            // Sends UI-thread exceptions to Application_ThreadException instead of ending the
            // process. It must be set before any window is created.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ApplicationExit += Application_ApplicationExit;

            Ralsavel.Diagnostics.Trace.Write("Application is about to start");

            InitializeSettings();
            ConfigureUi();

            RunWizard();
        }

        public static void RunWizard(HardwareWizardViewModel wizard)
        {
            var view = new HardwareWizardDialogView
            {
                ViewModel = wizard
            };

            var dialog = DialogUtils.CreateDialog(
                view,
                new DialogOptions(true, FormStartPosition.CenterScreen, FormWindowState.Normal, null)
            );

            // Blocks on this thread's message loop until the dialog closes.
            Application.Run(dialog);
        }

        private static void RunWizard()
        {
            try
            {
                // Windows versions below 10 get a warning and no wizard. If the version check
                // throws, the failure is ignored and the wizard starts anyway.
                var version = Misc.GetWindowsVersion();

                if (version.Major < 10)
                {
                    DialogUtils.ShowWarning(Resources.Program_RunWizard_Unsupported_OS_version_text, Resources.Program_RunWizard_Unsupported_OS_version_description, Garvanex.Properties.Resources.DialogUtils_Warning);

                    return;
                }
            }
            catch
            {
            }

            RunWizard(new HardwareWizardViewModel());
        }
    }
}
