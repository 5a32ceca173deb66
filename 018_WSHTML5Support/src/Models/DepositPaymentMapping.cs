/*
 * How a deposit payment is integrated: its integration and operation kinds, an identifier, and
 * section, type and reference codes.
 */
namespace WSHTML5Support.Models
{
    public partial class DepositPaymentMapping
    {
        public EPaymentsIntegrationType PaymentIntegrationType { get; set; }

        /// <summary>
        /// Json.NET writes PaymentIntegrationType only when this is true.
        /// </summary>
        public bool PaymentIntegrationTypeSpecified { get; set; }

        public EPaymentOperationType PaymentOperationType { get; set; }

        public bool PaymentOperationTypeSpecified { get; set; }

        /// <summary>
        /// A plain Guid, so it is always written, as Guid.Empty when unset.
        /// </summary>
        public System.Guid PaymentIdentifier { get; set; }

        public string PaymentSectionCode { get; set; }

        public string PaymentTypeCode { get; set; }

        public string PaymentReference { get; set; }
    }
}
