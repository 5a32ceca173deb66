/*
 * Builds a hotel's classifier catalogues and sends them to a channel as one
 * OTA_HotelDescriptiveContentNotifRQ inside a SOAP envelope. Examples of catalogues are room
 * types, currencies, sections, and entities with their operators. BuildChannelMessage is called
 * once per classifier type: it picks the builder for that type, turns the ClassifiersData list
 * into the matching message object and appends it to classifiersList. SendParticularData then
 * packs every collected object into one TPAClassifiers extension and posts it with HTTPPost. The
 * SerializeObject and DeserializeObject overrides handle the ClassifiersUpdateRQ post type: one
 * writes the SOAP request text, the other reads a MessageAcknowledgementType back from the reply.
 * The target URL and timeout are fixed in the constructor from the hotel's settings, with defaults
 * as fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using GenericOTAMessages;
using ExternalChannel.Data;
using System.Xml.Serialization;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class CHN_GenericOTAClassifiersExport : ChannelClassifiersExportBase
    {
        private List<object> _externalChannelClassifierElementList = new List<object>();
        /// <summary>
        /// Holds one message object per BuildChannelMessage call, in call order. SendParticularData
        /// sends the whole list as the Items of a single TPAClassifiers, so the list has to be
        /// filled before sending. It is protected, so subclasses add to the same list.
        /// </summary>
        protected List<object> classifiersList = new List<object>();

        #region Properties
        /// <summary>
        /// Endpoint for the classifiers post. It is assigned only when the hotel has at least one
        /// specific URL, taking the SendClassifiers entry; otherwise it keeps its default value.
        /// </summary>
        protected string UrlSendHotelExportClassifiers { get; set; }
        /// <summary>
        /// Timeout handed to HTTPPost for the classifiers request.
        /// </summary>
        private int ClassifiersTimeOut { get; set; }
        #endregion

        public CHN_GenericOTAClassifiersExport(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow)
            : base(hotel, dateTimeNow, "", "")
        {
            //GENERICOTA NO CUMPLE STANDARD
            if ((hotel.SpecificUrls != null) && (hotel.SpecificUrls.Any()))
            {
                var SpecificUrl = string.Empty;
                hotel.SpecificUrls.TryGetValue(EUrlType.SendClassifiers, out SpecificUrl);
                this.UrlSendHotelExportClassifiers = SpecificUrl;
            }

            // The hotel's own timeout wins when it has one. Example: a hotel value of null with a
            // default TimeoutSendClassifiers of 60 gives 60, while a hotel value of 30 gives 30.
            ClassifiersTimeOut = hotel.ClassifiersTimeOut ?? defaultConfigurations.TimeoutSendClassifiers;
        }

        /// <summary>
        /// Turns the request object into the SOAP text that is posted. Only ClassifiersUpdateRQ
        /// gets a serializer. For any other post type, or when the serialized document has no
        /// OTA_HotelDescriptiveContentNotifRQ element at its root level, the method returns an
        /// empty string.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            String xml = string.Empty;

            XmlSerializer serializer = null;
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode xmlChildNode = null;

            if (postType == ChannelComunicationBase.EPostType.ClassifiersUpdateRQ)
                serializer = new XmlSerializer(typeof(OTA_HotelDescriptiveContentNotifRQ));
           

            if (serializer != null)
            {
                MemoryStream memoryStream = new MemoryStream();
                // The object is serialized to memory and reparsed into an XmlDocument so its root
                // element can be taken as a node. That element's OuterXml then goes into the
                // envelope body without the XML declaration the serializer writes at the top.
                serializer.Serialize(memoryStream, requestObj);
                // Rewinds the stream so the reader starts at the first byte written instead of at
                // the end, where ReadToEnd would return nothing.
                memoryStream.Position = 0;

                StreamReader streamReader = new StreamReader(memoryStream);
                string xmlresult = streamReader.ReadToEnd();
                xmlDoc.LoadXml(xmlresult);

                if (postType == ChannelComunicationBase.EPostType.ClassifiersUpdateRQ)
                    xmlChildNode = xmlDoc["OTA_HotelDescriptiveContentNotifRQ"];
               
                                

                if (xmlChildNode != null)
                {
                    // The username and password are XML-escaped before being placed in the
                    // envelope, so characters such as '<' or '&' keep it well formed.
                    xml = "<?xml version='1.0' encoding='utf-8'?>" +
                        "   <soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
                        " xmlns:xsd='http://www.w3.org/2001/XMLSchema' " +
                        " xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'>" +
                        "     <soap:Header>" +
                        "       <UserCredentials xmlns='http://www.opentravel.org/OTA/2003/05'>" +
                        "         <Username>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</Username>" +
                        "         <Password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</Password>" +
                        "       </UserCredentials>" +
                        "     </soap:Header>" +
                        "     <soap:Body>" + xmlChildNode.OuterXml +
                        "     </soap:Body>" +
                        "   </soap:Envelope>";
                }
            }

            return xml;
        }

        /// <summary>
        /// Reads the channel's reply into a MessageAcknowledgementType. It returns null for post
        /// types other than ClassifiersUpdateRQ and when GetBodyElement yields no
        /// OTA_HotelDescriptiveContentNotifRS node. A response that is not well-formed XML makes
        /// LoadXml throw before either check.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With a null resolver, LoadXml does not fetch external resources such as a DTD
            // referenced by the response text.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(responseObj);

            XmlNode xmlBody = null;
            object responseResult = null;

            XmlSerializer serializer = null;

            if (postType == ChannelComunicationBase.EPostType.ClassifiersUpdateRQ)
            {
                // The RS element is read with the MessageAcknowledgementType serializer.
                // SendParticularData later searches that type's Items for a SuccessType.
                serializer = new XmlSerializer(typeof(MessageAcknowledgementType));
                xmlBody = GetBodyElement("OTA_HotelDescriptiveContentNotifRS", xmlDoc);
            }


            UTF8Encoding utf8 = new UTF8Encoding();
            MemoryStream ms;
            XmlTextWriter writer;

            if ((serializer != null) && (xmlBody != null))
            {
                // Only the located element's OuterXml is handed to the serializer, so the SOAP
                // envelope around it is not part of what is deserialized.
                ms = new MemoryStream(utf8.GetBytes(xmlBody.OuterXml));
                writer = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
                responseResult = serializer.Deserialize(ms);
            }

            return responseResult;
        }


        /// <summary>
        /// Sends every collected classifier element in one request and reports two outcomes: the
        /// return value is HTTPPost's result, and externalResponse says whether the channel
        /// acknowledged success. With an empty classifiersList nothing is posted; the method
        /// returns true with an empty error, and externalResponse is true.
        /// </summary>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            bool success = true;

            error = string.Empty;

            object result = null;

            externalResponse = true;

            bool isEmptyMessage = false;

            ECode errorG = ECode.None;


            // Example: after BuildChannelMessage ran for RoomTypes, Currencies and Sections,
            // classifiersList holds three objects. The request below then carries one
            // HotelDescriptiveContent whose single TPAClassifiers has those three as Items, in
            // that order.
            if ((classifiersList.Count > 0))
            {
                //Enviamos el contenido diferenciado
                OTA_HotelDescriptiveContentNotifRQ xmlRequest = new OTA_HotelDescriptiveContentNotifRQ
                {
                    HotelDescriptiveContents = new OTA_HotelDescriptiveContentNotifRQHotelDescriptiveContents()
                };
                // Hotel and chain identity are taken from the channel-side codes and names of
                // _hotel, not from the classifier data.
                xmlRequest.HotelDescriptiveContents.HotelCode = _hotel.ChannelHotelCode;
                xmlRequest.HotelDescriptiveContents.HotelName = _hotel.ChannelHotelName;
                xmlRequest.HotelDescriptiveContents.ChainCode = _hotel.ChannelHotelChainCode;
                xmlRequest.HotelDescriptiveContents.ChainName = _hotel.ChannelHotelChainName;

                List<OTA_HotelDescriptiveContentNotifRQHotelDescriptiveContentsHotelDescriptiveContent> hotelDescriptiveContentLits = new List<OTA_HotelDescriptiveContentNotifRQHotelDescriptiveContentsHotelDescriptiveContent>();
                OTA_HotelDescriptiveContentNotifRQHotelDescriptiveContentsHotelDescriptiveContent hotelDescriptiveContent = new OTA_HotelDescriptiveContentNotifRQHotelDescriptiveContentsHotelDescriptiveContent();
                // Exactly one descriptive content entry is sent. Its only payload is the TPA
                // extension built next.
                hotelDescriptiveContentLits.Add(hotelDescriptiveContent);

                hotelDescriptiveContent.TPA_Extensions = new TPA_ExtensionsType();
                TPAClassifiers classifiers = new TPAClassifiers();

                hotelDescriptiveContent.TPA_Extensions.Items = new object[] { classifiers };

                classifiers.ID = TPAMAPPINGID;

                (classifiers.Items) = classifiersList.ToArray();

                xmlRequest.HotelDescriptiveContents.HotelDescriptiveContent = hotelDescriptiveContentLits.ToArray();

                // HTTPPost gets the ClassifiersUpdateRQ post type, the only type this class's
                // SerializeObject and DeserializeObject handle. The deserialized reply comes back
                // in result, and error is passed straight through.
                success = HTTPPost(UrlSendHotelExportClassifiers, ClassifiersTimeOut, xmlRequest, ChannelComunicationBase.EPostType.ClassifiersUpdateRQ, out result, out error, out errorG);

            }


            // An empty list means no post was made, so the missing reply must not count as a
            // rejection.
            isEmptyMessage = (classifiersList.Count == 0);


            MessageAcknowledgementType successData = null;
            if (result != null)
                successData = result as MessageAcknowledgementType;
            // True when there was nothing to send, or when the acknowledgement's Items contain a
            // SuccessType. A null result, a reply of another type, or an acknowledgement without a
            // SuccessType gives false. Example: a send of two classifier objects answered by an RS
            // holding a Success item gives true, even if HTTPPost itself reported failure.
            externalResponse = isEmptyMessage || (successData != null && successData.Items.Cast<object>().FirstOrDefault(x => x is SuccessType) != null);


            return success;
        }


        //Clave: EClassifiersType Valor: Entidad
        private object BuildEntitiesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            // Builds a two-level structure: one EntityClassifier per input item, each with one
            // OperatorClassifier per entry in its Details. Every input item must be a
            // ComplexClassifiersData; Cast throws InvalidCastException on the first one that is
            // not.
            EntitiesClassifiers entitiesClassifier = new EntitiesClassifiers();


            #region Building elements
            List<EntityClassifier> entityClassifierList = new List<EntityClassifier>();
            OperatorClassifier operatorClassifier = null;

            foreach (ComplexClassifiersData currentComplexClassifierData in classifiersElementList.Cast<ComplexClassifiersData>())
            {
                EntityClassifier entityClassifier = new EntityClassifier();
                entityClassifierList.Add(entityClassifier);

                entityClassifier.value = currentComplexClassifierData.Code;
                entityClassifier.name = currentComplexClassifierData.Description;

                List<OperatorClassifier> operatorClassifierList = new List<OperatorClassifier>();
                foreach (ClassifiersData operatorItem in currentComplexClassifierData.Details)
                {
                    operatorClassifier = new OperatorClassifier
                    {
                        value = operatorItem.Code,
                        name = operatorItem.Description
                    };

                    // Data is optional per operator. When it is present, only the first entry of
                    // each of four types (PriceRates, Packages, Allotments,
                    // VirtualAvailabilityProjections) is copied as a code/value pair, and entries
                    // of any other type are ignored. Example: Data with PriceRates entries A then
                    // B and one Packages entry P gives priceRateCode A and packageCode P, and
                    // leaves the allotment and projection fields unset.
                    if (operatorItem.Data != null)
                    {
                        ClassifiersData priceRatesData = operatorItem.Data.FirstOrDefault(x => x.Type == EClassifiersType.PriceRates);
                        if (priceRatesData != null)
                        {
                            operatorClassifier.priceRateCode = priceRatesData.Code;
                            operatorClassifier.priceRateValue = priceRatesData.Description;
                        }

                        ClassifiersData packageData = operatorItem.Data.FirstOrDefault(x => x.Type == EClassifiersType.Packages);
                        if (packageData != null)
                        {
                            operatorClassifier.packageCode = packageData.Code;
                            operatorClassifier.packageValue = packageData.Description;
                        }

                        ClassifiersData allotmentData = operatorItem.Data.FirstOrDefault(x => x.Type == EClassifiersType.Allotments);
                        if (allotmentData != null)
                        {
                            operatorClassifier.allotmentCode = allotmentData.Code;
                            operatorClassifier.allotmentValue = allotmentData.Description;
                        }

                        ClassifiersData virtualAvailProjectionData = operatorItem.Data.FirstOrDefault(x => x.Type == EClassifiersType.VirtualAvailabilityProjections);
                        if (virtualAvailProjectionData != null)
                        {
                            operatorClassifier.virtualAvailProjectionCode = virtualAvailProjectionData.Code;
                            operatorClassifier.virtualAvailProjectionValue = virtualAvailProjectionData.Description;
                        }
                    }

                    operatorClassifierList.Add(operatorClassifier);
                }
                // An entity whose Details is empty gets an empty Operators array, not null.
                entityClassifier.Operators = operatorClassifierList.ToArray();
            }
            #endregion

            entitiesClassifier.Entities = entityClassifierList.ToArray();

            return entitiesClassifier;
        }

        /// <summary>
        /// Maps each ClassifiersData to a Classifiers (Code to value, Description to name), keeping
        /// input order; an empty input gives an empty list. Every flat catalogue builder below uses
        /// this method, so changing the mapping changes all of them at once.
        /// </summary>
        private List<Classifiers> BuildElements(List<ClassifiersData> classifiersElementList)
        {
            List<Classifiers> classifiersElementListData = new List<Classifiers>();


            foreach (ClassifiersData currentClassifierData in classifiersElementList)
            {
                Classifiers classifier = new Classifiers
                {
                    value = currentClassifierData.Code,
                    name = currentClassifierData.Description
                };

                classifiersElementListData.Add(classifier);
            }

            return classifiersElementListData;
             
        }


        //Clave: EClassifiersType Valor: TiposHabitacion
        private object BuildRoomTypesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            // Puts the flat list under RoomTypes. Like every single-level builder below, it
            // returns its wrapper even for an empty input, so BuildChannelMessage still appends an
            // element holding an empty array.
            RoomTypesClassifier roomTypesClassifier = new RoomTypesClassifier();

            #region Building elements
            List<Classifiers> roomTypesList = BuildElements(classifiersElementList);
            #endregion


            roomTypesClassifier.RoomTypes = roomTypesList.ToArray();

            return roomTypesClassifier;
        }

        //Clave: EClassifiersType Valor: TiposTarjetaCredito
        private object BuildCreditCardsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            CreditCardsClassifier creditCardsClassifier = new CreditCardsClassifier();

            #region Building elements
            List<Classifiers> creditCardList = BuildElements(classifiersElementList);
            #endregion


            creditCardsClassifier.CreditCards = creditCardList.ToArray();

            return creditCardsClassifier;
        }

        //Clave: EClassifiersType Valor: Monedas
        private object BuildCurrenciesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            // Currencies are sent as plain code/name pairs, with no extra attributes beyond what
            // BuildElements fills.
            CurrenciesClassifier currenciesClassifier = new CurrenciesClassifier();

            #region Building elements
            List<Classifiers> currencyList = BuildElements(classifiersElementList);
            #endregion


            currenciesClassifier.Currencies = currencyList.ToArray();

            return currenciesClassifier;
        }

        //Clave: EClassifiersType Valor: Garantias
        private object BuildGuarantiesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            GuarantiesClassifier guarantiesClassifier = new GuarantiesClassifier();

            #region Building elements
            List<Classifiers> guarantyList = BuildElements(classifiersElementList);
            #endregion


            guarantiesClassifier.Guaranties = guarantyList.ToArray();

            return guarantiesClassifier;
        }

        //Clave: EClassifiersType Valor: TitulosClientes
        private object BuildGuestTitlesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            // The GuestTitles key is sent under the Titles property, so the key name and the
            // message property differ.
            TitlesClassifier titlesClassifier = new TitlesClassifier();

            #region Building elements
            List<Classifiers> guestTitleList = BuildElements(classifiersElementList);
            #endregion


            titlesClassifier.Titles = guestTitleList.ToArray();

            return titlesClassifier;
        }

        //Clave: EClassifiersType Valor: Origenes 
        private object BuildOriginsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            // The Origins key is sent under SourcesOfBusiness, so a search by key name will not
            // find the message property.
            SourcesOfBusinessClassifier sourcesOfBusinessClassifier = new SourcesOfBusinessClassifier();

            #region Building elements
            List<Classifiers> originList = BuildElements(classifiersElementList);
            #endregion


            sourcesOfBusinessClassifier.SourcesOfBusiness = originList.ToArray();

            return sourcesOfBusinessClassifier;
        }

        //Clave: EClassifiersType Valor: TiposPago
        private object BuildPaymentTypesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            // Reached through the PaymentsTypes key, whose spelling differs from the PaymentTypes
            // property filled here.
            PaymentTypesClassifier paymentTypesClassifier = new PaymentTypesClassifier();

            #region Building elements
            List<Classifiers> paymentsTypesClassifierList = BuildElements(classifiersElementList);
            #endregion


            paymentTypesClassifier.PaymentTypes = paymentsTypesClassifierList.ToArray();

            return paymentTypesClassifier;
        }

        //Clave: EClassifiersType Valor: Atenciones
        private object BuildAttentionsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            AttentionsClassifier attentionsClassifier = new AttentionsClassifier();

            #region Building elements
            List<Classifiers> attentionsClassifierList = BuildElements(classifiersElementList);
            #endregion


            attentionsClassifier.Attentions = attentionsClassifierList.ToArray();

            return attentionsClassifier;
        }


        //Clave: EClassifiersType Valor: ServiceSupplements
        private object BuildServiceSupplementsTypesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            // Service supplements use the same flat code/name mapping as the other catalogues.
            ServiceSupplementsClassifier serviceSupplementsClassifier = new ServiceSupplementsClassifier();

            #region Building elements
            List<Classifiers> serviceSupplementsClassifierList = BuildElements(classifiersElementList);
            #endregion


            serviceSupplementsClassifier.ServiceSupplements = serviceSupplementsClassifierList.ToArray();

            return serviceSupplementsClassifier;
        }

        //Clave: EClassifiersType Valor: TarifasPrecio
        private object BuildPriceRatesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            PriceRatesClassifier priceRatesClassifier = new PriceRatesClassifier();

            #region Building elements
            List<Classifiers> priceRateList = BuildElements(classifiersElementList);
            #endregion


            priceRatesClassifier.PriceRates = priceRateList.ToArray();

            return priceRatesClassifier;
        }

        //Clave: EClassifiersType Valor: Alotments
        private object BuildAllotmentsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            // These allotment codes form a catalogue of their own, separate from the per-operator
            // allotment pair filled in BuildEntitiesMessageElement.
            AllotmentsClassifier allotmentsClassifier = new AllotmentsClassifier();

            #region Building elements
            List<Classifiers> allotmentsList = BuildElements(classifiersElementList);
            #endregion


            allotmentsClassifier.Allotments = allotmentsList.ToArray();

            return allotmentsClassifier;
        }

        //Clave: EClassifiersType Valor: FixedTaxes
        private object BuildFixedTaxesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            FixedTaxesClassifier fixedTaxesClassifier = new FixedTaxesClassifier();

            #region Building elements
            List<Classifiers> fixedTaxList = BuildElements(classifiersElementList);
            #endregion


            fixedTaxesClassifier.FixedTaxes = fixedTaxList.ToArray();

            return fixedTaxesClassifier;
        }

        //Clave: EClassifiersType Valor: ReservationsGenericsServices
        private object BuildReservationGeneralServicesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            // The ReservationGeneralServices key is sent under the GeneralServices property.
            ReservationGeneralServicesClassifier reservationGeneralServicesClassifier = new ReservationGeneralServicesClassifier();

            #region Building elements
            List<Classifiers> genericsServicesList = BuildElements(classifiersElementList);
            #endregion


            reservationGeneralServicesClassifier.GeneralServices = genericsServicesList.ToArray();

            return reservationGeneralServicesClassifier;
        }


        /// <summary>
        /// Reached from the VirtualAvailabilityProjections case in BuildChannelMessage, with the
        /// same flat code/name mapping.
        /// </summary>
        private object BuildVirtualAvailabilityProjectionsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            VirtualAvailabilityProjectionsClassifier virtualAvailabilityProjectionsClassifier = new VirtualAvailabilityProjectionsClassifier();

            #region Building elements
            List<Classifiers> virtualAvailabilityProjections = BuildElements(classifiersElementList);
            #endregion


            virtualAvailabilityProjectionsClassifier.VirtualAvailabilityProjections = virtualAvailabilityProjections.ToArray();

            return virtualAvailabilityProjectionsClassifier;

        }

        //Clave: EClassifiersType Valor: Packages
        private object BuildPackagesMessageElement(List<ClassifiersData> classifiersElementList)
        {
            // Packages are sent as a flat catalogue here, while BuildEntitiesMessageElement
            // attaches at most one package to each operator.
            PackagesClassifier packagesClassifier = new PackagesClassifier();

            #region Building elements
            List<Classifiers> packageList = BuildElements(classifiersElementList);
            #endregion


            packagesClassifier.Packages = packageList.ToArray();

            return packagesClassifier;
        }

        //Clave: EClassifiersType Valor: Secciones
        private object BuildSectionsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            // Two levels, like the entities builder but without per-item Data: one
            // SectionClassifier per input item, each listing its Details as Services. Every input
            // item must be a ComplexClassifiersData, or Cast throws.
            SectionsClassifier sectionsClassifier = new SectionsClassifier();


            #region Building elements
            List<SectionClassifier> sectionClassifierList = new List<SectionClassifier>();
            Classifiers serviceClassifier = null;

            foreach (ComplexClassifiersData currentComplexClassifierData in classifiersElementList.Cast<ComplexClassifiersData>())
            {
                SectionClassifier sectionClassifier = new SectionClassifier();
                sectionClassifierList.Add(sectionClassifier);

                sectionClassifier.value = currentComplexClassifierData.Code;
                sectionClassifier.name = currentComplexClassifierData.Description;

                List<Classifiers> serviceClassifierList = new List<Classifiers>();
                foreach (ClassifiersData serviceItem in currentComplexClassifierData.Details)
                {
                    serviceClassifier = new Classifiers
                    {
                        value = serviceItem.Code,
                        name = serviceItem.Description
                    };

                    serviceClassifierList.Add(serviceClassifier);
                }
                // A section whose Details is empty gets an empty Services array.
                sectionClassifier.Services = serviceClassifierList.ToArray();
            }
            #endregion

            sectionsClassifier.Sections = sectionClassifierList.ToArray();

            return sectionsClassifier;
        }

        //Clave: EClassifiersType Valor: Segmentos
        private object BuildSegmentsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            // The Segments key is sent under MarketSegments.
            MarketSegmentsClassifier marketSegmentsClassifier = new MarketSegmentsClassifier();


            #region Building elements
            List<Classifiers> marketSegmentList = BuildElements(classifiersElementList);
            #endregion


            marketSegmentsClassifier.MarketSegments = marketSegmentList.ToArray();

            return marketSegmentsClassifier;
        }

        //Clave: EClassifiersType Valor: PeticionesEspeciales
        private object BuildSpecialRequestsMessageElement(List<ClassifiersData> classifiersElementList)
        {
            // Special requests use the same flat code/name mapping as the other catalogues.
            SpecialRequestsClassifier specialRequestsClassifier = new SpecialRequestsClassifier();


            #region Building elements
            List<Classifiers> specialRequestList = BuildElements(classifiersElementList);
            #endregion


            specialRequestsClassifier.SpecialRequests = specialRequestList.ToArray();

            return specialRequestsClassifier;
        }

        /// <summary>
        /// Adds one message object to classifiersList for the given classifier type. It has to run
        /// for each wanted type before SendParticularData, and the order of calls becomes the order
        /// of the elements in the sent request. A key with no case below leaves resultData null, so
        /// nothing is added; calling twice with the same key adds two elements.
        /// </summary>
        public override void BuildChannelMessage(KeyValuePair<EClassifiersType, List<ClassifiersData>> classifierElement)
        {
            object resultData = null;
            switch (classifierElement.Key)
            {
                // Entities and Sections need ComplexClassifiersData items; every other case here
                // takes plain ClassifiersData.
                case EClassifiersType.Entities:
                    resultData = BuildEntitiesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.RoomTypes:
                    resultData = BuildRoomTypesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.CreditCardType:
                    resultData = BuildCreditCardsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Currencies:
                    resultData = BuildCurrenciesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Guaranties:
                    resultData = BuildGuarantiesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.GuestTitles:
                    resultData = BuildGuestTitlesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Origins:
                    resultData = BuildOriginsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.PriceRates:
                    resultData = BuildPriceRatesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Sections:
                    resultData = BuildSectionsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Segments:
                    resultData = BuildSegmentsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.SpecialRequests:
                    resultData = BuildSpecialRequestsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Allotments:
                    resultData = BuildAllotmentsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.VirtualAvailabilityProjections:
                    resultData = BuildVirtualAvailabilityProjectionsMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.Packages:
                    resultData = BuildPackagesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.PaymentsTypes:
                    resultData = BuildPaymentTypesMessageElement(classifierElement.Value);
                    break;
                case EClassifiersType.ServiceSupplements:
                    resultData = BuildServiceSupplementsTypesMessageElement(classifierElement.Value);
                    break;

                case EClassifiersType.Attentions:
                    resultData = BuildAttentionsMessageElement(classifierElement.Value);
                    break;

                case EClassifiersType.FixedTaxes:
                    resultData = BuildFixedTaxesMessageElement(classifierElement.Value);
                    break;

                case EClassifiersType.ReservationGeneralServices:
                    resultData = BuildReservationGeneralServicesMessageElement(classifierElement.Value);
                    break;


            }

            // Only a recognised key produces an element, so an unhandled type adds nothing to the
            // request.
            if (resultData != null)
                classifiersList.Add(resultData);
        }
    }
}
