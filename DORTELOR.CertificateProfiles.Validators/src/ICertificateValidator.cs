namespace DORTELOR.CertificateProfiles.Validators;

/// <summary>
/// Validator of one certificate profile.
/// </summary>
/// <typeparam name="T">Profile with certificate information.</typeparam>
public interface ICertificateValidator<T>
{
	/// <summary>
	/// Validates the <paramref name="data"/> for its specifications.
	/// </summary>
	/// <param name="data">Data with certificate information.</param>
	/// <returns>List of errors. If list is empty the <paramref name="data"/> are valid.</returns>
	ValidationErrorCollection Validate(T data);
}
