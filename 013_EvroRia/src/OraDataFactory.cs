/*
 * Implements an Oracle database factory over System.Data.OracleClient. It creates connections and
 * connection strings, binds parameter values, turns Oracle numbers into decimals, and emits Oracle
 * SQL text for filters, MERGE, INSERT and sequence reads. One shared instance is both the factory
 * and its own configuration provider, and it finds connection strings in the application config by
 * provider name. AddWithValue, PrepareParameter, AddParameterWithValue and FillParamData all bind
 * through SetWithValue, so type mapping lives in one place. The SQL builders write colon-prefixed
 * bind names, which are the form OracleClient uses for named parameters.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OracleClient;
using BririRo;
using BririRo.Mapping;
using GalreNex;
using System.Linq;
using System.Configuration;
using System.Collections.Generic;

namespace EvroRia
{
    public class OraDataFactory : DbFactory, IDbConfigProvider
    {
        /// <summary>
        /// Shared instance that Register hands over and that GetFactory returns.
        /// </summary>
        public static readonly OraDataFactory Instance = new OraDataFactory();

        public override string FactoryId
        {
            get { return "ORA"; }
        }

        public override IDbConnection Connection(string connectionString)
        {
            // The connection is returned unopened; the caller opens and disposes it.
            var conn = OracleClientFactory.Instance.CreateConnection();
            conn.ConnectionString = connectionString;
            return conn;
        }

        public override IDataReader Reader(IDataReader reader)
        {
            // The cast throws InvalidCastException for any reader that is not an OracleDataReader.
            return new PrivateReader((OracleDataReader) reader);
        }

        public override decimal NativeParse(string value)
        {
            OracleNumber num = OracleNumber.Parse(value);
            try
            {
                // Converting to decimal can throw OracleException when the Oracle number does not
                // fit, even though Parse succeeded.
                return num.Value;
            }
            catch (OracleException ex)
            {
                // Every other Oracle error code is rethrown unchanged; only this one falls through
                // to Correct.
                if (ex.Code != 22053)
                    throw;

                // получается ошибка переполнения, а это значит, что мы слишком
                // близко подошли к границам десятичного тапа. Ситуаций несколько,
                // встречались две для чисел 810098118354006067.37550058 и 
                // 42538669135401.208106609387. В обоих случаях дробная часть занимает(?) в Oracle 20 знаков.
                //
                return Correct(num);
            }
        }

        public static string UserName(string connectionString)
        {
            // The three static readers each parse the string with a fresh builder and return one
            // key, so they can be used without an instance.
            var builder = (OracleConnectionStringBuilder)OracleClientFactory.Instance.CreateConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            return builder.UserID;
        }

        public static string UserPassword(string connectionString)
        {
            var builder = (OracleConnectionStringBuilder)OracleClientFactory.Instance.CreateConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            return builder.Password;
        }

        public static string DatabaseService(string connectionString)
        {
            var builder = (OracleConnectionStringBuilder)OracleClientFactory.Instance.CreateConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            return builder.DataSource;
        }

        public static decimal Correct(OracleNumber value)
        {
            // Counts the characters of the integer part, then truncates the fraction so that
            // integer and fractional digits total 27. For example, 810098118354006067.37550058 has
            // an 18-character integer part, so it keeps 27 - 18 = 9 fractional digits. A minus
            // sign in the string counts toward l, so negative values keep one digit fewer.
            int l = OracleNumber.Truncate(value, 0).ToString().Length;
            return OracleNumber.Truncate(value, 27 - l).Value;
        }

        public static void Register()
        {
            // Registers the shared instance rather than a new one.
            RegisterConfigProvider(Instance);
        }

        public string GetConnectionString(string configName)
        {
            // An exact name is tried first. If no entry has that name, the first entry whose name
            // ends with "." plus the name and whose provider is System.Data.OracleClient is used,
            // so "Main" matches "prod.Main". An exact match with another provider returns null
            // without trying the suffix search.
            ConnectionStringSettings value = ConfigurationManager.ConnectionStrings[configName];
            if (value == null)
            {
                string suffix = "." + configName;
                foreach (ConnectionStringSettings sett in ConfigurationManager.ConnectionStrings)
                    if (sett.Name.EndsWith(suffix) && sett.ProviderName == "System.Data.OracleClient")
                        return sett.ConnectionString;
                return null;
            }

            if (value.ProviderName == "System.Data.OracleClient")
                return value.ConnectionString;

            return null;
        }

        public IDbFactory GetFactory()
        {
            // The provider and the factory it yields are the same object.
            return this;
        }

        public override string ConnectionString(string user, string password, string service)
        {
            // Only user, password and data source are set; every other key keeps the builder's
            // default.
            var builder = (OracleConnectionStringBuilder)OracleClientFactory.Instance.CreateConnectionStringBuilder();
            builder.UserID = user;
            builder.Password = password;
            builder.DataSource = service;
            return builder.ConnectionString;
        }

        public static OracleParameter AddWithValue(OracleCommand cmd, string name, object value)
        {
            // The parameter is created by the command, and its value is bound before it is added
            // to the collection.
            OracleParameter param = cmd.CreateParameter();
            param.ParameterName = name;
            SetWithValue(param, value);
            cmd.Parameters.Add(param);
            return param;
        }

        public static OracleParameter SetWithValue(OracleParameter parameter, object value)
        {
            // Both null and DBNull bind as DBNull.Value, so callers can pass either.
            if (value != null && !DBNull.Value.Equals(value))
            {
                Type t = value.GetType();
                if (t == typeof(TimeSpan) || t == typeof(TimeSpan?))
                {
                    // A TimeSpan is bound as an Oracle Timestamp, holding the date that
                    // TimeSpanConvert.ToDate builds from it.
                    parameter.OracleType = OracleType.Timestamp;
                    parameter.Value = TimeSpanConvert.ToDate((TimeSpan) value);
                }
                else
                {
                    // Setting DbType first lets OracleClient derive the Oracle type; strings then
                    // get VarChar in its place.
                    parameter.DbType = DataUtils.Translate(value.GetType());
                    switch (parameter.DbType)
                    {
                        case DbType.String:
                            {
                                parameter.OracleType = OracleType.VarChar;
                                break;
                            }
                    }
                    switch (parameter.DbType)
                    {
                        case DbType.Binary:
                            {
                                // Byte arrays are wrapped in OracleBinary; every other value is
                                // bound as is.
                                parameter.Value = new OracleBinary((byte[])value);
                                break;
                            }
                        default:
                            {
                                parameter.Value = value;
                                break;
                            }
                    }
                }
            }
            else
                parameter.Value = DBNull.Value;

            return parameter;
        }

        public override void PrepareParameter(IDataParameter parameter, object value)
        {
            SetWithValue((OracleParameter)parameter, value);
        }

        public override void AddParameterWithValue(IDbCommand cmd, string name, object value)
        {
            AddWithValue((OracleCommand) cmd, name, value);
        }

        public override void FillParamData(IDbCommand cmd, ParameterCollection parameters, bool excludeNull)
        {
            // Checked once before the loop. When the command starts with no parameters, each value
            // is added without a name lookup; otherwise existing parameters are reused by name and
            // missing ones are added.
            bool hasNoParameters = cmd.Parameters.Count == 0;
            foreach (Parameter par in parameters)
            {
                // With excludeNull, null values are skipped, so an existing parameter of that name
                // keeps its earlier value.
                if (par.IsNull && excludeNull)
                    continue;
                
                object value = par.Value;
                OracleParameter param = null;
                if (hasNoParameters)
                {
                    param = AddWithValue((OracleCommand) cmd, par.Name, value);
                }
                else
                {
                    if (cmd.Parameters.Contains(par.Name))
                    {
                        param = (OracleParameter) cmd.Parameters[par.Name];
                        SetWithValue(param, value);
                    }
                    else 
                    {
                        param = AddWithValue((OracleCommand) cmd, par.Name, value);                        
                    }
                }
                // Direction is copied after binding, whichever branch produced the parameter.
                param.Direction = par.Direction;
            }
        }

        public override string GetParFilter(ParameterCollection parameters, bool treatNull)
        {
            if (parameters.Count > 0)
            {
                StringBuilder filter = new StringBuilder();

                foreach (Parameter par in parameters)
                {
                    // No separator is written before a null whose operator is not Eq or Ne,
                    // because that entry writes nothing.
                    if (filter.Length > 0 && !(par.IsNull && treatNull && par.Operator != EParaOper.Eq && par.Operator != EParaOper.Ne))
                        filter.Append(" AND ");

                    // For example, a = 5 (name p1, field F1), a null with Less on F2, and a null
                    // with Eq on F3, with treatNull set, give "F1=:p1 AND F3 IS NULL". Without
                    // treatNull, nulls get an ordinary bind placeholder.
                    if (par.IsNull && treatNull)
                    {
                        // A null with an operator other than Eq or Ne appends nothing to the
                        // filter, not even a separator.
                        if (par.Operator == EParaOper.Eq || par.Operator == EParaOper.Ne)
                        {
                            filter.Append(par.FieldName).Append(" IS");
                            if (par.Operator == EParaOper.Ne)
                                filter.Append(" NOT");
                            
                            filter.Append(" NULL");
                        }
                    }
                    else
                    {
                        // Column comes from FieldName and bind name from Name, so the two may
                        // differ.
                        filter.Append(par.FieldName);
                        switch (par.Operator)
                        {
                            case EParaOper.Ne:
                                filter.Append("<>:");
                                break;
                            case EParaOper.Eq:
                                filter.Append("=:");
                                break;
                            case EParaOper.Less:
                                filter.Append("<:");
                                break;
                            case EParaOper.Greater:
                                filter.Append(">:");
                                break;
                        }
                        filter.Append(par.Name);
                    }
                }

                return filter.ToString();
            }
            // An empty collection yields an empty string rather than null.
            return string.Empty;
        }

        public override void PrepareBigStringParameter(IDataParameter parameter, object value)
        {
            ((OracleParameter) parameter).OracleType = OracleType.Clob;
            // A value that is not a string throws on this cast.
            parameter.Value = (string) value;
        }

        public override string CreateMergeCommand(string table, IEnumerable<string> dataFields, IEnumerable<string> keyFields)
        {
            var sb = new StringBuilder();
            sb.Append("merge into ").Append(table).AppendLine(" T1")
                .Append("using (select ");
            // Union drops duplicates, so a field in both lists is selected and inserted once. Bind
            // names equal column names.
            sb.Append(string.Join(",\n", keyFields.Union(dataFields).Select(x => ":" + x + " as " + x).ToArray()));
            sb.AppendLine(" from dual) T2");
            sb.Append("on (");
            // For table T, keys [ID] and data [NAME], this builds: merge into T T1 using (select
            // :ID as ID, :NAME as NAME from dual) T2 on (T1.ID = T2.ID), then update set T1.NAME =
            // T2.NAME when matched, or insert (ID,NAME) values (T2.ID,T2.NAME).
            sb.Append(string.Join(" and ", keyFields.Select(x => "T1." + x + " = T2." + x).ToArray())).AppendLine(")");
            sb.Append("when matched then update set ");
            sb.AppendLine(string.Join(",\n", dataFields.Select(x => "T1." + x + " = T2." + x).ToArray()));
            sb.Append("when not matched then insert (")
                .Append(string.Join(",", keyFields.Union(dataFields).ToArray()))
                .AppendLine(") values (")
                .Append(string.Join(",", keyFields.Union(dataFields).Select(x => "T2." + x).ToArray()))
                .Append(")");
            return sb.ToString();
        }

        public override string CreateInsertCommand(string table, IEnumerable<string> dataFields)
        {
            var arr = dataFields.ToArray();
            // The fields are joined twice, once as columns and once as binds. For fields A and B
            // this gives "INSERT INTO T (A,B) VALUES (:A,:B)".
            return string.Format("INSERT INTO {0} ({1}) VALUES (:{2})", table, string.Join(",", arr), string.Join(",:", arr));
        }

        public override string GetNextSequenceValue(string sequence)
        {
            // Reading NEXTVAL advances the sequence every time the query runs.
            return "SELECT " + sequence + ".NEXTVAL FROM DUAL";
        }

        public override string GetCurrentSequenceValue(string sequence)
        {
            // Oracle allows CURRVAL only after NEXTVAL has been read in the same session.
            return "SELECT " + sequence + ".CURRVAL FROM DUAL";
        }
    }
}
