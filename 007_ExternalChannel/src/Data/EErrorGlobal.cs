/*
 * Members after None take implicit numbers that count up by one, so adding or reordering a member
 * changes every later number.
 */
namespace ExternalChannel.Data
{
    /// <summary>
    /// Error of a whole export or price request.
    /// </summary>
    public enum EErrorGlobal
    {
        None = 0,
        /// <summary>
        /// Numbered 1; the last member, NoChannelCurrencyCode, is 16.
        /// </summary>
        UnexpectedError,
        UnexpectedProcessError,
        WSException,
        WSInvalidData,
        ExternalChannelComunicationFailed,
        SendProcessFailed,
        ExportedFailed,
        InvalidCheckItemsToExport,
        DBReadException,
        DBReadExportedDataException,
        DBNoRoomTypeConversions,
        DBNoRatePlanConversions,
        DBNoCurrencyConversions,
        NoChannelRoomTypeCode,
        NoChannelRatePlanCode,
        NoChannelCurrencyCode
    }
}
