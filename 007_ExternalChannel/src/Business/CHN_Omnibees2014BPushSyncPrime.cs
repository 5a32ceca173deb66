namespace ExternalChannel.Business
{
    using ExternalChannel.Data;
    using OmnibeesMessages2014B.com.omnibees.pmscert;
    using System;

    /// <summary>
    /// Classe responsável pela exportação de reservas via push
    /// </summary>
    public class CHN_Omnibees2014BPushSyncPrime : CHN_Omnibees2014BPushSync
    {
        /// <summary>
        /// Construtor da classe CHN_Omnibees2014BPushSyncPrime
        /// </summary>
        /// <param name="hotel">Informação do Canal</param>
        /// <param name="dateTimeNow">Data/Hora do servidor</param>
        /// <param name="lblVersion">Versão</param>
        /// <param name="version">Versão</param>
        public CHN_Omnibees2014BPushSyncPrime(ExternalChannel.Data.HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        { }
    }
}
