/*
 * Binds a collection to a Context and takes that Context's Session at construction.
 */
using BririRo;

namespace WebBusiness
{
    public class MainCollection<T> : BaseCollection<T> where T : BaseObject, new()
    {
        public Context Context { get; private set; }
        public MainCollection(Context context) : base(context.Session) { this.Context = context; }
    }
}
