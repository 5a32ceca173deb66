/*
 * Two settable, untyped sequences hold service names and service identifiers for activity screens,
 * on top of what ActivityExtraListsBase supplies. Callers fill them. Neither is set by the
 * constructor.
 */
using System.Collections;
using System.Collections.Generic;
using ExternalChannelsCommon;

namespace WebBusiness.Objects
{
    /// <summary>
    /// Adds the two service sequences to the members inherited from ActivityExtraListsBase.
    /// </summary>
    public class ActivityExtraServiceHotelLists : ActivityExtraListsBase
    {
        #region Constructors
        
        /// <summary>
        /// Builds two local DropDownElement lists but assigns neither to a property, so
        /// ServiceNameList and ServiceIdentifierList stay null until a caller sets them.
        /// </summary>
        public ActivityExtraServiceHotelLists()
        {
            List<DropDownElement> operationList = new List<DropDownElement>();           
            List<DropDownElement> numLines = new List<DropDownElement>(); 
        }

        #endregion
        /// <summary>
        /// Typed as non-generic IEnumerable, so any sequence can be assigned and items come back as
        /// object.
        /// </summary>
        public IEnumerable ServiceNameList { get; set; }
        public IEnumerable ServiceIdentifierList { get; set; }
    }
}
