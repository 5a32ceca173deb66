namespace ExternalChannel.Data
{
    /// <summary>
    /// Which value of a room type or rate plan an export line updates. The shared members keep the
    /// numbers of ChannelDataInfo.EDataUpdateType.
    /// </summary>
    public enum EDataUpdateType
    {
        None = 5,
        RTInventory = 9,
        RTClosed = 10,
        RPClosed = 11,
        RPArriveClosed = 12,
        RPDepartureClosed = 13,
        RPArriveMinNights = 14,
        RPArriveMaxNights = 15,
        RPRates = 16,
        RPMinNights = 17,
        RPMaxNights = 18,
        RPDepartureMinNights = 19,
        RPDepartureMaxNights = 20,
        RTBlockQuantity = 21,
        RTOccupancy = 22
    }
}
