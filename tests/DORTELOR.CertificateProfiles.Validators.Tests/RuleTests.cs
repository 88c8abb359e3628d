/*
 * Checks the shared emptiness, length, prefix and country rules by feeding faulty values to
 * several validators. The reported resource keys are compared in order. Keys strips the
 * "ProfileVal_" prefix. IdCard and Org wrap the value under test in an otherwise valid
 * certificate, so any error comes from that value alone.
 */
using System.Collections.Generic;
using System.Linq;
using DORTELOR.CertificateProfiles.Definitions;
using DORTELOR.CertificateProfiles.Definitions.KC;
using DORTELOR.CertificateProfiles.Definitions.QC;
using DORTELOR.CertificateProfiles.Definitions.QC.PE;
using DORTELOR.CertificateProfiles.Validators.Validators;
using Xunit;

namespace DORTELOR.CertificateProfiles.Validators.Tests
{
	// The shared rules, reached through the validators that use them.
	public class RuleTests
	{
		/// <summary>
		/// Long enough to trip the identifier, unit-name, job-title and id-card length checks
		/// below.
		/// </summary>
		private static readonly string Long65 = new('x', 65);

		private static string[] Keys(ValidationErrorCollection errors) => errors.Select(e => e.ErrMsgResKey.Replace("ProfileVal_", "")).ToArray();

		/// <summary>
		/// A null country leaves CountryName unset, so the id-card check runs with no country to
		/// compare against.
		/// </summary>
		private static ValidationErrorCollection IdCard(string idCard, string country) => new Q_PE_CZ_PseudonymValidator().Validate(new Q_PE_CZ_Pseudonym
		{
			CommonName = new("Kocour PSEUDONYM"), Pseudonym = new("Kocour"), CountryName = country is null ? null : new(country), IdCardInfo = new(idCard),
		});

		/// <summary>
		/// The true argument switches on the organization-identifier checks, which the false
		/// variant skips.
		/// </summary>
		private static ValidationErrorCollection Org(Organization organization) => new PublicPersonalCertificateWithOrganizationValidator(true).Validate(
			new PublicPersonalCertificateWithOrganization { Person = new() { FirstName = new("Jan"), LastName = new("Novak"), CountryName = new("CZ") }, Organization = organization });

		[Fact]
		public void EmptyValuesAreReported()
		{
			// An empty id card gets only the empty key, with no prefix or length key added.
			Assert.Equal(new[] { "PrimaryIdCardIsEmpty" }, Keys(IdCard("", "CZ")));
			Assert.Equal(new[] { "OrgNameIsEmpty", "OrgIdentifierIsEmpty" }, Keys(Org(new(new("")) { OrganizationIdentifier = new("") })));
			// A null jurisdiction is reported as empty. With no common name set, no SSL name error
			// appears.
			Assert.Equal(new[] { "BusinessCategoryIsEmpty", "JurisdictionCountryNameIsEmpty" },
				Keys(new QwacValidator().Validate(new QWAC { OrganizationName = new("Bank"), BusinessCategory = new(""), JurisdictionCountryName = null })));
			// An empty common name counts as a bad length, not as empty.
			Assert.Equal(new[] { "SslCommonNameBadLength" },
				Keys(new QwacValidator().Validate(new QWAC { CommonName = new(""), OrganizationName = new("Bank"), BusinessCategory = new("Government Entity"), JurisdictionCountryName = new("CZ") })));
		}

