using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TripAdvisorMessages
{
    /// <summary>
    /// Query parameters of the hotel_avail call; hotels holds the raw comma-separated partner ids,
    /// while hotelsArray holds the parsed per-hotel entries.
    /// </summary>
    public class HotelAvailabilityRequestModel : TripAdvisorBaseRequest
    {
        public HotelAvailabilityRequest[] hotelsArray
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// string, set of csv partner hotel ids ie. “SF123,SF124,SF125”
        /// </summary>
        public string hotels
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// string start_date, yyyy-MM-dd 
        /// </summary>
        public string start_date
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// string end_date, yyyy-MM-dd
        /// </summary>
        public string end_date
        {
            get;
            set;
        }

        /// <summary>
        /// OPTIONAL
        /// int, defaults to 2.
        /// Expressed as an integer
        /// </summary>
        public int num_adults
        {
            // A plain int, so an absent value reads as 0 and not as the stated default of 2; the
            // caller has to apply that default itself.
            get;
            set;
        }

        /// <summary>
        /// OPTIONAL
        /// int, defaults to 1. 
        /// Expressed as an integer
        /// </summary>
        public int num_rooms
        {
            // Same as num_adults: an absent value reads as 0, not 1.
            get;
            set;
        }

        /// <summary>
        /// string, identifies call as test of your system. Values = "test | nontest"
        /// </summary>
        public string query_key
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// string, 3-letter currency code ie USD, EUR 
        /// Expressed as a three-character string
        /// if hotel does not support request currency
        /// then send hotel rates in hotel currency
        /// </summary>
        public string currency
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED, we could just pass "es-ES,en" or
        /// ask end user to select the country, depends
        /// on your implementation
        /// string, Two-letter ISO code
        /// Country of the user
        /// </summary>
        public string user_country
        {
            get;
            set;
        }

        /// <summary>
        /// string. Values are “desktop | tablet | mobile | other”
        /// </summary>
        public string device_type
        {
            get;
            set;
        }
    }

    public class HotelAvailabilityRequest
    {
        /// <summary>
        /// TripAdvisor Hotel ID – must send if hotel was
        /// downloaded from a TA inventory call
        /// </summary>
        public int ta_id
        {
            get;
            set;
        }

        /// <summary>
        /// Your own id for this hotel
        /// </summary>
        public string partner_id
        {
            get;
            set;
        }

        /// <summary>
        /// OPTIONAL, DEPRECATED; BUT TA RECOMMENDS USING;
        /// in v2, TA always returned full analytics url on avail_url field
        /// Some partners are using this as “deep_link” to deliver a pre-filled
        /// booking page (with dates and everything) to the consumer
        /// </summary>
        public string partner_url
        {
            get;
            set;
        }
    }

    public class HotelAvailabilityResponseModel : TripAdvisorBaseResponse
    {
        /// <summary>
        /// REQUIRED
        /// string, The lang() that was passed in as a request parameter.
        /// </summary>
        public string lang
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// The requested hotel identification(companies) array
        /// </summary>
        public int[] hotel_ids
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// string, yyyy-MM-dd
        /// Start date of the requested availability
        /// </summary>
        public string start_date
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// string, yyyy-MM-dd
        /// End date of the requested availability
        /// </summary>
        public string end_date
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// int
        /// number of adults as passed in as a request parameter
        /// </summary>
        public int num_adults
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// int
        /// How many rooms available
        /// </summary>
        public int num_rooms
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// string
        /// The ISO 4217 value of the currency of the returned rates ie USD
        /// </summary>
        public string currency
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// string
        /// The ISO 3166 2-Letter country value of the country field as defined
        /// in the request parameters
        /// </summary>
        public string user_country
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED pass back the device type passed into hotel_avail request
        /// Device types TA supplies:
        /// desktop    
        /// tablet   
        /// mobile    
        /// other
        /// </summary>
        public string device_type
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// query_key: The query_key as passed in as a request parameter.
        /// string - test | nontest, only for test purposes
        /// </summary>
        public string query_key
        {
            get;
            set;
        }

        /// <summary>
        /// Number of hotels return in this call
        /// REQUIRED
        /// </summary>
        public int num_hotels
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// Hotel availability list
        /// </summary>
        public HotelAvailability[] hotels
        {
            get;
            set;
        }
    }

    
    /// <summary>
    /// Availability for one hotel. room_types is written as a placeholder token, and the JSON built
    /// in roomTypesValuesStr is put in its place after serialization.
    /// </summary>
    [DataContract]
    public class HotelAvailability
    {
        /// <summary>
        /// ROOMTYPE
        /// room_types: a string representing a JSON structure macthing hotel_id's and with a room type with room code containing full_URL
        /// OPTIONAL
        /// </summary>
        string _room_types;
        /// <summary>
        /// Maps a room code to its rate details. It is not serialized directly; it feeds
        /// roomTypesValuesStr.
        /// </summary>
        [IgnoreDataMember]
        public Dictionary<string, AvailabilityRoomType> dictroom_types { get; set; }

        [IgnoreDataMember]
        public string roomTypesValuesStr
        {
            get
            {
                string values = string.Empty;
                // A null dictionary gives an empty string and not "{}". An empty dictionary gives
                // "{}".
                if (dictroom_types != null)
                {
                    values += "{";
                    foreach (KeyValuePair<string, AvailabilityRoomType> kvp in dictroom_types)
                    {
                        // The key is written as a JSON string, so a quote or a backslash in it
                        // is escaped.
                        values += GalreNex.Web.Serialization.ToJSON(kvp.Key, null) + ":" + GalreNex.Web.Serialization.ToJSON(kvp.Value, null) + ",";
                    }
                    // Drops the trailing comma after the last entry. Example: two entries A and B
                    // give {"A":{...},"B":{...}}.
                    if (values.EndsWith(","))
                        values = values.Substring(0, values.Length - 1);
                    values += "}";
                }
                return values;
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string room_types
        {
            // Returns the placeholder token built from hotel_id, for example "$%&_$%&42$%&_" for
            // hotel 42. The token has to stay exactly like this, because the text that replaces it
            // looks for this pattern, and hotel_id has to be unique within a response.
            get
            {
                // we don't want RoomType serialized as object so the object not to be parsed
                // We use ugly '$%&_$%&' string here as we can not find a way to avoid of serialization both keys and values .
                return "$%&_$%&" + hotel_id.ToString() + "$%&_";
            }

            set
            {
                // What gets set here is kept, but the getter never reads it back.
                _room_types = value;
            }
        }

        /// <summary>
        /// Hotel identification generated by TripAdvisor
        /// REQUIRED
        /// </summary>
        [DataMember]
        public int hotel_id
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Detailed information about a specific hotel room
    /// </summary>
    [DataContract]
    public class AvailabilityRoomType
    {
        /// <summary>
        /// url: full URL of the room description page
        /// link to PDP of room/rate
        /// OPTIONAL
        /// </summary>
        [DataMember]
        public string url
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// The room price excluding taxes in the currency specified.
        /// If the price is packaged with anything else so that the room
        /// price is inseparable then this must be the description
        /// Equal to price+discounts.price 
        /// </summary>
        [DataMember]
        public decimal price
        {
            // Should equal price plus the price of the discounts. Nothing in this class computes
            // or checks that.
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// currency amount. The total taxes that's included in the
        /// shown rate of the deal
        /// </summary>
        [DataMember]
        public decimal taxes
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// currency amount. The total taxes price that's NOT included
        /// in the shown rate of the deal. We need to collect
        /// these taxes at check-out, for example from hotel issued vouchers or tourist tax
        /// </summary>
        [DataMember]
        public decimal taxes_at_checkout
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// currency amount. The total fee that's included in the shown
        /// rate of the deal. An example of a fee is resort fee
        /// </summary>
        [DataMember]
        public decimal fees
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// Sames as taxes_at_checkout but for fees. An example of such fee is vat.
        /// The amount of this field is presented as it’s aggregated with the
        /// final price from the avail API
        /// </summary>
        [DataMember]
        public decimal fees_at_checkout
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// currency amount. The final price of a hotel room. Including discounts,
        /// excluding taxes_at_checkout but including fees at checkout
        /// </summary>
        [DataMember]
        public decimal final_price
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// string, 3-letter ISO code. The ISO 4217 value of the currency
        /// of the final rate for this rate.
        /// (Overrides currency parameter sent in the request.)
        /// </summary>
        [DataMember]
        public string currency
        {
            get;
            set;
        }

        /// <summary>
        /// This field is required if it’s not an aggregate without inventory.  
        /// Number of rooms shown in this rate
        /// We deactivate rates with num_rooms below 2,
        /// unless it is their last room. See separate doc for details
        /// </summary>
        [DataMember]
        public int num_rooms
        {
            get;
            set;
        }

        /// <summary>
        /// sum total of raw discount array presented as an
        /// aggregate with discount price as percentage (decimal)
        /// ie. a 20% discount would be presented as an aggregate
        /// discount of 20, so (discounts{price} / price) * 100
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Discount[] discounts
        {
            // Percentage example: a price of 100 with discounts.price of 20 gives (20 / 100) * 100
            // = 20.
            get;
            set;
        }

        /// <summary>
        /// hotel supplied: 
        /// room code: use to pair a room to the room description from the inventory call
        /// e.g “SGL", "STND"
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string room_code
        {
            get;
            set;
        }

        /// <summary>
        /// Optional hotel provided room amenities that specify something special about the room aside from what was passed in the Inventory call.
        /// e.g. Balcony, View, Wireless High Speed Internet, etc. 
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string[] room_amenities
        {
            get;
            set;
        }
    }

    [DataContract]
    public class Discount
    {
        /// <summary>
        /// string
        /// Freeform text describing the deal
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string marketing_text
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// bool
        /// True if the discount is presented as an percentage
        /// </summary>
        [DataMember]
        public bool is_percent
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED 
        /// The amount percent or amount in currency of the rate 
        /// </summary>
        [DataMember]
        public decimal amount
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// The amount of the discount in currency
        /// </summary>
        [DataMember]
        public decimal price
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// currency amount
        /// The amount taxes included in the shown rate after the discount
        /// was deducted
        /// </summary>
        [DataMember]
        public decimal taxes
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// float
        /// The total taxes amount not included in the shown rate
        /// and after the discount was deducted. An example for this
        /// could be tourist tax that we need to charge at check-out
        /// </summary>
        [DataMember]
        public decimal taxes_at_checkout
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// float
        /// The total fee amount included in the shown rate after the
        /// discount was deducted.
        /// </summary>
        [DataMember]
        public decimal fees
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED
        /// float
        /// The total fee amount not included in the shown rate
        /// and after the discount was deducted.
        /// </summary>
        [DataMember]
        public decimal fees_at_checkout
        {
            get;
            set;
        }

        /// <summary>
        /// The final price with taxes and fees included in this rate
        /// after the discount was deducted.
        /// </summary>
        [DataMember]
        public decimal final_price
        {
            get;
            set;
        }
    }
}
