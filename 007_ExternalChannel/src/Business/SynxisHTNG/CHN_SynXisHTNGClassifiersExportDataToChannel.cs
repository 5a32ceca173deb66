/*
 * Exports company-profile classifiers to a remote channel, one classifier at a time, through XML
 * request and response calls over HTTP. ProcessClassifiers picks read, modify and create calls
 * based on whether a channel code is already stored and on what the previous call answered, and
 * logs the details when the final call ends in Error. The three request builders turn a classifier
 * and its JSON data into read, create or modify request objects. SerializeObject wraps each
 * request in a SOAP envelope carrying the profile credentials, and DeserializeObject maps the
 * reply back to the matching response class; both are keyed by the same post type that each call
 * passes to HTTPPost. A successful create or modify writes the returned CRS identifier back
 * through CWNHExportedClassifiers and marks the classifier Exported.
 */
using ChannelComunicationBase = ExternalChannel.Business.ChannelComunicationBase;
using ChannelClassifiersExportDataToChannelBase = ExternalChannel.Business.ChannelClassifiersExportDataToChannelBase;
using ECode = ExternalChannelsCommon.ECode;
using SynXisProfileMessages.CompanyProfile;
using WebBusiness.Objects;
using HotelChannel = ExternalChannel.Data.HotelChannel;
using ChannelConfigurationDefault = ExternalChannel.Data.ChannelConfigurationDefault;
using ExternalChannelsCommon;
using ExternalChannel.Data;
using Newtonsoft.Json;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalreNex;
using SynXisProfileMessages;
using System.IO;
using CompanyProfile = SynXisProfileMessages.CompanyProfile;

namespace ExternalChannel.Business.SynxisHTNG
{
    /// <summary>
    /// Class of SynXis channel classifiers (company profiles) export data to channel
    /// </summary>
    public class CHN_SynXisHTNGClassifiersExportDataToChannel : ChannelClassifiersExportDataToChannelBase
    {
        /// <summary>
        /// List of classifiers to be exported
        /// </summary>
        protected List<object> classifiersList = new List<object>();

        /// <summary>
        /// Contains last modified date
        /// </summary>
        private DateTime lastModifiedDate = new DateTime();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hotel">Hotel configuration</param>
        /// <param name="defaultConfigurations">Default configurations</param>
        /// <param name="dateTimeNow">datetime now</param>
        /// <param name="lblVersion">version label</param>
        /// <param name="version">version</param>
        public CHN_SynXisHTNGClassifiersExportDataToChannel(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
            // These locals stay empty when the hotel has no specific URLs, and the empty value
            // then selects the default configuration URL below.
            string urlFindProfile = string.Empty;
            string urlCreateProfile = string.Empty;
            string urlUpdateProfile = string.Empty;

            // The null check comes first so Any is never called on a null collection. A key
            // missing from the map leaves its local at the value TryGetValue gives on failure,
            // which the IsNullOrEmpty tests below treat as absent.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                //get specific channel urls
                hotel.SpecificUrls.TryGetValue(EUrlType.FindProfile, out urlFindProfile);
                hotel.SpecificUrls.TryGetValue(EUrlType.CreateProfile, out urlCreateProfile);
                hotel.SpecificUrls.TryGetValue(EUrlType.UpdateProfile, out urlUpdateProfile);
            }

            // One hotel-level ClassifiersTimeOut, when set, overrides all three call timeouts at
            // once. Only when it is null does each call use its own default. Example: a
            // ClassifiersTimeOut of 30 gives 30 for find, create and update alike.
            this.TimeOutFindProfile = hotel.ClassifiersTimeOut ?? defaultConfigurations.TimeOutFindProfile;
            this.TimeOutCreateProfile = hotel.ClassifiersTimeOut ?? defaultConfigurations.TimeOutCreateProfile;
            this.TimeOutUpdateProfile = hotel.ClassifiersTimeOut ?? defaultConfigurations.TimeOutUpdateProfile;
            // A hotel-specific URL wins only when it is non-empty. An empty string counts as
            // missing and falls back to the default configuration URL.
            this.UrlFindProfile = !string.IsNullOrEmpty(urlFindProfile) ? urlFindProfile : defaultConfigurations.UrlFindProfile;
            this.UrlCreateProfile = !string.IsNullOrEmpty(urlCreateProfile) ? urlCreateProfile : defaultConfigurations.UrlCreateProfile;
            this.UrlUpdateProfile = !string.IsNullOrEmpty(urlUpdateProfile) ? urlUpdateProfile : defaultConfigurations.UrlUpdateProfile;
        }

