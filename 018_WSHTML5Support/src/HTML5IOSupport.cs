/*
 * Converts values between the ExternalChannelsCommon enumerations, the HTML5 model enumerations
 * and the short string codes used on the HTML5 side. The GetHTML5… methods read incoming codes or
 * common enums into model values, and the other Get… methods turn model values back into common
 * enums or strings. The methods hold no state and can be called in any order. When nothing
 * matches, each one returns a fixed fallback (null, None, Other, Unknown, an empty string or a
 * default action) and never throws. Some pairs round-trip; for example, GetAccountType writes "1"
 * to "6" and the string overload of GetHTML5AccountType reads them back.
 */
using ExternalChannelsCommon;
using WSHTML5Support;
using WSHTML5Support.Models;
using EAccountType = ExternalChannelsCommon.EAccountType;

namespace WSHTML5Support
{
    public static class HTML5IOSupport
    {
        /// <summary>
        /// Any value other than Availability or Inventory, including values not declared in the
        /// enum, becomes None, so callers always get a usable mode and never null.
        /// </summary>
        public static ExternalChannelExportMode GetExportAvailability(EExportAvailabilityType exportAvailability)
        {
            switch(exportAvailability)
            {
                case EExportAvailabilityType.Availability: return ExternalChannelExportMode.Availability;
                case EExportAvailabilityType.Inventory: return ExternalChannelExportMode.Inventory;
                default: return ExternalChannelExportMode.None;
            }
        }

        /// <summary>
        /// The integer codes map one-to-one onto named booking services. Codes 22 and 24, zero,
        /// negatives and anything above 25 fall through to Other, so an unrecognised code is
        /// absorbed silently and is not rejected.
        /// </summary>
        public static BookingServiceType GetHTML5ChannelType(int channelType)
        {
            switch (channelType)
            {
                case 1: return BookingServiceType.Expedia;
                case 2: return BookingServiceType.Booking;
                case 3: return BookingServiceType.SynXis;
                case 4: return BookingServiceType.BookAssist;
                case 5: return BookingServiceType.WebBooking;
                case 6: return BookingServiceType.EGDS;
                case 7: return BookingServiceType.GuestCentric;
                case 8: return BookingServiceType.Pegasus;
                case 9: return BookingServiceType.Cubilis;
                case 10: return BookingServiceType.TravelClick;
                case 11: return BookingServiceType.SiteMinder;
                case 12: return BookingServiceType.AvailPro;
                case 13: return BookingServiceType.TripAdvisor;
                case 14: return BookingServiceType.OneCloudBookingEngine;
                case 15: return BookingServiceType.RateGain;
                case 16: return BookingServiceType.LanteDor;
                case 17: return BookingServiceType.DBK;
                case 18: return BookingServiceType.EGDSInatel;
                case 19: return BookingServiceType.Idiso;
                case 20: return BookingServiceType.Omnibees;
                case 21: return BookingServiceType.ParityRate;
                case 23: return BookingServiceType.Fastbooking;
                case 25: return BookingServiceType.GenericOTA;
                default: return BookingServiceType.Other;
            }
        }

        /// <summary>
        /// Null or empty input returns null. Matching is exact and ordinal, so " 1" or "01" also
        /// returns null, as does any code outside "1" to "4". The ifs are not chained with else,
        /// but at most one can match because the literals differ.
        /// </summary>
        public static AdditionalEntryTypeHTML5? GetHTML5RatePlanAdditional(string strRatePlan)
        {
            AdditionalEntryTypeHTML5? additionalEntryTypeHTML5 = null;
            if(!string.IsNullOrEmpty(strRatePlan))
            {
                if (strRatePlan == "1") additionalEntryTypeHTML5 = AdditionalEntryTypeHTML5.Standard;
                if (strRatePlan == "2") additionalEntryTypeHTML5 = AdditionalEntryTypeHTML5.Breakfast;
                if (strRatePlan == "3") additionalEntryTypeHTML5 = AdditionalEntryTypeHTML5.Lunch;
                if (strRatePlan == "4") additionalEntryTypeHTML5 = AdditionalEntryTypeHTML5.Dinner;
            }
            return additionalEntryTypeHTML5;
        }

