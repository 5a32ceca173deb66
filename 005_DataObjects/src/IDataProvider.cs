/*
 * Interfaces for key and name-indexed value access, for session-bound data objects, and for
 * database connection settings.
 */
namespace DataObjects
{
    public interface INamedDataProvider
    {
         object[] GetKey();
         object this[string name] { get; set; }
    }

    public interface IDataObject
    {

        CNewSession Session { get; set; }
    }

    public interface IConfDBConnection
    {
        string User { get; }
        string Password { get; }
        string Service { get; }
        bool IsOdbc { get; }
    }
}
