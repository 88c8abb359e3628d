/*
 * Turns raw key-proof bytes from a card into a DER-encoded ASN.1 SEQUENCE, using CryptEncodeObject
 * through Vanara. GetCardVersion maps the first two bytes to a CardVersion, which tells whether
 * EncodeStarcos35or37Proof or EncodeStarcos30Proof applies. Each encoder parses the bytes with a
 * card-info type and writes each field as an already-encoded element into unmanaged memory. It
 * then points a CryptSequenceOfAny at the array of those elements and encodes the whole as
 * X509_SEQUENCE_OF_ANY. All unmanaged buffers stay alive until the final encoding has been copied
 * into a managed array, and a finally block then frees them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using DalneVo.CardsQscdInfo;
using DalneVo.Exceptions;
using DalneVo.SecureStoreCsp;
using Vanara.Extensions;
using Vanara.PInvoke;
using static Vanara.PInvoke.Crypt32;

namespace DalneVo.Utils
{
    internal static class KeyProofParser
    {
        /// <summary>
        /// These are minimum raw lengths checked before parsing. St35 input shorter than 43 bytes,
        /// or St37 input shorter than 91 bytes, is rejected with KeyProofBadFormatException.
        /// </summary>
        private const int St35KeyProofMinLength = 43;
        private const int St37KeyProofMinLength = 91;
        
        /// <summary>
        /// Vanara's MarshalToPtr uses this allocator. Because it uses AllocHGlobal, the blob
        /// pointers it returns match the Marshal.FreeHGlobal calls in the finally blocks.
        /// </summary>
        private static Func<int, IntPtr> allocator = size => Marshal.AllocHGlobal(size);

        /// <summary>
        /// Only the first two bytes are read, so the array must hold at least two; a shorter one
        /// throws IndexOutOfRangeException. The first byte must be 42 and the second picks the
        /// version: 1 gives St30, 2 gives St35 and 3 gives St37, so {42, 3, ...} returns St37.
        /// </summary>
        internal static CardVersion GetCardVersion(byte[] keyProofRaw)
        {
            byte version1 = keyProofRaw[0];
            byte version2 = keyProofRaw[1];

            if (version1 == 42 && version2 == 1)
                return CardVersion.St30;
            if (version1 == 42 && version2 == 2)
                return CardVersion.St35;
            if (version1 == 42 && version2 == 3)
                return CardVersion.St37;

            // Every other leading pair ends here, for example {42, 4} or {41, 2}.
            throw new ArgumentOutOfRangeException("Unsupported card version");
        }

        /// <summary>
        /// Produces a six-element SEQUENCE in this order: the fixed INTEGER 1, the card version as
        /// an INTEGER, the card name as a UTF8String, the card application as a one-byte INTEGER,
        /// then the card number and the cryptogram, each as an OCTET STRING. The length checks
        /// apply only when cardVersion is St35 or St37; any other value goes straight to parsing.
        /// </summary>
        internal static byte[] EncodeStarcos35or37Proof(byte[] keyProofRaw, CardVersion cardVersion)
        {
            // For example, a 42-byte array with St35, or a 90-byte array with St37, throws before
            // any unmanaged memory is allocated.
            if (cardVersion == CardVersion.St35 && keyProofRaw.Length < St35KeyProofMinLength)
                throw new KeyProofBadFormatException($"{nameof(keyProofRaw)} key proof length is smaller than minimal required length ({St35KeyProofMinLength})");
            if (cardVersion == CardVersion.St37 && keyProofRaw.Length < St37KeyProofMinLength)
                throw new KeyProofBadFormatException($"{nameof(keyProofRaw)} key proof length is smaller than minimal required length ({St37KeyProofMinLength})");

            // Every unmanaged buffer starts at IntPtr.Zero, so if an exception occurs partway, the
            // finally block frees only the buffers that were actually allocated.
            IntPtr sequenceAny = IntPtr.Zero;
            IntPtr integerVersion = IntPtr.Zero;
            IntPtr byteVersion = IntPtr.Zero;
            IntPtr stringName = IntPtr.Zero;
            IntPtr byteAppl = IntPtr.Zero;
            IntPtr pbXData = IntPtr.Zero;
            IntPtr pbXDataBlob = IntPtr.Zero;
            IntPtr pbXDataEncoded = IntPtr.Zero;
            IntPtr pbSData = IntPtr.Zero;
            IntPtr pbSDataBlob = IntPtr.Zero;
            IntPtr pbSDataEncoded = IntPtr.Zero;
            IntPtr tmpPointer = IntPtr.Zero;
            IntPtr toSign = IntPtr.Zero;

            try
            {
                // Parsing the raw bytes supplies the version, cardName, cardApplication,
                // cardNumber and cryptogram fields used below.
                var cardInfoQscd = new St35And37CardInfoQscd(keyProofRaw);
                var cryptAttributes = new List<CRYPTOAPI_BLOB>();

                // Version 0x01 i.e. 1
                byte[] integerVersionRaw = {0x02, 0x01, 0x01};

                // X509_SEQUENCE_OF_ANY expects each element to be a complete DER encoding, so
                // every blob carries its own tag and length bytes. A blob only points at its
                // unmanaged copy, so that copy must stay allocated until the final encode.
                integerVersion = Marshal.AllocHGlobal(integerVersionRaw.Length);
                Marshal.Copy(integerVersionRaw, 0, integerVersion, integerVersionRaw.Length);

                cryptAttributes.Add(new CRYPTOAPI_BLOB(integerVersion, new SizeT((uint) integerVersionRaw.Length)));

                var cardInfoQscdSerialized = new List<byte>();
                cardInfoQscdSerialized.Add(0x02); // ASN.1 ID version
                // A single length byte comes before the raw version bytes, so a two-byte version
                // {0x03, 0x05} becomes 02 02 03 05.
                cardInfoQscdSerialized.Add((byte) cardInfoQscd.version.Length);
                cardInfoQscdSerialized.AddRange(cardInfoQscd.version);

                byte[] byteVersionRaw = cardInfoQscdSerialized.ToArray();
                byteVersion = Marshal.AllocHGlobal(byteVersionRaw.Length);
                Marshal.Copy(byteVersionRaw, 0, byteVersion, byteVersionRaw.Length);

                cryptAttributes.Add(new CRYPTOAPI_BLOB(byteVersion, new SizeT((uint) byteVersionRaw.Length)));

                // Card name
                var cardInfoQscdSerializedName = new List<byte>();
                cardInfoQscdSerializedName.Add(0x0C); // UTF8 string identifier
                // The name's characters are turned into a string and written as tag 0x0C, then a
                // one-byte length, then the string's UTF-8 bytes.
                string cardName = ArrayHelper.CharArrayToString(cardInfoQscd.cardName);
                cardInfoQscdSerializedName.Add((byte) cardName.Length);
                cardInfoQscdSerializedName.AddRange(Encoding.UTF8.GetBytes(cardName));

                byte[] byteNameRaw = cardInfoQscdSerializedName.ToArray();
                stringName = Marshal.AllocHGlobal(byteNameRaw.Length);
                Marshal.Copy(byteNameRaw, 0, stringName, byteNameRaw.Length);

                cryptAttributes.Add(new CRYPTOAPI_BLOB(stringName, new SizeT((uint) byteNameRaw.Length)));

                // Card application

                var cardInfoQscdSerializedAppl = new List<byte>();
                cardInfoQscdSerializedAppl.Add(0x02); // ASN.1 ID version
                // The length is fixed at 1, so the application is always the three bytes 02 01
                // followed by cardApplication.
                cardInfoQscdSerializedAppl.Add(0x01);
                cardInfoQscdSerializedAppl.Add(cardInfoQscd.cardApplication);

                byte[] byteApplRaw = cardInfoQscdSerializedAppl.ToArray();
                // Marshal.SizeOf(byte) is 1, so this reserves exactly byteApplRaw.Length bytes,
                // which is three.
                byteAppl = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(byte)) * byteApplRaw.Length);
                Marshal.Copy(byteApplRaw, 0, byteAppl, byteApplRaw.Length);

                cryptAttributes.Add(new CRYPTOAPI_BLOB(byteAppl, new SizeT((uint) byteApplRaw.Length)));

                // Card number

                pbXData = Marshal.AllocHGlobal(cardInfoQscd.cardNumber.Length);
                // The card number is copied raw, without a tag or length; the CryptEncodeObject
                // calls below add the OCTET STRING header.
                Marshal.Copy(cardInfoQscd.cardNumber, 0, pbXData, cardInfoQscd.cardNumber.Length);

                var cryptoapiBlobXData = new CRYPTOAPI_BLOB(pbXData, new SizeT((uint) cardInfoQscd.cardNumber.Length));

                // cbEncoded is in/out. The first call, with a null output buffer, sets it to the
                // size needed. The second call fills the buffer and writes back the length it
                // actually used, and that length goes into the blob.
                uint cbEncoded = 0;

                // X509_OCTET_STRING takes a pointer to a CRYPTOAPI_BLOB structure rather than to
                // the bytes, so the blob itself is marshalled into its own allocation. That
                // structure points at pbXData, so pbXData must outlive both encode calls.
                pbXDataBlob = cryptoapiBlobXData.MarshalToPtr(allocator, out var _);

                // Encode first for getting buffer size required
                if (CryptEncodeObject(
                    CertEncodingType.X509_ASN_ENCODING,
                    SafeOID.X509_OCTET_STRING,
                    pbXDataBlob,
                    IntPtr.Zero,
                    ref cbEncoded) == false)
                {
                    // If false exit immideatly
                    int lastError = Marshal.GetLastWin32Error();
                    // A failure in either call throws a Win32Exception carrying the last Win32
                    // error; the finally block still frees whatever had been allocated by then.
                    throw new Win32Exception(lastError);
                }

                // Allocate buffer with required memory size
                pbXDataEncoded = Marshal.AllocHGlobal((int) cbEncoded);

                // Now enocde data with alocated buffer
                if (CryptEncodeObject(
                        CertEncodingType.X509_ASN_ENCODING,
                        SafeOID.X509_OCTET_STRING,
                        pbXDataBlob,
                        pbXDataEncoded,
                        ref cbEncoded) == false)
                {
                    // If false exit immideatly
                    int lastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(lastError);
                }

                // This blob points at the DER-encoded OCTET STRING rather than at the raw card
                // number, as SEQUENCE_OF_ANY requires.
                cryptAttributes.Add(new CRYPTOAPI_BLOB(pbXDataEncoded, new SizeT(cbEncoded)));

                // Cryptogram

                cbEncoded = 0;

                // The cryptogram goes through the same two-call OCTET STRING encoding as the card
                // number. cbEncoded was reset to 0 just before, so the size query starts from an
                // empty length.
                int pbSDataLength = cardInfoQscd.cryptogram.Length;

                pbSData = Marshal.AllocHGlobal(pbSDataLength);
                Marshal.Copy(cardInfoQscd.cryptogram, 0, pbSData, pbSDataLength);

                var cryptoapiBlobSData = new CRYPTOAPI_BLOB(pbSData, new SizeT((uint) pbSDataLength));

                
                pbSDataBlob = cryptoapiBlobSData.MarshalToPtr(allocator, out var _);

                // Encode first for getting buffer size required
                if (CryptEncodeObject(
                    CertEncodingType.X509_ASN_ENCODING,
                    SafeOID.X509_OCTET_STRING,
                    pbSDataBlob,
                    IntPtr.Zero,
                    ref cbEncoded) == false)
                {
                    // If false exit immideatly
                    int lastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(lastError);
                }

                // Allocate buffer with required memory size
                pbSDataEncoded = Marshal.AllocHGlobal((int) cbEncoded);

                // Now enocde data with alocated buffer
                if (CryptEncodeObject(
                        CertEncodingType.X509_ASN_ENCODING,
                        SafeOID.X509_OCTET_STRING,
                        pbSDataBlob,
                        pbSDataEncoded,
                        ref cbEncoded) == false)
                {
                    // If false exit immideatly
                    int lastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(lastError);
                }
                
                cryptAttributes.Add(new CRYPTOAPI_BLOB(pbSDataEncoded, new SizeT(cbEncoded)));

                // The blobs are packed into one contiguous unmanaged array, which is the rgValue
                // layout CRYPT_SEQUENCE_OF_ANY expects. With six elements this reserves six times
                // the blob size.
                tmpPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CRYPTOAPI_BLOB)) * cryptAttributes.Count);

                // This cursor walks the array. The IntPtr.Size branch reads and advances the
                // address with 64-bit or 32-bit arithmetic to match the process bitness.
                IntPtr tmpArrayPointer = IntPtr.Zero;
                if (IntPtr.Size == 8)
                    tmpArrayPointer = new IntPtr(tmpPointer.ToInt64());
                else
                    tmpArrayPointer = new IntPtr(tmpPointer.ToInt32());

                foreach (CRYPTOAPI_BLOB cryptAttribute in cryptAttributes)
                {
                    // fDeleteOld is false because the target memory comes fresh from AllocHGlobal
                    // and holds no earlier structure that would need releasing.
                    Marshal.StructureToPtr(cryptAttribute, tmpArrayPointer, false);

                    // Here we are manually advancing pointer by size of CRYPTOAPI_BLOB, consider this pointer as an array and by incrementing pointer we are indexing the array
                    if (IntPtr.Size == 8)
                        tmpArrayPointer = new IntPtr(tmpArrayPointer.ToInt64() + Marshal.SizeOf(cryptAttribute));
                    else
                        tmpArrayPointer = new IntPtr(tmpArrayPointer.ToInt32() + Marshal.SizeOf(cryptAttribute));
                }

                // cValue is the element count, six here, and rgValue is the start of the array.
                // The order of the list becomes the order of elements in the encoded SEQUENCE.
                var cryptSequenceAny = new CryptSequenceOfAny((uint)cryptAttributes.Count, tmpPointer);


                // The structure is copied into unmanaged memory because CryptEncodeObject takes a
                // pointer to it.
                sequenceAny = Marshal.AllocHGlobal(Marshal.SizeOf(cryptSequenceAny));
                Marshal.StructureToPtr(cryptSequenceAny, sequenceAny, false);

                // The same size-query-then-encode pattern as the octet strings now produces the
                // complete SEQUENCE in toSign.
                cbEncoded = 0;

                // Encode binary object first to obtain required memory size for allocation
                if (CryptEncodeObject(
                        CertEncodingType.X509_ASN_ENCODING,
                        SafeOID.X509_SEQUENCE_OF_ANY,
                        sequenceAny,
                        IntPtr.Zero,
                        ref cbEncoded) == false)
                {
                    int lastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(lastError);
                }

                toSign = Marshal.AllocHGlobal((int) cbEncoded);

                // Encode sequence of Crypt attributes into binary byte sequence to buffer
                if (CryptEncodeObject(
                        CertEncodingType.X509_ASN_ENCODING,
                        SafeOID.X509_SEQUENCE_OF_ANY,
                        sequenceAny,
                        toSign,
                        ref cbEncoded) == false)
                {
                    int lastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(lastError);
                }

                // Exactly cbEncoded bytes, the length written back by the second call, are copied
                // into a managed array so the result survives after finally frees toSign.
                byte[] keyProof = new byte[(int) cbEncoded];
                Marshal.Copy(toSign, keyProof, 0, (int) cbEncoded);


                return keyProof;
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged with its original stack trace, and the
                // finally block still runs.
                throw;
            }
            finally
            {
                // Freeing happens only after the result has been copied out, because the blobs and
                // the sequence structure all point into these buffers. The order of the frees does
                // not matter, since nothing reads any of them afterwards.
                if (integerVersion != IntPtr.Zero)
                    Marshal.FreeHGlobal(integerVersion);
                if (byteVersion != IntPtr.Zero)
                    Marshal.FreeHGlobal(byteVersion);
                if (stringName != IntPtr.Zero)
                    Marshal.FreeHGlobal(stringName);
                if (byteAppl != IntPtr.Zero)
                    Marshal.FreeHGlobal(byteAppl);
                if (pbXData != IntPtr.Zero)
                    Marshal.FreeHGlobal(pbXData);
                if (pbXDataBlob != IntPtr.Zero)
                    Marshal.FreeHGlobal(pbXDataBlob);
                if (pbXDataEncoded != IntPtr.Zero)
                    Marshal.FreeHGlobal(pbXDataEncoded);
                if (pbSData != IntPtr.Zero)
                    Marshal.FreeHGlobal(pbSData);
                if (pbSDataBlob != IntPtr.Zero)
                    Marshal.FreeHGlobal(pbSDataBlob);
                if (pbSDataEncoded != IntPtr.Zero)
                    Marshal.FreeHGlobal(pbSDataEncoded);
                if (sequenceAny != IntPtr.Zero)
                    Marshal.FreeHGlobal(sequenceAny);
                if (tmpPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(tmpPointer);
                if (toSign != IntPtr.Zero)
                    Marshal.FreeHGlobal(toSign);
            }
        }

        /// <summary>
        /// Produces a four-element SEQUENCE in this order: the fixed INTEGER 1, the card version as
        /// an INTEGER, then the card number and the cryptogram as OCTET STRINGs. Unlike the
        /// St35/St37 path, there is no card name or application element, and no length check runs
        /// here before parsing.
        /// </summary>
        internal static byte[] EncodeStarcos30Proof(byte[] keyProofRaw)
        {
            IntPtr integerVersion = IntPtr.Zero;
            IntPtr stringName = IntPtr.Zero;
            IntPtr pbXData = IntPtr.Zero;
            IntPtr pbXDataBlob = IntPtr.Zero;
            IntPtr pbXDataEncoded = IntPtr.Zero;
            IntPtr pbSData = IntPtr.Zero;
            IntPtr pbSDataBlob = IntPtr.Zero;
            IntPtr pbSDataEncoded = IntPtr.Zero;
            IntPtr tmpPointer = IntPtr.Zero;
            IntPtr toSign = IntPtr.Zero;
            IntPtr sequenceAny = IntPtr.Zero;

            try
            {
                // Parsing with St30CardInfoQscd supplies the version, cardNumber and cryptogram
                // fields used below.
                var cardInfoQscd = new St30CardInfoQscd(keyProofRaw);
                var cryptAttributes = new List<CRYPTOAPI_BLOB>();

                // Version 0x01 i.e. 1
                byte[] integerVersionRaw = {0x02, 0x01, 0x01};

                integerVersion = Marshal.AllocHGlobal(integerVersionRaw.Length);
                Marshal.Copy(integerVersionRaw, 0, integerVersion, integerVersionRaw.Length);

                cryptAttributes.Add(new CRYPTOAPI_BLOB(integerVersion, new SizeT((uint) integerVersionRaw.Length)));

                var cardInfoQscdSerialized = new List<byte>();
                cardInfoQscdSerialized.Add(0x02); // ASN.1 ID version
                cardInfoQscdSerialized.Add((byte) cardInfoQscd.version.Length);
                cardInfoQscdSerialized.AddRange(cardInfoQscd.version);

                byte[] byteVersionRaw = cardInfoQscdSerialized.ToArray();
                // The encoded card version INTEGER lives in the buffer named stringName, which the
                // finally block frees with the rest.
                stringName = Marshal.AllocHGlobal(byteVersionRaw.Length);
                Marshal.Copy(byteVersionRaw, 0, stringName, byteVersionRaw.Length);

                cryptAttributes.Add(new CRYPTOAPI_BLOB(stringName, new SizeT((uint) byteVersionRaw.Length)));

                // Card number

                pbXData = Marshal.AllocHGlobal(cardInfoQscd.cardNumber.Length);
                Marshal.Copy(cardInfoQscd.cardNumber, 0, pbXData, cardInfoQscd.cardNumber.Length);

                var cryptoapiBlobXData = new CRYPTOAPI_BLOB(pbXData, new SizeT((uint) cardInfoQscd.cardNumber.Length));

                uint cbEncoded = 0;

                // As in the six-element path, the card number's blob structure is marshalled
                // separately because X509_OCTET_STRING takes a pointer to the structure.
                pbXDataBlob = cryptoapiBlobXData.MarshalToPtr(allocator, out var _);

                // Encode first for getting buffer size required
                if (CryptEncodeObject(
                    CertEncodingType.X509_ASN_ENCODING,
                    SafeOID.X509_OCTET_STRING,
                    pbXDataBlob,
                    IntPtr.Zero,
                    ref cbEncoded) == false)
                {
                    // If false exit immideatly
                    int lastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(lastError);
                }

                // Allocate buffer with required memory size
                pbXDataEncoded = Marshal.AllocHGlobal((int) cbEncoded);

                // Now enocde data with alocated buffer
                if (CryptEncodeObject(
                        CertEncodingType.X509_ASN_ENCODING,
                        SafeOID.X509_OCTET_STRING,
                        pbXDataBlob,
                        pbXDataEncoded,
                        ref cbEncoded) == false)
                {
                    // If false exit immideatly
                    int lastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(lastError);
                }

                // The blob points at the encoded OCTET STRING, whose length is the cbEncoded value
                // written back by the second call.
                cryptAttributes.Add(new CRYPTOAPI_BLOB(pbXDataEncoded, new SizeT(cbEncoded)));

                // Cryptogram

                cbEncoded = 0;

                int pbSDataLength = cardInfoQscd.cryptogram.Length;

                pbSData = Marshal.AllocHGlobal(pbSDataLength);
                Marshal.Copy(cardInfoQscd.cryptogram, 0, pbSData, pbSDataLength);

                var cryptoapiBlobSData = new CRYPTOAPI_BLOB(pbSData, new SizeT((uint) pbSDataLength));

                
                // The cryptogram's blob structure is marshalled the same way, and its two encode
                // calls reuse cbEncoded after it was reset to 0.
                pbSDataBlob = cryptoapiBlobSData.MarshalToPtr(allocator, out var _);

                if (CryptEncodeObject(
                    CertEncodingType.X509_ASN_ENCODING,
                    SafeOID.X509_OCTET_STRING,
                    pbSDataBlob,
                    IntPtr.Zero,
                    ref cbEncoded) == false)
                {
                    // If false exit immideatly
                    int lastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(lastError);
                }

                // Allocate buffer with required memory size
                pbSDataEncoded = Marshal.AllocHGlobal((int) cbEncoded);

                // Now enocde data with alocated buffer
                if (CryptEncodeObject(
                        CertEncodingType.X509_ASN_ENCODING,
                        SafeOID.X509_OCTET_STRING,
                        pbSDataBlob,
                        pbSDataEncoded,
                        ref cbEncoded) == false)
                {
                    // If false exit immideatly
                    int lastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(lastError);
                }

                cryptAttributes.Add(new CRYPTOAPI_BLOB(pbSDataEncoded, new SizeT(cbEncoded)));

                // With four blobs, the contiguous array is four times the blob size.
                tmpPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CRYPTOAPI_BLOB)) * cryptAttributes.Count);

                IntPtr tmpArrayPointer = IntPtr.Zero;
                if (IntPtr.Size == 8)
                    tmpArrayPointer = new IntPtr(tmpPointer.ToInt64());
                else
                    tmpArrayPointer = new IntPtr(tmpPointer.ToInt32());

                foreach (CRYPTOAPI_BLOB cryptAttribute in cryptAttributes)
                {
                    Marshal.StructureToPtr(cryptAttribute, tmpArrayPointer, false);

                    // Here we are manually advancing pointer by size of CRYPTOAPI_BLOB, consider this pointer as an array and by incrementing pointer we are indexing the array
                    if (IntPtr.Size == 8)
                        tmpArrayPointer = new IntPtr(tmpArrayPointer.ToInt64() + Marshal.SizeOf(cryptAttribute));
                    else
                        tmpArrayPointer = new IntPtr(tmpArrayPointer.ToInt32() + Marshal.SizeOf(cryptAttribute));
                }

                // cValue is 4 here, so the encoded SEQUENCE holds the four elements in list order.
                var cryptSequenceAny = new CryptSequenceOfAny((uint)cryptAttributes.Count, tmpPointer);


                sequenceAny = Marshal.AllocHGlobal(Marshal.SizeOf(cryptSequenceAny));
                Marshal.StructureToPtr(cryptSequenceAny, sequenceAny, false);

                cbEncoded = 0;

                // Encode binary object first to obtain required memory size for allocation
                if (CryptEncodeObject(
                        CertEncodingType.X509_ASN_ENCODING,
                        SafeOID.X509_SEQUENCE_OF_ANY,
                        sequenceAny,
                        IntPtr.Zero,
                        ref cbEncoded) == false)
                {
                    int lastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(lastError);
                }

                // toSign is sized from the query call, and the second call then writes the full
                // SEQUENCE into it.
                toSign = Marshal.AllocHGlobal((int) cbEncoded);

                // Encode sequence of Crypt attributes into binary byte sequence to buffer
                if (CryptEncodeObject(
                        CertEncodingType.X509_ASN_ENCODING,
                        SafeOID.X509_SEQUENCE_OF_ANY,
                        sequenceAny,
                        toSign,
                        ref cbEncoded) == false)
                {
                    int lastError = Marshal.GetLastWin32Error();
                    throw new Win32Exception(lastError);
                }

                // The result is copied out before the finally block frees toSign and every buffer
                // its elements point into.
                byte[] keyProof = new byte[(int)cbEncoded];
                Marshal.Copy(toSign, keyProof, 0, (int)cbEncoded);


                return keyProof;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Each buffer is freed only if it was allocated, so a failure at any step releases
                // exactly what exists at that point.
                if (integerVersion != IntPtr.Zero)
                    Marshal.FreeHGlobal(integerVersion);
                if (stringName != IntPtr.Zero)
                    Marshal.FreeHGlobal(stringName);
                if (pbXData != IntPtr.Zero)
                    Marshal.FreeHGlobal(pbXData);
                if (pbXDataBlob != IntPtr.Zero)
                    Marshal.FreeHGlobal(pbXDataBlob);
                if (pbXDataEncoded != IntPtr.Zero)
                    Marshal.FreeHGlobal(pbXDataEncoded);
                if (pbSData != IntPtr.Zero)
                    Marshal.FreeHGlobal(pbSData);
                if (pbSDataBlob != IntPtr.Zero)
                    Marshal.FreeHGlobal(pbSDataBlob);
                if (pbSDataEncoded != IntPtr.Zero)
                    Marshal.FreeHGlobal(pbSDataEncoded);
                if (sequenceAny != IntPtr.Zero)
                    Marshal.FreeHGlobal(sequenceAny);
                if (tmpPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(tmpPointer);
                if (toSign != IntPtr.Zero)
                    Marshal.FreeHGlobal(toSign);
            }
        }
    }
}
