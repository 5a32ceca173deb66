// Stand-in for System.Data.OracleClient.OracleBinary (framework assembly): bytes bound as RAW.
namespace System.Data.OracleClient
{
    public struct OracleBinary
    {
        readonly byte[] _value;

        public OracleBinary(byte[] b) { _value = b; }

        public byte[] Value { get { return _value; } }
    }
}
