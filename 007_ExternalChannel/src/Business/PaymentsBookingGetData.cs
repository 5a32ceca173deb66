/*
 * Loads the channel-side list for payment mapping through the Booking classifier client, which is
 * built without a channel key. SpecificPaymentMappingType picks the source: the room-type list or
 * a deduplicated rate list from a single ChannelRoomRateRQ request, or else the generic payments
 * for ChannelType followed by the base LoadChannelData. The Cloud and HTML5 subclasses inherit
 * this and replace only LoadPMSData.
 */
using ExternalChannel.Data;
using ExternalChannelsCommon;
using System.Collections.Generic;
using System.Linq;

namespace ExternalChannel.Business
{
    public class PaymentsBookingGetData : PaymentsGetData
    {
        public PaymentsBookingGetData() : base() { }

        public override void LoadChannelData()
        {
            if (SpecificPaymentMappingType == ESpecificPaymentMappingType.ChannelRoomType)
            {
                CHN_BookingImportClassifiers generatedServices = new CHN_BookingImportClassifiers(
                    ChannelUserCommunication,
                    ChannelPassCommunication,
                    ChannelHotelCode,
                    ChannelEndPoint,
                    SpecificUrls,
                    DefaultConfigurations,
                    Timeout);
                // If ClassifiersRetrieve returns false, nothing is assigned, and any earlier
                // ChannelPaymentsList stays in place.
                if (generatedServices.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    ChannelPaymentsList = generatedServices.ChannelRoomTypeList;
            }
            else if (SpecificPaymentMappingType == ESpecificPaymentMappingType.ChannelRate)
            {
                CHN_BookingImportClassifiers generatedServices = new CHN_BookingImportClassifiers(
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
                    // Distinct with the ByKey comparer keeps first occurrences in source order, so
                    // rates A, B, A, where the comparer treats the two A entries as equal, become
                    // two elements, A and B, with the first A's Value.
                    foreach (DropDownChild ddc in generatedServices.ChannelPriceRateList.Cast<DropDownChild>().Distinct(DropDownChildEqualComparer.ByKey))
                        rates.Add(new DropDownElement() { Key = ddc.Key, Value = ddc.Value });
                    ChannelPaymentsList = rates;
                }
            }
            else
            {
                // paymentsList is assigned before the base call, so the base method runs with this
                // channel type's generic payments already in the field.
                paymentsList = GenericChannelPayment.GetAllByChannelType(ChannelType);
                base.LoadChannelData();
            }
        }
    }

    public class PaymentsBookingGetDataCloud : PaymentsBookingGetData
    {
        /// <summary>
        /// No constructor is declared, so the implicit parameterless one chains to
        /// PaymentsBookingGetData().
        /// </summary>
        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }


    public class PaymentsBookingGetDataHTML5 : PaymentsBookingGetData
    {
        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
}
