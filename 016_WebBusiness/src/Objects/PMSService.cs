/*
 * Describes a PMS service by its code, its description and the code of the section it belongs to.
 */
namespace WebBusiness.Objects
{
    public class PMSService
    {
        /// <summary>
        /// Links the service to a PMSSection through the same code value.
        /// </summary>
        public string SectionCode { get; set; }
        public string ServiceCode { get; set; }
        public string ServiceDescription { get; set; }
    }
}
