/*
 * Sends hotel classifiers to SynXis over HTNG. The base OTA export builds the content, and this
 * code chooses the target URL and wraps the serialized request in a SOAP envelope. The constructor
 * resolves the URL once: a SendClassifiers entry in the hotel's specific URLs wins, otherwise the
 * channel type's default applies. SerializeObject serializes the request, reloads it as a document
 * and embeds its root element under an HTNG credential header. The two subclasses differ only in
 * where GetClassifiers reads the classifiers from.
 */
#region Using
using System;
using System.Collections.Generic;
using ExternalChannel.Data;
using System.Net.Http;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using ExternalChannelsCommon;
using GenericOTAMessages;
using System.Net.Http.Headers;


#endregion

namespace ExternalChannel.Business.SynxisHTNG
{
    /// <summary>
    /// Classifiers export to SynXis over HTNG: the same OTA_HotelDescriptiveContentNotifRQ the
    /// generic OTA export builds, sent in the HTNG envelope SynXis expects (HTNGHeader with the
    /// hotel channel's credentials) to the SendClassifiers URL of the hotel, or the channel's.
    /// </summary>
    public class CHN_SynXisHTNGClassifiersExport : CHN_GenericOTAClassifiersExport
    {
        #region Constructeurs
        /// <summary>
        /// Looks up the default configuration for the hotel's channel type and hands it to the
        /// private constructor, which picks the URL.
        /// </summary>
        public CHN_SynXisHTNGClassifiersExport(HotelChannel hotel, DateTime dateTimeNow, string lblVersion = "", string version = "")
            : this(hotel, ChannelConfigurationDefault.GetConfigurationByChannelType(hotel.ChannelType), dateTimeNow)
        {
        }

        private CHN_SynXisHTNGClassifiersExport(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow)
            : base(hotel, defaultConfigurations, dateTimeNow)
        {
            string urlSendClassifiers = string.Empty;
            // The Any() guard skips the lookup for a null or empty dictionary. A missing key
            // leaves the out value null.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
                hotel.SpecificUrls.TryGetValue(EUrlType.SendClassifiers, out urlSendClassifiers);
            // IsNullOrEmpty treats a missing key and an empty string the same way. For example, a
            // hotel whose SpecificUrls lacks SendClassifiers falls back to
            // defaultConfigurations.UrlSendClassifiers.
            UrlSendHotelExportClassifiers = !string.IsNullOrEmpty(urlSendClassifiers) ? urlSendClassifiers : defaultConfigurations.UrlSendClassifiers;
        }
        #endregion

        #region Surcharges
        /// <summary>
        /// Empty for any post type other than ClassifiersUpdateRQ. The credentials are escaped,
        /// since they go into the XML as text.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string envelope = string.Empty;
            if (postType != ChannelComunicationBase.EPostType.ClassifiersUpdateRQ)
                return envelope;

            XmlDocument doc = new XmlDocument();
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The serializer is typed to OTA_HotelDescriptiveContentNotifRQ, so requestObj
                // must be that type or Serialize throws.
                new XmlSerializer(typeof(OTA_HotelDescriptiveContentNotifRQ)).Serialize(memoryStream, requestObj);
                // Rewinding is required: without it the reader starts at the end, returns an empty
                // string and LoadXml fails.
                memoryStream.Position = 0;
                doc.LoadXml(new StreamReader(memoryStream).ReadToEnd());
            }

            // This picks the root element by name and drops the XML declaration that Serialize
            // wrote. If the root has another name, this is null and the empty envelope is
            // returned.
            XmlNode request = doc["OTA_HotelDescriptiveContentNotifRQ"];
            if (request != null)
                envelope = "<soap:Envelope xmlns:soap='http://www.w3.org/2003/05/soap-envelope' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns='http://www.opentravel.org/OTA/2003/05'><soap:Header>" +
                    "<HTNGHeader xmlns='http://htng.org/1.1/Header/'><From><Credential>" +
                    "<userName>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</userName><password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</password></Credential></From></HTNGHeader>" +
                    "</soap:Header><soap:Body>" + request.OuterXml + "</soap:Body></soap:Envelope>";
            // The outer default namespace is OTA's, while HTNGHeader redeclares its own so the
            // credential elements fall in the HTNG header namespace.
            return envelope;
        }
        #endregion
    }

    /// <summary>
    /// Uses the same URL and envelope as its parent but reads classifiers through the base's cloud
    /// reader.
    /// </summary>
    public class CHN_SynXisHTNGClassifiersExportCloud : CHN_SynXisHTNGClassifiersExport
    {
        #region Constructeurs
        public CHN_SynXisHTNGClassifiersExportCloud(HotelChannel hotel, DateTime dateTimeNow, string lblVersion = "", string version = "") : base(hotel, dateTimeNow, lblVersion, version)
        {
        }
        #endregion

        #region Surcharges
        public override Dictionary<EClassifiersType, List<ClassifiersData>> GetClassifiers(EClassifiersType[] classifierTypeList, out EErrorGlobal error)
        {
            error = EErrorGlobal.None;
            // The None set above is overwritten by whatever error GetClassifiersCloud reports.
            return GetClassifiersCloud(classifierTypeList, out error);
        }
        #endregion
    }

    /// <summary>
    /// Uses the same URL and envelope as its parent but reads classifiers through the base's HTML5
    /// reader.
    /// </summary>
    public class CHN_SynXisHTNGClassifiersExportHTML5 : CHN_SynXisHTNGClassifiersExport
    {
        #region Constructeurs
        public CHN_SynXisHTNGClassifiersExportHTML5(HotelChannel hotel, DateTime dateTimeNow, string lblVersion = "", string version = "") : base(hotel, dateTimeNow, lblVersion, version)
        {
        }
        #endregion

        #region Surcharges
        public override Dictionary<EClassifiersType, List<ClassifiersData>> GetClassifiers(EClassifiersType[] classifierTypeList, out EErrorGlobal error)
        {
            error = EErrorGlobal.None;
            // The None set above is overwritten by whatever error GetClassifiersHTML5 reports.
            return GetClassifiersHTML5(classifierTypeList, out error);
        }
        #endregion
    }
}
