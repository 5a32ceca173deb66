using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Carga de datos para mapear un servicio
    /// </summary>
    public class ServicesGuestCentricGetData : ServicesGetData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ServicesGuestCentricGetData()
        {
        }

        /// <summary>
        /// Carga los datos del servicio del channel que se utilizaran en la pantalla
        /// </summary>
        public override void LoadChannelData()
        {
            // GuestCentric also needs ChannelKey besides the user credentials.
            CHN_GuestCentricImportClassifiers oHN_GuestCentricImportClassifiers = new CHN_GuestCentricImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, ChannelKey, SpecificUrls, DefaultConfigurations, Timeout);
            // Results are copied onto this object only when the retrieve succeeds.
            if (oHN_GuestCentricImportClassifiers.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelServicesRQ))
                DataUtils.ShadowCopy(this, oHN_GuestCentricImportClassifiers);
        }
    }
}
