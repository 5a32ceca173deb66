/*
 * Data object for one element of an export request line. It holds the owning line id as both a
 * Guid and a string, an identifier, and PMS codes for entity, contract, rate, package, allotment,
 * virtual availability projection, room type and pension, with a name only for the pension.
 */
using System;
using BririRo;

namespace WebBusiness.Objects
{
    public class ExportToChannelElement : BaseObject
    {
        public Guid RequestLineId { get; set; }
        public string RequestLineIdStr { get; set; }
        public string Identifier { get; set; }
        public string PMSEntity { get; set; }
        public string PMSContract { get; set; }
        public string PMSRate { get; set; }
        public string PMSPackage { get; set; }
        public string PMSAllotment { get; set; }
        public string PMSVirtualAvailabilityProjection { get; set; }
        public string PMSRoomType { get; set; }
        public string PMSPension { get; set; }
        public string PMSPensionName { get; set; }
    }
}
