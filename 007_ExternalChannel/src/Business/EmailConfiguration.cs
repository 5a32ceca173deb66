namespace ExternalChannel.Business
{
    /// <summary>
    /// The mail account the service sends from, set once from its settings
    /// (ExternalChannelCommunication.SetEmailConfigurations) and read by Emails.Email for every mail.
    /// </summary>
    public static class EmailConfiguration
    {
        /// <summary>
        /// The sender's address.
        /// </summary>
        public static string Account { get; set; }

        public static string User { get; set; }

        public static string Password { get; set; }

        /// <summary>
        /// The SMTP server's host.
        /// </summary>
        public static string Server { get; set; }

        public static bool SmtpSSL { get; set; }

        /// <summary>
        /// In seconds.
        /// </summary>
        public static int ConnTimeOut { get; set; }

        public static int SmtpPort { get; set; }

        /// <summary>
        /// CDO's sendusing: 1 drops the mail in the pickup folder, 2 sends it over the network.
        /// </summary>
        public static int CdoSendUsingPort { get; set; }

        /// <summary>
        /// CDO's smtpauthenticate: 1 logs in with User and Password, 0 sends anonymously.
        /// </summary>
        public static int CdoBasic { get; set; }

        /// <summary>
        /// Base address of the web pages that mails link to.
        /// </summary>
        public static string UrlBase { get; set; }
    }
}
