// Does the host's part for the profile validators: builds a profile from Name=Value pairs, runs the
// profile's validator and prints its errors. With no arguments it validates one good and one faulty
// profile of several kinds.
// Usage: Example PROFILE [Name=Value ...]
//   PROFILE: Q_PE_CZ Q_PE_CZ_Pseudonym Q_ES Q_ES_PSD2 Q_MA_SK QWAC QWAC_PSD2 PublicPersonal
//            PublicPersonalWithOrganization PublicPseudonym PublicNonPersonalWithOrganization
//   Names: FirstName LastName DegreeBeforeName DegreeAfterName CountryName IdCardInfo SecondaryIdCardInfo
//          CommonName Pseudonym Street Locality PostalCode Province OrganizationName OrganizationIdentifier
//          OrganizationUnitName JobTitles (comma-separated) BusinessCategory JurisdictionCountryName
//          MandatorName MandatorId EmployerName EmployerId
using System;
using System.Collections.Generic;
using System.Linq;
using DORTELOR.CertificateProfiles.Definitions;
using DORTELOR.CertificateProfiles.Definitions.KC;
using DORTELOR.CertificateProfiles.Definitions.QC;
using DORTELOR.CertificateProfiles.Definitions.QC.PE;
using DORTELOR.CertificateProfiles.Validators;
using DORTELOR.CertificateProfiles.Validators.Validators;

static class Program
{
	/// <summary>
	/// Each row holds a profile name followed by Name=Value pairs, the same shape as the command
	/// line, so Main parses both alike.
	/// </summary>
	static readonly string[][] Samples =
	{
		new[] { "Q_PE_CZ", "FirstName=Jan", "LastName=Novak", "DegreeBeforeName=Ing.", "CountryName=CZ", "Street=Hlavni 1", "Locality=Praha", "PostalCode=11000", "Province=Praha" },
		new[] { "Q_PE_CZ", "FirstName=Jan", "CountryName=CZE", "Street=Hlavni 1" },
		new[] { "Q_ES_PSD2", "CommonName=Bank seal", "OrganizationName=Bank a.s.", "OrganizationIdentifier=PSDCZ-CNB-12345678", "CountryName=CZ" },
		new[] { "Q_ES_PSD2", "CommonName=Bank seal", "OrganizationName=Bank a.s.", "OrganizationIdentifier=NTRCZ-12345678", "JobTitles=Clerk", "CountryName=CZ" },
		new[] { "Q_MA_SK", "CommonName=Jan Novak", "FirstName=Jan", "LastName=Novak", "CountryName=SK", "IdCardInfo=PNOSK-8001011234", "SecondaryIdCardInfo=EA123456", "MandatorName=Firma s.r.o.", "MandatorId=NTRSK-36123456", "EmployerName=Zamestnavatel s.r.o.", "EmployerId=NTRSK-35123456" },
		new[] { "Q_MA_SK", "CommonName=Jan Novak", "FirstName=Jan", "LastName=Novak", "CountryName=SK", "IdCardInfo=PNOCZ-8001011234", "MandatorName=MANDANT ", "EmployerName=Zamestnavatel s.r.o." },
		new[] { "QWAC", "CommonName=www.example.cz", "OrganizationName=Example a.s.", "BusinessCategory=Private Organization", "JurisdictionCountryName=CZ" },
		new[] { "QWAC", "CommonName=*.example.cz", "OrganizationName=Example a.s.", "BusinessCategory=Company", "JurisdictionCountryName=CZE" },
		new[] { "PublicPseudonym", "CommonName=Kocour - PSEUDONYM", "Pseudonym=Kocour" },
		new[] { "PublicPseudonym", "CommonName=Kocour", "Pseudonym=" },
	};

	/// <summary>
	/// The exit code stays 0 even when validators report errors; it is 2 only for an unknown
	/// profile, which also skips any rows after it.
	/// </summary>
	static int Main(string[] args)
	{
		// Command-line arguments are wrapped as a single row so they take the same path as each
		// Samples row; only one profile is then checked.
		foreach (var line in args.Length > 0 ? new[] { args } : Samples)
		{
			// The split happens at the first '=' only, so values may contain '=':
			// OrganizationIdentifier=A=B gives the key OrganizationIdentifier with the value A=B,
			// and a bare Name gives an empty value. Repeating a Name makes ToDictionary throw
			// ArgumentException.
			var errors = Validate(line[0], line.Skip(1).Select(a => a.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : ""));
			if (errors is null)
			{
				Console.Error.WriteLine($"Unknown profile '{line[0]}'.");
				return 2;
			}

			Console.WriteLine($"{string.Join(" ", line)}\n  -> {(errors.Count == 0 ? "valid" : errors.Count + " error(s)")}");
			// Each error prints its property name, resource key and message.
			errors.ForEach(e => Console.WriteLine($"     {e.PropertyName} [{e.ErrMsgResKey}] {e.ErrorMessage}"));
		}

		return 0;
	}

