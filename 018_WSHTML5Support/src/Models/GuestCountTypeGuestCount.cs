/*
 * The guests of one age code; Count is a plain int.
 */
namespace WSHTML5Support.Models
{
    public partial class GuestCountTypeGuestCount
    {
        public string AgeQualifyingCode { get; set; }

        public int Count { get; set; }
    }
}
