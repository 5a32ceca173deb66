/*
 * Builds Oracle DDL to create or drop a database user and runs it through the session's
 * ExecuteCommand. Name, password, tablespaces and two rights lists are held in fields until Create
 * sends CREATE USER, then admin grants, then plain grants, then ALTER USER. Each identifier, grant
 * and password is checked by pattern before being joined into the SQL text. A failed check throws
 * ArgumentException. The constructor leaves Password null, so it must be set before Create.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DataObjects
{
    public class OracleUser
    {
        /// <summary>
        /// Accepts a name starting with a letter, then letters, digits, _, $ or #, or non-empty
        /// double-quoted text with no inner quote; "SCOTT" passes, "1X" fails.
        /// </summary>
        private static readonly Regex IdentifierPattern = new Regex("^([A-Za-z][A-Za-z0-9_$#]*|\"[^\"]+\")$");
        /// <summary>
        /// Lets multiword or comma-joined rights such as "CREATE SESSION" through while refusing
        /// quotes and semicolons.
        /// </summary>
        private static readonly Regex GrantPattern = new Regex("^[A-Za-z0-9_$#., ]+$");

        private string _name;
        private string _password;
        private string _defaultTablespace;
        private string _temporalTablespace;

        private CNewSession _session;
        
        private List<string> _grants = new List<string>();

        private List<string> _admin = new List<string>();

        public OracleUser(string userName, CNewSession sess)
        {
            _name = userName;
            _session = sess;
            // Defaults Create uses unless the properties are changed.
            _defaultTablespace = "USERS";
            _temporalTablespace = "TEMP";
        }

        public void Create()
        {
            Session.ExecuteCommand("CREATE USER " + CheckIdentifier(Name) + " IDENTIFIED BY " + QuotePassword(Password) + " DEFAULT TABLESPACE " + CheckIdentifier(DefaultTablespace) + " TEMPORARY TABLESPACE " + CheckIdentifier(TemporalTablespace));
            // A right in both lists is granted twice, first with admin option.
            foreach (string a in _admin)
                Session.ExecuteCommand("GRANT " + CheckGrant(a) + " TO " + CheckIdentifier(Name) + " WITH ADMIN OPTION");
            foreach (string s in _grants)
                Session.ExecuteCommand("GRANT " + CheckGrant(s) + " TO " + CheckIdentifier(Name));
            Session.ExecuteCommand("ALTER USER " + CheckIdentifier(Name) + " DEFAULT ROLE ALL");
        }

        public void Drop()
        {
            Session.ExecuteCommand("DROP USER " + CheckIdentifier(Name) + " CASCADE");
        }

        public void AddGrant(string right)
        {
            // The comparison is case-sensitive, so "connect" and "CONNECT" are both kept.
            if (!_grants.Contains(right))
                _grants.Add(right);
        }

        public void AddAdminGrant(string right)
        {
            if (!_admin.Contains(right))
                _admin.Add(right);
        }

        private static string CheckIdentifier(string identifier)
        {
            // Null is tested first because IsMatch throws on null.
            if (identifier == null || !IdentifierPattern.IsMatch(identifier))
                throw new ArgumentException("Invalid identifier: " + identifier);
            return identifier;
        }

        private static string CheckGrant(string grant)
        {
            if (grant == null || !GrantPattern.IsMatch(grant))
                throw new ArgumentException("Invalid grant: " + grant);
            return grant;
        }

        private static string QuotePassword(string password)
        {
            // A quote inside would end the quoted literal early.
            if (password == null || password.Length == 0 || password.Contains("\""))
                throw new ArgumentException("Invalid password.");
            return "\"" + password + "\"";
        }

        public CNewSession Session
        {
            get { return _session; }
            set { _session = value; }
        }

        public string TemporalTablespace
        {
            get { return _temporalTablespace; }
            set { _temporalTablespace = value; }
        }

        public string DefaultTablespace
        {
            get { return _defaultTablespace; }
            set { _defaultTablespace = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
