/*
 * Lets a cache build the object for a key on demand.
 */
namespace DataObjects.DataIO
{
    public interface ICacheable
    {
        object Generate(string key);
    }


}
