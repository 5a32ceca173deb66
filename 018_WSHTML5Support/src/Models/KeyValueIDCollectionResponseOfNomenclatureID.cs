/*
 * Groups key-value items under one NomenclatureID; Items may be null, as nothing initializes it.
 */
namespace WSHTML5Support.Models
{
    public partial class KeyValueIDCollectionResponseOfNomenclatureID
    {
        public NomenclatureID ID { get; set; }

        public KeyValueResponseOfNomenclatureID[] Items { get; set; }
    }
}
