using System;
using System.Collections;
using System.Configuration.Install;
using System.Management;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.ServiceProcess;

namespace GalreNex
{
	public class ServiceManager : IDisposable
	{
		private ServiceController _service;

        /// <summary>
        /// Installed service name
        /// </summary>
        public string ServiceName { get { return Installed ? _service.DisplayName : _serviceName; } }

        /// <summary>
        /// Wrapped ServiceController
        /// </summary>
        public ServiceController Service { get { return _service; } }

        private string _serviceName;

        /// <summary>
        /// Exe path
        /// </summary>
        public string ServiceFile { get; private set; }

        /// <summary>
        /// True if service exists
        /// </summary>
        public bool Installed { get { return _service != null; } }

        private string _installedPath;

        /// <summary>
        /// Path of installed service
        /// </summary>
        public string InstalledPath
        {
            get {
                // Queried at most once per instance. TestInstall does not clear this cache.
                if (_installedPath == null) LoadWMI();
                if (!string.IsNullOrEmpty(_installedPath)) return _installedPath;
                return null;
            }
        }
        /// <summary>
        /// Load service path using WMI
        /// </summary>
        private void LoadWMI()
        {
            // An empty string marks the query as done. A failed or empty query is therefore never
            // retried, and InstalledPath returns null for it.
            _installedPath = string.Empty;
            try
            {
                // Escapes for a WQL string literal. Backslashes are doubled first so that the
                // backslashes added before quotes are not doubled again.
                var safeName = (_serviceName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                var query = string.Format("SELECT PathName FROM Win32_Service WHERE Name='{0}'", safeName);
                using (var searcher = new ManagementObjectSearcher(query))
                    foreach (var @object in searcher.Get())
                    {
                        // PathName can be quoted when it contains spaces. Only the first matching
                        // row is used.
                        _installedPath = @object["PathName"].ToString().Trim('"');
                        break;
                    }
            }
            catch
            { }
        }

        /// <summary>
        /// Initialize a new instance of ServicesManager
        /// </summary>
        /// <param name="name">Service name</param>
        public ServiceManager(string name)
			:this(name, null)
		{}

        /// <summary>
        /// Initialize a new instance of ServicesManager
        /// </summary>
        /// <param name="name">Service name</param>
        /// <param name="exec">Service exec path</param>
        public ServiceManager(string name, string exec)
        {
            _installedPath = null;
            _serviceName = name;
            if (string.IsNullOrEmpty(exec))
                exec = Assembly.GetEntryAssembly().Location.Replace(System.IO.Path.GetFileName(Assembly.GetEntryAssembly().Location), name + ".exe");
            ServiceFile = exec;
            TestInstall();
        }

        /// <summary>
        /// Start this service
        /// </summary>
        public void Start()
        {
            // Requires Installed, since _service is null otherwise. This does not wait for
            // Running; use WaitFor.
            _service.Start();
            _service.Refresh();
        }

        /// <summary>
        /// Stop this service
        /// </summary>
        public void Stop()
        {
            _service.Stop();
            _service.Refresh();
        }

        /// <summary>
        /// Waits for a service reach the desired status
        /// </summary>
        /// <param name="status">Status to wait for</param>
        /// <param name="timeout">Maximum timeout period</param>
        /// <returns>True if the status was achieved</returns>
        public bool WaitFor(ServiceControllerStatus status, int timeout)
        {
            try
            {
                // timeout is in milliseconds. Only a timeout yields false; other exceptions
                // propagate.
                _service.WaitForStatus(status, TimeSpan.FromMilliseconds(timeout));
                return true;
            }
            catch (System.ServiceProcess.TimeoutException)
            {
                return false;
            }
            finally
            {
                _service.Refresh();
            }
        }

        /// <summary>
        /// Set recover restart on fail
        /// </summary>
        public void SetResetOnFailure()
        {
            _service.Refresh();
            SERVICE_FAILURE_ACTIONS fact;
            fact = new SERVICE_FAILURE_ACTIONS();
            fact.dwResetPeriod = -1; // INFINITE
            fact.lpRebootMsg = null;
            fact.lpCommand = null;
            fact.cActions = 1;
            SC_ACTION action;
            action = new SC_ACTION();
            action.Type = SC_ACTION_TYPE.SC_ACTION_RESTART;
            action.Delay = 5;
            // Unmanaged buffer for the single-entry action array. It is freed in the finally block
            // whether or not the call fails.
            fact.lpsaActions = Marshal.AllocHGlobal(Marshal.SizeOf(action));
            // false because the freshly allocated memory holds no earlier structure to release.
            Marshal.StructureToPtr(action, fact.lpsaActions, false);
            try
            {
                var retVal = ServiceWin32Api.ChangeServiceFailureActions(_service.ServiceHandle.DangerousGetHandle(), ServiceConfig2InfoLevels.SERVICE_CONFIG_FAILURE_ACTIONS, ref fact);
                // Turns the last Win32 error into a managed exception.
                if (retVal == false)
                    Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }
            finally
            {
                Marshal.FreeHGlobal(fact.lpsaActions);
            }
        }

        /// <summary>
        /// Test service status
        /// </summary>
        /// <param name="status">Status to test</param>
        /// <returns>true if the service status is equal to <paramref name="status"/></returns>
        public bool TestServiceStatus(ServiceControllerStatus status)
        {
            _service.Refresh();
            return _service.Status == status;
        }

        /// <summary>
        /// Is service at <see cref="ServiceControllerStatus.Running"/>
        /// </summary>
        public bool Running { get { return TestServiceStatus(ServiceControllerStatus.Running); } }

        /// <summary>
        /// Is service at <see cref="ServiceControllerStatus.Stopped"/>
        /// </summary>
        public bool Stopped { get { return TestServiceStatus(ServiceControllerStatus.Stopped); } }

        /// <summary>
        /// Is service at <see cref="ServiceControllerStatus.StopPending"/>
        /// </summary>
        public bool Stopping { get { return TestServiceStatus(ServiceControllerStatus.StopPending); } }

        /// <summary>
        /// Is service at <see cref="ServiceControllerStatus.StartPending"/>
        /// </summary>
        public bool Starting { get { return TestServiceStatus(ServiceControllerStatus.StartPending); } }

        /// <summary>
        /// Test if the service exist and updates this class
        /// </summary>
        protected void TestInstall()
        {
            try
            {
                // Releases the previous handle before it is replaced on repeated calls.
                if (_service != null) _service.Dispose();
                _service = new ServiceController(_serviceName);
                // tests to see if really exists
                var displayname = _service.ServiceName;
            }
            catch
            {
                // Any failure leaves Installed false.
                _service = null;
            }
        }

        /// <summary>
        /// Uninstall installed service
        /// </summary>
        /// <returns>true if succed</returns>
        public bool UnInstallService()
        {
            if (Installed)
            {
                try
                {
                    string[] cmdline = { "logtoconsole=no" };
                    AssemblyInstaller _AssemblyInstaller = new AssemblyInstaller(ServiceFile, cmdline);
                    _AssemblyInstaller.UseNewContext = true;
                    var state = new Hashtable();
                    // Uninstall the service.
                    _AssemblyInstaller.Uninstall(state);
                }
                finally
                {
                    // Runs even when Uninstall throws, so Installed matches the real state. True
                    // is returned only if no exception occurred.
                    TestInstall();
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false if already installed. Installer exceptions propagate after rollback.
        /// </summary>
        public bool InstallService()
        {
            if (!Installed)
            {
                AssemblyInstaller _AssemblyInstaller = null;
                Hashtable state = null;
                try
                {
                    string[] cmdline = { "logtoconsole=no" };
                    _AssemblyInstaller = new AssemblyInstaller(ServiceFile, cmdline);
                    _AssemblyInstaller.UseNewContext = true;
                    state = new Hashtable();
                    // Install the service.
                    _AssemblyInstaller.Install(state);
                    _AssemblyInstaller.Commit(state);
                    state = null;
                }
                finally
                {
                    // State is nulled only after Commit succeeds, so Rollback runs only when
                    // Install or Commit threw. If the constructor threw, state is still null and
                    // the null installer is never touched.
                    if (state != null) _AssemblyInstaller.Rollback(state);
                    TestInstall();
                }

                return true;
            }
            return false;
        }

        public void Dispose()
        {
            if (_service != null) _service.Dispose();
            // After disposal, Installed reads false.
            _service = null;
        }
    }
}
