// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
using System;

namespace AlmeVo.Contracts
{
    /// <summary>
    /// Marks a service method called by the kiosk front end; Log tells whether its calls are logged.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class InvokerAttribute : Attribute
    {
        public bool Log { get; set; }
    }
}
