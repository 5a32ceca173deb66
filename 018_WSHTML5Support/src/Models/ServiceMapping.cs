/*
 * Pairs section and service code-and-name fields with account type, entry type and a daily flag;
 * each of those three has a Specified bool callers must set separately.
 */
namespace WSHTML5Support.Models
{
    public partial class ServiceMapping
    {
        public string SectionCode { get; set; }

        public string SectionName { get; set; }

        public string ServiceCode { get; set; }

        public string ServiceName { get; set; }

        public EAccountType AccountType { get; set; }

        public bool AccountTypeSpecified { get; set; }

        public AdditionalEntryType Type { get; set; }

        public bool TypeSpecified { get; set; }

        public bool Daily { get; set; }

        public bool DailySpecified { get; set; }
    }
}
