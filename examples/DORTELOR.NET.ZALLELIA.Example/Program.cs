// Does the host's part for the ZALLELIA wrapper: it starts the module (off Windows the wrapper refuses,
// so the flow runs on the virtual-card stand-in), then drives ZalleliaExecutor through a card's life:
// providers, card, key, request, a certificate issued by a throw-away CA, read-back, signature, delete.
// Usage: DORTELOR.NET.ZALLELIA.Example [container] [common name] [text to sign]
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using DORTELOR.NET.ZALLELIA;
using DORTELOR.NET.ZALLELIA.Builders.Get;
using DORTELOR.NET.ZALLELIA.Builders.Other;
using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Models;
using DORTELOR.NET.ZALLELIA.Operations;
using Microsoft.Extensions.Logging;
using ZalleliaStandIn;

// Positional arguments, each with a default, so the example runs with none. The container name is
// reused for key creation, the request, the public-key-hash lookup and the final key deletion.
string container = args.Length > 0 ? args[0] : "example-key";
string cn = args.Length > 1 ? args[1] : "Example User";
string text = args.Length > 2 ? args[2] : "document to sign";

// Only Warning and above reach the console, so routine log lines from the module and executor stay
// hidden and the Console.WriteLine lines show the flow.
using var loggerFactory = LoggerFactory.Create(b => b.AddSimpleConsole().SetMinimumLevel(LogLevel.Warning));
ZALLELIA zallelia;
// Only NotSupportedException from Initialize switches to VirtualCardZallelia and lets the rest
// run. Any other exception ends the program here.
try
{
    zallelia = ZALLELIA.Initialize(loggerFactory.CreateLogger<ZALLELIA>());
}
catch (NotSupportedException e)
{
    Console.WriteLine($"ZALLELIA.Initialize: {e.Message} Using the virtual-card stand-in.");
    zallelia = new VirtualCardZallelia();
}
// Disposes whichever instance was chosen, after the keys are deleted at the end of the block.
using (zallelia)
{
    // The language is passed as the enum member's name, produced by nameof, not as its numeric
    // value.
    zallelia.SetLanguage(nameof(Language.cptLangEnglish));
    zallelia.SetCodePage("1252");
    Console.WriteLine("Version: " + zallelia.GetVersionString());
    var executor = new ZalleliaExecutor(loggerFactory.CreateLogger<ZalleliaExecutor>(), zallelia);

    foreach (var p in executor.GetProviders())
        Console.WriteLine($"Provider: {p.Name} ({p.Type})");
    // Takes the first provider of the CAPICOM type that reports a present card. Indexing [0]
    // throws if the filtered result is empty, which stops the flow before any key is made.
    var provider = executor.GetPresentCardProviders(new GetPresentCardProvidersDataBuilder().AddProviderType(ProviderType.cptProvCAPICOM).Build())[0];
    // The card is looked up through the chosen provider's name. Its ReaderName then picks the
    // reader for CreateKey and CreateRequest.
    var card = executor.GetPresentCard(new GetPresentCardDataBuilder().SetProviderName(provider.Name).Build());
    Console.WriteLine($"Card: {card.CardName} #{card.CardNumber} in {card.ReaderName}");

    executor.CreateKey(new CreateKeyData { ProviderName = provider.Name, ReaderName = card.ReaderName, ContainerName = container, KeyGenAlgorithm = KeyGenAlgorithm.RSA_PUB_RSA1, RSAKeyLength = 2048 });
    Console.WriteLine("Container 0: " + executor.GetContainer(new GetContainerDataBuilder().SetIndex(0).SetProviderName(provider.Name).Build()));

    // The request is made for the key in the container just created. The returned PKCS#10 is PEM
    // text, which is why it can be printed, installed and later parsed by LoadSigningRequestPem.
    var pkcs10 = executor.CreateRequest(new CreateRequestData
    {
        ProviderName = provider.Name, ReaderName = card.ReaderName, ContainerName = container,
        KeySpec = KeySpec.cptSignature, SignatureAlgorithmOID = SignatureAlgorithmOid.SHA256,
        Subject = new() { new("2.5.4.3", cn, OpenSslDataType.V_ASN1_UTF8STRING), new("2.5.4.6", "CZ", OpenSslDataType.V_ASN1_PRINTABLESTRING) },
        Attributes = new(RequestedExtensions: new(
            new DORTELOR.NET.ZALLELIA.Builders.Other.SubjectAlternativeNameBuilder().AddGeneralName(new(OpenSslGeneralNameType.GEN_EMAIL, "user@example.org", OpenSslDataType.V_ASN1_IA5STRING)).Build(),
            new ExtendedKeyUsageBuilder().AddOid("1.3.6.1.5.5.7.3.2").Build(),
            new KeyUsageBuilder().SetCritical(true).AddKeyUsage(KeyUsage.DigitalSignature).AddKeyUsage(KeyUsage.NonRepudiation).Build()))
    });
    Console.WriteLine(pkcs10);
    // The request is installed before any certificate, and InstallCert follows only after the CA
    // has signed it.
    executor.InstallRequest(new InstallRequestDataBuilder().SetProviderName(provider.Name).SetPkcs10Pem(pkcs10).Build());

    // The registration desk's CA issues the certificate; here a throw-away CA made on the spot.
    using var caKey = RSA.Create(2048);
    var caReq = new CertificateRequest("CN=Example CA", caKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    // The extension marks the CA certificate as a certificate authority with no path-length limit
    // and as critical, so it can act as the issuer passed to Create below.
    caReq.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
    // The CA is valid from a day back to five years ahead. Create below throws if the leaf's
    // window (now minus 5 minutes to one year ahead) does not fit inside it.
    using var ca = caReq.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(5));
    // UnsafeLoadCertificateExtensions carries the requested extensions from the CSR into the
    // issued certificate; without it the loaded request has none. The 8 random bytes become the
    // serial number.
    var issued = CertificateRequest.LoadSigningRequestPem(pkcs10, HashAlgorithmName.SHA256, CertificateRequestLoadOptions.UnsafeLoadCertificateExtensions, RSASignaturePadding.Pkcs1)
        .Create(ca, DateTimeOffset.Now.AddMinutes(-5), DateTimeOffset.Now.AddYears(1), RandomNumberGenerator.GetBytes(8));
    // Installs the issued certificate together with the CA certificate, both as PEM.
    executor.InstallCert(new InstallCertDataBuilder().SetProviderName(provider.Name).SetX509Pem(issued.ExportCertificatePem()).AddCaCmf(ca.ExportCertificatePem()).Build());

    // Only the DN and SN_HEX properties are asked for, and those are what is printed.
    // certs[0].X509Pem then feeds GetCertVal and CreateSign.
    var certs = executor.GetCert(new GetCertDataBuilder().SetProviderName(provider.Name).SetIndex(0).AddProperty(CertProperties.DN, CertProperties.SN_HEX).Build());
    Console.WriteLine($"GetCert: {certs.Count} certificate(s), DN {certs[0].Properties.DN}, SN {certs[0].Properties.SN_HEX}");
    var val = executor.GetCertVal(new GetCertValDataBuilder().SetProviderName(provider.Name).SetX509Pem(certs[0].X509Pem).AddProperty(CertProperties.All).Build());
    Console.WriteLine($"GetCertVal: container {val.CONTAINER_NAME}, key {val.KEYLENGTH} bits, usage {val.KEY_USAGE}, algorithm {val.SIGNATURE_ALG_OID}, valid until {val.NOT_AFTER}");
    var hash = executor.GetPubKeyHashContainer(new GetPubKeyHashContainerDataBuilder().SetProviderName(provider.Name).SetContainerName(container).Build())[0];
    // A non-null X509Pem on the hash entry shows that the installed certificate was matched to the
    // container's key.
    Console.WriteLine($"Public key hash: {hash.Hash}, certificate installed: {hash.X509Pem is not null}");

    var cms = executor.CreateSign(new CreateSignData { ProviderName = provider.Name, SigningCertificatePem = certs[0].X509Pem, Data = text });
    // Math.Min keeps the range valid when the base64 string is shorter than 60 characters.
    Console.WriteLine($"CMS signature ({cms.Length} base64 chars): {cms[..Math.Min(60, cms.Length)]}...");

    // Changes language and code page through the executor. GetProperties then reads them back
    // before Reset.
    executor.SetProperty(new SetPropertyDataBuilder().SetLanguage(Language.cptLangDefault).SetCodePage("1251").Build());
    var props = executor.GetProperties();
    Console.WriteLine($"Properties: language {props.GuiLanguage}, code page {props.CodePage}, version {props.Version}, secure store {props.SecureStoreVersion}");
    executor.Reset();

    Console.WriteLine("DeleteOldCert: " + executor.DeleteOldCert(new DeleteOldCertData { ProviderName = provider.Name }) + " deleted");
    executor.DeleteKeys(new DeleteKeysData { ProviderName = provider.Name, ContainersNames = new() { container } });
    // This GetPresentCardProviders call passes no filter data and reads the container count of the
    // first provider returned, after the deletion.
    Console.WriteLine("Keys deleted; providers with the card now report " + executor.GetPresentCardProviders()[0].ContainerCount + " container(s)");
}
