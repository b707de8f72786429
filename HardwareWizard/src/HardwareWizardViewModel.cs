/*
 * Runs a wizard where the user reviews which graphics adapters may decode, encode and render,
 * tests them, and saves the choices to a configuration file. The constructor checks the options,
 * builds a ConfigurationManager from the hardware provider, and fills GpuTable in Initialize. It
 * picks the steps by administrator rights. Entering the test-progress step runs
 * ExecuteTestGpuCommand, which may close a client process, tests adapters on a worker task and
 * merges decoding results. UpdateItems then refreshes the rows. Apply and cancel both copy the
 * rows into the manager first, and the test run, cancel delegates and close handling share
 * IsTesting and the test cancellation source.
 */
using Garvanex.Controls;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Bindings.Commands;
using Garvanex.Infrastructure.Tools;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Infrastructure.Wizards;
using Garvanex.Views;
using Garvanex.Views.Wizards;
using Garvanex.Wizards.Properties;
using DirectX.Performance;
using Ralsavel.Diagnostics;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CentralServer;

namespace Garvanex.Wizards.Wizards.HardwareWizard
{
    public class HardwareWizardViewModel : WizardViewModelBase
    {
        /// <summary>
        /// Holds every possible step keyed by kind; only the ones the constructor copies into
        /// _steps are ever shown.
        /// </summary>
        private readonly Dictionary<HardwareWizardStepKind, WizardStep> _allSteps = new Dictionary<HardwareWizardStepKind, WizardStep>();
        private readonly ConfigurationManager _configurationManager;
        private readonly string _configFilename;
        /// <summary>
        /// Read once at construction. It decides the step list and gates the Manage step's Next and
        /// the test command. Gaining rights means restarting the executable through
        /// ExecuteElevateCommand.
        /// </summary>
        private readonly bool _elevated;
        /// <summary>
        /// When true, a test run first looks for the client process and asks the user to close it.
        /// </summary>
        private readonly bool _closeMonitorBeforeTest;
        /// <summary>
        /// Null when the help document is absent, which keeps the help command from being created.
        /// </summary>
        private readonly string _helpFileName;
        /// <summary>
        /// Set while the log dialog is open so ShowLogCommand cannot open a second one.
        /// </summary>
        private bool _isLogShown;
        /// <summary>
        /// Token of the linked source that Test creates for each run and cancels in its finally.
        /// Confirmation dialogs shown during a test receive it.
        /// </summary>
        private CancellationToken _messageCancellationToken;
        /// <summary>
        /// Executable path of the client, recorded only when that client actually exited for a
        /// test; the Closed handler restarts it from here.
        /// </summary>
        private string _monitorPath;
        private string _renderingDeviceId;
        /// <summary>
        /// Exists only while ExecuteTestGpuCommand runs. That method's finally disposes it and sets
        /// it to null, which is why CancelTest checks for null.
        /// </summary>
        private CancellationTokenSource _testCancellationTokenSource;


        /// <summary>
        /// Uses default options; the other constructor throws unless those defaults carry a
        /// hardware provider and a config filename.
        /// </summary>
        public HardwareWizardViewModel() : this(new HardwareWizardOptions()) { }

