namespace TelviLix.Http.Exceptions
{
    /// <summary>
    /// Exception thrown with <see cref="Http.HttpClient"/> and responses
    /// </summary>
    public class HttpClientException : global::TelviLix.Exceptions.TelviLixException
    {
        /// <summary>
        /// Instantiates new instance
        /// </summary>
        /// <param name="message">exception message</param>
        public HttpClientException(string message) : base(message, ErrorCode.HttpError)
        {
        }
    }
}
