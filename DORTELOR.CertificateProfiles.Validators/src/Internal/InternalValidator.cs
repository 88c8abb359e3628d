/*
 * The checks that the profile validators share. Each check reports a missing or too long value with
 * the limit from Configuration, and a wrong format with its own ResxKeys key.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using DORTELOR.CertificateProfiles.Definitions;

namespace DORTELOR.CertificateProfiles.Validators.Internal;

internal static class InternalValidator
{
	// Identity document: type IDC (identity card), PAS (passport) or PNO (personal number), country, '-', number.
	private static readonly Regex IdCardFormat = new("^(IDC|PAS|PNO)[A-Z]{2}-.+$");

	// Organization identifier: type VAT, NTR (trade register), PSD or LEI, country, '-', identifier.
	private static readonly Regex OrgIdFormat = new("^(VAT|NTR|PSD|LEI)[A-Z]{2}-.+$");

	// PSD2 identifier: 'PSD', country, '-', authority id of 2 to 8 capitals, '-', provider id.
	private static readonly Regex Psd2OrgIdFormat = new("^PSD[A-Z]{2}-[A-Z]{2,8}-.+$");

	private static readonly string[] BusinessCategories = { "Private Organization", "Government Entity", "Business Entity", "Non-Commercial Entity" };

	/// <summary>
	/// Checks the person's names, and on request its country and identity document.
	/// </summary>
	public static ValidationErrorCollection ValidatePerson(Person person, bool validateCountryName, bool validateIdCardInfo, bool matchIdCardCountry)
	{
		var errors = new ValidationErrorCollection();
		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(person?.FirstName?.Data, Configuration.GivenNameLength, nameof(Person.FirstName), ResxKeys.PersonNameEmpty);
		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(person?.LastName?.Data, Configuration.SurnameLength, nameof(Person.LastName), ResxKeys.PersonLastNameEmpty);

		if (validateCountryName)
		{
			var country = person?.CountryName?.Data;
			errors.AddNewIfStringIsNullOrEmpty(country, nameof(Person.CountryName), ResxKeys.CountryNameEmpty);
			if (!string.IsNullOrEmpty(country) && country.Length != Configuration.CountryNameLength)
			{
				errors.Add(new(nameof(Person.CountryName), ResxKeys.CountryInvalidLength, $"'{nameof(Person.CountryName)}' must have {Configuration.CountryNameLength} characters."));
			}
		}

		if (validateIdCardInfo && ValidateIdCardInfo(person?.IdCardInfo, person?.CountryName, matchIdCardCountry) is { } error)
		{
			errors.Add(error);
		}

		return errors;
	}

	/// <summary>
	/// Checks the identity document: given, not longer than <see cref="Configuration.SerialNumberLength"/>, starting
	/// with IDCss-, PASss- or PNOss-, and with <paramref name="matchCountryName"/> its 'ss' equal to <paramref name="countryName"/>.
	/// </summary>
	/// <returns>The first error found, or <see langword="null"/>.</returns>
	public static ValidationError ValidateIdCardInfo(IdCardInfo idCardInfo, CountryName countryName, bool matchCountryName)
	{
		var data = idCardInfo?.Data;
		if (string.IsNullOrEmpty(data))
		{
			return new(nameof(IdCardInfo), ResxKeys.PrimaryIdCardIsEmpty, $"'{nameof(IdCardInfo)}' cannot be null or empty.");
		}

		if (data.Length > Configuration.SerialNumberLength)
		{
			return new(nameof(IdCardInfo), ResxKeys.PrimaryIdCardLength, $"'{nameof(IdCardInfo)}' cannot be longer than {Configuration.SerialNumberLength}.");
		}

		if (!IdCardFormat.IsMatch(data) || (matchCountryName && data.Substring(3, 2) != countryName?.Data))
		{
			return countryName?.Data == "SK"
				? new(nameof(IdCardInfo), ResxKeys.PrimaryIdaCardBadPrefixSk, $"'{nameof(IdCardInfo)}' must start with one of those: IDCSK-, PASSK-, PNOSK-")
				: new(nameof(IdCardInfo), ResxKeys.PrimaryIdCardBadPrefix, $"'{nameof(IdCardInfo)}' must start with one of those: IDCss-, PASss-, PNOss- where 'ss' is {nameof(CountryName)}");
		}

		return null;
	}

	/// <summary>
	/// Checks that the common name is given and not longer than <see cref="Configuration.CommonNameMaximumLength"/>.
	/// </summary>
	public static ValidationErrorCollection ValidateCommonName(CommonName commonName, string errMsgResKey = ResxKeys.CommonNameGeneralEmpty, string message = null)
	{
		var errors = new ValidationErrorCollection();
		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(commonName?.Data, Configuration.CommonNameMaximumLength, nameof(CommonName), errMsgResKey, message);
		return errors;
	}

	/// <summary>
	/// Checks the common name of a pseudonym certificate: given, not too long, and ending with 'PSEUDONYM'.
	/// </summary>
	public static ValidationErrorCollection ValidatePseudonymCommonName(CommonName commonName)
	{
		var errors = ValidateCommonName(commonName, ResxKeys.CommonNamePseudonymEmpty);
		if (errors.Count == 0 && !commonName.Data.EndsWith("PSEUDONYM", StringComparison.OrdinalIgnoreCase))
		{
			errors.Add(new(nameof(CommonName), ResxKeys.CommonNamePseudonymBadFormat, $"'{nameof(CommonName)}' of a pseudonym certificate must end with 'PSEUDONYM'."));
		}

		return errors;
	}

	/// <summary>
	/// Checks that every item of the address is given and not too long.
	/// </summary>
	public static ValidationErrorCollection ValidateAddress(Address address)
	{
		var errors = new ValidationErrorCollection();
		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(address.StreetAddress?.Data, Configuration.StreetAddressLength, nameof(Address.StreetAddress), ResxKeys.StreetAddresIsEmpty);
		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(address.LocalityName?.Data, Configuration.LocalityNameLength, nameof(Address.LocalityName), ResxKeys.LocalityNameIsEmpty);
		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(address.PostalCode?.Data, Configuration.PostalCodeLength, nameof(Address.PostalCode), ResxKeys.PostalCodeIsEmpty);
		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(address.StateOrProvinceName?.Data, Configuration.StateOrProvinceNameLength, nameof(Address.StateOrProvinceName), ResxKeys.ProvinceIsEmpty);
		return errors;
	}

	/// <summary>
	/// Checks the organization name, the optional unit name and job titles, and with <paramref name="validateOrgId"/> the identifier.
	/// </summary>
	public static ValidationErrorCollection ValidateOrganization(Organization organization, bool validateOrgId)
	{
		var errors = new ValidationErrorCollection();
		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(organization?.OrganizationName?.Data, Configuration.OrganizationNameLength, nameof(Organization.OrganizationName), ResxKeys.OrgNameIsEmpty);

		if (validateOrgId)
		{
			var id = organization?.OrganizationIdentifier?.Data;
			errors.AddNewIfStringIsNullOrEmpty(id, nameof(Organization.OrganizationIdentifier), ResxKeys.OrgIdentifierIsEmpty);
			if (id?.Length > Configuration.SerialNumberLength)
			{
				errors.Add(new(nameof(Organization.OrganizationIdentifier), ResxKeys.OrgIdLongerThan, $"'{nameof(Organization.OrganizationIdentifier)}' cannot be longer than {Configuration.SerialNumberLength}."));
			}
			else if (!string.IsNullOrEmpty(id) && !OrgIdFormat.IsMatch(id))
			{
				errors.Add(new(nameof(Organization.OrganizationIdentifier), ResxKeys.OrgIdentifierBadFormat, $"'{nameof(Organization.OrganizationIdentifier)}' must start with one of those: VATss-, NTRss-, PSDss-, LEIss- where 'ss' is the country code."));
			}
		}

		if (organization?.OrganizationUnitName?.Data?.Length > Configuration.OrganizationUnitNameLength)
		{
			errors.Add(new(nameof(Organization.OrganizationUnitName), ResxKeys.OrgUnitNameLength, $"'{nameof(Organization.OrganizationUnitName)}' cannot be longer than {Configuration.OrganizationUnitNameLength}."));
		}

		if (organization?.JobTitles?.Any(t => t?.Data?.Length > Configuration.TitleLength) == true)
		{
			errors.Add(new(nameof(Organization.JobTitles), ResxKeys.JobTitleLength, $"Each of '{nameof(Organization.JobTitles)}' cannot be longer than {Configuration.TitleLength}."));
		}

		return errors;
	}

	/// <summary>
	/// Checks the common name of a website certificate: not empty, not too long and no wildcard.
	/// </summary>
	public static ValidationErrorCollection ValidateSslCommonName(CommonName commonName)
	{
		var errors = new ValidationErrorCollection();
		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(commonName.Data, Configuration.CommonNameMaximumLength, nameof(CommonName), ResxKeys.SslCommonNameBadLength);
		if (commonName.Data?.Contains('*') == true)
		{
			errors.Add(new(nameof(CommonName), ResxKeys.SslCommonNameWildcard, $"'{nameof(CommonName)}' cannot be a wildcard name."));
		}

		return errors;
	}

	/// <summary>
	/// Checks that the business category is one of: Private Organization, Government Entity, Business Entity, Non-Commercial Entity.
	/// </summary>
	public static ValidationErrorCollection ValidateBusinessCategory(BusinessCategory businessCategory)
	{
		var errors = new ValidationErrorCollection();
		var data = businessCategory?.Data;
		errors.AddNewIfStringIsNullOrEmpty(data, nameof(BusinessCategory), ResxKeys.BusinessCategoryIsEmpty);
		if (!string.IsNullOrEmpty(data) && !BusinessCategories.Contains(data))
		{
			errors.Add(new(nameof(BusinessCategory), ResxKeys.BusinessCategoryBadData, $"'{nameof(BusinessCategory)}' must be one of those: {string.Join(", ", BusinessCategories)}."));
		}

		return errors;
	}

	/// <summary>
	/// Checks that the jurisdiction country is given and not longer than <see cref="Configuration.CountryNameLength"/>.
	/// </summary>
	public static ValidationErrorCollection ValidateQwacJurisdictionCountryName(JurisdictionCountryName jurisdictionCountryName)
	{
		var errors = new ValidationErrorCollection();
		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(jurisdictionCountryName?.Data, Configuration.CountryNameLength, nameof(JurisdictionCountryName), ResxKeys.JurisdictionCountryNameIsEmpty);
		return errors;
	}

	/// <summary>
	/// Checks that the identifier is given in the PSD2 form 'PSDss-AAA-id' (country, authority, provider).
	/// </summary>
	public static ValidationErrorCollection ValidatePsd2OrganizationIdentifier(OrganizationIdentifier organizationIdentifier)
	{
		var errors = new ValidationErrorCollection();
		var data = organizationIdentifier?.Data;
		errors.AddNewIfStringIsNullOrEmpty(data, nameof(OrganizationIdentifier), ResxKeys.OrgIdentifierIsEmpty);
		if (!string.IsNullOrEmpty(data) && !Psd2OrgIdFormat.IsMatch(data))
		{
			errors.Add(new(nameof(OrganizationIdentifier), ResxKeys.Psd2OrganizationIdentifierBadFormat, $"'{nameof(OrganizationIdentifier)}' must have the form PSDss-AAA-id where 'ss' is the country code and 'AAA' the authority."));
		}

		return errors;
	}
}
