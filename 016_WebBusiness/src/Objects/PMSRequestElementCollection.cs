/*
 * Session-bound collection of PMSRequestElement. LoadByRequestLineId passes the property name
 * RequestLineId and the id to the inherited LoadByProperty, and PMSRequestCollection reuses one
 * instance of this collection for each lookup.
 */
using System;
using BririRo;

namespace WebBusiness.Objects
{
    public class PMSRequestElementCollection : BaseCollection<PMSRequestElement>
    {
        public PMSRequestElementCollection(Session session)
            : base(session)
        {
        }

        public void LoadByRequestLineId(Guid requestLineId)
        {
            LoadByProperty("RequestLineId", requestLineId);
        }

    }
}
