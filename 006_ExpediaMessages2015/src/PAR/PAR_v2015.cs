using System.Xml.Serialization;

namespace ExpediaMessages2015.PAR
{

    [XmlType(Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum PerStayFeeType
    {

        None,

        [XmlEnum("1stNightRoomAndTax")]
        Item1stNightRoomAndTax,

        [XmlEnum("2NightsRoomAndTax")]
        Item2NightsRoomAndTax,

        [XmlEnum("10PercentCostOfStay")]
        Item10PercentCostOfStay,

        [XmlEnum("20PercentCostOfStay")]
        Item20PercentCostOfStay,

        [XmlEnum("30PercentCostOfStay")]
        Item30PercentCostOfStay,

        [XmlEnum("40PercentCostOfStay")]
        Item40PercentCostOfStay,

        [XmlEnum("50PercentCostOfStay")]
        Item50PercentCostOfStay,

        [XmlEnum("60PercentCostOfStay")]
        Item60PercentCostOfStay,

        [XmlEnum("70PercentCostOfStay")]
        Item70PercentCostOfStay,

        [XmlEnum("80PercentCostOfStay")]
        Item80PercentCostOfStay,

        [XmlEnum("90PercentCostOfStay")]
        Item90PercentCostOfStay,

        FullCostOfStay,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum ProductAvailRateRetrievalRSProductListRoomTypeOccupancyByAgeAgeCategory
    {

        Adult,

        ChildAgeA,

        ChildAgeB,

        ChildAgeC,

        ChildAgeD,

        Infant,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum ProductAvailRateRetrievalRSProductListRoomTypeRatePlanDayOfWeekBookingRestrictionType
    {

        StartOn,

        EndOn,

        IncludeOneOf,

        IncludeAll,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum ProductAvailRateRetrievalRSProductListRoomTypeRatePlanDistributionModel
    {

        HotelCollect,

        ExpediaCollect,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum ProductAvailRateRetrievalRSProductListRoomTypeRatePlanPricingModel
    {

        PerDayPricing,

        PerPersonPricing,

        OccupancyBasedPricing,

        PerDayPricingByDayOfArrival,

        PerDayPricingByLengthOfStay,

        PerPersonPricingByDayOfArrival,

        OccupancyBasedPricingByDayOfArrival,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum ProductAvailRateRetrievalRSProductListRoomTypeRatePlanRateAcquisitionType
    {

        NetRate,

        LowestAvailableRate,

        SellRate,

        Derived,

        Linked,

        Direct,

        LAR,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum ProductAvailRateRetrievalRSProductListRoomTypeRatePlanRatePlanLinkDefinitionLinkType
    {

        Percent,

        Amount,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum ProductAvailRateRetrievalRSProductListRoomTypeRatePlanType
    {

        Standalone,

        Package,

        Corporate,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum ProductAvailRateRetrievalRSProductListRoomTypeRateThresholdSource
    {

        RecentReservations,

        Manual,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum ProductAvailRateRetrievalRSProductListRoomTypeRateThresholdType
    {

        NetRate,

        SellRate,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum ProductAvailRateRetrievalRSProductListRoomTypeSmokingPref
    {

        NonSmoking,

        Smoking,

        Either,
    }

    [XmlType(Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum statusType
    {

        Active,

        Inactive,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum ProductAvailRateRetrievalRQParamSetProductRetrievalProductStatus
    {

        Active,

        Inactive,

        All,
    }
}
