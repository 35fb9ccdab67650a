/*
 * Drives EntryPoint as a host would: each test points FrontLog at one StringWriter, creates the
 * plug-in, and checks the lines written or Sentry's last event. The tests cover start, a host
 * without a terminal, stop, and the Serilog sink that writes to iikoFront's log.
 */
using System;
using System.IO;
using System.Linq;
using Plugin;
using Plugin.Extension;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

namespace Tests
{
    // Each test does iikoFront's part behind its licence check: it sets the host's log and operations, then creates the plug-in.
    // One class, so that the static logger, Sentry and contexts are never used by two tests at once.
    public class EntryPointTests
    {
        private readonly StringWriter _log = new StringWriter();

        /// <summary>
        /// Each FrontLog call writes one line, so each element is one log call; empty entries are
        /// dropped.
        /// </summary>
        private string[] Lines => _log.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

        private EntryPoint Start(Terminal terminal)
        {
            PluginContext.Log = new FrontLog(_log);
            PluginContext.Operations = new FrontOperations(Guid.NewGuid(), terminal, new Restaurant("Ixtano", "D1"));
            return new EntryPoint();
        }

        [Fact]
        public void StartLogsMainAndStartLineAndCapturesTheWarning()
        {
            using (Start(new Terminal(Guid.NewGuid(), "Till 1")))
            {
                // Serilog renders string property values in quotes, hence "IxtanoPlugin" and "Till
                // 1" quoted.
                Assert.Contains("INFO \"IxtanoPlugin\" runs on terminal \"Till 1\"", Lines);
                Assert.Contains("WARN Start project:\"iiko-ixtano\", version:\"0.5.47\", env:\"dev\"", Lines);
                // A non-empty LastEventId shows that the warning-level start line reached Sentry
                // as an event.
                Assert.NotEqual(SentryId.Empty, SentrySdk.LastEventId);
            }
        }

        [Fact]
        public void StartOnHostWithoutTerminalLogsTheError()
        {
            using (Start(null))
            {
                // With a null terminal, Run throws NullReferenceException; start still completes
                // and the exception's type name appears in an ERROR line.
                Assert.Contains(Lines, line => line.StartsWith("ERROR ") && line.Contains(nameof(NullReferenceException)));
            }
        }

        [Fact]
        public void StopLogsMainStopThenPluginStopped()
        {
            Start(new Terminal(Guid.NewGuid(), "Till 1")).Dispose();

            // Skip(Length - 2) keeps the last two lines: Main.Stop's line first, then the
            // plug-in's own stop line.
            Assert.Equal(new[] { "INFO \"IxtanoPlugin\" stopped", "INFO Plugin stopped." }, Lines.Skip(Lines.Length - 2));
        }

        [Fact]
        public void IikoSinkRoutesEachLevelToItsCall()
        {
            PluginContext.Log = new FrontLog(_log);
            using (var logger = new LoggerConfiguration().WriteTo.IikoSink().CreateLogger())
            {
                // An exception that is never thrown has no stack trace, so its text is
                // "System.InvalidOperationException: boom" and the line is "ERROR failed" plus
                // that.
                logger.Error(new InvalidOperationException("boom"), "failed");
                logger.Error("error");
                logger.Information("info");
                logger.Warning("warning");
            }

            Assert.Equal(
                new[] { "ERROR failed System.InvalidOperationException: boom", "ERROR error", "INFO info", "WARN warning" },
                Lines);
        }
    }
}
