using System.Data;

namespace BririRo
{
    /// <summary>
    /// A database factory as seen by config providers and converters: it opens sessions and
    /// prepares parameters in its provider's own way.
    /// </summary>
    public interface IDbFactory
    {
        Session Session(string connectionString);

        void PrepareParameter(IDataParameter parameter, object value);

        void PrepareBigStringParameter(IDataParameter parameter, object value);
    }
}
