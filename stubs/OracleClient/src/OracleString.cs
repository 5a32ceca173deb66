// Stand-in for System.Data.OracleClient.OracleString (framework assembly): only tested for by type.
namespace System.Data.OracleClient
{
    public struct OracleString
    {
        readonly string _value;

        public OracleString(string s) { _value = s; }

        public string Value { get { return _value; } }

        public override string ToString() { return _value; }
    }
}
