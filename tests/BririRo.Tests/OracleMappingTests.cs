/*
 * Tests BririRo's Oracle mapping against a factory whose connection records statements instead of
 * running them. A static constructor maps Room to TST_ROOM once, and each test then builds a
 * session on a fresh RecordingOraFactory. The test drives a query, save, get, delete or nested
 * transaction through that session. It then compares the recorded SQL text, the bound parameter
 * values and the connection's OPEN/BEGIN/ROLLBACK/CLOSE log with the expected ones.
 */
using System;
using System.Data;
using System.Linq;
using BririRo;
using BririRo.Mapping;
using Xunit;

namespace BririRo.Tests
{
    public class OracleMappingTests
    {
        public class Room
        {
            public Guid Id { get; set; }
            public string Code { get; set; }
            public int Beds { get; set; }
        }

        /// <summary>
        /// A static constructor runs once, before the first test in this class, so all four tests
        /// see Room mapped with ROOM_ID as its key.
        /// </summary>
        static OracleMappingTests()
        {
            ObjectDefinition.Def<Room>("TST_ROOM")
                .AddKey("ROOM_ID", x => x.Id)
                .Add("ROOM_CODE", x => x.Code)
                .Add("ROOM_BEDS", x => x.Beds);
        }

        /// <summary>
        /// Turns CRLF into LF, so the expected SQL strings, written with \n only, match whichever
        /// line ending the generator emits.
        /// </summary>
        static string Lines(string text)
        {
            return text.Replace("\r\n", "\n");
        }

        [Fact]
        public void MapsOneEntityAndBuildsItsOracleSelectAndUpdate()
        {
            var factory = new RecordingOraFactory();
            Session session = factory.Session("Data Source=ECHN;User ID=echn;Password=echn");

            // The captured local and the literal 2 are both expected as bound parameters, :v3 =
            // "A1" and :v5 = 2, and not as values inlined into the SQL.
            string code = "A1";
            var query = session.Query<Room>().Where(r => r.Code == code && r.Beds > 2).OrderBy(r => r.Beds);
            // With MaxRows set to 10, the ordered select is expected inside an outer SELECT that
            // filters on ROWNUM <= 10.
            query.MaxRows = 10;
            Assert.Equal("SELECT * FROM (SELECT o0.* FROM TST_ROOM o0\n WHERE  (o0.ROOM_CODE = :v3) AND (o0.ROOM_BEDS > :v5)\nORDER BY o0.ROOM_BEDS ASC)\nWHERE ROWNUM <= 10",
                Lines(query.GetSQL()));
            ParameterCollection selectPars = query.Expression.GetParameters();
            Assert.Equal("A1", selectPars["v3"].Value);
            Assert.Equal(2, selectPars["v5"].Value);

            // A new Guid key is expected to be bound as its 16-byte array, as checked against
            // merge.Values below.
            var room = new Room { Id = Guid.NewGuid(), Code = "A1", Beds = 3 };
            session.SaveObject(typeof(Room), room);

            // Single fails unless the save ran exactly one statement: a MERGE that updates the row
            // when ROOM_ID matches and inserts it otherwise.
            RecordingCommand merge = factory.Db.Executed.Single();
            Assert.Equal("merge into TST_ROOM T1\nusing (select :ROOM_ID as ROOM_ID,\n:ROOM_CODE as ROOM_CODE,\n:ROOM_BEDS as ROOM_BEDS from dual) T2\n"
                + "on (T1.ROOM_ID = T2.ROOM_ID)\nwhen matched then update set T1.ROOM_CODE = T2.ROOM_CODE,\nT1.ROOM_BEDS = T2.ROOM_BEDS\n"
                + "when not matched then insert (ROOM_ID,ROOM_CODE,ROOM_BEDS) values (\nT2.ROOM_ID,T2.ROOM_CODE,T2.ROOM_BEDS)",
                Lines(merge.CommandText));
            Assert.Equal(room.Id.ToByteArray(), merge.Values["ROOM_ID"]);
            Assert.Equal("A1", merge.Values["ROOM_CODE"]);
            Assert.Equal(3, merge.Values["ROOM_BEDS"]);
            // The save must close the connection again once it is done.
            Assert.Equal(ConnectionState.Closed, factory.Db.State);
        }

