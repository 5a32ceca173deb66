/*
 * Loads the channel-side entries for payment mapping from the Lantedor classifier client, which is
 * built from the inherited user, password, hotel code, endpoint, URL, configuration and timeout
 * settings. Room-type mapping uses the room types from a ChannelRoomRateRQ request. Rate mapping
 * deduplicates that request's rates and copies them into new drop-down elements. Any other mapping
 * type falls back to the generic payments for ChannelType and the base LoadChannelData. Two
 * subclasses reuse this and change only where LoadPMSData reads from.
 */
using ExternalChannel.Data;
using ExternalChannelsCommon;
using System.Collections.Generic;
using System.Linq;

namespace ExternalChannel.Business
{
    public class PaymentsLanteDorGetData : PaymentsGetData
    {
        public PaymentsLanteDorGetData() : base() { }

        public override void LoadChannelData()
        {
            if (SpecificPaymentMappingType == ESpecificPaymentMappingType.ChannelRoomType)
            {
                CHN_LantedorImportClassifiers generatedServices = new CHN_LantedorImportClassifiers(
                    ChannelUserCommunication,
                    ChannelPassCommunication,
                    ChannelHotelCode,
                    ChannelEndPoint,
                    SpecificUrls,
                    DefaultConfigurations,
                    Timeout);
                // A false result from ClassifiersRetrieve skips the assignment, so
                // ChannelPaymentsList keeps its previous value.
                if (generatedServices.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    ChannelPaymentsList = generatedServices.ChannelRoomTypeList;
            }
            else if (SpecificPaymentMappingType == ESpecificPaymentMappingType.ChannelRate)
            {
                CHN_LantedorImportClassifiers generatedServices = new CHN_LantedorImportClassifiers(
                    ChannelUserCommunication,
                    ChannelPassCommunication,
                    ChannelHotelCode,
                    ChannelEndPoint,
                    SpecificUrls,
                    DefaultConfigurations,
                    Timeout);
                if (generatedServices.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    List<DropDownElement> rates = new List<DropDownElement>();
                    // The new DropDownElement objects hold only Key and Value, so no other data on
                    // a DropDownChild is carried over. Among entries the ByKey comparer treats as
                    // equal, only the first is kept.
                    foreach (DropDownChild ddc in generatedServices.ChannelPriceRateList.Cast<DropDownChild>().Distinct(DropDownChildEqualComparer.ByKey))
                        rates.Add(new DropDownElement() { Key = ddc.Key, Value = ddc.Value });
                    ChannelPaymentsList = rates;
                }
            }
            else
            {
                // paymentsList is set before the base call, so the base loader runs with this
                // channel type's generic payments already assigned.
                paymentsList = GenericChannelPayment.GetAllByChannelType(ChannelType);
                base.LoadChannelData();
            }
        }
    }

    /// <summary>
    /// This derives from PaymentsLanteDorGetData, so its LoadChannelData is the LanteDor
    /// override above. LoadPMSData uses the cloud source.
    /// </summary>
    public class PaymentsLanteDorGetDataCloud : PaymentsLanteDorGetData
    {
        public PaymentsLanteDorGetDataCloud() : base() { }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }

    /// <summary>
    /// This also derives from PaymentsLanteDorGetData, so the LanteDor LoadChannelData
    /// above is used. LoadPMSData uses the HTML5 source.
    /// </summary>
    public class PaymentsLanteDorGetDataHTML5 : PaymentsLanteDorGetData
    {
        public PaymentsLanteDorGetDataHTML5() : base() { }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
}
