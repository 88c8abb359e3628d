/*
 * Abstracts HTTP access behind an async interface that takes a verb and URL and returns a
 * response.
 */
using System.Threading.Tasks;

namespace TelviLix.Http
{
    public enum HttpMethod
    {
        Get,
        Post,
        Put,
        Delete
    }

    public interface IHttpClient
    {
        Task<HttpResponse> GetResponseAsync(HttpMethod method, string url);
        /// <summary>
        /// This overload also sends a request body with its content type.
        /// </summary>
        Task<HttpResponse> GetResponseAsync(HttpMethod method, string url, byte[] body, string contentType);
    }
}
