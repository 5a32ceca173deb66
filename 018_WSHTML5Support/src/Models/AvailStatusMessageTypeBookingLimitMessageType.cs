/*
 * Three values, 0 to 2, each with a second name.
 */
namespace WSHTML5Support.Models
{
    public enum AvailStatusMessageTypeBookingLimitMessageType
    {
        SetLimit,
        AdjustLimit,
        RemoveLimit,
        /// <summary>
        /// These are aliases: SetLimits is 0, CloseOutCode 1, AdditionalProperties 2.
        /// </summary>
        SetLimits = SetLimit,
        CloseOutCode = AdjustLimit,
        AdditionalProperties = RemoveLimit
    }
}