        [Fact]
        public void GetObjectReadsTheRowOnceThenServesItFromTheSessionStore()
        {
            var factory = new RecordingOraFactory();
            Session session = factory.Session("Data Source=ECHN");
            Guid id = Guid.NewGuid();
            // The column names v1_0 to v3_0 match the aliases in the SELECT that Get is expected
            // to generate. This table is the only one queued, so it answers the one read.
            var rows = new DataTable();
            rows.Columns.Add("v1_0", typeof(Guid));
            rows.Columns.Add("v2_0", typeof(string));
            rows.Columns.Add("v3_0", typeof(int));
            rows.Rows.Add(id, "B7", 4);
            factory.Db.Results.Enqueue(rows);

            Room first = session.Get<Room>(id);
            // A second read would dequeue from an empty Results queue and throw. Together with
            // Executed.Single and Assert.Same, this proves the second Get returns the stored
            // instance without querying.
            Room again = session.Get<Room>(id);

            Assert.Equal("B7", first.Code);
            Assert.Equal(4, first.Beds);
            Assert.Same(first, again);
            RecordingCommand select = factory.Db.Executed.Single();
            Assert.Equal("SELECT\n t0_0.ROOM_ID v1_0,t0_0.ROOM_CODE v2_0,t0_0.ROOM_BEDS v3_0\nFROM\nTST_ROOM t0_0\nWHERE\nt0_0.ROOM_ID=:p0",
                Lines(select.CommandText));
            Assert.Equal(id.ToByteArray(), select.Values["p0"]);
        }

        [Fact]
        public void DeleteNotInKeepsTheLoadedRowsAndTurnsANullFilterIntoIsNull()
        {
            var factory = new RecordingOraFactory();
            Session session = factory.Session("Data Source=ECHN");
            Guid kept1 = Guid.NewGuid(), kept2 = Guid.NewGuid();

            // The two kept ids become one ROOM_ID <> condition each, bound as NOTIN0 and NOTIN1.
            // The ROOM_CODE filter restricts the delete to rows with code A1.
            session.DeleteNotIn("TST_ROOM", "ROOM_ID", new object[] { kept1.ToByteArray(), kept2.ToByteArray() }, "ROOM_CODE", "A1");
            // The null ROOM_CODE filter is expected as IS NULL with no parameter, so only
            // ROOM_BEDS appears among the bound values.
            session.Delete("TST_ROOM", ParameterCollection.Set("ROOM_BEDS", 2).Add("ROOM_CODE", null));

            RecordingCommand notIn = factory.Db.Executed[0];
            Assert.Equal("DELETE FROM TST_ROOM WHERE ROOM_CODE=:ROOM_CODE AND ROOM_ID<>:NOTIN0 AND ROOM_ID<>:NOTIN1", notIn.CommandText);
            Assert.Equal(kept2.ToByteArray(), notIn.Values["NOTIN1"]);
            RecordingCommand withNull = factory.Db.Executed[1];
            Assert.Equal("DELETE FROM TST_ROOM WHERE ROOM_BEDS=:ROOM_BEDS AND ROOM_CODE IS NULL", withNull.CommandText);
            Assert.Equal(new[] { "ROOM_BEDS" }, withNull.Values.Keys.ToArray());
        }

        [Fact]
        public void AnInnerTransactionLeftUncommittedRollsBackTheOuterOne()
        {
            var factory = new RecordingOraFactory();
            Session session = factory.Session("Data Source=ECHN");

            // The inner scope is disposed without Commit. The log holds a single BEGIN, so the
            // inner scope joins the outer transaction, and the outer Commit then ends in ROLLBACK
            // instead of COMMIT.
            using (Session.LocalTransaction outer = session.DoTransaction())
            {
                using (session.DoTransaction())
                {
                    session.ExecuteCommand("UPDATE TST_ROOM SET ROOM_BEDS=1");
                }
                outer.Commit();
            }

            Assert.Equal(new[] { "OPEN", "BEGIN", "ROLLBACK", "CLOSE" }, factory.Db.Log.ToArray());
            // The UPDATE must have run with a transaction attached to its command.
            Assert.NotNull(factory.Db.Executed.Single().Transaction);
        }
    }
}
