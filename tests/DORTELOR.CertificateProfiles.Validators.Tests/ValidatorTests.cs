/*
 * Runs each certificate-profile validator on valid data, expecting no errors, then on broken
 * variants, expecting the listed keys in the listed order. That order also shows which checks a
 * validator runs first. The helpers build valid parts, with optional parameters for the single
 * value a test breaks. Several tests change the same object between calls, so each Validate sees
 * all changes made so far.
 */
using System.Collections.Generic;
using System.Linq;
using DORTELOR.CertificateProfiles.Definitions;
using DORTELOR.CertificateProfiles.Definitions.KC;
using DORTELOR.CertificateProfiles.Definitions.QC;
using DORTELOR.CertificateProfiles.Definitions.QC.PE;
using DORTELOR.CertificateProfiles.Validators;
using DORTELOR.CertificateProfiles.Validators.Validators;
using Xunit;

namespace DORTELOR.CertificateProfiles.Validators.Tests
{
	public class ValidatorTests
	{
		private static string[] Keys(ValidationErrorCollection errors) => errors.Select(e => e.ErrMsgResKey.Replace("ProfileVal_", "")).ToArray();

		/// <summary>
		/// A null idCard leaves IdCardInfo unset. The country is passed through as given, including
		/// null.
		/// </summary>
		private static Person Jan(string country = "CZ", string idCard = null) => new()
		{
			DegreeBeforeName = new("Ing."), FirstName = new("Jan"), LastName = new("Novak"), CountryName = new(country), IdCardInfo = idCard is null ? null : new(idCard),
		};

		private static Address Praha() => new() { StreetAddress = new("Hlavni 1"), LocalityName = new("Praha"), PostalCode = new("11000"), StateOrProvinceName = new("Praha") };

		/// <summary>
		/// The default identifier is valid; null leaves OrganizationIdentifier unset.
		/// </summary>
		private static Organization Bank(string id = "NTRCZ-12345678") => new(new("Bank a.s.")) { OrganizationIdentifier = id is null ? null : new(id) };

		/// <summary>
		/// Mandator and employer get different NTRSK identifiers. A null secondId leaves the
		/// secondary card unset.
		/// </summary>
		private static Q_MA_SK Mandate(string idCard, string secondId = null) => new()
		{
			CommonName = new("Jan Novak"),
			MandataryPerson = new() { FirstName = new("Jan"), LastName = new("Novak"), CountryName = new("SK"), IdCardInfo = new(idCard), SecondaryIdCardInfo = secondId is null ? null : new(secondId) },
			Mandator = Bank("NTRSK-36123456"),
			MandataryPersonEmployer = Bank("NTRSK-35123456"),
		};

		/// <summary>
		/// The default PSDCZ-CNB identifier passes both the QWAC and the PSD2 checks.
		/// </summary>
		private static QWAC_PSD2 Website(string id = "PSDCZ-CNB-12345678") => new()
		{
			CommonName = new("www.bank.cz"), OrganizationName = new("Bank a.s."), BusinessCategory = new("Private Organization"),
			JurisdictionCountryName = new("CZ"), OrganizationIdentifier = id is null ? null : new(id),
		};

		[Fact]
		public void Q_PE_CZ_ChecksPersonCountryAndAddress()
		{
			Assert.Empty(new Q_PE_CZValidator().Validate(new Q_PE_CZ { Person = Jan(), Address = Praha() }));
			// The address is optional: leaving it out gives no error, but a partial one is checked
			// field by field.
			Assert.Empty(new Q_PE_CZValidator().Validate(new Q_PE_CZ { Person = Jan() }));

			// "CZE" has three letters, which gives the length key.
			var person = Jan("CZE");
			person.LastName = null;
			var errors = new Q_PE_CZValidator().Validate(new Q_PE_CZ { Person = person, Address = new Address { StreetAddress = new("Hlavni 1") } });
			// Person errors come before address errors. The street is set, so only the other three
			// address fields are reported.
			Assert.Equal(new[] { "PersonLastNameEmpty", "CountryInvalidLength", "LocalityNameIsEmpty", "PostalCodeIsEmpty", "ProvinceIsEmpty" }, Keys(errors));
			Assert.Equal("LastName", errors[0].PropertyName);
		}

