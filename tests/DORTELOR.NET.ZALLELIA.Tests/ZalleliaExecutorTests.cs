/*
 * Exercises ZalleliaExecutor end to end against a VirtualCardZallelia, with a fresh card and
 * executor for each test and a static test CA that signs the requests the executor produces. The
 * helpers chain the usual flow: create a key in a container, build a PKCS#10 request for it, issue
 * a certificate from the CA and install it with the CA certificate. After that, signing and
 * certificate queries are checked with the .NET crypto types. A subclass that returns a fixed
 * reply checks how the executor parses results without any card.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using DORTELOR.NET.ZALLELIA.Builders.Get;
using DORTELOR.NET.ZALLELIA.Builders.Other;
using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Exceptions;
using DORTELOR.NET.ZALLELIA.Models;
using DORTELOR.NET.ZALLELIA.Operations;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;
using ZalleliaStandIn;

namespace DORTELOR.NET.ZALLELIA.Tests;

public class ZalleliaExecutorTests : IDisposable
{
    const string Capi = "Microsoft Base Smart Card Crypto Provider";
    const string Cng = "Microsoft Smart Card Key Storage Provider";
    /// <summary>
    /// Static, so one CA key and certificate serve every test in the class while each test gets its
    /// own card.
    /// </summary>
    static readonly RSA CaKey = RSA.Create(2048);
    static readonly X509Certificate2 Ca = MakeCa();

    static X509Certificate2 MakeCa()
    {
        var req = new CertificateRequest("CN=Test CA", CaKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        // Marks the certificate as a CA with no path length limit, in a critical extension, so it
        // can act as issuer.
        req.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        return req.CreateSelfSigned(DateTimeOffset.Now.AddDays(-10), DateTimeOffset.Now.AddYears(5));
    }

    readonly VirtualCardZallelia _card = new();
    readonly ZalleliaExecutor _executor;

    /// <summary>
    /// xUnit builds a new instance per test, so each test starts with an empty card, and Dispose
    /// releases it afterwards.
    /// </summary>
    public ZalleliaExecutorTests() => _executor = new ZalleliaExecutor(NullLogger<ZalleliaExecutor>.Instance, _card);
    public void Dispose() => _card.Dispose();

    /// <summary>
    /// The extensions ask for an email subject alternative name, one extended key usage, and
    /// critical DigitalSignature plus NonRepudiation key usage. Later tests read these same values
    /// back from the request and from the issued certificate.
    /// </summary>
    static CreateRequestData RequestData(string container, SignatureAlgorithmOid oid = SignatureAlgorithmOid.SHA256, string provider = Capi, string cn = "Test User") => new()
    {
        ProviderName = provider, ContainerName = container, KeySpec = KeySpec.cptSignature, SignatureAlgorithmOID = oid,
        Subject = new() { new("2.5.4.3", cn, OpenSslDataType.V_ASN1_UTF8STRING) },
        Attributes = new(RequestedExtensions: new(
            new Builders.Other.SubjectAlternativeNameBuilder().AddGeneralName(new(OpenSslGeneralNameType.GEN_EMAIL, "user@example.org", OpenSslDataType.V_ASN1_IA5STRING)).Build(),
            new ExtendedKeyUsageBuilder().AddOid("1.3.6.1.5.5.7.3.4").Build(),
            new KeyUsageBuilder().SetCritical(true).AddKeyUsage(KeyUsage.DigitalSignature).AddKeyUsage(KeyUsage.NonRepudiation).Build()))
    };

    string NewRequest(string container, SignatureAlgorithmOid oid = SignatureAlgorithmOid.SHA256, string cn = "Test User")
    {
        // The key is always a 2048-bit RSA key under the CAPI provider, and the request goes to
        // the same provider; the ECDSA test creates its key directly instead.
        _executor.CreateKey(new CreateKeyData { ProviderName = Capi, ContainerName = container, KeyGenAlgorithm = KeyGenAlgorithm.RSA_PUB_RSA1, RSAKeyLength = 2048 });
        return _executor.CreateRequest(RequestData(container, oid, cn: cn));
    }

    /// <summary>
    /// Signs the request with the CA, valid from daysBack days ago for a year, with a random 8-byte
    /// serial. UnsafeLoadCertificateExtensions copies the requested extensions into the
    /// certificate, which is where GetCertVal later finds KEY_USAGE.
    /// </summary>
    static string Issue(string pkcs10, int daysBack = 1) =>
        CertificateRequest.LoadSigningRequestPem(pkcs10, HashAlgorithmName.SHA256, CertificateRequestLoadOptions.UnsafeLoadCertificateExtensions, RSASignaturePadding.Pkcs1)
            .Create(Ca, DateTimeOffset.Now.AddDays(-daysBack), DateTimeOffset.Now.AddYears(1), RandomNumberGenerator.GetBytes(8)).ExportCertificatePem();

    string InstallNew(string container, string cn = "Test User")
    {
        var pem = Issue(NewRequest(container, cn: cn));
        _executor.InstallCert(new InstallCertDataBuilder().SetProviderName(Capi).SetX509Pem(pem).AddCaCmf(Ca.ExportCertificatePem()).Build());
        return pem;
    }

    [Fact]
    public void Initialize_is_refused_off_Windows_and_needs_a_logger()
    {
        Assert.Throws<ZALLELIAExceptionFromNet>(() => ZALLELIA.Initialize(null));
        // With a logger the null check passes and the call fails as not supported, the outcome
        // this test expects off Windows; neither attempt sets Instance.
        Assert.Throws<NotSupportedException>(() => ZALLELIA.Initialize(NullLogger<ZALLELIA>.Instance));
        Assert.Null(ZALLELIA.Instance);
    }

    [Fact]
    public void Dispose_uninitializes_the_module()
    {
        _card.Dispose();
        var e = Assert.Throws<ZALLELIAException>(() => _executor.GetProviders());
        // The exception carries the module's own error text, so after the card is disposed it
        // matches whatever GetError reports.
        Assert.Equal(_card.GetError(), e.ZalleliaErrorMessage);
    }

    [Fact]
    public async Task SetProperty_values_are_read_back_and_Reset_restores_defaults()
    {
        var data = new SetPropertyDataBuilder().SetLanguage(Language.cptLangEnglish).SetCodePage("1251").Build();
        data.Error = "operator note";
        await _executor.SetPropertyAsync(data);
        var props = _executor.GetProperties();
        Assert.Equal(("operator note", Language.cptLangEnglish, "1251"), (props.Error, props.GuiLanguage, props.CodePage));

        _executor.Reset();
        props = _executor.GetProperties();
        // Reset brings Error back to empty and the language to its default; the code page is not
        // checked after reset.
        Assert.Equal(("", Language.cptLangDefault), (props.Error, props.GuiLanguage));
    }

    [Fact]
    public void CreateRequest_gives_a_signed_PKCS10_with_the_asked_algorithm_and_extensions()
    {
        var pem = NewRequest("k1", SignatureAlgorithmOid.SHA384, "Jana Novak");
        var req = CertificateRequest.LoadSigningRequestPem(pem, HashAlgorithmName.SHA384, CertificateRequestLoadOptions.UnsafeLoadCertificateExtensions);
        Assert.Equal("CN=Jana Novak", req.SubjectName.Name);
        Assert.Equal("1.2.840.113549.1.1.12", SignatureOid(pem));
        var ku = req.CertificateExtensions.OfType<X509KeyUsageExtension>().Single();
        Assert.Equal(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.NonRepudiation, ku.KeyUsages);
        Assert.Equal("1.3.6.1.5.5.7.3.4", req.CertificateExtensions.OfType<X509EnhancedKeyUsageExtension>().Single().EnhancedKeyUsages[0].Value);
        // An IA5String's bytes are plain ASCII in DER, so the email address appears verbatim in
        // the extension's raw bytes.
        Assert.Contains("user@example.org", Encoding.ASCII.GetString(req.CertificateExtensions.OfType<X509SubjectAlternativeNameExtension>().Single().RawData));
    }

    // The signatureAlgorithm that follows certificationRequestInfo in the request.
    static string SignatureOid(string pkcs10)
    {
        // PemEncoding.Find gives the range of the base64 body, which is sliced out and decoded to
        // DER.
        var der = Convert.FromBase64String(pkcs10[PemEncoding.Find(pkcs10).Base64Data]);
        var reader = new System.Formats.Asn1.AsnReader(der, System.Formats.Asn1.AsnEncodingRules.DER).ReadSequence();
        // Skips the whole certificationRequestInfo element, so the reader sits on the
        // AlgorithmIdentifier sequence, whose first element is the OID.
        reader.ReadEncodedValue();
        return reader.ReadSequence().ReadObjectIdentifier();
    }

    [Fact]
    public void CreateRequest_for_an_ECDSA_key_signs_with_the_ECDSA_OID()
    {
        _executor.CreateKey(new CreateKeyData { ProviderName = Cng, ContainerName = "ec", KeyGenAlgorithm = KeyGenAlgorithm.ECDSA, ECCCurveOID = "1.3.132.0.34" });
        var pem = _executor.CreateRequest(RequestData("ec", SignatureAlgorithmOid.ecdsa_SHA384, Cng));
        Assert.Equal("1.2.840.10045.4.3.3", SignatureOid(pem));
        // The key was made under the CNG provider, and asking for the same container through the
        // CAPI provider fails.
        Assert.Throws<ZALLELIAException>(() => _executor.CreateRequest(RequestData("ec", SignatureAlgorithmOid.ecdsa_SHA384, Capi)));
    }

    [Fact]
    public void InstallRequest_takes_only_a_request_for_a_key_on_the_card()
    {
        _executor.InstallRequest(new InstallRequestDataBuilder().SetProviderName(Capi).SetPkcs10Pem(NewRequest("k1")).Build());
        using var foreign = RSA.Create(2048);
        // This request is signed by a key made in memory rather than on the card, so the executor
        // has to refuse it.
        var pem = new CertificateRequest("CN=Other", foreign, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSigningRequestPem();
        Assert.Throws<ZALLELIAException>(() => _executor.InstallRequest(new InstallRequestDataBuilder().SetProviderName(Capi).SetPkcs10Pem(pem).Build()));
    }

    [Fact]
    public void CreateSign_gives_a_CMS_signature_over_base64_data()
    {
        var pem = InstallNew("k1");
        var cms = _executor.CreateSign(new CreateSignData { ProviderName = Capi, SigningCertificatePem = pem, Data = Convert.ToBase64String(new byte[] { 1, 2, 3 }), DataInBase64 = true });
        var signed = new SignedCms();
        signed.Decode(Convert.FromBase64String(cms));
        // Passing true verifies only the signature, without building a certificate chain.
        signed.CheckSignature(true);
        // The content is embedded in the CMS and equals the decoded bytes, not the base64 text.
        Assert.Equal(new byte[] { 1, 2, 3 }, signed.ContentInfo.Content);
        Assert.Equal(X509Certificate2.CreateFromPem(pem).Thumbprint, signed.SignerInfos[0].Certificate.Thumbprint);
    }

    [Fact]
    public void GetCert_returns_all_certificates_or_the_one_at_an_index()
    {
        InstallNew("k1", "First");
        var second = X509Certificate2.CreateFromPem(InstallNew("k2", "Second"));
        // With no index and no properties, GetCert returns every installed certificate.
        Assert.Equal(2, _executor.GetCert(new GetCertDataBuilder().Build()).Count);

        var one = _executor.GetCert(new GetCertDataBuilder().SetIndex(1).AddProperty(CertProperties.DN).Build());
        var cert = Assert.Single(one);
        Assert.Equal("CN=Second", cert.Properties.DN);
        // Index 1 is the second certificate installed, so positions follow install order here.
        Assert.Equal(second.ExportCertificatePem(), cert.X509Pem);
    }

    [Fact]
    public void GetCertVal_reads_the_certificate_fields()
    {
        var pem = InstallNew("k1");
        var val = _executor.GetCertVal(new GetCertValDataBuilder().SetProviderName(Capi).SetX509Pem(pem).AddProperty(CertProperties.All).Build());
        var cert = X509Certificate2.CreateFromPem(pem);
        // The serial number is compared with .NET's hex form, and the key length comes back as the
        // string "2048".
        Assert.Equal((cert.Subject, cert.SerialNumber, "k1", "2048"), (val.DN, val.SN_HEX, val.CONTAINER_NAME, val.KEYLENGTH));
        // These key usage flags exist only because Issue copied the requested extensions into the
        // certificate.
        Assert.Equal(KeyUsage.DigitalSignature | KeyUsage.NonRepudiation, val.KEY_USAGE);
        Assert.Equal((SignatureAlgorithmOid.SHA256, KeySpec.cptSignature), (val.SIGNATURE_ALG_OID, val.KEY_SPEC));
    }

    [Fact]
    public void GetPubKeyHashContainer_hashes_the_containers_public_key()
    {
        var req = CertificateRequest.LoadSigningRequestPem(NewRequest("k1"), HashAlgorithmName.SHA256);
        var hash = Assert.Single(_executor.GetPubKeyHashContainer(new GetPubKeyHashContainerDataBuilder().SetProviderName(Capi).SetContainerName("k1").Build()));
        // The expected hash is SHA-1 over the DER SubjectPublicKeyInfo, in the uppercase hex that
        // Convert.ToHexString writes.
        Assert.Equal(Convert.ToHexString(SHA1.HashData(req.PublicKey.ExportSubjectPublicKeyInfo())), hash.Hash);
        // No certificate is installed for k1, so only the hash is returned.
        Assert.Null(hash.X509Pem);
    }

    [Fact]
    public async Task GetProviders_filters_and_refuses_an_empty_list()
    {
        // Filtering by this signature OID leaves only the CNG provider; without a filter, both
        // providers are listed.
        var cng = _executor.GetProviders(new GetProvidersDataBuilder().AddSupportedCypherAlgorithmOid("1.2.840.10045.4.3.3").Build());
        Assert.Equal((Cng, ProviderType.cptProvCNG), (Assert.Single(cng).Name, cng[0].Type));
        Assert.Equal(2, _executor.GetProviders().Count);
        // A filter that nothing matches is an error, not an empty list.
        var e = await Assert.ThrowsAsync<ZALLELIAExceptionFromNet>(() => _executor.GetProvidersAsync(
            new GetProvidersDataBuilder().AddProviderType(ProviderType.cptProvCNG).AddSupportedCypherAlgorithmOid("1.2.3.4").Build()));
        Assert.Equal("No providers found!", e.Message);
    }

    [Fact]
    public void Present_card_and_its_providers_are_found_only_with_a_card_in()
    {
        NewRequest("k1");
        var provider = _executor.GetPresentCardProviders(new GetPresentCardProvidersDataBuilder().AddProviderType(ProviderType.cptProvCAPICOM).Build()).Single();
        // The one container counted is the key that NewRequest created.
        Assert.Equal((Capi, VirtualCardZallelia.ReaderName, 1), (provider.Name, provider.ReaderName, provider.ContainerCount));
        var card = _executor.GetPresentCard(new GetPresentCardDataBuilder().SetProviderName(Capi).Build());
        Assert.Equal((VirtualCardZallelia.CardName, VirtualCardZallelia.CardNumber), (card.CardName, card.CardNumber));

        // Pulling the card makes both queries throw instead of returning empty results.
        _card.CardPresent = false;
        Assert.Throws<ZALLELIAExceptionFromNet>(() => _executor.GetPresentCardProviders());
        Assert.Throws<ZALLELIAExceptionFromNet>(() => _executor.GetPresentCard(new GetPresentCardDataBuilder().SetProviderName(Capi).Build()));
    }

    [Fact]
    public async Task DeleteOldCert_returns_how_many_replaced_certificates_went()
    {
        var key = NewRequest("k1");
        foreach (var days in new[] { 3, 1 })
            _executor.InstallCert(new InstallCertDataBuilder().SetX509Pem(Issue(key, days)).Build());
        // One of the two certificates for the key is deleted, leaving a single one.
        Assert.Equal(1, await _executor.DeleteOldCertAsync(new DeleteOldCertData { ProviderName = Capi }));
        Assert.Single(_executor.GetCert(new GetCertDataBuilder().Build()));
    }

    [Fact]
    public void GetContainer_names_containers_by_index_until_DeleteKeys_removes_them()
    {
        NewRequest("k1");
        NewRequest("k2");
        var at = (int i) => new GetContainerDataBuilder().SetIndex(i).SetProviderName(Capi).Build();
        // Indexes follow creation order, so index 1 names k2.
        Assert.Equal("k2", _executor.GetContainer(at(1)));

        _executor.DeleteKeys(new DeleteKeysData { ProviderName = Capi, ContainersNames = new() { "k1", "k2" } });
        var e = Assert.Throws<ZALLELIAExceptionFromNet>(() => _executor.GetContainer(at(0)));
        // With both containers deleted, index 0 yields no name, and the executor reports an
        // invalid result.
        Assert.Equal("Invalid result of operation GetContainer!", e.Message);
    }

    /// <summary>
    /// Passes a null card and returns a fixed reply from ProcessOperation, so only the executor's
    /// parsing of replies runs.
    /// </summary>
    sealed class CannedExecutor(string reply) : ZalleliaExecutor(NullLogger<ZalleliaExecutor>.Instance, null)
    {
        protected override string ProcessOperation<T>(OperationBase<T> operation) => reply;
    }

    [Theory]
    [InlineData("", "Invalid result of operation CreateRequest!")]
    [InlineData("{}", "Invalid result of operation CreateRequest!")]
    [InlineData("{\"PKCS10PEM\":\"\"}", "No request has been found in ICAPKI's response")]
    public void Empty_replies_are_refused(string reply, string message)
    {
        // An empty reply and an empty object are both invalid results; a reply whose PKCS10PEM
        // field is empty gets the no-request message instead.
        var e = Assert.Throws<ZALLELIAExceptionFromNet>(() => new CannedExecutor(reply).CreateRequest(new CreateRequestData()));
        Assert.Equal(message, e.Message);
    }

    [Fact]
    public void DeleteOldCert_refuses_a_reply_without_a_count()
    {
        // A Deleted value that is not a number is refused.
        Assert.Throws<ZALLELIAExceptionFromNet>(() => new CannedExecutor("{\"Deleted\":\"many\"}").DeleteOldCert(new DeleteOldCertData()));
    }
}
