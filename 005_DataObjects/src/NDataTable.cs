/*
 * Writes one row of a table from the owner's shared value array, updating matching rows or
 * inserting when none match. Fields are added with an optional key flag, and the first SaveData
 * builds parameterised INSERT, UPDATE-by-ROWID and SELECT-ROWID-by-key commands from the fields
 * present then. Each save binds the key values, runs the select, and updates every row it returns,
 * or inserts if it returns none.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.OracleClient;
using System.Data;

namespace DataObjects {
  public class NDataTable {

    private OracleCommand m_cmdIns;
    private OracleCommand m_cmdUpd;
    private OracleCommand m_cmdSel;

    private DataAccess m_owner;
    private string m_name;
    private Dictionary<string, NDataField> m_fields = new Dictionary<string, NDataField>();
    /// <summary>
    /// Key field names, kept parallel to m_ikey, which holds the same fields' indexes into the
    /// owner's Values.
    /// </summary>
    private List<string> m_key = new List<string>();
    private List<int> m_ikey = new List<int>();

    public string Name {
      get { return m_name; }
    }
    public DataAccess Owner {
      get { return m_owner; }
    }

    public NDataTable(string name, DataAccess own) {
      m_name = name;
      m_owner = own;
    }

    public NDataField Add(string name) {
      return Add(name, name, false);
    }
    public NDataField Add(string name, bool key) {
      return Add(name, name, key);
    }
    public NDataField Add(string name, string fname) {
      return Add(name, fname, false);
    }
    public NDataField Add(string name, string fname, bool key) {
      NDataField fld = new NDataField(name, fname, this);
      // A repeated field name throws here, before the owner registers the field, so the shared
      // index order stays consistent.
      m_fields.Add(name, fld);
      m_owner.AddField(fld);
      if (key) {
        m_key.Add(name);
        m_ikey.Add(fld.Index);
      }
      return fld;
    }

    private void CreateCommands() {
      m_cmdIns = m_owner.Session.GetCommand();
      m_cmdUpd = m_owner.Session.GetCommand();
      m_cmdSel = m_owner.Session.GetCommand();

      m_owner.Session.DoOnCommand(m_cmdIns, true);
      m_owner.Session.DoOnCommand(m_cmdUpd, true);
      m_owner.Session.DoOnCommand(m_cmdSel, true);

      // The transaction is captured once, when the commands are built, not on each save.
      m_cmdIns.Transaction = m_cmdUpd.Transaction = m_cmdSel.Transaction = m_owner.Session.CurrentTransaction;

      StringBuilder sbIns = new StringBuilder();
      StringBuilder sbVal = new StringBuilder();
      StringBuilder sbUpd = new StringBuilder();
      StringBuilder sbKey = new StringBuilder();

      foreach (NDataField fld in m_fields.Values) {
        // All three builders grow together, so the insert list's length alone decides when a comma
        // is needed.
        if (sbIns.Length > 0) {
          sbIns.Append(',');
          sbVal.Append(',');
          sbUpd.Append(',');
        }
        if (m_key.Contains(fld.Name)) {
          if (sbKey.Length > 0) sbKey.Append(" AND ");
          // SQL uses the database column name and binds by field name; for Add("ID", "CUST_ID",
          // true) this gives CUST_ID=:ID.
          sbKey.Append( fld.DBName).Append("=:").Append(fld.Name);

          // Only key fields become select parameters, matching the placeholders in the WHERE
          // clause.
          m_cmdSel.Parameters.AddWithValue(fld.Name, DBNull.Value);
        }

        m_cmdIns.Parameters.AddWithValue(fld.Name, DBNull.Value);
        m_cmdUpd.Parameters.AddWithValue(fld.Name, DBNull.Value);

        sbIns.Append(fld.DBName);
        sbVal.Append(':').Append(fld.Name);
        sbUpd.Append(fld.DBName).Append("=:").Append(fld.Name);
      }

      string sql = string.Format("INSERT INTO {0} ({1})\nVALUES\n({2})", m_name, sbIns.ToString(), sbVal.ToString());
      m_cmdIns.CommandText = sql;

      sql = string.Format("UPDATE {0} SET {1} WHERE ROWID=:ROW_ID", m_name, sbUpd.ToString());
      m_cmdUpd.CommandText = sql;
      // ROW_ID is the only parameter not tied to a field; it is filled from each selected row
      // before the update runs.
      m_cmdUpd.Parameters.AddWithValue("ROW_ID", string.Empty);

      // Without key fields no row matches, so every save inserts.
      sql = string.Format("SELECT ROWID FROM {0} WHERE {1}", m_name, sbKey.Length > 0 ? sbKey.ToString() : "1=0");
      m_cmdSel.CommandText = sql;
 
    }

    private void SaveDataToCommand(OracleCommand cmd) {
      foreach (NDataField fld in m_fields.Values) {
        // Parameters are matched by name, so the order of fields here need not match the SQL
        // column order.
        cmd.Parameters[fld.Name].Value = m_owner.Values[fld.Index];
      }
    }

    public void SaveData() {
      if (m_cmdIns == null) CreateCommands();

      for (int i = 0; i < m_key.Count; i++) {
        // Binds each key parameter from the shared array, using the parallel name and index lists.
        m_cmdSel.Parameters[m_key[i]].Value = m_owner.Values[m_ikey[i]];
      }

      bool need_upd = false;

      foreach (IDataRecord ir in m_owner.Session.BrowseData(m_cmdSel)) {
        if (!need_upd) {
          need_upd = true;
          // Field values are copied into the update only once, however many rows the select
          // returns.
          SaveDataToCommand(m_cmdUpd);
        }
        m_cmdUpd.Parameters["ROW_ID"].Value = ir[0];
        m_cmdUpd.ExecuteNonQuery();
      }

      // Insert happens only when the select returned no rows, which is always the case for a table
      // without keys.
      if (!need_upd) {
        SaveDataToCommand(m_cmdIns);
        m_cmdIns.ExecuteNonQuery();
      }
    }
  }
}
