using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using TelviLix.Services.Esc;
using TelviLixServers;
using HttpClient = TelviLix.Http.HttpClient;

namespace TelviLix.Tests
{
    /// <summary>The four server stand-ins on free ports, sharing a fresh copy of their registry.</summary>
    public sealed class StandIns : IDisposable
    {
        public readonly Registry Registry = Registry.Load(Registry.DefaultPath);
        public readonly EscServer Esc;
        public readonly DriveServer Drive;
        public readonly CaServer Ca;
        public readonly TalvoZoServer TalvoZo;

        public StandIns()
        {
            var ports = FreePorts(4);
            Esc = new EscServer(ports[0], Registry);
            Drive = new DriveServer(ports[1]);
            Ca = new CaServer(ports[2], Registry);
            TalvoZo = new TalvoZoServer(ports[3], Registry);
            Esc.Start();
            Drive.Start();
            Ca.Start();
            TalvoZo.Start();
        }

        public EscRaRestApiConnector EscConnector() => new EscRaRestApiConnector(new HttpClient(), Esc.Url, Drive.Url);

        /// <summary>Distinct free ports: all are held until each is known.</summary>
        private static int[] FreePorts(int count)
        {
            var listeners = Enumerable.Range(0, count).Select(i => new TcpListener(IPAddress.Loopback, 0)).ToList();
            listeners.ForEach(l => l.Start());
            var ports = listeners.Select(l => ((IPEndPoint)l.LocalEndpoint).Port).ToArray();
            listeners.ForEach(l => l.Stop());
            return ports;
        }

        public void Dispose()
        {
            Esc.Dispose();
            Drive.Dispose();
            Ca.Dispose();
            TalvoZo.Dispose();
        }
    }

    /// <summary>
    /// The operator certificate in the current user's "MY" store of a private HOME, as on a desk: the key goes in
    /// with Mono's certmgr from a PFX (PBE-SHA1-3DES, which Mono reads), the certificate through X509Store "MY"
    /// (certmgr knows only "My"), and the certificate is trusted (Mono's BTLS trust folder), since TelviLix looks
    /// for valid certificates only.
    /// </summary>
    public static class OperatorStore
    {
        private static readonly Lazy<string> Pem = new Lazy<string>(Create);

        /// <summary>PEM of the operator certificate, as the host hands it to TelviLix.</summary>
        public static string CertificatePem => Pem.Value;

        private static string Create()
        {
            var home = Path.Combine(Path.GetTempPath(), "telvilix-tests-" + Guid.NewGuid().ToString("N"));
            var trust = Path.Combine(home, ".config", ".mono", "new-certs", "Trust");
            Directory.CreateDirectory(trust);
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
            // the key kept with the tests: Mono loses the private key of about 1 new key in 25 on certmgr -importKey
            var key = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "operator-key.pem");
            Run(home, "openssl", $"req -x509 -key \"{key}\" -out op.pem -days 30 -subj /CN=Operator/O=RA");
            Run(home, "openssl", $"pkcs12 -export -in op.pem -inkey \"{key}\" -out op.pfx -passout pass:pw -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            Run(home, "certmgr", "-importKey -c -p pw My op.pfx");
            var pem = File.ReadAllText(Path.Combine(home, "op.pem"));
            File.WriteAllText(Path.Combine(trust, Run(home, "openssl", "x509 -in op.pem -noout -hash").Trim() + ".0"), pem);
            using (var store = new X509Store("MY", StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(new X509Certificate2(Convert.FromBase64String(string.Concat(pem.Split('\n').Where(l => !l.StartsWith("-----"))))));
            }
            return pem;
        }

        private static string Run(string dir, string file, string args)
        {
            var psi = new ProcessStartInfo(file, args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.EnvironmentVariables["HOME"] = dir;
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(dir, ".config");
            using (var p = Process.Start(psi))
            {
                var output = p.StandardOutput.ReadToEnd();
                var error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new InvalidOperationException($"{file} {args}: {output}{error}");
                return output;
            }
        }
    }
}
