/*
 * Base hotel record and its collection. HotelCollection queries TWNH_HOTE left-joined to TWNH_HOWN
 * and, through LoadFromRecord, returns a WNHotel when a joined TWNH_HOWN row exists and a plain
 * Hotel otherwise. The channel queries split a group's hotels by whether a TWNH_ECHH row links
 * them to the given channel type. SaveObject writes the hotel, and for a WNHotel saves it again as
 * WNHotel, inside one local transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;
using System.Runtime.InteropServices;

namespace WebBusiness.Objects
{
	public class Hotel : BaseObject
	{
		public string HotelCode
		{
			get;
			set;
		}
		public string ViewHotelCode
		{
			get
			{
				// Cloud hotels show their short name in place of HotelCode; every other type shows
				// the code.
				return (IsCloud ? HotelShortName : HotelCode);
			}
		}
		public string HotelShortName
		{
			get;
			set;
		}
		public string HotelName
		{
			get;
			set;
		}
		public bool Active
		{
			get;
			set;
		}
		public string Address
		{
			get;
			set;
		}
		public string Contact
		{
			get;
			set;
		}
		public string ContactPhone
		{
			get;
			set;
		}
		public string ContactFax
		{
			get;
			set;
		}
		public string ContactEmail
		{
			get;
			set;
		}
		public string Url
		{
			get;
			set;
		}
		public string DocumentLanguage
		{
			get;
			set;
		}
		
		public bool IsCloud
		{
			get
			{
				return (this.HotelType == EHotelType.AlmeVoCloudPMS);
			}
		}

		public bool IsPrime
		{
			get
			{
				return (this.HotelType == EHotelType.AlmeVoPMS);
			}
		}

		public bool IsHTML5
		{
			get { return (this.HotelType == EHotelType.AlmeVoHTML5);}
		}

		public EHotelType HotelType
		{
			get;
			set;
		}
		public Guid GroupId
		{
			get;
			set;
		}

		public string UrlWSClient
		{
			get;
			set;
		}

		public int MultihotelCode 
		{ 
			get; 
			set; 
		}

		#region Identificador BBDD

		/// <summary>
		/// Identifica si la instalación está en producción o preproducción (de pruebas)
		/// </summary>
		public EHotelWindowsDatabaseType HotelWindowsDatabaseType
		{
			get
			{
				return _hotelWindowsDatabaseType;
			}
			set
			{
				_hotelWindowsDatabaseType = value;
			}
		}
		/// <summary>
		/// Defaults to Real, so a hotel whose type is never assigned reports the Real database
		/// type.
		/// </summary>
		protected EHotelWindowsDatabaseType _hotelWindowsDatabaseType = EHotelWindowsDatabaseType.Real;

		#endregion
	}
	
	public class HotelCollection : MainCollection<Hotel>
	{
		public HotelCollection(Context context)
			: base(context)
		{
		}

		public bool ExistByCode(string hotelCode)
		{
			// True when any TWNH_HOTE row has this HOTE_CODE; the group is not considered.
			return this.DBExists("TWNH_HOTE", ParameterCollection.Set("HOTE_CODE", hotelCode));
		}

		private Hotel LoadFromRecord(IDataRecord rec)
		{
			Hotel v = null;
			// Column 0 is REAL_ID, the HOTE_ID from TWNH_HOWN, which every query calling this
			// method selects first. A null there means no TWNH_HOWN row was joined, so a plain
			// Hotel is built.
			if (rec.IsDBNull(0))
			{
				v = new Hotel();
				Loader.LoadFromRecord(this.Context.Session.DataContext, rec, v);
			}
			else
			{
				v = new WNHotel();
				Loader.LoadFromRecord(this.Context.Session.DataContext, rec, v);
				// The same object is loaded from the record once as Hotel and once cast to
				// WNHotel, just as SaveObject saves a WNHotel under both types.
				Loader.LoadFromRecord(this.Context.Session.DataContext, rec, (WNHotel)v);
			}
			return (v);
		}

		public string GetHotelCode(Guid hotelId)
		{
			object o = this.Session.GetValue("SELECT HOTE_CODE FROM TWNH_HOTE WHERE HOTE_ID=:HOTE_ID", ParameterCollection.Set("HOTE_ID", GuidConvert.ToDBValue(hotelId)));
			if (o != null)
				return o.ToString();
			return null;

		}

		public virtual Hotel GetByCode(Guid groupId, string hotelCode)
		{
			// Looks in the items already loaded first, matching on code only, so a cached hotel
			// from another group can be returned for this code.
			Hotel h = this.FirstOrDefault(x => x.HotelCode == hotelCode);
			if (h != null)
				return h;
			Hotel[] a = this.LoadFrom(groupId, (Guid?)null, hotelCode);
			// The first database match is passed to PostLoad, and its result is returned. A miss
			// passes null to PostLoad.
			return this.PostLoad(a != null ? a[0] : null);
		}

		public override Hotel GetObject(System.Guid key)
		{
			// Loads by HOTE_ID alone and returns the first match, or null. Unlike GetByCode, it
			// neither checks loaded items nor calls PostLoad.
			Hotel[] h = this.LoadFrom((Guid?)null, key, (string)null);
			return (h != null ? h[0] : null);
		}

		public Hotel[] GetConfiguredForChannel(Guid groupId, EChannelType channelType)
		{
			List<Hotel> l = new List<Hotel>();
			// Hotels of the group with at least one TWNH_ECHH row for this channel code, whatever
			// their HOTE_STAT. The channel type is bound as its int value.
			string WSELECT = @"SELECT HWNH.HOTE_ID AS REAL_ID,HOTE.*,HWNH.* FROM TWNH_HOTE HOTE LEFT JOIN TWNH_HOWN HWNH ON (HOTE.HOTE_ID=HWNH.HOTE_ID)
WHERE
 EXISTS (SELECT 1 FROM TWNH_ECHH ECHH WHERE ECHH.HOTE_ID=HOTE.HOTE_ID AND ECHH.ECHN_CODE = :ECHN_CODE)
AND GRUP_ID = :GRUP_ID";
			ParameterCollection vWPars = ParameterCollection.Set("GRUP_ID", groupId).Add("ECHN_CODE", (int)channelType);
			foreach (System.Data.IDataRecord i in this.Session.BrowseData(WSELECT, vWPars))
			{
				Hotel o = LoadFromRecord(i);
				l.Add(o);
			}
			return (l.Count > 0 ? l.ToArray() : null);
		}

		public Hotel[] GetNotConfiguredForChannel(Guid groupId, EChannelType channelType)
		{
			List<Hotel> l = new List<Hotel>();
			// The opposite set: hotels with no TWNH_ECHH row for the channel, limited to HOTE_STAT
			// '1'. GetPossibleForChannel runs the same query without the status filter.
			string WSELECT = @"SELECT HWNH.HOTE_ID AS REAL_ID,HOTE.*,HWNH.* FROM TWNH_HOTE HOTE LEFT JOIN TWNH_HOWN HWNH ON (HOTE.HOTE_ID=HWNH.HOTE_ID)
WHERE
NOT EXISTS (SELECT 1 FROM TWNH_ECHH ECHH WHERE ECHH.HOTE_ID=HOTE.HOTE_ID AND ECHH.ECHN_CODE = :ECHN_CODE)
AND HOTE_STAT = :HOTE_STAT
AND GRUP_ID = :GRUP_ID";
			ParameterCollection vWPars = ParameterCollection.Set("GRUP_ID", groupId).Add("ECHN_CODE", (int)channelType).Add("HOTE_STAT", "1");
			foreach (System.Data.IDataRecord i in this.Session.BrowseData(WSELECT, vWPars))
			{
				Hotel o = LoadFromRecord(i);
				l.Add(o);
			}
			return (l.Count > 0 ? l.ToArray() : null);
		}

		public Hotel[] GetPossibleForChannel(Guid groupId, EChannelType channelType)
		{
			List<Hotel> l = new List<Hotel>();
			string WSELECT = @"SELECT HWNH.HOTE_ID AS REAL_ID,HOTE.*,HWNH.* FROM TWNH_HOTE HOTE LEFT JOIN TWNH_HOWN HWNH ON (HOTE.HOTE_ID=HWNH.HOTE_ID)
WHERE
NOT EXISTS (SELECT 1 FROM TWNH_ECHH ECHH WHERE ECHH.HOTE_ID=HOTE.HOTE_ID AND ECHH.ECHN_CODE = :ECHN_CODE)
AND GRUP_ID = :GRUP_ID";
			ParameterCollection vWPars = ParameterCollection.Set("GRUP_ID", groupId).Add("ECHN_CODE", (int)channelType);
			foreach (System.Data.IDataRecord i in this.Session.BrowseData(WSELECT, vWPars))
			{
				Hotel o = LoadFromRecord(i);
				l.Add(o);
			}
			return (l.Count > 0 ? l.ToArray() : null);
		}

		public Hotel[] LoadFrom(Guid? groupId, Guid? id, string code)
		{
			List<Hotel> l = new List<Hotel>();
			string WSELECT = @"SELECT TWNH_HOWN.HOTE_ID AS REAL_ID,TWNH_HOTE.*,TWNH_HOWN.*
FROM TWNH_HOTE LEFT JOIN TWNH_HOWN ON (TWNH_HOTE.HOTE_ID=TWNH_HOWN.HOTE_ID)";
			ParameterCollection wherePars = new ParameterCollection();
			// Each non-null id or non-empty code adds a filter, and with no filters the query
			// returns every hotel. HOTE_ID is qualified as TWNH_HOTE.HOTE_ID because both joined
			// tables have that column.
			if (groupId.HasValue)
				wherePars.Add("GRUP_ID", groupId.Value);
			if (id.HasValue)
				wherePars.Add("HOTE_ID", "TWNH_HOTE.HOTE_ID", EParaOper.Igual, id.Value);
			if (!string.IsNullOrEmpty(code))
				wherePars.Add("HOTE_CODE", code);
			if (wherePars.Count > 0)
				WSELECT += " WHERE " + wherePars.GetParFilter(false);
			else
				wherePars = null;
			foreach (System.Data.IDataRecord i in this.Session.BrowseData(WSELECT, wherePars))
			{
				Hotel o = LoadFromRecord(i);
				l.Add(o);
			}
			// An empty result comes back as null, which is why GetByCode and GetObject check for
			// null before reading element 0.
			return (l.Count > 0 ? l.ToArray() : null);
		}

		public override void SaveObject(Hotel obj)
		{
			// Opens the session and wraps both saves in one local transaction that is committed
			// only after both return; if either save throws, Commit is never reached.
			using (this.Session.DoOpen())
			{
				using (Session.LocalTransaction i = this.Session.DoTransaction())
				{
					this.Session.Save(obj);
					// A WNHotel gets a second Save call under its WNHotel type, after the Save
					// under Hotel.
					if (obj as WNHotel != null)
						this.Session.Save((WNHotel)obj);
					i.Commit();
				}
			}
		}
	}
}
