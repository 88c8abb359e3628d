using DORTELOR.NET.ZALLELIA.Enums;

using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

public sealed class DeleteOldCertOperation : OperationBase<DeleteOldCertData>
{
    public DeleteOldCertOperation(DeleteOldCertData data) : base("DeleteOldCert", data)
    {
    }
}

[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public sealed class DeleteOldCertData
{
    public Profile Profile { get; set; }

    /// <summary>
    /// Provider name of the provider where the certificate resides.
    /// </summary>
    public string? ProviderName { get; set; }

    /// <summary>
    /// Smartcard reader name where the key container of corresponding old certificate was created.
    /// </summary>
    public string? ReaderName { get; set; }

    public DeleteOldCertOperations Operation { get; set; }

    /// <summary>
    /// If provided the depending on supported languages that can be set in the lib the method will return alerts
    /// messages in the specified language. If the specified language is not supported or not provided, the method
    /// will return message in the default language set. If language not set - default one is used.
    /// </summary>
    public Language GuiLanguage { get; set; }
}
