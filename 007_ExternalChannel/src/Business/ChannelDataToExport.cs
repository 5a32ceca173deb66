/*
 * Describes one element queued for export to a channel: its element type plus an untyped message
 * object for that element. IsGeneralOrParticularRestriction groups the restriction-like element
 * types.
 */
using ExternalChannel.Data;
using ExternalChannel.Business;

namespace ExternalChannel.Business
{
    public class ChannelDataToExport
    {
        public EExportElementType ElemenType { get; set; }
        public object ParticularElementMessage { get; set; }
        /// <summary>
        /// True for Restrictions, Master, Arrival, Departure and the min and max LOS variants for
        /// arrival, departure and stay-through. Every other element type gives false.
        /// </summary>
        public bool IsGeneralOrParticularRestriction
        {
            get
            {
                return this.ElemenType == EExportElementType.Restrictions ||
                        this.ElemenType == EExportElementType.Master ||
                        this.ElemenType == EExportElementType.Arrival ||
                        this.ElemenType == EExportElementType.Departure ||
                        this.ElemenType == EExportElementType.ArrivalMaxLOS ||
                        this.ElemenType == EExportElementType.ArrivalMinLOS ||
                        this.ElemenType == EExportElementType.DepartureMaxLOS ||
                        this.ElemenType == EExportElementType.DepartureMinLOS ||
                        this.ElemenType == EExportElementType.StayThroughMaxLOS ||
                        this.ElemenType == EExportElementType.StayThroughMinLOS;
            }
        }
    }
}
