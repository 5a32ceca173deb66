/*
 * Writes objects of one mapped type to the database: it deletes rows by key from every map's
 * table, inserts many objects into the first map's table, updates the columns of a single
 * property, and saves objects through a merge statement. Update caches each generated merge text
 * in a static, locked dictionary. The key is built from the factory, the map and whether a parent
 * is involved, so later calls only rebind parameters. After the merge, each to-many collection is
 * synchronized: stored child rows whose keys are missing from the collection are deleted by ROWID,
 * and Update then recurses into each child with the current object as its parent. Commands run
 * inside a session.DoOpen() scope.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BririRo.Mapping;
using BririRo.Schema;
using System.Collections;

namespace BririRo.IO
{
    public class Updater
    {
        private Type _type;
        private ObjectDefinition _definition;

        public ObjectDefinition Definition
        {
            get
            {
                return _definition;
            }
        }



        /// <summary>
        /// The definition is resolved once from the type and supplies every map, key and field list
        /// used below.
        /// </summary>
        public Updater(Type type)
        {
            _type = type;
            _definition = ObjectDefinition.GetDef(_type);
        }



        /// <summary>
        /// Walks the maps from last to first, so Maps[0]'s table is deleted last. One command is
        /// reused, and its parameters and the filter are cleared on each pass so key values from
        /// one map never reach the next. Each key member becomes a FieldName condition bound to a
        /// parameter of the same name.
        /// </summary>
        public virtual void Delete(Session session, object obj)
        {
            SQLFilter filter = new SQLFilter();
            using (session.DoOpen())
            {
                IDbCommand command = session.CreateCommand(null);
                for (int i = Definition.Maps.Count - 1; i >= 0; i--)
                {
                    command.Parameters.Clear();
                    filter.Clear();

                    MemberKey key = Definition.Maps[i].Key;
                    foreach (MemberValueMap value in key.Members)
                    {
                        filter.AndParam(value.FieldName, value.FieldName);                            
                        ParameterCollection.AddWithValue(command, value.FieldName, value.GetDBValue(session.DataContext, obj));
                    }
                    command.CommandText = "DELETE FROM " + Definition.Maps[i].DataTable + " WHERE " + filter.ToString();
                    
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Uses only Maps[0]; with fields A and B the text is INSERT INTO table (A,B) VALUES
        /// (:A,:B). If objs is empty, the command is created but never executed.
        /// </summary>
        public virtual void Insert(Session session, IEnumerable objs)
        {
            StringBuilder sb = new StringBuilder();
            string[] fieldNames = Definition.Maps[0].GetAllFieldNames();
            sb.Append("INSERT INTO ").Append(Definition.Maps[0].DataTable).Append(" (")
                .Append(string.Join(",", fieldNames)).Append(") VALUES (:").Append(string.Join(",:", fieldNames)).Append(")");
            IDbCommand command = session.CreateCommand(sb.ToString());

            object[] values = new object[fieldNames.Length];

            using (session.DoOpen())
            {
                foreach (object obj in objs)
                {
                    // The values array is reused, and each object overwrites every slot before its
                    // row is executed.
                    Definition.Maps[0].GetAllDBValues(session.DataContext, obj, values, 0, values.Length);

                    // Parameters are created for the first object only; later objects rewrite them
                    // by position, which relies on fieldNames keeping the same order.
                    if (command.Parameters.Count == 0)
                    {
                        for (int i = 0; i < values.Length; i++)
                        {
                            ParameterCollection.AddWithValue(command, fieldNames[i], values[i]);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < values.Length; i++)
                        {
                            IDbDataParameter par = (IDbDataParameter)command.Parameters[i];
                            par.Value = values[i];
                            // For a DBNull value, the DbType left from the previous object stays;
                            // otherwise it is derived from the value's runtime type.
                            if (!DBNull.Value.Equals(values[i]))
                                par.DbType = GalreNex.DataUtils.Translate(values[i].GetType());
                        }
                    }

                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// For a property mapped to columns X and Y with key ID, the text is UPDATE table SET
        /// X=:X,Y=:Y WHERE ID=:ID. Only Maps[0] is written.
        /// </summary>
        public virtual void UpdateOnly(Session session, object obj, string property)
        {
            StringBuilder sb = new StringBuilder();
            ObjectMap map = Definition.Maps[0];
            sb.Append("UPDATE ").Append(map.DataTable).Append(" SET ");
            
            MemberBaseValueMap value = map.GetValueMember(property);
            string[] fields = value.GetFields();
            object[] values = new object[fields.Length];
            value.GetDBValues(session.DataContext, obj, values, 0, values.Length);
            string separator = string.Empty;
            ParameterCollection parameters = new ParameterCollection();

            for (int i = 0; i < values.Length; i++)
            {
                sb.Append(separator + fields[i] + "=:" + fields[i]);
                // The separator switches after the first column, so commas go only between
                // assignments.
                if (i == 0) separator = ",";
                parameters.Add(fields[i], values[i]);
            }

            sb.Append(" WHERE ");
            separator = string.Empty;
            foreach (MemberValueMap keyItem in map.Key.Members)
            {
                sb.Append(separator + keyItem.FieldName + "=:" + keyItem.FieldName);
                if (separator == string.Empty)
                    separator = " AND ";
                parameters.Add(keyItem.FieldName, keyItem.GetDBValue(session.DataContext, obj));
            }

            session.ExecuteCommand(sb.ToString(), parameters);
        }

        #region PreMade stats

        /// <summary>
        /// The lock is needed because the dictionary is static and shared by every Updater on every
        /// thread.
        /// </summary>
        private static PreMadeStat GetStat(string id)
        {
            PreMadeStat result = null;

            lock (_allStats)
            {
                _allStats.TryGetValue(id, out result);
            }

            return result;
        }

        /// <summary>
        /// Overwrites any entry with the same Id, so if two threads build the same statement, the
        /// last one stored wins.
        /// </summary>
        private static void AddStat(PreMadeStat stat)
        {
            lock (_allStats)
            {
                _allStats[stat.Id] = stat;
            }
        }

        private static Dictionary<string, PreMadeStat> _allStats = new Dictionary<string, PreMadeStat>();

        /// <summary>
        /// Holds the member map whose value is read again on each call, so the cached statement
        /// binds current data.
        /// </summary>
        public class PreMadeItem
        {
            public MemberValueMap Item { get; set; }

            public PreMadeItem()
            {

            }
        }

        /// <summary>
        /// Items are the object's own columns in binding order; ParentItems are parent key columns
        /// the object does not map itself.
        /// </summary>
        public class PreMadeStat
        {
            public string Id { get; set; }
            public ObjectMap Map { get; set; }
            public PreMadeItem[] Items { get; set; }
            public PreMadeItem[] ParentItems { get; set; }
            public string CommandText { get; set; }

            public PreMadeStat()
            {

            }

        }

        #endregion

        public virtual void Update(Session session, object obj, object parent)
        {
            StringBuilder sb = new StringBuilder();
            using (session.DoOpen())
            {
                IDbCommand command = session.CreateCommand(null);

                ObjectMap map = Definition.Maps[0];

                // Takes the parent variant only when the map declares a Parent and a parent object
                // is passed; otherwise the statement is treated as parentless.
                bool noParent = !(map.Parent != null && parent != null);
                // The id is built from the factory id, the map's local id and a trailing 0 or 1,
                // so parentless and parented statements for one map are cached apart.
                string statId = session.Factory.FactoryId + map.LocalId + (noParent ? "0":"1");
                PreMadeStat stat = GetStat(statId);

                
                MemberKeyValue key, keydb;


                // On the cached path, parameters are added in the same order as on the first
                // build, reusing the stored command text.
                if (stat !=null)
                {
                    command.CommandText = stat.CommandText;
                    foreach (var item in stat.Items)
                    {
                        IDbDataParameter par = command.CreateParameter();
                        par.ParameterName = item.Item.FieldName;
                        item.Item.Convert.PrepareParamter(par, item.Item.GetDBValue(session.DataContext, obj), session.Factory);
                        command.Parameters.Add(par);
                    }

                    // For a 0 statement ParentItems is empty, so this adds nothing even when a
                    // parent is passed.
                    if (parent != null)
                    {
                        foreach (var item in stat.ParentItems)
                            session.Factory.AddParameterWithValue(command, item.Item.FieldName, item.Item.GetDBValue(session.DataContext, parent));
                    }

                    command.ExecuteNonQuery();
                }
                else
                {
                    // On the first call for this id, the statement is built, bound, executed and
                    // only then cached.
                    stat = new PreMadeStat();
                    stat.Id = statId;
                    stat.Map = map;

                    var items = new List<PreMadeItem>();
                    var parentItems = new List<PreMadeItem>();

                    command.Parameters.Clear();

                    sb.Length = 0;
                    List<string> fields = new List<string>();
                    List<string> assigns = new List<string>();
                    List<string> keyassigns = new List<string>();
                    bool parentdone = false;
                    HashSet<string> fieldsleft= null;
                    List<string> keys = new List<string>();
                    List<string> noKeys = new List<string>();

                    if (!noParent)
                    {
                        // Starts with all of the map's parent fields and removes those the object
                        // already maps, so the rest must come from the parent.
                        fieldsleft = new HashSet<string>(map.ParentField);
                    }

                    // Each member is sorted into key or non-key columns, bound from the object at
                    // once and recorded in items, so the cached path can rebind in the same order.
                    foreach (MemberValueMap v in map.BrowseMembers())
                    {
                        if(v.IsKey)
                            keys.Add(v.FieldName);
                        else
                            noKeys.Add(v.FieldName);

                        fields.Add(v.FieldName);
                        if (!v.IsKey)
                            assigns.Add(v.FieldName + "=:" + v.FieldName);
                        else
                            keyassigns.Add(v.FieldName + "=:" + v.FieldName);

                        IDbDataParameter par = command.CreateParameter();
                        par.ParameterName = v.FieldName;
                        v.Convert.PrepareParamter(par, v.GetDBValue(session.DataContext, obj), session.Factory);
                        command.Parameters.Add(par);
                        items.Add(new PreMadeItem(){Item=v});

                        // parentdone stops the lookup once every parent field has been found among
                        // the object's own members.
                        if (!noParent && !parentdone)
                        {
                            if (fieldsleft.Contains(v.FieldName))
                            {
                                fieldsleft.Remove(v.FieldName);
                                parentdone = fieldsleft.Count == 0;
                            }
                        }
                    }

                    // With parent fields P_ID and P_SEQ, where the object maps P_ID itself, only
                    // P_SEQ is added here. Its value is read from the parent's key member of that
                    // name, and it counts as a key or non-key column according to ParentIsKey.
                    // Fields already in the map's key are skipped.
                    if (!noParent && !parentdone)
                    {
                        foreach (string v in fieldsleft)
                        {
                            fields.Add(v);
                            if (!map.Key.ContainsField(v))
                            {
                                if (map.ParentIsKey)
                                    keys.Add(v);
                                else
                                    noKeys.Add(v);

                                if (map.ParentIsKey)
                                    keyassigns.Add(v + "=:" + v);
                                else
                                    assigns.Add(v + "=:" + v);

                                session.Factory.AddParameterWithValue(command, v, map.Parent.Key.ByFieldName(v).GetDBValue(session.DataContext, parent));
                                parentItems.Add(new PreMadeItem() { Item = map.Parent.Key.ByFieldName(v) });
                            }
                        }
                    }

                    // Parameter names equal the column names, so the merge text can refer to each
                    // column as :name.
                    command.CommandText = session.Factory.CreateMergeCommand(map.DataTable, noKeys, keys);
                                            

                    // Runs before AddStat, so if execution throws, nothing is cached and the next
                    // call builds the statement again.
                    command.ExecuteNonQuery();
                    stat.CommandText = command.CommandText;
                    stat.ParentItems = parentItems.ToArray();
                    stat.Items = items.ToArray();

                    AddStat(stat);

                }

                // The key values are converted to their database form and matched by position with
                // rm.FieldOnChild to filter the child table.
                key = (MemberKeyValue)map.Key.GetValue(session.DataContext, obj);
                keydb = key.GetValuesToDB();

                foreach (MemberRefManyMap rm in map.ReferenceToMany)
                {
                    IEnumerable items = rm.GetValue(session.DataContext, obj) as IEnumerable;
                    ParameterCollection pc = new ParameterCollection();

                    StringBuilder sbsql = new StringBuilder();
                    Updater upd = session.Factory.GetUpdater(rm.Child);
                    ObjectMap map2 = upd.Definition.Maps[0];

                    // loading


                    StringBuilder sbsqlload = new StringBuilder();
                    ParameterCollection pcload = new ParameterCollection();

                    // Column 0 is the ROWID and columns 1 onward are the child key fields in
                    // map2.Key.Fields order, which the loop below reads by index.
                    sbsqlload.Append("SELECT ROWID V_RID,");
                    sbsqlload.Append(string.Join(",", map2.Key.Fields));
                    sbsqlload.Append(" FROM ").Append(map2.DataTable);

                    for (int i = 0; i < rm.FieldOnChild.Length; i++)
                    {
                        pcload.Add(rm.FieldOnChild[i], keydb.Values[i]);
                    }

                    sbsqlload.Append(" WHERE ");
                    sbsqlload.Append(pcload.GetParFilter(false));

                    var sql = sbsqlload.ToString();

                    // Holds the database-form keys of the children now in the collection; a null
                    // collection leaves it empty, so every stored child row is deleted.
                    HashSet<MemberKeyValue> hsdb = new HashSet<MemberKeyValue>();

                    if (items != null)
                    {
                        foreach (object o in items)
                        {
                            hsdb.Add((MemberKeyValue)map2.Key.GetDBValue(session.DataContext, o));
                        }
                    }

                    // The delete is prepared once, and its ROW_ID parameter is cleared and rebound
                    // for each row to remove.
                    IDbCommand cdelete = session.CreateCommand("DELETE " + map2.DataTable + " WHERE ROWID=:ROW_ID");
                    foreach (IDataRecord rec in session.BrowseData(sql, pcload))
                    {
                        // Rebuilds each stored key from the record; whether it matches depends on
                        // MemberKeyValue's equality and hash.
                        MemberKeyValue key2 = new MemberKeyValue(map2.Key);
                        key2.Values = new object[map2.Key.Count];

                        for (int i = 0; i < map2.Key.Count; i++)
                        {
                            key2.Values[i] = rec[i + 1];
                        }

                        if (!hsdb.Contains(key2))
                        {
                            cdelete.Parameters.Clear();
                            ParameterCollection.AddWithValue(cdelete, "ROW_ID", rec[0]);
                            cdelete.ExecuteNonQuery();
                        }

                    }

                    // Each child is then merged recursively with obj as its parent, so the
                    // parent's key columns are written with it and its own collections are
                    // synchronized.
                    if (items != null)
                    {
                        foreach (object o in items)
                        {
                            upd.Update(session, o, obj);
                        }
                    }

                }

            }

        }
    }
}
