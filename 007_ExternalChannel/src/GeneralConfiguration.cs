using System;
using ExternalChannelsCommon;

namespace ExternalChannel
{
    /// <summary>
    /// Configurações gerais do sistema.
    /// </summary>
    public static class GeneralConfiguration
    {
        private static string _wnhOracleConnectionString;
        private static string _urlWSServer;
        /// <summary>
        /// Initial value of 60000. In the same unit as CloudTimeout, which has the same default.
        /// That is presumably milliseconds, whereas WSAsyncTimeOut is documented in seconds.
        /// </summary>
        private static int _wsAlmeVoTimeOut = 60000;
        private static string _oracleFullName;
        private static int _cloudTimeout = 60000;

        /// <summary>
        /// String de conexão do banco Oracle.
        /// </summary>
        public static string WNHOracleConnectionString
        {
            get
            {
                return _wnhOracleConnectionString;
            }
            set
            {
                _wnhOracleConnectionString = value;
            }
        }

        /// <summary>
        /// Url do servidor de WS.
        /// </summary>
        public static string URLWSServer
        {
            get
            {
                return _urlWSServer;
            }
            set
            {
                _urlWSServer = value;
            }
        }

        /// <summary>
        /// Tempo limite de espera para o serviço de registrar Hotel.
        /// </summary>
        public static int WSAlmeVoTimeOut
        {
            get
            {
                return _wsAlmeVoTimeOut;
            }
            set
            {
                _wsAlmeVoTimeOut = value;
            }
        }

        /// <summary>
        /// Tempo de espera, em segundos, para o serviço assíncrono da Cloud. Nas cloudfichas assíncronas usa como parametro o tempo de renovação da sessão.
        /// </summary>
        public static int WSAsyncTimeOut { get; set; }

        /// <summary>
        /// Quantidade padrão para a solicitação do serviço de Disponibilidade Assíncrona.
        /// </summary>
        public static int WSAsyncQuantity { get; set; }

        /// <summary>
        /// Descrição da WConnection do Oracle.
        /// </summary>
        public static string OracleFullName
        {
            get
            {
                return _oracleFullName;
            }
            set
            {
                _oracleFullName = value;
            }
        }

        /// <summary>
        /// Quantidade de dias para exportação de tarifas e disponibilidade ( default = 365)
        /// </summary>
        public static double DaysToExport { get; set; }

        /// <summary>
        /// Quantidade de dias para importação de reservas dos canais intercambiados.
        /// </summary>
        public static double DaysToReservationImport { get; set; }



        /// <summary>
        /// Chave pública utilizada nos webservices
        /// </summary>
        public static string WSPublicKey { get; set; }


        public static string LoadFile { get; set; }

        /// <summary>
        /// Timeout da Cloud
        /// </summary>
        public static int CloudTimeout
        {
            get
            {
                return _cloudTimeout;
            }
            set
            {
                _cloudTimeout = value;
            }
        }

        /// <summary>
        /// Turbina uma URL para acesso a um serviço da Cloud.
        /// </summary>
        /// <param name="url">Dados de Acesso do Context</param>
        /// <param name="parameters">Parâmetros originais</param>
        /// <returns>Nova URL</returns>
        public static string OneCloudUrl(string url, string parameters)
        {
            // The constructor throws for a null or relative URL, so the caller must pass an
            // absolute address.
            var uri = new Uri(url);
            string host = uri.Host;

            if (host.ToUpper() == "LOCALHOST")
                host = ExternalHostChangeLocalHost;

            string newUrl = uri.Scheme + "://" + host + "/" + OneCloudUrlBuilder +
                            (!string.IsNullOrEmpty(parameters) ? "?" + parameters : string.Empty);

            return newUrl;
        }
        /// <summary>
        /// Path segment that OneCloudUrl places directly after the host. It is used as given, so it
        /// must not begin with "/" or it will produce a double slash.
        /// </summary>
        private static string _oneCloudUrlBuilder = "OneCloudBookingEngine";
        public static string OneCloudUrlBuilder { get { return _oneCloudUrlBuilder; } set { _oneCloudUrlBuilder = value; } }

        /// <summary>
        /// Subistituição de host LOCALHOST pelo Host Publico
        /// </summary>
        public static string ExternalHostChangeLocalHost { get; set; }

