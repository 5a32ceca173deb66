/*
 * Keeps one hotel's texts per language: Load reads the rows for the hotel's Id, and the string
 * indexer returns the text for a language, creating and adding an entry when none exists.
 */
using System.Linq;
using BririRo;
using WebBusiness;
using GalreNex;

namespace WebBusiness.Objects
{
	public class HotelTextInfo : BaseObject
	{
		public System.Guid HotelId { get; set; }
		public string Language { get; set; }
		public string Text { get; set; }
		public string File { get; set; }
	}
	public class HotelTextInfoCollection : BaseCollection<HotelTextInfo>
	{
		public Hotel Hotel { get; private set; }

		public HotelTextInfoCollection(Session session, Hotel hotel) : base(session)
		{
			Hotel = hotel;
		}
		public HotelTextInfoCollection(Hotel hotel) : base(null)
		{
			Hotel = hotel;
		}

		public void Load()
		{
			LoadByProperty("HotelId", Hotel.Id);
		}

		public HotelTextInfo this[string lang]
		{
			get
			{
				// Matching uses exact, case-sensitive string equality; an unknown language adds an
				// entry with that Language and the hotel's Id and with Text left null.
				var result = this.FirstOrDefault(x => x.Language == lang);
				if (result == null)
				{
					result = new HotelTextInfo();
					result.Language = lang;
					result.HotelId = Hotel.Id;
					Add(result);
				}
				return result;
			}
		}
	}
}
