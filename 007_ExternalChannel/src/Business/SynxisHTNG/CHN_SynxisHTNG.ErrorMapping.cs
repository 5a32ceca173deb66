/*
 * Maps internal reservation-processing errors to the SynXis HTNG channel's error codes and builds
 * the text returned for them. GetSynXisHTNGErrorMapped folds many internal EError values onto
 * fewer channel codes. GetEnumDescription turns a channel code into readable text, and
 * GetSynxisHTNGErrorMessageMapped joins that text with the internal error message of one
 * reservation in ListRese. Two small holder classes carry per-reservation rate data: a date span
 * with a room count, and a rate description with meal plan values. ParseMessageBy pulls the
 * trimmed text found between two markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Reflection;
using ExternalChannel.Data;

namespace ExternalChannel.Business.SynxisHTNG
{
    public abstract partial class CHN_SynxisHTNG : ChannelImportBase
    {
        #region Builders
        /// <summary>
        /// MinDate starts at DateTime.MaxValue and MaxDate at DateTime.MinValue, so any real date
        /// is earlier or later than the start value. A caller that widens the span by comparison
        /// therefore sets both on its first date. An instance never updated keeps MinDate later
        /// than MaxDate.
        /// </summary>
        private class BuildRateInformation
        {
            public ChannelReservationInformation Rese { get; set; }

            private DateTime _minDate = DateTime.MaxValue;
            private DateTime _maxDate = DateTime.MinValue;
            public DateTime MinDate
            {
                get { return _minDate; }
                set { _minDate = value; }
            }
            public DateTime MaxDate
            {
                get { return _maxDate; }
                set { _maxDate = value; }
            }
            public int RoomCount { get; set; }
        }

        private class AuxRateData
        {
            public string RateDescription { get; set; }
            /// <summary>
            /// Nullable, so a missing meal plan can be told apart from every PMSRatePlans member.
            /// </summary>
            public PMSRatePlans? MealPlanInformed { get; set; }
            public string ChannelMealPlan { get; set; }
        }
        #endregion

        /// <summary>
        /// Only codes 1001 and 1002 have texts here; any other code yields an empty string rather
        /// than null.
        /// </summary>
        protected override String GetInternalErrorMessage(int errorCode)
        {
            switch (errorCode)
            {
                case 1001:
                    return "Share-With Reservations";
                case 1002:
                    return "Invalid date format";
            }

            return String.Empty;
        }

        /// <summary>
        /// Takes the text after the first startTag, up to the first endTag found after it, and
        /// trims it. For example, message "a&lt;x&gt; 12 &lt;/x&gt;" with tags "&lt;x&gt;" and
        /// "&lt;/x&gt;" gives start 1+3=4 and end 8, so Substring(4,4) is " 12 ", which trims to
        /// "12".
        /// </summary>
        private string ParseMessageBy(string message, string startTag, string endTag)
        {
            // A message without startTag returns an empty string.
            if (message.Contains(startTag))
            {
                int start = message.IndexOf(startTag) + startTag.Length;
                // Searching from start keeps an endTag placed before startTag from being matched;
                // if no endTag follows, IndexOf returns -1 and Substring throws
                // ArgumentOutOfRangeException.
                int end = message.IndexOf(endTag, start);
                return message.Substring(start, end - start).Trim();
            }

            return String.Empty;
        }

        /// <summary>
        /// Several internal codes share one channel code; for example, the four tax-related codes
        /// and InvalidTaxInformedUseDefinitions all give Notaxinformationavailable.
        /// </summary>
        protected EErrorSynXisHTNG GetSynXisHTNGErrorMapped(ChannelReservationInformation.EError errorCode)
        {
            switch (errorCode)
            {
                case ChannelReservationInformation.EError.NoNhRoomTypeCode:
                    return EErrorSynXisHTNG.Unabletoprocess;
                case ChannelReservationInformation.EError.NoNhRatePlanCode:
                    return EErrorSynXisHTNG.Unabletoprocess;
                case ChannelReservationInformation.EError.NoNhCurrencyCode:
                    return EErrorSynXisHTNG.Invalidcurrencycode;
                case ChannelReservationInformation.EError.NoNhCreditCardCode:
                    return EErrorSynXisHTNG.Errorcreditcard;
                case ChannelReservationInformation.EError.NoNhCountryCode:
                    return EErrorSynXisHTNG.Invalidcountrycode;
                case ChannelReservationInformation.EError.NoNhMarketSegmentCode:
                    return EErrorSynXisHTNG.Invalidsegmenttype;
                case ChannelReservationInformation.EError.NoNhGuaranteeCode:
                    return EErrorSynXisHTNG.Invalidguaranteetype;
                case ChannelReservationInformation.EError.WSUpdateFailed:
                    return EErrorSynXisHTNG.Unabletoupdatesimultaneousupdates;
                case ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate:
                    return EErrorSynXisHTNG.Invaliddate;
                case ChannelReservationInformation.EError.ChannelReservationInvalidGuestData:
                    return EErrorSynXisHTNG.Invaliddate;
                case ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation:
                    return EErrorSynXisHTNG.Errorcreditcard;
                case ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH:
                    return EErrorSynXisHTNG.Servicerequestnotallowed;
                case ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice:
                    return EErrorSynXisHTNG.Servicerequestnotallowed;
                case ChannelReservationInformation.EError.ChannelReservationInvalidRoomRateMapping:
                    return EErrorSynXisHTNG.Requestedratenotavailable;
                case ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation:
                    return EErrorSynXisHTNG.Servicerequestnotallowed;
                case ChannelReservationInformation.EError.ChannelInvalidRoomTypeInformation:
                    return EErrorSynXisHTNG.Invalidroomtype;
                case ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation:
                    return EErrorSynXisHTNG.Rateunavailable;
                case ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits:
                    return EErrorSynXisHTNG.Invalidnumberspecified;
                case ChannelReservationInformation.EError.ChannelReservationInvalidRateDate:
                    return EErrorSynXisHTNG.Invaliddate;
                case ChannelReservationInformation.EError.ChannelReservationInvalidServiceDate:
                    return EErrorSynXisHTNG.Invaliddate;
                case ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfRooms:
                    return EErrorSynXisHTNG.Invalidnumberofrooms;
                case ChannelReservationInformation.EError.DefaultRoomRateMapping:
                    return EErrorSynXisHTNG.Rateunavailable;
                case ChannelReservationInformation.EError.DefaultCreditCardMapping:
                    return EErrorSynXisHTNG.Errorcreditcard;
                case ChannelReservationInformation.EError.ChannelReservationsInvalidInformedTax:
                    return EErrorSynXisHTNG.Notaxinformationavailable;
                case ChannelReservationInformation.EError.ChannelReservationsRateInvalidInformedTax:
                    return EErrorSynXisHTNG.Notaxinformationavailable;
                case ChannelReservationInformation.EError.ChannelReservationsRoomStayRateInvalidInformedTax:
                    return EErrorSynXisHTNG.Notaxinformationavailable;
                case ChannelReservationInformation.EError.ChannelReservationRateNotInformed:
                    return EErrorSynXisHTNG.Rateunavailable;
                case ChannelReservationInformation.EError.ChannelReservationsServiceRateInvalidInformedTax:
                    return EErrorSynXisHTNG.Notaxinformationavailable;
                case ChannelReservationInformation.EError.InvalidTaxInformedUseDefinitions:
                    return EErrorSynXisHTNG.Notaxinformationavailable;
                case ChannelReservationInformation.EError.ProcessModifyAsNew:
                    return EErrorSynXisHTNG.Modify;
            }

            // Any EError value not listed above, including a new member added later, falls back to
            // Unabletoprocess.
            return EErrorSynXisHTNG.Unabletoprocess;
        }

        /// <summary>
        /// Looks up the enum field whose name is value.ToString() and returns its first
        /// DescriptionAttribute text, or the member name when it has none. The value must be a
        /// single defined member; otherwise GetField returns null and the next line throws.
        /// </summary>
        protected string GetEnumDescription(Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] attributes = fi.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];

            if (attributes != null && attributes.Any()) return attributes.First().Description;
            return value.ToString();
        }

        /// <summary>
        /// index.Key selects the reservation in ListRese whose error is reported. The result has
        /// the form "description (internal message)", where the description comes from the channel
        /// code.
        /// </summary>
        protected string GetSynxisHTNGErrorMessageMapped(EErrorSynXisHTNG errorSynXisHTNG, KeyValuePair<int, int> index)
        {
            // The reservation's ErrorCode is cast to int and passed to GetErrorMsg as a decimal
            // string; the returned text is wrapped in parentheses.
            string erroClass = String.Concat("(", ChannelReservationInformation.GetErrorMsg(((int)ListRese[index.Key].ErrorCode).ToString()), ")");

            string message = GetEnumDescription(errorSynXisHTNG);

            return String.Concat(message, " ", erroClass);
        }
    }
}
