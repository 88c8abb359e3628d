/*
 * Stand-in for the update server that ZalreTo's upgrade client talks to (upgradeapp.cgi), listening on
 * 127.0.0.1. It holds the published versions of products (name, version, MSI file) and answers:
 *   GET /cgi-bin/upgradeapp.cgi?action=check&app=&distrib=&version=   "update a.b.c.d" when a newer version
 *       is published for the app, else "none"
 *   GET /cgi-bin/upgradeapp.cgi?action=download&app=...                the URL of that version's versions.xml
 *   GET /updates/<app>/versions.xml                                     NewVersion, MsiUrl, MsiMethod, MsiParameters
 *   GET /updates/<app>/<app>.msi                                        the MSI file
 * Usage: UpdateServer.exe PORT [PRODUCT VERSION MSIFILE]...
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;

namespace UpdateServer
{
    /// <summary>
    /// Serves published MSI releases over HTTP. Main reads the port and the PRODUCT VERSION MSIFILE
    /// triples, and Publish keeps one release per product; names compare case-insensitively, and a
    /// later triple for the same product replaces the earlier one. Start begins an accept loop in
    /// which OnRequest re-arms the listener before it hands the URL and query to Answer. A null
    /// answer becomes 404, and any exception, such as a missing app or a version that does not
    /// parse, becomes 400. Check and download report an update only when the published version is
    /// strictly greater than the client's.
    /// </summary>
    public sealed class UpdateServer : IDisposable
    {
        private sealed class Release
        {
            public Version Version;
            public byte[] Msi;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Release> _releases = new Dictionary<string, Release>(StringComparer.OrdinalIgnoreCase);
        private readonly string _baseUrl;

        public UpdateServer(int port)
        {
            _baseUrl = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(_baseUrl);
        }

        public string UpgradeUrl => _baseUrl + "cgi-bin/upgradeapp.cgi";

        public void Publish(string product, string version, byte[] msi)
        {
            lock (_releases)
                _releases[product] = new Release { Version = Version.Parse(version), Msi = msi };
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
        }

        public void Dispose() => _listener.Close();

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
                return;
            }
            var request = context.Request;
            Console.WriteLine($"{request.HttpMethod} {request.RawUrl}");
            var status = 200;
            byte[] body;
            try
            {
                body = Answer(request.Url, request.QueryString["action"], request.QueryString["app"], request.QueryString["version"]);
            }
            catch (Exception e)
            {
                status = 400;
                body = Encoding.UTF8.GetBytes(e.Message);
            }
            if (body == null)
            {
                status = 404;
                body = new byte[0];
            }
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private byte[] Answer(Uri url, string action, string app, string clientVersion)
        {
            var segments = url.AbsolutePath.Trim('/').Split('/');
            Release release;
            if (url.AbsolutePath == "/cgi-bin/upgradeapp.cgi")
            {
                if (app == null || clientVersion == null)
                    throw new ArgumentException("app and version are required");
                lock (_releases)
                    _releases.TryGetValue(app, out release);
                var newer = release != null && release.Version > Version.Parse(clientVersion);
                if (action == "check")
                    return Encoding.ASCII.GetBytes(newer ? $"update {release.Version}\n" : "none\n");
                if (action == "download")
                    return newer ? Encoding.UTF8.GetBytes($"{_baseUrl}updates/{Uri.EscapeDataString(app)}/versions.xml\n") : null;
                throw new ArgumentException("unknown action");
            }
            if (segments.Length != 3 || segments[0] != "updates")
                return null;
            var product = Uri.UnescapeDataString(segments[1]);
            lock (_releases)
                if (!_releases.TryGetValue(product, out release))
                    return null;
            if (segments[2] == "versions.xml")
            {
                var msiUrl = $"{_baseUrl}updates/{segments[1]}/{segments[1]}.msi";
                var logPath = $@"%LocalAppData%\{product}\Logs\update.log";
                return Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Versions>\n  <Version>\n" +
                    $"    <NewVersion>{release.Version}</NewVersion>\n    <MsiUrl>{SecurityElement.Escape(msiUrl)}</MsiUrl>\n" +
                    "    <MsiMethod>/i</MsiMethod>\n" +
                    $"    <MsiParameters>/qn /norestart /l*v \"{SecurityElement.Escape(logPath)}\"</MsiParameters>\n  </Version>\n</Versions>\n");
            }
            return Uri.UnescapeDataString(segments[2]) == product + ".msi" ? release.Msi : null;
        }

        private static void Main(string[] args)
        {
            if (args.Length < 1 || args.Length % 3 != 1)
            {
                Console.WriteLine("Usage: UpdateServer.exe PORT [PRODUCT VERSION MSIFILE]...");
                return;
            }
            using (var server = new UpdateServer(int.Parse(args[0])))
            {
                for (var i = 1; i < args.Length; i += 3)
                    server.Publish(args[i], args[i + 1], File.ReadAllBytes(args[i + 2]));
                server.Start();
                Console.WriteLine($"Update server at {server.UpgradeUrl}; Ctrl+C stops it.");
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
