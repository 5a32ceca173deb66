/*
 * Concrete SegmentsGetData with no overrides; it never fills segmentList or sourceList itself.
 */
namespace ExternalChannel.Business
{
    #region using

    using ExternalChannelsCommon;

    #endregion

    public class SegmentsGetDataGenericGetData : SegmentsGetData
    {
        #region Constructors

        public SegmentsGetDataGenericGetData()
            : base () 
        {
        }

        #endregion
    }
}
