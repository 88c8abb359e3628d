/*
 * Field validators for data-entry forms. Each public method takes raw text and returns null when
 * it is acceptable, or otherwise a localized Resources message for the first rule it breaks.
 * Checks run in a fixed order, usually emptiness first, then character set, then length or
 * structure, and the first failure wins. Many fields come as optional/required pairs, where the
 * optional form returns null on blank input. The envelope id and birth number checks carry real
 * structure (Luhn checksum, an embedded date, divisibility by 11); most others are presence and
 * length limits.
 */
using TelviLix.Properties;
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace TelviLix.Utils
{
    public static class Validator
    {
        private const string IcoPrefix = "NTR";
        private const string DicPrefix = "VAT";

        /// <summary>
        /// Anchored at both ends, so one non-digit anywhere rejects the value. It accepts ASCII 0-9
        /// only, and an empty string does not match.
        /// </summary>
        private static readonly Regex OnlyDigitsRegex = new Regex(@"^[0-9]+$");
        /// <summary>
        /// Needs a lowercase 0x prefix and at least one hex digit; e.g. 0x1A2B matches, while 0X1A
        /// and 1A2B do not.
        /// </summary>
        private static readonly Regex _hexStringRegex = new Regex("^0x[0-9A-Fa-f]+$");

        /// <summary>
        /// Validace cisla zarizeni - 17 cislic, kontrola dle algoritmu Luhn, pred
        /// kontrolni cifru se vklada WorldID.
        /// </summary>
        public static string ValidateEnvelopeId(string value, string worldId)
        {
            // A blank value is reported before a blank worldId, so when both are missing only the
            // envelope message is returned.
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_EnvelopeIdCantBeEmptyMsg;
            }

            if (string.IsNullOrWhiteSpace(worldId))
            {
                return Resources.Validator_WorldIdCantBeEmptyMsg;
            }

            // The digit check comes before the length check, so "12a" gets the digits message
            // rather than the length message.
            if (!OnlyDigitsRegex.IsMatch(value))
            {
                return Resources.Validator_EnvelopeIdOnlyDigitsMsg;
            }

            if (value.Length != 17)
            {
                return Resources.Validator_EnvelopeIdLengthMsg;
            }

            /* 
             * Predtim nez se spocita LUHN, je potreba vlozit WorldID pred kontrolní číslici k.
             */
            if (!IsLuhnValid(value.Substring(0, 16) + worldId + value.Substring(16)))
            {
                // Example: value 12345678901234567 with worldId 42 is checked as
                // 1234567890123456427, so the last digit of value stays at the rightmost Luhn
                // position. A non-digit worldId makes IsLuhnValid return false and also ends here.
                return Resources.Validator_EnvelopeIdIncorrectValueMsg;
            }

            return null;
        }

        /// <summary>
        /// Only presence is checked; whitespace-only counts as empty, and there is no length limit.
        /// </summary>
        public static string ValidateGivenName(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_GivenNameCantBeEmptyMsg;
            }

            return null;
        }

        public static string ValidateSurname(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_SurnameCantBeEmptyMsg;
            }

            return null;
        }

        /// <summary>A birth date rather than a birth number (the date ValidateBirthNumberOrDate accepts)</summary>
        internal static bool IsBirthDate(string value) => DateTime.TryParse(value, CultureInfo.GetCultureInfo("cs-CZ"), DateTimeStyles.None, out _);

        /// <summary>
        /// Accepts a date that parses under cs-CZ culture, or a 6-, 9- or 10-digit number. For 9
        /// and 10 digits, the first six digits are decoded as YYMMDD and must form a real date.
        /// </summary>
        public static string ValidateBirthNumberOrDate(string value)
        {
            // A parsable date is accepted before any other rule, so "1.2.1980" never reaches the
            // digit checks.
            if (IsBirthDate(value))
            {
                return null;
            }

            UInt64.TryParse(value, out var val); // aby se nemohl preplnit a byl delitelny 11

            // Null and empty input stop here. Whitespace-only input continues and fails the digit
            // rule below.
            if(string.IsNullOrEmpty(value))
            {
                return Resources.Validator_BirthNumberOrDateCantBeEmptyMsg;
            }

            if (!OnlyDigitsRegex.IsMatch(value))
            {
                return Resources.Validator_BirthNumberOrDateOnlyDigitsMsg;
            }

            // Six digits are accepted without any date check.
            if (value.Length == 6)
            {
                return null;
            }

            if (value.Length != 9 && value.Length != 10)
            {
                return Resources.Validator_BirthNumberLengthMsg;
            }

            /* 
             * Pokud uz se jedna o rodne cislo, je potreba zkontrolovat,
             * zda je datum validni. 
             */

            UInt64 year = UInt64.Parse(value.Substring(0, 2));

            // Nine-digit numbers may not end in 000. Their two-digit year maps 54-99 to 1854-1899
            // and 00-53 to 1900-1953.
            if (value.Length == 9)
            {
                if (value.EndsWith("000"))
                {
                    return Resources.Validator_BirthNumberEndMsg;
                }

                year += year > 53 ? (UInt64)1800 : (UInt64)1900;
            }
            else
            {
                // For ten digits, 54-99 become 1954-1999 and 00-53 become 2000-2053.
                year += year > 53 ? (UInt64)1900 : (UInt64)2000;
            }

            UInt64 month = UInt64.Parse(value.Substring(2, 2));

            // Month offsets are removed: 51-70 lose 50, 71 and above lose 70, and 21-50 lose 20.
            // E.g. 56 gives 6, 73 gives 3 and 22 gives 2. Results such as 13 then fail the date
            // parse below.
            if (month > 50)
            {
                month -= month > 70 ? (UInt64)70 : (UInt64)50;
            }
            else if (month > 20)
            {
                month -= 20;
            }

            UInt64 day = UInt64.Parse(value.Substring(4, 2));

            // The date is rebuilt as day.month.year and parsed under cs-CZ. E.g. digits starting
            // 855601 give "1.6.1985", while day 31 with month 04 fails.
            if (!DateTime.TryParse(string.Format("{0}.{1}.{2}", day, month, year), CultureInfo.GetCultureInfo("cs-CZ"), DateTimeStyles.None, out _))
            {
                return Resources.Validator_BirthDateInvalidFormatMsg;
            }

            // Only ten-digit numbers must divide by 11. val was parsed at the start, and an
            // all-digit ten-character value always fits in UInt64.
            if (value.Length == 10 && ((val % 11) != 0))
            {
                return Resources.Validator_BirthNumberModuloMsg;
            }

            return null;
        }

        /// <summary>
        /// Optional form: blank returns null, otherwise DataAnnotations' EmailAddressAttribute
        /// decides.
        /// </summary>
        public static string ValidateEmail(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            var emailValidator = new EmailAddressAttribute();
            if (!emailValidator.IsValid(value))
            {
                return Resources.Validator_EmailErrorMsg;
            }

            return null;
        }

        /// <summary>
        /// Same check as ValidateEmail(string), but blank input is rejected.
        /// </summary>
        public static string ValidateEmailRequired(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_EmailIsRequired;
            }

            var emailValidator = new EmailAddressAttribute();
            if (!emailValidator.IsValid(value))
            {
                return Resources.Validator_EmailErrorMsg;
            }

            return null;
        }

        /// <summary>
        /// The 20-character limit counts the raw value, including any surrounding spaces, and the
        /// result does not depend on docType.
        /// </summary>
        public static string ValidateDocumentNumber(string value, DocumentType docType)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_DocumentNumberCantBeEmptyMsg;
            }

            if (value.Length > 20)
            {
                return Resources.Validator_DocumentNumberLengthMsg;
            }

            return null;
        }

        /// <summary>
        /// Required, at most 32 characters, with no character rules; the type argument does not
        /// affect the result.
        /// </summary>
        public static string ValidateDocumentName(string value, DocumentType type)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_DocumentNameCantBeEmptyMsg;
            }

            if (value.Length > 32)
            {
                return Resources.Validator_DocumentNameLengthMsg;
            }

            return null;
        }

        /// <summary>
        /// Optional: blank passes, otherwise at most 64 characters.
        /// ValidateOrganizationNameRequired applies the same limit but rejects blank input.
        /// </summary>
        public static string ValidateOrganizationName(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            if (value.Length > 64)
            {
                return Resources.Validator_OrganizationMaxLengthMsg;
            }

            return null;
        }

        public static string ValidateOrganizationNameRequired(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_CompanyNameIsRequired;
            }

            if (value.Length > 64)
            {
                return Resources.Validator_OrganizationMaxLengthMsg;
            }

            return null;
        }

        /// <summary>
        /// Optional: blank passes, otherwise at most 64 characters. ValidateOrgPartRequired is the
        /// required counterpart.
        /// </summary>
        public static string ValidateOrganizationPart(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            if (value.Length > 64)
            {
                return Resources.Validator_OrganizationPartMaxLengthMsg;
            }

            return null;
        }

        public static string ValidateOrgPartRequired(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_OrgUnitIsrequired;
            }

            if (value.Length > 64)
            {
                return Resources.Validator_OrganizationPartMaxLengthMsg;
            }

            return null;
        }

        /// <summary>
        /// Length-only limit of 14 characters with no character-set check, so letters pass.
        /// ValidateOrgIdRequired adds the presence rule.
        /// </summary>
        public static string ValidateOrganizationId(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            if (value.Length > 14)
            {
                return Resources.Validator_OrganizationIdMaxLengthMsg;
            }

            return null;
        }

        public static string ValidateOrgIdRequired(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_OrgIdValIsRequired;
            }

            if (value.Length > 14)
            {
                return Resources.Validator_OrganizationIdMaxLengthMsg;
            }

            return null;

            
        }

        /// <summary>
        /// Accepts exactly 12 digits, or a leading plus with digits making 13 characters in all.
        /// E.g. 123456789012 and +123456789012 pass, while a 9-digit number is refused.
        /// </summary>
        public static string ValidatePhoneNumber(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_PhoneNumberIsRequired;
            }

            if (OnlyDigitsRegex.IsMatch(value) && value.Length == 12)
            {
                return null;
            }

            if (value.StartsWith("+") && OnlyDigitsRegex.IsMatch(value.Replace("+","")) && value.Length == 13)
            {
                return null;
            }
            return Resources.Validator_PhoneNumberWrongFormat;
        }

        /// <summary>
        /// Same formats as ValidatePhoneNumber, except that blank input passes.
        /// </summary>
        public static string ValidatePhoneNumberOptional(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            if (OnlyDigitsRegex.IsMatch(value) && value.Length == 12)
            {
                return null;
            }

            if (value.StartsWith("+") && OnlyDigitsRegex.IsMatch(value.Replace("+", "")) && value.Length == 13)
            {
                return null;
            }
            return Resources.Validator_PhoneNumberWrongFormat;
        }
        /// <summary>
        /// A non-blank regex replaces the standard check completely. If the pattern fails to
        /// compile, or matching throws (including on a null value), the check falls back to
        /// ValidateEmailCommonWay. No anchors are added here, so a partial match is enough unless
        /// the pattern uses ^ and $. Unlike ValidateEmail(string), blank input is not accepted.
        /// </summary>
        public static string ValidateEmail(string value, string regex)
        {
            if (!String.IsNullOrWhiteSpace(regex))
            {
                try
                {
                    Regex compRegex = new Regex(regex);
                    if (compRegex.IsMatch(value))
                    {
                        return null;
                    }
                    else
                    {
                        return Resources.Validator_EmailBadFormat;
                    }
                }
                catch (Exception)
                {
                    return ValidateEmailCommonWay(value);
                }
            }
            else
            {
                return ValidateEmailCommonWay(value);
            }
        }

        /// <summary>
        /// MailAddress throws on text it cannot parse, including empty or null input, and that
        /// throw becomes the invalid-email message. The parsed address is discarded.
        /// </summary>
        private static string ValidateEmailCommonWay(string value)
        {
            try
            {
                var addr = new MailAddress(value);
                return null;
            }
            catch (Exception)
            {
                return Resources.Validator_InalidEmail;
            }
        }

        /// <summary>
        /// Only presence is checked; the value is not compared with any country list.
        /// </summary>
        public static string ValidateCountry(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_CountryIsRequired;
            }

            return null;
        }

        public static string ValidateOrgCountry(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_OrgCountryIsRequired;
            }

            return null;
        }

        /// <summary>
        /// A serial number is accepted as plain decimal digits or as 0x-prefixed hex. E.g. 12345
        /// and 0xABC pass, but ABC without the prefix does not.
        /// </summary>
        public static string ValidateCertSN(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_SerialNumberIsRequired;
            }

            if (OnlyDigitsRegex.IsMatch(value))
            {
                return null;
            }

            if (_hexStringRegex.IsMatch(value))
            {
                return null;
            }
            

            return Resources.Validator_SerialNumberWrongFormat;
        }

        /// <summary>
        /// Required, digits only, and at most 8 of them; leading zeros count toward the length.
        /// </summary>
        public static string ValidateTalvoZoPersonalNunber(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_EmployeeNumIsRequired;
            }

            if (!OnlyDigitsRegex.IsMatch(value))
            {
                return Resources.Validator_EmployeNumOnlyNumbers;
            }

            if (value.Length > 8)
            {
                return Resources.Validator_EmployeeNumMaxLength;
            }

            return null;
        }

        /// <summary>
        /// Optional: blank passes, otherwise at most 64 characters.
        /// </summary>
        public static string ValidateTalvoZoWorkPosition(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            if (value.Length > 64)
            {
                return Resources.Validator_WorkPositionMaxLength;
            }

            return null;
        }

        /// <summary>
        /// Required, digits only, and at most 4 digits.
        /// </summary>
        public static string ValidateMandateType(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_MandateTypeIsRequired;
            }

            if (!OnlyDigitsRegex.IsMatch(value))
            {
                return Resources.Validator_MandateTypeOnlyDigits;
            }

            if (value.Length > 4)
            {
                return Resources.Validator_MandateTypeMasLength;
            }

            return null;
        }

        /// <summary>
        /// Required, at most 64 characters, with no character rules.
        /// </summary>
        public static string ValidateMandantOrg(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_MandantOrgIsRequired;
            }

            if (value.Length > 64)
            {
                return Resources.Validator_MandantOrgMaxLength;
            }

            return null;
        }

        /// <summary>
        /// Required, with a length-only limit of 14 characters.
        /// </summary>
        public static string ValidateMandantOrgId(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_MandantOrgValIsRequired;
            }

            if (value.Length > 14)
            {
                return Resources.Validator_MandantOrgIdValMaxLength;
            }

            return null;
        }

        /// <summary>
        ///   Check whether a string of digits passes the "Luhn" check.
        ///   See also: http://en.wikipedia.org/wiki/Luhn_algorithm
        /// </summary>
        /// <param name="digits">A string of digits to check. It must be numeric!</param>
        /// <returns>True if valid, false if not.</returns>
        private static bool IsLuhnValid(string digits)
        {
            // Non-digit input returns false instead of throwing. Digits are read right to left,
            // and every second one (odd index from the right) is doubled, then reduced by 9 if it
            // exceeds 9. The sum must be a multiple of 10. Example: 18 reversed is 8,1, giving 8 +
            // 2 = 10, so it is valid.
            if (digits.All(Char.IsDigit))
            {
                return digits.Reverse()
                          .Select(c => c - 48)   // ASCII '0' = 48
                          .Select((thisNum, i) => i % 2 == 0
                              ? thisNum
                              : ((thisNum *= 2) <= 9 ? thisNum : thisNum - 9)
                          ).Sum() % 10 == 0;
            }
            return false;
        }
    }
}
