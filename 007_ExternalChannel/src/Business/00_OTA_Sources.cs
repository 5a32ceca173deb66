/*
 * Loads the origins (sources) that can be mapped for the Omnibees and ParityRate channels, plus
 * room types and rates for ParityRate, choosing what to load from OriginMappingType. When the
 * mapping type asks for channel data, a classifier object is built from the channel credentials,
 * hotel code and endpoint, a request is posted, and its results are copied into ChannelOriginList.
 * Origins fetched this way are also saved through SaveChannelOrigins. Any other mapping type falls
 * back to the inherited LoadChannelData. The Cloud and HTML5 subclasses keep this channel-side
 * behaviour and only send LoadPMSData to LoadCloudData or LoadHTML5Data.
 */
namespace ExternalChannel.Business
{
    using ExternalChannel.Data;
    using System.Collections.Generic;
    using System.Linq;
    using ExternalChannel.DralaTec;
    using ExternalChannelsCommon;
    using EChannelType = ExternalChannelsCommon.EChannelType;
    using GalreNex;
    using WSCloudSupport;

    public class SourcesOmnibeesGetData : SourcesGetDataByChannelType
    {
        public SourcesOmnibeesGetData() : base() { }
        #region Public Methods
        /// <summary>
        /// Only the ChannelOrigin mapping type is read live from Omnibees; every other type takes
        /// the inherited path in the else branch.
        /// </summary>
        public override void LoadChannelData()
        {            
            // ----------------------------------
            // OBTENER ORIGENES DIRECTAMENTE DEL CANAL
            // ----------------------------------
            if (this.OriginMappingType == EOriginMappingType.ChannelOrigin)
            {
                CHN_OmnibeesImportClassifiers1 objclassifIER = new CHN_OmnibeesImportClassifiers1(this.ChannelUserCommunication, this.ChannelPassCommunication, this.ChannelHotelCode, this.ChannelEndPoint, this.IsPush);
                // When ClassifiersRetrieve returns false, nothing is added to ChannelOriginList
                // and nothing is saved.
                if (objclassifIER.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelSourcesRQ))
                {
                    List<ChannelOrigin> ChannelOriginsList = new List<ChannelOrigin>();
                    // Each element is written twice, once as a ChannelOrigin to save and once as a
                    // drop-down entry, and both use the display name Value + " (Key)". For
                    // example, key "12" with value "Direct" becomes "Direct (12)". The cast needs
                    // ChannelOriginList to hold a List<DropDownElement>; any other type throws
                    // InvalidCastException.
                    foreach (DropDownElement element in objclassifIER.ChannelOriginList)
                    {
                        ChannelOriginsList.Add(new ChannelOrigin() { ChannelType = EChannelType.Omnibees, ChannelOriginCode = element.Key.ToString(), ChannelOriginName = element.Value + " (" + element.Key.ToString() + ")" });
                        ((List<DropDownElement>)this.ChannelOriginList).Add(new DropDownElement() { Key = element.Key.ToString(), Value = element.Value + " (" + element.Key.ToString() + ")" });
                    }
                    // The whole batch is saved in a single SaveChannelOrigins call after the loop,
                    // and only when retrieval succeeded.
                    CWNHHotelChannelSubChannels objSubChannels = new CWNHHotelChannelSubChannels();
                    objSubChannels.SaveChannelOrigins(ChannelOriginsList);
                }
            }
            else
            {
                // CUANDO NO SE USAN LOS NUEVOS ORIGENES TOMAR LA 
                // TABLA NHGenericChannelSources
                base.LoadChannelData();
            }
        }
        #endregion
    }

    public class SourcesOmnibeesGetDataCloud : SourcesOmnibeesGetData
    {
        public SourcesOmnibeesGetDataCloud() : base() { }

        #region Public Methods
        /// <summary>
        /// Takes PMS data from the Cloud nomenclature service instead of the inherited loader;
        /// channel loading is the same as in SourcesOmnibeesGetData.
        /// </summary>
        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }
        #endregion
    }

    public class SourcesOmnibeesGetDataHTML5 : SourcesOmnibeesGetData
    {
        public SourcesOmnibeesGetDataHTML5() : base() { }

        #region Public Methods
        /// <summary>
        /// Same as the Cloud variant, but PMS data comes through the HTML5 service.
        /// </summary>
        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }
        #endregion
    }



    #region ParityRate #####################################################################################################
    #region Standard #########################################################
    public class SourcesParityRateGetData : SourcesGetDataByChannelType
    {
        public SourcesParityRateGetData() : base() { }

        #region Public Methods
        /// <summary>
        /// A single classifier instance serves three mapping types. ChannelOrigin posts
        /// ChannelSourcesRQ. ChannelRoomType and ChannelRate both post ChannelRoomRateRQ and differ
        /// only in which result list they read. Any other type uses the inherited loading.
        /// </summary>
        public override void LoadChannelData()
        {
            //CASO 1 : SourceMapping
            //CASO 2 : SubSourceMapping (No implementado aún)
            //CASO 3 : RoomMapping (Este no es un mapeo de origenes)
            //CASO 4 : PriceRateMapping (Este no es un mapeo de origenes)            
            
            if ((this.OriginMappingType == EOriginMappingType.ChannelOrigin
                    || this.OriginMappingType == EOriginMappingType.ChannelRoomType)
                    || this.OriginMappingType == EOriginMappingType.ChannelRate)
            {
                // ---------------------------------------------------------------
                // ORIGENES
                // OBTENER ORIGENES DIRECTAMENTE DEL CANAL. 
                // PARITYRATE NO TIENE PERMITIDO ASIGNAR ORIGENES AL MAPEAR
                // SOLO SE MUESTRA
                // ----------------------------------------------------------------
                CHN_ParityRateImportClassifiers objClassifier = new CHN_ParityRateImportClassifiers(this.ChannelUserCommunication, this.ChannelPassCommunication, this.ChannelHotelCode, this.ChannelEndPoint, this.ChannelKey, this.ParityRateChannelType);

                // se tiene que separar dependiendo del tipo de mapeo
                if (this.OriginMappingType == EOriginMappingType.ChannelOrigin)
                {
                    // Unlike room types and rates, origins are appended to ChannelOriginList and
                    // saved with SaveChannelOrigins, tagged with the ParityRate channel type.
                    if (objClassifier.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelSourcesRQ))
                    {
                        List<ChannelOrigin> ChannelOriginsList = new List<ChannelOrigin>();
                        foreach (DropDownElement element in objClassifier.ChannelOriginList)
                        {
                            ChannelOriginsList.Add(new ChannelOrigin() { ChannelType = EChannelType.ParityRate, ChannelOriginCode = element.Key.ToString(), ChannelOriginName = element.Value + " (" + element.Key.ToString() + ")" });
                            ((List<DropDownElement>)this.ChannelOriginList).Add(new DropDownElement() { Key = element.Key.ToString(), Value = element.Value + " (" + element.Key.ToString() + ")" });
                        }
                        CWNHHotelChannelSubChannels objSubChannels = new CWNHHotelChannelSubChannels();
                        objSubChannels.SaveChannelOrigins(ChannelOriginsList);
                    }
                }
                // -------------------------------
                // TIPOS HABITACION
                // OBTENER TIPOS HABITACION DESDE CANAL
                // -------------------------------
                if (this.OriginMappingType == EOriginMappingType.ChannelRoomType)
                {
                    if (objClassifier.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    {
                        // Room types replace ChannelOriginList with the classifier's list, so
                        // entries already in it are dropped and nothing is saved.
                        this.ChannelOriginList = objClassifier.ChannelRoomTypeList;
                    }
                }
                else if (this.OriginMappingType == EOriginMappingType.ChannelRate) // RATES
                {
                    if (objClassifier.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    {
                        List<DropDownElement> priceRateList = new List<DropDownElement>();
                        // Cast<DropDownChild> needs every item to be a DropDownChild, otherwise it
                        // throws InvalidCastException. Distinct with
                        // DropDownChildEqualComparer.ByKey keeps only the first item of each group
                        // the comparer treats as equal, in the original order.
                        foreach (DropDownChild element in objClassifier.ChannelPriceRateList.Cast<DropDownChild>().Distinct(DropDownChildEqualComparer.ByKey))
                        {
                            // Rates become plain DropDownElement items and lose their
                            // DropDownChild type, so the result has the same element type as the
                            // origin list.
                            priceRateList.Add(new DropDownElement() { Key = element.Key, Value = element.Value });
                        }

                        // As with room types, this replaces ChannelOriginList instead of appending
                        // to it, and nothing is saved.
                        this.ChannelOriginList = priceRateList;
                    }
                }
            }
            else
            {
                // CUANDO NO SE USAN LOS NUEVOS ORIGENES TOMAR LA 
                //  TABLA NHGenericChannelSources
                base.LoadChannelData(); // CUANDO ES SUBSOURCE CHILD DE SOURCE
            }
        }
        #endregion
    }

    public class SourcesParityRateGetDataCloud : SourcesParityRateGetData
    {
        public SourcesParityRateGetDataCloud() : base() { }

        #region Public Methods
        /// <summary>
        /// Only the PMS source changes here; channel loading comes from SourcesParityRateGetData.
        /// </summary>
        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }
        #endregion
    }

    public class SourcesParityRateGetDataHTML5 : SourcesParityRateGetData
    {
        public SourcesParityRateGetDataHTML5() : base() { }

        #region Public Methods
        /// <summary>
        /// Same as the Cloud variant, but PMS data is read through the HTML5 service.
        /// </summary>
        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }
        #endregion
    }
    #endregion
    #endregion
    
}
