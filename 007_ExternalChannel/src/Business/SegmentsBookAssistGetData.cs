/*
 * Builds the channel-side list for segment mapping through CHN_BookAssistImportClassifiers.
 * Room-type and rate mappings each create their own client from the inherited credentials, hotel
 * code, endpoint, ChannelKey, URLs, defaults and timeout, and replace ChannelSegmentList when
 * ClassifiersRetrieve succeeds. Every other mapping type goes to SegmentsGetDataByChannelType,
 * which reads stored segments or sources for the ChannelType.
 */
namespace ExternalChannel.Business
{
    #region using

    using ExternalChannelsCommon;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    public class SegmentsBookAssistGetData : SegmentsGetDataByChannelType
    {
        #region Constructors

        public SegmentsBookAssistGetData()
            : base () 
        {
        }

        #endregion

        #region MappingsGetData

        public override void LoadChannelData()
        {
            if (SegmentMappingType == ESegmentMappingType.ChannelRoomType)
            {
                CHN_BookAssistImportClassifiers ClassifiersRQ = new CHN_BookAssistImportClassifiers
                (this.ChannelUserCommunication,
                    this.ChannelPassCommunication,
                    this.ChannelHotelCode,
                    this.ChannelEndPoint,
                    this.ChannelKey,
                    this.SpecificUrls,
                    this.DefaultConfigurations,
                    this.Timeout);
                // A false result leaves ChannelSegmentList as the empty list from the
                // SegmentsGetData constructor.
                if (ClassifiersRQ.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    this.ChannelSegmentList = ClassifiersRQ.ChannelRoomTypeList;
                }
            }
            else if (SegmentMappingType == ESegmentMappingType.ChannelRate)
            {
                // Rates use the same ChannelRoomRateRQ request as room types but read
                // ChannelPriceRateList instead of ChannelRoomTypeList.
                CHN_BookAssistImportClassifiers ClassifiersRQ = new CHN_BookAssistImportClassifiers
                (this.ChannelUserCommunication,
                    this.ChannelPassCommunication,
                    this.ChannelHotelCode,
                    this.ChannelEndPoint,
                    this.ChannelKey,
                    this.SpecificUrls,
                    this.DefaultConfigurations,
                    this.Timeout);
                if (ClassifiersRQ.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    List<DropDownElement> dropDownElement = new List<DropDownElement>();
                    // Rates sharing a key collapse to the first one through the ByKey comparer, so
                    // BAR, NR, BAR yields BAR, NR.
                    foreach (var elem in ((List<DropDownChild>)ClassifiersRQ.ChannelPriceRateList).Distinct<DropDownChild>(DropDownChildEqualComparer.ByKey))
                    {
                        dropDownElement.Add(new DropDownElement() { Key = ((DropDownElement)elem).Key, Value = ((DropDownElement)elem).Value });
                    }
                    this.ChannelSegmentList = dropDownElement;

                }
            }
            else
             base.LoadChannelData();
        }
        
        #endregion
    }
}
