/*
 * Asks for nomenclatures by ID, with optional per-nomenclature filters in a separate array.
 */
namespace WSHTML5Support.Models
{
    public partial class NomenclatureRequest
    {
        public NomenclatureID[] Nomenclatures { get; set; }

        public NomenclatureFilter[] NomenclatureFilters { get; set; }
    }
}
