namespace ExternalChannel.Data
{
    /// <summary>
    /// Kind of an invoice document returned by the PMS; read by name from the PMS answer.
    /// </summary>
    public enum EInvoiceDocumentType
    {
        Invoice,
        CreditNote,
        Receipt
    }
}
