using System.Collections.Generic;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    /// <summary>
    /// This class is the base for all our channel elements for customer elements with different data in insert or update operations.
    /// It contains a list to store deleted, inserted and mantained data and the correct methods to use it.
    /// </summary>
    public class ExportChannelElementBase
    {
        /// <summary>
        /// Lista de elementos que se van a borrar.
        /// </summary>
        protected List<object> _deleteElements = new List<object>();

        /// <summary>
        /// Lista de elementos que se van a actualizar o insertar.
        /// </summary>
        protected List<object> _insertUpdateElements = new List<object>();

        /// <summary>
        /// Lista de elementos que no han cambiado su estado, pero que hay que tenerlos en cuenta.
        /// </summary>
        protected List<object> _mantainElements = new List<object>();

        /// <summary>
        /// AddElement never fills this list; it is only filled through the protected field or the
        /// returned list.
        /// </summary>
        protected List<object> _deleteWeekDaysElements = new List<object>();

        /// <summary>
        /// The properties hand out the live lists, so callers that add or clear through them change
        /// this object's state.
        /// </summary>
        public List<object> InsertUpdateElements
        {
            get
            {
                return _insertUpdateElements;
            }
        }

        public List<object> DeleteElements
        {
            get
            {
                return _deleteElements;
            }
        }

        public List<object> MantainElements
        {
            get
            {
                return _mantainElements;
            }
        }

        public List<object> DeleteWeekDaysElements
        {
            get
            {
                return _deleteWeekDaysElements;
            }
        }

        /// <summary>
        /// True only when at least one element was queued for deletion.
        /// </summary>
        public bool HaveDeleteElements
        {
            get
            {
                return _deleteElements != null && _deleteElements.Count > 0;
            }
        }

        /// <summary>
        /// Añade el elemento en la lista que corresponda.
        /// </summary>
        /// <param name="element">Elemento.</param>
        /// <param name="action">Acción del elemento.</param>
        public virtual void AddElement(object element, EExportElementAction? action)
        {
            // A null action becomes the enum's default value, so it lands in whichever list that
            // value selects, or in none if it matches no case.
            switch (action.GetValueOrDefault())
            {
                // Each element goes to exactly one list; adding the same element twice stores it
                // twice, as no duplicate check is made.
                case EExportElementAction.Delete:
                    _deleteElements.Add(element);
                    break;
                // Insert and Update share one list, so consumers cannot tell them apart from the
                // list alone.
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