        /// <summary>
        /// Tempo de keep alive em segundos 0 = 180sec = 3min
        /// </summary>
        public static int ConnectionKeepAliveTime { get; set; }

        /// <summary>
        /// Chave pública utilizada para criptografar todos os acessos externos ao sistema
        /// </summary>
        public static string CloudPublicKey { get; set; }

        /// <summary>
        /// Chave publica utilizada no login do review uma vez já logado redireciona para review express.
        /// </summary>
        public static string TripAdvisorReviewExpressKey { get; set; }

        /// <summary>
        /// e-mail para receber copia de mensagens de troca de mensagem com a Expedia
        /// </summary>
        public static string ExpediaEmailCopy { get; set; }

        /// <summary>
        /// e-mail para receber copia de mensagens de troca de mensagem com a Booking.com
        /// </summary>
        public static string BookingEmailCopy { get; set; }

        /// <summary>
        /// e-mail para receber copia de mensagens de troca de mensagem com a SynXis
        /// </summary>
        public static string SynXisEmailCopy { get; set; }

        /// <summary>
        /// e-mail para receber copia de mensagens de troca de mensagem com a BookAssist
        /// </summary>
        public static string BookAssistEmailCopy { get; set; }

        /// <summary>
        /// e-mail para receber copia de mensagens de troca de mensagem com a WebBooking
        /// </summary>
        public static string WebBookingEmailCopy { get; set; }

        /// <summary>
        /// e-mail para receber copia de mensagens de troca de mensagem com a Agently GeoSell = EGDS
        /// </summary>
        public static string EGDSEmailCopy { get; set; }

        /// <summary>
        /// e-mail para receber copia de mensagens de troca de mensagem com a GuestCentric
        /// </summary>
        public static string GuestCentricEmailCopy { get; set; }

        /// <summary>
        /// e-mail para receber copia de mensagens de troca de mensagem com a Pegasus PMS
        /// </summary>
        public static string PegasusEmailCopy { get; set; }

        /// <summary>
        /// e-mail para receber copia de mensagens de troca de mensagem com a Cubilis PMS
        /// </summary>
        public static string CubilisEmailCopy { get; set; }

        /// <summary>
        /// Obtém o e-mail de cópia conforme o canal.
        /// </summary>
        /// <param name="channelType">Tipo do canal.</param>
        /// <returns>Endereço de e-mail.</returns>
        public static string GetEmailCopy(EChannelType? channelType)
        {
            // Starts empty, not null, so a channel with no configured copy address falls through
            // to the hotel copy below.
            string email = string.Empty;

            // A null channel, or a channel with no case below, leaves email empty, so only the
            // hotel copy address is used.
            if (channelType != null)
            {
                switch (channelType)
                {
                    // Every channel maps to a single address string. Several recipients can be
                    // given in one setting, separated by ";", in the same way as the hotel copy is
                    // appended.
                    case EChannelType.Expedia:
                        email = ExpediaEmailCopy;
                        break;
                    case EChannelType.Booking:
                        email = BookingEmailCopy;
                        break;
                    case EChannelType.SynXis:
                        email = SynXisEmailCopy;
                        break;
                    case EChannelType.BookAssist:
                        email = BookAssistEmailCopy;
                        break;
                    case EChannelType.WebBooking:
                        email = WebBookingEmailCopy;
                        break;
                    case EChannelType.EGDS:
                        email = EGDSEmailCopy;
                        break;
                    case EChannelType.GuestCentric:
                        email = GuestCentricEmailCopy;
                        break;
                    case EChannelType.Pegasus:
                        email = PegasusEmailCopy;
                        break;
                    case EChannelType.Cubilis:
                        email = CubilisEmailCopy;
                        break;
                }
            }

            // Todas as mensagens (entrada ou saída) da 1Cloud vão para cópia,
            // independente do campo ter sido preenchido.
            email = (!string.IsNullOrEmpty(email))
                ? email + (!string.IsNullOrEmpty(WNHCommon.GeneralConfiguration.HotelEmailCopy) ? ";" + WNHCommon.GeneralConfiguration.HotelEmailCopy : string.Empty)
                : WNHCommon.GeneralConfiguration.HotelEmailCopy;

            return email;
        }
    }
}
