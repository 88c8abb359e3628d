/*
 * Bit flags that pick which computed certificate properties to return. The enum is based on long
 * because its 34 flags use bits 0 to 33, beyond the 32 bits of an int.
 */
namespace DORTELOR.NET.ZALLELIA.Enums;

/// <summary>
/// Computed certificate properties to return, one flag for each field of <see cref="Models.PropertyModel"/>
/// </summary>
[Flags]
public enum CertProperties : long
{
    None = 0,
    AUTHORITY_KEYID = 1L << 0,
    CERT_INTERCON = 1L << 1,
    CERT_POLICIES = 1L << 2,
    CERT_QCSTATEMENS = 1L << 3,
    CONTAINER_NAME = 1L << 4,
    DAYS_FROM_NOTBEFORE = 1L << 5,
    DAYS_TO_NOTAFTER = 1L << 6,
    DN = 1L << 7,
    DORTELOR_CARDNUMBER = 1L << 8,
    KEYLENGTH = 1L << 9,
    KEY_SPEC = 1L << 10,
    KEY_USAGE = 1L << 11,
    NOT_AFTER = 1L << 12,
    NOT_AFTER_LOCALTIME = 1L << 13,
    NOT_AFTER_LONGDATE = 1L << 14,
    NOT_AFTER_LONGDATE_LOCALTIME = 1L << 15,
    NOT_AFTER_SHORTDATE = 1L << 16,
    NOT_AFTER_SHORTDATE_LOCALTIME = 1L << 17,
    NOT_BEFORE = 1L << 18,
    NOT_BEFORE_LOCALTIME = 1L << 19,
    NOT_BEFORE_LONGDATE = 1L << 20,
    NOT_BEFORE_LONGDATE_LOCALTIME = 1L << 21,
    NOT_BEFORE_SHORTDATE = 1L << 22,
    NOT_BEFORE_SHORTDATE_LOCALTIME = 1L << 23,
    PROVIDER_NAME = 1L << 24,
    PROVIDER_TYPE = 1L << 25,
    SIGNATURE_ALG_OID = 1L << 26,
    SIGNATURE_ALG_HASH_OID = 1L << 27,
    SN_DEC = 1L << 28,
    SN_HEX = 1L << 29,
    SUBJECT_KEYID = 1L << 30,
    TIMEVALID = 1L << 31,
    /// <summary>
    /// The L suffix matters: an int 1 &lt;&lt; 32 gives 1, because int shifts use only the low five
    /// bits of the count, and that would clash with AUTHORITY_KEYID.
    /// </summary>
    TO_XML = 1L << 32,
    TO_XML_IN_BASE64 = 1L << 33,
    /// <summary>
    /// (1L &lt;&lt; 34) - 1 sets exactly bits 0 to 33, so All holds every flag above; a flag at bit
    /// 34 needs this bound raised.
    /// </summary>
    All = (1L << 34) - 1
}
