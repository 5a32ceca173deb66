using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ExternalChannelsCommon;
using BririRo;
using BririRo.Dialects;
using WebBusiness.Bussines;

namespace WebBusiness.Objects
{
    /// <summary>
    /// Contains the status of a reservation at tim PMS
    /// </summary>
    public class BookingElement : BaseObject
    {
        /// <summary>
        /// Id of reservation (grouped)
        /// </summary>
        public Guid BookingId { get; set; }
        /// <summary>
        /// Individual reservation id
        /// </summary>
        public Guid BookingElementId { get; set; }
        /// <summary>
        /// Type of reservation: Insert,cancel,edit
        /// </summary>
        public EReseType ChannelReseType { get; set; }
        public EMappingUsed CreditCardMappingUsed { get; set; }
        public ERoomRateMappingUsed RoomRateMappingUsed { get; set; }
        /// <summary>
        /// Date on which the stay will begin
        /// </summary>
        public DateTime? CheckIn { get; set; }
        /// <summary>
        /// Date on which stay ends
        /// </summary>
        public DateTime? CheckOut { get; set; }
        /// <summary>
        /// Price of reservation
        /// </summary>
        public decimal? ResePriceValue { get; set; }
        /// <summary>
        /// Name of the client who made the reservation
        /// </summary>
        public string GuestName { get; set; }
        /// <summary>
        /// Last name of the client who made the reservation
        /// </summary>
        public string GuestLastName { get; set; }
        /// <summary>
        /// Type of Error at Worker Process
        /// </summary>
        public string BookingIntegrationError { get; set; }
        public string BookingIntegrationErrorDetail { get; set; }
        /// <summary>
        /// Reservation ID at the PMS
        /// </summary>
        public string BookingPMSIdentifier { get; set; }
        /// <summary>
        /// Code Error for the Worker work
        /// </summary>
        public int BookingIntegrationErrorNumber { get; set; }
        public string BookingState { get; set; }
        public DateTime DateUpdate { get; set; }
        /// <summary>
        /// Reservation Code At Channel
        /// </summary>
        public string ChannelReseCode { get; set; }
    }

    /// <summary>
    /// Containts status of a reservation at tim PMS
    /// </summary>
    public class Booking : BaseObject
    {
        public Guid GroupId { get; set; }
        public string GroupName { get; set; }
        public EChannelType ChannelType { get; set; }
        public Guid HotelChannelId { get; set; }
        public string HotelChannelDescription { get; set; }
        public Guid HotelId { get; set; }
        public string HotelName { get; set; }
        public string HotelCode { get; set; }
        /// <summary>
        /// Id of reservation (grouped)
        /// </summary>
        public Guid BookingId { get; set; }
        /// <summary>
        /// Reservation Code At Channel
        /// </summary>
        public string ChannelReseCode { get; set; }
        public string ChannelResePMSCode { get; set; }
        public DateTime DateUpdate { get; set; }
        /// <summary>
        /// Integration State: InsertConfirmed,ErrorOnInsert,InsertFailedHaveNotConfirm,etc
        /// </summary>
        public EReseIntegrationState IntegrationState { get; set; }
        /// <summary>
        /// Type of Reservation: Insert, Cancel, Edit
        /// </summary>
        public EReseType ReservationType { get; set; }
        /// <summary>
        /// Code Error for the Worker work
        /// </summary>
        public int ReservationErrorCode { get; set; }
        public string ReservationErrorDescription { get; set; }
        public string ReservationErrorDetail { get; set; }
        /// <summary>
        /// Name of the client who made the reservation
        /// </summary>
        public string GuestName { get; set; }
        /// <summary>
        /// Last name of the client who made the reservation
        /// </summary>
        public string GuestSurname { get; set; }
        /// <summary>
        /// Day on which the stay will begin
        /// </summary>
        public DateTime CheckIn { get; set; }
        /// <summary>
        /// Day on which stay ends
        /// </summary>
        public DateTime CheckOut { get; set; }
    }

