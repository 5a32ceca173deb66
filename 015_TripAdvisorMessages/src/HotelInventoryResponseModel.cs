using System; 
using System.Collections.Generic; 
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TripAdvisorMessages
{
	public class HotelInventoryResponseModel : TripAdvisorBaseResponse
	{
		/// <summary>
		/// A text string 
		/// REQUIRED
        /// the language that was requested for the inventory - remember if they 
        /// do not request a specific language it will default to whatever language
        /// is specified at the Configuration call
		/// </summary>
		public string lang
		{
			get;
			set;
		}

		/// <summary>
		/// Array of Objects 
		/// REQUIRED
        /// hotel defintion in Inventory
		/// </summary>
		public HotelInventory[] hotels
		{
			get;
			set;
		}
	}

    /// <summary>
    /// Hotel definition in Inventory
    /// The reason some hotels sent in the inventory call may be missing is  
    /// because the content partner may not have provided all the required information for us to list their hotel.
    /// 
    /// Other thing to note when reading any Inventory:
    /// we do not share hotel data with meta search engines if the hotel has been turned-off on TripAdvisor. 
    /// In other words, if the BV page on TripAdvisor is not live, we do not share the hotel data. 
    /// </summary>
    [DataContract]
    public class HotelInventory
    {

        /// <summary>
        /// ROOMTYPE, must start with "http://" and be a valid url
        /// </summary>
        string _url;

        /// <summary>
        /// ROOMTYPE
        /// room_types: a string representing a JSON structure macthing hotel_id's and with a room type with room code containing full_URL
        /// OPTIONAL
        /// </summary>
        string _room_types;


        /// <summary>
        /// Gives every instance a new Id. The room_types placeholder depends on it, so one response
        /// cannot hold two hotels with the same placeholder.
        /// </summary>
        public HotelInventory()
        {
            Id = Guid.NewGuid();
        }
        //We use HotelInventory Id for PartnerManager messages queue handling with the same message Id
        [IgnoreDataMember]
        public Guid Id { get; set; }

        /// <summary>
        /// Not serialized; it is kept apart from url.
        /// </summary>
        [IgnoreDataMember]
        public string realUrl { get; set; }

        /// <summary>
        /// NOT REQUIRED BUT RECOMMENDED - TripAdvisor’s hotel ID. 
        /// Null if this hotel has never been crawled by TripAdvisor - we use this ID for 
        /// cross-referencing our Hotel Availability request, if you supply this ID in the Inventory call, 
        /// make sure to also supply it inside the Hotel Avail call so TripAdvisor can know which hotel we are requesting data for.
        /// Integer, Can be null
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int? ta_id
        {
            // Nullable and left out when null, so a hotel that has never had a TripAdvisor id
            // sends no ta_id key at all.
            get;
            set;
        }

        /// <summary>
        /// REQUIRED your unique hotel ID 
        /// String, Not null
        /// </summary>
        [DataMember]
        public string partner_id
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// String, up to 64 characters
        /// </summary>
        [DataMember]
        public string name
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// String, Not null, up to 128 characters
        /// </summary>
        [DataMember]
        public string street
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// String, Not null, up to 64 characters
        /// </summary>
        [DataMember]
        public string city
        {
            get;
            set;
        }

        /// <summary>
        /// String, up to 15 characters
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string postal_code
        {
            get;
            set;
        }

        /// <summary>
        /// String
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string state
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// two letter country code
        /// </summary>
        [DataMember]
        public string country
        {
            get;
            set;
        }

        /// <summary>
        /// String 
        /// OPTIONAL
        /// of precision 9,6
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal? latitude
        {
            // Left out when null. When present it is written as a JSON number, not as a string.
            get;
            set;
        }

        /// <summary>
        /// String 
        /// OPTIONAL
        /// of precision 9,6
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal? longitude
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// longer description - nuances about this hotel,
        /// up to 2000 characters
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string desc
        {
            // Marked REQUIRED, but EmitDefaultValue false means a null description is dropped
            // silently rather than sent as null.
            get;
            set;
        }

        /// <summary>
        /// List of Strings : partner side amenity identifier 
        /// that will be one of the following:
        /// "24_hr_front_desk", "airport_shuttle", "pay_laundry", "tv", "av_multi_media_room_devices", "hairdryer", 
        /// "ironing_board", "toiletries", "wireless_high_speed_internet_access", "baby_crib", "internet_center", 
        /// "self_parking", "valet_parking", "pet_friendly_back_charge", "pet_friendly_no_charge", 
        /// "mini_bar", "dry_cleaning", "data_port", "fitness_room", "cable_satellite_television", 
        /// "voicemail", "outdoor_pool", "indoor_pool", "hot_tub", "elevator", "room_service", 
        /// "business_center", "non_smoking_hotel", "accessible_room", "accessible_hotel", "child_friendly", 
        /// "child_care", "water_feature", "kids_club", "public_wifi", "coffee_tea_in_lobby", "complimentary_breakfast", 
        /// "concierge", "fireplace", "free_wireless_high_speed_internet_access", "meeting_rooms", 
        /// "day_spa", "restaurant_on_site", "balcony", "sports_golf_courses", "sports_tennis_courts", 
        /// "children_pool" and "spa".
        /// OPTIONAL
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string[] amenities
        {
            get;
            set;
        }

        /// <summary>
        /// URL:
        /// REQUIRED
        /// string, MUST start with "http://" and be complete url to propery. NOT null or empty
        /// This should be the property page, not a booking engine page. This URL is what we 
        /// use to send TripAdvisor partners (end-users) to the hotel.
        /// </summary>
        [DataMember]
        public string url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }

        /// <summary>
        /// OPTIONAL
        /// email - up to 128 characters
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string email
        {
            get;
            set;
        }

        /// <summary>
        /// OPTIONAL
        /// phone - up to 15 characters
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string phone
        {
            get;
            set;
        }

        /// <summary>
        /// OPTIONAL
        /// fax number - up to 15 characters
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string fax
        {
            get;
            set;
        }

        /// <summary>
        /// Room code mapped to its description. Neither serializer writes it; it feeds
        /// roomTypesValuesStr.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public IDictionary<string, InventoryRoomType> dictroom_types { get; set; }

        [IgnoreDataMember]
        public string roomTypesValuesStr
        {
            get
            {
                string values = string.Empty;
                // A null dictionary gives an empty string and an empty one gives "{}". room_types,
                // though, emits a placeholder only when there is at least one entry.
                if (dictroom_types != null)
                {
                    values += "{";
                    foreach (KeyValuePair<string, InventoryRoomType> kvp in dictroom_types)
                    {
                        // The url member is written only when it is non-empty. Key, url and
                        // desc are escaped as JSON strings. A null
                        // Value throws here.
                        values += "\"" + JsonEscape(kvp.Key) + "\":{" 
                            + (!string.IsNullOrEmpty(kvp.Value.url) ?
                                "\"url\":\"" + JsonEscape(kvp.Value.url) + "\"," 
                                : string.Empty)
                            + "\"desc\":\"" + JsonEscape(kvp.Value.desc) + "\"},";
                    }
                    // Removes the comma after the last entry, for example
                    // {"DBL":{"desc":"Double"}}.
                    if (values.EndsWith(","))
                        values = values.Substring(0, values.Length - 1);
                    values += "}";
                }
                return values;
            }
        }

        private static string JsonEscape(string s)
        {
            if (s == null)
                return s;
            var sb = new System.Text.StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c == '"')
                    sb.Append("\\\"");
                else if (c == '\\')
                    sb.Append("\\\\");
                else if (c < ' ')
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        

        /*
         * ROOMTYPE
         * "http://" protocol with property as the general description
         * OPTIONAL
         * max length 255 characters
         */
        [DataMember(EmitDefaultValue = false)]
        // room_types: a string representing a JSON structure macthing 
        // room type with room code containing room descr url
        // we don't want RoomType serialized as object so the object not to be parsed
        // We use ugly '$%&_$%&' string here as we could not find a way to avoid of serialization both keys and values .

        public string room_types
        {
            // Returns the Guid Id text as the placeholder, which is then replaced by
            // roomTypesValuesStr. When there are no room types it returns null, and
            // EmitDefaultValue false then drops the key completely.
            get
            {
                string roomTypeValue = null;

                // This is a hack: When no room type is available for a hotel we simply leave
                // this property to it's default value
                if (dictroom_types != null && dictroom_types.Count > 0)
                    roomTypeValue = Id.ToString();
                

                // To avoid serialization of the sub-object [dictroom_types]
                // the Id is used as a placeholder value for [room_types].
                return roomTypeValue; ;
            }

            set
            {
                // The value is stored but the getter never reads it, so incoming room_types text
                // is lost.
                _room_types = value;
            }
        }
    }


    /// <summary>
    /// A room-type entry with no serialization attributes; it is only written by hand in
    /// roomTypesValuesStr.
    /// </summary>
    public class InventoryRoomType
    {
        /// <summary>
        /// url: full URL of the room description page
        /// link to PDP of room/rate
        /// OPTIONAL
        /// </summary>
        public string url
        {
            get;
            set;
        }


        /// <summary>
        /// desc: room type description
        /// eg. "Double room equipped with a microwave and wifi"
        /// REQUIRED
        /// </summary>
        public string desc
        {
            get;
            set;
        }
    }

}
