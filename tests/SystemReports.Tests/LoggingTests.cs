/*
 * Loads the logging settings from the registry and checks their defaults. It then moves the log
 * file to a temporary folder, writes a warning and an error inside scope properties, and checks
 * that only the error lands in the file as tab-separated fields.
 */
using System;
using System.IO;
using NLog;
using Xunit;

namespace SystemReports.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void ErrorGoesToTheLogFileWithStackResourceAndScope()
        {
            string directory = Path.Combine(Path.GetTempPath(), "SystemReportsTests-" + Guid.NewGuid().ToString("N"));
            try
            {
                Logging.LoadSettingsFromRegistry();
                Assert.Equal(LogLevel.Error, Logging.LogLevel);
                Assert.Equal(LogLevel.Info, Logging.MemoryLogLevel);
                Assert.Equal(1, Logging.MemoryLogSizeMBPerService);
                Assert.StartsWith(Ralsavel.ProgramData.GetDirectory(), Logging.LogPath);

                Logging.LogPath = Path.Combine(directory, "SystemReports.log");
                // Changing LogPath alone is not enough; RefreshConfiguration applies it so NLog
                // writes to the new file.
                Logging.RefreshConfiguration();

                Logger logger = LogManager.GetLogger("test");
                using (ScopeContext.PushProperty("ResourceId", 42))
                using (ScopeContext.PushNestedState("outer"))
                {
                    logger.Warn("below the file level");
                    // The warning is below the Error level of the file, so only this line should
                    // be written.
                    logger.Error("hello {0}", 1);
                }
                // Flushes buffered targets so the file has the text before it is read.
                LogManager.Flush(TimeSpan.FromSeconds(10));

                string text = File.ReadAllText(Logging.LogPath);
                Assert.DoesNotContain("below the file level", text);
                // Tab-separated fields: the level, a caller field ending in this test method, the
                // ResourceId property 42, the nested state, and the formatted message.
                Assert.Matches(@"\tERROR\t[^\t]*LoggingTests\.ErrorGoesToTheLogFileWithStackResourceAndScope\t42\touter\thello 1", text);
            }
            finally
            {
                // Drops the NLog configuration so nothing keeps writing into the folder that is
                // deleted next.
                LogManager.Configuration = null;
                if (Directory.Exists(directory))
                    Directory.Delete(directory, true);
            }
        }
    }
}
