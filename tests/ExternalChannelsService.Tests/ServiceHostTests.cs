/*
 * Runs the built service executable under mono-service in a fresh temporary directory and checks
 * it end to end through the database and its log file. HeartbeatsSince reads the SERV_CALL values
 * of TWNH_SERV rows changed since the test began. The test polls it once a second until a single
 * row's SERV_CALL moves past the first value seen, then checks the log. The host is killed in the
 * finally block, so the OnStop line is read only after the process has exited.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DataObjects;
using Xunit;

namespace ExternalChannelsService.Tests
{
    /// <summary>
    /// The service started by mono-service, as the host runs it, registers itself in
    /// TWNH_SERV, writes its heartbeat on each pass, logs to its log file and stops on a signal.
    /// </summary>
    public class ServiceHostTests
    {
        /// <summary>
        /// Climbs five levels from this project's bin/Debug/&lt;framework&gt; output folder to the
        /// repository root, so both projects must keep the same build layout.
        /// </summary>
        static readonly string Exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "../../../../../009_ExternalChannelsService/bin/Debug/net48/ExternalChannelsService.exe"));

        static List<DateTime> HeartbeatsSince(DateTime start)
        {
            var calls = new List<DateTime>();
            using (var session = new CNewSession())
            {
                session.LoadDirect("ECHN", "WECN", "wecn", false);
                // Only rows whose ECHH_LMOD is at or after start count, so rows left by earlier
                // runs are ignored.
                foreach (System.Data.IDataRecord row in session.BrowseData("select SERV_CALL from TWNH_SERV where ECHH_LMOD >= :start", ParameterCollection.Set("start", start)))
                    calls.Add(Convert.ToDateTime(row.GetValue(0)));
            }
            return calls;
        }

        [Fact]
        public void ServiceRegistersWritesHeartbeatAndStops()
        {
            string dir = Path.Combine(Path.GetTempPath(), "echn-service-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // One second of slack, so a row stamped within the same second still passes the >=
            // filter.
            DateTime start = DateTime.Now.AddSeconds(-1);
            var info = new ProcessStartInfo("mono-service", "--no-daemon -l:" + Path.Combine(dir, "service.lock") + " -d:" + dir + " " + Exe) { UseShellExecute = false, WorkingDirectory = dir };
            using (Process host = Process.Start(info))
            {
                try
                {
                    DateTime first = DateTime.MinValue, later = DateTime.MinValue;
                    for (int i = 0; i < 100 && later == DateTime.MinValue; i++)
                    {
                        Thread.Sleep(1000);
                        List<DateTime> calls = HeartbeatsSince(start);
                        if (calls.Count == 1 && first == DateTime.MinValue) first = calls[0];
                        // A later pass counts only once a first value exists and the single row's
                        // SERV_CALL has grown past it.
                        if (calls.Count == 1 && calls[0] > first && first != DateTime.MinValue) later = calls[0];
                    }
                    Assert.NotEqual(DateTime.MinValue, first);
                    Assert.True(later > first, "SERV_CALL did not move on the next pass");
                    string log = File.ReadAllText(Path.Combine(dir, "ExternalChannelsService.log"));
                    Assert.Contains("ServiceWork", log);
                    Assert.Contains("Config Properties Loaded", log);
                }
                finally
                {
                    // kill with no signal option sends TERM, which the test expects to end in the
                    // service's OnStop log line.
                    Process.Start("kill", host.Id.ToString()).WaitForExit();
                    host.WaitForExit(90000);
                }
            }
            Assert.Contains("Service stoped (OnStop)", File.ReadAllText(Path.Combine(dir, "ExternalChannelsService.log")));
        }
    }
}
