// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
using System.Data;

namespace AlmeVo.BaseDataProvider.BaseObjects
{
    /// <summary>
    /// Room types as rows (RoomTypeId, Code, Description).
    /// </summary>
    public class RoomTypesInfo
    {
        private readonly PmsRoomTypeInfo[] _roomTypes;
        private readonly string _locale;

        public RoomTypesInfo(PmsRoomTypeInfo[] roomTypes, string locale)
        {
            _roomTypes = roomTypes ?? new PmsRoomTypeInfo[0];
            _locale = locale;
        }

        public IDataReader GetDataReader()
        {
            System.Data.DataTable table = new System.Data.DataTable();
            table.Columns.Add("RoomTypeId", typeof(System.Guid));
            table.Columns.Add("Code", typeof(string));
            table.Columns.Add("Description", typeof(string));
            foreach (PmsRoomTypeInfo roomType in _roomTypes)
                table.Rows.Add(roomType.RoomTypeId, roomType.Code, roomType.Description);
            return table.CreateDataReader();
        }
    }
}
