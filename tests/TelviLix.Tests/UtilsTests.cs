/*
 * Checks TelviLix validators and helpers against fixed inputs. Each validator returns null for an
 * accepted value and the exact resource message of the rule it broke for a rejected one, so
 * expected failures are compared with Resources strings. The second class covers country lookup,
 * document codes, PEM requests and certificate-request subjects, which the Subject helper flattens
 * per OID for comparison.
 */
using System;
using System.Linq;
using TelviLix.Exceptions;
using TelviLix.Properties;
using TelviLix.Utils;
using Xunit;

namespace TelviLix.Tests
{
    public class ValidatorTests
    {
        [Fact]
        public void BirthNumber_ChecksLengthDateAndModulo()
        {
            // Accepted in full form; the modulo case below changes only the last digit, 9 to 8,
            // and is rejected.
            Assert.Null(Validator.ValidateBirthNumberOrDate("7801011229"));
            Assert.Null(Validator.ValidateBirthNumberOrDate("8556124445")); // woman: month + 50
            Assert.Null(Validator.ValidateBirthNumberOrDate("0573150006")); // woman, from 2004 on: month + 70
            Assert.Null(Validator.ValidateBirthNumberOrDate("780101"));
            Assert.Null(Validator.ValidateBirthNumberOrDate("1.1.1978"));
            Assert.Equal(Resources.Validator_BirthNumberModuloMsg, Validator.ValidateBirthNumberOrDate("7801011228"));
            // Nine digits fail with the end message, while eight digits fail on length, so a
            // nine-digit number is handled apart from other wrong lengths.
            Assert.Equal(Resources.Validator_BirthNumberEndMsg, Validator.ValidateBirthNumberOrDate("450101000"));
            // Month digits 13 pass the length and digit rules but fail as a date.
            Assert.Equal(Resources.Validator_BirthDateInvalidFormatMsg, Validator.ValidateBirthNumberOrDate("7813011229"));
            Assert.Equal(Resources.Validator_BirthNumberLengthMsg, Validator.ValidateBirthNumberOrDate("78010112"));
            Assert.Equal(Resources.Validator_BirthNumberOrDateOnlyDigitsMsg, Validator.ValidateBirthNumberOrDate("780101/1229"));
            Assert.Equal(Resources.Validator_BirthNumberOrDateCantBeEmptyMsg, Validator.ValidateBirthNumberOrDate(""));
        }

        [Fact]
        public void EnvelopeId_IsLuhnCheckedWithTheWorldId()
        {
            // The same 17 envelope digits pass with world id 1 and fail with 2, so the world id
            // takes part in the check.
            Assert.Null(Validator.ValidateEnvelopeId("10000000000000024", "1"));
            Assert.Equal(Resources.Validator_EnvelopeIdIncorrectValueMsg, Validator.ValidateEnvelopeId("10000000000000024", "2"));
            // Sixteen digits fail on length and a letter fails on digits; a null world id gets its
            // own message even with valid digits.
            Assert.Equal(Resources.Validator_EnvelopeIdLengthMsg, Validator.ValidateEnvelopeId("1000000000000002", "1"));
            Assert.Equal(Resources.Validator_EnvelopeIdOnlyDigitsMsg, Validator.ValidateEnvelopeId("1000000000000002X", "1"));
            Assert.Equal(Resources.Validator_WorldIdCantBeEmptyMsg, Validator.ValidateEnvelopeId("10000000000000024", null));
        }

        [Fact]
        public void PhoneNumber_Takes12DigitsWithOrWithoutPlus()
        {
            Assert.Null(Validator.ValidatePhoneNumber("420601123456"));
            Assert.Null(Validator.ValidatePhoneNumber("+420601123456"));
            // Nine digits fail on format; twelve pass with or without a plus.
            Assert.Equal(Resources.Validator_PhoneNumberWrongFormat, Validator.ValidatePhoneNumber("601123456"));
            // Whitespace alone counts as missing, while the optional variant accepts an empty
            // value.
            Assert.Equal(Resources.Validator_PhoneNumberIsRequired, Validator.ValidatePhoneNumber(" "));
            Assert.Null(Validator.ValidatePhoneNumberOptional(""));
        }

        [Fact]
        public void Email_FollowsTheAclRegexOrTheCommonForm()
        {
            // The second argument is a regex the address must match; with no regex, an address
            // without @ gets a different message.
            Assert.Null(Validator.ValidateEmail("petr@alfa.cz", "^[^@]+@alfa\\.cz$"));
            Assert.Equal(Resources.Validator_EmailBadFormat, Validator.ValidateEmail("petr@beta.cz", "^[^@]+@alfa\\.cz$"));
            Assert.Null(Validator.ValidateEmail("petr@beta.cz", "(")); // a broken regex falls back to the common form
            Assert.Equal(Resources.Validator_InalidEmail, Validator.ValidateEmail("petr", null));
            Assert.Equal(Resources.Validator_EmailIsRequired, Validator.ValidateEmailRequired(""));
        }

        [Fact]
        public void Lengths_AndSerialNumbers()
        {
            // A 21-character passport number, NTRCZ- plus nine digits as an organization id and a
            // nine-digit employee number are each over their limit.
            Assert.Equal(Resources.Validator_DocumentNumberLengthMsg, Validator.ValidateDocumentNumber(new string('1', 21), DocumentType.Passport));
            Assert.Equal(Resources.Validator_OrgIdValIsRequired, Validator.ValidateOrgIdRequired(""));
            Assert.Equal(Resources.Validator_OrganizationIdMaxLengthMsg, Validator.ValidateOrganizationId("NTRCZ-123456789"));
            Assert.Equal(Resources.Validator_EmployeeNumMaxLength, Validator.ValidateTalvoZoPersonalNunber("123456789"));
            Assert.Equal(Resources.Validator_MandateTypeOnlyDigits, Validator.ValidateMandateType("12a"));
            // Serial numbers pass in decimal or with a 0x hex prefix; hex digits without the
            // prefix are rejected.
            Assert.Null(Validator.ValidateCertSN("439041101"));
            Assert.Null(Validator.ValidateCertSN("0x1A2B3C4D"));
            Assert.Equal(Resources.Validator_SerialNumberWrongFormat, Validator.ValidateCertSN("1A2B"));
        }
    }

