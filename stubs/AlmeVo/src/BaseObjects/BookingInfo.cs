// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
using System.Data;

namespace AlmeVo.BaseDataProvider.BaseObjects
{
    /// <summary>
    /// A booked reservation as one row (ReservationId, Code).
    /// </summary>
    public class BookingInfo
    {
        private readonly PmsReservationInfo _reservation;
        private readonly string _locale;

        public BookingInfo(PmsReservationInfo reservation, string locale)
        {
            _reservation = reservation;
            _locale = locale;
        }

        public IDataReader GetDataReader()
        {
            System.Data.DataTable table = new System.Data.DataTable();
            table.Columns.Add("ReservationId", typeof(System.Guid));
            table.Columns.Add("Code", typeof(string));
            if (_reservation != null)
                table.Rows.Add(_reservation.ReservationId, _reservation.Code);
            return table.CreateDataReader();
        }
    }
}
