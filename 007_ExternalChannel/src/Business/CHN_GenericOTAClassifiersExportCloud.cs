/*
 * A generic OTA classifiers export that loads its classifier data through GetClassifiersCloud and
 * otherwise builds and sends messages exactly like its base class.
 */
using System;
using System.Collections.Generic;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    public class CHN_GenericOTAClassifiersExportCloud : CHN_GenericOTAClassifiersExport
    {
        public CHN_GenericOTAClassifiersExportCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow)
            : base(hotel, defaultConfigurations, dateTimeNow)
        { }

        public override Dictionary<EClassifiersType, List<ClassifiersData>> GetClassifiers(EClassifiersType[] classifierTypeList, out EErrorGlobal error)
        {
            error = EErrorGlobal.None;
            return GetClassifiersCloud(classifierTypeList, out error);
        }
    }
}
