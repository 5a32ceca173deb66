/*
 * Holds a direct bill identifier as a single string.
 */
namespace WSHTML5Support.Models
{
    public partial class DirectBillType
    {
        public string DirectBill_ID { get; set; }
    }
}
