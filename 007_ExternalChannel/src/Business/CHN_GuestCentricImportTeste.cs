/*
 * Variant of the GuestCentric import whose communication user and password come from its
 * constructor arguments; the two overrides hand them back in place of the base values.
 */
using System;
namespace ExternalChannel.Business
{
    using System;

    using ExternalChannel.Data;

    public class CHN_GuestCentricImportTeste : CHN_GuestCentricImport
    {
        #region Constructor

        public CHN_GuestCentricImportTeste(ExternalChannel.Data.HotelChannel hotel, ExternalChannel.Data.ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string communicationUser, string communicationPassword, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
            // Stored as given; null or empty values are not replaced.
            this.CommunicationUser = communicationUser;
            this.CommunicationPassword = communicationPassword;
        }

        #endregion

        #region Atributos e Propriedades Protegidas

        protected string CommunicationUser { get; set; }
        protected string CommunicationPassword { get; set; }

        #endregion

        #region Métodos Protegidos

        /// <summary>
        /// Returns the constructor's user, so this class's credentials override whatever the base
        /// would supply.
        /// </summary>
        protected override string GetComunicationUser()
        {
            return CommunicationUser;
        }

        protected override string GetComunicationPassword()
        {
            return CommunicationPassword;
        }

        #endregion
    }
}
