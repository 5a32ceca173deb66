/*
 * Prefixes and given names are arrays, allowing several; the surname is one string.
 */
namespace WSHTML5Support.Models
{
    public partial class PersonNameType
    {
        public string[] NamePrefix { get; set; }

        public string[] GivenName { get; set; }

        public string Surname { get; set; }
    }
}
