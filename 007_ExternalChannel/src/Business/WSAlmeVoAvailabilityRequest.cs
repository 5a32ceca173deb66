using System.Collections.Generic;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Classe com o objectivo de passar a informação necessária para o Thread responsável pelo envio do request e tratamento do response
    /// </summary>
    public class WSAlmeVoAvailabilityRequest
    {
        public ExternalChannel.Data.EExportElementType ExportType { get; set; }
        public List<PMSAlmeVoAvailabilityRequest> RequestInformation { get; set; }
    }
}
