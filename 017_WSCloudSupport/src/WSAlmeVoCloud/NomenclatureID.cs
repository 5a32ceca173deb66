namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "https://AlmeVo/Web/Services/")]
    public enum NomenclatureID
    {
        CreditCardTypes,
        Currencies,
        Entities,
        Company,
        Agencies,
        WarrantyTypes,
        Titles,
        MarketOrigins,
        PriceRate,
        Departments,
        ServicesByDepartment,
        RoomTypes,
        MarketSegments,
        ResourceCharacteristicTypes,
        Allotments,
        WithdrawTypes,
        ServiceSupplements,
        AttentionTypes,
        TaxSchemas,
        GuestTypes,
        PensionBoards,
        Countries,
        Services,
        Contracts,
        MaleTitles,
        FemaleTitles,
        Specials,
        ExtraService,
        Currencys,
        PaymentMethods,
        MarketSegment,
        GuaranteeTypes,
        CancelationTypes,
        RoomBedding
    }
}
