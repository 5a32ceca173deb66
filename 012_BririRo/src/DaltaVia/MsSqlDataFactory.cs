/*
 * Supplies the SQL Server version of the DbFactory contract. Connections come from
 * SqlClientFactory, and parameters are SqlParameter objects whose database types are inferred from
 * their values. The SQL text builders emit T-SQL that uses @-prefixed parameter names. As an
 * IDbConfigProvider it also resolves configuration names to SqlClient connection strings and
 * returns itself as the factory, which lets DbFactory.NewSession route a name to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace DaltaVia
{
    public class MsSqlDataFactory : BririRo.DbFactory
        , BririRo.IDbConfigProvider
    {
        public static readonly MsSqlDataFactory Instance = new MsSqlDataFactory();

        public override string FactoryId
        {
            get { return "MSS"; }
        }

        public override IDbConnection Connection(string connectionString)
        {
            var conn = SqlClientFactory.Instance.CreateConnection();
            conn.ConnectionString = connectionString;
            return conn;
        }

        /// <summary>
        /// Returns null instead of throwing when nothing matches, which lets DbFactory.NewSession
        /// go on to the next registered provider.
        /// </summary>
        public string GetConnectionString(string configName)
        {
            var settings = ConfigurationManager.ConnectionStrings[configName];
            // An exact match counts only if its provider is System.Data.SqlClient. An exact entry
            // for another provider gives null, and the suffix search is not tried.
            if (settings == null)
            {
                // Fallback for prefixed names: configName "Main" matches an entry named
                // "Prod.Main" but not "ProdMain". The first SqlClient entry in configuration order
                // wins.
                var suffix = '.' + configName;
                foreach (ConnectionStringSettings item in ConfigurationManager.ConnectionStrings)
                {
                    if (item.Name.EndsWith(suffix)
                        && item.ProviderName == "System.Data.SqlClient")
                        return item.ConnectionString;
                }
                return null;
            }
            else if (settings.ProviderName == "System.Data.SqlClient")
                return settings.ConnectionString;
            else return null;
        }

        public BririRo.IDbFactory GetFactory()
        {
            return this;
        }

        public static SqlParameter AddWithValue(SqlCommand cmd, string name, object value)
        {
            var par = cmd.CreateParameter();
            par.ParameterName = name;
            SetWithValue(par, value);
            cmd.Parameters.Add(par);
            return par;
        }

        public static SqlParameter SetWithValue(SqlParameter parameter, object value)
        {
            parameter.Value = value;
            // DBNull keeps whatever DbType the parameter already has, because there is no CLR type
            // to infer. A plain null is not DBNull, so it reaches value.GetType(), which throws.
            if (!DBNull.Value.Equals(value))
            {
                parameter.DbType = GalreNex.DataUtils.Translate(value.GetType());
                if (parameter.DbType == DbType.Binary)
                {
                    // varbinary(n) holds at most 8000 bytes, so larger arrays switch to Image. A
                    // 9000-byte array becomes Image, while an 8000-byte one stays Binary.
                    if (((byte[])value).Length > 8000)
                        parameter.SqlDbType = SqlDbType.Image;
                }
            }
            return parameter;
        }

        public override void AddParameterWithValue(IDbCommand cmd, string name, object value)
        {
            AddWithValue((SqlCommand)cmd, name, value);
        }

        public override void FillParamData(IDbCommand cmd, BririRo.ParameterCollection parameters
            , bool excludeNull)
        {
            // An empty command gets every parameter appended. A command already filled by an
            // earlier run has matching names updated in place and new names appended, so one
            // command can be refilled.
            var init = cmd.Parameters.Count == 0;
            foreach (BririRo.Parameter p in parameters)
            {
                // With excludeNull set, a null parameter is skipped entirely, so on a reused
                // command an existing parameter of that name keeps its previous value.
                if (p.IsNull && excludeNull) continue;

                var val = p.Value;
                SqlParameter par = null;
                if (init)
                {
                    par = AddWithValue((SqlCommand)cmd, p.Name, val);
                }
                else
                {
                    if (cmd.Parameters.Contains(p.Name))
                    {
                        par = (SqlParameter)cmd.Parameters[p.Name];
                        SetWithValue(par, val);
                    }
                    else
                    {
                        par = AddWithValue((SqlCommand)cmd, p.Name, val);
                    }
                }
                // Direction is copied on every fill, so output parameters stay marked when a
                // command is reused.
                par.Direction = p.Direction;
            }
        }

        public override string GetParFilter(BririRo.ParameterCollection parameters, bool treatNull)
        {
            if (parameters.Count > 0)
            {
                var str = new StringBuilder();

                foreach (BririRo.Parameter par in parameters)
                {
                    if (par.IsNull && treatNull && par.Operator != BririRo.EParaOper.Equal
                        && par.Operator != BririRo.EParaOper.NotEqual) continue;
                    if (str.Length > 0) str.Append(" AND ");

                    // Null comparisons become IS NULL or IS NOT NULL because "= NULL" never
                    // matches in SQL. A null with any other operator adds nothing, not even the
                    // separating AND.
                    if (par.IsNull && treatNull)
                    {
                        if (par.Operator == BririRo.EParaOper.Equal || par.Operator == BririRo.EParaOper.NotEqual)
                        {
                            // Equal gives "Age IS NULL" and NotEqual gives "Age IS NOT NULL";
                            // neither writes an @ placeholder.
                            str.Append(par.FieldName).Append(" IS");
                            if (par.Operator == BririRo.EParaOper.NotEqual)
                                str.Append(" NOT");

                            str.Append(" NULL");
                        }
                    }
                    else
                    {
                        str.Append(par.FieldName);
                        switch (par.Operator)
                        {
                            case BririRo.EParaOper.NotEqual: str.Append("<>@"); break;
                            case BririRo.EParaOper.Equal: str.Append("=@"); break;
                            case BririRo.EParaOper.LessThan: str.Append("<@"); break;
                            case BririRo.EParaOper.GreatThan: str.Append(">@"); break;
                        }
                        str.Append(par.Name);
                    }
                }
                return str.ToString();
            }
            else return string.Empty;
        }

        public override string CreateMergeCommand(string table, IEnumerable<string> dataFields
            , IEnumerable<string> keyFields)
        {
            var sb = new StringBuilder();
            sb.Append("merge into [").Append(table).AppendLine("] as [T1]")
                .Append("using (select ");
            // Union drops duplicates, so a field named as both key and data appears once. The same
            // Union order feeds the insert column and value lists, which keeps them aligned.
            sb.Append(string.Join(",\n", keyFields.Union(dataFields).Select(x => '@' + x + " as " + x).ToArray()));
            sb.AppendLine(") as [T2]");
            sb.Append("on ("); sb.Append(string.Join(" and ", keyFields.Select(x => "[T1]." + x + " = [T2]." + x).ToArray())).AppendLine(")");
            sb.Append("when matched then update set ");
            sb.AppendLine(string.Join(",\n", dataFields.Select(x => "[T1]." + x + " = [T2]." + x).ToArray()));
            sb.Append("when not matched then insert (").Append(string.Join(",", keyFields.Union(dataFields).ToArray())).AppendLine(") values (")
                .Append(string.Join(",", keyFields.Union(dataFields).Select(x => "[T2]." + x).ToArray()))
                .Append(")");
            return sb.ToString();
        }

        public override string CreateInsertCommand(string table, IEnumerable<string> dataFields)
        {
            var insFlds = dataFields.ToArray();
            return string.Format("INSERT INTO {0} ({1}) VALUES (@{2})"
                , table, string.Join(",", insFlds)
                , string.Join(",@", insFlds));
        }

        public override string GetNextSequenceValue(string sequence)
        {
            return "select next value for " + sequence + " as [NEXTVAL]";
        }
        public override string GetCurrentSequenceValue(string sequence)
        {
            // Single quotes are doubled so the name stays inside the string literal, and a null
            // name becomes empty. The lookup matches on name only, in any schema.
            return "select current_value from sys.sequences where name='" + (sequence ?? string.Empty).Replace("'", "''") + "'";
        }
    }
}
