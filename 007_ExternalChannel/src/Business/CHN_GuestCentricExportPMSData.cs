using System;
using System.Xml;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Availability, restrictions and prices export to GuestCentric: the OTA availability and rate
    /// plan notifications of the EGDS export, sent the way GuestCentric takes its reservation
    /// messages: a form post with the caller key and hotel code whose xml field holds the SOAP
    /// envelope. GuestCentric answers with the bare OTA response, without envelope.
    /// </summary>
    public class CHN_GuestCentricExportPMSData : CHN_EGDSExportPMSData
    {
        /// <summary>
        /// Caller key sent with every request: the hotel's caller id, or the channel's.
        /// </summary>
        protected string Key { get; set; }

        public CHN_GuestCentricExportPMSData(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
            Key = !string.IsNullOrEmpty(hotel.CallerId) ? hotel.CallerId : defaultConfigurations.CallerID;
        }

        /// <summary>
        /// The body is form-encoded as GuestCentric's reservation requests are, the envelope
        /// URL-escaped.
        /// </summary>
        protected override string SerializeObject(object requestObj, EPostType postType)
        {
            return "&key=" + Key + "&greedy=1&format=xml&HotelCode=" + _hotel.ChannelHotelCode + "&xml=" + System.Net.WebUtility.UrlEncode(base.SerializeObject(requestObj, postType));
        }

        protected override void AddCustomRequest(System.Net.HttpWebRequest requestObj, EPostType postType)
        {
            // Must stay form-urlencoded to match the key/value body built in SerializeObject.
            requestObj.ContentType = "application/x-www-form-urlencoded";
        }

        /// <summary>
        /// The response element is the document itself when GuestCentric sends it without
        /// envelope.
        /// </summary>
        protected override XmlNode GetBodyElement(string elementName, XmlDocument doc)
        {
            if (doc.DocumentElement != null && doc.DocumentElement.Name == elementName)
                return doc.DocumentElement;
            return base.GetBodyElement(elementName, doc);
        }
    }
}