        /// <summary>
        /// A null string compares unequal to every literal, so it returns null without a separate
        /// check. The same happens for unknown codes such as "7". This is the inverse of
        /// GetAccountType.
        /// </summary>
        public static DailyAccountType? GetHTML5AccountType(string strAccountType)
        {
            DailyAccountType? result = null;
            if (strAccountType == "1") result = DailyAccountType.Master;
            else if (strAccountType == "2") result = DailyAccountType.Extra1;
            else if (strAccountType == "3") result = DailyAccountType.Extra2;
            else if (strAccountType == "4") result = DailyAccountType.Extra3;
            else if (strAccountType == "5") result = DailyAccountType.Extra4;
            else if (strAccountType == "6") result = DailyAccountType.Extra5;
            return result;
        }

        /// <summary>
        /// A null argument or an enum value outside Master to Extra5 leaves the result null,
        /// because the switch has no default branch.
        /// </summary>
        public static DailyAccountType? GetHTML5AccountType(EAccountType? accountType)
        {
            DailyAccountType? result = null;
            if (accountType != null)
            {
                switch (accountType.Value)
                {
                    case EAccountType.Master: result = DailyAccountType.Master; break;
                    case EAccountType.Extra1: result = DailyAccountType.Extra1; break;
                    case EAccountType.Extra2: result = DailyAccountType.Extra2; break;
                    case EAccountType.Extra3: result = DailyAccountType.Extra3; break;
                    case EAccountType.Extra4: result = DailyAccountType.Extra4; break;
                    case EAccountType.Extra5: result = DailyAccountType.Extra5; break;
                }
            }
            return result;
        }

        /// <summary>
        /// Both namespaces define EOriginMappingType, so the full names keep the overload
        /// unambiguous. Unlike GetExportAvailability, an unlisted value yields null here rather
        /// than a default member.
        /// </summary>
        public static Models.EOriginMappingType? GetHTML5OriginMappingType(ExternalChannelsCommon.EOriginMappingType originMappingType)
        {
            switch(originMappingType)
            {
                case ExternalChannelsCommon.EOriginMappingType.None: return Models.EOriginMappingType.None;
                case ExternalChannelsCommon.EOriginMappingType.ChannelOrigin: return Models.EOriginMappingType.ChannelOrigin;
                case ExternalChannelsCommon.EOriginMappingType.ChannelMarketOrigin: return Models.EOriginMappingType.ChannelMarketOrigin;
                default: return null;
            }
        }

        /// <summary>
        /// ChannelOrigin here is the member of the segment enum, not of the origin enum, even
        /// though the names match. Unlisted values return null.
        /// </summary>
        public static Models.ESegmentMappingType? GetHTML5SegmentMappingType(ExternalChannelsCommon.ESegmentMappingType segmentMappingType)
        {
            switch(segmentMappingType)
            {
                case ExternalChannelsCommon.ESegmentMappingType.None: return Models.ESegmentMappingType.None;
                case ExternalChannelsCommon.ESegmentMappingType.ChannelSegment: return Models.ESegmentMappingType.ChannelSegment;
                case ExternalChannelsCommon.ESegmentMappingType.ChannelOrigin: return Models.ESegmentMappingType.ChannelOrigin;
                case ExternalChannelsCommon.ESegmentMappingType.ChannelRoomType: return Models.ESegmentMappingType.ChannelRoomType;
                default: return null;
            }
        }

        /// <summary>
        /// Only FixManualPrice maps across; every other input becomes RefuseReservation.
        /// GetCheckPriceActionType uses the opposite default, FixManualPrice, so an unmatched value
        /// does not come back unchanged after a round trip.
        /// </summary>
        public static CheckPriceActionType GetHTML5CheckPriceActionType(ExternalChannelsCommon.EPMSInvalidCheckPriceAction chCheckPriceActionType)
        {
            CheckPriceActionType result = CheckPriceActionType.RefuseReservation;
            if (chCheckPriceActionType == ExternalChannelsCommon.EPMSInvalidCheckPriceAction.FixManualPrice) result = CheckPriceActionType.FixManualPrice;
            return result;
        }

        /// <summary>
        /// OriginalCodeAndPromotion is renamed to Both, which GetBookingVoucherType maps back. Any
        /// other unlisted value returns null.
        /// </summary>
        public static BookingVoucherType? GetHTML5BookingVoucherType(EBookingVoucherType bookingVoucherType)
        {
            switch(bookingVoucherType)
            {
                case EBookingVoucherType.None: return BookingVoucherType.None;
                case EBookingVoucherType.OriginalCode: return BookingVoucherType.OriginalCode;
                case EBookingVoucherType.PromoCode: return BookingVoucherType.PromoCode;
                case EBookingVoucherType.OriginalCodeAndPromotion: return BookingVoucherType.Both;
                default: return null;
            }
        }

