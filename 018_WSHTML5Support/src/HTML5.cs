using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using ExternalChannelsCommon;
using Newtonsoft.Json;
using WSHTML5Support.Models;

namespace WSHTML5Support
{
    /// <summary>
    /// Client of the HTML5 PMS service. Each operation is a JSON POST to the operation's name under
    /// the hotel's end point, with the PMS user and password as basic authentication and the hotel
    /// code in the HotelId header. Members typed object (the Items lists) carry their model type in
    /// "$type"; only WSHTML5Support.Models types are accepted there.
    /// </summary>
    public class HTML5
    {
        private const string EntityFilterColumn = "tien_pk";

        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new ModelsBinder()
        };

        private readonly string _endPoint;
        private readonly string _user;
        private readonly string _password;
        private readonly string _hotelCode;

        public HTML5(string endPoint, string user, string password, string hotelCode)
        {
            _endPoint = endPoint;
            _user = user;
            _password = password;
            _hotelCode = hotelCode;
        }

        /// <summary>
        /// Asks for the given classifiers. A Category filter chooses whether entities (and agencies)
        /// are read as companies or agencies, and a ChannelType filter keeps only the entity with
        /// that key.
        /// </summary>
        public NomenclatureResponse GetPMSData(Dictionary<EEntityFilterType, List<string>> filteredEntities, Dictionary<EAgencyFilterType, List<string>> agencyFilters, params NomenclatureID[] getData)
        {
            var request = new NomenclatureRequest { Nomenclatures = getData, NomenclatureFilters = new NomenclatureFilter[0] };
            var filters = new List<NomenclatureFilter>();

            if (getData.Contains(NomenclatureID.Entities))
                AddFilter(filters, NomenclatureID.Entities,
                    FirstValue(filteredEntities, EEntityFilterType.Category), FirstValue(filteredEntities, EEntityFilterType.ChannelType));
            if (getData.Contains(NomenclatureID.Agencies))
                AddFilter(filters, NomenclatureID.Agencies,
                    FirstValue(agencyFilters, EAgencyFilterType.Category), FirstValue(agencyFilters, EAgencyFilterType.ChannelType));

            request.NomenclatureFilters = filters.ToArray();
            return Post<NomenclatureResponse>("GetNomenclatures", request, null);
        }

        public BaseResponse SendPMSMappings(ExternalChannelNotificationRequest request)
        {
            return Post<BaseResponse>("ExternalChannelNotification", request, null);
        }

        public OTA_HotelResNotifRS Booking(Guid bookingChannelId, OTA_HotelResNotifRQ request)
        {
            return Post<OTA_HotelResNotifRS>("Booking", request, bookingChannelId);
        }

        /// <summary>
        /// Availability, booking limits and restrictions of the asked room types and rates, as the
        /// PMS reads them for the channel given by the booking channel id.
        /// </summary>
        public OTA_HotelAvailGetRS GetExternalChannelAvailability(Guid? bookingChannelId, OTA_HotelAvailGetRQ request)
        {
            return Post<OTA_HotelAvailGetRS>("GetExternalChannelAvailability", request, bookingChannelId);
        }

        /// <summary>
        /// Prices of the asked rate plans, as the PMS reads them for the channel given by the
        /// booking channel id.
        /// </summary>
        public OTA_HotelRatePlanRS GetExternalChannelPrices(Guid? bookingChannelId, OTA_HotelRatePlanRQ request)
        {
            return Post<OTA_HotelRatePlanRS>("GetExternalChannelPrices", request, bookingChannelId);
        }

        private static string FirstValue<TKey>(Dictionary<TKey, List<string>> filters, TKey key)
        {
            List<string> values;
            if (filters == null || !filters.TryGetValue(key, out values) || values == null)
                return null;
            return values.FirstOrDefault();
        }

        private static void AddFilter(List<NomenclatureFilter> filters, NomenclatureID requested, string category, string key)
        {
            NomenclatureID nomenclature = requested;
            if (!string.IsNullOrEmpty(category))
            {
                var categoryType = (ECategoryFilterType)int.Parse(category);
                if (categoryType == ECategoryFilterType.Company) nomenclature = NomenclatureID.Company;
                else if (categoryType == ECategoryFilterType.Agency) nomenclature = NomenclatureID.Agencies;
            }
            if (nomenclature == requested && string.IsNullOrEmpty(key))
                return;

            filters.Add(new NomenclatureFilter
            {
                Nomenclature = nomenclature,
                Filters = string.IsNullOrEmpty(key)
                    ? new FilterArgumentRequest[0]
                    : new[] { new FilterArgumentRequest { FilterName = EntityFilterColumn, FilterType = FilterTypes.Equal, FilterValue = key } }
            });
        }

        private T Post<T>(string operation, object request, Guid? bookingChannelId)
        {
            var http = (HttpWebRequest)WebRequest.Create(_endPoint.TrimEnd('/') + "/" + operation);
            http.Method = "POST";
            http.ContentType = "application/json; charset=utf-8";
            http.Accept = "application/json";
            http.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(_user + ":" + _password));
            http.Headers["HotelId"] = _hotelCode;
            if (bookingChannelId.HasValue)
                http.Headers["BookingChannelId"] = bookingChannelId.Value.ToString();

            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(request, JsonSettings));
            http.ContentLength = body.Length;
            using (Stream stream = http.GetRequestStream())
                stream.Write(body, 0, body.Length);

            using (var response = (HttpWebResponse)http.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), JsonSettings);
        }

        private sealed class ModelsBinder : Newtonsoft.Json.Serialization.ISerializationBinder
        {
            public Type BindToType(string assemblyName, string typeName)
            {
                Type type = typeof(HTML5).Assembly.GetType(typeName.EndsWith("[]") ? typeName.Substring(0, typeName.Length - 2) : typeName);
                if (type == null || type.Namespace != typeof(NomenclatureResponse).Namespace)
                    throw new JsonSerializationException("Type not allowed in an HTML5 message: " + typeName);
                return typeName.EndsWith("[]") ? type.MakeArrayType() : type;
            }

            public void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                assemblyName = null;
                typeName = serializedType.FullName;
            }
        }
    }
}
