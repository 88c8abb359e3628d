/*
 * Helpers for the ESC REST calls. They build query strings, turn non-2xx HTTP responses into typed
 * exceptions, and serialise JSON through Newtonsoft.Json. Parse and serialise failures are wrapped
 * in ESC exception types.
 */
using log4net;
using Newtonsoft.Json;
using TelviLix.Http;
using TelviLix.Services.Esc.Errors;
using TelviLix.Services.Esc.Exceptions;
using System;
using System.Text;
using System.Web;

namespace TelviLix.Services.Esc.Utils
{
    public static class EscUtils
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(EscUtils));

        public static void AddQueryParam(this StringBuilder sb, string paramName, string paramValue)
        {
            // The first parameter starts the query with '?' and later ones use '&', so the builder
            // must hold only the query. Adding ('a','x y') and then ('b','1') to an empty builder
            // gives ?a=x+y&b=1.
            if (sb.Length == 0)
                sb.Append("?" + HttpUtility.UrlEncode(paramName) + "=" + HttpUtility.UrlEncode(paramValue));
            else
                sb.Append("&" + HttpUtility.UrlEncode(paramName) + "=" + HttpUtility.UrlEncode(paramValue));
        }

        public static void CheckHttpResponse(Http.HttpResponse httpResponse)
        {
            var statusCode = httpResponse.StatusCode;
            // Any status from 200 to 299 returns without reading the body.
            if (statusCode >= 200 && statusCode <= 299) return;
            // The body is decoded as UTF-8 only when it is present; a missing or empty body gives
            // null, and JSON parsing is then skipped.
            var data = (httpResponse.Data != null && httpResponse.Data.Length > 0) ? Encoding.UTF8.GetString(httpResponse.Data) : null;
            Log.Error($"response http status: {statusCode}");
            Log.Error("Error details:\n " + data);
           
            if (statusCode == 400 || statusCode == 401 || statusCode == 403 || statusCode == 404 || statusCode == 409)
            {
                EscErrorResponse escErrorResponse = null;

                // Parse errors are swallowed, so the exception below can carry a null error
                // response. A JSON "null" body also leaves escErrorResponse null, and the
                // RequestUUID access then throws into the same catch.
                try
                {
                    if (!string.IsNullOrEmpty(data))
                    {
                        escErrorResponse = JsonConvert.DeserializeObject<EscErrorResponse>(data);
                        Log.Info("Received request UUID: " + escErrorResponse.RequestUUID);
                    }
                }
                catch (Exception) { }
               
               // Status 400 maps to a format-answer exception, 401 to unauthorized, 403 to
               // forbidden, 404 to not found and 409 to conflict.
               if (statusCode == 400)
                    throw new EscFormatAnswerException(escErrorResponse);
                if (statusCode == 401)
                    throw new EscUnauthorizedException(escErrorResponse);
                if (statusCode == 403)
                    throw new EscForbiddenException(escErrorResponse);
                if (statusCode == 404)
                    throw new EscNotFoundException(escErrorResponse);
                if (statusCode == 409)
                {
                    throw new EscConflictException(escErrorResponse);
                }

                throw new EscUnexpectedStatusException(statusCode, $"status {statusCode}");
            }
           // Every other non-2xx status, for example 500 or a redirect, ends here without the body
           // being parsed.
           throw new EscUnexpectedStatusException(statusCode,$"status {statusCode}");
        }

        public static T DeserializeObject<T>(byte[] data)
        {
            if (data != null && data.Length > 0)
                return DeserializeObject<T>(Encoding.UTF8.GetString(data));
            
            // A null or empty array goes to the string overload as an empty string, which is then
            // parsed as "{}".
            return DeserializeObject<T>("");
        }

        public static T DeserializeObject<T>(string json)
        {
            try
            {
                // Empty input is parsed as "{}", so for an object type T the result is an instance
                // with default values and not null.
                return JsonConvert.DeserializeObject<T>(string.IsNullOrEmpty(json) ? "{}" : json);
            }
            catch (Exception e)
            {
                // Any Newtonsoft failure is rethrown as a format-answer exception that names the
                // target type.
                throw new EscFormatAnswerException(typeof(T).Name, e);
            }
        }

        public static string SerializeObject<T>(T obj)
        {
            try
            {
                // DefaultValueHandling.Ignore leaves out properties that hold their type's
                // default, such as null strings, 0 and false.
                return JsonConvert.SerializeObject(obj, new JsonSerializerSettings
                {
                    DefaultValueHandling = DefaultValueHandling.Ignore
                });
            }
            catch (Exception e)
            {
                // Serialisation failures are wrapped so that callers handle a single ESC exception
                // type.
                throw new EscSerializationException(e);
            }
        }
    }
}
