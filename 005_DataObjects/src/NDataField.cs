/*
 * Describes one field of an NDataTable. Name, DBName and the owning table are fixed at
 * construction, while Index can be reassigned.
 */
using System;

namespace DataObjects
{
    public class NDataField
    {
        private string m_name;
        private string m_dbName;
        private NDataTable m_table;
        public string Name { get { return m_name; } }
        public string DBName { get { return m_dbName; } }
        public NDataTable Table { get { return m_table; } }
        public int Index { get { return m_index; } set { m_index = value; } }
        /// <summary>
        /// Stays -1 until a caller assigns a position.
        /// </summary>
        private int m_index = -1;
        public NDataField(string name, string dbnam, NDataTable tab)
        {
            m_name = name; m_dbName = dbnam; m_table = tab;
        }
    }
}
