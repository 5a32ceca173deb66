/*
 * Two small PMS lookup entries, a group type and an external origin, each holding a numeric code
 * and a description. Both implement IComparable, so lists of them sort by description alone; the
 * codes play no part in the order.
 */
using System;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;

namespace WebBusiness.Objects
{
    #region Filtro de grupos de la aplicación
    /// <summary>
    /// Tipo de grupo PMS
    /// </summary>
    public class PMSGroupType : IComparable<PMSGroupType>
    {
        #region IComparable

        /// <summary>
		/// Comparar objetos
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
        public int CompareTo(PMSGroupType other)
        {
            // A null description on either side compares as an empty string, so it sorts with
            // empty ones ahead of any text. other itself must not be null, because its property is
            // read directly.
            int c = (this.GroupTypeDescription ?? "").CompareTo(other.GroupTypeDescription ?? "");
            return c;
        }
        #endregion
        public long GroupTypeCode
        {
            get;
            set;
        }
        public String GroupTypeDescription
        {
            get;
            set;
        }
    }
    #endregion

    #region Filtro de orígenes de la aplicación
    /// <summary>
    /// Origen externo PMS
    /// </summary>
    public class PMSExternalOrigin: IComparable<PMSExternalOrigin>
    {
        #region IComparable

        /// <summary>
		/// Comparar objetos
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
        public int CompareTo(PMSExternalOrigin other)
        {
            // Same ordering rule: a null counts as empty text, and only the description decides
            // the order.
            int c = (this.ExternalOriginDescription ?? "").CompareTo(other.ExternalOriginDescription ?? "");
            return c;
        }
        #endregion

        public long ExternalOriginCode
        {
            get;
            set;
        }
        public String ExternalOriginDescription
        {
            get;
            set;
        }
    }

    #endregion
}
