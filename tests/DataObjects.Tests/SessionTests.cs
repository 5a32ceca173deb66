/*
 * Runs the data session against a live database: nested transactions, commit, reading rows back,
 * updates by key, merges, failures, and a log file that folds repeated lines. Open and CodeOf are
 * the helpers the database tests share. Each database test keys its rows with fresh GUIDs, bound
 * as 16-byte arrays, and deletes them at the end so that runs do not meet each other's rows. The
 * log test writes to its own temporary file and needs no database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace DataObjects.Tests
{
    // CNewSession over the local PostgreSQL that scripts/db.sh prepares (through the OracleClient
    // stand-in), opened as the service opens it: LoadDirect with Data Source, User ID, Password.
    public class SessionTests
    {
        /// <summary>
        /// The assertion makes a connection that cannot be opened fail here, not at the first
        /// query.
        /// </summary>
        static CNewSession Open()
        {
            var session = new CNewSession();
            Assert.True(session.LoadDirect("ECHN", "WECN", "wecn", false));
            return session;
        }

        /// <summary>
        /// Yields null when no row has this key; the rollback check relies on that.
        /// </summary>
        static object CodeOf(CNewSession session, Guid id)
        {
            return session.GetValue("SELECT GRUP_CODE FROM TWNH_GRUP WHERE GRUP_ID=:ID", ParameterCollection.Set("ID", id.ToByteArray()));
        }

        [Fact]
        public void AnInnerRollbackLeavesTheOuterTransactionToDecideAndBrowseReadsWhatWasCommitted()
        {
            Guid dropped = Guid.NewGuid(), kept = Guid.NewGuid();
            using (CNewSession session = Open())
            {
                session.BeginTransaction();
                session.InsertInto("TWNH_GRUP", ParameterCollection.Set("GRUP_ID", dropped.ToByteArray()).Add("GRUP_CODE", "G-dropped"));
                session.BeginTransaction();
                // Rolling back the inner level only steps out of it: the session stays in the
                // transaction and the insert is still visible, until the second Rollback undoes
                // it.
                session.Rollback();
                Assert.True(session.InTransaction);
                Assert.Equal("G-dropped", CodeOf(session, dropped));
                session.Rollback();
                Assert.False(session.InTransaction);
                Assert.Null(CodeOf(session, dropped));
                // Rollbacks are not errors, so no error message is left behind.
                Assert.Equal("", session.LastErrorMessage);

                session.BeginTransaction();
                session.InsertInto("TWNH_GRUP", ParameterCollection.Set("GRUP_ID", kept.ToByteArray()).Add("GRUP_CODE", "G-kept"));
                session.Commit();
                // Committing the outermost transaction also closes the session, so the read-back
                // opens a new one.
                Assert.False(session.IsOpen);
            }
            using (CNewSession session = Open())
            {
                // Rows from BrowseData are indexed by column name.
                List<string> codes = session.BrowseData("SELECT GRUP_CODE FROM TWNH_GRUP WHERE GRUP_ID=:ID", ParameterCollection.Set("ID", kept.ToByteArray()))
                    .Select(r => (string)r["GRUP_CODE"]).ToList();
                Assert.Equal(new[] { "G-kept" }, codes);
                // ExecuteCommand returns the count of affected rows; this delete also removes the
                // test's row.
                Assert.Equal(1, session.ExecuteCommand("DELETE FROM TWNH_GRUP WHERE GRUP_ID=:ID", ParameterCollection.Set("ID", kept.ToByteArray())));
            }
        }

        /// <summary>
        /// GRUP_ID is both the mapped key and NoUpdate, so it is never set by UpdateData but still
        /// picks the row.
        /// </summary>
        [MappingTable("TWNH_GRUP", "GRUP_ID")]
        public class Group
        {
            [MappingField("GRUP_ID", NoUpdate = true)] public byte[] Id;
            [MappingField("GRUP_CODE")] public string Code;
        }

        [Fact]
        public void UpdateDataChangesOnlyTheRowOfItsKeyEvenWhenTheKeyIsNoUpdate()
        {
            Guid one = Guid.NewGuid(), other = Guid.NewGuid();
            using (CNewSession session = Open())
            {
                session.InsertInto("TWNH_GRUP", ParameterCollection.Set("GRUP_ID", one.ToByteArray()).Add("GRUP_CODE", "G-one"));
                session.InsertInto("TWNH_GRUP", ParameterCollection.Set("GRUP_ID", other.ToByteArray()).Add("GRUP_CODE", "G-other"));

                // Two rows exist so that an UPDATE without its key condition would rename both;
                // the check on the other row catches that.
                Assert.Equal(1, session.UpdateData(new Group { Id = one.ToByteArray(), Code = "G-renamed" }));
                Assert.Equal("G-renamed", CodeOf(session, one));
                Assert.Equal("G-other", CodeOf(session, other));
                session.ExecuteCommand("DELETE FROM TWNH_GRUP WHERE GRUP_ID IN (:A,:B)", ParameterCollection.Set("A", one.ToByteArray()).Add("B", other.ToByteArray()));
            }
        }

        [Fact]
        public void MergeIntoInsertsIntoTheFieldsOfParametersNamedApartFromThem()
        {
            Guid id = Guid.NewGuid();
            using (CNewSession session = Open())
            {
                // The parameter names ID and CODE differ from the fields GRUP_ID and GRUP_CODE;
                // IsKey marks the parameter the merge matches rows on.
                ParameterCollection col = ParameterCollection.Set("ID", "GRUP_ID", EParaOper.Equal, id.ToByteArray()).Add("CODE", "GRUP_CODE", EParaOper.Equal, "G-merged");
                col["ID"].IsKey = true;
                session.MergeInto("TWNH_GRUP", col);
                Assert.Equal("G-merged", CodeOf(session, id));
                session.ExecuteCommand("DELETE FROM TWNH_GRUP WHERE GRUP_ID=:ID", ParameterCollection.Set("ID", id.ToByteArray()));
            }
        }

        [Fact]
        public void AFailedCommandThrowsWithItsStatementAndTheSessionCloses()
        {
            using (CNewSession session = Open())
            {
                // The exception carries the failed statement's text, and the failure leaves the
                // session closed.
                var e = Assert.Throws<CNewSessionException>(() => session.ExecuteCommand("UPDATE TWNH_NONE SET X=1"));
                Assert.Equal("UPDATE TWNH_NONE SET X=1", e.CommandText);
                Assert.False(session.IsOpen);
            }
        }

        [Fact]
        public void TheLogWritesEachLineOnceCountsRepeatsAndReadsNewestFirst()
        {
            // A unique file name keeps parallel runs from sharing one log.
            string path = Path.Combine(Path.GetTempPath(), "applog-" + Guid.NewGuid().ToString("N") + ".LOG");
            try
            {
                var log = new AppLog(path) { Detail = ELogDetail.Verbose };
                log.SaveToLog("Export", "sent");
                log.SaveToLog("Export", "sent");
                log.SaveToLog("Export", "sent");
                // This line is at Debug level, and it is not among the three newest lines read
                // back below.
                log.SaveToLog(ELogDetail.Debug, "Export", "hidden");
                log.SaveToLog("Export", "done");

                // Reading goes newest first: "done", then a line for the two repeats of "sent"
                // marked "2 time(s)", then the first "sent" written plainly.
                List<string> lines = log.Cast<string>().Take(3).ToList();
                Assert.EndsWith(".*.[Export]done", lines[0]);
                Assert.Contains("2 time(s)", lines[1]);
                Assert.EndsWith(".*.[Export]sent", lines[1]);
                Assert.EndsWith(".*.[Export]sent", lines[2]);
                Assert.DoesNotContain("2 time(s)", lines[2]);
            }
            finally
            {
                // The temporary log is removed even when an assertion fails.
                File.Delete(path);
            }
        }
    }
}
