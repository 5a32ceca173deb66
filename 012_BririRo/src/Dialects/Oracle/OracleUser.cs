/*
 * Creates or drops an Oracle database user by building DDL text and running it through a Session.
 * Rights are collected first with AddGrant and AddAdminGrant, then Create issues CREATE USER, each
 * admin right WITH ADMIN OPTION, each plain right, and finally makes all granted roles default.
 * The user name, password and tablespace names pass through Checked before being concatenated.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BririRo.Dialects.Oracle
{
    public class OracleUser
    {
        /// <summary>
        /// Accepts either a double-quoted name or a letter followed by letters, digits, _, $ or #;
        /// for example app_user1 matches, 1user does not.
        /// </summary>
        static readonly Regex _identifier = new Regex("^(\"[^\"]+\"|[A-Za-z][A-Za-z0-9_$#]*)$");

        string _name;
        string _password;
        string _defaultTablespace;
        string _temporalTablespace;
        Session _session;

        List<string> _grants = new List<string>();
        List<string> _admin = new List<string>();

        public OracleUser(String userName, Session sess)
        {
            _name = userName;
            _session = sess;
            // These defaults apply unless the properties are changed before Create runs.
            _defaultTablespace = "USERS";
            _temporalTablespace = "TEMP";
        }

        public void Create()
        {
            // Create the user
            this.Session.ExecuteCommand("CREATE USER " + Checked(Name) + " IDENTIFIED BY " + Checked(Password)
                + " DEFAULT TABLESPACE " + Checked(DefaultTablespace) + " TEMPORARY TABLESPACE " + Checked(TemporalTablespace));

            // Grant the rights
            foreach (string right in _admin) this.Session.ExecuteCommand("GRANT " + right + " TO " + Checked(Name) + " WITH ADMIN OPTION");
            foreach (string right in _grants) this.Session.ExecuteCommand("GRANT " + right + " TO " + Checked(Name));
            // Runs after the grants so that every role just granted becomes a default role.
            this.Session.ExecuteCommand("ALTER USER " + Checked(Name) + " DEFAULT ROLE ALL");
        }

        public void Drop()
        {
            // CASCADE also drops the objects owned by the user.
            this.Session.ExecuteCommand("DROP USER " + Checked(Name) + " CASCADE");
        }

        public void AddGrant(string right)
        {
            // Repeated rights are ignored, and the match is case-sensitive, so "connect" and
            // "CONNECT" are both kept.
            if (!_grants.Contains(right)) _grants.Add(right);
        }

        public void AddAdminGrant(string right)
        {
            if (!_admin.Contains(right)) _admin.Add(right);
        }

        static string Checked(string value)
        {
            // A null or empty value skips the pattern test and is returned unchanged.
            if (!String.IsNullOrEmpty(value) && !_identifier.IsMatch(value))
                throw new ArgumentException("Invalid Oracle identifier: " + value);
            return value;
        }

        public Session Session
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
