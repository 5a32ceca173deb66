/*
 * Holds one reservation as a serializable data object that pairs channel-side codes and prices
 * with their mapped Nh and WnhConv counterparts, together with guests, rates, services, payments,
 * taxes and per-day prices. GetErrorMsg turns a numeric code given as text into a readable
 * message, and the EError enum supplies most of those codes for ErrorCode, ChannelNotification and
 * the Warnings dictionary. Comments and warnings build up through AddGenericComments and
 * AddWarning, which create their dictionaries on first use. CloneChannelReservationInformation
 * builds a fresh instance through CopyData, which copies the scalars and rebuilds most collections
 * so that the clone can be adjusted without changing the source. ToString serializes the object
 * with a caller-supplied XmlSerializer and cuts off the text that comes before a fixed marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using GalreNex;
using ExternalChannelsCommon;
using System.Xml.Serialization;
using System.IO;
using ExternalChannel.DralaTec;

namespace ExternalChannel.Data
{
    /// <summary>
    /// The Serializable attribute is only needed for runtime serialization; XmlSerializer, which
    /// ToString uses, does not need it. Dictionary-typed members cannot be handled by
    /// XmlSerializer, which is why the dictionaries that carry XmlIgnore are kept out of the XML
    /// and Rates is exposed again as the RatesXML list.
    /// </summary>
    [Serializable()]
    public class ChannelReservationInformation
    {
        /// <summary>
        /// State stored in ReseState. The values are explicit and not contiguous (0 and 2), so code
        /// that casts stored integers back to this enum must keep these numbers.
        /// </summary>
        public enum EReseState
        {
            ExportedToNH    = 0,
            Disable         = 2
        };

        /// <summary>
        /// Typed value for ChannelConfirmationSend. That property is nullable, so a reservation can
        /// also carry no decision at all, which is different from None.
        /// </summary>
        public enum EReservationChannelNotification
        { 
            None= 0,
            Send = 1
        }
        /// <summary>
        /// Error and warning codes that serve as ErrorCode, ChannelNotification and the keys of
        /// Warnings. GetErrorMsg matches codes by their decimal text, so NoNhRoomTypeCode (1010)
        /// gets its message when "1010" is passed. Renumbering a member therefore changes which
        /// message it receives.
        /// </summary>
        public enum EError
        { 
            /// <summary>
            /// None is 0, so a reservation whose ErrorCode was never assigned reads as None.
            /// GetErrorMsg("0") returns "0 - None.".
            /// </summary>
            None = 0,
            Unexpected              = 10,
            InDB                    = 1001,
            NoNhRoomTypeCode        = 1010,
            NoNhRatePlanCode        = 1011,
            NoNhCurrencyCode        = 1012,
            NoNhCreditCardCode      = 1013,
            NoNhCountryCode         = 1014,
            NoNhGuestType           = 1015,
            NoNhMarketSegmentCode   = 1016,
            NoNhMarketOriginCode    = 1017,
            NoNhEntityCode          = 1018,
            NoNhGuaranteeCode       = 1019,
            ReservationUnknown      = 1020,
            NewReservationRepeated  = 1021,
            ReservationCanceled     = 1022,
            NoNhServiceMapping      = 1023,
            NoNhSpecialRequestMapping = 1024,

            /// <summary>
            /// Codes 1032 to 1036 belong to web-service calls. Only 1032 to 1035 have a message
            /// case in GetErrorMsg; any code that has no case is returned by itself, without the "
            /// - " text.
            /// </summary>
            WSCancelFailed          = 1032,
            WSMakeFailed            = 1033,
            WSUpdateFailed = 1034,
            WSResponseNotInformed = 1035,
            WSCommunicationError = 1036,

            /// <summary>
            /// Export and retrieval failures. GetErrorMsg maps 1041 and 1042 to texts about the
            /// external channel.
            /// </summary>
            ExportNHReseCodeToIdsFailed = 1041,
            IDSGetReservationsFailed    = 1042,

            /// <summary>
            /// Codes from 1050 upward cover validation of channel data, missing mappings, default
            /// mappings and values that the integration adjusted. The values 1083, 1084 and 1094 to
            /// 1103 describe a reservation that was still processed, so they appear as warnings as
            /// well as errors.
            /// </summary>
            ChannelReservationInvalidReservationDate = 1050,
            ChannelReservationInvalidGuestData = 1051,
            ChannelReservationInvalidCreditCardInformation = 1052,
            ChannelReservationsInvalidData = 1053,
            ChannelReservationInvalidPriceInformation = 1054,
            ChannelReservationInvalidGuestCountInformation = 1055,
            ChannelReservationInvalidServiceRPH = 1056,
            ChannelReservationInvalidServicePrice = 1057,
            ChannelReservationInvalidRoomRateMapping = 1058,
            ChannelReservationInvalidServiceInformation = 1059,
            UnsupportedShare_WithFeature = 1060,
            UnsupportedServicesFeature = 1061,
            ChannelReservationInvalidPriceReference = 1062,
            ChannelInvalidRoomStayPriceInformation = 1063,
            ChannelInvalidRoomTypeInformation = 1064,
            ChannelInvalidRatePlanInformation = 1065,
            ChannelReservationsInvalidNumberOfUnits = 1066,
            ChannelReservationsInvalidReservationCode = 1067,
            ChannelReservationInvalidGuestRPH = 1068,
            ChannelReservationNoGuestInformation = 1069,
            ChannelReservationsInvalidRoomStay = 1070,
            ChannelReservationInvalidRateDate = 1071,
            ChannelReservationInvalidServiceDate = 1072,
            ChannelInvalidRoomStayInformation = 1073,
            ChannelReservationsInvalidNumberOfRooms = 1074,
            ChannelInvalidRatePriceInformation = 1075,
            ChannelReservationCheckPriceInformation = 1076,
            ChannelDuplicatePriceDayInformation = 1077,
            NoNhPaymentMapping = 1078,
            ChannelReservationsDuplicatePayments = 1079,
            ChannelReservationsInvalidPaymentInformation = 1080,
            NoNhPaymentCreditCardMapping = 1081,
            UnsupportedModifyInvoiceReservations = 1082,
            DefaultRoomRateMapping = 1083,
            DefaultCreditCardMapping = 1084,
            ChannelReservationsInvalidInformedTax = 1085,
            ChannelReservationsRateInvalidInformedTax = 1086,
            ChannelReservationsRoomStayRateInvalidInformedTax = 1087,
            ChannelReservationRateNotInformed = 1088,
            ChannelReservationRoomStayPriceNotInformed = 1089,
            ChannelReservationGeneralPriceNotInformed = 1090,
            ChannelReservationsServiceRateInvalidInformedTax = 1091,
            ReservationIntegratedWithoutEmailInformation = 1092,
            UnsupportedCancelInvoiceReservations = 1093,
            DailyPricesAdjustedByIntegrationService = 1094,
            TotalPriceAdjustedByIntegrationService = 1095,
            InvalidTaxInformedUseDefinitions = 1096,
            ReservationPricesNotInformedByChannel = 1097,
            ProcessModifyAsNew = 1098,
            InvalidOccupancyPriceInformation = 1099,
            NoOccupancyPriceMapping = 1100,
            InvalidOccupancyFreePriceInformation = 1101,
            InvalidEntityApiInformation = 1102,
            PersonsByRoomAdjustedByIntegrationService = 1103,
            DefaultDocumentTypeMapping = 1104,
            InvalidCommentsForPaymentIntegration = 1105
            
        } ;
        /// <summary>
        /// Builds the message by prefixing the code and " - " to a fixed text; the code is matched
        /// as a string, not parsed as a number. For example, "1022" becomes "1022 - Reservation
        /// canceled". Input that matches no case comes back unchanged, so "9999" returns "9999".
        /// Passing null makes the switch fall to default and return null.
        /// </summary>
        public static string GetErrorMsg(string errorCode)
        { 
            // The prefix is built before the switch so that every matched case can reuse it. The
            // default branch does not use it and returns only the code.
            string msg = errorCode + " - ";
            switch (errorCode)
            { 
                // This block covers codes 2100 to 2114, which have no EError member. The texts for
                // 2101 and 2114 tell the user to contact a help desk, while the others only
                // describe a failure.
                case "2100":
                    return msg + "In DB";
                case "2101":
                    return msg + "No Hotel Info In DB. Please contact AlmeVo HelpDesk.";
                case "2102":
                    return msg + "Request to get external channel reservations failed, in a few minutes a new request will be performed.";
                case "2103":
                    return msg + "Failed export to external channel";
                case "2110":
                    return msg + "Exception reading DB hotel information";
                case "2111":
                    return msg + "Exception reading DB reservations";
                case "2112":
                    return msg + "Exception reading DB NH export requests";
                case "2113":
                    return msg + "Exception Updating DB NH export requests";
                case "2114":
                    return msg + "Data Not Fount In DB Hotel Info. Please contact AlmeVo HelpDesk.";


                // Codes 0 to 16 form a separate numeric group. Only "0" has a matching EError
                // member (None), so the other entries here serve callers that pass their own codes
                // as text.
                case "0":
                    return msg + "None.";
                case "1": 
                    return msg + "WS Exception.";
                case "2":
                    return msg + "WS Invalid Data.";
                case "3":
                    return msg + "DB Read Exception.";
                case "4":
                    return msg + "DB Delete Old Data Exception.";
                case "12":
                    return msg + "No Room Type Conversions. Please insert.";
                case "13":
                    return msg + "No Rate Plan Conversions. Please insert.";
                case "14":
                    return msg + "No Currency Conversions. Please insert.";
                case "15":
                    return msg + "Exported Failed.";
                case "16":
                    return msg + "No Hotel Info. Please contact AlmeVo HelpDesk.";


                // "1001" and "2100" both return "In DB" after the prefix; only 1001 is an EError
                // member (InDB).
                case "1001":
                    return msg + "In DB";
                case "1010":
                    return msg + "No Room Type Conversion. Please insert.";
                case "1011":
                    return msg + "No RoomType/RatePlan Conversion. Please insert.";
                case "1012":
                    return msg + "No Currency Conversion. Please insert.";
                case "1013":
                    return msg + "No Credit Card Conversion. Please insert.";
                case "1014":
                    return msg + "No Country Conversion. Please insert.";
                case "1016":
                    return msg + "No Market segment conversion. Please insert.";
                case "1017":
                    return msg + "No Market origin conversion. Please insert.";
                case "1018":
                    return msg + "No Entity conversion. Please insert.";
                case "1019":
                    return msg + "No guarantee conversion. Please insert.";
                case "1020":
                    return msg + "Reservation reference doesn't exist";
                case "1021":
                    return msg + "Repeated reservation reference";
                case "1022":
                    return msg + "Reservation canceled";
                case "1023":
                    return msg + "No service conversion. Please insert. ";
                case "1024":
                    return msg + "No special request conversion.Please insert.";


                case "1031":
                    return msg + "Missing data to WS.";
                case "1032":
                    return msg + "WS Cancel reservation failed.";
                case "1033":
                    return msg + "WS Make reservation failed.";
                case "1034":
                    return msg + "WS update reservation failed.";
                case "1035":
                    return msg + "WSResponse not informed.";

                case "1041":     
                    return msg + "Export NH reservation fode to external channel failed.";
                case "1042":     
                    return msg + "External channel get reservations failed.";

                case "1050":     
                    return msg + "Invalid external channel reservations data.";
                case "1051":     
                    return msg + "Invalid external channel guest data.";
                case "1052":     
                    return msg + "Invalid external channel credit card information.";
                case "1053":     
                    return msg + "Invalid external channel data.";
                case "1054":
                    return msg + "Invalid external channel price information.";
                case "1055":
                    return msg + "Invalid external channel guest count information.";
                case "1056":
                    return msg + "Invalid Service RPH.";
                case "1057":
                    return msg + "Invalid service price.";
                case "1058":
                    return msg + "Invalid room rate mapping.";
                case "1059":
                    return msg + "Invalid service information.";
                case "1060":
                    return msg + "Unsupported share with feature.";
                case "1061":
                    return msg + "Unsupported service feature.";
                case "1062":
                    return msg + "Invalid price reference.";
                case "1063":
                    return msg + "Invalid room stay price information.";
                case "1064":
                    return msg + "Invalid room type information.";
                case "1065":
                    return msg + "Invalid rate plan information.";
                case "1066":
                    return msg + "Invalid number of units.";
                case "1067":
                    return msg + "Invalid external reservation code.";
                case "1068":
                    return msg + "Invalid guest RPH.";
                case "1069":
                    return msg + "No guest information.";
                case "1070":
                    return msg + "Reservation without RoomStay.";
                case "1071":
                    return msg + "Invalid rate date.";
                case "1072":
                    return msg + "Invalid service date.";
                case "1073":
                    return msg + "Invalid room stay information.";
                case "1074":
                    return msg + "Invalid room rate mapping number of rooms.";
                case "1075":
                    return msg + "Invalid Rate price information.";
                case "1076":
                    return msg + "Invalid check price information.";
                case "1077":
                    return msg + "Duplicate price day information.";
                case "1078":
                    return msg + "No payment conversion. Please insert.";
                case "1079":
                    return msg + "Duplicate channel payment information.";
                case "1080":
                    return msg + "Invalid external channel payment information.";
                case "1081":
                    return msg + "No payment credit card conversion. Please insert.";
                case "1082":
                    return msg + "Can´t modify invoice payments Please insert.";
                case "1083":
                    return msg + "Reservation is using the default room type/rate plan mapping.";
                case "1084":
                    return msg + "Reservation is using the default credit card type.";
                case "1085":
                    return msg + "Invalid tax informed by channel.";
                case "1086":
                    return msg + "Invalid rate tax informed by channel.";
                case "1087":
                    return msg + "Invalid room stay tax informed by channel.";
                case "1088":
                    return msg + "Reservation rate price not informed by channel.";
                case "1089":
                    return msg + "Reservation room stay price not informed by channel.";
                case "1090":
                    return msg + "Reservation general price not informed by channel.";
                case "1091":
                    return msg + "Invalid service tax informed by channel.";
                case "1092":
                    return msg + "Email information not integrated by configuration";
                case "1093":
                    return msg + "Can´t cancel reservations with invoice payments";
                case "1094":
                    return msg + "Daily prices adjusted by integration service";
                case "1095":
                    return msg + "Total price adjusted by integration service";
                case "1096":
                    return msg + "Invalid channel tax type information, use definitions";
                case "1097":
                    return msg + "Reservation prices not informed by channel";
                case "1098":
                    return msg + "Channel operation 'Modify' without known reference";
                case "1099":
                    return msg + "Invalid occupancy breakdown information";
                case "1100":
                    return msg + "No mappings for occupancy breakdown";
                case "1101":
                    return msg + "Invalid occupancy free pax breakdown information";
                case "1102":
                    return msg + "Invalid API entity information";
                case "1103":
                    return msg + "Persons by room adjusted by integration service";
                // Unknown codes come back exactly as received, with no " - " separator. Callers
                // that split the result on " - " must handle strings that contain no separator.
                default:                                    
                    return errorCode;                
            }
        }
        /// <summary>
        /// These four public fields back the ChannelDeposit properties below, which read and write
        /// them directly; they start as null or false, meaning no deposit was reported. CopyData
        /// copies all four through the properties.
        /// </summary>
        public decimal? _channelDepositValue = null;
        public bool _channelDepositPaid = false;
        public string _channelDepositType = null;
        public DateTime? _channelDepositDateToPaid = null;
        
        /// <summary>
        /// Guest counts keyed by a string category. The dictionary is reached through GuestCount,
        /// which carries XmlIgnore, so it is not written to the XML; CopyData replaces the
        /// destination's dictionary with a new one holding the same pairs.
        /// </summary>
        private Dictionary<string, int> _guestCount = new Dictionary<string, int>();
        [XmlArray("Services")]
        [XmlArrayItem("Service", Type = typeof(ServiceInformation))]
        private List<ServiceInformation> _services = new List<ServiceInformation>();
        private List<SpecialRequestInformation> _specialRequests = new List<SpecialRequestInformation>();
        
        private List<ServiceInformation> _generalServices= new List<ServiceInformation>();
        private List<ServiceInformation> __additionalsIncluded = new List<ServiceInformation>();
        public EInvoiceInstruction _invoiceInstruction = EInvoiceInstruction.None;

        /// <summary>
        /// Starts as UseChannelPrices, so a reservation whose IntegratePrices is never set uses
        /// that value. IntegratePricesTypeSpecified is a separate flag that CopyData copies
        /// alongside it.
        /// </summary>
        private IntegratePricesType _integratePrices = IntegratePricesType.UseChannelPrices;
        [XmlIgnore]
        private int _numChilds = 0;
        [XmlIgnore]
        private int _numChildsFree = 0;
        /// <summary>
        /// Stays null until the first AddChildAge call, so ChildAges can return null when no ages
        /// were added. Unlike the other lists, it is not created in the field initializer.
        /// </summary>
        private List<int> _childAges = null;
        [XmlIgnore]
        private int _numBabies = 0;
        /// <summary>
        /// Both mapping-used markers start at None; the properties RoomRateMappingUsed and
        /// CreditCardMappingUsed read and write them.
        /// </summary>
        ERoomRateMappingUsed _roomRateMappingUsed = ERoomRateMappingUsed.None;
        EMappingUsed _creditCardMappingUsed = EMappingUsed.None;
        
        /// <summary>
        /// Customer list that is always created here, so CopyData and CleanEmailGuestInformation
        /// can iterate it unless a caller sets Customers to null.
        /// </summary>
        private List<CustomerInformation> _customers = new List<CustomerInformation>();
        /// <summary>
        /// Rates keyed by a string. Insertion order decides the order in which RatesXML and the
        /// comma-joined rate-plan properties list the rates.
        /// </summary>
        private Dictionary<string, RatesInformation> _rates = new Dictionary<string, RatesInformation>();
        /// <summary>
        /// Channel room price per date; the keys are full DateTime values, so lookups must match
        /// the time part as well.
        /// </summary>
        private Dictionary<DateTime, decimal> _channelRoomPriceDate = new Dictionary<DateTime, decimal>();
        /// <summary>
        /// Two-level map: for each date, an inner dictionary of ChannelOccupancyPrice keyed by a
        /// string. AdjustChannelOccupancyPriceDate reads and changes entries, and CopyData copies
        /// each inner price into a new object.
        /// </summary>
        private Dictionary<DateTime, Dictionary<string, ChannelOccupancyPrice>> _channelOccupancyPriceDate = new Dictionary<DateTime, Dictionary<string, ChannelOccupancyPrice>>();

        /// <summary>
        /// Parameterless constructor, used by CloneChannelReservationInformation and needed by
        /// XmlSerializer. Only CommentList, InvoicePayments and InvoiceDocuments are created here;
        /// Warnings, Payments, ReservationPayments and GeneralReservationPayments stay null until
        /// assigned.
        /// </summary>
        public ChannelReservationInformation()
        {
            CommentList = new Dictionary<string, string>();
            InvoicePayments = new List<ReservationPayment>();
            InvoiceDocuments = new List<InvoiceDocumentInformation>();
        }

        /// <summary>
        /// Same setup as the parameterless constructor, plus the hotel reference stored in
        /// WnhHotel. WnhHotel carries XmlIgnore, so a deserialized instance does not have it.
        /// </summary>
        public ChannelReservationInformation(HotelChannel hotel)
        {
            WnhHotel = hotel;
            CommentList = new Dictionary<string, string>();
            InvoicePayments = new List<ReservationPayment>();
            InvoiceDocuments = new List<InvoiceDocumentInformation>();
        }

        /// <summary>
        /// Returns the text starting one character before the first occurrence of
        /// "ChannelReservationInformationSJD". If the marker is at index 40, the result begins at
        /// index 39 and runs to the end. If the marker is missing (index -1) or sits at index 0,
        /// the text is returned unchanged. Passing null throws at IndexOf.
        /// </summary>
        protected virtual string DeleteXMLVersion(string xml)
        {
            int li_posi = xml.IndexOf("ChannelReservationInformationSJD");
            string xmlCopy = xml;

            // The check uses > 0, not >= 0, so the li_posi - 1 step below can never give a
            // negative start index.
            if (li_posi > 0)
            {
                // Taking one step back keeps the character just before the marker in the result;
                // the substring length is the remaining length from that point.
                int li_pos = li_posi - 1;
                xmlCopy = xml.Substring(li_pos, xml.Length - li_pos);
            }
            
            return xmlCopy;
        }

        /// <summary>
        /// Serializes this instance with the given serializer into memory, reads it back as text,
        /// and trims it through DeleteXMLVersion. The serializer must have been built for this type
        /// or a compatible one, or Serialize throws. Subclasses can override the method, and
        /// DeleteXMLVersion is also virtual.
        /// </summary>
        public virtual string ToString(XmlSerializer serializer)
        {
            MemoryStream stream = new MemoryStream();            
            serializer.Serialize(stream, this); 
            // Serialize leaves the stream position at the end; without rewinding to 0, ReadToEnd
            // would return an empty string.
            stream.Position = 0;
            StreamReader sr = new StreamReader(stream);
            string xml = sr.ReadToEnd();
            // The trimming is applied after the full text has been read, so the serializer output
            // itself is never changed.
            xml = DeleteXMLVersion(xml);
            return xml;
        }

        /// <summary>
        /// Stores at most one warning per EError code: the first one added for a code is kept, and
        /// later ones with the same code are ignored without error. Warnings is created on first
        /// use. The warning must not be null, because its Code is read.
        /// </summary>
        public void AddWarning(IntegrationWarning warning)
        {
            // Warnings is not created by either constructor, so this lazy creation is what lets
            // CopyData call AddWarning on a fresh destination.
            if (Warnings == null)
                Warnings = new Dictionary<EError,IntegrationWarning>();

            // The ContainsKey check keeps Dictionary.Add from throwing on a repeated code, and it
            // keeps the earliest warning for that code.
            if (!Warnings.ContainsKey(warning.Code))
                Warnings.Add(warning.Code, warning);
        }

        public HotelChannelSubChannel SubChannel { get; set; }

        public string ChannelSecundaryCode { get; set; }
        public string ChannelPrimaryCode { get; set; }
        public string ChannelRoutingCode { get; set; }

        /// <summary>
        /// Excluded from XML because XmlSerializer cannot write a Dictionary.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, int> GuestCount
        {
            get { return _guestCount; }
            set { _guestCount = value; }
        }

        /// <summary>
        /// Exposes the _services list. The setter replaces the list object, so a caller that set it
        /// to null must not later iterate it.
        /// </summary>
        public List<ServiceInformation> Services
        {
            get { return _services; }
            set { _services = value; }
        }

        public decimal? ChannelDepositValue
        {
            get { return _channelDepositValue; }
            set { _channelDepositValue = value; }
        }

        public bool ChannelDepositPaid
        {
            get { return _channelDepositPaid; }
            set { _channelDepositPaid = value; }
        }

        public string ChannelDepositType
        {
            get { return _channelDepositType; }
            set { _channelDepositType = value; }
        }

        public DateTime? ChannelDepositDateToPaid
        {
            get { return _channelDepositDateToPaid; }
            set { _channelDepositDateToPaid = value; }
        }

        [XmlArray("SpecialRequests")]
        [XmlArrayItem("SpecialRequest", Type = typeof(SpecialRequestInformation))]
        public List<SpecialRequestInformation> SpecialRequests
        {
            get { return _specialRequests; }
            set { _specialRequests = value; }
        }

        [XmlArray("GeneralServices")]
        [XmlArrayItem("Service", Type = typeof(ServiceInformation))]
        public List<ServiceInformation> GeneralServices
        {
            get { return _generalServices; }
            set { _generalServices = value; }
        }

        [XmlArray("AdditionalsIncluded")]
        [XmlArrayItem("Service", Type = typeof(ServiceInformation))]
        public List<ServiceInformation> AdditionalsIncluded
        {
            get { return __additionalsIncluded; }
            set { __additionalsIncluded = value; }
        }

        /// <summary>
        /// Guid kept out of the XML and not copied by CopyData, so a clone's LogReservationCode is
        /// Guid.Empty.
        /// </summary>
        [XmlIgnore]
        public Guid LogReservationCode
        {
            get;
            set;
        }

        public string ChannelReseCode
        {
            get;
            set;
        }

        public string ChannelReseTokenCode
        {
            get;
            set;
        }

        public string ChannelMessageConfirmNumber
        {
            get;
            set;
        }

        public string ChannelRoomReseCode
        {
            get;
            set;
        }

        /// <summary>
        /// ChannelReseType and ChannelReseTypeInformedByChannel are two separate values, so one can
        /// be changed while the other keeps what was first received; CopyData copies both.
        /// </summary>
        public EReseType ChannelReseType
        {
            get;
            set;
        }

        public EReseType ChannelReseTypeInformedByChannel
        {
            get;
            set;
        }

        /// <summary>
        /// Hotel reference that is not serialized; CopyData copies the reference, so a clone shares
        /// the same HotelChannel object.
        /// </summary>
        [XmlIgnore]
        public HotelChannel WnhHotel
        {
            get;
            set;
        }

        public DateTime DateUpdate
        {
            get;
            set;
        }

        /// <summary>
        /// ReseState has no initializer, so a new instance starts at ExportedToNH (0).
        /// </summary>
        public EReseState ReseState
        {
            get;
            set;
        }

        /// <summary>
        /// The WnhConv values are nullable Guids, so null means that no conversion was assigned.
        /// CopyData copies none of these properties.
        /// </summary>
        public Guid? WnhConvCurrencyCode
        {
            get;
            set;
        }

        public Guid? WnhConvCreditCardCode
        {
            get;
            set;
        }

        public Guid? WnhConvCancelReasonCode
        {
            get;
            set;
        }
        
        public string NhCancelReasonCode
        {
            get;
            set;
        }
        public string NhCancelReasonName
        {
            get;
            set;
        }

        public Guid? WnhConvGuaranteeCode
        {
            get;
            set;
        }

        public Guid? WnhConvAttentionCode
        {
            get;
            set;
        }

        public Guid? WnhConvMarketSegmentCode
        {
            get;
            set;
        }

        public Guid? WnhConvMarketOriginCode
        {
            get;
            set;
        }

        public Guid? WnhConvCountryCode
        {
            get;
            set;
        }

        public string NhOperatorCode
        {
            get;
            set;
        }

        public string NhEntityCode
        {
            get;
            set;
        }

        public string NhEntityName
        {
            get;
            set;
        }

        public string NhAgencyCode
        {
            get;
            set;
        }

        public string NhAgencyName
        {
            get;
            set;
        }

        public MappingTaxInformation MappingTax
        {
            get;
            set;
        }

        public string NhOperatorName
        {
            get;
            set;
        }

        public string NhPriceRateCode
        {
            get;
            set;
        }
        
        public string NhPriceRateName
        {
            get;
            set;
        }

        public string NhPackageCode
        {
            get;
            set;
        }

        public string NhPackageName
        {
            get;
            set;
        }

        public string NhAllotmentCode
        {
            get;
            set;
        }

        public string NhAllotmentName
        {
            get;
            set;
        }

        public string NhVirtualAvailabilityProjectionCode
        {
            get;
            set;
        }

        public string NhVirtualAvailabilityProjectionName
        {
            get;
            set;
        }

        /// <summary>
        /// The Informed* tax values are assigned as they are in CopyData, and the
        /// ReservationsSpecificFixTaxIncluded list next to them is copied element by element into a
        /// new list.
        /// </summary>
        public TaxesValueType InformedTaxes
        {
            get;
            set;
        }

        public TaxesValueType InformedFixedTaxes
        {
            get;
            set;
        }
        
        public List<string> ReservationsSpecificFixTaxIncluded
        {
            get;
            set;
        }

        public TaxesValueType InformedTuristicTaxes
        {
            get;
            set;
        }

        public EInvoiceInstruction InvoiceInstruction
        {
            get { return _invoiceInstruction; }
            set { _invoiceInstruction = value; }
        }

        public TaxesValueType InformedGeneralServices
        {
            get;
            set;
        }

        public List<string> ReservationsGeneralServicesIncluded
        {
            get;
            set;
        }

        /// <summary>
        /// Flag kept beside IntegratePrices; CopyData copies both.
        /// </summary>
        public bool IntegratePricesTypeSpecified
        {
            get;
            set;
        }

        public IntegratePricesType IntegratePrices
        {
            get { return _integratePrices; }
            set { _integratePrices = value; }
        }

        /// <summary>
        /// Flag stored separately from ReservationSupplements; CopyData copies it whether or not
        /// the list is null.
        /// </summary>
        public bool ReservationsSupplementsSpecified
        {
            get;
            set;
        }
        
        public List<string> ReservationSupplements
        {
            get;
            set;
        }

        public string NhRoomTypeCode
        {
            get;
            set;
        }

        public string NhRoomTypeName
        {
            get;
            set;
        }

        public string PMSVoucher
        {
            get;
            set;
        }

        public string PMSReservationOffer
        {
            get;
            set;
        }

        public string PMSVoucherDescription
        {
            get;
            set;
        }

        public string NhCurrencyCode
        {
            get;
            set;
        }

        public string NhGuarenteeCode
        {
            get;
            set;
        }

        public string NhGuaranteeName
        {
            get;
            set;
        }

        public string NhAttentionCode
        {
            get;
            set;
        }

        public string NhAttentionName
        {
            get;
            set;
        }

        public string NhCountryCode
        {
            get;
            set;
        }
        
        public string ChannelHotelCode
        {
            get;
            set;
        }

        public string ChannelHotelName
        {
            get;
            set;
        }

        public string ChannelGroupCurrencyCode
        {
            get;
            set;
        }

        public decimal ChannelGroupTotalPriceBeforeTax
        {
            get;
            set;
        }

        public decimal ChannelGroupTotalPriceAfterTax
        {
            get;
            set;
        }

        public string ChannelGroupCommissionAmount
        {
            get;
            set;
        }

        public DateTime? ChannelReseDateTime
        {
            get;
            set;
        }

        public DateTime? ChannelReseModifyDateTime
        {
            get;
            set;
        }

        public string ChannelRoomTypeCode
        {
            get;
            set;
        }

        public string ChannelRoomTypeName
        {
            get;
            set;
        }

        public string IdsRoomFacilities
        {
            get;
            set;
        }

        public string IdsRoomInfo
        {
            get;
            set;
        }

        public string IdsRoomExtraInfo
        {
            get;
            set;
        }

        public string ChannelCurrencyCode
        {
            get;
            set;
        }

        public string ChannelCountryCode
        {
            get;
            set;
        }

        public string NhReseCode
        {
            get;
            set;
        }

        public string PMSReservationId
        {
            get;
            set;
        }

        /// <summary>
        /// Not serialized and not copied by CopyData; it is null until a caller assigns it.
        /// </summary>
        [XmlIgnore]
        public List<OldReservation> NhOldGroupListReservation
        {
            get;
            set;
        }

        public string NhGroupReseCode { get; set; }
        public string NhGroupOldReseCode { get; set; }

        /// <summary>
        /// CheckIn and CheckOut are non-nullable, so an unset value is DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime CheckIn
        {
            get;
            set;
        }

        public DateTime CheckOut
        {
            get;
            set;
        }

        public int NumAdults
        {
            get;
            set;
        }

        public int NumAdultsFree
        {
            get;
            set;
        }

        /// <summary>
        /// NumChilds and ChildAges are stored independently; AddChildAge does not change NumChilds,
        /// so the count and the number of ages can differ.
        /// </summary>
        public int NumChilds
        {
            get { return _numChilds; }
            set { _numChilds = value; }
        }

        public int NumChildsFree
        {
            get { return _numChildsFree; }
            set { _numChildsFree = value; }
        }

        /// <summary>
        /// Read-only view of the list that AddChildAge fills. It returns null until the first age
        /// is added, and it is excluded from the XML.
        /// </summary>
        [XmlIgnore]
        public List<int> ChildAges
        {
            get { return _childAges; }
        }

        /// <summary>
        /// Creates the ages list on the first call, then appends. Ages are stored in call order,
        /// and repeated ages are kept.
        /// </summary>
        public void AddChildAge(int age)
        {
            if (_childAges == null)
                _childAges = new List<int>();
            _childAges.Add(age);
        }

        public int NumBabies
        {
            get { return _numBabies; }
            set { _numBabies = value; }
        }

        public decimal ResePriceValue
        {
            get;
            set;
        }

        public decimal? IdsCommissionAmount
        {
            get;
            set;
        }

        public string Comments
        {
            get;
            set;
        }

        /// <summary>
        /// Comments grouped by a fixed key. The constructors create the dictionary, and
        /// AddGenericComments creates it again if a caller set it to null.
        /// </summary>
        public Dictionary<string, string> CommentList
        {
            get;
            set;
        }
        /// <summary>
        /// Every Add*Comments method below only fixes the key passed to AddGenericComments, so
        /// repeated calls on the same method collect into one entry.
        /// </summary>
        public void AddIncludeComments(string comment)
        {
            AddGenericComments("INCLUDED", comment);
        }

        public void AddServicesComments(string comment)
        {
            AddGenericComments("SERVICES", comment);
        }

        public void AddCreditCardComments(string comment)
        {
            AddGenericComments("CREDITCARD", comment);
        }

        public void AddOccupancyPriceByPaxTypeComments(string comment)
        {
            AddGenericComments("OCCUPANCYPRICEBYPAXTYPE", comment);
        }

        public void AddGeneralServicesComments(string comment)
        {
            AddGenericComments("GENERALSERVICES", comment);
        }

        public void AddTotalAdjustComments(string comment)
        {
            AddGenericComments("TOTALADJUST", comment);
        }

        public void AddInvalidTaxComments(string comment)
        { 
            AddGenericComments("INVALIDTAX", comment);
        }

        public void AddNoPricesComments(string comment)
        {
            AddGenericComments("NOPRICESINFORMED", comment);
        }

        public void AddDailyAdjustComments(string comment)
        {
            AddGenericComments("DAILYADJUST", comment);
        }

        public void AddEntityAPIComments(string comment)
        { 
            AddGenericComments("ENTITYAPIINFORMATION", comment);
        }

        public void AddModifyAdjustComments(string comment)
        {
            AddGenericComments("MODIFYADJUST", comment);
        }

        public void AddGralTransportComments(string comment)
        { 
            AddGenericComments("GRALTRANSPORT", comment);
        }

        public void AddDepositPaymentsComments(string comment)
        {
            AddGenericComments("DEPOSITPAYMENTS", comment);
        }

        public void AddDiscountComments(string comment)
        {
            AddGenericComments("DISCOUNT", comment);
        }

        /// <summary>
        /// Appends comment text under a key. The first call for a key stores the text; later calls
        /// join with "; ". For example, AddServicesComments("a") followed by
        /// AddServicesComments("b") leaves CommentList["SERVICES"] as "a; b". A null key makes
        /// ContainsKey throw.
        /// </summary>
        public void AddGenericComments(string key, string comment)
        {
            if (CommentList == null)
                CommentList = new Dictionary<string, string>();

            // The += path extends the existing string instead of replacing it, so earlier comments
            // under the same key are kept.
            if (CommentList.ContainsKey(key))
                CommentList[key] += "; " + comment;
            else
                CommentList.Add(key, comment);
        }

        public string ExtranetName
        {
            get;
            set;
        }

        public string ExtranetID
        {
            get;
            set;
        }

        public string ItineraryID
        {
            get;
            set;
        }
        public string ChannelMarketSegmentCode { get; set; }
        public string NhMarketSegmentCode { get; set; }
        public string NhMarketSegmentName { get; set; }

        public string ChannelMarketOriginCode { get; set; }
        public string NhMarketOriginName { get; set; }
        public string NhMarketOriginCode { get; set; }   

        /// <summary>
        /// Single credit card object; CopyData gives the clone a new CreditCardInformation filled
        /// by DataUtils.ShadowCopy rather than sharing this one.
        /// </summary>
        public CreditCardInformation CreditCardInformation
        {
            get;
            set;
        }

        /// <summary>
        /// Default is None (from the field initializer); CopyData does not copy this value or
        /// CreditCardMappingUsed.
        /// </summary>
        public ERoomRateMappingUsed RoomRateMappingUsed
        {
            get { return _roomRateMappingUsed; }
            set { _roomRateMappingUsed = value; }
        }

        public EMappingUsed CreditCardMappingUsed
        {
            get { return _creditCardMappingUsed; }
            set { _creditCardMappingUsed = value; }
        }

        public string ChannelGuaranteeCode
        {
            get;
            set;
        }

        public string ChannelGuaranteeName
        {
            get;
            set;
        }

        public string ChannelCancelReasonCode
        {
            get;
            set;
        }

        public string ChannelCancelReasonName
        {
            get;
            set;
        }

        public string ChannelAttentionCode
        {
            get;
            set;
        }

        public string ChannelAttentionName
        {
            get;
            set;
        }

        public string PaymentReference
        {
            get;
            set;
        }

        /// <summary>
        /// The payment lists are excluded from XML. InvoicePayments is created by the constructors,
        /// while Payments, ReservationPayments and GeneralReservationPayments start as null.
        /// </summary>
        [XmlIgnore]
        public List<Payment> Payments
        {
            get;
            set;
        }

        [XmlIgnore]
        public List<ReservationPayment> ReservationPayments
        {
            get;
            set;
        }

        [XmlIgnore]
        public List<ReservationPayment> GeneralReservationPayments
        {
            get;
            set;
        }

        [XmlIgnore]
        public List<ReservationPayment> InvoicePayments
        {
            get;
            set;
        }

        [XmlIgnore]
        public List<InvoiceDocumentInformation> InvoiceDocuments
        {
            get;
            set;
        }

        public CompanyInformation ChannelAgency
        {
            get;
            set;
        }

        public CompanyInformation ChannelCompany
        {
            get;
            set;
        }

        public CompanyInformation ChannelRepresentativeCorporation
        {
            get;
            set;
        }

        public CompanyInformation ChannelGroup
        {
            get;
            set;
        }

        public string ChannelGroupReference
        {
            get;
            set;
        }

        public CustomerInformation PrimaryCustomer
        {
            get;
            set;
        }

        public CustomerInformation ReservationContact
        {
            get;
            set;
        }

        [XmlArray("Customers")]
        [XmlArrayItem("Customer", Type = typeof(CustomerInformation))]
        public List<CustomerInformation> Customers
        {
            get { return _customers; }
            set { _customers = value; }
        }

        /// <summary>
        /// ErrorCode holds a single EError, while Warnings can hold many at once, one per code.
        /// </summary>
        public EError ErrorCode
        {
            get;
            set;
        }

        /// <summary>
        /// Keyed by EError so that AddWarning can drop repeated codes. It is null until the first
        /// AddWarning call or a direct assignment.
        /// </summary>
        public Dictionary<EError, IntegrationWarning> Warnings
        {
            get;
            set;
        }

        public string ErrorMsg
        {
            get;
            set;
        }

        /// <summary>
        /// Uses the same EError codes as ErrorCode but is a separate value; it is not copied by
        /// CopyData.
        /// </summary>
        public EError ChannelNotification
        {
            get;
            set;
        }

        public EReservationChannelNotification? ChannelConfirmationSend
        {
            get;
            set;
        }


        /// <summary>
        /// Creates a new base-class instance and fills it through CopyData. The method is virtual,
        /// so a derived type can create its own type before copying. Members that CopyData does not
        /// assign keep the defaults of the parameterless constructor.
        /// </summary>
        public virtual ChannelReservationInformation CloneChannelReservationInformation()
        {
            ChannelReservationInformation res = new ChannelReservationInformation();
            CopyData(res);
            return res;
        }

        /// <summary>
        /// Copies this reservation into reseDestiny. Scalars are assigned directly, while
        /// customers, rates, special requests, included additionals, per-date prices, comments and
        /// several string lists get new container objects. Customers and Rates are appended to the
        /// destination's existing collections, so a destination that already holds entries keeps
        /// them, and a rate key that already exists makes Rates.Add throw ArgumentException.
        /// Passing null throws at the first assignment.
        /// </summary>
        public void CopyData(ChannelReservationInformation reseDestiny)
        {
            reseDestiny.InvoiceInstruction = InvoiceInstruction;
            reseDestiny.ErrorCode = ErrorCode;
            reseDestiny.WnhHotel = WnhHotel;
            reseDestiny.DateUpdate = DateUpdate;
            reseDestiny.ChannelReseCode = ChannelReseCode;
            reseDestiny.ChannelReseTokenCode = ChannelReseTokenCode;
            reseDestiny.ChannelMessageConfirmNumber = ChannelMessageConfirmNumber;
            reseDestiny.ChannelReseType = ChannelReseType;
            reseDestiny.ChannelReseTypeInformedByChannel = ChannelReseTypeInformedByChannel;
            reseDestiny.ChannelHotelCode = ChannelHotelCode;
            reseDestiny.ChannelHotelName = ChannelHotelName;
            reseDestiny.ChannelGroupCurrencyCode = ChannelGroupCurrencyCode;
            reseDestiny.ChannelGroupTotalPriceBeforeTax = ChannelGroupTotalPriceBeforeTax;
            reseDestiny.ChannelGroupTotalPriceAfterTax = ChannelGroupTotalPriceAfterTax;
            reseDestiny.ChannelGroupCommissionAmount = ChannelGroupCommissionAmount;
            reseDestiny.ChannelReseDateTime = ChannelReseDateTime;
            reseDestiny.ChannelReseModifyDateTime = ChannelReseModifyDateTime;
            reseDestiny.ReseState = ReseState;
            reseDestiny.PMSVoucher = PMSVoucher;
            reseDestiny.PMSVoucherDescription = PMSVoucherDescription;
            reseDestiny.PMSReservationOffer = PMSReservationOffer;
            reseDestiny.ExtranetName = ExtranetName;
            reseDestiny.ExtranetID = ExtranetID;
            reseDestiny.ItineraryID = ItineraryID;
            reseDestiny.ChannelRoutingCode = ChannelRoutingCode;
            reseDestiny.ChannelDepositValue = ChannelDepositValue;
            reseDestiny.ChannelDepositDateToPaid = ChannelDepositDateToPaid;
            reseDestiny.ChannelDepositPaid = ChannelDepositPaid;
            reseDestiny.ChannelDepositType = ChannelDepositType;
            reseDestiny.ChannelGroupReference = ChannelGroupReference;

            //customer
            CustomerInformation customerNew = null;
            // Each customer gets a new CustomerInformation with its fields copied one by one, so
            // changing a clone's customer fields, for example by clearing emails, does not change
            // the source.
            foreach (CustomerInformation customer in Customers)
            {
                customerNew = new CustomerInformation();
                customerNew.Address = customer.Address;
                customerNew.CellPhone = customer.CellPhone;
                customerNew.ChannelCountryCode = customer.ChannelCountryCode;
                customerNew.ChannelNamePrefix = customer.ChannelNamePrefix;                
                customerNew.Comments = customer.Comments;
                customerNew.Company = customer.Company;
                customerNew.Email = customer.Email;
                customerNew.Fax = customer.Fax;
                customerNew.Gender = customer.Gender;
                customerNew.GuestLastName = customer.GuestLastName;
                customerNew.GuestName = customer.GuestName;
                customerNew.GuestRPH = customer.GuestRPH;
                customerNew.Location = customer.Location;
                customerNew.State = customer.State;
                customerNew.NhCountryCode = customer.NhCountryCode;
                customerNew.NhNamePrefix = customer.NhNamePrefix;
                customerNew.PostalCode = customer.PostalCode;
                customerNew.Telephone = customer.Telephone;
                customerNew.PrimaryIndicator = customer.PrimaryIndicator;
                // The second assignment replaces the new DocumentInformation, so the clone's
                // customer refers to the same Document object as the source customer.
                customerNew.Document = new DocumentInformation();
                customerNew.Document = customer.Document;
                reseDestiny.Customers.Add(customerNew);
                // When PrimaryCustomer is one of the listed customers (by Equals), the clone's
                // PrimaryCustomer points to its own copied list entry, which keeps the link
                // between the two. If several customers are equal to it, the last one wins.
                if (customer.Equals(PrimaryCustomer))
                    reseDestiny.PrimaryCustomer = customerNew;
            }

            // Used only when PrimaryCustomer was not found in Customers: a separate copy is made
            // with DataUtils.ShadowCopy. A destination that already had a PrimaryCustomer keeps
            // it.
            if (reseDestiny.PrimaryCustomer == null && PrimaryCustomer != null)
            {
                customerNew = new CustomerInformation();
                DataUtils.ShadowCopy(customerNew, PrimaryCustomer);
                reseDestiny.PrimaryCustomer = customerNew;

            }

            // ReservationContact is copied only when the destination has none, so an existing
            // contact on the destination is not overwritten.
            if (reseDestiny.ReservationContact == null && ReservationContact != null)
            {
                customerNew = new CustomerInformation();
                DataUtils.ShadowCopy(customerNew, ReservationContact);
                reseDestiny.ReservationContact = customerNew;

            }


            // GuestCount is rebuilt pair by pair, so the clone's counts can change independently
            // of the source. A null GuestCount on the source throws here.
            Dictionary<string, int> dicGuestCount= new Dictionary<string,int>();
            foreach (KeyValuePair<string, int> guestCount in GuestCount)
                dicGuestCount.Add(guestCount.Key, guestCount.Value);

            reseDestiny.GuestCount = dicGuestCount;


           //market segment
            reseDestiny.ChannelMarketSegmentCode = ChannelMarketSegmentCode;
            reseDestiny.NhMarketSegmentCode = NhMarketSegmentCode;
            reseDestiny.NhMarketSegmentName = NhMarketSegmentName;
                        
            //entity
            reseDestiny.NhEntityCode = NhEntityCode;
            reseDestiny.NhEntityName = NhEntityName;
            //agency
            reseDestiny.NhAgencyCode = NhAgencyCode;
            reseDestiny.NhAgencyName = NhAgencyName;
            //origin
            reseDestiny.ChannelMarketOriginCode = ChannelMarketOriginCode;
            reseDestiny.NhMarketOriginCode = NhMarketOriginCode;
            reseDestiny.NhMarketOriginName = NhMarketOriginName;

            // A null CreditCardInformation leaves the destination's value untouched instead of
            // setting it to null.
            if (this.CreditCardInformation != null)
            {
                reseDestiny.CreditCardInformation = new CreditCardInformation();
                DataUtils.ShadowCopy(reseDestiny.CreditCardInformation, this.CreditCardInformation);
            }
            reseDestiny.PaymentReference = PaymentReference;

            reseDestiny.ChannelGuaranteeCode = ChannelGuaranteeCode;
            reseDestiny.ChannelGuaranteeName = ChannelGuaranteeName;
            reseDestiny.ChannelCancelReasonCode = ChannelCancelReasonCode;
            reseDestiny.ChannelCancelReasonName = ChannelCancelReasonName;
            reseDestiny.NhGuarenteeCode = NhGuarenteeCode;
            reseDestiny.NhGuaranteeName = NhGuaranteeName;
            reseDestiny.ChannelAttentionCode = ChannelAttentionCode;
            reseDestiny.ChannelAttentionName = ChannelAttentionName;
            reseDestiny.NhAttentionCode = NhAttentionCode;
            reseDestiny.NhAttentionName = NhAttentionName;

            reseDestiny.Comments = Comments;
            reseDestiny.NhOperatorCode = NhOperatorCode;
            reseDestiny.NhOperatorName = NhOperatorName;
            reseDestiny.NhRoomTypeCode = NhRoomTypeCode;
            reseDestiny.NhRoomTypeName = NhRoomTypeName;
            reseDestiny.NhPriceRateCode = NhPriceRateCode;
            reseDestiny.NhPriceRateName = NhPriceRateName;
            reseDestiny.NhPackageCode = NhPackageCode;
            reseDestiny.NhPackageName = NhPackageName;
            reseDestiny.NhAllotmentCode = NhAllotmentCode;
            reseDestiny.NhAllotmentName = NhAllotmentName;
            reseDestiny.NhVirtualAvailabilityProjectionCode = NhVirtualAvailabilityProjectionCode;
            reseDestiny.NhVirtualAvailabilityProjectionName = NhVirtualAvailabilityProjectionName;
            
            reseDestiny.ChannelRoomReseCode = ChannelRoomReseCode;
            reseDestiny.ChannelRoomTypeCode = ChannelRoomTypeCode;
            reseDestiny.ChannelRoomTypeName = ChannelRoomTypeName;

            RatesInformation ratesNew = null;
            // Each rate is rebuilt with its listed fields under the same key. Prices is assigned
            // directly, so whether the clone shares the price data depends on the type of Prices.
            foreach (KeyValuePair<string, RatesInformation> rate in Rates)
            {
                ratesNew = new RatesInformation();
                ratesNew.ChannelRatePlanCode = rate.Value.ChannelRatePlanCode;
                ratesNew.ChannelRatePlanName = rate.Value.ChannelRatePlanName;
                ratesNew.ChannelMealPlanCode = rate.Value.ChannelMealPlanCode;
                ratesNew.NhRatePlanCode = rate.Value.NhRatePlanCode;
                ratesNew.NhRatePlanName = rate.Value.NhRatePlanName;
                ratesNew.NHRatePlan = rate.Value.NHRatePlan;
                ratesNew.NhPriceRateCode = rate.Value.NhPriceRateCode;
                ratesNew.NhPriceRateName = rate.Value.NhPriceRateName;
                ratesNew.NhAllotmentCode = rate.Value.NhAllotmentCode;
                ratesNew.NhAllotmentName = rate.Value.NhAllotmentName;
                ratesNew.NhVirtualAvailabilityProjectionCode = rate.Value.NhVirtualAvailabilityProjectionCode;
                ratesNew.NhVirtualAvailabilityProjectionName = rate.Value.NhVirtualAvailabilityProjectionName;
                ratesNew.NhPackageCode = rate.Value.NhPackageCode;
                ratesNew.NhPackageName = rate.Value.NhPackageName;
                ratesNew.Prices = rate.Value.Prices;
                reseDestiny.Rates.Add(rate.Key, ratesNew);
            }
            
            //SpecialRequest
            reseDestiny.SpecialRequests = new List<SpecialRequestInformation>();
            // SpecialRequests is replaced by a new list above, so unlike Customers it does not
            // keep the destination's earlier entries; each request is copied field by field.
            SpecialRequestInformation specialRequestNew = null;
            foreach (SpecialRequestInformation specialRequest in SpecialRequests)
            {
                specialRequestNew = new SpecialRequestInformation();
                specialRequestNew.ChannelRequestCode = specialRequest.ChannelRequestCode;
                specialRequestNew.ChannelRequestName = specialRequest.ChannelRequestName;
                specialRequestNew.NhRequestCode = specialRequest.NhRequestCode;
                specialRequestNew.NhRequestName = specialRequest.NhRequestName;
                specialRequestNew.RPH = specialRequest.RPH;
                specialRequestNew.PMSIntegrated = specialRequest.PMSIntegrated;

                reseDestiny.SpecialRequests.Add(specialRequestNew);
            }

            //AdditionalsIncluded
            reseDestiny.AdditionalsIncluded = new List<ServiceInformation>();
            // AdditionalsIncluded likewise gets a new list, and each service is copied into a new
            // ServiceInformation by DataUtils.ShadowCopy.
            ServiceInformation serviceNew = null;
            foreach (ServiceInformation service in AdditionalsIncluded)
            {
                serviceNew = new ServiceInformation();
                DataUtils.ShadowCopy(serviceNew, service);
                reseDestiny.AdditionalsIncluded.Add(serviceNew);
            }

            //channel price roomStay
            reseDestiny.ChannelRoomPriceDate = new Dictionary<DateTime, decimal>();
            // Per-date room prices go into the new dictionary created above; decimal values are
            // copied by value.
            foreach (KeyValuePair<DateTime, decimal> channelRoomPriceDate in ChannelRoomPriceDate)
                reseDestiny.ChannelRoomPriceDate.Add(channelRoomPriceDate.Key, channelRoomPriceDate.Value);

            // Both levels get new dictionaries, and every ChannelOccupancyPrice is copied into a
            // new object, so AdjustChannelOccupancyPriceDate on the clone changes only the clone's
            // prices.
            reseDestiny.ChannelOccupancyPriceDate = new Dictionary<DateTime, Dictionary<string, ChannelOccupancyPrice>>();
            Dictionary<string,ChannelOccupancyPrice> channelOccupancyPriceDate = null;
            ChannelOccupancyPrice channelOccupancy = null;
            foreach (KeyValuePair<DateTime, Dictionary<string, ChannelOccupancyPrice>> dayPricesChannel in ChannelOccupancyPriceDate)
            {
                channelOccupancyPriceDate = new Dictionary<string, ChannelOccupancyPrice>();
                // The inner dictionary is added to the outer map before it is filled; it is the
                // same object, so the entries added in the loop below are visible through the
                // outer map.
                reseDestiny.ChannelOccupancyPriceDate.Add(dayPricesChannel.Key, channelOccupancyPriceDate);

                foreach (KeyValuePair<string, ChannelOccupancyPrice> dayOccupancyPricesChannel in dayPricesChannel.Value)
                {
                    channelOccupancy = new ChannelOccupancyPrice();
                    DataUtils.ShadowCopy(channelOccupancy, dayOccupancyPricesChannel.Value);
                    channelOccupancyPriceDate.Add(dayOccupancyPricesChannel.Key, channelOccupancy);
                }
            }

           
            reseDestiny.ChannelCurrencyCode = ChannelCurrencyCode;
            reseDestiny.NhCurrencyCode = NhCurrencyCode;
            reseDestiny.ChannelCountryCode = ChannelCountryCode;
            reseDestiny.CheckIn = CheckIn;
            reseDestiny.CheckOut = CheckOut;
            reseDestiny.NumAdults = NumAdults;
            reseDestiny.NumAdultsFree = NumAdultsFree;
            reseDestiny.NumChilds = NumChilds;
            reseDestiny.NumChildsFree = NumChildsFree;
            reseDestiny.NumBabies = NumBabies;
            reseDestiny.ResePriceValue = ResePriceValue;
            // Warnings go through AddWarning, which creates the destination's dictionary if needed
            // and skips codes it already holds. The IntegrationWarning objects themselves are
            // shared, not copied.
            if (Warnings != null && Warnings.Any())
            {
                foreach (IntegrationWarning warning in Warnings.Values)
                {
                    reseDestiny.AddWarning(warning);
                }
            }
            reseDestiny.ChannelSecundaryCode = ChannelSecundaryCode;
            reseDestiny.ChannelPrimaryCode = ChannelPrimaryCode;
            // Agency, company and group are each copied into a new CompanyInformation only when
            // present; a null source leaves the destination's value as it was.
            // ChannelRepresentativeCorporation is not part of this sequence.
            if (ChannelAgency != null)
            {
                reseDestiny.ChannelAgency = new CompanyInformation();
                DataUtils.ShadowCopy(reseDestiny.ChannelAgency, ChannelAgency);
            }

            if (ChannelCompany != null)
            {
                reseDestiny.ChannelCompany = new CompanyInformation();
                DataUtils.ShadowCopy(reseDestiny.ChannelCompany, ChannelCompany);
            }

            if (ChannelGroup != null)
            {
                reseDestiny.ChannelGroup = new CompanyInformation();
                DataUtils.ShadowCopy(reseDestiny.ChannelGroup, ChannelGroup);
            }

            // An empty or null source CommentList leaves the destination's own dictionary, which
            // the constructor made empty, in place; otherwise the destination gets a new
            // dictionary with the same key and text pairs.
            if (CommentList != null && CommentList.Count > 0)
            { 
                reseDestiny.CommentList = new Dictionary<string,string>();

                foreach (KeyValuePair<string, string> commentInformation in CommentList)
                    reseDestiny.CommentList.Add(commentInformation.Key, commentInformation.Value);
            }

            reseDestiny.InformedTaxes = InformedTaxes;
            reseDestiny.InformedFixedTaxes = InformedFixedTaxes;
            // This list and the two that follow are copied into new lists only when the source
            // list is not null; otherwise the destination keeps its current value.
            if (ReservationsSpecificFixTaxIncluded != null)
            {
                reseDestiny.ReservationsSpecificFixTaxIncluded = new List<string>();
                foreach (string reservationsSpecificFixTaxIncluded in ReservationsSpecificFixTaxIncluded)
                    reseDestiny.ReservationsSpecificFixTaxIncluded.Add(reservationsSpecificFixTaxIncluded);
            }

            reseDestiny.InformedTuristicTaxes = InformedTuristicTaxes;
            reseDestiny.ReservationsSupplementsSpecified = ReservationsSupplementsSpecified;
            if (ReservationSupplements != null)
            {
                reseDestiny.ReservationSupplements = new List<string>();
                foreach (string reservationsSupplements in ReservationSupplements)
                    reseDestiny.ReservationSupplements.Add(reservationsSupplements);
            }

            reseDestiny.InformedGeneralServices = InformedGeneralServices;
            if (ReservationsGeneralServicesIncluded != null)
            {
                reseDestiny.ReservationsGeneralServicesIncluded = new List<string>();
                foreach (string reservationsGeneralServicesIncluded in ReservationsGeneralServicesIncluded)
                    reseDestiny.ReservationsGeneralServicesIncluded.Add(reservationsGeneralServicesIncluded);
            }

            // The specified flag and the price mode are copied together, so the clone resolves
            // prices the same way the source does.
            reseDestiny.IntegratePricesTypeSpecified = IntegratePricesTypeSpecified;
            reseDestiny.IntegratePrices = IntegratePrices;
        }

        /// <summary>
        /// Sets Email to an empty string, not null, on PrimaryCustomer and on every entry in
        /// Customers. PrimaryCustomer can be the same object as a list entry, in which case it is
        /// simply set twice. ReservationContact's email is not changed.
        /// </summary>
        public void CleanEmailGuestInformation()
        {
            if (this.PrimaryCustomer != null)
                this.PrimaryCustomer.Email = string.Empty;

            if (this.Customers != null)
            {
                foreach(CustomerInformation customer in this.Customers)
                { 
                    customer.Email = string.Empty;
                }
            }

        }

        /// <summary>
        /// Not written to XML because it is a Dictionary; RatesXML below carries the same rates as
        /// a list.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, RatesInformation> Rates
        {
            get { return _rates; }
            set { _rates = value; }
        }

        /// <summary>
        /// Getter-only list built from Rates.Values on every read, in dictionary order. Items added
        /// to the returned list do not reach Rates, and the rate objects are the same instances
        /// held in Rates.
        /// </summary>
        [XmlArray("Rates")]
        [XmlArrayItem("RatesInformation", Type = typeof(RatesInformation))]
        public List<RatesInformation> RatesXML
        {
            get
            {
                List<RatesInformation> aux = new List<RatesInformation>();
                foreach (RatesInformation ri in this.Rates.Values)
                {
                    aux.Add(ri);
                }
                return aux;
            }
        }
        /// <summary>
        /// Joins every rate's NhRatePlanCode with commas in Rates order. For codes "A" and "B" the
        /// loop builds "A,B," and the trailing comma is removed, giving "A,B". A null code adds
        /// only its comma, so "A" and null give "A,".
        /// </summary>
        public string NhRatePlanCode { 
            get {
                string aux = string.Empty;
                foreach (RatesInformation ri in this.Rates.Values)
                    aux += ri.NhRatePlanCode + ",";

                // An empty Rates leaves aux empty, so the Substring branch, which would fail on a
                // length of -1, is skipped and an empty string is returned.
                aux = string.IsNullOrEmpty(aux) ? string.Empty : aux.Substring(0, aux.Length - 1);
                return aux;
            } 
        }
        /// <summary>
        /// Same joining rule as NhRatePlanCode, applied to ChannelRatePlanCode.
        /// </summary>
        public string ChannelRatePlanCode
        {
            get
            {
                string aux = string.Empty;
                foreach (RatesInformation ri in this.Rates.Values)
                    aux += ri.ChannelRatePlanCode + ",";

                aux = string.IsNullOrEmpty(aux) ? string.Empty : aux.Substring(0, aux.Length - 1);
                return aux;
            }
        }
        /// <summary>
        /// Same joining rule, applied to ChannelRatePlanName; names that contain commas cannot be
        /// told apart after joining.
        /// </summary>
        public string ChannelRatePlanName 
        {
            get
            {
                string aux = string.Empty;
                foreach (RatesInformation ri in this.Rates.Values)
                    aux += ri.ChannelRatePlanName + ",";

                aux = string.IsNullOrEmpty(aux) ? string.Empty : aux.Substring(0, aux.Length - 1);
                return aux;
            }
        }
        /// <summary>
        /// Excluded from XML as a Dictionary; CopyData rebuilds it for the clone.
        /// </summary>
        [XmlIgnore]
        public Dictionary<DateTime, decimal> ChannelRoomPriceDate
        {
            get { return _channelRoomPriceDate; }
            set { _channelRoomPriceDate = value; }
        }

        /// <summary>
        /// Excluded from XML. Keys must match exactly, including the time part, for
        /// AdjustChannelOccupancyPriceDate to find a day.
        /// </summary>
        [XmlIgnore]
        public Dictionary<DateTime, Dictionary<string, ChannelOccupancyPrice>> ChannelOccupancyPriceDate
        {
            get { return _channelOccupancyPriceDate; }
            set { _channelOccupancyPriceDate = value; }
        }

        /// <summary>
        /// Adds adjustValue to one occupancy price on the given date and stores the result in
        /// PriceAdjusted, leaving Price unchanged. With Price 100, no PriceAdjusted and an
        /// adjustment of -5, PriceAdjusted becomes 95; a second call with +2 then gives 97, because
        /// later calls build on PriceAdjusted. A missing date or a day with no price that has
        /// PaxQuantity does nothing.
        /// </summary>
        public void AdjustChannelOccupancyPriceDate(DateTime date, decimal adjustValue)
        {
            Dictionary<string, ChannelOccupancyPrice> occupancyPrices = null;
            ChannelOccupancyPrice occupancyPricePrincipal = null;
            // A null or empty map returns without changes; TryGetValue then leaves occupancyPrices
            // null when the date is absent.
            if (ChannelOccupancyPriceDate != null && ChannelOccupancyPriceDate.Any())
            {
                ChannelOccupancyPriceDate.TryGetValue(date, out occupancyPrices);
                if (occupancyPrices != null)
                {
                    // Only the first entry with a PaxQuantity value is adjusted, chosen in the
                    // inner dictionary's order; entries without PaxQuantity are never changed.
                    occupancyPricePrincipal = occupancyPrices.Values.FirstOrDefault(x => x.PaxQuantity.HasValue);

                    if (occupancyPricePrincipal != null)
                    {
                        // Adjustments add up on PriceAdjusted. Price is used only as the starting
                        // point for the first adjustment, so resetting PriceAdjusted to null
                        // restarts from Price.
                        occupancyPricePrincipal.PriceAdjusted = !occupancyPricePrincipal.PriceAdjusted.HasValue
                            ? occupancyPricePrincipal.Price + adjustValue : occupancyPricePrincipal.PriceAdjusted.Value + adjustValue;
                    }
                }
            }
        }
    }
}
