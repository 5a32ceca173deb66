/*
 * Registers the service with the Windows installer as an automatically started LocalSystem service
 * under a default name, and lets a "serviceName" installer parameter replace that name. The
 * constructor builds both installers first, so the install and uninstall hooks can only rename
 * them afterwards. Install steps are appended to a text log.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace ExternalChannelsService
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }

        private void WriteServiceLog(string message)
        {
            // A relative path, so the log lands in the installer process's current working
            // directory.
            string path = "installlog.txt";
            try
            {
                // Any write failure is swallowed, so logging can never abort the install.
                System.IO.File.AppendAllText(path, message + "\n");
            }
            catch
            {
                // Silencioso si no pudimos escribir logs.
            }
        }

        protected override void OnBeforeInstall(System.Collections.IDictionary savedState)
        {
            base.OnBeforeInstall(savedState);
            this.WriteServiceLog(string.Format("instalContext: {0}", Context.Parameters != null ? Context.Parameters.Count.ToString() : "isnull"));
            // The default name is kept unless the key exists and its value is non-empty; the same
            // value becomes both the service name and the display name.
            if (Context.Parameters.ContainsKey("serviceName"))            
            if (!string.IsNullOrEmpty(Context.Parameters["serviceName"]) )
            {
                this.WriteServiceLog(string.Format("ServiceName: {0}", Context.Parameters["serviceName"]));
                ECHNServiceInstaller.ServiceName = Context.Parameters["serviceName"];
                ECHNServiceInstaller.DisplayName = Context.Parameters["serviceName"];
            }
        }

        protected override void OnBeforeUninstall(System.Collections.IDictionary savedState)
        {
            base.OnBeforeUninstall(savedState);
            this.WriteServiceLog(string.Format("instalContext: {0}", Context.Parameters != null ? Context.Parameters.Count.ToString() : "isnull"));
            // Renaming before uninstall means the uninstaller acts on the service registered under
            // the given name rather than the default one.
            if (Context.Parameters.ContainsKey("serviceName"))
                if (!string.IsNullOrEmpty(Context.Parameters["serviceName"]))
                {
                    ECHNServiceInstaller.ServiceName = Context.Parameters["serviceName"];
                    ECHNServiceInstaller.DisplayName = Context.Parameters["serviceName"];
                }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ECHNServiceProcessInstaller = new ServiceProcessInstaller();
            this.ECHNServiceInstaller = new ServiceInstaller();

            this.ECHNServiceProcessInstaller.Account = ServiceAccount.LocalSystem;
            this.ECHNServiceProcessInstaller.Password = null;
            this.ECHNServiceProcessInstaller.Username = null;

            this.ECHNServiceInstaller.DisplayName = "NHEchnService";
            this.ECHNServiceInstaller.ServiceName = "NHEchnService";
            this.ECHNServiceInstaller.StartType = ServiceStartMode.Automatic;

            this.Installers.AddRange(new Installer[] {
            this.ECHNServiceProcessInstaller,
            this.ECHNServiceInstaller});
        }

        private ServiceProcessInstaller ECHNServiceProcessInstaller;
        private ServiceInstaller ECHNServiceInstaller;
        private System.ComponentModel.IContainer components = null;

    }
}
