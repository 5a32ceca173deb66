/*
 * Groups named tables whose fields all read from one shared value array, so a caller fills the
 * array once and saves every table together. Each table created through AddTable or the indexer
 * becomes the target of the chained Add calls, and every field gets a position in Values in the
 * order it was added across all tables. Save then asks each table to write its slice of that
 * array.
 */
using System;
using System.Collections.Generic;
using System.Data.OracleClient;

namespace DataObjects {
  public class DataAccess {
    private CNewSession m_session;
    /// <summary>
    /// Sized once, on first read of Values, to the field count at that moment, so all fields must
    /// be added before Values is first used.
    /// </summary>
    private object[] m_values = null;
    private Dictionary<string, NDataTable> m_tables = new Dictionary<string, NDataTable>();
    private List<NDataField> m_fields = new List<NDataField>();
    /// <summary>
    /// Target of the chained Add overloads; it is null until a table is created, so calling Add
    /// first throws.
    /// </summary>
    private NDataTable m_last;

    public CNewSession Session {
      get { return m_session; }
    }
    public object[] Values {
      get {
        if (m_values == null) m_values = new object[m_fields.Count];
        return m_values;
      }
    }

    public DataAccess(CNewSession sess) {
      m_session = sess;
    }

    public void AddField(NDataField fld) {
      m_fields.Add(fld);
      // The index is the field's slot in Values; with tables A (two fields) and B (one field), B's
      // field gets index 2.
      fld.Index = m_fields.Count - 1;
    }
    public DataAccess AddTable(string name) {
      NewTable(name);
      return this;
    }

    public DataAccess Add(string name, string fname, bool key) {
      m_last.Add(name, fname, key);
      return this;
    }
    public DataAccess Add(string name) {
      return Add(name, name, false);
    }
    public DataAccess Add(string name, bool key) {
      return Add(name, name, key);
    }
    public DataAccess Add(string name, string fname) {
      return Add(name, fname, false);
    }

    public void Save() {
      foreach (NDataTable tbl in m_tables.Values) {
        tbl.SaveData();
      }
    }

    public NDataTable this[string name] {
      get {
        NDataTable tbl;
        // A lookup for an unknown name creates the table and also makes it the target of later Add
        // calls.
        if (!m_tables.TryGetValue(name, out tbl)) tbl = NewTable(name);
        return tbl;
      }
    }

    private NDataTable NewTable(string name) {
      NDataTable tbl = new NDataTable(name, this);
      // Dictionary.Add throws on a repeated name, so calling AddTable twice with one name fails.
      m_tables.Add(name, tbl);
      m_last = tbl;
      return tbl;
    }

  }
}
