/*
 * Builds and runs a SELECT for a single DataBlockTable. The constructor may pre-bind an
 * installation-code parameter; after that, Set fills named parameters and AddClause appends raw
 * conditions, both returning this for chaining. Load assembles the SQL and passes it, with the
 * parameters, to Table.LoadFromQuery.
 */
using System.Collections.Generic;
using System.Text;

namespace DataObjects.DataIO
{
    public class DataLoader
    {
        private CNewSession _session;
        private DataBlockTable _table;
        private ParameterCollection _parcol;
        public DataBlockTable Table { get { return _table; } }

        public DataLoader(CNewSession session, DataBlockTable table)
        {
            _session = session;
            _table = table;
            _parcol = new ParameterCollection();
            // A non-global definition whose local part is key filters on the table's installation
            // field. A global one with local components uses the application's installation field
            // name. Any other definition starts with no parameters.
            if (!Table.Definition.Global && Table.Definition.LocalIsKey)
                _parcol.Add(Table.InstallationField.FieldName, Table.Block.InstallationCode);
            else if (Table.Definition.Global && Table.Definition.Components.ContainsLocal)
                _parcol.Add(Table.Block.Mapping.GetApplication(Table.Definition.ApplicationType).InstallationField, 
                    Table.Block.InstallationCode);
        }
        

        public DataLoader Set(string field, object value)
        {
            _parcol[field].Value = value;
            return this;
        }

        private List<string> _clauses = new List<string>();
        
        public DataLoader AddClause(string clause)
        {
            _clauses.Add(clause);
            return this;
        }

        public DataRecord[] Load(PendingData pdata, bool full)
        {
            // Each PendingData pair is written into the parameter of the same name before the
            // query is built.
            foreach (KeyValuePair<string, object> keyVal in pdata)
            {
                Set(keyVal.Key, keyVal.Value);
            }
            return Load(full);
        }
        public DataRecord[] Load(bool full)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT ").Append(Table.Definition.TextFieldsList).Append(" FROM ").Append(Table.Definition.DataOrigin);
            bool andw = false;
            if (_parcol.Count > 0)
            {
                // GetParametersUse turns the parameters into condition text. An empty result adds
                // no WHERE, and the clauses then open it. Example: "A = :A" plus clauses B>1 and
                // C<2 gives "... FROM t WHERE A = :A AND B>1 AND C<2".
                string sparam = Table.Definition.GetParametersUse(_parcol);
                if (sparam != string.Empty)
                {
                    sb.Append(" WHERE ").Append(sparam);
                    andw = true;
                }
             }
            if (_clauses.Count > 0)
            {
                if (andw)
                    sb.Append(" AND ");
                else
                    sb.Append(" WHERE ");
                sb.Append(string.Join(" AND ", _clauses.ToArray()));
            }
            return Table.LoadFromQuery(_session, sb.ToString(), _parcol, full);
        }
    }
}
