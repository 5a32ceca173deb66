/*
 * Adds the returned nomenclature collections to the members inherited from BaseResponse.
 */
namespace WSHTML5Support.Models
{
    public partial class NomenclatureResponse : BaseResponse
    {
        public KeyValueIDCollectionResponseOfNomenclatureID[] Nomenclatures { get; set; }
    }
}
