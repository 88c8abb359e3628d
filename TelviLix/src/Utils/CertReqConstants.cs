/*
 * Holds shared constants for building certificate requests: standard X.520 subject attribute OIDs,
 * X.509 key-usage bit flags, extended-key-usage OIDs, a subject-alternative-name type number and
 * two attribute name strings.
 */
using System;

namespace TelviLix.Utils
{
    public class CertReqConstants
    {
        // Subject Certificate attributes
        public const string Oid_Title = "2.5.4.12";
        public const string Oid_GivenName = "2.5.4.42";
        public const string Oid_Surname = "2.5.4.4";
        public const string Oid_CommonName = "2.5.4.3";
        public const string Oid_SerialNumber = "2.5.4.5";
        public const string Oid_Initials = "2.5.4.43";
        public const string Oid_CountryName = "2.5.4.6";
        public const string Oid_LocalityName = "2.5.4.7";
        public const string Oid_StateOrProvinceName = "2.5.4.8";
        public const string Oid_StreetAddress = "2.5.4.9";
        public const string Oid_PostalCode = "2.5.4.17";
        public const string Oid_OrganizationName = "2.5.4.10";
        public const string Oid_OrganizationUnitName = "2.5.4.11";
        public const string Oid_OrganizationIdentifier = "2.5.4.97";

        // KU
        public const int KU_DigitalSignature = 0x80; //0b10000000;
        public const int KU_NonRepudiation = 0x40;   //0b01000000;
        public const int KU_KeyEncipherment = 0x20;  //0b00100000;
        public const int KU_DataEncipherment = 0x10; //0b00010000;
        public const int KU_KeyAgreement = 0x8;      //0b00001000;
        public const int KU_KeyCertSign = 0x4;       //0b00000100;
        public const int KU_CrlSign = 0x2;           //0b00000010;
        public const int KU_EncipherOnly = 0x1;      //0b00000001;
        /// <summary>
        /// DecipherOnly is the ninth KeyUsage bit, the high bit of a second byte, hence 0x8000
        /// rather than 0x100.
        /// </summary>
        public const int KU_DecipherOnly = 0x8000;   //0b1000000000000000;

        // EKU
        public const String EKUOid_EmailProtection = "1.3.6.1.5.5.7.3.4";
        public const String EKUOid_DocumentSigning = "1.3.6.1.4.1.311.10.3.12";

        // SAN
        public const Int32 SAN_Email = 1;

        // Manager attributes
        public const String Man_CnAuthority = "OPRÁVNENIE";
        public const String Man_Mandant = "MANDANT";
    }
}
