/*
 * Declares the advapi32 CryptoAPI entry points this code calls through P/Invoke, along with the
 * flags, parameter IDs and error codes passed to them or compared against their results. The
 * functions cover acquiring and releasing a provider context, enumerating providers, reading and
 * writing provider and key parameters, and getting and destroying a user key. The nested static
 * classes re-expose some of these values under the names that calling code reads; several point a
 * general-sounding name at a provider-specific value. Every import sets SetLastError, so after a
 * false return Marshal.GetLastWin32Error yields the code to compare with the error constants here.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
namespace DalneVo.SecureStoreCsp
{
    class AdvApi
    {        
        // ERR_NO_MORE_ITEMS (From WinError.h of Microsoft Windows SDK v7.1)
        internal const int ERR_NO_MORE_ITEMS = 259;
        /// <summary>
        /// These HRESULT values have the high bit set and do not fit in a positive int, so
        /// unchecked casts store them as negative ints that compare directly with
        /// Marshal.GetLastWin32Error.
        /// </summary>
        internal const int NTE_NO_KEY = unchecked((int)0x8009000D);
        internal const int NTE_NOT_FOUND = unchecked((int)0x80090011);

        // CryptAcquireContext() providers from wincrypt.h of Microsoft Windows SDK v7.1
        internal const uint PROV_RSA_FULL = 1;

        // CryptAcquireContext() dwFlags   from wincrypt.h of Microsoft Windows SDK v7.1
        internal const uint CRYPT_VERIFYCONTEXT = 0xF0000000;
        /// <summary>
        /// These are bit flags, so a caller may OR them together into the single dwFlags argument.
        /// </summary>
        internal const uint CRYPT_MACHINE_KEYSET = 0x00000020;

        // CryptAcquireContext() CryptGetProParam, dwflags from wincrypt.h of Microsoft Windows SDK v7.1
        internal const uint CRYPT_FIRST = 1;
        /// <summary>
        /// An enumeration with CryptGetProvParam starts with CRYPT_FIRST and continues with
        /// CRYPT_NEXT until the call fails with ERR_NO_MORE_ITEMS.
        /// </summary>
        internal const uint CRYPT_NEXT = 2;
        
        // CryptGetProvParam() dwParam      from wincrypt.h of Microsoft Windows SDK v7.1
        internal const uint PP_ENUMCONTAINERS = 2;

        // for PROV_RSA_FULL on Microsoft Base Smart Card Provider
        internal const uint PP_CARDNUMBER = 0x10000021;      // Starcos Card 3.5 sp1 - card number
        /// <summary>
        /// These are provider-defined dwParam values, not wincrypt.h constants, so they only mean
        /// something to a provider that recognises them.
        /// </summary>
        internal const uint PP_IMPORTROOTCERT = 0x10000005;  // Starcos Card 3.5 sp1 - import root cert
        internal const uint KP_REQUEST = 0x10000020;         // Starcos Card 3.5 sp1 - QSCD EIDI

        internal const uint KP_CERTIFICATE = 0x0000001A;              // QSCD certificate request - public RSA key

        /// <summary>
        /// These are the dwKeySpec values for CryptGetUserKey and select which of the container's
        /// key pairs is opened.
        /// </summary>
        internal const uint AT_KEYEXCHANGE = 1;
        internal const uint AT_SIGNATURE = 2;
        
        
        // for PROV_RSA_FULL on SecureSign(CHN) Base Smart Card Crypto Provider
        internal const uint PP_USER_CERTSTORE = 42;
        internal const uint PP_SMARTCARD_READER = 43;

        internal const uint PP_PROOF = 0x10000000;

        // The names SecureStoreCrypto reads, pointed at the constants above.
        internal static class CryptContextAttributes
        {
            /// <summary>
            /// Passing 0 as dwFlags opens the named container normally; CRYPT_VERIFYCONTEXT instead
            /// gets a context without access to a container's private keys.
            /// </summary>
            internal const uint Default = 0;
            internal const uint CRYPT_VERIFYCONTEXT = AdvApi.CRYPT_VERIFYCONTEXT;
        }

        internal static class ProviderParameter
        {
            /// <summary>
            /// A caller asking for PP_UNIQUEID actually reads the PP_CARDNUMBER parameter.
            /// </summary>
            internal const uint PP_UNIQUEID = PP_CARDNUMBER;
            internal const uint PP_ENUMCONTAINERS = AdvApi.PP_ENUMCONTAINERS;
            internal const uint PP_SMARTCARD_READER = AdvApi.PP_SMARTCARD_READER;
            internal const uint PP_IMPORT_ROOT_CERT_DORTELOR = PP_IMPORTROOTCERT;
        }

        internal enum ProviderParameterFlag
        {
            /// <summary>
            /// Its only member is 0, meaning no flags.
            /// </summary>
            DEFAULT = 0
        }

        internal static class EnumerationFlag
        {
            internal const uint CRYPT_FIRST = AdvApi.CRYPT_FIRST;
            internal const uint CRYPT_NEXT = AdvApi.CRYPT_NEXT;
        }

        internal static class KeyParamsConstants
        {
            internal const uint KP_CERT_REQUEST = KP_REQUEST;
            internal const uint KP_CERTIFICATE = AdvApi.KP_CERTIFICATE;
            /// <summary>
            /// KP_SCCERT carries the PP_PROOF value, although it is used as a key parameter.
            /// </summary>
            internal const uint KP_SCCERT = PP_PROOF;
        }

        internal static class CryptUserKeyErrorCode
        {
            internal const int NTE_NO_KEY = AdvApi.NTE_NO_KEY;
            /// <summary>
            /// ERROR_NO_REQUEST_IN_PROGRESS holds the NTE_NOT_FOUND value, so it matches that error
            /// code.
            /// </summary>
            internal const int ERROR_NO_REQUEST_IN_PROGRESS = NTE_NOT_FOUND;
        }
        
        /// <summary>
        /// Strings go out as ANSI. With BestFitMapping off and ThrowOnUnmappableChar on, a
        /// character with no ANSI equivalent throws instead of being silently replaced. On success
        /// phProv holds a handle that must later go to CryptReleaseContext.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [return: MarshalAs(UnmanagedType.Bool)] 
        internal static extern bool CryptAcquireContext(ref IntPtr phProv, 
                                                            [MarshalAs(UnmanagedType.LPStr)] string pszContainer, 
                                                            [MarshalAs(UnmanagedType.LPStr)] string pszProvider, 
                                                            uint dwProvType, uint dwFlags);
 
        /// <summary>
        /// The API requires dwFlags to be 0.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CryptReleaseContext(IntPtr hProv, uint dwFlags);

        /// <summary>
        /// dwIndex starts at 0 and is incremented on each call until the call fails with
        /// ERR_NO_MORE_ITEMS. pcbProvName is in/out: the buffer size in bytes on the way in, the
        /// bytes written or needed on the way out.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CryptEnumProviders(int dwIndex,
                                                IntPtr pdwReserved,
                                                int dwFlags,
                                                ref int pdwProvType,
                                                StringBuilder pszProvName, ref int pcbProvName); 
        
        /// <summary>
        /// pbData is marshalled as an ANSI string, so this overload only suits string-valued
        /// parameters such as container or reader names. pdwDataLen is in/out, like the buffer
        /// length of CryptEnumProviders.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CryptGetProvParam(IntPtr hProv, uint dwParam, [MarshalAs(UnmanagedType.LPStr)] StringBuilder pbData, ref uint pdwDataLen, uint dwFlags);

        /// <summary>
        /// The byte array is passed as a pointer with no length argument; the provider works out
        /// how many bytes to read from dwParam.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Ansi, SetLastError = true, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CryptSetProvParam(IntPtr hProv, uint dwParam, byte[] pbData, uint dwFlags);

        /// <summary>
        /// The result comes back in a caller-supplied byte array. Calling first with a null pbData
        /// returns the needed size in pdwDataLen, so the caller can allocate and call again.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CryptGetKeyParam(IntPtr hKey, uint dwParam, [Out] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] Byte[] pbData, [In, Out] ref uint pdwDataLen, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CryptSetKeyParam(IntPtr hKey, uint dwParam, [In] byte[] pbData, uint dwFlags);
        
        /// <summary>
        /// This fails with NTE_NO_KEY when the container has no key of the given spec. A handle it
        /// returns must be released with CryptDestroyKey.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CryptGetUserKey(IntPtr hProv, uint dwKeySpec, ref IntPtr hKey);

        /// <summary>
        /// Despite the name phKey, this takes the key handle value itself, not a pointer to it.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CryptDestroyKey(IntPtr phKey);
        
    }
}
