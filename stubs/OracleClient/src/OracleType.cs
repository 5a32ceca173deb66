// Stand-in for System.Data.OracleClient.OracleType (framework assembly): the members the project
// names, with the framework's values.
namespace System.Data.OracleClient
{
    public enum OracleType
    {
        Clob = 4,
        DateTime = 6,
        Number = 13,
        Raw = 15,
        Timestamp = 18,
        VarChar = 22,
        Int32 = 28,
        Double = 30,
    }
}