        /// <summary>
        /// Process classifiers into from wNotHub to channel.
        /// </summary>
        /// <param name="classifiersToExportList">classifiers to export list</param>
        /// <param name="profileLevel">profile level</param>
        protected override void ProcessClassifiers(IEnumerable<ClassifierDataToChannel> classifiersToExportList, CompanyProfile.UniqueID_TypeCompanyNameCodeContext profileLevel)
        {
            // Starts as a fresh model, so until the first call assigns it, the result reads as
            // Success, the first enum member.
            ReponseResultModel responseResultModel = new ReponseResultModel();
            try
            {
                // The start, error and end traces all read the first element's ID, so the list is
                // expected to hold at least one classifier. The whole loop shares this one try
                // block, so an exception escaping the loop ends processing of the remaining
                // classifiers and is only traced.
                CommonTraceLog.GeneralLog.TraceVerbose("STARTING to process classifiers with ID[{0}] and profileLevel[{1}] ", GuidExt.ToHex(classifiersToExportList.First().ID), profileLevel);

                //Process each company profile
                foreach (ClassifierDataToChannel classifier in classifiersToExportList)
                {
                    //============================================================================================================================
                    //Based on RequestModel.md document
                    //============================================================================================================================
                    CommonTraceLog.GeneralLog.TraceVerbose("Checking if the EXEN_ID[{0}] has CRSCode from SynXis id in our DB.", GuidExt.ToHex(classifier.ID));

                    //============================================================================================================================
                    //1 - if a ClassifiersDataToReport contains a value in the SynXis id(CRS Code) column
                    if (!string.IsNullOrEmpty(classifier.ChannelCodeInSynXis))
                    {
                        //Process a MODIFY REQUEST
                        responseResultModel = ProcessModifyClassifierRequest(this.UrlUpdateProfile, classifier, profileLevel);

                        //> if a “profile not found” error is returned in response a create profile is sent to SynXis with the company code as the EN id
                        if (responseResultModel.IsCommunicationSuccess && responseResultModel.EReponseResult == EReponseResult.NeedsProfileCreation)
                        {
                            //Process a CREATE PROFILE REQUEST
                            responseResultModel = ProcessCreateCompanyProfileRequest(this.UrlCreateProfile, classifier, profileLevel);
                        }
                    }
                    //============================================================================================================================
                    //2 - if a ClassifiersDataToReport contains no value in the SynXis id(CRS Code) column
                    else
                    {
                        //Process a READ REQUEST
                        responseResultModel = ProcessReadClassifierRequest(this.UrlFindProfile, classifier, profileLevel);

                        //> if a profile is found(profile already exists in SynXis) a modify request is sent and if successful the session for that entity is marked resolved.
                        if (responseResultModel.IsCommunicationSuccess && responseResultModel.EReponseResult == EReponseResult.Success)
                        {
                            // Reached only when the read communicated and reported a SuccessType
                            // item. The modify that follows builds its own fresh result, which
                            // replaces the read result.
                            CommonTraceLog.GeneralLog.TraceVerbose("The profile already exists in SynXis.");

                            //Process a MODIFY REQUEST
                            responseResultModel = ProcessModifyClassifierRequest(this.UrlUpdateProfile, classifier, profileLevel);
                        }
                        //> if a “profile not found” error is returned in response a create profile is sent to SynXis with the company code as the EN id 
                        else if (responseResultModel.IsCommunicationSuccess && responseResultModel.EReponseResult == EReponseResult.NeedsProfileCreation)
                        {
                            // A create is sent only after a read that communicated and reported a
                            // matching not-found error. A failed connection or any other error
                            // falls through with the read result unchanged.
                            CommonTraceLog.GeneralLog.TraceVerbose("Company profile not found in SynXis, we need to create it.");

                            //Process a CREATE PROFILE REQUEST
                            responseResultModel = ProcessCreateCompanyProfileRequest(this.UrlCreateProfile, classifier, profileLevel);
                        }
                    }

                    //Check the responses in order to know if we have another type of error than Profile not found
                    //We don't need to check PROFILE NOT FOUND errors because in this cases we need to CREATE a profile
                    if (responseResultModel.EReponseResult == EReponseResult.Error)
                    {
                        // Each Process method returns a new model, so responseResultModel holds
                        // only the last call's response here. Example: a read finds the profile
                        // and the modify then fails with an error; only ProfileModifyRS is set, so
                        // only modify errors are logged.
                        CheckingUnexpectedErrors(responseResultModel, classifier, profileLevel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only exceptions that escape the per-classifier calls reach here, since the
                // Process methods catch their own and turn them into Error results.
                CommonTraceLog.GeneralLog.TraceError("Error at ProcessClassifiers: ID[" + GuidExt.ToHex(classifiersToExportList.First().ID) + "]; profileLevel[" + profileLevel.ToString() + "]", ex);
            }
            finally
            {
                // Runs after success or a caught exception alike, closing the trace opened at the
                // start.
                CommonTraceLog.GeneralLog.TraceVerbose("ENDING to process classifiers with ID[{0}] and profileLevel[{1}] ", GuidExt.ToHex(classifiersToExportList.First().ID), profileLevel);
            }
        }

        /// <summary>
        /// Process a Read request to SynXis
        /// </summary>
        /// <param name="urlChannelResponse">Url Channel Response</param>
        /// <param name="classifier">Classifier to read</param>
        /// <param name="profileLevel">Hotel or Chain context</param>
        private ReponseResultModel ProcessReadClassifierRequest(string urlChannelResponse, ClassifierDataToChannel classifier, SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext profileLevel)
        {

            // Sends one read for a classifier with no stored channel code. It classifies the
            // answer as Success (the profile exists), NeedsProfileCreation (a matching not-found
            // error) or Error, and ProcessClassifiers uses that to choose the next call.
            CommonTraceLog.GeneralLog.TraceVerbose("Processing a [READ] request to SynXis. The row ID[{0}] has no CRSCode.", GuidExt.ToHex(classifier.ID));
            ReponseResultModel responseResultModel = new ReponseResultModel();

            // Any exception here, including one from the cast or from reading Items, is turned
            // into an Error result by the catch below, so the caller never sees it thrown.
            try
            {
                object objResponse = null;
                string responseStr = string.Empty;
                ECode outComeCode = ECode.None;
                // The request identifies the profile by the classifier's EntityCode and by the
                // code chosen for the profile level; see GetReadRequestMessage.
                CompanyProfile.OTA_ReadRQ requestMessage = GetReadRequestMessage(classifier, profileLevel);

                //make a call to channel
                responseResultModel.IsCommunicationSuccess = this.HTTPPost(
                        urlChannelResponse,
                        this.TimeOutFindProfile,
                        requestMessage,
                        ChannelComunicationBase.EPostType.ClassifiersExportDataToChannelRead,
                        out objResponse,
                        out responseStr,
                        out outComeCode);

                // The cast expects the object DeserializeObject builds for the Read post type. An
                // object of another type makes the cast throw, and a null response makes the Items
                // access below throw; either way the catch reports Error.
                responseResultModel.ProfileReadRS = (CompanyProfile.OTA_ProfileReadRS)objResponse;

                //Check response to know what we should do
                if (responseResultModel.ProfileReadRS.Items.Any(x => x is CompanyProfile.SuccessType))
                {
                    // Any SuccessType item anywhere in Items counts as found, even if error items
                    // are also present.
                    responseResultModel.EReponseResult = EReponseResult.Success;
                }
                else
                {
                    // Only the first ErrorsType item is examined, and further ErrorsType items in
                    // the same response are ignored.
                    CompanyProfile.ErrorsType errorType = (CompanyProfile.ErrorsType)responseResultModel.ProfileReadRS.Items.FirstOrDefault(x => x.GetType() == typeof(CompanyProfile.ErrorsType));

                    // Only errors whose ShortText contains one of these phrases and whose Type is
                    // exactly "3" become NeedsProfileCreation. Any other error, including the same
                    // text with another type, is reported as Error and no create is sent.
                    if (errorType.Error.Any(x => (x.ShortText.Contains("Invalid Profile") ||
                                                 x.ShortText.Contains("Error No Company Found")) &&
                                                 x.Type == "3"))
                    {
                        responseResultModel.EReponseResult = EReponseResult.NeedsProfileCreation;
                    }
                    else
                    {
                        responseResultModel.EReponseResult = EReponseResult.Error;
                    }
                }

                // IsCommunicationSuccess is returned as HTTPPost reported it, and the caller
                // checks it together with EReponseResult.
                return responseResultModel;
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Error at ProcessReadClassifierRequest: ID[" + GuidExt.ToHex(classifier.ID) + "]; profileLevel[" + profileLevel.ToString() + "]", ex);
                // IsCommunicationSuccess keeps whatever was set before the exception. An exception
                // after a successful post therefore yields a communicated call with an Error
                // result, which ProcessClassifiers passes on to CheckingUnexpectedErrors.
                responseResultModel.EReponseResult = EReponseResult.Error;
                return responseResultModel;
            }
        }

        /// <summary>
        /// Process a Create Company profile request to SynXis
        /// </summary>
        /// <param name="urlChannelResponse">Url Channel Response</param>
        /// <param name="classifier">Classifier to read</param>
        /// <param name="profileLevel">Hotel or Chain context</param>
        private ReponseResultModel ProcessCreateCompanyProfileRequest(string urlChannelResponse, ClassifierDataToChannel classifier, SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext profileLevel)
        {
            // Sends the create request and, on success, stores the returned CRS identifier for the
            // classifier. Unlike read and modify it never reports NeedsProfileCreation, so a
            // create is always the last call made for a classifier.
            CommonTraceLog.GeneralLog.TraceVerbose("Company profile not found in SynXis, we need to create it.");

            ReponseResultModel responseResultModel = new ReponseResultModel();
            try
            {
                object objResponse;
                string responseStr = string.Empty;
                ECode outComeCode = ECode.None;
                // Used only on success, to write the channel identifier and the Exported state
                // back for this classifier's EntityCode.
                CWNHExportedClassifiers objClassiferUpdate = new CWNHExportedClassifiers();
                // Built from the classifier JSON; see GetCreateRequestMessage for which profile
                // parts are sent for which fields.
                CompanyProfile.OTA_ProfileCreateRQ requestMessage = GetCreateRequestMessage(classifier, profileLevel);

                //make a call to channel
                responseResultModel.IsCommunicationSuccess = this.HTTPPost(
                        urlChannelResponse,
                        this.TimeOutCreateProfile,
                        requestMessage,
                        ChannelComunicationBase.EPostType.ClassifiersExportDataToChannelCreate,
                        out objResponse,
                        out responseStr,
                        out outComeCode);

                // Assigned before the success check so the create errors stay readable by
                // CheckingUnexpectedErrors from the returned model.
                responseResultModel.ProfileCreateRS = (CompanyProfile.OTA_ProfileCreateRS)objResponse;

                // Both a successful post and a SuccessType item are required. A response carrying
                // only errors, or a failed post, ends as Error.
                if (responseResultModel.IsCommunicationSuccess && responseResultModel.ProfileCreateRS.Items.Any(x => x is CompanyProfile.SuccessType))
                {
                    //Get CRS Code from channel
                    var synXisIDs = responseResultModel.ProfileCreateRS.Items.Where(x => x.GetType() == typeof(CompanyProfile.UniqueID_Type)).Cast<CompanyProfile.UniqueID_Type>();
                    // Among all UniqueID_Type items, only the first whose ID_Context is CRS is
                    // taken, and its ID is passed to UpdateClassifierWithSynXisInformation below.
                    CompanyProfile.UniqueID_Type synXisID = synXisIDs.FirstOrDefault(x => x.ID_Context == CompanyProfile.UniqueID_TypeID_Context.CRS);

                    //Update classifier with SynXis information
                    objClassiferUpdate.UpdateClassifierWithSynXisInformation(classifier.EntityCode, synXisID.ID, EExportClassifiersState.Exported);

                    //Return success
                    responseResultModel.EReponseResult = EReponseResult.Success;
                    // Success is set only after the update call, so an exception from the update
                    // turns the result into Error in the catch even though the channel accepted
                    // the profile.
                    CommonTraceLog.GeneralLog.TraceVerbose("Company profile with PMSCode[{0}] was sucessfully [CREATED] in SynXis with CRSCode[{1}].", classifier.EntityCode, synXisID.ID);
                }
                else
                {
                    // A failed post also lands here with IsCommunicationSuccess false, and
                    // CheckingUnexpectedErrors skips such results.
                    responseResultModel.EReponseResult = EReponseResult.Error;
                }

                return responseResultModel;
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Error at ProcessCreateCompanyProfileRequest: ID[" + GuidExt.ToHex(classifier.ID) + "]; profileLevel[" + profileLevel.ToString() + "]", ex);
                // As in the read path, IsCommunicationSuccess keeps its earlier value, so an
                // exception after a successful post is still passed on for error logging.
                responseResultModel.EReponseResult = EReponseResult.Error;
                return responseResultModel;
            }
        }

        /// <summary>
        /// Process a Modify classifier request to SynXis
        /// </summary>
        /// <param name="urlChannelResponse">Url Channel Response</param>
        /// <param name="classifier">Classifier to read</param>
        /// <param name="profileLevel">Hotel or Chain context</param>
        private ReponseResultModel ProcessModifyClassifierRequest(string urlChannelResponse, ClassifierDataToChannel classifier, SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext profileLevel)
        {

            // Sends a modify for a classifier that has a stored channel code or was just found by
            // a read. Success stores the returned CRS identifier, a matching not-found error
            // yields NeedsProfileCreation, and anything else yields Error.
            CommonTraceLog.GeneralLog.TraceVerbose("Processing a [MODIFY] request to SynXis.");
            ReponseResultModel responseResultModel = new ReponseResultModel();

            try
            {
                object objResponse;
                string responseStr = string.Empty;
                ECode outComeCode = ECode.None;
                // Used only on success, to write the identifier and the Exported state back for
                // this classifier's EntityCode.
                CWNHExportedClassifiers objClassiferUpdate = new CWNHExportedClassifiers();
                CompanyProfile.OTA_ProfileModifyRQ requestMessage = GetModifyRequestMessage(classifier, profileLevel);

                //make a call to channel
                responseResultModel.IsCommunicationSuccess = this.HTTPPost(
                        urlChannelResponse,
                        this.TimeOutUpdateProfile,
                        requestMessage,
                        ChannelComunicationBase.EPostType.ClassifiersExportDataToChannelUpdate,
                        out objResponse,
                        out responseStr,
                        out outComeCode);

                // Assigned before any check so the modify errors stay available to
                // CheckingUnexpectedErrors.
                responseResultModel.ProfileModifyRS = (CompanyProfile.OTA_ProfileModifyRS)objResponse;

                //Check response to know what we should do
                if (responseResultModel.IsCommunicationSuccess && responseResultModel.ProfileModifyRS.Items.Any(x => x is CompanyProfile.SuccessType))
                {
                    //Get CRS Code from channel
                    var synXisIDs = responseResultModel.ProfileModifyRS.Items.Where(x => x.GetType() == typeof(CompanyProfile.UniqueID_Type)).Cast<CompanyProfile.UniqueID_Type>();
                    // As in the create path, the first CRS-context UniqueID_Type item supplies the
                    // identifier written back with the Exported state.
                    CompanyProfile.UniqueID_Type synXisID = synXisIDs.FirstOrDefault(x => x.ID_Context == CompanyProfile.UniqueID_TypeID_Context.CRS);

                    //Update classifier with SynXis information
                    objClassiferUpdate.UpdateClassifierWithSynXisInformation(classifier.EntityCode, synXisID.ID, EExportClassifiersState.Exported);

                    // Set after the write-back, so an exception from the update call ends as Error
                    // in the catch instead.
                    responseResultModel.EReponseResult = EReponseResult.Success;
                    CommonTraceLog.GeneralLog.TraceVerbose("Company profile with PMSCode[{0}] was sucessfully [UPDATED] in SynXis with CRSCode[{1}].", classifier.EntityCode, synXisID.ID);
                }
                else if(responseResultModel.IsCommunicationSuccess && responseResultModel.ProfileModifyRS.Items.Any(x => x is CompanyProfile.ErrorsType))
                {
                    // Reached only when the post succeeded and the response has no SuccessType
                    // item but at least one ErrorsType item. Only the first ErrorsType item is
                    // examined.
                    CompanyProfile.ErrorsType errorType = (CompanyProfile.ErrorsType)responseResultModel.ProfileModifyRS.Items.FirstOrDefault(x => x.GetType() == typeof(CompanyProfile.ErrorsType));
      
                    // The modify response is matched on ShortText and on Type == "3", as is the
                    // read response. The two parsers are separate, so changing one of them does
                    // not keep them consistent.
                    if (errorType.Error.Any(x => (x.ShortText.Contains("Invalid Profile") ||
                                                 x.ShortText.Contains("Error No Company Found")) &&
                                                 x.Type == "3"))
                        {
                            responseResultModel.EReponseResult = EReponseResult.NeedsProfileCreation;
                        }
                        else
                        {
                            responseResultModel.EReponseResult = EReponseResult.Error;
                        }
                    
                }
                else
                {
                    // Covers a failed post and a response that has neither success nor error
                    // items.
                    responseResultModel.EReponseResult = EReponseResult.Error;
                }

                return responseResultModel;
            }
            catch (Exception ex)
            {
                // The model returned from here keeps any IsCommunicationSuccess value already set,
                // as in the read and create paths.
                CommonTraceLog.GeneralLog.TraceError("Error at ProcessModifyClassifierRequest: ID[" + GuidExt.ToHex(classifier.ID) + "]; profileLevel[" + profileLevel.ToString() + "]", ex);
                responseResultModel.EReponseResult = EReponseResult.Error;
                return responseResultModel;
            }
        }

        /// <summary>
        /// Checking unexpected errors
        /// </summary>
        /// <param name="responseResultModel">Response result model</param>
        /// <param name="classifier">Classifier to export</param>
        /// <param name="profileLevel">Hotel or Chain context</param>
        private void CheckingUnexpectedErrors(ReponseResultModel responseResultModel, ClassifierDataToChannel classifier, SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext profileLevel)
        {
            // Builds one log line for a call that reached the channel and ended in Error,
            // appending every error entry of each response present in the model. Example: a modify
            // answer with two errors adds two "At MODIFY Request" segments after this prefix.
            string message = "Error at CheckingUnexpectedErrors: ID[" + GuidExt.ToHex(classifier.ID) + "]; profileLevel[" + profileLevel.ToString() + "]: ";

            // These empty placeholders are replaced by the cast results below before they are
            // read.
            CompanyProfile.ErrorsType errorReadType = new CompanyProfile.ErrorsType();
            CompanyProfile.ErrorsType errorCreateType = new CompanyProfile.ErrorsType();
            CompanyProfile.ErrorsType errorModifyType = new CompanyProfile.ErrorsType();

            try
            {

                // A failed post is skipped entirely, so only errors that the channel actually
                // returned are logged here.
                if (responseResultModel.IsCommunicationSuccess &&
                    responseResultModel.EReponseResult == EReponseResult.Error)
                {

                    //Checking READ
                    if (responseResultModel.ProfileReadRS != null)
                    {
                        // Because each Process method returns a fresh model, normally only one of
                        // the three response properties is set: the one from the last call.
                        errorReadType = (CompanyProfile.ErrorsType)responseResultModel.ProfileReadRS.Items.FirstOrDefault(x => x.GetType() == typeof(CompanyProfile.ErrorsType));

                        foreach (CompanyProfile.ErrorType error in errorReadType.Error)
                        {
                            message += "At READ Request Code[" + error.Code + "]; Type[" + error.Type + "]; ShortText[" + error.ShortText + "]; Value[" + error.Value + "];";
                        }
                    }

                    //Checking CREATE
                    if (responseResultModel.ProfileCreateRS != null)
                    {
                        // Create errors are appended in the same Code, Type, ShortText and Value
                        // format as read and modify errors.
                        errorCreateType = (CompanyProfile.ErrorsType)responseResultModel.ProfileCreateRS.Items.FirstOrDefault(x => x.GetType() == typeof(CompanyProfile.ErrorsType));

                        foreach (CompanyProfile.ErrorType error in errorCreateType.Error)
                        {
                            message += "At CREATE Request Code[" + error.Code + "]; Type[" + error.Type + "]; ShortText[" + error.ShortText + "]; Value[" + error.Value + "];";
                        }
                    }

                    //Checking MODIFY
                    if (responseResultModel.ProfileModifyRS != null)
                    {
                        // Modify errors follow any read or create errors in the same message, in
                        // this fixed order.
                        errorModifyType = (CompanyProfile.ErrorsType)responseResultModel.ProfileModifyRS.Items.FirstOrDefault(x => x.GetType() == typeof(CompanyProfile.ErrorsType));
                        foreach (CompanyProfile.ErrorType error in errorModifyType.Error)
                        {
                            message += "At MODIFY Request Code[" + error.Code + "]; Type[" + error.Type + "]; ShortText[" + error.ShortText + "]; Value[" + error.Value + "];";
                        }
                    }

                    // The logged exception is a new empty one, and all error details are carried
                    // in the message text.
                    CommonTraceLog.GeneralLog.TraceError(message, new Exception());
                }
            }
            catch (Exception ex)
            {
                // Any exception while walking the responses is logged with the message built up to
                // that point, so the error details gathered so far are kept.
                CommonTraceLog.GeneralLog.TraceError(message, ex);
            }
        }

        /// <summary>
        /// Create structure to make a read request
        /// </summary>
        /// <returns>Structure to make a read request to SynXis</returns>
        protected override CompanyProfile.OTA_ReadRQ GetReadRequestMessage(ClassifierDataToChannel classifier, SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext profileLevel)
        {
            try
            {
                string companyCode = string.Empty;
                
                // Any profileLevel value other than Hotel takes the chain code branch.
                if (profileLevel== SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext.Hotel)
                {
                    companyCode = GetComunicationHotelCode();
                }
                else
                {
                    companyCode = GetComunicationChainCode();
                }

                // The literal 4 logged as Type mirrors the string "4" set on the UniqueID below,
                // and profileLevel fills both the CodeContext and the ProfileLevel slots. Keep the
                // trace in step if the request changes.
                CommonTraceLog.GeneralLog.TraceVerbose("Creating a [READ] request message: ChannelHotelCode[{0}]; Type[{1}]; ID[{2}]; ID_Context[{3}]; CodeContext[{4}]; CompanyCode[{5}]; ProfileLevel[{6}].",
                   _hotel.ChannelHotelCode,
                   4,
                   classifier.EntityCode,
                   SynXisProfileMessages.CompanyProfile.UniqueID_TypeID_Context.DevelopmentCorporation,
                   profileLevel, 
                   companyCode, 
                   profileLevel);

                CompanyProfile.OTA_ReadRQ requestClass = new CompanyProfile.OTA_ReadRQ();

                CompanyProfile.OTA_ReadRQReadRequestsProfileReadRequest profileReadRequest = new CompanyProfile.OTA_ReadRQReadRequestsProfileReadRequest();

                CompanyProfile.OTA_ReadRQReadRequests readRequests = new CompanyProfile.OTA_ReadRQReadRequests();

                // Version 1, a fresh GUID EchoToken per request and the language are set the same
                // way in all three builders.
                requestClass.Version = 1M;
                requestClass.EchoToken = Guid.NewGuid().ToString();
                requestClass.PrimaryLangID = "en";
                // Exactly one read request is sent per call, so Items has a single slot, filled at
                // the end.
                readRequests.Items = new object[1];

                // The profile is looked up by the classifier's EntityCode in the
                // DevelopmentCorporation context, scoped by the company name code and the profile
                // level. Create and modify send the same identifier fields, so all three calls
                // refer to the same profile.
                profileReadRequest.UniqueID = new CompanyProfile.OTA_ReadRQReadRequestsProfileReadRequestUniqueID[1];
                profileReadRequest.UniqueID[0] = new CompanyProfile.OTA_ReadRQReadRequestsProfileReadRequestUniqueID();
                profileReadRequest.UniqueID[0].CompanyName = new CompanyProfile.UniqueID_TypeCompanyName();
                profileReadRequest.UniqueID[0].Type = "4";
                profileReadRequest.UniqueID[0].ID = classifier.EntityCode;
                profileReadRequest.UniqueID[0].ID_Context = SynXisProfileMessages.CompanyProfile.UniqueID_TypeID_Context.DevelopmentCorporation;
                // With XmlSerializer, ID_ContextSpecified must be true or ID_Context is left out
                // of the XML.
                profileReadRequest.UniqueID[0].ID_ContextSpecified = true;
                // CodeContext and Code must agree: Hotel goes with the hotel code, any other level
                // with the chain code chosen above.
                profileReadRequest.UniqueID[0].CompanyName.CodeContext = profileLevel;
                profileReadRequest.UniqueID[0].CompanyName.Code = companyCode;

                // The request is attached to the root only after it is fully populated, so an
                // exception before this point leaves nothing half-built to return.
                readRequests.Items[0] = profileReadRequest;
                requestClass.ReadRequests = readRequests;

                return requestClass;
            }
            catch (Exception ex)
            {
                // On any exception the builder traces it and returns null instead of throwing.
                CommonTraceLog.GeneralLog.TraceError("GetReadRequestMessage error: ", ex);
                return null;
            }
        }

       ///<summary>
       /// Comunication hotel code.
       /// It selects the correct hotel code, using APIProfileChannelHotelCode parameter or ChannelHotelCode
       ///</summary>
        protected virtual string GetComunicationHotelCode()
        {
            // An API-profile hotel code, when non-empty, takes precedence over the general channel
            // hotel code, and an empty string counts as not set.
            return !string.IsNullOrEmpty(_hotel.APIProfileChannelHotelCode) ? _hotel.APIProfileChannelHotelCode : _hotel.ChannelHotelCode;
        }

        ///<summary>
        /// Comunication chain code.
        /// It selects the correct chain code, using APIProfileChannelHotelChainCode parameter or ChannelHotelChainCode
        ///</summary>
        protected virtual string GetComunicationChainCode()
        {
            // An API-profile chain code, when non-empty, takes precedence over the general chain
            // code, with the same empty-string fallback as the hotel code.
            return !string.IsNullOrEmpty(_hotel.APIProfileChannelHotelChainCode) ? _hotel.APIProfileChannelHotelChainCode : _hotel.ChannelHotelChainCode;
        }

        /// <summary>
        /// Create structure to make a create request
        /// </summary>
        /// <returns>Structure to make a create request to SynXis</returns>
        protected override CompanyProfile.OTA_ProfileCreateRQ GetCreateRequestMessage(ClassifierDataToChannel classifier, SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext profileLevel)
        {
            try
            {
                string companyCode = string.Empty;

                // The profile-level choice is the same as in the read builder, so read, create and
                // modify send the same company code.
                if (profileLevel == SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext.Hotel)
                {
                    companyCode = GetComunicationHotelCode();
                }
                else
                {
                    companyCode = GetComunicationChainCode();
                }

                CommonTraceLog.GeneralLog.TraceVerbose("Creating a [CREATE] request message: ChannelHotelCode[{0}]; Type[{1}]; ID[{2}]; ID_Context[{3}]; CodeContext[{4}]; CompanyCode[{5}]; ProfileLevel[{6}].",
                    _hotel.ChannelHotelCode,
                    4,
                    classifier.EntityCode,
                    SynXisProfileMessages.CompanyProfile.UniqueID_TypeID_Context.DevelopmentCorporation,
                    profileLevel,
                    companyCode, 
                    profileLevel);

                // The classifier carries its profile data as JSON. A deserialization failure is
                // caught below and makes the builder return null.
                ClassifiersData classifierData = SynXisProfileMessages.Converter.DeserializeFromJson<ClassifiersData>(classifier.ClassifierJsonData);

                CompanyProfile.OTA_ProfileCreateRQ createProfileClass = new CompanyProfile.OTA_ProfileCreateRQ();
                // Profile and CompanyInfo are always present, so even a classifier without
                // commercial information sends an empty company block next to the identifier.
                createProfileClass.Profile = new CompanyProfile.ProfileType();

                createProfileClass.Version = 1M;
                createProfileClass.EchoToken = Guid.NewGuid().ToString();
                createProfileClass.PrimaryLangID = "en";
                createProfileClass.UniqueID = new CompanyProfile.UniqueID_Type[1];
                createProfileClass.UniqueID[0] = new CompanyProfile.UniqueID_Type();
                createProfileClass.UniqueID[0].Type = "4";
                createProfileClass.UniqueID[0].ID = classifier.EntityCode;
                createProfileClass.UniqueID[0].ID_Context = SynXisProfileMessages.CompanyProfile.UniqueID_TypeID_Context.DevelopmentCorporation;
                // With XmlSerializer, ID_ContextSpecified must be true for ID_Context to appear in
                // the request.
                createProfileClass.UniqueID[0].ID_ContextSpecified = true;
                createProfileClass.UniqueID[0].CompanyName = new CompanyProfile.UniqueID_TypeCompanyName();
                createProfileClass.UniqueID[0].CompanyName.CodeContext = profileLevel;
                createProfileClass.UniqueID[0].CompanyName.Code = companyCode;
                createProfileClass.Profile.CompanyInfo = new CompanyProfile.CompanyInfoType();

                // Every profile detail, the company name included, depends on ComercialInformation
                // being present. When it is null, only the identifier and the empty CompanyInfo
                // are sent, even if a Description exists.
                if (classifierData.ComercialInformation != null)
                {
                    // The name entry is created when either EntityCode or Description is set, so
                    // each guarded assignment below finds it whenever its own value is non-null.
                    // Example: EntityCode set and Description null gives a name entry with only
                    // Code.
                    if (classifier.EntityCode != null || classifierData.Description != null)
                    {
                        createProfileClass.Profile.CompanyInfo.CompanyName = new CompanyProfile.CompanyNameType[1];
                        createProfileClass.Profile.CompanyInfo.CompanyName[0] = new CompanyProfile.CompanyNameType();
                    }
                    if (classifier.EntityCode != null)
                        createProfileClass.Profile.CompanyInfo.CompanyName[0].Code = classifier.EntityCode;

                    // Description fills both the short name and the element value.
                    if (classifierData.Description != null)
                    {
                        createProfileClass.Profile.CompanyInfo.CompanyName[0].CompanyShortName = classifierData.Description;
                        createProfileClass.Profile.CompanyInfo.CompanyName[0].Value = classifierData.Description;
                    }

                    // URL is sent only when the classifier has one, and the property stays null
                    // otherwise.
                    if (classifierData.ComercialInformation.Url != null)
                    {
                        createProfileClass.Profile.CompanyInfo.URL = new CompanyProfile.URL_Type[1];
                        createProfileClass.Profile.CompanyInfo.URL[0] = new CompanyProfile.URL_Type();
                        createProfileClass.Profile.CompanyInfo.URL[0].Value = classifierData.ComercialInformation.Url;
                    }

                    // One contact person is always sent once commercial information exists, with
                    // an empty PersonName.
                    createProfileClass.Profile.CompanyInfo.ContactPerson = new CompanyProfile.ContactPersonType[1];
                    createProfileClass.Profile.CompanyInfo.ContactPerson[0] = new CompanyProfile.ContactPersonType();
                    createProfileClass.Profile.CompanyInfo.ContactPerson[0].PersonName = new CompanyProfile.PersonNameType();

                    // The telephone array always has three slots in fixed positions: 0 for phone,
                    // 1 for fax and 2 for mobile. A missing number leaves its slot null instead of
                    // shifting the others. Example: only a fax number gives null, a fax entry and
                    // null.
                    createProfileClass.Profile.CompanyInfo.ContactPerson[0].Telephone = new CompanyProfile.ContactPersonTypeTelephone[3];
                    if (classifierData.ComercialInformation.PhoneNumber != null)
                    {
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Telephone[0] = new CompanyProfile.ContactPersonTypeTelephone();
                        // The PhoneTechType codes here match those used in the modify builder,
                        // slot for slot.
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Telephone[0].PhoneTechType = "1";
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Telephone[0].PhoneNumber = classifierData.ComercialInformation.PhoneNumber;
                    }
                    if (classifierData.ComercialInformation.FaxNumber != null)
                    {
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Telephone[1] = new CompanyProfile.ContactPersonTypeTelephone();
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Telephone[1].PhoneTechType = "3"; //3 for FAX
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Telephone[1].PhoneNumber = classifierData.ComercialInformation.FaxNumber;
                    }
                    if (classifierData.ComercialInformation.CellPhoneNumber != null)
                    {
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Telephone[2] = new CompanyProfile.ContactPersonTypeTelephone();
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Telephone[2].PhoneTechType = "5"; //5 for Mobile
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Telephone[2].PhoneNumber = classifierData.ComercialInformation.CellPhoneNumber;
                    }

                    // Email is sent only when present.
                    if (classifierData.ComercialInformation.Email != null)
                    {
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Email = new CompanyProfile.EmailType[1];
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Email[0] = new CompanyProfile.EmailType();
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Email[0].Value = classifierData.ComercialInformation.Email;
                    }

                    //Creating the ADdress
                    if (classifierData.ComercialInformation.Address != null || 
                        classifierData.ComercialInformation.Address1 != null ||
                        classifierData.ComercialInformation.Address2 != null || 
                        classifierData.ComercialInformation.AddressCity != null || 
                        classifierData.ComercialInformation.PostalCode != null ||
                        classifierData.ComercialInformation.CountryISOCode != null)
                    {           
                        // The address entry is created when any of the six address fields is set,
                        // CountryISOCode alone included.
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Address = new CompanyProfile.AddressInfoType[1];
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Address[0] = new CompanyProfile.AddressInfoType();
                    }

                    // This test leaves out CountryISOCode, so an address with only a country gets
                    // a CountryName but no lines, city or postal code. The three lines are always
                    // written together, so unset ones go out as null entries.
                    if (classifierData.ComercialInformation.Address != null ||
                        classifierData.ComercialInformation.Address1 != null ||
                        classifierData.ComercialInformation.Address2 != null ||
                        classifierData.ComercialInformation.AddressCity != null ||
                        classifierData.ComercialInformation.PostalCode != null)
                    {
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Address[0].AddressLine = new string[3];
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Address[0].AddressLine[0] = classifierData.ComercialInformation.Address;
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Address[0].AddressLine[1] = classifierData.ComercialInformation.Address1;
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Address[0].AddressLine[2] = classifierData.ComercialInformation.Address2;
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Address[0].CityName = classifierData.ComercialInformation.AddressCity;
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Address[0].PostalCode = classifierData.ComercialInformation.PostalCode;

                    }

                    // Relies on the address entry created above, whose condition includes
                    // CountryISOCode.
                    if (classifierData.ComercialInformation.CountryISOCode != null)
                    {
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Address[0].CountryName = new CompanyProfile.CountryNameType();
                        createProfileClass.Profile.CompanyInfo.ContactPerson[0].Address[0].CountryName.Code = classifierData.ComercialInformation.CountryISOCode;
                    }
                }
                // The returned request is serialized by SerializeObject under the Create post
                // type.
                return createProfileClass;
            }
            catch (Exception ex)
            {
                // On any exception, including a JSON deserialization failure, the builder traces
                // it and returns null.
                CommonTraceLog.GeneralLog.TraceError("GetCreateRequestMessage error: ", ex);
                return null;
            }
        }

        /// <summary>
        /// Create structure to make a modify request
        /// </summary>
        /// <returns>Structure to make a modify request to SynXis</returns>
        protected override CompanyProfile.OTA_ProfileModifyRQ GetModifyRequestMessage(ClassifierDataToChannel classifier, SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext profileLevel)
        {
            try
            {
                string companyCode = string.Empty;

                // The same profile-level choice as in the read and create builders keeps the
                // company code identical across all three calls.
                if (profileLevel == SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext.Hotel)
                {
                    companyCode = GetComunicationHotelCode();
                }
                else
                {
                    companyCode = GetComunicationChainCode();
                }

                CommonTraceLog.GeneralLog.TraceVerbose("Creating a [MODIFY] request message: ChannelHotelCode[{0}]; Type[{1}]; ID[{2}]; ID_Context[{3}]; CodeContext[{4}]; CompanyCode[{5}]; ProfileLevel[{6}].",
                    _hotel.ChannelHotelCode,
                    4,
                    classifier.EntityCode,
                    SynXisProfileMessages.CompanyProfile.UniqueID_TypeID_Context.DevelopmentCorporation,
                    profileLevel,
                    companyCode, 
                    profileLevel);

                // Same JSON source as the create builder. The body below repeats the same mapping,
                // written onto ProfileModify instead of Profile, so a field added to one builder
                // must also be added to the other.
                ClassifiersData classifierData = SynXisProfileMessages.Converter.DeserializeFromJson<ClassifiersData>(classifier.ClassifierJsonData);

                CompanyProfile.OTA_ProfileModifyRQ modifyProfileClass = new CompanyProfile.OTA_ProfileModifyRQ();
                // The modify request carries the profile under ProfileModify. The identifier block
                // that follows matches the one in the create and read requests.
                modifyProfileClass.ProfileModify = new CompanyProfile.ProfileType();

                modifyProfileClass.Version = 1M;
                modifyProfileClass.EchoToken = Guid.NewGuid().ToString();
                modifyProfileClass.PrimaryLangID = "en";
                modifyProfileClass.UniqueID = new CompanyProfile.UniqueID_Type[1];
                modifyProfileClass.UniqueID[0] = new CompanyProfile.UniqueID_Type();
                modifyProfileClass.UniqueID[0].Type = "4";
                modifyProfileClass.UniqueID[0].ID = classifier.EntityCode;
                modifyProfileClass.UniqueID[0].ID_Context = SynXisProfileMessages.CompanyProfile.UniqueID_TypeID_Context.DevelopmentCorporation;
                // As in the other builders, ID_ContextSpecified must be true for ID_Context to be
                // written.
                modifyProfileClass.UniqueID[0].ID_ContextSpecified = true;
                modifyProfileClass.UniqueID[0].CompanyName = new CompanyProfile.UniqueID_TypeCompanyName();
                modifyProfileClass.UniqueID[0].CompanyName.CodeContext = profileLevel;
                modifyProfileClass.UniqueID[0].CompanyName.Code = companyCode;
                modifyProfileClass.ProfileModify.CompanyInfo = new CompanyProfile.CompanyInfoType();

                // As in create, no profile detail, the company name included, is sent without
                // ComercialInformation.
                if (classifierData.ComercialInformation != null)
                {
                    // The name entry exists whenever EntityCode or Description is set, which the
                    // two guarded assignments below depend on.
                    if (classifier.EntityCode != null || classifierData.Description != null)
                    {
                        modifyProfileClass.ProfileModify.CompanyInfo.CompanyName = new CompanyProfile.CompanyNameType[1];
                        modifyProfileClass.ProfileModify.CompanyInfo.CompanyName[0] = new CompanyProfile.CompanyNameType();
                    }

                    if (classifier.EntityCode != null)
                        modifyProfileClass.ProfileModify.CompanyInfo.CompanyName[0].Code = classifier.EntityCode;

                    if (classifierData.Description != null)
                    {
                        modifyProfileClass.ProfileModify.CompanyInfo.CompanyName[0].CompanyShortName = classifierData.Description;
                        modifyProfileClass.ProfileModify.CompanyInfo.CompanyName[0].Value = classifierData.Description;
                    }
                    if (classifierData.ComercialInformation.Url != null)
                    {
                        modifyProfileClass.ProfileModify.CompanyInfo.URL = new CompanyProfile.URL_Type[1];
                        modifyProfileClass.ProfileModify.CompanyInfo.URL[0] = new CompanyProfile.URL_Type();
                        modifyProfileClass.ProfileModify.CompanyInfo.URL[0].Value = classifierData.ComercialInformation.Url;
                    }

                    modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson = new CompanyProfile.ContactPersonType[1];
                    modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0] = new CompanyProfile.ContactPersonType();
                    modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].PersonName = new CompanyProfile.PersonNameType();

                    // Same three fixed telephone slots as in create, with unset numbers left as
                    // null slots.
                    modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Telephone = new CompanyProfile.ContactPersonTypeTelephone[3];
                    if (classifierData.ComercialInformation.PhoneNumber != null)
                    {
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Telephone[0] = new CompanyProfile.ContactPersonTypeTelephone();
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Telephone[0].PhoneTechType = "1"; //1 for voice
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Telephone[0].PhoneNumber = classifierData.ComercialInformation.PhoneNumber;
                    }

                    if (classifierData.ComercialInformation.FaxNumber != null)
                    {
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Telephone[1] = new CompanyProfile.ContactPersonTypeTelephone();
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Telephone[1].PhoneTechType = "3"; //3 for FAX
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Telephone[1].PhoneNumber = classifierData.ComercialInformation.FaxNumber;
                    }

                    if (classifierData.ComercialInformation.CellPhoneNumber != null)
                    {
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Telephone[2] = new CompanyProfile.ContactPersonTypeTelephone();
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Telephone[2].PhoneTechType = "5"; //5 for Mobile
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Telephone[2].PhoneNumber = classifierData.ComercialInformation.CellPhoneNumber;
                    }

                    if (classifierData.ComercialInformation.Email != null)
                    {
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Email = new CompanyProfile.EmailType[1];
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Email[0] = new CompanyProfile.EmailType();
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Email[0].Value = classifierData.ComercialInformation.Email;
                    }

                    //Creating the ADdress
                    if (classifierData.ComercialInformation.Address != null ||
                        classifierData.ComercialInformation.Address1 != null ||
                        classifierData.ComercialInformation.Address2 != null ||
                        classifierData.ComercialInformation.AddressCity != null ||
                        classifierData.ComercialInformation.PostalCode != null ||
                        classifierData.ComercialInformation.CountryISOCode != null)
                    {
                        // Created when any of the six address fields is set, so a country-only
                        // address still gets an entry.
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Address = new CompanyProfile.AddressInfoType[1];
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Address[0] = new CompanyProfile.AddressInfoType();
                    }

                    // CountryISOCode is left out here as in create, so a country-only address
                    // sends no lines, city or postal code.
                    if (classifierData.ComercialInformation.Address != null ||
                        classifierData.ComercialInformation.Address1 != null ||
                        classifierData.ComercialInformation.Address2 != null ||
                        classifierData.ComercialInformation.AddressCity != null ||
                        classifierData.ComercialInformation.PostalCode != null)
                    {
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Address[0].AddressLine = new string[3];
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Address[0].AddressLine[0] = classifierData.ComercialInformation.Address;
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Address[0].AddressLine[1] = classifierData.ComercialInformation.Address1;
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Address[0].AddressLine[2] = classifierData.ComercialInformation.Address2;
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Address[0].CityName = classifierData.ComercialInformation.AddressCity;
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Address[0].PostalCode = classifierData.ComercialInformation.PostalCode;
                    }

                    // Depends on the address entry created above.
                    if (classifierData.ComercialInformation.CountryISOCode != null)
                    {
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Address[0].CountryName = new CompanyProfile.CountryNameType();
                        modifyProfileClass.ProfileModify.CompanyInfo.ContactPerson[0].Address[0].CountryName.Code = classifierData.ComercialInformation.CountryISOCode;
                    }
                }
                // The returned request is serialized by SerializeObject under the Update post
                // type.
                return modifyProfileClass;
            }
            catch (Exception ex)
            {
                // Traces and returns null on any exception, as the other builders do.
                CommonTraceLog.GeneralLog.TraceError("GetModifyRequestMessage error: ", ex);
                return null;
            }
        }

        /// <summary>
        /// Comunication User.
        /// It selects the correct user name to make a request, using APIProfileCommunicationUser parameter or CommunicationUser.
        /// </summary>
        protected override string GetComunicationUser()
        {
            // The profile-specific user, when non-empty, replaces the general communication user
            // in the header built by SerializeObject.
            return !string.IsNullOrEmpty(_hotel.APIProfileCommunicationUser) ? _hotel.APIProfileCommunicationUser : _hotel.CommunicationUser;
        }

        /// <summary>
        /// Comunication Password.
        /// It selects the correct password to make a request, using APIProfileCommunicationPassword parameter or CommunicationPassword.
        /// </summary>
        protected override string GetComunicationPassword()
        {
            // The profile-specific password, when non-empty, replaces the general communication
            // password, with the same empty-string fallback as the user.
            return !string.IsNullOrEmpty(_hotel.APIProfileCommunicationPassword) ? _hotel.APIProfileCommunicationPassword : _hotel.CommunicationPassword;
        }

        /// <summary>
        /// Serialize the request object.
        /// </summary>
        /// <param name="requestObj">Request object</param>
        /// <param name="postType">Post Type</param>
        /// <returns>Serialized request object</returns>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Returns an empty string for any post type other than the three classifier types,
            // since neither a serializer nor a root node is chosen then.
            string objSerialized = string.Empty;
            XmlSerializer ser1 = null;
            XmlDocument docRoot = new XmlDocument();
            XmlNode nodeRoot = null;
            // The serializer type must match the request object passed for this post type, or
            // Serialize throws.
            if (postType == ChannelComunicationBase.EPostType.ClassifiersExportDataToChannelRead)
            {
                ser1 = new XmlSerializer(typeof(CompanyProfile.OTA_ReadRQ));
            }
            else if (postType == ChannelComunicationBase.EPostType.ClassifiersExportDataToChannelCreate)
            {
                ser1 = new XmlSerializer(typeof(CompanyProfile.OTA_ProfileCreateRQ));
            }
            else if (postType == ChannelComunicationBase.EPostType.ClassifiersExportDataToChannelUpdate)
            {
                ser1 = new XmlSerializer(typeof(CompanyProfile.OTA_ProfileModifyRQ));
            }
            if (ser1 != null)
            {
                // The request is serialized to memory and reloaded as an XmlDocument so that only
                // the root element's OuterXml, without the XML declaration, goes inside the SOAP
                // body.
                MemoryStream ms1 = new MemoryStream();
                ser1.Serialize(ms1, requestObj);
                ms1.Position = 0;
                StreamReader sr1 = new StreamReader(ms1);
                string strXml = sr1.ReadToEnd();
                docRoot.LoadXml(strXml);
            }

            // The root is found by element name, which must match the name the serializer wrote
            // for each request type. Otherwise nodeRoot stays null and an empty string is
            // returned.
            if (postType == ChannelComunicationBase.EPostType.ClassifiersExportDataToChannelRead)
            {
                nodeRoot = docRoot["OTA_ReadRQ"];
            }
            else if (postType == ChannelComunicationBase.EPostType.ClassifiersExportDataToChannelCreate)
            {
                nodeRoot = docRoot["OTA_ProfileCreateRQ"];
            }
            else if (postType == ChannelComunicationBase.EPostType.ClassifiersExportDataToChannelUpdate)
            {
                nodeRoot = docRoot["OTA_ProfileModifyRQ"];
            }
            // The envelope uses the SOAP 1.2 namespace and carries the user name and password in a
            // header credential block ahead of the request body.
            if (nodeRoot != null)
            {
                // The credentials are escaped with SecurityElement.Escape because they are placed
                // inside the XML as raw text. For example, a password containing "<" becomes
                // "&lt;".
                objSerialized = "<soap:Envelope xmlns:soap='http://www.w3.org/2003/05/soap-envelope' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns='http://www.opentravel.org/OTA/2003/05'><soap:Header>" +
                    "<HTNGHeader xmlns='http://htng.org/1.1/Header/'><From><Credential>" +
                    "<userName>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</userName><password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</password></Credential></From></HTNGHeader>" +
                    "</soap:Header><soap:Body>" + nodeRoot.OuterXml + "</soap:Body></soap:Envelope>";
            }
            return objSerialized;
        }

