/*
 * Shared setup for the hardware wizard tests. WizardTestBase gives each test its own temp folder:
 * XDG_DATA_HOME points into it, so the config file lands there, and GPU_STANDIN_FILE names an XML
 * list of GPUs written into it. It also offers builders for adapters and saved configurations, and
 * Dispose clears both variables and deletes the folder. Ui keeps one background STA thread running
 * a Windows Forms message loop. Run posts an async test body to that thread and waits for it,
 * while a 50 ms timer answers MessageDialogs with the test's answer function. Both use
 * process-wide environment variables and static state, which is why test parallelization is turned
 * off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DirectX.Performance;
using Garvanex.Controls;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Garvanex.Wizards.Tests
{
    /// <summary>
    /// Each test gets its own ProgramData (XDG_DATA_HOME) and its own stand-in GPUs
    /// (GPU_STANDIN_FILE), both in a temp folder.
    /// </summary>
    public abstract class WizardTestBase : IDisposable
    {
        /// <summary>
        /// Interface ids used both in the GPU XML and in the adapters that tests save, so the two
        /// can be matched.
        /// </summary>
        protected const string Gpu1 = @"PCI\TEST_1";
        protected const string Gpu2 = @"PCI\TEST_2";

        private readonly string _folder;

        protected WizardTestBase()
        {
            // A new Guid in the folder name keeps each test's files apart from every other run.
            _folder = Path.Combine(Path.GetTempPath(), "hwwizard-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_folder, "data"));
            // GPU 1 renders and decodes H.264 only (a test of it takes 2 s); GPU 2 cannot render.
            UseGpus(
                Gpu(Gpu1, 101, "Test GPU 1", render: true, decode: true, isDefault: true),
                Gpu(Gpu2, 102, "Test GPU 2", render: false, decode: true));
        }

        /// <summary>
        /// Worked out on every access, so it follows the XDG_DATA_HOME value of the current test.
        /// </summary>
        protected string ConfigFile => Path.Combine(Ralsavel.ProgramData.GetDirectory(), "HardwareDecoderConfig.json");

        public void Dispose()
        {
            // Both variables are cleared so that nothing later in the process reads this test's
            // folder.
            Environment.SetEnvironmentVariable("GPU_STANDIN_FILE", null);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            try
            {
                // Deletion is best effort: an IOException, for example a file still open, is
                // ignored so that it does not fail the test.
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Builds one gpu element; bool.ToString gives "True" or "False", so the values are
        /// lowercased to "true" or "false".
        /// </summary>
        protected static string Gpu(string id, int luid, string name, bool render, bool decode, bool isDefault = false)
        {
            return $"<gpu interfaceId=\"{id}\" description=\"{name}\" driverName=\"{name}\" luidLow=\"{luid}\" render=\"{render.ToString().ToLower()}\" " +
                   $"decode=\"{decode.ToString().ToLower()}\" h265=\"false\" encoders=\"1\" default=\"{isDefault.ToString().ToLower()}\" />";
        }

        /// <summary>
        /// Overwrites the same gpus.xml each time, so a test can call this again after the
        /// constructor to describe other GPUs.
        /// </summary>
        protected void UseGpus(params string[] gpus)
        {
            var file = Path.Combine(_folder, "gpus.xml");
            File.WriteAllText(file, "<gpus>" + string.Concat(gpus) + "</gpus>");
            Environment.SetEnvironmentVariable("GPU_STANDIN_FILE", file);
        }

        /// <summary>
        /// A tested adapter as a saved configuration holds it: Passed (one acceptable result), decoding
        /// on, able to decode H.265 and to encode H.264.
        /// </summary>
        protected static Adapter PassedAdapter(string id, uint luid, bool canRender)
        {
            // One valid run at 1920x1080 with result 0, decoding at 30 percent and 3D at 10
            // percent system usage.
            var performance = new Performance { inputWidth = 1920, inputHeight = 1080 };
            performance.resultArray.Add(new Result { valid = 1, result = 0, decoderCount = 4, systemUsageDecoder = 30, systemUsage3d = 10 });
            return new Adapter
            {
                interfaceId = id,
                luidLow = luid,
                name = id,
                supported = 1,
                result = 0,
                canDecode = 1,
                decode = 1,
                h265Supported = 1,
                canRender = canRender ? 1u : 0u,
                render = canRender ? 1u : 0u,
                performanceArray = { performance },
                encoderCapsArray = { new EncoderCapabilities { codecId = 1, minWidth = 128, minHeight = 128, maxWidth = 4096, maxHeight = 4096 } }
            };
        }

        protected void WriteConfig(params Adapter[] adapters)
        {
            var configuration = new Configuration();
            configuration.adapterArray.AddRange(adapters);
            // The file holds only the given adapters, with no displays or test parameters, written
            // with Json.NET's default settings.
            File.WriteAllText(ConfigFile, JsonConvert.SerializeObject(configuration));
        }

        protected Configuration ReadConfig()
        {
            return JsonConvert.DeserializeObject<Configuration>(File.ReadAllText(ConfigFile));
        }
    }

    /// <summary>
    /// One Windows Forms thread for all tests. Message boxes shown there are answered by the
    /// test's answer function, and their texts kept in <see cref="Dialogs"/>.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Control whose handle lives on the UI thread; BeginInvoke on it posts work to that
        /// thread's message loop.
        /// </summary>
        private static readonly Control Marshal;
        /// <summary>
        /// Answer function of the Run in progress, read by the dialog timer on the UI thread.
        /// </summary>
        private static Func<string, DialogResult> _answer;

        static Ui()
        {
            // Signalled once setup on the UI thread has either succeeded or failed, so the static
            // constructor can go on.
            using (var ready = new ManualResetEvent(false))
            {
                Control marshal = null;
                Exception error = null;
                var thread = new Thread(() =>
                {
                    try
                    {
                        marshal = new Control();
                        // CreateControl forces the handle to be created now, since BeginInvoke
                        // needs one.
                        marshal.CreateControl();
                        var timer = new System.Windows.Forms.Timer { Interval = 50 };
                        timer.Tick += (s, e) => AnswerDialogs();
                        timer.Start();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                        // After a failure the thread ends without a message loop; the finally
                        // still signals ready, so the wait below does not hang.
                        return;
                    }
                    finally
                    {
                        ready.Set();
                    }
                    // Runs the message loop until the process exits; as a background thread it
                    // does not keep the process alive.
                    Application.Run();
                })
                {
                    IsBackground = true,
                    Name = "Tests UI"
                };
                // Windows Forms needs a single-threaded apartment.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                // Throws with the inner error if setup failed, or if the thread did not report
                // back within 60 s.
                if (!ready.WaitOne(TimeSpan.FromSeconds(60)) || error != null)
                {
                    throw new InvalidOperationException("Windows Forms could not start (is there a display?).", error);
                }
                Marshal = marshal;
            }
        }

        public static List<string> Dialogs { get; } = new List<string>();

        /// <summary>
        /// Runs <paramref name="body"/> on the UI thread and waits for it (60 s at most).
        /// </summary>
        public static void Run(Func<Task> body, Func<string, DialogResult> answer = null)
        {
            Exception error = null;
            using (var done = new ManualResetEvent(false))
            {
                // The async lambda runs as an async void delegate; done is set only in its
                // finally, after the awaited body has finished or thrown.
                Marshal.BeginInvoke(new Action(async () =>
                {
                    // Dialog texts and the answer function are reset for each Run, and dialogs
                    // default to OK.
                    Dialogs.Clear();
                    _answer = answer ?? (_ => DialogResult.OK);
                    try
                    {
                        // The awaits in body then resume on this UI thread.
                        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                        await body();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        // Forms left open are closed so that the next test starts with none; the
                        // list is copied first because closing a form changes OpenForms.
                        foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                        {
                            form.Close();
                        }
                        done.Set();
                    }
                }));
                // On a timeout the assertion fails here, while the body may still be running on
                // the UI thread.
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)), "The UI test did not end in 60 s.");
            }
            if (error != null)
            {
                // Rethrows the body's exception on the test thread and keeps its original stack
                // trace.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// Waits on the UI thread, messages running, until the condition holds (30 s at most).
        /// </summary>
        public static async Task WaitFor(Func<bool> condition)
        {
            var end = DateTime.UtcNow.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "Timed out waiting.");
                // Task.Delay hands control back to the message loop, so the dialog timer and other
                // messages keep running while this waits.
                await Task.Delay(50);
            }
        }

        private static void AnswerDialogs()
        {
            // Copied to a list, since answering a dialog can change OpenForms during the loop.
            foreach (var dialog in Application.OpenForms.OfType<MessageDialog>().ToList())
            {
                // Only visible, unanswered dialogs are handled; setting DialogResult to anything
                // but None closes a modal dialog, so it is not handled again on the next tick.
                if (dialog.Visible && dialog.DialogResult == DialogResult.None)
                {
                    // The texts of all the dialog's labels, joined by spaces, are what the answer
                    // function receives and what Dialogs keeps.
                    var text = string.Join(" ", dialog.Controls.OfType<Label>().Select(x => x.Text));
                    Dialogs.Add(text);
                    dialog.DialogResult = _answer(text);
                }
            }
        }
    }
}