		[Fact]
		public void TooLongValuesAreReported()
		{
			// The common name is composed from the person, so long degrees make it too long.
			var person = new Person { DegreeBeforeName = new(new string('D', 50)), FirstName = new("Jan"), LastName = new("Novak"), DegreeAfterName = new("Ph.D."), CountryName = new("CZ") };
			// The composed name is 50 + 16 = 66 characters: fifty D's and " Jan Novak Ph.D.". Only
			// the length error is reported, and its message names the degree field.
			var errors = new PublicPersonalCertificateValidator().Validate(new PublicPersonalCertificate { Person = person });
			Assert.Equal(new[] { "PersonCommonNameLength" }, Keys(errors));
			Assert.Contains("DegreeBeforeName", errors[0].ErrorMessage);
			Assert.Equal(new string('D', 50) + " Jan Novak Ph.D.", person.AsCommonName().Data);

			// The prefix is valid, so only length is reported: 6 + 65 = 71 characters.
			Assert.Equal(new[] { "PrimaryIdCardLength" }, Keys(IdCard("IDCCZ-" + Long65, "CZ")));
			// Each long value gets its own key, in the order identifier, unit, job title. Only the
			// long job title fails, not the short one beside it.
			Assert.Equal(new[] { "OrgIdLongerThan", "OrgUnitNameLength", "JobTitleLength" }, Keys(Org(new(new("Bank"))
			{
				OrganizationIdentifier = new("NTRCZ-" + Long65), OrganizationUnitName = new(Long65), JobTitles = new List<JobTitle> { new("Clerk"), new(Long65) },
			})));
			Assert.Empty(Org(new(new("Bank")) { OrganizationIdentifier = new("NTRCZ-1"), OrganizationUnitName = new("IT"), JobTitles = new List<JobTitle> { new("Clerk") } }));
			// A 129-character street is reported with the empty-street key, not a length key.
			Assert.Equal(new[] { "StreetAddresIsEmpty" }, Keys(new PublicPseudonymCertificateValidator().Validate(new PublicPseudonymCertificate
			{
				CommonName = new("K PSEUDONYM"), Pseudonym = new("K"),
				Address = new() { StreetAddress = new(new string('s', 129)), LocalityName = new("Praha"), PostalCode = new("11000"), StateOrProvinceName = new("Praha") },
			})));
		}

		[Fact]
		public void WrongPrefixesAreReported()
		{
			Assert.Equal(new[] { "PrimaryIdCardBadPrefix" }, Keys(IdCard("DRVCZ-123", "CZ")));
			Assert.Equal(new[] { "OrgIdentifierBadFormat" }, Keys(Org(new(new("Bank")) { OrganizationIdentifier = new("ICO-12345678") })));
			// PSDCZ-12345678 fails the PSD2 format, whereas ValidatorTests accepts
			// PSDCZ-CNB-12345678.
			Assert.Equal(new[] { "Psd2OrganizationIdentifierBadFormat" }, Keys(new QWAC_PSD2Validator().Validate(new QWAC_PSD2
			{
				OrganizationName = new("Bank"), BusinessCategory = new("Business Entity"), JurisdictionCountryName = new("CZ"), OrganizationIdentifier = new("PSDCZ-12345678"),
			})));
		}

		[Fact]
		public void WrongCountriesAreReported()
		{
			// An IDCCZ card on an SK certificate gets the separate Sk key.
			Assert.Equal(new[] { "PrimaryIdaCardBadPrefixSk" }, Keys(IdCard("IDCCZ-123", "SK")));
			// With no country, even an IDCSK card gets the general prefix key.
			Assert.Equal(new[] { "PrimaryIdCardBadPrefix" }, Keys(IdCard("IDCSK-123", null)));
			// A three-letter country is reported as empty here, while Q_PE_CZ reports a one-letter
			// country as a length error.
			Assert.Equal(new[] { "CountryNameEmpty" }, Keys(new Q_ESValidator().Validate(new Q_ES { CommonName = new("Seal"), Organization = new(new("Bank")) { OrganizationIdentifier = new("VATCZ-1") }, CountryName = new("CZE") })));
			Assert.Equal(new[] { "CountryInvalidLength" }, Keys(new Q_PE_CZValidator().Validate(new Q_PE_CZ { Person = new() { FirstName = new("Jan"), LastName = new("Novak"), CountryName = new("C") } })));
		}
	}
}
