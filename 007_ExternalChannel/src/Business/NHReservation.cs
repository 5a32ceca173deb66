/*
 * Bundles a reservation, a modification and a cancellation request with an integer pair; the
 * constructor only assigns its four arguments, so any of the three request objects may be null and
 * nothing is validated.
 */
using DataObjects;
using ExternalChannel.Data;
using ExternalChannel.DralaTec;
using System.Collections.Generic;

namespace ExternalChannel.Business
{
    public class NHReservation
    {
        public RqGroupReservation Reservation { get; set; }
        public RqGroupReservation Modify { get; set; }
        public RqGroupCancelation Cancelation { get; set; }

        public KeyValuePair<int, int> OriginalReservation { get; set; }

        public NHReservation(RqGroupReservation modify, RqGroupReservation reservation, RqGroupCancelation cancelation, KeyValuePair<int, int> originalReservation)
        {
            Modify = modify;
            Reservation = reservation;
            Cancelation = cancelation;
            OriginalReservation = originalReservation;
        }
    }
}
