using System.Xml.Serialization;
using System.Xml.Schema;

namespace GalreNex.Process
{
    /// <summary>
    /// Encapsula um processo de forma opaca, fornecendo
    /// o serviço de processos, o processamento em si e
    /// propriedades de processamento.
    /// </summary>
    internal class ProcessProxy
    {
        /// <summary>
        /// Has no state yet; constructing it only creates an empty wrapper.
        /// </summary>
        public ProcessProxy()
        {
            
        }
    }
}
