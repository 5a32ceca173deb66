/*
 * Defines a fixed set of ISO 4217 currencies, built in the static constructor and indexed by
 * letter code and by numeric code. Only private constructors create instances, so callers get them
 * through GetCurrencies or the two lookups. Display names are read lazily from a resource table
 * keyed by letter code. Equality compares both codes, and hashing uses the numeric code alone.
 */
using System;
using System.Collections.ObjectModel;
using System.Resources;
using System.Reflection;

namespace GalreNex
{
    /// <summary>
    /// Currency class with all frequent currencies and methods
    /// according to ISO 4217
    /// unique only for ISO 
    /// </summary>
    [Serializable]
    public class Currency : ICloneable
    {
        /// <summary>
        /// Array of every defined currency. The keyed collections hold these same instances.
        /// </summary>
        static Currency[] globalCurrencies;
        static ResourceManager globalResource;
        static CurrencyByLetterCollection globalByLetter = new CurrencyByLetterCollection();
        static CurrencyByNumberCollection globalByNumber = new CurrencyByNumberCollection();

        string _nCode;
        string _lCode;
        string _name;
        string _sym;

        static Currency()
        {
            globalCurrencies = new Currency[]
            {
                new Currency("978","EUR","€"),
                new Currency("840","USD","$"),
                new Currency("756","CHF"),
                new Currency("826","GBP","£"),
                new Currency("124","CAD"),
                
                new Currency("170","COP"),
                new Currency("484","MXN"),
                new Currency("862","VEB"),
                new Currency("986","BRL","R$")
            };

            // Resource base name for the display-name strings. It is only read later, when
            // DisplayName is first requested.
            globalResource= new ResourceManager("GalreNex.Currencies",typeof(Currency).Assembly);
            
            foreach (Currency c in globalCurrencies)
            {
                // A repeated letter or numeric code in the array above would throw
                // ArgumentException here and fail initialization of the type.
                globalByLetter.Add(c);
                globalByNumber.Add(c);
            }
        }

        #region privates

        /// <summary>
        /// currency key
        /// </summary>
        class CurrencyByLetterCollection : KeyedCollection<string, Currency>
        {
            protected override string GetKeyForItem(Currency item)
            {
                return item.LetterCode;
            }
        }

        /// <summary>
        /// currency key
        /// </summary>
        class CurrencyByNumberCollection : KeyedCollection<string, Currency>
        {
            protected override string GetKeyForItem(Currency item)
            {
                return item.NumericCode;
            }
        }
        #endregion

        public static Currency[] GetCurrencies()
        {
            return globalCurrencies;
        }

        /// <summary>
        /// Unlike the Country lookups, an unknown code throws KeyNotFoundException instead of
        /// returning null. Keys are case-sensitive, so "eur" is not found.
        /// </summary>
        public static Currency GetCurrencyByLetter(string letterCode)
        {
            return globalByLetter[letterCode];
        }

        public static Currency GetCurrencyByNumber(string numberCode)
        {
            return globalByNumber[numberCode];
        }

        /// <summary>
        /// private currency constructror
        /// </summary>
        /// <param name="nCode"></param>
        /// <param name="lCode"></param>
        private Currency(string nCode, string lCode)
            : this(nCode, lCode, null)
        {
        }

        /// <summary>
        /// private currency constructor
        /// </summary>
        /// <param name="nCode"></param>
        /// <param name="lCode"></param>
        /// <param name="sym"></param>
        private Currency(string nCode, string lCode, string sym)
        {
            _nCode = nCode;
            _lCode = lCode;
            _sym = sym;
        }

        private Currency() { }

        public string NumericCode
        {
            get { return _nCode; }
        }

        public string LetterCode
        {
            get { return _lCode; }
        }

        public string DisplayName
        {
            // The first call fetches the string for the letter code and caches it in _name. If the
            // resource has no entry, GetString returns null and the lookup repeats on every call.
            get { return _name ?? (_name = globalResource.GetString(_lCode)); }
        }

        public string Symbol
        {
            get { return _sym; }
        }

        public override int GetHashCode()
        {
            // Consistent with Equals, because equal currencies always share the same numeric code.
            return NumericCode.GetHashCode();
        }
        public override string ToString()
        {
            return DisplayName;
        }

        public override bool Equals(object obj)
        {
            // Two currencies are equal only when both the numeric and the letter code match. The
            // symbol and the name are not compared.
            return obj != null && obj is Currency ? ((Currency)obj)._nCode == _nCode && ((Currency)obj)._lCode == _lCode : false;
        }

        public object Clone()
        {
            // The copy has the same codes, so Equals treats it as equal to the source.
            return new Currency(_nCode, _lCode);
        }
    }
}
