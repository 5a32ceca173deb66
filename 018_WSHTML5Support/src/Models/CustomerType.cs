/*
 * A guest's names, phones, emails and addresses, each an array, plus an optional gender.
 */
namespace WSHTML5Support.Models
{
    public partial class CustomerType
    {
        public PersonNameType[] PersonName { get; set; }

        public CustomerTypeTelephone[] Telephone { get; set; }

        public CustomerTypeEmail[] Email { get; set; }

        public CustomerTypeAddress[] Address { get; set; }

        public DocumentTypeGender Gender { get; set; }

        /// <summary>
        /// Json.NET writes Gender only when this is true.
        /// </summary>
        public bool GenderSpecified { get; set; }
    }
}