		[Fact]
		public void Q_PE_CZ_Pseudonym_ChecksIdCardAgainstCountry()
		{
			var data = new Q_PE_CZ_Pseudonym { CommonName = new("Kocour - PSEUDONYM"), Pseudonym = new("Kocour"), CountryName = new("CZ"), IdCardInfo = new("IDCCZ-123456") };
			Assert.Empty(new Q_PE_CZ_PseudonymValidator().Validate(data));

			// A PASDE card is refused for a CZ holder.
			data.IdCardInfo = new("PASDE-123456");
			Assert.Equal(new[] { "PrimaryIdCardBadPrefix" }, Keys(new Q_PE_CZ_PseudonymValidator().Validate(data)));

			// The id card is optional here: with none set, nothing is reported.
			data.IdCardInfo = null;
			Assert.Empty(new Q_PE_CZ_PseudonymValidator().Validate(data));
		}

		[Fact]
		public void Q_ES_ChecksNameOrganizationAndCountry()
		{
			Assert.Empty(new Q_ESValidator().Validate(new Q_ES { CommonName = new("Bank seal"), Organization = Bank(), CountryName = new("CZ") }));
			// Three independent errors; here the three-letter country is reported as empty, not as
			// a bad length.
			Assert.Equal(new[] { "CommonNameGeneralEmpty", "OrgIdentifierIsEmpty", "CountryNameEmpty" },
				Keys(new Q_ESValidator().Validate(new Q_ES { CommonName = new(""), Organization = Bank(null), CountryName = new("CZE") })));
		}

		[Fact]
		public void Q_ES_PSD2_AddsPsd2IdentifierAndNoJobTitles()
		{
			var data = new Q_ES_PSD2 { CommonName = new("Bank seal"), Organization = Bank("PSDCZ-CNB-12345678"), CountryName = new("CZ") };
			Assert.Empty(new Q_ES_PSD2Validator().Validate(data));

			data.Organization = Bank();
			// Job titles on a PSD2 seal are an error of their own, reported after the identifier
			// format error.
			data.Organization.JobTitles = new List<JobTitle> { new("Clerk"), new("Boss") };
			Assert.Equal(new[] { "Psd2OrganizationIdentifierBadFormat", "Psd2OrganizationJobTitlesNotNull" }, Keys(new Q_ES_PSD2Validator().Validate(data)));

			data.Organization = null;
			// With no organization, the identifier key appears twice, so two separate checks
			// report the missing identifier.
			Assert.Equal(new[] { "OrgNameIsEmpty", "OrgIdentifierIsEmpty", "OrgIdentifierIsEmpty" }, Keys(new Q_ES_PSD2Validator().Validate(data)));
		}

		[Fact]
		public void Q_MA_SK_ChecksMandateParties()
		{
			// A passport alone passes; a PNO card passes only together with a secondary
			// identifier.
			Assert.Empty(new Q_MA_SKValidator().Validate(Mandate("PASSK-AB123456")));
			Assert.Empty(new Q_MA_SKValidator().Validate(Mandate("PNOSK-8001011234", "EA123456")));

			// A PNO document needs the secondary identifier: the two checks each report it.
			Assert.Equal(new[] { "MandatarSecondIdEmpty", "MandatarSecondIdLength" }, Keys(new Q_MA_SKValidator().Validate(Mandate("PNOSK-8001011234"))));

			// Wrong type and wrong country are one error each.
			Assert.Equal(new[] { "MandatarIdCardBadType" }, Keys(new Q_MA_SKValidator().Validate(Mandate("DRVSK-1234"))));
			Assert.Equal(new[] { "MandatarIdCardBadType" }, Keys(new Q_MA_SKValidator().Validate(Mandate("IDCCZ-1234"))));

			var data = Mandate("IDCSK-1234");
			// A non-empty name and a 65-digit identifier are still reported below with the
			// mandator's Empty keys.
			data.Mandator.OrganizationName = new("MANDANT ");
			data.Mandator.OrganizationIdentifier = new(new string('1', 65));
			// With no employer, both employer fields are reported as empty.
			data.MandataryPersonEmployer = null;
			data.MandataryPerson.Address = new Address();
			// Unlike on the pseudonym certificate, the primary id card is required here.
			data.MandataryPerson.IdCardInfo = null;
			// Reports come in this order: id card, address fields, mandator, employer.
			Assert.Equal(new[] { "PrimaryIdCardIsEmpty", "StreetAddresIsEmpty", "LocalityNameIsEmpty", "PostalCodeIsEmpty", "ProvinceIsEmpty",
				"MandantOrgNameEmpty", "MandantOrgIdEmpty", "MandatarOrgNameEmpty", "MandatarOrgIdEmpty" },
				Keys(new Q_MA_SKValidator().Validate(data)));
		}

