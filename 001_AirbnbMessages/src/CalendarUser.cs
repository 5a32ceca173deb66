namespace AirbnbMessages
{
    /// <summary>
    /// A calendar user (organizer or attendee) of a calendar event.
    /// </summary>
    public class CalendarUser
    {
        public string Name { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// The calendar line for this user under the given property, for example
        /// ORGANIZER;CN=Name:mailto:email.
        /// </summary>
        public string User(string property)
        {
            string line = property;
            if (!string.IsNullOrEmpty(this.Name))
                line += ";CN=" + this.Name;
            return line + ":mailto:" + this.Email;
        }
    }
}
