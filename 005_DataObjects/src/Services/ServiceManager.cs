/*
 * Controls one Windows service by name through ServiceController and tracks whether that service
 * exists. Installed is recomputed by TestInstall after construction and after every install or
 * uninstall, which run the service executable through AssemblyInstaller. Status properties refresh
 * the controller before each check, and InstalledPath is read lazily from WMI. SetResetOnFailure
 * sets the service to restart when it fails, by calling the Win32 failure-action API on the
 * controller's handle.
 */
using System;
using System.Management;
using System.Reflection;
using System.Configuration.Install;
using System.ServiceProcess;
using System.IO;
using System.Runtime.InteropServices;

namespace DataObjects.Services {
  public class ServiceManager : IDisposable {

    private ServiceController _service;
    private string _serviceName;
    /// <summary>
    /// Null means WMI has not been queried yet, and empty means it was queried with no result, so a
    /// failed lookup is not repeated.
    /// </summary>
    private string _installedPath;

    public string ServiceName {
      // Falls back to the constructor's name when the service is not found.
      get { return Installed ? _service.DisplayName : _serviceName; }
    }
    public ServiceController Service {
      get { return _service; }
    }
    public string ServiceFile { get; private set; }

    public bool Installed {
      get { return _service != null; }
    }
    public string InstalledPath {
      get {
        if (_installedPath == null) {
          LoadWMI();
        }
        if (!String.IsNullOrEmpty(_installedPath))
          return _installedPath;
        else return null;
      }
    }

    private void LoadWMI() {
      _installedPath = String.Empty;
      try {
        // Doubles backslashes and escapes single quotes so the name stays inside the WQL string
        // literal.
        string safeName = (_serviceName ?? String.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
        using (ManagementObjectSearcher search = new ManagementObjectSearcher(String.Format("SELECT PathName FROM Win32_Service WHERE Name='{0}'", safeName))) {
          foreach (ManagementObject mo in search.Get()) {
            // Takes only the first match and removes surrounding double quotes; any exception
            // leaves the empty marker set above.
            _installedPath = mo["PathName"].ToString().Trim('"');
            break;
          }
        }
      } catch { }
    }

    public ServiceManager(string name)
      : this(name, (string)null) {
    }

    public ServiceManager(string name, string exec) {
      _installedPath = null;
      _serviceName = name;
      if (String.IsNullOrEmpty(exec)) {
        string fname = Assembly.GetEntryAssembly().Location;
        // Without an explicit path, looks for name.exe next to the entry assembly, for example
        // C:\app\host.exe with name Svc gives C:\app\Svc.exe.
        exec = fname.Replace(Path.GetFileName(fname), name + ".exe");
      }
      ServiceFile = exec;
      TestInstall();
    }

    public void Start() {
      _service.Start();
      // Refresh reloads the controller's cached status so later reads see the change.
      _service.Refresh();
    }
    public void Stop() {
      _service.Stop();
      _service.Refresh();
    }

    public bool WaitFor(ServiceControllerStatus status, int timeout) {
      try {
        // Timeout is in milliseconds; a timeout returns false, and other exceptions propagate
        // after the refresh in finally.
        _service.WaitForStatus(status, TimeSpan.FromMilliseconds(timeout));
        return true;
      } catch (System.ServiceProcess.TimeoutException) {
        return false;
      } finally {
        _service.Refresh();
      }
    }

    public void SetResetOnFailure() {
      _service.Refresh();
      SERVICE_FAILURE_ACTIONS sfa = new SERVICE_FAILURE_ACTIONS();
      sfa.dwResetPeriod = -1; //INFINITE
      sfa.lpRebootMsg = null;
      sfa.lpCommand = null;
      sfa.cActions = 1;
      SC_ACTION action = new SC_ACTION();
      action.Type = SC_ACTION_TYPE.SC_ACTION_RESTART;
      action.Delay = 5;

      // Unmanaged memory for one SC_ACTION, which must stay allocated until the API call returns
      // and is freed in the finally block.
      sfa.lpsaActions = Marshal.AllocHGlobal(Marshal.SizeOf(action));

      Marshal.StructureToPtr(action, sfa.lpsaActions, false);

      bool resultOfCall;
      try {
        // The result is negated, so true here means the call failed and the last Win32 error is
        // thrown below.
        resultOfCall = !ServiceWin32Api.ChangeServiceFailureActions(
          _service.ServiceHandle.DangerousGetHandle(),
          ServiceConfig2InfoLevels.SERVICE_CONFIG_FAILURE_ACTIONS,
          ref sfa);
      } finally {
        Marshal.FreeHGlobal(sfa.lpsaActions); // Free the memory allocated for the ACTIONS collection.
      }
      if (resultOfCall) {
        Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
      }
    }

    public bool TestServiceStatus(ServiceControllerStatus status) {
      // Each status property calls this, so every read queries the service manager again.
      _service.Refresh();
      return _service.Status == status;
    }

    public bool Running { get { return TestServiceStatus(ServiceControllerStatus.Running); } }
    public bool Stopped { get { return TestServiceStatus(ServiceControllerStatus.Stopped); } }
    public bool Stopping { get { return TestServiceStatus(ServiceControllerStatus.StopPending); } }
    public bool Starting { get { return TestServiceStatus(ServiceControllerStatus.StartPending); } }

    protected void TestInstall() {
      try {
        if (_service != null) _service.Dispose();
        _service = new ServiceController(_serviceName);
        // Constructing a ServiceController does not check that the service exists; reading
        // ServiceName does, and it throws for an unknown service, leaving _service null.
        String s = _service.ServiceName;
      } catch {
        _service = null;
      }
    }

    /// <summary>
    /// Returns null when the service is not installed or uninstalls successfully, otherwise an
    /// error helper for the exception.
    /// </summary>
    public ErrorHelper UnInstallService() {
      if (Installed) {
        try {
          string[] args = new string[] { "logtoconsole=no" };
          AssemblyInstaller installer = new AssemblyInstaller(ServiceFile, args);
          installer.UseNewContext = true;
          System.Collections.Hashtable state = new System.Collections.Hashtable();
          installer.Uninstall(state);
        } catch (Exception ex) {
          return ErrorHelperSet.Instance.GetHelper(ex);
        } finally {
          // Runs on success and failure so Installed reflects the actual state afterwards.
          TestInstall();
        }
      }
      return null;
    }

    public ErrorHelper InstallService() {
      if (!Installed) {
        AssemblyInstaller installer = null;
        System.Collections.Hashtable state = null;
        try {
          string[] args = new string[] { "logtoconsole=no" };
          installer = new AssemblyInstaller(ServiceFile, args);
          installer.UseNewContext = true;
          state = new System.Collections.Hashtable();
          installer.Install(state);
          installer.Commit(state);
        } catch (Exception ex) {
          // Rolls back only when setup got as far as creating the state, which means the installer
          // was already constructed.
          if (state != null) installer.Rollback(state);
          return ErrorHelperSet.Instance.GetHelper(ex);
        } finally {
          TestInstall();
        }
      }
      return null;
    }

    public void Dispose() {
      if (_service != null) _service.Dispose();
      // After Dispose, Installed reports false and the control methods can no longer be used.
      _service = null;
    }

  }
}
