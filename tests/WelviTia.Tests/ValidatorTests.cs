/*
 * Calls the static Validator checks directly. Each check returns null when the value passes;
 * otherwise it returns the matching localized message from Resources, so the asserts compare
 * against resource strings rather than literal text. Address checks take a ValidateInputTypes
 * argument: for Person the field is required, and for Company it may be left empty. The name,
 * email and registration checks take only the value.
 */
using WelviTia.Enums;
using WelviTia.Properties;
using WelviTia.Utils;
using Xunit;

namespace WelviTia.Tests
{
    // The buyer-data checks behind the personal-data screen (its view model holds the WPF main window, so Mono
    // cannot load it; the checks it calls are run here).
    public class ValidatorTests
    {
        [Fact]
        public void PersonAddressIsRequiredAndCompanyAddressIsOptional()
        {
            // A single space already counts as empty for a person, while null passes outright for
            // a company.
            Assert.Equal(Resources.Validator_ValueCantBeEmpty, Validator.ValidateStreetOrCity(" ", ValidateInputTypes.Person));
            Assert.Null(Validator.ValidateStreetOrCity(null, ValidateInputTypes.Company));
            Assert.Equal(Resources.Validator_ValueCantBeEmpty, Validator.ValidateZipCode("", ValidateInputTypes.Person));
            Assert.Null(Validator.ValidateStreetNumber("", ValidateInputTypes.Company));
            Assert.Null(Validator.ValidateCountry(null, ValidateInputTypes.Company));
            Assert.Equal(Resources.Validator_ValueCantBeEmpty, Validator.ValidateCountry(null, ValidateInputTypes.Person));
        }

        [Fact]
        public void LengthLimitsOfTheFields()
        {
            // For first names, 50 characters pass and 51 fail. The other limits are shown by their
            // first failing length: 81 for last and company names, 41 for street or city, 11 for
            // street number and zip code, and 21 for the registration/VAT field, where 20 still
            // passes.
            Assert.Null(Validator.ValidateFirstName(new string('a', 50)));
            Assert.Equal(Resources.Validator_ValueMax50chars, Validator.ValidateFirstName(new string('a', 51)));
            Assert.Equal(Resources.Validator_ValueMax80chars, Validator.ValidateLastName(new string('a', 81)));
            Assert.Equal(Resources.Validator_ValueMax40chars, Validator.ValidateStreetOrCity(new string('a', 41), ValidateInputTypes.Company));
            Assert.Equal(Resources.Validator_Max10chars, Validator.ValidateStreetNumber("12345678901", ValidateInputTypes.Person));
            Assert.Equal(Resources.Validator_Max10chars, Validator.ValidateZipCode("12345678901", ValidateInputTypes.Company));
            Assert.Equal(Resources.Validator_ValueMax80chars, Validator.ValidateCompanyName(new string('a', 81)));
            Assert.Equal(Resources.Validator_ValueCantBeEmpty, Validator.ValidateCompanyName(""));
            Assert.Null(Validator.ValidateCompanyRnVat(new string('1', 20)));
            Assert.Equal(Resources.Validator_Max20chars, Validator.ValidateCompanyRnVat(new string('1', 21)));
        }

        [Fact]
        public void CountryMustBeAKnownShortCode()
        {
            // Only the short code is accepted; the long name fails even for a company, where an
            // empty value would pass.
            Assert.Null(Validator.ValidateCountry("SK", ValidateInputTypes.Person));
            Assert.Equal(Resources.Validator_InvalidCountry, Validator.ValidateCountry("Slovakia", ValidateInputTypes.Company));
        }

        [Fact]
        public void EmailAddress()
        {
            Assert.Null(Validator.ValidateEmail("jan.novak@example.com"));
            Assert.Equal(Resources.Validator_InvalidEmailAddress, Validator.ValidateEmail("jan.novak"));
            // An empty email gets the empty message rather than the invalid-format one.
            Assert.Equal(Resources.Validator_ValueCantBeEmpty, Validator.ValidateEmail(""));
        }
    }
}
