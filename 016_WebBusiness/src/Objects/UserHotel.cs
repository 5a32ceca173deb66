/*
 * Links a WSUser to a Hotel, and UserId and HotelId are read from those objects. Create builds a
 * WNHUserHotel when the hotel is a WNHotel, otherwise a plain UserHotel.
 */
using System;
using WebBusiness;

namespace WebBusiness.Objects
{
    public class UserHotel : BaseObject
    {
        public Guid? UserId
        {
            get
            {
                Guid? userId = (WSUser == null) ? null : (Guid?)WSUser.Id;
                return userId;
            }
            // Assigned values are discarded. The id always follows WSUser, so it is null when
            // WSUser is null.
            set
            {
            }
        }

        public Guid? HotelId
        {
            get
            {
                Guid? hotelId = (Hotel == null) ? null : (Guid?)Hotel.Id;
                return hotelId;
            }
            set
            {
            }
        }

        public WSUser WSUser { get; set; }
        public virtual Hotel Hotel { get; set; }

        public static UserHotel Create(WSUser wsuser, Hotel hotel)
        {
            UserHotel uh = null;

            if (hotel is WNHotel)
            {
                uh = new WNHUserHotel();
            }
            else uh = new UserHotel();

            uh.Hotel = hotel;
            uh.WSUser = wsuser;

            return uh;
        }
    }
}
