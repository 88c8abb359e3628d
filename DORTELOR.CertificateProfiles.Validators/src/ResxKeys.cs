/*
 * Holds the resource keys that validators put into ValidationError.ErrMsgResKey, so callers can
 * look up a localized message. Every value is KeysPrefix followed by the member's own name, e.g.
 * PersonNameEmpty maps to ProfileVal_PersonNameEmpty, so a key in a ValidationError can be traced
 * back to its member by stripping the prefix. The class is internal, so only validators in this
 * assembly hand out these keys.
 */
namespace DORTELOR.CertificateProfiles.Validators;

internal static class ResxKeys
{
	/// <summary>
	/// Every key below starts with this prefix, and a new key must keep the prefix-plus-member-name
	/// pattern. Changing the prefix means renaming every matching resource entry.
	/// </summary>
	public const string KeysPrefix = "ProfileVal_";

	/// <summary>
	/// Unlike the properties below, this is declared const, so it is a compile-time constant.
	/// Q_MA_SKValidator passes it to ValidateCommonName for the mandate certificate's common name.
	/// </summary>
	public const string CommonNameGeneralEmpty = "ProfileVal_CommonNameGeneralEmpty";

	public static string PersonNameEmpty => "ProfileVal_PersonNameEmpty";

	public static string PersonLastNameEmpty => "ProfileVal_PersonLastNameEmpty";

	public static string PersonCommonNameLength => "ProfileVal_PersonCommonNameLength";

	public static string CountryInvalidLength => "ProfileVal_CountryInvalidLength";

	public static string CountryNameEmpty => "ProfileVal_CountryNameEmpty";

	public static string PrimaryIdCardIsEmpty => "ProfileVal_PrimaryIdCardIsEmpty";

	public static string PrimaryIdCardBadPrefix => "ProfileVal_PrimaryIdCardBadPrefix";

	public static string PrimaryIdaCardBadPrefixSk => "ProfileVal_PrimaryIdaCardBadPrefixSk";

	public static string PrimaryIdCardLength => "ProfileVal_PrimaryIdCardLength";

	public static string StreetAddresIsEmpty => "ProfileVal_StreetAddresIsEmpty";

	public static string LocalityNameIsEmpty => "ProfileVal_LocalityNameIsEmpty";

	public static string PostalCodeIsEmpty => "ProfileVal_PostalCodeIsEmpty";

	public static string ProvinceIsEmpty => "ProfileVal_ProvinceIsEmpty";

	public static string SslCommonNameBadLength => "ProfileVal_SslCommonNameBadLength";

	public static string SslCommonNameWildcard => "ProfileVal_SslCommonNameWildcard";

	public static string CommonNamePseudonymBadFormat => "ProfileVal_CommonNamePseudonymBadFormat";

	public static string CommonNamePseudonymEmpty => "ProfileVal_CommonNamePseudonymEmpty";

	public static string OrgNameIsEmpty => "ProfileVal_OrgNameIsEmpty";

	public static string OrgIdentifierIsEmpty => "ProfileVal_OrgIdentifierIsEmpty";

	public static string OrgIdentifierBadFormat => "ProfileVal_OrgIdentifierBadFormat";

	public static string OrgCountryIsEmpty => "ProfileVal_OrgCountryIsEmpty";

	public static string OrgUnitNameLength => "ProfileVal_OrgUnitNameLength";

	public static string JobTitleLength => "ProfileVal_JobTitleLength";

	public static string BusinessCategoryIsEmpty => "ProfileVal_BusinessCategoryIsEmpty";

	public static string BusinessCategoryBadData => "ProfileVal_BusinessCategoryBadData";

	public static string JurisdictionCountryNameIsEmpty => "ProfileVal_JurisdictionCountryNameIsEmpty";

	public static string Psd2OrganizationIdentifierBadFormat => "ProfileVal_Psd2OrganizationIdentifierBadFormat";

	public static string Psd2OrganizationJobTitlesNotNull => "ProfileVal_Psd2OrganizationJobTitlesNotNull";

	public static string OrgIdLongerThan => "ProfileVal_OrgIdLongerThan";

	/// <summary>
	/// The Mandatar keys report the mandatary person and that person's employer in
	/// Q_MA_SKValidator, while the Mandant keys below report the Mandator organization.
	/// </summary>
	public static string MandatarIdCardBadType => "ProfileVal_MandatarIdCardBadType";

	public static string MandatarSecondIdEmpty => "ProfileVal_MandatarSecondIdEmpty";

	public static string MandatarSecondIdLength => "ProfileVal_MandatarSecondIdLength";

	public static string MandatarOrgNameEmpty => "ProfileVal_MandatarOrgNameEmpty";

	public static string MandatarOrgIdEmpty => "ProfileVal_MandatarOrgIdEmpty";

	public static string MandantOrgNameEmpty => "ProfileVal_MandantOrgNameEmpty";

	public static string MandantOrgIdEmpty => "ProfileVal_MandantOrgIdEmpty";
}
