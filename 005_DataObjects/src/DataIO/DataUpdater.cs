/*
 * Writes DataRecords back to Oracle. DataUpdater caches one UpdaterItem per definition name. Each
 * item owns a merge command whose parameters are the definition's fields plus the non-key fields
 * of same-table components, and it holds child items for components stored in other tables.
 * UpdateCascade saves a dirty parent first, then the record, then its dirty children, passing the
 * caller along so the walk does not turn back. Delete can grow into a PL/SQL block that removes
 * descendant rows, deepest first, before the main row. Oracle failures during a save reach callers
 * as DataUpdaterException, which DataBlock.TreatError reads.
 */
using System;
using System.Data.OracleClient;
using System.Collections.Generic;
using System.Text;

namespace DataObjects.DataIO
{
    public class DataUpdaterException: Exception
    {
        private DataRecord _record;
        private OracleError _error;
        private ECommandProcessing _processing;
        public DataRecord Record { get { return _record; } }
        public OracleError Error { get { return _error; } }
        public ECommandProcessing Processing { get { return _processing; } }
        public DataUpdaterException(DataRecord record, OracleError error, ECommandProcessing processing, Exception inner)
            : base("Error updating database", inner)
        {
            _record = record;
            _error = error;
            _processing = processing;
        }
    }

    public class DataUpdater: IDisposable
    {
        private CNewSession _session;
        public     CNewSession  Session { get { return _session; } }
        /// <summary>
        /// Set to null by Dispose, after which any lookup throws.
        /// </summary>
        private Dictionary<string, UpdaterItem> _items = new Dictionary<string, UpdaterItem>();

        public DataUpdater(CNewSession session)
        {
            _session = session;
        }

        private UpdaterItem GetUpdaterItem(LocalDefinition ldef)
        {
            UpdaterItem updi;
            string name = ldef.ParentItem.Name;
            if (!_items.TryGetValue(name, out updi))
            {
                updi = new UpdaterItem(Session, ldef);
                // The item and its parameter layout are built on first use and reused for every
                // later record of the same definition.
                _items[name] = updi;
            }
            return updi;
        }

        public void UpdateCascade(DataRecord record)
        {
            UpdateCascade(record, null);
        }
        protected void UpdateCascade(DataRecord record, DataRecord caller)
        {
            if (record.Parent != null)
            {
                // Returns without saving anything when the parent reports IsUpdating.
                if (record.Parent.IsUpdating)
                    return;
                // The parent is skipped when it is the caller, and the record is passed as the
                // parent's caller, so the parent's recursion will not come back into this record.
                if (record.Parent != caller && record.Parent.IsDirty)
                    UpdateCascade(record.Parent, record);
            }
            // Update does nothing for a record that is not dirty.
            Update(record);
            if (record.Childs.Count > 0)
            {
                // Children are visited in the definition's Childs order, and only lists whose data
                // name matches a dependency are walked.
                foreach (MapChildDependence depen in record.Table.Definition.Childs)
                {
                    List<DataRecord> lista;
                    if (record.Childs.TryGetValue(depen.DataName, out lista))
                    {
                        foreach (DataRecord chi in lista)
                        {
                            if (chi != caller && chi.IsDirty)
                                UpdateCascade(chi, record);
                        }
                    }
                }
            }
        }
        public void Update(DataRecord record)
        {
            if (record.IsDirty)
            {
                UpdaterItem ui = GetUpdaterItem(record.Table.Definition);
                // If DoSave throws, AcceptChanges is skipped and the exception propagates to the
                // caller.
                record.BeginUpdate();
                ui.DoSave(record);
                record.AcceptChanges();
            }
        }

        public int Delete(LocalDefinition definition, object[] values)
        {
            // Values must line up position by position with the definition's key fields.
            return Delete(definition, definition.Keys, values);
        }
        public int Delete(LocalDefinition definition, MapFieldDef[] fields, object[] values)
        {
            UpdaterItem ui = GetUpdaterItem(definition);
            // The delete text and its parameters are rebuilt on every call for the given fields.
            ui.BuildDelete(fields);
            return ui.DoDelete(values);
        }

        public void Dispose()
        {
            // The null check lets a second Dispose do nothing.
            if (_items != null)
            {
                foreach (UpdaterItem ui in _items.Values)
                {
                    ui.Dispose();
                }
                _items = null;
            }
        }

        private class UpdaterItem : IDisposable
        {
            public readonly OracleCommand Merge;
            public readonly OracleCommand Delete;
            public readonly ParameterCollection Parameters;
            public readonly CNewSession Session;
            private LocalDefinition _definition;
            /// <summary>
            /// Items for components in other tables; each one saves the same record through its own
            /// merge.
            /// </summary>
            public List<UpdaterItem> Comp = new List<UpdaterItem>();
            private string _delCommand = null;
            private ParameterCollection _delParams = null;
            private MapFieldDef[] _fieldsInDelete = null;

            public UpdaterItem(CNewSession session, LocalDefinition definition)
            {
                _definition = definition;
                Session = session;
                Merge = Session.GetCommand(_definition.CommandMerge);
                Delete = Session.GetCommand();
                Parameters = new ParameterCollection();
                // The definition's own fields are added first, so same-table components only add
                // fields not already present, and their key fields are excluded.
                PopulateFields(definition, false);
                foreach (MapComponentReference compref in _definition.Components)
                {
                    if (compref.SameTable)
                        PopulateFields(compref.ReferenceDef, true);
                    else
                        Comp.Add(new UpdaterItem(Session, compref.ReferenceDef));
                }
            }

