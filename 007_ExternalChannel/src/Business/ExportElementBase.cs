using System.Collections.Generic;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel´s AvailRate element.
    /// Stores the relation between the apartment, RatePlanInfo and OfferID that will be sent to the channel.
    /// We implement this class to make easier to manage the differents actions when the export is done:
    /// DeleteElements, Mantain Elements and Insert o Update Elements.
    /// </summary>
    public class ExportElementBase
    {
        protected List<object> _deleteElements = new List<object>();
        protected List<object> _insertUpdateElements = new List<object>();
        protected List<object> _mantainElements = new List<object>();
        protected List<object> _deleteWeekDaysElements = new List<object>();

        /// <summary>
        /// Returns the live list, not a copy; callers' changes alter this element's state.
        /// </summary>
        public List<object> InsertUpdateElements
        {
            get { return _insertUpdateElements; }
        }

        public List<object> DeleteElements
        {
            get { return _deleteElements; }
        }

        public List<object> MantainElements
        {
            get { return _mantainElements; }
        }

        /// <summary>
        /// AddElement never fills this list; only subclasses or direct list access do.
        /// </summary>
        public List<object> DeleteWeekDaysElements
        {
            get { return _deleteWeekDaysElements; }
        }

        /// <summary>
        /// True only when the list exists and holds at least one element.
        /// </summary>
        public bool HaveDeleteElements
        {
            get { return ((_deleteElements != null) && (_deleteElements.Count > 0)); }
        }

        /// <summary>
        /// Add element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="action">The action.</param>
        public virtual void AddElement(object element, EExportElementAction? action)
        {
            // A null action is treated as the enum's zero value. Actions with no case below are
            // silently dropped.
            switch (action.GetValueOrDefault())
            {
                case EExportElementAction.Delete:
                    _deleteElements.Add(element);
                    break;
                // Insert and Update share one list, so the two can no longer be told apart
                // afterwards.
                case EExportElementAction.Insert:
                case EExportElementAction.Update:
                    _insertUpdateElements.Add(element);
                    break;
                case EExportElementAction.Mantain:
                    _mantainElements.Add(element);
                    break;
            }
        }
    }
}
