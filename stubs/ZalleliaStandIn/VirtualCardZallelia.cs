/*
 * Stand-in for the native module ZALLELIA (the Windows smart-card and CSP engine behind
 * ZALLELIA_ProcessJSON), which can't be had here. It is a subclass of ZALLELIA that keeps one
 * virtual card in memory: two providers, one reader, the card's key containers with keys made by
 * .NET's own crypto, the certificates installed on it and the module's properties. Each Method
 * is answered from that state and its input; failures throw ZALLELIAException and set GetError,
 * as the native module's error codes do. Logging callbacks are not called, and no
 * system store is touched.
 */
using System.Net;
using System.Numerics;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using DORTELOR.NET.ZALLELIA;
using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalleliaStandIn;

/// <summary>
/// ProcessJson takes one call at a time under a lock, refuses calls while uninitialized, and hands
/// the parsed IN object to the handler named by Method. A CryptographicException becomes code 2,
/// and Fail records each message for GetError. Most handlers start with Provider, which takes the
/// first provider when none is named and fails with code 3 while CardPresent is false. Keys and
/// certificates are tied only by equal public keys, so a certificate installs only after CreateKey
/// has made its container, and DeleteKeys drops the certificates of each deleted key. GetProperty
/// and SetProperty work without a card.
/// </summary>
public class VirtualCardZallelia : ZALLELIA
{
    sealed class Container
    {
        public string Name;
        public AsymmetricAlgorithm Key;
        public KeySpec Spec = KeySpec.cptSignature;
    }

    sealed record ProviderInfo(string Name, ProviderType Type, string[] Oids);

    const string Pss = "1.2.840.113549.1.1.10";
    static readonly Dictionary<string, HashAlgorithmName> SignatureOids = new()
    {
        [Pss] = HashAlgorithmName.SHA256,
        ["1.2.840.113549.1.1.11"] = HashAlgorithmName.SHA256,
        ["1.2.840.113549.1.1.12"] = HashAlgorithmName.SHA384,
        ["1.2.840.113549.1.1.13"] = HashAlgorithmName.SHA512,
        ["1.2.840.10045.4.3.2"] = HashAlgorithmName.SHA256,
        ["1.2.840.10045.4.3.3"] = HashAlgorithmName.SHA384,
        ["1.2.840.10045.4.3.4"] = HashAlgorithmName.SHA512,
    };
    static readonly string[] RsaOids = { Pss, "1.2.840.113549.1.1.11", "1.2.840.113549.1.1.12", "1.2.840.113549.1.1.13" };

    public const string ReaderName = "Virtual Reader 0";
    public const string CardName = "Virtual Card";
    public const string CardNumber = "4711000000000001";
    public const string VersionString = "1.0.0 (stand-in)";

    /// <summary>Whether the virtual card sits in the reader.</summary>
    public bool CardPresent { get; set; } = true;

    readonly object _sync = new();
    readonly List<ProviderInfo> _providers = new()
    {
        new("Microsoft Base Smart Card Crypto Provider", ProviderType.cptProvCAPICOM, RsaOids),
        new("Microsoft Smart Card Key Storage Provider", ProviderType.cptProvCNG, RsaOids.Concat(new[] { "1.2.840.10045.4.3.3", "1.2.840.10045.4.3.4" }).ToArray()),
    };
    readonly List<Container> _containers = new();
    readonly List<X509Certificate2> _certs = new();
    readonly List<X509Certificate2> _caCerts = new();
    bool _initialized;
    string _error, _language, _codePage;
    Profile _profile;
    bool _silent;

    public VirtualCardZallelia(GuiOptions guiOptions = GuiOptions.cptGuiDefault, InitOptions initOptions = InitOptions.cptInitDefault)
    {
        Initialize(guiOptions, initOptions);
    }

    protected override void Initialize(GuiOptions guidOptions = GuiOptions.cptGuiDefault, InitOptions initOptions = InitOptions.cptInitDefault)
    {
        _initialized = true;
        ResetProperties();
    }

