/*
 * Drop-down items: key/value pairs with string, long or Guid keys, ordered by display Value, plus
 * child items that add a ParentKey and a contract item that renders its codes as JSON-style text.
 * DropDownChildEqualComparer groups or deduplicates child lists by Key, Value or ParentKey.
 */
using System;
using System.Collections.Generic;

namespace ExternalChannelsCommon
{


    public class DropDownElement : IComparable<DropDownElement>
    {
        public string Key { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Orders by Value with the culture-aware string comparison, treating a null Value on
        /// either side as the empty string, so it sorts ahead of any text; other itself must be
        /// non-null.
        /// </summary>
        public int CompareTo(DropDownElement other)
        {
            int ret = (this.Value ?? String.Empty).CompareTo(other.Value ?? String.Empty);
            return ret;
        }
    }

    public class LongDropDownElement : IComparable<LongDropDownElement>
    {
        public long Key { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Value is not null-guarded here: a null Value on this instance throws
        /// NullReferenceException, while a null other.Value sorts before any string.
        /// GuidDropDownElement compares the same way.
        /// </summary>
        public int CompareTo(LongDropDownElement other)
        {
            int ret = this.Value.CompareTo(other.Value);
            return ret;
        }
    }

    public class GuidDropDownElement : IComparable<GuidDropDownElement>
    {
        public Guid Key { get; set; }
        public string Value { get; set; }
        public int CompareTo(GuidDropDownElement other)
        {
            int ret = this.Value.CompareTo(other.Value);
            return ret;
        }
    }

    public class GuidDropDownChild : GuidDropDownElement
    {
        public Guid ParentKey { get; set; }

    }

    public class DropDownContract : DropDownChild
    {
        public string PriceRateCode
        {
            get; set; }
        public string PackageCode
        {
            get; set; }
        public string AllotmentCode
        {
            get; set; }
        public string VirtualAvailabilityProjectionCode
        {
            get; set;
        }
        /// <summary>
        /// Key becomes ContractCode and null properties format as empty text, e.g. Key "C1" with
        /// only PriceRateCode "R1" gives {"ContractCode": "C1", "PriceRateCode":"R1",
        /// "AllotmentCode":"", "PackageCode":"", "VirtualAvailabilityProjectionCode":""}.
        /// </summary>
        public string ElementFormat
        {
            get
            {
                return "{" +
                       string.Format("\"ContractCode\": \"{0}\", \"PriceRateCode\":\"{1}\", \"AllotmentCode\":\"{2}\", \"PackageCode\":\"{3}\", \"VirtualAvailabilityProjectionCode\":\"{4}\""
                       , this.Key, this.PriceRateCode, this.AllotmentCode, this.PackageCode, this.VirtualAvailabilityProjectionCode) +
                       "}";
            }
        }
    }

    public class DropDownService : DropDownElement
    {
        public string ParentKey { get; set; }
    }

    public class DropDownChild : DropDownElement
    {
        public string ParentKey { get; set; }
        /// <summary>
        /// This overload belongs to neither comparison interface of the class, so sorting through
        /// IComparable still orders by Value; only direct calls order by ParentKey. Anything not a
        /// DropDownChild, null included, throws NotImplementedException.
        /// </summary>
        public int CompareTo(Object obj)
        {
            DropDownChild otherChild = obj as DropDownChild;
            if (otherChild != null)
                return ParentKey.CompareTo(otherChild.ParentKey);
            else
                throw new NotImplementedException();
        }
    }

    public class DropDownChildEqualComparer : IEqualityComparer<DropDownChild>
    {
        public static readonly DropDownChildEqualComparer ByKey = new DropDownChildEqualComparer(0);
        public static readonly DropDownChildEqualComparer ByValue = new DropDownChildEqualComparer(1);
        public static readonly DropDownChildEqualComparer ByParentKey = new DropDownChildEqualComparer(2);
        /// <summary>
        /// Selector 1 compares Value, 2 ParentKey, and 0 or any other number Key; Equals and
        /// GetHashCode branch alike so equal items hash alike. The chosen property must be non-null
        /// on x and obj.
        /// </summary>
        public DropDownChildEqualComparer(int compareProperty)
        {
            _compareProperty = compareProperty;
        }
        private int _compareProperty = 0;
        public bool Equals(DropDownChild x, DropDownChild y)
        {
            if (_compareProperty == 1)
                return x.Value.Equals(y.Value);
            else if (_compareProperty == 2)
                return x.ParentKey.Equals(y.ParentKey);
            return x.Key.Equals(y.Key);
        }

        public int GetHashCode(DropDownChild obj)
        {
            if (_compareProperty == 1)
                return obj.Value.GetHashCode();
            else if (_compareProperty == 2)
                return obj.ParentKey.GetHashCode();
            return obj.Key.GetHashCode();
        }
    }
}
