/*
 * Finds the Oracle home directory and reads its tnsnames.ora file to list the service names
 * declared there. A separate method lists ODBC data source names from the machine registry.
 * GetTnsInfo depends on GetOracleHomeDir, which returns an empty string whenever it fails. In that
 * case GetTnsInfo returns null without reading any file. The tnsnames parser is a small state
 * machine whose state carries across lines, so one entry may span several lines.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Collections;

namespace DataObjects
{
    public class OracleConfig
    {
        public static string[] GetTnsInfo()
        {
            string orahome = GetOracleHomeDir();
            // With no home directory found, control falls through to the final return null.
            if (orahome != string.Empty)
            {
                string filename = orahome + Path.DirectorySeparatorChar + "NETWORK" + Path.DirectorySeparatorChar + "ADMIN" + Path.DirectorySeparatorChar + "tnsnames.ora";
                string[] lines = File.ReadAllLines(filename);
                // Parser states: 0 expects an entry name, 1 has a name and waits for '=', 2 waits
                // for the opening '(' of the description, and 3 is inside the description, where
                // par holds the current bracket depth.
                int status = 0;
                string name = string.Empty;
                int par = 0;
                ArrayList lst = new ArrayList();

                foreach (string s1 in lines)
                {
                    string s = s1.Trim();
                    // Blank lines and lines starting with '#' are skipped, and the state is left
                    // as it was, so they may appear in the middle of an entry.
                    if (s == string.Empty || s[0] == '#')
                        continue;
                    int k;
                    // Set when a line does not fit the expected grammar. It stops the whole parse,
                    // and names collected so far are still returned.
                    bool b = false;
                    while (s != string.Empty)
                        switch (status)
                        {
                            case 0:
                                // Example: "ORCL = (DESCRIPTION=" gives name "ORCL" and leaves
                                // "(DESCRIPTION=" for state 2 on the same line.
                                k = s.IndexOf('=');
                                if (k == -1)
                                {
                                    // A name alone on its line means the '=' is expected at the
                                    // start of a later line.
                                    name = s;
                                    s = string.Empty;
                                    status = 1;
                                }
                                else
                                {
                                    name = s.Substring(0, k).Trim();
                                    s = s.Substring(k + 1).Trim();
                                    status = 2;
                                }
                                break;
                            case 1:
                                if (s[0] == '=')
                                {
                                    s = s.Substring(1).Trim();
                                    status = 2;
                                }
                                else
                                {
                                    b = true;
                                    s = string.Empty;
                                }
                                break;
                            case 2:
                                if (s[0] == '(')
                                {
                                    s = s.Substring(1).Trim();
                                    status = 3;
                                    par = 1;
                                }
                                else
                                {
                                    b = true;
                                    s = string.Empty;
                                }
                                break;
                            case 3:
                                // Each pass consumes text up to and including the next bracket.
                                // Trace for "X=(A=(B=c))": state 2 eats the first '(' (par 1),
                                // then '(' makes par 2, ')' makes par 1, and the final ')' makes
                                // par 0, which records X.
                                k = s.IndexOfAny(new char[] { '(', ')' });
                                if (k != -1)
                                {
                                    switch (s[k])
                                    {
                                        case '(':
                                            ++par;
                                            break;
                                        case ')':
                                            --par;
                                            if (par == 0)
                                            {
                                                lst.Add(name);
                                                status = 0;
                                                name = string.Empty;
                                            }
                                            break;
                                    }
                                    // Text after a closing bracket stays in s, so a new entry can
                                    // start on the same line in state 0.
                                    s = s.Substring(k + 1).Trim();
                                }
                                else
                                    s = string.Empty;
                                break;
                        }
                    if (b)
                        break;
                }
                // An empty result is reported as null, not as an empty array.
                if (lst.Count > 0)
                    return (string[])lst.ToArray(typeof(string));
            }
            return null;
        }
        public static string GetOracleHomeDir()
        {
            try
            {
                string path = Environment.GetEnvironmentVariable("PATH");
                string[] ss = path.Split(Path.PathSeparator);
                string sRet = string.Empty;
                foreach (string s in ss)
                {
                    // Each PATH directory is checked for an "oracle.key" file. Its first line is
                    // used as a subkey path under HKEY_LOCAL_MACHINE, and that key's ORACLE_HOME
                    // value is the result. The first directory whose key opens decides the result.
                    sRet = s + Path.DirectorySeparatorChar + "oracle.key";
                    if (File.Exists(sRet))
                    {
                        string[] ss2 = File.ReadAllLines(sRet);
                        RegistryKey r = Registry.LocalMachine.OpenSubKey(ss2[0]);
                        if (r != null)
                            using (r)
                                return r.GetValue("ORACLE_HOME").ToString();
                    }
                    sRet = string.Empty;
                }
            }
            catch
            {
            }
            // Any exception, including a missing ORACLE_HOME value or an unreadable key file, ends
            // the search here with an empty string.
            return string.Empty;
        }
        public static string[] GetOdbcList()
        {
            // Each value name under this key is a DSN name. Nothing in this method catches a
            // failure.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources"))
                return key.GetValueNames();
        }
    }
}