    protected override void Uninitialize() => _initialized = false;
    public override void InitializeLogging(nint pfn, bool initSupportLibs = true) { }
    public override void UninitializeLogging() { }
    public override string GetVersionString() => VersionString;
    public override void SetProfile(Profile profile) => _profile = profile;
    public override void SetLanguage(string lang) => _language = lang;
    public override void SetCodePage(string cp) => _codePage = cp;
    public override void SetSilent(bool silent = false) => _silent = silent;
    public override string GetError() => _error;
    protected override void Free(nint data) { }

    void ResetProperties()
    {
        _error = "";
        _language = nameof(Language.cptLangDefault);
        _codePage = "65001";
        _profile = Profile.cptDefaultProfile;
        _silent = false;
    }

    ZALLELIAException Fail(int code, string message)
    {
        _error = message;
        return new ZALLELIAException(message, message, code);
    }

    public override string ProcessJson(string jsonIn)
    {
        lock (_sync)
        {
            if (!_initialized)
                throw Fail(1, "ZALLELIA is not initialized");
            var op = JObject.Parse(jsonIn);
            var i = op["IN"] as JObject ?? new JObject();
            try
            {
                JObject reply = (string)op["Method"] switch
                {
                    "CreateKey" => CreateKey(i),
                    "CreateRequest" => CreateRequest(i),
                    "CreateSign" => CreateSign(i),
                    "DeleteKeys" => DeleteKeys(i),
                    "GetCertVal" => Properties(Provider(i), FindCert((string)i["X509PEM"]), Flags(i)),
                    "GetCert" => GetCert(i),
                    "GetProperty" => GetProperty((string)i["Property"]),
                    "GetPubKeyHashContainer" => GetPubKeyHashContainer(i),
                    "GetProviders" => Providers(i, false),
                    "GetPresentCardProviders" => Providers(i, true),
                    "GetPresentCard" => GetPresentCard(i),
                    "InstallRequest" => InstallRequest(i),
                    "DeleteOldCert" => DeleteOldCert(i),
                    "SetProperty" => SetProperty(i),
                    "InstallCert" => InstallCert(i),
                    "GetContainer" => GetContainer(i),
                    var m => throw Fail(1, $"Unknown method {m}")
                };
                return reply.ToString(Formatting.None);
            }
            catch (CryptographicException e)
            {
                throw Fail(2, e.Message);
            }
        }
    }

    ProviderInfo Provider(JObject i)
    {
        var name = (string)i["ProviderName"];
        var provider = name is null ? _providers[0] : _providers.Find(p => p.Name == name) ?? throw Fail(2, $"Unknown provider {name}");
        var reader = (string)i["ReaderName"];
        if (reader is not null && reader != ReaderName)
            throw Fail(2, $"Unknown reader {reader}");
        if (!CardPresent)
            throw Fail(3, "No smart card in the reader");
        return provider;
    }

    static CertProperties Flags(JObject i) => (CertProperties)((long?)i["Property"] ?? 0);
    static bool SameKey(AsymmetricAlgorithm key, PublicKey pub) => key.ExportSubjectPublicKeyInfo().AsSpan().SequenceEqual(pub.ExportSubjectPublicKeyInfo());
    Container ContainerOf(PublicKey pub) => _containers.Find(c => SameKey(c.Key, pub));

    Container FindContainer(string name) =>
        _containers.Find(c => c.Name == name) ?? throw Fail(2, $"Key container {name} not found");

    static X509Certificate2 ParseCert(string s) => s.Contains("-----BEGIN")
        ? X509Certificate2.CreateFromPem(s)
        : X509CertificateLoader.LoadCertificate(Convert.FromBase64String(s));

    X509Certificate2 FindCert(string pemOrId)
    {
        if (string.IsNullOrEmpty(pemOrId))
            throw Fail(1, "No certificate given");
        return pemOrId.Contains("-----BEGIN") ? ParseCert(pemOrId)
            : _certs.Find(c => c.Thumbprint == pemOrId) ?? throw Fail(2, $"Certificate {pemOrId} not found");
    }

