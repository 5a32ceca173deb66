/*
 * Has two values, 0 and 1; the upper-case names are aliases equal to them.
 */
namespace WSHTML5Support.Models
{
    public enum IntegratePricesType
    {
        UseChannelPrices,
        UseTariffCodeOrCurrentDate,
        GROUPRESERVATION = UseChannelPrices,
        NOTSENT = UseTariffCodeOrCurrentDate
    }
}
