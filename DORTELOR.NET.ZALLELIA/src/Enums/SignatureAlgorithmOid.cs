using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Enums;

/// <summary>
/// Signature algorithms, written and read as their OID strings by <see cref="SignatureAlgorithmOidConverter"/>
/// </summary>
[JsonConverter(typeof(SignatureAlgorithmOidConverter))]
public enum SignatureAlgorithmOid
{
    PSS,
    SHA256,
    SHA384,
    SHA512,
    ecdsa_SHA384,
    ecdsa_SHA512
}
