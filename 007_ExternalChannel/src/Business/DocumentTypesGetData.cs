/*
 * Builds PMS and channel document-type dropdown lists for mapping. PMS document types are read
 * from the NH web service, keyed by a token built from channel type, hotel code and hotel-channel
 * id. Channel document types are copied from the protected documentTypesList, which a subclass
 * must set before the base LoadChannelData runs. Loaders append to lists created in the
 * constructor and never clear them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ExternalChannel.Data;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;
using EChannelType = ExternalChannelsCommon.EChannelType;
using GalreNex;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Shared settings and loaders for document-type mapping. LoadPMSData, inherited, calls
    /// LoadNHData unless a subclass overrides it.
    /// </summary>
    public abstract class DocumentTypesGetData : MappingsGetData
    {
        /// <summary>
        /// When false, LoadNHData makes no web service call and PMSDocumentTypesList stays empty.
        /// </summary>
        private bool _updateWSAlmeVoData = true;
        protected bool UpdateWSAlmeVoData { get { return _updateWSAlmeVoData; } set { _updateWSAlmeVoData = value; } }

        public Guid HotelChannelId { get; set; }
        public string PMSUserCommunication { get; set; }
        public string PMSPasswordCommunication { get; set; }
        /// <summary>
        /// Used when the channel authentication is made with userName and password information
        /// </summary>
        public string ChannelUserCommunication { get; set; }
        public string ChannelPassCommunication { get; set; }
        public string HotelCode { get; set; }
        public string ChannelHotelCode { get; set; }
        public string UrlCloud { get; set; }
        public EChannelType ChannelType { get; set; }
        public string ChannelEndPoint { get; set; }
        public IEnumerable PMSDocumentTypesList { get; set; }
        public IEnumerable ChannelDocumentTypesList { get; set; }
        /// <summary>
        /// Source for LoadChannelData. While it is null the channel list gets no entries, so
        /// subclasses assign it before calling the base method.
        /// </summary>
        protected List<GenericChannelDocumentType> documentTypesList = null;

        /// <summary>
        /// Both lists are created as List&lt;DropDownElement&gt;, and the loaders rely on that when
        /// they cast back from IEnumerable.
        /// </summary>
        public DocumentTypesGetData()
        {
            PMSDocumentTypesList = new List<DropDownElement>();
            ChannelDocumentTypesList = new List<DropDownElement>();
        }

        protected override void LoadCloudData()
        {
        }

        protected override void LoadHTML5Data()
        {
        }

        protected override void LoadNHData()
        {
            if (_updateWSAlmeVoData)
            {
                WSAlmeVoSrv wss = WSAlmeVoUtils.GetAlmeVoService();
                // Same token format as the currency loaders: channel type name, then hotel code,
                // then the hex of HotelChannelId.
                string token = ChannelType.ToString() + HotelCode + GuidExt.ToHex(HotelChannelId);
                ResponseHotelsCompleteData completeData = WSAlmeVoUtils.GetCompleteData(wss, token, token, HotelCode,
                                                                                           EWSDataType.DocumentTypes);
                // Throws unless at least one hotel succeeded, which makes the [0] index below
                // valid.
                AssertHotel(completeData);
                if (completeData.HotelsSuccessfully[0].DocumentTypesList != null)
                    foreach (DtoDocumentType dt in completeData.HotelsSuccessfully[0].DocumentTypesList)
                        ((List<DropDownElement>)PMSDocumentTypesList).Add(new DropDownElement() { Key = dt.DocumentTypeCode, Value = dt.DocumentTypeDescription });
            }
        }

        /// <summary>
        /// Turns each stored channel document type into a code/description dropdown entry.
        /// </summary>
        public override void LoadChannelData()
        {
            if (documentTypesList != null)
                foreach (GenericChannelDocumentType dt in documentTypesList)
                    ((List<DropDownElement>)ChannelDocumentTypesList).Add(new DropDownElement() { Key = dt.DocumentTypeCode, Value = dt.DocumentTypeDescription });
        }
    }


    /// <summary>
    /// Fills documentTypesList from stored records for the current ChannelType, then lets the base
    /// copy them into the dropdown list.
    /// </summary>
    public class DocumentTypesGetDataByChannelType : DocumentTypesGetData
    {
        public DocumentTypesGetDataByChannelType()
        {
        }

        public override void LoadChannelData()
        {
            // Must come before base.LoadChannelData, because the base reads this field and would
            // otherwise see null.
            documentTypesList = GenericChannelDocumentType.GetAllByChannelType(ChannelType);
            base.LoadChannelData();
        }
    }

    /// <summary>
    /// Routes PMS loading to LoadCloudData instead of the NH web service; channel data still comes
    /// from stored records by channel type.
    /// </summary>
    public class DocumentTypesGetDataByChannelTypeCloud : DocumentTypesGetDataByChannelType
    {
        public DocumentTypesGetDataByChannelTypeCloud()
        {
        }
        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }

    /// <summary>
    /// Routes PMS loading to LoadHTML5Data instead of the NH web service; channel data still comes
    /// from stored records by channel type.
    /// </summary>
    public class DocumentTypesGetDataByChannelTypeHTML5 : DocumentTypesGetDataByChannelType
    {
        public DocumentTypesGetDataByChannelTypeHTML5()
        {
        }
        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
}