        /// <summary>
        /// "1" gives Entity and "2" gives Client. Everything else, including null and empty, gives
        /// None. GetInvoiceInstruction goes the other way by writing the enum's underlying number,
        /// not these literals.
        /// </summary>
        public static InvoiceInstructionType GetHTML5InvoiceInstruction(string strInvoiceInstruction)
        {
            InvoiceInstructionType invoiceInstructionType = InvoiceInstructionType.None;
            if (strInvoiceInstruction == "1") invoiceInstructionType = InvoiceInstructionType.Entity;
            else if (strInvoiceInstruction == "2") invoiceInstructionType = InvoiceInstructionType.Client;
            return invoiceInstructionType;
        }

        /// <summary>
        /// A missing value is written as "0". Otherwise the enum's underlying integer is written as
        /// text, so a member whose number is 2 becomes "2".
        /// </summary>
        public static string GetInvoiceInstruction(InvoiceInstructionType? invoiceInstruction)
        {
            if (!invoiceInstruction.HasValue) return "0";
            else return ((int)invoiceInstruction.Value).ToString();
        }

        /// <summary>
        /// The number is only formatted as decimal text, for example 15 becomes "15"; no lookup or
        /// validation takes place.
        /// </summary>
        public static string GetChildPriceType(long childPrice)
        {
            return childPrice.ToString();
        }

        /// <summary>
        /// Null or an unlisted member gives an empty string, not "0" as in GetInvoiceInstruction.
        /// Switching on the nullable directly works because each case constant lifts to the
        /// nullable type.
        /// </summary>
        public static string GetAccountType(DailyAccountType? accountType)
        {
            string strAccountType = string.Empty;
            if(accountType != null)
            {
                switch(accountType)
                {
                    case DailyAccountType.Master: strAccountType = "1"; break;
                    case DailyAccountType.Extra1: strAccountType = "2"; break;
                    case DailyAccountType.Extra2: strAccountType = "3"; break;
                    case DailyAccountType.Extra3: strAccountType = "4"; break;
                    case DailyAccountType.Extra4: strAccountType = "5"; break;
                    case DailyAccountType.Extra5: strAccountType = "6"; break;
                }
            }
            return strAccountType;
        }

        /// <summary>
        /// This takes AdditionalEntryType, not the HTML5 enum that GetHTML5RatePlanAdditional
        /// returns. It writes that enum's underlying number, and null yields an empty string.
        /// </summary>
        public static string GetRatePlanAdditional(AdditionalEntryType? ratePlan)
        {
            string strRatePlan = string.Empty;
            if (ratePlan != null) strRatePlan = ((int)ratePlan).ToString();
            return strRatePlan;
        }

        /// <summary>
        /// Null input, and any member other than the two listed, both produce FixManualPrice.
        /// Callers therefore cannot tell a missing value from an explicit FixManualPrice.
        /// </summary>
        public static EPMSInvalidCheckPriceAction GetCheckPriceActionType(CheckPriceActionType? checkPriceActionType)
        {
            EPMSInvalidCheckPriceAction result = EPMSInvalidCheckPriceAction.FixManualPrice;
            if (checkPriceActionType != null)
            {
                switch (checkPriceActionType)
                {
                    case CheckPriceActionType.RefuseReservation: result = EPMSInvalidCheckPriceAction.RefuseReservation; break;
                    case CheckPriceActionType.FixManualPrice: result = EPMSInvalidCheckPriceAction.FixManualPrice; break;
                    default: result = EPMSInvalidCheckPriceAction.FixManualPrice; break;
                }
            }
            return result;
        }

        /// <summary>
        /// The two fallbacks differ: null gives None, but a non-null value outside the four listed
        /// members gives Unknown.
        /// </summary>
        public static EBookingVoucherType GetBookingVoucherType(BookingVoucherType? cloudBookingVoucherType)
        {
            EBookingVoucherType bookingVoucherType = EBookingVoucherType.None;
            if (cloudBookingVoucherType != null)
            {
                switch (cloudBookingVoucherType)
                {
                    case BookingVoucherType.None: bookingVoucherType = EBookingVoucherType.None; break;
                    case BookingVoucherType.OriginalCode: bookingVoucherType = EBookingVoucherType.OriginalCode; break;
                    case BookingVoucherType.PromoCode: bookingVoucherType = EBookingVoucherType.PromoCode; break;
                    case BookingVoucherType.Both: bookingVoucherType = EBookingVoucherType.OriginalCodeAndPromotion; break;
                    default: bookingVoucherType = EBookingVoucherType.Unknown; break;
                }
            }
            return bookingVoucherType;
        }
    }
}
