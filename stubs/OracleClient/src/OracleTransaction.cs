// Stand-in for System.Data.OracleClient.OracleTransaction (framework assembly): a PostgreSQL
// transaction. OracleCommand keeps Oracle's statement-level rollback inside it with savepoints.
using System.Data.Common;
using Npgsql;

namespace System.Data.OracleClient
{
    public sealed class OracleTransaction : DbTransaction
    {
        readonly OracleConnection _connection;
        internal readonly NpgsqlTransaction Inner;

        internal OracleTransaction(OracleConnection connection, NpgsqlTransaction inner)
        {
            _connection = connection;
            Inner = inner;
        }

        public new OracleConnection Connection { get { return _connection; } }
        protected override DbConnection DbConnection { get { return _connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }

        public override void Commit()
        {
            try { Inner.Commit(); }
            catch (Exception ex) when (OracleException.Of(ex, _connection)) { throw OracleException.From(ex); }
            finally { if (_connection.Transaction == this) _connection.Transaction = null; }
        }

        public override void Rollback()
        {
            try { Inner.Rollback(); }
            catch (Exception ex) when (OracleException.Of(ex, _connection)) { throw OracleException.From(ex); }
            finally { if (_connection.Transaction == this) _connection.Transaction = null; }
        }

        /// <summary>Disposing an open transaction rolls it back.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try { Inner.Dispose(); }
                catch (Exception ex) when (OracleException.Of(ex, _connection)) { throw OracleException.From(ex); }
                finally { if (_connection.Transaction == this) _connection.Transaction = null; }
            }
            base.Dispose(disposing);
        }
    }
}
