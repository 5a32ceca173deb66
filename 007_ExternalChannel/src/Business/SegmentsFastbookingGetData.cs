/*
 * Loads Fastbooking room types or rates into ChannelSegmentList for segment mapping. Room types
 * and rates each come from one room-and-rate request, and other mapping types fall through to the
 * base class. The export type given at construction is passed into every importer the class
 * creates, and a failed request leaves ChannelSegmentList untouched.
 */
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using ExternalChannelsCommon;


namespace ExternalChannel.Business
{
	/// <summary>
	/// Carga de datos para mapear un segmento
	/// </summary>
	public class SegmentsFastbookingGetData : SegmentsGetDataByChannelType
	{
		/// <summary>
		/// Modo de exportación de Fastbooking
		/// </summary>
		public EFastbookingExportType _fastbookingExportType = EFastbookingExportType.FastbookingOrHotelier;
		/// <summary>
		/// The public field and this property share one value; the constructor always overwrites
		/// the FastbookingOrHotelier initializer, so the value in effect is the one passed in.
		/// </summary>
		public EFastbookingExportType FastbookingExportType
		{
			get { return _fastbookingExportType; }
			set { _fastbookingExportType = value; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="fastbookingExportType"></param>
		public SegmentsFastbookingGetData(EFastbookingExportType fastbookingExportType)
		{
			FastbookingExportType = fastbookingExportType;
		}

		/// <summary>
		/// Carga los datos del servicio de channel que se utilizaran en la pantalla
		/// </summary>
		public override void LoadChannelData()
		{
			if (this.SegmentMappingType == ESegmentMappingType.ChannelRoomType)
			{
				CHN_FastbookingImportClassifiers oHN_FastbookingImportClassifiers = new CHN_FastbookingImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, FastbookingExportType, SpecificUrls, DefaultConfigurations, Timeout);
				if (oHN_FastbookingImportClassifiers.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
				{
					ChannelSegmentList = oHN_FastbookingImportClassifiers.ChannelRoomTypeList;
				}
			}
			else if (this.SegmentMappingType == ESegmentMappingType.ChannelRate)
			{
				CHN_FastbookingImportClassifiers cHN_FastbookingImportClassifiers = new CHN_FastbookingImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, FastbookingExportType, SpecificUrls, DefaultConfigurations, Timeout);
				if (cHN_FastbookingImportClassifiers.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
				{
					List<DropDownElement> list = new List<DropDownElement>();
					// Only the first rate for each key survives the key-based Distinct, in
					// original order, and the parent-child items are reduced to Key/Value pairs.
					foreach (DropDownChild item in (from x in (List<DropDownChild>)(object)cHN_FastbookingImportClassifiers.ChannelPriceRateList
                                                    select x).Distinct(DropDownChildEqualComparer.ByKey))
					{
						list.Add(new DropDownElement
						{
							Key = item.Key,
							Value = item.Value
						});
					}
					ChannelSegmentList = list;
				}
			}
			else
			{
				base.LoadChannelData();
			}
		}
	}
}
