/*
 * Loads the channel-side list for payment mapping through the Fastbooking classifier client, which
 * also receives FastbookingExportType. The export type is set at construction, but LoadChannelData
 * reads it again each time it builds a client, so setting the property afterwards changes the next
 * load. Depending on SpecificPaymentMappingType, the list is the room types or the deduplicated
 * rates from a ChannelRoomRateRQ request, or the generic payments for ChannelType before the base
 * loader runs. The Cloud and HTML5 subclasses pass the export type through and only replace
 * LoadPMSData.
 */
using ExternalChannel.Data;
using ExternalChannelsCommon;
using System.Collections.Generic;
using System.Linq;

namespace ExternalChannel.Business
{
    public class PaymentsFastBookingGetData : PaymentsGetData
    {
        public EFastbookingExportType FastbookingExportType { get { return _fastbookingExportType; } set { _fastbookingExportType = value; } }
        /// <summary>
        /// The initializer value is replaced in every constructor shown, because each one sets
        /// FastbookingExportType from its argument.
        /// </summary>
        public EFastbookingExportType _fastbookingExportType = EFastbookingExportType.RoomRateBasedAllotment;

        public PaymentsFastBookingGetData(EFastbookingExportType fastbookingExportType) : base()
        {
            FastbookingExportType = fastbookingExportType;
        }

        public override void LoadChannelData()
        {
            if (SpecificPaymentMappingType == ESpecificPaymentMappingType.ChannelRoomType)
            {
                CHN_FastbookingImportClassifiers generatedServices = new CHN_FastbookingImportClassifiers(
                    ChannelUserCommunication,
                    ChannelPassCommunication,
                    ChannelHotelCode,
                    ChannelEndPoint,
                    FastbookingExportType,
                    SpecificUrls,
                    DefaultConfigurations,
                    Timeout);
                // Both branches send ChannelRoomRateRQ. The room-type branch reads
                // ChannelRoomTypeList, and the rate branch reads ChannelPriceRateList. On a false
                // result nothing is assigned.
                if (generatedServices.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    ChannelPaymentsList = generatedServices.ChannelRoomTypeList;
            }
            else if (SpecificPaymentMappingType == ESpecificPaymentMappingType.ChannelRate)
            {
                CHN_FastbookingImportClassifiers generatedServices = new CHN_FastbookingImportClassifiers(
                    ChannelUserCommunication,
                    ChannelPassCommunication,
                    ChannelHotelCode,
                    ChannelEndPoint,
                    FastbookingExportType,
                    SpecificUrls,
                    DefaultConfigurations,
                    Timeout);
                if (generatedServices.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    List<DropDownElement> rates = new List<DropDownElement>();
                    // Rates that the ByKey comparer treats as equal collapse to the first one
                    // seen, so entries X, Y, X, where the two X entries match, give two elements.
                    foreach (DropDownChild ddc in generatedServices.ChannelPriceRateList.Cast<DropDownChild>().Distinct(DropDownChildEqualComparer.ByKey))
                        rates.Add(new DropDownElement() { Key = ddc.Key, Value = ddc.Value });
                    ChannelPaymentsList = rates;
                }
            }
            else
            {
                paymentsList = GenericChannelPayment.GetAllByChannelType(ChannelType);
                base.LoadChannelData();
            }
        }
    }

    public class PaymentsFastBookingGetDataCloud : PaymentsFastBookingGetData
    {
        public PaymentsFastBookingGetDataCloud(EFastbookingExportType fastbookingExportType) : base(fastbookingExportType) { }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }

    public class PaymentsFastBookingGetDataHTML5 : PaymentsFastBookingGetData
    {
        public PaymentsFastBookingGetDataHTML5(EFastbookingExportType fastbookingExportType) : base(fastbookingExportType) { }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
}
