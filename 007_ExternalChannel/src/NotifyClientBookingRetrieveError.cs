/*
 * Holds a DateTime named LastOK and a notification-sent flag, both freely settable.
 */
using System;

namespace ExternalChannel
{
    public class NotifyClientBookingRetrieveError
    {
        public DateTime LastOK { get; set; }
        public bool NotificationSended { get; set; }
    }
}
