/*
 * Children's collections hold items of this same type, so entries nest to any depth; recursive
 * walkers must handle null arrays at each level.
 */
namespace WSHTML5Support.Models
{
    public partial class KeyValueResponseOfNomenclatureID
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public KeyValueIDCollectionResponseOfNomenclatureID[] Children { get; set; }

        public KeyValueIDResponseOfNomenclatureID[] Data { get; set; }

        public NameValueResponse[] NameValues { get; set; }
    }
}
