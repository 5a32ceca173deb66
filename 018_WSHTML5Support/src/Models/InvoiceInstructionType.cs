namespace WSHTML5Support.Models
{
    /// <summary>
    /// The numbers are the setting codes written by HTML5IOSupport.GetInvoiceInstruction.
    /// </summary>
    public enum InvoiceInstructionType { None = 0, Entity = 1, Client = 2 }
}
