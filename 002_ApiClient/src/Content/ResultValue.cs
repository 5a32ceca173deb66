/*
 * Result wrappers that carry an HTTP status code, a typed success value and, in the two-parameter
 * form, a separately typed failure value.
 */
using System;

namespace ApiClient.Content
{
    public class ResultValue
    {
        public Int32 StatusCode { get; set; }
        /// <summary>
        /// Only exactly 200 counts as OK; 201 or 204 give false.
        /// </summary>
        public bool IsOk => StatusCode == 200;
        public bool IsUnauthorized => StatusCode == 401;
        public bool IsNotFound => StatusCode == 404;
    }

    public class ResultValue<T> : ResultValue
    {
        public T Value { get; set; }
    }

    public class ResultValue<T, F> : ResultValue<T>
    {
        public F FailValue { get; set; }
    }
}
