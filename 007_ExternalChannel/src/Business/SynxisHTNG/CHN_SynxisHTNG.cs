/*
 * Builds the base for importing reservations from this channel: it maps each channel room and rate
 * to an internal room type rate plan, optionally confirms the entity and contract through an
 * external entity API, and copies the mapped codes onto the reservation and each of its rates.
 * CheckRoomTypeConversion calls CallEntityApi for every channel rate, and CallEntityApi in turn
 * calls FindRoomTypeRatePlan, which falls back from a sub-channel lookup to a general one. The
 * reservation's ErrorCode is the shared state: conversion checks run only while it is None, so the
 * first error stops later ones. Helpers turn transport, traveler, loyalty and billing address data
 * into readable text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExternalChannel.Business.SynxisHTNG
{
    public abstract partial class CHN_SynxisHTNG : ChannelImportBase
    {
        #region Constants

        protected const string CrsConfirmNumber = "e-GDS Reserve";

        protected const string BOOK = "Commit";

        protected const string MODIFY = "Modify";

        protected const string CANCEL = "Cancelled";

        /// <summary>
        /// CRSUNIQUEIDTYPE, RESIDTYPEEZYIELD and RESIDTYECRSPERESPONSE all hold "14" as separate
        /// constants, so changing one does not change the others.
        /// </summary>
        protected const string CRSUNIQUEIDTYPE = "14";

        protected const string COMMENTCANCELREASONCODE = "CancelReasonCode";

        protected const string COMMENTCANCELREASONNAME = "CancelReason";

        protected const string CRSRESIDSOURCE = "CRS";

        protected const string RESIDTYPEGDS= "22";

        protected const string RESIDTYPEEZYIELD = "14";

        protected const string RESIDTYPECHANNEL = "13";

        protected const string RESIDTYPECANCEL = "15";

        protected const string RESIDTYPEITINERARY = "34";

        protected const string SOURCEIHOS = "IHOS";

        protected const string CUSTOMERPROFILETYPE = "1";

        protected const string BOOKERPROFILETYPE = "21";

        protected const string GENDERUNKNONW = "Unknonw";

        protected const string GENDERMALE = "Male";

        protected const string GENDERFEMALE = "Female,";

        /// <summary>
        /// Eight phone technology codes from "1" to "8", held as strings rather than integers, so
        /// they compare as text.
        /// </summary>
        protected const string PHONETECHVOICE = "1";
        protected const string PHONETECHDATA = "2";
        protected const string PHONETECHFAX = "3";
        protected const string PHONETECHPAGER = "4";
        protected const string PHONETECHMOBILE = "5";
        protected const string PHONETECHTTY = "6";
        protected const string PHONETECHTELEX = "7";
        protected const string PHONETECHVOICEIP = "8";

        /// <summary>
        /// Only the CRS code here shares its value with other constants; the PMS code "10" appears
        /// nowhere else among them.
        /// </summary>
        protected const string RESIDTYECRSPERESPONSE = "14";
        protected const string RESIDTYEPMSPERESPONSE = "10";

        #endregion

        #region string vars

        /// <summary>
        /// Deposit-comment settings copied once by the constructor from the default channel
        /// configuration; the two positions are nullable, so an unset position stays null rather
        /// than zero.
        /// </summary>
        protected string BeginDepositStrOnDepositComments { get; set; }
        protected string EndDepositStrOnDepositComments { get; set; }
        protected Nullable<Int32> PricePositionOnDepositComments { get; set; }
        protected Nullable<Int32> AuthorizationPositionOnDepositComments { get; set; }

        /// <summary>
        /// A protected, non-readonly instance field rather than a constant, so derived classes can
        /// reassign it.
        /// </summary>
        protected string PmsConfirmNumber = "PmsConfirmNumber";

        #endregion string vars

        #region CHN_SynxisHTNG

        /// <summary>
        /// Passes the hotel, current time and version labels to the base import, then copies the
        /// four deposit-comment settings; defaultConfigurations must not be null, or a
        /// NullReferenceException is thrown after the base constructor has already run.
        /// </summary>
        public CHN_SynxisHTNG(Data.HotelChannel hotel,
                              Data.ChannelConfigurationDefault defaultConfigurations,
                              DateTime dateTimeNow,
                              string lblVersion,
                              string version)
            : base(hotel,
                   dateTimeNow,
                   lblVersion,
                   version)
        {
            BeginDepositStrOnDepositComments = defaultConfigurations.BeginDepositStrOnDepositComments;
            EndDepositStrOnDepositComments = defaultConfigurations.EndDepositStrOnDepositComments;
            PricePositionOnDepositComments = defaultConfigurations.PricePositionOnDepositComments;
            AuthorizationPositionOnDepositComments = defaultConfigurations.AuthorizationPositionOnDepositComments;
        }

        #endregion CHN_SynxisHTNG

        #region Abstract methods

        /// <summary>
        /// Returns a constant creator id that every subclass shares unless it overrides this
        /// method.
        /// </summary>
        protected override string GetCrsCreatorId()
        {
            return "SynxisHTNG";
        }

        protected override void CreateReservationList(object retrieval)
        {
            throw new NotImplementedException();
        }

        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            return new SynxisHTNGMessages.OTA_HotelResNotifRQ();
        }

        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Virtual methods

        /// <summary>
        /// Find relation at mapping defaults, mapping and GeneralMapping if it is configured
        /// </summary>
        /// <param name="reseObj">reservation</param>
        /// <param name="channelRatePlanCode">rate plan</param>
        /// <param name="channelMealPlan">meal plan</param>
        protected override Data.RoomTypeRatePlan FindRoomTypeRatePlan(Data.ChannelReservationInformation reseObj, string channelRatePlanCode, string channelMealPlan = null)
        {
            var whnRoomTypes = new Data.CWNHRoomTypes();
            // The first lookup passes the sub-channel code, or null when there is none, together
            // with the hotel's RoomRateMapingDefaultIfNoExist flag, so the result may be a default
            // mapping rather than an exact match, as SelectAsDefault and SelectAsDefaultByRoomType
            // show.
            var mapData = whnRoomTypes.GetIntegrationRoomTypeRatePlanByChannelsCodes(reseObj.WnhHotel.HotelChannelRelationCode.Value,
                                                                                           reseObj.SubChannel == null ? (Guid?)null : reseObj.SubChannel.HotelChannelSubChannelCode,
                                                                                           reseObj.ChannelRoomTypeCode,
                                                                                           channelRatePlanCode,
                                                                                           channelMealPlan,
                                                                                           this._hotel.RoomRateMapingDefaultIfNoExist);
            //only when we use mapping, we retrieved in relation with map for reservation
            if (mapData != null)
                reseObj.RoomRateMappingUsed = mapData.SelectAsDefaultByRoomType ? ExternalChannelsCommon.ERoomRateMappingUsed.DefaultByRoomType :
                                              mapData.SelectAsDefault ? ExternalChannelsCommon.ERoomRateMappingUsed.Default :
                                                                        ExternalChannelsCommon.ERoomRateMappingUsed.Specific;

            // Second try only when the first found nothing, a sub-channel was set and the hotel
            // allows a general fallback; it repeats the same lookup with a null sub-channel code,
            // which would be pointless without a sub-channel.
            if (mapData == null && reseObj.SubChannel != null && _hotel.RoomRateMapingGeneralIfNoExist)
            {
                mapData = whnRoomTypes.GetIntegrationRoomTypeRatePlanByChannelsCodes(reseObj.WnhHotel.HotelChannelRelationCode.Value,
                                                                                           null,
                                                                                           reseObj.ChannelRoomTypeCode,
                                                                                           channelRatePlanCode,
                                                                                           channelMealPlan,
                                                                                           this._hotel.RoomRateMapingDefaultIfNoExist);
                if (mapData != null)
                {
                    // Marks the result as general so the warning below names it, and
                    // RoomRateMappingUsed takes the General variant of the same three-way choice;
                    // for example, a default-by-room-type hit here yields
                    // GeneralDefaultByRoomType.
                    mapData.SelectAsGeneral = true;
                    reseObj.RoomRateMappingUsed = mapData.SelectAsDefaultByRoomType ? ExternalChannelsCommon.ERoomRateMappingUsed.GeneralDefaultByRoomType :
                                                  mapData.SelectAsDefault ? ExternalChannelsCommon.ERoomRateMappingUsed.GeneralDefault :
                                                                            ExternalChannelsCommon.ERoomRateMappingUsed.GeneralSpecific;
                }
            }

            // A fallback result, whether general, default or default by room type, is still
            // returned but adds a DefaultRoomRateMapping warning; a mapping with none of the three
            // flags adds no warning.
            if (mapData != null && (mapData.SelectAsGeneral || mapData.SelectAsDefault || mapData.SelectAsDefaultByRoomType))
            {
                // Example: room DBL and rate BAR found through the general fallback as a plain
                // default give "Mapping for DBL/BAR not found, use General, use Default".
                var mesWarning = string.Format("Mapping for {0} not found", reseObj.ChannelRoomTypeCode + "/" + channelRatePlanCode);
                mesWarning += (mapData.SelectAsGeneral ? ", use General" : string.Empty) +
                              (mapData.SelectAsDefaultByRoomType ? ", use Default by room type" : string.Empty) +
                              (mapData.SelectAsDefault ? ", use Default" : string.Empty);
                reseObj.AddWarning(new Data.IntegrationWarning()
                {
                    Code = ExternalChannel.Data.ChannelReservationInformation.EError.DefaultRoomRateMapping,
                    Comment = mesWarning
                });
            }
            // Null when both lookups miss; callers treat null as no mapping.
            return mapData;
        }

        /// <summary>
        /// Looks up the mapping for one channel rate, passing the reservation's routing code as the
        /// meal-plan argument, and works on the copy returned by CloneInformation. When the hotel
        /// uses mappings AsDefined and an entity code is known, it asks the entity API to force the
        /// entity and contract to exist, then overwrites the copy's entity, operator, price rate
        /// and package fields. Returns null when no mapping exists, or when the API fails and the
        /// hotel is set to NotifyError.
        /// </summary>
        private Data.RoomTypeRatePlan CallEntityApi(Data.ChannelReservationInformation reseObj, string channelRateCode, string channelRateName)
        {
            Data.RoomTypeRatePlan nh_ = null;
            var mapData = FindRoomTypeRatePlan(reseObj, channelRateCode, reseObj.ChannelRoutingCode);
            if (mapData != null)
            {
                nh_ = mapData.CloneInformation();
                // A non-empty PMS code on the channel company takes priority over the mapping's
                // entity code; if both are empty, no API call is made and the cloned mapping is
                // returned unchanged.
                var entity = reseObj.ChannelCompany != null && !String.IsNullOrEmpty(reseObj.ChannelCompany.PMSCode) ? reseObj.ChannelCompany.PMSCode : mapData.EntityCode;
                if (_hotel.UseRoomRateMappings == ExternalChannelsCommon.EUseRoomRateMappings.AsDefined && !String.IsNullOrEmpty(entity))
                {
                    // Stays false after an exception or a null API result, and either case leads
                    // to the invalid-entity handling below.
                    bool conect = false;
                    string errorApi = string.Empty;
                    var clientApi = new NewCentralApiClient.NewCentralApiClient();
                    clientApi.Url = _hotel.EntityApiUrl;
                    try
                    {
                        clientApi.UserName = _hotel.EntityApiUser;
                        clientApi.Password = _hotel.EntityApiPassword;
                        var entityContract = new NewCentralApiClient.Models.CompanyBasicModel()
                        {
                            Contracts = new NewCentralApiClient.Models.ContractBasicModel[] {
                                        new NewCentralApiClient.Models.ContractBasicModel
                                        {
                                            RateCode = channelRateCode,
                                            RateName = channelRateName
                                        }
                                    }
                        };
                        // The password is written to the trace as a fixed mask, and a missing rate
                        // name is written as "empty".
                        CommonTraceLog.GeneralLog.TraceVerbose("llamar a NewCentralApiClient URL: {0}, user:{1}, password:{2}, hotel:{3}, entity: {4}, rateCode: {5}, rateName: {6}",
                                clientApi.Url, clientApi.UserName, "****", _hotel.EntityApiHotelCode, entity, channelRateCode, !string.IsNullOrEmpty(channelRateName) ? channelRateName : "empty");
                        // Sends a single contract carrying the channel rate code and name;
                        // CancellationToken.None means the call cannot be cancelled from here.
                        var entityContractResult = clientApi.ForceExisting(_hotel.EntityApiHotelCode,
                                                                          entity,
                                                                          entityContract,
                                                                          System.Threading.CancellationToken.None);
                        CommonTraceLog.GeneralLog.TraceVerbose("Entity API token received: {0}", !string.IsNullOrEmpty(clientApi.Token));
                        if (entityContractResult != null)
                        {
                            nh_.EntityCode = entityContractResult.Code;
                            nh_.EntityName = entityContractResult.Name;
                            // Only the first returned contract is used. With no contracts, entity
                            // code and name are still replaced, while operator, price rate and
                            // package keep the cloned mapping's values.
                            if (entityContractResult.Contracts != null && entityContractResult.Contracts.Any())
                            {
                                var contract = entityContractResult.Contracts.First();
                                nh_.OperatorCode = contract.Code;
                                nh_.OperatorName = contract.Name;
                                nh_.PriceRateCode = contract.RateCode;
                                nh_.PriceRateName = contract.RateName;
                                nh_.PackageCode = contract.PackageCode;
                                nh_.PackageName = string.Empty;
                            }
                            // Set even when no contracts came back, because a non-null result
                            // alone counts as success.
                            conect = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        CommonTraceLog.GeneralLog.TraceError("error llamando dll", ex);
                        errorApi = ex.Message;
                    }
                    if (!conect)
                    {
                        // NotifyError records the reservation error and returns null. The caller
                        // keeps this error because it writes its own only when none is present.
                        // Any other setting keeps the cloned mapping, adds a warning and appends
                        // the same text to the entity API comments.
                        if (_hotel.ActionWhenInvalidEntity == ExternalChannelsCommon.EActionWhenInvalidEntity.NotifyError)
                        {
                            reseObj.ErrorCode = Data.ChannelReservationInformation.EError.InvalidEntityApiInformation;
                            reseObj.ErrorMsg = "Entity code: " + entity + " Rate code: " + channelRateCode;
                            nh_ = null;
                        }
                        else
                        {
                            var mesWarning = string.Format("Invalid EntityAPI response for  Entity code:{0}, Rate code:{1}", entity, channelRateCode);
                            reseObj.AddWarning(new Data.IntegrationWarning()
                            {
                                Code = ExternalChannel.Data.ChannelReservationInformation.EError.InvalidEntityApiInformation,
                                Comment = mesWarning
                            });
                            reseObj.AddEntityAPIComments(mesWarning);
                        }
                    }
                }
            }
            return nh_;
        }

        /// <summary>
        /// Maps each channel rate in turn. Reservation-level Nh fields are overwritten for every
        /// rate, so after the loop they hold the values of the last rate that was mapped. The first
        /// rate without a mapping sets NoNhRatePlanCode unless an error already exists, clears
        /// NhRoomTypeCode and stops the loop, which leaves any later rates unmapped. Any exception,
        /// including one from an empty AlmeVoRatePlan when the channel sent no rate plan, becomes
        /// InDB unless an earlier error exists.
        /// </summary>
        protected override void CheckRoomTypeConversion(Data.ChannelReservationInformation reseObj)
        {
            try
            {
                Data.RoomTypeRatePlan map = null;
                foreach (var channelRate in reseObj.Rates.Values)
                {
                    map = CallEntityApi(reseObj, channelRate.ChannelRatePlanCode, channelRate.ChannelRatePlanName);
                    if (map != null)
                    {
                        reseObj.NhEntityCode = map.EntityCode;
                        reseObj.NhEntityName = map.EntityName;
                        reseObj.NhAgencyCode = map.AgencyCode;
                        reseObj.NhAgencyName = map.AgencyName;
                        reseObj.NhRoomTypeCode = map.RoomTypeCode;
                        reseObj.NhRoomTypeName = map.RoomTypeName;
                        reseObj.NhOperatorCode = map.OperatorCode;
                        reseObj.NhOperatorName = map.OperatorName;
                        reseObj.NhPriceRateCode = map.PriceRateCode;
                        reseObj.NhPriceRateName = map.PriceRateName;
                        reseObj.NhPackageCode = map.PackageCode;
                        reseObj.NhPackageName = map.PackageName;
                        reseObj.MappingTax = map.MappingTax;

                        channelRate.NhPriceRateCode = map.PriceRateCode;
                        channelRate.NhPackageCode = map.PackageCode;
                        channelRate.NhAllotmentCode = map.AllotmentCode;
                        channelRate.NhAllotmentName = map.AllotmentName;
                        channelRate.NhVirtualAvailabilityProjectionCode = map.VirtualAvailabilityProjectionCode;
                        channelRate.NhVirtualAvailabilityProjectionName = map.VirtualAvailabilityProjectionName;

                        // A rate plan sent by the channel takes precedence over the first
                        // character of the mapping's AlmeVoRatePlan, which is cast to the enum.
                        if (channelRate.NHRatePlanInformedByChannel.HasValue)
                            channelRate.NHRatePlan = channelRate.NHRatePlanInformedByChannel.Value;
                        else
                            channelRate.NHRatePlan = (Data.PMSRatePlans)map.AlmeVoRatePlan[0];

                        // The code is the enum's underlying value cast to a char as a
                        // one-character string, and the name is the enum member name; for example,
                        // a member whose value is 65 gives code "A".
                        channelRate.NhRatePlanCode = ((char)channelRate.NHRatePlan).ToString();
                        channelRate.NhRatePlanName = channelRate.NHRatePlan.ToString();
                    }
                    else
                    {
                        CommonTraceLog.GeneralLog.TraceVerbose("NoNhRatePlanCode");
                        if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None)
                        {
                            reseObj.ErrorCode = Data.ChannelReservationInformation.EError.NoNhRatePlanCode;
                            // Example: room name Double with code DBL, no rate plan name with code
                            // BAR, and no routing code give "Channel room type: Double (DBL)
                            // Channel rate plan: BAR Channel routing code: ".
                            reseObj.ErrorMsg = "Channel room type: " +
                                (!string.IsNullOrEmpty(reseObj.ChannelRoomTypeName) ?
                                reseObj.ChannelRoomTypeName + " (" + reseObj.ChannelRoomTypeCode + ")" : reseObj.ChannelRoomTypeCode)
                                + " Channel rate plan: " +
                                (!string.IsNullOrEmpty(reseObj.ChannelRatePlanName) ?
                                reseObj.ChannelRatePlanName + " (" + reseObj.ChannelRatePlanCode + ")" : reseObj.ChannelRatePlanCode)
                                + " Channel routing code: " +
                                (!string.IsNullOrEmpty(reseObj.ChannelRoutingCode) ?
                                reseObj.ChannelRoutingCode : string.Empty);
                        }
                        // Cleared so that a room type mapped from an earlier rate in the loop is
                        // not left on the reservation.
                        reseObj.NhRoomTypeCode = string.Empty;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while reading channel RoomTypeCode: ", ex);
                if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None)
                    reseObj.ErrorCode = Data.ChannelReservationInformation.EError.InDB;
            }
        }

        /// <summary>
        /// Runs the base checks first, then each channel check only while ErrorCode is still None,
        /// so the first failing check skips all later ones and this order sets which error gets
        /// reported. Services and general services go through the same converter, and payments are
        /// checked only when at least one exists.
        /// </summary>
        protected override void CheckReservationConversions(Data.ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);

            #region Channel integration checks
            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None)
                CheckMarketSegmentConversion(reseObj);

            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None)
                CheckMarketSourceConversion(reseObj);

            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None)
                CheckGuestTypeConversion(reseObj);

            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None)
                CheckCreditCardConversion(reseObj);

            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None)
                CheckGuaranteeConversion(reseObj);

            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None)
                CheckCancelationReasonConversion(reseObj);

            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None)
                CheckServicesConversion(reseObj, reseObj.Services);

            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None)
                CheckServicesConversion(reseObj, reseObj.GeneralServices);
            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None)
                CheckSpecialRequestsConversion(reseObj);

            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None)
                CheckOccupancyPriceConversion(reseObj);

            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None &&
                reseObj.ReservationPayments != null &&
                reseObj.ReservationPayments.Any())
                CheckPaymentConversion(reseObj, reseObj.ReservationPayments);

            #endregion
        }

        /// <summary>
        /// After the base conversion, if any payment is integrated as an advanced deposit, the
        /// channel deposit value and its due date are cleared; a null or empty list leaves both
        /// unchanged.
        /// </summary>
        protected override void CheckPaymentConversion(Data.ChannelReservationInformation reseObj, List<Data.ReservationPayment> payments)
        {
            base.CheckPaymentConversion(reseObj, payments);
            if (payments != null && payments.Any() && payments.Any(x => x.PMSPaymentIntegrationType == ExternalChannelsCommon.EBookingChannelPaymentsIntegrationType.AsAdvancedDeposit))
            {
                reseObj.ChannelDepositValue = null;
                reseObj.ChannelDepositDateToPaid = null;
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Builds the type followed by the transport type, ID and date and time, adding a space
        /// after each part that is present; a Time equal to DateTime.MinValue counts as absent, and
        /// transportInfo must not be null. Example: Arrival, Flight, 123 with no time gives
        /// "Arrival Flight 123 ". Date and time use the current culture's short formats.
        /// </summary>
        private string GetTransportInfo(string type, SynxisHTNGMessages.TransportInfoTypeTransportInfo transportInfo)
        {
            string response = type + " ";
            if (!String.IsNullOrEmpty(transportInfo.Type))
                response = response + transportInfo.Type + " ";
            if (!String.IsNullOrEmpty(transportInfo.ID))
                response = response + transportInfo.ID + " ";
            if (transportInfo.Time != DateTime.MinValue)
                response = response  + transportInfo.Time.ToShortDateString() + " " + transportInfo.Time.ToShortTimeString();
            return response;
        }

        /// <summary>
        /// Returns the fixed label even for an empty list; the list itself must not be null.
        /// </summary>
        private string GetRelatedTravelerInfo(List<SynxisHTNGMessages.RelatedTravelerType> relatedTravelerList)
        {
            string response = " Related traveler information: ";
            foreach (var relatedTraveler in relatedTravelerList)
            {
                // A traveler without a PersonName is skipped. Only the first prefix and the first
                // given name of each traveler are used. The
                // names of all travelers are appended to one string.
                if (relatedTraveler.PersonName == null)
                    continue;
                // NamePrefix and GivenName are sequences, so FirstOrDefault takes one element; an
                // empty sequence contributes only the following space.
                if (relatedTraveler.PersonName.NamePrefix != null)
                    response = response + relatedTraveler.PersonName.NamePrefix.FirstOrDefault() + " ";
                if (relatedTraveler.PersonName.GivenName != null)
                    response = response + relatedTraveler.PersonName.GivenName.FirstOrDefault() + " ";
                if (relatedTraveler.PersonName.Surname != null)
                    response += relatedTraveler.PersonName.Surname;
            }
            return response;
        }

        /// <summary>
        /// Appends "ProgramID =&gt; MembershipID", or only the membership id when the program id is
        /// empty; with both empty, only the label is returned. Example: program P1 and member 99
        /// give " Loyalty information: P1 =&gt; 99". loyalty must not be null.
        /// </summary>
        private string GetLoyaltyInfo(SynxisHTNGMessages.CustomerTypeCustLoyalty loyalty)
        {
            string response = " Loyalty information: ";
            if (!string.IsNullOrEmpty(loyalty.ProgramID) || !string.IsNullOrEmpty(loyalty.MembershipID))
                response += (!string.IsNullOrEmpty(loyalty.ProgramID) ? loyalty.ProgramID + " => " : string.Empty) + loyalty.MembershipID;
            return response;
        }

        /// <summary>
        /// Collects labelled parts of the address, then trims them and joins the non-empty ones
        /// with single spaces, so the empty placeholders added along the way drop out of the
        /// result.
        /// </summary>
        private string GetBillingAddress(SynxisHTNGMessages.CustomerTypeAddress address)
        {
            string response = string.Empty;
            string addressLine1 = string.Empty;
            string cityInfo = string.Empty;
            string stateInfo = string.Empty;
            List<string> labelSegments = new List<string>();

            labelSegments.Add("Billing Address:");

            //address.AddressLine => array
            if (address.AddressLine != null) {
                var listAddressLine = new List<string>(address.AddressLine);
                // Empty lines are dropped and the rest are trimmed and joined with spaces; for
                // example, " 1 Main St", "" and "Apt 2" give "1 Main St Apt 2".
                addressLine1 = string.Join(" ", (from m in listAddressLine where !string.IsNullOrEmpty(m) select m.Trim()));
                    
                labelSegments.Add(!string.IsNullOrEmpty(addressLine1) ? addressLine1 : string.Empty);
            }

            if (address.StateProv != null && !string.IsNullOrEmpty(address.StateProv.StateCode))
            {
                stateInfo = address.StateProv.StateCode + " " + address.StateProv.Value;
                labelSegments.Add(!string.IsNullOrEmpty(cityInfo) ? "State: " + stateInfo : string.Empty);
            }

            if (!string.IsNullOrEmpty(address.PostalCode))
            {
                // Example: a postal code of " 28001 " becomes "PostalCode: 28001".
                labelSegments.Add(!string.IsNullOrEmpty(address.PostalCode) ? "PostalCode: " + address.PostalCode.Trim() : string.Empty);
            }
                

            // Location joins the city name with the state's value and code, skipping empty parts;
            // for example, Springfield with state Illinois and code IL gives "Location:
            // Springfield Illinois IL".
            if (!string.IsNullOrEmpty(address.CityName) || address.StateProv != null)
            {
                var listCityInfo = new List<string>();
                listCityInfo.Add(address.CityName);
                if (address.StateProv != null)
                    listCityInfo.Add(string.Join(" ", new string[] { address.StateProv.Value, address.StateProv.StateCode}));

                cityInfo = string.Join(" ", (from m in listCityInfo where !string.IsNullOrEmpty(m) select m.Trim()));

                labelSegments.Add(!string.IsNullOrEmpty(cityInfo) ? "Location: " + cityInfo : string.Empty);
            }
            // CountryName is an object and only its Value text is used; an empty Value adds
            // nothing.
            if (address.CountryName != null)
            {
                labelSegments.Add(!string.IsNullOrEmpty(address.CountryName.Value) ? "Country: " + address.CountryName.Value : string.Empty);
            }
            // This final join also trims the first label, so the result starts with "Billing
            // Address:" even when no other part is present.
            response = string.Join(" ", (from m in labelSegments where !string.IsNullOrEmpty(m) select m.Trim()));
            return response;
        }

        #endregion
    }
}
