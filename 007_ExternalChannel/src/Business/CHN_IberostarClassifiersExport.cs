/*
 * Exports a hotel's classifier lists, such as room types, currencies, entities and sections, to an
 * external endpoint as one SOAP-wrapped OTA_HotelDescriptiveContentNotifRQ. The constructor
 * resolves the URL, SOAP action, timeout and subscription key from hotel-specific values, with
 * defaults as fallback. BuildChannelMessage is called per classifier type and appends one typed
 * element to the shared classifiersList. All such calls must therefore come before
 * SendParticularData, which packs every queued element into a single TPA_Classifiers extension and
 * posts it. The serialize, header, deserialize and body-lookup overrides define the wire format
 * for the ClassifiersUpdateRQ post type only.
 */
using System;
using System.Web;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Net;
using System.Collections.Generic;
using ExternalChannelsCommon;
using ExternalChannel.Data;
using IberostarMessages;
using System.Linq;

namespace ExternalChannel.Business
{
    public class CHN_IberostarClassifiersExport : ChannelClassifiersExportBase
    {
        #region variables
        /// <summary>
        /// Sent as the Ocp-Apim-Subscription-Key header when non-empty. It comes from the hotel's
        /// caller id, or from the default when that is null.
        /// </summary>
        protected string OcpApimSubscriptionKey { get; set; }
        /// <summary>
        /// Sent as the SOAPAction header. An empty string from the hotel's URL map is kept rather
        /// than replaced by the default, and in that case the header is omitted.
        /// </summary>
        protected string SoapAction { get; set; }
        protected string UrlIberostarSendHotelExportClassifiers { get; set; }
        /// <summary>
        /// Timeout handed to HTTPPost for the classifiers send.
        /// </summary>
        protected int ExternalTimeOut { get; set; }
        private List<Object> _externalChannelClassifierElementList = new List<object>();
        /// <summary>
        /// Message elements queued by BuildChannelMessage, one per handled classifier type.
        /// SendParticularData sends them all in one request, and only when the count is above zero.
        /// </summary>
        protected List<Object> classifiersList = new List<Object>();
        #endregion variable

        #region constructor
        /// <summary>
        /// Each setting prefers the hotel's own value and falls back to defaultConfigurations. The
        /// URL falls back when null or empty, while action, timeout and caller id fall back only on
        /// null. The base receives empty strings for its two string arguments.
        /// </summary>
        public CHN_IberostarClassifiersExport(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow)
            : base(hotel, dateTimeNow, string.Empty, string.Empty)
        {
            string url = string.Empty;
            string action = null;

            // SpecificUrls is read only when present and non-empty. Otherwise url stays empty and
            // action stays null, so the defaults for both apply.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // TryGetValue sets url to null on a missing key, replacing the initial empty
                // string. The IsNullOrEmpty check below covers both cases.
                hotel.SpecificUrls.TryGetValue(EUrlType.SendClassifiers, out url);
                hotel.SpecificUrls.TryGetValue(EUrlType.ActionSendClassifiers, out action);
            }

            // For example, a hotel map with SendClassifiers mapped to an empty string still uses
            // the default URL. By contrast, ActionSendClassifiers mapped to an empty string keeps
            // the empty action, because that fallback only tests for null.
            UrlIberostarSendHotelExportClassifiers = !string.IsNullOrEmpty(url) ? url : defaultConfigurations.UrlSendClassifiers;
            ExternalTimeOut = hotel.ClassifiersTimeOut ?? defaultConfigurations.TimeoutSendClassifiers;
            SoapAction = action ?? defaultConfigurations.ActionSendClassifiers;
            OcpApimSubscriptionKey = hotel.CallerId ?? defaultConfigurations.CallerID;
        }
        #endregion constructor

