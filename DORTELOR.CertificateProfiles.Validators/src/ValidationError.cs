using DORTELOR.CertificateProfiles.Definitions;

namespace DORTELOR.CertificateProfiles.Validators;

/// <summary>
/// Data object with result of validation.
/// </summary>
/// <param name="PropertyName">Name of property which is not valid for profile.</param>
/// <param name="ErrMsgResKey">Key of string in Resx resource describing error message.</param>
/// <param name="ErrorMessage">Message what is wrong. Contain link to certification profile specification point which define the profile.</param>
public record ValidationError(string PropertyName, string ErrMsgResKey, string ErrorMessage);
