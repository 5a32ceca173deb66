using System;
using System.Configuration;

namespace WSCloudSupport.Properties
{
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.1.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("http://trials.cloudhost.example/AlmeVo2011/Pms/Services/Web/AlmeVobookingservice.asmx")]
        public string WSCloudSupport_WSAlmeVoCloud_AlmeVoBookingService
        {
            get
            {
                return ((string)(this["WSCloudSupport_WSAlmeVoCloud_AlmeVoBookingService"]));
            }
        }
    }
}
