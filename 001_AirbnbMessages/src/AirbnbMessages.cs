/*
 * Reads iCalendar text with the DDay.iCal library, expands its events into dated occurrences
 * within a range, and also builds iCalendar text from events held in memory.
 * AirbnbCalendar.GetOccurrences turns the string into a stream, loads it, asks the loaded
 * calendars for occurrences between two dates, and copies the qualifying ones into simple records.
 * MyCalendar collects MyCalendarEvent objects through AddEvent or the Events list. GenerateString
 * then writes them, in list order, as VEVENT blocks inside a single VCALENDAR block. The reading
 * and writing halves share no state.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using GalreNex;

namespace AirbnbMessages
{
	public static class AirbnbCalendar
    {
        /// <summary>
        /// Returns an empty list when nothing qualifies. Start and End keep only the date part of
        /// each occurrence, so any time of day is dropped.
        /// </summary>
        public static List<AirbnbOccurrence> GetOccurrences(string vCalendar, DateTime startDate, DateTime endDate)
        {
            List<AirbnbOccurrence> occurrences = new List<AirbnbOccurrence>();

            using (System.IO.Stream s = GenerateStreamFromString(vCalendar))
            {

                var calendars = DDay.iCal.iCalendar.LoadFromStream(s);


                // The loaded collection is cast to IGetOccurrences so that one call gathers
                // occurrences from every calendar in the text, with recurring events expanded into
                // one entry per instance.
                var occurs = ((DDay.iCal.IGetOccurrences)calendars).GetOccurrences(startDate, endDate);


                // Dates are compared without times. An occurrence returned by the library that
                // starts before startDate's date is skipped even if it runs into the range: a stay
                // from the 3rd to the 8th, queried from the 5th, is left out.
                foreach (var occ in occurs.Where(x => x.Period.StartTime.Date >= startDate.Date))
                {
                    // Occurrences whose source is not a recurring component produce no record.
                    var evt = occ.Source as DDay.iCal.IRecurringComponent;

                    if (evt != null)
                    {
                        occurrences.Add(new AirbnbOccurrence()
                        {
                            Start = occ.Period.StartTime.Date,
                            End = occ.Period.EndTime.Date,
                            Description = evt.Description,                            
                            Summary = evt.Summary,
                            UID = evt.UID
                        });
                    }
                }
            }


            return occurrences;
        }


        /// <summary>
        /// Rewinding to position 0 lets the loader read from the start. The writer is flushed but
        /// not disposed, because disposing it would close the stream; the caller's using block
        /// disposes the stream instead.
        /// </summary>
        private static Stream GenerateStreamFromString(string s)
        {
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }


    }

    /// <summary>
    /// Data for one event written by MyCalendar.GenerateString. Null timestamps, a null organizer
    /// or alarm, and null or empty strings are left out of the output.
    /// </summary>
    public class MyCalendarEvent
    {
        public DateTime EventStartDateTime { get; set; }

        public DateTime EventEndDateTime { get; set; }

        public DateTime? EventTimeStamp { get; set; }

        public DateTime? EventCreatedDateTime { get; set; }

        public DateTime? EventLastModifiedTimeStamp { get; set; }

        public string UID { get; set; }

        public string EventDescription { get; set; }

        public CalendarUser EventOrganizer { get; set; }

        public string EventLocation { get; set; }

        public string EventSummary { get; set; }

        public CalendarAlarm EventAlarm { get; set; }

        public string EventSequence { get; set; }

        public string EventStatus { get; set; }

        public string EventTransparency { get; set; }
    }

    public class MyCalendar
    {

        public string ProductId { get; set; }

        public List<MyCalendarEvent> Events
        {
            get { return this._events; }
            set { this._events = value; }
        }

        /// <summary>
        /// Initialised here so AddEvent and GenerateString work before Events is assigned. Both use
        /// the list directly, so Events must not be set to null.
        /// </summary>
        private List<MyCalendarEvent> _events = new List<MyCalendarEvent>();

        public MyCalendar()
        {
            // The default PRODID can be overwritten. A null or empty value omits the PRODID line.
            this.ProductId = "-//SAMPLEWORKS//PMS Calendar//EN";
        }
    
        public void AddEvent(MyCalendarEvent ev)
        {
            this._events.Add(ev);
        }

        
        /// <summary>
        /// Values are written exactly as stored, one property per AppendLine. Events appear in list
        /// order, and each is closed before the next begins.
        /// </summary>
        public string GenerateString() 
        {
            StringBuilder sb = new StringBuilder();            
            
            sb.AppendLine("BEGIN:VCALENDAR");

            if (!string.IsNullOrEmpty(this.ProductId))
                sb.AppendLine("PRODID:" + this.ProductId);

            sb.AppendLine("VERSION:2.0");

            //Add all events
            foreach (var ev in Events)
            {
                sb.AppendLine("BEGIN:VEVENT");

                // Both bounds are declared as VALUE=DATE. Their text comes from the
                // ToUniversalDateStr extension.
                sb.AppendLine("DTSTART;VALUE=DATE:" + ev.EventStartDateTime.ToUniversalDateStr());

                sb.AppendLine("DTEND;VALUE=DATE:" + ev.EventEndDateTime.ToUniversalDateStr());
                
                if (ev.EventTimeStamp.HasValue)
                    sb.AppendLine("DTSTAMP:" + ev.EventTimeStamp.Value.ToUniversalDateStr());

                if (ev.EventOrganizer != null)
                    sb.AppendLine(ev.EventOrganizer.User("ORGANIZER"));

                if (!string.IsNullOrEmpty(ev.UID))
                    sb.AppendLine("UID:" + ev.UID);

                if (ev.EventCreatedDateTime.HasValue)
                    sb.AppendLine("CREATED:" + ev.EventCreatedDateTime.Value.ToUniversalDateStr());

                
                if (ev.EventLastModifiedTimeStamp.HasValue)
                    sb.AppendLine("LAST-MODIFIED:" + ev.EventLastModifiedTimeStamp.Value.ToUniversalDateStr());

                if (!string.IsNullOrEmpty(ev.EventDescription))
                    sb.AppendLine("DESCRIPTION:" + ev.EventDescription);

                if (!string.IsNullOrEmpty(ev.EventLocation))
                    sb.AppendLine("LOCATION:" + ev.EventLocation);

                if (!string.IsNullOrEmpty(ev.EventSequence))
                    sb.AppendLine("SEQUENCE:" + ev.EventSequence);

                if (!string.IsNullOrEmpty(ev.EventStatus))
                    sb.AppendLine("STATUS:" + ev.EventStatus);

                if (!string.IsNullOrEmpty(ev.EventSummary))
                    sb.AppendLine("SUMMARY:" + ev.EventSummary);

                if (!string.IsNullOrEmpty(ev.EventTransparency))
                    sb.AppendLine("TRANSP:" + ev.EventTransparency);

                //Alarm
                if (ev.EventAlarm != null)
                {
                    sb.AppendLine("BEGIN:VALARM");

                    if (!string.IsNullOrEmpty(ev.EventAlarm.AlarmTrigger))
                        sb.AppendLine("TRIGGER:" + String.Format("-PT{0}M", ev.EventAlarm.AlarmTrigger));

                    if (!string.IsNullOrEmpty(ev.EventAlarm.AlarmRepeat))
                        sb.AppendLine("REPEAT:" + ev.EventAlarm.AlarmRepeat);

                    if (!string.IsNullOrEmpty(ev.EventAlarm.AlarmDuration))
                        sb.AppendLine("DURATION:" + String.Format("PT{0}M", ev.EventAlarm.AlarmDuration));

                    if (!string.IsNullOrEmpty(ev.EventAlarm.AlarmAction))
                        sb.AppendLine("ACTION:" + ev.EventAlarm.AlarmAction);

                    if (!string.IsNullOrEmpty(ev.EventAlarm.AlarmDescription))
                        sb.AppendLine("DESCRIPTION:" + ev.EventAlarm.AlarmDescription);

                    sb.AppendLine("END:VALARM");
                }

                sb.AppendLine("END:VEVENT");
            }
            
            // The closing line is written even when Events is empty, giving a calendar with only
            // its header lines.
            sb.AppendLine("END:VCALENDAR");

            //Return
            return sb.ToString();
        }
    }
}
