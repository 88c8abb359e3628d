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
        public void CountryLanguageAndPaymentTypeMustBeKnownShortCodes()
        {
            Assert.Null(Validator.ValidateCountry("SK", ValidateInputTypes.Person));
            Assert.Equal(Resources.Validator_InvalidCountry, Validator.ValidateCountry("Slovakia", ValidateInputTypes.Person));
            Assert.Null(Validator.ValidateInvoiceLanguage("sk"));
            Assert.Equal(Resources.Validator_InvalidLanguage, Validator.ValidateInvoiceLanguage("Slovak"));
            Assert.Equal(Resources.Validator_ValueCantBeEmpty, Validator.ValidateInvoiceLanguage(" "));
            Assert.Null(Validator.ValidatePaymentType("invoice"));
            Assert.Equal(Resources.Validator_InvalidPaymentType, Validator.ValidatePaymentType("Invoice"));
        }

        [Fact]
        public void EmailAddress()
        {
            Assert.Null(Validator.ValidateEmail("jan.novak@example.com"));
            Assert.Equal(Resources.Validator_InvalidEmailAddress, Validator.ValidateEmail("jan.novak"));
            Assert.Equal(Resources.Validator_ValueCantBeEmpty, Validator.ValidateEmail(""));
        }

        [Theory]
        [InlineData("8001011236", null)]
        [InlineData("8051011234", null)]
        [InlineData("800101123", null)]
        [InlineData("123456", null)]
        [InlineData("8001011234", "Validator_PersonIdNumInvalid")]
        [InlineData("800101000", "Validator_PersonIdNumInvalidEnd")]
        [InlineData("8013321234", "Validator_PersonIdNumInvalidBirthDay")]
        [InlineData("80010112", "Validator_PersonIdNumMax10chars")]
        [InlineData("800101/1236", "Validator_PersonIdNumOnlyDigits")]
        [InlineData("", "Validator_ValueCantBeEmpty")]
        public void PersonalIdentificationNumber(string value, string error)
        {
            Assert.Equal(error == null ? null : Resources.ResourceManager.GetString(error), Validator.ValidateIdentification(value));
        }
    }
}
