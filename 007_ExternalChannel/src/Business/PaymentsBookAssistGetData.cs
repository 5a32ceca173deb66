/*
 * Fills ChannelPaymentsList with the channel-side entries that payments are mapped against, and
 * SpecificPaymentMappingType picks the source. Room-type mapping takes the room-type list from one
 * ChannelRoomRateRQ classifier request. Rate mapping takes that request's rates, deduplicated. Any
 * other mapping type loads the generic payments for ChannelType and then runs the base loader. The
 * classifier client is built from the inherited connection settings, and this one also gets
 * ChannelKey. The Cloud and HTML5 subclasses keep this channel side and only replace LoadPMSData
 * with LoadCloudData or LoadHTML5Data.
 */
using ExternalChannel.Data;
using ExternalChannelsCommon;
using System.Collections.Generic;
using System.Linq;

namespace ExternalChannel.Business
{
    public class PaymentsBookAssistGetData : PaymentsGetData
    {
        public PaymentsBookAssistGetData() : base() { }

        public override void LoadChannelData()
        {
            if (SpecificPaymentMappingType == ESpecificPaymentMappingType.ChannelRoomType)
            {
                CHN_BookAssistImportClassifiers generatedServices = new CHN_BookAssistImportClassifiers(
                    ChannelUserCommunication,
                    ChannelPassCommunication,
                    ChannelHotelCode,
                    ChannelEndPoint,
                    ChannelKey,
                    SpecificUrls,
                    DefaultConfigurations,
                    Timeout);
                // When ClassifiersRetrieve returns false, the assignment is skipped and
                // ChannelPaymentsList keeps whatever value it had before.
                if (generatedServices.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    ChannelPaymentsList = generatedServices.ChannelRoomTypeList;
            }
            else if (SpecificPaymentMappingType == ESpecificPaymentMappingType.ChannelRate)
            {
                CHN_BookAssistImportClassifiers generatedServices = new CHN_BookAssistImportClassifiers(
                    ChannelUserCommunication,
                    ChannelPassCommunication,
                    ChannelHotelCode,
                    ChannelEndPoint,
                    ChannelKey,
                    SpecificUrls,
                    DefaultConfigurations,
                    Timeout);
                if (generatedServices.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    List<DropDownElement> rates = new List<DropDownElement>();
                    // Cast throws if any rate is not a DropDownChild. Distinct with the ByKey
                    // comparer keeps the first entry of each duplicate in source order, so two
                    // rates that the comparer treats as equal yield one drop-down element holding
                    // the first one's Value.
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

    public class PaymentsBookAssistGetDataCloud : PaymentsBookAssistGetData
    {
        public PaymentsBookAssistGetDataCloud() : base() { }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }

    public class PaymentsBookAssistGetDataHTML5 : PaymentsBookAssistGetData
    {
        public PaymentsBookAssistGetDataHTML5() : base() { }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
}
