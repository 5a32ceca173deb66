/*
 * Four actions numbered 0 to 3; Book is the default.
 */
namespace WSHTML5Support.Models
{
    public enum TransactionActionType
    {
        Book,
        Modify,
        Cancel,
        Commit
    }
}
