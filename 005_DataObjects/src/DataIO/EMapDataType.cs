/*
 * Byte-sized type tags for mapped values: null, number, date, string, buffer.
 */
namespace DataObjects.DataIO
{
    public enum EMapDataType : byte
    {
        NullData = 0,
        Number = 1,
        DateTime = 2,
        String = 3,
        Buffer = 4,
    }
}
