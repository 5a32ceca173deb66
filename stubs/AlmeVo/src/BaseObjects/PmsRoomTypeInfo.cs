// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
using System;

namespace AlmeVo.BaseDataProvider.BaseObjects
{
    public class PmsRoomTypeInfo
    {
        public Guid RoomTypeId { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }
    }
}
