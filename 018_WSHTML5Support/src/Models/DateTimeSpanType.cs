/*
 * A Start and an End date, plus a Duration kept as a string.
 */
namespace WSHTML5Support.Models
{
    public partial class DateTimeSpanType
    {
        public System.DateTime Start { get; set; }

        public System.DateTime End { get; set; }

        public string Duration { get; set; }
    }
}
