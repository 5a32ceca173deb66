/*
 * Holds a fixed range and a current position for a process named by a string ID; the position
 * starts at the minimum and no member here changes it.
 */
namespace DataObjects
{
    public class ProcessMonitor
    {
        private int m_minValue;
        private int m_maxValue;
        private int m_posValue;
        private string m_processId;

        public ProcessMonitor(int min, int max, string id)
        {
            m_minValue = m_posValue = min;
            m_maxValue = max;
            m_processId = id;
        }
        public int MaxValue
        {
            get { return m_maxValue; }
        }
        public int MinValue
        {
            get { return m_minValue; }
        }
        public int CurValue
        {
            get { return m_posValue; }
        }
        public string ID
        {
            get { return m_processId; }
        }
    }
}
