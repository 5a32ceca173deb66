/*
 * Time span, guest counts, comments, a guarantee, deposits and total; ResGlobalInfoType derives
 * from it and ServiceType holds one as ServiceDetails.
 */
namespace WSHTML5Support.Models
{
    public partial class ResCommonDetailType
    {
        public ResCommonDetailTypeTimeSpan TimeSpan { get; set; }

        public GuestCountType GuestCounts { get; set; }

        public CommentTypeComment[] Comments { get; set; }

        public GuaranteeType Guarantee { get; set; }

        public RequiredPaymentsTypeGuaranteePayment[] DepositPayments { get; set; }

        public TotalType Total { get; set; }
    }
}
