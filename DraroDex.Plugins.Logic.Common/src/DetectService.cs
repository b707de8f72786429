/*
 * Keeps an external detector process named cod running and reachable over the local named pipe
 * drarodexcod1. StartProcess looks for the process under a lock. When none exists, it launches
 * cod.exe from ExternalTools/Cod/Libs beside this assembly, then blocks until an attach request
 * has made a round trip over the pipe. TerminateCOD kills each process of that name. Failures are
 * logged and swallowed, so callers see them only as later pipe errors.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Security.Principal;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common
{
    public class DetectService
    {
        private static readonly object _lock = new object();

        public static void StartProcess()
        {
            try
            {
                var isStartProcess = false;
                string detectPath = string.Empty;
                // Only the process lookup and the path building are inside the lock; launching
                // happens after it is released.
                lock (_lock)
                {
                    var processes = Process.GetProcessesByName("cod");

                    if (processes.Length == 0)
                    {
                        // Taking the manifest module file name out of Location leaves the
                        // assembly's folder, and the relative tool path is appended to it.
                        string library = Assembly.GetExecutingAssembly().Location.Replace(Assembly.GetExecutingAssembly().ManifestModule.Name, string.Empty) +
                    Path.Combine("ExternalTools", "Cod", "Libs");
                        detectPath = Path.Combine(library, "cod.exe");
                        isStartProcess = true;
                    }
                }

                if (isStartProcess)
                {
                    LaunchProcess.StartProcessWithFile(detectPath, true);
                    // Running AttachCOD through Task.Run before blocking on it keeps its
                    // continuations off the caller's synchronization context, which avoids a
                    // deadlock when called from a UI thread.
                    Task.Run(async () => await AttachCOD()).GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private static async Task<bool> AttachCOD()
        {
            NamedPipeClientStream pipeClient = new NamedPipeClientStream(".",
                                       "drarodexcod1", PipeDirection.InOut, PipeOptions.None,
                                       TokenImpersonationLevel.Impersonation);
            try
            {
                if (pipeClient.IsConnected)
                {
                    pipeClient.Close();
                }
                await pipeClient.ConnectAsync(10000);
                // Serialized with default settings rather than ToJson, so the unset file property
                // is written as null.
                var codRequest = new CODThumbnailSearchRequest
                {
                    Application = "drarodex plugin",
                    Version = "1.0.0",
                    Request = "attach",
                };
                var streamData = new StreamString(pipeClient);
                streamData.WriteStringToCpp(JsonConvert.SerializeObject(codRequest));
                // The reply content is discarded; reaching this point returns true, and
                // StartProcess does not use the result.
                streamData.ReadStringFromCpp();
                return true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return false;
            }
            finally
            {
                pipeClient?.Close();
            }
        }

        public static void TerminateCOD()
        {
            try
            {
                var processes = Process.GetProcessesByName("cod");

                if (processes.Length > 0)
                {
                    // Each process is killed and awaited before the next one; an exception stops
                    // the loop and is logged.
                    foreach (var d in processes)
                    {
                        d.Kill();
                        d.WaitForExit();
                        d.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}
