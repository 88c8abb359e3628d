/*
 * X.509 key usage flags. DecipherOnly is 0x8000, outside the low byte that holds the other eight
 * flags.
 */
namespace DORTELOR.NET.ZALLELIA.Enums;

/// <summary>
/// X.509 key usage bits
/// </summary>
[Flags]
public enum KeyUsage
{
    None = 0,
    EncipherOnly = 0x01,
    CrlSign = 0x02,
    KeyCertSign = 0x04,
    KeyAgreement = 0x08,
    DataEncipherment = 0x10,
    KeyEncipherment = 0x20,
    NonRepudiation = 0x40,
    DigitalSignature = 0x80,
    DecipherOnly = 0x8000
}
