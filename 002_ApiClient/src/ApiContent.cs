/*
 * Pairs an arbitrary payload with the serializer meant to encode it.
 */
namespace ApiClient
{
    public class ApiContent
    {
        public object Payload { get; set; }
        public IApiContentSerializer ContentProvider { get; set; }
    }
}
