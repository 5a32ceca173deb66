/*
 * Appends AvailPro services to ChannelServicesList for the service-mapping screen. The importer
 * takes its timeout from the channel type's default configuration, not from the Timeout property,
 * and the base class's servicesList path is not used.
 */
using System.Collections.Generic;
using ExternalChannel.Data;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Carga de datos para mapear un servicio
    /// </summary>
    public class ServicesAvailProGetData : ServicesGetData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ServicesAvailProGetData()
        {
        }

        /// <summary>
        /// Carga los datos del servicio del channel que se utilizaran en la pantalla
        /// </summary>
        public override void LoadChannelData()
        {
            ChannelConfigurationDefault defaults = ChannelConfigurationDefault.GetConfigurationByChannelType(ChannelType);
            CHN_AvailProImportClassifiers oHN_AvailProImportClassifiers = new CHN_AvailProImportClassifiers(defaults, ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, SpecificUrls, defaults.TimeOutGetClassifiers);
            if (oHN_AvailProImportClassifiers.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelServicesRQ))
            {
                // Keys are stored as strings and labels get the key in brackets, so service 7
                // named Breakfast becomes "Breakfast (7)"; a failed request adds nothing.
                foreach (DropDownElement oChannelService in oHN_AvailProImportClassifiers.ChannelServicesList)
                {
                    (this.ChannelServicesList as List<DropDownElement>).Add(new DropDownElement
                    {
                        Key = oChannelService.Key.ToString(),
                        Value = oChannelService.Value + " (" + oChannelService.Key.ToString() + ")"
                    });
                }
            }
        }
    }
}
