namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "https://AlmeVo/Web/Services/")]
    public enum BookingServiceType
    {
        Expedia,
        Booking,
        SynXis,
        BookAssist,
        WebBooking,
        EGDS,
        GuestCentric,
        Pegasus,
        Cubilis,
        TravelClick,
        SiteMinder,
        AvailPro,
        TripAdvisor,
        OneCloudBookingEngine,
        RateGain,
        LanteDor,
        DBK,
        EGDSInatel,
        Idiso,
        Omnibees,
        ParityRate,
        Fastbooking,
        Other
    }
}
