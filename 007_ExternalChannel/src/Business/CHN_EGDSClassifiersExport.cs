/*
 * Builds classifier catalogs (entities, agencies, room types, rates, sections and other code
 * lists) into typed OTA classifier objects and sends them to the channel in one hotel descriptive
 * content request. For each classifier type, a caller invokes BuildChannelMessage, which
 * dispatches to a type-specific builder and appends the result to the shared classifiersList.
 * SendParticularData then wraps the whole list in a single OTA_HotelDescriptiveContentNotifRQ and
 * posts it with the ClassifiersUpdateRQ post type. SerializeObject and DeserializeObject handle
 * that same post type: one wraps the request XML in a SOAP envelope with credentials, the other
 * reads the response body as a MessageAcknowledgementType. All BuildChannelMessage calls must come
 * before SendParticularData, because the send reads the list as it is at that moment. The Cloud
 * and HTML5 subclasses differ only in which base loader GetClassifiers calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OTA_EGDSMessages;
using ExternalChannelsCommon;
using ExternalChannel.Data;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using GalreNex;
using CommonCulture;
using CommonTraceLog;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel-specific classifier export. The base class supplies the classifier loading, the HTTP
    /// posting and the credentials; this class supplies the message shape and the SOAP wrapping.
    /// </summary>
    public class CHN_EGDSClassifiersExport : ChannelClassifiersExportBase
    {
        /// <summary>
        /// Timeout handed to HTTPPost for the classifier request. It holds the hotel's own value
        /// when set, otherwise the channel default.
        /// </summary>
        protected Int32 ClassifiersTimeOut { get; set; }
        #region Variables
        private List<Object> _externalChannelClassifierElementList = new List<Object>();
        /// <summary>
        /// One object per classifier type, appended by BuildChannelMessage in call order; its array
        /// becomes the Items of the single TPAClassifiers extension sent by SendParticularData. An
        /// empty list means no request is posted.
        /// </summary>
        protected List<Object> classifiersList = new List<Object>();
        #endregion

        #region Constructors

        /// <summary>
        /// The send URL is chosen per hotel: the hotel's SendClassifiers entry wins when present
        /// and non-empty, otherwise the default configuration URL is used.
        /// </summary>
        public CHN_EGDSClassifiersExport(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow)
            : base(hotel, dateTimeNow, String.Empty, String.Empty)
        {
            String urlFromHotel = String.Empty;
            // Skips the lookup when the hotel has no specific URLs. If the key is absent,
            // TryGetValue sets urlFromHotel to null, which the IsNullOrEmpty test below treats the
            // same as an empty override.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                hotel.SpecificUrls.TryGetValue(EUrlType.SendClassifiers, out urlFromHotel);
            }
            // Example: a hotel entry of an empty string falls back to
            // defaultConfigurations.UrlSendClassifiers, just as a missing entry does.
            this.UrlEGDSSendHotelExportClassifiers = !String.IsNullOrEmpty(urlFromHotel) ? urlFromHotel : defaultConfigurations.UrlSendClassifiers;
            // The ?? falls back only when the hotel value is null. An explicit hotel value,
            // including 0, is kept.
            this.ClassifiersTimeOut = hotel.ClassifiersTimeOut ?? defaultConfigurations.TimeoutSendClassifiers;
        }
        #endregion

        //For EGDS channel all serialization is don manual
        protected override String SerializeObject(Object requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Stays empty, and is returned as such, for any post type other than
            // ClassifiersUpdateRQ or when the serialized root element is not found.
            String result = String.Empty;

            XmlSerializer serializer = null;
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode bodyNode = null;

            // ClassifiersUpdateRQ is the only post type this serializer handles; for other types
            // the serializer stays null and the method returns an empty string.
            if (postType == ChannelComunicationBase.EPostType.ClassifiersUpdateRQ)
            {                
                serializer = new XmlSerializer(typeof(OTA_HotelDescriptiveContentNotifRQ));
            }
            if (serializer != null)
            {
                // Serializes into memory, then rewinds to position 0. Without the rewind,
                // ReadToEnd would start at the end of the stream and return an empty string.
                MemoryStream stream = new MemoryStream();
                serializer.Serialize(stream, requestObj);
                stream.Position = 0;
                StreamReader reader = new StreamReader(stream);
                String outXml = reader.ReadToEnd();

                // Reloads the text so the root element can be taken as a node. Its OuterXml
                // excludes the XML declaration, which could not appear inside soap:Body.
                xmlDoc.LoadXml(outXml);

                // The indexer returns the first child element with this exact name, here the
                // document root. If the root is named differently, bodyNode stays null and no
                // envelope is built.
                if (postType == ChannelComunicationBase.EPostType.ClassifiersUpdateRQ) bodyNode = xmlDoc["OTA_HotelDescriptiveContentNotifRQ"];

                if (bodyNode != null)
                {

                    // The envelope is built as a string with the credentials placed in the SOAP
                    // header. User and password are escaped, so a value
                    // containing XML markup characters cannot produce a malformed envelope.
                    result = @"<?xml version='1.0' encoding='utf-8'?>   <soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'  xmlns:xsd='http://www.w3.org/2001/XMLSchema'  xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'>" +
                       @"     <soap:Header>" +
                       @"       <UserCredentials xmlns='http://www.opentravel.org/OTA/2003/05'>" +
                       @"         <Username>" + System.Security.SecurityElement.Escape(this.GetComunicationUser()) + "</Username>" +
                       @"         <Password>" + System.Security.SecurityElement.Escape(this.GetComunicationPassword()) + "</Password>" +
                       @"       </UserCredentials>" +
                       @"     </soap:Header>     <soap:Body>" + bodyNode.OuterXml + "     </soap:Body>   </soap:Envelope>";
                }
            }

            return result;
        }

        /// <summary>
        /// Parses the channel response, extracts the OTA_HotelDescriptiveContentNotifRS element
        /// through the base GetBodyElement, and deserializes it as a MessageAcknowledgementType. It
        /// returns null for other post types or when the element is not found. LoadXml throws if
        /// the response is not well-formed XML.
        /// </summary>
        protected override Object DeserializeObject(String responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With a null resolver, external resources referenced by the response, such as DTDs or
            // external entities, are not fetched while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(responseObj);
            XmlNode bodyNode = null;
            Object result = null;
            XmlSerializer deserializer = null;            

            if (postType == ChannelComunicationBase.EPostType.ClassifiersUpdateRQ)
            {                
                deserializer = new XmlSerializer(typeof(MessageAcknowledgementType));
                bodyNode = GetBodyElement("OTA_HotelDescriptiveContentNotifRS", xmlDoc);
            }

            // The body node is re-encoded as UTF-8 bytes so XmlSerializer can read it from a
            // stream. This runs only when both the deserializer and the body were found.
            System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding();
            if (deserializer != null && bodyNode != null)
            {
                MemoryStream bodyStream = new MemoryStream(enc.GetBytes(bodyNode.OuterXml));

                XmlTextWriter tr = new XmlTextWriter(bodyStream, Encoding.UTF8);
                result = deserializer.Deserialize(bodyStream);              
            }

            return result;
        }     
        protected String UrlEGDSSendHotelExportClassifiers { get; set; }

        /// <summary>
        /// Maps the internal hotel type to the channel enum. Only ResidentialRooms and RoomsOnly
        /// have counterparts; every other value becomes HotelType.Empty.
        /// </summary>
        public HotelType GetEGDSHotelType(EHotelType hotelType)
        {
            switch (hotelType)
            {
                case EHotelType.ResidentialRooms:
                    return HotelType.ResidentialRooms;
                case EHotelType.RoomsOnly:
                    return HotelType.RoomsOnly;
            }

            return HotelType.Empty;
        }

        /// <summary>
        /// Sends everything collected in classifiersList as one request. The return value is
        /// HTTPPost's result, and it is true when nothing was sent. externalResponse reports
        /// whether the channel accepted the data, and it is also true when there was nothing to
        /// send. Example: after three BuildChannelMessage calls, one request goes out with one
        /// HotelDescriptiveContent, holding one TPAClassifiers whose Items has three objects.
        /// </summary>
        protected override Boolean SendParticularData(out String error, out Boolean externalResponse)
        {
            // Starts true so that an empty list counts as a successful send without any network
            // call.
            Boolean recordSent = true;
            error = String.Empty;
            externalResponse = true;
            Object response = null;
            Boolean allSent = false;
            ECode executionCode = ECode.None;

            if (this.classifiersList.Count > 0)
            {
                OTA_HotelDescriptiveContentNotifRQ request = new OTA_HotelDescriptiveContentNotifRQ();

                request.HotelDescriptiveContents = new OTA_HotelDescriptiveContentNotifRQHotelDescriptiveContents();

                request.HotelDescriptiveContents.HotelCode = _hotel.ChannelHotelCode;
                request.HotelDescriptiveContents.HotelName = _hotel.ChannelHotelName;
                request.HotelDescriptiveContents.ChainCode = _hotel.ChannelHotelChainCode;
                request.HotelDescriptiveContents.ChainName = _hotel.ChannelHotelChainName;
                // Under XmlSerializer's Specified convention, HotelType is written only when this
                // flag is true, so the element is emitted even when the mapping yields
                // HotelType.Empty.
                request.HotelDescriptiveContents.HotelTypeSpecified = true;
                request.HotelDescriptiveContents.HotelType = GetEGDSHotelType(_hotel.HotelType);

                List<OTA_HotelDescriptiveContentNotifRQHotelDescriptiveContentsHotelDescriptiveContent> _HotelDescriptiveContentList = new List<OTA_HotelDescriptiveContentNotifRQHotelDescriptiveContentsHotelDescriptiveContent>();

                OTA_HotelDescriptiveContentNotifRQHotelDescriptiveContentsHotelDescriptiveContent _HotelDescriptiveContent = new OTA_HotelDescriptiveContentNotifRQHotelDescriptiveContentsHotelDescriptiveContent();
                // The single descriptive content is added to the list before it is filled in. That
                // is fine, because the list holds a reference and is converted to an array only
                // later.
                _HotelDescriptiveContentList.Add(_HotelDescriptiveContent);

                _HotelDescriptiveContent.TPA_Extensions = new TPA_ExtensionsType();
                TPAClassifiers _TpaExtension = new TPAClassifiers();
                _HotelDescriptiveContent.TPA_Extensions.Items = new Object[] { _TpaExtension };

                // The TPAMAPPINGID constant from the base class identifies the extension block;
                // all classifier objects travel inside this one TPAClassifiers element.
                _TpaExtension.ID = TPAMAPPINGID;
                _TpaExtension.Items = this.classifiersList.ToArray();

                request.HotelDescriptiveContents.HotelDescriptiveContent = _HotelDescriptiveContentList.ToArray();

                // Posts with the same ClassifiersUpdateRQ type that SerializeObject and
                // DeserializeObject handle. The error text and the parsed response come back
                // through the out parameters.
                recordSent = this.HTTPPost(this.UrlEGDSSendHotelExportClassifiers, this.ClassifiersTimeOut, request, ChannelComunicationBase.EPostType.ClassifiersUpdateRQ, out response, out error, out executionCode);
            }

            // Computed after the post: it is true only when the list was empty and no request was
            // made.
            allSent = this.classifiersList.Count == 0;

            MessageAcknowledgementType responseEval = null;
            // The as cast yields null if the response is some other type, which then counts as no
            // acknowledgement.
            if (response != null) responseEval = response as MessageAcknowledgementType;

            // Because && binds tighter than ||, this reads as allSent || (ack present && ack has a
            // success). Example: a non-empty list with an acknowledgement whose Items contains a
            // SuccessType anywhere gives true; an acknowledgement without one gives false.
            externalResponse = allSent || (responseEval != null) && responseEval.Items.FirstOrDefault(x => x is SuccessType) != null;

            return recordSent;
        }

        /// <summary>
        /// Builds a two-level entity catalog. Each input item must be a ComplexClassifiersData, or
        /// Cast throws InvalidCastException during enumeration. Each item becomes an
        /// EntityClassifier (Code to value, Description to name), and each of its Details becomes
        /// an OperatorClassifier. An operator may also carry links to a price rate, package,
        /// allotment and virtual availability projection, taken from the detail's Data.
        /// </summary>
        private Object BuildEntitiesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            EntitiesClassifiers entities = new EntitiesClassifiers();
            List<EntityClassifier> classifiers = new List<EntityClassifier>();

            OperatorClassifier operatorExtension = null;
            foreach (ComplexClassifiersData cC in classifiersElementList.Cast<ComplexClassifiersData>())
            {
                EntityClassifier classifier = new EntityClassifier();
                // The classifier is added before its fields are set; the list holds the reference,
                // so the later assignments still show up in the output.
                classifiers.Add(classifier);
                classifier.value = cC.Code;
                classifier.name = cC.Description;

                List<OperatorClassifier> operatorsList = new List<OperatorClassifier>();

                foreach (ClassifiersData elementDetail in cC.Details)
                {
                    operatorExtension = new OperatorClassifier() { value = elementDetail.Code, name = elementDetail.Description };
                    // Data is optional; with null Data the operator carries only its own code and
                    // name, and all four link pairs stay unset.
                    if (elementDetail.Data != null)
                    {
                        // Only the first Data item of each type is used. Example: two PriceRates
                        // entries set priceRateCode and priceRateValue from the first one, and the
                        // second is ignored.
                        var detailPriceRateElement = elementDetail.Data.FirstOrDefault(x => x.Type == EClassifiersType.PriceRates);
                        if (detailPriceRateElement != null)
                        {
                            operatorExtension.priceRateCode = detailPriceRateElement.Code;
                            operatorExtension.priceRateValue = detailPriceRateElement.Description;
                        }

                        var detailPackageElement = elementDetail.Data.FirstOrDefault(x => x.Type == EClassifiersType.Packages);
                        if (detailPackageElement != null)
                        {
                            operatorExtension.packageCode = detailPackageElement.Code;
                            operatorExtension.packageValue = detailPackageElement.Description;
                        }

                        var detailAllotmentElement = elementDetail.Data.FirstOrDefault(x => x.Type == EClassifiersType.Allotments);
                        if (detailAllotmentElement != null)
                        {
                            operatorExtension.allotmentCode = detailAllotmentElement.Code;
                            operatorExtension.allotmentValue = detailAllotmentElement.Description;
                        }

                        var detailVirtualProjectionElement = elementDetail.Data.FirstOrDefault(x => x.Type == EClassifiersType.VirtualAvailabilityProjections);
                        if (detailVirtualProjectionElement != null)
                        {
                            operatorExtension.virtualAvailProjectionCode = detailVirtualProjectionElement.Code;
                            operatorExtension.virtualAvailProjectionValue = detailVirtualProjectionElement.Description;
                        }
                    }

                    operatorsList.Add(operatorExtension);
                }

                // Each classifier gets its own operator array, which is empty when Details is
                // empty.
                classifier.Operators = operatorsList.ToArray();
            }

            entities.Entities = classifiers.ToArray();
            return entities;
        }

        /// <summary>
        /// Same two-level shape and linking rules as BuildEntitiesMessageElement, but the output is
        /// AgencyClassifier objects stored in Agencies.
        /// </summary>
        private Object BuildAgenciesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            AgenciesClassifiers entities = new AgenciesClassifiers();
            List<AgencyClassifier> classifiers = new List<AgencyClassifier>();

            OperatorClassifier operatorExtension = null;
            foreach (ComplexClassifiersData cC in classifiersElementList.Cast<ComplexClassifiersData>())
            {
                AgencyClassifier classifier = new AgencyClassifier();
                classifiers.Add(classifier);
                classifier.value = cC.Code;
                classifier.name = cC.Description;

                List<OperatorClassifier> operatorsList = new List<OperatorClassifier>();

                foreach (ClassifiersData elementDetail in cC.Details)
                {
                    operatorExtension = new OperatorClassifier() { value = elementDetail.Code, name = elementDetail.Description };
                    // A null Data leaves only the operator's own code and name set.
                    if (elementDetail.Data != null)
                    {
                        // As with entities, only the first Data item of each linked type fills the
                        // operator's code/value pair.
                        var detailPriceRateElement = elementDetail.Data.FirstOrDefault(x => x.Type == EClassifiersType.PriceRates);
                        if (detailPriceRateElement != null)
                        {
                            operatorExtension.priceRateCode = detailPriceRateElement.Code;
                            operatorExtension.priceRateValue = detailPriceRateElement.Description;
                        }

                        var detailPackageElement = elementDetail.Data.FirstOrDefault(x => x.Type == EClassifiersType.Packages);
                        if (detailPackageElement != null)
                        {
                            operatorExtension.packageCode = detailPackageElement.Code;
                            operatorExtension.packageValue = detailPackageElement.Description;
                        }

                        var detailAllotmentElement = elementDetail.Data.FirstOrDefault(x => x.Type == EClassifiersType.Allotments);
                        if (detailAllotmentElement != null)
                        {
                            operatorExtension.allotmentCode = detailAllotmentElement.Code;
                            operatorExtension.allotmentValue = detailAllotmentElement.Description;
                        }

                        var detailVirtualProjectionElement = elementDetail.Data.FirstOrDefault(x => x.Type == EClassifiersType.VirtualAvailabilityProjections);
                        if (detailVirtualProjectionElement != null)
                        {
                            operatorExtension.virtualAvailProjectionCode = detailVirtualProjectionElement.Code;
                            operatorExtension.virtualAvailProjectionValue = detailVirtualProjectionElement.Description;
                        }
                    }

                    operatorsList.Add(operatorExtension);
                }

                classifier.Operators = operatorsList.ToArray();
            }

            entities.Agencies = classifiers.ToArray();
            return entities;
        }

        /// <summary>
        /// Flat mapping shared by the one-level catalogs: each item's Code becomes value and
        /// Description becomes name, with input order kept. An empty input gives an empty list, and
        /// so an empty array in the wrapper.
        /// </summary>
        private List<Classifiers> BuildElements(List<ClassifiersData> classifiersElementList)
        {
            List<Classifiers> result = new List<Classifiers>();

            foreach(var elementClassifier in classifiersElementList)
            {
                result.Add(new Classifiers(){value = elementClassifier.Code, name = elementClassifier.Description});
            }
            return result;
        }

        /// <summary>
        /// Each one-level builder from here on follows the same pattern: it creates the
        /// type-specific wrapper and assigns BuildElements' output as an array to that wrapper's
        /// single collection property.
        /// </summary>
        private Object BuildRoomTypesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            RoomTypesClassifier masterClassifier = new RoomTypesClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.RoomTypes = classifierList.ToArray();
            return masterClassifier;
        }

        private Object BuildCreditCardsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            CreditCardsClassifier masterClassifier = new CreditCardsClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.CreditCards = classifierList.ToArray();
            return masterClassifier;
        }

        private Object BuildCurrenciesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            CurrenciesClassifier masterClassifier = new CurrenciesClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.Currencies = classifierList.ToArray();
            return masterClassifier;
        }

        private Object BuildGuarantiesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            GuarantiesClassifier masterClassifier = new GuarantiesClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.Guaranties = classifierList.ToArray();
            return masterClassifier;
        }        

        private Object BuildGuestTitlesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            TitlesClassifier masterClassifier = new TitlesClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.Titles = classifierList.ToArray();
            return masterClassifier;
        }

        private Object BuildOriginsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            SourcesOfBusinessClassifier masterClassifier = new SourcesOfBusinessClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.SourcesOfBusiness = classifierList.ToArray();
            return masterClassifier;
        }

        private Object BuildPaymentTypesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            PaymentTypesClassifier masterClassifier = new PaymentTypesClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.PaymentTypes = classifierList.ToArray();
            return masterClassifier;
        }

        private Object BuildServiceSupplementsTypesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            ServiceSupplementsClassifier masterClassifier = new ServiceSupplementsClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.ServiceSupplements  = classifierList.ToArray();
            return masterClassifier;
        }

        private Object BuildPriceRatesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            PriceRatesClassifier masterClassifier = new PriceRatesClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.PriceRates = classifierList.ToArray();
            return masterClassifier;
        }

        private Object BuildAllotmentsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            AllotmentsClassifier masterClassifier = new AllotmentsClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.Allotments = classifierList.ToArray();
            return masterClassifier;
        }

        private Object BuildFixedTaxesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            FixedTaxesClassifier masterClassifier = new FixedTaxesClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.FixedTaxes = classifierList.ToArray();
            return masterClassifier;
        }

        private Object BuildReservationGeneralServicesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            ReservationGeneralServicesClassifier masterClassifier = new ReservationGeneralServicesClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.GeneralServices = classifierList.ToArray();
            return masterClassifier;
        }

        private Object BuildVirtualAvailabilityProjectionsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            VirtualAvailabilityProjectionsClassifier masterClassifier = new VirtualAvailabilityProjectionsClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.VirtualAvailabilityProjections = classifierList.ToArray();
            return masterClassifier;
        }

        private Object BuildPackagesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            PackagesClassifier masterClassifier = new PackagesClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.Packages = classifierList.ToArray();
            return masterClassifier;
        }

        /// <summary>
        /// Two-level catalog of sections and their services. Each input must be a
        /// ComplexClassifiersData. Each section's Details become plain value/name service entries;
        /// any Data on a detail is not read here, unlike in the entity and agency builders.
        /// </summary>
        private Object BuildSectionsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            SectionsClassifier masterClassifier = new SectionsClassifier();
            List<SectionClassifier> sectionList = new List<SectionClassifier>();
            Classifiers auxClassifierElement = null;

            foreach (ComplexClassifiersData cc in classifiersElementList.Cast<ComplexClassifiersData>())
            {
                SectionClassifier sectionElement = new SectionClassifier();
                sectionList.Add(sectionElement);
                sectionElement.value = cc.Code;
                sectionElement.name = cc.Description;

                List<Classifiers> serviceList = new List<Classifiers>();

                foreach (ClassifiersData classifierElement in cc.Details)
                {
                    auxClassifierElement = new Classifiers() { value = classifierElement.Code, name = classifierElement.Description };
                    serviceList.Add(auxClassifierElement);
                }

                // A section with no details gets an empty Services array.
                sectionElement.Services = serviceList.ToArray();
            }

            masterClassifier.Sections = sectionList.ToArray();

            return masterClassifier;
        }

        private Object BuildSegmentsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            MarketSegmentsClassifier masterClassifier = new MarketSegmentsClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.MarketSegments = classifierList.ToArray();
            return masterClassifier;
        }

        private Object BuildSpecialRequestsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            SpecialRequestsClassifier masterClassifier = new SpecialRequestsClassifier();
            List<Classifiers> classifierList = BuildElements(classifiersElementList);
            masterClassifier.SpecialRequests = classifierList.ToArray();
            return masterClassifier;
        }

        /// <summary>
        /// Dispatches on the classifier type and appends the built object to classifiersList. A
        /// type with no case leaves messageResult null and adds nothing. Calling this twice for the
        /// same type appends two objects, and the order of calls is the order of Items in the sent
        /// extension.
        /// </summary>
        public override void BuildChannelMessage(KeyValuePair<EClassifiersType, List<ClassifiersData>> classifierElement)
        {
            Object messageResult = null;
            switch (classifierElement.Key)
            {                
                case EClassifiersType.Entities:
                    messageResult = this.BuildEntitiesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Agencies:
                    messageResult = this.BuildAgenciesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.RoomTypes:
                    messageResult = this.BuildRoomTypesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.CreditCardType:
                    messageResult = this.BuildCreditCardsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Currencies:
                    messageResult = this.BuildCurrenciesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Guaranties:
                    messageResult = this.BuildGuarantiesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.GuestTitles:
                    messageResult = this.BuildGuestTitlesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Origins:
                    messageResult = this.BuildOriginsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.PriceRates:
                    messageResult = this.BuildPriceRatesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Sections:
                    messageResult = this.BuildSectionsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Segments:
                    messageResult = this.BuildSegmentsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.SpecialRequests:
                    messageResult = this.BuildSpecialRequestsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Allotments:
                    messageResult = this.BuildAllotmentsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.VirtualAvailabilityProjections:
                    messageResult = this.BuildVirtualAvailabilityProjectionsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Packages:
                    messageResult = this.BuildPackagesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.PaymentsTypes:
                    messageResult = this.BuildPaymentTypesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.ServiceSupplements:
                    messageResult = this.BuildServiceSupplementsTypesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.FixedTaxes:
                    messageResult = this.BuildFixedTaxesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.ReservationGeneralServices:
                    messageResult = this.BuildReservationGeneralServicesMessageElement(classifierElement.Value);
                    break;
            }

            // Guards against types that matched no case, so that no null item reaches the
            // serialized extension.
            if (messageResult != null) this.classifiersList.Add(messageResult);
        }
    }

    /// <summary>
    /// Uses the cloud source for the classifier data; all message building and sending is inherited
    /// unchanged.
    /// </summary>
    public class CHN_EGDSClassifiersExportCloud : CHN_EGDSClassifiersExport
    {
        public CHN_EGDSClassifiersExportCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow)
            : base(hotel, defaultConfigurations, dateTimeNow)
        {}

        public override Dictionary<EClassifiersType, List<ClassifiersData>> GetClassifiers(EClassifiersType[] classifierTypeList, out EErrorGlobal error)
        {
            // The out assignment on the next line overwrites this value with whatever the base
            // loader reports.
            error = EErrorGlobal.None;
            return base.GetClassifiersCloud(classifierTypeList, out error);
        }
    }
    
    /// <summary>
    /// Uses the HTML5 source for the classifier data; everything else is inherited unchanged.
    /// </summary>
    public class CHN_EGDSClassifiersExportHTML5 : CHN_EGDSClassifiersExport
    {
         public CHN_EGDSClassifiersExportHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow)
            : base(hotel, defaultConfigurations, dateTimeNow)
        {

        }

         public override Dictionary<EClassifiersType, List<ClassifiersData>> GetClassifiers(EClassifiersType[] classifierTypeList, out EErrorGlobal error)
         {
             // Overwritten by the base loader's out parameter on the next line.
             error = EErrorGlobal.None;
             return base.GetClassifiersHTML5(classifierTypeList, out error);
         }
    }
}
