/*
 * Pairs one NomenclatureID with the filter arguments applied to it.
 */
namespace WSHTML5Support.Models
{
    public partial class NomenclatureFilter
    {
        public NomenclatureID Nomenclature { get; set; }

        public FilterArgumentRequest[] Filters { get; set; }
    }
}
