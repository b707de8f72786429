/*
 * Runs the utility's entry point in-process with the login-screen-control switches and checks
 * which policy value it left under a per-test data folder. The constructor points the process-wide
 * XDG_DATA_HOME variable at a fresh temporary directory, and Dispose restores the earlier value
 * and deletes that directory. RunMain calls the assembly's entry point through reflection and
 * rethrows the real exception. ReadPolicy then reads back what the run wrote. The "/h" switch is
 * followed by a process id: the tests pass their own id, a missing or malformed one, or one
 * expected not to exist.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace CentralServerMonitor.Utilities.Tests
{
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// The "N" GUID format gives 32 hex digits without hyphens, so each test instance gets its
        /// own folder and cannot see files left by another.
        /// </summary>
        private readonly string _dataHome = Path.Combine(Path.GetTempPath(), "csm-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read before the constructor overwrites the variable; if it is null, Dispose's call
        /// removes the variable instead of setting it.
        /// </summary>
        private readonly string _previousDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public ProgramTests()
        {
            // The policy stand-in keeps its value under the user's data folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataHome);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _previousDataHome);
            // The folder only exists if the run wrote something, so the recursive delete is
            // guarded.
            if (Directory.Exists(_dataHome))
                Directory.Delete(_dataHome, true);
        }

        private static void RunMain(params string[] args)
        {
            try
            {
                // Main's string array travels as the single element of the argument array;
                // reflection wraps anything Main throws in TargetInvocationException.
                Assembly.Load("CentralServerMonitor.Utilities").EntryPoint.Invoke(null, new object[] { args });
            }
            catch (TargetInvocationException e)
            {
                // Unwrapping lets tests assert the exception type Main itself threw, such as
                // Win32Exception.
                throw e.InnerException;
            }
        }

        private string ReadPolicy()
        {
            var folder = Path.Combine(_dataHome, "PolicyStandIn");
            // Null means nothing was created, which is what the bad-id tests expect.
            if (!Directory.Exists(folder))
                return null;
            var files = Directory.GetFiles(folder);
            // One file yields its trimmed text; zero or several files yield their paths joined by
            // "|", so an unexpected count shows up in the assertion message.
            return files.Length == 1 ? File.ReadAllText(files[0]).Trim() : string.Join("|", files);
        }

        /// <summary>
        /// The test process's own id is a process id that certainly exists while the test runs.
        /// </summary>
        private static string OwnId => Process.GetCurrentProcess().Id.ToString();

        [Fact]
        public void DisableSetsTheLockScreenPolicyWithFalse()
        {
            RunMain("/DisableLoginScreenControls", "/h", OwnId);
            Assert.Equal("EnableLockScreenControls=False", ReadPolicy());
        }

        [Fact]
        public void EnableSetsTheLockScreenPolicyWithTrue()
        {
            RunMain("/EnableLoginScreenControls", "/h", OwnId);
            Assert.Equal("EnableLockScreenControls=True", ReadPolicy());
        }

        [Fact]
        public void WithBothKeysOnlyDisableTakesEffect()
        {
            // Enable is listed before Disable here, and the expected value is still False.
            RunMain("/EnableLoginScreenControls", "/DisableLoginScreenControls", "/h", OwnId);
            Assert.Equal("EnableLockScreenControls=False", ReadPolicy());
        }

        [Theory]
        [InlineData("/h")]
        [InlineData("/h", "1", "2")]
        [InlineData("/h", "abc")]
        public void ABadProcessIdChangesNothing(params string[] hostArgs)
        {
            // The switch is prepended to the inline host arguments, e.g. {"/h","1","2"} becomes a
            // four-element array: no id, two ids, or a non-numeric id.
            var args = new string[hostArgs.Length + 1];
            args[0] = "/DisableLoginScreenControls";
            hostArgs.CopyTo(args, 1);

            RunMain(args);
            Assert.Null(ReadPolicy());
        }

        [Fact]
        public void AProcessThatDoesNotExistGivesNoToken()
        {
            // int.MaxValue serves as an id expected to match no running process; the run must
            // throw Win32Exception and create no policy folder.
            Assert.Throws<System.ComponentModel.Win32Exception>(() => RunMain("/DisableLoginScreenControls", "/h", int.MaxValue.ToString()));
            Assert.Null(ReadPolicy());
        }
    }
}
