/*
 * Checks GetCardInfoQSCD against proofs written into a StandInCard folder as c0.proof. With the
 * flag false, both SecureStoreCrypto and MinidriverCrypto must return the stored bytes unchanged.
 * With the flag true, SecureStoreCrypto must return a DER SEQUENCE whose fields depend on the
 * second raw byte. Each expected encoding is built by hand with Der, so the tests spell out the
 * exact layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DalneVo.Exceptions;
using DalneVo.Minidriver;
using DalneVo.SecureStoreCsp;
using Xunit;

namespace DalneVo.Tests
{
    // GetCardInfoQSCD: the raw key-origin proof, and its DER encoding per card version.
    public class KeyProofTests
    {
        private static readonly byte[] CardNo = Encoding.ASCII.GetBytes(StandInCard.Number);

        /// <summary>
        /// Builds one DER TLV with a single length byte, the short form, so it fits only contents
        /// under 128 bytes; the largest content here, the 3.7 sequence, is 88 bytes (7+10+3+18+50).
        /// </summary>
        private static byte[] Der(byte tag, IEnumerable<byte> content)
        {
            var bytes = content.ToArray();
            return new[] { tag, (byte)bytes.Length }.Concat(bytes).ToArray();
        }

        /// <summary>
        /// Gives a recognisable non-zero pattern: Cryptogram(3) is {3, 6, 9}.
        /// </summary>
        private static byte[] Cryptogram(int length) => Enumerable.Range(1, length).Select(i => (byte)(i * 3)).ToArray();

        [Fact]
        public async System.Threading.Tasks.Task Raw_IsTheCardsProof()
        {
            using (var card = new StandInCard())
            {
                var proof = new byte[] { 42, 2 }.Concat(Cryptogram(50)).ToArray();
                card.Put("c0.proof", proof);
                Assert.Equal(proof, new SecureStoreCrypto(ProviderType.PROV_RSA_FULL).GetCardInfoQSCD(false, "first", KeySpec.AT_SIGNATURE));
                Assert.Equal(proof, await new MinidriverCrypto().GetCardInfoQSCDAsync(false, "first", KeySpec.AT_SIGNATURE));
            }
        }

        [Fact]
        public void Encoded_Starcos30_HoldsVersionCardNumberAndCryptogram()
        {
            var cryptogram = Cryptogram(40);
            var raw = new byte[] { 42, 1 }.Concat(CardNo).Concat(cryptogram).ToArray();
            // Two INTEGERs come first: the value 1, then the raw header bytes 42,1 kept as a
            // two-byte value. The card number and the cryptogram follow as OCTET STRINGs.
            var expected = Der(0x30, new byte[] { 2, 1, 1, 2, 2, 42, 1 }.Concat(Der(4, CardNo)).Concat(Der(4, cryptogram)));

            Assert.Equal(expected, Encode(raw));
        }

        [Theory]
        [InlineData(2, "Card 3.5", 16)]
        [InlineData(3, "Card 3.7", 48)]
        public void Encoded_Starcos35And37_AlsoHoldNameAndApplication(byte version, string name, int cryptogramLength)
        {
            var cryptogram = Cryptogram(cryptogramLength);
            var nameField = new byte[24];
            Encoding.ASCII.GetBytes(name).CopyTo(nameField, 0);
            // Raw layout for these versions: two header bytes, a 24-byte name field padded with
            // zeros, one byte (7 here), the card number, then the cryptogram.
            var raw = new byte[] { 42, version }.Concat(nameField).Concat(new byte[] { 7 }).Concat(CardNo).Concat(cryptogram).ToArray();
            // The zero padding is dropped, so only the name's own bytes go into the UTF8String
            // (tag 0x0C), and the single byte becomes INTEGER {2, 1, 7}.
            var expected = Der(0x30, new byte[] { 2, 1, 1, 2, 2, 42, version }
                .Concat(Der(0x0C, Encoding.UTF8.GetBytes(name))).Concat(new byte[] { 2, 1, 7 })
                .Concat(Der(4, CardNo)).Concat(Der(4, cryptogram)));

            Assert.Equal(expected, Encode(raw));
        }

        [Fact]
        public void Encoded_RejectsShortAndUnknownProofs()
        {
            // The name field, the byte and the card number take 41 bytes, so 60 bytes leave 19 for
            // the cryptogram, fewer than the 48 of the valid 3.7 case above.
            var shortStarcos37 = new byte[] { 42, 3 }.Concat(new byte[60]).ToArray();
            Assert.Throws<KeyProofBadFormatException>(() => Encode(shortStarcos37));
            // An unknown second byte (9) is refused with ArgumentOutOfRangeException, not with the
            // format exception.
            Assert.Throws<ArgumentOutOfRangeException>(() => Encode(new byte[] { 42, 9 }.Concat(new byte[60]).ToArray()));
        }

        /// <summary>
        /// Only the SecureStoreCrypto path is used for encoding, and the card folder is removed
        /// before the result is compared.
        /// </summary>
        private static byte[] Encode(byte[] raw)
        {
            using (var card = new StandInCard())
            {
                card.Put("c0.proof", raw);
                return new SecureStoreCrypto(ProviderType.PROV_RSA_FULL).GetCardInfoQSCD(true, "first", KeySpec.AT_SIGNATURE);
            }
        }
    }
}
