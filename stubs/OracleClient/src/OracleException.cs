// Stand-in for System.Data.OracleClient.OracleException (framework assembly): a PostgreSQL error
// carried with the Oracle error code that the project's code checks, and a message that starts
// with "ORA-nnnnn:" as Oracle's do.
using System.Data.Common;
using Npgsql;

namespace System.Data.OracleClient
{
    [Serializable]
    public sealed class OracleException : DbException
    {
        readonly int _code;

        internal OracleException(int code, string message, Exception inner)
            : base("ORA-" + code.ToString("00000") + ": " + message, inner)
        {
            _code = code;
        }

        public int Code { get { return _code; } }

        public override int ErrorCode { get { return _code; } }

        /// <summary>The Oracle code for a PostgreSQL error (SQLSTATE), or for a failed connection.</summary>
        internal static OracleException From(Exception ex)
        {
            PostgresException pg = ex as PostgresException;
            if (pg == null)
                // no answer from the server: "ORA-12541: TNS:no listener"; a lost one: ORA-03113
                return new OracleException(ex is NpgsqlException && ex.InnerException is Net.Sockets.SocketException ? 12541 : 3113, ex.Message, ex);
            return new OracleException(CodeOf(pg), pg.MessageText + (pg.ConstraintName != null ? " (" + pg.SchemaName + "." + pg.ConstraintName + ")" : string.Empty)
                + " [SQLSTATE " + pg.SqlState + "]", ex);
        }

        /// <summary>
        /// Whether the Oracle client gives this error as an OracleException: any error of
        /// PostgreSQL or of the link to it, and Npgsql's refusal to go on with a connection that
        /// PostgreSQL dropped (Npgsql then calls it not open, Oracle ORA-03113).
        /// </summary>
        internal static bool Of(Exception ex, OracleConnection connection)
        {
            return ex is NpgsqlException || ex is InvalidOperationException && connection != null && connection.Inner.FullState == ConnectionState.Broken;
        }

        static int CodeOf(PostgresException pg)
        {
            switch (pg.SqlState)
            {
                case "23505": return 1;       // unique constraint violated
                case "23502": return 1400;    // cannot insert NULL
                case "23514": return 2290;    // check constraint violated
                case "23503":                 // integrity constraint: parent key not found / child record found
                    return pg.MessageText.StartsWith("update or delete", StringComparison.Ordinal) ? 2292 : 2291;
                case "42P01": return 942;     // table or view does not exist
                case "42703": return 904;     // invalid identifier
                case "42601": return 900;     // invalid SQL statement
                case "42883": return 904;     // no such function: invalid identifier
                case "55P03": return 54;      // resource busy and acquire with NOWAIT
                case "21000": return 1427;    // single-row subquery returns more than one row
                case "22012": return 1476;    // divisor is equal to zero
                case "22001": return 12899;   // value too large for column
                case "22003": return 1438;    // value larger than specified precision
                case "28P01": return 1017;    // invalid username/password
                case "3D000": return 12514;   // listener does not know of the service
                case "57P01": return 3113;    // end-of-file on communication channel
                case "53300": return 12519;   // no appropriate service handler found
            }
            return 0;                     // any other: the message keeps the SQLSTATE
        }
    }
}
