/*
 * These tests drive HardwareWizardViewModel through its commands inside Ui.Run and check four
 * things: the current step, the GPU table rows, the dialog texts recorded in Ui.Dialogs, and the
 * config file that Apply writes. Each test builds a fresh view model, so the options and GPUs set
 * up by the base class or by WriteConfig and UseGpus apply from construction. StartTest depends on
 * the step order: Next from Manage goes to Test, and Next again starts the test and moves to
 * TestProgress. Two tests put the view in a real form, find the visible grid by walking controls,
 * and raise cell clicks through reflection.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Garvanex.Controls;
using Garvanex.Infrastructure.Wizards;
using Garvanex.Views;
using Garvanex.Wizards.Wizards.HardwareWizard;
using Xunit;

namespace Garvanex.Wizards.Tests
{
    /// <summary>
    /// The wizard's jobs as Program starts them: the view model with its default options, so the
    /// configuration lives in ProgramData and the GPUs come from the decoder tester.
    /// </summary>
    public class WizardJobsTests : WizardTestBase
    {
        /// <summary>
        /// Casts the step's ViewKind to the wizard's step enum so the asserts can compare it with
        /// HardwareWizardStepKind values.
        /// </summary>
        private static HardwareWizardStepKind Step(HardwareWizardViewModel wizard) => (HardwareWizardStepKind)wizard.CurrentStep.ViewKind;

        /// <summary>
        /// Single throws when the id is missing or appears twice, so every lookup also asserts that
        /// the GPU has exactly one row.
        /// </summary>
        private static GpuTableItem Row(HardwareWizardViewModel wizard, string id) => wizard.GpuTable.Items.Single(x => x.Id == id);

        /// <summary>Manage → Test → TestProgress, with only the given GPUs ticked for the test.</summary>
        private static void StartTest(HardwareWizardViewModel wizard, params string[] ids)
        {
            // The first Next moves from Manage to the Test step, which shows the test ticks.
            wizard.NextCommand.Execute();
            foreach (var row in wizard.GpuTable.Items)
            {
                // Every row is set explicitly, which also clears what the Test step preselected,
                // so exactly the listed ids are tested.
                row.IsTestRequested = ids.Contains(row.Id);
            }
            // The second Next starts the test and moves the wizard to TestProgress.
            wizard.NextCommand.Execute();
        }

        [Fact]
        public void TestThenApply_WritesTheTestedGpuToTheConfigFile()
        {
            // The async body lets the test await the running test while it stays inside the Ui
            // runner.
            Ui.Run(async () =>
            {
                var wizard = new HardwareWizardViewModel();
                bool? closedWith = null;
                // Stays null if Closed never fires, so the assert below can tell an unclosed
                // wizard apart from a close with false.
                wizard.Closed += (s, e) => closedWith = e.Result;
                Assert.Equal(GpuStatus.Unknown, Row(wizard, Gpu1).Status);

                StartTest(wizard, Gpu1);
                Assert.Equal(HardwareWizardStepKind.TestProgress, Step(wizard));
                // Polls until the test ends. The wizard then returns to Manage by itself, as the
                // next assert checks.
                await Ui.WaitFor(() => !wizard.IsTesting);

                Assert.Equal(HardwareWizardStepKind.Manage, Step(wizard));
                // The only dialog shown was the warning before the test starts. It is answered
                // with the runner's default answer.
                Assert.Equal("HardwareWizardViewModel_BeforeStartTestWarning", Ui.Dialogs.Single());
                Assert.Equal(GpuStatus.Passed, Row(wizard, Gpu1).Status);
                // A passed test turns decoding on for that GPU, and Apply writes this as decode 1.
                Assert.True(Row(wizard, Gpu1).IsDecoding);
                // Gpu2 was not ticked for the test, so its status stays Unknown.
                Assert.Equal(GpuStatus.Unknown, Row(wizard, Gpu2).Status);
                Assert.True(wizard.HasLog);

                wizard.ApplyCommand.Execute();

                Assert.True(closedWith);
                // Single also checks that only the tested GPU reaches the file and the untested
                // Gpu2 is left out.
                var adapter = ReadConfig().adapterArray.Single();
                Assert.Equal(Gpu1, adapter.interfaceId);
                Assert.Equal(1u, adapter.decode);
                Assert.Equal(1u, adapter.render);
                Assert.Equal(new uint[] { 1 }, adapter.encode);
            });
        }

        [Fact]
        public void Apply_KeepsThePreviousFileAsBack_AndWithoutChangesWritesNothing()
        {
            // The wizard opens with Gpu1 already passed, so it starts with settings that can be
            // changed or left alone.
            WriteConfig(PassedAdapter(Gpu1, 101, canRender: true));
            // Keeps the exact text so the backup written later can be compared with it.
            var before = File.ReadAllText(ConfigFile);

            Ui.Run(() =>
            {
                var unchanged = new HardwareWizardViewModel();
                bool? closedWith = null;
                unchanged.Closed += (s, e) => closedWith = e.Result;
                // Apply with nothing changed closes with false, and the next assert confirms no
                // backup file was made.
                unchanged.ApplyCommand.Execute();
                Assert.False(closedWith);
                Assert.False(File.Exists(ConfigFile + ".back"));

                var wizard = new HardwareWizardViewModel();
                // Clearing decoding is a change, so this Apply writes the file and keeps the old
                // one as .back.
                Row(wizard, Gpu1).IsDecodingRequested = false;
                wizard.ApplyCommand.Execute();
                return Task.CompletedTask;
            });

            // The backup holds the text from before the second Apply, and the new file has
            // decoding off.
            Assert.Equal(before, File.ReadAllText(ConfigFile + ".back"));
            Assert.Equal(0u, ReadConfig().adapterArray.Single().decode);
        }

        [Fact]
        public void TestStep_PreselectsNewAndUntestedGpus_AndForcesARenderingGpuThatCannotRender()
        {
            // Gpu1 passed and can render, Gpu2 passed but cannot render, and the third GPU below
            // is absent from the config.
            WriteConfig(PassedAdapter(Gpu1, 101, canRender: true), PassedAdapter(Gpu2, 102, canRender: false));
            UseGpus(
                Gpu(Gpu1, 101, "Test GPU 1", render: true, decode: true, isDefault: true),
                Gpu(Gpu2, 102, "Test GPU 2", render: false, decode: true),
                Gpu(@"PCI\TEST_3", 103, "Test GPU 3", render: true, decode: true));

            Ui.Run(() =>
            {
                var wizard = new HardwareWizardViewModel();
                wizard.NextCommand.Execute();

                Assert.Equal(HardwareWizardStepKind.Test, Step(wizard));
                Assert.False(Row(wizard, Gpu1).IsTesting);
                Assert.False(Row(wizard, Gpu2).IsTesting);
                // Already passed GPUs are not preselected for testing, while the GPU missing from
                // the config is.
                Assert.True(Row(wizard, @"PCI\TEST_3").IsTesting);

                // Choosing a GPU that cannot render as the rendering device forces its test and
                // takes the rendering role from Gpu1.
                wizard.RenderingDeviceId = Gpu2;
                Assert.True(Row(wizard, Gpu2).IsForceTesting);
                Assert.True(Row(wizard, Gpu2).IsTesting);
                Assert.False(Row(wizard, Gpu1).IsRenderingDevice);
                return Task.CompletedTask;
            });
        }

        [Fact]
        public void CancelDuringTest_AfterConfirmation_DropsTheCancelledGpu()
        {
            Ui.Run(async () =>
            {
                var wizard = new HardwareWizardViewModel();
                StartTest(wizard, Gpu1);
                // Waits until Gpu1 is actually being tested, so the cancel interrupts a running
                // test.
                await Ui.WaitFor(() => Row(wizard, Gpu1).TestStatus == GpuStatus.Testing);

                // Cancel while testing asks the interrupt question. The answer lambda replies Yes
                // to it and OK to any other dialog.
                wizard.CancelCommand.Execute();
                await Ui.WaitFor(() => !wizard.IsTesting);

                Assert.Equal("HardwareWizardViewModel_InterruptTest_Question HardwareWizardViewModel_InterruptTest_Info", Ui.Dialogs.Last());
                // TestStatus records the cancel, while Status stays Unknown because the GPU never
                // passed.
                Assert.Equal(GpuStatus.Cancelled, Row(wizard, Gpu1).TestStatus);
                Assert.Equal(GpuStatus.Unknown, Row(wizard, Gpu1).Status);
                Assert.Equal(HardwareWizardStepKind.Manage, Step(wizard));

                wizard.ApplyCommand.Execute();
                // The cancelled GPU is dropped, so the applied config lists no adapter.
                Assert.Empty(ReadConfig().adapterArray);
            }, answer: text => text.StartsWith("HardwareWizardViewModel_InterruptTest") ? DialogResult.Yes : DialogResult.OK);
        }

        [Fact]
        public void Close_AsksOnlyWhenThereAreUnsavedChanges()
        {
            WriteConfig(PassedAdapter(Gpu1, 101, canRender: true));

            Ui.Run(() =>
            {
                var wizard = new HardwareWizardViewModel();
                // With no changes, RequestClose returns true at once and shows no dialog.
                Assert.True(wizard.RequestClose());
                Assert.Empty(Ui.Dialogs);

                wizard = new HardwareWizardViewModel();
                Row(wizard, Gpu1).IsDecodingRequested = false;
                // After a change, Cancel asks the exit question. The answer No keeps the wizard
                // open.
                wizard.CancelCommand.Execute();
                Assert.False(wizard.IsClosed);
                Assert.False(wizard.RequestClose());
                // Cancel and RequestClose each asked the same question, so it was recorded twice.
                Assert.Equal(2, Ui.Dialogs.Count(x => x == "HardwareWizardViewModel_Exit_Question HardwareWizardViewModel_Exit_Info"));
                return Task.CompletedTask;
            }, answer: _ => DialogResult.No);
        }

        [Fact]
        public void NoGpu_OpensOnTheDefaultSoftwareAdapter_WithAnEmptyTable()
        {
            // The decoder tester reports no GPU at all.
            UseGpus();

            Ui.Run(() =>
            {
                var wizard = new HardwareWizardViewModel();
                // Showing the real dialog form checks that the view binds to a wizard with an
                // empty table.
                var form = DialogUtils.CreateDialog(new HardwareWizardDialogView { ViewModel = wizard }, new DialogOptions(true, FormStartPosition.CenterScreen, FormWindowState.Normal, null));
                form.Show();

                Assert.Empty(wizard.GpuTable.Items);
                // Even with no GPU there is still a rendering device id, the default software
                // adapter.
                Assert.NotNull(wizard.RenderingDeviceId);
                wizard.NextCommand.Execute();
                // With no GPU to tick, the Test step cannot go on, so Next is disabled.
                Assert.False(wizard.NextCommand.CanExecute());
                return Task.CompletedTask;
            });
        }

        [Fact]
        public void ShowLog_OpensTheLogOnce_WhileItIsOpen()
        {
            Ui.Run(() =>
            {
                var wizard = new HardwareWizardViewModel();
                wizard.LogViewModel.AddLine("line", Infrastructure.Utililities.Controls.EventSeverity.Info);
                wizard.ShowLogCommand.Execute();

                // Finds the log window by its LogView control. Single fails if the command opened
                // it twice.
                var form = Application.OpenForms.Cast<Form>().Single(x => x.Controls.OfType<LogView>().Any());
                Assert.Same(wizard.LogViewModel, form.Controls.OfType<LogView>().Single().ViewModel);
                // The command stays disabled while the window is open, so the log never opens a
                // second time.
                Assert.False(wizard.ShowLogCommand.CanExecute());

                form.Close();
                // Closing the window enables the command again.
                Assert.True(wizard.ShowLogCommand.CanExecute());
                return Task.CompletedTask;
            });
        }

        [Fact]
        public void ManagePage_TicksFollowTheClickRules()
        {
            WriteConfig(PassedAdapter(Gpu1, 101, canRender: true));

            Ui.Run(() =>
            {
                var wizard = new HardwareWizardViewModel();
                var view = new HardwareWizardDialogView { ViewModel = wizard };
                var form = DialogUtils.CreateDialog(view, new DialogOptions(true, FormStartPosition.CenterScreen, FormWindowState.Normal, null));
                form.Show();
                // Find walks every nested control. The only visible grid is the one on the Manage
                // page.
                var grid = Find<DataGridView>(form).Single(x => x.Visible);
                var row = Row(wizard, Gpu1);
                Assert.True(row.IsDecoding);

                // Clicking the decoding cell of row 0 clears the requested decoding.
                Click(grid, "IsDecoding", 0);
                Assert.False(row.IsDecodingRequested);

                // H.265 needs decoding: a click on it while decoding is off turns both on.
                Click(grid, "IsDecodingH265", 0);
                Assert.True(row.IsDecodingRequested);
                Assert.True(row.IsDecodingH265Requested);

                Click(grid, "IsEncodingH264", 0);
                Assert.True(row.IsEncodingH264Requested);
                // The GPU cannot encode H.265, so its tick does not change.
                Click(grid, "IsEncodingH265", 0);
                Assert.False(row.IsEncodingH265Requested);
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Walks the control tree depth-first and yields each match before its children, so a
        /// matching control is also searched for nested matches.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T found)
                {
                    yield return found;
                }
                foreach (var inner in Find<T>(child))
                {
                    yield return inner;
                }
            }
        }

        private static void Click(DataGridView grid, string fieldName, int row)
        {
            // Each grid column's Tag holds the DevExpress GridColumn it was built from, and its
            // FieldName picks the column. Single throws on no match or several matches.
            var column = grid.Columns.Cast<DataGridViewColumn>().Single(x => ((DevExpress.XtraGrid.Columns.GridColumn)x.Tag).FieldName == fieldName);
            // OnCellMouseClick is protected, so it is invoked through reflection. This raises the
            // same handlers a real click would, without any real mouse input.
            var onClick = typeof(DataGridView).GetMethod("OnCellMouseClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // A left single click at offset 5,5 inside the cell at this column index and row.
            onClick.Invoke(grid, new object[] { new DataGridViewCellMouseEventArgs(column.Index, row, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
        }
    }
}
