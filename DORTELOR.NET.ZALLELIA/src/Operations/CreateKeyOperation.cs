using DORTELOR.NET.ZALLELIA.Enums;

using Newtonsoft.Json;

using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

/// <summary>
/// This method creates a key in the specified keystore or smartcard. For two subsequent execution of the method with the same input, ZALLELIA will not create another key container of the same name.
/// </summary>
public sealed class CreateKeyOperation : OperationBase<CreateKeyData>
{
    public CreateKeyOperation(CreateKeyData data) : base("CreateKey", data)
    {

    }
}
[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public sealed class CreateKeyData
{
    /// <summary>
    /// Provider name where the key is created. Supported provider types: Microsoft Base Smart Card Crypto Provider.
    /// </summary>
    [JsonProperty]
    public string? ProviderName { get; set; }

    /// <summary>
    /// Smartcard reader name where the key is created.
    /// </summary>
    [JsonProperty]
    public string? ReaderName { get; set; }

    /// <summary>
    /// The container name of the generated key.
    /// </summary>
    [JsonProperty]
    public string? ContainerName { get; set; }

    /// <summary>
    /// Specifies the algorithm that is to be used to generate the keys.
    /// </summary>
    [JsonProperty]
    public KeyGenAlgorithm KeyGenAlgorithm { get; set; }

    /// <summary>
    /// The length in bits for the generated key. Valid only when cryptography algorithm is RSA_PUB_RSA1. Supported RSA key length: 1024, 2048
    /// </summary>
    [JsonProperty]
    public int? RSAKeyLength { get; set; }

    /// <summary>
    /// ECC Curve OID. Valid only when cryptography algorithm is ECDSA. Supported ECC curve OIDs: 1.3.132.0.34 for P-384, 1.2.840.10045.3.1.7 for P-256.
    /// </summary>
    [JsonProperty]
    public string? ECCCurveOID { get; set; }

    [JsonProperty]
    public KeyGenFlag KeyGenFlag { get; set; }
}
