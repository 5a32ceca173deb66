/*
 * Extends Hotel with web-booking settings: limits on rooms and guests, actions on payment or
 * deposit errors, loyalty, images and an accepted-card pattern. It also holds currency and
 * condition-text collections that are created on first access. WNHotelCollection.PostLoad gives
 * both collections a Session and loads them, and GetHotelInfo reads one condition row straight
 * from TWNH_HCOND.
 */
using System;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;

namespace WebBusiness.Objects
{
	public class WNHotel : Hotel
	{
		public int PapoCodi
		{
			get;
			set;
		}
		public int MaxAgeChilds
		{
			get;
			set;
		}
		public bool ShowHeader
		{
			get;
			set;
		}
		#region Comportamiento en PAGOS

		public EActionOnPaymentError ActionOnPaymentError
		{
			get;
			set;
		}

		#endregion

		#region Comportamiento en DEPÓSITOS
		
		public EActionOnDepositError ActionOnDepositError
		{
			get;
			set;
		}
		#endregion

		public bool AllowReservationsForToday
		{
			get;
			set;
		}
		public string WaitImageFile
		{
			get;
			set;
		}

		private HotelCurrencyCollection _currencies;
		public HotelCurrencyCollection Currencies
		{
			get
			{
				// Created once with this hotel as owner and then cached, so a Session assigned by
				// PostLoad stays on the same instance for later reads.
				return (_currencies != null ? _currencies : _currencies = new HotelCurrencyCollection(this));
			}
		}


		public string HeaderName
		{
			get;
			set;
		}
		public int MaxRooms
		{
			get;
			set;
		}//              Int          Si                              MAXIMO NUMERO DE HABITACIONES
		public int MaxAdults
		{
			get;
			set;
		}
		public int MaxChilds
		{
			get;
			set;
		}
		//LOYALTY				
		public string LoyaltyEntity
		{
			get;
			set;
		}
		public bool VerifyLoyaltyUsers
		{
			get;
			set;
		}
		public bool HasLoyaltyPrices
		{
			get
			{
				// Any non-empty LoyaltyEntity turns loyalty prices on; null or empty turns them
				// off.
				return (string.IsNullOrEmpty(LoyaltyEntity) == false);
			}
		}

		//Origen cobros
		public Guid? OriginId
		{
			get;
			set;
		}

		public bool HasPayment
		{
			get
			{
				// True exactly when OriginId has a value; the value itself is not checked.
				return (this.OriginId.HasValue);
			}
		}

		public string Image1
		{
			get;
			set;
		}
		public string Image2
		{
			get;
			set;
		}

		public string AvailCardsPattern
		{
			get;
			set;
		}

		public bool VerifyCreditCard
		{
			get
			{
				// Card checking is on whenever AvailCardsPattern is non-empty; the pattern's
				// content is not examined here.
				return (string.IsNullOrEmpty(this.AvailCardsPattern) == false);
			}
		}

		private HotelTextInfoCollection _texts;

		public HotelTextInfoCollection Conditions
		{
			get
			{
				return (_texts != null ? _texts : _texts = new HotelTextInfoCollection(this));
			}
		}
	}
	
	public class WNHotelCollection : HotelCollection
	{
		public WNHotelCollection(Context context)
			: base(context)
		{
		}


		/// <summary>
		/// Static, so it acts on the given hotel and not on this collection. Each child collection
		/// gets the session before its Load is called, currencies first and then conditions.
		/// </summary>
		public static void PostLoad(Session session, WNHotel hotel)
		{
			hotel.Currencies.Session = session;
			hotel.Currencies.Load();
			hotel.Conditions.Session = session;
			hotel.Conditions.Load();
		}

		public HotelTextInfo GetHotelInfo(Guid hotelId, string lang)
		{
			// Returns the first row for the hotel whose IDIO_ISO matches lang ignoring case, since
			// both sides are upper-cased in SQL. It returns null when no row matches.
			foreach (HotelTextInfo i in this.Session.Browse<HotelTextInfo>("SELECT * FROM TWNH_HCOND WHERE UPPER(IDIO_ISO)=UPPER(:LANG) AND HOTE_ID=:HOTE_ID", ParameterCollection.Set("LANG", lang).Add("HOTE_ID", GuidConvert.ToDBValue(hotelId))))
			{
				return (i);
			}
			return (null);
		}
	}
}