		[Fact]
		public void Qwac_ChecksOrganizationCategoryAndJurisdiction()
		{
			var data = Website();
			Assert.Empty(new QwacValidator().Validate(data));

			data.CommonName = null;
			data.OrganizationName = null;
			data.BusinessCategory = new("Company");
			data.JurisdictionCountryName = new("CZE");
			// A null common name is not reported. "Company" is not an accepted category, and CZE
			// counts as an empty jurisdiction.
			Assert.Equal(new[] { "OrgNameIsEmpty", "BusinessCategoryBadData", "JurisdictionCountryNameIsEmpty" }, Keys(new QwacValidator().Validate(data)));
		}

		[Fact]
		public void QWAC_PSD2_AddsPsd2IdentifierLast()
		{
			Assert.Empty(new QWAC_PSD2Validator().Validate(Website()));

			var data = Website(null);
			data.CommonName = new("*.bank.cz");
			// The wildcard error comes from the base QWAC checks, and the PSD2 identifier check
			// reports after them.
			Assert.Equal(new[] { "SslCommonNameWildcard", "OrgIdentifierIsEmpty" }, Keys(new QWAC_PSD2Validator().Validate(data)));
		}

		[Fact]
		public void PublicPersonal_ChecksPersonAndAddress()
		{
			Assert.Empty(new PublicPersonalCertificateValidator().Validate(new PublicPersonalCertificate { Person = Jan(), Address = Praha() }));

			var person = Jan(country: null);
			person.FirstName = new("");
			// A null country is reported as empty, and so is the empty first name.
			Assert.Equal(new[] { "PersonNameEmpty", "CountryNameEmpty" }, Keys(new PublicPersonalCertificateValidator().Validate(new PublicPersonalCertificate { Person = person })));
		}

		[Fact]
		public void PublicPersonalWithOrganization_ChecksOrgIdOnlyWhenAsked()
		{
			var data = new PublicPersonalCertificateWithOrganization { Person = Jan(), Organization = Bank(null), Address = Praha() };
			Assert.Empty(new PublicPersonalCertificateWithOrganizationValidator(false).Validate(data));
			// Only the validator built with true requires the organization identifier.
			Assert.Equal(new[] { "OrgIdentifierIsEmpty" }, Keys(new PublicPersonalCertificateWithOrganizationValidator(true).Validate(data)));
		}

		[Fact]
		public void PublicPseudonym_ChecksCommonNameFormatAndPseudonym()
		{
			var data = new PublicPseudonymCertificate { CommonName = new("Kocour - Pseudonym"), Pseudonym = new("Kocour") };
			Assert.Empty(new PublicPseudonymCertificateValidator().Validate(data));

			data.CommonName = new("Kocour");
			data.Pseudonym = new(new string('k', 65));
			// The common name lacks the " - Pseudonym" form, and the 65-character pseudonym is
			// reported with the Empty key.
			Assert.Equal(new[] { "CommonNamePseudonymBadFormat", "CommonNamePseudonymEmpty" }, Keys(new PublicPseudonymCertificateValidator().Validate(data)));

			data.CommonName = null;
			// Only the first key is checked: with no common name, the empty key comes first.
			Assert.Equal("CommonNamePseudonymEmpty", Keys(new PublicPseudonymCertificateValidator().Validate(data))[0]);

			data.CommonName = new("Kocour - Pseudonym");
			data.Pseudonym = null;
			// A missing pseudonym gives the same key as the over-long one above.
			Assert.Equal(new[] { "CommonNamePseudonymEmpty" }, Keys(new PublicPseudonymCertificateValidator().Validate(data)));
		}

		[Fact]
		public void PublicNonPersonalWithOrganization_ChecksCountry()
		{
			var data = new PublicNonPersonalCertificateWithOrganization { CommonName = new("Podatelna"), Organization = Bank(), CountryName = new("CZ") };
			Assert.Empty(new PublicNonPersonalCertificateWithOrganizationValidator().Validate(data));

			data.CountryName = null;
			// A missing certificate country gets the organization-specific key.
			Assert.Equal(new[] { "OrgCountryIsEmpty" }, Keys(new PublicNonPersonalCertificateWithOrganizationValidator().Validate(data)));
		}
	}
}
