/*
 * Result of an operation: a success flag, a message and any exception, with typed extra data in
 * the generic form.
 */
using System;

namespace WELVEBEX.Common
{
    public class FuncResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
    }

    public class FuncResponse<T> : FuncResponse
    {
        public T AdditionalData { get; set; }
    }
}
