using ExternalChannel.DralaTec;
using Newtonsoft.Json;

namespace ExternalChannel.Business
{
    /// <summary>
    /// The guaranties get data generic get data cloud.
    /// </summary>
    public class GuarantiesGetDataGenericGetDataCloud : GuarantiesGetDataGenericGetData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GuarantiesGetDataGenericGetDataCloud"/> class.
        /// </summary>
        public GuarantiesGetDataGenericGetDataCloud()
            : base()
        {
        }

        /// <summary>
        /// Method for load pms data
        /// </summary>
        public override void LoadPMSData()
        {
            // PMS guarantee types for this variant come from the cloud edition.
            this.LoadCloudData();
        }

    }

}