	/// <summary>
	/// Builds the definition for the profile from the parsed pairs and runs its validator; returns
	/// null when the profile name is not known.
	/// </summary>
	static ValidationErrorCollection Validate(string profile, Dictionary<string, string> a)
	{
		// V<T> gives null for an absent Name and otherwise constructs T from its string through a
		// public one-string constructor, with Activator throwing MissingMethodException if there
		// is none. So Pseudonym= gives a Pseudonym built from an empty string, not null, and the
		// validator sees an empty value rather than a missing one.
		T V<T>(string key) where T : ProfileValue => a.TryGetValue(key, out var s) ? (T)Activator.CreateInstance(typeof(T), s) : null;
		// The address exists only if at least one of Street, Locality, PostalCode or Province is
		// given; otherwise profiles get a null Address, not an empty one.
		var address = a.ContainsKey("Street") || a.ContainsKey("Locality") || a.ContainsKey("PostalCode") || a.ContainsKey("Province")
			? new Address { StreetAddress = V<StreetAddress>("Street"), LocalityName = V<LocalityName>("Locality"), PostalCode = V<PostalCode>("PostalCode"), StateOrProvinceName = V<StateOrProvinceName>("Province") }
			: null;
		// Person and organization are always built, with null for every Name not given.
		var person = new Person { DegreeBeforeName = V<DegreeBeforeName>("DegreeBeforeName"), FirstName = V<FirstName>("FirstName"), LastName = V<LastName>("LastName"), DegreeAfterName = V<DegreeAfterName>("DegreeAfterName"), CountryName = V<CountryName>("CountryName"), IdCardInfo = V<IdCardInfo>("IdCardInfo") };
		// JobTitles is split on commas without trimming: Clerk,Manager gives two titles, while
		// Clerk, Manager keeps a leading space on the second; without the Name the list is null.
		var organization = new Organization(V<OrganizationName>("OrganizationName"))
		{
			OrganizationIdentifier = V<OrganizationIdentifier>("OrganizationIdentifier"),
			OrganizationUnitName = V<OrganizationUnitName>("OrganizationUnitName"),
			JobTitles = a.TryGetValue("JobTitles", out var titles) ? titles.Split(',').Select(t => new JobTitle(t)).ToList() : null,
		};

		// The profile must match exactly, case-sensitively. Q_MA_SK reuses the person fields plus
		// SecondaryIdCardInfo and the address for the mandatary, and builds the mandator and
		// employer organizations from their own Names. QWAC and QWAC_PSD2 take OrganizationName
		// directly. PublicPersonalWithOrganization passes to its validator whether an
		// OrganizationIdentifier Name was given, even an empty one.
		return profile switch
		{
			"Q_PE_CZ" => new Q_PE_CZValidator().Validate(new Q_PE_CZ { Person = person, Address = address }),
			"Q_PE_CZ_Pseudonym" => new Q_PE_CZ_PseudonymValidator().Validate(new Q_PE_CZ_Pseudonym { CommonName = V<CommonName>("CommonName"), Pseudonym = V<Pseudonym>("Pseudonym"), Address = address, IdCardInfo = V<IdCardInfo>("IdCardInfo"), CountryName = V<CountryName>("CountryName") }),
			"Q_ES" => new Q_ESValidator().Validate(new Q_ES { CommonName = V<CommonName>("CommonName"), Organization = organization, CountryName = V<CountryName>("CountryName") }),
			"Q_ES_PSD2" => new Q_ES_PSD2Validator().Validate(new Q_ES_PSD2 { CommonName = V<CommonName>("CommonName"), Organization = organization, CountryName = V<CountryName>("CountryName") }),
			"Q_MA_SK" => new Q_MA_SKValidator().Validate(new Q_MA_SK
			{
				CommonName = V<CommonName>("CommonName"),
				MandataryPerson = new MandataryPersonData { FirstName = person.FirstName, LastName = person.LastName, CountryName = person.CountryName, IdCardInfo = person.IdCardInfo, SecondaryIdCardInfo = V<IdCardInfo>("SecondaryIdCardInfo"), Address = address },
				Mandator = new Organization(V<OrganizationName>("MandatorName")) { OrganizationIdentifier = V<OrganizationIdentifier>("MandatorId") },
				MandataryPersonEmployer = new Organization(V<OrganizationName>("EmployerName")) { OrganizationIdentifier = V<OrganizationIdentifier>("EmployerId") },
			}),
			"QWAC" => new QwacValidator().Validate(new QWAC { CommonName = V<CommonName>("CommonName"), OrganizationName = V<OrganizationName>("OrganizationName"), BusinessCategory = V<BusinessCategory>("BusinessCategory"), JurisdictionCountryName = V<JurisdictionCountryName>("JurisdictionCountryName") }),
			"QWAC_PSD2" => new QWAC_PSD2Validator().Validate(new QWAC_PSD2 { CommonName = V<CommonName>("CommonName"), OrganizationName = V<OrganizationName>("OrganizationName"), BusinessCategory = V<BusinessCategory>("BusinessCategory"), JurisdictionCountryName = V<JurisdictionCountryName>("JurisdictionCountryName"), OrganizationIdentifier = V<OrganizationIdentifier>("OrganizationIdentifier") }),
			"PublicPersonal" => new PublicPersonalCertificateValidator().Validate(new PublicPersonalCertificate { Person = person, Address = address }),
			"PublicPersonalWithOrganization" => new PublicPersonalCertificateWithOrganizationValidator(a.ContainsKey("OrganizationIdentifier")).Validate(new PublicPersonalCertificateWithOrganization { Person = person, Organization = organization, Address = address }),
			"PublicPseudonym" => new PublicPseudonymCertificateValidator().Validate(new PublicPseudonymCertificate { CommonName = V<CommonName>("CommonName"), Pseudonym = V<Pseudonym>("Pseudonym"), Address = address }),
			"PublicNonPersonalWithOrganization" => new PublicNonPersonalCertificateWithOrganizationValidator().Validate(new PublicNonPersonalCertificateWithOrganization { CommonName = V<CommonName>("CommonName"), Organization = organization, CountryName = V<CountryName>("CountryName") }),
			_ => null,
		};
	}
}
