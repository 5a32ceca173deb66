/*
 * Holds a reference to a SOAP client proxy through a plain get/set property and contains no other
 * logic.
 */
using CommonTraceLog;
using System.Web.Services.Protocols;
using ExternalChannel.Data;
using ExternalChannel.CHNExceptions;

namespace ExternalChannel.Business
{
    public class PMSWSRequest
    {
        private SoapHttpClientProtocol _wsInvoqued;
        public SoapHttpClientProtocol WSInvoqued
        {
            get { return _wsInvoqued; }
            set { _wsInvoqued = value; }
        }
    }
}
