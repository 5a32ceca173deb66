/*
 * One rate plan code with its RPH string, neither checked.
 */
namespace WSHTML5Support.Models
{
    public partial class RatePlanCandidatesTypeRatePlanCandidate
    {
        public string RatePlanCode { get; set; }
        public string RPH { get; set; }
    }
}
