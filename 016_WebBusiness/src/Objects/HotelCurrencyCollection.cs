/*
 * Holds the currency settings of one hotel: the collection keeps a Hotel reference, loads the rows
 * whose HotelId matches it, and Create makes new rows already tied to that hotel and added to the
 * collection.
 */
using BririRo;

using GalreNex;

namespace WebBusiness.Objects
{
	/// <summary>
	/// Currency settings of one hotel, with the AlmeVo payment and currency fields.
	/// </summary>
	public class HotelCurrency : BaseObject
	{
		public System.Guid HotelId { get; set; }
		public Currency Currency { get; set; }
		public string AlmeVoPayment { get; set; }
		public string AlmeVoCurrency { get; set; }
	}
	public class HotelCurrencyCollection : BaseCollection<HotelCurrency>
	{
		public Hotel Hotel { get; private set; }

		public HotelCurrencyCollection(Session session, Hotel hotel) : base(session)
		{
			Hotel = hotel;
		}
		/// <summary>
		/// Passes a null session to the base; only Hotel is set here.
		/// </summary>
		public HotelCurrencyCollection(Hotel hotel) : base(null)
		{
			Hotel = hotel;
		}

		public void Load()
		{
			LoadByProperty("HotelId", Hotel.Id);
		}

		public HotelCurrency Create()
		{
			var result = new HotelCurrency();
			result.HotelId = Hotel.Id;
			Add(result);
			return result;
		}

	}
}
