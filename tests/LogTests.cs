/*
 * Writes a warning and an info message with a unique marker, flushes NLog, and reads the log files
 * in the log folder beside the binaries to check where each message went. The warning must reach
 * System.log and Errors.log, and the info message must reach Optimization.log but not Errors.log.
 */
using System;
using System.IO;
using Lorlevex.Ixrivo.Framework.Log;
using NLog;
using Xunit;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;

namespace Lorlevex.TeDy.Tests
{
    public class LogTests
    {
        [Fact]
        public void WarnReachesSystemAndErrorJournals()
        {
            // A new GUID marker keeps lines from earlier runs, which stay in the files, out of the
            // matches.
            var marker = "warn-" + Guid.NewGuid().ToString("N");
            LogManager.Log(LogLevel.Warn, marker, LogDomain.Framework);
            LogManager.Log(LogLevel.Info, marker + "-info", LogDomain.Optimization);
            // Flushing before reading lets buffered targets write their pending lines to the
            // files.
            NLog.LogManager.Flush();

            var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
            var system = File.ReadAllText(Path.Combine(dir, "System.log"));
            var errors = File.ReadAllText(Path.Combine(dir, "Errors.log"));
            var optimization = File.ReadAllText(Path.Combine(dir, "Optimization.log"));

            Assert.Contains(marker, system);
            // The prefix in front of the marker is matched exactly as written.
            Assert.Contains("??? " + marker, errors);
            Assert.DoesNotContain(marker + "-info", errors);
            Assert.Contains(marker + "-info", optimization);
            // The info line continues with -info after the marker, so the marker followed by a
            // space can only come from the warning. Its absence shows the warning did not reach
            // Optimization.log.
            Assert.DoesNotContain(marker + " ", optimization);
        }
    }
}
