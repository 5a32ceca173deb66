/*
 * Collects named filter conditions and turns them into an Oracle WHERE clause with bind
 * parameters, appended to a command's text. Each condition is a ParamData subclass that writes its
 * own SQL fragment and adds its own bind values, and the hashtable keeps at most one condition per
 * name. ExcecBrowse takes an adapter's select command, builds the filter, fills the table, then
 * restores the original text and clears the parameters. FindInTable instead matches the stored
 * values against rows of an in-memory DataTable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Data;
using System.Data.OracleClient;

namespace DataObjects
{
  public class BrowseHelper
  {
    /// <summary>
    /// Target whose CommandText receives the filter; it must be set, through BrowseCommand or
    /// ExcecBrowse, before BuildBrowse dereferences it.
    /// </summary>
    protected OracleCommand m_browseCommand = null;
    protected string m_sWhere = string.Empty;

    /// <summary>
    /// Keyed by parameter name, so setting a name again replaces its earlier condition; the name
    /// also becomes the bind variable name.
    /// </summary>
    private Hashtable m_browseParams = new Hashtable();

    public BrowseHelper()
    {
    }

    public int CountParams
    {
      get { return m_browseParams.Count ; }
    }

    public void ClearParams()
    {
      m_browseParams.Clear();
    }

    /// <summary>
    /// For range entries this is the start value; null and literal entries hold DBNull.Value
    /// because they pass null to the base constructor.
    /// </summary>
    public object GetParam(string name)
    {
      if (m_browseParams.Contains(name))
      {
        ParamData pd = (ParamData)m_browseParams[name];
        return pd.Value;
      }
      else
        return null;
    }

    /// <summary>
    /// A missing name gives zero, but a stored value that is not a boxed Decimal makes the unboxing
    /// cast throw InvalidCastException.
    /// </summary>
    public Decimal GetParamAsDecimal(string name)
    {
      object o = GetParam(name);
      if (o == null)
        return Decimal.Zero;
      else
        return (Decimal)o;
    }

    public void SetParam(string name, string fld, object val)
    {
      SetParam(name, fld, val, false);
    }

    /// <summary>
    /// DontCare drops the condition; Null produces "IS NULL", and any other value produces "IS NOT
    /// NULL".
    /// </summary>
    public void SetParamNull(string name, string fld, BrowseNullParam setVal)
    {
      if (setVal == BrowseNullParam.DontCare)
        m_browseParams.Remove(name);
      else
        m_browseParams[name] = new NullParamData(name, fld, setVal == BrowseNullParam.Null);
    }

    /// <summary>
    /// A null value removes the condition instead of filtering on null; parcial turns equality into
    /// a LIKE containment match.
    /// </summary>
    public void SetParam(string name, string fld, object val, bool parcial)
    {
      if (val != null)
      {
        m_browseParams[name] = new ParamData(name, fld, val, parcial);
      }
      else
        m_browseParams.Remove(name);
    }

    /// <summary>
    /// Both ends give BETWEEN and only a start gives "&gt;=". A null start removes the condition
    /// even when an end is supplied.
    /// </summary>
    public void SetParamAsRange(string name, string fld, object valIni, object valEnd)
    {
      if (valIni != null)
      {
        if (valEnd != null)
          m_browseParams[name] = new RangeParamData(name, fld, valIni, valEnd);
        else
          m_browseParams[name] = new ComparedParamData(name, fld, valIni, ">=");
      }
      else
        m_browseParams.Remove(name);
    }

    /// <summary>
    /// comp is inserted verbatim with no spaces, e.g. field QTY, comp "&lt;" and name Q give
    /// QTY&lt;:Q.
    /// </summary>
    public void SetComparedParam(string name, string fld, object val, string comp)
    {
      if (val != null)
      {
        m_browseParams[name] = new ComparedParamData(name, fld, val, comp);
      }
      else
        m_browseParams.Remove(name);
    }

    public void SetParamAsString(string name, string fld, string val)
    {
      SetParamAsString( name,  fld,  val, false);
    }

    /// <summary>
    /// An empty string removes the condition just as null does, because both reach SetParam with a
    /// null value.
    /// </summary>
    public void SetParamAsString(string name, string fld, string val, bool parcial)
    {
      if (val == string.Empty)
        SetParam(name, fld, (object)null);
      else
        SetParam(name, fld, val, parcial);
    }

    /// <summary>
    /// The expression goes into the clause as-is inside parentheses, and no bind parameter is added
    /// for it.
    /// </summary>
    public void SetLiteral(string name, string field, string expression)
    {
      m_browseParams[name] = new LiteralParamData(name, field, expression);
    }
    
    public OracleCommand BrowseCommand
    {
      get
      {
        return m_browseCommand;
      }
      set
      {
        m_browseCommand = value;
      }
    }

    public void BuildBrowse()
    {
      BuildBrowse(true);
    }

    /// <summary>
    /// When useNull is false, entries whose IsNull is true are skipped; that includes null-check
    /// entries and literal entries, since both hold DBNull.Value.
    /// </summary>
    public void BuildBrowse(bool useNull)
    {
      // Old parameters are cleared first so the collection holds only the binds added by this
      // pass.
      m_browseCommand.Parameters.Clear();

      StringBuilder sb = new StringBuilder();
      m_sWhere = string.Empty;
      // Hashtable order is unspecified, so the AND terms may come out in any order. Two entries,
      // NAME partial and ID, give (NAME LIKE '%'||:NAME||'%') AND (ID=:ID).
      foreach (DictionaryEntry entry in m_browseParams)
      {
        ParamData pd = (ParamData)entry.Value;
        if (!pd.IsNull|| useNull)
        {
          if (sb.Length > 0)
            sb.Append(" AND ");
          sb.Append('(');
          pd.DoBrowseSB(sb, m_browseCommand.Parameters);
          sb.Append(')');
        }
      }

      if (sb.Length > 0)
      {
        // If WHERE or where appears anywhere in the text, the filter is joined with AND; otherwise
        // a new WHERE clause is started.
        if (m_browseCommand.CommandText.IndexOf("WHERE")==-1 && m_browseCommand.CommandText.IndexOf("where")==-1)
        {
          m_browseCommand.CommandText += " WHERE " + sb.ToString();
        }
        else
        {
          m_browseCommand.CommandText += " AND " + sb.ToString();
        }
      }
    } // BuildBrowse

    /// <summary>
    /// Returns null when there are no parameters, when any field is not a column of the table, or
    /// when no row matches. Matching uses object.Equals on Value for every entry, so a row must
    /// equal each value exactly and in type; partial, range and comparison settings are ignored.
    /// </summary>
    public DataRow[] FindInTable(DataTable table)
    {
      if (m_browseParams.Count > 0)
      {
        DataColumn[] dcs = new DataColumn[m_browseParams.Count];
        object[] vals = new object[m_browseParams.Count];
        int idx = 0;
        foreach (DictionaryEntry entry in m_browseParams)
        {
          ParamData pd = (ParamData)entry.Value;
          DataColumn dc = table.Columns[pd.FieldName];
          if (dc == null)
            return null;
          dcs[idx] = dc;
          vals[idx] = pd.Value;
          idx++;
        }
        System.Collections.ArrayList ar = new System.Collections.ArrayList();
        foreach(DataRow dr in table.Rows)
        {
          bool eq = true;
          for(int i=0; i<dcs.Length; i++)
          {
            if (!dr[dcs[i]].Equals(vals[i]))
            {
              eq = false;
              break;
            }
          }
          if (eq)
            ar.Add(dr);
        }
        if (ar.Count > 0)
          return (DataRow[])ar.ToArray(typeof(DataRow));
      }
      return null;
    }


    public DataRow[] ExcecBrowse(OracleDataAdapter da, DataTable dt)
    {
      return ExcecBrowse(da, dt, false);
    }

    /// <summary>
    /// The saved text and the finally block restore the command even if the fill throws, so the
    /// adapter can be reused. addToTable false empties dt first.
    /// </summary>
    public DataRow[] ExcecBrowse(OracleDataAdapter da, DataTable dt, bool addToTable)
    {
      string query = da.SelectCommand.CommandText;
      m_browseCommand = da.SelectCommand;
      BuildBrowse();
      DataRow[] rows;
      try
      {
        if (!addToTable)
          dt.Clear();

        rows = DataSetHelper.FillDataTable(m_browseCommand, dt);
        return rows;
      }
      finally
      {
        m_browseCommand.CommandText = query;
        m_browseCommand.Parameters.Clear();
      }
    }


    #region browse parameters

    protected class ParamData
    {
      protected string m_name;
      protected string field;
      protected object val;
      protected bool parcial;
      /// <summary>
      /// A null value is stored as DBNull.Value, which makes IsNull true and binds as a database
      /// null.
      /// </summary>
      public ParamData(string name, string fld, object v, bool parc)
      {
        field = fld;
        if (v != null)
          val = v;
        else
          val = DBNull.Value;
        parcial = parc;
        m_name = name;
      }

      /// <summary>
      /// Writes the value inline, with single quotes doubled, so O'Brien gives NAME='O''Brien'.
      /// BuildBrowse uses the overload that takes a parameter collection instead.
      /// </summary>
      public virtual void DoBrowseSB(StringBuilder sb)
      {
        sb.Append(field);
        if ((val is string) || (val is System.Data.OracleClient.OracleString))
        {
          sb.Append("='");
          sb.Append(val.ToString().Replace("'", "''"));
          sb.Append('\'');
        }
        else if (val is DBNull)
        {
          sb.Append(" IS NULL");
        }
        else
        {
          sb.Append('=');
          sb.Append(val);
        }
      }

      /// <summary>
      /// With name NAME and parcial set this writes NAME LIKE '%'||:NAME||'%'; without it,
      /// NAME=:NAME. Either way the value is bound under the entry's name.
      /// </summary>
      public virtual void DoBrowseSB(StringBuilder sb, OracleParameterCollection parcol)
      {
        if(parcial)
        {
          sb.Append(field);
          sb.Append(" LIKE '%'||:");
          sb.Append(m_name);
          sb.Append("||'%'");
        }
        else
        { 
          sb.Append(field);
          sb.Append("=:");
          sb.Append(m_name);
        }
        parcol.AddWithValue(m_name,val);
      }

      /// <summary>
      /// Inline string form of the same condition; DBNull here gives "=NULL", whereas DoBrowseSB
      /// writes " IS NULL".
      /// </summary>
      public virtual string DoBrowse()
      {
        if ((val is string) || (val is System.Data.OracleClient.OracleString))
          return field + "='" + val.ToString().Replace("'", "''") + "'";
        else if (val is DBNull)
          return field + "=NULL";
        else
          return field + "=" + val.ToString();
      }

      /// <summary>
      /// Returns the same fragment that DoBrowseSB appends and adds the same bind parameter.
      /// </summary>
      public virtual string DoBrowse(OracleParameterCollection parcol)
      {
        string condicion = string.Empty;
        string param = ":" + m_name;
        if (parcial)
        {
          condicion = field + " LIKE '%'||" + param + "||'%'";
        }
        else
        {
          condicion = field + "=" + param;
        }
        parcol.AddWithValue(m_name, val);
        return condicion;
      }


      public object Value
      {
        get { return val; }
      }

      public bool IsNull
      {
        get
        {
          return val == null || val == DBNull.Value;
        }
      }

      public string FieldName
      {
        get { return this.field; }
      }
      public string Name
      {
        get { return m_name; }
      }

    }

    /// <summary>
    /// Adds no bind parameter. m_isNull chooses between IS NULL and IS NOT NULL.
    /// </summary>
    protected class NullParamData : ParamData
    {
      protected bool m_isNull;
      public NullParamData(string name, string fld, bool isNull)
        : base(name, fld, null, false)
      {
        m_isNull = isNull;
      }

      public override void DoBrowseSB(StringBuilder sb, OracleParameterCollection parcol)
      {
        sb.Append(field);
        sb.Append(" IS");
        if (!m_isNull)
          sb.Append(" NOT");
        sb.Append(" NULL");
      }

      public override string DoBrowse(OracleParameterCollection parcol)
      {
        string condicion = field + " IS" + ((!m_isNull) ? " NOT" : "") + " NULL";
        return condicion;
      }

    }

    protected class ComparedParamData : ParamData
    {
      private string m_comp;
      public ComparedParamData(string name, string fld, object v, string comp)
        : base(name, fld, v, false)
      {
        m_comp = comp;
      }

      public override void DoBrowseSB(StringBuilder sb, OracleParameterCollection parcol)
      {
        sb.Append(field);
        sb.Append(m_comp);
        sb.Append(':');
        sb.Append(m_name);
        parcol.AddWithValue(m_name, val);
      }

      public override string DoBrowse(OracleParameterCollection parcol)
      {
        string condicion = field + m_comp + ":" + m_name;
        parcol.AddWithValue(m_name, val);
        return condicion;
      }

    }

    /// <summary>
    /// Binds two parameters with _INI and _END suffixes, so name F gives F BETWEEN :F_INI AND
    /// :F_END.
    /// </summary>
    protected class RangeParamData : ParamData
    {
      protected object val2;
      public RangeParamData(string name, string fld, object v1, object v2)
        : base(name, fld, v1, false)
      {
        val2 = v2;
      }

      public override void DoBrowseSB(StringBuilder sb, OracleParameterCollection parcol)
      {
        sb.Append(field);
        sb.Append(" BETWEEN :");
        sb.Append(m_name);
        sb.Append("_INI");
        sb.Append(" AND :");
        sb.Append(m_name);
        sb.Append("_END");
        parcol.AddWithValue(m_name + "_INI", val);
        parcol.AddWithValue(m_name + "_END", val2);
      }

      public override string DoBrowse(OracleParameterCollection parcol)
      {
        string paramIni = m_name + "_INI";
        string paramEnd = m_name + "_END";
        string condicion = field + " BETWEEN :" + paramIni + " AND :" + paramEnd;
        parcol.AddWithValue(paramIni, val);
        parcol.AddWithValue(paramEnd, val2);
        return condicion;
      }

      public object SecondValue
      {
        get { return val2; }
      }
    }

    /// <summary>
    /// The parameter collection is ignored, and Value is DBNull because the base receives null.
    /// </summary>
    protected class LiteralParamData : ParamData
    {
      private string _expr;

      public LiteralParamData(string name, string fld, string val): base(name, fld, null, false)
      {
        _expr = val;
      }

      public override string DoBrowse()
      {
        return _expr;
      }

      public override string DoBrowse(OracleParameterCollection parcol)
      {
        return _expr;
      }

      public override void DoBrowseSB(StringBuilder sb)
      {
        sb.Append(_expr);
      }

      public override void DoBrowseSB(StringBuilder sb, OracleParameterCollection parcol)
      {
        sb.Append(_expr);
      }
    }
    #endregion browse parameters
  } // class BrowseHelper
}
