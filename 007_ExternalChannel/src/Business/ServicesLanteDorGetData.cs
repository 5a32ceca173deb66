using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Carga de datos para mapear un servicio
    /// </summary>
    public class ServicesLanteDorGetData : ServicesGetData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ServicesLanteDorGetData()
        {
        }

        /// <summary>
        /// Carga los datos del servicio del channel que se utilizaran en la pantalla
        /// </summary>
        public override void LoadChannelData()
        {
            CHN_LantedorImportClassifiers oHN_LantedorImportClassifiers = new CHN_LantedorImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, SpecificUrls, DefaultConfigurations, Timeout);
            // On success the classifier's matching members are copied onto this object; on failure
            // the lists stay empty.
            if (oHN_LantedorImportClassifiers.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelServicesRQ))
                DataUtils.ShadowCopy(this, oHN_LantedorImportClassifiers);
        }
    }
}
