/*
 * Declares the card operations a backend provides: reading the card number, providers,
 * certificates and key containers, importing certificates or requests, exporting requests and
 * reading QSCD card info. Every synchronous method has an Async twin that takes the same
 * parameters and returns its result in a Task.
 */
namespace DalneVo
{
    using System.Collections.Generic;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;

    public interface ISCardCrypto
    {
        /// <summary>
        /// Settable, while ProviderName is read-only.
        /// </summary>
        string ReaderName { get; set; }

        string ProviderName { get; }

        string GetCardNumber();

        /// <summary>
        /// Returns provider names mapped to integer values.
        /// </summary>
        IDictionary<string, int> GetAllProviders();

        X509Certificate2Collection GetCertificates();

        IList<string> GetKeyContainers();

        IList<X509Certificate2> GetKeyContainersCertificates(string containerName);

        /// <summary>
        /// issuerIcf is optional and defaults to null, as in FindContainerAndImportCert.
        /// </summary>
        bool ImportCert(string containerName, byte[] certDer, KeySpec keySpec, byte[] issuerIcf = null);

        bool ImportRequest(string request, string containerName, KeySpec keySpec);

        byte[] ExportRequest(string containerName, KeySpec keySpec);

        byte[] GetCardInfoQSCD(bool encoded, string containerName, KeySpec keySpec);

        /// <summary>
        /// Unlike ImportCert, it takes no container name or key spec.
        /// </summary>
        bool FindContainerAndImportCert(byte[] certDer, byte[] issuerIcf = null);

        X509Certificate2Collection GetCertificatesWithoutPrivateKey();


        Task<string> GetCardNumberAsync();

        Task<IDictionary<string, int>> GetAllProvidersAsync();

        Task<X509Certificate2Collection> GetCertificatesAsync();

        Task<IList<string>> GetKeyContainersAsync();

        Task<IList<X509Certificate2>> GetKeyContainersCertificatesAsync(string containerName);

        Task<bool> ImportCertAsync(string containerName, byte[] certDer, KeySpec keySpec, byte[] issuerIcf = null);

        Task<bool> ImportRequestAsync(string request, string containerName, KeySpec keySpec);

        Task<byte[]> ExportRequestAsync(string containerName, KeySpec keySpec);

        Task<byte[]> GetCardInfoQSCDAsync(bool encoded, string containerName, KeySpec keySpec);

        Task<bool> FindContainerAndImportCertAsync(byte[] certDer, byte[] issuerIcf = null);

        Task<X509Certificate2Collection> GetCertificatesWithoutPrivateKeyAsync();

    }
}
