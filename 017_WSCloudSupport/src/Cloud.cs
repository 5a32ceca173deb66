/*
 * Converts enum and code values between the local external-channel model and the cloud booking
 * service's generated types, and wraps calls to that service. The conversion methods are
 * independent mappings, and most of them turn null or unmatched input into a fallback value
 * instead of throwing. GetCloudService builds a proxy carrying the credentials in its auth header,
 * and GetCloudHotelData, GetBookingChannelData and GetCloudData each use one such proxy. The
 * Assert methods turn null or error-carrying responses into ServicesException. GetCloudData splits
 * a classifier request into separately filtered Entities and Agencies requests plus one request
 * for the rest, then merges the answers into a single response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalreNex;
using CommonTraceLog;
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannelsCommon;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using CheckPriceActionType = WSCloudSupport.WSAlmeVoCloud.CheckPriceActionType;
using EAccountType = ExternalChannelsCommon.EAccountType;

namespace WSCloudSupport
{
    public static class Cloud
    {
        /// <summary>
        /// Null, and any value not listed in the switch, yield FixManualPrice, so only an explicit
        /// RefuseReservation from the cloud leads to refusal.
        /// </summary>
        public static EPMSInvalidCheckPriceAction GetCheckPriceActionType(CheckPriceActionType? checkPriceActionType)
        {
            var result = EPMSInvalidCheckPriceAction.FixManualPrice;

            // Without a value the switch is skipped and the preset FixManualPrice is returned.
            if (checkPriceActionType.HasValue)
                switch (checkPriceActionType.Value)
                {
                    case CheckPriceActionType.FixManualPrice:
                        result = EPMSInvalidCheckPriceAction.FixManualPrice;
                        break;
                    case CheckPriceActionType.RefuseReservation:
                        result = EPMSInvalidCheckPriceAction.RefuseReservation;
                        break;
                    default:
                        result = EPMSInvalidCheckPriceAction.FixManualPrice;
                        break;
                }

            return result;
        }

        /// <summary>
        /// Null gives "0"; otherwise the result is the enum's underlying number written as text, so
        /// a member whose value is 2 gives "2". GetCloudInvoiceInstruction reads "1" and "2" back.
        /// </summary>
        public static string GetInvoiceInstruction(InvoiceInstructionType? invoiceInstruction)
        {
            return !invoiceInstruction.HasValue ? "0" : ((long)invoiceInstruction.Value).ToString();
        }

        /// <summary>
        /// A missing value gives None, while an unknown value gives Unknown, so the two cases
        /// stay apart.
        /// </summary>
        public static EBookingVoucherType GetBookingVoucherType(BookingVoucherType? cloudBookingVoucherType)
        {
            var result = EBookingVoucherType.None;

            if (cloudBookingVoucherType.HasValue)
                switch (cloudBookingVoucherType.Value)
                {
                    case BookingVoucherType.None:
                        result = EBookingVoucherType.None;
                        break;
                    case BookingVoucherType.OriginalCode:
                        result = EBookingVoucherType.OriginalCode;
                        break;
                    case BookingVoucherType.PromoCode:
                        result = EBookingVoucherType.PromoCode;
                        break;
                    case BookingVoucherType.OriginalCodeAndPromotion:
                        result = EBookingVoucherType.OriginalCodeAndPromotion;
                        break;
                    // Values with no named case, such as a number cast into the enum, land here
                    // and become Unknown rather than None.
                    default:
                        result = EBookingVoucherType.Unknown;
                        break;
                }

            return result;
        }

        /// <summary>
        /// Any mode other than Availability or Inventory is exported as None.
        /// </summary>
        public static EExportAvailabilityType GetAvailabilityType(ExternalChannelExportMode exportAvailabilityType)
        {
            switch (exportAvailabilityType)
            {
                case ExternalChannelExportMode.Availability: return EExportAvailabilityType.Availability;
                case ExternalChannelExportMode.Inventory: return EExportAvailabilityType.Inventory;
                default: return EExportAvailabilityType.None;
            }
        }

        /// <summary>
        /// Codes 3 to 7 are mapped. Every other code, including 0 to 2, falls back to UseOriginal.
        /// </summary>
        public static EUseReservationOrigin GetUseReservationOrigin(long use)
        {
            // The fallback is the same member that code 5 returns, so after conversion code 5 and
            // an unmatched code such as 0 or 99 can no longer be told apart.
            switch (use)
            {
                case 3:
                    return EUseReservationOrigin.UseDefault;
                case 4:
                    return EUseReservationOrigin.DefaultIfNotExist;
                case 5:
                    return EUseReservationOrigin.UseOriginal;
                case 6:
                    return EUseReservationOrigin.PMSDefinitions;
                case 7:
                    return EUseReservationOrigin.PMSDefinitionsIfNoExist;
                default:
                    return EUseReservationOrigin.UseOriginal;
            }
        }

        /// <summary>
        /// Returns the enum's underlying number unchanged. Whether that number is one of the codes
        /// 3 to 7 that GetUseReservationOrigin reads depends on the enum's declared values, which
        /// this method does not adjust.
        /// </summary>
        public static long GetCloudReservationOrigin(EUseReservationOrigin use)
        {
            return (long)use;
        }

        /// <summary>
        /// Any number passes through as decimal text, so 5 gives "5", although
        /// GetCloudChildPriceType only reads "1" and "2" back.
        /// </summary>
        public static string GetChildPriceType(long childPrice)
        {
            return childPrice.ToString();
        }


        /// <summary>
        /// The match is exact and case-sensitive: "1" gives Entity and "2" gives Client. Null,
        /// empty, "0" or " 1" with a space all leave None.
        /// </summary>
        public static InvoiceInstructionType GetCloudInvoiceInstruction(string strInvoiceInstruction)
        {
            var result = InvoiceInstructionType.None;

            if (strInvoiceInstruction == "1")
                result = InvoiceInstructionType.Entity;
            else if (strInvoiceInstruction == "2")
                result = InvoiceInstructionType.Client;

            return result;
        }

        /// <summary>
        /// Every value other than FixManualPrice becomes RefuseReservation. The reverse method
        /// GetCheckPriceActionType falls back the other way, to FixManualPrice, so an unlisted
        /// value does not round-trip.
        /// </summary>
        public static CheckPriceActionType GetCloudCheckPriceActionType(EPMSInvalidCheckPriceAction chCheckPriceActionType)
        {
            var result = CheckPriceActionType.RefuseReservation;

            if (chCheckPriceActionType == EPMSInvalidCheckPriceAction.FixManualPrice)
                result = CheckPriceActionType.FixManualPrice;

            return result;
        }

        /// <summary>
        /// Unlisted members give null instead of an exception, so callers must handle a mapping
        /// that has no cloud counterpart.
        /// </summary>
        public static WSAlmeVoCloud.ESegmentMappingType? GetCloudSegmentMappingType(ExternalChannelsCommon.ESegmentMappingType segmentMappingType)
        {
            switch (segmentMappingType)
            {
                case ExternalChannelsCommon.ESegmentMappingType.None:
                    return WSAlmeVoCloud.ESegmentMappingType.None;
                case ExternalChannelsCommon.ESegmentMappingType.ChannelSegment:
                    return WSAlmeVoCloud.ESegmentMappingType.ChannelSegment;
                case ExternalChannelsCommon.ESegmentMappingType.ChannelRoomType:
                    return WSAlmeVoCloud.ESegmentMappingType.ChannelRoomType;
                case ExternalChannelsCommon.ESegmentMappingType.ChannelOrigin:
                    return WSAlmeVoCloud.ESegmentMappingType.ChannelOrigin;
                default:
                    return null;
            }
        }

        /// <summary>
        /// As with segment mapping, any member without a case gives null.
        /// </summary>
        public static WSAlmeVoCloud.EOriginMappingType? GetCloudOriginMappingType(ExternalChannelsCommon.EOriginMappingType originMappingType)
        {
            switch (originMappingType)
            {
                case ExternalChannelsCommon.EOriginMappingType.None:
                    return WSAlmeVoCloud.EOriginMappingType.None;
                case ExternalChannelsCommon.EOriginMappingType.ChannelMarketOrigin:
                    return WSAlmeVoCloud.EOriginMappingType.ChannelMarketOrigin;
                case ExternalChannelsCommon.EOriginMappingType.ChannelOrigin:
                    return WSAlmeVoCloud.EOriginMappingType.ChannelOrigin;
                default:
                    return null;
            }
        }

        /// <summary>
        /// An unlisted local value gives null here, whereas GetBookingVoucherType maps an unlisted
        /// cloud value to Unknown.
        /// </summary>
        public static BookingVoucherType? GetCloudBookingVoucherType(ExternalChannelsCommon.EBookingVoucherType bookingVoucherType)
        {

            switch (bookingVoucherType)
            {
                case ExternalChannelsCommon.EBookingVoucherType.None:
                    return BookingVoucherType.None;
                case ExternalChannelsCommon.EBookingVoucherType.OriginalCode:
                    return BookingVoucherType.OriginalCode;
                case ExternalChannelsCommon.EBookingVoucherType.PromoCode:
                    return BookingVoucherType.PromoCode;
                case ExternalChannelsCommon.EBookingVoucherType.OriginalCodeAndPromotion:
                    return BookingVoucherType.OriginalCodeAndPromotion;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The numeric channel codes map one to one onto the cloud enum. Code 22 has no case, so it
        /// falls to Other along with 0, negative numbers and anything above 23.
        /// </summary>
        public static BookingServiceType GetCloudChannelType(int channelType)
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
                default: return BookingServiceType.Other;
            }
        }

        /// <summary>
        /// Master maps to "1" and Extra1 to Extra5 map to "2" to "6". Null or an unlisted value
        /// gives an empty string. GetCloudAccountType(string) reads the same six codes back, so
        /// Extra2 becomes "3" and then Extra2 again.
        /// </summary>
        public static string GetAccountType(DailyAccountType? accountType)
        {
            var result = string.Empty;

            if (accountType.HasValue)
                switch (accountType.Value)
                {
                    case DailyAccountType.Master:
                        result = "1";
                        break;
                    case DailyAccountType.Extra1:
                        result = "2";
                        break;
                    case DailyAccountType.Extra2:
                        result = "3";
                        break;
                    case DailyAccountType.Extra3:
                        result = "4";
                        break;
                    case DailyAccountType.Extra4:
                        result = "5";
                        break;
                    case DailyAccountType.Extra5:
                        result = "6";
                        break;
                    default:
                        break;
                }

            return result;
        }

        /// <summary>
        /// Null gives an empty string here, unlike GetInvoiceInstruction, which gives "0" for null.
        /// </summary>
        public static string GetRatePlanAdditional(AdditionalEntryType? ratePlan)
        {
            var result = string.Empty;

            if (ratePlan.HasValue)
                result = ((long)ratePlan.Value).ToString();

            return result;
        }

        /// <summary>
        /// Null or empty input skips all checks and returns null.
        /// </summary>
        public static AdditionalEntryType? GetCloudRatePlanAdditional(string strRatePlan)
        {
            AdditionalEntryType? result = null;

            if (!string.IsNullOrEmpty(strRatePlan))
            {
                // These are independent ifs rather than else-ifs, but the strings differ, so at
                // most one can match. Anything else, such as "0" or "5", leaves null.
                if (strRatePlan == "1")
                    result = AdditionalEntryType.Standard;
                if (strRatePlan == "2")
                    result = AdditionalEntryType.Breakfast;
                if (strRatePlan == "3")
                    result = AdditionalEntryType.Lunch;
                if (strRatePlan == "4")
                    result = AdditionalEntryType.Dinner;
            }

            return result;
        }

        /// <summary>
        /// Any string other than "1" to "6", including null and empty, returns null rather than a
        /// default account.
        /// </summary>
        public static DailyAccountType? GetCloudAccountType(string strAccountType)
        {
            DailyAccountType? result = null;

            if (strAccountType == "1")
                result = DailyAccountType.Master;
            else if (strAccountType == "2")
                result = DailyAccountType.Extra1;
            else if (strAccountType == "3")
                result = DailyAccountType.Extra2;
            else if (strAccountType == "4")
                result = DailyAccountType.Extra3;
            else if (strAccountType == "5")
                result = DailyAccountType.Extra4;
            else if (strAccountType == "6")
                result = DailyAccountType.Extra5;
            return result;
        }

        /// <summary>
        /// Maps the local account enum by member name. Null or a value with no case returns null.
        /// </summary>
        public static DailyAccountType? GetCloudAccountType(EAccountType? accountType)
        {
            DailyAccountType? result = null;

            if (accountType.HasValue)
                switch (accountType.Value)
                {
                    case ExternalChannelsCommon.EAccountType.Master:
                        result = DailyAccountType.Master;
                        break;
                    case ExternalChannelsCommon.EAccountType.Extra1:
                        result = DailyAccountType.Extra1;
                        break;
                    case ExternalChannelsCommon.EAccountType.Extra2:
                        result = DailyAccountType.Extra2;
                        break;
                    case ExternalChannelsCommon.EAccountType.Extra3:
                        result = DailyAccountType.Extra3;
                        break;
                    case ExternalChannelsCommon.EAccountType.Extra4:
                        result = DailyAccountType.Extra4;
                        break;
                    case ExternalChannelsCommon.EAccountType.Extra5:
                        result = DailyAccountType.Extra5;
                        break;
                    default:
                        break;
                }
            return result;
        }

        /// <summary>
        /// "1" gives 1 and "2" gives 2. Anything else, including null and "3", gives 0.
        /// </summary>
        public static long GetCloudChildPriceType(string strChildPrice)
        {
            long result = 0;

            if (strChildPrice == "1")
                result = 1;
            else if (strChildPrice == "2")
                result = 2;

            return result;
        }

        /// <summary>
        /// Builds a proxy through the timeout overload of GetCloudService, sets a fresh auth header
        /// with the same four credentials and calls GetInfoHotel. The response is returned without
        /// an Assert check. Any exception from setup or the call is rethrown as ServicesException
        /// with code -1, keeping only the original message after the "Cloud service exception: "
        /// prefix.
        /// </summary>
        public static HotelDataResponse GetCloudHotelData(string url, int WSCloudTimeOut, string publicKey, string user, string password, string hotelCode)
        {
            HotelDataResponse result = null;
            try
            {
                AlmeVoBookingService wsCloud = GetCloudService(url, WSCloudTimeOut,
                    publicKey, user, password, hotelCode);
                wsCloud.AuthHeaderValue = new AuthHeader();

                wsCloud.AuthHeaderValue.Username = user;
                wsCloud.AuthHeaderValue.Password = password;
                wsCloud.AuthHeaderValue.HotelId = hotelCode;
                wsCloud.AuthHeaderValue.PublicKey = publicKey;

                result = wsCloud.GetInfoHotel();
            }
            catch (Exception ex)
            {
                result = null;
                throw new ServicesException(-1,
                    "Cloud service exception: " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Delegates to the overload without a timeout and then sets Timeout. Every service call in
        /// this class goes through this overload.
        /// </summary>
        public static AlmeVoBookingService GetCloudService(string endPoint, int timeOut, string publicKey,
            string user, string password, string hotelCode)
        {
            AlmeVoBookingService wsCloud = GetCloudService(endPoint, publicKey, user, password,
                hotelCode);
            wsCloud.Timeout = timeOut;

            return wsCloud;
        }

        /// <summary>
        /// Creates the proxy, points it at endPoint and attaches an auth header holding the user,
        /// password, hotel code and public key.
        /// </summary>
        public static AlmeVoBookingService GetCloudService(string endPoint, string publicKey,
            string user, string password, string hotelCode)
        {
            AlmeVoBookingService wsCloud = new AlmeVoBookingService();
            wsCloud.Url = endPoint;

            // ServicePointManager.ServerCertificateValidationCallback is process-wide. Each call
            // therefore replaces the previous callback for every HTTPS connection in the process,
            // not just this proxy. The delegate accepts a server certificate only when
            // SslPolicyErrors is None.
            ServicePointManager.ServerCertificateValidationCallback =
            delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
            { return sslPolicyErrors == SslPolicyErrors.None; };


            wsCloud.AuthHeaderValue = new AuthHeader();

            wsCloud.AuthHeaderValue.Username = user;
            wsCloud.AuthHeaderValue.Password = password;
            wsCloud.AuthHeaderValue.HotelId = hotelCode;
            wsCloud.AuthHeaderValue.PublicKey = publicKey;

            return wsCloud;
        }

        /// <summary>
        /// A null response throws code -1 with "Generic Exception". Otherwise only the first
        /// error's code and message are used and any further errors are ignored. A null or empty
        /// Errors array passes.
        /// </summary>
        public static void AssertBookingChannelData(BookingChannelResponse response)
        {
            if (response == null)
                throw new ServicesException(-1, "Generic Exception");
            else
                if (response.Errors != null &&
                    response.Errors.Length > 0)
                    throw new ServicesException((int)response.Errors[0].ID.Code, response.Errors[0].Message);
        }

        /// <summary>
        /// Builds the proxy, logs the call with the password masked, calls GetBookingChannel, logs
        /// the response as XML and then asserts it. The assert runs inside the try, so a
        /// ServicesException it throws is caught and replaced by one with code -1. The cloud error
        /// code survives only as text in the message.
        /// </summary>
        public static BookingChannelResponse GetBookingChannelData(Guid bookingChannelId, string url, int WSCloudTimeOut, string publicKey, string user, string password, string hotelCode)
        {
            BookingChannelResponse result = null;

            try
            {
                AlmeVoBookingService wsCloud = GetCloudService(url, WSCloudTimeOut,
                    publicKey, user, password, hotelCode);

                GeneralLog.TraceInfo("Call WSCloud method: {0}, url: {1}, WSCloudTimeOut: {2}, publicKey: {3}, user: {4}, password: {5}, hotelCode: {6}, bookingChannelId: {7} ", "GetBookingChannel", url, WSCloudTimeOut.ToString(), publicKey, user, "****", hotelCode, bookingChannelId.ToHex());
                result = wsCloud.GetBookingChannel(bookingChannelId);
                // The response is serialized for the log before AssertBookingChannelData checks it
                // for null.
                GeneralLog.TraceInfo("WSCloud response: {0}", result.ToXml(Encoding.UTF8));
                AssertBookingChannelData(result);
                return result;
            }
            catch (Exception ex)
            {
                throw new ServicesException(-1,
                    "Cloud service exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Entities and Agencies, when requested, are each sent as their own request with optional
        /// filters. Every other requested classifier goes in one shared request. The responses are
        /// merged into the shared response, or the first available one becomes the result, and
        /// AssertHotel checks the outcome.
        /// </summary>
        public static NomenclatureResponse GetCloudData(string url, int WSCloudTimeOut, string publicKey, string user, string password, string hotelCode, Dictionary<EEntityFilterType, List<string>> entityFilters, Dictionary<EAgencyFilterType, List<string>> agencyFilters, params NomenclatureID[] data)
        {
            try
            {
                AlmeVoBookingService wsCloud = GetCloudService(url, WSCloudTimeOut,
                    publicKey, user, password, hotelCode);

                // The credentials travel in the request body as well as in the proxy's auth header
                // set by GetCloudService.
                NomenclatureRequest req = new NomenclatureRequest();

                req.PublicKey = publicKey;
                req.UserID = user;
                req.Password = password;
                req.HotelID = hotelCode;

                // req.Nomenclatures starts as the caller's array. The split methods below replace
                // it with new, shorter arrays, so the caller's data array itself is not modified.
                req.Nomenclatures = data;

                // This column name is the filter name for the ChannelType equality filter in both
                // split requests.
                string tableNameToQueryOn = "tien_pk";

                // Both split calls must come before the req.Nomenclatures.Any() check below. Each
                // returns null when its classifier was not requested. Otherwise it returns a
                // one-entry dictionary and removes that classifier from req.
                Dictionary<NomenclatureID, NomenclatureRequest> resultEnt = 
                    CheckingAndRetrievingClassifierEntitiesFilters(entityFilters, tableNameToQueryOn, req);

                Dictionary<NomenclatureID, NomenclatureRequest> resultAge =
                    CheckingAndRetrievingClassifierAgenciesFilters(agencyFilters, tableNameToQueryOn, req);

                NomenclatureRequest nomenclatureRequestEntity = null;
                NomenclatureResponse nomenclatureResponseEntity = null;
                if (resultEnt != null)
                {
                    // The dictionary holds exactly one entry, so FirstOrDefault picks that pair.
                    // The key is always Entities.
                    NomenclatureID nomenclatureID = resultEnt.Keys.FirstOrDefault();
                    nomenclatureRequestEntity = resultEnt.Values.FirstOrDefault();

                    nomenclatureResponseEntity = MakeClassifiersRequestToCloud(nomenclatureID, nomenclatureRequestEntity, wsCloud);

                    GeneralLog.TraceInfo("WSCloud Method: GetNomenclatures[{1}], Response: {0}", DataUtils.XMLSerialize<NomenclatureResponse>(nomenclatureResponseEntity), NomenclatureID.Entities);
                }

                NomenclatureRequest nomenclatureRequestAgency = null;
                NomenclatureResponse nomenclatureResponseAgency = null;
                if (resultAge != null)
                {
                    NomenclatureID nomenclatureID = resultAge.Keys.FirstOrDefault();
                    nomenclatureRequestAgency = resultAge.Values.FirstOrDefault();

                    nomenclatureResponseAgency = MakeClassifiersRequestToCloud(nomenclatureID, nomenclatureRequestAgency, wsCloud);

                    GeneralLog.TraceInfo("WSCloud Method: GetNomenclatures[{1}], Response: {0}", DataUtils.XMLSerialize<NomenclatureResponse>(nomenclatureResponseAgency), NomenclatureID.Agencies);
                }

                NomenclatureResponse result = null;
                // Only the classifiers left after the splits go in the combined "All" request. For
                // data = {Entities, Agencies} both are removed, the list is empty and this call is
                // skipped.
                if (req.Nomenclatures.Any())
                {
                    result = MakeClassifiersRequestToCloud(null, req, wsCloud);

                    GeneralLog.TraceInfo("WSCloud Method: GetNomenclatures[{1}], Response: {0}", DataUtils.XMLSerialize<NomenclatureResponse>(result), "All");
                }
                // The entity response is merged only when it carries no errors. With no "All"
                // response it becomes the result as it is. Otherwise the Items of its first
                // nomenclature are appended as one entry keyed by Entities.
                if (nomenclatureResponseEntity != null && !nomenclatureResponseEntity.Errors.Any())
                {
                    if (result == null)
                        result = nomenclatureResponseEntity;
                    else
                    {
                        List<KeyValueIDCollectionResponseOfNomenclatureID> lst = result.Nomenclatures.ToList();
                        lst.Add(new KeyValueIDCollectionResponseOfNomenclatureID
                        {
                            ID = resultEnt.Keys.FirstOrDefault(),
                            Items = nomenclatureResponseEntity.Nomenclatures.FirstOrDefault().Items
                        });

                        result.Nomenclatures = lst.ToArray();
                    }
                }

                // Uses the same merge rule as the entity response and runs after it, so an entity
                // entry comes before the agency entry in the merged list.
                if (nomenclatureResponseAgency != null && !nomenclatureResponseAgency.Errors.Any())
                {
                    if (result == null)
                        result = nomenclatureResponseAgency;
                    else
                    {
                        // The agency result is filed under Agencies no matter which classifier the
                        // Category filter chose for the query.
                        List<KeyValueIDCollectionResponseOfNomenclatureID> lst = result.Nomenclatures.ToList();
                        lst.Add(new KeyValueIDCollectionResponseOfNomenclatureID
                        {
                            ID = resultAge.Keys.FirstOrDefault(),
                            Items = nomenclatureResponseAgency.Nomenclatures.FirstOrDefault().Items
                        });

                        result.Nomenclatures = lst.ToArray();
                    }
                }

                // Throws when nothing was merged. For example, if both split responses carried
                // errors and no "All" request was made, result is still null and "Generic
                // Exception" is thrown.
                AssertHotel(result);

                return result;
            }
            catch (Exception ex)
            {
                // Everything, including the ServicesException from AssertHotel, is rethrown with
                // code -1. The original code survives only as text in the message.
                throw new ServicesException(-1,
                    "Cloud service exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Returns null when Entities was not requested. Otherwise it builds a separate request for
        /// one classifier, optionally filtered by ChannelType, and removes Entities from the shared
        /// request. That classifier is Company or Agencies when the Category filter says so, and
        /// Entities otherwise.
        /// </summary>
        private static Dictionary<NomenclatureID, NomenclatureRequest> CheckingAndRetrievingClassifierEntitiesFilters(Dictionary<EEntityFilterType, List<string>> entityFilters, string filterTableNameToQueryOn, NomenclatureRequest nomenclatureRequest)
        {
            Dictionary<NomenclatureID, NomenclatureRequest> result = null;

            if (nomenclatureRequest.Nomenclatures.Contains(NomenclatureID.Entities))
            {
                result = new Dictionary<NomenclatureID, NomenclatureRequest>();

                NomenclatureRequest nomenclatureRequest1 = new NomenclatureRequest();
                NomenclatureID nomenclatureID = NomenclatureID.Entities;
                NomenclatureID nomenclatureIDEntityType = NomenclatureID.Entities;
                // Without a Category filter the enum keeps its default value, and that value is
                // still compared below.
                ECategoryFilterType entityType = default(ECategoryFilterType);

                IEnumerable<KeyValuePair<EEntityFilterType, List<string>>> filtersForEntityType = null;
                IEnumerable<KeyValuePair<EEntityFilterType, List<string>>> filtersForTableNameAndEntityValue = null;
                if (!(entityFilters == null || entityFilters.Count == 0))
                {
                    // Dictionary keys are unique, so each Where yields at most one pair.
                    filtersForEntityType = entityFilters.Where(x => x.Key == EEntityFilterType.Category);
                    filtersForTableNameAndEntityValue = entityFilters.Where(x => x.Key == EEntityFilterType.ChannelType);
                }
                
                if (filtersForEntityType != null)
                {
                    if (filtersForEntityType.Any())
                        entityType = (ECategoryFilterType)int.Parse(filtersForEntityType.First().Value[0]);

                    if (entityType == ECategoryFilterType.Company) nomenclatureIDEntityType = NomenclatureID.Company;
                    else if (entityType == ECategoryFilterType.Agency) nomenclatureIDEntityType = NomenclatureID.Agencies;
                }

                // The split request always asks for exactly one classifier, the one chosen by the
                // Category filter.
                nomenclatureRequest1.Nomenclatures = new List<NomenclatureID> { nomenclatureIDEntityType }.ToArray();

                if (filtersForTableNameAndEntityValue != null)
                {
                    if (filtersForTableNameAndEntityValue.Any())
                    {
                        NomenclatureFilter nomFilter = new NomenclatureFilter();
                        nomFilter.Filters = new FilterArgumentRequest[1];
                        nomFilter.Filters[0] = new FilterArgumentRequest();

                        nomFilter.Nomenclature = nomenclatureIDEntityType;
                        nomFilter.Filters[0].FilterName = filterTableNameToQueryOn;
                        nomFilter.Filters[0].FilterType = FilterTypes.Equal;
                        // Only the first value of the ChannelType filter is used, as an equality
                        // match on the column passed in. An empty value list throws from First().
                        nomFilter.Filters[0].FilterValue = filtersForTableNameAndEntityValue.First().Value.First();

                        List<NomenclatureFilter> nlFil = new List<NomenclatureFilter>();
                        nlFil.Add(nomFilter);
                        nomenclatureRequest1.NomenclatureFilters = nlFil.ToArray();
                    }
                }

                // Removal happens even without filters, so Entities is never also sent in the
                // "All" request.
                RemoveFromClassifiersList(nomenclatureRequest, NomenclatureID.Entities);

                // The key stays Entities even when the query targets Company or Agencies, so
                // GetCloudData files the response under Entities.
                result.Add(nomenclatureID, nomenclatureRequest1);
            }

            return result;
        }

        /// <summary>
        /// Works like the entity version, but is keyed by Agencies. The classifier queried is
        /// Agencies unless the Category filter picks Company.
        /// </summary>
        private static Dictionary<NomenclatureID, NomenclatureRequest> CheckingAndRetrievingClassifierAgenciesFilters(Dictionary<EAgencyFilterType, List<string>> agencyFilters, string filterTableNameToQueryOn, NomenclatureRequest nomenclatureRequest)
        {
            Dictionary<NomenclatureID, NomenclatureRequest> result = null;
            // The split happens only when Agencies appears in the shared request; otherwise null
            // tells GetCloudData to skip the agency call.
            if (nomenclatureRequest.Nomenclatures.Contains(NomenclatureID.Agencies))
            {
                result = new Dictionary<NomenclatureID, NomenclatureRequest>();

                NomenclatureRequest nomenclatureRequest1 = new NomenclatureRequest();
                NomenclatureID nomenclatureID = NomenclatureID.Agencies;
                NomenclatureID nomenclatureIDEntityType = NomenclatureID.Agencies;
                ECategoryFilterType entityType = default(ECategoryFilterType);

                IEnumerable<KeyValuePair<EAgencyFilterType, List<string>>> filtersForEntityType = null;
                IEnumerable<KeyValuePair<EAgencyFilterType, List<string>>> filtersForTableNameAndAgencyValue = null;
                if (!(agencyFilters == null || agencyFilters.Count == 0))
                {
                    filtersForEntityType = agencyFilters.Where(x => x.Key == EAgencyFilterType.Category);
                    filtersForTableNameAndAgencyValue = agencyFilters.Where(x => x.Key == EAgencyFilterType.ChannelType);
                }

                if (filtersForEntityType != null)
                {
                    if (filtersForEntityType.Any())
                        entityType = (ECategoryFilterType)int.Parse(filtersForEntityType.First().Value[0]);

                    // Category Company redirects the agency query to the Company classifier.
                    // Category Agency leaves it on Agencies.
                    if (entityType == ECategoryFilterType.Company) nomenclatureIDEntityType = NomenclatureID.Company;
                    else if (entityType == ECategoryFilterType.Agency) nomenclatureIDEntityType = NomenclatureID.Agencies;
                }

                nomenclatureRequest1.Nomenclatures = new List<NomenclatureID> { nomenclatureIDEntityType }.ToArray();

                if (filtersForTableNameAndAgencyValue != null)
                {
                    if (filtersForTableNameAndAgencyValue.Any())
                    {
                        NomenclatureFilter nomFilter = new NomenclatureFilter();
                        nomFilter.Filters = new FilterArgumentRequest[1];
                        nomFilter.Filters[0] = new FilterArgumentRequest();

                        nomFilter.Nomenclature = nomenclatureIDEntityType;
                        nomFilter.Filters[0].FilterName = filterTableNameToQueryOn;
                        nomFilter.Filters[0].FilterType = FilterTypes.Equal;
                        nomFilter.Filters[0].FilterValue = filtersForTableNameAndAgencyValue.First().Value.First();

                        List<NomenclatureFilter> nlFil = new List<NomenclatureFilter>();
                        nlFil.Add(nomFilter);
                        nomenclatureRequest1.NomenclatureFilters = nlFil.ToArray();
                    }
                }

                // Removes Agencies from the shared request, so agencies are queried only through
                // this split request.
                RemoveFromClassifiersList(nomenclatureRequest, NomenclatureID.Agencies);

                result.Add(nomenclatureID, nomenclatureRequest1);
            }

            return result;
        }

        /// <summary>
        /// The caller has already checked that the ID is present. List.Remove drops only the first
        /// occurrence, so if data listed Entities twice, one copy stays in the "All" request.
        /// </summary>
        private static void RemoveFromClassifiersList(NomenclatureRequest nomenclatureRequest, NomenclatureID nomenclatureIDToRemove)
        {
            NomenclatureID entitiesToRemove = nomenclatureRequest.Nomenclatures.FirstOrDefault(x => x == nomenclatureIDToRemove);
            List<NomenclatureID> lst = nomenclatureRequest.Nomenclatures.ToList();
            lst.Remove(entitiesToRemove);
            nomenclatureRequest.Nomenclatures = lst.ToArray();
        }

        private static NomenclatureResponse MakeClassifiersRequestToCloud(NomenclatureID? nomenclatureID, NomenclatureRequest nomenclatureRequest, AlmeVoBookingService wsCloud)
        {
            NomenclatureResponse result = null;

            // ToString on a null NomenclatureID? returns an empty string, so the shared request is
            // logged with the label "All".
            string nomenclatureIDToString = !string.IsNullOrEmpty(nomenclatureID.ToString()) ? nomenclatureID.ToString() : "All";
            // The password is cleared while the request is serialized for the log, then restored
            // before sending so the service still receives it.
            string requestPassword = nomenclatureRequest.Password;
            nomenclatureRequest.Password = null;
            string serializedRequest = DataUtils.XMLSerialize<NomenclatureRequest>(nomenclatureRequest);
            nomenclatureRequest.Password = requestPassword;
            // The header password is logged as "****". The booking channel ID is logged as "null"
            // when the header has none, which is the case for headers built by GetCloudService.
            GeneralLog.TraceInfo("Call to WSCloud method: GetNomenclatures[{7}], Request: {0}, Header.UserName: {1}, Header.Password: {2}, Header.HotelId: {3}, Header.BookingChannelId: {4}, Header.PublicKey: {5}, Request: {6} ",
                wsCloud.Url,
                wsCloud.AuthHeaderValue.Username,
                "****",
                wsCloud.AuthHeaderValue.HotelId,
                wsCloud.AuthHeaderValue.BookingChannelId.HasValue ? wsCloud.AuthHeaderValue.BookingChannelId.Value.ToHex() : "null",
                wsCloud.AuthHeaderValue.PublicKey,
                serializedRequest, nomenclatureIDToString);
            // The response is returned unchecked. GetCloudData filters on its Errors and later
            // calls AssertHotel.
            result = wsCloud.GetNomenclatures(nomenclatureRequest);

            return result;
        }

        /// <summary>
        /// A null response throws code -1. A response with nomenclatures passes even if it also
        /// lists errors. An empty or null nomenclature list throws the first error's code and
        /// message, or "Generic Exception" when there are none.
        /// </summary>
        public static void AssertHotel(NomenclatureResponse response)
        {
            if (response == null)
                throw new ServicesException(-1, "Generic Exception");
            else
                if (response.Nomenclatures == null ||
                    response.Nomenclatures.Length == 0)
                {
                    if (response.Errors != null &&
                        response.Errors.Length > 0)
                        throw new ServicesException((int)response.Errors[0].ID.Code, response.Errors[0].Message);
                    else
                        throw new ServicesException(-1, "Generic Exception");
                }
        }

        /// <summary>
        /// Applies the same null and first-error checks as AssertBookingChannelData, to a
        /// management response.
        /// </summary>
        public static void AssertBookingChannelManagement(BookingChannelManagementResponse response)
        {
            if (response == null)
                throw new ServicesException(-1, "Generic Exception");
            else
                if (response.Errors != null &&
                    response.Errors.Length > 0)
                    throw new ServicesException((int)response.Errors[0].ID.Code, response.Errors[0].Message);
        }
    }
}