        /// <summary>
        /// Deserialize the response object.
        /// </summary>
        /// <param name="responseObj">Serialized response object</param>
        /// <param name="postType">Post Type</param>
        /// <returns>Deserialized response object</returns>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            // Parses the reply, picks the response element expected for the post type and
            // deserializes only that element into the matching response class.
            XmlDocument doc = new XmlDocument();
            // Setting XmlResolver to null stops the document from resolving external resources,
            // such as DTDs, while the reply loads.
            doc.XmlResolver = null;
            object response = null;
            XmlSerializer responseSer = null;
            XmlNode respNode = null;
            using (StringReader sr = new StringReader(responseObj))
            {
                // A reply that is not well-formed XML makes LoadXml throw out of this method.
                doc.LoadXml(responseObj);

                // Each post type pairs the response element name passed to GetBodyElement with a
                // serializer for the same class, and both must match the request type that was
                // sent.
                if (postType == ChannelComunicationBase.EPostType.ClassifiersExportDataToChannelRead)
                {
                    respNode = GetBodyElement("OTA_ProfileReadRS", doc);
                    responseSer = new XmlSerializer(typeof(CompanyProfile.OTA_ProfileReadRS));
                }
                else if (postType == ChannelComunicationBase.EPostType.ClassifiersExportDataToChannelCreate)
                {
                    respNode = GetBodyElement("OTA_ProfileCreateRS", doc);
                    responseSer = new XmlSerializer(typeof(CompanyProfile.OTA_ProfileCreateRS));
                }
                else if (postType == ChannelComunicationBase.EPostType.ClassifiersExportDataToChannelUpdate)
                {
                    respNode = GetBodyElement("OTA_ProfileModifyRS", doc);
                    responseSer = new XmlSerializer(typeof(CompanyProfile.OTA_ProfileModifyRS));
                }
            }

