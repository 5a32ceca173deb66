namespace ExternalChannel.Business
{
    /// <summary>
    /// HTTP protocol version a CommunicatorPost call is asked to use. CommunicatorPost reads no
    /// value from it: any value set sends the request as HTTP/1.1.
    /// </summary>
    public enum CommunicationProtocolVersion
    {
    }
}
