/*
 * Checks the Airbnb iCalendar reader and writer. GetOccurrences parses a feed and returns the
 * events that start within a date range, with their fields unfolded and unescaped. The second test
 * writes a calendar with MyCalendar and feeds the output back through GetOccurrences, so the
 * writer and the reader must agree on the format.
 */
using System;
using System.Linq;
using AirbnbMessages;
using Xunit;

namespace Messages.Tests
{
    public class AirbnbCalendarTests
    {
        /// <summary>
        /// Each DESCRIPTION is folded, with its continuation line starting with a space, and \\n in
        /// the C# literal is the iCalendar escape for a newline, so the feed exercises both folding
        /// and escaping.
        /// </summary>
        const string Feed =
            "BEGIN:VCALENDAR\r\nPRODID:-//Channel//Hosting Calendar//EN\r\nVERSION:2.0\r\n" +
            "BEGIN:VEVENT\r\nDTEND;VALUE=DATE:20240305\r\nDTSTART;VALUE=DATE:20240301\r\n" +
            "UID:early@channel.test\r\nDESCRIPTION:CHECKIN: 01/03/2024\\nReservation URL: https\r\n" +
            " ://channel.test/reservation?code=HMOLD1\\nNIGHTS: 4\r\nSUMMARY:Guest One\r\nEND:VEVENT\r\n" +
            "BEGIN:VEVENT\r\nDTEND;VALUE=DATE:20240314\r\nDTSTART;VALUE=DATE:20240310\r\n" +
            "UID:stay@channel.test\r\nDESCRIPTION:CHECKIN: 10/03/2024\\nReservation URL: https\r\n" +
            " ://channel.test/reservation?code=HMABC1\\nNIGHTS: 4\r\nSUMMARY:Guest Two\r\nEND:VEVENT\r\n" +
            "END:VCALENDAR\r\n";

        [Fact]
        public void ReadsTheStaysOfAFeedThatStartInTheRange()
        {
            // The first stay overlaps the range but starts before it, so it is left out.
            var stays = AirbnbCalendar.GetOccurrences(Feed, new DateTime(2024, 3, 3), new DateTime(2024, 3, 31));

            var stay = Assert.Single(stays);
            Assert.Equal(new DateTime(2024, 3, 10), stay.Start);
            Assert.Equal(new DateTime(2024, 3, 14), stay.End);
            Assert.Equal("stay@channel.test", stay.UID);
            Assert.Equal("Guest Two", stay.Summary);
            // Unfolded and unescaped: the code is read from the URL line the way CHN_Airbnb does.
            var url = stay.Description.Split('\n').Single(l => l.StartsWith("Reservation URL"));
            // Splitting the URL line on ':' gives the label, the scheme and the rest; index 2 is
            // the part after the scheme, and the text after '=' is the reservation code.
            Assert.Equal("HMABC1", url.Split(':')[2].Split('=')[1].Trim());
        }

        [Fact]
        public void WritesACalendarThatReadsBackAsTheSameStay()
        {
            var calendar = new MyCalendar();
            calendar.AddEvent(new MyCalendarEvent
            {
                EventStartDateTime = new DateTime(2024, 6, 1),
                EventEndDateTime = new DateTime(2024, 6, 3),
                UID = "block-1",
                EventSummary = "Not available",
                EventOrganizer = new CalendarUser { Name = "Front Desk", Email = "desk@hotel.test" },
                EventAlarm = new CalendarAlarm { AlarmTrigger = "15", AlarmAction = "DISPLAY", AlarmDescription = "Reminder" },
            });

            string text = calendar.GenerateString();

            Assert.Contains("ORGANIZER;CN=Front Desk:mailto:desk@hotel.test", text);
            // The alarm trigger of 15 is written as a negative duration: 15 minutes before the
            // event.
            Assert.Contains("TRIGGER:-PT15M", text);
            // The range spans the event with a month on each side, so exactly one occurrence is
            // expected.
            var stay = Assert.Single(AirbnbCalendar.GetOccurrences(text, new DateTime(2024, 5, 1), new DateTime(2024, 7, 1)));
            Assert.Equal(new DateTime(2024, 6, 1), stay.Start);
            Assert.Equal(new DateTime(2024, 6, 3), stay.End);
            Assert.Equal("block-1", stay.UID);
            Assert.Equal("Not available", stay.Summary);
        }
    }
}