        public HardwareWizardViewModel(HardwareWizardOptions options)
        {
            if (options == null) {
                throw new ArgumentNullException(nameof(options));
            }
            if (options.HardwareProvider == null) {
                throw new ArgumentException("Hardware provider is required.", nameof(options));
            }
            if (string.IsNullOrEmpty(options.ConfigFilename)) {
                throw new ArgumentException("Config filename is required.", nameof(options));
            }
            _configFilename = options.ConfigFilename;
            _closeMonitorBeforeTest = options.CloseMonitorBeforeTest;
            _configurationManager = new ConfigurationManager(options.HardwareProvider);
            LogViewModel = new LogViewModel();
            // Elevation is read before the steps are chosen below, because both the step list and
            // the Manage step's Next delegate depend on it.
            _elevated = IsAdministrator();
            _configurationManager.Initialize();
            GpuTable = new GpuTable();
            RenderingDevicesInterfaceIds = new BindingList<string>();

            // Any change to the rows re-evaluates command and navigation state through Update.
            GpuTable.Items.ListChanged += (sender, e) => Update();

            ApplyCommand = new HardCommand(ExecuteApplyCommand, CanExecuteApplyCommand);
            ElevateCommand = new HardCommand(ExecuteElevateCommand, CanExecuteElevateCommand);
            TestGpuCommand = new HardCommand(ExecuteTestGpuCommand, CanExecuteTestGpuCommand);
            ShowLogCommand = new HardCommand(ExecuteShowLogCommand, CanExecuteShowLogCommand);
            Caption = Resources.HardwareWizardViewModel_Caption.ToUi();
            // The view step used without administrator rights offers only Previous and Cancel, so
            // settings can be looked at but not applied.
            _allSteps.Add(HardwareWizardStepKind.View, new WizardStep {
                ViewKind = HardwareWizardStepKind.View,
                Commands = Commands.Previous | Commands.Cancel,
            });
            // Next works only when elevated. Cancelling here goes through OnCancel, which asks for
            // confirmation only if the selection differs from the configuration.
            _allSteps.Add(HardwareWizardStepKind.Manage, new WizardStep {
                ViewKind = HardwareWizardStepKind.Manage,
                CanExecuteNextStepDelegate = () => _elevated,
                CanExecuteCancelDelegate = () => true,
                OnCancel = () => OnCancel(CancellationToken.None),
                Commands = Commands.Cancel | Commands.Next,
            });

            // Entering this step preselects new or untested adapters. Next stays disabled until at
            // least one row is testing, and Cancel runs ExecutePreviousCommand.
            _allSteps.Add(HardwareWizardStepKind.Test, new WizardStep {
                ViewKind = HardwareWizardStepKind.Test,
                CanExecuteCancelDelegate = () => true,
                CancelDelegate = ExecutePreviousCommand,
                EnterDelegate = _ => SelectDefaultTestItems(),
                CanExecuteNextStepDelegate = () => GpuTable.Items.Any(x => x.IsTesting),
                Commands = Commands.Cancel | Commands.Next,
            });

            // Entering this step starts the test run itself through ExecuteTestGpuCommand.
            _allSteps.Add(HardwareWizardStepKind.TestProgress, new WizardStep {
                ViewKind = HardwareWizardStepKind.TestProgress,
                CanExecuteCancelDelegate = () => true,
                CancelDelegate = async () => {                    
                    // With no test running this goes straight to CancelTest, which then does
                    // nothing. During a test the confirmation is posted to the current context and
                    // receives _messageCancellationToken, which Test cancels when the run ends.
                    if (!IsTesting || await SynchronizationContext.Current.PostAsync(() => DialogUtils.ShowConfirmation(Resources.HardwareWizardViewModel_InterruptTest_Question, Resources.HardwareWizardViewModel_InterruptTest_Info, Garvanex.Properties.Resources.Dialog_Caption_Confirmation, cancellationToken: _messageCancellationToken) == DialogResult.Yes)) {
                        CancelTest();
                    }
                },
                EnterDelegate = _ => ExecuteTestGpuCommand(),
                Commands = Commands.Cancel,
            });

            StepError += HardwareWizardViewModel_StepError;

            // Navigation commands are created for all four kinds; the Commands flags of each step
            // above use a subset of them.
            CreateNavigationCommands(
                Commands.Previous |
                Commands.Next |
                Commands.Cancel |
                Commands.Finish);
   
            // Without rights the wizard has the single view step; with rights the order is manage,
            // then test selection, then test progress.
            if (!_elevated) {
                _steps.Add(_allSteps[HardwareWizardStepKind.View]);
            } else {
                _steps.Add(_allSteps[HardwareWizardStepKind.Manage]);
                _steps.Add(_allSteps[HardwareWizardStepKind.Test]);
                _steps.Add(_allSteps[HardwareWizardStepKind.TestProgress]);
            }
            // The help document is looked up in the directory of the executing assembly, with its
            // name passed through ToUi first.
            string fileName = Path.Combine(
                ReflectionHelpers.GetDirectoryName(Assembly.GetExecutingAssembly()),
                "[ProductName] GPU decoding setup.pdf".ToUi());
            _helpFileName = File.Exists(fileName) ? fileName : null;
            if (CanExecuteHelpCommand()) {
                CreateDefaultHelpCommand();
            }
            // Initialize loads the configuration and fills the table before Start; the restart
            // handler for the client is attached last.
            Initialize();
            Start();
            Closed += HardwareWizardViewModel_Closed;
        }

        public ICommand ApplyCommand
        {
            get;
            private set;
        }

        public ICommand ElevateCommand
        {
            get;
            private set;
        }

        public GpuTable GpuTable
        {
            get;
            private set;
        }

