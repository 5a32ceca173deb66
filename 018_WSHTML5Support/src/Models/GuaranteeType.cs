/*
 * A guarantee with its accepted forms, description paragraphs, a code and an optional kind.
 */
namespace WSHTML5Support.Models
{
    public partial class GuaranteeType
    {
        public GuaranteeTypeGuaranteeAccepted[] GuaranteesAccepted { get; set; }

        public ParagraphType[] GuaranteeDescription { get; set; }

        public string GuaranteeCode { get; set; }

        /// <summary>
        /// Named GuaranteeType1 because a member cannot share its class's name.
        /// </summary>
        public GuaranteeTypeGuaranteeType GuaranteeType1 { get; set; }

        public bool GuaranteeType1Specified { get; set; }
    }
}
