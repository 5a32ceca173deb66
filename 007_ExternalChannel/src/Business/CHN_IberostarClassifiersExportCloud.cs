/*
 * Cloud-backed variant of the classifier export. Construction, message building and sending are
 * inherited unchanged. Only GetClassifiers is replaced, so that the requested classifier types are
 * read through GetClassifiersCloud, whose dictionary and error value go straight back to the
 * caller.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Xml.Serialization;
using ExternalChannelsCommon;
using ExternalChannel.Data;
using WebBusiness;


namespace ExternalChannel.Business
{
    public class CHN_IberostarClassifiersExportCloud : CHN_IberostarClassifiersExport
    {        
        public CHN_IberostarClassifiersExportCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow)
            : base(hotel, defaultConfigurations, dateTimeNow)
        {
        }

        public override Dictionary<EClassifiersType, List<ClassifiersData>> GetClassifiers(EClassifiersType[] classifierTypeList, out EErrorGlobal error)
        {
            error = EErrorGlobal.None;
            return GetClassifiersCloud(classifierTypeList, out error);
        }
    }
}
