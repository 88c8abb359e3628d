using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace WelviTia.Tests
{
    /// <summary>
    /// The operator certificate (self-signed, with its key) in the current user's store of a folder of the test's own
    /// (Mono reads XDG_CONFIG_HOME once per process, so this runs before any store is opened), taken from there as the
    /// program takes it; and a DORRAVIA stand-in with fresh data for each test.
    /// </summary>
    public sealed class OperatorFixture : IDisposable
    {
        public OperatorFixture()
        {
            Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "welvitia-" + Guid.NewGuid().ToString("N"))).FullName;
            string config = Path.Combine(Dir, ".config");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            // the key kept with the tests: Mono loses the private key of about 1 new key in 25 on certmgr -importKey
            string key = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "operator-key.pem");
            Run("openssl", "req -x509 -key \"" + key + "\" -out cert.pem -days 30 -subj \"/C=SK/O=Lekaren U Lipy/CN=Jana Operatorka\"");
            Run("openssl", "pkcs12 -export -in cert.pem -inkey \"" + key + "\" -out op.pfx -passout pass:test -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            Run("openssl", "x509 -in cert.pem -outform DER -out op.cer");
            Run("certmgr", "-importKey -c -p test My op.pfx");
            Run("certmgr", "-add -c My op.cer");
            string trust = Directory.CreateDirectory(Path.Combine(config, ".mono", "new-certs", "Trust")).FullName;
            File.Copy(Path.Combine(Dir, "cert.pem"), Path.Combine(trust, Run("openssl", "x509 -in cert.pem -noout -subject_hash").Trim() + ".0"));

            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            string serial = new X509Certificate2(Path.Combine(Dir, "op.cer")).SerialNumber;
            Certificate = store.Certificates.Find(X509FindType.FindBySerialNumber, serial, true)[0];
        }

        public string Dir { get; }

        public X509Certificate2 Certificate { get; }

        /// <summary>Starts a stand-in on a free port with the data file as shipped.</summary>
        public DorraviaServer.DorraviaServer StartServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new DorraviaServer.DorraviaServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dorravia-data.xml"));
            server.Start();
            return server;
        }

        public void Dispose()
        {
            Directory.Delete(Dir, true);
        }

        private string Run(string file, string args)
        {
            var psi = new ProcessStartInfo(file, args) { WorkingDirectory = Dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.EnvironmentVariables["HOME"] = Dir;
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Dir, ".config");
            using (var p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new InvalidOperationException(file + " " + args + " failed: " + error + output);
                return output;
            }
        }
    }

    [CollectionDefinition("Operator")]
    public class OperatorCollection : ICollectionFixture<OperatorFixture>
    {
    }
}
