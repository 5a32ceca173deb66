using ExternalChannel.Data;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Carga de datos para mapear un servicio
    /// </summary>
    public class ServicesGenericGetData : ServicesGetData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ServicesGenericGetData()
        {
        }

        /// <summary>
        /// Carga los datos del servicio del channel que se utilizaran en la pantalla
        /// </summary>
        public override void LoadChannelData()
        {
            // Services are taken from stored data for the channel type instead of a remote call.
            servicesList = GenericChannelService.GetAllByChannelType(ChannelType);
            // Must follow the assignment, since the base method reads servicesList.
            base.LoadChannelData();
        }
    }
}
