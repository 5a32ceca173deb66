// Stand-in for the DDay.iCal library (iCalendar, RFC 5545), which NuGet does not serve.
// It holds only what AirbnbMessages calls: loading calendars from a stream and listing the
// occurrences of their events (VEVENT: DTSTART, DTEND, DURATION, RRULE with FREQ, INTERVAL,
// COUNT and UNTIL; SUMMARY, DESCRIPTION, UID) within a date range.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DDay.iCal
{
    public interface IDateTime
    {
        DateTime Value { get; }
        DateTime Date { get; }
    }

    public class iCalDateTime : IDateTime
    {
        public iCalDateTime(DateTime value) { Value = value; }
        public DateTime Value { get; private set; }
        public DateTime Date { get { return Value.Date; } }
    }

    public interface IPeriod
    {
        IDateTime StartTime { get; }
        IDateTime EndTime { get; }
    }

    public class Period : IPeriod
    {
        public Period(DateTime start, DateTime end) { StartTime = new iCalDateTime(start); EndTime = new iCalDateTime(end); }
        public IDateTime StartTime { get; private set; }
        public IDateTime EndTime { get; private set; }
    }

    public interface IRecurrable { }

    public interface IRecurringComponent : IRecurrable
    {
        string Summary { get; }
        string Description { get; }
        string UID { get; }
    }

    public struct Occurrence
    {
        public Occurrence(IRecurrable source, IPeriod period) { Source = source; Period = period; }
        public IRecurrable Source;
        public IPeriod Period;
    }

    public interface IGetOccurrences
    {
        IList<Occurrence> GetOccurrences(DateTime startTime, DateTime endTime);
    }

    public interface IICalendarCollection : IList<iCalendar>, IGetOccurrences { }

    public class iCalendarCollection : List<iCalendar>, IICalendarCollection
    {
        public IList<Occurrence> GetOccurrences(DateTime startTime, DateTime endTime)
        {
            return this.SelectMany(c => c.GetOccurrences(startTime, endTime)).OrderBy(o => o.Period.StartTime.Value).ToList();
        }
    }

    public class Event : IRecurringComponent
    {
        public string Summary { get; set; }
        public string Description { get; set; }
        public string UID { get; set; }
        public DateTime Start { get; set; }
        public DateTime? End { get; set; }
        public TimeSpan? Duration { get; set; }
        public bool IsAllDay { get; set; }
        public string RRule { get; set; }

        /// <summary>Each repeat's start, from DTSTART and RRULE, up to (and including) until.</summary>
        IEnumerable<DateTime> Starts(DateTime until)
        {
            if (string.IsNullOrEmpty(RRule)) { yield return Start; yield break; }
            // Only FREQ, INTERVAL, COUNT and UNTIL are read; BYDAY, BYMONTH and the other BY parts
            // are ignored in this stub, unlike DDay.iCal, which applies them when it expands a
            // rule.
            var parts = RRule.Split(';').Select(p => p.Split('=')).Where(p => p.Length == 2)
                .ToDictionary(p => p[0].ToUpperInvariant(), p => p[1]);
            string freq; parts.TryGetValue("FREQ", out freq);
            int interval = parts.ContainsKey("INTERVAL") ? int.Parse(parts["INTERVAL"]) : 1;
            int? count = parts.ContainsKey("COUNT") ? int.Parse(parts["COUNT"]) : (int?)null;
            DateTime last = parts.ContainsKey("UNTIL") ? iCalendar.ParseDate(parts["UNTIL"]) : DateTime.MaxValue;
            for (int n = 0; count == null || n < count.Value; n++)
            {
                DateTime s;
                switch ((freq ?? string.Empty).ToUpperInvariant())
                {
                    case "DAILY": s = Start.AddDays(n * interval); break;
                    case "WEEKLY": s = Start.AddDays(7 * n * interval); break;
                    case "MONTHLY": s = Start.AddMonths(n * interval); break;
                    case "YEARLY": s = Start.AddYears(n * interval); break;
                    // HOURLY, MINUTELY and SECONDLY give only the first start in this stub, while
                    // DDay.iCal repeats them as RFC 5545 defines.
                    default: yield return Start; yield break;
                }
                if (s > last || s > until) yield break;
                yield return s;
            }
        }

        internal IEnumerable<Occurrence> GetOccurrences(DateTime startTime, DateTime endTime)
        {
            TimeSpan length = End.HasValue ? End.Value - Start : Duration ?? (IsAllDay ? TimeSpan.FromDays(1) : TimeSpan.Zero);
            foreach (DateTime s in Starts(endTime))
            {
                DateTime e = s + length;
                // An occurrence is listed when its period overlaps the range.
                if (s <= endTime && (e > startTime || s >= startTime))
                    yield return new Occurrence(this, new Period(s, e));
            }
        }
    }

    public class iCalendar : IGetOccurrences
    {
        public iCalendar() { Events = new List<Event>(); }

        public IList<Event> Events { get; private set; }

        public IList<Occurrence> GetOccurrences(DateTime startTime, DateTime endTime)
        {
            return Events.SelectMany(e => e.GetOccurrences(startTime, endTime)).OrderBy(o => o.Period.StartTime.Value).ToList();
        }

        public static IICalendarCollection LoadFromStream(Stream s)
        {
            var calendars = new iCalendarCollection();
            string text = new StreamReader(s, Encoding.UTF8).ReadToEnd();
            // Unfold: a line that starts with a space or tab continues the previous one.
            text = text.Replace("\r\n", "\n").Replace("\n ", string.Empty).Replace("\n\t", string.Empty);
            iCalendar calendar = null;
            Event evt = null;
            int nested = 0;
            foreach (string line in text.Split('\n'))
            {
                int colon = line.IndexOf(':');
                if (colon < 0) continue;
                string[] head = line.Substring(0, colon).Split(';');
                string name = head[0].Trim().ToUpperInvariant();
                string value = line.Substring(colon + 1).TrimEnd('\r');
                if (name == "BEGIN")
                {
                    string what = value.Trim().ToUpperInvariant();
                    if (what == "VCALENDAR") { calendar = new iCalendar(); calendars.Add(calendar); }
                    else if (what == "VEVENT" && calendar != null && evt == null) { evt = new Event(); calendar.Events.Add(evt); }
                    else if (evt != null) nested++;
                    continue;
                }
                if (name == "END")
                {
                    string what = value.Trim().ToUpperInvariant();
                    if (nested > 0) nested--;
                    else if (what == "VEVENT") evt = null;
                    else if (what == "VCALENDAR") calendar = null;
                    continue;
                }
                if (evt == null || nested > 0) continue;
                // EXDATE, RDATE and the TZID parameter are dropped in this stub, so no dates are
                // excluded or added and times are read without their zone, unlike DDay.iCal.
                switch (name)
                {
                    case "DTSTART":
                        evt.Start = ParseDate(value);
                        evt.IsAllDay = head.Any(p => p.Trim().ToUpperInvariant() == "VALUE=DATE") || value.Trim().Length == 8;
                        break;
                    case "DTEND": evt.End = ParseDate(value); break;
                    case "DURATION": evt.Duration = System.Xml.XmlConvert.ToTimeSpan(value.Trim()); break;
                    case "RRULE": evt.RRule = value.Trim(); break;
                    case "SUMMARY": evt.Summary = Unescape(value); break;
                    case "DESCRIPTION": evt.Description = Unescape(value); break;
                    case "UID": evt.UID = value.Trim(); break;
                }
            }
            return calendars;
        }

        internal static DateTime ParseDate(string value)
        {
            value = value.Trim();
            if (value.Length == 8)
                return DateTime.ParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture);
            if (value.EndsWith("Z"))
                return DateTime.ParseExact(value, "yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            return DateTime.ParseExact(value, "yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture);
        }

        static string Unescape(string value)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == '\\' && i + 1 < value.Length)
                {
                    char n = value[++i];
                    sb.Append(n == 'n' || n == 'N' ? '\n' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
