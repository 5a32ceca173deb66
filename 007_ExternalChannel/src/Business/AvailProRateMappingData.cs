/*
 * Plain holders for a mapped rate's code, name and derivation details, and for a mapped room's
 * code and name, filled while reading classifier replies.
 */
using VellaRel;

namespace ExternalChannel.Business
{
    public class AvailProRateMappingData
    {
        public bool IsDerivated { get; set; }
        public string AvailProCode { get; set; }
        public DerivationType? DerivationType { get; set; }
        public string Name { get; set; }
    }

    public class AvailProRoomMappingData
    {
        public string AvailProCode { get; set; }
        public string Name { get; set; }
    }
}
