namespace WNHCommon
{
    /// <summary>
    /// Configurações gerais partilhadas: o endereço de cópia dos e-mails de hotel, que
    /// ExternalChannel.GeneralConfiguration junta às cópias de cada canal.
    /// </summary>
    public static class GeneralConfiguration
    {
        private static string _hotelEmailCopy;

        /// <summary>
        /// E-mail do banco de hotéis para envio de cópias.
        /// </summary>
        public static string HotelEmailCopy
        {
            get
            {
                return _hotelEmailCopy;
            }
            set
            {
                _hotelEmailCopy = value;
            }
        }
    }
}
