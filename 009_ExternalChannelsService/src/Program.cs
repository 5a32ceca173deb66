using System.ServiceProcess;

namespace ExternalChannelsService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun = new ServiceBase[] { new ECHNService() };
            // Blocks until the service control manager has stopped every listed service.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
