/*
 * Plain data holder: a date, room and rate strings, optional PMS quantity and close values, and a
 * Used flag.
 */
namespace ExternalChannel.Data
{
    using DataObjects;
    using System;
    public class SynXisSendAvailabilityClose
    {
        public DateTime Date { get; set; }
        public int? PMSQuantity { get; set; }
        public bool? PMSClose { get; set; }
        public bool Used { get; set; }
        public string Room { get; set; }
        public string Rate { get; set; }
    }
}
