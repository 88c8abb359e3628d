/*
 * Runs the card jobs of SecureStoreCrypto and MinidriverCrypto, and the factory that picks between
 * them, against a StandInCard set up for each test from a configuration text. Each using block
 * gives a card whose file store the tests fill with Put and inspect with Get. A job's effect is
 * checked by the file it writes, such as c0.req for the first container or c1.cert2 for the
 * second.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DalneVo.Exceptions;
using DalneVo.Minidriver;
using DalneVo.SecureStoreCsp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalneVo.Tests
{
    // The jobs of both ISCardCrypto implementations, run on the stand-in card.
    public class CryptoJobTests
    {
        /// <summary>
        /// The unchecked cast keeps the bit pattern, since the value does not fit in a positive
        /// int; it is compared with a Win32Exception's NativeErrorCode.
        /// </summary>
        private const int NteNotFound = unchecked((int)0x80090011);

        [Fact]
        public void Factory_PicksTheSecureStoreCspWhenInstalled_AndNeedsAProviderType()
        {
            using (new StandInCard())
            {
                // The default configuration lists SecureStoreCSP, so the factory returns that
                // implementation and keeps the reader name it was given.
                var crypto = ISCardCryptoFactory.GetInstance(ProviderType.PROV_RSA_FULL, "Reader B");
                Assert.IsType<SecureStoreCrypto>(crypto);
                Assert.Equal("Reader B", crypto.ReaderName);
                // A null provider type is rejected outright.
                Assert.Throws<ArgumentNullException>(() => ISCardCryptoFactory.GetInstance(null, null));
            }
        }

        [Fact]
        public void Factory_WithoutASupportedProvider_ThrowsNoProviderFound()
        {
            // any vendor minidriver file where DalneVo looks is moved aside for the test and put back after it
            var minidrivers = new[] { "", "_64", "d", "d_64" }.Select(s => Environment.SystemDirectory + "\\DORTELORSecureStoreMinidriver" + s + ".dll")
                .Where(File.Exists).ToList();
            // Moved aside so none of these files is found during the test; the finally block moves
            // them back even if the assertion fails.
            minidrivers.ForEach(f => File.Move(f, f + ".aside"));
            try
            {
                // The default configuration with its CSP line removed leaves no supported
                // provider.
                using (new StandInCard(StandInCard.Default.Replace("csp=1:SecureStoreCSP\n", "")))
                    Assert.Throws<NoProviderFoundException>(() => ISCardCryptoFactory.GetInstance(ProviderType.PROV_RSA_FULL));
            }
            finally
            {
                minidrivers.ForEach(f => File.Move(f + ".aside", f));
            }
        }

        [Fact]
        public async Task GetCardNumber_ChoosesTheCardsReader()
        {
            using (new StandInCard())
            {
                ISCardCrypto csp = new SecureStoreCrypto(ProviderType.PROV_RSA_FULL);
                Assert.Equal(StandInCard.Number, await csp.GetCardNumberAsync());
                // No reader was given, so the card's reader is recorded once the card number has
                // been read.
                Assert.Equal(StandInCard.CardReader, csp.ReaderName);

                // two readers: the minidriver path asks the reader dialog
                ISCardCrypto minidriver = new MinidriverCrypto();
                Assert.Equal(StandInCard.Number, minidriver.GetCardNumber());
                Assert.Equal(StandInCard.CardReader, minidriver.ReaderName);
            }
        }

        [Fact]
        public void SecureStore_WithoutAReader_ThrowsNoReaderFound()
        {
            // A configuration with a CSP but no reader line leaves no reader to use.
            using (new StandInCard("csp=1:SecureStoreCSP\n"))
                Assert.Throws<NoReaderFoundException>(() => new SecureStoreCrypto(ProviderType.PROV_RSA_FULL).GetKeyContainers());
        }

        [Fact]
        public async Task GetAllProviders_GivesCspTypesOrKspIndexes()
        {
            using (new StandInCard())
            {
                var csps = await new SecureStoreCrypto(ProviderType.PROV_RSA_FULL).GetAllProvidersAsync();
                Assert.Equal(new[] { "SecureStoreCSP", "Other CSP" }, csps.Keys);
                // CSP entries map names to provider type, 1 for both here, while KSP entries map
                // names to their index.
                Assert.All(csps.Values, type => Assert.Equal(1, type));

                var ksps = new MinidriverCrypto().GetAllProviders();
                Assert.Equal(0, ksps["Microsoft Smart Card Key Storage Provider"]);
            }
        }

        [Fact]
        public async Task GetKeyContainers_ListsTheCardsContainers()
        {
            using (new StandInCard())
            {
                Assert.Equal(new[] { "first", "second" }, await new SecureStoreCrypto(ProviderType.PROV_RSA_FULL).GetKeyContainersAsync());
                // Given a reader directly, the minidriver lists the same containers.
                Assert.Equal(new[] { "first", "second" }, new MinidriverCrypto("Reader B").GetKeyContainers());
            }

            using (new StandInCard(StandInCard.Default.Replace("container=12:first\ncontainer=2:second\n", "")))
                Assert.Null(new SecureStoreCrypto(ProviderType.PROV_RSA_FULL).GetKeyContainers());
        }

        [Fact]
        public async Task GetKeyContainersCertificates_ReadsTheCertificateOfEachKey()
        {
            using (var card = new StandInCard())
            {
                // This is the second container's certificate file, which the job reads back; the
                // first container has none, so its result is null.
                card.Put("c1.cert2", StandInCard.Holder);
                ISCardCrypto crypto = new MinidriverCrypto();
                var certificates = await crypto.GetKeyContainersCertificatesAsync("second");
                Assert.Equal("CN=Stand-in card holder", Assert.Single(certificates).Subject);
                Assert.Null(crypto.GetKeyContainersCertificates("first"));
            }
        }

        [Fact]
        public async Task GetCertificatesWithoutPrivateKey_CollectsEveryContainer()
        {
            using (var card = new StandInCard())
            {
                card.Put("c0.cert1", StandInCard.Holder);
                card.Put("c1.cert2", StandInCard.Holder);
                // Both implementations count one certificate from each of the two containers.
                Assert.Equal(2, (await new SecureStoreCrypto(ProviderType.PROV_RSA_FULL).GetCertificatesWithoutPrivateKeyAsync()).Count);
                Assert.Equal(2, new MinidriverCrypto().GetCertificatesWithoutPrivateKey().Count);
            }
        }

        [Fact]
        public async Task SecureStore_RequestRoundTrip()
        {
            using (var card = new StandInCard())
            {
                ISCardCrypto crypto = new SecureStoreCrypto(ProviderType.PROV_RSA_FULL);
                // No c0.req exists yet, so the export returns null.
                Assert.Null(crypto.ExportRequest("first", KeySpec.AT_SIGNATURE));
                Assert.True(await crypto.ImportRequestAsync("MIIBrequest", "first", KeySpec.AT_SIGNATURE));
                // The request text is stored as its UTF-8 bytes in the first container's file.
                Assert.Equal("MIIBrequest", Encoding.UTF8.GetString(card.Get("c0.req")));
                Assert.Equal("MIIBrequest", Encoding.UTF8.GetString(await crypto.ExportRequestAsync("first", KeySpec.AT_SIGNATURE)));
            }
        }

        [Fact]
        public void Minidriver_RequestRoundTrip()
        {
            using (var card = new StandInCard())
            {
                ISCardCrypto crypto = new MinidriverCrypto("Reader B");
                Assert.True(crypto.ImportRequest("MIIBrequest", "second", KeySpec.AT_SIGNATURE));
                Assert.Equal("MIIBrequest", Encoding.UTF8.GetString(card.Get("c1.req")));
                Assert.Equal("MIIBrequest", Encoding.UTF8.GetString(crypto.ExportRequest("second", KeySpec.AT_SIGNATURE)));
                // The minidriver path reports a missing container with PInvoke's Win32Exception,
                // not the System.ComponentModel one that the CSP path uses.
                Assert.Throws<PInvoke.Win32Exception>(() => crypto.ExportRequest("missing", KeySpec.AT_SIGNATURE));
            }
        }

        [Fact]
        public async Task SecureStore_ImportCert_ImportsTheIssuerOnlyWhenTheCardLacksIt()
        {
            using (var card = new StandInCard())
            {
                ISCardCrypto crypto = new SecureStoreCrypto(ProviderType.PROV_RSA_FULL);
                var error = Assert.Throws<Win32Exception>(() => crypto.ImportCert("first", StandInCard.Holder, KeySpec.AT_SIGNATURE));
                // Without an issuer, the CSP path fails with NteNotFound.
                Assert.Equal(NteNotFound, error.NativeErrorCode);

                Assert.True(await crypto.ImportCertAsync("first", StandInCard.Holder, KeySpec.AT_SIGNATURE, StandInCard.Issuer));
                // Given the issuer, the job writes it to root and writes the holder certificate to
                // c0.cert2, the file an AT_SIGNATURE import uses.
                Assert.Equal(StandInCard.Issuer, card.Get("root"));
                Assert.Equal(StandInCard.Holder, card.Get("c0.cert2"));
            }
        }

        [Fact]
        public void Minidriver_ImportCert_ImportsTheIssuerOnlyWhenTheCardLacksIt()
        {
            using (var card = new StandInCard())
            {
                ISCardCrypto crypto = new MinidriverCrypto();
                Assert.Throws<PInvoke.Win32Exception>(() => crypto.ImportCert("second", StandInCard.Holder, KeySpec.AT_SIGNATURE));
                // The failed import leaves no certificate file behind.
                Assert.Null(card.Get("c1.cert2"));

                Assert.True(crypto.ImportCert("second", StandInCard.Holder, KeySpec.AT_SIGNATURE, StandInCard.Issuer));
                Assert.Equal(StandInCard.Issuer, card.Get("root"));
                Assert.Equal(StandInCard.Holder, card.Get("c1.cert2"));
            }
        }

        [Fact]
        public void SetDefaultSignatureKeyType_WritesItToTheCard()
        {
            using (var card = new StandInCard())
            {
                Assert.True(new MinidriverCrypto().SetDefaultSignatureKeyType(DefaultSignatureKeyType.ESign));
                // ESign is stored as the single byte 2 in sigkeytype.
                Assert.Equal(new byte[] { 2 }, card.Get("sigkeytype"));
            }
        }
    }
}