        /// <summary>
        /// Computed from the log events on every read and excluded from automatic change
        /// notification.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool HasLog => LogViewModel.Events.Any();

        [NotifyPropertyChanged(false)]
        public bool IsTesting
        {
            get;
            private set;
        }


        public LogViewModel LogViewModel
        {
            get;
            private set;
        }

        [NotifyPropertyChanged(false)]
        public string RenderingDeviceId
        {
            get => _renderingDeviceId;
            set{
                // Only a real change proceeds. The row whose Id matches becomes the rendering
                // device and every other row is cleared, so null or an unknown id leaves no row
                // marked.
                if (PropertyChangedNotifier.SetField(ref _renderingDeviceId, value)) {
                    foreach (var item in GpuTable.Items) {
                        item.IsRenderingDevice = item.Id == _renderingDeviceId;
                    }
                    GpuTable.Items.ResetBindings();
                    Update();
                }
            }
        }

        /// <summary>
        /// Choices for the rendering device, rebuilt by UpdateItems and always starting with the
        /// default adapter id.
        /// </summary>
        public BindingList<string> RenderingDevicesInterfaceIds
        {
            get;
            private set;
        }

        public ICommand ShowLogCommand
        {
            get;
            private set;
        }

        public ICommand TestGpuCommand
        {
            get;
            private set;
        }

        public string GetGpuName(string interfaceId)
        {
            return _configurationManager.GetGpuName(interfaceId);
        }

        protected sealed override bool CanExecuteHelpCommand()
        {
            return _helpFileName != null;
        }

        protected override void ExecuteHelpCommand()
        {
            try {
                // Opens the help document with its shell handler; any failure, such as no
                // registered viewer, is swallowed.
                Process.Start(_helpFileName);
            } catch {
                //ignored
            }
        }

