/*
 * Builds the channel-side list for segment mapping. For room types, rates and origins it creates
 * one CHN_AvailProImportClassifiers client from the inherited connection settings and copies its
 * response into ChannelSegmentList. Rates are reduced to one entry per key, and origins are also
 * saved through CWNHHotelChannelSubChannels. Segment mappings fall back to the stored lists read
 * by SegmentsGetDataByChannelType, and any other mapping type leaves the list untouched.
 */
namespace ExternalChannel.Business
{
    #region using

    using ExternalChannelsCommon;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    public class SegmentsAvailProGetData : SegmentsGetDataByChannelType
    {
        #region Constructors

        public SegmentsAvailProGetData()
            : base () 
        {
        }

        #endregion

        #region MappingsGetData

        public override void LoadChannelData()
        {
            // The client is built only for the three mapping types served by the channel itself,
            // so no other mapping type constructs it.
            if (SegmentMappingType == ESegmentMappingType.ChannelOrigin || SegmentMappingType == ESegmentMappingType.ChannelRoomType || SegmentMappingType == ESegmentMappingType.ChannelRate)
            {

                CHN_AvailProImportClassifiers ClassifiersRQ = new CHN_AvailProImportClassifiers
                    (
                        this.DefaultConfigurations,

                        this.ChannelUserCommunication,
                        this.ChannelPassCommunication,
                        this.ChannelHotelCode,
                        this.ChannelEndPoint,
                        this.SpecificUrls,
                        this.Timeout
                    );

                if (SegmentMappingType == ESegmentMappingType.ChannelRoomType)
                {
                    // When ClassifiersRetrieve returns false, ChannelSegmentList keeps the empty
                    // list created by the SegmentsGetData constructor.
                    if (ClassifiersRQ.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    {
                        this.ChannelSegmentList = ClassifiersRQ.ChannelRoomTypeList;
                    }
                }
                else if (SegmentMappingType == ESegmentMappingType.ChannelRate)
                {
                    if (ClassifiersRQ.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    {
                        List<DropDownElement> dropDownElement = new List<DropDownElement>();
                        // Distinct with the ByKey comparer keeps the first rate for each key in
                        // source order, so keys BAR, BAR, NR give two entries. Each entry is
                        // copied into a new DropDownElement carrying only Key and Value.
                        foreach (var elem in ((List<DropDownChild>)ClassifiersRQ.ChannelPriceRateList).Distinct<DropDownChild>(DropDownChildEqualComparer.ByKey))
                        {
                            dropDownElement.Add(new DropDownElement() { Key = ((DropDownElement)elem).Key, Value = ((DropDownElement)elem).Value });
                        }
                        this.ChannelSegmentList = dropDownElement;

                    }
                }
                else if (SegmentMappingType == ESegmentMappingType.ChannelOrigin)
                {
                    // Origins use the ChannelSourcesRQ post type, unlike room types and rates.
                    if (ClassifiersRQ.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelSourcesRQ))
                    {
                        List<Data.ChannelOrigin> ch_origin = new List<Data.ChannelOrigin>();

                        // Each origin is named as its value followed by its key in brackets, so
                        // key 12 with value Web becomes "Web (12)" in both the saved record and
                        // the drop-down. Entries are appended to the existing list, which must
                        // still be the constructor's List<DropDownElement>.
                        foreach (DropDownElement elem in ClassifiersRQ.ChannelOriginList)
                        {
                            ch_origin.Add(new Data.ChannelOrigin()
                            {
                                ChannelType = EChannelType.AvailPro,
                                ChannelOriginCode = elem.Key.ToString(),
                                ChannelOriginName = elem.Value + " (" + elem.Key.ToString() + ")"
                            });
                            (this.ChannelSegmentList as List<DropDownElement>).Add(new DropDownElement()
                            {
                                Key = elem.Key.ToString(),
                                Value = elem.Value + " (" + elem.Key.ToString() + ")"
                            });
                        }
                        // The collected origins go to SaveChannelOrigins in one call after the
                        // loop, and only when retrieval succeeded.
                        Data.CWNHHotelChannelSubChannels hotelChannelSubChannels
                            = new Data.CWNHHotelChannelSubChannels();
                        hotelChannelSubChannels.SaveChannelOrigins
                            (ch_origin);
                    }

                }

            }
            else if (SegmentMappingType == ESegmentMappingType.ChannelSegment)
            {
                // Segment mappings make no channel call and use the stored generic segments for
                // this ChannelType.
                base.LoadChannelData();
            }
        }
        
        #endregion
    }
}
