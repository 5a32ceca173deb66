/*
 * Wraps a failed data command in an exception that keeps its text and connection string, and
 * defines the date that stands for no date.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.OracleClient;

namespace DataObjects
{
  #region Excepciones

  [Serializable]
  public class CNewSessionException : Exception
  {
    public string CommandText { get; private set; }
    public string ConnectionString { get; private set; }
    /// <summary>
    /// Reads command.Connection, so a command without a connection throws here.
    /// </summary>
    public CNewSessionException(Exception inner, IDbCommand command) : base("Inner data exception", inner) 
    {
      CommandText = command.CommandText;
      ConnectionString = command.Connection.ConnectionString;
    }
  }

  #endregion Excepciones

  public class DataConst
  {
    public static readonly DateTime NullDate = DateTime.MinValue;
  }
}
