/*
 * Part of the stand-ins for the four servers that TelviLix calls (ESC RA REST, the ESC drive server, the CA's
 * RA CGI and TalvoZo). One project holds the four because the ESC and the CA stand-ins share one registry of
 * persons, accounts and certificates, as the real CA and RA do. This file: the HTTP listener they all run on,
 * at http://127.0.0.1:PORT/.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TelviLixServers
{
    /// <summary>The answer a handler gives: HTTP status, body and its content type.</summary>
    public sealed class Reply
    {
        public int Status;
        public string Body;
        public string ContentType = "application/json";

        public static Reply Json(object body, int status = 200) =>
            new Reply { Status = status, Body = body is string s ? s : JsonConvert.SerializeObject(body) };

        /// <summary>An ESC error answer {code, message, additionalInfo, requestUUID}.</summary>
        public static Reply Error(int status, string code, string message) =>
            Json(new JObject { ["code"] = code, ["message"] = message, ["requestUUID"] = Guid.NewGuid().ToString() }, status);
    }

    public abstract class StandInServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        protected StandInServer(int port)
        {
            Url = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(Url + "/");
        }

        /// <summary>Base URL without a trailing slash, as the code's settings take it.</summary>
        public string Url { get; }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
        }

        public void Dispose() => _listener.Close();

        protected abstract Reply Handle(HttpListenerRequest request, string body);

        private void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(ar);
                _listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return; // listener closed
            }
            Reply reply;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                reply = Handle(context.Request, body);
            }
            catch (JsonException e)
            {
                reply = Reply.Error(400, "BAD_REQUEST", e.Message);
            }
            catch (Exception e)
            {
                reply = Reply.Error(500, "INTERNAL", e.Message);
            }
            var data = Encoding.UTF8.GetBytes(reply.Body ?? "");
            try
            {
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = reply.ContentType;
                context.Response.ContentLength64 = data.Length;
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // client went away
            }
        }
    }
}