            private void PopulateFields(LocalDefinition definition, bool excludeKey)
            {
                foreach (MapFieldDef field in definition.Fields)
                {
                    if (!Parameters.ContainsKey(field.FieldName)
                        && !(field.IsKey && excludeKey) )
                        Parameters.Add(field.FieldName, null);
                }
            }
            private void PopulateCommandList(string prevJoin, LocalDefinition defn, System.Collections.IEnumerable refColl, List<string> sqls)
            {
                foreach (IMapReference mchd in refColl)
                {
                    // The join path builds up from the root table: a child C gives "T JOIN C ON
                    // (cond)", and its children append another JOIN to that text.
                    string join = prevJoin + "\n     JOIN " + mchd.ReferenceDef.TableName +
                        " ON (" + mchd.JoinSentence + ")";
                    // Inserting at the front puts a descendant ahead of its ancestor. A child C
                    // with grandchild G gives [C], then [G, C], so G is deleted first. Each
                    // statement is left open after FROM, and BuildDelete appends the WHERE and the
                    // closing ");".
                    sqls.Insert(0, "DELETE " + mchd.ReferenceDef.TableName + " WHERE " +
                        mchd.ReferenceDef.TableName + ".ROWID IN (\nSELECT " + mchd.ReferenceDef.TableName + 
                        ".ROWID AS RID\nFROM " + join);
                    BuildChildsDeleteCommand(join, mchd.ReferenceDef,sqls );
                }
            }
            private void BuildChildsDeleteCommand(string prevJoin, LocalDefinition defn, List<string> sqls)
            {
                PopulateCommandList(prevJoin, defn, defn.Components, sqls);
                PopulateCommandList(prevJoin, defn, defn.Childs, sqls);
            }
            public void BuildDelete(MapFieldDef[] fields)
            {
                if (fields == null)
                    fields = _definition.Keys;
                _fieldsInDelete = fields;
                _delParams = new ParameterCollection();
                for (int i = 0; i < fields.Length; i++)
                {
                    _delParams.Add(fields[i].LocalFieldName, null);
                }
                // The root's key condition is appended to every descendant subquery, so each
                // delete is limited to rows joined to the root rows being deleted.
                string where = " WHERE " + _definition.GetParametersUse(_delParams);
                List<string> sqls = new List<string>();
                BuildChildsDeleteCommand(_definition.TableName, _definition, sqls);
                _delCommand = "DELETE " + _definition.TableName + where ;
                if (sqls.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    // Only when there are descendant deletes is everything wrapped in one
                    // anonymous block, with the main table's delete last.
                    sb.Append("DECLARE BEGIN\n");
                    foreach (string sql in sqls)
                    {
                        sb.Append(sql).Append("\n").Append(where).Append(");\n");
                    }
                    sb.Append(_delCommand).Append(";\n");
                    sb.Append("END;\n");
                    _delCommand = sb.ToString();
                }
                // The command's parameters are cleared here and refilled in DoDelete with the
                // current values.
                Delete.Parameters.Clear();
                Delete.CommandText = _delCommand;
            }

        #region." Do stuff "
            public int DoDelete(object[] values)
            {
                // Falls back to the definition's key fields if BuildDelete has not run.
                if (string.IsNullOrEmpty(_delCommand))
                    BuildDelete(null);
                for (int i = 0; i < values.Length; i++)
                {
                    // Values are assigned by position, in the order of the fields given to
                    // BuildDelete.
                    _delParams[i].Value = values[i];
                }

                Delete.Parameters.Clear();
                _delParams.FillParamData(Delete);
                // Each delete reopens the session and closes it in finally, even when the command
                // fails.
                Session.ReOpen();
                try
                {
                    return Delete.ExecuteNonQuery();
                }
                finally
                {
                    Session.Close();
                }
            }

            public void DoSave(DataRecord record)
            {
                // The shared Parameters are refilled from the record on every save, then copied
                // into the merge command.
                record.Populate(Parameters); //Parameters are the fields populated for update
                Merge.Parameters.Clear();
                Parameters.FillParamData(Merge);
                try
                {
                    #region ."Merge"
                    //Primero ejecuta el Merge de él mismo
                    ECommandProcessing current = ECommandProcessing.Update;
                    int val = Merge.ExecuteNonQuery();

                    #endregion

                    #region ."Update de componentes"
                    //Después si hay componentes, los actualiza por referencia de él (Dentro de el registro de este objeto)
                    foreach (UpdaterItem comp in Comp)
                    {
                        // Component items take the same record after this table's merge. A failure
                        // there already arrives as DataUpdaterException, so it passes the
                        // OracleException catch unchanged.
                        comp.DoSave(record);
                    }
                    #endregion
                }
                catch (OracleException x)
                {
                    OracleError error = new OracleError();
                    error.ProcessMessage(x.Message, Session);
                    // The parsed error and the record travel with the exception for TreatError to
                    // turn into PendingData.
                    throw new DataUpdaterException(record, error, ECommandProcessing.Update, x);
                }
            }
        #endregion

            public void Dispose()
            {
                // Frees both commands of this item.
                Merge.Dispose();
                Delete.Dispose();
                GC.SuppressFinalize(this);
            }
        }
    }
}
