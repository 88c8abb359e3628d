using System.Reflection;

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]

namespace DORTELOR.CertificateProfiles.Validators;

/// <summary>
/// Limits.
/// </summary>
public static class Configuration
{
	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int CommonNameMaximumLength => 64;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int OrganizationNameMaximumLength => 64;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int CountryNameLength => 2;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int StateOrProvinceNameLength => 128;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int LocalityNameLength => 128;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int StreetAddressLength => 128;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int PostalCodeLength => 40;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int OrganizationNameLength => 64;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int OrganizationUnitNameLength => 64;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int EmailAddressLength => 64;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int GivenNameLength => 64;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int InitialsLength => 64;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int NameLength => 64;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int SurnameLength => 64;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int TitleLength => 64;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int SerialNumberLength => 64;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int GenerationQualifierLength => 64;

	/// <summary>
	/// Limit of string length. Taken from specification.
	/// </summary>
	public static int PseudonymLength => 64;
}
