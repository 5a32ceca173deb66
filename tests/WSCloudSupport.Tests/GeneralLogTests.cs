/*
 * Checks GeneralLog's tracing inside a Tracing scope opened with a name and an activity Guid.
 * Trace lines are written to a log file beside the test binaries, with the level, name and
 * activity in brackets followed by the formatted message. An error traced with an exception is
 * also passed to the static ErrorNotification.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommonTraceLog;
using Xunit;

namespace WSCloudSupport.Tests
{
    public class GeneralLogTests
    {
        /// <summary>
        /// Keeps every exception it is notified of, so the test can count them.
        /// </summary>
        private class RecordingNotification : ErrorNotificationBase
        {
            public readonly List<Exception> Errors = new List<Exception>();

            public override void NotifyError(Exception ex)
            {
                Errors.Add(ex);
            }
        }

        [Fact]
        public void TraceLinesGoToTheSettingsFileAndErrorsToTheRegisteredNotification()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WSCloudSupport.Tests.trace.log");
            // Any old file is removed so the lines read below come only from this run.
            if (File.Exists(file))
                File.Delete(file);
            var notification = new RecordingNotification();
            // ErrorNotification is static, so the finally block resets it to null for other tests.
            GeneralLog.ErrorNotification = notification;
            Guid activity = Guid.NewGuid();
            var error = new InvalidOperationException("database gone");

            try
            {
                using (GeneralLog.Tracing("TRACETEST", activity))
                {
                    GeneralLog.TraceVerbose("export {0} of {1}", 2, "hotel H1");
                    GeneralLog.TraceError("Error registering service", error);
                    // This error carries no exception, and Single below expects only the first
                    // error's exception, the very instance passed.
                    GeneralLog.TraceError("no exception here");
                }
            }
            finally
            {
                GeneralLog.ErrorNotification = null;
            }

            string[] lines = File.ReadAllLines(file);
            Assert.Contains(lines, l => l.Contains("[Verbose] [TRACETEST] [" + activity + "] export 2 of hotel H1"));
            // An error line ends with the exception's type and message after the text.
            Assert.Contains(lines, l => l.Contains("[Error] [TRACETEST] [" + activity + "] Error registering service System.InvalidOperationException: database gone"));
            Assert.Same(error, Assert.Single(notification.Errors));
        }
    }
}
