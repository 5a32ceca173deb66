// Stand-in for System.Data.OracleClient.OracleDataAdapter (framework assembly): the framework's
// DbDataAdapter over OracleCommand.
using System.Data.Common;

namespace System.Data.OracleClient
{
    public sealed class OracleDataAdapter : DbDataAdapter
    {
        /// <summary>
        /// The framework class also has constructors that take select text with a connection or a
        /// connection string.
        /// </summary>
        public OracleDataAdapter() { }

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public new OracleCommand SelectCommand
        {
            get { return (OracleCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }

        public new OracleCommand InsertCommand
        {
            get { return (OracleCommand)base.InsertCommand; }
            set { base.InsertCommand = value; }
        }

        public new OracleCommand UpdateCommand
        {
            get { return (OracleCommand)base.UpdateCommand; }
            set { base.UpdateCommand = value; }
        }

        public new OracleCommand DeleteCommand
        {
            get { return (OracleCommand)base.DeleteCommand; }
            set { base.DeleteCommand = value; }
        }
    }
}
