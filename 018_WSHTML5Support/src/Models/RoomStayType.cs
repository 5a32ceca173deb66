/*
 * Describes one room stay: room types, rate plans, room rates, guest counts, time span,
 * guarantees, deposits, total, property, comments and requests. ResGuestRPHs and ServiceRPHs hold
 * RPH strings, not guest or service objects.
 */
namespace WSHTML5Support.Models
{
    public partial class RoomStayType
    {
        public RoomTypeType[] RoomTypes { get; set; }

        public RatePlanType[] RatePlans { get; set; }

        public RoomStayTypeRoomRates RoomRates { get; set; }

        public GuestCountType GuestCounts { get; set; }

        public DateTimeSpanType TimeSpan { get; set; }

        /// <summary>
        /// Guarantee is an array here, unlike the single Guarantee on ResCommonDetailType.
        /// </summary>
        public GuaranteeType[] Guarantee { get; set; }

        public RequiredPaymentsTypeGuaranteePayment[] DepositPayments { get; set; }

        public TotalType Total { get; set; }

        public RoomStayTypeBasicPropertyInfo BasicPropertyInfo { get; set; }

        public ResGuestRPHsType ResGuestRPHs { get; set; }

        public CommentTypeComment[] Comments { get; set; }

        public SpecialRequestTypeSpecialRequest[] SpecialRequests { get; set; }

        public ServiceRPHsTypeServiceRPH[] ServiceRPHs { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }
    }
}