    /// <summary>
    /// Line items of a grouped reservation, loaded by the parent BookingId.
    /// </summary>
    public class BookingElementCollection : BaseCollection<BookingElement>
    {
        public BookingElementCollection(Session session) : base(session) { }

        public void LoadByBookingId(Guid bookingId) { LoadByProperty("BookingId", bookingId); }
    }
    /// <summary>
    /// Contains the CRUD with DB for the Booking object
    /// </summary>
    public class BookingCollection : MainCollection<Booking>
    {
        private BookingElementCollection _bookingElements;


        public BookingCollection(Context context) : base(context) { }

        #region Search

        /// <summary>
        /// Builds a paged search over V_BOOKINGS; a null filter returns every row with ERCH_ID set,
        /// unpaged and ordered only by the inner row number.
        /// </summary>
        public Booking[] LoadBySerchCriteria(FilterCriterias filter,bool isDataToExport = false)
        {
            List<Booking> lstReservation = new List<Booking>();
            var command = Session.Connection.CreateCommand();

            // Default newest-first order, replaced only when the filter asks for an explicit
            // direction.
            string sOrder = " ORDER BY DATEFROM DESC";

            if (filter != null)
            {
                filter.InitializeData();
                if (filter.VOrder.Direction != FilterOrderDirection.fodNone)
                    sOrder = filter.GetFilterOrder(filter.VOrder.Column, filter.VOrder.Direction);
            }

            command.Parameters.Clear();
            command.CommandText = "SELECT * ";
            command.CommandText += "FROM ( ";
            // The row number is computed before filtering conditions apply to the outer query, in
            // a fixed order independent of the requested sort.
            command.CommandText += "SELECT V.*, ROW_NUMBER() OVER (ORDER BY RESE_CIDS, DATEFROM DESC) AS ROW_NUMBER ";
            command.CommandText += "FROM V_BOOKINGS V ";

            if (filter != null)
            {
                //ADD PARAMETERS
                foreach (BaseFilter item in filter.lstFilters)
                {
                    // Only filters with a descriptor get a bound parameter; the condition text
                    // added below must reference the same names.
                    if (!string.IsNullOrEmpty(item.sDescriptor))
                    {
                        item.SetFilterInfo();
                        FilterUtils.AddParam(command, item.sName, item);
                    }
                }

                // Leading true condition lets each added condition start with AND.
                command.CommandText += "WHERE 1=1 ";

                filter.AddBrowseBookingFiltersManually(command);

                command.CommandText += filter.GetFilterConditions();
            }

            command.CommandText += ") WHERE ERCH_ID IS NOT NULL ";

            // Export requests skip pagination and sorting so the full filtered result is returned.
            if (filter != null && !isDataToExport)
            {
                command.CommandText += filter.GetFilterPagination(filter.VInfo);
                command.CommandText += sOrder;
            }

            // Record count starts at the maximum so ProcessThisRecord does not stop early before
            // the real count is known.
            if (filter != null)
                filter.VInfo.RecordCount = int.MaxValue;
            foreach (IDataRecord record in Session.BrowseData(command))
            {
                if (filter == null || filter.VInfo.ProcessThisRecord())
                {
                    Booking item = Session.GetFromRecord<Booking>(record);
                    lstReservation.Add(item);
                }
            }
            if (filter != null)
                filter.VInfo.UpdateDynamicPagination();

            // Returns null rather than an empty array when nothing matched, so callers must
            // null-check.
            return (lstReservation.Count > 0) ? lstReservation.ToArray() : null;
        }

        #endregion

        public BookingElement[] GetBookingElementByBookingId(Guid bookingId)
        {
            // Reuses one cached element collection, so a later call overwrites the array source of
            // a previous one.
            BookingElements.LoadByBookingId(bookingId);
            return (BookingElements.Count > 0) ? BookingElements.ToArray() : null;
        }

        public BookingElementCollection BookingElements
        {
            get
            {
                return _bookingElements ?? (_bookingElements = NewBookingElementsCollection());
            }
        }

        public BookingElementCollection NewBookingElementsCollection() { return new BookingElementCollection(Session); }
    }
}
