using System;
using System.Configuration;

namespace ExternalChannelsService.Properties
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
        [DefaultSettingValue("True")]
        public bool OperationsExportData
        {
            get
            {
                return ((bool)(this["OperationsExportData"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool OperationsMappings
        {
            get
            {
                return ((bool)(this["OperationsMappings"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool OperationsReservations
        {
            get
            {
                return ((bool)(this["OperationsReservations"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool OperationsAsyncReservations
        {
            get
            {
                return ((bool)(this["OperationsAsyncReservations"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool OperationsTripAdvisor
        {
            get
            {
                return ((bool)(this["OperationsTripAdvisor"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool OperationsCheckChannelNotification
        {
            get
            {
                return ((bool)(this["OperationsCheckChannelNotification"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string ServiceIdentifier
        {
            get
            {
                return ((string)(this["ServiceIdentifier"]));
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
        [DefaultSettingValue("3600")]
        public int DelaySecClientSendEmailWhenFail
        {
            get
            {
                return ((int)(this["DelaySecClientSendEmailWhenFail"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("60")]
        public int DelaySecCheckChannelsMappings
        {
            get
            {
                return ((int)(this["DelaySecCheckChannelsMappings"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("3600")]
        public int DelaySecSendEmailWhenMappingsFail
        {
            get
            {
                return ((int)(this["DelaySecSendEmailWhenMappingsFail"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("60")]
        public int DelaySecCheckPlanningSynchronization
        {
            get
            {
                return ((int)(this["DelaySecCheckPlanningSynchronization"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("3600")]
        public int DelaySecSendEmailWhenPlanningSynchronizationFail
        {
            get
            {
                return ((int)(this["DelaySecSendEmailWhenPlanningSynchronizationFail"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("System.Data.OracleClient")]
        public string OracleFullName
        {
            get
            {
                return ((string)(this["OracleFullName"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("Data Source=127.0.0.1:5432/echn;User ID=wecn;Password=wecn")]
        public string ConnectionString
        {
            get
            {
                return ((string)(this["ConnectionString"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("echn@localhost")]
        public string email_account
        {
            get
            {
                return ((string)(this["email_account"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("echn")]
        public string email_user
        {
            get
            {
                return ((string)(this["email_user"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("echn")]
        public string email_pass
        {
            get
            {
                return ((string)(this["email_pass"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("127.0.0.1")]
        public string email_server
        {
            get
            {
                return ((string)(this["email_server"]));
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
        [DefaultSettingValue("2525")]
        public int email_smtpPort
        {
            get
            {
                return ((int)(this["email_smtpPort"]));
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
        [DefaultSettingValue("http://127.0.0.1:18080/urlMailBase")]
        public string urlMailBase
        {
            get
            {
                return ((string)(this["urlMailBase"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("STANDIN_WS_PUBLIC_KEY")]
        public string WSPublicKey
        {
            get
            {
                return ((string)(this["WSPublicKey"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/URLWSServer")]
        public string URLWSServer
        {
            get
            {
                return ((string)(this["URLWSServer"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("60000")]
        public int WSAlmeVoTimeOut
        {
            get
            {
                return ((int)(this["WSAlmeVoTimeOut"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("60")]
        public int WSAsyncTimeOut
        {
            get
            {
                return ((int)(this["WSAsyncTimeOut"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("10")]
        public int WSAsyncQuantity
        {
            get
            {
                return ((int)(this["WSAsyncQuantity"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("60000")]
        public int CloudTimeout
        {
            get
            {
                return ((int)(this["CloudTimeout"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("STANDIN_CLOUD_PUBLIC_KEY")]
        public string CloudPublicKey
        {
            get
            {
                return ((string)(this["CloudPublicKey"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("365")]
        public double DaysToExport
        {
            get
            {
                return ((double)(this["DaysToExport"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("30")]
        public double DaysToReservationImport
        {
            get
            {
                return ((double)(this["DaysToReservationImport"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("hotelcopy@localhost")]
        public string HotelEmailCopy
        {
            get
            {
                return ((string)(this["HotelEmailCopy"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("expedia@localhost")]
        public string ExpediaEmailCopy
        {
            get
            {
                return ((string)(this["ExpediaEmailCopy"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("booking@localhost")]
        public string BookingEmailCopy
        {
            get
            {
                return ((string)(this["BookingEmailCopy"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("synxis@localhost")]
        public string SynXisEmailCopy
        {
            get
            {
                return ((string)(this["SynXisEmailCopy"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("bookassist@localhost")]
        public string BookAssistEmailCopy
        {
            get
            {
                return ((string)(this["BookAssistEmailCopy"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("webbooking@localhost")]
        public string WebBookingEmailCopy
        {
            get
            {
                return ((string)(this["WebBookingEmailCopy"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("egds@localhost")]
        public string EGDSEmailCopy
        {
            get
            {
                return ((string)(this["EGDSEmailCopy"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("guestcentric@localhost")]
        public string GuestCentricEmailCopy
        {
            get
            {
                return ((string)(this["GuestCentricEmailCopy"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("pegasus@localhost")]
        public string PegasusEmailCopy
        {
            get
            {
                return ((string)(this["PegasusEmailCopy"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("cubilis@localhost")]
        public string CubilisEmailCopy
        {
            get
            {
                return ((string)(this["CubilisEmailCopy"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("ExternalChannelsService.log")]
        public string LogFile
        {
            get
            {
                return ((string)(this["LogFile"]));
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
        [DefaultSettingValue("STANDIN_CALLER")]
        public string BookAssist_Caller_ID
        {
            get
            {
                return ((string)(this["BookAssist_Caller_ID"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/ExternalChannel_BookassistHotelReservationOTAInterface")]
        public string ExternalChannel_BookassistHotelReservationOTAInterface
        {
            get
            {
                return ((string)(this["ExternalChannel_BookassistHotelReservationOTAInterface"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/ExternalChannel_BookassistHotelInventoryInterface")]
        public string ExternalChannel_BookassistHotelInventoryInterface
        {
            get
            {
                return ((string)(this["ExternalChannel_BookassistHotelInventoryInterface"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/URLExpediaBR")]
        public string URLExpediaBR
        {
            get
            {
                return ((string)(this["URLExpediaBR"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/URLExpediaAR")]
        public string URLExpediaAR
        {
            get
            {
                return ((string)(this["URLExpediaAR"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/URLExpediaBC")]
        public string URLExpediaBC
        {
            get
            {
                return ((string)(this["URLExpediaBC"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/URLExpediaPARR")]
        public string URLExpediaPARR
        {
            get
            {
                return ((string)(this["URLExpediaPARR"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlWebBookingGetReservations")]
        public string UrlWebBookingGetReservations
        {
            get
            {
                return ((string)(this["UrlWebBookingGetReservations"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlWebBookingSendReservationsConfirmation")]
        public string UrlWebBookingSendReservationsConfirmation
        {
            get
            {
                return ((string)(this["UrlWebBookingSendReservationsConfirmation"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlWebBookingSendCancelationsConfirmation")]
        public string UrlWebBookingSendCancelationsConfirmation
        {
            get
            {
                return ((string)(this["UrlWebBookingSendCancelationsConfirmation"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlEGDSGetReservations")]
        public string UrlEGDSGetReservations
        {
            get
            {
                return ((string)(this["UrlEGDSGetReservations"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlEGDSSendReservationsConfirmation")]
        public string UrlEGDSSendReservationsConfirmation
        {
            get
            {
                return ((string)(this["UrlEGDSSendReservationsConfirmation"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlEGDSSendModifyConfirmation")]
        public string UrlEGDSSendModifyConfirmation
        {
            get
            {
                return ((string)(this["UrlEGDSSendModifyConfirmation"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlEGDSSendCancelationsConfirmation")]
        public string UrlEGDSSendCancelationsConfirmation
        {
            get
            {
                return ((string)(this["UrlEGDSSendCancelationsConfirmation"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlEGDSSendExportClassifiers")]
        public string UrlEGDSSendExportClassifiers
        {
            get
            {
                return ((string)(this["UrlEGDSSendExportClassifiers"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlEGDSGetMappings")]
        public string UrlEGDSGetMappings
        {
            get
            {
                return ((string)(this["UrlEGDSGetMappings"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlEGDSMappingsConfirmation")]
        public string UrlEGDSMappingsConfirmation
        {
            get
            {
                return ((string)(this["UrlEGDSMappingsConfirmation"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlEGDSExportAvailability")]
        public string UrlEGDSExportAvailability
        {
            get
            {
                return ((string)(this["UrlEGDSExportAvailability"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlEGDSExportPrices")]
        public string UrlEGDSExportPrices
        {
            get
            {
                return ((string)(this["UrlEGDSExportPrices"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlEGDSConsultPrices")]
        public string UrlEGDSConsultPrices
        {
            get
            {
                return ((string)(this["UrlEGDSConsultPrices"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlGuestCentricReservations")]
        public string UrlGuestCentricReservations
        {
            get
            {
                return ((string)(this["UrlGuestCentricReservations"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlGuestCentricExportData")]
        public string UrlGuestCentricExportData
        {
            get
            {
                return ((string)(this["UrlGuestCentricExportData"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlGuestCentricGetClassifiers")]
        public string UrlGuestCentricGetClassifiers
        {
            get
            {
                return ((string)(this["UrlGuestCentricGetClassifiers"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("STANDIN_GUESTCENTRIC_KEY")]
        public string GuestCentricKey
        {
            get
            {
                return ((string)(this["GuestCentricKey"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("2000")]
        public int MaxGuestCentricMessageAvailabilityElementCount
        {
            get
            {
                return ((int)(this["MaxGuestCentricMessageAvailabilityElementCount"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlPegasusGetReservations")]
        public string UrlPegasusGetReservations
        {
            get
            {
                return ((string)(this["UrlPegasusGetReservations"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlPegasusReservationResponse")]
        public string UrlPegasusReservationResponse
        {
            get
            {
                return ((string)(this["UrlPegasusReservationResponse"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlPegasusSendExportData")]
        public string UrlPegasusSendExportData
        {
            get
            {
                return ((string)(this["UrlPegasusSendExportData"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("pegasus")]
        public string PegasusUser
        {
            get
            {
                return ((string)(this["PegasusUser"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("pegasus")]
        public string PegasusPassword
        {
            get
            {
                return ((string)(this["PegasusPassword"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("STANDIN")]
        public string PegasusSystemID
        {
            get
            {
                return ((string)(this["PegasusSystemID"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("60000")]
        public int PegasusExportTimeOut
        {
            get
            {
                return ((int)(this["PegasusExportTimeOut"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("3")]
        public int PegasusExportCommunicationRetry
        {
            get
            {
                return ((int)(this["PegasusExportCommunicationRetry"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlCubilisGetReservations")]
        public string UrlCubilisGetReservations
        {
            get
            {
                return ((string)(this["UrlCubilisGetReservations"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlCubilisSendExportData")]
        public string UrlCubilisSendExportData
        {
            get
            {
                return ((string)(this["UrlCubilisSendExportData"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlCubilisGetClassifiers")]
        public string UrlCubilisGetClassifiers
        {
            get
            {
                return ((string)(this["UrlCubilisGetClassifiers"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/URLBookingBR")]
        public string URLBookingBR
        {
            get
            {
                return ((string)(this["URLBookingBR"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/URLBookingBMR")]
        public string URLBookingBMR
        {
            get
            {
                return ((string)(this["URLBookingBMR"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/URLBookingROOM")]
        public string URLBookingROOM
        {
            get
            {
                return ((string)(this["URLBookingROOM"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/URLBookingCURR")]
        public string URLBookingCURR
        {
            get
            {
                return ((string)(this["URLBookingCURR"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/URLBookingExportAvailability")]
        public string URLBookingExportAvailability
        {
            get
            {
                return ((string)(this["URLBookingExportAvailability"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/URLBookingExportPrices")]
        public string URLBookingExportPrices
        {
            get
            {
                return ((string)(this["URLBookingExportPrices"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("2000")]
        public int MaxEGDSMessageAvailabilityElementCount
        {
            get
            {
                return ((int)(this["MaxEGDSMessageAvailabilityElementCount"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("2000")]
        public int MaxEGDSMessagePriceElementCount
        {
            get
            {
                return ((int)(this["MaxEGDSMessagePriceElementCount"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("365")]
        public int MaxEGDSAvailabilityPeriodDaysCount
        {
            get
            {
                return ((int)(this["MaxEGDSAvailabilityPeriodDaysCount"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("365")]
        public int MaxEGDSPricePeriodDaysCount
        {
            get
            {
                return ((int)(this["MaxEGDSPricePeriodDaysCount"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("3")]
        public int EGDSExportCommunicationRetry
        {
            get
            {
                return ((int)(this["EGDSExportCommunicationRetry"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("10")]
        public int EGDSAsyncExportQuantityDefault
        {
            get
            {
                return ((int)(this["EGDSAsyncExportQuantityDefault"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("2000")]
        public int MaxExpediaMessageElementCount
        {
            get
            {
                return ((int)(this["MaxExpediaMessageElementCount"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("365")]
        public int MaxExpediaAvailabilityPeriodDaysCount
        {
            get
            {
                return ((int)(this["MaxExpediaAvailabilityPeriodDaysCount"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("60000")]
        public int ExpediaExportTimeOut
        {
            get
            {
                return ((int)(this["ExpediaExportTimeOut"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("3")]
        public int ExpediaExportCommunicationRetry
        {
            get
            {
                return ((int)(this["ExpediaExportCommunicationRetry"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("10")]
        public int ExpediaAsyncQuantity
        {
            get
            {
                return ((int)(this["ExpediaAsyncQuantity"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("STANDIN_TRIPADVISOR_KEY")]
        public string TripAdvisorReviewExpressKey
        {
            get
            {
                return ((string)(this["TripAdvisorReviewExpressKey"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlReviewExpress")]
        public string UrlReviewExpress
        {
            get
            {
                return ((string)(this["UrlReviewExpress"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlReviewExpressOptIn")]
        public string UrlReviewExpressOptIn
        {
            get
            {
                return ((string)(this["UrlReviewExpressOptIn"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string TripAdvisorLocationIdTestes
        {
            get
            {
                return ((string)(this["TripAdvisorLocationIdTestes"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("TripAdvisorReviewExpressMappings.csv")]
        public string TripAdvisorMappingFilePath
        {
            get
            {
                return ((string)(this["TripAdvisorMappingFilePath"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("127.0.0.1")]
        public string TripAdvisorFTP
        {
            get
            {
                return ((string)(this["TripAdvisorFTP"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("tripadvisor")]
        public string TripAdvisorFTPUsername
        {
            get
            {
                return ((string)(this["TripAdvisorFTPUsername"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("tripadvisor")]
        public string TripAdvisorFTPPassword
        {
            get
            {
                return ((string)(this["TripAdvisorFTPPassword"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("mappings")]
        public string TripAdvisorRemoteDirectortyFTP
        {
            get
            {
                return ((string)(this["TripAdvisorRemoteDirectortyFTP"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("7")]
        public int TripAdvisorReviewExpressInterval
        {
            get
            {
                return ((int)(this["TripAdvisorReviewExpressInterval"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("3600")]
        public int DelayCheckTripAdvisorReviewExpress
        {
            get
            {
                return ((int)(this["DelayCheckTripAdvisorReviewExpress"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string TripAdvisorReviewExpressCountry
        {
            get
            {
                return ((string)(this["TripAdvisorReviewExpressCountry"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("tripadvisor@localhost")]
        public string TripAdvisorReviewExpressEmail
        {
            get
            {
                return ((string)(this["TripAdvisorReviewExpressEmail"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("en")]
        public string TripAdvisorReviewExpressLanguage
        {
            get
            {
                return ((string)(this["TripAdvisorReviewExpressLanguage"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("30")]
        public int DelayClearAllExportToHistoryByDate
        {
            get
            {
                return ((int)(this["DelayClearAllExportToHistoryByDate"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("10")]
        public int HotelChannelCountOnExportRequestToHistory
        {
            get
            {
                return ((int)(this["HotelChannelCountOnExportRequestToHistory"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("60000")]
        public int OmnibeesExportTimeOut
        {
            get
            {
                return ((int)(this["OmnibeesExportTimeOut"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlOmnibeesGetReservations")]
        public string UrlOmnibeesGetReservations
        {
            get
            {
                return ((string)(this["UrlOmnibeesGetReservations"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlOmnibeesConfirmReservations")]
        public string UrlOmnibeesConfirmReservations
        {
            get
            {
                return ((string)(this["UrlOmnibeesConfirmReservations"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlOmnibeesExportData")]
        public string UrlOmnibeesExportData
        {
            get
            {
                return ((string)(this["UrlOmnibeesExportData"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlOmnibeesGetClassifiers")]
        public string UrlOmnibeesGetClassifiers
        {
            get
            {
                return ((string)(this["UrlOmnibeesGetClassifiers"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("365")]
        public int MaxOmnibeesAvailabilityPeriodDaysCount
        {
            get
            {
                return ((int)(this["MaxOmnibeesAvailabilityPeriodDaysCount"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("365")]
        public int MaxOmnibeesPricePeriodDaysCount
        {
            get
            {
                return ((int)(this["MaxOmnibeesPricePeriodDaysCount"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("STANDIN_PUSH")]
        public string OmnibeesUserCodePush
        {
            get
            {
                return ((string)(this["OmnibeesUserCodePush"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("STANDIN_PULL")]
        public string OmnibeesUserCodePull
        {
            get
            {
                return ((string)(this["OmnibeesUserCodePull"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlParityRateGetReservations")]
        public string UrlParityRateGetReservations
        {
            get
            {
                return ((string)(this["UrlParityRateGetReservations"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlParityRateGetReservationsRoomCloud")]
        public string UrlParityRateGetReservationsRoomCloud
        {
            get
            {
                return ((string)(this["UrlParityRateGetReservationsRoomCloud"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlParityRateConfirmReservations")]
        public string UrlParityRateConfirmReservations
        {
            get
            {
                return ((string)(this["UrlParityRateConfirmReservations"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlParityRateConfirmReservationsRoomCloud")]
        public string UrlParityRateConfirmReservationsRoomCloud
        {
            get
            {
                return ((string)(this["UrlParityRateConfirmReservationsRoomCloud"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlParityRateGetClassifiers")]
        public string UrlParityRateGetClassifiers
        {
            get
            {
                return ((string)(this["UrlParityRateGetClassifiers"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlParityRateGetClassifiersRoomCloud")]
        public string UrlParityRateGetClassifiersRoomCloud
        {
            get
            {
                return ((string)(this["UrlParityRateGetClassifiersRoomCloud"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("parityrate")]
        public string ParityRateUser
        {
            get
            {
                return ((string)(this["ParityRateUser"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("roomcloud")]
        public string ParityRateUserRoomCloud
        {
            get
            {
                return ((string)(this["ParityRateUserRoomCloud"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("parityrate")]
        public string ParityRatePassword
        {
            get
            {
                return ((string)(this["ParityRatePassword"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("roomcloud")]
        public string ParityRatePasswordRoomCloud
        {
            get
            {
                return ((string)(this["ParityRatePasswordRoomCloud"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("STANDIN_PARITYRATE_KEY")]
        public string ParityRateKey
        {
            get
            {
                return ((string)(this["ParityRateKey"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("STANDIN_ROOMCLOUD_KEY")]
        public string ParityRateKeyRoomCloud
        {
            get
            {
                return ((string)(this["ParityRateKeyRoomCloud"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlParityRateExportData")]
        public string UrlParityRateExportData
        {
            get
            {
                return ((string)(this["UrlParityRateExportData"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlParityRateExportDataRoomCloud")]
        public string UrlParityRateExportDataRoomCloud
        {
            get
            {
                return ((string)(this["UrlParityRateExportDataRoomCloud"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("60000")]
        public int ParityRateExportAvailabilityTimeOut
        {
            get
            {
                return ((int)(this["ParityRateExportAvailabilityTimeOut"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("60000")]
        public int ParityRateExportPriceTimeOut
        {
            get
            {
                return ((int)(this["ParityRateExportPriceTimeOut"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("2000")]
        public int MaxParityRateMessageAvailabilityElementCount
        {
            get
            {
                return ((int)(this["MaxParityRateMessageAvailabilityElementCount"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("2000")]
        public int MaxParityRateMessagePriceElementCount
        {
            get
            {
                return ((int)(this["MaxParityRateMessagePriceElementCount"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlTravelClickSendExport")]
        public string UrlTravelClickSendExport
        {
            get
            {
                return ((string)(this["UrlTravelClickSendExport"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlTravelClickSendExportAction")]
        public string UrlTravelClickSendExportAction
        {
            get
            {
                return ((string)(this["UrlTravelClickSendExportAction"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlTravelClickExportReply")]
        public string UrlTravelClickExportReply
        {
            get
            {
                return ((string)(this["UrlTravelClickExportReply"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlTravelClickResponseReservationReplyDefault")]
        public string UrlTravelClickResponseReservationReplyDefault
        {
            get
            {
                return ((string)(this["UrlTravelClickResponseReservationReplyDefault"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("/HTNG2011B_SubmitRequest")]
        public string UrlTravelClickResponseReservationActionDefault
        {
            get
            {
                return ((string)(this["UrlTravelClickResponseReservationActionDefault"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:18080/UrlTravelClickResponseReservationDefault")]
        public string UrlTravelClickResponseReservationDefault
        {
            get
            {
                return ((string)(this["UrlTravelClickResponseReservationDefault"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("60000")]
        public int TravelClickExportTimeOut
        {
            get
            {
                return ((int)(this["TravelClickExportTimeOut"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("10")]
        public int ExportDataToChannelNumberOfRecordsToProcess
        {
            get
            {
                return ((int)(this["ExportDataToChannelNumberOfRecordsToProcess"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("2")]
        public int ExportDataToChannelNumberOfThreads
        {
            get
            {
                return ((int)(this["ExportDataToChannelNumberOfThreads"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("60000")]
        public int ConnectionKeepAliveTime
        {
            get
            {
                return ((int)(this["ConnectionKeepAliveTime"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("critical@localhost")]
        public string CriticalNotifications
        {
            get
            {
                return ((string)(this["CriticalNotifications"]));
            }
        }

        [ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [DefaultSettingValue("CHANNELS CRITICAL ERROR ({0}) - NEED INMEDIATE ACTION")]
        public string CriticalNotificationTitle
        {
            get
            {
                return ((string)(this["CriticalNotificationTitle"]));
            }
        }
    }
}
