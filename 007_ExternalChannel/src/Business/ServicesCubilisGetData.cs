using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Carga de datos para mapear un servicio
    /// </summary>
    public class ServicesCubilisGetData : ServicesGetData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ServicesCubilisGetData()
        {
        }

        /// <summary>
        /// Carga los datos del servicio del channel que se utilizaran en la pantalla
        /// </summary>
        public override void LoadChannelData()
        {
            // Cubilis receives GetServicesTimeout besides the general Timeout.
            CHN_CubilisImportClassifiers oHN_CubilisImportClassifiers = new CHN_CubilisImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, SpecificUrls, DefaultConfigurations, Timeout, GetServicesTimeout);
            // Results are copied onto this object only when the retrieve succeeds.
            if (oHN_CubilisImportClassifiers.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelServicesRQ))
                DataUtils.ShadowCopy(this, oHN_CubilisImportClassifiers);
        }
    }
}
