namespace AirbnbMessages
{
    /// <summary>
    /// The alarm of a calendar event; trigger and duration are in minutes.
    /// </summary>
    public class CalendarAlarm
    {
        public string AlarmTrigger { get; set; }

        public string AlarmRepeat { get; set; }

        public string AlarmDuration { get; set; }

        public string AlarmAction { get; set; }

        public string AlarmDescription { get; set; }
    }
}
