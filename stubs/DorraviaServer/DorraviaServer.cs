// Stand-in for the DORRAVIA server, the registration desk's billing back end: listens on 127.0.0.1, reads the
// signed request (SignedRequest), and answers each SubType with its own handler from the data file
// (dorravia-data.xml: RAs, their pay parents and employees). What it does not know gets the error answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace DorraviaServer
{
    public partial class DorraviaServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Func<SignedRequest, XmlElement, string>> handlers;
        private Thread thread;

        public DorraviaServer(int port, string dataFile)
        {
            Port = port;
            Data = new XmlDocument();
            Data.Load(dataFile);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");

            // one handler per SubType: handler(request, RA element of the data file) -> answer xml
            handlers = new Dictionary<string, Func<SignedRequest, XmlElement, string>>
            {
                { "GetPayParentUseEcoe", GetPayParentUseEcoe },
                { "GetPayParentEmployee", GetPayParentEmployee },
                { "GetConsignmentStock", GetConsignmentStock },
                { "PutSaleHardware", PutSaleHardware },
                { "GetHardwareProofOfPayment", GetHardwareProofOfPayment },
            };
        }

        public int Port { get; private set; }

        public string Url => "http://127.0.0.1:" + Port + "/";

        public XmlDocument Data { get; private set; }

        public TextWriter Log { get; set; } = TextWriter.Null;

        public void Start()
        {
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true };
            thread.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                string request;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    request = reader.ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes(Answer(request));
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                ctx.Response.ContentLength64 = answer.Length;
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
            }
        }

        /// <summary>Answer xml for one posted request.</summary>
        public string Answer(string requestText)
        {
            SignedRequest req;
            try
            {
                req = SignedRequest.Read(requestText);
            }
            catch (Exception e)
            {
                Log.WriteLine("bad request: " + e.Message);
                return Error("1", "Bad request: " + e.Message);
            }

            Log.WriteLine(req.SubType + " from " + req.Signer.SubjectDN + ", RA " + req.RaCode);
            XmlElement ra = Data.DocumentElement.ChildNodes.OfType<XmlElement>()
                .FirstOrDefault(x => x.Name == "Ra" && SignedRequest.EncodeRaCode(x.GetAttribute("code")) == req.RaCode);
            if (ra == null)
                return Error("2", "Unknown RA code " + req.RaCode);
            if (req.SubType == null || !handlers.TryGetValue(req.SubType, out var handler))
                return Error("3", "Unknown request type " + req.SubType);
            return handler(req, ra);
        }

        private string GetPayParentUseEcoe(SignedRequest req, XmlElement ra)
        {
            XmlElement ok = NewOk(out XmlDocument answer);
            XmlElement list = Add(ok, "PayParents");
            foreach (XmlElement pp in PayParents(ra).Where(x => x.GetAttribute("useEcoe") == "1"))
            {
                XmlElement item = Add(list, "PayParent");
                item.SetAttribute("id", pp.GetAttribute("id"));
                Add(item, "Name").InnerText = pp["Name"]?.InnerText;
            }
            return answer.OuterXml;
        }

        private string GetPayParentEmployee(SignedRequest req, XmlElement ra)
        {
            string id = req.Body?["PayParentID"]?.InnerText;
            XmlElement pp = PayParents(ra).FirstOrDefault(x => x.GetAttribute("id") == id);
            if (pp == null)
                return Error("4", "Unknown pay parent " + id);

            XmlElement ok = NewOk(out XmlDocument answer);
            XmlElement list = Add(ok, "Employees");
            foreach (XmlElement empl in pp["Employees"]?.ChildNodes.OfType<XmlElement>() ?? Enumerable.Empty<XmlElement>())
                list.AppendChild(answer.ImportNode(empl, true));
            return answer.OuterXml;
        }

        protected static IEnumerable<XmlElement> PayParents(XmlElement ra) =>
            ra.ChildNodes.OfType<XmlElement>().Where(x => x.Name == "PayParent");

        /// <summary>New "ok" answer; returns its Body/OK element to fill.</summary>
        protected static XmlElement NewOk(out XmlDocument answer)
        {
            XmlElement body = NewBody("ok", out answer);
            return Add(body, "OK");
        }

        protected static string Error(string code, string message)
        {
            XmlElement body = NewBody("error", out XmlDocument answer);
            XmlElement error = Add(body, "Error");
            Add(error, "Code").InnerText = code;
            Add(error, "Message").InnerText = message;
            return answer.OuterXml;
        }

        protected static XmlElement Add(XmlElement parent, string name)
        {
            return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
        }

        private static XmlElement NewBody(string status, out XmlDocument answer)
        {
            answer = new XmlDocument();
            answer.AppendChild(answer.CreateXmlDeclaration("1.0", "UTF-8", null));
            XmlElement root = (XmlElement)answer.AppendChild(answer.CreateElement("DORTELOR"));
            XmlElement body = Add(Add(root, "Answer"), "Body");
            body.SetAttribute("status", status);
            return body;
        }
    }
}