        protected override void OnRequestClose(ClosingEventArgs e)
        {
            // During a test, closing first asks whether to discard changes, passing the test's
            // message token. A Yes cancels the test; otherwise the close is refused.
            if (IsTesting) {
                if (OnCancel(_messageCancellationToken)) {
                    CancelTest();
                } else {
                    e.Cancel = true;
                }
            } else {
                // Outside a test only the discard confirmation decides; the prompt appears only if
                // the selection differs from the configuration.
                if (!OnCancel(CancellationToken.None)) {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Copies the on-screen selection into the manager and normalizes it. OnCancel and
        /// ExecuteApplyCommand call this before GetIsChanged, so that flag reflects what the user
        /// sees.
        /// </summary>
        private void ApplySelection()
        {
            //Apply default RenderingDevice to config
            _configurationManager.RenderingInterfaceId = RenderingDeviceId;
            //Apply decoder settings to config
            foreach (var item in GpuTable.Items) {
                _configurationManager.SetDecode(item.Id, item.IsDecoding);
                _configurationManager.SetH265Enabled(item.Id, item.IsDecodingH265);
                _configurationManager.SetEncode(item.Id, ImageCodec.CODEC_H264, item.IsEncodingH264);
                _configurationManager.SetEncode(item.Id, ImageCodec.CODEC_H265, item.IsEncodingH265);
                _configurationManager.SetEncode(item.Id, ImageCodec.CODEC_AV1, item.IsEncodingAv1);
            }
            _configurationManager.NormalizeConfig();
        }

        private void HardwareWizardViewModel_StepError(object sender, StepErrorEventArgs e)
        {

        }

        private void CancelTest()
        {
            // Only signals the token; the running test observes it, and the finally in
            // ExecuteTestGpuCommand resets IsTesting and the rows.
            if (IsTesting) {
                if (_testCancellationTokenSource != null) {
                    _testCancellationTokenSource.Cancel();
                }
            }
        }

        private bool CanExecuteApplyCommand()
        {
            return true;
        }

        private bool CanExecuteElevateCommand()
        {
            return !_elevated;
        }

        private bool CanExecuteShowLogCommand()
        {
            return !_isLogShown;
        }

        private bool CanExecuteTestGpuCommand()
        {
            return _elevated && !IsTesting;
        }

        private async Task<bool> CloseClient(Process process, CancellationToken cancellationToken)
        {
            // Each round spends up to three seconds asking the main window to close on a worker
            // thread. If the process still runs, the user is asked to close it by hand.
            while (!process.HasExited) {
                await Task.Run(() => CloseClientMainWindow(process, new TimeSpan(0, 0, 3), cancellationToken), cancellationToken);
                if (process.HasExited) {
                    return true;
                }
                DialogResultEx dr = DialogUtils.ShowMessageBox(
                    Garvanex.Properties.Resources.Dialog_Caption_Error, Resources.HardwareWizardViewModel_CloseClientManuallyWarning.ToUi(),
                    buttons:
                    MessageBoxButtons.AbortRetryIgnore, icon: MessageBoxIcon.Stop,
                    cancellationToken: cancellationToken);
                // Retry loops again and Abort returns false so the test is skipped. Ignore returns
                // true, so the test runs with the client still open; any other result loops again.
                if (dr == DialogResult.Retry) {
                    continue;
                }
                if(dr == DialogResult.Abort) {
                    return false;
                }
                if (dr == DialogResult.Ignore) {
                    return true;
                }
            }
            return true;
        }

        private void CloseClientMainWindow(Process process, TimeSpan timeOut, CancellationToken cancellationToken)
        {
            // Calls CloseMainWindow every 50 ms until the process exits or timeOut passes.
            // Cancellation returns early, while any other exception is ignored and polling goes
            // on.
            Stopwatch sw = Stopwatch.StartNew();
            while (!process.HasExited && sw.Elapsed < timeOut) {
                try {
                    process.CloseMainWindow();
                    cancellationToken.ThrowIfCancellationRequested();
                    Thread.Sleep(50);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception) {
                    //ignored
                }
            }
        }

        private void ExecuteApplyCommand()
        {
            // The selection is applied first so GetIsChanged compares the current rows with the
            // loaded configuration.
            ApplySelection();
            //Saves config and closes wizard
            if (_configurationManager.GetIsChanged()) {
                if (File.Exists(_configFilename)) {
                    // Keeps the previous file with a ".back" suffix, overwriting an older copy,
                    // before the new configuration is saved.
                    File.Copy(_configFilename, _configFilename + ".back", true);
                }
                _configurationManager.Save(_configFilename);
                Close(true);
            } else {
                Close(false);
            }
        }

        private static void ExecuteAsAdmin(string fileName)
        {
            // Start the new process 
            Process proc = new Process {};
            // The shell's "runas" verb makes Windows ask for elevation; declining the prompt makes
            // Start throw, and the caller swallows that.
            proc.StartInfo.FileName = fileName;
            proc.StartInfo.UseShellExecute = true;
            proc.StartInfo.Verb = "runas";

            proc.Start();
        }

        private void ExecuteElevateCommand()
        {
            try {
                // Application.Exit runs only after the elevated instance started, because an
                // exception from ExecuteAsAdmin skips it.
                ExecuteAsAdmin(Application.ExecutablePath);
                Application.Exit();
            } catch {
                //ignored
            }
        }

        private void ExecuteShowLogCommand()
        {
            var form = (Form)DialogUtils.CreateDialog(new LogView{ViewModel = LogViewModel});
            // The flag is set before showing so ShowLogCommand is disabled; closing the form
            // clears it and Update re-enables the command.
            _isLogShown = true;
            form.Closed += (s, e) => {
                _isLogShown = false;
                Update();
            };
            DialogUtils.Show(form);
        }

        private async void ExecuteTestGpuCommand()
        {
            // The source is created before any prompt so the warnings, the client close and the
            // test all share one token. Every early return below still runs the finally, which
            // clears IsTesting, refreshes rows and calls Start.
            _testCancellationTokenSource = new CancellationTokenSource();
            try {
                IsTesting = true;
                Update();
                // Rows marked for testing show as queued before the user even confirms, and the
                // finally restores them from the manager if the user declines.
                SetQueued();
                
                if (DialogUtils.ShowMessageBox(Garvanex.Properties.Resources.Dialog_Caption_Warning, Resources.HardwareWizardViewModel_BeforeStartTestWarning.ToUi(), 
                    buttons:MessageBoxButtons.OKCancel, icon:MessageBoxIcon.Exclamation, defaultButton:MessageBoxDefaultButton.Button1, cancellationToken:_testCancellationTokenSource.Token) != DialogResult.OK) {
                    return;
                }
    
                // A null process, from the option being off or no client found, skips the whole
                // closing block.
                Process process = _closeMonitorBeforeTest ? GetClientProcess() : null;
                if (process != null) {
                    try {
                        string path;
                        try
                        {
                            // The executable path must be read before the client is closed, since
                            // MainModule can no longer be read after exit. If access fails, the
                            // path stays null and the client is not restarted.
                            path = process.MainModule?.FileName;
                        }
                        catch (Exception)
                        {
                            path = null;
                        }
                        if (DialogUtils.ShowMessageBox(Garvanex.Properties.Resources.Dialog_Caption_Warning, Resources.HardwareWizardViewModel_CloseClientWarning.ToUi(),
                                buttons: MessageBoxButtons.OKCancel, icon: MessageBoxIcon.Exclamation, defaultButton: MessageBoxDefaultButton.Button1, cancellationToken: _testCancellationTokenSource.Token) != DialogResult.OK)
                        {
                            return;
                        }

                        var res = await CloseClient(process, _testCancellationTokenSource.Token);

                        // The path is kept only if the client really exited, so choosing Ignore
                        // with it still running does not start a second copy on close.
                        if (path != null && process.HasExited) {
                            _monitorPath = path;
                        }
                        if (!res) {
                            return;
                        }
                    } catch (OperationCanceledException) {
                        //ignored
                    }
                }
                // A cancellation swallowed while closing the client falls through to here. The
                // test then meets the same cancelled token and returns through the catch below.
                try {
                    System.Diagnostics.Trace.Write("0:AdapterData");
                    System.Diagnostics.Trace.Write(JsonConvert.SerializeObject(_configurationManager.AdapterData));
                    Configuration testedConfiguration = await Test(_testCancellationTokenSource.Token);

                    System.Diagnostics.Trace.Write("1:Tested Configuration");
                    System.Diagnostics.Trace.Write(JsonConvert.SerializeObject(testedConfiguration));
                    // Results from rows whose test was cancelled are dropped, as are adapters that
                    // do not decode. An empty result leaves the manager untouched, so a cancelled
                    // run changes nothing.
                    foreach (GpuTableItem row in GpuTable.Items) {
                        if (row.TestStatus == GpuStatus.Cancelled) {
                            ConfigurationHelpers.RemoveAdapter(testedConfiguration, row.Id);
                        }
                    }

                    ConfigurationHelpers.RemoveNonDecodingAdapters(testedConfiguration);
                    if (testedConfiguration.adapterArray.Any()) {
                        _configurationManager.Merge(testedConfiguration);
                    }
                    System.Diagnostics.Trace.Write("2:Final Configuration");
                    System.Diagnostics.Trace.Write(JsonConvert.SerializeObject(_configurationManager.Configuration));
                    
                } catch (OperationCanceledException) {
                    return;
                }
            } finally {
                _testCancellationTokenSource.Dispose();
                _testCancellationTokenSource = null;
                IsTesting = false;
                UpdateItems();
                Start();
                Update();
            }
        }

        private Process GetClientProcess()
        {
            try {
                // Returns the first running process with this name, or null when there is none or
                // the process list cannot be read.
                return Process.GetProcesses().FirstOrDefault(p => p.ProcessName == "VMSMonitor");
            } catch {
                // ignored
                return null;
            }
        }

        private void HardwareWizardViewModel_Closed(object sender, ClosedEventArgs e)
        {
            // Restarts the client that was closed for a test once the wizard closes; failures are
            // ignored.
            if (_monitorPath != null) {
                try {
                    Process.Start(new ProcessStartInfo(_monitorPath));
                } catch {
                    //ignored
                }
            }
        }

        private void Initialize()
        {
            bool res = false;
            // The result of Load is only traced; without a file the manager is initialized again.
            if (File.Exists(_configFilename)) {
                res = _configurationManager.Load(_configFilename);
                Ralsavel.Diagnostics.Trace.Write("Load {0} = {1}", _configFilename, res);
            } else {
                _configurationManager.Initialize();
            }

            Ralsavel.Diagnostics.Trace.Write("AdapterData");
            Ralsavel.Diagnostics.Trace.Write(JsonConvert.SerializeObject(_configurationManager.AdapterData));
            Ralsavel.Diagnostics.Trace.Write("Configuration");
            Ralsavel.Diagnostics.Trace.Write(JsonConvert.SerializeObject(_configurationManager.Configuration));
            Ralsavel.Diagnostics.Trace.Write("RenderingDeviceId={0}", _configurationManager.RenderingInterfaceId);
            Ralsavel.Diagnostics.Trace.Write("DefaultAdapterInterfaceId={0}", _configurationManager.GetDefaultAdapterInterfaceId());
            // One row per entry in AdapterData. An adapter with no configuration entry becomes a
            // new row with status Unknown, no capabilities and nothing requested.
            foreach (var data in _configurationManager.AdapterData) {
                var a = _configurationManager.GetAdapter(data);
                var newItem = new GpuTableItem {
                    Id = data.interfaceId,
                    Name = data.driverName,
                    IsNew = a==null,
                    IsDecodingRequested = a?.GetDecode() ?? false,
                    IsDecodingH265Requested = a?.GetDecodeH265() ?? false,
                    IsTestRequested = a?.GetStatus()== GpuStatus.Unknown,
                    Status = a?.GetStatus() ?? GpuStatus.Unknown,
                    CanDecode = CanApplyDecoding(a),
                    CanDecodeH265 = CanApplyH265Decoding(a),
                    CanRender = a?.GetCanRender() ?? false,
                };
                LoadEncodingState(newItem, a);
                GpuTable.Items.Add(newItem);
            }
            // UpdateItems refreshes only rows with a configuration entry and fills the rendering
            // choices; the rendering device falls back to the default adapter when none is
            // configured.
            UpdateItems();
            RenderingDeviceId = _configurationManager.RenderingInterfaceId ?? _configurationManager.GetDefaultAdapterInterfaceId();
            Ralsavel.Diagnostics.Trace.Write("UI RenderingDeviceId={0}:{1}", RenderingDeviceId, GetGpuName(RenderingDeviceId));
        }

        private static bool IsAdministrator()
        {
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        private static void LoadEncodingState(GpuTableItem item, Adapter adapter)
        {
            // A row without a configuration entry keeps its default encoding flags.
            if (adapter == null) {
                return;
            }

            // Only adapters whose test passed may encode. A codec is requested only when it is
            // both possible and enabled in the configuration.
            var eligible = adapter.GetStatus() == GpuStatus.Passed;
            item.CanEncodeH264 = eligible && adapter.GetCanEncode(ImageCodec.CODEC_H264);
            item.CanEncodeH265 = eligible && adapter.GetCanEncode(ImageCodec.CODEC_H265);
            item.CanEncodeAv1 = eligible && adapter.GetCanEncode(ImageCodec.CODEC_AV1);
            item.IsEncodingH264Requested = item.CanEncodeH264 && adapter.GetEncode(ImageCodec.CODEC_H264);
            item.IsEncodingH265Requested = item.CanEncodeH265 && adapter.GetEncode(ImageCodec.CODEC_H265);
            item.IsEncodingAv1Requested = item.CanEncodeAv1 && adapter.GetEncode(ImageCodec.CODEC_AV1);
        }

        private static bool CanApplyDecoding(Adapter adapter)
        {
            // Decoding is offered only for an existing adapter with status Passed that reports
            // decode capability; H.265 decoding further requires H.265 support.
            return adapter != null &&
                   adapter.GetStatus() == GpuStatus.Passed &&
                   adapter.GetCanDecode();
        }

        private static bool CanApplyH265Decoding(Adapter adapter)
        {
            return CanApplyDecoding(adapter) && adapter.GetH265Supported();
        }

        private static bool GetUpdatedEncodingRequest(
            bool canEncode,
            bool wasCanEncode,
            bool wasRequested,
            GpuStatus previousStatus,
            bool wasNew)
        {
            // A codec that cannot encode is never requested. Otherwise it turns on by default when
            // the row was new, its previous status was Unknown, or it could not encode before;
            // else the earlier choice stays. Example: a passed row with H.264 possible but
            // unticked stays unticked, while a row whose previous status was Unknown now gets it
            // ticked.
            if (!canEncode) {
                return false;
            }

            var enabledByDefaultOnFirstUse = wasNew ||
                                             previousStatus == GpuStatus.Unknown ||
                                             !wasCanEncode;
            return enabledByDefaultOnFirstUse || wasRequested;
        }

        private static void UpdateEncodingState(
            GpuTableItem item,
            Adapter adapter,
            GpuStatus previousStatus,
            bool wasNew)
        {
            // Old capability and request flags are captured before capabilities are overwritten;
            // reading them afterwards would make wasCanEncode always equal canEncode.
            var wasCanEncodeH264 = item.CanEncodeH264;
            var wasCanEncodeH265 = item.CanEncodeH265;
            var wasCanEncodeAv1 = item.CanEncodeAv1;
            var wasEncodingH264 = item.IsEncodingH264Requested;
            var wasEncodingH265 = item.IsEncodingH265Requested;
            var wasEncodingAv1 = item.IsEncodingAv1Requested;
            var eligible = adapter.GetStatus() == GpuStatus.Passed;

            item.CanEncodeH264 = eligible && adapter.GetCanEncode(ImageCodec.CODEC_H264);
            item.CanEncodeH265 = eligible && adapter.GetCanEncode(ImageCodec.CODEC_H265);
            item.CanEncodeAv1 = eligible && adapter.GetCanEncode(ImageCodec.CODEC_AV1);

            item.IsEncodingH264Requested = GetUpdatedEncodingRequest(
                canEncode: item.CanEncodeH264,
                wasCanEncode: wasCanEncodeH264,
                wasRequested: wasEncodingH264,
                previousStatus: previousStatus,
                wasNew: wasNew);
            item.IsEncodingH265Requested = GetUpdatedEncodingRequest(
                canEncode: item.CanEncodeH265,
                wasCanEncode: wasCanEncodeH265,
                wasRequested: wasEncodingH265,
                previousStatus: previousStatus,
                wasNew: wasNew);
            item.IsEncodingAv1Requested = GetUpdatedEncodingRequest(
                canEncode: item.CanEncodeAv1,
                wasCanEncode: wasCanEncodeAv1,
                wasRequested: wasEncodingAv1,
                previousStatus: previousStatus,
                wasNew: wasNew);
        }

        private bool OnCancel(CancellationToken cancellationToken)
        {
            // The selection is applied before the check. The manager holds the on-screen state
            // afterwards even when the user chooses to stay.
            ApplySelection();
            // Returns true when closing may go ahead: at once if nothing changed, otherwise only
            // on a Yes.
            if (_configurationManager.GetIsChanged()) {
                return DialogUtils.ShowConfirmation(Resources.HardwareWizardViewModel_Exit_Question, Resources.HardwareWizardViewModel_Exit_Info, Garvanex.Properties.Resources.Dialog_Caption_Confirmation, cancellationToken: cancellationToken) == DialogResult.Yes;
            } 
            return true;
        }

        private void SetQueued()
        {
            // Rows whose IsTesting is set become queued with zero progress, and the others show
            // their saved status with blank text. Test collects ids by TestQueued, so this mapping
            // decides which adapters are tested; clearing SupportedCodecs hides results from an
            // earlier run.
            foreach (var row in GpuTable.Items) {
                if (row.IsTesting) {
                    row.TestProgress = 0;
                    row.TestStatus = GpuStatus.TestQueued;
                    row.StatusText = GpuStatus.TestQueued.FormatWith(UiGlobals.FormaterCollection.EnumDisplayNameFormatter);
                    row.SupportedCodecs = null;
                } else {
                    row.TestProgress = 0;
                    row.TestStatus = row.Status;
                    row.StatusText = "";
                    row.SupportedCodecs = null;
                }
                row.Update();
            }
        }

        private void SelectDefaultTestItems()
        {
            foreach (var row in GpuTable.Items) {
                // Runs on each entry to the Test step and overwrites earlier choices: only new or
                // untested rows are marked.
                row.IsTestRequested = row.IsNew || row.Status == GpuStatus.Unknown;
                row.Update();
            }
            Update();
        }

        private async Task<Configuration> Test(CancellationToken cancellationToken)
        {
            // Handler events may be raised on the worker task, so each update is posted to the
            // context captured here; this method must start on the UI thread. The linked source is
            // cancelled in finally so dialogs holding _messageCancellationToken see the run end,
            // however it ended.
            using (CancellationTokenSource messageCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken)) {
                _messageCancellationToken = messageCancellationTokenSource.Token;
                try {
                    //Log View
                    LogViewModel.Clear();
                    var synchronizationContext = SynchronizationContext.Current;
                    var testedConfiguration = new Configuration();
                    var configurationHandler = new TestHandler(testedConfiguration);
                    SetQueued();
                    // Ids are taken after SetQueued, so exactly the queued rows are passed in,
                    // together with the current rendering device.
                    var adapterIds = GpuTable.Items.Where(x => x.TestStatus == GpuStatus.TestQueued).Select(x => x.Id).ToArray();
                    var testParameters = ConfigurationManager.GetParameters(adapterIds, RenderingDeviceId);
                    configurationHandler.LineLogged += (s, e) => synchronizationContext.Post(() => LogViewModel.AddLine(e.Text, e.Severity));
                    configurationHandler.AdapterTestProgress += (s, e) => {
                        synchronizationContext.Post(() => {
                            // Events for adapters outside the test parameters or without a row are
                            // ignored.
                            if (!testParameters.decodeAdapterInterfaceIdArray.Contains(e.Id)) {
                                return;
                            }
                            var row = GpuTable.Items.FirstOrDefault(x => x.Id == e.Id);
                            if (row == null) {
                                return;
                            }
                            // Once cancelled, progress events are dropped so rows are not shown as
                            // Testing again.
                            if (cancellationToken.IsCancellationRequested){
                                return;
                            }
                            row.TestStatus = GpuStatus.Testing;
                            row.TestProgress = e.Progress;
                            row.StatusText = string.Format(Resources.HardwareWizardViewModel_Test_Testing_Format, e.Progress);
                            row.Update();
                        });
                    };
                    configurationHandler.AdapterTestCompleted += (s, e) => {
                        synchronizationContext.Post(() => {
                            if (!testParameters.decodeAdapterInterfaceIdArray.Contains(e.Adapter.interfaceId)) {
                                return;
                            }
                            var row = GpuTable.Items.FirstOrDefault(x => x.Id == e.Adapter.interfaceId);
                            if (row == null) {
                                return;
                            }
                            
                            // A completion after cancellation marks the row Cancelled and leaves
                            // its status and capabilities as they were. Otherwise encoding state
                            // is refreshed before Status is overwritten, because it needs the
                            // previous status.
                            row.TestStatus = cancellationToken.IsCancellationRequested ? GpuStatus.Cancelled : e.Adapter.GetStatus();
                            if (row.TestStatus != GpuStatus.Cancelled) {
                                var previousStatus = row.Status;
                                var wasNew = row.IsNew;

                                UpdateEncodingState(row, e.Adapter, previousStatus, wasNew);

                                row.Status = row.TestStatus;
                                row.IsTestRequested = false;
                                row.SupportedCodecs = e.Adapter.GetSupportedCodecs();
                            }

                            // The row notification is skipped once cancelled; UpdateItems in the
                            // caller's finally refreshes every row anyway.
                            if (cancellationToken.IsCancellationRequested){
                                return;
                            }
                            row.Update();
                        });
                    };
                    // StartNew with the token faults as cancelled if the token is already
                    // cancelled before the task starts, which the caller catches as
                    // OperationCanceledException.
                    await Task.Factory.StartNew(() => {
                        _configurationManager.Test(testParameters, configurationHandler, cancellationToken);
                    }, cancellationToken);
                    return testedConfiguration;
                } finally {
                    messageCancellationTokenSource.Cancel();
                }
            }
        }

        private void UpdateItems()
        {
            //get hardware
            List<string> renderingDevicesInterfaceId = new List<string> {_configurationManager.GetDefaultAdapterInterfaceId()};
            foreach (var data in _configurationManager.AdapterData) {
                var adapter = _configurationManager.GetAdapter(data);
                // Only rows that have both adapter data and a configuration entry are refreshed;
                // others keep their values.
                if (adapter == null) {
                    continue;
                }
                var row = GpuTable.Items.FirstOrDefault(x => x.Id == adapter.interfaceId);
                if (row == null) {
                    continue;
                }
                // Previous status and the new flag are captured before Status and IsNew change,
                // because UpdateEncodingState and the block below need them.
                var previousStatus = row.Status;
                var wasNew = row.IsNew;
      
                row.Name = data.driverName;
                row.Status = adapter.GetStatus();
                row.CanDecode = CanApplyDecoding(adapter);
                row.CanDecodeH265 = CanApplyH265Decoding(adapter);
                row.CanRender = adapter.GetCanRender();
                row.SupportedCodecs = adapter.GetSupportedCodecs();
                UpdateEncodingState(row, adapter, previousStatus, wasNew);

                // On a row's first refresh decoding and H.265 decoding are turned on where
                // possible and IsNew is cleared, so this default applies once.
                if (wasNew) {
                    if (row.CanDecode) {
                        row.IsDecodingRequested = true;
                    }
                    if (row.CanDecodeH265) {
                        row.IsDecodingH265Requested = true;
                    }

                    row.IsNew = false;
                }
                row.Update();

                if (adapter.GetCanRender()) {
                    renderingDevicesInterfaceId.Add(adapter.interfaceId);
                }
            }
            // Duplicates, such as the default adapter also able to render, are removed before the
            // bound list is reset.
            RenderingDevicesInterfaceIds.Reset(renderingDevicesInterfaceId.Distinct());
        }
    }
}
