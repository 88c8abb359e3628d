/*
 * Talks to a smart-card cryptographic service provider through CryptoAPI calls in AdvApi. It reads
 * the card's unique id, lists key containers, reads and imports certificates, and stores or reads
 * certificate requests held on a container's key. Each public operation first makes sure
 * ReaderName is set, calling ChooseReader to take the default reader's name when it is blank. It
 * then builds reader or container paths with GetFullReaderName and GetFullContainerName. Each
 * operation acquires its own provider context, and often a key handle, and frees both in a finally
 * block, so no handle lives between calls. The Async members run the synchronous ones on the
 * thread pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using DalneVo.Exceptions;
using DalneVo.Utils;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Threading.Tasks;

namespace DalneVo.SecureStoreCsp
{
    /// <summary>
    /// Every operation reads or writes the shared ReaderName property, which ChooseReader may fill
    /// in. Calls on one instance from several threads, including through the Async wrappers,
    /// therefore share that one reader choice.
    /// </summary>
    public class SecureStoreCrypto : ISCardCrypto
    {

        /// <summary>
        /// Static so that the static IsSecureStoreCsp check can name the provider without an
        /// instance.
        /// </summary>
        private static readonly string _providerName = "SecureStoreCSP";
        /// <summary>
        /// Used as the provider type by ImportRequest, ExportRequest, ImportCert, GetCardInfoQSCD,
        /// GetCertificatesWithoutPrivateKey and the root-certificate context. GetCardNumber,
        /// GetKeyContainers, GetKeyContainersCertificates, ChooseReader and IsSecureStoreCsp pass
        /// the literal type 1 instead.
        /// </summary>
        private readonly uint _providerType;

        /// <summary>
        /// A null readerName is allowed; the first operation that finds ReaderName blank calls
        /// ChooseReader, which stores the default reader's name.
        /// </summary>
        public SecureStoreCrypto(ProviderType providerType, string readerName = null)
        {
            _providerType = (uint)providerType;
            ReaderName = readerName;
        }

        /// <summary>
        /// Holds either a bare reader name or one already prefixed with \\.\; GetFullReaderName
        /// accepts both forms.
        /// </summary>
        public string ReaderName { get; set; }

        public string ProviderName => _providerName;

        public string GetCardNumber()
        {
            // IsNullOrWhiteSpace already covers null and empty, so this blank check is true for
            // null, "", and strings of only spaces.
            if (string.IsNullOrEmpty(ReaderName) || string.IsNullOrWhiteSpace(ReaderName))
            {
                ChooseReader();
            }

            IntPtr hProv = IntPtr.Zero;
            string cardNumber;
            try
            {
                // Acquires a verify-only context on the reader path, so no key container is opened
                // just to read the card id.
                if (!AdvApi.CryptAcquireContext(ref hProv, GetFullReaderName(), ProviderName, 1, AdvApi.CryptContextAttributes.CRYPT_VERIFYCONTEXT))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                uint dataSize = 0;
                // First call of the usual two-call pattern: with a null buffer, the provider only
                // writes the needed size into dataSize.
                if (!AdvApi.CryptGetProvParam(hProv, AdvApi.ProviderParameter.PP_UNIQUEID, null, ref dataSize, (int)AdvApi.ProviderParameterFlag.DEFAULT))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                // One extra character of capacity leaves room beyond the reported size for the
                // terminator when the provider fills the builder.
                StringBuilder numberBuilder = new StringBuilder((int)dataSize + 1);
                if (!AdvApi.CryptGetProvParam(hProv, AdvApi.ProviderParameter.PP_UNIQUEID, numberBuilder, ref dataSize, (int)AdvApi.ProviderParameterFlag.DEFAULT))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                cardNumber = numberBuilder.ToString();
            }
            finally
            {
                // The context is released even when a query above threw; a failed release raises
                // its own Win32Exception from the finally block.
                if (hProv != IntPtr.Zero)
                {
                    if (!AdvApi.CryptReleaseContext(hProv, 0))
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }

            return cardNumber;
        }

        public IDictionary<string, int> GetAllProviders()
        {
            // Maps each provider name to its provider type as reported by CryptEnumProviders.
            Dictionary<string, int> providers = new Dictionary<string, int>();

            int dataSize, providerType;
            int dw = 0;
            providerType = 1;
            dataSize = 0;

            // The size query at index dw fails once dw is past the last provider, which ends the
            // loop; dw is advanced only by the fill call below.
            while (AdvApi.CryptEnumProviders(dw, IntPtr.Zero, 0, ref providerType, null, ref dataSize))
            {
                StringBuilder providerName = new StringBuilder(dataSize);
                // dw++ advances the index even when this fill call fails, so a provider whose name
                // cannot be read is skipped rather than retried forever. Two providers with the
                // same name would make Dictionary.Add throw.
                if (AdvApi.CryptEnumProviders(dw++, IntPtr.Zero, 0, ref providerType, providerName, ref dataSize))
                    providers.Add(providerName.ToString(), providerType);
            }

            // Returns null, not an empty dictionary, when nothing was enumerated; callers must
            // check for null.
            return providers.Count > 0 ? providers : null;
        }

        public IList<string> GetKeyContainers()
        {
            if (string.IsNullOrEmpty(ReaderName) || string.IsNullOrWhiteSpace(ReaderName))
            {
                ChooseReader();
            }

            List<string> containers = new List<string>();
            IntPtr hProv = IntPtr.Zero;

            try
            {
                // The context is opened on the reader path, not on a container, because
                // PP_ENUMCONTAINERS lists every container on the card.
                if (!AdvApi.CryptAcquireContext(ref hProv, GetFullReaderName(), ProviderName, 1, AdvApi.CryptContextAttributes.CRYPT_VERIFYCONTEXT))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                uint nameLength = 0;
                // The first pass uses CRYPT_FIRST and every later pass uses CRYPT_NEXT. Each pass
                // asks for the name length with the current flag and then fills a buffer with the
                // same flag. The loop stops as soon as a length query fails.
                for (uint flag = AdvApi.EnumerationFlag.CRYPT_FIRST; AdvApi.CryptGetProvParam(hProv, AdvApi.ProviderParameter.PP_ENUMCONTAINERS, null, ref nameLength, flag); flag = AdvApi.EnumerationFlag.CRYPT_NEXT)
                {
                    StringBuilder nameBuilder = new StringBuilder((int)nameLength + 1);
                    if (!AdvApi.CryptGetProvParam(hProv, AdvApi.ProviderParameter.PP_ENUMCONTAINERS, nameBuilder, ref nameLength, flag))
                    {
                        var code = Marshal.GetLastWin32Error();
                        // Error 259 on the fill call ends the listing quietly; any other error
                        // code is thrown as a Win32Exception.
                        if (code != 259)
                            throw new Win32Exception(code);

                        break;
                    }

                    containers.Add(nameBuilder.ToString());
                }
            }
            finally
            {
                if (hProv != IntPtr.Zero)
                {
                    if (!AdvApi.CryptReleaseContext(hProv, 0))
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            // As in GetAllProviders, an empty result comes back as null rather than an empty list.
            return containers.Count > 0 ? containers : null;
        }

        public X509Certificate2Collection GetCertificates()
        {
            if (string.IsNullOrEmpty(ReaderName) || string.IsNullOrWhiteSpace(ReaderName))
            {
                ChooseReader();
            }

            X509Certificate2Collection certCollection = new X509Certificate2Collection();

            // GetKeyContainers returns null when the card has no containers, so that case ends
            // here with null.
            var containers = GetKeyContainers();

            if (containers == null)
                return null;

            foreach (string cont in containers)
            {
                // Containers with no readable certificate yield null and are skipped. Each
                // certificate added carries the private key object that
                // GetKeyContainersCertificates attached.
                var certs = GetKeyContainersCertificates(cont);

                if (certs == null)
                {
                    continue;
                }

                foreach (X509Certificate2 cert in certs)
                {
                    certCollection.Add(cert);
                }
            }

            // Returns null when no container produced a certificate, unlike
            // GetCertificatesWithoutPrivateKey, which returns an empty collection in that case.
            return certCollection.Count > 0 ? certCollection : null;
        }

        /// <summary>
        /// Get certificate from particular key container of filled smartcard.
        /// Certificates are from containers that has set private key associated with them.
        /// </summary>
        /// <param name="containerName">SecureStoreCSP container name</param>
        /// <returns>Certificate from specified container.</returns>
        public IList<X509Certificate2> GetKeyContainersCertificates(string containerName)
        {
            // IsNullOrWhiteSpace alone would be enough, since it also matches null and empty.
            if (string.IsNullOrEmpty(containerName) || string.IsNullOrWhiteSpace(containerName))
                throw new ArgumentNullException("containerName is null, empty or whitespace");

            if (string.IsNullOrEmpty(ReaderName) || string.IsNullOrWhiteSpace(ReaderName))
            {
                ChooseReader();
            }

            var certificates = new List<X509Certificate2>();

            IntPtr hProv = IntPtr.Zero;
            RSACryptoServiceProvider cry = null;
            bool keyAttached = false;

            try
            {
                // Prefixes the container with the reader path, for example "Cont1" on reader
                // "Reader 0" becomes \\.\Reader 0\Cont1.
                var fullKeyContainerName = GetFullContainerName(containerName);
                if (!AdvApi.CryptAcquireContext(ref hProv, fullKeyContainerName, ProviderName, 1, AdvApi.CryptContextAttributes.CRYPT_VERIFYCONTEXT))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                // UseExistingKey makes the RSA object bind to the key already in the container
                // instead of creating a new one; construction throws if the container has no such
                // key.
                CspParameters parameters = new CspParameters(1, ProviderName, fullKeyContainerName)
                {
                    Flags = CspProviderFlags.UseExistingKey
                };
                // This one RSA object is used as PrivateKey for both certificates below, so they
                // share a single provider handle.
                cry = new RSACryptoServiceProvider(parameters);

                var cert = GetKeyContainerCertificate(ref hProv, (uint)KeySpec.AT_KEYEXCHANGE);
                if (cert != null)
                {
                    cert.PrivateKey = cry;
                    certificates.Add(cert);
                }

                var cert1 = GetKeyContainerCertificate(ref hProv, (uint)KeySpec.AT_SIGNATURE);
                // When the exchange and signature slots hold the same certificate, Equals prevents
                // adding it twice.
                if (cert1 != null && !cert1.Equals(cert))
                {
                    cert1.PrivateKey = cry;
                    certificates.Add(cert1);
                }

                // Set as the last step of the try block, so it stays false both when no
                // certificate was found and when any step above threw.
                keyAttached = certificates.Count > 0;
            }
            finally
            {
                // Frees the RSA object only when no certificate took ownership of it as
                // PrivateKey; otherwise it must stay alive with the returned certificates.
                if (!keyAttached && cry != null)
                    cry.Clear();

                if (hProv != IntPtr.Zero)
                {
                    if (!AdvApi.CryptReleaseContext(hProv, 0))
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }

            // Returns null when neither key slot had a certificate.
            return certificates.Count > 0 ? certificates : null;
        }

        public bool ImportRequest(string request, string containerName, KeySpec keySpec)
        {
            if (string.IsNullOrEmpty(request) || string.IsNullOrWhiteSpace(request))
                throw new ArgumentNullException("request is null, empty or whitespace");

            if (string.IsNullOrEmpty(containerName) || string.IsNullOrWhiteSpace(containerName))
                throw new ArgumentNullException("containerName is null, empty or whitespace");

            if (string.IsNullOrEmpty(ReaderName) || string.IsNullOrWhiteSpace(ReaderName))
            {
                ChooseReader();
            }

            IntPtr hProv = IntPtr.Zero;
            IntPtr hKey = IntPtr.Zero;

            int LastError;

            try
            {
                // Here containerName is passed as given, without GetFullContainerName, so the
                // caller supplies a name or path the provider accepts.
                if (!AdvApi.CryptAcquireContext(ref hProv, containerName, ProviderName, _providerType, AdvApi.CryptContextAttributes.CRYPT_VERIFYCONTEXT))
                {
                    LastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(LastError);
                }

                // Fails with the provider's error if the container has no key of the requested
                // kind; unlike ExportRequest, a missing key is not treated as a normal result.
                if (!AdvApi.CryptGetUserKey(hProv, (uint)keySpec, ref hKey))
                {
                    LastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(LastError);
                }

                // The blob is one zero byte, then the 4-byte length from BitConverter in machine
                // byte order, then the UTF-8 text. For example, "ABC" on a little-endian machine
                // gives 00 03 00 00 00 41 42 43, eight bytes in all. The length field holds
                // request.Length, the character count, which equals the UTF-8 byte count only when
                // every character is ASCII.
                var blob = new List<byte>();
                blob.Add(0);
                blob.AddRange(BitConverter.GetBytes(request.Length));
                blob.AddRange(Encoding.UTF8.GetBytes(request));

                if (!AdvApi.CryptSetKeyParam(hKey, AdvApi.KeyParamsConstants.KP_CERT_REQUEST, blob.ToArray(), 0))
                {
                    LastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(LastError);
                }

                // The finally block still runs after this return, destroying the key and then
                // releasing the context.
                return true;
            }
            finally
            {
                // The key handle is destroyed before its provider context is released, the reverse
                // of acquisition order.
                if (hKey != IntPtr.Zero)
                {
                    if (!AdvApi.CryptDestroyKey(hKey))
                    {
                        LastError = Marshal.GetLastWin32Error();
                        throw new Win32Exception(LastError);
                    }
                }

                if (hProv != IntPtr.Zero)
                {
                    if (!AdvApi.CryptReleaseContext(hProv, 0))
                    {
                        LastError = Marshal.GetLastWin32Error();
                        throw new Win32Exception(LastError);
                    }
                }
            }
        }

        public byte[] ExportRequest(string containerName, KeySpec keySpec)
        {
            if (string.IsNullOrEmpty(containerName) || string.IsNullOrWhiteSpace(containerName))
                throw new ArgumentNullException("containerName is null, empty or whitespace");

            if (string.IsNullOrEmpty(ReaderName) || string.IsNullOrWhiteSpace(ReaderName))
            {
                ChooseReader();
            }

            IntPtr hProv = IntPtr.Zero;
            IntPtr hKey = IntPtr.Zero;

            int LastError;

            try
            {
                if (!AdvApi.CryptAcquireContext(ref hProv, containerName, ProviderName, _providerType, AdvApi.CryptContextAttributes.CRYPT_VERIFYCONTEXT))
                {
                    LastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(LastError);
                }

                // A container without the requested key returns null instead of throwing; every
                // other error propagates.
                if (!AdvApi.CryptGetUserKey(hProv, (uint)keySpec, ref hKey))
                {
                    LastError = Marshal.GetLastWin32Error();
                    if (LastError != AdvApi.CryptUserKeyErrorCode.NTE_NO_KEY)
                    {
                        throw new Win32Exception(LastError);
                    }
                    return null;
                }

                uint length = 0;
                // The size query doubles as the existence test: success means a request is stored,
                // while failure with ERROR_NO_REQUEST_IN_PROGRESS means none is.
                if (AdvApi.CryptGetKeyParam(hKey, AdvApi.KeyParamsConstants.KP_CERT_REQUEST, null, ref length, 0))
                {
                    byte[] addFirstByte = new byte[length];
                    if (!AdvApi.CryptGetKeyParam(hKey, AdvApi.KeyParamsConstants.KP_CERT_REQUEST, addFirstByte, ref length, 0))
                    {
                        LastError = Marshal.GetLastWin32Error();
                        throw new Win32Exception(LastError);
                    }

                    // Drops the leading byte that ImportRequest prepends, so a 9-byte buffer
                    // yields 8 bytes. Everything after that byte is returned, including any length
                    // prefix the card stored.
                    var removedFirstByte = new byte[addFirstByte.Length - 1];

                    Array.Copy(addFirstByte, 1, removedFirstByte, 0, removedFirstByte.Length);

                    return removedFirstByte;
                }
                else
                {
                    LastError = Marshal.GetLastWin32Error();
                    // No stored request is a normal outcome and falls through to return null; any
                    // other error is thrown.
                    if (LastError != AdvApi.CryptUserKeyErrorCode.ERROR_NO_REQUEST_IN_PROGRESS)
                        throw new Win32Exception(LastError);
                }
            }
            finally
            {
                if (hKey != IntPtr.Zero)
                {
                    if (!AdvApi.CryptDestroyKey(hKey))
                    {
                        LastError = Marshal.GetLastWin32Error();
                        throw new Win32Exception(LastError);
                    }
                }

                if (hProv != IntPtr.Zero)
                {
                    if (!AdvApi.CryptReleaseContext(hProv, 0))
                    {
                        LastError = Marshal.GetLastWin32Error();
                        throw new Win32Exception(LastError);
                    }
                }
            }

            // Reached only when the key exists but holds no request.
            return null;
        }

        /// <summary>
        /// Import certificate in DER format with specified private key on a SecureStore CSP card.
        /// </summary>
        /// <param name="containerName">Name of the container, that contains private key.</param>
        /// <param name="certDer">Certificate in DER format.</param>
        /// <param name="keySpec">Key to which should certificate be associated</param>
        /// <param name="issuerIcf">Issuer certificate in the card's proprietary format.</param>
        /// <returns>True in case of success</returns>
        public bool ImportCert(string containerName, byte[] certDer, KeySpec keySpec, byte[] issuerIcf = null)
        {
            if (string.IsNullOrEmpty(containerName) || string.IsNullOrWhiteSpace(containerName))
                throw new ArgumentNullException("containerName is null, empty or whitespace");

            if (certDer == null)
                throw new ArgumentNullException("certDer is null");

            if (string.IsNullOrEmpty(ReaderName) || string.IsNullOrWhiteSpace(ReaderName))
            {
                ChooseReader();
            }

            int LastError;

            IntPtr hProv = IntPtr.Zero;
            IntPtr hKey = IntPtr.Zero;

            try
            {
                // As in ImportRequest, the container name is used unchanged, without the reader
                // prefix.
                if (!AdvApi.CryptAcquireContext(ref hProv, containerName, ProviderName, _providerType, AdvApi.CryptContextAttributes.CRYPT_VERIFYCONTEXT))
                {
                    LastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(LastError);
                }

                if (!AdvApi.CryptGetUserKey(hProv, (uint)keySpec, ref hKey))
                {
                    LastError = Marshal.GetLastWin32Error();
                    if (LastError != AdvApi.CryptUserKeyErrorCode.NTE_NO_KEY)
                        throw new Win32Exception(LastError);
                    // Returns false, rather than throwing, when the container has no key of the
                    // requested kind.
                    return false;
                }

                if (!AdvApi.CryptSetKeyParam(hKey, AdvApi.KeyParamsConstants.KP_CERTIFICATE, certDer, 0))
                {
                    LastError = Marshal.GetLastWin32Error();
                    // ERROR_NO_REQUEST_IN_PROGRESS from storing the certificate takes the recovery
                    // path only when an issuer certificate was supplied; without one, the error is
                    // thrown below.
                    if (LastError == AdvApi.CryptUserKeyErrorCode.ERROR_NO_REQUEST_IN_PROGRESS && issuerIcf != null)
                    {
                        IntPtr rootCertProv = IntPtr.Zero;
                        try
                        {
                            // Opens a second, full context (Default flags, not verify-only) on the
                            // reader itself, since the issuer certificate is imported at card
                            // level rather than into the container.
                            if (!AdvApi.CryptAcquireContext(ref rootCertProv, GetFullReaderName(), ProviderName, _providerType, AdvApi.CryptContextAttributes.Default))
                            {
                                LastError = Marshal.GetLastWin32Error();
                                throw new Win32Exception(LastError);
                            }

                            // Imports the issuer certificate in the card's own format through a
                            // provider parameter, then retries storing the DER certificate on the
                            // same key handle.
                            if (!AdvApi.CryptSetProvParam(rootCertProv, AdvApi.ProviderParameter.PP_IMPORT_ROOT_CERT_DORTELOR, issuerIcf, (uint)issuerIcf.Length))
                            {
                                LastError = Marshal.GetLastWin32Error();
                                throw new Win32Exception(LastError);
                            }

                            if (!AdvApi.CryptSetKeyParam(hKey, AdvApi.KeyParamsConstants.KP_CERTIFICATE, certDer, 0))
                            {
                                LastError = Marshal.GetLastWin32Error();
                                throw new Win32Exception(LastError);
                            }

                            return true;
                        }
                        finally
                        {
                            // This inner context is released without checking the result, so a
                            // failed release here does not hide the outcome of the retry.
                            if (rootCertProv != IntPtr.Zero)
                                AdvApi.CryptReleaseContext(rootCertProv, 0);
                        }
                    }
                    // Reached for any other error code, or for ERROR_NO_REQUEST_IN_PROGRESS when
                    // issuerIcf is null.
                    throw new Win32Exception(LastError);
                }

                return true;
            }
            finally
            {
                if (hKey != IntPtr.Zero)
                {
                    if (!AdvApi.CryptDestroyKey(hKey))
                    {
                        LastError = Marshal.GetLastWin32Error();
                        throw new Win32Exception(LastError);
                    }
                }

                if (hProv != IntPtr.Zero)
                {
                    if (!AdvApi.CryptReleaseContext(hProv, 0))
                    {
                        LastError = Marshal.GetLastWin32Error();
                        throw new Win32Exception(LastError);
                    }
                }
            }
        }

        public byte[] GetCardInfoQSCD(bool encoded, string containerName, KeySpec keySpec)
        {
            if (string.IsNullOrEmpty(containerName) || string.IsNullOrWhiteSpace(containerName))
                throw new ArgumentNullException("containerName is null, empty or whitespace");

            if (string.IsNullOrEmpty(ReaderName) || string.IsNullOrWhiteSpace(ReaderName))
            {
                ChooseReader();
            }

            IntPtr hProv = IntPtr.Zero;
            IntPtr hKey = IntPtr.Zero;

            int LastError;

            try
            {
                if (!AdvApi.CryptAcquireContext(ref hProv, containerName, ProviderName, _providerType, AdvApi.CryptContextAttributes.CRYPT_VERIFYCONTEXT))
                {
                    LastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(LastError);
                }

                // Unlike ExportRequest and ImportCert, a missing key is not tolerated here;
                // NTE_NO_KEY is thrown like any other error.
                if (!AdvApi.CryptGetUserKey(hProv, (uint)keySpec, ref hKey))
                {
                    LastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(LastError);
                }

                uint length = 0;
                // Reads the key's KP_SCCERT data with the same two-call pattern: size first, then
                // a buffer of exactly that size.
                if (!AdvApi.CryptGetKeyParam(hKey, AdvApi.KeyParamsConstants.KP_SCCERT, null, ref length, 0))
                {
                    LastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(LastError);
                }

                byte[] keyProof = new byte[length];
                if (!AdvApi.CryptGetKeyParam(hKey, AdvApi.KeyParamsConstants.KP_SCCERT, keyProof, ref length, 0))
                {
                    LastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(LastError);
                }

                // With encoded false, the raw key-proof bytes are returned exactly as the card
                // gave them.
                if (!encoded)
                    return keyProof;

                // KeyProofParser reads the card version from the proof bytes; two versions share
                // one encoder and a third has its own.
                var version = KeyProofParser.GetCardVersion(keyProof);
                if (version == CardVersion.St35 || version == CardVersion.St37)
                    return KeyProofParser.EncodeStarcos35or37Proof(keyProof, version);
                else if (version == CardVersion.St30)
                    return KeyProofParser.EncodeStarcos30Proof(keyProof);

                // Any version other than the three handled above ends in
                // UnsupportedCardVersionException; the finally block still frees the handles.
                throw new UnsupportedCardVersionException("Unsupported version of card");
            }
            finally
            {
                if (hKey != IntPtr.Zero)
                {
                    if (!AdvApi.CryptDestroyKey(hKey))
                    {
                        LastError = Marshal.GetLastWin32Error();
                        throw new Win32Exception(LastError);
                    }
                }

                if (hProv != IntPtr.Zero)
                {
                    if (!AdvApi.CryptReleaseContext(hProv, 0))
                    {
                        LastError = Marshal.GetLastWin32Error();
                        throw new Win32Exception(LastError);
                    }
                }
            }
        }

        public bool FindContainerAndImportCert(byte[] certDer, byte[] issuerIcf = null)
        {
            if (certDer == null)
                throw new ArgumentNullException("certDer", "certDer cannot be null");

            if (string.IsNullOrEmpty(ReaderName) || string.IsNullOrWhiteSpace(ReaderName))
                ChooseReader();

            // The cast requires an RSA public key; a certificate with any other key type makes
            // this line throw InvalidCastException.
            var cert = new X509Certificate2(certDer);
            var key = (RSACryptoServiceProvider)cert.PublicKey.Key;
            // Only the public part, modulus and exponent, is exported and compared against each
            // container.
            var keyParams = key.ExportParameters(false);

            var containers = GetKeyContainers();

            if (containers == null)
                return false;

            // Containers are searched in two passes: first for a matching signature key, then for
            // a matching exchange key. A signature-key match therefore wins when both would match.
            string containerName = null;
            foreach (string cont in containers)
            {
                RSACryptoServiceProvider p = null;
                try
                {
                    // Built with the bare container name and provider type 1, not the
                    // reader-prefixed path that GetFullContainerName produces.
                    CspParameters parameters = new CspParameters(1)
                    {
                        KeyContainerName = cont,
                        KeyNumber = (int)System.Security.Cryptography.KeyNumber.Signature,
                        Flags = CspProviderFlags.UseExistingKey,
                        ProviderName = ProviderName
                    };

                    p = new RSACryptoServiceProvider(parameters);
                    var pKeyParams = p.ExportParameters(false);

                    // A container matches only when both the modulus and the exponent are
                    // byte-for-byte equal to the certificate's.
                    if (keyParams.Modulus.SequenceEqual(pKeyParams.Modulus) && keyParams.Exponent.SequenceEqual(pKeyParams.Exponent))
                    {
                        containerName = cont;
                        break;
                    }
                }
                catch(Exception) { }
                finally
                {
                    // Clear frees the key handle for each probed container, whether or not it
                    // matched.
                    if(p != null)
                        p.Clear();
                }
            }

            if (!string.IsNullOrWhiteSpace(containerName))
            {
                // The matched container's certificate is imported into the signature slot;
                // ImportCert's result, or its exception, becomes this method's result.
                return ImportCert(containerName, cert.RawData, KeySpec.AT_SIGNATURE, issuerIcf);
            }

            // Second pass, reached only when no signature key matched; it repeats the same probe
            // against each container's exchange key.
            foreach (string cont in containers)
            {
                RSACryptoServiceProvider p = null;
                try
                {
                    CspParameters parameters = new CspParameters(1)
                    {
                        KeyContainerName = cont,
                        KeyNumber = (int)System.Security.Cryptography.KeyNumber.Exchange,
                        Flags = CspProviderFlags.UseExistingKey,
                        ProviderName = ProviderName
                    };

                    p = new RSACryptoServiceProvider(parameters);
                    var pKeyParams = p.ExportParameters(false);

                    if (keyParams.Modulus.SequenceEqual(pKeyParams.Modulus) && keyParams.Exponent.SequenceEqual(pKeyParams.Exponent))
                    {
                        containerName = cont;
                        break;
                    }
                }
                catch (Exception) { }
                finally
                {
                    if (p != null)
                        p.Clear();
                }
            }

            if (!string.IsNullOrWhiteSpace(containerName))
            {
                return ImportCert(containerName, cert.RawData, KeySpec.AT_KEYEXCHANGE, issuerIcf);
            }

            // False means no container held a key pair matching the certificate's public key.
            return false;
        }

        public X509Certificate2Collection GetCertificatesWithoutPrivateKey()
        {
            if (string.IsNullOrEmpty(ReaderName) || string.IsNullOrWhiteSpace(ReaderName))
            {
                ChooseReader();
            }

            X509Certificate2Collection certificates = new X509Certificate2Collection();

            var containers = GetKeyContainers();

            // With no containers the result is null, but when containers exist and none has a
            // certificate, an empty collection is returned.
            if (containers == null)
                return null;

            IntPtr hProv = IntPtr.Zero;
            int LastError;
            foreach (string c in containers)
            {
                try 
                { 
                    // Reset on each pass so the finally block never releases a handle left over
                    // from the previous container.
                    hProv = IntPtr.Zero;
                    // Flags 0 opens a normal context rather than a verify-only one, and the full
                    // container path is used. The certificates added below carry no private key
                    // object.
                    if (!AdvApi.CryptAcquireContext(ref hProv, GetFullContainerName(c), ProviderName, _providerType, 0))
                    {
                        LastError = Marshal.GetLastWin32Error();
                        throw new Win32Exception(LastError);
                    }

                    X509Certificate2 cert = GetKeyContainerCertificate(ref hProv, (uint)KeySpec.AT_KEYEXCHANGE);
                    if (cert != null)
                        certificates.Add(cert);

                    X509Certificate2 cert2 = GetKeyContainerCertificate(ref hProv, (uint)KeySpec.AT_SIGNATURE);
                    // Skips the signature certificate when it equals the exchange certificate
                    // already added.
                    if (cert2 != null && !cert2.Equals(cert))
                        certificates.Add(cert2);
                }
                finally
                {
                    // Released per container inside the loop, so at most one context is open at a
                    // time; a failed release throws and ends the whole listing.
                    if (hProv != IntPtr.Zero)
                    {
                        if (!AdvApi.CryptReleaseContext(hProv, 0))
                        {
                            LastError = Marshal.GetLastWin32Error();
                            throw new Win32Exception(LastError);
                        }
                    }
                }
            }

            return certificates;
        }

        /// <summary>
        /// Each Async member runs its synchronous counterpart with Task.Run, so exceptions surface
        /// when the task is awaited. All of them share this instance's ReaderName.
        /// </summary>
        public Task<byte[]> ExportRequestAsync(string containerName, KeySpec keySpec)
         => Task.Run(() => ExportRequest(containerName, keySpec));

        public Task<IDictionary<string, int>> GetAllProvidersAsync()
         => Task.Run(() => GetAllProviders());

        public Task<byte[]> GetCardInfoQSCDAsync(bool encoded, string containerName, KeySpec keySpec)
         => Task.Run(() => GetCardInfoQSCD(encoded, containerName, keySpec));

        public Task<string> GetCardNumberAsync()
         => Task.Run(() => GetCardNumber());

        public Task<X509Certificate2Collection> GetCertificatesAsync()
         => Task.Run(() => GetCertificates());

        public Task<IList<string>> GetKeyContainersAsync()
         => Task.Run(() => GetKeyContainers());

        public Task<IList<X509Certificate2>> GetKeyContainersCertificatesAsync(string containerName)
         => Task.Run(() => GetKeyContainersCertificates(containerName));

        public Task<bool> ImportCertAsync(string containerName, byte[] certDer, KeySpec keySpec, byte[] issuerIcf = null)
         => Task.Run(() => ImportCert(containerName, certDer, keySpec, issuerIcf));

        public Task<bool> ImportRequestAsync(string request, string containerName, KeySpec keySpec)
         => Task.Run(() => ImportRequest(request, containerName, keySpec));

        public Task<bool> FindContainerAndImportCertAsync(byte[] certDer, byte[] issuerIcf = null)
         => Task.Run(() => FindContainerAndImportCert(certDer, issuerIcf));
        public Task<X509Certificate2Collection> GetCertificatesWithoutPrivateKeyAsync()
         => Task.Run(() => GetCertificatesWithoutPrivateKey());

        /// <summary>
		/// Check if SecureStoreCSP is installed in system.
		/// </summary>
		/// <returns>True if SecureStoreCSP is installed.</returns>
		internal static bool IsSecureStoreCsp()
        {
            IntPtr hProv = IntPtr.Zero;

            bool result;
            try
            {
                // The result is just whether a verify-only context on the default reader could be
                // acquired for this provider name; no reader is chosen or stored.
                result = AdvApi.CryptAcquireContext(ref hProv, null, _providerName, 1, AdvApi.CryptContextAttributes.CRYPT_VERIFYCONTEXT);
            }
            finally
            {
                if (hProv != IntPtr.Zero)
                {
                    // The release result is ignored so that the check itself never throws because
                    // of cleanup.
                    AdvApi.CryptReleaseContext(hProv, 0);
                }
            }

            return result;
        }

        private void ChooseReader()
        {
            IntPtr hProv = IntPtr.Zero;

            try
            {
                // ReaderName is blank when this runs, so GetFullReaderName returns null and the
                // provider picks the default reader.
                if (!AdvApi.CryptAcquireContext(ref hProv, GetFullReaderName(), ProviderName, 1, AdvApi.CryptContextAttributes.CRYPT_VERIFYCONTEXT))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                uint typeLength = 0;
                // The card's unique id is read here with the two-call pattern, but only the reader
                // name below is kept.
                if (!AdvApi.CryptGetProvParam(hProv, AdvApi.ProviderParameter.PP_UNIQUEID, null, ref typeLength, (int)AdvApi.ProviderParameterFlag.DEFAULT))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                StringBuilder typeBuilder = new StringBuilder((int)typeLength + 1);
                if (!AdvApi.CryptGetProvParam(hProv, AdvApi.ProviderParameter.PP_UNIQUEID, typeBuilder, ref typeLength, (int)AdvApi.ProviderParameterFlag.DEFAULT))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                uint containerLength = 0;
                if (!AdvApi.CryptGetProvParam(hProv, AdvApi.ProviderParameter.PP_SMARTCARD_READER, null, ref containerLength, (int)AdvApi.ProviderParameterFlag.DEFAULT))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                StringBuilder containerBuilder = new StringBuilder((int)containerLength + 1);
                // PP_SMARTCARD_READER gives the reader that the default context bound to; its name
                // becomes ReaderName for this and all later calls.
                if (!AdvApi.CryptGetProvParam(hProv, AdvApi.ProviderParameter.PP_SMARTCARD_READER, containerBuilder, ref containerLength, (int)AdvApi.ProviderParameterFlag.DEFAULT))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                ReaderName = containerBuilder.ToString();

                // An empty reader name from the provider is turned into NoReaderFoundException
                // rather than being stored and used as the default again.
                if (string.IsNullOrEmpty(ReaderName) || string.IsNullOrWhiteSpace(ReaderName))
                    throw new NoReaderFoundException("No reader is selected");
            }
            finally
            {
                if(hProv != IntPtr.Zero)
                    AdvApi.CryptReleaseContext(hProv, 0);
            }
        }

        private string GetFullReaderName()
        {
            // Null makes CryptAcquireContext use the default smart-card reader.
            if (string.IsNullOrEmpty(ReaderName) || string.IsNullOrWhiteSpace(ReaderName))
            {
                return null; // Use Default Smart Card Reader
            }
            else if (!string.IsNullOrEmpty(ReaderName) && !ReaderName.Contains(@"\\.\"))
            {
                return @"\\.\" + ReaderName + @"\"; //Prefix with .\
            }

            // A name already containing \\.\ is returned unchanged and gets no trailing backslash
            // added.
            return ReaderName;
        }

        private string GetFullContainerName(string containerName)
        {
            // Only a name without the \\.\ prefix is combined with the reader path; a name already
            // carrying it is returned as is.
            if (!string.IsNullOrEmpty(containerName) && !containerName.Contains(@"\\.\"))
            {
                // When ReaderName is blank, GetFullReaderName returns null and C# string
                // concatenation turns null + "Cont1" into just "Cont1".
                return GetFullReaderName() + containerName;
            }

            return containerName;
        }

        /// <summary>
        /// Get Certificate from key container.
        /// Get certificates from container and set PrivateKey. Container must have valid Private keys and certificates.
        /// </summary>
        /// <param name="hProv">Pointer to CSP provider</param>
        /// <param name="keySpec">Key specification id</param>
        /// <returns></returns>
        private X509Certificate2 GetKeyContainerCertificate(ref IntPtr hProv, uint keySpec)
        {
            X509Certificate2 cert = null;
            IntPtr hKey = IntPtr.Zero;
            try
            {
                // The caller keeps ownership of hProv; this method opens and destroys only its own
                // key handle.
                if (AdvApi.CryptGetUserKey(hProv, keySpec, ref hKey))
                {
                    uint length = 0;
                    // A successful size query means a certificate is stored on the key; its bytes
                    // are then read into a buffer of exactly that size.
                    if (AdvApi.CryptGetKeyParam(hKey, AdvApi.KeyParamsConstants.KP_CERTIFICATE, null, ref length, 0))
                    {
                        byte[] certBytes = new byte[length];
                        if (!AdvApi.CryptGetKeyParam(hKey, AdvApi.KeyParamsConstants.KP_CERTIFICATE, certBytes, ref length, 0))
                            throw new Win32Exception(Marshal.GetLastWin32Error());

                        cert = new X509Certificate2(certBytes);

                    }
                    else
                    {
                        var code = Marshal.GetLastWin32Error();
                        // ERROR_NO_REQUEST_IN_PROGRESS here means the key holds no certificate,
                        // and the method returns null; other errors are thrown.
                        if (code != AdvApi.CryptUserKeyErrorCode.ERROR_NO_REQUEST_IN_PROGRESS)
                            throw new Win32Exception(code);
                    }
                }
                else
                {
                    var code = Marshal.GetLastWin32Error();
                    // NTE_NO_KEY means the container lacks this key slot, which also yields null
                    // instead of an exception.
                    if (code != AdvApi.CryptUserKeyErrorCode.NTE_NO_KEY)
                        throw new Win32Exception(code);
                }
            }
            finally
            {
                // The key handle is destroyed even when reading or parsing the certificate threw.
                if (hKey != IntPtr.Zero)
                {
                    if (!AdvApi.CryptDestroyKey(hKey))
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }

            return cert;
        }
    }
}
