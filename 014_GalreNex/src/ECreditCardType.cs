namespace GalreNex
{
    /// <summary>
    /// Card brands; negative values mark failed detection and Any acts as a wildcard, not a brand.
    /// </summary>
    public enum ECreditCardType
    {
        /// <summary>
        /// Cartão inválido
        /// </summary>
        Invalid = -2,
        /// <summary>
        /// Cartão desconhecido
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Mastercard
        /// </summary>
        MasterCard = 0,
        /// <summary>
        /// VISA
        /// </summary>
        Visa = 1,
        /// <summary>
        /// American Express.
        /// </summary>
        AmericanExpress = 2,
        /// <summary>
        /// Diners Club
        /// </summary>
        DinersClub = 3,
        /// <summary>
        /// JCB - Japanese Credit Bureau
        /// </summary>
        JCB = 4,
        /// <summary>
        /// Discover
        /// </summary>
        Discover = 5,
        /// <summary>
        /// Enroute
        /// </summary>
        Enroute = 6,
        /// <summary>
        /// Qualquer
        /// </summary>
        Any = 9,
        /// <summary>
        /// Cartão ELO
        /// </summary>
        ELO = 10,
        /// <summary>
        /// Aura card brand.
        /// </summary>
        Aura = 11,
        /// <summary>
        /// Visa Electron debit brand.
        /// </summary>
        VisaElectron = 12,
        /// <summary>
        /// Cartões Hipercard, como Mosaico.
        /// </summary>
        Hipercard = 13,
    };
}
