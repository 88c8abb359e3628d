using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Models;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

/// <summary>
/// This method generates a Cryptographic Message Syntax / Certificate Management Message Format (CMS/CMF) based certificate constructed from a CreateRequest data structure.
/// </summary>
public sealed class CreateRequestOperation : OperationBase<CreateRequestData>
{
    public CreateRequestOperation(CreateRequestData data) : base("CreateRequest", data)
    {
    }
}

[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public sealed class CreateRequestData
{
    /// <summary>
    /// Provider name where the key is located.
    /// </summary>
    public string? ProviderName { get; set; }

    /// <summary>
    /// Smartcard reader name where the key is located. To create request on a smart card without specifying the smart card reader name, use ZALLELIA_GetPresentCard function to get the reader name.
    /// </summary>
    public string? ReaderName { get; set; }

    /// <summary>
    /// The container name of the key that were generated previously.
    /// </summary>
    public string? ContainerName { get; set; }

    /// <summary>
    /// Specifies which key to create request for. Having been specified cptKeyExchange or cptSignature thw other raw or hex value is expected.
    /// </summary>
    public KeySpec KeySpec { get; set; }

    /// <summary>
    /// Specifies the signature algorithm oid to be used. Valid only when KeySpec is cptSignature.
    /// <para>
    /// Supported OIDs from <see cref="SignatureAlgorithmOid"/> enum
    /// </para>
    /// </summary>
    public SignatureAlgorithmOid SignatureAlgorithmOID { get; set; }

    /// <summary>
    /// Specifies the padding to use in the signature operation. Valid only for key generation of RSA type. When not specified, cptPadPKCS1 is used.
    /// </summary>
    public Padding? Padding { get; set; }

    /// <summary>
    /// Specifies a list of subjects name to be included in the request.
    /// </summary>
    public List<SubjectModel> Subject { get; set; }

    /// <summary>
    /// Specifies which attributes to be added in the CMS requests. When not specified, none of attribute will be included.
    /// </summary>
    public AttributeModel? Attributes { get; set; }
}