    public class UtilsTests
    {
        [Fact]
        public void Countries_AreReadFromTheResources()
        {
            // The list keeps resource order with CZ first and SK second; an unknown name comes
            // back unchanged and an unknown code gives index 0, the first entry.
            Assert.Equal("CZ", CountriesUtils.Countries[0].ShortName);
            Assert.Equal("SK", CountriesUtils.FindCountryShortName("Slovensko"));
            Assert.Equal("Atlantis", CountriesUtils.FindCountryShortName("Atlantis"));
            Assert.Equal(1, CountriesUtils.FindCountryIndex("SK"));
            Assert.Equal(0, CountriesUtils.FindCountryIndex("XX"));
            Assert.True(CountriesUtils.Countries.Count > 200);
        }

        [Fact]
        public void DocumentTypes_RoundTripThroughTheirCodes()
        {
            // Each enum value must map to a code and back to itself.
            foreach (DocumentType type in Enum.GetValues(typeof(DocumentType)))
                Assert.Equal(type, Converter.StringToDocumentType(Converter.DocumentTypeToString(type)));
            Assert.Equal("pas", Converter.DocumentTypeToString(DocumentType.Passport));
        }

        [Fact]
        public void CertUtils_PemAndCommonName()
        {
            // 100 characters give body lines of 64 and 36; Skip(1) passes over the header line.
            var pem = CertUtils.PemEncodeCertificateRequest(new string('A', 100));
            Assert.Equal(new[] { 64, 36 }, pem.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Skip(1).Take(2).Select(l => l.Length));
            Assert.True(CertUtils.IsPemCertificateRequest(pem.Trim()));
            // The CN value is cut out from among other RDNs; a subject without CN gives null.
            Assert.Equal("Jan Novák", CertUtils.GetCertificateCommonName("C=CZ, CN=Jan Novák, O=RA"));
            Assert.Null(CertUtils.GetCertificateCommonName("O=RA"));
        }

        /// <summary>
        /// Joins the Data of every record with the given OID by |, in order; no match gives an
        /// empty string.
        /// </summary>
        private static string Subject(Services.Esc.Operations.EscAddCertRequestReq req, string oid) =>
            string.Join("|", req.Subject.Where(r => r.Oid == oid).Select(r => r.Data));

        [Fact]
        public void RequestSubject_FollowsProviderAndBillingType()
        {
            var pd = new PersonalData
            {
                GivenName = "Petr", Surname = "Dvořák", TitleBefore = "Ing.", TitleAfter = "Ph.D.", Country = "CZ",
                OrganizationName = "Alfa s.r.o.", OrganizationIdentifier = "NTRCZ-12345678", OrganizationUnits = new[] { "12345678", "Prodej" }
            };

            // CN is title before, given name, surname and title after joined by spaces; units are
            // copied in order.
            var general = EscUtils.GetEscAddRequestReq(pd, ServiceProviders.General);
            Assert.Equal("Ing. Petr Dvořák Ph.D.", Subject(general, CertReqConstants.Oid_CommonName));
            Assert.Equal("12345678|Prodej", Subject(general, CertReqConstants.Oid_OrganizationUnitName));

            var talvoZo = EscUtils.GetEscAddRequestReq(pd, ServiceProviders.TalvoZo);
            // TalvoZo prefixes the first unit with OSC and leaves the rest unchanged.
            Assert.Equal("OSC 12345678|Prodej", Subject(talvoZo, CertReqConstants.Oid_OrganizationUnitName));

            var mandate = EscUtils.GetEscAddRequestReq(pd, ServiceProviders.General, BillingTypes.LanteVanSkMandate);
            // The mandate billing type writes neither a CN nor a country record, so the
            // concatenation is empty.
            Assert.Equal("", Subject(mandate, CertReqConstants.Oid_CommonName) + Subject(mandate, CertReqConstants.Oid_CountryName));

            pd.OrganizationUnits = null;
            // TalvoZo needs units, so null units end in BadParameter.
            Assert.Equal(ErrorCode.BadParameter, Assert.Throws<TelviLixException>(() => EscUtils.GetEscAddRequestReq(pd, ServiceProviders.TalvoZo)).ErrorCode);
        }

        [Fact]
        public void SealSubject_NeedsCountryAndOrganization()
        {
            var pd = new PersonalData
            {
                Country = "CZ", OrganizationName = "Delta s.r.o.", OrganizationIdentifier = "NTRCZ-87654321",
                StateOrProvinceName = "Praha", CompanyMail = "pecet@delta.cz"
            };
            // The organization name becomes CN and the company mail the only alternative name;
            // without a country, building throws ArgumentException.
            var req = EscUtils.GetEscSealAddRequestReq(pd);

            Assert.Contains(req.Subject, r => r.Oid == CertReqConstants.Oid_StateOrProvinceName && r.Data == "Praha");
            Assert.Contains(req.Subject, r => r.Oid == CertReqConstants.Oid_CommonName && r.Data == "Delta s.r.o.");
            Assert.Equal("pecet@delta.cz", req.SubjectAlternativeName.GeneralName.Single().Data);
            pd.Country = null;
            Assert.Throws<ArgumentException>(() => EscUtils.GetEscSealAddRequestReq(pd));
        }
    }
}
