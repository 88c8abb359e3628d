using System;
using System.Diagnostics;
using System.IO;

namespace RADorraviaGetEmployeeData.Tests
{
    /// <summary>
    /// A self-signed operator certificate with its key in the current user's store of a folder of the test's own
    /// (Mono keeps the user's stores under XDG_CONFIG_HOME, read once per process: call this before any store is opened).
    /// </summary>
    internal static class OperatorCertificate
    {
        /// <summary>
        /// The operator's key, kept with the tests: Mono loses the private key of about 1 new key in 25 on
        /// certmgr -importKey ("Incomplete private key - missing CRT"); this one was checked to come back whole.
        /// </summary>
        private static readonly string Key = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "operator-key.pem");

        /// <summary>Makes and imports the certificate, returns its PEM.</summary>
        public static string Create(string dir, string subject)
        {
            string config = Path.Combine(dir, ".config");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            Run(dir, "openssl", "req -x509 -key \"" + Key + "\" -out cert.pem -days 30 -subj \"/CN=" + subject + "\"");
            Run(dir, "openssl", "pkcs12 -export -in cert.pem -inkey \"" + Key + "\" -out op.pfx -passout pass:test -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            Run(dir, "openssl", "x509 -in cert.pem -outform DER -out op.cer");
            Run(dir, "certmgr", "-importKey -c -p test My op.pfx");
            Run(dir, "certmgr", "-add -c My op.cer");

            // trusted as a root where Mono's X509Certificate2.Verify looks (find with validOnly)
            string pem = File.ReadAllText(Path.Combine(dir, "cert.pem"));
            string trust = Directory.CreateDirectory(Path.Combine(config, ".mono", "new-certs", "Trust")).FullName;
            File.WriteAllText(Path.Combine(trust, Run(dir, "openssl", "x509 -in cert.pem -noout -subject_hash").Trim() + ".0"), pem);
            return pem;
        }

        /// <summary>A certificate that is in no store.</summary>
        public static string CreateUnknown(string dir)
        {
            Run(dir, "openssl", "req -x509 -newkey rsa:2048 -nodes -keyout other.key -out other.pem -days 30 -subj \"/CN=Other\"");
            return File.ReadAllText(Path.Combine(dir, "other.pem"));
        }

        private static string Run(string dir, string file, string args)
        {
            var psi = new ProcessStartInfo(file, args)
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            psi.EnvironmentVariables["HOME"] = dir;
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(dir, ".config");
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
}
