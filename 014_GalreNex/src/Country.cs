/*
 * Loads ISO 3166 country entries from an XML resource embedded in the assembly and exposes them as
 * Country objects that can be looked up by numeric, two-letter or three-letter code. The static
 * constructor runs once, before the type is first used. Get reads the resource text, XmlSerializer
 * fills iso_3166_entries, and its Get keeps only current, named entries. Each result is then added
 * to three keyed collections. The public lookups read those shared collections and return null
 * when a lookup throws.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;

namespace GalreNex
{
    /// <summary>
    /// item country readonly class
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class Country
    {
        /// <summary>
        /// Three indexes over the same Country objects. Static field initializers run before the
        /// static constructor body, so these collections already exist when it fills them.
        /// </summary>
        static CountryByNumber globalNum = new CountryByNumber();
        static CountryBy2Letter global2Lett = new CountryBy2Letter();
        static CountryBy3Letter global3Lett = new CountryBy3Letter();
        static Country[] globalCountries = null;

        public string DisplayName
        {
            get;
            set;
        }

        public string NumericCode
        {
            get;
            set;
        }

        /// <summary>
        /// ISO 3-letter country code
        /// </summary>
        public string ThreeLetterISOCountryCode
        {
            get;
            set;
        }

        /// <summary>
        /// ISO 2-letter country code
        /// </summary>
        public string TwoLetterISOCountryCode
        {
            get;
            set;
        }

        public string OfficialName
        {
            get;
            set;
        }

        #region private
        /// <summary>
        /// Reads the embedded XML resource into a string, deserializes it into an iso_3166_entries
        /// root and converts that root into the filtered Country array.
        /// </summary>
        static Country[] Get()
        {
            iso_3166_entries dcs;
            XmlSerializer s = new XmlSerializer(typeof(iso_3166_entries));

            // list resourece names
            var names=typeof(Country).Assembly.GetManifestResourceNames();
     
            // get string from resource file
            string txt = string.Empty;
            var assem = typeof(Country).Assembly;
            // If no resource has this exact name, the stream is null and StreamReader throws,
            // which makes initialization of the whole type fail.
            using (StreamReader sreader = new StreamReader(assem.GetManifestResourceStream(@"GalreNex.Resources.iso_3166.xml")))
            {
                txt = sreader.ReadToEnd();
            }

            StringReader sr = new StringReader(txt);
            // The XML root element must be named iso_3166_entries, or Deserialize throws an
            // InvalidOperationException.
            dcs = (iso_3166_entries)s.Deserialize(sr);

            return dcs.Get();
        }

        /// <summary>
        /// xml root
        /// </summary>
        [XmlRoot("iso_3166_entries")]
        public class iso_3166_entries
        {
            /// <summary>
            /// Each iso_3166_entry child element becomes one list item. The property has no setter,
            /// so XmlSerializer adds to the list that _items already holds.
            /// </summary>
            [XmlElement("iso_3166_entry", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
            public List<iso_3166_entry> Items
            {
                get { return _items; }
            }

            /// <summary>
            /// Copies each entry's attributes into a new Country, skipping withdrawn or unnamed
            /// entries, and returns the results in document order.
            /// </summary>
            public Country[] Get()
            {
                List<Country> l = new List<Country>();
                foreach (var item in Items)
                {
                    // For example, an entry that has a date_withdrawn attribute, or that lacks
                    // name, is dropped and is therefore never reachable through any lookup.
                    if (string.IsNullOrEmpty(item.date_withdrawn) && !string.IsNullOrEmpty(item.name))
                    {
                        l.Add(new Country()
                        {
                            DisplayName = item.name,
                            OfficialName = item.official_name,
                            NumericCode = item.numeric_code,
                            ThreeLetterISOCountryCode = item.alpha_3_code,
                            TwoLetterISOCountryCode = item.alpha_2_code
                        });
                    }
                }

                return l.ToArray();
            }

            List<iso_3166_entry> _items = new List<iso_3166_entry>();
        }

        [Serializable]
        public class iso_3166_entry
        {
            [XmlAttribute]
            public string alpha_2_code;
            [XmlAttribute]
            public string alpha_3_code;
            [XmlAttribute]
            public string numeric_code;
            [XmlAttribute]
            public string name;
            [XmlAttribute]
            public string date_withdrawn;
            [XmlAttribute]
            public string official_name;
        }

        /// <summary>
        /// KeyedCollection indexes each added Country by the string this override returns,
        /// comparing keys case-sensitively by default.
        /// </summary>
        class CountryByNumber : KeyedCollection<string, Country>
        {
            protected override string GetKeyForItem(Country item)
            {
                return item.NumericCode;
            }
        }

        class CountryBy2Letter : KeyedCollection<string, Country>
        {
            protected override string GetKeyForItem(Country item)
            {
                return item.TwoLetterISOCountryCode;
            }
        }

        class CountryBy3Letter : KeyedCollection<string, Country>
        {
            protected override string GetKeyForItem(Country item)
            {
                return item.ThreeLetterISOCountryCode;
            }
        }

        #endregion

        /// <summary>
        /// Adding a second country with the same key to any of the three collections throws
        /// ArgumentException. Any exception here makes every later use of Country throw
        /// TypeInitializationException.
        /// </summary>
        static Country()
        {
            globalCountries = Get();
            foreach (Country c in globalCountries)
            {
                globalNum.Add(c);
                global2Lett.Add(c);
                global3Lett.Add(c);
            }
        }

        #region public
        /// <summary>
        /// Getting country by numeric code
        /// </summary>
        /// <param name="code">Number Code (South Africa = "710")</param>
        /// <returns></returns>
        public static Country GetCountryByNumericCode(string code)
        {
            // The indexer throws for an unknown or null code, and this catch maps any such
            // exception to null. For example, "zaf" is not found because keys are case-sensitive.
            try
            {
                return globalNum[code];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Getting Country by three letter code
        /// </summary>
        /// <param name="code">Three Letter Code (South Africa = "ZAF")</param>
        /// <returns></returns>
        public static Country GetCountryByThreeLetterCode(string code)
        {
            try
            {
                return global3Lett[code];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Getting Country by two letter code
        /// </summary>
        /// <param name="code">Two Letter Code (South Africa ="ZA")</param>
        /// <returns></returns>
        public static Country GetCountryByTwoLetterCode(string code)
        {
            try
            {
                return global2Lett[code];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// by three letter (ZAF) or two letter (ZA) code
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static Country GetCountryByCode(string code)
        {
            // Only the length chooses the table: "ZA" searches the two-letter codes, and every
            // other length goes to the three-letter lookup, so "710" returns null. A null code
            // throws NullReferenceException before any lookup runs.
            return code.Length == 2 ? GetCountryByTwoLetterCode(code) : GetCountryByThreeLetterCode(code);
        }

        /// <summary>
        /// Get all countries
        /// </summary>
        /// <returns></returns>
        public static Country[] GetCountries()
        {
            // Returns the same array instance on every call, so an element replaced by one caller
            // is seen by all callers.
            return globalCountries;
        }

        public override string ToString()
        {
            return this.DisplayName;
        }
        #endregion
    }
}
