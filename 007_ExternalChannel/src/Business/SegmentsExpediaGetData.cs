/*
 * Fills ChannelSegmentList with Expedia room types or rates for a segment-mapping screen, picking
 * the branch by SegmentMappingType and sending every other mapping type to the base loader. Both
 * Expedia branches build a classifier importer from the same credentials, hotel code, endpoint,
 * URLs, defaults and timeout, and post the same room-and-rate request; only the list read back
 * differs. When the request fails, ChannelSegmentList keeps whatever it held before.
 */
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using ExternalChannelsCommon;


namespace ExternalChannel.Business
{
    /// <summary>
    /// Carga de datos para mapear un segmento
    /// </summary>
    public class SegmentsExpediaGetData : SegmentsGetDataByChannelType
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SegmentsExpediaGetData()
        {
        }

        /// <summary>
        /// Carga los datos de Expedia que se utilizaran en la pantalla
        /// </summary>
        public override void LoadChannelData()
        {
            if (this.SegmentMappingType == ESegmentMappingType.ChannelRoomType)
            {
                CHN_ExpediaImportClassifiers oHN_ExpediaImportClassifiers = new CHN_ExpediaImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, SpecificUrls, DefaultConfigurations, Timeout);
                if (oHN_ExpediaImportClassifiers.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    ChannelSegmentList = oHN_ExpediaImportClassifiers.ChannelRoomTypeList;
                }
            }
            else if (this.SegmentMappingType == ESegmentMappingType.ChannelRate)
            {
                CHN_ExpediaImportClassifiers cHN_ExpediaImportClassifiers = new CHN_ExpediaImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, SpecificUrls, DefaultConfigurations, Timeout);
                if (cHN_ExpediaImportClassifiers.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    List<DropDownElement> list = new List<DropDownElement>();
                    // Rates are deduplicated by key alone, and Distinct keeps the first occurrence
                    // in order, so keys A, B, A with values x, y, z yield A=x and B=y. Each
                    // remaining child item is then flattened into a plain DropDownElement.
                    foreach (DropDownChild item in (from x in (List<DropDownChild>)(object)cHN_ExpediaImportClassifiers.ChannelPriceRateList
                                                    select x).Distinct(DropDownChildEqualComparer.ByKey))
                    {
                        list.Add(new DropDownElement
                        {
                            Key = item.Key,
                            Value = item.Value
                        });
                    }
                    ChannelSegmentList = list;
                }
            }
            else
            {
                base.LoadChannelData();
            }
        }
    }
}
