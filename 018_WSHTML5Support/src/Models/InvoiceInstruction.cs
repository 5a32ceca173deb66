/*
 * Boxes one InvoiceInstructionType; Value defaults to None, whose code is 0.
 */
namespace WSHTML5Support.Models
{
    public partial class InvoiceInstruction
    {
        public InvoiceInstructionType Value { get; set; }
    }
}
