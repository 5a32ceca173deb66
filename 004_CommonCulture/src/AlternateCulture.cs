using System;
using System.Globalization;
using System.Threading;

namespace CommonCulture {
    /// <summary>
    /// Collates the culture usage throughout the app making it simple to quickly alter across all layers.
    /// </summary>
    public class AlternateCulture {

        [ThreadStatic]
        static CultureInfo _cni;

        [ThreadStatic]
        static string _numberDecimalSeparator;
        [ThreadStatic]
        static string _perMilleSymbol;
        [ThreadStatic]
        static int? _numberDecimalDigits;

        /// <summary>
        /// Gets an alternate <see cref="CultureInfo"/>. 
        /// We are going to use en-US, but just in case we wan to alter it at a later date.
        /// </summary>
        private static CultureInfo cni {
            get {
                // One CultureInfo per thread, created once; the per-thread overrides are reapplied
                // on every access so a changed property takes effect on the next call.
                if (_cni == null) _cni = new CultureInfo("en-US", false);
                // reset the decimal separator
                _cni.NumberFormat.PerMilleSymbol = PerMilleSymbol;
                // Group separators are blanked so formatting never inserts them, and parsing with
                // NumberStyles.Number then rejects text that contains them.
                _cni.NumberFormat.CurrencyGroupSeparator = _cni.NumberFormat.NumberGroupSeparator = string.Empty;
                _cni.NumberFormat.CurrencyDecimalDigits = _cni.NumberFormat.NumberDecimalDigits = NumberDecimalDigits.Value;
                _cni.NumberFormat.NumberDecimalSeparator = _cni.NumberFormat.CurrencyDecimalSeparator = NumberDecimalSeparator;
                return _cni;
            }
        }

        /// <summary>
        /// Gets the NumberDecimalSeparator for the current thread running.
        /// </summary>
        public static string NumberDecimalSeparator {
            get {
                // A null or empty override falls back to the current thread's culture, and the
                // result is cached for the thread, so later culture changes are not picked up.
                if (string.IsNullOrEmpty(_numberDecimalSeparator)) _numberDecimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                return _numberDecimalSeparator;
            }
            set { _numberDecimalSeparator = value; }
        }
        /// <summary>
        /// Gets the PerMilleSymbol for the current thread running.
        /// </summary>
        public static string PerMilleSymbol {
            get {
                if (string.IsNullOrEmpty(_perMilleSymbol)) _perMilleSymbol = Thread.CurrentThread.CurrentCulture.NumberFormat.PerMilleSymbol;
                return _perMilleSymbol;
            }
            set { _perMilleSymbol= value; }
        }

        public static int? NumberDecimalDigits {
            get {
                // Cached per thread; assigning null clears the override so the thread culture is
                // read again.
                if (!_numberDecimalDigits.HasValue) _numberDecimalDigits = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalDigits;
                return _numberDecimalDigits.Value;
            }
            set { _numberDecimalDigits = value; }
        }

        /// <summary>
        /// Returns null for null or empty input and for any text that fails to parse, including
        /// values outside the decimal range.
        /// </summary>
        public static decimal? StringToDecimal(string str) {
            decimal? dec = null;
            if (!string.IsNullOrEmpty(str))
                try { dec = decimal.Parse(str, NumberStyles.Number, cni.NumberFormat); } 
                catch (Exception) { dec = null; }
            return dec;
        }

        public static string DecimalToString(decimal value) {
            string str = null;
            // Uses the fixed number of decimal digits, so 1234.567 with two digits and a "."
            // separator gives "1234.57".
            try { str = value.ToString("N", cni.NumberFormat); } // N is the number N$, not negative $ like C would be
            catch (Exception) { return null; }
            return str;
        }
    }
}
