/*
 * A room type with description, code, string unit count and IsRoom flag, which has no Specified
 * partner.
 */
namespace WSHTML5Support.Models
{
    public partial class RoomTypeType
    {
        public ParagraphType RoomDescription { get; set; }

        public string RoomTypeCode { get; set; }

        public string NumberOfUnits { get; set; }

        public bool IsRoom { get; set; }
    }
}
