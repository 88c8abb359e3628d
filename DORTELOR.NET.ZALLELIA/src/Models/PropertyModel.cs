/*
 * Carries one certificate's reported properties as a single positional record, so the JSON reader
 * fills it through the constructor and the writer emits the same names back. Each JsonProperty
 * attribute fixes the wire name, so renaming a member in C# leaves the JSON unchanged. Dates, day
 * counts, key length and serial numbers stay as text, and nothing here parses or checks them.
 */
using DORTELOR.NET.ZALLELIA.Enums;
using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models;

#nullable enable


/// <summary>
/// Newtonsoft.Json builds this record by matching JSON names to constructor parameters. A field
/// missing from the input arrives as null, or as zero for PROVIDER_TYPE and the enums, despite the
/// non-null annotations, because the nullable context is not enforced at run time. The default
/// settings read KEY_SPEC, KEY_USAGE and SIGNATURE_ALG_OID from either a number or a member name,
/// and an unknown name makes deserialization throw.
/// </summary>
public sealed record PropertyModel(
        [property: JsonProperty("AUTHORITY_KEYID")] string AUTHORITY_KEYID,
        [property: JsonProperty("CERT_INTERCON")] CertInterconModel CERT_INTERCON,
        [property: JsonProperty("CERT_POLICIES")] string CERT_POLICIES,
        [property: JsonProperty("CERT_QCSTATEMENS")] string CERT_QCSTATEMENS,
        [property: JsonProperty("CONTAINER_NAME")] string CONTAINER_NAME,
        [property: JsonProperty("DAYS_FROM_NOTBEFORE")] string DAYS_FROM_NOTBEFORE,
        [property: JsonProperty("DAYS_TO_NOTAFTER")] string DAYS_TO_NOTAFTER,
        [property: JsonProperty("DN")] string DN,
        [property: JsonProperty("DORTELOR_CARDNUMBER")] string DORTELOR_CARDNUMBER,
        [property: JsonProperty("KEYLENGTH")] string KEYLENGTH,
        [property: JsonProperty("KEY_SPEC")] KeySpec KEY_SPEC,
        [property: JsonProperty("KEY_USAGE")] KeyUsage KEY_USAGE,
        [property: JsonProperty("NOT_AFTER")] string NOT_AFTER,
        [property: JsonProperty("NOT_AFTER_LOCALTIME")] string NOT_AFTER_LOCALTIME,
        [property: JsonProperty("NOT_AFTER_LONGDATE")] string NOT_AFTER_LONGDATE,
        [property: JsonProperty("NOT_AFTER_LONGDATE_LOCALTIME")] string NOT_AFTER_LONGDATE_LOCALTIME,
        [property: JsonProperty("NOT_AFTER_SHORTDATE")] string NOT_AFTER_SHORTDATE,
        [property: JsonProperty("NOT_AFTER_SHORTDATE_LOCALTIME")] string NOT_AFTER_SHORTDATE_LOCALTIME,
        [property: JsonProperty("NOT_BEFORE")] string NOT_BEFORE,
        [property: JsonProperty("NOT_BEFORE_LOCALTIME")] string NOT_BEFORE_LOCALTIME,
        [property: JsonProperty("NOT_BEFORE_LONGDATE")] string NOT_BEFORE_LONGDATE,
        [property: JsonProperty("NOT_BEFORE_LONGDATE_LOCALTIME")] string NOT_BEFORE_LONGDATE_LOCALTIME,
        [property: JsonProperty("NOT_BEFORE_SHORTDATE")] string NOT_BEFORE_SHORTDATE,
        [property: JsonProperty("NOT_BEFORE_SHORTDATE_LOCALTIME")] string NOT_BEFORE_SHORTDATE_LOCALTIME,
        [property: JsonProperty("PROVIDER_NAME")] string PROVIDER_NAME,
        [property: JsonProperty("PROVIDER_TYPE")] int PROVIDER_TYPE,
        [property: JsonProperty("SIGNATURE_ALG_OID")] SignatureAlgorithmOid SIGNATURE_ALG_OID,
        [property: JsonProperty("SIGNATURE_ALG_HASH_OID")] string SIGNATURE_ALG_HASH_OID,
        [property: JsonProperty("SN_DEC")] string SN_DEC,
        [property: JsonProperty("SN_HEX")] string SN_HEX,
        [property: JsonProperty("SUBJECT_KEYID")] string SUBJECT_KEYID,
        [property: JsonProperty("TIMEVALID")] string TIMEVALID,
        [property: JsonProperty("TO_XML")] string TO_XML,
        [property: JsonProperty("TO_XML_IN_BASE64")] string TO_XML_IN_BASE64
    );
