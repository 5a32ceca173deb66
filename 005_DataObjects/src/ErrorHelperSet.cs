using System;
using System.Collections.Generic;

namespace DataObjects
{
    /// <summary>
    /// The registered ways of turning an exception into an ErrorHelper; the first that gives one
    /// wins, and an exception none of them handles gets a plain ErrorHelper with its message.
    /// </summary>
    public class ErrorHelperSet
    {
        private static readonly ErrorHelperSet _instance = new ErrorHelperSet();
        private List<HelperDelegate> _helpers = new List<HelperDelegate>();

        public static ErrorHelperSet Instance { get { return _instance; } }

        public void Add(HelperDelegate helper)
        {
            lock (_helpers)
                _helpers.Add(helper);
        }

        public ErrorHelper GetHelper(Exception ex)
        {
            lock (_helpers)
                foreach (HelperDelegate helper in _helpers)
                {
                    ErrorHelper ret = helper(ex);
                    if (ret != null)
                        return ret;
                }
            return new ErrorHelper(ex);
        }
    }
}
