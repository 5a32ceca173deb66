/*
 * Data object for one element of a PMS request line, loaded by PMSRequestElementCollection through
 * its RequestLineId property. Each PMS code for entity, contract, rate, package, allotment,
 * virtual availability projection and room type is paired with a display name. Pension has a code
 * only.
 */
using System;
using BririRo;

namespace WebBusiness.Objects
{
    public class PMSRequestElement : BaseObject
    {
        public Guid RequestLineId { get; set; }
        public string RequestLineIdStr { get; set; }
        public string Identifier { get; set; }
        public string PMSEntity { get; set; }
        public string PMSEntityName { get; set; }
        public string PMSContract { get; set; }
        public string PMSContractName { get; set; }
        public string PMSRate { get; set; }
        public string PMSRateName { get; set; }
        public string PMSPackage { get; set; }
        public string PMSPackageName { get; set; }
        public string PMSAllotment { get; set; }
        public string PMSAllotmentName { get; set; }
        public string PMSVirtualAvailabilityProjection { get; set; }
        public string PMSVirtualAvailabilityProjectionName { get; set; }
        public string PMSRoomType { get; set; }
        public string PMSRoomTypeName { get; set; }
        public string PMSPension { get; set; }
    }
}
