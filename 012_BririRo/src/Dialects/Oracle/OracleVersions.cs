/*
 * Groups SQL command strings under a version number and keeps those groups in a collection keyed
 * by that version. A version can be looked up by key, and LastVersion reads the one at the last
 * position.
 */
using System;
using BririRo;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BririRo.Dialects.Oracle
{
    public class ScriptVersion
    {
        public ScriptVersion(Version version)
        {
            Version = version;
        }
        public override string ToString()
        {
            return Version.ToString();
        }
        public Version Version { get; private set; }
        private List<string> _commands;
        public IList<string> Commands { get { return _commands ?? (_commands = new List<string>()); } }
    }
    public class ScriptVersionCollection : KeyedCollection<Version, ScriptVersion>
    {
        protected override Version GetKeyForItem(ScriptVersion item)
        {
            return item.Version;
        }

        /// <summary>
        /// Reads by position rather than by key, so it returns whichever version sits last in the
        /// collection, not the highest number; null when the collection is empty.
        /// </summary>
        public ScriptVersion LastVersion
        {
            get { return Count > 0 ? this[Count - 1] : null; }
        }
    }
}
