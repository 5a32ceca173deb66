/*
 * Translates codes sent by an external channel into internal codes and names, and reads
 * per-channel code lists, all through the inherited Session (opened with DoOpen, queried with
 * BrowseData and named parameters). Guid ids are bound as ToByteArray bytes and read back with new
 * Guid on the byte array. The single-row lookups for attentions, document types and cancellation
 * reasons keep the last matching row, return null when none match, and log then rethrow on error.
 * The per-channel-type list readers log errors and return an empty list instead.
 * AsyncReservationRequest is a plain record whose state starts as Pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataObjects;
using CommonTraceLog;
using System.Data;
using ExternalChannelsCommon;


namespace ExternalChannel.Data
{
	/// <summary>
	/// One attention conversion for a hotel-channel relation: the channel's attention code paired
	/// with the internal code and name it maps to.
	/// </summary>
	public class Attention
	{
		public Guid AttentionConversionCode { get; set; }
		public Guid HotelChannelRelationCode { get; set; }
		public string AlmevoAttentionCode{ get; set; }
		public string AlmevoAttentionName{ get; set; }
		public string ChannelAttention{ get; set; }

        public Attention(Guid attentionConversionCode, Guid hotelChannelRelationCode, string almevoAttentionCode, string almevoAttentionName, string channelAttention)
		{
			this.AttentionConversionCode = attentionConversionCode;
			this.HotelChannelRelationCode = hotelChannelRelationCode;
			this.AlmevoAttentionCode = almevoAttentionCode;
			this.AlmevoAttentionName = almevoAttentionName;
			this.ChannelAttention = channelAttention;
		}
	}

	public class CWNHAttentions : DatabaseObject
	{
		public CWNHAttentions()
		{
		}

        /// <summary>
        /// Reads TWNH_ECAT for one relation and one channel code. Each matching row overwrites the
        /// result, so the last row wins, and null comes back when nothing matches. Only column 0
        /// (id), 2 (NEWH_ECAT) and 3 (NEWH_ATNA) are read. The relation code and the channel
        /// attention in the result are the method's own arguments, not values taken from the row.
        /// </summary>
        public Attention GetAttentionByChannelCode(Guid hotelChannelRelationCode, string channelAttention)
        {
            Attention guarantyType = null;
            using (Session.DoOpen())
            {
                try
                {
                    const string query = "select ECAT_ID, ECAT_ID, NEWH_ECAT, NEWH_ATNA, ECHN_ECAT from TWNH_ECAT where echh_id = :echh_id and ECHN_ECAT = :ECHN_ECAT";
                    // A NULL NEWH_ATNA becomes a null name. NEWH_ECAT is read with GetString
                    // without that check.
                    foreach (IDataRecord reg in Session.BrowseData(query, ParameterCollection.Set("echh_id", hotelChannelRelationCode.ToByteArray()).Add("ECHN_ECAT", channelAttention)))
                        guarantyType = new Attention(new Guid((byte[])reg.GetValue(0)), hotelChannelRelationCode, reg.GetString(2), (reg.GetValue(3) == DBNull.Value) ? null : reg.GetString(3), channelAttention);
                }
                catch (Exception exc)
                {
                    // The using block disposes the session on the way out, so the rethrow leaves
                    // no session open. Callers must handle the exception themselves.
                    GeneralLog.TraceError("Exception while reading channel attentions", exc);
                    throw exc;
                }
            }
            return guarantyType;
        }

	}

	/// <summary>
	/// One document-type conversion: the internal code and name plus the channel's code and name,
	/// tied to a hotel-channel relation.
	/// </summary>
	public class DocumentType
	{
		public Guid DocumentTypeConversionCode { get; set; }
		public Guid HotelChannelRelationCode { get; set; }
		public string AlmeVoDocumentTypeCode { get; set; }
		public string AlmeVoDocumentTypeName { get; set; }
		public string ChannelDocumentTypeCode { get; set; }
		public string ChannelDocumentTypeName { get; set; }

		public DocumentType(Guid documentTypeConversionCode, Guid hotelChannelRelationCode, string almeVoDocumentTypeCode,
			string almeVoDocumentTypeName, string channelDocumentTypeCode, string channelDocumentTypeName)
		{
			this.DocumentTypeConversionCode = documentTypeConversionCode;
			this.HotelChannelRelationCode = hotelChannelRelationCode;
			this.AlmeVoDocumentTypeCode = almeVoDocumentTypeCode;
			this.AlmeVoDocumentTypeName = almeVoDocumentTypeName;
			this.ChannelDocumentTypeCode = channelDocumentTypeCode;
			this.ChannelDocumentTypeName = channelDocumentTypeName;
		}
	}

	public class CWNHDocumentTypes : DatabaseObject
	{
		public CWNHDocumentTypes()
		{
		}

		/// <summary>
		/// SELECT * depends on the physical column order of TWNH_ECDO: 0 id, 1 relation, 2 internal
		/// code, 3 internal name, 4 channel code, 5 channel name. The relation argument is a string
		/// and is bound as given. The relation in the result is read back from column 1 as bytes.
		/// Columns 2, 4 and 5 go through ToString, so a DBNull value there becomes an empty string
		/// rather than null.
		/// </summary>
		public DocumentType GetDocumentTypeByChannelCode(string hotelChannelRelationCode, string channelDocumentType)
		{
			DocumentType documentType = null;
			using (Session.DoOpen())
			{
				try
				{
					const string query = "SELECT * FROM TWNH_ECDO WHERE ECHH_ID = :ECHH_ID AND ECHN_DOCT = :ECHN_DOCT";
					foreach (IDataRecord reg in Session.BrowseData(query, ParameterCollection.Set("ECHH_ID", hotelChannelRelationCode).Add("ECHN_DOCT", channelDocumentType)))
					{
						documentType = new DocumentType(new Guid((byte[])reg.GetValue(0)), new Guid((byte[])reg.GetValue(1)),
							reg.GetValue(2).ToString(), reg.GetString(3), reg.GetValue(4).ToString(), reg.GetValue(5).ToString());
					}
				}
				catch (Exception exc)
				{
					GeneralLog.TraceError("Exception while reading channel DocumentTypeCode: ", exc);
					throw exc;
				}
			}
			return documentType;
		}

		/// <summary>
		/// Same table as the channel-code lookup, but filtered by the internal code newh_doct and
		/// with the relation bound as Guid bytes. This is the reverse direction, from internal code
		/// to channel code.
		/// </summary>
		public DocumentType GetDocumentTypeByPMSCode(Guid hotelChannelRelationCode, string pmsDocumentType)
		{
			DocumentType documentType = null;
			using (Session.DoOpen())
			{
				try
				{
					const string query = "select ecdo_id, echh_id, newh_doct, newh_dona, echn_doct from twnh_ecdo where echh_id = :echh_id and newh_doct = :newh_doct";
					foreach (IDataRecord reg in Session.BrowseData(query, ParameterCollection.Set("echh_id", hotelChannelRelationCode.ToByteArray()).Add("newh_doct", pmsDocumentType)))
					{
						// The query selects only five columns (0 to 4), so there is no channel name
						// and it is left null. When no row matches, null is returned without error.
						documentType = new DocumentType(new Guid((byte[])reg.GetValue(0)), new Guid((byte[])reg.GetValue(1)),
							reg.GetValue(2).ToString(), reg.GetString(3), reg.GetValue(4).ToString(), null);
					}
				}
				catch (Exception exc)
				{
					GeneralLog.TraceError("Exception while reading channel DocumentTypeCode: ", exc);
					throw exc;
				}
			}
			return documentType;
		}

		/// <summary>
		/// Loads every document-type conversion for a relation, keyed by the internal code in
		/// column 2. With no rows the result is an empty dictionary. Two rows with the same
		/// internal code make Dictionary.Add throw ArgumentException, which the catch below logs
		/// and rethrows, so no partial dictionary is returned.
		/// </summary>
		public Dictionary<string, DocumentType> GetDocumentTypeByHotelCode(Guid hotelChannelRelationCode)
		{
			Dictionary<string, DocumentType> documentTypes = new Dictionary<string, DocumentType>();
			using (Session.DoOpen())
			{
				string query = "SELECT ecdo_id, echh_id, newh_doct, newh_dona, echn_doct " +
									" FROM twnh_ecdo " +
									" WHERE echh_id = :echh_id";
				try
				{
					foreach (IDataRecord reg in Session.BrowseData(query,
						ParameterCollection.Set("echh_id", hotelChannelRelationCode.ToByteArray())))
					{
						documentTypes.Add(reg.GetString(2), new DocumentType(new Guid((byte[])reg.GetValue(0)), new Guid((byte[])reg.GetValue(1)),
							reg.GetValue(2).ToString(), reg.GetString(3), reg.GetValue(4).ToString(), null));
					}
				}
				catch (Exception exc)
				{
					GeneralLog.TraceError("Exception while reading roomtype conversions: ", exc);
					documentTypes = null;
					throw exc;
				}
			}
			return documentTypes;
		}

	}

	/// <summary>
	/// One cancellation-reason conversion for a relation: the internal code and name plus the
	/// channel's code and name.
	/// </summary>
	public class CancelationReason
	{
		public Guid CancelatioReasonConversionCode { get; set; }
		public Guid HotelChannelRelationCode { get; set; }
		public string AlmevoCancelationReasonCode{ get; set; }
		public string AlmevoCancelationReasonName{ get; set; }
		public string ChannelCancelationReasonCode{ get; set; }
		public string ChannelCancelationReasonName{ get; set; }

        public CancelationReason(Guid cancelatioReasonConversionCode, Guid hotelChannelRelationCode, string almevoCancelationReasonCode, string almevoCancelationReasonName, string channelCancelationReasonCode, string channelCancelationReasonName)
		{
			this.CancelatioReasonConversionCode = cancelatioReasonConversionCode;
			this.HotelChannelRelationCode = hotelChannelRelationCode;
			this.AlmevoCancelationReasonCode = almevoCancelationReasonCode;
			this.AlmevoCancelationReasonName = almevoCancelationReasonName;
			this.ChannelCancelationReasonCode = channelCancelationReasonCode;
			this.ChannelCancelationReasonName = channelCancelationReasonName;
		}
	}

	public class CWNHCancelationReasons : DatabaseObject
	{
		public CWNHCancelationReasons()
		{
		}

        /// <summary>
        /// Reads twnh_eccr for one relation and channel reason code, and the last matching row
        /// wins. Column 1 is selected but not read. Internal name (3) and channel name (5) map
        /// DBNull to null. The channel code in the result is the argument itself.
        /// </summary>
        public CancelationReason GetCancelationReasonByChannelCode(Guid hotelChannelRelationCode, string channelCancelationReason)
        {
            CancelationReason guarantyType = null;
            using (Session.DoOpen())
            {
                try
                {
                    const string query = "select eccr_id, echh_id, newh_tica, newh_tina, echn_eccr, echn_crna from twnh_eccr where echh_id = :echh_id and echn_eccr = :echn_eccr";
                    foreach (IDataRecord reg in Session.BrowseData(query, ParameterCollection.Set("echh_id", hotelChannelRelationCode.ToByteArray()).Add("echn_eccr", channelCancelationReason)))
                        guarantyType = new CancelationReason(new Guid((byte[])reg.GetValue(0)), hotelChannelRelationCode, reg.GetString(2), (reg.GetValue(3) == DBNull.Value) ? null : reg.GetString(3), channelCancelationReason, (reg.GetValue(5) == DBNull.Value) ? null : reg.GetString(5));
                }
                catch (Exception exc)
                {
                    // The logged text says guarantee types although this method reads cancellation
                    // reasons, so search the log with that wording.
                    GeneralLog.TraceError("Exception while reading channel guaranteeTypes: ", exc);
                    throw exc;
                }
            }
            return guarantyType;
        }

	}

	/// <summary>
	/// A channel-level attention entry: id, channel code, name and the channel type it belongs to.
	/// </summary>
	public class GenericChannelAttention : DatabaseObject
	{
		public Guid Id { get; set; }
		public string ChannelElementCode { get; set; }
		public string ChannelElementName { get; set; }
		public EChannelType ChannelType { get; set; }
		public GenericChannelAttention(Guid id, string elementCode, string elementDescription, EChannelType channelType)
		{
			this.Id = id;
			this.ChannelElementCode = elementCode;
			this.ChannelElementName = elementDescription;
			this.ChannelType = channelType;
		}

		public static List<GenericChannelAttention> GetAllByChannelType(EChannelType channelType, EAttentionMappingType attentionMappingType)
		{
			List<GenericChannelAttention> attentions = new List<GenericChannelAttention>();

			return attentions;
		}
	}


	/// <summary>
	/// A channel-level cancellation reason: id, code, description and channel type. The
	/// constructor's guaranty-named parameters fill the cancel-reason properties.
	/// </summary>
	public class GenericChannelCancelReason : DatabaseObject
	{
		public Guid Id { get; set; }
		public string CancelReasonCode { get; set; }
		public string CancelReasonDescription { get; set; }
		public EChannelType ChannelType { get; set; }
		public GenericChannelCancelReason(Guid id, string guarantyCode, string guarantyDescription, EChannelType channelType)
		{
			this.Id = id;
			this.CancelReasonCode = guarantyCode;
			this.CancelReasonDescription = guarantyDescription;
			this.ChannelType = channelType;
		}

		public static List<GenericChannelCancelReason> GetAllByChannelType(EChannelType channelType)
		{
			List<GenericChannelCancelReason> guarQty = new List<GenericChannelCancelReason>();
			return guarQty;
		}
	}


	public class GenericChannelDocumentType : DatabaseObject
	{
		public Guid Id { get; set; }
		public string DocumentTypeCode { get; set; }
		public string DocumentTypeDescription { get; set; }
		public EChannelType ChannelType { get; set; }
		public GenericChannelDocumentType(Guid id, string documentTypeCode, string documentTypeDescription, EChannelType channelType)
		{
			this.Id = id;
			this.DocumentTypeCode = documentTypeCode;
			this.DocumentTypeDescription = documentTypeDescription;
			this.ChannelType = channelType;
		}

		/// <summary>
		/// Lists the document types a channel type defines in TWNH_CHDO. The enum is bound as its
		/// int value. On the way back ECHN_CODE is read as a decimal and cast to the enum. NULL
		/// code or name columns become null strings.
		/// </summary>
		public static List<GenericChannelDocumentType> GetAllByChannelType(EChannelType channelType)
		{
			const string query = "SELECT CHDO_ID, ECHN_CODE, ECHN_ECDO, ECHN_ECNA FROM TWNH_CHDO WHERE ECHN_CODE = :ECHN_CODE";
			List<GenericChannelDocumentType> documentType = new List<GenericChannelDocumentType>();
			using (Session.DoOpen())
			{
				try
				{
					foreach (IDataRecord reg in Session.BrowseData(query, ParameterCollection.Set("ECHN_CODE", (int)channelType)))
						documentType.Add(new GenericChannelDocumentType(new Guid((byte[])reg.GetValue(0)), (reg.GetValue(2) == DBNull.Value) ? null : reg.GetString(2), (reg.GetValue(3) == DBNull.Value) ? null : reg.GetString(3), (EChannelType)reg.GetDecimal(1)));
				}
				catch (Exception exc)
				{
					// Errors are logged and swallowed. Clearing drops any rows added before the
					// failure, so the caller gets an empty list and cannot tell a failure from a
					// channel with no entries.
					documentType.Clear();
					GeneralLog.TraceError(exc);
				}
			}
			return documentType;
		}

	}


	/// <summary>
	/// A channel's market-origin code and description for a channel type.
	/// </summary>
	public class GenericChannelMarketOrigin : DatabaseObject
	{
		public Guid Id { get; set; }
		public string MarketOriginCode { get; set; }
		public string MarketOriginDescription { get; set; }
		public EChannelType ChannelType { get; set; }

		public GenericChannelMarketOrigin(Guid id, string marketOriginCode, string marketOriginDescription, EChannelType channelType)
		{
			this.Id = id;
			this.MarketOriginCode = marketOriginCode;
			this.MarketOriginDescription = marketOriginDescription;
			this.ChannelType = channelType;
		}

		public static List<GenericChannelMarketOrigin> GetAllByChannelType(EChannelType channelType)
		{
			// Ordered by the channel's name column, so lists come back alphabetical by
			// description.
			const string query = "select CHOM_ID, ECHN_CODE, ECHN_ECOM, ECHN_ECNA from twnh_chom where echn_code = :echn_code order by ECHN_ECNA";
			List<GenericChannelMarketOrigin> marketOrigin = new List<GenericChannelMarketOrigin>();
			using (Session.DoOpen())
			{
				try
				{
					foreach (IDataRecord reg in Session.BrowseData(query, ParameterCollection.Set("echn_code", (int)channelType)))
						marketOrigin.Add(new GenericChannelMarketOrigin(new Guid((byte[])reg.GetValue(0)), (reg.GetValue(2) == DBNull.Value) ? null : reg.GetString(2), (reg.GetValue(3) == DBNull.Value) ? null : reg.GetString(3), (EChannelType)reg.GetDecimal(1)));
				}
				catch (Exception exc)
				{
					marketOrigin.Clear();
					GeneralLog.TraceError(exc);
				}
			}
			return marketOrigin;
		}
	}


	/// <summary>
	/// A channel's price pax type. GuarantyCode holds ECHN_PTYP and GuarantyDescription holds
	/// ECHN_PTNA, despite the property names.
	/// </summary>
	public class GenericChannelPricePaxType : DatabaseObject
	{
		public Guid Id { get; set; }
		public string GuarantyCode { get; set; }
		public string GuarantyDescription { get; set; }
		public EChannelType ChannelType { get; set; }
		public GenericChannelPricePaxType(Guid id, string guarantyCode, string guarantyDescription, EChannelType channelType)
		{
			this.Id = id;
			this.GuarantyCode = guarantyCode;
			this.GuarantyDescription = guarantyDescription;
			this.ChannelType = channelType;
		}

		public static List<GenericChannelPricePaxType> GetAllByChannelType(EChannelType channelType)
		{
			// No ORDER BY here, so entries come back in whatever order the database returns them.
			const string query = "select CHPP_ID, ECHN_CODE, ECHN_PTYP, ECHN_PTNA from TWNH_CHPP where echn_code = :echn_code";
			List<GenericChannelPricePaxType> guarQty = new List<GenericChannelPricePaxType>();
			using (Session.DoOpen())
			{
				try
				{
					foreach (IDataRecord reg in Session.BrowseData(query,
						ParameterCollection.Set("echn_code", (int)channelType)))
					{
						guarQty.Add(new GenericChannelPricePaxType(new Guid((byte[])reg.GetValue(0)),
							(reg.GetValue(2) == DBNull.Value) ? null : reg.GetString(2), (reg.GetValue(3) == DBNull.Value) ? null : reg.GetString(3), (EChannelType)reg.GetDecimal(1)));
					}
				}
				catch (Exception exc)
				{
					// As with the other list readers, a failure yields an empty list and is only
					// visible in the log.
					guarQty.Clear();
					GeneralLog.TraceError(exc);
				}
			}
			return guarQty;
		}
	}


	/// <summary>
	/// A channel's market segment code and description for a channel type.
	/// </summary>
	public class GenericChannelSegment : DatabaseObject
	{
		public Guid Id { get; set; }
		public string SegmentCode { get; set; }
		public string SegmentDescription { get; set; }
		public EChannelType ChannelType { get; set; }

		public GenericChannelSegment(Guid id, string segmentCode, string segmentDescription, EChannelType channelType)
		{
			this.Id = id;
			this.SegmentCode = segmentCode;
			this.SegmentDescription = segmentDescription;
			this.ChannelType = channelType;
		}

		public static List<GenericChannelSegment> GetAllByChannelType(EChannelType channelType)
		{
			// Same pattern as the market-origin reader, but over twnh_chms, and also ordered by
			// ECHN_ECNA.
			const string query = "select CHMS_ID, ECHN_CODE, ECHN_ECMS, ECHN_ECNA from twnh_chms where echn_code = :echn_code order by ECHN_ECNA";
			List<GenericChannelSegment> marketSegment = new List<GenericChannelSegment>();
			using (Session.DoOpen())
			{
				try
				{
					foreach (IDataRecord reg in Session.BrowseData(query, ParameterCollection.Set("echn_code", (int)channelType)))
						marketSegment.Add(new GenericChannelSegment(new Guid((byte[])reg.GetValue(0)), (reg.GetValue(2) == DBNull.Value) ? null : reg.GetString(2), (reg.GetValue(3) == DBNull.Value) ? null : reg.GetString(3), (EChannelType)reg.GetDecimal(1)));
				}
				catch (Exception exc)
				{
					marketSegment.Clear();
					GeneralLog.TraceError(exc);
				}
			}
			return marketSegment;
		}
	}

	/// <summary>
	/// One asynchronous reservation exchange: the relation it belongs to, when it arrived, message
	/// id, reply target, and the raw request and response text.
	/// </summary>
	public class AsyncReservationRequest
	{
		public Guid AsyncReservationRequestId { get; set; }
		public Guid HotelChannelRelationCode { get; set; }
		public DateTime RequestDate { get; set; }
		public string MessageId { get; set; }
		public string ReplayTo { get; set; }
		/// <summary>
		/// Starts as Pending, so a newly built request counts as pending until its state is set.
		/// </summary>
		private EAsyncReservationRequestState asyncReservationState = EAsyncReservationRequestState.Pending;
		public EAsyncReservationRequestState AsyncReservationState
		{
			get { return asyncReservationState; }
			set { asyncReservationState = value; }
		}
		public string ReservationRequest { get; set; }
		public string ReservationResponse { get; set; }
	}
}
