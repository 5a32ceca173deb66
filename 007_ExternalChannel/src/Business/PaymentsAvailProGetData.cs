using ExternalChannel.Data;
using ExternalChannelsCommon;
using System.Collections.Generic;
using System.Linq;

namespace ExternalChannel.Business
{
    public class PaymentsAvailProGetData : PaymentsGetData
    {
        public PaymentsAvailProGetData() : base() { }

        /// <summary>
        /// Same branching as the other channels: room types and rate codes are fetched from the
        /// channel, and any other mapping type uses the stored generic payments.
        /// </summary>
        public override void LoadChannelData()
        {
            if (SpecificPaymentMappingType == ESpecificPaymentMappingType.ChannelRoomType)
            {
                CHN_AvailProImportClassifiers generatedServices = new CHN_AvailProImportClassifiers(
                    DefaultConfigurations,
                    ChannelUserCommunication,
                    ChannelPassCommunication,
                    ChannelHotelCode,
                    ChannelEndPoint,
                    SpecificUrls,
                    Timeout);
                // On a failed retrieve ChannelPaymentsList keeps what it held.
                if (generatedServices.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    ChannelPaymentsList = generatedServices.ChannelRoomTypeList;
            }
            else if (SpecificPaymentMappingType == ESpecificPaymentMappingType.ChannelRate)
            {
                CHN_AvailProImportClassifiers generatedServices = new CHN_AvailProImportClassifiers(
                    DefaultConfigurations,
                    ChannelUserCommunication,
                    ChannelPassCommunication,
                    ChannelHotelCode,
                    ChannelEndPoint,
                    SpecificUrls,
                    Timeout);
                if (generatedServices.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    List<DropDownElement> rates = new List<DropDownElement>();
                    // A rate listed under several room types appears once, with its first value.
                    foreach (DropDownChild ddc in generatedServices.ChannelPriceRateList.Cast<DropDownChild>().Distinct(DropDownChildEqualComparer.ByKey))
                        rates.Add(new DropDownElement() { Key = ddc.Key, Value = ddc.Value });
                    ChannelPaymentsList = rates;
                }
            }
            else
            {
                // paymentsList has to be set before base.LoadChannelData runs.
                paymentsList = GenericChannelPayment.GetAllByChannelType(ChannelType);
                base.LoadChannelData();
            }
        }
    }
}
