/*
 * Checks single billing form values and returns a localized error text, or null when the value is
 * acceptable, so callers treat null as success. Address checks take a ValidateInputTypes value:
 * for Company an empty field passes, for Person it is an error, and any non-empty value still gets
 * the length limit. Country, language and payment type must equal, case-sensitively, a ShortName
 * from CountriesUtils, LanguagesUtils or PaymentTypesUtils. ValidateIdentification accepts either
 * a date or a digit string in the Czech birth-number layout.
 */
using WelviTia.Enums;
using WelviTia.Models;
using WelviTia.Properties;
using System;
using System.Globalization;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace WelviTia.Utils
{
    public static class Validator
    {
        static readonly Regex _onlyDigitsRegex = new Regex(@"^[0-9]+$"); //obsahuje jen cisla
        static readonly Regex _onlyDigitsAndSlash = new Regex(@"^[0-9]+(\/[0-9a-zA-Z]+)?$"); //obsahuje jen cisla, lomitko a text

        #region Public methods

        /// <summary>
        /// Whitespace-only input counts as empty. Length is measured on the raw value, so
        /// surrounding spaces count toward the 50-character limit.
        /// </summary>
        public static string ValidateFirstName(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_ValueCantBeEmpty;
            }
            else if (value.Length > 50)
            {
                return Resources.Validator_ValueMax50chars;
            }

            return null;
        }

        public static string ValidateLastName(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_ValueCantBeEmpty;
            }
            else if (value.Length > 80)
            {
                return Resources.Validator_ValueMax80chars;
            }

            return null;
        }

        /// <summary>
        /// Street and city share this check, so both have the same 40-character limit.
        /// </summary>
        public static string ValidateStreetOrCity(string value, ValidateInputTypes inputType)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                if (inputType == ValidateInputTypes.Company)
                {
                    return null;
                }
                else
                {
                    return Resources.Validator_ValueCantBeEmpty;
                }
            }
            else if (value.Length > 40)
            {
                return Resources.Validator_ValueMax40chars;
            }

            return null;
        }

        public static string ValidateStreetNumber(string value, ValidateInputTypes inputType)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                if (inputType == ValidateInputTypes.Company)
                {
                    return null;
                }
                else
                {
                    return Resources.Validator_ValueCantBeEmpty;
                }
            }
            else if (value.Length > 10)
            {
                return Resources.Validator_Max10chars;
            }

            return null;
        }

        public static string ValidateZipCode(string value, ValidateInputTypes inputType)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                if (inputType == ValidateInputTypes.Company)
                {
                    return null;
                }
                else
                {
                    return Resources.Validator_ValueCantBeEmpty;
                }
            }
            else if (value.Length > 10)
            {
                return Resources.Validator_Max10chars;
            }

            return null;
        }

        /// <summary>
        /// For Company an empty country passes. Otherwise the value must exactly equal a ShortName,
        /// so a display name or a different letter case is rejected.
        /// </summary>
        public static string ValidateCountry(string value, ValidateInputTypes inputType)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                if (inputType == ValidateInputTypes.Company)
                {
                    return null;
                }
                else
                {
                    return Resources.Validator_ValueCantBeEmpty;
                }
            }
            else
            {
                var countries = CountriesUtils.Countries;

                foreach(var country in countries)
                {
                    if(value == country.ShortName)
                    {
                        return null;
                    }
                }

                return Resources.Validator_InvalidCountry;
            }
        }

        /// <summary>
        /// Checks run in a set order. A date in Czech format passes at once. Then an empty value,
        /// non-digits and wrong lengths are rejected, and six digits are accepted without further
        /// checks. Only nine or ten digits reach the decoding of the birth date inside the number.
        /// </summary>
        public static string ValidateIdentification(string value)
        {
            // The date parse runs first so that a value such as 1.2.1990 passes before the
            // digits-only check could reject its dots.
            var isBirthDate = DateTime.TryParse(value, CultureInfo.GetCultureInfo("cs-CZ"), DateTimeStyles.None, out DateTime date);

            // longValue stays 0 if parsing fails. It is read only for ten-digit values, which by
            // then are all digits and fit in a ulong.
            ulong.TryParse(value, out ulong longValue);

            if (isBirthDate)
            {
                return null;
            }
            else if (string.IsNullOrEmpty(value))
            {
                return Resources.Validator_ValueCantBeEmpty;
            }
            else if (!_onlyDigitsRegex.IsMatch(value))
            {
                return Resources.Validator_PersonIdNumOnlyDigits;
            }
            else if (value.Length == 6)
            {
                return null;
            }
            else if (value.Length != 9 && value.Length != 10)
            {
                return Resources.Validator_PersonIdNumMax10chars;
            }
            
            //rok
            var year = ulong.Parse(value.Substring(0, 2));

            if (value.Length == 9)
            {
                // A nine-digit value ending in 000 is refused before any century is chosen.
                if (value.EndsWith("000"))
                {
                    return Resources.Validator_PersonIdNumInvalidEnd;
                }
                else
                {
                    // With nine digits, 54–99 map to 1854–1899 and 00–53 to 1900–1953; with ten
                    // digits, 54–99 map to 1954–1999 and 00–53 to 2000–2053.
                    year += (year > 53) ? (ulong)1800 : (ulong)1900;
                }
            }
            else
            {
                year += (year > 53) ? (ulong)1900 : (ulong)2000;
            }

            var month = ulong.Parse(value.Substring(2, 2));
            // Months above 50 lose 50 and months 21–50 lose 20. Example: 9052151234 gives year
            // 1990, month 52−50 = 2 and day 15.
            if (month > 50)
            {
                month -= 50;
            }
            else if (month > 20)
            {
                month -= 20;
            }

            var day = ulong.Parse(value.Substring(4, 2));

            // The parts are rebuilt as d.m.yyyy text and parsed with the Czech culture, so the
            // example gives 15.2.1990. An impossible day or a month such as 13 fails the parse.
            var isCorrectDate = DateTime.TryParse($"{day}.{month}.{year}", CultureInfo.GetCultureInfo("cs-CZ"), DateTimeStyles.None, out DateTime birthDay);

            if(!isCorrectDate)
            {
                return Resources.Validator_PersonIdNumInvalidBirthDay;
            }

            else if (value.Length == 10 && (longValue % 11) != 0)
            {
                // Reached when a ten-digit number is not divisible by 11; nine-digit numbers skip
                // this test.
                return Resources.Validator_PersonIdNumInvalid;
            }

            return null; //ok
        }

        /// <summary>
        /// Matches the same way as ValidateCountry but against LanguagesUtils.Languages, and an
        /// empty value is always an error.
        /// </summary>
        public static string ValidateInvoiceLanguage(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_ValueCantBeEmpty;
            }
            else
            {
                var langs = LanguagesUtils.Languages;

                foreach (var lang in langs)
                {
                    if (value == lang.ShortName)
                    {
                        return null;
                    }
                }

                return Resources.Validator_InvalidLanguage;
            }
        }

        public static string ValidateCompanyName(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Resources.Validator_ValueCantBeEmpty;
            }
            else if (value.Length > 80)
            {
                return Resources.Validator_ValueMax80chars;
            }

            return null;
        }

        /// <summary>
        /// Empty input passes; only the 20-character upper limit is checked.
        /// </summary>
        public static string ValidateCompanyRnVat(string value)
        {
            if (value.Length > 20)
            {
                return Resources.Validator_Max20chars;
            }

            return null;
        }

        /// <summary>
        /// A value is valid only if it exactly equals the ShortName of some payment type from the
        /// freshly parsed resource list.
        /// </summary>
        public static string ValidatePaymentType(string value)
        {
            var paymentMethods = PaymentTypesUtils.PaymentTypes;

            foreach (var payment in paymentMethods)
            {
                if (payment.ShortName == value)
                {
                    return null;
                }
            }

            return Resources.Validator_InvalidPaymentType;
        }

        public static string ValidateEmail(string value)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    return Resources.Validator_ValueCantBeEmpty;
                }
                new MailAddress(value);
                return null;
            }
            catch
            {
                return Resources.Validator_InvalidEmailAddress;
            }
        }

        #endregion
    }
}
