/*
 * Converts one parsed hotel reservation message into a list of per-room reservation records, or
 * into a single record that carries an error code. Booking-level data is first gathered on a base
 * record: the reservation code, guests keyed by RPH, the booker, travel agency, company, services,
 * booking channel, comments and IDs. Each room stay then clones that base and picks its guests,
 * counts, guarantee, deposit and voucher. It also groups its rate lines by room type into
 * BuildRateInformation entries that collect nightly prices, and each entry is cloned once per
 * booked unit into the output. The stay's total is checked against the summed nightly prices,
 * small or configured differences are written into the nights, and the group total is set on every
 * room at the end. Every check records its error code on the base record before throwing, and the
 * single handler at the end replaces the output with that base record.
 */
using ExternalChannelsCommon;
using ExternalChannel.Data;
using SynxisHTNGMessages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExternalChannel.Business.SynxisHTNG
{
    public abstract partial class CHN_SynxisHTNG : ChannelImportBase
    {
        #region XML processing
        /// <summary>
        /// Build reservation information from XML message
        /// </summary>
        /// <param name="hotelReservation">Hotel reservation XML node</param>
        /// <returns>Reservation information</returns>
        protected List<ChannelReservationInformation> CreateChannelReservationInformation(HotelReservationsTypeHotelReservation hotelReservation)
        {
            // Both dictionaries are replaced with empty ones before each room stay's rate plans
            // are read, so rate plans and room types never carry over from one stay to the next.
            // ratesList is keyed by room type code and ratesData by rate plan code.
            Dictionary<string, BuildRateInformation> ratesList = null;
            Dictionary<string, AuxRateData> ratesData = null;

            // Receives the ratesData entry for a rate plan code. It stays null when the code was
            // not listed in the stay's rate plans, which leaves the plan name and meal plan empty.
            AuxRateData rate;

            // These are set once per rate window. fechaFin and fechaFinalAjustado get the same
            // value, the day before ExpireDate. currentDate starts equal to fechaInicioAjustado
            // and is then reused as the cursor of the nightly loop.
            DateTime currentDate, fechaFin, fechaFinalAjustado, fechaInicioAjustado;

            // Output list. It gathers the room copies of every room stay in order, and its count
            // drives the sequential room codes. On any failure it is emptied and holds only the
            // base record.
            List<ChannelReservationInformation> reservations = new List<ChannelReservationInformation>();
            // Holds only the room copies made for the current room stay, so rounding and
            // redistribution touch that stay's rooms and not the ones already built for earlier
            // stays.
            List<ChannelReservationInformation> dividedReservations = null;
            // Base record for the whole booking. It is changed while the room stays are read and
            // is cloned for each of them. Every error code and message is also written here,
            // because this is the record returned when processing fails.
            ChannelReservationInformation reservation = new ChannelReservationInformation(_hotel);
            reservation.ErrorCode = ChannelReservationInformation.EError.None;
            reservation.ChannelHotelCode = _hotel.ChannelHotelCode;
            reservation.ChannelHotelName = _hotel.ChannelHotelName;

            //one rate for each different room type

            BuildRateInformation buildRate = null;

            // Stays None until BuildReservationPayments writes it through its out parameter. It is
            // declared at this level so that its value survives from one room stay to the next.
            ChannelReservationInformation.EError error = ChannelReservationInformation.EError.None;

            // Shared by all room stays. While it is false, the next room copy produced receives
            // the current stay's payment list, and it is then set to true until deposit comments
            // reset it.
            bool isFirts = false;

            // Reused as the dictionary key for both guests and services. Each value is either the
            // item's own RPH or a generated counter.
            string key = string.Empty;

            // Everything from here to the end runs inside one handler, so explicit throws, parse
            // errors and errors from helper methods all reach the same recovery path.
            try
            {
                #region channelReservationCode

                // Stamped before any check, so even a rejected booking carries the processing
                // time. Every clone made later copies it.
                reservation.DateUpdate = DateTimeNow;

                // The reservation code is taken from the first UniqueID of type "14" that has an
                // ID. Without one, the booking is rejected.
                if (hotelReservation.UniqueID != null && hotelReservation.UniqueID.Where(x => x.Type == "14" && !string.IsNullOrEmpty(x.ID)).Any())
                {
                    // The query repeats the predicate of the condition, so First always finds a
                    // match here.
                    reservation.ChannelReseCode = hotelReservation.UniqueID.Where(x => x.Type == "14" && !string.IsNullOrEmpty(x.ID)).First().ID;
                }

                // Setting ErrorCode before throwing matters. The final handler keeps a code that
                // is already set and falls back to the generic invalid data code only when none
                // is.
                if (String.IsNullOrEmpty(reservation.ChannelReseCode))
                {
                    reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }

                // This default holds only when processing stops before a room stay is read,
                // because each room stay overwrites it with TaxesIncluded.
                reservation.InformedTaxes = TaxesValueType.NotInformed;

                #endregion

                #region guests

                // Guests indexed by key for the whole booking. Room stays look guests up here by
                // RPH. Related travelers can be added to it while a room stay is processed, so
                // later stays see those additions.
                Dictionary<string, CustomerInformation> guestList = new Dictionary<string, CustomerInformation>();

                CustomerInformation guest = null;

                ChannelReservationInformation.EError guestError = ChannelReservationInformation.EError.None;

                if (hotelReservation.ResGuests != null)
                {
                    // The counter advances for every accepted guest, including those with their
                    // own RPH. For example, a first guest with RPH "5" followed by one without an
                    // RPH gives the second guest the key "2".
                    int generatefRPH = 1;
                    // Only guests holding a profile of type "1" with a Customer are built. Other
                    // guest entries are skipped here, though their type "3" and "4" profiles are
                    // still read further down.
                    foreach (ResGuestType tempGuest in hotelReservation.ResGuests.Where(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == "1" && y.Profile.Customer != null)))
                    {
                        // The error returned with the guest is checked only after the booker
                        // profile has been handled, so a booker contact can already be set on the
                        // base when the guest is rejected.
                        guest = BuildGuestInformation(tempGuest, out guestError);

                        if (tempGuest.Profiles != null && tempGuest.Profiles.Any(x => x.Profile != null && x.Profile.ProfileType1 == BOOKERPROFILETYPE))
                        {
                            // Takes the first booker profile of this guest. When several guests
                            // have one, the last guest processed decides ReservationContact.
                            ProfilesTypeProfileInfo bookerProfile = tempGuest.Profiles.First(y => y.Profile != null && y.Profile.ProfileType1 == BOOKERPROFILETYPE);
                            ChannelReservationInformation.EError bookerError = ChannelReservationInformation.EError.None;
                            CustomerInformation tempCustomer = BuildBookerInformation(bookerProfile, out bookerError);

                            // A booker profile that fails to build is ignored and does not stop
                            // the booking. The contact simply keeps its previous value.
                            if (bookerError == ChannelReservationInformation.EError.None)
                                reservation.ReservationContact = tempCustomer;
                        }

                        // Any error from the guest build stops the booking before the guest is
                        // added to guestList.
                        if (guestError != ChannelReservationInformation.EError.None)
                        {
                            reservation.ErrorCode = guestError;
                            throw new Exception("Invalid guest information");
                        }

                        // Guests without an RPH are keyed by a running counter that starts at 1. A
                        // generated key that equals an explicit RPH makes Add throw.
                        key = string.IsNullOrEmpty(guest.GuestRPH) ? generatefRPH.ToString() : guest.GuestRPH;

                        // Only the add is wrapped, so this handler sees duplicate keys and not
                        // errors from building the guest.
                        try
                        {
                            // Dictionary.Add throws on a duplicate key, which becomes the invalid
                            // guest RPH error.
                            guestList.Add(key, guest);
                            // When several guests are flagged, the last one flagged becomes the
                            // base PrimaryCustomer. Each room stay later replaces this with its
                            // own choice.
                            if (guest.PrimaryIndicator)
                                reservation.PrimaryCustomer = guest;
                        }
                        catch (Exception ex)
                        {
                            // ErrorMsg keeps the dictionary's own exception text, which reports
                            // the duplicate key.
                            reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                            reservation.ErrorMsg = ex.Message;

                            throw ex;
                        }

                        // Reached only when the add succeeded, so a rejected guest never advances
                        // the counter.
                        generatefRPH++;
                    }
                }

                #endregion

                #region travel agency
                // Only one travel agency is used: the first type "4" profile of the first guest
                // entry that has one. Guest entries without a type "1" profile still count here.
                if (hotelReservation.ResGuests != null && hotelReservation.ResGuests.Any(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == "4")))
                {

                    // Both First calls repeat the predicate of the Any check above, so neither can
                    // run out of elements.
                    ProfilesTypeProfileInfo travelAgencyGroupProfile = hotelReservation.ResGuests.First(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == "4")).Profiles.First(y => y.Profile != null && y.Profile.ProfileType1 == "4");

                    ChannelReservationInformation.EError travelAgentGroupError = ChannelReservationInformation.EError.None;

                    // When the agency fails to build, the error code from
                    // BuildTravelAgencyGroupInformation is copied onto the base before throwing.
                    CompanyInformation travelAgentGroup = BuildTravelAgencyGroupInformation(travelAgencyGroupProfile, out travelAgentGroupError);

                    if (travelAgentGroupError != ChannelReservationInformation.EError.None)
                    {
                        reservation.ErrorCode = travelAgentGroupError;
                        throw new Exception("Invalid travel agency information");
                    }

                    // The agency must be set before the POS block, because that block can replace
                    // the primary channel code with the agency's code.
                    reservation.ChannelAgency = travelAgentGroup;
                }
                #endregion

                #region company

                // Uses the same selection as the agency: the first type "3" profile of the first
                // guest entry that has one, built as the company.
                if (hotelReservation.ResGuests != null && hotelReservation.ResGuests.Any(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == "3")))
                {

                    ProfilesTypeProfileInfo companyProfile = hotelReservation.ResGuests.First(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == "3")).Profiles.First(y => y.Profile != null && y.Profile.ProfileType1 == "3");

                    ChannelReservationInformation.EError companyError = ChannelReservationInformation.EError.None;

                    CompanyInformation company = BuildCompanyInformation(companyProfile, out companyError);

                    if (companyError != ChannelReservationInformation.EError.None)
                    {
                        reservation.ErrorCode = companyError;
                        throw new Exception("Invalid company information");
                    }

                    reservation.ChannelCompany = company;
                }

                #endregion

                #region services

                // Services keyed by RPH or counter. They are attached later to the first room type
                // of every room stay, and their prices are taken off each stay's total.
                Dictionary<string, ServiceInformation> servicesList = new Dictionary<string, ServiceInformation>();

                ServiceInformation service = null;

                ChannelReservationInformation.EError serviceError = ChannelReservationInformation.EError.None;

                if (hotelReservation.Services != null)
                {
                    // A separate counter from the guest one. It starts again at 1 and advances
                    // only after a successful add.
                    int generatefRPH = 1;
                    foreach (ServiceType tempService in hotelReservation.Services)
                    {
                        // As with guests, an error returned by BuildService rejects the whole
                        // booking.
                        service = BuildService(tempService, out serviceError);

                        if (serviceError != ChannelReservationInformation.EError.None)
                        {
                            reservation.ErrorCode = serviceError;
                            throw new Exception("Invalid service information");
                        }

                        // A service that is not included in the rate must carry at least one
                        // price.
                        if (!service.IncludedOnRate && !service.PriceAfterTax.HasValue && !service.PriceBeforeTax.HasValue)
                        {
                            reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                            throw new Exception("Invalid service price");
                        }

                        // For example, services without RPHs get "1", "2" and "3" in message
                        // order. A later service with the explicit RPH "2" then collides and
                        // fails.
                        key = string.IsNullOrEmpty(service.RPH) ? generatefRPH.ToString() : service.RPH;

                        try
                        {
                            // Duplicate service keys are rejected in the same way as guest RPHs.
                            servicesList.Add(key, service);
                        }
                        catch (Exception ex)
                        { 
                            reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                            reservation.ErrorMsg = ex.Message;

                            throw ex;
                        }

                        generatefRPH++;
                    }
                }

                #endregion

                // Copied as given in the message, with no conversion.
                reservation.ChannelReseDateTime = hotelReservation.CreateDateTime;

                // GetChannelReservationType reads the type from the whole message, and the result
                // is copied into both type fields of the base record.
                reservation.ChannelReseType = GetChannelReservationType(hotelReservation);

                reservation.ChannelReseTypeInformedByChannel = reservation.ChannelReseType;

                // Holds the booking channel name used for ExtranetName. It stays empty when POS
                // has no primary booking channel with a code.
                string channelCodeName = string.Empty;

                #region POS

                // A POS entry qualifies only when Primary is both specified and true and the
                // company code is non-empty. The first such entry is used.
                if (hotelReservation.POS != null && hotelReservation.POS.Where(x => x.BookingChannel != null && x.BookingChannel.PrimarySpecified && x.BookingChannel.Primary && x.BookingChannel.CompanyName != null && !string.IsNullOrEmpty(x.BookingChannel.CompanyName.Code)).Any())
                {
                    SourceType posSource = hotelReservation.POS.Where(x => x.BookingChannel != null && x.BookingChannel.PrimarySpecified && x.BookingChannel.Primary && x.BookingChannel.CompanyName != null && !string.IsNullOrEmpty(x.BookingChannel.CompanyName.Code)).First();
                    reservation.ChannelPrimaryCode = posSource.BookingChannel.CompanyName.Code;
                    // The name comes from the company name's text value and is kept aside for the
                    // extranet name fields set later.
                    channelCodeName = posSource.BookingChannel.CompanyName.Value;

                    // For this source code, the agency's code and name replace the booking channel
                    // when an agency with a code is present.
                    if (reservation.ChannelPrimaryCode == SOURCEIHOS && reservation.ChannelAgency != null && !string.IsNullOrEmpty(reservation.ChannelAgency.Code))
                    {
                        reservation.ChannelPrimaryCode = reservation.ChannelAgency.Code;
                        channelCodeName = reservation.ChannelAgency.Name;
                    }
                }

                #endregion

                #region resControl

                // Without ResGlobalInfo, neither the global comments nor the GDS or channel IDs
                // are read, and the base gets no extranet data from this block.
                if (hotelReservation.ResGlobalInfo != null)
                {
                    #region comments

                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        List<string> comments = new List<string>();
                        // Only comments with at least one non-empty formatted text item are kept.
                        // GetSpecificComment decides the text taken from each.
                        foreach (CommentTypeComment comment in hotelReservation.ResGlobalInfo.Comments.Where(x => x.Items != null && x.Items.Where(y => (y is FormattedTextTextType) && !string.IsNullOrEmpty(((FormattedTextTextType)y).Value)).Any()))
                            comments.Add(GetSpecificComment(comment));
                        // This assignment replaces whatever Comments held. Empty entries are
                        // dropped and the rest are trimmed, so comments "a " and "b" give "a; b".
                        reservation.Comments = string.Join("; ", comments.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                    }

                    #endregion

                    #region codigo

                    // Either ID type qualifies, and the first one in message order wins.
                    // FirstOrDefault cannot return null because the Any check uses the same
                    // predicate.
                    if (hotelReservation.ResGlobalInfo.HotelReservationIDs != null && hotelReservation.ResGlobalInfo.HotelReservationIDs.Any(x => x.ResID_Type == RESIDTYPEGDS || x.ResID_Type == RESIDTYPECHANNEL))
                    {
                        HotelReservationIDsTypeHotelReservationID uuIDReserva = hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x => x.ResID_Type == RESIDTYPEGDS || x.ResID_Type == RESIDTYPECHANNEL);
                        // ExtranetName and ExtranetID are set on the base here. Each room stay may
                        // set them again on its clone from the ID whose source matches the primary
                        // channel code.
                        reservation.ExtranetName = channelCodeName;
                        reservation.ExtranetID = uuIDReserva.ResID_Value;
                        // The GDS or channel ID becomes the PMS voucher unless the hotel uses the
                        // reservation ID as the voucher.
                        if (_hotel.BookingVoucherType != EBookingVoucherType.ReservationID)
                        {
                            reservation.PMSVoucher = uuIDReserva.ResID_Value;
                            reservation.PMSVoucherDescription = uuIDReserva.ResID_Source;
                        }
                    }

                    #endregion
                }

                // Only the first billing instruction with a non-empty code is used.
                if (hotelReservation.BillingInstructionCode != null && hotelReservation.BillingInstructionCode.Any(x => !string.IsNullOrEmpty(x.BillingCode)))
                {
                    // FirstOrDefault always finds a value, because the Any check above used the
                    // same predicate.
                    reservation.ChannelRoutingCode = hotelReservation.BillingInstructionCode.FirstOrDefault(x => !string.IsNullOrEmpty(x.BillingCode)).BillingCode;
                    // The routing code is always appended with a leading "; ", even when there are
                    // no comments yet.
                    reservation.Comments += "; Routingcode: " + reservation.ChannelRoutingCode + ";";
                }

                #endregion


                #region Room stay

                // A booking must have at least one room stay. Otherwise the else branch rejects
                // it.
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Any())
                {
                    bool addGuestData = false;
                    // Reset from each stay's own total, so price checks compare one stay at a
                    // time.
                    decimal totalPrice = decimal.Zero;
                    decimal? priceTemp = null;
                    // Not reset between room stays. It gathers the service prices, room prices and
                    // adjustments of every stay into the group total.
                    decimal totalServicePrice = decimal.Zero;
                    int roomStaysNum = 2;
                    Dictionary<string, int> roomStayGuestCounts = null;

                    foreach (RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays)
                    {
                        // Each stay starts with an empty list of its own room copies, and
                        // addGuestData is cleared so that the stay attaches services again.
                        dividedReservations = new List<ChannelReservationInformation>();
                        addGuestData = false;
                        decimal? priceReservation = null, priceForDay = null;

                        // Written to the shared base on every stay, so a stay without a promotion
                        // code clears the value carried over from the previous stay.
                        reservation.PMSReservationOffer = roomStay.PromotionCode;

                        // Dates go on the base before it is cloned, so each stay's copy carries
                        // its own check-in and check-out.
                        if (roomStay.TimeSpan != null)
                        {
                            reservation.CheckIn = roomStay.TimeSpan.Start;
                            reservation.CheckOut = roomStay.TimeSpan.End;
                        }
                        else
                        {
                            reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                            reservation.ErrorMsg = "Invalid date information";
                            throw new Exception(reservation.ErrorMsg);
                        }

                        #region comments

                        // Room stay comments are appended to the shared base rather than to a
                        // copy, so the clone of every later stay also carries the comments of
                        // earlier stays.
                        if (roomStay.Comments != null)
                        {
                            List<string> comments = new List<string>();
                            foreach (CommentTypeComment comment in roomStay.Comments.Where(x => x.Items != null && x.Items.Where(y => (y is FormattedTextTextType) && !string.IsNullOrEmpty(((FormattedTextTextType)y).Value)).Any()))
                                comments.Add(GetSpecificComment(comment));
                            reservation.Comments += string.Join("; ", comments.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                        }

                        // Each membership appends one comment entry with its program code and
                        // account ID, again on the shared base.
                        if (roomStay.Memberships != null)
                        {
                            foreach (MembershipTypeMembership member in roomStay.Memberships)
                            {
                                reservation.Comments += "; Membership: program code -> " + member.ProgramCode + "; account id -> " + member.AccountID + ";";
                            }
                        }

                        #endregion

                        #region Price

                        // All prices in a room stay are treated as after tax.
                        GeneralPriceType = EPriceType.AfterTax;
                        // Set on the base for every stay, so all room copies report taxes as
                        // included.
                        reservation.InformedTaxes = TaxesValueType.TaxesIncluded;

                        if (roomStay.Total != null)
                        {
                            // A before-tax amount wins even when an after-tax amount is also
                            // specified. For example, 100.00 before tax with 10.00 of taxes gives
                            // a total of 110.00.
                            if (roomStay.Total.AmountBeforeTaxSpecified)
                            {
                                // When a before-tax amount is given, any taxes are added to it so
                                // that the comparison is always made against an after-tax total.
                                priceReservation = roomStay.Total.AmountBeforeTax + ((roomStay.Total.Taxes != null && roomStay.Total.Taxes.AmountSpecified) ? roomStay.Total.Taxes.Amount : 0);
                            }
                            else if (roomStay.Total.AmountAfterTaxSpecified)
                            {
                                // Used only when no before-tax amount is specified. No taxes are
                                // added because this figure already includes them.
                                priceReservation = roomStay.Total.AmountAfterTax;
                            }
                        }

                        // A room stay without a usable total cannot be checked and fails the
                        // booking.
                        if (!priceReservation.HasValue)
                        {
                            reservation.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                            reservation.ErrorMsg = "Invalid room stay total price information";
                            throw new Exception("Invalid room stay total price information");
                        }

                        // totalPrice is the running remainder for this stay. Services and every
                        // room copy are subtracted from it further down.
                        totalPrice = priceReservation.Value;

                        #endregion

                        // Placeholder room code. The real sequential code is set when rooms are
                        // split.
                        reservation.ChannelRoomReseCode = "-1";

                        // The base's segment code is replaced only by a non-empty market code.
                        if (!string.IsNullOrEmpty(roomStay.MarketCode))
                            reservation.ChannelMarketSegmentCode = roomStay.MarketCode;

                        #region Customers

                        // Each room stay starts from a clone of the booking-level data, with its
                        // own customers and primary guest.
                        ChannelReservationInformation channelReservation = reservation.CloneChannelReservationInformation();

                        // The clone must not inherit the base's customer list or primary guest, so
                        // both are rebuilt for this stay.
                        channelReservation.Customers = new List<CustomerInformation>();
                        channelReservation.PrimaryCustomer = null;
                        // guestList is always created, so this skips guest assignment only when
                        // the booking had no accepted guests. Such a stay then fails the customer
                        // count check.
                        if (guestList != null && guestList.Any())
                        {
                            // When the stay lists a different number of guest RPHs than the
                            // booking has guests, the related travelers of each guest fill the
                            // RPHs not yet in guestList, in order.
                            if (roomStay.ResGuestRPHs != null && roomStay.ResGuestRPHs.Length != hotelReservation.ResGuests.Length)
                            {
                                if (guestList.Any(x => x.Value.RelatedTravelerAsGuestsList != null && x.Value.RelatedTravelerAsGuestsList.Any()))
                                {
                                    int currentRelatedTraveler = 0;
                                    // Takes the guests whose related traveler lists are non-empty,
                                    // in dictionary order, and their travelers are assigned in
                                    // that same order.
                                    List<CustomerInformation> relatedTravelerasGuestsList = guestList.Values.Where(x => x.RelatedTravelerAsGuestsList.Any()).ToList();
                                    // currentRPHs lists the stay's RPHs not yet in guestList, in
                                    // stay order. For example, with guest keys "1" and "2" and
                                    // stay RPHs "1" to "4", it holds "3" and "4", which the
                                    // related travelers take in order. More related travelers than
                                    // free RPHs push the index past the list and fail the booking.
                                    List<string> currentRPHs = roomStay.ResGuestRPHs.Where(x => !guestList.Keys.Any(y => y == x.RPH)).Select(x => x.RPH).ToList();
                                    foreach (CustomerInformation relatedTravelerasGuest in relatedTravelerasGuestsList)
                                    {
                                        foreach (CustomerInformation customerAsGuest in relatedTravelerasGuest.RelatedTravelerAsGuestsList)
                                        {
                                            // Entries are added to the shared guestList, so they
                                            // remain for every later room stay. A key that is
                                            // already present makes Add throw.
                                            guestList.Add(currentRPHs[currentRelatedTraveler], customerAsGuest);
                                            currentRelatedTraveler++;
                                        }                                    
                                    }                                
                                }
                            }
                            // Chosen from every guest of the booking, not only those referenced by
                            // this stay, and taken before the RPH selection below.
                            channelReservation.PrimaryCustomer = guestList.Values.FirstOrDefault(x => x.PrimaryIndicator);

                            // If the first RPH reference has no value, the stay gets every guest
                            // of the booking instead of a selection.
                            if (roomStay.ResGuestRPHs != null && roomStay.ResGuestRPHs.FirstOrDefault().RPH != null)
                            {
                                // Customers are added in the order of the stay's references, and
                                // the same guest can be referenced by several stays.
                                foreach (ResGuestRPH guestRPH in roomStay.ResGuestRPHs)
                                {
                                    CustomerInformation customer = null;
                                    // A referenced RPH with no matching guest fails the whole
                                    // booking.
                                    guestList.TryGetValue(guestRPH.RPH, out customer);

                                    if (customer == null)
                                    {
                                        reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                        throw new Exception("Invalid guest RPH");
                                    }

                                    // The guest object from guestList is added as is, so every
                                    // stay that references an RPH refers to the same customer
                                    // instance.
                                    channelReservation.Customers.Add(customer);
                                }
                            }
                            else
                            {
                                // Adds every guest, including any related travelers added above,
                                // in the dictionary's enumeration order.
                                channelReservation.Customers.AddRange(guestList.Values);
                            }
                        }

                        // When no guest is flagged as primary, the first guest of the stay is used
                        // as primary.
                        if (channelReservation.PrimaryCustomer == null && channelReservation.Customers.Any())
                            channelReservation.PrimaryCustomer = channelReservation.Customers[0];

                        // Reached with an empty list when the booking had no guests or the stay
                        // selected none.
                        if (channelReservation.Customers.Count < 1)
                        {
                            reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;

                            throw new Exception("No guest information");
                        }

                        #endregion

                        #region Guest counts

                        // int.Parse failures on Count end up here and are reported as invalid
                        // guest counts.
                        try
                        {
                            // Recreated for each stay and filled in step with the clone's
                            // GuestCount, except that child counts without an age bucket go only
                            // into this dictionary.
                            roomStayGuestCounts = new Dictionary<string, int>();
                            if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                            {
                                // True when any count in this stay carries an age bucket. That
                                // switches on the exclusion of child counts without one.
                                bool areAdultsWithAge = roomStay.GuestCounts.GuestCount.Any(x => !string.IsNullOrEmpty(x.AgeBucket));
                                foreach (GuestCountTypeGuestCount gc in roomStay.GuestCounts.GuestCount)
                                {
                                    // When some counts carry an age bucket, a child count without
                                    // one is left out of the reservation's GuestCount but still
                                    // goes into roomStayGuestCounts.
                                    bool adultWithoutAge = areAdultsWithAge && string.IsNullOrEmpty(gc.AgeBucket) && gc.AgeQualifyingCode == ChildCode;

                                    // Keys combine the qualifying code and the bucket, with "_-_"
                                    // standing in for no bucket. For example, code X with no
                                    // bucket gives "X|_-_". Repeated keys are summed.
                                    string key_cg = gc.AgeQualifyingCode + "|" + (!string.IsNullOrEmpty(gc.AgeBucket) ? gc.AgeBucket : "_-_");

                                    if (!adultWithoutAge)
                                    {
                                        if (!string.IsNullOrEmpty(key_cg))
                                        {
                                            // Counts for the same key are added together. For
                                            // example, two entries for code X without buckets,
                                            // with counts "1" and "2", leave "X|_-_" at 3.
                                            if (channelReservation.GuestCount.ContainsKey(key_cg))
                                            {
                                                int currentCount = channelReservation.GuestCount[key_cg];
                                                channelReservation.GuestCount[key_cg] = currentCount + int.Parse(gc.Count);
                                            }
                                            else
                                                channelReservation.GuestCount.Add(key_cg, int.Parse(gc.Count));
                                        }
                                    }

                                    if (roomStayGuestCounts.ContainsKey(key_cg))
                                    {
                                        int currentCount = roomStayGuestCounts[key_cg];
                                        // roomStayGuestCounts receives every count, including
                                        // child counts left out of the clone's GuestCount.
                                        roomStayGuestCounts[key_cg] = currentCount + int.Parse(gc.Count);
                                    }
                                    else
                                        roomStayGuestCounts.Add(key_cg, int.Parse(gc.Count));
                                }
                            }
                        }
                        catch (Exception inEx)
                        {
                            // A non-numeric Count, such as "two", reaches this handler through
                            // int.Parse.
                            reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                            reservation.ErrorMsg = inEx.Message;

                            throw inEx;
                        }

                        #endregion

                        #region Guarantee

                        // Only the first guarantee element is read for the code. An empty
                        // guarantee array makes First throw, which ends up as invalid data.
                        if (roomStay.Guarantee != null)
                        {
                            // The guarantee code "NONE" is mapped to "GX". Any other code,
                            // including an empty one, is passed through unchanged.
                            if (!string.IsNullOrEmpty(roomStay.Guarantee.First().GuaranteeCode) && roomStay.Guarantee.First().GuaranteeCode == "NONE")
                                channelReservation.ChannelGuaranteeCode = "GX";
                            else
                                channelReservation.ChannelGuaranteeCode = roomStay.Guarantee.First().GuaranteeCode;
                        }

                        // Card and token handling runs inside its own handler, so any failure here
                        // is reported as invalid credit card information.
                        if (roomStay.Guarantee != null && roomStay.Guarantee.Any(x => x.GuaranteesAccepted != null))
                        {
                            try
                            {
                                if (roomStay.Guarantee != null && roomStay.Guarantee.Any(x => x.GuaranteesAccepted != null && x.GuaranteesAccepted.Any(y => y.Item is PaymentCardType)))
                                {
                                    // Uses the first guarantee that accepts a card and the first
                                    // card it accepts. Other cards are ignored.
                                    GuaranteeType guarantee = roomStay.Guarantee.FirstOrDefault(x => x.GuaranteesAccepted != null && x.GuaranteesAccepted.Any(y => y.Item is PaymentCardType));
                                    PaymentCardType tokenCard = (PaymentCardType)guarantee.GuaranteesAccepted.FirstOrDefault(x => x.Item is PaymentCardType).Item;
                                    // Token data takes priority. When it is present, only a masked
                                    // comment is added and no card details are built. Card details
                                    // are built only for card type "1" and when the hotel's card
                                    // integration type is not None.
                                    if (tokenCard.TPA_Extensions != null && tokenCard.TPA_Extensions.Items != null && tokenCard.TPA_Extensions.Items.Any(x => x is TokenInfoType))
                                    {
                                        TokenInfoType tokenInfo = (TokenInfoType)tokenCard.TPA_Extensions.Items.FirstOrDefault(x => x is TokenInfoType);
                                        // Only the last four characters of the token are kept, and
                                        // the rest are masked to the same length. For example, a
                                        // 16-character token shows as 12 asterisks plus its last
                                        // 4. Tokens of 3 characters or fewer are shown whole.
                                        string tokenLast4 = tokenInfo.Token.Length > 3 ? tokenInfo.Token.Substring(tokenInfo.Token.Length - 4, 4) : tokenInfo.Token;
                                        // PadLeft fills the kept characters out to the full token
                                        // length with asterisks. For a short token that was kept
                                        // whole, nothing is padded.
                                        string tokenMask = tokenLast4.PadLeft(tokenInfo.Token.Length, '*');
                                        // The token comment is appended to this stay's clone,
                                        // after any comments it already carries.
                                        channelReservation.Comments += "Token information: Id: " + tokenInfo.TokenProviderID + " Token: " + tokenMask + ";";
                                    }
                                    else if (tokenCard != null && tokenCard.CardType == "1" && _hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
                                        channelReservation.CreditCardInformation = BuildCreditCardInformation(tokenCard);


                                    // The guarantee name comes from the first formatted text of
                                    // the first non-null paragraph, and it is set only when that
                                    // text is non-empty.
                                    if (guarantee.GuaranteeDescription != null)
                                    {
                                        ParagraphType paragraph = guarantee.GuaranteeDescription.FirstOrDefault(x => x != null);
                                        if (paragraph != null)
                                        {
                                            FormattedTextTextType text = (FormattedTextTextType)paragraph.Items.FirstOrDefault(x => x is FormattedTextTextType);
                                            if (text != null && !string.IsNullOrEmpty(text.Value))
                                                channelReservation.ChannelGuaranteeName = text.Value;
                                        }
                                    }

                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure in the card block, including a failed cast or a
                                // missing element, becomes the credit card error.
                                reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                                reservation.ErrorMsg = ex.Message;
                                throw ex;
                            }
                        }

                        if (roomStay.DepositPayments != null)
                        {
                            // The payment list is replaced even when no usable deposit follows, so
                            // the stay's clone never keeps payments inherited from the base.
                            channelReservation.ReservationPayments = new List<ReservationPayment>();
                            // Any deposit block overrides the guarantee code with "DX", even one
                            // set earlier in this stay.
                            channelReservation.ChannelGuaranteeCode = "DX";

                            // Only the first deposit whose percent block has a specified amount is
                            // used. When none has one, the code stays "DX" and no payment data is
                            // read.
                            RequiredPaymentsTypeGuaranteePayment paymentInfo = roomStay.DepositPayments.FirstOrDefault(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified);
                            if (paymentInfo != null)
                            {
                                PaymentCardType card = null;

                                if (paymentInfo.AcceptedPayments != null)
                                    card = paymentInfo.AcceptedPayments.Where(x => x.Item is PaymentCardType).Select(x => (PaymentCardType)x.Item).FirstOrDefault();
                                // A card in the deposit replaces any card details built from the
                                // guarantee.
                                if (card != null)
                                    channelReservation.CreditCardInformation = BuildCreditCardInformation(card);

                                // The deposit amount is stored only when the hotel is set to use
                                // payment information as payment information.
                                if (_hotel.UsePaymentInformationInComments == EUsePaymentInformationInComments.AsPaymentInformation)
                                    channelReservation.ChannelDepositValue = paymentInfo.AmountPercent.Amount;

                                if (paymentInfo.Deadline != null && paymentInfo.Deadline.Any())
                                {
                                    RequiredPaymentsTypeGuaranteePaymentDeadline deadLine = paymentInfo.Deadline.FirstOrDefault();
                                    if (deadLine != null)
                                    {
                                        // AfterBooking and AfterConfirmation both map to the
                                        // arrival date. BeforeArrival subtracts
                                        // OffsetUnitMultiplier days, so arrival on the 10th with
                                        // "3" gives the 7th. Any other value leaves the date
                                        // unchanged, and an unparsable multiplier fails the
                                        // booking through the outer handler.
                                        if (deadLine.OffsetDropTime == GuaranteeTypeDeadlineOffsetDropTime.AfterBooking || deadLine.OffsetDropTime == GuaranteeTypeDeadlineOffsetDropTime.AfterConfirmation)
                                            channelReservation.ChannelDepositDateToPaid = roomStay.TimeSpan.Start;
                                        else if (deadLine.OffsetDropTime == GuaranteeTypeDeadlineOffsetDropTime.BeforeArrival)
                                            channelReservation.ChannelDepositDateToPaid = roomStay.TimeSpan.Start.AddDays(-int.Parse(deadLine.OffsetUnitMultiplier));

                                        // A deadline already in the past is moved to today.
                                        if (channelReservation.ChannelDepositDateToPaid < DateTime.Now.Date)
                                            channelReservation.ChannelDepositDateToPaid = DateTime.Now.Date;
                                    }
                                }

                                // error is only set by BuildReservationPayments, so this check
                                // sees the result of a payment built in an earlier pass.
                                if (error != ChannelReservationInformation.EError.None)
                                {
                                    reservation.ErrorCode = error;
                                    throw new Exception("Invalid payment information");
                                }

                                #region informacion pagos comentarios

                                // Only the first comment of the stay is searched for deposit data,
                                // and only its first item when that item is formatted text.
                                CommentTypeComment firstComment = roomStay.Comments != null ? roomStay.Comments.FirstOrDefault() : null;
                                FormattedTextTextType infoAdditional = firstComment != null && firstComment.Items != null ? firstComment.Items.FirstOrDefault() as FormattedTextTextType : null;

                                if (infoAdditional != null && !string.IsNullOrEmpty(infoAdditional.Value) && _hotel.UsePaymentInformationInComments == EUsePaymentInformationInComments.AsPaymentInformation)
                                {
                                    // Cleared so that the first room copy produced after this
                                    // point receives this stay's payment list.
                                    isFirts = false;

                                    string strPrice = string.Empty, strNroAutorizacion = string.Empty;
                                    decimal price;

                                    // ParseMessageBy returns the text between the configured start
                                    // and end markers. An empty result skips payment building and
                                    // adds no warning.
                                    string comments = ParseMessageBy(infoAdditional.Value, BeginDepositStrOnDepositComments, EndDepositStrOnDepositComments);

                                    if (!string.IsNullOrEmpty(comments))
                                    {
                                        // The deposit text is split on single spaces, and the
                                        // price and authorization are read by their configured
                                        // positions.
                                        string[] splitDepositComments = comments.Split(' ');

                                        strPrice = string.Empty;
                                        strNroAutorizacion = string.Empty;

                                        // Positions are zero-based indexes into the split text and
                                        // must fall inside it. For example, "Deposit 150.00 AUTH"
                                        // with price position 1 and authorization position 2 gives
                                        // "150.00" and "AUTH".
                                        if (PricePositionOnDepositComments.HasValue && splitDepositComments.Length > PricePositionOnDepositComments.Value)
                                            strPrice = splitDepositComments[PricePositionOnDepositComments.Value];
                                        if (AuthorizationPositionOnDepositComments.HasValue && splitDepositComments.Length > AuthorizationPositionOnDepositComments.Value)
                                            strNroAutorizacion = splitDepositComments[AuthorizationPositionOnDepositComments.Value];

                                        // A payment is recorded only when both an authorization
                                        // and a parsable price are found. Otherwise a warning is
                                        // added instead.
                                        if (!string.IsNullOrEmpty(strNroAutorizacion) && !string.IsNullOrEmpty(strPrice) && decimal.TryParse(strPrice, out price))
                                        {
                                            // BuildReservationPayments fills the shared error
                                            // variable, which the earlier check in this block
                                            // reads on later stays.
                                            ReservationPayment reservationPayment = BuildReservationPayments(paymentInfo, out error);
                                            if (error != ChannelReservationInformation.EError.None)
                                            {
                                                reservation.ErrorCode = error;
                                                throw new Exception("Invalid payment information");
                                            }
                                            // The payment value is the price read from the comment
                                            // text, not the deposit's percent amount. The currency
                                            // comes from the deposit block.
                                            reservationPayment.PaymentValue = decimal.Parse(strPrice);
                                            reservationPayment.ChannelPaymentReference = strNroAutorizacion;
                                            reservationPayment.AlmeVoCurrency = paymentInfo.AmountPercent.CurrencyCode;
                                            // ChannelRoutingCode was set on the base and cloned
                                            // into this stay, so the billing code travels with the
                                            // payment.
                                            reservationPayment.ChannelPaymentAdditionalInformation = channelReservation.ChannelRoutingCode;
                                            // Payments are added to the clone's list, which is
                                            // later handed to the first room copy that receives
                                            // payments.
                                            channelReservation.ReservationPayments.Add(reservationPayment);
                                        }
                                        else
                                            channelReservation.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.InvalidCommentsForPaymentIntegration });
                                    }
                                }

                                #endregion
                            }

                        }

                        #endregion

                        #region market
                        // Both values are set straight from the stay, so an absent MarketCode
                        // replaces the segment code copied from the base.
                        channelReservation.ChannelMarketOriginCode = roomStay.SourceOfBusiness;
                        channelReservation.ChannelMarketSegmentCode = roomStay.MarketCode;

                        #endregion

                        #region specialRequest

                        // Each special request becomes one entry with its code and, when present,
                        // the first non-empty formatted text as its name.
                        if (roomStay.SpecialRequests != null && roomStay.SpecialRequests.Any())
                        {
                            foreach (SpecialRequestTypeSpecialRequest specialR in roomStay.SpecialRequests)
                            {
                                SpecialRequestInformation specialRequest = new SpecialRequestInformation();

                                specialRequest.ChannelRequestCode = specialR.RequestCode;

                                FormattedTextTextType textSpecial = (FormattedTextTextType)specialR.Items.FirstOrDefault(x => x is FormattedTextTextType);

                                if (textSpecial != null && !string.IsNullOrEmpty(textSpecial.Value))
                                    specialRequest.ChannelRequestName = textSpecial.Value;

                                channelReservation.SpecialRequests.Add(specialRequest);
                            }
                        }

                        #endregion

                        ratesList = new Dictionary<string, BuildRateInformation>();
                        ratesData = new Dictionary<string, AuxRateData>();

                        #region rate plans

                        // Only the rate plan codes are recorded, and duplicates within the stay
                        // are skipped.
                        if (roomStay.RatePlans != null)
                        {
                            foreach (RatePlanType ratePlan in roomStay.RatePlans)
                            {
                                string ratePlanName = string.Empty;
                                // Rate plans are only registered here, with empty names, so later
                                // lookups give an empty name and meal plan.
                                if (!ratesData.ContainsKey(ratePlan.RatePlanCode))
                                {
                                    ratesData.Add(ratePlan.RatePlanCode, new AuxRateData()
                                        {
                                            RateDescription = ratePlanName
                                        });
                                }
                            }
                        }

                        #endregion

                        // Set again on the clone, so the voucher below uses this stay's promotion
                        // code.
                        if (roomStay.PromotionCode != null && !string.IsNullOrEmpty(roomStay.PromotionCode))                                                
                            channelReservation.PMSReservationOffer = roomStay.PromotionCode;

                        #region iter codes

                        if (hotelReservation.ResGlobalInfo != null && hotelReservation.ResGlobalInfo.HotelReservationIDs != null)
                        {
                            // Matches an ID whose source equals the primary channel code, which
                            // may be the agency code after the POS substitution. Its value is used
                            // both as the extranet ID and as the voucher description.
                            HotelReservationIDsTypeHotelReservationID extraNetID = hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x => x.ResID_Source == reservation.ChannelPrimaryCode);

                            if (extraNetID != null)
                            {
                                HotelReservationIDsTypeHotelReservationID eID = extraNetID;

                                channelReservation.ExtranetName = channelCodeName;
                                channelReservation.ExtranetID = eID.ResID_Value;
                                channelReservation.PMSVoucherDescription = eID.ResID_Value;
                            }

                            // The first ID of the itinerary type, when present, supplies
                            // ItineraryID for the itinerary voucher mode.
                            HotelReservationIDsTypeHotelReservationID itineraryID = hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x => x.ResID_Type == RESIDTYPEITINERARY);

                            if (itineraryID != null)
                                channelReservation.ItineraryID = itineraryID.ResID_Value;
                        }

                        // ExtranetID falls back to the channel reservation code when no extranet
                        // ID is present.
                        if (_hotel.BookingVoucherType == EBookingVoucherType.OriginalCode)
                        {
                            // In this mode the extranet ID wins over the channel reservation code.
                            // In the combined mode below, ExtranetName "X" and offer "P" give
                            // "X(P)". Voucher types not named in this chain keep the voucher
                            // copied from the base.
                            if (!string.IsNullOrEmpty(channelReservation.ExtranetID))
                                channelReservation.PMSVoucher = channelReservation.ExtranetID;
                            else
                                channelReservation.PMSVoucher = reservation.ChannelReseCode;
                        }
                        else if (_hotel.BookingVoucherType == EBookingVoucherType.PromoCode)
                            channelReservation.PMSVoucher = channelReservation.PMSReservationOffer;
                        else if (_hotel.BookingVoucherType == EBookingVoucherType.OriginalCodeAndPromotion)
                            channelReservation.PMSVoucher = reservation.ExtranetName + "(" + channelReservation.PMSReservationOffer + ")";
                        else if (_hotel.BookingVoucherType == EBookingVoucherType.ItineraryCode)
                            channelReservation.PMSVoucher = channelReservation.ItineraryID;

                        #endregion

                        // When RoomRates is absent, no room type is built. The stay then produces
                        // no room copies, and reading its last room further down throws, which
                        // fails the booking.
                        if (roomStay.RoomRates != null)
                        {
                            int priceDay = 1;
                            int count = 1;

                            if (roomStay.RoomRates.RoomRate != null && roomStay.RoomRates.RoomRate.Any())
                            {
                                foreach (RoomStayTypeRoomRatesRoomRate rateTemp in roomStay.RoomRates.RoomRate)
                                {
                                    // A missing or unparsable NumberOfUnits defaults to 1.
                                    if (!int.TryParse(rateTemp.NumberOfUnits, out count)) count = 1;

                                    // Zero or negative unit counts, such as "0", are rejected.
                                    if (count < 1)
                                    {
                                        reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                        throw new Exception("Invalid room rate number of units");
                                    }

                                    // One BuildRateInformation exists per room type in a room
                                    // stay. Each one clones the stay data, so every room type
                                    // becomes its own set of reservations.
                                    ratesList.TryGetValue(rateTemp.RoomTypeCode, out buildRate);

                                    if (buildRate == null)
                                    {
                                        // The room type record is cloned from the stay copy, so it
                                        // inherits the stay's customers, guest counts, guarantee,
                                        // deposit and comments.
                                        ChannelReservationInformation tempRes = channelReservation.CloneChannelReservationInformation();

                                        if (!string.IsNullOrEmpty(rateTemp.InvBlockCode))
                                        {
                                            tempRes.ChannelGroupReference = rateTemp.InvBlockCode;
                                            // The group reference comes only from the first rate
                                            // line of the room type. Later lines with other block
                                            // codes do not change it.
                                            tempRes.Comments += "; Group reservation: " + rateTemp.InvBlockCode;
                                        }

                                        tempRes.ChannelRoomTypeCode = rateTemp.RoomTypeCode;

                                        buildRate = new BuildRateInformation();
                                        buildRate.Rese = tempRes;
                                        // RoomCount comes from the first rate line of this room
                                        // type, and every later line is checked against it.
                                        buildRate.RoomCount = count;

                                        // Registered under the room type code, so later rate lines
                                        // of the same type reuse this record.
                                        ratesList.Add(rateTemp.RoomTypeCode, buildRate);
                                    }

                                    // Every rate line for the same room type must state the same
                                    // number of units, because the per-room split depends on it.
                                    if (buildRate.RoomCount != count)
                                    {
                                        // For example, two lines for the same room type with "2"
                                        // and "1" units fail here.
                                        reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }

                                    #region Services

                                    // Services are attached only once per room stay, to whichever
                                    // room type appears first, and their after-tax prices are
                                    // taken off the booking total before rooms are compared with
                                    // it.
                                    if (!addGuestData) // only one time for each roomstay
                                    {
                                        foreach (KeyValuePair<string, ServiceInformation> serviceTemp in servicesList)
                                        {
                                            ServiceInformation serviceInf = serviceTemp.Value;

                                            // A service accepted earlier with only a before-tax
                                            // price fails here when it is not included in the
                                            // rate, because only after-tax prices can be taken off
                                            // the after-tax total.
                                            if (!serviceInf.IncludedOnRate && !serviceInf.PriceAfterTax.HasValue)
                                            {
                                                reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                                reservation.ErrorMsg = "Can´t obtain after tax service price";
                                                throw new Exception("Can´t obtain after tax service price");
                                            }

                                            buildRate.Rese.Services.Add(serviceInf);
                                            // Every service with an after-tax price reduces the
                                            // stay remainder, even when it is included in the
                                            // rate. Only services not included in the rate count
                                            // toward the group total. For example, a stay total of
                                            // 500.00 and a 20.00 extra leave 480.00 for the rooms
                                            // to match.
                                            totalPrice -= serviceInf.PriceAfterTax.GetValueOrDefault();
                                            if (!serviceInf.IncludedOnRate)
                                                totalServicePrice += serviceInf.PriceAfterTax.Value;
                                        }

                                        addGuestData = true;
                                    }

                                    #endregion

                                    // A rate line without a plan code fails the booking before any
                                    // of its prices are read.
                                    if (string.IsNullOrEmpty(rateTemp.RatePlanCode))
                                    {
                                        reservation.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                        throw new Exception("Invalid rate plan information");
                                    }

                                    RatesInformation rates = null;

                                    // Plans are grouped per room type, so rate lines of the same
                                    // type and plan add their windows to one RatesInformation.
                                    buildRate.Rese.Rates.TryGetValue(rateTemp.RatePlanCode, out rates);

                                    if (rates == null)
                                    {
                                        rates = new RatesInformation();
                                        buildRate.Rese.Rates.Add(rateTemp.RatePlanCode, rates);

                                        rates.ChannelRatePlanCode = rateTemp.RatePlanCode;
                                        ratesData.TryGetValue(rates.ChannelRatePlanCode, out rate);

                                        rates.ChannelRatePlanName = rate != null ? rate.RateDescription : string.Empty;
                                        rates.ChannelMealPlanCode = rate != null ? rate.ChannelMealPlan : string.Empty;
                                    }

                                    #region Dailyrates

                                    foreach (RateTypeRate currentRate in rateTemp.Rates)
                                    {
                                        //get dates
                                        try
                                        {
                                            // Only the date parts are kept, so times in
                                            // EffectiveDate and ExpireDate are dropped before the
                                            // windows are compared.
                                            currentDate = currentRate.EffectiveDate.Date;
                                            // ExpireDate is treated as exclusive, so the last
                                            // priced night is the day before it. For example,
                                            // effective on the 1st and expiring on the 4th prices
                                            // the nights of the 1st, 2nd and 3rd.
                                            fechaFin = currentRate.ExpireDate.Date.AddDays(-1);

                                            fechaInicioAjustado = currentRate.EffectiveDate.Date;
                                            fechaFinalAjustado = currentRate.ExpireDate.Date.AddDays(-1);
                                        }
                                        catch (Exception inEx)
                                        {
                                            reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                            reservation.ErrorMsg = inEx.Message;

                                            throw inEx;
                                        }

                                        // MinDate and MaxDate widen to the earliest start and the
                                        // latest last night across all windows of the room type.
                                        if (currentDate.Date < buildRate.MinDate)
                                            buildRate.MinDate = currentDate;

                                        if (fechaFinalAjustado.Date > buildRate.MaxDate)
                                            buildRate.MaxDate = fechaFinalAjustado;

                                        // A rate window must run forward and lie entirely within
                                        // the check-in and check-out dates of the stay. Otherwise
                                        // the booking is rejected.
                                        if (fechaFin < currentDate || fechaInicioAjustado < buildRate.Rese.CheckIn.Date || fechaInicioAjustado > buildRate.Rese.CheckOut.Date || fechaFinalAjustado > buildRate.Rese.CheckOut.Date || fechaFinalAjustado < buildRate.Rese.CheckIn.Date)
                                        {
                                            // For example, a stay from the 1st to the 4th rejects
                                            // a window whose last night is the 5th.
                                            reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidRateDate;
                                            throw new Exception("Invalid rate date");
                                        }

                                        try
                                        {
                                            #region price rate + tax

                                            // Cleared for each window, so a window without Base
                                            // prices its nights at zero instead of reusing the
                                            // previous window's price.
                                            priceTemp = null;

                                            try
                                            {
                                                if (currentRate.Base != null)
                                                {
                                                    // GetRateAfterTax turns the Base amount into an
                                                    // after-tax figure and is also given the stay total.
                                                    // A null result is treated as a missing rate total.
                                                    priceTemp = GetRateAfterTax(reservation, currentRate.Base, priceReservation, priceForDay);

                                                    if (!priceTemp.HasValue)
                                                        throw new Exception("Rate total not found");

                                                    // Only the first currency seen for the room type is
                                                    // kept, and the same value is written to the base as
                                                    // its group currency.
                                                    if (string.IsNullOrEmpty(buildRate.Rese.ChannelCurrencyCode))
                                                    {
                                                        buildRate.Rese.ChannelCurrencyCode = currentRate.Base.CurrencyCode;
                                                        reservation.ChannelGroupCurrencyCode = currentRate.Base.CurrencyCode;
                                                    }

                                                    // The rate amount covers all units of this room
                                                    // type, so it is divided per room. For example,
                                                    // 201.00 for 2 units gives 100.50 per room per
                                                    // night.
                                                    priceTemp = decimal.Round(priceTemp.Value / buildRate.RoomCount, 2);
                                                }

                                                // Occupancy prices are read only when the extensions
                                                // hold an occupancy block. Entries without a
                                                // specified amount are skipped.
                                                if (currentRate.TPA_Extensions != null && currentRate.TPA_Extensions.Items.Any(x => x is OccupancyRatesType))
                                                {
                                                    OccupancyRatesType occupancy = (OccupancyRatesType)currentRate.TPA_Extensions.Items.FirstOrDefault(x => x is OccupancyRatesType);
                                                    Dictionary<string, ChannelOccupancyPrice> dateOccupanciesRate = null;
                                                    ChannelOccupancyPrice occupationRate = null;
                                                    foreach (OccupancyRateType occupancyRate in occupancy.OccupancyRate.Where(x => x.AmountSpecified))
                                                    {
                                                        // Occupancy prices are grouped by date and then by
                                                        // occupancy key. The first amount seen for a key is
                                                        // kept.
                                                        buildRate.Rese.ChannelOccupancyPriceDate.TryGetValue(occupancyRate.Date.Date, out dateOccupanciesRate);
                                                        if (dateOccupanciesRate == null)
                                                        {
                                                            dateOccupanciesRate = new Dictionary<string, ChannelOccupancyPrice>();
                                                            buildRate.Rese.ChannelOccupancyPriceDate.Add(occupancyRate.Date.Date, dateOccupanciesRate);
                                                        }

                                                        dateOccupanciesRate.TryGetValue(occupancyRate.OccupcyRateTypeKey, out occupationRate);
                                                        // As with the nightly price, each occupancy amount
                                                        // is divided by the number of units, so 80.00 for 2
                                                        // units gives 40.00.
                                                        if (occupationRate == null)
                                                            dateOccupanciesRate.Add(occupancyRate.OccupcyRateTypeKey, new ChannelOccupancyPrice()
                                                            {
                                                                ChannelPaxType = occupancyRate.AgeQualifyingCode,
                                                                Date = occupancyRate.Date,
                                                                MaxAge = occupancyRate.MaxAge,
                                                                MinAge = occupancyRate.MinAge,
                                                                Price = decimal.Round(occupancyRate.Amount / buildRate.RoomCount, 2)
                                                            });

                                                    }
                                                }
                                            }
                                            catch (Exception inEx)
                                            {
                                                // An error code set deeper in the call is kept, so
                                                // only otherwise unexplained failures become price
                                                // errors.
                                                if (reservation.ErrorCode == ChannelReservationInformation.EError.None)
                                                {
                                                    reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                                    reservation.ErrorMsg = inEx.Message;
                                                }

                                                throw inEx;
                                            }

                                            #endregion

                                            //calculate price by day
                                            currentDate = fechaInicioAjustado;

                                            // Both ends are inclusive here because the end date
                                            // was already moved back one day, so each night of the
                                            // window gets exactly one entry.
                                            for (; currentDate <= fechaFinalAjustado; currentDate = currentDate.AddDays(1))
                                            {
                                                try
                                                {
                                                    // Dictionary.Add throws when a date is already
                                                    // present. Two rate windows covering the same night
                                                    // of the same room type therefore become a
                                                    // duplicate-price error naming that day.
                                                    buildRate.Rese.ChannelRoomPriceDate.Add(currentDate, priceTemp.GetValueOrDefault());
                                                }
                                                catch (Exception)
                                                {
                                                    reservation.ErrorCode = ChannelReservationInformation.EError.ChannelDuplicatePriceDayInformation;
                                                    // The day is formatted as day/month/year with the
                                                    // invariant culture, so the message reads the same
                                                    // whatever the current culture.
                                                    reservation.ErrorMsg = string.Format("Duplicate price for day {0}", currentDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));

                                                    throw new Exception(reservation.ErrorMsg);
                                                }

                                                // ResePriceValue accumulates one per-room amount for
                                                // each night. It is compared with the booking total
                                                // later.
                                                buildRate.Rese.ResePriceValue += priceTemp.GetValueOrDefault();
                                            }
                                        }
                                        catch (Exception dataEx)
                                        {
                                            // Any failure while pricing days overwrites the error
                                            // code with the generic invalid data error.
                                            reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                            reservation.ErrorMsg = dataEx.Message;

                                            throw dataEx;
                                        }

                                        // Each window is also recorded under its rate plan as one
                                        // date range with its per-room nightly price.
                                        PriceDate pricedate = new PriceDate();
                                        pricedate.FromDate = fechaInicioAjustado;
                                        pricedate.ToDate = fechaFinalAjustado;
                                        pricedate.Price = priceTemp.GetValueOrDefault();

                                        rates.Prices.Add(pricedate);
                                    }
                                    #endregion

                                    priceDay++;
                                }
                            }
                            else
                            {
                                // A RoomRates block with no RoomRate entries is treated as invalid
                                // data.
                                reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                throw new Exception("Invalid room rate data");
                            }

                        }

                        //Calculate price by room and people
                        foreach (KeyValuePair<string, BuildRateInformation> rateEntry in ratesList)
                        {
                            currentDate = rateEntry.Value.MinDate;

                            // The number of priced dates must equal the number of nights, and a
                            // same-day stay counts as one night. For example, check-in on the 1st
                            // and check-out on the 4th requires exactly 3 dates in
                            // ChannelRoomPriceDate.
                            int daysCount = (rateEntry.Value.Rese.CheckOut.Date != rateEntry.Value.Rese.CheckIn.Date ? (rateEntry.Value.Rese.CheckOut.Date - rateEntry.Value.Rese.CheckIn.Date).Days : 1);

                            // A gap or an extra day in the rate windows shows up here as a count
                            // mismatch and is reported as invalid price information.
                            if (daysCount != rateEntry.Value.Rese.ChannelRoomPriceDate.Count)
                            {
                                reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("Invalid room rate data");
                            }

                            // One reservation is produced per booked unit, all sharing the room
                            // type's daily prices. For example, RoomCount 2 with a 3-night sum of
                            // 300.00 adds two reservations and subtracts 600.00 from totalPrice.
                            for (int i = 0; i < rateEntry.Value.RoomCount; i++)
                            {
                                // Cloned from the room type record, which carries its customers,
                                // nightly prices and occupancy data.
                                ChannelReservationInformation currentReservation = rateEntry.Value.Rese.CloneChannelReservationInformation();

                                // Payments are attached only to the first room reservation
                                // produced while isFirts is false. isFirts is reset only when
                                // deposit comments are processed.
                                if (!isFirts)
                                {
                                    // The copy receives the stay's payment list by reference, not
                                    // a new list.
                                    currentReservation.ReservationPayments = channelReservation.ReservationPayments;
                                    isFirts = true;
                                }

                                // Services are kept only on the first copy of each room type so
                                // that they are not counted once per unit.
                                if (i == 0)
                                    currentReservation.Services = rateEntry.Value.Rese.Services;

                                // totalPrice starts at the booking total and is reduced by every
                                // room copy of every room type, so a non-zero remainder means the
                                // daily prices do not match the total.
                                totalPrice -= currentReservation.ResePriceValue;

                                // totalServicePrice ends up holding services plus room prices,
                                // including any later adjustments. It becomes the group total
                                // shown on every reservation.
                                totalServicePrice += currentReservation.ResePriceValue;                           

                                // Room codes are 1-based and keep counting across all room stays
                                // of the booking.
                                currentReservation.ChannelRoomReseCode = (reservations.Count + 1).ToString();

                                // Added to both the booking-wide list and this stay's list, so the
                                // same object is later adjusted through either one.
                                reservations.Add(currentReservation);
                                dividedReservations.Add(currentReservation);

                            }
                        }

                        // Occupancy prices are expanded against the guest counts only for rooms
                        // that received occupancy data.
                        foreach (ChannelReservationInformation currentReservation in dividedReservations)
                        {
                            if (currentReservation.ChannelOccupancyPriceDate != null && currentReservation.ChannelOccupancyPriceDate.Any())
                                FillChannelOccupancyPriceDateInformation(currentReservation, currentReservation.GuestCount);
                        }

                        // The last room of the stay receives any rounding adjustments.
                        ChannelReservationInformation last = dividedReservations[dividedReservations.Count - 1];

                        #region Compruebo integridad de precios con total del booking 

                        // A remainder of zero means the stay's nightly prices plus services match
                        // its total, and no adjustment is made.
                        if (totalPrice != decimal.Zero)
                        {
                            Dictionary<DateTime, decimal> integratedPrices = null;

                            // Differences of one cent or less, in either direction, are absorbed
                            // into the last day of the last room of this stay rather than
                            // rejected. For example, a booking total of 300.00 against daily sums
                            // of 299.99 leaves 0.01, which is added to that final night.
                            if (Math.Abs(totalPrice) <= (decimal)0.01)
                            {
                                last = dividedReservations[dividedReservations.Count - 1];
                                // AdjustLastDayOfReservation receives the signed remainder, so a
                                // negative difference lowers the final night.
                                AdjustLastDayOfReservation(last, totalPrice);
                                // The comment and the warning mark the last room as changed by the
                                // integration service.
                                last.AddDailyAdjustComments("Prices adjusted by integration service");
                                last.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                // The group total moves by the same amount, so it matches the
                                // adjusted nights.
                                totalServicePrice += totalPrice;
                            }
                            else
                            {
                                // A larger mismatch is only rewritten when the hotel is configured
                                // to send prices and the booking total is non-zero. Every other
                                // case fails the whole booking.
                                if (_hotel.ActionWhenPriceReservationError == EActionWhenPriceError.DistributeDifference && priceReservation.HasValue && priceReservation != decimal.Zero)
                                {
                                    // sumNewPrice gathers the rescaled nights of all rooms of the
                                    // stay, so it can be compared with the stay total after
                                    // rounding.
                                    decimal newPrice, sumNewPrice = decimal.Zero;
                                    decimal daysReservationPrice;
                                    // The weights use the room copies' current sums and night
                                    // counts, taken before any of them is rewritten.
                                    decimal roomsReservationPrice = dividedReservations.Sum(x => x.ResePriceValue);
                                    int roomsDaysCount = dividedReservations.Sum(x => x.ChannelRoomPriceDate.Count);
                                    foreach (ChannelReservationInformation currentReservation in dividedReservations)
                                    {
                                        integratedPrices = new Dictionary<DateTime, decimal>();
                                        //get total price
                                        daysReservationPrice = currentReservation.ResePriceValue;

                                        // The room's sum is rebuilt from the rescaled nights.
                                        currentReservation.ResePriceValue = decimal.Zero;

                                        //cada dia que se cobra no refleja su precio real, le sumo lo que le resto a todos los dias
                                        foreach (KeyValuePair<DateTime, decimal> day in currentReservation.ChannelRoomPriceDate)
                                        {
                                            // Each night is rescaled so that the nights of all rooms
                                            // in the stay add up to the booking total while keeping
                                            // their relative weights. For example, a total of 300 over
                                            // nights of 90 and 110 (sum 200) gives 135 and 165. When
                                            // all stored nights sum to zero, the total is split evenly
                                            // instead.
                                            if (roomsReservationPrice == decimal.Zero)
                                                newPrice = decimal.Round(priceReservation.Value / roomsDaysCount, 2);
                                            else
                                                newPrice = decimal.Round(priceReservation.Value * day.Value / roomsReservationPrice, 2);

                                            sumNewPrice += newPrice;
                                            integratedPrices.Add(day.Key, newPrice);

                                            // Occupancy prices for the same date follow the new
                                            // nightly price.
                                            currentReservation.AdjustChannelOccupancyPriceDate(day.Key, newPrice);

                                            currentReservation.ResePriceValue += newPrice;

                                            // After this line newPrice holds the change for the
                                            // night, so the group total moves by the same amount.
                                            // For example, a night raised from 90.00 to 135.00
                                            // adds 45.00.
                                            newPrice -= day.Value;

                                            totalServicePrice += newPrice;
                                        }

                                        // The room's nightly prices are replaced as a whole by the
                                        // rescaled dictionary.
                                        currentReservation.ChannelRoomPriceDate = integratedPrices;

                                        currentReservation.AddDailyAdjustComments("Prices adjusted by integration service");
                                        currentReservation.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                    }

                                    // Rounding each night to two decimals can leave the rescaled
                                    // sum a cent or so away from the booking total. That remainder
                                    // goes onto the last day of the last room.
                                    if (sumNewPrice != priceReservation.Value)
                                    {
                                        // For example, a total of 100.00 spread evenly over three
                                        // nights gives 33.33 each, a sum of 99.99 and a remainder
                                        // of 0.01 for the last night.
                                        totalPrice = priceReservation.Value - sumNewPrice;
                                        last = dividedReservations[dividedReservations.Count - 1];
                                        AdjustLastDayOfReservation(last, totalPrice);
                                        last.AddDailyAdjustComments("Prices adjusted by integration service");
                                        last.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                        totalServicePrice += totalPrice;
                                    }
                                }
                                else
                                {
                                    // A larger difference is rejected when redistribution is not
                                    // enabled or when the stay total is zero.
                                    reservation.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                                    throw new Exception("Invalid room stay total price information");
                                }
                            }
                        }

                        #endregion
                    }

                    // Runs once after all room stays, so every room sees the final group total.
                    foreach (ChannelReservationInformation currentReservation in reservations)
                    {
                        // Every room gets the same group total, which covers all room stays and
                        // services.
                        currentReservation.ChannelGroupTotalPriceAfterTax = totalServicePrice;

                        // Occupancy prices are checked only after every adjustment has been
                        // applied.
                        CheckValidChannelOccupancyPriceDateInformation(currentReservation);

                        // Only the first unit of each room type can hold services, and only the
                        // first room type of a stay receives any.
                        if (currentReservation.Services != null)
                        {
                            foreach (ServiceInformation reservationService in currentReservation.Services)
                            {
                                // A service without a date is placed on the room's check-in date
                                // and lasts one day.
                                if (reservationService.Date == DateTime.MinValue)
                                {
                                    // The date comes from the room that holds the service, and
                                    // DaysCount is defaulted only together with the date.
                                    reservationService.Date = currentReservation.CheckIn;
                                    if (reservationService.DaysCount == 0)
                                    {
                                        // A dateless service that already has a day count keeps
                                        // it.
                                        reservationService.DaysCount = 1;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Reached when RoomStays is missing or empty.
                    reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidRoomStay;
                    reservation.ErrorMsg = "Reservation without RoomStay";

                    throw new Exception("Reservation without RoomStay");
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Any failure discards every room built so far and returns only the base
                // reservation, carrying an error code and message.
                CommonTraceLog.GeneralLog.TraceError("Error processing xml resevation: ", ex);

                // An error code already set by a specific check is kept, and only otherwise
                // unexplained failures become invalid data.
                if (reservation.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    // ErrorMsg is filled here only when no specific code was set, so a specific
                    // code keeps whatever message its check gave, possibly none.
                    reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    reservation.ErrorMsg = ex.Message;
                }

                // Rooms from stays that succeeded are discarded too, and the caller gets exactly
                // one record, the base, with its error code.
                reservations.Clear();
                reservations.Add(reservation);
            }

            // On success the list holds one record per booked unit across all stays, with room
            // codes from "1" upward. On failure it holds only the base record.
            return reservations;
        }
        #endregion
    }
}
