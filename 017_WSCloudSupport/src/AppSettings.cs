using System.Configuration;

namespace WSCloudSupport
{
    /// <summary>
    /// Reads the program's appSettings; a missing key gives null.
    /// </summary>
    public static class AppSettings
    {
        public static string GetValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
