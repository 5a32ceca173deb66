/*
 * Holds only the bank account name, as a string.
 */
namespace WSHTML5Support.Models
{
    public partial class BankAcctType
    {
        public string BankAcctName { get; set; }
    }
}
