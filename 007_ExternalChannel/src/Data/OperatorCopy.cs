using System;


namespace ExternalChannel.Data
{
    /// <summary>
    /// Export Request with operator copy.
    /// </summary>
    public class OperatorCopy
    {
        /// <summary>
        /// Export Operator Copy Code.
        /// </summary>
        public Guid ExportOperatorCopyCode { get; set; }
        /// <summary>
        /// Export Request Code.
        /// </summary>
        public Guid ExportRequestCode { get; set; }
        /// <summary>
        /// Operator Code.
        /// </summary>
        public string OperatorCode { get; set; }
        /// <summary>
        /// Copy Operator Code.
        /// </summary>
        public string CopyOperatorCode { get; set; }

        /// <summary>
        /// Stores the given values as they are, with no null or empty check on either operator
        /// code.
        /// </summary>
        public OperatorCopy(Guid exportOperatorCopyCode, Guid exportRequestCode, string operatorCode, string copyOperatorCode)
        {
            ExportOperatorCopyCode = exportOperatorCopyCode;
            ExportRequestCode = exportRequestCode;
            OperatorCode = operatorCode;
            // ExportRequestCode ties this copy to the export request it belongs to.
            CopyOperatorCode = copyOperatorCode;
        }
    }
}
