/*
 * Converts SignatureAlgorithmOid values to and from dotted OID strings in JSON. ReadJson and
 * WriteJson hold mirrored tables of the same six OID strings, so a value only round-trips if it
 * appears in both. Anything the tables don't list falls back to SHA256 in either direction.
 */
using Newtonsoft.Json;

using System;

namespace DORTELOR.NET.ZALLELIA.Enums;

internal class SignatureAlgorithmOidConverter : JsonConverter
{
    /// <summary>
    /// Returns true for every type, so the place where the converter is attached decides what it
    /// handles. In a global converter list it would be picked for every value.
    /// </summary>
    public override bool CanConvert(Type objectType)
    {
        return true;
    }

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        // The current token's value is turned into a string, and a null token gives null, which
        // lands in the default branch.
        string? value = reader.Value?.ToString();

        switch (value)
        {
            case "1.2.840.113549.1.1.10":
                return SignatureAlgorithmOid.PSS;
            case "1.2.840.113549.1.1.11":
                return SignatureAlgorithmOid.SHA256;
            case "1.2.840.113549.1.1.12":
                return SignatureAlgorithmOid.SHA384;
            case "1.2.840.113549.1.1.13":
                return SignatureAlgorithmOid.SHA512;
            case "1.2.840.10045.4.3.3":
                return SignatureAlgorithmOid.ecdsa_SHA384;
            case "1.2.840.10045.4.3.4":
                return SignatureAlgorithmOid.ecdsa_SHA512;
            // An unknown OID such as "1.2.3", or a missing one, reads as SHA256 instead of
            // failing.
            default:
                return SignatureAlgorithmOid.SHA256;
        }
    }

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        string? oid;
        // Unboxing needs a boxed SignatureAlgorithmOid, so a null value or a value of another type
        // throws here before any OID is chosen.
        switch ((SignatureAlgorithmOid)value)
        {
            case SignatureAlgorithmOid.PSS:
                oid = "1.2.840.113549.1.1.10";
                break;
            case SignatureAlgorithmOid.SHA256:
                oid = "1.2.840.113549.1.1.11";
                break;
            case SignatureAlgorithmOid.SHA384:
                oid = "1.2.840.113549.1.1.12";
                break;
            case SignatureAlgorithmOid.SHA512:
                oid = "1.2.840.113549.1.1.13";
                break;
            case SignatureAlgorithmOid.ecdsa_SHA384:
                oid = "1.2.840.10045.4.3.3";
                break;
            case SignatureAlgorithmOid.ecdsa_SHA512:
                oid = "1.2.840.10045.4.3.4";
                break;
            default:
                oid = "1.2.840.113549.1.1.11";
                break;
        }
        // Writing through the serializer emits the OID as a JSON string token.
        serializer.Serialize(writer, oid);
    }
}
