/*
 * Stand-in for Vanara.PInvoke.Cryptography: the crypt32 members DalneVo calls. CryptEncodeObject
 * writes DER for the two structure types used here through System.Formats.Asn1, with crypt32's
 * size protocol (no output buffer: report the size; too small a buffer: report it and fail).
 */
using System;
using System.Formats.Asn1;
using System.Runtime.InteropServices;

namespace Vanara.PInvoke
{
    public static class Crypt32
    {
        [Flags]
        public enum CertEncodingType : uint
        {
            X509_ASN_ENCODING = 0x1,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPTOAPI_BLOB
        {
            public uint cbData;
            public IntPtr pbData;

            public CRYPTOAPI_BLOB(IntPtr handle, SizeT size)
            {
                cbData = size;
                pbData = handle;
            }
        }

        /// <summary>A predefined structure type of CryptEncodeObject.</summary>
        public sealed class SafeOID
        {
            public static readonly SafeOID X509_OCTET_STRING = new SafeOID();
            public static readonly SafeOID X509_SEQUENCE_OF_ANY = new SafeOID();

            private SafeOID()
            {
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct CRYPT_SEQUENCE_OF_ANY
        {
            public uint cValue;
            public IntPtr rgValue;
        }

        public static bool CryptEncodeObject(CertEncodingType dwCertEncodingType, SafeOID lpszStructType, IntPtr pvStructInfo, IntPtr pbEncoded, ref uint pcbEncoded)
        {
            // Anything but X509_ASN_ENCODING on its own fails here, and no failure in this stub
            // sets the thread's last error. crypt32 also accepts X509_ASN_ENCODING ORed with
            // PKCS_7_ASN_ENCODING, and it reports its failures through GetLastError.
            if (dwCertEncodingType != CertEncodingType.X509_ASN_ENCODING)
                return false;

            var writer = new AsnWriter(AsnEncodingRules.DER);
            if (lpszStructType == SafeOID.X509_OCTET_STRING)
                writer.WriteOctetString(BlobBytes(pvStructInfo));
            else if (lpszStructType == SafeOID.X509_SEQUENCE_OF_ANY)
            {
                var sequence = Marshal.PtrToStructure<CRYPT_SEQUENCE_OF_ANY>(pvStructInfo);
                writer.PushSequence();
                for (var i = 0; i < sequence.cValue; i++)
                    writer.WriteEncodedValue(BlobBytes(sequence.rgValue + i * Marshal.SizeOf<CRYPTOAPI_BLOB>()));
                writer.PopSequence();
            }
            else
                return false;

            var encoded = writer.Encode();
            var room = pcbEncoded;
            pcbEncoded = (uint)encoded.Length;
            if (pbEncoded == IntPtr.Zero)
                return true;
            // In this case crypt32 sets ERROR_MORE_DATA along with the required size, but this
            // stub leaves the last error as it was.
            if (room < encoded.Length)
                return false;

            Marshal.Copy(encoded, 0, pbEncoded, encoded.Length);
            return true;
        }

        private static byte[] BlobBytes(IntPtr pBlob)
        {
            var blob = Marshal.PtrToStructure<CRYPTOAPI_BLOB>(pBlob);
            var bytes = new byte[blob.cbData];
            Marshal.Copy(blob.pbData, bytes, 0, bytes.Length);
            return bytes;
        }
    }
}
