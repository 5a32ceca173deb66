/*
 * Each test builds rows with Execute, reads them back with Rows, and asserts the Oracle behaviour
 * the project's statements rely on. This covers named parameter binding, ROWNUM, the (+) outer
 * join, MERGE from DUAL, DECODE, TRUNC and SYSDATE date arithmetic, sequences, SYS_GUID and the
 * ORA-00001 code. xUnit builds a new instance for each test, so the constructor's connection and
 * transaction and the rollback in Dispose frame every test. Keys are 16-byte raw values made from
 * Guids by Raw, and numbers read back as decimal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using DataObjects;
using Xunit;

// Runs the project's Oracle statements (their text as the code writes it) through the
// OracleClient stand-in against the local PostgreSQL that scripts/db.sh prepares, binding the
// parameters through DataObjects.ParameterCollection as the code does. Each test runs in a
// transaction that is rolled back, so the database keeps none of its rows.
public class OracleFormsTests : IDisposable
{
    // The connection string form of the service's settings (Data Source, User ID, Password).
    const string ConnectionString = "Data Source=ECHN;User ID=WECN;Password=wecn";
    /// <summary>
    /// Every command in this class is created from this connection, which the constructor opens.
    /// </summary>
    readonly OracleConnection _conn = new OracleConnection(ConnectionString);
    readonly OracleTransaction _tr;

    /// <summary>
    /// Opens the connection and starts the transaction that Dispose rolls back; a failure here
    /// fails the test before its body runs.
    /// </summary>
    public OracleFormsTests()
    {
        _conn.Open();
        _tr = _conn.BeginTransaction();
    }

    public void Dispose()
    {
        // Rollback comes before Close, while the transaction's connection is still open, so the
        // rows each test inserted are discarded.
        _tr.Rollback();
        _conn.Close();
    }

    /// <summary>
    /// Runs a statement with its parameters bound from the collection, or none when pars is null,
    /// and returns the affected row count that the update and delete tests compare to 1.
    /// </summary>
    int Execute(string sql, ParameterCollection pars)
    {
        using (OracleCommand cmd = _conn.CreateCommand())
        {
            cmd.CommandText = sql;
            if (pars != null) pars.FillParamData(cmd);
            return cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Reads every row of a query into an array of its column values, in reader order; a query with
    /// no matches gives an empty list, so callers that index [0] expect at least one row.
    /// </summary>
    List<object[]> Rows(string sql, ParameterCollection pars)
    {
        List<object[]> rows = new List<object[]>();
        using (OracleCommand cmd = _conn.CreateCommand())
        {
            cmd.CommandText = sql;
            if (pars != null) pars.FillParamData(cmd, true);
            using (OracleDataReader r = cmd.ExecuteReader())
                while (r.Read())
                {
                    object[] v = new object[r.FieldCount];
                    r.GetValues(v);
                    rows.Add(v);
                }
        }
        return rows;
    }

    /// <summary>
    /// Guid.ToByteArray gives the 16 bytes stored in the raw key columns; new Guid(bytes) turns a
    /// key read back into the same Guid for comparison.
    /// </summary>
    static byte[] Raw(Guid g) { return g.ToByteArray(); }

    /// <summary>
    /// Inserts a hotel channel row with the given active flag; its description starts with 'test ',
    /// which the outer join test filters on.
    /// </summary>
    Guid NewHotelChannel(string active)
    {
        Guid id = Guid.NewGuid();
        Execute("insert into twnh_echh (echh_id, htls_acti, echh_desc) values (:echh_id, :acti, :descr)",
            ParameterCollection.Set("echh_id", Raw(id)).Add("acti", active).Add("descr", "test " + id));
        return id;
    }

    [Fact]
    public void RegisterServiceStatementsWriteAndReadTheServiceRow()
    {
        // ManageExternalChannelService.RegisterService / RegisterServiceActivity
        Guid id = Guid.NewGuid();
        // A unique service name, so the select by name finds just this row.
        string name = "svc-" + id;
        DateTime at = new DateTime(2026, 12, 13, 10, 20, 30);
        // The parameters are added in an order unlike the placeholders', with SERV_ID last, so the
        // insert only works if binding goes by name.
        Execute("INSERT INTO TWNH_SERV (SERV_ID, SERV_NAME, SERV_IDEN, SERV_TIME, SERV_INFO, OPER_MAPP, OPER_RESE, OPER_ASRE, OPER_CNOT, OPER_EXPO, OPER_TADV, SERV_CALL, SERV_TYPE, SERV_VERS, ECHH_LMOD   ) " +
                "VALUES (:SERV_ID, :SERV_NAME, :SERV_IDEN, :SERV_TIME, :SERV_INFO, :OPER_MAPP, :OPER_RESE, :OPER_ASRE, :OPER_CNOT, :OPER_EXPO, :OPER_TADV, :SERV_CALL, :SERV_TYPE, :SERV_VERS, :ECHH_LMOD ) ",
            ParameterCollection.Set("SERV_IDEN", "ECHN1").Add("SERV_NAME", name).Add("SERV_TIME", 30).Add("SERV_INFO", "info")
                .Add("OPER_MAPP", "1").Add("OPER_RESE", "0").Add("OPER_ASRE", "0").Add("OPER_CNOT", "0").Add("OPER_EXPO", "1").Add("OPER_TADV", "0")
                .Add("SERV_CALL", at).Add("SERV_TYPE", 0).Add("SERV_VERS", "1.0").Add("ECHH_LMOD", at).Add("SERV_ID", Raw(id)));

        List<object[]> found = Rows("SELECT serv_id       FROM twnh_serv WHERE serv_name = :serv_name ", ParameterCollection.Set("serv_name", name));
        Assert.Single(found);
        // The raw key read back converts to the same Guid.
        Assert.Equal(id, new Guid((byte[])found[0][0]));

        // Exactly one row is updated, and the SELECT * below reads the new SERV_CALL, five minutes
        // later.
        Assert.Equal(1, Execute("update TWNH_SERV set SERV_CALL = :SERV_CALL where   SERV_ID = :SERV_ID",
            ParameterCollection.Set("SERV_ID", Raw(id)).Add("SERV_CALL", at.AddMinutes(5))));
        using (OracleCommand cmd = _conn.CreateCommand())
        {
            cmd.CommandText = "SELECT * FROM TWNH_SERV WHERE SERV_ID = :SERV_ID";
            ParameterCollection.Set("SERV_ID", Raw(id)).FillParamData(cmd);
            using (OracleDataReader r = cmd.ExecuteReader())
            {
                Assert.True(r.Read());
                Assert.Equal(at.AddMinutes(5), r["SERV_CALL"]);
                // Column lookup ignores case: the lower-case name resolves to the column, whose
                // name comes back upper case.
                Assert.Equal("SERV_TIME", r.GetName(r.GetOrdinal("serv_time")));
                // SERV_TIME was bound as the int 30 and reads back as the decimal 30.
                Assert.Equal(30m, r["SERV_TIME"]);
                Assert.Equal("1", r["OPER_MAPP"]);
            }
        }
    }

    /// <summary>
    /// Relies on the prepared database holding a TWNH_PARA row with version 1.0; only the first
    /// row's first column is checked.
    /// </summary>
    [Fact]
    public void DatabaseVersionRowIsThere()
    {
        // ChannelConfigurationDefault.GetDatabaseVersion
        Assert.Equal("1.0", Rows("SELECT PARA_VERS FROM TWNH_PARA", null)[0][0]);
    }

    [Fact]
    public void NextValueFormsCountUp()
    {
        // CNewSession.GetNextValue(sequence) and GetNextValue(field, table, ...)
        Execute("CREATE TEMP SEQUENCE test_seq", null);
        // A new temporary sequence starts at 1, so two NEXTVAL reads give 1 and then 2, as
        // decimals; the sequence name is concatenated into the text.
        Assert.Equal(1m, Rows("SELECT " + "test_seq" + ".NEXTVAL FROM DUAL", null)[0][0]);
        Assert.Equal(2m, Rows("SELECT " + "test_seq" + ".NEXTVAL FROM DUAL", null)[0][0]);

        Guid echh = NewHotelChannel("0");
        ParameterCollection keys = ParameterCollection.Set("ECHH_ID", Raw(echh));
        // Builds SELECT NVL(MAX(EXEN_STAT),0)+1 FROM TWNH_EXEN with a WHERE filter that
        // GetParFilter makes from the key collection, and the same collection then binds its
        // ECHH_ID value.
        string txt = string.Format("SELECT NVL(MAX({0}),0)+1 FROM {1} {2}", "EXEN_STAT", "TWNH_EXEN", " WHERE " + keys.GetParFilter(false));
        // With no rows for this channel, MAX is null, NVL turns it into 0 and the result is 1.
        Assert.Equal(1m, Rows(txt, keys)[0][0]);
        Execute("insert into twnh_exen (exen_id, echh_id, exen_stat) values (:id, :ECHH_ID, 7)", ParameterCollection.Set("id", Raw(Guid.NewGuid())).Add("ECHH_ID", Raw(echh)));
        // After a row with status 7, the next value is 7 + 1 = 8.
        Assert.Equal(8m, Rows(txt, keys)[0][0]);
    }

    [Fact]
    public void SysdateArithmeticCountsDays()
    {
        // CWNHExportedReviewExpress: activity of the review express requests in a lapse of days
        Guid echh = Guid.NewGuid();
        // The request was last called two hours ago.
        Execute("insert into twnh_tare (tare_id, echh_id, tare_rcall) values (:id, :echh_id, :rcall)",
            ParameterCollection.Set("id", Raw(Guid.NewGuid())).Add("echh_id", Raw(echh)).Add("rcall", DateTime.Now.AddHours(-2)));
        // Adding a number to a date adds days, so the row counts when its call time plus lapse
        // days is still after now.
        string query = " select count(1) activity from twnh_tare tare where tare.echh_id = :echh_id and TARE.TARE_RCALL + :lapse >  sysdate  ";
        // Lapse of 1 day: two hours ago plus 24 hours is in the future, so the count is 1.
        Assert.Equal(1m, Rows(query, ParameterCollection.Set("echh_id", Raw(echh)).Add("lapse", 1))[0][0]);
        // Lapse of 0.05 days is 1.2 hours: two hours ago plus 1.2 hours is 0.8 hours ago, before
        // now, so the count is 0.
        Assert.Equal(0m, Rows(query, ParameterCollection.Set("echh_id", Raw(echh)).Add("lapse", 0.05m))[0][0]);
    }

    [Fact]
    public void RownumKeepsOneRow()
    {
        // CreditCardRepository.GetCreditCardByChannelCode and ManageAsyncReservationRequest
        Guid echh = Guid.NewGuid();
        // Two rows with the same channel code VI for one channel, so a plain filter would match
        // both.
        foreach (string code in new[] { "VI", "VI" })
            Execute("insert into twnh_eccc (eccc_id, echh_id, echn_eccc, newh_cred, eccc_defa) values (:id, :echh_id, :code, 'V', '1')",
                ParameterCollection.Set("id", Raw(Guid.NewGuid())).Add("echh_id", Raw(echh)).Add("code", code));
        string sql = "select eccc_id, echh_id, newh_cred, echn_eccc, newh_crna, echn_ecad from twnh_eccc ";
        // rownum = 1 keeps one of the two matches.
        Assert.Single(Rows(sql + " where echh_id = :echh_id and echn_eccc = :echn_eccc and rownum = 1",
            ParameterCollection.Set("echh_id", (object)Raw(echh)).Add("echn_eccc", "VI")));

        Execute("insert into twnh_arrq (arrq_id, echh_id, arrq_stat, arrq_date) values (:id, :echh_id, 0, :d)",
            ParameterCollection.Set("id", Raw(Guid.NewGuid())).Add("echh_id", Raw(echh)).Add("d", DateTime.Now));
        Execute("insert into twnh_arrq (arrq_id, echh_id, arrq_stat, arrq_date) values (:id, :echh_id, 0, :d)",
            ParameterCollection.Set("id", Raw(Guid.NewGuid())).Add("echh_id", Raw(echh)).Add("d", DateTime.Now));
        string async = "select * from (select arrq_id, arrq_date, arrq_rreq, chmg_reply, chmg_iden, arrq_rres, echh_id, arrq_ding, arrq_stat from twnh_arrq WHERE arrq_ding is null and echh_id= :echh_id and arrq_stat = :arrq_stat) where rownum = 1";
        // The outer rownum = 1 keeps one of the two pending requests the inner select finds; the
        // parameters are again added in a different order than they appear.
        Assert.Single(Rows(async, ParameterCollection.Set("arrq_stat", 0).Add("echh_id", Raw(echh))));
    }

    [Fact]
    public void RownumBoundByAParameterLimitsTheRows()
    {
        // CWNHExportedClassifiers.GetClassifiersByChannelId
        Guid echh = Guid.NewGuid();
        // Three rows with status 8 and codes inserted out of order.
        foreach (string code in new[] { "C", "A", "B" })
            Execute("insert into twnh_exen (exen_id, echh_id, newh_code, newh_lmod, newh_data, exen_stat) values (:id, :echh_id, :code, :d, '{}', 8)",
                ParameterCollection.Set("id", Raw(Guid.NewGuid())).Add("echh_id", Raw(echh)).Add("code", code).Add("d", DateTime.Today));
        // ROWNUM is assigned before ORDER BY, so the bound of 2 caps the count but does not fix
        // which two codes come back; the test checks only the count.
        List<object[]> rows = Rows("SELECT * FROM TWNH_EXEN WHERE ECHH_ID = :ECHH_ID AND EXEN_STAT = :EXEN_STAT AND ROWNUM <= :NUMBER_OF_RECORDS_TO_PROCESS ORDER BY NEWH_CODE ASC",
            ParameterCollection.Set("ECHH_ID", (object)Raw(echh)).Add("EXEN_STAT", 8m).Add("NUMBER_OF_RECORDS_TO_PROCESS", 2));
        Assert.Equal(2, rows.Count);
    }

    [Fact]
    public void OuterJoinMarkKeepsRowsWithoutPartner()
    {
        // HotelChannel.GetActiveHotelsByReservationServiceIdentifier: active links no service claimed
        Guid free = NewHotelChannel("1"), taken = NewHotelChannel("1");
        // Only taken gets a service link, to ECHN1; free has none.
        Execute("insert into twnh_svhh (svhh_id, serv_id, echh_id) values (:id, 'ECHN1', :echh_id)",
            ParameterCollection.Set("id", Raw(Guid.NewGuid())).Add("echh_id", Raw(taken)));
        // The (+) marks svhh as the optional side, so a channel with no link still yields a row
        // with null svhh columns.
        string q1 = "select echh.echh_id from twnh_echh echh ,twnh_svhh svhh  where echh.echh_desc like 'test %'  AND echh.echh_id = svhh.echh_id(+)  AND (echh.htls_acti = :acti)";
        // The IS NULL form keeps channels no service claimed; the serv_id form keeps those linked
        // to ECHN1.
        List<object[]> unclaimed = Rows(q1 + " and SVHH.SERV_ID IS NULL", ParameterCollection.Set("acti", "1"));
        List<object[]> claimed = Rows(q1 + " and svhh.SERV_ID = :serv_id", ParameterCollection.Set("acti", "1").Add("serv_id", "ECHN1"));
        // Contains and DoesNotContain are used because other rows in the table may also match the
        // filter.
        Assert.Contains(unclaimed, r => new Guid((byte[])r[0]) == free);
        Assert.DoesNotContain(unclaimed, r => new Guid((byte[])r[0]) == taken);
        Assert.Contains(claimed, r => new Guid((byte[])r[0]) == taken);
    }

    [Fact]
    public void MergeUsingDualInsertsThenUpdates()
    {
        // ManageDatePull: one row per hotel channel
        const string QUERY = @"MERGE INTO   twnh_pull  
       USING   DUAL 
    ON   (echh_id = :echh_id) 
  WHEN MATCHED THEN 
       UPDATE SET 
       pull_date= :pull_date 
 WHEN NOT MATCHED THEN 
      INSERT    ( 
    pull_id, 
    echh_id,  
    pull_date 
   )  
     VALUES   ( 
 :pull_id, 
:echh_id, 
:pull_date  
 )  ";
        Guid echh = Guid.NewGuid();
        DateTime first = new DateTime(2026, 1, 2, 3, 4, 5);
        // The first merge finds no row for this channel and inserts one with pull_date first.
        Execute(QUERY, ParameterCollection.Set("echh_id", Raw(echh)).Add("pull_date", first).Add("pull_id", Raw(Guid.NewGuid())));
        // The second merge matches the same echh_id and only updates pull_date, so its new pull_id
        // is not stored.
        Execute(QUERY, ParameterCollection.Set("echh_id", Raw(echh)).Add("pull_date", first.AddDays(1)).Add("pull_id", Raw(Guid.NewGuid())));
        List<object[]> rows = Rows("select pull_date from twnh_pull where echh_id = :echh_id", ParameterCollection.Set("echh_id", Raw(echh)));
        // One row for the channel, holding the later date.
        Assert.Single(rows);
        Assert.Equal(first.AddDays(1), rows[0][0]);

        // ParameterCollection.GetMergeCommand (CNewSession.MergeInto) matches on the key parameters
        ParameterCollection col = ParameterCollection.Set("PULL_ID", Raw(Guid.NewGuid())).Add("ECHH_ID", Raw(echh)).Add("PULL_DATE", first);
        col["ECHH_ID"].IsKey = true;
        // The channel's row already exists, so the generated merge updates it and pull_date reads
        // back as first again.
        Execute(col.GetMergeCommand("TWNH_PULL"), col);
        Assert.Equal(first, Rows("select pull_date from twnh_pull where echh_id = :echh_id", ParameterCollection.Set("echh_id", Raw(echh)))[0][0]);
    }

    [Fact]
    public void TruncOfDatesGivesDaysAndMidnight()
    {
        // ManagePMSExportedData: export requests by day and their age in days
        Guid exrq = Guid.NewGuid();
        // 17:45 on 6 May; the to date is 17:45 on 9 May.
        DateTime from = new DateTime(2026, 5, 6, 17, 45, 0);
        Execute("insert into twnh_exrq (exrq_id, exrq_from, exrq_to, exrq_call) values (:id, :f, :t, :c)",
            ParameterCollection.Set("id", Raw(exrq)).Add("f", from).Add("t", from.AddDays(3)).Add("c", from));
        // trunc of a date drops the time, and trunc of a date difference drops the fraction of a
        // day. actualDate is 18:45 on 9 May, so actualDate minus the call time is 3 days and 1
        // hour, trunc gives 3 > 2, and the row is returned.
        List<object[]> rows = Rows("select trunc(exrq.exrq_from) exrq_from, trunc(exrq.exrq_to) exrq_to from twnh_exrq exrq where exrq.exrq_id = :id and trunc(:actualDate - exrq.exrq_call) > 2",
            ParameterCollection.Set("id", Raw(exrq)).Add("actualDate", from.AddDays(3).AddHours(1)));
        // trunc returns midnight of 6 May and of 9 May.
        Assert.Equal(new DateTime(2026, 5, 6), rows[0][0]);
        Assert.Equal(new DateTime(2026, 5, 9), rows[0][1]);
    }

    [Fact]
    public void SysGuidMakesTheKey()
    {
        // HotelChannel: special supplements of a hotel channel
        Guid echh = Guid.NewGuid();
        // sys_guid() makes the key in the database, so no id parameter is bound.
        Execute(@"insert into TWNH_ECSP (ECSP_ID, ECHH_ID, NEWH_SSSP) values (sys_guid(), :ECHH_ID, :NEWH_SSSP)",
            ParameterCollection.Set("ECHH_ID", Raw(echh)).Add("NEWH_SSSP", "SUP1"));
        List<object[]> rows = Rows("select ECSP_ID, NEWH_SSSP from TWNH_ECSP where ECHH_ID = :ECHH_ID", ParameterCollection.Set("ECHH_ID", Raw(echh)));
        // The generated key is 16 raw bytes, the same size as the Guid keys.
        Assert.Equal(16, ((byte[])rows[0][0]).Length);
        Assert.Equal("SUP1", rows[0][1]);
    }

    [Fact]
    public void DecodeCountsByState()
    {
        // CWNHExportedClassifiers: classifier export details by state
        Guid cexp = Guid.NewGuid();
        // States 1, 1 and 3 for one export.
        foreach (int stat in new[] { 1, 1, 3 })
            Execute("insert into twnh_cexd (cexd_id, cexp_id, cexd_stat) values (:id, :cexp_id, :stat)",
                ParameterCollection.Set("id", Raw(Guid.NewGuid())).Add("cexp_id", Raw(cexp)).Add("stat", stat));
        // DECODE yields 1 when the state equals the bound value and 0 otherwise, so each SUM
        // counts the rows in that state: two with 1, one with 3.
        List<object[]> rows = Rows("select SUM (DECODE (cexd.cexd_stat, :exported, 1, 0))  exported,  SUM (DECODE (cexd.cexd_stat, :fail, 1, 0)) fail from twnh_cexd cexd where cexd.cexp_id = :cexp_id",
            ParameterCollection.Set("exported", 1).Add("fail", 3).Add("cexp_id", Raw(cexp)));
        Assert.Equal(2m, rows[0][0]);
        Assert.Equal(1m, rows[0][1]);
    }

    [Fact]
    public void UniqueKeyViolationGivesOracleCodeOneAndTheTransactionGoesOn()
    {
        // CNewSession.SetMaxValue retries on code 1 inside its transaction
        Guid id = Guid.NewGuid();
        string insert = "insert into twnh_pull (pull_id, echh_id, pull_date) values (:pull_id, :echh_id, :pull_date)";
        Execute(insert, ParameterCollection.Set("pull_id", Raw(id)).Add("echh_id", Raw(Guid.NewGuid())).Add("pull_date", DateTime.Today));
        // Reusing pull_id in a second insert breaks the unique key.
        OracleException ex = Assert.Throws<OracleException>(() =>
            Execute(insert, ParameterCollection.Set("pull_id", Raw(id)).Add("echh_id", Raw(Guid.NewGuid())).Add("pull_date", DateTime.Today)));
        // The error's Code is 1 and its message carries the Oracle error prefix.
        Assert.Equal(1, ex.Code);
        Assert.StartsWith("ORA-00001:", ex.Message);
        // The update after the failed insert succeeds, so the error left the transaction usable;
        // the single row shows the duplicate was not added.
        Assert.Equal(1, Execute("update twnh_pull set pull_date = :d where pull_id = :pull_id", ParameterCollection.Set("d", DateTime.Today.AddDays(1)).Add("pull_id", Raw(id))));
        Assert.Single(Rows("select 1 from twnh_pull where pull_id = :pull_id", ParameterCollection.Set("pull_id", Raw(id))));
    }

    [Fact]
    public void DeleteWithoutFromTakesAHexGuid()
    {
        // WebBusiness ServiceHotelActivityCollection.SaveObject with no service identifier
        Guid hotel = Guid.NewGuid();
        Execute("insert into twnh_svho (svho_id, serv_id, hote_id) values (:id, 'ECHN1', :hote_id)",
            ParameterCollection.Set("id", Raw(Guid.NewGuid())).Add("hote_id", Raw(hotel)));
        // BitConverter.ToString writes the bytes as upper-case hex pairs joined by dashes;
        // removing the dashes leaves 32 hex characters for the string literal.
        string hex = BitConverter.ToString(hotel.ToByteArray()).Replace("-", "");
        // DELETE without FROM, with the key given as a hex string literal rather than a bound
        // parameter, removes the one row.
        Assert.Equal(1, Execute("DELETE TWNH_SVHO WHERE HOTE_ID = '" + hex + "'", null));
    }
}
