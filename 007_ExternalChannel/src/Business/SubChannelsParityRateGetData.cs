/*
 * Loads parity-rate channel origins. It requests the channel's source classifiers, saves each one
 * as a stored channel origin and adds it to the inherited drop-down list, then appends the
 * manually defined sources for the channel type. Display text joins name and code, so key 5 with
 * value "Direct" becomes "Direct (5)". Remote sources are added before manual ones, so they come
 * first in the list.
 */
using System.Collections.Generic;
using ExternalChannel.Data;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class SubChannelsParityRateGetData : SubChannelsGetData
    {
        public SubChannelsParityRateGetData()
            : base()
        {
        }

        #region Overrides

        public override void LoadChannelData()
        {
            CHN_ParityRateImportClassifiers ParityRateImportClassifiers = new CHN_ParityRateImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, ChannelKey, ParityRateChannelType);

            // If this request fails, nothing is saved and only the manual sources below are added.
            if (ParityRateImportClassifiers.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelSourcesRQ))
            {
                List<ExternalChannel.Data.ChannelOrigin> ListChannelOrigins = new List<ExternalChannel.Data.ChannelOrigin>();

                foreach (DropDownElement Element in ParityRateImportClassifiers.ChannelOriginList)
                {
                    ListChannelOrigins.Add(new Data.ChannelOrigin()
                    {
                        ChannelType = EChannelType.ParityRate,
                        ChannelOriginCode = Element.Key.ToString(),
                        ChannelOriginName = Element.Value + " (" + Element.Key.ToString() + ")",
                    });

                    ((List<DropDownElement>)this.ChannelOriginList).Add(new DropDownElement()
                    {
                        Key = Element.Key.ToString(),
                        Value = Element.Value + " (" + Element.Key.ToString() + ")",
                    });
                }

                // Origins are saved in one batch after the loop, and only when the request
                // succeeded.
                CWNHHotelChannelSubChannels SubChannel = new CWNHHotelChannelSubChannels();
                SubChannel.SaveChannelOrigins(ListChannelOrigins);
            }

            /* obter manual sources */
            List<GenericChannelSource> list = GenericChannelSource.GetAllByChannelType(ChannelType);
            // A null result means there are no manual sources; those that exist are shown with
            // their description only, without a code suffix.
            if (list != null)
            {
                foreach (var auxChannelSource in list)
                {
                       ((List<DropDownElement>)this.ChannelOriginList).Add(new DropDownElement()
                       {
                           Key = auxChannelSource.SourceCode,
                           Value = auxChannelSource.SourceDescription,
                       });
                }
            }
        }

        #endregion
    }
}
