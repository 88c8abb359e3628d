/*
 * Holds shared media type strings for plain text and JSON HTTP content.
 */
namespace TelviLix.Http
{
    public static class HttpConst
    {
        public static readonly string ContentTypePlainText = "text/plain";
        public static readonly string ContentTypeJson = "application/json";
    }
}
