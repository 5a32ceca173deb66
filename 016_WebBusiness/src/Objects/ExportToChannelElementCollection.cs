/*
 * Session-bound collection whose items are PMSRequestElement objects. LoadByRequestLineId passes
 * the property name RequestLineId and the given id to the inherited LoadByProperty.
 */
using BririRo;
using System;

namespace WebBusiness.Objects
{
    public class ExportToChannelElementCollection : BaseCollection<PMSRequestElement>
    {
        public ExportToChannelElementCollection(Session session)
            : base(session)
        {
        }

        public void LoadByRequestLineId(Guid requestLineId)
        {
            LoadByProperty("RequestLineId", requestLineId);
        }
    }
}
