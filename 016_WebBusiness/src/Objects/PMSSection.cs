/*
 * Pairs a PMS section code with its description text.
 */
namespace WebBusiness.Objects
{
    public class PMSSection
    {
        public string SectionCode { get; set; }
        public string SectionDescription { get; set; }
    }
}
