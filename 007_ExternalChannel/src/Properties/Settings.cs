using System;
using System.Configuration;

namespace ExternalChannel.Properties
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

        public Settings()
        {
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("10")]
        public int DelaySecCheckIDSBook
        {
            get
            {
                return ((int)(this["DelaySecCheckIDSBook"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("10")]
        public int DelaySecCheckIDSBookWhenFail
        {
            get
            {
                return ((int)(this["DelaySecCheckIDSBookWhenFail"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("3600")]
        public int DelaySecSendEmailWhenFail
        {
            get
            {
                return ((int)(this["DelaySecSendEmailWhenFail"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("C:\\Projects\\SynXis\\output\\ChannelLogFile.txt")]
        public string LogFile
        {
            get
            {
                return ((string)(this["LogFile"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("https://simulator.expediaquickconnect.com/connect/ar")]
        public string URLExpediaAR
        {
            get
            {
                return ((string)(this["URLExpediaAR"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("https://simulator.expediaquickconnect.com/connect/br")]
        public string URLExpediaBR
        {
            get
            {
                return ((string)(this["URLExpediaBR"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("https://simulator.expediaquickconnect.com/connect/bc")]
        public string URLExpediaBC
        {
            get
            {
                return ((string)(this["URLExpediaBC"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("https://supply-xml.booking.com/hotels/xml/availability")]
        public string URLBookingAR
        {
            get
            {
                return ((string)(this["URLBookingAR"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("https://supply-xml.booking.com/hotels/xml/reservations")]
        public string URLBookingBR
        {
            get
            {
                return ((string)(this["URLBookingBR"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("https://supply-xml.booking.com/hotels/xml/rooms")]
        public string URLBookingROOM
        {
            get
            {
                return ((string)(this["URLBookingROOM"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("https://supply-xml.booking.com/hotels/xml/currencies")]
        public string URLBookingCURR
        {
            get
            {
                return ((string)(this["URLBookingCURR"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("mail.user@mailhost.example")]
        public string email_account
        {
            get
            {
                return ((string)(this["email_account"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("mail.user")]
        public string email_user
        {
            get
            {
                return ((string)(this["email_user"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("webmail.mailhost.example")]
        public string email_server
        {
            get
            {
                return ((string)(this["email_server"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("1")]
        public int email_cdoBasic
        {
            get
            {
                return ((int)(this["email_cdoBasic"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("2")]
        public int email_cdoSendUsingPort
        {
            get
            {
                return ((int)(this["email_cdoSendUsingPort"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("100")]
        public int email_connTimeOut
        {
            get
            {
                return ((int)(this["email_connTimeOut"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("25")]
        public int email_smtpPort
        {
            get
            {
                return ((int)(this["email_smtpPort"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool email_smtpSSL
        {
            get
            {
                return ((bool)(this["email_smtpSSL"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://web.mailhost.example")]
        public string urlMailBase
        {
            get
            {
                return ((string)(this["urlMailBase"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("mail.user@mailhost.example")]
        public string HotelEmailCopy
        {
            get
            {
                return ((string)(this["HotelEmailCopy"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("<WS_PUBLIC_KEY>")]
        public string WSPublicKey
        {
            get
            {
                return ((string)(this["WSPublicKey"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool WriteLog
        {
            get
            {
                return ((bool)(this["WriteLog"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool SaveDateTimeInfoToLog
        {
            get
            {
                return ((bool)(this["SaveDateTimeInfoToLog"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://cert.synxis.com/interface/ota2004a.aspx")]
        public string URLSynXisBR
        {
            get
            {
                return ((string)(this["URLSynXisBR"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://cert.synxis.com/interface/ota2004a.aspx")]
        public string URLSynXisBC
        {
            get
            {
                return ((string)(this["URLSynXisBC"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("http://cert.synxis.com/interface/otaintegservice.asmx")]
        public string ExternalChannel_SynXisIntegration_OtaIntegService
        {
            get
            {
                return ((string)(this["ExternalChannel_SynXisIntegration_OtaIntegService"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("729")]
        public double DaysToExport
        {
            get
            {
                return ((double)(this["DaysToExport"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("10")]
        public int DelaySecCheckNHReq
        {
            get
            {
                return ((int)(this["DelaySecCheckNHReq"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://cert.synxis.com/interface/ota2004a.aspx")]
        public string URLSynXisEx
        {
            get
            {
                return ((string)(this["URLSynXisEx"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("<EMAIL_PASSWORD>")]
        public string email_pass
        {
            get
            {
                return ((string)(this["email_pass"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("<BOOKASSIST_CALLER_ID>")]
        public string BookAssist_Caller_ID
        {
            get
            {
                return ((string)(this["BookAssist_Caller_ID"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("https://wsdemo.bookassist.com:8443/OTAInterface/services/BookassistHotelReservationOTAInterface")]
        public string ExternalChannel_BookassistHotelReservationOTAInterface
        {
            get
            {
                return ((string)(this["ExternalChannel_BookassistHotelReservationOTAInterface"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("https://wsdemo.bookassist.com:8443/OTAInterface/services/BookassistHotelInventoryInterface")]
        public string ExternalChannel_BookassistHotelInventoryInterface
        {
            get
            {
                return ((string)(this["ExternalChannel_BookassistHotelInventoryInterface"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("Oracle.DataAccess, Version=2.112.1.0, Culture=neutral, PublicKeyToken=89b483f429c47342")]
        public string OracleFullName
        {
            get
            {
                return ((string)(this["OracleFullName"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://172.29.2.11:82/wswbe/wnechannel.asmx?op=CancelationNotify")]
        public string UrlWebBookingSendCancelationsConfirmation
        {
            get
            {
                return ((string)(this["UrlWebBookingSendCancelationsConfirmation"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://localhost:1700/WSAlmeVo.asmx")]
        public string URLWSServer
        {
            get
            {
                return ((string)(this["URLWSServer"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("http://localhost/WSAlmeVoExternalChannel/WSAlmeVoExternalChannel.asmx")]
        public string ExternalChannel_WSExternalChannels_WSAlmeVoExternalChannel
        {
            get
            {
                return ((string)(this["ExternalChannel_WSExternalChannels_WSAlmeVoExternalChannel"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("http://trials.cloudhost.example/AlmeVo2011/Pms/Services/Web/AlmeVobookingservice.asmx")]
        public string ExternalChannel_WSCloud_AlmeVoBookingService
        {
            get
            {
                return ((string)(this["ExternalChannel_WSCloud_AlmeVoBookingService"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("https://preintranet.chainhost.example/ISF.PMS_WS/WSCNHAvailability.asmx?op=OTA_HotelDescriptiveContentNotif")]
        public string UrlQuaverenSendExportClassifiersDefault
        {
            get
            {
                return ((string)(this["UrlQuaverenSendExportClassifiersDefault"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("https://preintranet.chainhost.example/ISF.PMS_WS/WSCNHAvailability.asmx?op=OTA_HotelRoomList")]
        public string UrlQuaverenGetMappingsDefault
        {
            get
            {
                return ((string)(this["UrlQuaverenGetMappingsDefault"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("https://preintranet.chainhost.example/ISF.PMS_WS/WSCNHAvailability.asmx?op=OTA_HotelRoomList")]
        public string UrlQuaverenMappingsConfirmationDefault
        {
            get
            {
                return ((string)(this["UrlQuaverenMappingsConfirmationDefault"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("https://preintranet.chainhost.example/ISF.PMS_WS/WSCNHAvailability.asmx?op=OTA_HotelAvailNotif")]
        public string UrlQuaverenExportDataDefault
        {
            get
            {
                return ((string)(this["UrlQuaverenExportDataDefault"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("60000")]
        public int QuaverenExportClassifiersTimeOut
        {
            get
            {
                return ((int)(this["QuaverenExportClassifiersTimeOut"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("60000")]
        public int QuaverenExportDataTimeOut
        {
            get
            {
                return ((int)(this["QuaverenExportDataTimeOut"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("60000")]
        public int QuaverenSyncMappingsTimeOut
        {
            get
            {
                return ((int)(this["QuaverenSyncMappingsTimeOut"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("2000")]
        public int MaxQuaverenMessageAvailabilityElementCount
        {
            get
            {
                return ((int)(this["MaxQuaverenMessageAvailabilityElementCount"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("2000")]
        public int MaxQuaverenMessagePriceElementCount
        {
            get
            {
                return ((int)(this["MaxQuaverenMessagePriceElementCount"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("http://localhost/WSAlmeVoSrv/WSAlmeVo.asmx")]
        public string ExternalChannel_DralaTec_WSAlmeVoSrv
        {
            get
            {
                return ((string)(this["ExternalChannel_DralaTec_WSAlmeVoSrv"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("10")]
        public string ExportDataToChannelNumberOfRecordsToProcess
        {
            get
            {
                return ((string)(this["ExportDataToChannelNumberOfRecordsToProcess"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [SpecialSetting(SpecialSetting.ConnectionString)]
        [DefaultSettingValue("Data Source=DEVELOPER;User ID=WECN;Password=<DB_PASSWORD>")]
        public string ConnectionString
        {
            get
            {
                return ((string)(this["ConnectionString"]));
            }
        }
    }
}