    JObject CreateKey(JObject i)
    {
        Provider(i);
        var name = (string)i["ContainerName"] ?? throw Fail(1, "No container name given");
        if (_containers.Any(c => c.Name == name))
            return new JObject();
        AsymmetricAlgorithm key = (KeyGenAlgorithm)((int?)i["KeyGenAlgorithm"] ?? 0) switch
        {
            KeyGenAlgorithm.RSA_PUB_RSA1 when (int?)i["RSAKeyLength"] is 1024 or 2048 or null => RSA.Create((int?)i["RSAKeyLength"] ?? 2048),
            KeyGenAlgorithm.ECDSA when (string)i["ECCCurveOID"] is "1.3.132.0.34" or "1.2.840.10045.3.1.7" => ECDsa.Create(ECCurve.CreateFromValue((string)i["ECCCurveOID"])),
            _ => throw Fail(1, "Unsupported key algorithm, key length or curve")
        };
        _containers.Add(new Container { Name = name, Key = key });
        return new JObject();
    }

    JObject CreateRequest(JObject i)
    {
        var p = Provider(i);
        var c = FindContainer((string)i["ContainerName"]);
        var oid = (string)i["SignatureAlgorithmOID"];
        if (oid is null || !SignatureOids.TryGetValue(oid, out var hash) || !p.Oids.Contains(oid) || oid.StartsWith("1.2.840.10045") != c.Key is ECDsa)
            throw Fail(1, $"Signature algorithm {oid} does not fit the provider or the key");
        if ((int?)i["KeySpec"] is int spec && spec != 0)
            c.Spec = (KeySpec)spec;

        var name = new X500DistinguishedNameBuilder();
        foreach (var s in i["Subject"] ?? new JArray())
            name.Add((string)s["OID"], (string)s["Data"], (System.Formats.Asn1.UniversalTagNumber)(int)s["DataType"]);
        var padding = oid == Pss || (Padding?)(int?)i["Padding"] == Padding.cptPadPSS ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1;
        var req = c.Key is RSA rsa ? new CertificateRequest(name.Build(), rsa, hash, padding) : new CertificateRequest(name.Build(), (ECDsa)c.Key, hash);

        var ext = i["Attributes"]?["RequestedExtensions"];
        if (ext?["KeyUsage"] is JObject ku)
            req.CertificateExtensions.Add(new X509KeyUsageExtension((X509KeyUsageFlags)ku["KeyUseVals"].Sum(v => (int)v), (bool)ku["Critical"]));
        if (ext?["ExtendedKeyUsage"] is JObject eku)
        {
            var oids = new OidCollection();
            foreach (var o in eku["OID"])
                oids.Add(new Oid((string)o));
            req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(oids, (bool)eku["Critical"]));
        }
        if (ext?["SubjectAlternativeName"] is JObject san)
        {
            var b = new SubjectAlternativeNameBuilder();
            foreach (var g in san["GeneralName"])
            {
                var data = (string)g["Data"];
                switch ((OpenSslGeneralNameType)(int)g["Type"])
                {
                    case OpenSslGeneralNameType.GEN_EMAIL: b.AddEmailAddress(data); break;
                    case OpenSslGeneralNameType.GEN_DNS: b.AddDnsName(data); break;
                    case OpenSslGeneralNameType.GEN_URI: b.AddUri(new Uri(data)); break;
                    case OpenSslGeneralNameType.GEN_IPADD: b.AddIpAddress(IPAddress.Parse(data)); break;
                    case OpenSslGeneralNameType.GEN_OTHERNAME when (string)g["OID"] == "1.3.6.1.4.1.311.20.2.3": b.AddUserPrincipalName(data); break;
                    default: throw Fail(1, $"Unsupported general name type {g["Type"]}");
                }
            }
            req.CertificateExtensions.Add(b.Build((bool)san["Critical"]));
        }
        req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, false));
        return new JObject { ["PKCS10PEM"] = req.CreateSigningRequestPem() };
    }

    JObject InstallRequest(JObject i)
    {
        Provider(i);
        var pem = (string)i["PKCS10PEM"] ?? throw Fail(1, "No request given");
        var req = CertificateRequest.LoadSigningRequestPem(pem, HashAlgorithmName.SHA256, CertificateRequestLoadOptions.UnsafeLoadCertificateExtensions);
        if (ContainerOf(req.PublicKey) is null)
            throw Fail(2, "No key container on the card holds the request's key");
        return new JObject();
    }

    JObject InstallCert(JObject i)
    {
        Provider(i);
        var cert = ParseCert((string)i["X509PEM"] ?? throw Fail(1, "No certificate given"));
        if (ContainerOf(cert.PublicKey) is null)
            throw Fail(2, "No key container on the card holds the certificate's key");
        if (!_certs.Any(x => x.Thumbprint == cert.Thumbprint))
            _certs.Add(cert);
        foreach (var ca in (i["CaCMF"] ?? new JArray()).Concat(i["CaICF"] ?? new JArray()))
            _caCerts.Add(ParseCert((string)ca));
        return new JObject();
    }

    JObject CreateSign(JObject i)
    {
        Provider(i);
        var cert = FindCert((string)i["X509PEM"]);
        var c = ContainerOf(cert.PublicKey) ?? throw Fail(2, "The signing certificate's key is not on the card");
        var data = (string)i["Data"] ?? "";
        var bytes = (bool?)i["Base64"] == true ? Convert.FromBase64String(data) : Encoding.UTF8.GetBytes(data);
        var signer = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, cert, c.Key);
        if (c.Key is RSA && (Padding?)(int?)i["Padding"] == Padding.cptPadPSS)
            signer.SignaturePadding = RSASignaturePadding.Pss;
        var cms = new SignedCms(new ContentInfo(bytes));
        cms.ComputeSignature(signer);
        return new JObject { ["CmsSignature"] = Convert.ToBase64String(cms.Encode()) };
    }

    JObject DeleteKeys(JObject i)
    {
        Provider(i);
        foreach (var name in i["ContainerName"] ?? new JArray())
        {
            var c = FindContainer((string)name);
            _certs.RemoveAll(x => SameKey(c.Key, x.PublicKey));
            _containers.Remove(c);
        }
        return new JObject();
    }

    JObject DeleteOldCert(JObject i)
    {
        Provider(i);
        var now = DateTime.Now;
        // Old: expired, or replaced by a later certificate of the same subject.
        var old = _certs.Where(c => c.NotAfter < now || _certs.Any(n => n.Subject == c.Subject && n.NotBefore > c.NotBefore)).ToList();
        _certs.RemoveAll(old.Contains);
        return new JObject { ["Deleted"] = old.Count };
    }

    JObject GetCert(JObject i)
    {
        var p = Provider(i);
        var certs = (int?)i["Index"] is int index
            ? new List<X509Certificate2> { _certs.ElementAtOrDefault(index) ?? throw Fail(2, $"No certificate at index {index}") }
            : _certs.ToList();
        if (certs.Count == 0)
            throw Fail(2, "No certificate on the card");
        var cas = (i["CaX509PEM"] ?? new JArray()).Select(t => ParseCert((string)t)).ToList();
        if (cas.Count > 0)
            certs = certs.SelectMany(c => Chain(c, cas)).ToList();

        var idString = (bool?)i["IdString"] == true;
        var flags = Flags(i);
        var items = certs.Select(c =>
        {
            var o = idString ? new JObject { ["IdString"] = c.Thumbprint } : new JObject { ["X509PEM"] = c.ExportCertificatePem() };
            if (flags != CertProperties.None)
                o["Property"] = Properties(p, c, flags);
            return o;
        }).ToList();
        return items.Count == 1 ? items[0] : new JObject { ["Certs"] = new JArray(items) };
    }

    IEnumerable<X509Certificate2> Chain(X509Certificate2 cert, List<X509Certificate2> cas)
    {
        using var chain = new X509Chain();
        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
        chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
        chain.ChainPolicy.CustomTrustStore.AddRange(cas.Concat(_caCerts).ToArray());
        chain.Build(cert);
        return chain.ChainElements.Select(e => e.Certificate).ToList();
    }

    JObject GetPubKeyHashContainer(JObject i)
    {
        Provider(i);
        var c = FindContainer((string)i["ContainerName"]);
        if ((int?)i["KeySpec"] is int spec && spec != 0 && (KeySpec)spec != c.Spec)
            throw Fail(2, $"Key container {c.Name} holds no {(KeySpec)spec} key");
        var o = new JObject
        {
            ["Hash"] = Convert.ToHexString(SHA1.HashData(c.Key.ExportSubjectPublicKeyInfo())),
            ["Property"] = (long)Flags(i)
        };
        if (_certs.Find(x => SameKey(c.Key, x.PublicKey)) is { } cert)
            o["X509PEM"] = cert.ExportCertificatePem();
        return new JObject { ["Hashes"] = new JArray(o) };
    }

    JObject Providers(JObject i, bool present)
    {
        var types = i["ProviderType"]?.Select(t => (ProviderType)(int)t).ToList();
        var oids = i["SignatureAlgorithmOID"]?.Select(t => (string)t).ToList();
        if (types?.Contains(ProviderType.cptProvCAPICOM) == true && oids?.Count > 0)
            throw Fail(1, "SignatureAlgorithmOID must be empty for CAPICOM providers");
        var list = _providers.Where(p => (types is null || types.Count == 0 || types.Contains(p.Type)) && (oids is null || oids.All(p.Oids.Contains)));
        if (present && !CardPresent)
            list = Enumerable.Empty<ProviderInfo>();
        return new JObject
        {
            ["Provider"] = new JArray(list.Select(p => present
                ? new JObject { ["ProviderName"] = p.Name, ["ProviderType"] = (int)p.Type, ["ReaderName"] = ReaderName, ["CardName"] = CardName, ["CardNumber"] = CardNumber, ["ContainerCount"] = _containers.Count }
                : new JObject { ["ProviderName"] = p.Name, ["ProviderType"] = (int)p.Type }))
        };
    }

    JObject GetPresentCard(JObject i)
    {
        if (!CardPresent)
            return new JObject();
        var p = Provider(i);
        return new JObject { ["ReaderName"] = ReaderName, ["CardName"] = CardName, ["CardNumber"] = CardNumber, ["ProviderName"] = p.Name };
    }

    JObject GetContainer(JObject i)
    {
        Provider(i);
        var index = (int?)i["Index"] ?? 0;
        return index >= 0 && index < _containers.Count ? new JObject { ["ContainerName"] = _containers[index].Name } : new JObject();
    }

    JObject GetProperty(string name) => name switch
    {
        "Error" => new JObject { [name] = _error },
        "GUILanguage" => new JObject { [name] = _language },
        "Version" => new JObject { [name] = VersionString },
        "CodePage" => new JObject { [name] = _codePage },
        "SecureStoreVersion" => new JObject { [name] = "1" },
        "Profile" => new JObject { [name] = (int)_profile },
        "Silent" => new JObject { [name] = _silent },
        _ => throw Fail(1, $"Unknown property {name}")
    };

    JObject SetProperty(JObject i)
    {
        if ((bool?)i["Reset"] == true)
        {
            ResetProperties();
            return new JObject();
        }
        if (i["Error"] is JToken error)
            _error = (string)error;
        if (i["GUILanguage"] is JToken lang)
            _language = ((Language)(int)lang).ToString();
        if (i["Profile"] is JToken profile)
            _profile = (Profile)(int)profile;
        if (i["Silent"] is JToken silent)
            _silent = (bool)silent;
        if (i["CodePage"] is JToken cp)
            _codePage = (string)cp;
        return new JObject();
    }

    /// <summary>
    /// The certificate's computed properties, each under its name in <see cref="CertProperties"/>,
    /// limited to the flags asked for; the ones this stand-in can't tell are left out.
    /// </summary>
    JObject Properties(ProviderInfo p, X509Certificate2 cert, CertProperties flags)
    {
        var c = ContainerOf(cert.PublicKey);
        var now = DateTime.Now;
        var sigOid = cert.SignatureAlgorithm.Value;
        var all = new Dictionary<string, JToken>
        {
            ["AUTHORITY_KEYID"] = cert.Extensions.OfType<X509AuthorityKeyIdentifierExtension>().FirstOrDefault()?.KeyIdentifier is { } aki ? Convert.ToHexString(aki.Span) : null,
            ["CONTAINER_NAME"] = c?.Name,
            ["DAYS_FROM_NOTBEFORE"] = ((int)(now - cert.NotBefore).TotalDays).ToString(),
            ["DAYS_TO_NOTAFTER"] = ((int)(cert.NotAfter - now).TotalDays).ToString(),
            ["DN"] = cert.Subject,
            ["DORTELOR_CARDNUMBER"] = _certs.Any(x => x.Thumbprint == cert.Thumbprint) ? CardNumber : null,
            ["KEYLENGTH"] = cert.PublicKey.GetRSAPublicKey()?.KeySize.ToString() ?? cert.PublicKey.GetECDsaPublicKey()?.KeySize.ToString(),
            ["KEY_SPEC"] = c is null ? null : (int)c.Spec,
            ["KEY_USAGE"] = cert.Extensions.OfType<X509KeyUsageExtension>().FirstOrDefault() is { } ku ? (int)ku.KeyUsages : null,
            ["PROVIDER_NAME"] = c is null ? null : p.Name,
            ["PROVIDER_TYPE"] = c is null ? null : (int)p.Type,
            ["SIGNATURE_ALG_OID"] = sigOid,
            ["SIGNATURE_ALG_HASH_OID"] = SignatureOids.TryGetValue(sigOid, out var hash) ? CryptoConfig.MapNameToOID(hash.Name) : null,
            ["SN_DEC"] = new BigInteger(cert.GetSerialNumber(), isUnsigned: true).ToString(),
            ["SN_HEX"] = cert.SerialNumber,
            ["SUBJECT_KEYID"] = cert.Extensions.OfType<X509SubjectKeyIdentifierExtension>().FirstOrDefault()?.SubjectKeyIdentifier,
            ["TIMEVALID"] = now >= cert.NotBefore && now <= cert.NotAfter ? "1" : "0",
        };
        foreach (var (name, local) in new[] { ("NOT_AFTER", cert.NotAfter), ("NOT_BEFORE", cert.NotBefore) })
        {
            var utc = local.ToUniversalTime();
            all[name] = utc.ToString("yyyy-MM-dd HH:mm:ss");
            all[name + "_LOCALTIME"] = local.ToString("yyyy-MM-dd HH:mm:ss");
            all[name + "_LONGDATE"] = utc.ToLongDateString();
            all[name + "_LONGDATE_LOCALTIME"] = local.ToLongDateString();
            all[name + "_SHORTDATE"] = utc.ToShortDateString();
            all[name + "_SHORTDATE_LOCALTIME"] = local.ToShortDateString();
        }
        var result = new JObject();
        foreach (var (name, value) in all)
            if (value is not null && flags.HasFlag(Enum.Parse<CertProperties>(name)))
                result[name] = value;
        var xml = new XElement("Certificate", result.Properties().Select(x => new XElement(x.Name, (string)x.Value))).ToString();
        if (flags.HasFlag(CertProperties.TO_XML))
            result["TO_XML"] = xml;
        if (flags.HasFlag(CertProperties.TO_XML_IN_BASE64))
            result["TO_XML_IN_BASE64"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(xml));
        return result;
    }
}