            var encoding = new UTF8Encoding();

            // Returns null when the post type is not one of the three or no element is returned,
            // and each Process method then reports Error for that call.
            if (responseSer != null && respNode != null)
            {
                // The element is encoded as UTF-8 bytes so the serializer reads just that fragment
                // and not the SOAP envelope around it.
                MemoryStream ms = new MemoryStream(encoding.GetBytes(respNode.OuterXml));
                response = responseSer.Deserialize(ms);
            }

            return response;
        }

        /// <summary>
        /// Represent response result model
        /// </summary>
        private class ReponseResultModel
        {
            /// <summary>
            /// One model is filled per remote call, and only the response property for that call is
            /// set while the others stay null. CheckingUnexpectedErrors relies on this to tell
            /// which call's errors to log.
            /// </summary>
            public bool IsCommunicationSuccess { get; set; }
            /// <summary>
            /// Defaults to Success, the first enum member, until a Process method assigns it, so
            /// reordering the enum would change that default.
            /// </summary>
            public EReponseResult EReponseResult { get; set; }
            public CompanyProfile.OTA_ProfileReadRS ProfileReadRS { get; set; }
            public CompanyProfile.OTA_ProfileCreateRS ProfileCreateRS { get; set; }
            public CompanyProfile.OTA_ProfileModifyRS ProfileModifyRS { get; set; }
        }

        /// <summary>
        /// Represent the response result of the SynXisHTNG.
        /// </summary>
        private enum EReponseResult
        {
            /// <summary>
            /// The process was successfully.
            /// </summary>
            Success,
            /// <summary>
            /// Profile not found. It needs be created.
            /// </summary>
            NeedsProfileCreation,
            /// <summary>
            /// Unexpected error.
            /// </summary>
            Error,
        }

    }
}
