/*
 * An identifier with its context, a type kept as a string, and a company name.
 */
namespace WSHTML5Support.Models
{
    public partial class UniqueID_Type
    {
        public string ID { get; set; }

        public string ID_Context { get; set; }

        public string Type { get; set; }

        public CompanyNameType CompanyName { get; set; }
    }
}
