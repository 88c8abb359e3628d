/*
 * Reads and writes smart-card data through two routes: the Windows smart card key storage
 * provider, used through NCrypt and CNG, and a card context from the DORTELOR SecureStore
 * minidriver, whose CardData structure supplies native function pointers that are called through
 * the delegates declared at the end. The KSP methods bind a provider handle to the reader and then
 * list containers, certificates, providers or the card GUID. The minidriver methods create a
 * context and resolve a container name to a one-byte index through a vendor property. They then
 * read or write container or card properties such as the key origin proof, the certificate request
 * or the certificate. ReaderName is the only state kept between calls, and several methods fill it
 * through ChooseReader when it is blank. Every async method runs its synchronous counterpart on
 * the thread pool.
 */
using DalneVo.Utils;
using DalneVo.WinSmartCard;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace DalneVo.Minidriver
{
    using PInvoke;
    using DalneVo.Exceptions;

    /// <summary>
    /// Keeps no native handles between calls: each method opens and releases its own provider
    /// handle or minidriver context, so only ReaderName carries over from one call to the next, and
    /// concurrent calls on one instance share that value.
    /// </summary>
    public class MinidriverCrypto : ISCardCrypto
    {
        /// <summary>
        /// Standard object identifiers for rsaEncryption and id-ecPublicKey;
        /// FindContainerAndImportCert compares the certificate's public key algorithm OID with
        /// these to choose between RSA and ECC matching.
        /// </summary>
        private const string RsaAlgOID = "1.2.840.113549.1.1.1";
        private const string EccAlgOID = "1.2.840.10045.2.1";

        /// <summary>
        /// A null or blank reader name is allowed here; methods that call ChooseReader then pick
        /// the only connected reader or show the selection dialog the first time they run.
        /// </summary>
        public MinidriverCrypto(string readerName = null)
        {
            ReaderName = readerName;
        }

        /// <summary>
        /// The KSP methods pass this value as the SmartCardReader property or use it to build the
        /// enumeration scope, while the minidriver methods hand it straight to GetCardContext.
        /// </summary>
        public string ReaderName { get; set; }
        /// <summary>
        /// Names the same Windows provider that FindContainerAndImportCert opens through
        /// CngProvider.MicrosoftSmartCardKeyStorageProvider, so both routes see the same
        /// containers.
        /// </summary>
        public string ProviderName => "Microsoft Smart Card Key Storage Provider";

        /// <summary>
        /// Get card number (smart card GUID)
        /// </summary>
        /// <returns>string: card number</returns>
        public string GetCardNumber()
        {
            try
            {
                // A reader is chosen before the provider opens so the SmartCardReader property
                // below can target one card.
                if (string.IsNullOrWhiteSpace(ReaderName)) ChooseReader();

                using (var prov = NCrypt.NCryptOpenStorageProvider(ProviderName))
                {
                    // Binds the provider handle to the chosen reader; skipped when ReaderName is
                    // still blank after ChooseReader.
                    if (!string.IsNullOrWhiteSpace(ReaderName)) NCrypt.NCryptSetProperty(prov, "SmartCardReader", ReaderName);

                    // SmartCardGuid is read with the silent flag so the provider shows no UI; the
                    // returned bytes are decoded as UTF-8 text and that text is the card number.
                    byte[] cardGuid = NCrypt.NCryptGetProperty(prov, "SmartCardGuid", NCrypt.NCryptGetPropertyFlags.NCRYPT_SILENT_FLAG);
                    return Encoding.UTF8.GetString(cardGuid);
                }
            }
            catch (Exception ex)
            {
                // SecurityStatusException carries the native NCrypt status, which becomes the
                // Win32Exception code; any other exception is rewrapped using its HResult, so
                // callers only ever see Win32Exception.
                if (ex is SecurityStatusException se) throw new Win32Exception((int)se.NativeErrorCode);
                else throw new Win32Exception(ex.HResult);
            }
        }

        /// <summary>
        /// Get information about card. 
        /// </summary>
        /// <param name="encoded">Decode information about card 1: If true then method return institution and information about who owns the card.2: If false then binary data without any information.</param>
        /// <param name="containerName">Key container name</param>
        /// <param name="keySpec">Key specification</param>
        /// <returns>public struct Proof
        ///{
        ///    byte[] provider; // provider identifier
        ///    byte[] sec;      // provider's key identifier
        ///    byte[] len;      // length of this structure
        ///    byte[] pub;      // complete public key in X9.42 binary format
        ///    byte[] pin;      // PINSec info, can be set to 0x0000
        ///    byte[] sig;      // signature over structure indicated with 0x31
        ///}</returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="Win32Exception"></exception>
        public byte[] GetCardInfoQSCD(bool encoded, string containerName, KeySpec keySpec)
        {
            // Validation runs before the unmanaged block is allocated, so an invalid name leaves
            // nothing to free; the message text is passed in the parameter-name slot of
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(containerName) || string.IsNullOrEmpty(containerName)) throw new ArgumentNullException("containerName is null, empty or whitespace");

            uint ret = 0;
            // Unmanaged block sized for CardData that GetCardContext fills; it must stay allocated
            // until DestoryContext has run in the finally block, because the native functions
            // receive this pointer.
            nint pCardData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CardData)));
            // Lets the finally block destroy only a context that was actually created, while the
            // memory block is freed in either case.
            var contextCreated = false;

            try
            {
                // Process bitness selects the 64-bit or 32-bit minidriver binding, and the finally
                // block repeats the same test so the context is destroyed by the library that made
                // it. ReaderName is passed as currently set; ChooseReader is not called here.
                if (Environment.Is64BitProcess)
                {
                    ret = DortelorSsMinidriverx64.DORTELORSecureStoreMinidriver_GetCardContext(ReaderName, pCardData);
                    if (ret != 0) throw new Win32Exception((int)ret);
                    contextCreated = true;
                }
                else
                {
                    ret = DortelorSsMinidriverx86.DORTELORSecureStoreMinidriver_GetCardContext(ReaderName, pCardData);
                    if (ret != 0) throw new Win32Exception((int)ret);
                    contextCreated = true;
                }

                // Copied into managed memory only to read its function pointer fields; the native
                // calls below still work on pCardData itself.
                var cardData = Marshal.PtrToStructure<CardData>(pCardData);

                // Wraps the card's CardGetProperty entry point so the vendor property names below
                // can be queried.
                var pfn = Marshal.GetDelegateForFunctionPointer<pfnCardGetProperty>(cardData.pfnCardGetProperty);
                uint read = 0;

                // The UTF-16 container name serves as both input and output buffer: after the call
                // the first byte of this same array is taken as the container index. Because the
                // name is non-empty, the buffer holds at least two bytes.
                byte[] keyContainerIndex = Encoding.Unicode.GetBytes(containerName);
                ret = pfn(pCardData, "DORTELOR SecureStore Minidriver container index", keyContainerIndex, (uint)keyContainerIndex.Length, out read, 0);
                if (ret != 0) throw new Win32Exception((int)ret);
                byte index = keyContainerIndex[0];

                // CardGetContainerProperty reads per-container data addressed by the index
                // resolved above.
                var pfn1 = Marshal.GetDelegateForFunctionPointer<pfnCardGetContainerProperty>(cardData.pfnCardGetContainerProperty);

                // The first attempt uses 1024 bytes; read receives the number of bytes actually
                // written.
                byte[] pbData = new byte[1024];
                read = 0;
                ret = pfn1(pCardData, index, "DORTELOR SecureStore Minidriver Key origin proof", pbData, (uint)pbData.Length, out read, 0);
                // On a too-small buffer the call is repeated once with 5120 bytes; a second
                // failure of any kind, including another buffer error, throws.
                if (ret == 0x80100008) //SCARD_E_INSUFFICIENT_BUFFER
                {
                    pbData = new byte[5120];
                    ret = pfn1(pCardData, index, "DORTELOR SecureStore Minidriver Key origin proof", pbData, (uint)pbData.Length, out read, 0);
                    if (ret != 0) throw new Win32Exception((int)ret);
                }
                else if (ret != 0) throw new Win32Exception((int)ret);

                // ArrayHelper.ArrayIsEmpty is applied to the whole allocated buffer before it is
                // cut down to the read length.
                if (ArrayHelper.ArrayIsEmpty(pbData)) throw new InvalidDataException("Key proof is empty array");

                // Keeps only the first read bytes, e.g. a 300-byte proof returned in the 1024-byte
                // buffer yields a 300-byte array.
                byte[] dataLen = pbData.Take((int)read).ToArray();

                // With encoded false, the proof bytes are returned exactly as the card supplied
                // them.
                if (!encoded) return dataLen;

                // The version detected from the proof picks the encoder: St35 and St37 share one
                // routine that also receives the version, St30 has its own, and any other value
                // throws UnsupportedCardVersionException.
                var cardV = KeyProofParser.GetCardVersion(dataLen);

                if (cardV == CardVersion.St35 || cardV == CardVersion.St37)
                    return KeyProofParser.EncodeStarcos35or37Proof(dataLen, cardV);
                else if (cardV == CardVersion.St30)
                    return KeyProofParser.EncodeStarcos30Proof(dataLen);
                else throw new UnsupportedCardVersionException("Unsupported version of card");

            }
            catch (Exception ex)
            {
                // Win32Exception passes through unchanged; InvalidDataException,
                // UnsupportedCardVersionException and other managed errors are rewrapped as
                // Win32Exception using their HResult, so their specific type does not reach
                // callers.
                if (ex is SecurityStatusException se) throw new Win32Exception((int)se.NativeErrorCode);
                else if (ex is Win32Exception wex) throw;
                else throw new Win32Exception(ex.HResult);
            }
            finally
            {
                // The context is destroyed before the block it lives in is freed; reversing these
                // two steps would hand freed memory to the minidriver.
                if (contextCreated)
                {
                    if (Environment.Is64BitProcess) DortelorSsMinidriverx64.DORTELORSecureStoreMinidriver_DestoryContext(pCardData);
                    else DortelorSsMinidriverx86.DORTELORSecureStoreMinidriver_DestoryContext(pCardData);
                }

                // Runs even when GetCardContext failed, so the allocation is released on every
                // path out of the method.
                if (pCardData != IntPtr.Zero) Marshal.FreeHGlobal(pCardData);
            }
        }

        /// <summary>
        /// Get allocated cryptographic providers for current user with their order of enumeration
        /// </summary>
        /// <returns>Dictionary<string, int>: provider name and its index in enumeration</returns>
        public IDictionary<string, int> GetAllProviders()
        {
            // Provider array allocated by NCrypt; released with NCryptFreeBuffer in finally
            // whether or not enumeration succeeded.
            nint providersHandle = IntPtr.Zero;
            try
            {
                // Returns the provider count and a pointer to a contiguous array of
                // NCryptProviderName structures.
                var ret = NCrypt.NCryptEnumStorageProviders(out var pdwproviders, out providersHandle, NCrypt.NCryptEnumStorageProvidersFlags.None);
                var all = new Dictionary<string, int>();

                // A non-zero status is not thrown: the method then returns an empty dictionary.
                if (ret == 0)
                {
                    for (var i = 0; i < pdwproviders; i++)
                    {
                        // Element i starts at providersHandle plus i times the structure size,
                        // e.g. with a 16-byte structure the third provider (i = 2) starts 32 bytes
                        // in.
                        var struc = Marshal.PtrToStructure<NCrypt.NCryptProviderName>(providersHandle + i * Marshal.SizeOf(typeof(NCrypt.NCryptProviderName)));
                        // The value stored is the enumeration position; Dictionary.Add throws
                        // ArgumentException if two providers report the same name.
                        all.Add(struc.Name, i);
                    }
                }
                return all;
            }
            catch (Exception ex)
            {
                // Only SecurityStatusException is converted here; other exceptions propagate with
                // their own type, unlike the remaining KSP methods.
                if (ex is SecurityStatusException se) throw new Win32Exception((int)se.NativeErrorCode);
                else throw;
            }
            finally
            {
                if (providersHandle != IntPtr.Zero) NCrypt.NCryptFreeBuffer(providersHandle);
            }
        }

        /// <summary>
        /// Get all keycontainers for SmartCard 
        /// </summary>
        /// <returns>List<string>: Name's of containers</returns>
        public IList<string> GetKeyContainers()
        {
            // Per-key name buffer from NCryptEnumKeys; it is reset to zero after each free so the
            // finally block never frees it twice.
            nint keyNamePtr = IntPtr.Zero;
            // Enumeration state kept by NCryptEnumKeys between calls; it must be passed back by
            // ref on every iteration and is freed once at the end.
            nint contextPtr = IntPtr.Zero;

            var containerNames = new List<string>();
            try
            {
                // Must run before GetFullReaderName so the enumeration scope names a reader rather
                // than staying blank.
                if (string.IsNullOrWhiteSpace(ReaderName)) ChooseReader();

                using (var prov = NCrypt.NCryptOpenStorageProvider(ProviderName))
                {
                    // The scope is the reader in the \\.\Reader\ form, limiting enumeration to
                    // that card's keys; the loop stops at the first non-zero status, whether that
                    // marks the end of the list or a failure.
                    while (NCrypt.NCryptEnumKeys(prov, GetFullReaderName(), out keyNamePtr, ref contextPtr, 0) == 0)
                    {
                        var namestruc = Marshal.PtrToStructure<NCrypt.NCryptKeyName>(keyNamePtr);
                        // Keys with blank names are not added to the list.
                        if (!string.IsNullOrWhiteSpace(namestruc.Name)) containerNames.Add(namestruc.Name);
                        NCrypt.NCryptFreeBuffer(keyNamePtr);
                        keyNamePtr = IntPtr.Zero;
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is SecurityStatusException se) throw new Win32Exception((int)se.NativeErrorCode);
                else throw new Win32Exception(ex.HResult);
            }
            finally
            {
                if (keyNamePtr != IntPtr.Zero) NCrypt.NCryptFreeBuffer(keyNamePtr);
                if (contextPtr != IntPtr.Zero) NCrypt.NCryptFreeBuffer(contextPtr);
            }

            // An empty result is returned as null, which is why callers such as
            // FindContainerAndImportCert and GetCertificatesWithoutPrivateKey substitute an empty
            // list.
            return containerNames.Count > 0 ? containerNames : null;
        }

        /// <summary>
        /// Get all certificates that are stored in smartcard
        /// </summary>
        /// <returns>X509Certificate2Collection: All certificates found on card</returns>
        public X509Certificate2Collection GetCertificates()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(ReaderName)) ChooseReader();

                var collection = new X509Certificate2Collection();
                using (var prov = NCrypt.NCryptOpenStorageProvider(ProviderName))
                {
                    if (!string.IsNullOrWhiteSpace(ReaderName)) NCrypt.NCryptSetProperty(prov, "SmartCardReader", ReaderName);

                    // The property value holds a native certificate store handle as raw bytes,
                    // which are turned back into a pointer below.
                    byte[] propertyStoreHandle = NCrypt.NCryptGetProperty(prov, "SmartCardUserCertStore", 0);
                    nint st = IntPtr.Zero;

                    // The byte width follows the process pointer size: 8 bytes read with ToUInt64
                    // on 64-bit, 4 bytes read with ToUInt32 on 32-bit.
                    if (IntPtr.Size == 8)
                        st = new IntPtr((long)BitConverter.ToUInt64(propertyStoreHandle, 0));
                    else
                        st = new IntPtr(BitConverter.ToUInt32(propertyStoreHandle, 0));

                    // The X509Store wrapper is used only to read its Certificates collection; the
                    // handle taken from the property is closed separately afterwards with
                    // CertCloseStore.
                    using (X509Store store = new X509Store(st))
                    {
                        collection = store.Certificates;
                    }
                    // Closes the store handle obtained from the provider property once the
                    // certificates have been read.
                    CertCloseStore(st, 0);
                }

                // Returns null rather than an empty collection when the card holds no
                // certificates.
                return collection.Count > 0 ? collection : null;
            }
            catch (Exception ex)
            {
                if (ex is SecurityStatusException se) throw new Win32Exception((int)se.NativeErrorCode);
                else throw new Win32Exception(ex.HResult);
            }
        }

        /// <summary>
        /// Get certificate/s that is/are bound with selected keycontainer
        /// </summary>
        /// <param name="containerName">key container name</param>
        /// <returns>List<X509Certificate2>: List of certificates from selected keycontainer</returns>
        public IList<X509Certificate2> GetKeyContainersCertificates(string containerName)
        {
            // Validation happens before the reader is chosen or any provider handle is opened.
            if (string.IsNullOrEmpty(containerName) || string.IsNullOrWhiteSpace(containerName)) throw new ArgumentNullException("containerName is null, empty or whitespace");

            var collection = new List<X509Certificate2>();

            try
            {
                if (string.IsNullOrWhiteSpace(ReaderName)) ChooseReader();

                using (var prov = NCrypt.NCryptOpenStorageProvider(ProviderName))
                {
                    if (!string.IsNullOrWhiteSpace(ReaderName)) NCrypt.NCryptSetProperty(prov, "SmartCardReader", ReaderName);

                    try
                    {
                        // The key-exchange key is tried first; a missing key raises
                        // SecurityStatusException, which is swallowed so the signature key can
                        // still be tried.
                        using (var key = NCrypt.NCryptOpenKey(prov, containerName, NCrypt.LegacyKeySpec.AT_KEYEXCHANGE, 0))
                        {
                            // SmartCardKeyCertificate holds the DER certificate linked to this
                            // key; building X509Certificate2 from those bytes gives an object with
                            // no private key attached.
                            byte[] cert = NCrypt.NCryptGetProperty(key, "SmartCardKeyCertificate", NCrypt.NCryptGetPropertyFlags.None);
                            if (cert != null) collection.Add(new X509Certificate2(cert));
                        }
                    }
                    catch (SecurityStatusException) { }


                    try
                    {
                        // Same lookup for the signature key, so a container holding both keys
                        // yields two entries, with the key-exchange certificate first.
                        using (var key = NCrypt.NCryptOpenKey(prov, containerName, NCrypt.LegacyKeySpec.AT_SIGNATURE, 0))
                        {
                            byte[] cert = NCrypt.NCryptGetProperty(key, "SmartCardKeyCertificate", NCrypt.NCryptGetPropertyFlags.None);
                            if (cert != null) collection.Add(new X509Certificate2(cert));
                        }
                    }
                    catch (SecurityStatusException) { }

                }


            }
            catch (Exception ex)
            {
                if (ex is SecurityStatusException se) throw new Win32Exception((int)se.NativeErrorCode);
                else throw new Win32Exception(ex.HResult);
            }

            // Null when neither key has a certificate or the container cannot be opened at all.
            return collection.Count > 0 ? collection : null;
        }

        /// <summary>
        /// Generate key pair request for selected container and keyspec
        /// </summary>
        /// <param name="containerName">key container name</param>
        /// <param name="keySpec">selected keyspec ( signature or key change )</param>
        /// <returns>byte[]: DER certificate request signed by private key</returns>
        /// <exception cref="ArgumentNullException">Throws when container name is null or empty or whitespace</exception>
        /// <seealso cref="KeySpec"/>
        /// <exception cref="DalneVoException">Errors that are not native card errors</exception>
        /// <exception cref="Win32Exception">Native card or cryptographic errors</exception>
        public byte[] ExportRequest(string containerName, KeySpec keySpec)
        {
            if (string.IsNullOrEmpty(containerName) || string.IsNullOrWhiteSpace(containerName)) throw new ArgumentNullException("containerName is null, empty or whitespace");

            uint ret = 0;
            // Unmanaged CardData block filled by GetCardContext and released in finally after the
            // context is destroyed.
            nint pCardData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CardData)));
            byte[] bRequest = null;

            var contextCreated = false;
            try
            {
                if (Environment.Is64BitProcess)
                {
                    ret = DortelorSsMinidriverx64.DORTELORSecureStoreMinidriver_GetCardContext(ReaderName, pCardData);
                    if (ret != 0) throw new Win32Exception((int)ret);
                    contextCreated = true;
                }
                else
                {
                    ret = DortelorSsMinidriverx86.DORTELORSecureStoreMinidriver_GetCardContext(ReaderName, pCardData);
                    if (ret != 0) throw new Win32Exception((int)ret);
                    contextCreated = true;
                }

                if (pCardData == IntPtr.Zero) return null;

                var cardData = Marshal.PtrToStructure<CardData>(pCardData);

                var pfn = Marshal.GetDelegateForFunctionPointer<pfnCardGetProperty>(cardData.pfnCardGetProperty);
                uint read = 0;

                // The UTF-16 name buffer is passed to the index property and its first byte is
                // then read back as the container index.
                byte[] keyContainerIndex = Encoding.Unicode.GetBytes(containerName);
                ret = pfn(pCardData, "DORTELOR SecureStore Minidriver container index", keyContainerIndex, (uint)keyContainerIndex.Length, out read, 0);
                if (ret != 0) throw new Win32Exception((int)ret);
                byte index = keyContainerIndex[0];

                // Starts with a 10240-byte buffer; on SCARD_E_INSUFFICIENT_BUFFER the second call
                // uses exactly the length reported in read.
                byte[] certRequest = new byte[10240];
                var pfnCertReq = Marshal.GetDelegateForFunctionPointer<pfnCardGetContainerProperty>(cardData.pfnCardGetContainerProperty);
                ret = pfnCertReq(pCardData, index, "DORTELOR SecureStore Minidriver cert request", certRequest, (uint)certRequest.Length, out read, 0);

                if (ret == 0x80100008) //SCARD_E_INSUFFICIENT_BUFFER
                {
                    // Resizes to the reported length, e.g. a request needing 12000 bytes gets a
                    // 12000-byte buffer; the retry's status is checked by the shared test below.
                    certRequest = new byte[(int)read];
                    ret = pfnCertReq(pCardData, index, "DORTELOR SecureStore Minidriver cert request", certRequest, (uint)certRequest.Length, out read, 0);
                }

                // This single check covers both the first call and the retry.
                if (ret != 0) throw new Win32Exception((int)ret);

                // Trims the buffer to the bytes written by the last call.
                bRequest = (certRequest.Take((int)read)).ToArray();

                return bRequest;
            }
            catch (Exception ex)
            {
                // Win32Exception is rethrown as is; non-native errors become DalneVoException
                // carrying only the original message.
                if (ex is Win32Exception wex) throw;
                else if (ex is SecurityStatusException se) throw new Win32Exception((int)se.NativeErrorCode);
                else throw new DalneVoException(ex.Message);
            }
            finally
            {
                if (contextCreated)
                {
                    if (Environment.Is64BitProcess) DortelorSsMinidriverx64.DORTELORSecureStoreMinidriver_DestoryContext(pCardData);
                    else DortelorSsMinidriverx86.DORTELORSecureStoreMinidriver_DestoryContext(pCardData);
                }
                if (pCardData != IntPtr.Zero) Marshal.FreeHGlobal(pCardData);
            }
        }

        /// <summary>
        /// Import certifikate to specified key container and key spec without modification
        /// </summary>
        /// <param name="containerName">key container name to import certificate</param>
        /// <param name="certDer">DER certificate to import</param>
        /// <param name="keySpec">key spec to import certificate to</param>
        /// <param name="issuerIcf">optional, if card issuer's certificate shall be checked, import it as a icf file</param>
        /// <returns>true if import is success</returns>
        /// <exception cref="ArgumentNullException">Throws when container name or der certifikate is null or empty or whitespace</exception>
        /// <seealso cref="KeySpec"/>
        /// <exception cref="Win32Exception">Native card or cryptographic errors</exception>
        public bool ImportCert(string containerName, byte[] certDer, KeySpec keySpec, byte[] issuerIcf = null)
        {
            if (string.IsNullOrEmpty(containerName) || string.IsNullOrWhiteSpace(containerName)) throw new ArgumentNullException("containerName is null, empty or whitespace");
            if (certDer == null) throw new ArgumentNullException("certDer is null");

            try
            {
                // A reader is picked before the context is created, unlike GetCardInfoQSCD,
                // ExportRequest and ImportRequest, which pass ReaderName as it stands.
                if (string.IsNullOrWhiteSpace(ReaderName)) ChooseReader();

                // Allocated inside the outer try so failures here and in ChooseReader pass through
                // the same exception translation at the end.
                nint pCardData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CardData)));

                var contextCreated = false;
                try
                {
                    uint ret;
                    if (Environment.Is64BitProcess)
                        ret = DortelorSsMinidriverx64.DORTELORSecureStoreMinidriver_GetCardContext(ReaderName, pCardData);
                    else
                        ret = DortelorSsMinidriverx86.DORTELORSecureStoreMinidriver_GetCardContext(ReaderName, pCardData);

                    if (ret != 0) throw new Win32Exception((int)ret);
                    contextCreated = true;
                    //Get properties functions
                    var structure = Marshal.PtrToStructure<CardData>(pCardData);

                    var pfn = Marshal.GetDelegateForFunctionPointer<pfnCardGetProperty>(structure.pfnCardGetProperty);
                    // keyIn goes to the index property and its first byte is afterwards used as
                    // the container index.
                    byte[] keyIn = Encoding.Unicode.GetBytes(containerName);
                    uint dataLen = 0;

                    ret = pfn(pCardData, "DORTELOR SecureStore Minidriver container index", keyIn, (uint)keyIn.Length, out dataLen, 0);
                    if (ret != 0) throw new Win32Exception((int)ret);
                    byte keyContrainerIdx = keyIn[0];

                    // Assign certificate
                    var pfn1 = Marshal.GetDelegateForFunctionPointer<pfnCardSetContainerProperty>(structure.pfnCardSetContainerProperty);
                    // KeySpec is cast and passed in the flags argument; success returns true at
                    // once, and the inner finally still releases the context.
                    ret = pfn1(pCardData, keyContrainerIdx, "SmartCardKeyCertificate", certDer, (uint)certDer.Length, (uint)keySpec);
                    if (ret == 0) return true;

                    // The issuer file is imported and the write retried once only when the card
                    // returns this code and issuerIcf was supplied; a second failure throws its
                    // code.
                    if (ret == 1168 && issuerIcf != null) // NTE_NOT_FOUND
                    {//import issuer's icf and import cert again
                        var pfnSetProperty = Marshal.GetDelegateForFunctionPointer<pfnCardSetProperty>(structure.pfnCardSetProperty);
                        // Writes the issuer file through a card-level property; if this fails the
                        // certificate write is not retried.
                        ret = pfnSetProperty(pCardData, "DORTELOR SecureStore Minidriver import root cert DORTELOR format", issuerIcf, (uint)issuerIcf.Length, 0);
                        if (ret != 0) throw new Win32Exception((int)ret);

                        ret = pfn1(pCardData, keyContrainerIdx, "SmartCardKeyCertificate", certDer, (uint)certDer.Length, (uint)keySpec);
                        if (ret == 0) return true;
                        throw new Win32Exception((int)ret);
                    }

                    // Any other non-zero status, or 1168 when no issuer file was given, is thrown
                    // as Win32Exception.
                    throw new Win32Exception((int)ret);
                }
                finally
                {
                    // The context is destroyed before the block it lives in is freed, for the same
                    // reason as in the other minidriver methods.
                    if (contextCreated)
                    {
                        if (Environment.Is64BitProcess)
                            DortelorSsMinidriverx64.DORTELORSecureStoreMinidriver_DestoryContext(pCardData);
                        else
                            DortelorSsMinidriverx86.DORTELORSecureStoreMinidriver_DestoryContext(pCardData);
                    }
                    // Freed unconditionally, since allocation succeeded before this try was
                    // entered.
                    Marshal.FreeHGlobal(pCardData);
                }
            }
            catch (Exception ex)
            {
                // Win32Exception from the native calls passes through; SecurityStatusException and
                // other errors are converted, so beyond the argument checks callers see only
                // Win32Exception.
                if (ex is SecurityStatusException se) throw new Win32Exception((int)se.NativeErrorCode);
                else if (ex is Win32Exception) throw;
                else throw new Win32Exception(ex.HResult);
            }
        }

        /// <summary>
        /// Import request for selected container and keyspec
        /// </summary>
        /// <param name="request">string request to be imported to card</param>
        /// <param name="containerName">key container name</param>
        /// <param name="keySpec">selected keyspec ( signature or key change )</param>
        /// <returns>true if import is success, false if not</returns>
        /// <exception cref="ArgumentNullException">Throws when request or container name is null or empty or whitespace</exception>
        /// <seealso cref="KeySpec"/>
        /// <exception cref="DalneVoException">Errors that are not native card errors</exception>
        /// <exception cref="Win32Exception">Native card or cryptographic errors</exception>
        public bool ImportRequest(string request, string containerName, KeySpec keySpec)
        {
            // Both arguments are validated before any unmanaged memory is allocated.
            if (string.IsNullOrEmpty(request) || string.IsNullOrWhiteSpace(request)) throw new ArgumentNullException("request is null, empty or whitespace");
            if (string.IsNullOrEmpty(containerName) || string.IsNullOrWhiteSpace(containerName)) throw new ArgumentNullException("containerName is null, empty or whitespace");

            uint ret = 0;
            nint pCardData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CardData)));
            var contextCreated = false;

            try
            {
                if (Environment.Is64BitProcess)
                {
                    ret = DortelorSsMinidriverx64.DORTELORSecureStoreMinidriver_GetCardContext(ReaderName, pCardData);
                    if (ret != 0) throw new Win32Exception((int)ret);
                    contextCreated = true;
                }
                else
                {
                    ret = DortelorSsMinidriverx86.DORTELORSecureStoreMinidriver_GetCardContext(ReaderName, pCardData);
                    if (ret != 0) throw new Win32Exception((int)ret);
                    contextCreated = true;
                }

                if (pCardData == IntPtr.Zero) return false;

                var cardData = Marshal.PtrToStructure<CardData>(pCardData);

                var pfn = Marshal.GetDelegateForFunctionPointer<pfnCardGetProperty>(cardData.pfnCardGetProperty);
                uint read = 0;

                // Same index lookup: the name buffer is sent to the vendor property and its first
                // byte is read back as the index.
                byte[] keyContainerIndex = Encoding.Unicode.GetBytes(containerName);
                ret = pfn(pCardData, "DORTELOR SecureStore Minidriver container index", keyContainerIndex, (uint)keyContainerIndex.Length, out read, 0);
                if (ret != 0) throw new Win32Exception((int)ret);
                byte index = keyContainerIndex[0];

                // The request string is sent as UTF-8 bytes with no terminator, to the same
                // container property that ExportRequest reads.
                var cert = Encoding.UTF8.GetBytes(request);

                var pfn1 = Marshal.GetDelegateForFunctionPointer<pfnCardSetContainerProperty>(cardData.pfnCardSetContainerProperty);
                // Flags are 0 here, unlike ImportCert, which passes the key spec.
                ret = pfn1(pCardData, index, "DORTELOR SecureStore Minidriver cert request", cert, (uint)cert.Length, 0);
                if (ret != 0) throw new Win32Exception((int)ret);

                return true;
            }
            catch (Exception ex)
            {
                // Win32Exception passes through; SecurityStatusException becomes Win32Exception
                // and any other error becomes DalneVoException with its message.
                if (ex is Win32Exception wex) throw;
                else if (ex is SecurityStatusException se) throw new Win32Exception((int)se.NativeErrorCode);
                else throw new DalneVoException(ex.Message);
            }
            finally
            {
                if (contextCreated)
                {
                    if (Environment.Is64BitProcess) DortelorSsMinidriverx64.DORTELORSecureStoreMinidriver_DestoryContext(pCardData);
                    else DortelorSsMinidriverx86.DORTELORSecureStoreMinidriver_DestoryContext(pCardData);
                }
                if (pCardData != IntPtr.Zero) Marshal.FreeHGlobal(pCardData);
            }
        }

        /// <summary>
        /// Find certificate bound with private key (DER certificate) and import it to suitable container and key spec
        /// </summary>
        /// <param name="certDer">DER certificate to import</param>
        /// <param name="issuerIcf">optional, if card issuer's certificate shall be checked, import it as a icf file</param>
        /// <returns>true if import is success, false if not</returns>
        /// <seealso cref="KeySpec"/>
        /// <exception cref="ArgumentNullException">Throws when der certifikate is null or empty or whitespace</exception>
        /// <exception cref="Win32Exception">Native card or cryptographic errors</exception>
        public bool FindContainerAndImportCert(byte[] certDer, byte[] issuerIcf = null)
        {
            // The reader is chosen up front so the container enumeration and the later import both
            // target the same card.
            if (certDer == null) throw new ArgumentNullException("certDer", "certDer cannot be null");
            if (string.IsNullOrEmpty(ReaderName) || string.IsNullOrWhiteSpace(ReaderName)) ChooseReader();

            // Declared outside the try so the finally block can clear the RSA key object taken
            // from the certificate.
            RSACryptoServiceProvider pubFromCert = null;

            try
            {
                // GetKeyContainers returns null when no containers exist; an empty list here makes
                // the loops below do nothing.
                var containers = GetKeyContainers() ?? new List<string>();
                var cert = new X509Certificate2(certDer);

                string foundContainerName = null;
                // The certificate's public key algorithm OID picks the matching path; any OID
                // other than the two constants finds no container and the method returns false.
                var algOid = cert.PublicKey.Oid.Value;
                if (algOid == RsaAlgOID)
                {
                    pubFromCert = (RSACryptoServiceProvider)cert.PublicKey.Key;
                    // Only public parameters are exported; a container matches when both its
                    // modulus and exponent bytes equal the certificate's.
                    var pubFromCertParam = pubFromCert.ExportParameters(false);

                    foreach (var containerName in containers)
                    {
                        // Each container is opened through CNG by its plain name on the smart card
                        // key storage provider and disposed after comparison; the first match ends
                        // the search.
                        using (var key = CngKey.Open(containerName, CngProvider.MicrosoftSmartCardKeyStorageProvider))
                        {
                            if (key != null)
                            {
                                // Keys of any other algorithm are skipped on the RSA path.
                                if (key.Algorithm == CngAlgorithm.Rsa)
                                {
                                    using (var rkey = new RSACng(key))
                                    {
                                        var pubParams = rkey.ExportParameters(false);
                                        if (pubFromCertParam.Modulus.SequenceEqual(pubParams.Modulus))
                                        {
                                            if (pubFromCertParam.Exponent.SequenceEqual(pubParams.Exponent))
                                            {
                                                foundContainerName = containerName;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                else if (algOid == EccAlgOID)
                {
                    // On the ECC path keys match when their public point coordinates agree, as
                    // checked by CompareEccKeysParams.
                    var pubFromCertParam = cert.GetECDsaPublicKey().ExportParameters(false);
                    foreach (var containerName in containers)
                    {
                        using (var key = CngKey.Open(containerName, CngProvider.MicrosoftSmartCardKeyStorageProvider))
                        {
                            if (key != null)
                            {
                                // Only keys in the ECDsa algorithm group are compared.
                                if (key.AlgorithmGroup == CngAlgorithmGroup.ECDsa)
                                {
                                    using (var ekey = new ECDsaCng(key))
                                    {
                                        var pubParams = ekey.ExportParameters(false);
                                        if (CompareEccKeysParams(pubFromCertParam, pubParams))
                                        {
                                            foundContainerName = containerName;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // A match is tried first as a signature certificate, with any failure swallowed,
                // then as key exchange, whose failure is rethrown. Because ImportCert either
                // returns true or throws, the second attempt runs only after the first one threw.
                if (!string.IsNullOrWhiteSpace(foundContainerName))
                {
                    try
                    {
                        return ImportCert(foundContainerName, cert.RawData, KeySpec.AT_SIGNATURE, issuerIcf);
                    }
                    catch (Exception) { };

                    try
                    {
                        return ImportCert(foundContainerName, cert.RawData, KeySpec.AT_KEYEXCHANGE, issuerIcf);
                    }
                    catch (Exception ) { throw; };
                }

                // False means no container on the card holds the certificate's public key.
                return false;
            }
            finally
            {
                // Clears the RSA key object taken from the certificate, whether or not a container
                // was found.
                if (pubFromCert != null) pubFromCert.Clear();
            }
        }

        /// <summary>
        /// Get all certificates from smartcard without certificate's private key
        /// </summary>
        /// <returns>X509Certificate2Collection certificates</returns>
        public X509Certificate2Collection GetCertificatesWithoutPrivateKey()
        {
            // Unlike the other listing methods, this returns an empty collection rather than null
            // when nothing is found.
            X509Certificate2Collection containerCertificates = new X509Certificate2Collection();

            try
            {
                // Each container is queried separately through GetKeyContainersCertificates, which
                // opens its own provider handle on every call.
                var containers = GetKeyContainers() ?? new List<string>();
                foreach (var containerName in containers)
                {
                    var certs = GetKeyContainersCertificates(containerName);
                    // The certificates are built from the DER bytes stored with each key, so none
                    // carries a private key reference.
                    if (certs != null && certs?.Count > 0) containerCertificates.AddRange(certs.ToArray());
                }
            }
            finally
            {

            }

            return containerCertificates;
        }

        /// <summary>
        /// Set default signature key type to <see cref="DefaultSignatureKeyType"/>
        /// </summary>
        /// <param name="defaultSignatureKeyType">Key type</param>
        /// <returns>true if is success otherwise false</returns>
        public bool SetDefaultSignatureKeyType(DefaultSignatureKeyType defaultSignatureKeyType)
        {
            if (string.IsNullOrEmpty(ReaderName) || string.IsNullOrWhiteSpace(ReaderName)) ChooseReader();

            nint pCardData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CardData)));
            bool contextCreated = false;
            // No catch block here: native failures arrive as Win32Exception, and any other
            // exception propagates with its own type.
            try
            {
                uint ret;
                if (Environment.Is64BitProcess) ret = DortelorSsMinidriverx64.DORTELORSecureStoreMinidriver_GetCardContext(ReaderName, pCardData);
                else ret = DortelorSsMinidriverx86.DORTELORSecureStoreMinidriver_GetCardContext(ReaderName, pCardData);
                if (ret != 0) throw new Win32Exception((int)ret);
                contextCreated = true;

                CardData cardData = Marshal.PtrToStructure<CardData>(pCardData);

                var pfn1 = Marshal.GetDelegateForFunctionPointer<pfnCardSetProperty>(cardData.pfnCardSetProperty);

                // The enum value is sent as a single byte, so only values from 0 to 255 survive
                // the cast unchanged.
                var btSignatureType = new byte[] { (byte)defaultSignatureKeyType };

                // This is a card-level property, not tied to a container, so no container index
                // lookup is needed.
                ret = pfn1(pCardData, "DORTELOR SecureStore Minidriver default signature key type", btSignatureType, (uint)btSignatureType.Length, 0);
                if (ret != 0) throw new Win32Exception((int)ret);
                return true;
            }
            finally
            {
                if (contextCreated)
                {
                    if (Environment.Is64BitProcess) DortelorSsMinidriverx64.DORTELORSecureStoreMinidriver_DestoryContext(pCardData);
                    else DortelorSsMinidriverx86.DORTELORSecureStoreMinidriver_DestoryContext(pCardData);
                }
                if (pCardData != IntPtr.Zero) Marshal.FreeHGlobal(pCardData);
            }
        }

        /// <summary>
        /// Each async method runs its synchronous counterpart on a thread pool thread via Task.Run;
        /// exceptions surface when the task is awaited, and concurrent calls on one instance share
        /// ReaderName, which ChooseReader may overwrite.
        /// </summary>
        public Task<byte[]> ExportRequestAsync(string containerName, KeySpec keySpec) => Task.Run(() => ExportRequest(containerName, keySpec));
        public Task<IDictionary<string, int>> GetAllProvidersAsync() => Task.Run(() => GetAllProviders());
        public Task<byte[]> GetCardInfoQSCDAsync(bool encoded, string containerName, KeySpec keySpec) => Task.Run(() => GetCardInfoQSCD(encoded, containerName, keySpec));
        public Task<string> GetCardNumberAsync() => Task.Run(() => GetCardNumber());
        public Task<X509Certificate2Collection> GetCertificatesAsync() => Task.Run(() => GetCertificates());
        public Task<IList<string>> GetKeyContainersAsync() => Task.Run(() => GetKeyContainers());
        public Task<IList<X509Certificate2>> GetKeyContainersCertificatesAsync(string containerName) => Task.Run(() => GetKeyContainersCertificates(containerName));
        public Task<bool> ImportCertAsync(string containerName, byte[] certDer, KeySpec keySpec, byte[] issuerIcf = null) => Task.Run(() => ImportCert(containerName, certDer, keySpec, issuerIcf));
        public Task<bool> ImportRequestAsync(string request, string containerName, KeySpec keySpec) => Task.Run(() => ImportRequest(request, containerName, keySpec));
        public Task<bool> FindContainerAndImportCertAsync(byte[] certDer, byte[] issuerIcf = null) => Task.Run(() => FindContainerAndImportCert(certDer, issuerIcf));
        public Task<X509Certificate2Collection> GetCertificatesWithoutPrivateKeyAsync() => Task.Run(() => GetCertificatesWithoutPrivateKey());


        /// <summary>
        /// Test method, check if minidriver's dlls are on the system
        /// </summary>
        /// <returns></returns>
        internal static bool IsMinidriver()
        {
            //32-bit system folder is always mapped to 'system32'
            List<string> minid = new List<string>(new string[] { "DORTELORSecureStoreMinidriver.dll", "DORTELORSecureStoreMinidriver_64.dll", "DORTELORSecureStoreMinidriverd.dll", "DORTELORSecureStoreMinidriverd_64.dll" });
            // System directory of the running process; the check only tests whether the files
            // exist, not whether they can be loaded.
            string dllPath = System.Environment.SystemDirectory;

            foreach (string d in minid)
            {
                string full = dllPath + "\\" + d;
                // Returns true on the first name found; false only when none of the four names
                // exists.
                if (File.Exists(full)) return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the NCrypt scope form for a bare reader name, e.g. Reader 1 becomes \\.\Reader 1\
        /// ; names that already contain the \\.\ prefix and null or empty names are returned
        /// unchanged.
        /// </summary>
        string GetFullReaderName()
        {
            if (!string.IsNullOrEmpty(ReaderName) && !ReaderName.Contains("\\\\.\\"))
            {
                return "\\\\.\\" + ReaderName + "\\";
            }
            else
                return ReaderName;
        }

        /// <summary>
        /// Set full container name with reader in this format: "\\.\[READER NAME]\[CONTAINER NAME]"
        /// </summary>
        /// <param name="containerName"></param>
        /// <returns></returns>
        string GetFullContainerName(string containerName)
        {
            // Appends the container name to the reader scope, e.g. reader Reader 1 and container
            // Key1 give \\.\Reader 1\Key1; a name that already contains the prefix is returned as
            // is.
            if (!string.IsNullOrEmpty(containerName) && !containerName.Contains("\\\\.\\"))
            {
                return GetFullReaderName() + containerName;
            }
            else
                return containerName;
        }

        /// <summary>
        /// Choose reader automatically, ,if there cannot be selected reader automatically, ask user
        /// </summary>
        void ChooseReader()
        {
            // Exactly one reader is taken without asking; none, several or a null list open the
            // selection dialog, whose result becomes ReaderName. The smart card context is
            // released in every case.
            var win = new WinSCard();
            try
            {
                win.EstablishContext();
                var names = win.ListReaders();
                if (names != null && names.Length == 1)
                {
                    ReaderName = names[0];
                    return;
                }
                ReaderName = win.SelectCardReaderUsingDialog();
            }
            finally
            {
                win.ReleaseContext();
            }
        }

        /// <summary>
        /// Compares only the public point coordinates, X and then Y, byte for byte.
        /// </summary>
        bool CompareEccKeysParams(ECParameters pubKeyParams_cert, ECParameters pubKeyParams_container)
        {
            if (!pubKeyParams_cert.Q.X.SequenceEqual(pubKeyParams_container.Q.X)) return false;
            else if (!pubKeyParams_cert.Q.Y.SequenceEqual(pubKeyParams_container.Q.Y)) return false;
            else return true;
        }

        #region imports

        /// <summary>
        /// Signatures for the function pointers stored in CardData; the stdcall convention and
        /// UTF-16 property names must match the minidriver entry points or the arguments would be
        /// misread.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        delegate uint pfnCardGetContainerProperty(
            nint cardData,
            byte bContainerIndex,
            [MarshalAs(UnmanagedType.LPWStr)] string wszProperty,
            byte[] pbData,
            uint cbData,
            out uint pdwDataLen,
            uint dwFlags);

        /// <summary>
        /// Used with the vendor container-index property, where pbData is both the input name and
        /// the output index.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        delegate uint pfnCardGetProperty(
            nint pCardData,
            [MarshalAs(UnmanagedType.LPWStr)] string wszProperty,
            byte[] pbData,
            uint cbData,
            out uint pdwDataLen,
            uint dwFlags);

        /// <summary>
        /// dwFlags carries the key spec in ImportCert and 0 in ImportRequest.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        delegate uint pfnCardSetContainerProperty(
            nint cardData,
            byte bContainerIndex,
            [MarshalAs(UnmanagedType.LPWStr)] string wszProperty,
            byte[] pbData,
            uint cbData,
            uint dwFlags);

        /// <summary>
        /// Card-wide property setter used for issuer import and for the default signature key type.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        delegate uint pfnCardSetProperty(
            nint cardData,
            [MarshalAs(UnmanagedType.LPWStr)] string wszProperty,
            byte[] pbdata,
            uint cbDataLen,
            uint dwFlags);

        /// <summary>
        /// Closes the native store handle read from SmartCardUserCertStore in GetCertificates.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool CertCloseStore(nint hCertStore, uint dwFlags);

        #endregion

    }
}
