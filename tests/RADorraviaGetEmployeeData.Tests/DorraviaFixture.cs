using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace RADorraviaGetEmployeeData.Tests
{
    /// <summary>The operator certificate in a store of the test's own and the DORRAVIA stand-in on a free port.</summary>
    public sealed class DorraviaFixture : IDisposable
    {
        /// <summary>
        /// Sets up, once for all test classes in the "Dorravia" collection, a private temp folder
        /// and an operator certificate imported there by OperatorCertificate.Create. It also starts
        /// a DorraviaServer serving dorravia-data.xml on a free loopback port. Dispose stops the
        /// server before it deletes the folder.
        /// </summary>
        public DorraviaFixture()
        {
            Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ragetemployee-" + Guid.NewGuid().ToString("N"))).FullName;
            CertPem = OperatorCertificate.Create(Dir, "Test Operator");

            // Port 0 lets the system pick a free port; the listener is then stopped so the server
            // can bind that port itself.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new DorraviaServer.DorraviaServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dorravia-data.xml"));
            Server.Start();
        }

        public string Dir { get; }
        public string CertPem { get; }
        public DorraviaServer.DorraviaServer Server { get; }

        public void Dispose()
        {
            Server.Dispose();
            Directory.Delete(Dir, true);
        }
    }

    [CollectionDefinition("Dorravia")]
    public class DorraviaCollection : ICollectionFixture<DorraviaFixture>
    {
    }
}
