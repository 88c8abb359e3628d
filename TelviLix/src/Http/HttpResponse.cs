/*
 * Immutable result of one HTTP exchange: IsError is true for a non-success status, in which case
 * Exception describes it, while Data and Headers hold the raw body and the response headers.
 */
using System;
using System.Collections.Generic;

namespace TelviLix.Http
{
    public class HttpResponse
    {
        public HttpResponse(bool isError, int status, byte[] data, IDictionary<string, string> headers, Exception exception=null)
        {
            IsError = isError;
            Exception = exception;
            StatusCode = status;
            Data = data;
            Headers = headers;
            
        }
        public bool IsError { get;  }
        public Exception Exception { get; }
        public int StatusCode { get; }
        public byte[] Data { get; }
        public IDictionary<string, string> Headers { get; }
    }
}
