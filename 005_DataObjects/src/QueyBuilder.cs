/*
 * Appends filter conditions to SQL text, continuing an existing WHERE with AND or starting a new
 * WHERE clause.
 */
using System;
using System.Data;

namespace DataObjects
{
    public class QueyBuilder
    {
        public QueyBuilder()
        {
        }
        public static string AddFilter(IDbCommand cmd,params string[] filt)
        {
            cmd.CommandText = AddFilter(cmd.CommandText, filt);
            return cmd.CommandText;
        }
        public static string AddFilter(string cmdTxt, params string[] filt)
        {
            // Checked case-insensitively. Example: "SELECT * FROM T" with "A=1" and "B=2" becomes
            // "SELECT * FROM T WHERE A=1 AND B=2".
            bool add = (cmdTxt.IndexOf(" WHERE ",StringComparison.OrdinalIgnoreCase) != -1);
            foreach (string f in filt)
            {
                if (add)
                    cmdTxt += " AND ";
                else
                {
                    cmdTxt += " WHERE ";
                    add = true;
                }
                cmdTxt += f;
            }
            return cmdTxt;

        }
    }
}
