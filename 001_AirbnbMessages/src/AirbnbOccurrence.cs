using System;

namespace AirbnbMessages
{
    /// <summary>
    /// One stay read from a booking calendar feed; RoomChannelId is set by the caller to the
    /// channel room type whose feed it came from.
    /// </summary>
    public class AirbnbOccurrence
    {
        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public string Description { get; set; }

        public string Summary { get; set; }

        public string UID { get; set; }

        public string RoomChannelId { get; set; }
    }
}
