/*
 * Exports classifier records to a channel as company profiles and reads classifier lists.
 * ExportClassifiers fetches up to NumberOfRecordsToProcess pending classifiers for a channel. It
 * then chooses the hotel or chain profile context from the hotel's ClassifierLevel and hands the
 * list to ProcessClassifiers, turning any failure into one of two channel exception types. In this
 * class the request builders, ProcessClassifiers and the classifier readers return null or do
 * nothing, so any real work comes from overrides. Those overrides have the find, create and update
 * URLs and timeouts copied from the default configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CommonTraceLog;
using ExternalChannel.Data;
using ExternalChannel.CHNExceptions;
using ExternalChannelsCommon;
using WebBusiness.Objects;
using HotelChannel = ExternalChannel.Data.HotelChannel;
using ChannelConfigurationDefault = ExternalChannel.Data.ChannelConfigurationDefault;
using EClassifiersType = ExternalChannel.Data.EClassifiersType;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    public abstract class ChannelClassifiersExportDataToChannelBase : ChannelBase
    {
        /// <summary>
        /// Batch size passed to GetClassifiersByChannelId. It is static, so changing it affects
        /// every instance in the process.
        /// </summary>
        public static int NumberOfRecordsToProcess { get; set; } = 10;
        public static int NumberOfThreads { get; set; } = 3;

        /// <summary>
        /// These timeouts and the URLs below are set only by the configuring constructor. The
        /// parameterless constructor leaves them at 0 and null.
        /// </summary>
        protected int TimeOutFindProfile { get; set; }
        protected int TimeOutCreateProfile { get; set; }
        protected int TimeOutUpdateProfile { get; set; }
        
        protected string UrlFindProfile { get; set; }
        protected string UrlCreateProfile { get; set; }
        protected string UrlUpdateProfile { get; set; }

        public ChannelClassifiersExportDataToChannelBase(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version) :
            base(hotel, dateTimeNow, lblVersion, version)
        {
            this.TimeOutFindProfile = defaultConfigurations.TimeOutFindProfile;
            this.TimeOutCreateProfile = defaultConfigurations.TimeOutCreateProfile;
            this.TimeOutUpdateProfile = defaultConfigurations.TimeOutUpdateProfile;
            this.UrlFindProfile = defaultConfigurations.UrlFindProfile;
            this.UrlCreateProfile = defaultConfigurations.UrlCreateProfile;
            this.UrlUpdateProfile = defaultConfigurations.UrlUpdateProfile;
        }

        public ChannelClassifiersExportDataToChannelBase()
        {
        }

        public virtual void ExportClassifiers(Guid channelId)
        {
            try
            {
                GeneralLog.TraceVerbose("Executing ExportClassifiers method with parameter channelId[{0}]", channelId);

                GeneralLog.TraceVerbose("Executing GetClassifiersByChannelId method with parameters channelId[{0}]; EExportClassifiersState[{1}]; NumberOfRecordsToProcess[{2}]", channelId, EExportClassifiersState.Pending, NumberOfRecordsToProcess);

                CWNHExportedClassifiers cWNHExportedClassifiers = new CWNHExportedClassifiers();
                // Reads only records in the Pending state, capped at NumberOfRecordsToProcess (10
                // unless changed).
                IEnumerable<ClassifierDataToChannel> listToBeProcessed = cWNHExportedClassifiers.GetClassifiersByChannelId(channelId, EExportClassifiersState.Pending, NumberOfRecordsToProcess);

                // Materialized once, so the counts logged before and after processing and the list
                // that is processed all come from a single enumeration.
                List<ClassifierDataToChannel> listToBeProcessedFulFilled = listToBeProcessed.ToList();

                GeneralLog.TraceVerbose("START - Executing ProcessClassifiers method with parameters listToBeProcessed[NumRows:{0}]; classifierLevel[{1}]", listToBeProcessedFulFilled.Count, _hotel.ClassifierLevel.ToString());
                // Only the Hotel and Chain levels lead to processing. Any other ClassifierLevel
                // skips ProcessClassifiers, but both trace lines are still written.
                if (_hotel.ClassifierLevel == EClassifierLevel.Hotel)
                    ProcessClassifiers(listToBeProcessedFulFilled, SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext.HOTEL);
                else
                    if (_hotel.ClassifierLevel == EClassifierLevel.Chain)
                    ProcessClassifiers(listToBeProcessedFulFilled, SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext.CHAIN);
                
                GeneralLog.TraceVerbose("END - Executing ProcessClassifiers method with parameters listToBeProcessed[NumRows:{0}]; classifierLevel[{1}]", listToBeProcessedFulFilled.Count, _hotel.ClassifierLevel.ToString());
            }
            catch (Exception ex)
            {
                Exception exCode = null;
                GeneralLog.TraceError("Error calling ExportClassifiers method, error:", ex);

                // An AggregateException with inner exceptions is unwrapped by priority: first
                // ChannelCommunicationException, then ChannelResponseException, then the first
                // inner exception, which is wrapped as a communication error. For example, inners
                // {TimeoutException, ChannelResponseException} produce a new
                // ChannelResponseException that wraps the second one.
                if (ex is AggregateException && ((AggregateException)ex).InnerExceptions.Any())
                {
                    if (((AggregateException)ex).InnerExceptions.Any(x => x is ChannelCommunicationException))
                    {
                        var cx = (ChannelCommunicationException)((AggregateException)ex).InnerExceptions.First(x => x is ChannelCommunicationException);
                        exCode = new ChannelCommunicationException(cx.Message, cx);
                    }
                    else if (((AggregateException)ex).InnerExceptions.Any(x => x is ChannelResponseException))
                    {
                        var cx = (ChannelResponseException)((AggregateException)ex).InnerExceptions.First(x => x is ChannelResponseException);
                        exCode = new ChannelResponseException(cx.Message, cx);
                    }
                    else
                        exCode = new ChannelCommunicationException(((AggregateException)ex).InnerExceptions.First().Message, ((AggregateException)ex).InnerExceptions.First());
                }
                else
                    exCode = new ChannelCommunicationException("Error on External call: " + ex.Message, ex);

                // The rethrown exception keeps the chosen original as its InnerException, and the
                // error has already been traced above.
                throw exCode;
            }
        }

        /// <summary>
        /// The three request builders return null in this class, whatever classifier or profile
        /// context is passed.
        /// </summary>
        protected virtual SynXisProfileMessages.CompanyProfile.OTA_ReadRQ GetReadRequestMessage(ClassifierDataToChannel classifier, SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext profileLevel)
        {
            return null;
        }

        protected virtual SynXisProfileMessages.CompanyProfile.OTA_ProfileCreateRQ GetCreateRequestMessage(ClassifierDataToChannel classifier, SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext profileLevel)
        {
            return null;
        }

        protected virtual SynXisProfileMessages.CompanyProfile.OTA_ProfileModifyRQ GetModifyRequestMessage(ExternalChannel.Data.ClassifierDataToChannel classifier, SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext profileLevel)
        {
            return null;
        }

        /// <summary>
        /// Does nothing in this class, so ExportClassifiers leaves the fetched records untouched
        /// unless this method is overridden.
        /// </summary>
        protected virtual void ProcessClassifiers(IEnumerable<ClassifierDataToChannel> classifiersToExportList, SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext profileLevel)
        {

        }

        /// <summary>
        /// Resets error to None and always delegates to GetClassifiersWindows; GetClassifiersCloud
        /// is not reached from this method.
        /// </summary>
        public virtual Dictionary<EClassifiersType, List<ClassifiersData>> GetClassifiers(EClassifiersType[] classifierTypeList, out EErrorGlobal error)
        {
            error = EErrorGlobal.None;
            return GetClassifiersWindows(classifierTypeList, out error);
        }


        /// <summary>
        /// Reports no error and returns null, so callers of GetClassifiers get a null dictionary
        /// unless this is overridden.
        /// </summary>
        protected virtual Dictionary<EClassifiersType, List<ClassifiersData>> GetClassifiersWindows(EClassifiersType[] classifierTypeList, out EErrorGlobal error)
        {
            error = EErrorGlobal.None;
            return null;
        }

        protected virtual Dictionary<EClassifiersType, List<ClassifiersData>> GetClassifiersCloud(EClassifiersType[] classifierTypeList, out EErrorGlobal error)
        {
            error = EErrorGlobal.None;
            return null;
        }

        /// <summary>
        /// Maps a classifier type to the cloud nomenclature identifier, and the names differ:
        /// Guaranties maps to WarrantyTypes and Sections maps to Departments. Any type without a
        /// case returns null, so callers must check HasValue.
        /// </summary>
        private WSCloud.NomenclatureID? GetCloudClassifier(EClassifiersType classifier)
        {
            switch (classifier)
            {
                case EClassifiersType.CreditCardType:
                    return WSCloud.NomenclatureID.CreditCardTypes;
                case EClassifiersType.Currencies:
                    return WSCloud.NomenclatureID.Currencies;
                case EClassifiersType.Entities:
                    return WSCloud.NomenclatureID.Entities;
                case EClassifiersType.Guaranties:
                    return WSCloud.NomenclatureID.WarrantyTypes;
                case EClassifiersType.GuestTitles:
                    return WSCloud.NomenclatureID.Titles;
                case EClassifiersType.Origins:
                    return WSCloud.NomenclatureID.MarketOrigins;                
                case EClassifiersType.PriceRates:
                    return WSCloud.NomenclatureID.PriceRate;
                case EClassifiersType.RoomTypes:
                    return WSCloud.NomenclatureID.RoomTypes;
                case EClassifiersType.Sections:
                    return WSCloud.NomenclatureID.Departments;
                case EClassifiersType.Segments:
                    return WSCloud.NomenclatureID.MarketSegments;
                case EClassifiersType.SpecialRequests:
                    return WSCloud.NomenclatureID.ResourceCharacteristicTypes;
                case EClassifiersType.Allotments:
                    return WSCloud.NomenclatureID.Allotments;
                case EClassifiersType.PaymentsTypes:
                    return WSCloud.NomenclatureID.WithdrawTypes;
                case EClassifiersType.ServiceSupplements:
                    return WSCloud.NomenclatureID.ServiceSupplements;
                case EClassifiersType.Attentions:
                    return WSCloud.NomenclatureID.AttentionTypes;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Cuts the list into numberOfWorkers chunks. Because cnt is an integer quotient, the first
        /// loop can produce extra chunks. The while loop removes trailing chunks and deals their
        /// items, one each, onto the first chunks. With 10 items and 3 workers, cnt is 3, giving
        /// sizes [3,3,3,1]; the leftover item then joins chunk 0, giving [4,3,3]. The method
        /// expects numberOfWorkers between 1 and list.Count, so that cnt is at least 1.
        /// </summary>
        private IEnumerable<List<T>> SplitList<T>(List<T> list, int numberOfWorkers)
        {
            List<List<T>> res = new List<List<T>>();
            int cnt = list.Count / numberOfWorkers;
            for (int i = 0; i < list.Count; i += cnt)
            {
                res.Add(list.GetRange(i, Math.Min(cnt, list.Count - i)));
            }
            while (res.Count != numberOfWorkers)
            {
                // we still got more than we need set, redistribute:
                List<T> last = res.Last();
                res.Remove(last);
                for (int i = 0; i < last.Count; i++)
                    res[i].Add(last[i]);
            }
            return res;            
        }
    }
}
