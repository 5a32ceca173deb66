/*
 * Declares an empty dialect class that has only a parameterless constructor.
 */
using System.Linq.Expressions;

namespace BririRo.Dialects
{
    public class BaseDialect
    {
        public BaseDialect()
        {
        }
    }
}