        #region overrides
        /// <summary>
        /// The SOAPAction and subscription-key headers are added only for ClassifiersUpdateRQ, and
        /// only when their values are non-empty. The text/xml content type is set for every post
        /// type.
        /// </summary>
        protected override void AddCustomRequest(HttpWebRequest requestObj, ChannelComunicationBase.EPostType postType)
        {
            if (postType == ChannelComunicationBase.EPostType.ClassifiersUpdateRQ)
            {
                //AddCustomHeaders
                if (!string.IsNullOrEmpty(this.SoapAction)) requestObj.Headers.Add("SOAPAction", this.SoapAction);
                if (!string.IsNullOrEmpty(this.OcpApimSubscriptionKey)) requestObj.Headers.Add("Ocp-Apim-Subscription-Key", this.OcpApimSubscriptionKey);
            }

            requestObj.ContentType = "text/xml";
        }

        /// <summary>
        /// Encode Data
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Returns an empty string unless the post type is ClassifiersUpdateRQ and the
            // serialized root element is OTA_HotelDescriptiveContentNotifRQ.
            string iberostarData = string.Empty;
            XmlSerializer iberostarSerializer = null;
            XmlDocument doc = new XmlDocument();
            XmlNode iberostarNode = null;


            if (postType == ChannelComunicationBase.EPostType.ClassifiersUpdateRQ) iberostarSerializer = new XmlSerializer(typeof(OTA_HotelDescriptiveContentNotifRQ));

