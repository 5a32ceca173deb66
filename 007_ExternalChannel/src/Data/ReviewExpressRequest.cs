/*
 * Represents one review express request line for a reservation, with guest, stay, locale and
 * processing-state data, and defines how such lines sort. CompareTo orders lines by HotelChannelId
 * first and then by Action, so sorting a list groups lines of the same hotel channel together in
 * action order. The parameterless constructor starts a line as Pending, while the full constructor
 * takes its status from the caller.
 */
using System;

namespace ExternalChannel.Data
{

    /// <summary>
    /// Review Express Request Class
    /// </summary>
    public class ReviewExpressRequest : IComparable<ReviewExpressRequest>
    {
        #region IComparable<ReviewExpressRequest> Members

        /// <summary>
        /// A null HotelChannelId sorts before any value, and two nulls count as equal on that key.
        /// For example, if this has no channel and other has one, the result is -1; with matching
        /// channels, the Actions decide.
        /// </summary>
        public int CompareTo(ReviewExpressRequest other)
        {
            int result = 0;
            // other is dereferenced without a check, so it must not be null.
            if (this.HotelChannelId.HasValue && other.HotelChannelId.HasValue)
            {
                result = ((Guid)this.HotelChannelId).CompareTo((Guid)other.HotelChannelId);
            }
            else if (this.HotelChannelId.HasValue)
                result = 1;
            else if (other.HotelChannelId.HasValue)
                result = -1;

            // Only a tie on the channel falls through to Action, whose enum comparison uses the
            // underlying numeric values.
            if (result == 0)
            {
                return this.Action.CompareTo(other.Action);
            }

            return result;
        }

        #endregion

        public ReviewExpressRequest()
        {
            // All other properties keep their type defaults, so HotelChannelId is null and sorts
            // first.
            RequestStatus = EReviewExpressStatus.Pending;
        }

        public ReviewExpressRequest(Guid lineRequestId,
         string requestId,
         Guid? hotelChannelId,
         DateTime requestDate,
         string reservationCode,
         string reservationIdentifier,
         EReviewExpressAction action,
         EReviewExpressReservationType reservationType,
         string guestEmail,
         DateTime stardDate,
         DateTime endDate,
         string country,
         string language,
         EReviewExpressStatus requestStatus,
         DateTime? requestDoing,
         DateTime? requestDone,
         string channelResponse
          )
        {
            this.LineRequestId = lineRequestId;
            this.RequestId = requestId;
            this.HotelChannelId = hotelChannelId;
            this.RequestDate = requestDate;
            this.ReservationCode = reservationCode;
            this.ReservationIdentifier = reservationIdentifier;
            this.Action = action;
            this.ReservationType = reservationType;
            this.GuestEmail = guestEmail;
            this.StardDate = stardDate;
            this.EndDate = endDate;
            this.Country = country;
            // Taken as given, so a request rebuilt from stored data keeps its saved status instead
            // of resetting to Pending.
            this.RequestStatus = requestStatus;
            this.RequestDoing = requestDoing;
            this.RequestDone = requestDone;
            this.ChannelResponse = channelResponse;
            this.Language = language;
        }

        public Guid LineRequestId { get; set; }

        public string RequestId { get; set; }

        /// <summary>
        /// Nullable, and its null or non-null state drives the first step of CompareTo.
        /// </summary>
        public Guid? HotelChannelId { get; set; }

        public DateTime RequestDate { get; set; }

        public string ReservationCode { get; set; }
        public string ReservationIdentifier { get; set; }
        public EReviewExpressAction Action { get; set; }

        public EReviewExpressReservationType ReservationType { get; set; }

        public string GuestEmail { get; set; }
        public DateTime StardDate { get; set; }

        public DateTime EndDate { get; set; }

        public string Country { get; set; }
        public string Language { get; set; }

        public EReviewExpressStatus RequestStatus { get; set; }
        public string ChannelResponse { get; set; }
        public DateTime? RequestDone { get; set; }

        public DateTime? RequestDoing { get; set; }
    }
}
