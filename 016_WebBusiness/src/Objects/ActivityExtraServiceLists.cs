/*
 * Holds the same pair of service name and identifier sequences as ActivityExtraServiceHotelLists,
 * but as a standalone class with no base type. Callers assign both properties.
 */
using System.Collections;
using System.Collections.Generic;
using ExternalChannelsCommon;

namespace WebBusiness.Objects
{
    /// <summary>
    /// Has no base class, so nothing beyond the two service sequences is available here.
    /// </summary>
    public class ActivityExtraServiceLists
    {
        #region Constructors
        
        /// <summary>
        /// Creates two local lists that never reach the properties, so both properties start as
        /// null.
        /// </summary>
        public ActivityExtraServiceLists()
        {
            List<DropDownElement> operationList = new List<DropDownElement>();           
            List<DropDownElement> numLines = new List<DropDownElement>();
        }

        #endregion
        public IEnumerable ServiceNameList { get; set; }
        public IEnumerable ServiceIdentifierList { get; set; }
    }
}
