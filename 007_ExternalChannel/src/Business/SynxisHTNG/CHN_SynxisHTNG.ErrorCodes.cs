/*
 * Defines named integer codes for reservation and booking outcomes, each carrying readable text in
 * a Description attribute. An int code can be cast to this enum to get a name, and the attribute
 * can be read through reflection to get a message for logs or display. Every member has an
 * explicit value, so the numbers, not the order of declaration, decide which member a code maps
 * to.
 */
namespace ExternalChannel.Business.SynxisHTNG
{
    using System.ComponentModel;


    using ExternalChannelsCommon;

    using Newtonsoft.Json.Linq;

    using WebBusiness;

    public abstract partial class CHN_SynxisHTNG : ChannelImportBase
    {
        /// <summary>
        /// Nested in CHN_SynxisHTNG, so outside code names it CHN_SynxisHTNG.EErrorSynXisHTNG; the
        /// underlying type is int. default(EErrorSynXisHTNG) is 0, which matches no member, so
        /// Enum.IsDefined can tell an unset value from any listed code.
        /// </summary>
        public enum EErrorSynXisHTNG
        {
            /// <summary>
            /// Values are sparse: 15, 61, 69, 181, 243, 245, 290 and 291 stand alone, then 322
            /// through 459 run without gaps, then 503 through 507. Casting an int outside these
            /// sets still compiles and runs; for example (EErrorSynXisHTNG)460 gives a value whose
            /// ToString() is "460" and which has no Description.
            /// </summary>
            [Description("Invalid date")]
            Invaliddate = 15,
            [Description("Invalid currency code")]
            Invalidcurrencycode = 61,
            [Description("Minimum stay criteria not fulfilled")]
            Minimumstaycriterianotfulfilled = 69,
            [Description("Invalid country code")]
            Invalidcountrycode = 181,
            /// <summary>
            /// The member name drops the slash and spaces, so only the Description text keeps the
            /// readable "ARC/IATA" form; display code should read the attribute rather than the
            /// member name.
            /// </summary>
            [Description("Invalid ARC/IATA number")]
            InvalidARCIATAnumber = 243,
            [Description("Invalid confirmation number")]
            Invalidconfirmationnumber = 245,
            [Description("Invalid state/province/territory code")]
            Invalidstateprovinceterritorycode = 290,
            [Description("Invalid zip/postal code")]
            Invalidzippostalcode = 291,
            /// <summary>
            /// From 322 on the values are consecutive. A member inserted here without an explicit
            /// value would take the previous member's value plus one and duplicate the number of
            /// the member after it, so every new member needs its code written out.
            /// </summary>
            [Description("No availability")]
            Noavailability = 322,
            [Description("All not valid")]
            Allnotvalid = 323,
            /// <summary>
            /// Not every member marks a failure: this one and 354 read as warnings that a fee or
            /// refund may apply, and 412, 430 and 440 report completion, so a code being present
            /// does not by itself mean the request failed.
            /// </summary>
            [Description("Cancel fee may apply")]
            Cancelfeemayapply = 342,
            /// <summary>
            /// 343, 344 and 345 describe maintenance or reconcile states rather than bad input;
            /// like 366, whose text asks for a retry, they describe conditions under which the same
            /// request may later succeed.
            /// </summary>
            [Description("Can't sell, file maintenance is active")]
            Cantsellfilemaintenanceisactive = 343,
            [Description("Can't sell, record maintenance is active")]
            Cantsellrecordmaintenanceisactive = 344,
            [Description("Can't sell, inventory reconcile is active")]
            Cantsellinventoryreconcileisactive = 345,
            [Description("Closed to arrivals")]
            Closedtoarrivals = 346,
            [Description("Company address required")]
            Companyaddressrequired = 347,
            [Description("Company or travel agent address required")]
            Companyortravelagentaddressrequired = 348,
            [Description("Contact housing office")]
            Contacthousingoffice = 349,
            /// <summary>
            /// Payment and guarantee codes sit close together (350, 351, 355, 371, 372, 373, 432)
            /// but are distinct values, so a handler keyed on one of them does not catch the
            /// others.
            /// </summary>
            [Description("Credit card deposits only")]
            Creditcarddepositsonly = 350,
            [Description("Credit card guarantee not accepted at hotel")]
            Creditcardguaranteenotacceptedathotel = 351,
            [Description("Invalid credit card type")]
            Invalidcreditcardtype = 352,
            [Description("Departure date is past dated")]
            Departuredateispastdated = 353,
            [Description("Deposit forfeiture and/or refund may apply")]
            Depositforfeitureandorrefundmayapply = 354,
            [Description("Deposit/guarantee due immediately")]
            Depositguaranteedueimmediately = 355,
            [Description("Invalid action/status code")]
            Invalidactionstatuscode = 356,
            [Description("Invalid city")]
            Invalidcity = 357,
            /// <summary>
            /// Member names keep the source wording, including the "Error" prefix here where
            /// neighbours start with "Invalid"; look members up by number, not by a pattern in
            /// their names.
            /// </summary>
            [Description("Error convention/group code")]
            Errorconventiongroupcode = 358,
            [Description("Error convention/group name")]
            Errorconventiongroupname = 359,
            [Description("Error entry code")]
            Errorentrycode = 360,
            [Description("Invalid hotel")]
            Invalidhotel = 361,
            [Description("Invalid number of nights")]
            Invalidnumberofnights = 362,
            [Description("Invalid number of rooms")]
            Invalidnumberofrooms = 363,
            [Description("Error rate range")]
            Errorraterange = 364,
            [Description("Error credit card")]
            Errorcreditcard = 365,
            /// <summary>
            /// The description itself asks for a retry, so if Description strings are shown to end
            /// users this wording reaches them as written.
            /// </summary>
            [Description("Error during processing, please retry")]
            Errorduringprocessingpleaseretry = 366,
            [Description("Invalid format")]
            Invalidformat = 367,
            /// <summary>
            /// 368 and 422 have nearly the same text ("Error no active accommodation" and "No
            /// active accommodation found") but different values; a received number maps to exactly
            /// one of them.
            /// </summary>
            [Description("Error no active accommodation")]
            Errornoactiveaccommodation = 368,
            [Description("Frequency (SMTWTFS) specified does not match date")]
            FrequencySMTWTFSspecifieddoesnotmatchdate = 369,
            [Description("Frequent guest points cannot be redeemed at this time")]
            Frequentguestpointscannotberedeemedatthistime = 370,
            [Description("Full payment or deposit required")]
            Fullpaymentordepositrequired = 371,
            [Description("Guarantee code not accepted at this hotel")]
            Guaranteecodenotacceptedatthishotel = 372,
            [Description("Guarantee required immediately")]
            Guaranteerequiredimmediately = 373,
            [Description("Guaranteed room type is not offered by this brand")]
            Guaranteedroomtypeisnotofferedbythisbrand = 374,
            [Description("Hotel not active")]
            Hotelnotactive = 375,
            /// <summary>
            /// The member name keeps the description's words run together with most letters lower
            /// case, as most members here do, so it is not a reliable display string.
            /// </summary>
            [Description("Hotel full check alternated")]
            Hotelfullcheckalternated = 376,
            [Description("Invalid - max number of nights exceeded")]
            Invalidmaxnumberofnightsexceeded = 377,
            [Description("Invalid - max number of rooms exceeded")]
            Invalidmaxnumberofroomsexceeded = 378,
            [Description("Invalid - only one name allowed")]
            Invalidonlyonenameallowed = 379,
            [Description("Invalid arrival date for group")]
            Invalidarrivaldateforgroup = 380,
            [Description("Invalid check-in date")]
            Invalidcheckindate = 381,
            [Description("Invalid check-out date")]
            Invalidcheckoutdate = 382,
            [Description("Invalid city code")]
            Invalidcitycode = 383,
            [Description("Invalid client file for product type")]
            Invalidclientfileforproducttype = 384,
            [Description("Invalid confirmation or cancellation number")]
            Invalidconfirmationorcancellationnumber = 385,
            [Description("Invalid fax number")]
            Invalidfaxnumber = 386,
            [Description("Invalid guarantee option")]
            Invalidguaranteeoption = 387,
            [Description("Invalid guaranteed room type")]
            Invalidguaranteedroomtype = 388,
            [Description("Invalid guarantee type")]
            Invalidguaranteetype = 389,
            [Description("Invalid hold type")]
            Invalidholdtype = 390,
            [Description("Invalid hold until time")]
            Invalidholduntiltime = 391,
            [Description("Invalid hotel code")]
            Invalidhotelcode = 392,
            [Description("Invalid hotel location type")]
            Invalidhotellocationtype = 393,
            [Description("Invalid item")]
            Invaliditem = 394,
            [Description("Invalid message text")]
            Invalidmessagetext = 395,
            /// <summary>
            /// Name-related codes are spread out: 379, 396, 416, 417, 418 and 419; matching on one
            /// does not cover the others.
            /// </summary>
            [Description("Invalid name")]
            Invalidname = 396,
            [Description("Invalid number of adults")]
            Invalidnumberofadults = 397,
            [Description("Invalid number specified")]
            Invalidnumberspecified = 398,
            [Description("Invalid product type code")]
            Invalidproducttypecode = 399,
            [Description("Invalid property code")]
            Invalidpropertycode = 400,
            [Description("Invalid rate requested field")]
            Invalidraterequestedfield = 401,
            [Description("Invalid room type")]
            Invalidroomtype = 402,
            [Description("Invalid segment type")]
            Invalidsegmenttype = 403,
            [Description("Invalid start/end date combination")]
            Invalidstartenddatecombination = 404,
            [Description("Invalid vendor")]
            Invalidvendor = 405,
            [Description("Invalid for convention/group")]
            Invalidforconventiongroup = 406,
            [Description("Item too long")]
            Itemtoolong = 407,
            [Description("Last page of data already displayed")]
            Lastpageofdataalreadydisplayed = 408,
            /// <summary>
            /// 409, 410 and 411 are three separate stay-length codes, and 69 is a fourth with a
            /// similar meaning; code that reacts to a minimum-stay problem has to list each value
            /// it cares about.
            /// </summary>
            [Description("Maximum length of stay restriction")]
            Maximumlengthofstayrestriction = 409,
            [Description("Minimum length of stay error")]
            Minimumlengthofstayerror = 410,
            [Description("Minimum length of stay restriction")]
            Minimumlengthofstayrestriction = 411,
            /// <summary>
            /// 412 and 413 carry short texts ("Modification completed", "Modify"); 412 reports
            /// completion rather than a failure.
            /// </summary>
            [Description("Modification completed")]
            Modificationcompleted = 412,
            [Description("Modify")]
            Modify = 413,
            [Description("More days were specified than exist in inventory")]
            Moredayswerespecifiedthanexistininventory = 414,
            [Description("Multiple hotels in same GNR not allowed")]
            MultiplehotelsinsameGNRnotallowed = 415,
            [Description("Multi-room/name combination invalid")]
            Multiroomnamecombinationinvalid = 416,
            [Description("Name change not allowed")]
            Namechangenotallowed = 417,
            [Description("Name/address missing")]
            Nameaddressmissing = 418,
            [Description("Need names")]
            Neednames = 419,
            [Description("Need e-mail address")]
            Needemailaddress = 420,
            [Description("No rooms available for waitlist")]
            Noroomsavailableforwaitlist = 421,
            /// <summary>
            /// Availability codes are also split: 322, 421, 427, 441 and 442 all concern rooms or
            /// rates not being available, each under its own number.
            /// </summary>
            [Description("No active accommodation found")]
            Noactiveaccommodationfound = 422,
            [Description("No alternates defined for requested location")]
            Noalternatesdefinedforrequestedlocation = 423,
            [Description("No hotels found which match this input")]
            Nohotelsfoundwhichmatchthisinput = 424,
            [Description("No match found")]
            Nomatchfound = 425,
            [Description("No rates offered for this sell request")]
            Noratesofferedforthissellrequest = 426,
            [Description("No rooms available for requested dates")]
            Noroomsavailableforrequesteddates = 427,
            [Description("No tax information available")]
            Notaxinformationavailable = 428,
            [Description("Number nights deposit exceeds stay")]
            Numbernightsdepositexceedsstay = 429,
            /// <summary>
            /// Ok has the value 430 rather than 0, so a zero-initialised field is not Ok; success
            /// must be checked against this member explicitly.
            /// </summary>
            [Description("Ok")]
            Ok = 430,
            [Description("Out date past end date")]
            Outdatepastenddate = 431,
            [Description("Payment or deposit required, no non-guaranteed holds")]
            Paymentordepositrequirednononguaranteedholds = 432,
            [Description("Please book on a separate reservation")]
            Pleasebookonaseparatereservation = 433,
            [Description("Product requested not in city requested")]
            Productrequestednotincityrequested = 434,
            [Description("Property name required")]
            Propertynamerequired = 435,
            [Description("Rate does not exist")]
            Ratedoesnotexist = 436,
            [Description("Rate unavailable")]
            Rateunavailable = 437,
            [Description("Requested rate not available")]
            Requestedratenotavailable = 438,
            [Description("Reenter")]
            Reenter = 439,
            [Description("Request completed")]
            Requestcompleted = 440,
            [Description("Requested rate not available for entire stay")]
            Requestedratenotavailableforentirestay = 441,
            [Description("Requested rate not available for waitlist")]
            Requestedratenotavailableforwaitlist = 442,
            [Description("Requested rate not offered at this location")]
            Requestedratenotofferedatthislocation = 443,
            [Description("Restrictions - limit 1 room")]
            Restrictionslimit1room = 444,
            [Description("Seasonal rate change error")]
            Seasonalratechangeerror = 445,
            [Description("Service request not allowed")]
            Servicerequestnotallowed = 446,
            /// <summary>
            /// 447 and 448 describe processing failures rather than faults in the request fields,
            /// as their descriptions show.
            /// </summary>
            [Description("Unable to update - simultaneous updates")]
            Unabletoupdatesimultaneousupdates = 447,
            [Description("System error")]
            Systemerror = 448,
            [Description("Unable to add IATA nbr to existing reservation")]
            UnabletoaddIATAnbrtoexistingreservation = 449,
            [Description("Unable to process")]
            Unabletoprocess = 450,
            [Description("Unable to retrieve client file")]
            Unabletoretrieveclientfile = 451,
            [Description("Use advance purchase arrival guarantee")]
            Useadvancepurchasearrivalguarantee = 452,
            [Description("Voucher number required")]
            Vouchernumberrequired = 453,
            [Description("Wholesaler client file required")]
            Wholesalerclientfilerequired = 454,
            [Description("Wholesaler rate requires wholesaler client file")]
            Wholesalerraterequireswholesalerclientfile = 455,
            [Description("Work block is corrupted - cannot proceed")]
            Workblockiscorruptedcannotproceed = 456,
            [Description("Need arrival information")]
            Needarrivalinformation = 457,
            [Description("Date outside inventory period")]
            Dateoutsideinventoryperiod = 458,
            /// <summary>
            /// 459 ends the consecutive run; the next member jumps to 503, so casting 460 to 502
            /// gives unnamed values.
            /// </summary>
            [Description("Invalid request code")]
            Invalidrequestcode = 459,
            /// <summary>
            /// 503 starts the last small run, 503 through 507, covering deposit, bed, card and
            /// room-type conditions.
            /// </summary>
            [Description("Invalid form of deposit")]
            Invalidformofdeposit = 503,
            [Description("Extra bed or crib not available")]
            Extrabedorcribnotavailable = 504,
            [Description("Invalid bed type")]
            Invalidbedtype = 505,
            [Description("Credit card not accepted at property")]
            Creditcardnotacceptedatproperty = 506,
            /// <summary>
            /// 507 is the highest value; a member appended after it without an explicit number
            /// would get 508.
            /// </summary>
            [Description("Room type on request")]
            Roomtypeonrequest = 507,
        }
    }
}
