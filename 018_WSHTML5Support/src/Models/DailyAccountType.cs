/*
 * Accounts Master, then Extra1 to Extra5, numbered 0 to 5.
 */
namespace WSHTML5Support.Models
{
    public enum DailyAccountType { Master, Extra1, Extra2, Extra3, Extra4, Extra5 }
}
