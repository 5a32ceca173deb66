/*
 * Exception that records the SQL command text that failed while running a script, with the
 * underlying error kept as its inner exception.
 */
using System;

namespace BririRo.Dialects.Oracle
{
    public class OracleScriptError : Exception
    {
        public string SQLCommand { get; private set; }
        public OracleScriptError() { }
        public OracleScriptError(string sqlCommand, Exception innerException) : base("Run script error", innerException)
        {
            SQLCommand = sqlCommand;
        }
    }
}
