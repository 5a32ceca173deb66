/*
 * Booking source kinds numbered from 0 in order, so Other is 23; inserting a member renumbers
 * later ones.
 */
namespace WSHTML5Support.Models
{
    public enum BookingServiceType { Expedia, Booking, SynXis, BookAssist, WebBooking, EGDS, GuestCentric, Pegasus, Cubilis, TravelClick, SiteMinder, AvailPro, TripAdvisor, OneCloudBookingEngine, RateGain, LanteDor, DBK, EGDSInatel, Idiso, Omnibees, ParityRate, Fastbooking, GenericOTA, Other }
}
