using System;
using System.Threading;
using System.Threading.Tasks;
using DataObjects;
using Xunit;

// A session whose connection PostgreSQL drops in the middle of a command of its transaction (as
// a restarted or killed server backend does): CNewSession tells a lost database by the
// OracleException's code, for the command and for the rollback after it.
public class DroppedConnectionTests
{
    static CNewSession Open()
    {
        var session = new CNewSession();
        Assert.True(session.LoadDirect("ECHN", "WECN", "wecn", false));
        return session;
    }

    [Fact]
    public void ACommandWhoseConnectionIsDroppedAndTheRollbackAfterItAreDisconnects()
    {
        using (CNewSession session = Open())
        {
            session.BeginTransaction();
            object pid = session.GetValue("SELECT pg_backend_pid() FROM DUAL");
            Task drop = Task.Run(() =>
            {
                Thread.Sleep(1000);
                using (CNewSession other = Open())
                    other.GetValue("SELECT pg_terminate_backend(CAST(:PID AS INTEGER)) FROM DUAL", ParameterCollection.Set("PID", pid));
            });
            var e = Assert.Throws<CNewSessionException>(() => session.ExecuteCommand("SELECT pg_sleep(10) FROM DUAL"));
            drop.Wait();
            Assert.True(CNewSession.IsDbDesconnect(e.InnerException), e.InnerException.ToString());
            Assert.True(CNewSession.IsDbDesconnect(Assert.ThrowsAny<Exception>(() => session.Rollback())));
        }
    }
}
