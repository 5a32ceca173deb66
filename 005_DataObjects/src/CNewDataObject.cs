/*
 * A designer component base that holds Oracle commands and data adapters in its components
 * container and moves them onto whatever CNewSession is assigned. Setting Session records the old
 * and new connections and walks the container, repointing each command still on the old
 * connection; then it calls PostSetSession. While m_IsInit is true the walk is skipped, and
 * DoPostInit clears it and reassigns the session so the deferred walk runs. The class also acts as
 * an IListSource by delegating to GetDataList, and offers static helpers for copying row values
 * and for recreating WinForms bindings.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.Data.OracleClient;
using System.Collections.Specialized;


namespace DataObjects
{
    public class CNewDataObject: Component, IListSource
    {
        #region Private Declaration
        private IContainer components = null;
        private OracleConnection m_prev = null;
        private OracleConnection m_act = null;
        private CNewSession m_prevSess = null;
        #endregion

        #region Protected Declaration
        protected CNewSession m_Session = null;
        /// <summary>
        /// Starts true, so a session assigned before DoPostInit is only stored and commands are
        /// left untouched.
        /// </summary>
        protected bool m_IsInit = true;
        #endregion

        #region Constructors
        public CNewDataObject(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }
        public CNewDataObject()
        {
            InitializeComponent();            
        }
        #endregion

        #region Your code...
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Writes each dictionary entry into the same-named column. excl must be non-null because
        /// Contains is called on every key, and each key must name a column of the row's table.
        /// </summary>
        public static void SetDataToRow(DataRow ro, IDictionary dic, StringCollection excl)
        {
            foreach (string s in dic.Keys)
            {
                if (!excl.Contains(s)) ro[s] = dic[s];
            }
        }
        public static void SetDataToRow(DataRow dest, DataRow orig)
        {
            // The cast picks the StringCollection overload, meaning no exclusions, rather than the
            // params string[] one.
            SetDataToRow(dest, orig, (StringCollection)null);
        }
        public static void SetDataToRow(DataRow dest, DataRow orig, params string[] excl)
        {
            StringCollection sc = null;
            // A lone empty string counts as no exclusions. For example, {"ID"} builds a set
            // holding ID, while {""} or no arguments pass null and every column is copied.
            if (excl != null && (excl.Length > 1 || (excl.Length == 1 && excl[0] != string.Empty)))
            {
                sc = new StringCollection();
                sc.AddRange(excl);
            }
            SetDataToRow(dest, orig, sc);
        }

        public static void SetDataToRow(DataRow dest, DataRow orig, StringCollection excl)
        {
            // Walks the source columns and copies only those whose name also exists in dest; dest
            // columns missing from orig keep their values.
            foreach (DataColumn dc in orig.Table.Columns)
            {
                if (excl == null || (excl != null && !excl.Contains(dc.ColumnName)))
                {
                    DataColumn dcd = dest.Table.Columns[dc.ColumnName];
                    if (dcd != null)
                    {
                        dest[dcd] = orig[dc];
                    }
                }
            }
        }

        /// <summary>
        /// Works like SetDataToRow but assigns only values that differ by Equals, and returns true
        /// if at least one column changed. DBNull compared with DBNull counts as equal, so nothing
        /// is written then.
        /// </summary>
        public static bool SetDataToRowCmp(DataRow dest, DataRow orig, StringCollection excl)
        {
            bool bResult = false;
            foreach (DataColumn dc in orig.Table.Columns)
            {
                if (excl == null || (excl != null && !excl.Contains(dc.ColumnName)))
                {
                    DataColumn dcd = dest.Table.Columns[dc.ColumnName];
                    if (dcd != null)
                    {
                        if (!dest[dcd].Equals(orig[dc]))
                        {
                            dest[dcd] = orig[dc];
                            bResult = true;
                        }
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Процедура выполняется после установки сессии
        /// </summary>
        protected virtual void DoPostInit()
        {
            // Clearing m_Session stops the Session setter's equality check from returning early.
            // The previous connection is then null, so only commands that have no connection yet
            // are attached to the session.
            CNewSession sess = m_Session;
            m_Session = null;
            m_IsInit = false;
            Session = sess;
        }

        /// <summary>
        /// Присвоить текущую сессию
        /// </summary>
        /// <param name="cmp">Компонент</param>
        protected void DoSetSession(IComponent cmp)
        {
            if (cmp is OracleCommand)
            {
                OracleCommand cmd = (OracleCommand)cmp;
                // Commands bound to some other connection are left alone. When there was no
                // previous session, this matches commands whose connection is null.
                if (cmd.Connection == m_prev)
                {
                    // The old session is told with false before the command moves, and the new
                    // session is told with true after the connection and transaction are set.
                    if (m_prevSess != null) m_prevSess.DoOnCommand(cmd, false);
                    cmd.Connection = m_act;
                    if (m_Session != null)
                    {
                        cmd.Transaction = m_Session.CurrentTransaction;
                        m_Session.DoOnCommand(cmd, true);
                    }
                    else
                        cmd.Transaction = null;                    
                }
            }
            else if (cmp is OracleDataAdapter)
            {
                OracleDataAdapter da = (OracleDataAdapter)cmp;
                // A null adapter command fails both type tests in the IComponent overload and is
                // skipped.
                DoSetSession(da.SelectCommand);
                DoSetSession(da.DeleteCommand);
                DoSetSession(da.UpdateCommand);
                DoSetSession(da.InsertCommand);
            }

        }

        /// <summary>
        /// Рекурсивная процедура установки сессии
        /// </summary>
        /// <param name="cnt">Контейнер</param>
        protected void DoSetSession(IContainer cnt)
        {
            // Visits only the container's direct components; adapters are handled by descending
            // into their four commands.
            if (cnt != null && !m_IsInit)
            {
                foreach (IComponent cmp in cnt.Components)
                {
                    DoSetSession(cmp);
                }
            }
        }

        /// <summary>
        /// Сессия
        /// </summary>
        public CNewSession Session
        {
            set
            {
                // Assigning the current session again does nothing, so no container walk and no
                // PostSetSession.
                if (m_Session == value) return;
                // These three fields hold values only while this setter runs, for DoSetSession to
                // read, and are cleared again at the end.
                m_prev = m_act = null; m_prevSess = m_Session;
      
                if (m_Session != null) m_prev = m_Session.Connection;
                m_Session = value;
                if (m_Session != null) m_act = m_Session.Connection;

                DoSetSession(components);
                // Runs after every real session change, whether or not the container walk was
                // skipped because of m_IsInit.
                PostSetSession();
               
               m_prev = m_act = null; m_prevSess = null;
            }
            get
            {
                return m_Session;
            }
        }

        /// <summary>
        /// Загрузка данных
        /// </summary>
        /// <returns>Признак удачного завершения процедуры</returns>
        public virtual bool LoadData()
        {
            return true;
        }

        /// <summary>
        /// Сохранить данные
        /// </summary>
        /// <returns>Признак удачного завершения процедуры</returns>
        public virtual bool SaveData()
        {
            return true;
        }

        /// <summary>
        /// Получить источник данных
        /// </summary>
        /// <returns>Источник данных</returns>
        protected virtual IListSource GetDataList()
        {
            return null;            
        }

        protected virtual void PostSetSession()
        {

        }

        public virtual bool Valid
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Without a data list, binding sees an empty array rather than null.
        /// </summary>
        public virtual IList GetList()
        {
            IListSource lst = GetDataList();
            if (lst != null)
                return lst.GetList();
            else
                return new object[0];
        }

        [Browsable(false)]
        public virtual bool ContainsListCollection
        {
            get
            {
                IListSource lst = GetDataList();
                if (lst != null)
                    return lst.ContainsListCollection;
                else
                    return false;
            }
        }

        /// <summary>
        /// Rebuilds each binding with the same property, source and member, then replaces the
        /// control's bindings with it. The Hashtable is keyed by control, so a control with two
        /// bindings makes Add throw, and Clear drops any binding not in col.
        /// </summary>
        public static void ReBound(BindingsCollection col)
        {
            Hashtable tb = new Hashtable();

            foreach (Binding bd in col)
            {
                tb.Add(bd.Control,
                    new Binding(bd.PropertyName, bd.DataSource, bd.BindingMemberInfo.BindingMember));
            }

            foreach (DictionaryEntry de in tb)
            {
                Control ctrl = de.Key as Control;
                ctrl.DataBindings.Clear();
                ctrl.DataBindings.Add((Binding)de.Value);
            }
        }
        public void ReBound(Control cntr)
        {
            Hashtable tb = new Hashtable();

            object dtSrc = GetDataList();
            // A DataTable is swapped for its DefaultView, so the new bindings go through the view.
            if (dtSrc is DataTable) dtSrc = (dtSrc as DataTable).DefaultView;

            // Takes the bindings the control's BindingContext holds for this object. BindingField
            // drops the path prefix because the new source is the list itself.
            foreach (Binding bd in cntr.BindingContext[this].Bindings)
            {
                tb.Add(bd.Control,
                    new Binding(bd.PropertyName, dtSrc, bd.BindingMemberInfo.BindingField));
            }

            foreach (DictionaryEntry de in tb)
            {
                Control ctrl = de.Key as Control;
                ctrl.DataBindings.Clear();
                ctrl.DataBindings.Add((Binding)de.Value);
            }
        }
        #endregion

        public override object InitializeLifetimeService()
        {
            // A null lease gives this remotable component an unlimited lifetime.
            return null;
        }


        /// <summary>
        /// Происхождение данных
        /// </summary>
        public EDataOrigin DataOrigin
        {
            set
            {
                m_dataOfigin = value;
            }
            get
            {
                return m_dataOfigin;
            }
        }
        private EDataOrigin m_dataOfigin = EDataOrigin.Unknown;
    }
}
