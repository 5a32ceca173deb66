/*
 * One key-value string pair tagged with its NomenclatureID, with no checks on either string.
 */
namespace WSHTML5Support.Models
{
    public partial class KeyValueIDResponseOfNomenclatureID
    {
        public NomenclatureID ID { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }
    }
}
