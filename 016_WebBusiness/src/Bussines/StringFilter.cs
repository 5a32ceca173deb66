/*
 * Pairs a string value with a filter operator; constructors and SetValue overloads set both, and
 * Value starts empty rather than null.
 */
using System;

namespace WebBusiness.Bussines
{
    public class StringFilter : BaseFilter
    {
        public string Value;

        public StringFilter() : base()
        {
            Value = String.Empty;
        }

        /// <summary>
        /// Runs the parameterless constructor first, so a null val replaces the empty default.
        /// </summary>
        public StringFilter(string val) : this()
        {
            Value = val;
        }

        public StringFilter(string val, FilterOperator oper) : this()
        {
            Value = val;
            Operator = oper;
        }

        /// <summary>
        /// Leaves Operator as it was.
        /// </summary>
        public void SetValue(string val)
        {
            Value = val;
        }

        public void SetValue(string val, FilterOperator oper)
        {
            Value = val;
            Operator = oper;
        }
    }
}
