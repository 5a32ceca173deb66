// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
using System;

namespace AlmeVo.BaseDataProvider.BaseObjects
{
    public class PmsReservationInfo
    {
        public Guid ReservationId { get; set; }

        public string Code { get; set; }
    }
}
