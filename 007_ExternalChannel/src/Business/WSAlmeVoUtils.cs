/*
 * Wraps calls to the WSAlmeVoSrv web service. The extension methods build FindEntities and
 * GetHotelsCompleteData requests, log the request and the serialized response, and return the
 * response. GetPMSData creates a configured client, asks for the requested catalog types in one
 * complete-data call, asks separately for entity contracts when Entities is requested, and
 * collects the non-null lists into a dictionary keyed by data type. Assert and AssertHotel turn a
 * null response, a non-zero status or an empty hotel result into exceptions, so callers may index
 * the first successful hotel afterwards.
 */
using System;
using System.Collections.Generic;
using ExternalChannel.DralaTec;
using System.Collections;
using CommonTraceLog;
using System.Net;
using System.IO;
using System.Xml.Serialization;
using ExternalChannelsCommon;
using System.Globalization;
using System.Net.Security;
using System.Linq;
using System.Net.Http;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Static holder for the WSAlmeVoSrv extension methods and the response checks.
    /// </summary>
    public static class WSAlmeVoUtils
    {
        /// <summary>
        /// Usar el Find Entities, con ChannelLink
        /// </summary>    
        public static ResponseFindEntities GetEntityContractData(this WSAlmeVoSrv server, string user, string password, string hotel, 
            string entityCode, Dictionary<EEntityFilterType, List<string>> filters,  bool details = true)
        {                
            //consulta a los distintos canales
            RqFindEntities rqEntities = new RqFindEntities();

            //Entidad
            if(!string.IsNullOrEmpty(entityCode))
                rqEntities.CodeInformation = new RqEntityCodeInformation() { EntityCode = entityCode };

            // The request asks only for active entities, matched as either entity or
            // representative.
            rqEntities.Active = true;

            //Busqueda POR HOTEL
            rqEntities.UseTypeInformation = new RqUseTypeInformation();
            rqEntities.UseTypeInformation.Entity = true;
            rqEntities.UseTypeInformation.Representative = true;

            //Filtros 
            if (filters != null)
            {
                // Filter entries with a null or empty list are skipped, so their section of the
                // request stays unset.
                foreach (var filtElem in filters.Where(x => x.Value != null && x.Value.Any()))
                {
                    string[] filterData = null;
                    bool anyFilterValue = false;
                    // A "%ANY%" value (trimmed, any case) sets the Any flag and ignores the other
                    // values. Otherwise the non-empty values are sent. For example, ["%any% ",
                    // "X"] gives Any=true with no list, and ["A", "", "B"] gives ["A","B"]. A list
                    // of only empty strings gives Any=false with no list.
                    if (filtElem.Value.Any(x => !String.IsNullOrEmpty(x) && x.Trim().ToUpper() == "%ANY%"))
                        anyFilterValue = true;
                    else if (filtElem.Value.Any(x => !String.IsNullOrEmpty(x) && x.Trim().ToUpper() != "%ANY%"))
                        filterData = filtElem.Value.Where(x => !String.IsNullOrEmpty(x) && x.Trim().ToUpper() != "%ANY%").ToArray();

                    // Each key occurs at most once in the dictionary, so every section is set at
                    // most once.
                    switch (filtElem.Key)
                    {
                        case EEntityFilterType.Category:
                            rqEntities.CategoryInformation = new RqCategoryInformation();
                            rqEntities.CategoryInformation.AnyCategory = anyFilterValue;
                            rqEntities.CategoryInformation.Categories = filterData;
                            break;
                        case EEntityFilterType.ChannelType:
                            rqEntities.ChannelLinkInformation = new RqChannelLinkInformation();
                            rqEntities.ChannelLinkInformation.AnyChannelLink = anyFilterValue;
                            rqEntities.ChannelLinkInformation.ChannelLinks = filterData;
                            break;
                        case EEntityFilterType.Type:
                            rqEntities.TypeInformation = new RqTypeInformation();
                            rqEntities.TypeInformation.AnyType = anyFilterValue;
                            rqEntities.TypeInformation.Types = filterData;
                            break;
                        // All four criteria keys share one RqCriteriaInformation object, which is
                        // created by whichever criteria filter comes first.
                        case EEntityFilterType.Criteria1:
                            if (rqEntities.CriteriaInformation == null)
                                rqEntities.CriteriaInformation = new RqCriteriaInformation();

                            rqEntities.CriteriaInformation.AnyCriteria1 = anyFilterValue;
                            rqEntities.CriteriaInformation.Criteria1 = filterData;
                            break;
                        case EEntityFilterType.Criteria2:
                            if (rqEntities.CriteriaInformation == null)
                                rqEntities.CriteriaInformation = new RqCriteriaInformation();

                            rqEntities.CriteriaInformation.AnyCriteria2 = anyFilterValue;
                            rqEntities.CriteriaInformation.Criteria2 = filterData;
                            break;
                        case EEntityFilterType.Criteria3:
                            if (rqEntities.CriteriaInformation == null)
                                rqEntities.CriteriaInformation = new RqCriteriaInformation();

                            rqEntities.CriteriaInformation.AnyCriteria3 = anyFilterValue;
                            rqEntities.CriteriaInformation.Criteria3 = filterData;
                            break;
                        case EEntityFilterType.Criteria4:
                            if (rqEntities.CriteriaInformation == null)
                                rqEntities.CriteriaInformation = new RqCriteriaInformation();

                            rqEntities.CriteriaInformation.AnyCriteria4 = anyFilterValue;
                            rqEntities.CriteriaInformation.Criteria4 = filterData;
                            break;
                    }
                }
            }

            //Cliente con productos
            rqEntities.OperatorsInformation = new RqOperatorInformation()
            {
                Active = true,
                OperatorData = details,
                HasOperators = true,
                RateCopy = false,
                RateOffShore = false,
                PackageCopy = false,
                PackageOffShore = false
            };

            //Cabecera de Autorización
            rqEntities.PublicKey = GeneralConfiguration.WSPublicKey;
            rqEntities.HotelCode = hotel;
            rqEntities.Username = user;

            GeneralLog.TraceInfo("Call WSAlmeVo Method: FindEntities, Url: {0}, TimeOut: {1}, Request: {2}",
                server.Url, server.Timeout.ToString(), rqEntities.ToXml());

            rqEntities.Password = password;

            ResponseFindEntities responseData = server.FindEntities(rqEntities);

            #region Serializacion del objeto respuesta
            //serialize the object
            XmlSerializer xmlResponseSer = new XmlSerializer(typeof(ResponseFindEntities));
            // The response is serialized only so that it can be written to the trace log; the
            // object is returned unchanged.
            MemoryStream memStreamResponse = new MemoryStream();
            xmlResponseSer.Serialize(memStreamResponse, responseData);

            memStreamResponse.Position = 0;
            StreamReader readerStreamResponse = new StreamReader(memStreamResponse);

            string resResponse = readerStreamResponse.ReadToEnd();

            GeneralLog.TraceInfo("WSAlmeVo Method: FindEntities, Response: {0}", resResponse);
            #endregion Serializacion del objeto respuesta

            return responseData;
        }


        /// <summary>
        /// Request para obtener los datos de ratePlans, roomTypes, packages y priceRates     
        /// </summary>       
        public static ResponseHotelsCompleteData GetCompleteData(this WSAlmeVoSrv server, string user, string password, string hotel, 
            params EWSDataType[] data)
        {                 
            // Builds a 47-character flag string where position (int)type - 1 is '1' for each
            // requested type. A type whose value is outside 1 to 47 throws
            // IndexOutOfRangeException.
            char[] arrRequestInformation = new char[47];

            foreach (EWSDataType dType in data)
                arrRequestInformation[(int)dType-1] = '1';            

            // Unset slots start as '\0' and are turned into '0' here. For example, asking only for
            // a type with value 3 gives "001" followed by 44 zeros. No types gives all zeros, and
            // duplicate types have no extra effect.
            for (int i = 0; i < 47; i++)
                if (arrRequestInformation[i] != '1')
                    arrRequestInformation[i] = '0';
            
            string requestInformation = new string(arrRequestInformation);

            // The password is masked as "****" in the log; the real value is sent only in the call
            // below.
            GeneralLog.TraceInfo("Call WSAlmeVo Method: GetHotelsCompleteData, Url: {0}, TimeOut: {1}, User: {2}, Password: {3}, Language: {4}, PublicKey: {5}, Hotel: {6}, RequestInfomation: {7} ", 
                server.Url, server.Timeout.ToString(), user, "****", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToUpper(), 
                GeneralConfiguration.WSPublicKey, hotel, requestInformation);
            
            // The language is the current UI culture's two-letter code in upper case, for example
            // "ES". The four trailing arguments are always sent empty.
            ResponseHotelsCompleteData response = server.GetHotelsCompleteData(  
                user, password, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToUpper(), GeneralConfiguration.WSPublicKey, hotel, requestInformation, 
                string.Empty, string.Empty, string.Empty, string.Empty
            );
            
            #region Serializacion del objeto respuesta
            //serialize the object
            XmlSerializer xmlResponseSer = new XmlSerializer(typeof(ResponseHotelsCompleteData));
            MemoryStream memStreamResponse = new MemoryStream();
            xmlResponseSer.Serialize(memStreamResponse, response);

            memStreamResponse.Position = 0;
            StreamReader readerStreamResponse = new StreamReader(memStreamResponse);

            string resResponse = readerStreamResponse.ReadToEnd();

            GeneralLog.TraceInfo("WSAlmeVo Method: GetHotelsCompleteData, Response: {0}", resResponse);
            #endregion Serializacion del objeto respuesta

            return response;
        }

         /// <summary>
        /// Obtiene el contrato de una entidad en concreto 
         /// </summary>        
        public static ResponseFindEntities GetOperatorsData(this WSAlmeVoSrv server, string user, string hotel, string entityCode)
        {
            //consulta a los distintos canales
            RqFindEntities rqEntities = new RqFindEntities();

            // Unlike GetEntityContractData, the entity code is always set here and no use-type or
            // entity-active filter is added.
            rqEntities.CodeInformation = new RqEntityCodeInformation() { EntityCode = entityCode };

            rqEntities.OperatorsInformation = new RqOperatorInformation() { Active = true, OperatorData = true };

            //cabecera
            rqEntities.PublicKey = GeneralConfiguration.WSPublicKey;
            rqEntities.HotelCode = hotel;
            rqEntities.Username = user;
            rqEntities.Password = user;

            GeneralLog.TraceInfo("Call WSAlmeVo Method: FindEntities, Url: {0}, TimeOut: {1}, rqEntities: {2}",
                server.Url, server.Timeout.ToString(), rqEntities.ToXml());

            // The response is logged through ToXml here, not through a separate XmlSerializer
            // step.
            ResponseFindEntities responseData = server.FindEntities(rqEntities);

            GeneralLog.TraceInfo("WSAlmeVo Method: FindEntities, Response: {0}", responseData.ToXml());

            return responseData;
        }
        /// <summary>
        /// Get a new instance for almevo ws comunication
        /// </summary>
        public static WSAlmeVoSrv GetAlmeVoService()
        {
            // Every call builds a new client whose URL and timeout come from GeneralConfiguration.
            WSAlmeVoSrv service = new WSAlmeVoSrv();
            service.Url = GeneralConfiguration.URLWSServer;
            service.Timeout = GeneralConfiguration.WSAlmeVoTimeOut;

            // ServicePointManager is process-wide, so this callback applies to every HTTPS
            // connection in the process, not only to this client. It accepts a certificate only
            // when there are no SSL policy errors, and each call sets the callback again.
            ServicePointManager.ServerCertificateValidationCallback = delegate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
            { return sslPolicyErrors == SslPolicyErrors.None; };

            return service;
        }

        /// <summary>
        /// The returned dictionary holds only the requested types whose lists came back non-null.
        /// Types without a list are left out rather than mapped to null.
        /// </summary>
        public static Dictionary<EWSDataType, IEnumerable> GetPMSData(string user, string password, string hotel, bool details, Dictionary<EEntityFilterType, List<string>> entityFilters, params EWSDataType[] data)
        {
            WSAlmeVoSrv server = GetAlmeVoService();

            List<EWSDataType> actualRequest = new List<EWSDataType>();
            bool findContracts = false;
            // Entities is taken out of the complete-data request and fetched through FindEntities
            // instead. If it is the only requested type, the complete-data call is still made with
            // an all-zero flag string.
            foreach (EWSDataType type in data)
            {
                if (type != EWSDataType.Entities)
                    actualRequest.Add(type);
                else
                    findContracts = true;
            }
            
            ResponseHotelsCompleteData pms = server.GetCompleteData(user, password, hotel, actualRequest.ToArray());

            // Throws unless the call succeeded for at least one hotel, which makes the
            // HotelsSuccessfully[0] reads below valid. Only the first successful hotel is used.
            AssertHotel(pms);
            Dictionary<EWSDataType, IEnumerable> dataList = new Dictionary<EWSDataType, IEnumerable>();
            // Requesting the same type twice makes the second Add throw ArgumentException when its
            // list is non-null.
            foreach (EWSDataType type in actualRequest)
            {
                switch (type)
                {
                    case EWSDataType.RoomTypes:
                    if (pms.HotelsSuccessfully[0].RoomTypesList != null)
                        dataList.Add(EWSDataType.RoomTypes, pms.HotelsSuccessfully[0].RoomTypesList);
                        break;
                    case EWSDataType.UserHotel:
                        if (pms.HotelsSuccessfully[0].UserHotel != null && pms.HotelsSuccessfully[0].UserHotel.RatePlanList != null)
                            dataList.Add(EWSDataType.UserHotel, pms.HotelsSuccessfully[0].UserHotel.RatePlanList);
                        break;
                    case EWSDataType.RatePlans:
                        if(pms.HotelsSuccessfully[0].RatePlansList != null)
                            dataList.Add(EWSDataType.RatePlans, pms.HotelsSuccessfully[0].RatePlansList);
                        break;
                    case EWSDataType.PriceRates:
                        if (pms.HotelsSuccessfully[0].PriceRatesList != null)
                            dataList.Add(EWSDataType.PriceRates, pms.HotelsSuccessfully[0].PriceRatesList);
                        break;
                    case EWSDataType.Packages:
                        if (pms.HotelsSuccessfully[0].PackagesList != null)
                            dataList.Add(EWSDataType.Packages, pms.HotelsSuccessfully[0].PackagesList);
                        break;
                    case EWSDataType.Currencies:
                        if (pms.HotelsSuccessfully[0].CurrencysList != null)
                            dataList.Add(EWSDataType.Currencies, pms.HotelsSuccessfully[0].CurrencysList);
                        break;
                    case EWSDataType.Allotments:
                        if (pms.HotelsSuccessfully[0].AllotmentsList != null)
                            dataList.Add(EWSDataType.Allotments, pms.HotelsSuccessfully[0].AllotmentsList);
                        break;
                    case EWSDataType.VirtualAvailabilityProjections:
                        if (pms.HotelsSuccessfully[0].VirtualAvailabilityProyectionsList != null)
                            dataList.Add(EWSDataType.VirtualAvailabilityProjections, pms.HotelsSuccessfully[0].VirtualAvailabilityProyectionsList);
                        break;
                    case EWSDataType.GuaranteeTypes:
                        if (pms.HotelsSuccessfully[0].GuaranteeTypesList != null)
                            dataList.Add(EWSDataType.GuaranteeTypes, pms.HotelsSuccessfully[0].GuaranteeTypesList);
                        break;
                    case EWSDataType.CreditCardTypes:
                        if (pms.HotelsSuccessfully[0].CreditCardTypesList != null)
                            dataList.Add(EWSDataType.CreditCardTypes, pms.HotelsSuccessfully[0].CreditCardTypesList);
                        break;
                    case EWSDataType.Sections:
                        if (pms.HotelsSuccessfully[0].SectionsList != null)
                            dataList.Add(EWSDataType.Sections, pms.HotelsSuccessfully[0].SectionsList);
                        break;
                    case EWSDataType.MarketOrigins:
                        if (pms.HotelsSuccessfully[0].MarketOriginsList != null)
                            dataList.Add(EWSDataType.MarketOrigins, pms.HotelsSuccessfully[0].MarketOriginsList);
                        break;
                    case EWSDataType.MarketSegments:
                        if (pms.HotelsSuccessfully[0].MarketSegmentsList != null)
                            dataList.Add(EWSDataType.MarketSegments, pms.HotelsSuccessfully[0].MarketSegmentsList);
                        break;
                    case EWSDataType.Entities:
                        if (pms.HotelsSuccessfully[0].EntitysList != null)
                            dataList.Add(EWSDataType.Entities, pms.HotelsSuccessfully[0].EntitysList);
                        break;
                    case EWSDataType.PaymentTypes:
                        if (pms.HotelsSuccessfully[0].PaymentTypesList != null)
                            dataList.Add(EWSDataType.PaymentTypes, pms.HotelsSuccessfully[0].PaymentTypesList);
                        break;
                    case EWSDataType.RoomRequirements:
                        if (pms.HotelsSuccessfully[0].RoomRequirementsList != null)
                            dataList.Add(EWSDataType.RoomRequirements, pms.HotelsSuccessfully[0].RoomRequirementsList);
                        break;
                    case EWSDataType.Specials:
                        if (pms.HotelsSuccessfully[0].SpecialsList != null)
                            dataList.Add(EWSDataType.Specials, pms.HotelsSuccessfully[0].SpecialsList);
                        break;
                    case EWSDataType.FixedTax:
                        if (pms.HotelsSuccessfully[0].FixedTaxesList != null)
                            dataList.Add(EWSDataType.FixedTax, pms.HotelsSuccessfully[0].FixedTaxesList);
                        break;
                    case EWSDataType.GeneralServices:
                        if (pms.HotelsSuccessfully[0].GeneralServicesList != null)
                            dataList.Add(EWSDataType.GeneralServices, pms.HotelsSuccessfully[0].GeneralServicesList);
                        break;
                    #region Sin Uso
                    // The types from here to default are accepted but never produce a dictionary
                    // entry.
                    case EWSDataType.Restrictions:
                        break;
                    case EWSDataType.Countries:
                        break;
                    case EWSDataType.Regions:
                        break;
                    case EWSDataType.TaxSchemas:
                        break;
                    case EWSDataType.CancelationType:
                        break;
                    case EWSDataType.RegimenesExp:
                        break;
                    case EWSDataType.GroupTypes:
                        break;
                    case EWSDataType.Users:
                        break;
                    case EWSDataType.PackageTypes:
                        break;
                    case EWSDataType.MultiHotelsList:
                        break;
                    case EWSDataType.ExternalOrigins:
                        break;
                    #endregion Sin Uso
                    default:
                        break;
                }
            }

            // Contracts are searched with no entity code, using the caller's filters and the
            // details flag, and any non-success status throws.
            if (findContracts)
            {
                ResponseFindEntities resp = server.GetEntityContractData(user, password, hotel, null, entityFilters, details);                
                Assert(resp);
                // Entities was removed from actualRequest, so this is the only place that can add
                // the Entities key.
                if(resp.Entities != null)
                    dataList.Add(EWSDataType.Entities, resp.Entities);
            }

            return dataList;
        }

        /// <summary>
        /// A null response throws ArgumentNullException, and any non-zero StatusCode throws
        /// ServicesException with the service's code and message.
        /// </summary>
        public static void Assert(WSResponseBase response)
        {            
            if(response == null)
                throw new ArgumentNullException("No answer from the webservice");
            if(response.StatusCode != 0) 
                throw new ServicesException(response.StatusCode, response.StatusMessage);
        }

        /// <summary>
        /// Runs the general checks first, then requires at least one successfully returned hotel.
        /// </summary>
        public static void AssertHotel(ResponseHotelsCompleteData response)
        {
            Assert(response);

            // If there are no successful hotels, the first listed hotel error supplies the
            // exception's code and text. With no error list either, it throws code -1 with a
            // generic message.
            if (response.HotelsSuccessfully == null || response.HotelsSuccessfully.Length < 1)
            {
                if (response.HotelsError != null && response.HotelsError.Length > 0)
                    throw new ServicesException(response.HotelsError[0].ErrorCode, response.HotelsError[0].Error);
                else
                    throw new ServicesException(-1, "Generic Exception");
            }
        }
    }
}
