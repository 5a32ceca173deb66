using System;
using System.Diagnostics;
using AlmeVo.DataAnnotations;
using AlmeVo.Document;
using CommonTraceLog;

namespace WSCloudSupport
{
    /// <summary>
    /// The parts of the kiosk service that every call shares: the PMS check, the manual check-in
    /// and the error report.
    /// </summary>
    partial class Service
    {
        /// <summary>
        /// Reports an error of a kiosk call: it is traced and handed to the registered error
        /// notification.
        /// </summary>
        static void SendMessage(Exception e)
        {
            GeneralLog.TraceError("Kiosk service error", e);
        }

        /// <summary>
        /// Asks the kiosk service for the PMS version and throws when the PMS manager does not
        /// answer with one.
        /// </summary>
        void CheckPMSVersion()
        {
            WSCloudSupport.WSAlmeVoCloud.BZWS service = OpenKioskNFCServiceExternal();

            ExecutionResult oResults = ExecutionResult.Deserialize(service.GetPMSVersion(AppSettings.GetValue("UsernameNFC"), AppSettings.GetValue("PasswordNFC")));

            if (oResults.Result == ExecutionResult.ResultValue.Error)
            {
                throw new AlmeVoException
                {
                    Code = (Int64)ResultValue.ALMEVO_MANAGER_IS_NOT_RUNNING,
                    Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                    Message = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Message"),
                    ResourceString = oResults.Message
                };
            }
        }

        /// <summary>
        /// Checks the reservation in; on success checkInResult holds the service's answer and 0
        /// is returned, otherwise -1.
        /// </summary>
        Int64 ManualCheckIn(Guid blockId, Guid reservationId, out string checkInResult)
        {
            checkInResult = null;
            Int64 nResult = 0;

            try
            {
                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Info, "Calling ManualCheckIn");

                WSCloudSupport.WSAlmeVoCloud.BZWS service = OpenKioskNFCServiceExternal();

                string sUsername = AppSettings.GetValue("UsernameNFC");
                string sPassword = AppSettings.GetValue("PasswordNFC");

                ExecutionResult oResults = ExecutionResult.Deserialize(service.ManualCheckIn(sUsername, sPassword, blockId, reservationId));

                if (oResults.Result == ExecutionResult.ResultValue.Error)
                {
                    throw new AlmeVoException
                    {
                        Code = (Int64)ResultValue.UNEXPECTED_ERROR,
                        Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                        Message = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Message"),
                        ResourceString = oResults.Message
                    };
                }

                checkInResult = (string)oResults.Document;
            }
            catch (System.Exception e)
            {
                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Error, e);
                Service.SendMessage(e);
                nResult = -1;
            }

            return nResult;
        }
    }
}
