/*
 * Builds the channel-side list for segment mapping through CHN_ParityRateImportClassifiers. The
 * client is constructed from credentials, hotel code, endpoint, ChannelKey and
 * ParityRateChannelType, with no URLs, defaults or timeouts. Room types and rates come straight
 * from the classifier response. Origins are fetched and saved through CWNHHotelChannelSubChannels,
 * but the drop-down itself is filled from stored sources, and segments come only from stored
 * records. Mapping types outside these four produce nothing.
 */
namespace ExternalChannel.Business
{
    #region using

    using ExternalChannelsCommon;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    public class SegmentsParityRateGetData : SegmentsGetDataByChannelType
    {
        #region Constructors

        public SegmentsParityRateGetData()
            : base () 
        {
        }

        #endregion

        #region MappingsGetData

        public override void LoadChannelData()
        {
            // Unlike the other channel loaders, ChannelSegment also passes this gate, and no
            // branch falls back to the base class for any other mapping type.
            if (SegmentMappingType == ESegmentMappingType.ChannelOrigin || SegmentMappingType == ESegmentMappingType.ChannelRoomType || SegmentMappingType == ESegmentMappingType.ChannelRate || SegmentMappingType == ESegmentMappingType.ChannelSegment)
            {

                    CHN_ParityRateImportClassifiers ClassifiersRQ = new CHN_ParityRateImportClassifiers
                    (
                        this.ChannelUserCommunication,
                        this.ChannelPassCommunication,
                        this.ChannelHotelCode,
                        this.ChannelEndPoint,
                        this.ChannelKey,
                        this.ParityRateChannelType
                    );

                    if (SegmentMappingType == ESegmentMappingType.ChannelRoomType)
                    {
                        if (ClassifiersRQ.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                        {
                            this.ChannelSegmentList = ClassifiersRQ.ChannelRoomTypeList;
                        }
                    }
                    else if (SegmentMappingType == ESegmentMappingType.ChannelRate)
                    {
                        // Duplicate rate keys collapse to the first occurrence, so keys A, B, A
                        // give A, B.
                        if (ClassifiersRQ.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                        {
                            List<DropDownElement> dropDownElement = new List<DropDownElement>();
                            foreach (var elem in ((List<DropDownChild>)ClassifiersRQ.ChannelPriceRateList).Distinct<DropDownChild>(DropDownChildEqualComparer.ByKey))
                            {
                                dropDownElement.Add(new DropDownElement() { Key = ((DropDownElement)elem).Key, Value = ((DropDownElement)elem).Value });
                            }
                            this.ChannelSegmentList = dropDownElement;

                        }
                    }
                    else if (SegmentMappingType == ESegmentMappingType.ChannelOrigin)
                    {
                        if (ClassifiersRQ.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelSourcesRQ))
                        {
                            List<Data.ChannelOrigin> cr_origin = new List<Data.ChannelOrigin>();

                            // Each name is the value followed by the key in brackets, so key 7
                            // with value Direct becomes "Direct (7)". Unlike the AvailPro loader,
                            // nothing is added to ChannelSegmentList here.
                            foreach (DropDownElement elem in ClassifiersRQ.ChannelOriginList)
                            {
                                cr_origin.Add(new Data.ChannelOrigin()
                                {
                                    ChannelType = EChannelType.ParityRate,
                                    ChannelOriginCode = elem.Key.ToString(),
                                    ChannelOriginName = elem.Value + " (" + elem.Key.ToString() + ")"
                                });
                            }
                            Data.CWNHHotelChannelSubChannels hotelChannelSubChannels
                                = new Data.CWNHHotelChannelSubChannels();
                            hotelChannelSubChannels.SaveChannelOrigins
                                (cr_origin);
                        }
                        // Runs whether or not retrieval succeeded. SegmentsGetDataByChannelType
                        // loads the stored sources for ChannelType and appends them to
                        // ChannelSegmentList.
                        base.LoadChannelData();
                    }
                    else if (SegmentMappingType == ESegmentMappingType.ChannelSegment)
                    {
                        // Segments make no channel call, even though the client was already
                        // constructed above.
                        base.LoadChannelData();
                    }

            }
        }
        
        #endregion
    }
}
