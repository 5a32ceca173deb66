/*
 * On the origin-mapping screen, fetches Omnibees sources, shows each in ChannelSegmentList and
 * also stores them as channel origins; every other mapping type uses the base loader. Unlike the
 * Expedia and Fastbooking loaders, it appends to the existing ChannelSegmentList instead of
 * replacing it.
 */
using System.Collections.Generic;
using ExternalChannel.Data;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Carga de datos para mapear un segmento
    /// </summary>
    public class SegmentsOmnibeesGetData : SegmentsGetDataByChannelType
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SegmentsOmnibeesGetData()
        {
        }

        /// <summary>
        /// Carga los datos del servicio de channel que se utilizaran en la pantalla
        /// </summary>
        public override void LoadChannelData()
        {
            if (SegmentMappingType == ESegmentMappingType.ChannelOrigin)
            {
                var oHN_OmnibeesImportClassifiers = new CHN_OmnibeesImportClassifiers1(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, IsPush);
                if (oHN_OmnibeesImportClassifiers.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelSourcesRQ))
                {
                    List<ChannelOrigin> channelOrigin = new List<ChannelOrigin>();
                    // Each source yields two records with the same label, the name followed by the
                    // key in brackets: a ChannelOrigin tagged Omnibees and a drop-down entry, so
                    // key 12 named Web gives "Web (12)".
                    foreach (DropDownElement item in oHN_OmnibeesImportClassifiers.ChannelOriginList)
                    {
                        channelOrigin.Add(new ChannelOrigin
                        {
                            ChannelType = EChannelType.Omnibees,
                            ChannelOriginCode = item.Key.ToString(),
                            ChannelOriginName = item.Value + " (" + item.Key.ToString() + ")"
                        });
                        (ChannelSegmentList as List<DropDownElement>).Add(new DropDownElement
                        {
                            Key = item.Key.ToString(),
                            Value = item.Value + " (" + item.Key.ToString() + ")"
                        });
                    }

                    // Saving happens once, after the loop, with the whole list, and still runs
                    // when the request returned no sources.
                    CWNHHotelChannelSubChannels currentChannel = new CWNHHotelChannelSubChannels();
                    currentChannel.SaveChannelOrigins(channelOrigin);
                }
            }
            else
            {
                base.LoadChannelData();
            }
        }
    }
}
