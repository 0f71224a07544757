/*
 * Checks the Logger singleton: at Warning level only warnings and errors reach the kept last
 * messages, at None nothing does, and creating a Logger deletes old dated log files in the
 * application data folder while keeping recent ones.
 */
using System;
using System.IO;
using albeRex.Logging;
using ralbeVia.ILogging;
using Xunit;

namespace draraRia.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void WritesOnlyMessagesUpToTheCurrentLevel()
        {
            var logger = Logger.Instance;
            logger.CurrentLoggingLevel = LoggingLevel.Warning;
            // Each message carries a fresh GUID so entries from other tests or runs cannot match.
            var id = Guid.NewGuid().ToString();

            logger.LogInfo(() => "info " + id);
            logger.LogWarning(() => "warning " + id);
            logger.LogError(() => "error " + id);
            logger.LogDebug(() => "debug " + id);

            var last = logger.GetLastMessages(2);
            Assert.Contains("warning " + id, last);
            Assert.Contains("error " + id, last);
            Assert.DoesNotContain("info " + id, logger.GetLastMessages(0));
            Assert.DoesNotContain("debug " + id, logger.GetLastMessages(0));
            Assert.True(last.IndexOf("warning " + id) < last.IndexOf("error " + id), "oldest of the last messages first");

            logger.CurrentLoggingLevel = LoggingLevel.None;
            logger.LogError(() => "none " + id);
            Assert.DoesNotContain("none " + id, logger.GetLastMessages(0));
        }

        [Fact]
        public void RemovesLogFilesOlderThanTheDaysToKeep()
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            Directory.CreateDirectory(folder);
            // Log files are named Log_yyyy.MM.dd.log; one from years ago must be removed and one
            // from yesterday kept.
            var old = Path.Combine(folder, "Log_2001.02.03.log");
            var recent = Path.Combine(folder, string.Format("Log_{0}.log", DateTime.Now.AddDays(-1).ToString("yyyy.MM.dd")));
            File.WriteAllText(old, "old");
            File.WriteAllText(recent, "recent");

            // The non-public constructor is invoked directly, since the cleanup is expected
            // whenever a Logger is created.
            Activator.CreateInstance(typeof(Logger), true);

            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));
            File.Delete(recent);
        }
    }
}