            if (iberostarSerializer != null)
            {
                MemoryStream iberostarMemoryStream = new MemoryStream();
                // The stream must be rewound to position 0. After Serialize it sits at its end,
                // and ReadToEnd would otherwise return an empty string.
                iberostarSerializer.Serialize(iberostarMemoryStream, requestObj);
                iberostarMemoryStream.Position = 0;
                StreamReader iberostarStreamReader = new StreamReader(iberostarMemoryStream);
                string iberostarMessageResult = iberostarStreamReader.ReadToEnd();

                // The serialized text is reparsed so that only the root element's OuterXml,
                // without its XML declaration, is placed inside soap:Body. A second declaration
                // inside the envelope would not be well-formed.
                doc.LoadXml(iberostarMessageResult);

                // If the root is missing, the empty string is returned. Otherwise the credentials
                // are escaped with SecurityElement.Escape so that characters such as & or < cannot
                // break the envelope; for example, a password a<b is written as a&lt;b.
                if (postType == ChannelComunicationBase.EPostType.ClassifiersUpdateRQ) iberostarNode = doc["OTA_HotelDescriptiveContentNotifRQ"];
                //Case request with correct format
                if (iberostarNode != null)
                {
                    //header
                    iberostarData = "<?xml version='1.0' encoding='utf-8'?>" +
                                    "   <soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
                                    " xmlns:xsd='http://www.w3.org/2001/XMLSchema' " +
                                    " xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'>" +
                                    "     <soap:Header>" +
                                    "       <UserCredentials xmlns='http://www.opentravel.org/OTA/2003/05'>" +
                                    "         <Username>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</Username>" +
                                    "         <Password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</Password>" +
                                    "       </UserCredentials>" +
                                    "     </soap:Header>" +
                                    "     <soap:Body>" + iberostarNode.OuterXml +
                                    "     </soap:Body>" +
                                    "   </soap:Envelope>";
                }
            }
            return iberostarData;
        }

        /// <summary>
        /// Decode Data
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            //Parse&Remove Namespaces
            XmlDocument doc = new XmlDocument();
            // A null XmlResolver stops LoadXml from fetching any external DTD or entity that the
            // response refers to.
            doc.XmlResolver = null;
            // Malformed response text makes LoadXml throw an XmlException, and nothing in this
            // method catches it.
            doc.LoadXml(responseObj);
            XmlNode iberostarNode = null;
            Object result = null;
            XmlSerializer iberostarSerializer = null;

            // Only ClassifiersUpdateRQ responses are decoded: the
            // OTA_HotelDescriptiveContentNotifRS element inside the SOAP body is read as a
            // MessageAcknowledgementType.
            if (postType == ChannelComunicationBase.EPostType.ClassifiersUpdateRQ)
            {
                iberostarSerializer = new XmlSerializer(typeof(MessageAcknowledgementType));
                iberostarNode = GetBodyElement("OTA_HotelDescriptiveContentNotifRS", doc);
            }

            UTF8Encoding convertor = new UTF8Encoding();
            // When the post type differs or the body element is missing, null is returned, which
            // SendParticularData counts as no success.
            if (iberostarSerializer != null && iberostarNode != null)
            {
                // The node's OuterXml is re-encoded as UTF-8 bytes so that the serializer reads
                // just that element, detached from the envelope.
                MemoryStream xmlStreamToDeserialize = new MemoryStream(convertor.GetBytes(iberostarNode.OuterXml));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(xmlStreamToDeserialize, System.Text.Encoding.UTF8);
                result = iberostarSerializer.Deserialize(xmlStreamToDeserialize);
            }
            return result;
        }

        /// <summary>
        /// Get body element from XML
        /// </summary>
        /// <param name="elementName">element name</param>
        /// <param name="doc">xml document</param>
        /// <returns>body element</returns>
        protected override XmlNode GetBodyElement(string elementName, XmlDocument doc)
        {
            // Matching uses the literal qualified name, so the envelope must use the s prefix. A
            // response whose root is soap:Envelope yields null even if its namespace is the SOAP
            // one.
            XmlNode result = null;
            XmlNode headerNode = doc["s:Envelope"];
            if (headerNode != null)
            {
                foreach (XmlNode nodeEnvelope in headerNode.ChildNodes)
                {
                    // Only the first s:Body is searched, and the loop stops after it whether or
                    // not the element was found. Within it, the first child named elementName is
                    // returned.
                    if (nodeEnvelope.Name == "s:Body")
                    {
                        foreach (XmlNode nodeMessageType in nodeEnvelope.ChildNodes)
                            if (nodeMessageType.Name == elementName)
                            {
                                result = nodeMessageType;
                                break;
                            }
                        break;
                    }
                }
            }
            return result;
        }

        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            // The result starts as true. When nothing is queued, no post happens, and the method
            // reports success with externalResponse also true.
            bool result = true;
            error = string.Empty;
            externalResponse = true;
            object response = null;
            bool itHasNothingToSend = false;
            ECode logCode = ECode.None;

            // All queued elements go into one request, under a single HotelDescriptiveContents
            // that carries the hotel's channel code, name, chain code and chain name.
            if (this.classifiersList.Count > 0)
            {
                OTA_HotelDescriptiveContentNotifRQ iberostarData = new OTA_HotelDescriptiveContentNotifRQ();

                // 1)Fill OTA_HotelDescriptiveContentNotifRQ->Hotel Descriptive Contents->HotelDescriptiveContent
                iberostarData.HotelDescriptiveContents = new OTA_HotelDescriptiveContentNotifRQHotelDescriptiveContents();
                iberostarData.HotelDescriptiveContents.HotelCode = this._hotel.ChannelHotelCode;
                iberostarData.HotelDescriptiveContents.HotelName = this._hotel.ChannelHotelName;
                iberostarData.HotelDescriptiveContents.ChainCode = this._hotel.ChannelHotelChainCode;
                iberostarData.HotelDescriptiveContents.ChainName = this._hotel.ChannelHotelChainName;

                List<OTA_HotelDescriptiveContentNotifRQHotelDescriptiveContentsHotelDescriptiveContent> _hotelDescripton = new List<OTA_HotelDescriptiveContentNotifRQHotelDescriptiveContentsHotelDescriptiveContent>();
                OTA_HotelDescriptiveContentNotifRQHotelDescriptiveContentsHotelDescriptiveContent hotelDescriptonElement = new OTA_HotelDescriptiveContentNotifRQHotelDescriptiveContentsHotelDescriptiveContent();
                // The request always carries exactly one HotelDescriptiveContent. The list is
                // filled before its array is assigned below.
                _hotelDescripton.Add(hotelDescriptonElement);

                // 2) Fill OTA_HotelDescriptiveContentNotifRQ->Hotel Descriptive Contents->HotelDescriptiveContent->TPA_extensions->TPA_Classifiers
                hotelDescriptonElement.TPA_Extensions = new TPA_ExtensionsType();
                TPAClassifiers tpaClassifiers = new TPAClassifiers();
                // A single TPAClassifiers item holds every classifier element, in the order
                // BuildChannelMessage queued them.
                hotelDescriptonElement.TPA_Extensions.Items = new Object[] { tpaClassifiers };

                tpaClassifiers.ID = TPAMAPPINGID;
                tpaClassifiers.Items = classifiersList.ToArray();

                // HTTPPost's return value becomes this method's result. The decoded response comes
                // back through response and is used for the acknowledgement check.
                iberostarData.HotelDescriptiveContents.HotelDescriptiveContent = _hotelDescripton.ToArray();

                //Send messages
                result = this.HTTPPost(UrlIberostarSendHotelExportClassifiers, ExternalTimeOut, iberostarData, ChannelComunicationBase.EPostType.ClassifiersUpdateRQ, out response, out error, out logCode);
            }
            // Computed after the send so that the acknowledgement check below can treat an empty
            // queue as acknowledged.
            itHasNothingToSend = (this.classifiersList.Count == 0);

            MessageAcknowledgementType response2BOOK = response != null ? response as MessageAcknowledgementType : null;
            // externalResponse is true when nothing was sent, or when the acknowledgement's Items
            // contain at least one SuccessType, even if it follows other entries. A null response,
            // from a failed post or a missing body element, gives false.
            externalResponse = (itHasNothingToSend || (response2BOOK != null && response2BOOK.Items.FirstOrDefault(x => x is SuccessType) != null));

            return result;
        }

        /// <summary>
        /// Builds a two-level structure: each input entry becomes an EntityClassifier, and each of
        /// its Details becomes an operator. Cast throws InvalidCastException on reaching any entry
        /// that is not a ComplexClassifiersData.
        /// </summary>
        private object BuildEntitiesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            EntitiesClassifiers result = new EntitiesClassifiers();
            List<EntityClassifier> entityList = new List<EntityClassifier>();
            OperatorClassifier nextOperator = null;

            foreach (ComplexClassifiersData entityCEPACK in classifiersElementList.Cast<ComplexClassifiersData>())
            {
                EntityClassifier nextEntity = new EntityClassifier();
                entityList.Add(nextEntity);

                nextEntity.value = entityCEPACK.Code;
                nextEntity.name = entityCEPACK.Description;

                List<OperatorClassifier> nextEntityCEPACKOperatorClassifierList = new List<OperatorClassifier>();
                foreach (ClassifiersData entityCEPACKCEP in entityCEPACK.Details)
                {
                    nextOperator = new OperatorClassifier()
                    {
                        value = entityCEPACKCEP.Code,
                        name = entityCEPACKCEP.Description,
                    };

                    // Data is optional. When present, the first PriceRates, Packages and
                    // Allotments entries fill the matching code/value pairs from their Code and
                    // Description, and any type without an entry leaves its pair unset. For
                    // example, Data holding a single Packages entry with code P1 sets only
                    // packageCode to P1 and packageValue to that entry's Description.
                    if (entityCEPACKCEP.Data != null)
                    {
                        ClassifiersData entityCEPACKCEPPrice = entityCEPACKCEP.Data.FirstOrDefault(x => x.Type == EClassifiersType.PriceRates);
                        if (entityCEPACKCEPPrice != null)
                        {
                            nextOperator.priceRateCode = entityCEPACKCEPPrice.Code;
                            nextOperator.priceRateValue = entityCEPACKCEPPrice.Description;
                        }
                        ClassifiersData entityCEPACKCEPPackage = entityCEPACKCEP.Data.FirstOrDefault(x => x.Type == EClassifiersType.Packages);
                        if (entityCEPACKCEPPackage != null)
                        {
                            nextOperator.packageCode = entityCEPACKCEPPackage.Code;
                            nextOperator.packageValue = entityCEPACKCEPPackage.Description;
                        }
                        ClassifiersData entityCEPACKCEPAllotment = entityCEPACKCEP.Data.FirstOrDefault(x => x.Type == EClassifiersType.Allotments);
                        if (entityCEPACKCEPAllotment != null)
                        {
                            nextOperator.allotmentCode = entityCEPACKCEPAllotment.Code;
                            nextOperator.allotmentValue = entityCEPACKCEPAllotment.Description;
                        }
                    }
                    nextEntityCEPACKOperatorClassifierList.Add(nextOperator);

                }
                // Operators is assigned for every entity, so an entity with no Details gets an
                // empty array rather than null.
                nextEntity.Operators = nextEntityCEPACKOperatorClassifierList.ToArray();
            }

            result.Entities = entityList.ToArray();

            return result;
        }
        /// <summary>
        /// Flat mapping shared by most builders: Code becomes value and Description becomes name,
        /// in input order. An empty input yields an empty list.
        /// </summary>
        private List<Classifiers> BuildElements(List<ClassifiersData> classifiersElementList)
        {
            List<Classifiers> result = new List<Classifiers>();

            foreach (ClassifiersData nextClassifier in classifiersElementList)
            {
                result.Add(new Classifiers()
                {
                    value = nextClassifier.Code,
                    name = nextClassifier.Description
                });
            }

            return result;
        }

        /// <summary>
        /// This builder and the flat builders after it differ only in the wrapper type and the
        /// array property they fill from BuildElements.
        /// </summary>
        private object BuildRoomTypesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            RoomTypesClassifier result = new RoomTypesClassifier();
            List<Classifiers> roomTypeList = BuildElements(classifiersElementList);
            result.RoomTypes = roomTypeList.ToArray();
            return result;
        }

        private object BuildCreditCardsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            CreditCardsClassifier result = new CreditCardsClassifier();
            List<Classifiers> creditCardList = BuildElements(classifiersElementList);
            result.CreditCards = creditCardList.ToArray();
            return result;
        }

        private object BuildCurrenciesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            CurrenciesClassifier result = new CurrenciesClassifier();
            List<Classifiers> currencyList = BuildElements(classifiersElementList);
            result.Currencies = currencyList.ToArray();
            return result;
        }

        private object BuildGuarantiesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            GuarantiesClassifier result = new GuarantiesClassifier();
            List<Classifiers> guarantyList = BuildElements(classifiersElementList);
            result.Guaranties = guarantyList.ToArray();
            return result;
        }

        private object BuildGuestTitlesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            TitlesClassifier result = new TitlesClassifier();
            List<Classifiers> guestTitleList = BuildElements(classifiersElementList);
            result.Titles = guestTitleList.ToArray();
            return result;
        }
        private object BuildOriginsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            SourcesOfBusinessClassifier result = new SourcesOfBusinessClassifier();
            List<Classifiers> originList = BuildElements(classifiersElementList);
            result.SourcesOfBusiness = originList.ToArray();
            return result;
        }
        private object BuildPaymentTypesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            PaymentTypesClassifier result = new PaymentTypesClassifier();
            List<Classifiers> paymentTypeList = BuildElements(classifiersElementList);
            result.PaymentTypes = paymentTypeList.ToArray();
            return result;
        }
        private object BuildServiceSupplementsTypesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            ServiceSupplementsClassifier result = new ServiceSupplementsClassifier();
            List<Classifiers> ssList = BuildElements(classifiersElementList);
            result.ServiceSupplements = ssList.ToArray();
            return result;
        }
        private object BuildPriceRatesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            PriceRatesClassifier result = new PriceRatesClassifier();
            List<Classifiers> pList = BuildElements(classifiersElementList);
            result.PriceRates = pList.ToArray();
            return result;
        }
        /// <summary>
        /// Allotments and packages are also sent as standalone lists, separate from the
        /// per-operator allotment and package codes built for entities.
        /// </summary>
        private object BuildAllotmentsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            AllotmentsClassifier result = new AllotmentsClassifier();
            List<Classifiers> aList = BuildElements(classifiersElementList);
            result.Allotments = aList.ToArray();
            return result;
        }
        private object BuildPackagesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            PackagesClassifier result = new PackagesClassifier();
            List<Classifiers> pList = BuildElements(classifiersElementList);
            result.Packages = pList.ToArray();
            return result;
        }
        /// <summary>
        /// Same shape as the entity builder, except that each section's Details become plain
        /// Classifiers services holding only value and name. Cast throws on reaching any entry that
        /// is not a ComplexClassifiersData.
        /// </summary>
        private object BuildSectionsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            SectionsClassifier result = new SectionsClassifier();
            List<SectionClassifier> sectionList = new List<SectionClassifier>();
            Classifiers nextService;

            foreach (ComplexClassifiersData sectionCESE in classifiersElementList.Cast<ComplexClassifiersData>())
            {
                SectionClassifier nextSection = new SectionClassifier();
                sectionList.Add(nextSection);

                nextSection.value = sectionCESE.Code;
                nextSection.name = sectionCESE.Description;

                List<Classifiers> nextSectionCESEServiceClassifierList = new List<Classifiers>();
                foreach (ClassifiersData sectionCESECES in sectionCESE.Details)
                {
                    nextService = new Classifiers()
                    {
                        value = sectionCESECES.Code,
                        name = sectionCESECES.Description,
                    };
                    nextSectionCESEServiceClassifierList.Add(nextService);

                }
                // Services is set for every section and is empty when Details is empty.
                nextSection.Services = nextSectionCESEServiceClassifierList.ToArray();
            }

            result.Sections = sectionList.ToArray();

            return result;
        }
        private object BuildSegmentsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            MarketSegmentsClassifier result = new MarketSegmentsClassifier();
            List<Classifiers> segmentList = BuildElements(classifiersElementList);
            result.MarketSegments = segmentList.ToArray();
            return result;
        }
        private object BuildSpecialRequestsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            SpecialRequestsClassifier result = new SpecialRequestsClassifier();
            List<Classifiers> specialRequestList = BuildElements(classifiersElementList);
            result.SpecialRequests = specialRequestList.ToArray();
            return result;
        }

        /// <summary>
        /// Called once per classifier type: the key picks the builder, and each call queues at most
        /// one element. A type passed twice is therefore queued twice and sent twice.
        /// </summary>
        public override void BuildChannelMessage(KeyValuePair<EClassifiersType, List<ClassifiersData>> classifierElement)
        {
            object nextMessageElement = null;

            switch (classifierElement.Key)
            {
                case EClassifiersType.Entities:
                    nextMessageElement = BuildEntitiesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.RoomTypes:
                    nextMessageElement = BuildRoomTypesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.CreditCardType:
                    nextMessageElement = BuildCreditCardsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Currencies:
                    nextMessageElement = BuildCurrenciesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Guaranties:
                    nextMessageElement = BuildGuarantiesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.GuestTitles:
                    nextMessageElement = BuildGuestTitlesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Origins:
                    nextMessageElement = BuildOriginsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.PriceRates:
                    nextMessageElement = BuildPriceRatesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Sections:
                    nextMessageElement = BuildSectionsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Segments:
                    nextMessageElement = BuildSegmentsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.SpecialRequests:
                    nextMessageElement = BuildSpecialRequestsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Allotments:
                    nextMessageElement = BuildAllotmentsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Packages:
                    nextMessageElement = BuildPackagesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.PaymentsTypes:
                    nextMessageElement = BuildPaymentTypesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.ServiceSupplements:
                    nextMessageElement = BuildServiceSupplementsTypesMessageElement(classifierElement.Value);
                    break;
            }

            // Keys with no case above leave the element null, so those types are skipped without
            // error.
            if (nextMessageElement != null) classifiersList.Add(nextMessageElement);
        }

        #endregion overrides
    }
}
